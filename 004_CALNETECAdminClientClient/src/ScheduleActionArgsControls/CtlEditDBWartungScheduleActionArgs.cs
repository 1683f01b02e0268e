/*
 * Edits a DBWartungScheduleActionArgs: the database connections to maintain, chosen in a checked
 * list, and three action flags. Refresh builds the list from the database unique names in the core
 * admin configuration and checks the stored ones. Stored names no longer found there are added
 * with a "??" prefix. Values are written back on Validated, when a control loses focus after
 * validation, not on every click. Only the list's ItemCheck calls OnChangedNotification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Environment.Data.Admin.Scheduling20;
using CALNETEC.Environment.Data.Admin.DBWartung;
using CALNETEC.Environment.Data.CACore;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Dialogs;
using DebugLog=CALNETEC.Common.DebugLog;

namespace CALNETEC.AdminClient.Client.ScheduleActionArgsControls {
	
	public class CtlEditDBWartungScheduleActionArgs : ScheduleArgsTypeSafeControl, IChangedNotifier {
		
		/// <summary>
		/// Guard for the UI handlers: FillCheckedListBox runs inside a PushPopSection, and each
		/// handler acts only while Enabled holds.
		/// </summary>
		private StatusStack _uiEvents = new StatusStack();

		#region Windows Form-Designer-Code

		private System.Windows.Forms.TabControl tcDBWartung;
		private System.Windows.Forms.TabPage tpDBs;
		private System.Windows.Forms.TabPage tpWhatToDo;
		private System.Windows.Forms.CheckedListBox chkLvDBs;
		private System.Windows.Forms.CheckBox chkStartIncrementalBuild;
		private System.Windows.Forms.CheckBox chkEnsureChangeTracking;
		private System.Windows.Forms.CheckBox chkCheckDB;
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CtlEditDBWartungScheduleActionArgs() {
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
			this.tcDBWartung = new System.Windows.Forms.TabControl();
			this.tpDBs = new System.Windows.Forms.TabPage();
			this.chkLvDBs = new System.Windows.Forms.CheckedListBox();
			this.tpWhatToDo = new System.Windows.Forms.TabPage();
			this.chkStartIncrementalBuild = new System.Windows.Forms.CheckBox();
			this.chkEnsureChangeTracking = new System.Windows.Forms.CheckBox();
			this.chkCheckDB = new System.Windows.Forms.CheckBox();
			this.tcDBWartung.SuspendLayout();
			this.tpDBs.SuspendLayout();
			this.tpWhatToDo.SuspendLayout();
			this.SuspendLayout();
			// 
			// tcDBWartung
			// 
			this.tcDBWartung.Controls.Add(this.tpDBs);
			this.tcDBWartung.Controls.Add(this.tpWhatToDo);
			this.tcDBWartung.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tcDBWartung.Location = new System.Drawing.Point(0, 0);
			this.tcDBWartung.Name = "tcDBWartung";
			this.tcDBWartung.SelectedIndex = 0;
			this.tcDBWartung.Size = new System.Drawing.Size(304, 264);
			this.tcDBWartung.TabIndex = 0;
			// 
			// tpDBs
			// 
			this.tpDBs.Controls.Add(this.chkLvDBs);
			this.tpDBs.Location = new System.Drawing.Point(4, 22);
			this.tpDBs.Name = "tpDBs";
			this.tpDBs.Padding = new System.Windows.Forms.Padding(5);
			this.tpDBs.Size = new System.Drawing.Size(296, 238);
			this.tpDBs.TabIndex = 0;
			this.tpDBs.Text = "Datenbankverbindungen";
			// 
			// chkLvDBs
			// 
			this.chkLvDBs.CheckOnClick = true;
			this.chkLvDBs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chkLvDBs.Location = new System.Drawing.Point(5, 5);
			this.chkLvDBs.Name = "chkLvDBs";
			this.chkLvDBs.Size = new System.Drawing.Size(286, 228);
			this.chkLvDBs.TabIndex = 0;
			this.chkLvDBs.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chkLvDBs_ItemCheck);
			this.chkLvDBs.Validated += new System.EventHandler(this.chkLvDBs_Validated);
			// 
			// tpWhatToDo
			// 
			this.tpWhatToDo.Controls.Add(this.chkStartIncrementalBuild);
			this.tpWhatToDo.Controls.Add(this.chkCheckDB);
			this.tpWhatToDo.Controls.Add(this.chkEnsureChangeTracking);
			this.tpWhatToDo.Location = new System.Drawing.Point(4, 22);
			this.tpWhatToDo.Name = "tpWhatToDo";
			this.tpWhatToDo.Size = new System.Drawing.Size(296, 238);
			this.tpWhatToDo.TabIndex = 1;
			this.tpWhatToDo.Text = "Aktionen";
			// 
			// chkStartIncrementalBuild
			// 
			this.chkStartIncrementalBuild.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkStartIncrementalBuild.Location = new System.Drawing.Point(8, 8);
			this.chkStartIncrementalBuild.Name = "chkStartIncrementalBuild";
			this.chkStartIncrementalBuild.Size = new System.Drawing.Size(232, 24);
			this.chkStartIncrementalBuild.TabIndex = 0;
			this.chkStartIncrementalBuild.Text = "Inkrementelles Auffüllen starten";
			this.chkStartIncrementalBuild.Validated += new System.EventHandler(this.chkStartIncrementalBuild_Validated);
			// 
			// chkEnsureChangeTracking
			// 
			this.chkEnsureChangeTracking.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkEnsureChangeTracking.Location = new System.Drawing.Point(8, 32);
			this.chkEnsureChangeTracking.Name = "chkEnsureChangeTracking";
			this.chkEnsureChangeTracking.Size = new System.Drawing.Size(232, 24);
			this.chkEnsureChangeTracking.TabIndex = 0;
			this.chkEnsureChangeTracking.Text = "ChangeTracking sicherstellen";
			this.chkEnsureChangeTracking.Validated += new System.EventHandler(this.chkEnsureChangeTracking_Validated);
			// 
			// chkCheckDB
			// 
			this.chkCheckDB.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkCheckDB.Location = new System.Drawing.Point(8, 62);
			this.chkCheckDB.Name = "chkCheckDB";
			this.chkCheckDB.Size = new System.Drawing.Size(232, 24);
			this.chkCheckDB.TabIndex = 0;
			this.chkCheckDB.Text = "DBCC CHECKDB durchführen";
			this.chkCheckDB.Validated += new System.EventHandler(this.chkCheckDB_Validated);
			// 
			// CtlEditDBWartungScheduleActionArgs
			// 
			this.Controls.Add(this.tcDBWartung);
			this.Name = "CtlEditDBWartungScheduleActionArgs";
			this.Size = new System.Drawing.Size(304, 264);
			this.tcDBWartung.ResumeLayout(false);
			this.tpDBs.ResumeLayout(false);
			this.tpWhatToDo.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#endregion

		/// <summary>
		/// Zugriff auf die Parameter.
		/// </summary>
		private DBWartungScheduleActionArgs DBWartungParameters {
			get {
				// Null when Parameters is not a DBWartungScheduleActionArgs; Refresh and the
				// handlers use it without a null check.
				return Parameters as DBWartungScheduleActionArgs;
			}
		}

		private ICoreAdminConfigurationService CAConfigurationService {
			get {
				return GetAdminClientService(typeof(ICoreAdminConfigurationService)) as ICoreAdminConfigurationService;
			}
		}

		/// <summary>
		/// selectedNames holds every entry to show and listBoxNames the ones to check. Example:
		/// known {A, B}, stored {B, C} gives entries A, B, ??C with B and ??C checked and A
		/// unchecked.
		/// </summary>
		private void FillCheckedListBox() {
			try {
				using (_uiEvents.PushPopSection()) {
					ArrayList listBoxNames = new ArrayList();
					ArrayList selectedNames = new ArrayList();
					
					string[] allDBUNArr = GetAllDBUN();
					selectedNames.AddRange(allDBUNArr);

					foreach (string dbun in DBWartungParameters.DBUNNames) {
						string dbunUi = dbun;
						//
						if (! selectedNames.Contains(dbun)) {
							dbunUi = "??" + dbun;
							//
							selectedNames.Add(dbunUi);
						}
						//
						if (! listBoxNames.Contains(dbunUi)) {
							listBoxNames.Add(dbunUi);
						}
					}
					selectedNames.Sort();
					//
					chkLvDBs.Items.Clear();
					foreach (string dbun in selectedNames) { 
						// Default
						CheckState checkState = CheckState.Unchecked;
						
						if (listBoxNames.Contains(dbun)) {
							// Wunsch: Haken setzen
							checkState = CheckState.Checked;
						}
						chkLvDBs.Items.Add(dbun, checkState);
					}
				}
			}
			catch (Exception ex) {
				DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
		}

		/// <summary>
		/// Returns the sorted unique names of the core databases, or an empty array when there is
		/// no service or no configuration.
		/// </summary>
		private string[] GetAllDBUN() {
			if (CAConfigurationService == null) {
				return new string[0];
			}

			ArrayList allDBUN = new ArrayList();
			CoreAdminDynamicConfiguration casdc = CAConfigurationService.GetCoreAdminDynamicConfiguration(SessionID);
			if (casdc != null) {
				// Core-Datenbanken:
				string[] dbuns = casdc.DbConnectionInfos.DataBaseUniqueNames;
				allDBUN.AddRange(dbuns);
			}
			allDBUN.Sort();

			return allDBUN.ToArray(typeof (string)) as string[];
		}

		#region Überschriebene Methoden

		/// <summary>Zeige Parameter an.</summary>
		public override void Refresh() {
			// The flag check boxes are set outside the section, since their handlers listen to
			// Validated, which a programmatic Checked change does not raise.
			FillCheckedListBox();
			chkStartIncrementalBuild.Checked = DBWartungParameters.StartIncrementalBuild;
			chkEnsureChangeTracking.Checked = DBWartungParameters.CheckChangeTracking;
			chkCheckDB.Checked = DBWartungParameters.StartCheckDB;
			//
			base.Refresh();
		}

		/// <summary>
		/// Enables the list and the three flags only when not read-only.
		/// </summary>
		protected override void OnReadOnlyChanged(bool yNewReadOnly) {
			base.OnReadOnlyChanged(yNewReadOnly);
			//
			chkLvDBs.Enabled = !ReadOnly;
			chkStartIncrementalBuild.Enabled = !ReadOnly;
			chkEnsureChangeTracking.Enabled = !ReadOnly;
			chkCheckDB.Enabled = !ReadOnly;
		}


		#region UI-Event-Handler:

		/// <summary>
		/// The checked items are written back only on validation; a "??" entry that stays
		/// checked is saved without its prefix.
		/// </summary>
		private void chkLvDBs_Validated(object sender, EventArgs e) {
			// The stored order follows the list's display order; e.g. checked entries B and ??C
			// are saved as B, C.
			if (_uiEvents.Enabled) {
				ArrayList selectedDBs = new ArrayList();
				foreach (string selectedDb in chkLvDBs.CheckedItems) {
					selectedDBs.Add(selectedDb.StartsWith("??", StringComparison.Ordinal) ? selectedDb.Substring(2) : selectedDb);
				}

				DBWartungParameters.DBUNNames = selectedDBs.ToArray(typeof (string)) as string[];
			}
		}

		/// <summary>
		/// Written back when the box loses focus after validation; these flag handlers do not call
		/// OnChangedNotification.
		/// </summary>
		private void chkStartIncrementalBuild_Validated(object sender, EventArgs e) {
			if (_uiEvents.Enabled) {
				DBWartungParameters.StartIncrementalBuild = chkStartIncrementalBuild.Checked;
			}
		}

		private void chkEnsureChangeTracking_Validated(object sender, EventArgs e) {
			if (_uiEvents.Enabled) {
				DBWartungParameters.CheckChangeTracking = chkEnsureChangeTracking.Checked;
			}
		}

		private void chkCheckDB_Validated(object sender, EventArgs e) {
			if (_uiEvents.Enabled) {
				DBWartungParameters.StartCheckDB = chkCheckDB.Checked;
			}
		}

		/// <summary>
		/// ItemCheck is raised before the new state is applied, so CheckedItems would still show
		/// the old state here. This handler only sends the change notice, and the names are
		/// collected on Validated.
		/// </summary>
		private void chkLvDBs_ItemCheck(object sender, ItemCheckEventArgs e) {
			if (_uiEvents.Enabled) {
				// CALNETEC.Windows.Forms.IChangedNotifier.ChangedNotification:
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
