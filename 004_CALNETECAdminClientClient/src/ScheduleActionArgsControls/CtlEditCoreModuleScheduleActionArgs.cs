/*
 * Edits a CoreModuleActionArgs for a scheduled call: core, core module, method name and the
 * EnsureCheckedInstallation flag. Refresh fills the core list, then the module list for the
 * selected core, then the method combo, then the check box, all inside a _uiEvents section. The
 * handlers write back only while _uiEvents.Enabled holds. The method combo is a fixed list when
 * LimitToPossibleMethodNames is set and editable text otherwise. Each handler copies its control's
 * value into ActionParameters and calls OnChangedNotification.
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
	
	public class CtlEditCoreModuleScheduleActionArgs : ScheduleArgsTypeSafeControl, IChangedNotifier {
		/// <summary>
		/// Cache for FillCoreModuleNames: the configuration last loaded and its core name, set
		/// together and only when a load returns non-null.
		/// </summary>
		private CoreDynamicConfiguration _lastLoadedCoreConfig = null;
		private string _lastLoadedCoreName="";
		
		/// <summary>
		/// Guard for the UI handlers: Refresh sets the controls inside a PushPopSection, and each
		/// handler writes back only while Enabled holds.
		/// </summary>
		private StatusStack _uiEvents = new StatusStack();

		#region Windows Form-Designer-Code

		private System.Windows.Forms.Label lbCore;
		private System.Windows.Forms.ComboBox cbCore;
		private System.Windows.Forms.Label lbModul;
		private System.Windows.Forms.ComboBox cbModul;
		private System.Windows.Forms.Label lbMethode;
		private System.Windows.Forms.ComboBox cbMethode;
		private System.Windows.Forms.CheckBox chkCheckInstallation;
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CtlEditCoreModuleScheduleActionArgs() {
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
			this.lbMethode = new System.Windows.Forms.Label();
			this.cbMethode = new System.Windows.Forms.ComboBox();
			this.chkCheckInstallation = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lbCore
			// 
			this.lbCore.Location = new System.Drawing.Point(8, 8);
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
			this.cbCore.Location = new System.Drawing.Point(80, 8);
			this.cbCore.Name = "cbCore";
			this.cbCore.Size = new System.Drawing.Size(224, 21);
			this.cbCore.TabIndex = 1;
			this.cbCore.SelectionChangeCommitted += new System.EventHandler(this.cbCore_SelectionChangeCommitted);
			// 
			// lbModul
			// 
			this.lbModul.Location = new System.Drawing.Point(8, 40);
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
			this.cbModul.Location = new System.Drawing.Point(80, 40);
			this.cbModul.Name = "cbModul";
			this.cbModul.Size = new System.Drawing.Size(224, 21);
			this.cbModul.TabIndex = 1;
			this.cbModul.SelectionChangeCommitted += new System.EventHandler(this.cbModul_SelectionChangeCommitted);
			// 
			// lbMethode
			// 
			this.lbMethode.Location = new System.Drawing.Point(8, 72);
			this.lbMethode.Name = "lbMethode";
			this.lbMethode.Size = new System.Drawing.Size(72, 21);
			this.lbMethode.TabIndex = 0;
			this.lbMethode.Text = "Methode:";
			this.lbMethode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbMethode
			// 
			this.cbMethode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbMethode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMethode.Location = new System.Drawing.Point(80, 72);
			this.cbMethode.Name = "cbMethode";
			this.cbMethode.Size = new System.Drawing.Size(224, 21);
			this.cbMethode.TabIndex = 1;
			this.cbMethode.SelectionChangeCommitted += new System.EventHandler(this.cbMethode_SelectionChangeCommitted);
			this.cbMethode.TextChanged += new System.EventHandler(this.cbMethode_TextChanged);
			// 
			// chkCheckInstallation
			// 
			this.chkCheckInstallation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.chkCheckInstallation.Location = new System.Drawing.Point(80, 99);
			this.chkCheckInstallation.Name = "chkCheckInstallation";
			this.chkCheckInstallation.Size = new System.Drawing.Size(224, 24);
			this.chkCheckInstallation.TabIndex = 2;
			this.chkCheckInstallation.Text = "Installation / DB prüfen";
			this.chkCheckInstallation.UseVisualStyleBackColor = true;
			this.chkCheckInstallation.CheckedChanged += new System.EventHandler(this.chkCheckInstallation_CheckedChanged);
			// 
			// CtlEditCoreModuleScheduleActionArgs
			// 
			this.Controls.Add(this.chkCheckInstallation);
			this.Controls.Add(this.cbCore);
			this.Controls.Add(this.lbCore);
			this.Controls.Add(this.lbModul);
			this.Controls.Add(this.cbModul);
			this.Controls.Add(this.lbMethode);
			this.Controls.Add(this.cbMethode);
			this.Name = "CtlEditCoreModuleScheduleActionArgs";
			this.Size = new System.Drawing.Size(312, 124);
			this.ResumeLayout(false);
		}
		#endregion

		#endregion

		/// <summary>
		/// Zugriff auf die Parameter.
		/// </summary>
		public CoreModuleActionArgs ActionParameters {
			get {
				// Null when Parameters is not a CoreModuleActionArgs; Refresh, FillMethodenNamen
				// and the handlers use it without a null check, so that type is a precondition.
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
		/// Zugriff auf den gewählten anzuwendenden Methoden-Name.
		/// </summary>
		public string SelectedMethodName {
			// Prefers the selected item and falls back to the combo text. In the editable mode, a
			// typed name with no list match is returned as typed.
			get {
				// wenn im DropDown-Modus: was immer im Text steht
				// wenn im DropDownList-Modus: was immer im Combo-Item steht
				if (cbMethode.SelectedItem != null) {
					return cbMethode.SelectedItem as string;
				} else {
					return cbMethode.Text;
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
				// Reuse the cached configuration unless the selected core differs from the cached
				// name. A null load leaves both the cache and the list empty of the new core.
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
					foreach (CoreModuleConfiguration coreMod in confToLoad.CoreModules) {
						coreModNames.Add(coreMod.ConfigName);
					}
					coreModNames.Sort();
					foreach (string cn in coreModNames) {
						cbModul.Items.Add(cn);
					}
				}
			}

			// Reselects the earlier module when the new core's list also contains it.
			if (vorher != "") {
				cbModul.SelectedItem = vorher;
			}
		}

		/// <summary>
		/// Rebuilds the method combo for the current mode and keeps the earlier name. In list mode
		/// the items are PossibleMethodNames in their given order, unsorted, and the earlier name
		/// is reselected when listed. In text mode only the text is set.
		/// </summary>
		private void FillMethodenNamen() {
			string vorher = SelectedMethodName;

			if (ActionParameters.LimitToPossibleMethodNames) {
				// Liste (nicht editierbar)
				cbMethode.DropDownStyle = ComboBoxStyle.DropDownList;
				cbMethode.Items.Clear();
				foreach (string pmn in ActionParameters.PossibleMethodNames) {
					cbMethode.Items.Add(pmn);
				}
				cbMethode.SelectedItem = vorher;
			} else {
				// Text (editierbar)
				cbMethode.DropDownStyle = ComboBoxStyle.DropDown;
				cbMethode.Text = vorher;
			}
		}

		#region Überschriebene Methoden

		/// <summary>Zeige Parameter an.</summary>
		public override void Refresh() {
			// Order matters: each fill reads the selection made just before it. The check box is
			// set inside the section too, because CheckedChanged, unlike SelectionChangeCommitted,
			// is raised for programmatic changes as well.
			using (_uiEvents.PushPopSection()) {
				FillCoreNames();
				cbCore.SelectedItem = ActionParameters.CoreName;
				//
				FillCoreModuleNames();
				cbModul.SelectedItem = ActionParameters.CoreModuleName;
				//
				FillMethodenNamen();
				cbMethode.SelectedItem = ActionParameters.MethodName;
				//
				if (cbMethode.SelectedItem == null) {
					cbMethode.Text = ActionParameters.MethodName;
				}
				//
				chkCheckInstallation.Checked = ActionParameters.EnsureCheckedInstallation;
			}
			//

			base.Refresh();
		}

		/// <summary>
		/// Enables all four inputs only when not read-only, reading the ReadOnly property after the
		/// base call.
		/// </summary>
		protected override void OnReadOnlyChanged(bool yNewReadOnly) {
			base.OnReadOnlyChanged(yNewReadOnly);
			//
			bool ro = ReadOnly;
			cbCore.Enabled = !ro;
			cbModul.Enabled = !ro;
			cbMethode.Enabled = !ro;
			chkCheckInstallation.Enabled = !ro;
		}


		#region UI-Event-Handler:

		private void cbCore_SelectionChangeCommitted(object sender, EventArgs e) {
			if (_uiEvents.Enabled) {
				ActionParameters.CoreName = SelectedCoreName;
				// The module list is rebuilt for the new core; the saved module name follows the
				// module combo.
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

		/// <summary>
		/// TextChanged is raised on every edit in the editable mode and on programmatic text
		/// changes, so the stored method name follows typing keystroke by keystroke.
		/// </summary>
		private void cbMethode_TextChanged(object sender, EventArgs e) {
			if (_uiEvents.Enabled) {
				ActionParameters.MethodName = SelectedMethodName;
				//
				OnChangedNotification();
			}
		}

		/// <summary>
		/// Covers picks from the list, which is the only way to change the name when the combo is a
		/// DropDownList.
		/// </summary>
		private void cbMethode_SelectionChangeCommitted(object sender, EventArgs e) {
			if (_uiEvents.Enabled) {
				ActionParameters.MethodName = SelectedMethodName;
				//
				OnChangedNotification();
			}
		}

		/// <summary>
		/// CheckedChanged is raised by clicks and by code alike; only the _uiEvents guard tells
		/// them apart.
		/// </summary>
		private void chkCheckInstallation_CheckedChanged(object sender, EventArgs e) {
			if (_uiEvents.Enabled) {
				ActionParameters.EnsureCheckedInstallation = chkCheckInstallation.Checked;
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
