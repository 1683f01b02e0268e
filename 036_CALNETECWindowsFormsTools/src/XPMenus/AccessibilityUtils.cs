using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Security.Permissions;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Accessible object for a toolbar.
	/// </summary>
	[CALNETEC.Documentation.DocumentationExclude]
	public class ToolBarAccessibleObject : BarItemsContainerAccessibleObject
	{
		private Bar bar;

		public ToolBarAccessibleObject( Bar container,Control parent ) : base( container,parent)
		{
			bar = container;
		}

		public override AccessibleObject Navigate(AccessibleNavigation navdir) 
		{
			Control c = this.Owner;
			Control bc = c.Parent;
			// Assumes the owner sits two levels below a control whose Controls collection holds
			// the toolbar hosts; Left and Right move among those siblings.
			int index = bc.Parent.Controls.IndexOf( bc );

			if (navdir == AccessibleNavigation.Right) index++;
			else if (navdir == AccessibleNavigation.Left) index--;
			else if (navdir == AccessibleNavigation.Up) { return bc.Parent.AccessibilityObject;}
			else if (navdir == AccessibleNavigation.Down) 
			{
				// Down enters the first item of the toolbar, or yields null when it has none.
				if( this.GetChildCount() > 0)
					return this.GetChild(0);
			
				return null;
			}
			else {return base.Navigate (navdir);}


			// Wraps around at both ends: with 3 siblings, Right from index 2 gives 3, which
			// becomes 0, and Left from 0 gives -1, which becomes 2.
			if( ! (index < bc.Parent.Controls.Count) )
				index = 0;
			else if( index < 0 )
				index = bc.Parent.Controls.Count - 1;

			return bc.Parent.Controls[index].AccessibilityObject;
		}

		public override AccessibleRole Role
		{
			get
			{
				return AccessibleRole.MenuBar;
			}

		}

		public override string Name
		{
			get 
			{ 				
				return bar.BarName;
			}
		}

		public override AccessibleObject GetSelected()
		{
			// Owner must be a BarControlInternal; the hot-tracked item is reported as the
			// selection.
			BarControlInternal barControl = this.Owner as BarControlInternal;
			return this.GetAccessibleObjectFromBarItem(barControl.barRenderer.CurrentHotTrackItem);
		}

		public override AccessibleObject GetFocused()
		{
			// Screen readers get the hot-tracked item as focus because keyboard focus stays
			// elsewhere.
			return GetSelected();
		}

	}

	/// <summary>
	/// Accessible object for a menu popup.
	/// </summary>
	[CALNETEC.Documentation.DocumentationExclude]
	public class MenuGridAccessibleObject : BarItemsContainerAccessibleObject
	{
		public MenuGridAccessibleObject( ParentBarItem parentItem, Control parent ) : base(parentItem,parent)
		{
		}

		public override AccessibleRole Role
		{
			get
			{
				return AccessibleRole.MenuPopup;
			}
		}

		public override string Name
		{
			get 
			{ 				
				// Falls back to the base name when the container is not a ParentBarItem.
				if( this.container is ParentBarItem )
					return ((ParentBarItem)this.container).Text;
				else
					return base.Name;
			}
		}

		public override AccessibleObject GetSelected()
		{
			MenuGrid mg = this.Owner as MenuGrid;
			return this.GetAccessibleObjectFromBarItem(mg.CurrentHotTrackItem);
		}

		public override AccessibleObject GetFocused()
		{
			return GetSelected();
		}
	}

	[CALNETEC.Documentation.DocumentationExclude]
	public class AccessibilityUtils
	{
		public static void AddItemsToList( ArrayList list, IBarItemContainer container,Control owner, AccessibleObject parentAO,Hashtable ht )
		{
			// Starts at -1 so the first listed child gets index 0.
			int i=-1;
			AccessibleObject child;
			foreach( BarItem subItem in (ArrayList)container.Items )
			{
				// NewMenuItem entries are left out and take no index, so indexes stay consecutive
				// among the listed children.
				if( subItem is NewMenuItem )
					continue;

				i++;
				child = null;

				if( subItem is ParentBarItem )
				{
					ParentBarItem pbItem = subItem as ParentBarItem;
					// Without a manager the submenu is wrapped as is; with one, its merged
					// equivalent is wrapped instead.
					if( container.Manager != null )
						pbItem = container.Manager.GetMergedEquivalent( pbItem, pbItem ) as ParentBarItem;

					child = new SubMenuAccessibleObject( pbItem, owner, parentAO, i );
				}
				else
					child = new MenuItemAccessibleObject( subItem,owner, parentAO, i );

				list.Add( child );
				// Keyed by the original item, even when the accessible object wraps a merged
				// equivalent.
				ht[ subItem ] = child;
			}
		}
	}

	/// <summary>
	/// A PopupControlContainer using a ListBox as it's primary control.
	/// </summary>
	[ToolboxItem( false ), CALNETEC.Documentation.DocumentationExclude]
	public class ListBoxContainer : CALNETEC.Windows.Forms.PopupControlContainer
	{
		private ListBox listBox = null;
		private ListBox defaultListBox = null;

		public ListBoxContainer()
		{
			// Set the Selectable style to False so that this will
			// not Focus the control itself.
			SetStyle( ControlStyles.Selectable, false );
			
			// Give it an initial Size of 20x20.
			this.Size = new Size( 20, 20 );
			
			// Use a single border by default for ListBoxContainer.
			this.BorderStyle = BorderStyle.FixedSingle;

			this.ListBox = new CALNETEC.Windows.Forms.Grid.GridComboBoxListBoxPart();
			// Kept so Dispose can tell the built-in list box from one assigned by the caller.
			defaultListBox = this.ListBox;
		}

		

		

		/// <summary>
		/// Attaches the ListBox to the Controls Collection.
		/// </summary>
		protected virtual void AttachListBox()
		{
			if( listBox != null )
			{
				// Add it to the control's collection.
				this.Controls.Add( this.listBox );
				
				// Prepare the ListBox for display.
				this.listBox.BorderStyle = BorderStyle.None;
				this.listBox.Visible = true;
				this.listBox.Location = new Point( 0, 0 );
				
				// Make sure a minimum height is present.
				if( this.listBox.Height < 10 )
					this.listBox.Height = 10;
				
				// Set our height the same as the ListBox's + 1 (for borders).
				this.Height = this.listBox.Height + 1;

				// Any mouse-up in the list closes the popup as a selection.
				this.listBox.MouseUp -= new MouseEventHandler( ListBoxMouseUp );
				this.listBox.MouseUp += new MouseEventHandler( ListBoxMouseUp );
			}
		}

		/// <summary>
		/// Detachs the ListBox from the Controls Collection.
		/// </summary>
		protected virtual void DetachListBox()
		{
			if( this.listBox != null )
			{
				this.listBox.MouseUp -= new MouseEventHandler( this.ListBoxMouseUp );
				this.Controls.Remove( this.listBox );

				// Release the reference.
				this.listBox = null;
			}
			
		}

		/// <summary>
		/// Overridden. Releases the resources; a custom ListBox is left to its owner.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// A custom ListBox belongs to the caller, so remove it
				// before the child controls get disposed.
				if( this.defaultListBox != this.listBox )
				{
					// Removing it first keeps the base dispose of child controls from disposing a
					// list box the caller owns.
					this.Controls.Remove( this.listBox );
				}
				
				// Detach the listBox before the normal dispose cycle. Detaching takes it out of
				// the child controls, so the built-in list box is disposed here.
				DetachListBox();
				if( this.defaultListBox != null )
					this.defaultListBox.Dispose();
			}
			
			base.Dispose( disposing );	
		}

		/// <summary>
		/// Processes Windows messages.
		/// </summary>
		protected override void WndProc( ref Message msg )
		{
			// Trap a Mouse Activate so that this window does not activate.
			if( msg.Msg == 0x0021 )
			{
				// Base is skipped so the click does not activate this window and focus stays where
				// it was.
				msg.Result = (IntPtr) WinAPI.MA_NOACTIVATE;
			}
			else
				base.WndProc( ref msg );
		}


		/// <summary>
		/// The ListBox control to use as this control's client area.
		/// </summary>
		public ListBox ListBox
		{
			get
			{
				return this.listBox;
			}
			set
			{
				// Assigning the same list box again does nothing.
				if( this.listBox != value )
				{
					// Detach the current listbox.
					DetachListBox();
					
					this.listBox = value;

					// Attach the next listbox.
					AttachListBox();
				}
			}
		}

		

		/// <summary>
		/// Overridden. Performs initialization work before popping up.
		/// </summary>
		protected override void OnBeforePopup( System.ComponentModel.CancelEventArgs args )
		{
			// Attach calls (if the ListBox was changed since last popup we 
			// will need to call AttachListBox() to add it to the Controls
			// collection.
			
			// Since all work is performed internally no cancellation is required.
			AttachListBox();

			base.OnBeforePopup( args );

			
		}

		private void ListBoxMouseUp( object sender, MouseEventArgs e )
		{
			this.HidePopup( Windows.Forms.PopupCloseType.Selection );
		}
	}
}
