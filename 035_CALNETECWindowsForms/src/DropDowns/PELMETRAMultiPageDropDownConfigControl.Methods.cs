/*
 * Edits four boolean settings of a PELMETRAMultiPageDropDownConfig through one checkbox each.
 * ReadConfiguration copies the config into the checkboxes, and WriteConfiguration copies them
 * back, field by field. A ChangedNotificationController watches the checkboxes, and its handler
 * passes a change on as this control's ChangedNotification event. It does so only while
 * `_uiEvents.Enabled`. ReadConfiguration sets the boxes inside a pushed section of that same
 * stack.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DropDowns
{
	public partial class PELMETRAMultiPageDropDownConfigControl : PELMETRAUserControl, IChangedNotifier
	{
		#region Implemented Interfaces
		//////////////////////////////////
		// Implemented interfaces
		//////////////////////////////////        
		#endregion

		#region Events
		//////////////////////////////////
		// Events
		//////////////////////////////////        
        private object _eventKeyChangedNotification = new object();
        [Category( "PELMETRADropDown" )]
        public event EventHandler ChangedNotification
        {
            // Handlers live in the component's Events list under a key object. The key is created
            // per instance, not shared statically.
            add    { base.Events.AddHandler   ( _eventKeyChangedNotification, value ); }
            remove { base.Events.RemoveHandler( _eventKeyChangedNotification, value ); }
        }
        /// <summary>
        /// This is true when at least one ChangedNotification handler is attached.
        /// </summary>
        protected bool IsHookedChangedNotification()
        { return this.Events[_eventKeyChangedNotification] != null; }
        /// <summary>
        /// This invokes all attached handlers with the given sender. It does nothing when none are
        /// attached.
        /// </summary>
        private void RaiseChangedNotification( object ySender, EventArgs yArgs )
        { EventHandler myDelegate = this.Events[_eventKeyChangedNotification] as EventHandler; if( myDelegate != null ) myDelegate( ySender, yArgs ); }
		#endregion

		#region (Properties)ManyToOne
		//////////////////////////////////
		// (Properties)ManyToOne
		//////////////////////////////////        
		#endregion

		#region Properties
		//////////////////////////////////
		// Properties
		//////////////////////////////////        
		#endregion

		#region Fields
		//////////////////////////////////
		// Fields
		//////////////////////////////////        
		#endregion

		#region Fields (UIEvent)
		private StatusStack _uiEvents = new StatusStack();
		#endregion

		#region Fields (NamingConvention)
		#endregion

		#region Constructors, Destructor
		//////////////////////////////////
		// AutoConstructor
		//////////////////////////////////        
		//////////////////////////////////
		// DownCreatorConstructors (leiten sich selbst ab)
		//////////////////////////////////        
		//////////////////////////////////
		// ManyToOneConstructors
		//////////////////////////////////        
		//////////////////////////////////
		// AutoConstructorsNonPublic
		//////////////////////////////////        
		//////////////////////////////////
		// Constructors
		//////////////////////////////////        

        public PELMETRAMultiPageDropDownConfigControl()
        {
            this.InitializeComponent();
            // Notification is switched on only after InitializeComponent has registered all four
            // checkboxes with the controller.
            this.cncNotification.NotificationEnabled = true;
        }

		//////////////////////////////////
		// StaticConstructor
		//////////////////////////////////        
		//////////////////////////////////
		// Destructor
		//////////////////////////////////        
		#endregion

		#region Methods

		//////////////////////////////////
		// Externals
		//////////////////////////////////        

		#region IChangedNotifier Members

		public void ReadConfiguration( PELMETRAMultiPageDropDownConfig yConfig )
		{
			// A null `yConfig` throws here. Setting Checked inside the pushed section is what
			// keeps cncNotification_NotifyChanged from forwarding these loads.
			using( this._uiEvents.PushPopSection() )
			{
                this.chkActivateTabsWithMouseOver.Checked = yConfig.ActivateTabsWithMouseOver;
                this.chkSelectWithSingleClick    .Checked = yConfig.SelectWithSingleClick;
                this.chkHoverSelection           .Checked = yConfig.HoverSelection;
                this.chkSaveDropDownSize         .Checked = yConfig.SaveDropDownSize;
			}
		}

		public void WriteConfiguration( PELMETRAMultiPageDropDownConfig yConfig )
		{
			using( this._uiEvents.PushPopSection() )
			{
                // Each field maps to the checkbox of the same meaning, mirroring ReadConfiguration
                // exactly.
                yConfig.ActivateTabsWithMouseOver = this.chkActivateTabsWithMouseOver.Checked;
                yConfig.SelectWithSingleClick     = this.chkSelectWithSingleClick    .Checked;
                yConfig.HoverSelection            = this.chkHoverSelection           .Checked;
                yConfig.SaveDropDownSize          = this.chkSaveDropDownSize         .Checked;
			}
		}

		#endregion

		//////////////////////////////////
		// Eventhandler
		//////////////////////////////////        

        private void cncNotification_NotifyChanged( object sender, EventArgs e )
        {
            if( this._uiEvents.Enabled )
            {
				// The sender is always this control, not the checkbox that changed, and the
				// arguments are EventArgs.Empty.
				this.RaiseChangedNotification( this, EventArgs.Empty );
            }
        }

		//////////////////////////////////
		// Internals
		//////////////////////////////////        

		//////////////////////////////////
		// Miscellaneous
		//////////////////////////////////        

		#endregion
	}
}
