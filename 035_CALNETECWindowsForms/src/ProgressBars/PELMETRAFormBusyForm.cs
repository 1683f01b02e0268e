/*
 * A borderless busy window that shows a caption, a message and a progress bar, and whose setters
 * may be called from any thread. From a non-UI thread, each setter queues itself again on the UI
 * thread. On the UI thread it writes the labels or the bar directly. Caption and message are also
 * kept in _caption and _message, so that OnShown and the "SET_CAPTION_MESSAGE" timer command can
 * put them back. The close label and the "CLOSE_FORM" command both set _isInClosing before calling
 * Close. OnActivated starts the bar's timer and OnFormClosed stops it through EndProgress.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;
using System.Windows.Forms;
using CALNETEC.Windows.Forms;

namespace CALNETEC.Windows.Forms.ProgressBars
{
	internal class PELMETRAFormBusyForm : PELMETRABaseForm
	{
		/// <summary>
		/// Set to true just before each Close call in this class; nothing here resets it.
		/// </summary>
		internal bool _isInClosing = false;

		private IContainer components;
		private PELMETRAPanel panelPGB;
		private PELMETRAProgressBar pgbProgress;
		private Label lblMessage;
		private Label lblCaption;
		private PELMETRAPanel panelBase;
		private ImageList imageList;
		private PictureBox pictureBox1;
		private Label lblHead;
		private PELMETRALabel lblClose;

        #region EventKeyHelpers
        /// <summary>
        /// Handlers are kept in the component's Events list under _eventKeyBusyFormCloseClicked, an
        /// object created per instance and matched by reference.
        /// </summary>
        [Category("PELMETRAFormBusyForm")]
		public event System.EventHandler BusyFormCloseClicked
		{
			add
			{
				base.Events.AddHandler(_eventKeyBusyFormCloseClicked, value);
			}
			remove
			{
				base.Events.RemoveHandler(_eventKeyBusyFormCloseClicked, value);
			}
		}
		protected bool IsHookedBusyFormCloseClicked()
		{
			return (base.Events[_eventKeyBusyFormCloseClicked] != null);
		}
		/// <summary>
		/// Does nothing when no handler is attached; handlers run synchronously on the calling
		/// thread.
		/// </summary>
		private void RaiseBusyFormCloseClicked(object ySender, System.EventArgs yArgs)
		{
			System.EventHandler eventHandler = base.Events[_eventKeyBusyFormCloseClicked] as System.EventHandler;
			if (eventHandler != null)
			{
				eventHandler(ySender, yArgs);
			}
		}
		#endregion EventKeyHelpers

		/// <summary>
		/// From another thread the call is queued with BeginInvoke and returns at once, so the
		/// label changes later; Refresh then repaints synchronously so the text appears without
		/// waiting for the message loop.
		/// </summary>
		public void SetCaption(string yCaption)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new StringTellerDelegate(SetCaption), new object[] { yCaption });
			}
			else
			{
				_caption = yCaption;
				lblCaption.Text = yCaption;
				this.Refresh();
			}
		}
		public void SetMessage(string yMessage)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new StringTellerDelegate(SetMessage), new object[] { yMessage });
			}
			else
			{
				_message = yMessage;
				lblMessage.Text = yMessage;
				this.Refresh();
			}
		}
		/// <summary>
		/// Both labels change in one UI-thread call, so caption and message are never shown half
		/// updated.
		/// </summary>
		public void SetCaptionMessage(string yCaption, string yMessage)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new StringsTellerDelegate(SetCaptionMessage), new object[] { yCaption, yMessage });
			}
			else
			{
				_caption = yCaption;
				_message = yMessage;
				lblCaption.Text = yCaption;
				lblMessage.Text = yMessage;
				this.Refresh();
			}
		}
		/// <summary>
		/// Every style other than Marquee switches the bar to progress mode at 0 percent with the
		/// alive highlight on.
		/// </summary>
		public void SetProgressStyle(ProgressBarStyle yStyle)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ProgressTellerDelegate(SetProgressStyle), new object[] { yStyle });
			}
			else
			{
				if (yStyle == ProgressBarStyle.Marquee)
				{
					this.pgbProgress.PELMETRAShowMarquee();
				}
				else
				{
					this.pgbProgress.PELMETRAShowProgress(0, true, false);
				}
			}
		}
		/// <summary>
		/// The bar clamps the value to 0..100; the alive highlight is on and the percent text is
		/// off.
		/// </summary>
		public void SetProgress(int yPercent)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new IntTellerDelegate(SetProgress), new object[] { yPercent });
			}
			else
			{
				this.pgbProgress.PELMETRAShowProgress(yPercent, true, false);
			}
		}
		/// <summary>
		/// Uses Invoke, not BeginInvoke, so a caller on another thread blocks until the timer is
		/// stopped and the bar is off.
		/// </summary>
		public void EndProgress()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(EndProgress));
			}
			else
			{
				this.pgbProgress.PELMETRAEndProgress();
			}
		}

		private object _eventKeyBusyFormCloseClicked = new object();
		private delegate void ProgressTellerDelegate(ProgressBarStyle yProgress);
		private delegate void StringsTellerDelegate(string yCaption, string yMessage);

		private string _caption = "";
		private string _message = "";

		/// <summary>
		/// Press point relative to the control that received the press, used as the drag anchor.
		/// </summary>
		private Point _mouseDownAt = Point.Empty;



		/// <summary>
		/// Icon and header text are set only when CALNETECRunMode.Active is true; otherwise the
		/// header keeps the designer placeholder.
		/// </summary>
		public PELMETRAFormBusyForm()
		{
			this.InitializeComponent();
			if (CALNETEC.Common.CALNETECRunMode.Active)
			{
				this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.VIEW.Refresh);
				this.lblHead.Text = PELMETRADialogBase.DialogHeader + " ist beschäftigt - einen Moment bitte...";
			}
		}

		#region OverridesPublic
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// The busy cursor covers the form and the header shows a move cursor. Caption and
			// message are then set again from _caption and _message, which hold the last text
			// passed to the setters.
			this.Cursor = Cursors.AppStarting;
			lblHead.Cursor = Cursors.SizeAll;
			this.lblCaption.Text = _caption;
			this.lblMessage.Text = _message;
		}
		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			// Runs on every activation; starting a timer that is already running has no effect.
			this.pgbProgress.StartTimerThreadSafe();
		}
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// Stops the bar's timer before base handling so no tick paints on a closing form.
			EndProgress();
			base.OnFormClosed(e);
		}
		protected override void Dispose(bool disposing)
		{
			E2KGUIManager.DebugLog.AddIfActive("PELMETRABusyForm", "PELMETRABusyForm.Dispose disposing: {0}", disposing);

			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void controls_MouseDown(object sender, MouseEventArgs e)
		{
			_mouseDownAt = e.Location;
		}

		/// <summary>
		/// While the left button is held, the form shifts by pointer minus press point. Example:
		/// press at (10,5), pointer at (14,2) gives a move of (4,-3). The control moves with the
		/// form, so the pointer returns to the anchor and each event adds only the new delta.
		/// </summary>
		private void controls_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.Location += new Size(e.Location) - new Size(_mouseDownAt);
			}
		}
		#endregion OverridesPublic

		/// <summary>
		/// Commands arrive through the base form's timer; any other command is ignored.
		/// </summary>
		protected override void OnPELMETRAMultiPurposeTimerElapsed(PELMETRATimerWithCommandEventArgs e)
		{
			base.OnPELMETRAMultiPurposeTimerElapsed(e);

			switch (e.Command)
			{
				case "CLOSE_FORM":
					_isInClosing = true;
					this.Close();
					break;
				case "SET_CAPTION_MESSAGE":
					this.lblCaption.Text = _caption;
					this.lblMessage.Text = _message;
					break;
			}
		}
		/// <summary>
		/// Flag, then handlers, then Close, so handlers run while the form is still open.
		/// </summary>
		private void lblClose_Click(object sender, EventArgs e)
		{
			_isInClosing = true;
			this.RaiseBusyFormCloseClicked(this, EventArgs.Empty);
			this.Close();
		}
		#region Designer
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELMETRAFormBusyForm));
			this.panelPGB = new PELMETRAPanel();
			this.pgbProgress = new CALNETEC.Windows.Forms.ProgressBars.PELMETRAProgressBar();
			this.lblMessage = new System.Windows.Forms.Label();
			this.lblCaption = new System.Windows.Forms.Label();
			this.panelBase = new PELMETRAPanel();
			this.lblHead = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.lblClose = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.panelPGB.SuspendLayout();
			this.panelBase.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();			
			// 
			// panelPGB
			// 
			this.panelPGB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			 | System.Windows.Forms.AnchorStyles.Right)));
			this.panelPGB.BorderColor = System.Drawing.Color.Gainsboro;
			this.panelPGB.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
			this.panelPGB.Controls.Add(this.pgbProgress);
			this.panelPGB.Location = new System.Drawing.Point(79, 97);
			this.panelPGB.Name = "panelPGB";
			this.panelPGB.Padding = new System.Windows.Forms.Padding(1);
			this.panelPGB.Size = new System.Drawing.Size(409, 8);
			this.panelPGB.TabIndex = 7;
			// 
			// pgbProgress
			// 
			this.pgbProgress.BackColor = System.Drawing.Color.WhiteSmoke;
			this.pgbProgress.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pgbProgress.Location = new System.Drawing.Point(1, 1);
			this.pgbProgress.Name = "pgbProgress";
			this.pgbProgress.Size = new System.Drawing.Size(407, 6);
			this.pgbProgress.TabIndex = 4;
			this.pgbProgress.MouseDown += new System.Windows.Forms.MouseEventHandler(this.controls_MouseDown);
			this.pgbProgress.MouseMove += new System.Windows.Forms.MouseEventHandler(this.controls_MouseMove);
			// 
			// lblMessage
			// 
			this.lblMessage.AutoSize = true;
			this.lblMessage.Location = new System.Drawing.Point(77, 72);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(65, 13);
			this.lblMessage.TabIndex = 6;
			this.lblMessage.Text = "<Message>";
			this.lblMessage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.controls_MouseDown);
			this.lblMessage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.controls_MouseMove);
			// 
			// lblCaption
			// 
			this.lblCaption.AutoSize = true;
			this.fontStyleStatifier.SetFontStyleStatified(this.lblCaption, System.Drawing.FontStyle.Bold);
			this.lblCaption.Location = new System.Drawing.Point(76, 43);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(60, 13);
			this.lblCaption.TabIndex = 8;
			this.lblCaption.Text = "<Caption>";
			this.lblCaption.MouseDown += new System.Windows.Forms.MouseEventHandler(this.controls_MouseDown);
			this.lblCaption.MouseMove += new System.Windows.Forms.MouseEventHandler(this.controls_MouseMove);
			// 
			// panelBase
			// 
			this.panelBase.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
			this.panelBase.Controls.Add(this.lblClose);
			this.panelBase.Controls.Add(this.lblHead);
			this.panelBase.Controls.Add(this.pictureBox1);
			this.panelBase.Controls.Add(this.lblCaption);
			this.panelBase.Controls.Add(this.lblMessage);
			this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBase.Location = new System.Drawing.Point(0, 0);
			this.panelBase.Name = "panelBase";
			this.panelBase.Padding = new System.Windows.Forms.Padding(1);
			this.panelBase.Size = new System.Drawing.Size(500, 120);
			this.panelBase.TabIndex = 9;
			this.panelBase.MouseDown += new System.Windows.Forms.MouseEventHandler(this.controls_MouseDown);
			this.panelBase.MouseMove += new System.Windows.Forms.MouseEventHandler(this.controls_MouseMove);
			// 
			// lblHead
			// 
			this.lblHead.BackColor = System.Drawing.Color.WhiteSmoke;
			this.lblHead.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblHead.Location = new System.Drawing.Point(1, 1);
			this.lblHead.Name = "lblHead";
			this.lblHead.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
			this.lblHead.Size = new System.Drawing.Size(498, 28);
			this.lblHead.TabIndex = 10;
			this.lblHead.Text = "<Header>";
			this.lblHead.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblHead.MouseDown += new System.Windows.Forms.MouseEventHandler(this.controls_MouseDown);
			this.lblHead.MouseMove += new System.Windows.Forms.MouseEventHandler(this.controls_MouseMove);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(12, 43);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(48, 48);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox1.TabIndex = 9;
			this.pictureBox1.TabStop = false;
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "WinCausNet - ROT - Transparent.ico");
			// 
			// lblClose
			// 
			this.lblClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblClose.BackColor = System.Drawing.Color.WhiteSmoke;
			this.lblClose.BorderColor = System.Drawing.Color.Gainsboro;
			this.lblClose.EnableMouseHighLighting = true;
			this.lblClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblClose.ImageKeyName = "FILE.Close";
			this.lblClose.ImageKeyNameMouseOver = "FILE.CloseBig";
			this.lblClose.Location = new System.Drawing.Point(475, 6);
			this.lblClose.Name = "lblClose";
			this.lblClose.Size = new System.Drawing.Size(18, 18);
			this.lblClose.TabIndex = 87;
			this.lblClose.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblClose.Click += new System.EventHandler(this.lblClose_Click);
			// 
			// PELMETRAFormBusyForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(500, 120);
			this.Controls.Add(this.panelPGB);
			this.Controls.Add(this.panelBase);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "PELMETRAFormBusyForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PELMETRABusyForm";
			this.panelPGB.ResumeLayout(false);
			this.panelBase.ResumeLayout(false);
			this.panelBase.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion Designer

		protected override bool OnPELMETRASettingsUseInfoStorage()
		{
			return false;
		}
	}
}
