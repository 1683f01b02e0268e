/*
 * A settings page control that fills itself with a tiled switch list and hands a switch collection
 * to it. Setting the switches stores the caption, image key and collection on the base control,
 * then passes the collection and write mode to the list. Reading data runs the base read, then
 * refreshes the list.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Settings;

namespace CALNETEC.Windows.Forms.Settings
{
	/// <summary><c>PELMETRASettingsSwitchesListControl</c> ist ein Control, das einen Listeneditor auf Schalter (nur Name - bzw. optional Name + z.B. dynamischen Typ, mehr nicht) in den <c>PELMETRASettings</c> anzeigt und editierbar macht (d.h. Einträge pflegen)</summary>
	public class PELMETRASettingsSwitchesListControl : CALNETEC.Windows.Forms.Settings.PELMETRASettingsBaseControl
	{
		/// <summary><c>PELMETRASettingsSwitchesTiledListControl</c></summary>
		protected CALNETEC.Windows.Forms.Settings.PELMETRASettingsSwitchesTiledListControl ctlSwitches;
		
		/// <summary>Settings-Schalter einstellen</summary>
		public void PELMETRASetSettingsSwitches(
				string yCaption,
				string yImageKeyName,
				CALNETEC.Windows.Forms.Settings.PELMETRASettingsSwitchCollection ySettingsSwitches,
				bool yUseDirectWriteToStore)
		{
			Caption = yCaption;
			ImageKeyName = yImageKeyName;
			SettingsHolder = ySettingsSwitches;
			// The list gets the same collection that was just stored as SettingsHolder, so both
			// work on one object.
			ctlSwitches.PELMETRASetSettingsSwitchesRoot(ySettingsSwitches, yUseDirectWriteToStore);
		}
		
		/// <summary>OnPELMETRAReadData</summary>
		protected override void OnPELMETRAReadData()
		{
			base.OnPELMETRAReadData();
			ctlSwitches.PELMETRARefreshList();
		}
		
		/// <summary>_Ctor</summary>
		public PELMETRASettingsSwitchesListControl()
		{
			InitializeComponent();
		}
		/// <summary>
		/// SetChildIndex 0 makes the list dock last, so its Fill takes only the space left by
		/// docked siblings.
		/// </summary>
		private void InitializeComponent()
		{
			ctlSwitches = new CALNETEC.Windows.Forms.Settings.PELMETRASettingsSwitchesTiledListControl();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// ctlSwitches
			// 
			this.ctlSwitches.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.ctlSwitches.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cmEventNotifier.SetEventNotification(this.ctlSwitches, true);
			this.ctlSwitches.Location = new System.Drawing.Point(0, 45);
			this.ctlSwitches.Name = "ctlSwitches";
			this.ctlSwitches.Size = new System.Drawing.Size(603, 355);
			this.ctlSwitches.TabIndex = 4;
			// 
			// PELMETRASettingsSwitchesListControl
			// 
			this.Controls.Add(this.ctlSwitches);
			this.Name = "PELMETRASettingsSwitchesListControl";
			this.Size = new System.Drawing.Size(603, 400);
			this.Controls.SetChildIndex(this.ctlSwitches, 0);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
