/*
 * A panel that paints a bar itself, using CreateGraphics, in the mode held in _style: Progress
 * fills a percentage of the inner width, Marquee moves a block that wraps around, and Off draws
 * nothing. One Windows Forms timer drives the animation. Each tick stops the timer; in Marquee
 * mode it paints one step and restarts. In Progress mode it paints a single step of the alive
 * highlight without restarting, so that highlight advances once per start of the timer. Drawing is
 * skipped when there is no handle, the control is being disposed, or _uiEvents is not Enabled;
 * drawing runs inside a _uiEvents push/pop section. Geometry always uses the size minus Padding,
 * which reserves 1 px for each bordered side.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using ComponentDesigner = System.ComponentModel.Design;
using SDesign = System.Drawing.Design;
using CALNETEC.Windows.Forms.UIEditors;
using CALNETEC.Common.Exceptions;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.ProgressBars
{
	public class PELMETRAProgressBar : System.Windows.Forms.Panel
	{
		private System.ComponentModel.IContainer components;
		private Timer timerMarquee;
		private CALNETEC.Windows.Forms.StatusStack _uiEvents = new CALNETEC.Windows.Forms.StatusStack();
		private PELMETRAProgressBarStyle _style;
		/// <summary>
		/// Position in percent of the inner width; shared by the marquee marker and the alive
		/// highlight, and reset to 0 when it wraps.
		/// </summary>
		private int _marqueeValue;
		private int _marqueeLength = 20;
		private int _marqueeIncrement = 1;
		/// <summary>
		/// Used as Timer.Interval, in milliseconds.
		/// </summary>
		private int _marqueeTicks = 20;

		private int _marqueeDefaultIncrement = 1;
		private int _marqueeDefaultLength = 20;
		private int _marqueeDefaultTicks = 20;

		private bool _showProgressAlive;
		private bool _showProgressText;
		private int _progressValue;
		/// <summary>
		/// Last clamped value in minimum..maximum units, which PELMETRAIncrementProgress adds to;
		/// _progressValue is the shown percent, 0..100.
		/// </summary>
		private int _progressRawValue;
		private int _progressMinimum;
		private int _progressMaximum;
		private Color _barForeColor = Color.SteelBlue;
		private Color _barBackColor = Color.White;
		private Color _barAliveColor = Color.LightSteelBlue;

		private PELMETRABorderStyle _borders;
		private Color _borderColor = Color.Gainsboro;

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(PELMETRABorderStyle.None)]
		[Category("PELMETRAPanel")]
		[Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(SDesign.UITypeEditor))]
		public PELMETRABorderStyle Borders
		{
			get
			{
				return _borders;
			}
			// ApplyPadding only grows padding, so removing a border does not take back its pixel.
			set
			{
				_borders = value;
				ApplyPadding();
				this.Invalidate();
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAPanel")]
		[DefaultValue(typeof(Color), "Gainsboro")]
		public Color BorderColor
		{
			get
			{
				return _borderColor;
			}
			set
			{
				_borderColor = value;
				ApplyPadding();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Set only by PELMETRAInitProgress.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ProgressMinimum
		{
			get
			{
				return _progressMinimum;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ProgressMaximum
		{
			get
			{
				return _progressMaximum;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private int WidthReduced
		{
			get
			{
				return (this.Width - this.Padding.Horizontal);
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private int HeightReduced
		{
			get
			{
				return (this.Height - this.Padding.Vertical);
			}
		}

		/// <summary>
		/// Unfilled part, from the end of the fill to the inner right edge. Example: width 409,
		/// padding 1 per side, inner width 407, 25 percent: fill is 101 px, so the background
		/// starts at x=102 and is 306 px wide. The default of 100 gives width 0.
		/// </summary>
		private Rectangle BackgroundRectangle(int yProgressValue = 100)
		{
			int progressWidth = (yProgressValue * WidthReduced) / 100;
			return new Rectangle(this.Padding.Left + progressWidth, this.Padding.Top, Math.Max(0, WidthReduced - progressWidth), this.HeightReduced);
		}

		/// <summary>
		/// Integer division truncates the fill width; the default of 100 covers the whole inner
		/// area.
		/// </summary>
		private Rectangle ProgressRectangle(int yProgressValue = 100)
		{
			int progressWidth = (yProgressValue * WidthReduced) / 100;
			return new Rectangle(this.Padding.Left, this.Padding.Top, progressWidth, this.HeightReduced);
		}

		/// <summary>
		/// Clamps to the range, then converts to a percent. Example: range 10..30 and value 25 give
		/// 15*100/20 = 75 percent; 40 clamps to 30, giving 100 percent. With minimum not below
		/// maximum, for example 0..0 before any init, the result is 0 percent. The current alive
		/// and text flags are reused.
		/// </summary>
		public void PELMETRASetProgress(int yValue)
		{
			if (yValue < _progressMinimum)
			{
				yValue = _progressMinimum;
			}
			if (yValue > _progressMaximum)
			{
				yValue = _progressMaximum;
			}
			_progressRawValue = yValue;
			int yPercent;
			if (_progressMinimum < _progressMaximum)
			{
				yPercent = (yValue - _progressMinimum) * 100 / (_progressMaximum - _progressMinimum);
			}
			else
			{
				yPercent = _progressValue = 0;
			}
			PELMETRAShowProgress(yPercent, _showProgressAlive, _showProgressText);
		}

		/// <summary>
		/// At the maximum the clamp keeps the value there.
		/// </summary>
		public void PELMETRAIncrementProgress()
		{
			PELMETRASetProgress(_progressRawValue + 1);
		}

		/// <summary>
		/// Stores only the range and flags; it neither draws nor changes _style, so a show or set
		/// call must follow.
		/// </summary>
		public void PELMETRAInitProgress(int yMinimum, int yMaximum, bool yShowProgressAlive = false, bool yShowProgressText = false)
		{
			_progressMinimum = yMinimum;
			_progressMaximum = yMaximum;
			_showProgressAlive = yShowProgressAlive;
			_showProgressText = yShowProgressText;
			_progressValue = _progressMinimum;
			_progressRawValue = _progressMinimum;
		}

		/// <summary>
		/// Switches to Progress, overwrites both flags, clamps the percent and paints at once. With
		/// alive on, the interval is reset to the default and a stopped timer is started, so one
		/// highlight step follows.
		/// </summary>
		public void PELMETRAShowProgress(int yPercent, bool yShowProgressAlive = false, bool yShowProgressText = false)
		{
			_style = PELMETRAProgressBarStyle.Progress;
			_showProgressAlive = yShowProgressAlive;
			_showProgressText = yShowProgressText;
			_progressValue = Math.Max(0, Math.Min(100, yPercent));
			ShowProgress();
			if (yShowProgressAlive)
			{
				timerMarquee.Interval = _marqueeDefaultTicks;
				if (!timerMarquee.Enabled)
				{
					StartTimerThreadSafe();
				}
			}
		}

		/// <summary>
		/// Length and step are clamped to 0..100 percent of the inner width, and the position
		/// restarts at 0. Nothing is drawn until the first tick, one interval later. A step of 0
		/// leaves the marker still.
		/// </summary>
		public void PELMETRAShowMarquee(int yLengthPercent, int yIncrementPercent)
		{
			_style = PELMETRAProgressBarStyle.Marquee;
			_marqueeValue = 0;
			_marqueeLength = Math.Max(0, Math.Min(100, yLengthPercent));
			_marqueeIncrement = Math.Max(0, Math.Min(100, yIncrementPercent));
			_marqueeTicks = _marqueeDefaultTicks;
			timerMarquee.Interval = _marqueeTicks;
			if (!timerMarquee.Enabled)
			{
				StartTimerThreadSafe();
			}
		}

		public void PELMETRAShowMarquee()
		{
			PELMETRAShowMarquee(_marqueeDefaultLength, _marqueeDefaultIncrement);
		}

		/// <summary>
		/// Invalidate triggers a normal repaint, which draws only the background and borders, so
		/// the bar disappears.
		/// </summary>
		public void PELMETRAEndProgress()
		{
			StopTimerThreadSafe();
			_style = PELMETRAProgressBarStyle.Off;
			_marqueeValue = 0;
			_marqueeLength = _marqueeDefaultLength;
			_marqueeIncrement = _marqueeDefaultIncrement;
			_marqueeTicks = _marqueeDefaultTicks;
			this.Invalidate();
		}

		public PELMETRAProgressBar()
			: base()
		{
			InitializeComponent();
		}

		#region Designer
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timerMarquee = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			this.timerMarquee.Tick += new System.EventHandler(this.timerMarquee_Tick);
			this.ResumeLayout(false);
		}
		#endregion Designer
		/// <summary>
		/// The timer is stopped and released even when disposing is false. It is then nulled so
		/// that the null-checked start and stop calls do nothing afterwards. Exceptions are logged,
		/// not rethrown.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (this.timerMarquee != null)
			{
				try
				{
					this.timerMarquee.Stop();
					this.timerMarquee.Dispose();
					this.timerMarquee = null;
				}
				catch (System.Exception ex)
				{
					DebugLogE.WriteLine(new ExceptionInfo(ex));
				}
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		protected override void OnHandleCreated(System.EventArgs e)
		{
			base.OnHandleCreated(e);
			// With _style Off, the first tick only stops the timer again.
			StartTimerThreadSafe();
		}
		protected override void OnSizeChanged(System.EventArgs e)
		{
			base.OnSizeChanged(e);
			// A repaint restores only the background and borders; the bar itself reappears on the
			// next show call or tick.
			Invalidate();
		}
		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			// Borders are drawn whenever the repainted area touches the client area; drawing is
			// clipped to the invalidated region, so partial repaints restore them too.
			if ((this.ClientRectangle.IntersectsWith(e.ClipRectangle) && (_borderColor != System.Drawing.Color.Empty)) && (_borders != PELMETRABorderStyle.None))
			{
				PELMETRAGraphics.PELMETRADrawBorders(e.Graphics, this.ClientRectangle, _borders, _borderColor);
			}
		}

		/// <summary>
		/// Stopping first means a slow paint cannot overlap the next tick. Progress mode does not
		/// restart, and Off leaves the timer stopped.
		/// </summary>
		private void timerMarquee_Tick(object sender, System.EventArgs e)
		{
			StopTimerThreadSafe();
			if (_style == PELMETRAProgressBarStyle.Marquee)
			{
				ShowMarquee();
				StartTimerThreadSafe();
			}
			else if (_style == PELMETRAProgressBarStyle.Progress)
			{
				ShowProgressAlive();
			}
		}
		/// <summary>
		/// Internal so that the busy form can restart the timer. Off the UI thread the call is
		/// queued; after Dispose the null timer makes it a no-op.
		/// </summary>
		internal void StartTimerThreadSafe()
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MethodInvoker(StartTimerThreadSafe));
			}
			else if (timerMarquee != null)
			{
				timerMarquee.Start();
			}
		}
		private void StopTimerThreadSafe()
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MethodInvoker(StopTimerThreadSafe));
			}
			else if (timerMarquee != null)
			{
				timerMarquee.Stop();
			}
		}

		/// <summary>
		/// The marker wraps around. Example: inner width 100, position 90, length 20. Start is 90
		/// and 90+20 exceeds 100, so 10 px are drawn at 90..100 and the remaining 10 px from the
		/// left edge. The position then moves by the increment and resets to 0 at 100 or more. The
		/// first fill clears the whole inner area.
		/// </summary>
		private void ShowMarquee()
		{

			if (this.InvokeRequired)
			{
				this.BeginInvoke(new System.Windows.Forms.MethodInvoker(this.ShowMarquee));
			}
			else
			{
				if (!this.IsHandleCreated || this.IsDisposed || this.Disposing)
				{
					return;
				}
				if ((_style == PELMETRAProgressBarStyle.Marquee) && _uiEvents.Enabled)
				{
					using (_uiEvents.PushPopSection())
					{
						using (Graphics graphics = this.CreateGraphics())
						{
							PELMETRAGraphics.FillRectangle(graphics, _barBackColor, ProgressRectangle());
							int markerStart = (_marqueeValue * WidthReduced) / 100;
							int markerLength = (_marqueeLength * WidthReduced) / 100;
							int visibleLength = markerLength;
							if ((markerStart + markerLength) > WidthReduced)
							{
								visibleLength = WidthReduced - markerStart;
							}
							PELMETRAGraphics.FillRectangle(graphics, _barForeColor, new System.Drawing.Rectangle(Padding.Left + markerStart, Padding.Top, visibleLength, HeightReduced));
							if ((markerStart + markerLength) > WidthReduced)
							{
								markerLength = (markerStart + markerLength) - WidthReduced;
								PELMETRAGraphics.FillRectangle(graphics, _barForeColor, new System.Drawing.Rectangle(Padding.Left, Padding.Top, markerLength, HeightReduced));
							}
						}
						_marqueeValue += _marqueeIncrement;
						if (_marqueeValue >= 100)
						{
							_marqueeValue = 0;
						}
					}
				}
			}
		}

		/// <summary>
		/// Paints the unfilled part, then the filled part, over whatever was drawn before. The
		/// percent text uses the right half of the whole control, not the inner area.
		/// </summary>
		private void ShowProgress()
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new System.Windows.Forms.MethodInvoker(this.ShowProgress));
				return;
			}
			if (!this.IsHandleCreated || this.IsDisposed || this.Disposing)
			{
				return;
			}
			if ((_style == PELMETRAProgressBarStyle.Progress) && _uiEvents.Enabled)
			{
				using (_uiEvents.PushPopSection())
				{
					using (System.Drawing.Graphics graphics = this.CreateGraphics())
					{
						PELMETRAGraphics.FillRectangle(graphics, _barBackColor, BackgroundRectangle(_progressValue));
						PELMETRAGraphics.FillRectangle(graphics, _barForeColor, ProgressRectangle(_progressValue));
						if (_showProgressText)
						{
							PELMETRAGraphics.DrawString(graphics, string.Format("{0}%", _progressValue), Font, ForeColor, new System.Drawing.Rectangle(Width / 2, 0, Width / 2, Height), System.Drawing.StringFormat.GenericDefault);
						}
					}
				}
			}
		}

		/// <summary>
		/// The highlight moves only within the filled part. Its offset is _marqueeValue percent of
		/// the fill width, and its length is 20 percent of the fill capped at 20 px. Example: fill
		/// 200 px and value 50 give offset 100 and length min(40,20) = 20. The width is clipped to
		/// the fill end. The value resets once offset plus length passes the fill, tested with the
		/// offset from before the increment.
		/// </summary>
		private void ShowProgressAlive()
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new System.Windows.Forms.MethodInvoker(this.ShowProgressAlive));
				return;
			}
			if (!this.IsHandleCreated || this.IsDisposed || this.Disposing)
			{
				return;
			}
			if (((_style == PELMETRAProgressBarStyle.Progress) && _showProgressAlive) && _uiEvents.Enabled)
			{
				using (_uiEvents.PushPopSection())
				{
					using (System.Drawing.Graphics graphics = this.CreateGraphics())
					{
						int progressWidth = (_progressValue * WidthReduced) / 100;
						int aliveOffset = (_marqueeValue * progressWidth) / 100;
						int aliveLength = System.Math.Min((20 * progressWidth) / 100, 20);
						PELMETRAGraphics.FillRectangle(graphics, _barForeColor, new System.Drawing.Rectangle(Padding.Left, Padding.Top, progressWidth, HeightReduced));
						PELMETRAGraphics.FillRectangle(graphics, _barAliveColor, new System.Drawing.Rectangle(Padding.Left + aliveOffset, Padding.Top, System.Math.Min(aliveLength, progressWidth - aliveOffset), HeightReduced));
						_marqueeValue += _marqueeIncrement;
						if ((aliveOffset + aliveLength) > progressWidth)
						{
							_marqueeValue = 0;
						}
					}
				}
			}
		}
		/// <summary>
		/// Each bordered side gets at least 1 px of padding, and Math.Max keeps any larger padding.
		/// Example: padding 0 with borders All gives 1 on each side, so the inner width is Width -
		/// 2.
		/// </summary>
		private void ApplyPadding()
		{
			int left = ((_borders & PELMETRABorderStyle.Left) == PELMETRABorderStyle.Left) ? 1 : 0;
			int right = ((_borders & PELMETRABorderStyle.Right) == PELMETRABorderStyle.Right) ? 1 : 0;
			int top = ((_borders & PELMETRABorderStyle.Top) == PELMETRABorderStyle.Top) ? 1 : 0;
			int bottom = ((_borders & PELMETRABorderStyle.Bottom) == PELMETRABorderStyle.Bottom) ? 1 : 0;
			this.Padding = new Padding(Math.Max(Padding.Left, left), Math.Max(Padding.Top, top), Math.Max(Padding.Right, right), Math.Max(Padding.Bottom, bottom));
			Invalidate();
		}
	}
}
