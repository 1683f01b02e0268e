/*
 * A modal WinForms dialog that edits a BackupSettings object in place. Assigning Settings copies
 * the object's values into the weekday, schedule, retention, timeout and check controls; pressing
 * OK with input that parses copies them back. Both ShowSettings and WriteSettings run inside a
 * StatusStack section, and the CheckedChanged handlers act only while that stack reports Enabled.
 * Pressing OK with valid input writes the settings twice, once in btOK_Click and once in OnClosed,
 * with the same values both times.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.AdminClient.Remoting;
using CALNETEC.CAClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Environment.Data.Backup;
using CALNETEC.FileDelivery.Remoting;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Security.Windows.Forms;
using CALNETEC.Windows.Forms.Shared;
using CALNETEC.Windows.Forms.Tools;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	public class DialogEditBackupSettings : FormWithCALNETECIcon
	{
		/// <summary>
		/// ShowSettings and WriteSettings wrap their control updates in a PushPopSection of this
		/// stack. The three CheckedChanged handlers call XAbleControls only while its Enabled is
		/// true.
		/// </summary>
		private CALNETEC.Windows.Forms.StatusStack _uiEvents = new CALNETEC.Windows.Forms.StatusStack();
		/// <summary>
		/// Edited in place, with no copy made. While it is null, ShowSettings and WriteSettings
		/// change nothing.
		/// </summary>
		private CALNETEC.Environment.Data.Backup.BackupSettings _settings;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.TabPage tabSqlServer;
		private System.Windows.Forms.TextBox txtPlanZeit;
		private System.Windows.Forms.TextBox txtDBUniqueName;
		private System.Windows.Forms.Label lblDBUniqueName;
		private System.Windows.Forms.Label lblPlanZeit;
		private System.Windows.Forms.GroupBox grpBackupWeekdays;
		private System.Windows.Forms.CheckBox chkBackupMondy;
		private System.Windows.Forms.CheckBox chkBackupTuesday;
		private System.Windows.Forms.CheckBox chkBackupWednesday;
		private System.Windows.Forms.CheckBox chkBackupFriday;
		private System.Windows.Forms.CheckBox chkBackupThursday;
		private System.Windows.Forms.CheckBox chkBackupSunday;
		private System.Windows.Forms.CheckBox chkBackupSaturday;
		private System.Windows.Forms.TextBox txtEnsureBackupHours;
		private System.Windows.Forms.CheckBox chkEnsureBackupTime;
		private System.Windows.Forms.Label lbZeitStunden;
		private System.Windows.Forms.CheckBox chkSimpleNumberBackup;
		private System.Windows.Forms.Label lbAnzahl;
		private System.Windows.Forms.TextBox txtSimpleBackupCount;
		private System.Windows.Forms.GroupBox grpSonstigeEinstellungen;
		private System.Windows.Forms.CheckBox chkHoldWeekBackup;
		private System.Windows.Forms.CheckBox chkHoldMonthBackup;
		private System.Windows.Forms.TabPage tpAdvanced;
		private System.Windows.Forms.GroupBox grpTimeout;
		private CALNETEC.Windows.Forms.Tools.IntegerTextBox itbTimeoutStunden;
		private System.Windows.Forms.Label lbTimeOutStunden;
		private System.Windows.Forms.CheckBox chkOverrideTimeout;
		private System.Windows.Forms.CheckBox chkDBCCCHECKDB;
		private System.Windows.Forms.CheckBox chkBackupErrorIsCritical;
		private System.ComponentModel.Container components;

		public DialogEditBackupSettings()
		{
			InitializeComponent();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabSqlServer = new System.Windows.Forms.TabPage();
			this.grpSonstigeEinstellungen = new System.Windows.Forms.GroupBox();
			this.chkBackupErrorIsCritical = new System.Windows.Forms.CheckBox();
			this.chkDBCCCHECKDB = new System.Windows.Forms.CheckBox();
			this.txtEnsureBackupHours = new System.Windows.Forms.TextBox();
			this.lbZeitStunden = new System.Windows.Forms.Label();
			this.chkHoldWeekBackup = new System.Windows.Forms.CheckBox();
			this.chkSimpleNumberBackup = new System.Windows.Forms.CheckBox();
			this.chkEnsureBackupTime = new System.Windows.Forms.CheckBox();
			this.lbAnzahl = new System.Windows.Forms.Label();
			this.txtSimpleBackupCount = new System.Windows.Forms.TextBox();
			this.chkHoldMonthBackup = new System.Windows.Forms.CheckBox();
			this.txtPlanZeit = new System.Windows.Forms.TextBox();
			this.lblPlanZeit = new System.Windows.Forms.Label();
			this.grpBackupWeekdays = new System.Windows.Forms.GroupBox();
			this.chkBackupSaturday = new System.Windows.Forms.CheckBox();
			this.chkBackupSunday = new System.Windows.Forms.CheckBox();
			this.chkBackupThursday = new System.Windows.Forms.CheckBox();
			this.chkBackupFriday = new System.Windows.Forms.CheckBox();
			this.chkBackupWednesday = new System.Windows.Forms.CheckBox();
			this.chkBackupTuesday = new System.Windows.Forms.CheckBox();
			this.chkBackupMondy = new System.Windows.Forms.CheckBox();
			this.txtDBUniqueName = new System.Windows.Forms.TextBox();
			this.lblDBUniqueName = new System.Windows.Forms.Label();
			this.tpAdvanced = new System.Windows.Forms.TabPage();
			this.grpTimeout = new System.Windows.Forms.GroupBox();
			this.itbTimeoutStunden = new CALNETEC.Windows.Forms.Tools.IntegerTextBox();
			this.lbTimeOutStunden = new System.Windows.Forms.Label();
			this.chkOverrideTimeout = new System.Windows.Forms.CheckBox();
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.tabControl.SuspendLayout();
			this.tabSqlServer.SuspendLayout();
			this.grpSonstigeEinstellungen.SuspendLayout();
			this.grpBackupWeekdays.SuspendLayout();
			this.tpAdvanced.SuspendLayout();
			this.grpTimeout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.itbTimeoutStunden)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Controls.Add(this.tabSqlServer);
			this.tabControl.Controls.Add(this.tpAdvanced);
			this.tabControl.Location = new System.Drawing.Point(8, 8);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(360, 425);
			this.tabControl.TabIndex = 0;
			// 
			// tabSqlServer
			// 
			this.tabSqlServer.Controls.Add(this.grpSonstigeEinstellungen);
			this.tabSqlServer.Controls.Add(this.grpBackupWeekdays);
			this.tabSqlServer.Controls.Add(this.txtDBUniqueName);
			this.tabSqlServer.Controls.Add(this.lblDBUniqueName);
			this.tabSqlServer.Location = new System.Drawing.Point(4, 22);
			this.tabSqlServer.Name = "tabSqlServer";
			this.tabSqlServer.Size = new System.Drawing.Size(352, 399);
			this.tabSqlServer.TabIndex = 0;
			this.tabSqlServer.Text = "DB-Verbindung";
			this.tabSqlServer.UseVisualStyleBackColor = true;
			// 
			// grpSonstigeEinstellungen
			// 
			this.grpSonstigeEinstellungen.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grpSonstigeEinstellungen.Controls.Add(this.chkBackupErrorIsCritical);
			this.grpSonstigeEinstellungen.Controls.Add(this.chkDBCCCHECKDB);
			this.grpSonstigeEinstellungen.Controls.Add(this.txtEnsureBackupHours);
			this.grpSonstigeEinstellungen.Controls.Add(this.lbZeitStunden);
			this.grpSonstigeEinstellungen.Controls.Add(this.chkHoldWeekBackup);
			this.grpSonstigeEinstellungen.Controls.Add(this.chkSimpleNumberBackup);
			this.grpSonstigeEinstellungen.Controls.Add(this.chkEnsureBackupTime);
			this.grpSonstigeEinstellungen.Controls.Add(this.lbAnzahl);
			this.grpSonstigeEinstellungen.Controls.Add(this.txtSimpleBackupCount);
			this.grpSonstigeEinstellungen.Controls.Add(this.chkHoldMonthBackup);
			this.grpSonstigeEinstellungen.Controls.Add(this.txtPlanZeit);
			this.grpSonstigeEinstellungen.Controls.Add(this.lblPlanZeit);
			this.grpSonstigeEinstellungen.Location = new System.Drawing.Point(8, 129);
			this.grpSonstigeEinstellungen.Name = "grpSonstigeEinstellungen";
			this.grpSonstigeEinstellungen.Size = new System.Drawing.Size(334, 243);
			this.grpSonstigeEinstellungen.TabIndex = 13;
			this.grpSonstigeEinstellungen.TabStop = false;
			this.grpSonstigeEinstellungen.Text = "Sonstige Einstellungen";
			// 
			// chkBackupErrorIsCritical
			// 
			this.chkBackupErrorIsCritical.AutoSize = true;
			this.chkBackupErrorIsCritical.Location = new System.Drawing.Point(16, 195);
			this.chkBackupErrorIsCritical.Name = "chkBackupErrorIsCritical";
			this.chkBackupErrorIsCritical.Size = new System.Drawing.Size(242, 17);
			this.chkBackupErrorIsCritical.TabIndex = 13;
			this.chkBackupErrorIsCritical.Text = "Fehler bei der Sicherung als kritisch einstufen";
			this.chkBackupErrorIsCritical.UseVisualStyleBackColor = true;
			// 
			// chkDBCCCHECKDB
			// 
			this.chkDBCCCHECKDB.AutoSize = true;
			this.chkDBCCCHECKDB.Location = new System.Drawing.Point(16, 218);
			this.chkDBCCCHECKDB.Name = "chkDBCCCHECKDB";
			this.chkDBCCCHECKDB.Size = new System.Drawing.Size(203, 17);
			this.chkDBCCCHECKDB.TabIndex = 13;
			this.chkDBCCCHECKDB.Text = "Vor Backup DBCC CHECKDB aufrufen";
			this.chkDBCCCHECKDB.UseVisualStyleBackColor = true;
			// 
			// txtEnsureBackupHours
			// 
			this.txtEnsureBackupHours.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtEnsureBackupHours.Enabled = false;
			this.txtEnsureBackupHours.Location = new System.Drawing.Point(136, 76);
			this.txtEnsureBackupHours.Name = "txtEnsureBackupHours";
			this.txtEnsureBackupHours.Size = new System.Drawing.Size(190, 21);
			this.txtEnsureBackupHours.TabIndex = 7;
			// 
			// lbZeitStunden
			// 
			this.lbZeitStunden.AutoSize = true;
			this.lbZeitStunden.Enabled = false;
			this.lbZeitStunden.Location = new System.Drawing.Point(13, 79);
			this.lbZeitStunden.Name = "lbZeitStunden";
			this.lbZeitStunden.Size = new System.Drawing.Size(83, 13);
			this.lbZeitStunden.TabIndex = 9;
			this.lbZeitStunden.Text = "Zeit in Stunden:";
			this.lbZeitStunden.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// chkHoldWeekBackup
			// 
			this.chkHoldWeekBackup.AutoSize = true;
			this.chkHoldWeekBackup.Enabled = false;
			this.chkHoldWeekBackup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkHoldWeekBackup.Location = new System.Drawing.Point(171, 160);
			this.chkHoldWeekBackup.Name = "chkHoldWeekBackup";
			this.chkHoldWeekBackup.Size = new System.Drawing.Size(155, 18);
			this.chkHoldWeekBackup.TabIndex = 4;
			this.chkHoldWeekBackup.Text = "Wochenbackups behalten";
			// 
			// chkSimpleNumberBackup
			// 
			this.chkSimpleNumberBackup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSimpleNumberBackup.Location = new System.Drawing.Point(16, 99);
			this.chkSimpleNumberBackup.Name = "chkSimpleNumberBackup";
			this.chkSimpleNumberBackup.Size = new System.Drawing.Size(304, 30);
			this.chkSimpleNumberBackup.TabIndex = 10;
			this.chkSimpleNumberBackup.Text = "Soll nur eine bestimmte Anzahl an Sicherungen aufbewahrt werden";
			this.chkSimpleNumberBackup.CheckedChanged += new System.EventHandler(this.chkSimpleNumberBackup_CheckedChanged);
			// 
			// chkEnsureBackupTime
			// 
			this.chkEnsureBackupTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkEnsureBackupTime.Location = new System.Drawing.Point(16, 44);
			this.chkEnsureBackupTime.Name = "chkEnsureBackupTime";
			this.chkEnsureBackupTime.Size = new System.Drawing.Size(304, 29);
			this.chkEnsureBackupTime.TabIndex = 8;
			this.chkEnsureBackupTime.Text = "Soll nach Ablauf einer bestimmten Zeit eine Sicherung durchgeführt werden";
			this.chkEnsureBackupTime.CheckedChanged += new System.EventHandler(this.chkEnsureBackupTime_CheckedChanged);
			// 
			// lbAnzahl
			// 
			this.lbAnzahl.AutoSize = true;
			this.lbAnzahl.Enabled = false;
			this.lbAnzahl.Location = new System.Drawing.Point(13, 136);
			this.lbAnzahl.Name = "lbAnzahl";
			this.lbAnzahl.Size = new System.Drawing.Size(105, 13);
			this.lbAnzahl.TabIndex = 12;
			this.lbAnzahl.Text = "Anzahl Sicherungen:";
			this.lbAnzahl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtSimpleBackupCount
			// 
			this.txtSimpleBackupCount.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtSimpleBackupCount.Enabled = false;
			this.txtSimpleBackupCount.Location = new System.Drawing.Point(136, 133);
			this.txtSimpleBackupCount.Name = "txtSimpleBackupCount";
			this.txtSimpleBackupCount.Size = new System.Drawing.Size(190, 21);
			this.txtSimpleBackupCount.TabIndex = 11;
			// 
			// chkHoldMonthBackup
			// 
			this.chkHoldMonthBackup.AutoSize = true;
			this.chkHoldMonthBackup.Enabled = false;
			this.chkHoldMonthBackup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkHoldMonthBackup.Location = new System.Drawing.Point(16, 160);
			this.chkHoldMonthBackup.Name = "chkHoldMonthBackup";
			this.chkHoldMonthBackup.Size = new System.Drawing.Size(151, 18);
			this.chkHoldMonthBackup.TabIndex = 2;
			this.chkHoldMonthBackup.Text = "Monatsbackups behalten";
			// 
			// txtPlanZeit
			// 
			this.txtPlanZeit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtPlanZeit.Location = new System.Drawing.Point(136, 20);
			this.txtPlanZeit.Name = "txtPlanZeit";
			this.txtPlanZeit.Size = new System.Drawing.Size(190, 21);
			this.txtPlanZeit.TabIndex = 1;
			// 
			// lblPlanZeit
			// 
			this.lblPlanZeit.AutoSize = true;
			this.lblPlanZeit.BackColor = System.Drawing.Color.Transparent;
			this.lblPlanZeit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblPlanZeit.Location = new System.Drawing.Point(13, 23);
			this.lblPlanZeit.Name = "lblPlanZeit";
			this.lblPlanZeit.Size = new System.Drawing.Size(53, 13);
			this.lblPlanZeit.TabIndex = 0;
			this.lblPlanZeit.Text = "Plan-Zeit:";
			this.lblPlanZeit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// grpBackupWeekdays
			// 
			this.grpBackupWeekdays.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grpBackupWeekdays.Controls.Add(this.chkBackupSaturday);
			this.grpBackupWeekdays.Controls.Add(this.chkBackupSunday);
			this.grpBackupWeekdays.Controls.Add(this.chkBackupThursday);
			this.grpBackupWeekdays.Controls.Add(this.chkBackupFriday);
			this.grpBackupWeekdays.Controls.Add(this.chkBackupWednesday);
			this.grpBackupWeekdays.Controls.Add(this.chkBackupTuesday);
			this.grpBackupWeekdays.Controls.Add(this.chkBackupMondy);
			this.grpBackupWeekdays.Location = new System.Drawing.Point(8, 32);
			this.grpBackupWeekdays.Name = "grpBackupWeekdays";
			this.grpBackupWeekdays.Size = new System.Drawing.Size(334, 95);
			this.grpBackupWeekdays.TabIndex = 6;
			this.grpBackupWeekdays.TabStop = false;
			this.grpBackupWeekdays.Text = "An welchen Tagen soll gesichert werden...";
			// 
			// chkBackupSaturday
			// 
			this.chkBackupSaturday.AutoSize = true;
			this.chkBackupSaturday.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBackupSaturday.Location = new System.Drawing.Point(128, 35);
			this.chkBackupSaturday.Name = "chkBackupSaturday";
			this.chkBackupSaturday.Size = new System.Drawing.Size(73, 18);
			this.chkBackupSaturday.TabIndex = 6;
			this.chkBackupSaturday.Text = "Samstag";
			// 
			// chkBackupSunday
			// 
			this.chkBackupSunday.AutoSize = true;
			this.chkBackupSunday.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBackupSunday.Location = new System.Drawing.Point(128, 54);
			this.chkBackupSunday.Name = "chkBackupSunday";
			this.chkBackupSunday.Size = new System.Drawing.Size(72, 18);
			this.chkBackupSunday.TabIndex = 5;
			this.chkBackupSunday.Text = "Sonntag";
			// 
			// chkBackupThursday
			// 
			this.chkBackupThursday.AutoSize = true;
			this.chkBackupThursday.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBackupThursday.Location = new System.Drawing.Point(16, 73);
			this.chkBackupThursday.Name = "chkBackupThursday";
			this.chkBackupThursday.Size = new System.Drawing.Size(88, 18);
			this.chkBackupThursday.TabIndex = 4;
			this.chkBackupThursday.Text = "Donnerstag";
			// 
			// chkBackupFriday
			// 
			this.chkBackupFriday.AutoSize = true;
			this.chkBackupFriday.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBackupFriday.Location = new System.Drawing.Point(128, 16);
			this.chkBackupFriday.Name = "chkBackupFriday";
			this.chkBackupFriday.Size = new System.Drawing.Size(66, 18);
			this.chkBackupFriday.TabIndex = 3;
			this.chkBackupFriday.Text = "Freitag";
			// 
			// chkBackupWednesday
			// 
			this.chkBackupWednesday.AutoSize = true;
			this.chkBackupWednesday.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBackupWednesday.Location = new System.Drawing.Point(16, 54);
			this.chkBackupWednesday.Name = "chkBackupWednesday";
			this.chkBackupWednesday.Size = new System.Drawing.Size(75, 18);
			this.chkBackupWednesday.TabIndex = 2;
			this.chkBackupWednesday.Text = "Mittwoch";
			// 
			// chkBackupTuesday
			// 
			this.chkBackupTuesday.AutoSize = true;
			this.chkBackupTuesday.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBackupTuesday.Location = new System.Drawing.Point(16, 35);
			this.chkBackupTuesday.Name = "chkBackupTuesday";
			this.chkBackupTuesday.Size = new System.Drawing.Size(74, 18);
			this.chkBackupTuesday.TabIndex = 1;
			this.chkBackupTuesday.Text = "Dienstag";
			// 
			// chkBackupMondy
			// 
			this.chkBackupMondy.AutoSize = true;
			this.chkBackupMondy.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBackupMondy.Location = new System.Drawing.Point(16, 16);
			this.chkBackupMondy.Name = "chkBackupMondy";
			this.chkBackupMondy.Size = new System.Drawing.Size(68, 18);
			this.chkBackupMondy.TabIndex = 0;
			this.chkBackupMondy.Text = "Montag";
			// 
			// txtDBUniqueName
			// 
			this.txtDBUniqueName.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtDBUniqueName.Location = new System.Drawing.Point(168, 8);
			this.txtDBUniqueName.Name = "txtDBUniqueName";
			this.txtDBUniqueName.ReadOnly = true;
			this.txtDBUniqueName.Size = new System.Drawing.Size(174, 21);
			this.txtDBUniqueName.TabIndex = 1;
			// 
			// lblDBUniqueName
			// 
			this.lblDBUniqueName.BackColor = System.Drawing.Color.Transparent;
			this.lblDBUniqueName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblDBUniqueName.Location = new System.Drawing.Point(8, 8);
			this.lblDBUniqueName.Name = "lblDBUniqueName";
			this.lblDBUniqueName.Size = new System.Drawing.Size(104, 20);
			this.lblDBUniqueName.TabIndex = 0;
			this.lblDBUniqueName.Text = "DB-UniqueName:";
			this.lblDBUniqueName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tpAdvanced
			// 
			this.tpAdvanced.Controls.Add(this.grpTimeout);
			this.tpAdvanced.Location = new System.Drawing.Point(4, 22);
			this.tpAdvanced.Name = "tpAdvanced";
			this.tpAdvanced.Size = new System.Drawing.Size(352, 399);
			this.tpAdvanced.TabIndex = 1;
			this.tpAdvanced.Text = "Erweitert";
			this.tpAdvanced.UseVisualStyleBackColor = true;
			// 
			// grpTimeout
			// 
			this.grpTimeout.Controls.Add(this.itbTimeoutStunden);
			this.grpTimeout.Controls.Add(this.lbTimeOutStunden);
			this.grpTimeout.Controls.Add(this.chkOverrideTimeout);
			this.grpTimeout.Dock = System.Windows.Forms.DockStyle.Top;
			this.grpTimeout.Location = new System.Drawing.Point(0, 0);
			this.grpTimeout.Name = "grpTimeout";
			this.grpTimeout.Size = new System.Drawing.Size(352, 84);
			this.grpTimeout.TabIndex = 0;
			this.grpTimeout.TabStop = false;
			this.grpTimeout.Text = "Timeout-Einstellungen";
			// 
			// itbTimeoutStunden
			// 
			this.itbTimeoutStunden.IntegerValue = ((long)(0));
			this.itbTimeoutStunden.Location = new System.Drawing.Point(135, 47);
			this.itbTimeoutStunden.Name = "itbTimeoutStunden";
			this.itbTimeoutStunden.NullString = "0";
			this.itbTimeoutStunden.Size = new System.Drawing.Size(44, 21);
			this.itbTimeoutStunden.TabIndex = 2;
			// 
			// lbTimeOutStunden
			// 
			this.lbTimeOutStunden.AutoSize = true;
			this.lbTimeOutStunden.Location = new System.Drawing.Point(15, 49);
			this.lbTimeOutStunden.Name = "lbTimeOutStunden";
			this.lbTimeOutStunden.Size = new System.Drawing.Size(103, 13);
			this.lbTimeOutStunden.TabIndex = 1;
			this.lbTimeOutStunden.Text = "Timeout in Stunden:";
			// 
			// chkOverrideTimeout
			// 
			this.chkOverrideTimeout.AutoSize = true;
			this.chkOverrideTimeout.Location = new System.Drawing.Point(6, 20);
			this.chkOverrideTimeout.Name = "chkOverrideTimeout";
			this.chkOverrideTimeout.Size = new System.Drawing.Size(86, 17);
			this.chkOverrideTimeout.TabIndex = 0;
			this.chkOverrideTimeout.Text = "Übersteuern";
			this.chkOverrideTimeout.UseVisualStyleBackColor = true;
			this.chkOverrideTimeout.CheckedChanged += new System.EventHandler(this.chkOverrideTimeout_CheckedChanged);
			// 
			// btOK
			// 
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOK.Location = new System.Drawing.Point(208, 441);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 23);
			this.btOK.TabIndex = 1;
			this.btOK.Text = "OK";
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(293, 441);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.TabIndex = 2;
			this.btCancel.Text = "Abbrechen";
			// 
			// DialogEditBackupSettings
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(376, 473);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.tabControl);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(384, 512);
			this.Name = "DialogEditBackupSettings";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Sicherungseinstellungen";
			this.tabControl.ResumeLayout(false);
			this.tabSqlServer.ResumeLayout(false);
			this.tabSqlServer.PerformLayout();
			this.grpSonstigeEinstellungen.ResumeLayout(false);
			this.grpSonstigeEinstellungen.PerformLayout();
			this.grpBackupWeekdays.ResumeLayout(false);
			this.grpBackupWeekdays.PerformLayout();
			this.tpAdvanced.ResumeLayout(false);
			this.grpTimeout.ResumeLayout(false);
			this.grpTimeout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.itbTimeoutStunden)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// btOK carries DialogResult.OK, so the dialog would close on its own. Setting None after
		/// the warning keeps it open for correction.
		/// </summary>
		private void btOK_Click(object sender, System.EventArgs e)
		{
			if(!InputIsValid())
			{
				MessageBox.Show(this, "Bitte gültige Zahlen und eine gültige Plan-Zeit eingeben.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.DialogResult = DialogResult.None;
				return;
			}
			WriteSettings();
		}

		/// <summary>
		/// All three text fields must parse, even when disabled. A disabled hours box holding
		/// "abc", or an empty count box, still blocks OK. A plan time such as "02:30" parses to two
		/// hours thirty minutes.
		/// </summary>
		private bool InputIsValid()
		{
			int number;
			TimeSpan time;
			return int.TryParse(txtEnsureBackupHours.Text, out number)
				&& TimeSpan.TryParse(txtPlanZeit.Text, out time)
				&& int.TryParse(txtSimpleBackupCount.Text, out number);
		}

		/// <summary>
		/// A user toggle calls XAbleControls(true). Checking this box therefore also ticks all
		/// seven weekdays.
		/// </summary>
		private void chkEnsureBackupTime_CheckedChanged(object sender, System.EventArgs e)
		{
			if(_uiEvents.Enabled == true)
			{
				XAbleControls(true);
			}
		}

		private void chkSimpleNumberBackup_CheckedChanged(object sender, System.EventArgs e)
		{
			if(_uiEvents.Enabled == true)
			{
				XAbleControls(true);
			}
		}

		/// <summary>
		/// Only toggles whether the timeout hours box is enabled. A user toggle still passes true,
		/// which can also tick all weekdays when ensure-time is checked.
		/// </summary>
		private void chkOverrideTimeout_CheckedChanged(object sender, System.EventArgs e)
		{
			if(_uiEvents.Enabled == true)
			{
				XAbleControls(true);
			}
		}

		/// <summary>
		/// Gets/Setzt einen eindeutigen Namen zur fachlichen Identifizierung der Datenbank.
		/// </summary>
		public string DBUniqueName
		{
			get{ return txtDBUniqueName.Text; }
			set{ txtDBUniqueName.Text = value; }
		}

		public CALNETEC.Environment.Data.Backup.BackupSettings Settings
		{
			get{ return _settings; }
			// Controls reload only when a different reference is assigned. Reassigning the same
			// object after changing it elsewhere does not refresh the dialog.
			set
			{
				if(_settings != value)
				{
					_settings = value;
					ShowSettings();
				}
			}
		}

		private void ShowSettings()
		{
			using(_uiEvents.PushPopSection())
			{
				if(_settings != null)
				{
					chkBackupFriday.Checked = _settings.BackupOnFriday;
					chkBackupMondy.Checked = _settings.BackupOnMonday;
					chkBackupSaturday.Checked = _settings.BackupOnSaturday;
					chkBackupSunday.Checked = _settings.BackupOnSunday;
					chkBackupThursday.Checked = _settings.BackupOnThursday;
					chkBackupTuesday.Checked = _settings.BackupOnTuesday;
					chkBackupWednesday.Checked = _settings.BackupOnWednesday;
					chkHoldMonthBackup.Checked = _settings.HoldMonthBackup;
					chkHoldWeekBackup.Checked = _settings.HoldWeekBackup;
					chkEnsureBackupTime.Checked = _settings.EnsureBackupTime;
					chkSimpleNumberBackup.Checked = _settings.SimpleNumberBackup;
					// These three strings are parsed back in WriteSettings, so their text must
					// stay parseable by int and TimeSpan.
					txtEnsureBackupHours.Text = _settings.EnsureBackupHours.ToString();
					txtPlanZeit.Text = _settings.PlannedBackupTime.ToString();
					txtSimpleBackupCount.Text = _settings.SimpleNumberCount.ToString();
					chkOverrideTimeout.Checked = _settings.OverrideBackupTimeout;
					// IntegerTextBox holds a long; WriteSettings converts it back to int.
					itbTimeoutStunden.IntegerValue = (long)_settings.BackupTimeOutStunden;
					chkDBCCCHECKDB.Checked = _settings.CheckDBBeforeBackup;
					chkBackupErrorIsCritical.Checked = _settings.BackupErrorIsCritical;
					
					// Passing false sets the enabled states from the loaded values without
					// overwriting the stored weekday choices.
					XAbleControls(false);
				}
			}
		}

		private void WriteSettings()
		{
			using(_uiEvents.PushPopSection())
			{
				if(_settings != null)
				{
					_settings.BackupOnFriday = chkBackupFriday.Checked;
					_settings.BackupOnMonday = chkBackupMondy.Checked;
					_settings.BackupOnSaturday = chkBackupSaturday.Checked;
					_settings.BackupOnSunday = chkBackupSunday.Checked;
					_settings.BackupOnThursday = chkBackupThursday.Checked;
					_settings.BackupOnTuesday = chkBackupTuesday.Checked;
					_settings.BackupOnWednesday = chkBackupWednesday.Checked;
					_settings.HoldMonthBackup = chkHoldMonthBackup.Checked;
					_settings.HoldWeekBackup = chkHoldWeekBackup.Checked;
					_settings.EnsureBackupTime = chkEnsureBackupTime.Checked;
					_settings.SimpleNumberBackup = chkSimpleNumberBackup.Checked;
					// Relies on InputIsValid having passed; Convert.ToInt32 throws on text that is
					// not a number.
					_settings.EnsureBackupHours = Convert.ToInt32(txtEnsureBackupHours.Text);
					_settings.PlannedBackupTime = TimeSpan.Parse(txtPlanZeit.Text);
					_settings.SimpleNumberCount = Convert.ToInt32(txtSimpleBackupCount.Text);
					_settings.OverrideBackupTimeout = chkOverrideTimeout.Checked;
					// Convert.ToInt32 on a long throws OverflowException for values outside the
					// int range.
					_settings.BackupTimeOutStunden = Convert.ToInt32(itbTimeoutStunden.IntegerValue);
					_settings.CheckDBBeforeBackup = chkDBCCCHECKDB.Checked;
					_settings.BackupErrorIsCritical = chkBackupErrorIsCritical.Checked;
				}
			}
		}

		/// <summary>
		/// The argument decides whether an enabled ensure-time mode forces every weekday on.
		/// Unchecking ensure-time never unticks any days. Simple-number mode and the month/week
		/// retention boxes exclude each other: checking it enables the count and disables both
		/// retention boxes, and unchecking does the reverse.
		/// </summary>
		private void XAbleControls(bool yMaintainSinnvoll)
		{
			if(chkEnsureBackupTime.Checked == true)
			{
				txtEnsureBackupHours.Enabled = true;
				if(yMaintainSinnvoll == true)
				{
					chkBackupMondy.Checked = true;
					chkBackupTuesday.Checked = true;
					chkBackupWednesday.Checked = true;
					chkBackupThursday.Checked = true;
					chkBackupFriday.Checked = true;
					chkBackupSaturday.Checked = true;
					chkBackupSunday.Checked = true;
				}
			}
			else
			{
				txtEnsureBackupHours.Enabled = false;
			}

			if(chkSimpleNumberBackup.Checked == true)
			{
				txtSimpleBackupCount.Enabled = true;
				chkHoldMonthBackup.Enabled = false;
				chkHoldWeekBackup.Enabled = false;
			}
			else
			{
				txtSimpleBackupCount.Enabled = false;
				chkHoldMonthBackup.Enabled = true;
				chkHoldWeekBackup.Enabled = true;
			}

			// The hours box stays enabled only while the override is checked; its value is saved
			// either way.
			itbTimeoutStunden.Enabled = chkOverrideTimeout.Checked;
		}

		protected override void OnClosed(EventArgs e)
		{
			// This runs for any close with DialogResult OK, including after btOK_Click has already
			// written. Invalid input is skipped here rather than reported.
			if(this.DialogResult == DialogResult.OK && InputIsValid())
			{
				WriteSettings();
			}

			base.OnClosed (e);
		}
	}
}
