/*
 * Hosts a MonthCalendarAdv inside a popup container and shows or hides a menu-grid popup anchored
 * to a bar item. Assigning Calendar links the calendar back to this container as its popup parent.
 * TogglePopup closes the current child popup if there is one, and otherwise calls ShowPopupMenu.
 * MonthCalendarExt is an obsolete alias that only forwards its constructors to MonthCalendarAdv.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	#region Namespace Imports

	using System;
	using System.Drawing;
	using System.ComponentModel;

	using CALNETEC.Windows.Forms;

	using CALNETEC.Windows.Forms.Tools.XPMenus;

	#endregion // Namespace Imports
	

	/// <summary>
	/// The CalendarPopup inherits from PopupControlContainer and hosts a MonthCalendarAdv.
	/// </summary>
	[ ToolboxItem( false ) ]
	public class CalendarPopup : PopupControlContainer
	{
		#region Private Variables
		/// <summary>
		/// Null until Calendar is assigned; only the Calendar setter writes it, so it always points
		/// back to this container.
		/// </summary>
		private MonthCalendarAdv calendar;
		#endregion Private Variables

		#region Constructor, Destructor, Initialization

		public CalendarPopup( IContainer container ) : base( container )
		{
			
		}
		
		/// <summary>
		/// Construct an CalendarPopup
		/// </summary>
		public CalendarPopup() 
		{ 
			
		}
		#endregion

		
		#region CalendarControl property
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden) ]
		public MonthCalendarAdv Calendar
		{
			get
			{
				return this.calendar;
			}
			set
			{
				this.calendar = value;
				// The value is dereferenced here, so the assigned calendar must not be null.
				this.calendar.PopupParent = this;
			}
		}
		#endregion CalendarControl property

		

		#region Helpers
		internal void TogglePopup( Point pos, ParentBarItem parentBarItem )
		{
			// An open child means a second call acts as a close: clearing CurrentPopupChild
			// replaces it with nothing instead of opening another menu.
			if ( this.CurrentPopupChild != null )
				this.CurrentPopupChild = null;
			else
				ShowPopupMenu( pos, parentBarItem );
		}

		#region ShowPopupMenu
		internal void ShowPopupMenu( Point pos, ParentBarItem  parentBarItem )
		{
			MenuGrid popupMenu =  XPMenuGridFactory.GetMenuGridToDeploy();
			// The menu is registered as the current child before Show, so the container already
			// tracks it while it is displayed.
			this.CurrentPopupChild = popupMenu;
			popupMenu.Show( parentBarItem, pos, this, false );
			// If Show did not display the menu, a Cancel close is reported so the container does
			// not keep a child that never opened.
			if( ! popupMenu.IsShowing() )
			{
				( (IPopupParent) this ).ChildClosing( popupMenu, PopupCloseType.Cancel );
			}
		}

		#endregion ShowPopupMenu
		#endregion Helpers


	}
	// Utility class for MonthCalendarAdv
	/// <summary>
	/// Derives from "MonthCalendarAdv" (The MonthCalendatAdv will replace the MonthCalendarExt soon, but for now provide this for backward compatibility.)
	/// </summary>
	[Obsolete("The MonthCalendarExt type will soon be replaced with the MonthCalendarAdv for consistency in naming in our library. Please replace all occurances of MonthCalendarExt with MonthCalendarAdv in your app.")]
	[ToolboxItem(false)]
	public class MonthCalendarExt : MonthCalendarAdv
	{
		/// <summary>
		/// Construct an MonthCalendarExt
		/// </summary>
		public MonthCalendarExt() : base()
		{
		}

		/// <summary>
		/// Forwards the flag unchanged to the base calendar constructor.
		/// </summary>
		internal MonthCalendarExt( bool dtCalendar )  : base( dtCalendar )
		{}
	}


}
