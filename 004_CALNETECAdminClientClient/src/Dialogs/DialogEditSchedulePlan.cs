/*
 * Edits one SchedulePlan in a WinForms dialog. ReadData copies the plan into the controls,
 * WriteData copies the controls back into a plan object, and OK writes them into the held plan.
 * Registered controls report changes through cncCalcNextOcc, which starts BeginCalcNextOccurance:
 * a temporary plan is built from the controls on the UI thread, its next occurrence is computed on
 * a pool thread, and the result is stored in _nextPlanOcc with _nextOccDirty set. A 200 ms UI
 * timer polls that flag and renders the preview text. The parameter button wraps a child dialog in
 * BeginEdit, then EndEdit or CancelEdit on the plan.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.ServiceProcess;
using System.Threading;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms;

using CALNETEC.Environment.Data.Admin.Scheduling20;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	public class DialogEditSchedulePlan : FormWithCALNETECIcon
	{
		private System.Windows.Forms.TabControl tcSchedulePlan;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.TabPage tpAllgemein;
		private System.Windows.Forms.TabPage tpPlan;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.Label lbDescription;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.CheckBox chkActive;
		private System.Windows.Forms.CheckBox chkMontag;
		private System.Windows.Forms.Label lbDOWs;
		private System.Windows.Forms.CheckBox chkDienstag;
		private System.Windows.Forms.CheckBox chkMittwoch;
		private System.Windows.Forms.CheckBox chkDonnerstag;
		private System.Windows.Forms.CheckBox chkFreitag;
		private System.Windows.Forms.CheckBox chkSamstag;
		private System.Windows.Forms.CheckBox chkSonntag;
		private System.Windows.Forms.RadioButton radMonate;
		private System.Windows.Forms.RadioButton radWochen;
		private System.Windows.Forms.RadioButton radTage;
		private System.Windows.Forms.RadioButton radStunden;
		private System.Windows.Forms.RadioButton radMinuten;
		private System.Windows.Forms.Button btAllDOWs;
		private System.Windows.Forms.RadioButton radOnce;
		private System.Windows.Forms.Label lbStart;
		private System.Windows.Forms.DateTimePicker dtpStart;
		private System.Windows.Forms.Label lbPeriodeCount;
		private System.Windows.Forms.NumericUpDown nudPeriodeCount;
		private System.Windows.Forms.TabPage tpDurchfuehrung;
		private System.Windows.Forms.CheckBox chkOverrideSchedulePars;
		private System.Windows.Forms.Button btEditParameters;
		private CALNETEC.Windows.Forms.ReadOnlyController readOnlyController;
		private System.Windows.Forms.Label lbWochentagAnzeige;
		private System.Windows.Forms.TextBox txtShowNextOccurance;
		private System.Windows.Forms.Label lbNextOccurance;
		private System.Windows.Forms.Timer timerShowNextOcc;
		private CALNETEC.Windows.Forms.ChangedNotificationController cncCalcNextOcc;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Membervariablen
		/// <summary>
		/// Handed on to DialogEditScheduleActionArgs; the constructor hides the parameters tab when
		/// its AdminManagersProviderProvider is null.
		/// </summary>
		private IScheduleDialogsUIProvider		_uiProvider;

		/// <summary>
		/// Both objects start as empty instances. SetSchedulePlan may replace them with null, and
		/// the SchedPlan and Schedule getters then recreate them.
		/// </summary>
		private Schedule _schedule = new Schedule();
		private SchedulePlan	_schedulePlan = new SchedulePlan();

		private bool		_readOnly;
		/// <summary>
		/// When true, ReadData forces the override box on and XAbleControls locks it, so the
		/// parameter button stays usable.
		/// </summary>
		private bool		_mandatoryOverrideParameters;

		private bool		_canEditParameters = true;
		private bool		_allowEditAktionTyp = true;

		/// <summary>
		/// Key under which Renaming handlers are stored in the component's Events list.
		/// </summary>
		private object			_eventKeyRenaming = new object();

		/// <summary>
		/// ReadData keeps a section open on this stack for as long as it fills the controls.
		/// </summary>
		private StatusStack		_uiEvents = new StatusStack();

		/// <summary>
		/// Written by the pool thread in CalcNextOccurance(SchedulePlan) and read on the UI thread
		/// in ShowNextOccurance.
		/// </summary>
		private SchedulePlan.SchedulePlanOccurance _nextPlanOcc;

		/// <summary>
		/// Set after each successful calculation and cleared by timerShowNextOcc_Tick, so each
		/// result is rendered once.
		/// </summary>
		private bool		_nextOccDirty;
		#endregion

		public DialogEditSchedulePlan(IScheduleDialogsUIProvider yClient)
		{
			_uiProvider = yClient;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Loads the default empty plan here; a later SetSchedulePlan call loads the real plan
			// again.
			ReadData();

			if(yClient.AdminManagersProviderProvider == null)
			{
				CanEditParameters = false;
			}

			// Once change notification is enabled, the first preview is computed right away rather
			// than waiting for a user edit.
			cncCalcNextOcc.InitialEnableNotification();
			BeginCalcNextOccurance();
		}

		/// <summary>
		/// Runs the synchronous variant, which reads the controls on the thread that raises the
		/// event.
		/// </summary>
		private void _tteCalcNextOcc_TimerElapsed(object ySender, ThreadedTimerElapsedEventArgs yArgs)
		{
			CalcNextOccurance();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogEditSchedulePlan));
			this.tcSchedulePlan = new System.Windows.Forms.TabControl();
			this.tpAllgemein = new System.Windows.Forms.TabPage();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lbName = new System.Windows.Forms.Label();
			this.lbDescription = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.tpPlan = new System.Windows.Forms.TabPage();
			this.txtShowNextOccurance = new System.Windows.Forms.TextBox();
			this.lbNextOccurance = new System.Windows.Forms.Label();
			this.lbWochentagAnzeige = new System.Windows.Forms.Label();
			this.btAllDOWs = new System.Windows.Forms.Button();
			this.radMonate = new System.Windows.Forms.RadioButton();
			this.nudPeriodeCount = new System.Windows.Forms.NumericUpDown();
			this.dtpStart = new System.Windows.Forms.DateTimePicker();
			this.lbStart = new System.Windows.Forms.Label();
			this.lbDOWs = new System.Windows.Forms.Label();
			this.chkActive = new System.Windows.Forms.CheckBox();
			this.chkMontag = new System.Windows.Forms.CheckBox();
			this.chkDienstag = new System.Windows.Forms.CheckBox();
			this.chkMittwoch = new System.Windows.Forms.CheckBox();
			this.chkDonnerstag = new System.Windows.Forms.CheckBox();
			this.chkFreitag = new System.Windows.Forms.CheckBox();
			this.chkSamstag = new System.Windows.Forms.CheckBox();
			this.chkSonntag = new System.Windows.Forms.CheckBox();
			this.lbPeriodeCount = new System.Windows.Forms.Label();
			this.radWochen = new System.Windows.Forms.RadioButton();
			this.radTage = new System.Windows.Forms.RadioButton();
			this.radStunden = new System.Windows.Forms.RadioButton();
			this.radMinuten = new System.Windows.Forms.RadioButton();
			this.radOnce = new System.Windows.Forms.RadioButton();
			this.tpDurchfuehrung = new System.Windows.Forms.TabPage();
			this.btEditParameters = new System.Windows.Forms.Button();
			this.chkOverrideSchedulePars = new System.Windows.Forms.CheckBox();
			this.cncCalcNextOcc = new CALNETEC.Windows.Forms.ChangedNotificationController(this.components);
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.readOnlyController = new CALNETEC.Windows.Forms.ReadOnlyController(this.components);
			this.timerShowNextOcc = new System.Windows.Forms.Timer(this.components);
			this.tcSchedulePlan.SuspendLayout();
			this.tpAllgemein.SuspendLayout();
			this.tpPlan.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudPeriodeCount)).BeginInit();
			this.tpDurchfuehrung.SuspendLayout();
			this.SuspendLayout();
			// 
			// tcSchedulePlan
			// 
			this.tcSchedulePlan.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tcSchedulePlan.Controls.Add(this.tpAllgemein);
			this.tcSchedulePlan.Controls.Add(this.tpPlan);
			this.tcSchedulePlan.Controls.Add(this.tpDurchfuehrung);
			this.tcSchedulePlan.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.tcSchedulePlan.Location = new System.Drawing.Point(8, 8);
			this.tcSchedulePlan.Name = "tcSchedulePlan";
			this.tcSchedulePlan.SelectedIndex = 0;
			this.tcSchedulePlan.Size = new System.Drawing.Size(406, 398);
			this.tcSchedulePlan.TabIndex = 0;
			// 
			// tpAllgemein
			// 
			this.tpAllgemein.Controls.Add(this.txtName);
			this.tpAllgemein.Controls.Add(this.lbName);
			this.tpAllgemein.Controls.Add(this.lbDescription);
			this.tpAllgemein.Controls.Add(this.txtDescription);
			this.tpAllgemein.Location = new System.Drawing.Point(4, 22);
			this.tpAllgemein.Name = "tpAllgemein";
			this.tpAllgemein.Size = new System.Drawing.Size(342, 372);
			this.tpAllgemein.TabIndex = 0;
			this.tpAllgemein.Text = "Allgemein";
			// 
			// txtName
			// 
			this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtName.Location = new System.Drawing.Point(64, 8);
			this.txtName.Name = "txtName";
			this.readOnlyController.SetReadOnlyControllable(this.txtName, true);
			this.txtName.Size = new System.Drawing.Size(270, 21);
			this.txtName.TabIndex = 3;
			this.txtName.Enter += new System.EventHandler(this.txtName_Enter);
			this.txtName.Validated += new System.EventHandler(this.txtName_Validated);
			// 
			// lbName
			// 
			this.lbName.BackColor = System.Drawing.Color.Transparent;
			this.lbName.Location = new System.Drawing.Point(8, 8);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(48, 20);
			this.lbName.TabIndex = 2;
			this.lbName.Text = "Name:";
			this.lbName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbDescription
			// 
			this.lbDescription.BackColor = System.Drawing.Color.Transparent;
			this.lbDescription.Location = new System.Drawing.Point(8, 40);
			this.lbDescription.Name = "lbDescription";
			this.lbDescription.Size = new System.Drawing.Size(96, 20);
			this.lbDescription.TabIndex = 2;
			this.lbDescription.Text = "Beschreibung:";
			this.lbDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtDescription
			// 
			this.txtDescription.AcceptsReturn = true;
			this.txtDescription.AcceptsTab = true;
			this.txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtDescription.Location = new System.Drawing.Point(8, 64);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.readOnlyController.SetReadOnlyControllable(this.txtDescription, true);
			this.txtDescription.Size = new System.Drawing.Size(326, 215);
			this.txtDescription.TabIndex = 3;
			// 
			// tpPlan
			// 
			this.tpPlan.Controls.Add(this.txtShowNextOccurance);
			this.tpPlan.Controls.Add(this.lbNextOccurance);
			this.tpPlan.Controls.Add(this.lbWochentagAnzeige);
			this.tpPlan.Controls.Add(this.btAllDOWs);
			this.tpPlan.Controls.Add(this.radMonate);
			this.tpPlan.Controls.Add(this.nudPeriodeCount);
			this.tpPlan.Controls.Add(this.dtpStart);
			this.tpPlan.Controls.Add(this.lbStart);
			this.tpPlan.Controls.Add(this.lbDOWs);
			this.tpPlan.Controls.Add(this.chkActive);
			this.tpPlan.Controls.Add(this.chkMontag);
			this.tpPlan.Controls.Add(this.chkDienstag);
			this.tpPlan.Controls.Add(this.chkMittwoch);
			this.tpPlan.Controls.Add(this.chkDonnerstag);
			this.tpPlan.Controls.Add(this.chkFreitag);
			this.tpPlan.Controls.Add(this.chkSamstag);
			this.tpPlan.Controls.Add(this.chkSonntag);
			this.tpPlan.Controls.Add(this.lbPeriodeCount);
			this.tpPlan.Controls.Add(this.radWochen);
			this.tpPlan.Controls.Add(this.radTage);
			this.tpPlan.Controls.Add(this.radStunden);
			this.tpPlan.Controls.Add(this.radMinuten);
			this.tpPlan.Controls.Add(this.radOnce);
			this.tpPlan.Location = new System.Drawing.Point(4, 22);
			this.tpPlan.Name = "tpPlan";
			this.tpPlan.Size = new System.Drawing.Size(398, 372);
			this.tpPlan.TabIndex = 1;
			this.tpPlan.Text = "Zeitplan";
			// 
			// txtShowNextOccurance
			// 
			this.txtShowNextOccurance.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtShowNextOccurance.BackColor = System.Drawing.SystemColors.Control;
			this.txtShowNextOccurance.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtShowNextOccurance.ForeColor = System.Drawing.Color.DarkRed;
			this.txtShowNextOccurance.Location = new System.Drawing.Point(109, 267);
			this.txtShowNextOccurance.Multiline = true;
			this.txtShowNextOccurance.Name = "txtShowNextOccurance";
			this.txtShowNextOccurance.ScrollBars = ScrollBars.Both;
			this.txtShowNextOccurance.Size = new System.Drawing.Size(283, 102);
			this.txtShowNextOccurance.TabIndex = 12;
			this.txtShowNextOccurance.Text = "<>";
			this.txtShowNextOccurance.WordWrap = false;
			// 
			// lbNextOccurance
			// 
			this.lbNextOccurance.Location = new System.Drawing.Point(8, 267);
			this.lbNextOccurance.Name = "lbNextOccurance";
			this.lbNextOccurance.Size = new System.Drawing.Size(92, 28);
			this.lbNextOccurance.TabIndex = 11;
			this.lbNextOccurance.Text = "Nachfolgender Planzeitpunkt:";
			// 
			// lbWochentagAnzeige
			// 
			this.lbWochentagAnzeige.AutoSize = true;
			this.lbWochentagAnzeige.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.lbWochentagAnzeige.Location = new System.Drawing.Point(45, 32);
			this.lbWochentagAnzeige.Name = "lbWochentagAnzeige";
			this.lbWochentagAnzeige.Size = new System.Drawing.Size(62, 13);
			this.lbWochentagAnzeige.TabIndex = 10;
			this.lbWochentagAnzeige.Text = "Wochentag";
			// 
			// btAllDOWs
			// 
			this.btAllDOWs.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btAllDOWs.Location = new System.Drawing.Point(8, 236);
			this.btAllDOWs.Name = "btAllDOWs";
			this.btAllDOWs.Size = new System.Drawing.Size(72, 24);
			this.btAllDOWs.TabIndex = 9;
			this.btAllDOWs.Text = "Alle";
			this.btAllDOWs.Click += new System.EventHandler(this.btAllDOWs_Click);
			// 
			// radMonate
			// 
			this.radMonate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cncCalcNextOcc.SetChangedNotification(this.radMonate, true);
			this.radMonate.Location = new System.Drawing.Point(8, 112);
			this.radMonate.Name = "radMonate";
			this.radMonate.Size = new System.Drawing.Size(64, 16);
			this.radMonate.TabIndex = 8;
			this.radMonate.Text = "Monate";
			// 
			// nudPeriodeCount
			// 
			this.cncCalcNextOcc.SetChangedNotification(this.nudPeriodeCount, true);
			this.nudPeriodeCount.Location = new System.Drawing.Point(64, 80);
			this.nudPeriodeCount.Maximum = new decimal(new int[] {
                                                                	 1000,
                                                                	 0,
                                                                	 0,
                                                                	 0});
			this.nudPeriodeCount.Name = "nudPeriodeCount";
			this.readOnlyController.SetReadOnlyControllable(this.nudPeriodeCount, true);
			this.nudPeriodeCount.Size = new System.Drawing.Size(96, 21);
			this.nudPeriodeCount.TabIndex = 7;
			this.nudPeriodeCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.nudPeriodeCount.ValueChanged += new System.EventHandler(this.nudPeriodeCount_ValueChanged);
			// 
			// dtpStart
			// 
			this.dtpStart.CustomFormat = "dd.MM.yyyy HH:mm:ss";
			this.dtpStart.Format = DateTimePickerFormat.Custom;
			this.cncCalcNextOcc.SetChangedNotification(this.dtpStart, true);
			this.dtpStart.Location = new System.Drawing.Point(48, 8);
			this.dtpStart.Name = "dtpStart";
			this.dtpStart.ShowUpDown = true;
			this.dtpStart.Size = new System.Drawing.Size(128, 21);
			this.dtpStart.TabIndex = 6;
			this.dtpStart.Value = new System.DateTime(2006, 3, 24, 0, 0, 0, 0);
			this.dtpStart.ValueChanged += new System.EventHandler(this.dtpStart_ValueChanged);
			// 
			// lbStart
			// 
			this.lbStart.BackColor = System.Drawing.Color.Transparent;
			this.lbStart.Location = new System.Drawing.Point(8, 8);
			this.lbStart.Name = "lbStart";
			this.lbStart.Size = new System.Drawing.Size(35, 20);
			this.lbStart.TabIndex = 4;
			this.lbStart.Text = "Start:";
			this.lbStart.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbDOWs
			// 
			this.lbDOWs.BackColor = System.Drawing.Color.Transparent;
			this.lbDOWs.Location = new System.Drawing.Point(8, 144);
			this.lbDOWs.Name = "lbDOWs";
			this.lbDOWs.Size = new System.Drawing.Size(216, 20);
			this.lbDOWs.TabIndex = 3;
			this.lbDOWs.Text = "Wählen Sie die Wochentage:";
			this.lbDOWs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// chkActive
			// 
			this.chkActive.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkActive.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cncCalcNextOcc.SetChangedNotification(this.chkActive, true);
			this.chkActive.Location = new System.Drawing.Point(232, 8);
			this.chkActive.Name = "chkActive";
			this.chkActive.Size = new System.Drawing.Size(104, 20);
			this.chkActive.TabIndex = 0;
			this.chkActive.Text = "Zeitplan ist aktiv";
			this.chkActive.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// chkMontag
			// 
			this.chkMontag.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cncCalcNextOcc.SetChangedNotification(this.chkMontag, true);
			this.chkMontag.Location = new System.Drawing.Point(8, 168);
			this.chkMontag.Name = "chkMontag";
			this.chkMontag.Size = new System.Drawing.Size(80, 16);
			this.chkMontag.TabIndex = 0;
			this.chkMontag.Text = "Montag";
			// 
			// chkDienstag
			// 
			this.chkDienstag.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cncCalcNextOcc.SetChangedNotification(this.chkDienstag, true);
			this.chkDienstag.Location = new System.Drawing.Point(8, 192);
			this.chkDienstag.Name = "chkDienstag";
			this.chkDienstag.Size = new System.Drawing.Size(80, 16);
			this.chkDienstag.TabIndex = 0;
			this.chkDienstag.Text = "Dienstag";
			// 
			// chkMittwoch
			// 
			this.chkMittwoch.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cncCalcNextOcc.SetChangedNotification(this.chkMittwoch, true);
			this.chkMittwoch.Location = new System.Drawing.Point(8, 216);
			this.chkMittwoch.Name = "chkMittwoch";
			this.chkMittwoch.Size = new System.Drawing.Size(80, 16);
			this.chkMittwoch.TabIndex = 0;
			this.chkMittwoch.Text = "Mittwoch";
			// 
			// chkDonnerstag
			// 
			this.chkDonnerstag.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cncCalcNextOcc.SetChangedNotification(this.chkDonnerstag, true);
			this.chkDonnerstag.Location = new System.Drawing.Point(112, 168);
			this.chkDonnerstag.Name = "chkDonnerstag";
			this.chkDonnerstag.Size = new System.Drawing.Size(80, 16);
			this.chkDonnerstag.TabIndex = 0;
			this.chkDonnerstag.Text = "Donnerstag";
			// 
			// chkFreitag
			// 
			this.chkFreitag.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cncCalcNextOcc.SetChangedNotification(this.chkFreitag, true);
			this.chkFreitag.Location = new System.Drawing.Point(112, 192);
			this.chkFreitag.Name = "chkFreitag";
			this.chkFreitag.Size = new System.Drawing.Size(80, 16);
			this.chkFreitag.TabIndex = 0;
			this.chkFreitag.Text = "Freitag";
			// 
			// chkSamstag
			// 
			this.chkSamstag.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cncCalcNextOcc.SetChangedNotification(this.chkSamstag, true);
			this.chkSamstag.Location = new System.Drawing.Point(112, 216);
			this.chkSamstag.Name = "chkSamstag";
			this.chkSamstag.Size = new System.Drawing.Size(80, 16);
			this.chkSamstag.TabIndex = 0;
			this.chkSamstag.Text = "Samstag";
			// 
			// chkSonntag
			// 
			this.chkSonntag.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cncCalcNextOcc.SetChangedNotification(this.chkSonntag, true);
			this.chkSonntag.Location = new System.Drawing.Point(112, 240);
			this.chkSonntag.Name = "chkSonntag";
			this.chkSonntag.Size = new System.Drawing.Size(80, 16);
			this.chkSonntag.TabIndex = 0;
			this.chkSonntag.Text = "Sonntag";
			// 
			// lbPeriodeCount
			// 
			this.lbPeriodeCount.BackColor = System.Drawing.Color.Transparent;
			this.lbPeriodeCount.Location = new System.Drawing.Point(8, 80);
			this.lbPeriodeCount.Name = "lbPeriodeCount";
			this.lbPeriodeCount.Size = new System.Drawing.Size(56, 20);
			this.lbPeriodeCount.TabIndex = 4;
			this.lbPeriodeCount.Text = "Abstand:";
			this.lbPeriodeCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radWochen
			// 
			this.radWochen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cncCalcNextOcc.SetChangedNotification(this.radWochen, true);
			this.radWochen.Location = new System.Drawing.Point(72, 112);
			this.radWochen.Name = "radWochen";
			this.radWochen.Size = new System.Drawing.Size(64, 16);
			this.radWochen.TabIndex = 8;
			this.radWochen.Text = "Wochen";
			// 
			// radTage
			// 
			this.radTage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cncCalcNextOcc.SetChangedNotification(this.radTage, true);
			this.radTage.Location = new System.Drawing.Point(144, 112);
			this.radTage.Name = "radTage";
			this.radTage.Size = new System.Drawing.Size(64, 16);
			this.radTage.TabIndex = 8;
			this.radTage.Text = "Tage";
			// 
			// radStunden
			// 
			this.radStunden.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cncCalcNextOcc.SetChangedNotification(this.radStunden, true);
			this.radStunden.Location = new System.Drawing.Point(208, 112);
			this.radStunden.Name = "radStunden";
			this.radStunden.Size = new System.Drawing.Size(64, 16);
			this.radStunden.TabIndex = 8;
			this.radStunden.Text = "Stunden";
			// 
			// radMinuten
			// 
			this.radMinuten.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cncCalcNextOcc.SetChangedNotification(this.radMinuten, true);
			this.radMinuten.Location = new System.Drawing.Point(272, 112);
			this.radMinuten.Name = "radMinuten";
			this.radMinuten.Size = new System.Drawing.Size(64, 16);
			this.radMinuten.TabIndex = 8;
			this.radMinuten.Text = "Minuten";
			// 
			// radOnce
			// 
			this.radOnce.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cncCalcNextOcc.SetChangedNotification(this.radOnce, true);
			this.radOnce.Location = new System.Drawing.Point(8, 56);
			this.radOnce.Name = "radOnce";
			this.radOnce.Size = new System.Drawing.Size(64, 16);
			this.radOnce.TabIndex = 8;
			this.radOnce.Text = "Einmalig";
			this.radOnce.CheckedChanged += new System.EventHandler(this.radOnce_CheckedChanged);
			// 
			// tpDurchfuehrung
			// 
			this.tpDurchfuehrung.Controls.Add(this.btEditParameters);
			this.tpDurchfuehrung.Controls.Add(this.chkOverrideSchedulePars);
			this.tpDurchfuehrung.Location = new System.Drawing.Point(4, 22);
			this.tpDurchfuehrung.Name = "tpDurchfuehrung";
			this.tpDurchfuehrung.Size = new System.Drawing.Size(342, 372);
			this.tpDurchfuehrung.TabIndex = 2;
			this.tpDurchfuehrung.Text = "Durchführung";
			// 
			// btEditParameters
			// 
			this.btEditParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btEditParameters.Enabled = false;
			this.btEditParameters.FlatStyle = FlatStyle.System;
			this.btEditParameters.Location = new System.Drawing.Point(166, 64);
			this.btEditParameters.Name = "btEditParameters";
			this.btEditParameters.Size = new System.Drawing.Size(168, 23);
			this.btEditParameters.TabIndex = 1;
			this.btEditParameters.Text = "Durchführungsparameter...";
			this.btEditParameters.Click += new System.EventHandler(this.btEditParameters_Click);
			// 
			// chkOverrideSchedulePars
			// 
			this.chkOverrideSchedulePars.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.chkOverrideSchedulePars.Location = new System.Drawing.Point(8, 8);
			this.chkOverrideSchedulePars.Name = "chkOverrideSchedulePars";
			this.chkOverrideSchedulePars.Size = new System.Drawing.Size(326, 40);
			this.chkOverrideSchedulePars.TabIndex = 0;
			this.chkOverrideSchedulePars.Text = "Durchführungsparameter des Schedules übersteuern";
			this.chkOverrideSchedulePars.CheckedChanged += new System.EventHandler(this.chkOverrideSchedulePars_CheckedChanged);
			// 
			// cncCalcNextOcc
			// 
			this.cncCalcNextOcc.NotifyChanged += new CALNETEC.Windows.Forms.ChangedNotificationHandler(this._cncCalcNextOcc_NotifyChanged);
			// 
			// btOK
			// 
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOK.Location = new System.Drawing.Point(262, 414);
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
			this.btCancel.Location = new System.Drawing.Point(342, 414);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.TabIndex = 2;
			this.btCancel.Text = "Abbrechen";
			// 
			// timerShowNextOcc
			// 
			this.timerShowNextOcc.Enabled = true;
			this.timerShowNextOcc.Interval = 200;
			this.timerShowNextOcc.Tick += new System.EventHandler(this.timerShowNextOcc_Tick);
			// 
			// DialogEditSchedulePlan
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(424, 445);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.tcSchedulePlan);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimumSize = new System.Drawing.Size(440, 484);
			this.Name = "DialogEditSchedulePlan";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Zeitplan bearbeiten";
			this.tcSchedulePlan.ResumeLayout(false);
			this.tpAllgemein.ResumeLayout(false);
			this.tpAllgemein.PerformLayout();
			this.tpPlan.ResumeLayout(false);
			this.tpPlan.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudPeriodeCount)).EndInit();
			this.tpDurchfuehrung.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Eigenschaften
		/// <summary>
		/// Tritt auf wenn ein neue gezeitplante Aktion angelegt wird und ein eindeutiger Name benötigt wird.
		/// Der Empfänger soll zu einem übergebenen Namen einen eindeutigen zurückgeben.
		/// </summary>
		public event GetUniqueNameDelegate Renaming
		{
			// Handlers live in Component.Events under _eventKeyRenaming, and OnRenaming reads them
			// back from there.
			add {this.Events.AddHandler(this._eventKeyRenaming, value);}
			remove {this.Events.RemoveHandler(this._eventKeyRenaming, value);}
		}

		/// <summary>
		/// Der Zeitplan der im Dialog bearbeitet wird.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SchedulePlan SchedPlan
		{
			get
			{
				if (_schedulePlan == null)
				{
					_schedulePlan = new SchedulePlan();
				}
				return _schedulePlan;
			}
		}

		/// <summary>
		/// Der Schedule der im Dialog bearbeitet wird.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Schedule Schedule
		{
			get
			{
				if (_schedule == null)
				{
					_schedule = new Schedule();
				}
				return _schedule;
			}
		}

		/// <summary>
		/// Weist die zu bearbeitenden Objekte zu.
		/// </summary>
		/// <param name="yPlan"></param>
		/// <param name="ySchedule"></param>
		public void SetSchedulePlan(SchedulePlan yPlan, Schedule ySchedule)
		{
			// Keeps the caller's references. OK later writes into this same plan object, so the
			// caller sees the edits without copying anything back.
			_schedule		= ySchedule;
			_schedulePlan	= yPlan;
			ReadData();
		}

		/// <summary>
		/// Ob der Client alle Durchführungsparameter bearbeiten kann.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(true)]
		[Category("Behavior")]
		public bool CanEditParameters
		{
			get
			{
				return this._canEditParameters;
			}
			set
			{
				// The guard matters because adding the page twice would duplicate the tab.
				// Re-adding places tpDurchfuehrung at the end of the tab list.
				if (_canEditParameters != value)
				{
					if (value)
					{
						this.tcSchedulePlan.TabPages.Add(this.tpDurchfuehrung);
					}
					else
					{
						this.tcSchedulePlan.TabPages.Remove(this.tpDurchfuehrung);
					}
					_canEditParameters = value;
				}
			}
		}

		/// <summary>
		/// Ob als ReadOnly bearbeitet wird.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		[Category("Behavior")]
		public bool ReadOnly
		{
			get
			{
				return this._readOnly;
			}
			set
			{
				if (this._readOnly != value)
				{
					this._readOnly = value;

					// Also sets readOnlyController.GlobalReadOnly and swaps the Cancel button
					// text.
					this.XAbleControls();
				}
			}
		}

		/// <summary>
		/// Zwingt den Benutzer die Ausführungsparameter des Zeitplans zu übersteuern.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		[Category("Behavior")]
		public bool MandatoryOverrideParameters
		{
			get
			{
				return this._mandatoryOverrideParameters;
			}
			set
			{
				if (this._mandatoryOverrideParameters != value)
				{
					this._mandatoryOverrideParameters = value;

					this.XAbleControls();
				}
			}
		}

		/// <summary>
		/// Ob der Benutzer den Aktionstyp ändern kann
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(true)]
		[Category("Behavior")]
		public bool AllowEditAktionTyp
		{
			get
			{
				return this._allowEditAktionTyp;
			}
			set
			{
				if (this._allowEditAktionTyp != value)
				{
					this._allowEditAktionTyp = value;

					this.XAbleControls();
				}
			}
		}
		#endregion

		#region Methoden

		#region WriteData
		/// <summary>
		/// Schreibt Controldata in Business-Objekte
		/// </summary>
		/// <param name="ySchedulePlan"></param>
		private void WriteData(ref SchedulePlan ySchedulePlan)
		{
			// Because the parameter is passed by ref, a null plan is replaced and the caller
			// receives the new object. A non-null plan is overwritten in place.
			if (ySchedulePlan == null)
			{
				ySchedulePlan = new SchedulePlan();
			}
			ySchedulePlan.Name							= this.txtName.Text;
			ySchedulePlan.Description					= this.txtDescription.Text;
			ySchedulePlan.Active						= this.chkActive.Checked;
			
			ArrayList actDOW = new ArrayList();
			if (this.chkMontag.Checked)		{actDOW.Add(DayOfWeek.Monday);}
			if (this.chkDienstag.Checked)	{actDOW.Add(DayOfWeek.Tuesday);}
			if (this.chkMittwoch.Checked)	{actDOW.Add(DayOfWeek.Wednesday);}
			if(this.chkDonnerstag.Checked)	{actDOW.Add(DayOfWeek.Thursday);}
			if(this.chkFreitag.Checked)		{actDOW.Add(DayOfWeek.Friday);}
			if(this.chkSamstag.Checked)		{actDOW.Add(DayOfWeek.Saturday);}
			if(this.chkSonntag.Checked)		{actDOW.Add(DayOfWeek.Sunday);}
			// Sorts by DayOfWeek value, and Sunday is 0. With Montag and Sonntag checked, the
			// array becomes [Sunday, Monday].
			actDOW.Sort();
			ySchedulePlan.ActiveDOWs					= (DayOfWeek[]) actDOW.ToArray(typeof(System.DayOfWeek));
			
			// If no period radio is checked, PeriodeType keeps whatever value the plan already
			// had.
			if(this.radOnce.Checked){ySchedulePlan.PeriodeType = SchedulePeriodeType.Once;}
			else if(this.radMonate.Checked){ySchedulePlan.PeriodeType = SchedulePeriodeType.Months;}
			else if(this.radWochen.Checked){ySchedulePlan.PeriodeType = SchedulePeriodeType.Weeks;}
			else if(this.radTage.Checked){ySchedulePlan.PeriodeType = SchedulePeriodeType.Days;}
			else if(this.radStunden.Checked){ySchedulePlan.PeriodeType = SchedulePeriodeType.Hours;}
			else if(this.radMinuten.Checked){ySchedulePlan.PeriodeType = SchedulePeriodeType.Minutes;}

			// The picker range is 0 to 1000 (default minimum, designer maximum), so the conversion
			// cannot overflow.
			ySchedulePlan.PeriodeCount					= Convert.ToInt32(this.nudPeriodeCount.Value);
			ySchedulePlan.FirstOccurance					= this.dtpStart.Value;

			ySchedulePlan.OverrideParameters			= this.chkOverrideSchedulePars.Checked;
		}
		#endregion
		#region ReadData
		/// <summary>
		/// Liest Business-Objekte in Controldata
		/// </summary>
		private void ReadData()
		{
			using(this._uiEvents.PushPopSection())
			{
				SchedulePlan schedulePlan = this.SchedPlan;

				this.txtName.Text							= schedulePlan.Name;
				this.txtDescription.Text					= schedulePlan.Description;

				this.chkActive.Checked						= schedulePlan.Active;

				// ActiveDOWs must not be null, because the ArrayList constructor throws
				// ArgumentNullException on null.
				ArrayList tmpDOWs = new ArrayList(schedulePlan.ActiveDOWs);
				this.chkMontag.Checked						= tmpDOWs.Contains(DayOfWeek.Monday);
				this.chkDienstag.Checked					= tmpDOWs.Contains(DayOfWeek.Tuesday);
				this.chkMittwoch.Checked					= tmpDOWs.Contains(DayOfWeek.Wednesday);
				this.chkDonnerstag.Checked					= tmpDOWs.Contains(DayOfWeek.Thursday);
				this.chkFreitag.Checked						= tmpDOWs.Contains(DayOfWeek.Friday);
				this.chkSamstag.Checked						= tmpDOWs.Contains(DayOfWeek.Saturday);
				this.chkSonntag.Checked						= tmpDOWs.Contains(DayOfWeek.Sunday);
			
				// A PeriodeType that matches none of the six values leaves every period radio
				// unchecked.
				this.radOnce.Checked						= schedulePlan.PeriodeType == SchedulePeriodeType.Once;
				this.radMonate.Checked						= schedulePlan.PeriodeType == SchedulePeriodeType.Months;
				this.radWochen.Checked						= schedulePlan.PeriodeType == SchedulePeriodeType.Weeks;
				this.radTage.Checked						= schedulePlan.PeriodeType == SchedulePeriodeType.Days;
				this.radStunden.Checked						= schedulePlan.PeriodeType == SchedulePeriodeType.Hours;
				this.radMinuten.Checked						= schedulePlan.PeriodeType == SchedulePeriodeType.Minutes;

				// A one-time plan shows 0 and ignores its stored count. A PeriodeCount outside 0
				// to 1000 makes NumericUpDown throw ArgumentOutOfRangeException.
				this.nudPeriodeCount.Value					= Convert.ToDecimal(this.radOnce.Checked?(0):schedulePlan.PeriodeCount);
				this.dtpStart.Value							= schedulePlan.FirstOccurance;

				this.chkOverrideSchedulePars.Checked		= schedulePlan.OverrideParameters;
				// The mandatory flag wins over the stored OverrideParameters value.
				if (this._mandatoryOverrideParameters)
				{
					this.chkOverrideSchedulePars.Checked	= true;
				}
				this.XAbleControls();
			}
		}
		#endregion
		#region XAbleControls
		private void XAbleControls()
		{
			// Only txtName, txtDescription and nudPeriodeCount are registered with this controller
			// in InitializeComponent; every other control is enabled or disabled explicitly below.
			this.readOnlyController.GlobalReadOnly		= this._readOnly;

			this.chkActive.Enabled						= !this._readOnly;

			this.chkMontag.Enabled						= !this._readOnly;
			this.chkDienstag.Enabled					= !this._readOnly;
			this.chkMittwoch.Enabled					= !this._readOnly;
			this.chkDonnerstag.Enabled					= !this._readOnly;
			this.chkFreitag.Enabled						= !this._readOnly;
			this.chkSamstag.Enabled						= !this._readOnly;
			this.chkSonntag.Enabled						= !this._readOnly;
			
			this.radOnce.Enabled						= !this._readOnly;
			this.radMonate.Enabled						= !this._readOnly;
			this.radWochen.Enabled						= !this._readOnly;
			this.radTage.Enabled						= !this._readOnly;
			this.radStunden.Enabled						= !this._readOnly;
			this.radMinuten.Enabled						= !this._readOnly;

			this.btAllDOWs.Enabled						= !this._readOnly;

			this.dtpStart.Enabled						= !this._readOnly;

			this.chkOverrideSchedulePars.Enabled		= !this._readOnly && !this._mandatoryOverrideParameters;

			this.btOK.Enabled							= !this._readOnly;
			this.btCancel.Text							= this._readOnly?"Schliessen":"Abbrechen";

			// This ignores _readOnly, so the parameters can still be viewed. The child dialog then
			// gets ReadOnly, and btEditParameters_Click cancels any edits.
			this.btEditParameters.Enabled				= this.chkOverrideSchedulePars.Checked || this._mandatoryOverrideParameters;
		}
		#endregion
		/// <summary>
		/// Wirft das Renaming-Ereignis
		/// </summary>
		protected virtual string OnRenaming(string yNewName, Guid yExceptID)
		{
			// With no handler attached, the requested name comes back unchanged.
			string res = yNewName;
			GetUniqueNameDelegate handler = this.Events[_eventKeyRenaming] as GetUniqueNameDelegate;
			if (handler != null)
			{
				res = handler(res, yExceptID);
			}
			return res;
		}

		#endregion

		#region Eventhandler
		private void btOK_Click(object sender, System.EventArgs e)
		{
			// btOK has DialogResult.OK, so the form closes after this write. The held plan is
			// updated in place unless it is null.
			this.WriteData(ref this._schedulePlan);
		}

		private void radOnce_CheckedChanged(object sender, System.EventArgs e)
		{
			// Also fires while ReadData sets radOnce, so the count picker's state follows the
			// loaded period type.
			this.nudPeriodeCount.Enabled = !this.radOnce.Checked;
		}

		private void btAllDOWs_Click(object sender, System.EventArgs e)
		{
			this.chkMontag.Checked		= true;
			this.chkDienstag.Checked	= true;
			this.chkMittwoch.Checked	= true;
			this.chkDonnerstag.Checked	= true;
			this.chkFreitag.Checked		= true;
			this.chkSamstag.Checked		= true;
			this.chkSonntag.Checked		= true;
		}

		private void txtName_Enter(object sender, System.EventArgs e)
		{
			// Remembers the text on entry so that txtName_Validated can tell whether the user
			// changed it.
			this.txtName.Tag = this.txtName.Text;
		}

		private void txtName_Validated(object sender, System.EventArgs e)
		{
			// Renames only after a real change. The handler may return a different unique name,
			// excluding the plan's own ID, and that name replaces the typed text.
			string oldText = this.txtName.Tag as string;
			if(oldText != null)
			{
				if(oldText != this.txtName.Text)
				{
					this.txtName.Text = this.OnRenaming(this.txtName.Text, this.SchedPlan.ID);
				}
			}
		}

		private void chkOverrideSchedulePars_CheckedChanged(object sender, System.EventArgs e)
		{
			this.XAbleControls();
		}

		private void btEditParameters_Click(object sender, System.EventArgs e)
		{
			bool ok = false;

			try
			{
				// Takes an edit snapshot before the child dialog edits the plan directly as
				// ArgsHolder.
				this.SchedPlan.BeginEdit();

				using(DialogEditScheduleActionArgs dlg = new DialogEditScheduleActionArgs(this._uiProvider))
				{
					dlg.ReadOnly = this.ReadOnly;
					dlg.ArgsHolder = this.SchedPlan;
					dlg.AllowEditAktionTyp = this.AllowEditAktionTyp;
					if(dlg.ShowDialog(this) == DialogResult.OK && !this._readOnly)
					{
                        ok = true;
					}
				}
			}
			finally
			{
				// Commits only on OK in an editable dialog. Cancel, read-only mode or an exception
				// from the child dialog all roll the plan back through CancelEdit.
				if(ok && !this._readOnly)
				{
					this.SchedPlan.EndEdit();
				}
				else
				{
					this.SchedPlan.CancelEdit();
				}
			}
		}

		private void dtpStart_ValueChanged(object sender, System.EventArgs e)
		{
			// "dddd" gives the full weekday name in the current culture, so the label names the
			// start day.
			this.lbWochentagAnzeige.Text = this.dtpStart.Value.ToString("dddd");
		}

		private void BeginCalcNextOccurance()
		{
			// The controls are read here on the UI thread; only the calculation runs on the pool.
			SchedulePlan tempSchedulePlan = new SchedulePlan();
			// The controls are read here on the UI thread; only the calculation runs on the pool.
			WriteData(ref tempSchedulePlan);
			MethodInvoker mi = delegate { CalcNextOccurance(tempSchedulePlan); };
			// Delegate BeginInvoke runs the calculation on a thread-pool thread. Its exceptions
			// are caught and logged inside CalcNextOccurance(SchedulePlan).
			mi.BeginInvoke(null, null);
		}

		private void CalcNextOccurance()
		{
			try
			{

				SchedulePlan tempSchedulePlan = new SchedulePlan();
				// Reads the controls on whatever thread calls it, then calculates synchronously.
				// Failures are logged, not thrown.
				WriteData(ref tempSchedulePlan);
				CalcNextOccurance(tempSchedulePlan);
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
		}

		private void CalcNextOccurance(SchedulePlan yPlan)
		{
			try
			{
				// Searches from the start picker's value copied into the temporary plan, not from
				// the current time.
				_nextPlanOcc = yPlan.GetNextOccurrance(yPlan.FirstOccurance);

				// The flag is set only after a successful calculation, so a failure leaves the
				// previous preview text in place.
				_nextOccDirty = true;
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
		}

		private void ShowNextOccurance()
		{
			// Timer ticks already arrive on the UI thread; this branch covers calls made from
			// another thread.
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(ShowNextOccurance));
				return;
			}

			try
			{
				using (StringWriter sw = new StringWriter())
				{
					// When DataHelpers.IsNeutralBisDatum accepts the date, the preview says the
					// plan is never reached.
					if (DataHelpers.IsNeutralBisDatum(_nextPlanOcc.Datum))
					{
						sw.WriteLine("<wird nicht erreicht!>");
					}
					else if (_nextPlanOcc.Datum < DateTime.Now)
					{
						// A computed time already in the past is shown with the prefix "sofort!".
						sw.WriteLine("sofort! {0:dd.MM.yyyy HH:mm:ss}", _nextPlanOcc.Datum);
					}
					else
					{
						sw.WriteLine(_nextPlanOcc.Datum.ToString("dd.MM.yyyy HH:mm:ss"));
					}

					sw.WriteLine(_nextPlanOcc.Reason);

					// The last-run times come from the held plan, not from the temporary one,
					// because only the held plan carries them.
					sw.WriteLine("Letzte Durchführung: {0:dd.MM.yyyy HH:mm:ss}", this._schedulePlan.LastOccuranceTry);
					sw.WriteLine("Letzter Erfolg: {0:dd.MM.yyyy HH:mm:ss}", this._schedulePlan.LastOccuranceOK);

					txtShowNextOccurance.Text = StringHelpers.ConcatZeilen(StringHelpers.SplitToLines(sw.ToString()));
				}
			
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
		}

		private void _cncCalcNextOcc_NotifyChanged(object sender, EventArgs e)
		{
			// Every control registered with cncCalcNextOcc ends up here, so each edit starts a new
			// background calculation.
			BeginCalcNextOccurance();
		}

		private void timerShowNextOcc_Tick(object sender, EventArgs e)
		{
			if (_nextOccDirty)
			{
				// The flag is cleared before rendering, so a calculation that finishes mid-render
				// sets it again and is shown on the next tick.
				_nextOccDirty = false;
				ShowNextOccurance();
			}
		}

		private void nudPeriodeCount_ValueChanged(object sender, EventArgs e)
		{
			
		}
		#endregion
	}
}
