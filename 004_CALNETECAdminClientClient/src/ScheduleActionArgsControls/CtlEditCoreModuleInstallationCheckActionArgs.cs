/*
 * Edits the core name and core-module name of a CoreModuleActionArgs through two drop-down lists.
 * Refresh fills the core list from the configuration service and selects the stored core. It then
 * fills the module list from that core's dynamic configuration and selects the stored module, all
 * inside a _uiEvents section. The commit handlers write user choices back only while
 * _uiEvents.Enabled holds, then call OnChangedNotification. A core's configuration is cached by
 * name, so refilling the module list for the same core does not load it again.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Environment.Data.Admin.Scheduling20;
using CALNETEC.Environment.Data.CACore;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Dialogs;
using DebugLog=CALNETEC.Common.DebugLog;

namespace CALNETEC.AdminClient.Client.ScheduleActionArgsControls {
	
	public class CtlEditCoreModuleInstallationCheckActionArgs : ScheduleArgsTypeSafeControl, IChangedNotifier {
		/// <summary>
		/// Cache for FillCoreModuleNames: the configuration last loaded and the core name it
		/// belongs to, set together and only when a load returns non-null.
		/// </summary>
		private CoreDynamicConfiguration _lastLoadedCoreConfig = null;
		private string _lastLoadedCoreName="";
		
		/// <summary>
		/// Guard for the UI handlers: Refresh fills the controls inside a PushPopSection, and each
		/// handler writes back only while Enabled holds.
		/// </summary>
		private StatusStack _uiEvents = new StatusStack();

		#region Windows Form-Designer-Code

		private System.Windows.Forms.Label lbCore;
		private System.Windows.Forms.ComboBox cbCore;
		private System.Windows.Forms.Label lbModul;
		private System.Windows.Forms.ComboBox cbModul;
		private System.Windows.Forms.GroupBox grpCheckInstall;
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CtlEditCoreModuleInstallationCheckActionArgs() {
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
			this.lbCore = new System.Windows.Forms.Label();
			this.cbCore = new System.Windows.Forms.ComboBox();
			this.lbModul = new System.Windows.Forms.Label();
			this.cbModul = new System.Windows.Forms.ComboBox();
			this.grpCheckInstall = new System.Windows.Forms.GroupBox();
			this.grpCheckInstall.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbCore
			// 
			this.lbCore.Location = new System.Drawing.Point(6, 17);
			this.lbCore.Name = "lbCore";
			this.lbCore.Size = new System.Drawing.Size(40, 21);
			this.lbCore.TabIndex = 0;
			this.lbCore.Text = "Core:";
			this.lbCore.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbCore
			// 
			this.cbCore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbCore.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCore.Location = new System.Drawing.Point(78, 18);
			this.cbCore.Name = "cbCore";
			this.cbCore.Size = new System.Drawing.Size(220, 21);
			this.cbCore.TabIndex = 1;
			this.cbCore.SelectionChangeCommitted += new System.EventHandler(this.cbCore_SelectionChangeCommitted);
			// 
			// lbModul
			// 
			this.lbModul.Location = new System.Drawing.Point(6, 49);
			this.lbModul.Name = "lbModul";
			this.lbModul.Size = new System.Drawing.Size(72, 21);
			this.lbModul.TabIndex = 0;
			this.lbModul.Text = "Core-Modul:";
			this.lbModul.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbModul
			// 
			this.cbModul.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbModul.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbModul.Location = new System.Drawing.Point(78, 50);
			this.cbModul.Name = "cbModul";
			this.cbModul.Size = new System.Drawing.Size(220, 21);
			this.cbModul.TabIndex = 1;
			this.cbModul.SelectionChangeCommitted += new System.EventHandler(this.cbModul_SelectionChangeCommitted);
			// 
			// grpCheckInstall
			// 
			this.grpCheckInstall.Controls.Add(this.lbModul);
			this.grpCheckInstall.Controls.Add(this.cbCore);
			this.grpCheckInstall.Controls.Add(this.cbModul);
			this.grpCheckInstall.Controls.Add(this.lbCore);
			this.grpCheckInstall.Dock = System.Windows.Forms.DockStyle.Top;
			this.grpCheckInstall.Location = new System.Drawing.Point(4, 4);
			this.grpCheckInstall.Name = "grpCheckInstall";
			this.grpCheckInstall.Size = new System.Drawing.Size(304, 86);
			this.grpCheckInstall.TabIndex = 2;
			this.grpCheckInstall.TabStop = false;
			this.grpCheckInstall.Text = "Installation prüfen";
			// 
			// CtlEditCoreModuleInstallationCheckActionArgs
			// 
			this.Controls.Add(this.grpCheckInstall);
			this.Name = "CtlEditCoreModuleInstallationCheckActionArgs";
			this.Padding = new System.Windows.Forms.Padding(4);
			this.Size = new System.Drawing.Size(312, 101);
			this.grpCheckInstall.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#endregion

		/// <summary>
		/// Zugriff auf die Parameter.
		/// </summary>
		public CoreModuleActionArgs ActionParameters {
			get {
				// Null when Parameters is not a CoreModuleActionArgs; Refresh and the handlers use
				// it without a null check, so that type is a precondition.
				return Parameters as CoreModuleActionArgs;
			}
		}

		private AdministrationClient Client {
			get {
				return GetAdminClientService(typeof(AdministrationClient)) as AdministrationClient;
			}
		}

		private ICoreAdminConfigurationService CAConfigurationService {
			get {
				return GetAdminClientService(typeof(ICoreAdminConfigurationService)) as ICoreAdminConfigurationService;
			}
		}

		/// <summary>
		/// Zugriff auf die gewählten anzuwendenden Core-Name, bzw. "" wenn kein Core ausgewählt.
		/// </summary>
		public string SelectedCoreName {
			get {
				if (cbCore.SelectedItem == null) {
					return "";
				} else {
					return cbCore.SelectedItem as string;
				}
			}
		}

		/// <summary>
		/// Zugriff auf den gewählten anzuwendenden Core-Modul-Name, bzw. "" wenn kein Modul ausgewählt.
		/// </summary>
		public string SelectedCoreModuleName {
			get {
				if (cbModul.SelectedItem == null) {
					return "";
				} else {
					return cbModul.SelectedItem as string;
				}
			}
		}

		/// <summary>
		/// Rebuilds the core list sorted by ArrayList.Sort and reselects the earlier choice when it
		/// is still listed; with no configuration service the list is left empty.
		/// </summary>
		private void FillCoreNames() {
			string vorher = SelectedCoreName;

			cbCore.Items.Clear();

			if (CAConfigurationService == null) {
				return;
			}

			string[] coreNames = CAConfigurationService.GetAllCoreNames(SessionID);

			if (coreNames != null) {
				ArrayList coreNamesSortiert = new ArrayList(coreNames);
				coreNamesSortiert.Sort();
				foreach (string cn in coreNamesSortiert) {
					cbCore.Items.Add(cn);
				}
			}

			if (vorher != "") {
				cbCore.SelectedItem = vorher;
			}
		}

		private void FillCoreModuleNames() {
			string vorher = SelectedCoreModuleName;

			cbModul.Items.Clear();

			if (CAConfigurationService == null) {
				return;
			}

			// With no core chosen the module list stays empty.
			if (SelectedCoreName != "") {
				// Reuse the cached configuration; it is replaced only when the selected core
				// differs from the cached name. If that load returns null, the cache keeps the
				// older core, confToLoad stays null and the list stays empty.
				CoreDynamicConfiguration confToLoad = _lastLoadedCoreConfig;
				//
				if (_lastLoadedCoreName != SelectedCoreName) {
					// ggf. Config laden:
					confToLoad = CAConfigurationService.GetCoreDynamicConfiguration(SessionID, SelectedCoreName);
					if (confToLoad != null) {
						_lastLoadedCoreName = SelectedCoreName;
						_lastLoadedCoreConfig = confToLoad;
					}
				}

				if (confToLoad != null) {
					ArrayList coreModNames = new ArrayList();
					// Module names come from each CoreModuleConfiguration's ConfigName and are
					// sorted before display.
					foreach (CoreModuleConfiguration coreMod in confToLoad.CoreModules) {
						coreModNames.Add(coreMod.ConfigName);
					}
					coreModNames.Sort();
					foreach (string cn in coreModNames) {
						cbModul.Items.Add(cn);
					}
				}
			}

			// Reselects the earlier module when the new list has it, e.g. module X stays chosen
			// when the new core also has an X.
			if (vorher != "") {
				cbModul.SelectedItem = vorher;
			}
		}

		#region Überschriebene Methoden

		/// <summary>Zeige Parameter an.</summary>
		public override void Refresh() {
			// Core first, then modules: FillCoreModuleNames reads the core selected just above.
			// SelectionChangeCommitted is raised only by user changes, so these programmatic
			// selections do not reach the handlers.
			using (_uiEvents.PushPopSection()) {
				FillCoreNames();
				cbCore.SelectedItem = ActionParameters.CoreName;
				//
				FillCoreModuleNames();
				cbModul.SelectedItem = ActionParameters.CoreModuleName;
			}
			//

			base.Refresh();
		}

		/// <summary>
		/// Enables both combos only when not read-only, reading the ReadOnly property after the
		/// base call.
		/// </summary>
		protected override void OnReadOnlyChanged(bool yNewReadOnly) {
			base.OnReadOnlyChanged(yNewReadOnly);
			//
			bool ro = ReadOnly;
			cbCore.Enabled = !ro;
			cbModul.Enabled = !ro;
		}


		#region UI-Event-Handler:

		private void cbCore_SelectionChangeCommitted(object sender, EventArgs e) {
			if (_uiEvents.Enabled) {
				ActionParameters.CoreName = SelectedCoreName;
				// The saved module name follows the module combo for the new core.
				FillCoreModuleNames();
				// Example: with module X stored, choosing a core that also has X keeps X; choosing
				// one without X stores "".
				ActionParameters.CoreModuleName = SelectedCoreModuleName;
				//
				OnChangedNotification();
			}
		}

		private void cbModul_SelectionChangeCommitted(object sender, EventArgs e) {
			if (_uiEvents.Enabled) {
				ActionParameters.CoreModuleName = SelectedCoreModuleName;
				//
				OnChangedNotification();
			}
		}

		#endregion

		#region IChangedNotifier Member

		/// <summary>
		/// Forwards subscriptions to the interface event onto the base ChangedNotification event.
		/// </summary>
		event EventHandler IChangedNotifier.ChangedNotification {
			add {
				base.ChangedNotification += value;
			}
			remove {
				base.ChangedNotification -= value;
			}
		}

		#endregion
		#endregion
	}
}
