/*
 * A dialog that runs a job handed to the base class's async start call, and shows its progress
 * beside option panels, an operations list, a messages list and a Start/Cancel label. The job goes
 * in an override of OnPELMETRAPerformOperationSync, and PELMETRAStartAsyncThread passes that
 * method to the base. The start and end hooks switch the dialog between idle and running: they
 * reset STATE, configure ctlProgress from PROGRESS, start or stop the refresh timer and swap the
 * label. The progress methods write the counter and message into STATE. They paint ctlProgress at
 * once when UseRefreshTimer is off; otherwise the timer tick paints. Escape, the label while
 * running, or closing the dialog set STATE.Cancel, which the end hook reports and clears.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Validation;
using CALNETEC.Windows.Forms.ProgressBars;
using CALNETEC.Windows.Forms.ASyncOperations;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.Dialogs
{
	public class PELMETRADialogAsyncOperation : PELMETRADialogWithCloseBox
	{
		#region Properties
		
		private PELMETRADialogAsyncLayout _layout = PELMETRADialogAsyncLayout.Standard;
		/// <summary>
		/// Set to true by the start hook and never reset here, so it stays true once any run has
		/// begun.
		/// </summary>
		private bool _processStartedOnce = false;
		private int _processedOk = 0;
		private int _processedFail = 0;

		/// <summary>
		/// These runtime-only properties are hidden from the property grid and are not written into
		/// designer code.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ProcessStartedOnce
		{
			get { return this._processStartedOnce; }
			set { this._processStartedOnce = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ProcessedOk
		{
			get { return this._processedOk; }
			set { this._processedOk = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ProcessedFail
		{
			get { return this._processedFail; }
			set { this._processedFail = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAHashTableContext  CONTEXT
		{
			get { return E2KASyncContext; }
		}
		
		/// <summary>
		/// Shared by the progress methods, the timer tick, the start and end hooks and every cancel
		/// path. It is one instance for the dialog's lifetime and is reset at each start.
		/// </summary>
		private PELMETRAAsyncThreadState _state = new PELMETRAAsyncThreadState();

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAAsyncThreadState STATE
		{
			get { return this._state; }
		}

		/// <summary>
		/// Settings the start hook copies into ctlProgress (extra refresh, invoke style, count and
		/// time visibility). UseRefreshTimer and RefreshTimeOutMS are also read by each progress
		/// call and by the timer methods.
		/// </summary>
		private PELMETRAAsyncThreadProgress _progress = new PELMETRAAsyncThreadProgress();

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAAsyncThreadProgress PROGRESS
		{
			get { return this._progress; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAValidationErrorsTiledControl MESSAGES
		{
			get { return this.ctlValidation; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAProgressPanel NativeProgressPanel
		{
			get { return this.ctlProgress; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRALabel NativeLabelStart
		{
			get { return this.lblStart; }
		}

  #endregion
    
    #region Create/Dispose

		public PELMETRADialogAsyncOperation()
		{
			this.InitializeComponent();
			
			// This block runs only when CALNETECRunMode.Active is true, not in the designer.
			if (CALNETECRunMode.Active)
			{
				// The designer leaves the caption hidden. It is switched on only at run time.
				this.ctlProgress.CaptionVisible = true;
				this.ctlProgress.ShowProgressAlive = true;
				this.panelOperations.PELMETRALabelClick += new PELMETRALabelEventHandler(this.panelOperations_PELMETRALabelClick);
        // Applies the default AllPanels and Standard values, because the property setters run
        // XVisiblePanels only when a property is assigned later.
        this.XVisiblePanels();
			}
		}
		
		/// <summary>
		/// The clicked label is selected first, so an override of OnPELMETRAChooseOperation sees only
		/// that label selected.
		/// </summary>
		private void panelOperations_PELMETRALabelClick(object sender, PELMETRALabelEventArgs e)
		{
      this.panelOperations.PELMETRASingleSelectLabel(e.Label);
			this.OnPELMETRAChooseOperation(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

    #endregion
    
    #region SetProgressMessage
    
    /// <summary>
    /// Caption and message go straight to ctlProgress. They bypass STATE and the refresh timer.
    /// </summary>
    public void PELMETRAProgressSetCaption(string yCaption, params object[] yArgs)
    {
      this.ctlProgress.SetCaption(yCaption, yArgs);
    }
    
    public void PELMETRAProgressSetMessage(string yMessage, params object[] yArgs)
    {
      this.ctlProgress.SetMessage(yMessage, yArgs);
    }
    
    /// <summary>
    /// Keeps the counter and replaces only the message. For example, ("Row {0}", 5) gives "Row 5".
    /// string.Format throws if the format refers to more arguments than are given. With the timer
    /// off, it paints immediately and clears Dirty.
    /// </summary>
    public void PELMETRAProgressShowProgress(string yFormat, params object[] yArgs)
    {
      this.STATE.Message = string.Format(yFormat, yArgs);
      if (!this.PROGRESS.UseRefreshTimer)
      {
			  this.ctlProgress.SetProgress(this.STATE.Counter, this.STATE.Maximum, this.STATE.Message);
        this.STATE.Dirty = false;
      }
    }
    
    /// <summary>
    /// Sets an absolute counter. For example, 40 with a Maximum of 100 paints 40 of 100 at once
    /// when the refresh timer is off.
    /// </summary>
    public void PELMETRAProgressShowProgress(int yCounter, string yFormat, params object[] yArgs)
    {
      this.STATE.Counter = yCounter;
      this.STATE.Message = string.Format(yFormat, yArgs);
      if (!this.PROGRESS.UseRefreshTimer)
      {
		  	this.ctlProgress.SetProgress(this.STATE.Counter, this.STATE.Maximum, this.STATE.Message);
        this.STATE.Dirty = false;
      }
    }
    
    /// <summary>
    /// Adds one to the counter before formatting. For example, a counter of 4 becomes 5 and is
    /// painted as 5 of Maximum.
    /// </summary>
    public void PELMETRAProgressIncrementProgress(string yFormat, params object[] yArgs)
    {
      this.STATE.Counter = this.STATE.Counter + 1;
      this.STATE.Message = string.Format(yFormat, yArgs);
      if (!this.PROGRESS.UseRefreshTimer)
      {
			  this.ctlProgress.SetProgress(this.STATE.Counter, this.STATE.Maximum, this.STATE.Message);
        this.STATE.Dirty = false;
      }
    }
    
    #endregion

    #region Visible Panels
    
		/// <summary>
		/// Flag set choosing the visible panels. Every assignment through Panels re-runs
		/// XVisiblePanels.
		/// </summary>
		private PELMETRADialogAsyncPanels _panels = PELMETRADialogAsyncPanels.AllPanels;

		[Browsable(true)]
		[DefaultValue(PELMETRADialogAsyncPanels.AllPanels)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Editor(typeof(UIEditors.PELMETRAFlagEnumUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("PELMETRADialogAsyncOperation")]
		public PELMETRADialogAsyncPanels Panels
		{
			get { return this._panels; }
			set { this._panels = value; this.XVisiblePanels(); }
		}

		[Browsable(true)]
		[DefaultValue(PELMETRADialogAsyncLayout.Standard)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Editor(typeof(UIEditors.PELMETRAFlagEnumUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("PELMETRADialogAsyncOperation")]
		public PELMETRADialogAsyncLayout PanelsLayout
		{
			get { return this._layout; }
			set { this._layout = value; this.XVisiblePanels(); }
		}
		
		/// <summary>
		/// Each panel is shown or hidden together with its splitter. panelLeft stays visible while
		/// either of its two child panels is on.
		/// </summary>
		private void XVisiblePanels()
		{
			if (this._panels.HasFlag(PELMETRADialogAsyncPanels.Messages))
			{
        this.panelMessages.Visible = true;
        this.splitterMessages.Visible = true;
			}
			else
			{
        this.panelMessages.Visible = false;
        this.splitterMessages.Visible = false;
			}

			if (this._panels.HasFlag(PELMETRADialogAsyncPanels.Options))
			{
        this.panelOptions.Visible = true;
        this.splitterOptions.Visible = true;
			}
			else
			{
        this.panelOptions.Visible = false;
        this.splitterOptions.Visible = false;
			}

			// This block and the next both set the two left splitters, and the second block's
			// values win. splitterOperations ends up visible when either flag is set, and
			// splitterOperationOptions only when both are set.
			if (this._panels.HasFlag(PELMETRADialogAsyncPanels.Operations))
			{
        this.panelOperations.Visible = true;
        this.splitterOperations.Visible = true;
        this.splitterOperationOptions.Visible = this._panels.HasFlag(PELMETRADialogAsyncPanels.OperationOptions);
			}
			else
			{
        this.panelOperations.Visible = false;
        this.splitterOperations.Visible = this._panels.HasFlag(PELMETRADialogAsyncPanels.OperationOptions);
        this.splitterOperationOptions.Visible = false;
			}

			// For example, with Operations alone, this block leaves splitterOperations visible and
			// splitterOperationOptions hidden. With neither flag set, both are hidden.
			if (this._panels.HasFlag(PELMETRADialogAsyncPanels.OperationOptions))
			{
        this.panelOperationOptions.Visible = true;
        this.splitterOperations.Visible = true;
        this.splitterOperationOptions.Visible = this._panels.HasFlag(PELMETRADialogAsyncPanels.Operations);
			}
			else
			{
        this.panelOperationOptions.Visible = false;
        this.splitterOperations.Visible = this._panels.HasFlag(PELMETRADialogAsyncPanels.Operations);
        this.splitterOperationOptions.Visible = false;
			}

			if (this._panels.HasFlag(PELMETRADialogAsyncPanels.Operations) || this._panels.HasFlag(PELMETRADialogAsyncPanels.OperationOptions))
			{
        this.panelLeft.Visible = true;
			}
			else
			{
        this.panelLeft.Visible = false;
			}

			if (this._panels.HasFlag(PELMETRADialogAsyncPanels.Start))
			{
        this.panelStart.Visible = true;
			}
			else
			{
        this.panelStart.Visible = false;
			}

      // splitterProgress is docked Top in the designer, so it is hidden when the progress panel
      // moves to the bottom. The border flips to the edge that faces the client area.
      if (this._layout.HasFlag(PELMETRADialogAsyncLayout.ProgressBottom))
      {
        this.panelProgress.Dock = DockStyle.Bottom;
        this.panelProgress.Borders = PELMETRABorderStyle.Top;
        this.splitterProgress.Visible = false;
      }
      else
      {
        this.panelProgress.Dock = DockStyle.Top;
        this.panelProgress.Borders = PELMETRABorderStyle.Bottom;
        this.splitterProgress.Visible = true;
      }
      
      if (this._layout.HasFlag(PELMETRADialogAsyncLayout.StartLeft))
      {
        this.panelStart.Dock = DockStyle.Left;
      }
      else
      {
        this.panelStart.Dock = DockStyle.Right;
      }
    }

    #endregion
	
    #region ASync Thread
    
    /// <summary>
    /// Called after the clicked label is made the only selected one. The base version does nothing.
    /// </summary>
    protected virtual void OnPELMETRAChooseOperation(PELMETRALabelEventArgs e)
    {
    }
    
    /// <summary>
    /// KeyPreview is on, so Escape reaches the form even when a child control has focus. The flag
    /// is set whether or not a run is active.
    /// </summary>
    protected override void OnKeyUp(KeyEventArgs e)
    {
    	base.OnKeyUp(e);
  
    	if (e.KeyData == Keys.Escape)
    	{
    		this.STATE.Cancel = true;	
    	}
    }

    /// <summary>
    /// While running, the first close request only asks for cancellation and vetoes the close.
    /// Because Running is cleared here, a second request is no longer held back by this check.
    /// </summary>
    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);
      
      // Running is set only after the timer has started in OnPELMETRAStartASyncThread, so a close
      // request during start-up is not held back.
      if (this.STATE.Running)
      {
        this.STATE.Cancel = true;
        this.STATE.Running = false;
        e.Cancel = true;
      }
    }
    
  	/// <summary>
  	/// Clearing CancelButton stops Escape from closing the dialog through the close button during a
  	/// run; Escape then only sets the cancel flag. Disabling panelOperations blocks choosing
  	/// another operation mid-run.
  	/// </summary>
  	protected override void OnPELMETRAStartASyncThread()
  	{
      base.OnPELMETRAStartASyncThread();

      this.CancelButton = null;
      this.panelOperations.Enabled = false;
      this.ProcessStartedOnce = true;
  		this.STATE.Reset("", 0);

			this.ctlProgress.ResetProgress("");
			this.ctlProgress.UseRefresh = this.PROGRESS.ProgressUseExtraRefresh;
			this.ctlProgress.InvokeStyle = this.PROGRESS.ProgressInvokeStyle;
			this.ctlProgress.CountVisible = this.PROGRESS.ShowProgressCount;
			this.ctlProgress.TimeVisible = this.PROGRESS.ShowProgressTime;
			this.ctlProgress.SetProgressStartTime();

      StartProgressTimer();
      this.STATE.Running = true;
      
      this.lblStart.PELMETRASetImageAndText(Images.PELMETRAImageNames.DATABASE.Cancel,
	      "Beenden", ContentAlignment.MiddleLeft);
    }
  	
  	/// <summary>
  	/// Running is cleared and the timer stopped first. Then one final SetProgress paints the last
  	/// counter and message, whatever the timer setting or the Dirty state.
  	/// </summary>
  	protected override void OnPELMETRAEndASyncThread()
  	{
  		base.OnPELMETRAEndASyncThread();
      this.STATE.Running = false;
      StopProgressTimer();
  		
  		this.ctlProgress.SetProgressStopTime();
      this.ctlProgress.SetProgress(this.STATE.Counter, this.STATE.Maximum, this.STATE.Message);
      
      this.CancelButton = this.ButtonClose;
      this.panelOperations.Enabled = true;
      
      // The warning is shown before the flag is cleared, so a cancelled run reports once and the
      // next run starts without a pending cancel.
      if (this.STATE.Cancel)
      {
        PELMETRADialogInfo.Show(this, "Der Vorgang wurde abgebrochen!", PELMETRADialogIcon.Warning);
      }
      
      this.STATE.Cancel = false;
      this.lblStart.PELMETRASetImageAndText(Images.PELMETRAImageNames.DATABASE.Apply,
	      "Starten", ContentAlignment.MiddleLeft);
    }
  	
  	private void timerProgress_Tick(object sender, EventArgs e)
  	{
  	  // With the refresh timer off, the PELMETRAProgress methods paint directly, so the tick does
  	  // nothing.
  	  if (this.PROGRESS.UseRefreshTimer == false)
  		{
  			return;
  		}
  		
			// A tick repaints only while running and when STATE has changed. Otherwise it writes
			// the current state to the debug log. Dirty is cleared either way.
			if (this.STATE.Running && this.STATE.Dirty)
			{
			  this.ctlProgress.SetProgress(this.STATE.Counter, this.STATE.Maximum, this.STATE.Message);
			}
			else
			{
			  DebugLog.WriteLine("{0}-{1}/{2}", this.STATE.Message, this.STATE.Counter, this.STATE.Maximum);
			}
			
			this.STATE.Dirty = false;
  	}
  	
  	/// <summary>
  	/// Marshals to the thread that owns the form when called from elsewhere, because a Windows
  	/// Forms timer belongs to the UI thread. It stops the timer before setting the interval so the
  	/// countdown restarts with RefreshTimeOutMS, which replaces the designer's 10 ms. An interval
  	/// of zero or less makes the Interval setter throw.
  	/// </summary>
  	private void StartProgressTimer()
  	{
  	  if (this.PROGRESS.UseRefreshTimer == false)
  		{
  			return;
  		}
  		
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(this.StartProgressTimer));
				return;
			}
			
      this.timerProgress.Stop();
      this.timerProgress.Interval = this.PROGRESS.RefreshTimeOutMS;
      this.timerProgress.Start();
  	}
  	
  	/// <summary>
  	/// Marshals to the UI thread like StartProgressTimer. It does nothing when the refresh timer is
  	/// off.
  	/// </summary>
  	private void StopProgressTimer()
  	{
  	  if (this.PROGRESS.UseRefreshTimer == false)
  		{
  			return;
  		}
  		
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(this.StopProgressTimer));
				return;
			}
			
      this.timerProgress.Stop();
  	}
  	
  	/// <summary>
  	/// The same label starts and cancels. While a run is active, a click only requests cancellation
  	/// and never starts a second run.
  	/// </summary>
  	private void lblStart_Click(object sender, EventArgs e)
  	{
  		if (this.STATE.Running)
  		{
      		this.STATE.Cancel = true;
      		return;
  		}
  		
  		this.PELMETRAStartAsyncThread();
  	}
    
    /// <summary>
    /// Passes OnPELMETRAPerformOperationSync as the delegate to the base overload, so a subclass's
    /// override of that method is the code that runs.
    /// </summary>
    public void PELMETRAStartAsyncThread()
    {
    	this.PELMETRAStartAsyncThread(new MethodInvoker(OnPELMETRAPerformOperationSync));
    }
    
    /// <summary>
    /// Override with the job itself; it is started through PELMETRAStartAsyncThread.
    /// </summary>
    protected virtual void OnPELMETRAPerformOperationSync()
    {
    }
    
    #endregion

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		protected PELMETRAPanel panelBase;
		protected PELMETRAPanel panelRight;
		protected PELMETRAPanel panelMessages;
		protected PELMETRAPanel panelProgress;
		protected System.Windows.Forms.Splitter splitterOperations;
		protected System.Windows.Forms.Splitter splitterMessages;
		protected System.Windows.Forms.Splitter splitterProgress;
		protected PELMETRADataControl panelClient;
		protected PELMETRACheckBoxListPanel panelOptions;
		/// <summary>
		/// Drives the deferred repaint when PROGRESS.UseRefreshTimer is on. It is stopped whenever
		/// a run ends.
		/// </summary>
		private System.Windows.Forms.Timer timerProgress;
		protected System.Windows.Forms.Splitter splitterOptions;
		private PELMETRAProgressPanel ctlProgress;
		protected System.Windows.Forms.Panel panelLeft;
		protected PELMETRACheckBoxListPanel panelOperationOptions;
		private System.Windows.Forms.Splitter splitterOperationOptions;
		protected PELMETRAPanel panelStart;
		private PELMETRALabel lblStart;
		protected PELMETRAFlowLayoutLabelPanel panelOperations;
		private PELMETRAValidationErrorsTiledControl ctlValidation;

		/// <summary>
		/// Fill-docked controls such as panelClient, panelRight and panelOperationOptions are added
		/// to their parents before the edge-docked panels. Windows Forms docks in reverse add
		/// order, so each Fill control takes only the space the other panels leave.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PELMETRADialogAsyncOperation));
			this.panelBase = new PELMETRAPanel();
			this.panelRight = new PELMETRAPanel();
			this.splitterMessages = new System.Windows.Forms.Splitter();
			this.splitterProgress = new System.Windows.Forms.Splitter();
			this.panelMessages = new PELMETRAPanel();
			this.ctlValidation = new PELMETRAValidationErrorsTiledControl();
			this.panelProgress = new PELMETRAPanel();
			this.ctlProgress = new PELMETRAProgressPanel();
			this.splitterOptions = new System.Windows.Forms.Splitter();
			this.panelOptions = new PELMETRACheckBoxListPanel();
			this.panelStart = new PELMETRAPanel();
			this.lblStart = new PELMETRALabel();
			this.splitterOperations = new System.Windows.Forms.Splitter();
			this.panelLeft = new System.Windows.Forms.Panel();
			this.panelOperationOptions = new PELMETRACheckBoxListPanel();
			this.splitterOperationOptions = new System.Windows.Forms.Splitter();
			this.panelOperations = new PELMETRAFlowLayoutLabelPanel();
			this.timerProgress = new System.Windows.Forms.Timer(this.components);
			this.panelClient = new PELMETRADataControl();
			((ISupportInitialize)(this.errorProvider)).BeginInit();
			this.panelBase.SuspendLayout();
			this.panelRight.SuspendLayout();
			this.panelMessages.SuspendLayout();
			this.panelProgress.SuspendLayout();
			this.panelStart.SuspendLayout();
			this.panelLeft.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBase
			// 
			this.panelBase.Controls.Add(this.panelRight);
			this.panelBase.Controls.Add(this.splitterOperations);
			this.panelBase.Controls.Add(this.panelLeft);
			this.panelBase.Dock = DockStyle.Fill;
			this.panelBase.Location = new Point(0, 0);
			this.panelBase.Name = "panelBase";
			this.panelBase.Padding = new Padding(4);
			this.panelBase.Size = new Size(932, 497);
			this.panelBase.TabIndex = 0;
			// 
			// panelRight
			// 
			this.panelRight.Controls.Add(this.panelClient);
			this.panelRight.Controls.Add(this.splitterMessages);
			this.panelRight.Controls.Add(this.splitterProgress);
			this.panelRight.Controls.Add(this.panelMessages);
			this.panelRight.Controls.Add(this.panelProgress);
			this.panelRight.Dock = DockStyle.Fill;
			this.panelRight.Location = new Point(207, 4);
			this.panelRight.Name = "panelRight";
			this.panelRight.Size = new Size(721, 489);
			this.panelRight.TabIndex = 3;
			// 
			// splitterMessages
			// 
			this.splitterMessages.Dock = DockStyle.Bottom;
			this.splitterMessages.Location = new Point(0, 386);
			this.splitterMessages.Name = "splitterMessages";
			this.splitterMessages.Size = new Size(721, 3);
			this.splitterMessages.TabIndex = 5;
			this.splitterMessages.TabStop = false;
			// 
			// splitterProgress
			// 
			this.splitterProgress.Dock = DockStyle.Top;
			this.splitterProgress.Location = new Point(0, 69);
			this.splitterProgress.Name = "splitterProgress";
			this.splitterProgress.Size = new Size(721, 3);
			this.splitterProgress.TabIndex = 4;
			this.splitterProgress.TabStop = false;
			// 
			// panelMessages
			// 
			this.panelMessages.Controls.Add(this.ctlValidation);
			this.panelMessages.Dock = DockStyle.Bottom;
			this.panelMessages.Location = new Point(0, 389);
			this.panelMessages.Name = "panelMessages";
			this.panelMessages.Size = new Size(721, 100);
			this.panelMessages.TabIndex = 1;
			// 
			// ctlValidation
			// 
			this.ctlValidation.Dock = DockStyle.Fill;
			this.ctlValidation.ItemAlignment = ListViewAlignment.Top;
			this.ctlValidation.Location = new Point(0, 0);
			this.ctlValidation.Name = "ctlValidation";
			this.ctlValidation.Size = new Size(721, 100);
			this.ctlValidation.TabIndex = 0;
			// 
			// panelProgress
			// 
			this.panelProgress.Controls.Add(this.ctlProgress);
			this.panelProgress.Controls.Add(this.splitterOptions);
			this.panelProgress.Controls.Add(this.panelOptions);
			this.panelProgress.Controls.Add(this.panelStart);
			this.panelProgress.Dock = DockStyle.Top;
			this.panelProgress.Location = new Point(0, 0);
			this.panelProgress.Name = "panelProgress";
			this.panelProgress.Size = new Size(721, 69);
			this.panelProgress.TabIndex = 0;
			// 
			// ctlProgress
			// 
			this.ctlProgress.Borders = PELMETRABorderStyle.All;
			this.ctlProgress.CaptionVisible = false;
			this.ctlProgress.Dock = DockStyle.Fill;
			this.ctlProgress.Location = new Point(274, 0);
			this.ctlProgress.MinimumSize = new Size(200, 0);
			this.ctlProgress.Name = "ctlProgress";
			this.ctlProgress.Padding = new Padding(4);
			this.ctlProgress.ShowProgressAlive = true;
			this.ctlProgress.Size = new Size(282, 69);
			this.ctlProgress.TabIndex = 2;
			// 
			// splitterOptions
			// 
			this.splitterOptions.Location = new Point(271, 0);
			this.splitterOptions.Name = "splitterOptions";
			this.splitterOptions.Size = new Size(3, 69);
			this.splitterOptions.TabIndex = 4;
			this.splitterOptions.TabStop = false;
			// 
			// panelOptions
			// 
			this.panelOptions.BorderColor = Color.Gainsboro;
			this.panelOptions.Borders = PELMETRABorderStyle.All;
			this.panelOptions.CheckBoxPadding = new Padding(2);
			this.panelOptions.Dock = DockStyle.Left;
			this.panelOptions.Location = new Point(0, 0);
			this.panelOptions.Margin = new Padding(1);
			this.panelOptions.Name = "panelOptions";
			this.panelOptions.Padding = new Padding(4);
			this.panelOptions.Size = new Size(271, 69);
			this.panelOptions.TabIndex = 3;
			// 
			// panelStart
			// 
			this.panelStart.BorderColor = Color.Gainsboro;
			this.panelStart.Borders = PELMETRABorderStyle.All;
			this.panelStart.Controls.Add(this.lblStart);
			this.panelStart.Dock = DockStyle.Right;
			this.panelStart.Location = new Point(556, 0);
			this.panelStart.Name = "panelStart";
			this.panelStart.Padding = new Padding(1);
			this.panelStart.Size = new Size(165, 69);
			this.panelStart.TabIndex = 5;
			// 
			// lblStart
			// 
			this.lblStart.BackColor = Color.Transparent;
			this.lblStart.BorderColor = Color.Gainsboro;
			this.lblStart.Borders = PELMETRABorderStyle.All;
			this.lblStart.EnableMouseHighLighting = true;
			this.lblStart.Image = ((Image)(resources.GetObject("lblStart.Image")));
			this.lblStart.ImageAlign = ContentAlignment.MiddleLeft;
			this.lblStart.ImageKeyName = "DATABASE.Apply";
			this.lblStart.Location = new Point(10, 13);
			this.lblStart.Margin = new Padding(3);
			this.lblStart.Name = "lblStart";
			this.lblStart.PreferLargeImage = true;
			this.lblStart.Size = new Size(144, 42);
			this.lblStart.TabIndex = 6;
			this.lblStart.Text = "           Starten";
			this.lblStart.TextAlign = ContentAlignment.MiddleLeft;
			this.lblStart.Click += new EventHandler(this.lblStart_Click);
			// 
			// splitterOperations
			// 
			this.splitterOperations.Location = new Point(204, 4);
			this.splitterOperations.Name = "splitterOperations";
			this.splitterOperations.Size = new Size(3, 489);
			this.splitterOperations.TabIndex = 2;
			this.splitterOperations.TabStop = false;
			// 
			// panelLeft
			// 
			this.panelLeft.Controls.Add(this.panelOperationOptions);
			this.panelLeft.Controls.Add(this.splitterOperationOptions);
			this.panelLeft.Controls.Add(this.panelOperations);
			this.panelLeft.Dock = DockStyle.Left;
			this.panelLeft.Location = new Point(4, 4);
			this.panelLeft.Name = "panelLeft";
			this.panelLeft.Size = new Size(200, 489);
			this.panelLeft.TabIndex = 4;
			// 
			// panelOperationOptions
			// 
			this.panelOperationOptions.BorderColor = Color.Gainsboro;
			this.panelOperationOptions.Borders = PELMETRABorderStyle.All;
			this.panelOperationOptions.CheckBoxPadding = new Padding(2);
			this.panelOperationOptions.Dock = DockStyle.Fill;
			this.panelOperationOptions.Location = new Point(0, 187);
			this.panelOperationOptions.Margin = new Padding(1);
			this.panelOperationOptions.Name = "panelOperationOptions";
			this.panelOperationOptions.Padding = new Padding(4);
			this.panelOperationOptions.Size = new Size(200, 302);
			this.panelOperationOptions.TabIndex = 4;
			// 
			// splitterOperationOptions
			// 
			this.splitterOperationOptions.Dock = DockStyle.Top;
			this.splitterOperationOptions.Location = new Point(0, 184);
			this.splitterOperationOptions.Name = "splitterOperationOptions";
			this.splitterOperationOptions.Size = new Size(200, 3);
			this.splitterOperationOptions.TabIndex = 0;
			this.splitterOperationOptions.TabStop = false;
			// 
			// panelOperations
			// 
			this.panelOperations.BorderColor = Color.Gainsboro;
			this.panelOperations.Borders = PELMETRABorderStyle.All;
			this.panelOperations.Dock = DockStyle.Top;
			this.panelOperations.FlowDirection = FlowDirection.TopDown;
			this.panelOperations.LabelHeight = 40;
			this.panelOperations.LabelPadding = new Padding(4);
			this.panelOperations.LabelWidth = 184;
			this.panelOperations.Location = new Point(0, 0);
			this.panelOperations.Name = "panelOperations";
			this.panelOperations.Padding = new Padding(1);
			this.panelOperations.Size = new Size(200, 184);
			this.panelOperations.TabIndex = 1;
			// 
			// timerProgress
			// 
			this.timerProgress.Interval = 10;
			this.timerProgress.Tick += new EventHandler(this.timerProgress_Tick);
			// 
			// panelClient
			// 
			this.panelClient.Dock = DockStyle.Fill;
			this.panelClient.Location = new Point(0, 72);
			this.panelClient.Name = "panelClient";
			this.panelClient.Size = new Size(721, 314);
			this.panelClient.TabIndex = 6;
			// 
			// PELMETRADialogAsyncOperation
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.ClientSize = new Size(932, 529);
			this.Controls.Add(this.panelBase);
			this.KeyPreview = true;
			this.Name = "PELMETRADialogAsyncOperation";
			this.Text = "PELMETRADialogAsyncOperation";
			this.Controls.SetChildIndex(this.panelBase, 0);
			((ISupportInitialize)(this.errorProvider)).EndInit();
			this.panelBase.ResumeLayout(false);
			this.panelRight.ResumeLayout(false);
			this.panelMessages.ResumeLayout(false);
			this.panelProgress.ResumeLayout(false);
			this.panelStart.ResumeLayout(false);
			this.panelLeft.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
  }
}
