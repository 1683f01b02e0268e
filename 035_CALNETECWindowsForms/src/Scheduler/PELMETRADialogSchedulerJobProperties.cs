/*
 * Shows a read-only view of one scheduler job in a dialog, with an Active checkbox as its only
 * editable control. The job is passed to the constructor or to SetSchedulerJob. OnShown subscribes
 * to the scheduler's job-changed notification and calls PELMETRAReadData, whose override copies
 * the job's values into the labels. The handler re-reads only when the notification lists this
 * job's ID. OnFormClosed removes the subscription.
 */
using System;
using System.Linq;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Scheduler
{

	public class PELMETRADialogSchedulerJobProperties : PELMETRADialogWithValidation
	{
	
		#region private fields
	
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panelBase;
		private System.Windows.Forms.GroupBox grpProperties;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblJobFlags;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHJobTyp;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabelWithDataSource lblJobTyp;
		private CALNETEC.Windows.Forms.Labels.PELMETRADateTimeLabel lblLastCompletion;
		private CALNETEC.Windows.Forms.Labels.PELMETRADateTimeLabel lblLastExecution;
		private CALNETEC.Windows.Forms.Labels.PELMETRATimerLabel lblNextIn;
		private CALNETEC.Windows.Forms.Labels.PELMETRADateTimeLabel lblNextExecution;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHNextSart;
		private CALNETEC.Windows.Forms.Labels.PELMETRADateTimeLabel lblInitialStart;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHInitialStart;
		private CALNETEC.Windows.Forms.DropDowns.PELMETRATimeDropDown tddIntervall;
		private System.Windows.Forms.CheckBox chkActive;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHInterval;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblClassName;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHClassName;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblName;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHName;
		private CALNETEC.Windows.Forms.Labels.PELMETRATimeLabel lblDuration;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabelWithDataSource lblResult;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHLastCompletion;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHLastExecution;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHDuration;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHResult;
		/// <summary>
		/// Stays null until a job is given. Every method checks it for null except XShowControls,
		/// which relies on its callers to check.
		/// </summary>
		private PELMETRASchedulerJob _schedulerJob = null;

		#endregion

		#region Public properties
		/// <summary>
		/// Only stores the reference and does not refresh the controls. A new job appears at the
		/// next read, which happens in OnShown or on a change notification.
		/// </summary>
		public void SetSchedulerJob(PELMETRASchedulerJob yPELMETRASchedulerJob)
		{_schedulerJob = yPELMETRASchedulerJob;}
		#endregion

		#region Common events

		protected override void OnFormClosed(System.Windows.Forms.FormClosedEventArgs e)
		{
			// Removing a new delegate instance works because C# compares delegates by target and
			// method. Without this line the scheduler would keep a reference to the closed dialog
			// and keep calling its handler.
			E2KGUIManager.Scheduler.NotifyJobHasChanged -= new CALNETEC.Windows.Forms.Scheduler.PELMETRASchedulerJobNamesEventHandler(Scheduler_NotifyJobHasChanged);
			base.OnFormClosed(e);
		}

		private void chkActive_Click(object sender, EventArgs e)
		{
			if (_schedulerJob == null)
			{
				return;
			}

			// Writes straight onto the shared job object, with no confirm or cancel step, and then
			// switches the countdown display to match.
			_schedulerJob.Active = chkActive.Checked;
			XShowControls();
		}

		#endregion
	
		#region Common methods

		/// <summary>
		/// Chaining to this() runs InitializeComponent and sets up the list sources before the job
		/// is stored.
		/// </summary>
		public PELMETRADialogSchedulerJobProperties(CALNETEC.Windows.Forms.Scheduler.PELMETRASchedulerJob yPELMETRASchedulerJob) : this()
		{
			SetSchedulerJob(yPELMETRASchedulerJob);
		}

		public PELMETRADialogSchedulerJobProperties() : base()
		{

			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();

			// The caption, icon and list data sources are set only when CALNETECRunMode.Active is
			// true.
			if (Common.CALNETECRunMode.Active)
			{
				PELMETRASetCaptionAndIcon("Zeitplaner-Eintrag:", PELMETRAImageNames.JOBS.Series);

				// Each row holds display text, a second column, the enum value used as tag, and an
				// image. SetSelectedTag in OnPELMETRAReadData finds the row by the job's enum
				// value.
				lblJobTyp.PELMETRASetListDataSource(new object[,]
				{
					{"Einmalig", "", PELMETRASchedulerJobType.SingleExecution, PELMETRAImageNames.JOBS.Single},
					{"Serie", "", PELMETRASchedulerJobType.RepeatedExecution, PELMETRAImageNames.JOBS.Series}
				});

				// Each PELMETRASchedulerJobResult value gets one row, so SetSelectedTag in
				// OnPELMETRAReadData can show text and an image for the job's result.
				lblResult.PELMETRASetListDataSource(new object[,]
				{
					{"Undefiniert", "", PELMETRASchedulerJobResult.Undefined, PELMETRAImageNames.STATES.SmallUnknown},
					{"Skipped", "", PELMETRASchedulerJobResult.Skipped,PELMETRAImageNames.COMMON.Clear},
					{"Completed", "", PELMETRASchedulerJobResult.Completed, PELMETRAImageNames.COMMON.OKSmall},
					{"Success", "", PELMETRASchedulerJobResult.Success, PELMETRAImageNames.STATES.SmallCommit},
					{"Error", "", PELMETRASchedulerJobResult.Error, PELMETRAImageNames.RESULTS.SmallError}
				});
			}
		}

		// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown (e);

			// Subscribing here, and not in the constructor, pairs each subscription with the
			// unsubscribe in OnFormClosed.
			E2KGUIManager.Scheduler.NotifyJobHasChanged += new CALNETEC.Windows.Forms.Scheduler.PELMETRASchedulerJobNamesEventHandler(Scheduler_NotifyJobHasChanged);

			PELMETRAReadData();
		}
	
		protected override void OnPELMETRAReadData()
		{
			base.OnPELMETRAReadData();

			if (_schedulerJob != null)
			{
				chkActive.Checked = _schedulerJob.Active;
				lblJobTyp.SetSelectedTag(_schedulerJob.Typ);
				lblClassName.Text = _schedulerJob.ClassName;
				lblName.Text = _schedulerJob.Name;

				lblInitialStart.DateTimeValue = _schedulerJob.StartInitial;
				tddIntervall.TimeValue = _schedulerJob.Interval;

				lblNextExecution.DateTimeValue = _schedulerJob.NextExecution;
				lblLastExecution.DateTimeValue = _schedulerJob.LastExecution;
				lblLastCompletion.DateTimeValue = _schedulerJob.LastCompletion;
				lblResult.SetSelectedTag(_schedulerJob.Result);

				lblDuration.TimeValue = _schedulerJob.LastExecutionIn;
				// This must run after lblName and lblJobTyp are set, because the caption is built
				// from their current text and image key.
				PELMETRASetCaptionAndIcon("Zeitplaner-Eintrag: " + lblName.Text, lblJobTyp.ImageKeyName);

				XShowControls();
			}
		}

		/// <summary>
		/// Does nothing while the whole GUI is shutting down or when no job is set.
		/// </summary>
		private void Scheduler_NotifyJobHasChanged(object sender, CALNETEC.Windows.Forms.Scheduler.PELMETRASchedulerJobNamesEventArgs e)
		{
			if (E2KGUIManager.GUIIsClosing)
			{
				return;
			}

			if (_schedulerJob == null)
			{
				return;
			}

			// One notification can name several jobs. For example, if JobIDs is {3, 7} and this
			// job's ID is 7, the dialog re-reads. If the ID is 5, it does not.
			if (e.JobIDs.Contains(_schedulerJob.ID))
			{
				PELMETRAReadData();
			}
		}

		/// <summary>
		/// Requires a non-null _schedulerJob. Both callers check for this first.
		/// </summary>
		private void XShowControls()
		{
			if (_schedulerJob.Active)
			{
				lblNextIn.ForeColor = System.Drawing.Color.Maroon;
				// An active job gets a running maroon countdown that starts from NextExecutionIn.
				lblNextIn.StartCountDown(_schedulerJob.NextExecutionIn);
			}
			else
			{
				// An inactive job has its countdown stopped first. The label then shows a fixed
				// NextExecutionIn value in dim gray.
				lblNextIn.StopCountDown();
				lblNextIn.ForeColor = System.Drawing.Color.DimGray;
				lblNextIn.TimeValue = _schedulerJob.NextExecutionIn;
			}
		}

		#endregion

		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelBase = new System.Windows.Forms.Panel();
			this.grpProperties = new System.Windows.Forms.GroupBox();
			this.lblDuration = new CALNETEC.Windows.Forms.Labels.PELMETRATimeLabel();
			this.lblResult = new CALNETEC.Windows.Forms.Labels.PELMETRALabelWithDataSource();
			this.lblHLastCompletion = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblHLastExecution = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblJobFlags = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblHJobTyp = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblJobTyp = new CALNETEC.Windows.Forms.Labels.PELMETRALabelWithDataSource();
			this.lblLastCompletion = new CALNETEC.Windows.Forms.Labels.PELMETRADateTimeLabel();
			this.lblLastExecution = new CALNETEC.Windows.Forms.Labels.PELMETRADateTimeLabel();
			this.lblNextIn = new CALNETEC.Windows.Forms.Labels.PELMETRATimerLabel();
			this.lblNextExecution = new CALNETEC.Windows.Forms.Labels.PELMETRADateTimeLabel();
			this.lblHNextSart = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblInitialStart = new CALNETEC.Windows.Forms.Labels.PELMETRADateTimeLabel();
			this.lblHInitialStart = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.tddIntervall = new CALNETEC.Windows.Forms.DropDowns.PELMETRATimeDropDown();
			this.chkActive = new System.Windows.Forms.CheckBox();
			this.lblHInterval = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblClassName = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblHClassName = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblName = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblHName = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblHResult = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblHDuration = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.panelBase.SuspendLayout();
			this.grpProperties.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.lblNextIn)).BeginInit();
			this.SuspendLayout();
			// 
			// panelBase
			// 
			this.panelBase.Controls.Add(this.grpProperties);
			this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBase.Location = new System.Drawing.Point(0, 0);
			this.panelBase.Name = "panelBase";
			this.panelBase.Padding = new System.Windows.Forms.Padding(8);
			this.panelBase.Size = new System.Drawing.Size(417, 281);
			this.panelBase.TabIndex = 1;
			// 
			// grpProperties
			// 
			this.grpProperties.Controls.Add(this.lblHDuration);
			this.grpProperties.Controls.Add(this.lblHResult);
			this.grpProperties.Controls.Add(this.lblDuration);
			this.grpProperties.Controls.Add(this.lblResult);
			this.grpProperties.Controls.Add(this.lblHLastCompletion);
			this.grpProperties.Controls.Add(this.lblHLastExecution);
			this.grpProperties.Controls.Add(this.lblJobFlags);
			this.grpProperties.Controls.Add(this.lblHJobTyp);
			this.grpProperties.Controls.Add(this.lblJobTyp);
			this.grpProperties.Controls.Add(this.lblLastCompletion);
			this.grpProperties.Controls.Add(this.lblLastExecution);
			this.grpProperties.Controls.Add(this.lblNextIn);
			this.grpProperties.Controls.Add(this.lblNextExecution);
			this.grpProperties.Controls.Add(this.lblHNextSart);
			this.grpProperties.Controls.Add(this.lblInitialStart);
			this.grpProperties.Controls.Add(this.lblHInitialStart);
			this.grpProperties.Controls.Add(this.tddIntervall);
			this.grpProperties.Controls.Add(this.chkActive);
			this.grpProperties.Controls.Add(this.lblHInterval);
			this.grpProperties.Controls.Add(this.lblClassName);
			this.grpProperties.Controls.Add(this.lblHClassName);
			this.grpProperties.Controls.Add(this.lblName);
			this.grpProperties.Controls.Add(this.lblHName);
			this.grpProperties.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grpProperties.Location = new System.Drawing.Point(8, 8);
			this.grpProperties.Name = "grpProperties";
			this.grpProperties.Size = new System.Drawing.Size(401, 265);
			this.grpProperties.TabIndex = 0;
			this.grpProperties.TabStop = false;
			this.grpProperties.Text = "Zeitplaner - Job: ";
			// 
			// lblDuration
			// 
			this.lblDuration.BlankString = "-";
			this.lblDuration.BlankZeros = true;
			this.lblDuration.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
			this.lblDuration.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblDuration.Location = new System.Drawing.Point(316, 235);
			this.lblDuration.Name = "lblDuration";
			this.lblDuration.ShowSeconds = true;
			this.lblDuration.Size = new System.Drawing.Size(70, 21);
			this.lblDuration.TabIndex = 22;
			this.lblDuration.Text = "<Dauer>";
			this.lblDuration.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblResult
			// 
			this.lblResult.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
			this.lblResult.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblResult.Location = new System.Drawing.Point(316, 210);
			this.lblResult.Name = "lblResult";
			this.lblResult.NothingSelectedText = "";
			this.lblResult.Size = new System.Drawing.Size(70, 21);
			this.lblResult.TabIndex = 21;
			this.lblResult.Text = "<Result>";
			this.lblResult.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblHLastCompletion
			// 
			this.lblHLastCompletion.AutoSize = true;
			this.lblHLastCompletion.Location = new System.Drawing.Point(10, 239);
			this.lblHLastCompletion.Name = "lblHLastCompletion";
			this.lblHLastCompletion.Size = new System.Drawing.Size(87, 13);
			this.lblHLastCompletion.TabIndex = 20;
			this.lblHLastCompletion.Text = "Zuletzt beendet:";
			// 
			// lblHLastExecution
			// 
			this.lblHLastExecution.AutoSize = true;
			this.lblHLastExecution.Location = new System.Drawing.Point(10, 214);
			this.lblHLastExecution.Name = "lblHLastExecution";
			this.lblHLastExecution.Size = new System.Drawing.Size(92, 13);
			this.lblHLastExecution.TabIndex = 19;
			this.lblHLastExecution.Text = "Zuletzt gestartet:";
			// 
			// lblJobFlags
			// 
			this.lblJobFlags.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
			this.lblJobFlags.Location = new System.Drawing.Point(230, 75);
			this.lblJobFlags.Name = "lblJobFlags";
			this.lblJobFlags.Size = new System.Drawing.Size(156, 22);
			this.lblJobFlags.TabIndex = 18;
			this.lblJobFlags.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblHJobTyp
			// 
			this.lblHJobTyp.AutoSize = true;
			this.lblHJobTyp.Location = new System.Drawing.Point(10, 70);
			this.lblHJobTyp.Name = "lblHJobTyp";
			this.lblHJobTyp.Size = new System.Drawing.Size(29, 13);
			this.lblHJobTyp.TabIndex = 17;
			this.lblHJobTyp.Text = "Typ:";
			// 
			// lblJobTyp
			// 
			this.lblJobTyp.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
			this.lblJobTyp.Location = new System.Drawing.Point(119, 75);
			this.lblJobTyp.Name = "lblJobTyp";
			this.lblJobTyp.NothingSelectedText = "";
			this.lblJobTyp.Size = new System.Drawing.Size(105, 22);
			this.lblJobTyp.TabIndex = 16;
			this.lblJobTyp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblLastCompletion
			// 
			this.lblLastCompletion.BlankString = "-";
			this.lblLastCompletion.BlankZeros = true;
			this.lblLastCompletion.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
			this.lblLastCompletion.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblLastCompletion.Location = new System.Drawing.Point(119, 235);
			this.lblLastCompletion.Name = "lblLastCompletion";
			this.lblLastCompletion.ShowDayOfWeek = true;
			this.lblLastCompletion.ShowSeconds = true;
			this.lblLastCompletion.Size = new System.Drawing.Size(145, 21);
			this.lblLastCompletion.TabIndex = 15;
			this.lblLastCompletion.Text = "<zuletzt beendet am/um>";
			this.lblLastCompletion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblLastExecution
			// 
			this.lblLastExecution.BlankString = "-";
			this.lblLastExecution.BlankZeros = true;
			this.lblLastExecution.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
			this.lblLastExecution.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblLastExecution.Location = new System.Drawing.Point(119, 210);
			this.lblLastExecution.Name = "lblLastExecution";
			this.lblLastExecution.ShowDayOfWeek = true;
			this.lblLastExecution.ShowSeconds = true;
			this.lblLastExecution.Size = new System.Drawing.Size(145, 21);
			this.lblLastExecution.TabIndex = 14;
			this.lblLastExecution.Text = "<zuletzt gestartet am/um>";
			this.lblLastExecution.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblNextIn
			// 
			this.lblNextIn.AutoSize = true;
			this.lblNextIn.BlankZeros = true;
			this.lblNextIn.ForeColor = System.Drawing.Color.Maroon;
			this.lblNextIn.Location = new System.Drawing.Point(233, 50);
			this.lblNextIn.Name = "lblNextIn";
			this.lblNextIn.ShowDays = true;
			this.lblNextIn.ShowSeconds = true;
			this.lblNextIn.Size = new System.Drawing.Size(31, 13);
			this.lblNextIn.TabIndex = 13;
			this.lblNextIn.Text = "<in>";
			// 
			// lblNextExecution
			// 
			this.lblNextExecution.BlankString = "-";
			this.lblNextExecution.BlankZeros = true;
			this.lblNextExecution.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
			this.lblNextExecution.Location = new System.Drawing.Point(119, 171);
			this.lblNextExecution.Name = "lblNextExecution";
			this.lblNextExecution.ShowSeconds = true;
			this.lblNextExecution.Size = new System.Drawing.Size(267, 21);
			this.lblNextExecution.TabIndex = 10;
			this.lblNextExecution.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblHNextSart
			// 
			this.lblHNextSart.AutoSize = true;
			this.lblHNextSart.Location = new System.Drawing.Point(10, 175);
			this.lblHNextSart.Name = "lblHNextSart";
			this.lblHNextSart.Size = new System.Drawing.Size(81, 13);
			this.lblHNextSart.TabIndex = 9;
			this.lblHNextSart.Text = "Nächster Start:";
			// 
			// lblInitialStart
			// 
			this.lblInitialStart.BlankString = "-";
			this.lblInitialStart.BlankZeros = true;
			this.lblInitialStart.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
			this.lblInitialStart.Location = new System.Drawing.Point(119, 147);
			this.lblInitialStart.Name = "lblInitialStart";
			this.lblInitialStart.ShowSeconds = true;
			this.lblInitialStart.Size = new System.Drawing.Size(267, 21);
			this.lblInitialStart.TabIndex = 8;
			this.lblInitialStart.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblHInitialStart
			// 
			this.lblHInitialStart.AutoSize = true;
			this.lblHInitialStart.Location = new System.Drawing.Point(10, 151);
			this.lblHInitialStart.Name = "lblHInitialStart";
			this.lblHInitialStart.Size = new System.Drawing.Size(87, 13);
			this.lblHInitialStart.TabIndex = 7;
			this.lblHInitialStart.Text = "Initiale Startzeit:";
			// 
			// tddIntervall
			// 
			this.cmEventNotifier.SetEventNotification(this.tddIntervall, true);
			this.tddIntervall.Location = new System.Drawing.Point(120, 47);
			this.tddIntervall.Name = "tddIntervall";
			this.tddIntervall.RangeEndHour = 23;
			this.tddIntervall.RangeIncrement = 5;
			this.tddIntervall.RangeStartHour = 0;
			this.tddIntervall.ShowSeconds = true;
			this.tddIntervall.Size = new System.Drawing.Size(68, 21);
			this.tddIntervall.TabIndex = 6;
			// 
			// chkActive
			// 
			this.chkActive.AutoSize = true;
			this.chkActive.Location = new System.Drawing.Point(119, 20);
			this.chkActive.Name = "chkActive";
			this.chkActive.Size = new System.Drawing.Size(50, 17);
			this.chkActive.TabIndex = 5;
			this.chkActive.Text = "Aktiv";
			this.chkActive.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkActive.Click += new System.EventHandler(this.chkActive_Click);
			// 
			// lblHInterval
			// 
			this.lblHInterval.AutoSize = true;
			this.lblHInterval.Location = new System.Drawing.Point(10, 50);
			this.lblHInterval.Name = "lblHInterval";
			this.lblHInterval.Size = new System.Drawing.Size(51, 13);
			this.lblHInterval.TabIndex = 4;
			this.lblHInterval.Text = "Intervall:";
			// 
			// lblClassName
			// 
			this.lblClassName.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
			this.lblClassName.Location = new System.Drawing.Point(119, 123);
			this.lblClassName.Name = "lblClassName";
			this.lblClassName.Size = new System.Drawing.Size(267, 21);
			this.lblClassName.TabIndex = 3;
			this.lblClassName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblHClassName
			// 
			this.lblHClassName.AutoSize = true;
			this.lblHClassName.Location = new System.Drawing.Point(10, 127);
			this.lblHClassName.Name = "lblHClassName";
			this.lblHClassName.Size = new System.Drawing.Size(41, 13);
			this.lblHClassName.TabIndex = 2;
			this.lblHClassName.Text = "Klasse:";
			// 
			// lblName
			// 
			this.lblName.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
			this.lblName.Location = new System.Drawing.Point(119, 100);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(267, 21);
			this.lblName.TabIndex = 1;
			this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblHName
			// 
			this.lblHName.AutoSize = true;
			this.lblHName.Location = new System.Drawing.Point(10, 104);
			this.lblHName.Name = "lblHName";
			this.lblHName.Size = new System.Drawing.Size(38, 13);
			this.lblHName.TabIndex = 0;
			this.lblHName.Text = "Name:";
			// 
			// lblHResult
			// 
			this.lblHResult.AutoSize = true;
			this.lblHResult.Location = new System.Drawing.Point(270, 214);
			this.lblHResult.Name = "lblHResult";
			this.lblHResult.Size = new System.Drawing.Size(41, 13);
			this.lblHResult.TabIndex = 23;
			this.lblHResult.Text = "Result:";
			// 
			// lblHDuration
			// 
			this.lblHDuration.AutoSize = true;
			this.lblHDuration.Location = new System.Drawing.Point(269, 239);
			this.lblHDuration.Name = "lblHDuration";
			this.lblHDuration.Size = new System.Drawing.Size(40, 13);
			this.lblHDuration.TabIndex = 24;
			this.lblHDuration.Text = "Dauer:";
			// 
			// PELMETRADialogSchedulerJobProperties
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(417, 313);
			this.Controls.Add(this.panelBase);
			this.Name = "PELMETRADialogSchedulerJobProperties";
			this.Text = "PELMETRADialogSchedulerJobProperties";
			this.Controls.SetChildIndex(this.panelBase, 0);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.panelBase.ResumeLayout(false);
			this.grpProperties.ResumeLayout(false);
			this.grpProperties.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.lblNextIn)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion


	}
}
