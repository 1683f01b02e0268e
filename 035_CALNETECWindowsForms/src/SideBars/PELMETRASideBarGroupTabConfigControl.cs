using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.SideBars
{
	/// <summary>
	/// Control to configure tab group configuration
	/// </summary>
	public partial class PELMETRASideBarGroupTabConfigControl : CALNETEC.Common.PELMETRAUserControl 
		, IChangedNotifier
	{
		#region Construction

		/// <summary>
		/// Contructor
		/// </summary>
		public PELMETRASideBarGroupTabConfigControl()
		{
			InitializeComponent();
            // Turned on only after InitializeComponent, so setting up the check boxes raises no
            // change.
            cncNotification.NotificationEnabled = true;
        }

		#endregion
		#region Read/Write configuration...

		/// <summary>
		/// (Re-)Reads configuration
		/// </summary>
		/// <param name="yConfig">Configuration</param>
		public void ReadConfiguration(PELMETRASideBarGroupTabConfig yConfig)
		{
			// Setting Checked fires the change controller; while this section is pushed,
			// _uiEvents.Enabled is expected to be false, so loading values reports no user change.
			using (_uiEvents.PushPopSection())
			{
				chkActivateTabsWithMouseOver.Checked = yConfig.ActivateTabsWithMouseOver;
				chkSelectWithSingleClick.Checked = yConfig.SelectWithSingleClick;
				chkHoverSelection.Checked = yConfig.HoverSelection;
			}
		}

		/// <summary>
		/// Writes configuration
		/// </summary>
		/// <param name="yConfig">Configuration</param>
		public void WriteConfiguration(PELMETRASideBarGroupTabConfig yConfig)
		{
			// Writing only reads the check boxes, but the section still keeps any change events
			// quiet while it runs.
			using (_uiEvents.PushPopSection())
			{
				yConfig.ActivateTabsWithMouseOver = chkActivateTabsWithMouseOver.Checked;
				yConfig.SelectWithSingleClick = chkSelectWithSingleClick.Checked;
				yConfig.HoverSelection = chkHoverSelection.Checked;
			}
		}
		#endregion
		#region Change notification

		private void cncNotification_NotifyChanged(object sender, EventArgs e)
		{
			// Changes made by code inside a pushed section are dropped here; only user edits reach
			// subscribers.
			if (_uiEvents.Enabled)
			{
                RaiseChangedNotification(this, EventArgs.Empty);
            }
		}

		/// <summary>
		/// Occurs when the configuration changed from user interaction
		/// </summary>
		[System.ComponentModel.Category("PELMETRADropDown")]
		public event System.EventHandler ChangedNotification
		{
			add
			{
				Events.AddHandler(_eventKeyChangedNotification, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyChangedNotification, value);
			}
		}

		/// <summary>
		/// Returns true if an event handler is attached to the ChangedNotification event
		/// </summary>
		/// <returns>true = Event handler is attached</returns>
		protected bool IsHookedChangedNotification() { return Events[_eventKeyChangedNotification] != null; }
		/// <summary>
		/// Raises the ChangedNotification event
		/// </summary>
		/// <param name="ySender">Event sender</param>
		/// <param name="yArgs">Event arguments</param>
		private void RaiseChangedNotification(object ySender, System.EventArgs yArgs)
		{
			// Handlers live in the control's Events list under this key, so a null result means no
			// subscriber and nothing is raised.
			var yHandler = Events[_eventKeyChangedNotification] as System.EventHandler;
			if (yHandler != null) 
			{
				yHandler(ySender, yArgs);
			}
        }
        #endregion
        #region class members

        /// <summary>
        /// One key object per instance; add, remove and raise must all use this same key.
        /// </summary>
        private object _eventKeyChangedNotification = new object();
        private CALNETEC.Windows.Forms.StatusStack _uiEvents = new CALNETEC.Windows.Forms.StatusStack();

        #endregion
    }
}
