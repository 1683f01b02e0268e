/*
 * Shows a topmost status window with a text line and a thin bar whose gradient pattern keeps
 * sliding sideways. A 100 ms timer raises a percentage and forces the bar panel to repaint, and
 * the paint handler shifts four gradient segments by that percentage. StatusText can be set from
 * another thread because its setter goes through Invoke. The window refuses to close until DoClose
 * is called, which also lets the closing handler stop the timer.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CopyHook
{
	/// <summary>
	/// Fenster mit des schönen Statuszeilen :-)
	/// </summary>
	public class FrmStatusWindow : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set only by DoClose; while false, FrmStatusWindow_Closing cancels every close request.
		/// </summary>
		private bool						allowClose;
		private System.Windows.Forms.Label	lbStatusText;
		private System.Windows.Forms.Panel	panIDoAnything;
		private System.Windows.Forms.Timer	myTimer = new System.Windows.Forms.Timer();
		/// <summary>
		/// Bar offset in percent, taking even values 0 to 100; after 100 the next tick gives 102,
		/// which wraps to 0.
		/// </summary>
		private double						percent;
		private System.Drawing.Drawing2D.LinearGradientBrush _leftBrush;
		private System.Drawing.Drawing2D.LinearGradientBrush _rightBrush;
		private Rectangle					_rect;
		private System.Windows.Forms.TextBox textBox1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public FrmStatusWindow()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			lbStatusText.Text = string.Empty;

			// At 2 percent per tick, one full sweep of 51 steps takes about five seconds.
			myTimer.Interval = 100;
			myTimer.Tick += new System.EventHandler( this.myTimer_Tick );
			myTimer.Start();
		}

		// Delegates für invoke-Aufruf
		private delegate void StringTellerDelegate( string yText );
		private delegate String StringGetterDelegate();

		public void DoClose()
		{
			// Must be set before Close, because Close raises the Closing event that checks it.
			allowClose = true;
			Close();
		}

		public string StatusText
		{
			get { return lbStatusText.Text; }
			set
			{
				// Runs SetStatusText on the form's UI thread; any exception from Invoke is
				// swallowed.
				try { this.Invoke( new StringTellerDelegate( SetStatusText ), new object[]{ value } ); }
				catch {}
			}
		}

		/// <summary>
		/// Vom Designer generierter Code
		/// </summary>
		private void InitializeComponent()
		{
			this.lbStatusText = new System.Windows.Forms.Label();
			this.panIDoAnything = new System.Windows.Forms.Panel();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lbStatusText
			// 
			this.lbStatusText.BackColor = System.Drawing.Color.Transparent;
			this.lbStatusText.Location = new System.Drawing.Point(8, 8);
			this.lbStatusText.Name = "lbStatusText";
			this.lbStatusText.Size = new System.Drawing.Size(440, 56);
			this.lbStatusText.TabIndex = 0;
			this.lbStatusText.Text = "Status-Text";
			this.lbStatusText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panIDoAnything
			// 
			this.panIDoAnything.Location = new System.Drawing.Point(8, 72);
			this.panIDoAnything.Name = "panIDoAnything";
			this.panIDoAnything.Size = new System.Drawing.Size(440, 5);
			this.panIDoAnything.TabIndex = 1;
			this.panIDoAnything.Paint += new System.Windows.Forms.PaintEventHandler(this.panIDoAnything_Paint);
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(448, 320);
			this.textBox1.Name = "textBox1";
			this.textBox1.TabIndex = 2;
			this.textBox1.Text = "textBox1";
			// 
			// FrmStatusWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 80);
			this.ControlBox = false;
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.panIDoAnything);
			this.Controls.Add(this.lbStatusText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmStatusWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmStatusWindow_Closing);
			this.ResumeLayout(false);
		}

		private void SetStatusText( string yText )
		{
			lbStatusText.Text = yText;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		private void myTimer_Tick(object sender, System.EventArgs e)
		{
			// Stopped for the step and restarted after it, so the next interval counts from the
			// end of the repaint.
			myTimer.Stop();

			percent = percent + 2.0;
			if (percent > 100.0)
				percent = 0;
			
			try { this.Invoke( new MethodInvoker( DoPerforming ) ); } catch {}
			myTimer.Start();
		}

		private void DoPerforming()
		{
			this.SuspendLayout();
			// Refresh repaints the panel at once, so panIDoAnything_Paint runs with the new
			// percent.
			panIDoAnything.Refresh();
			this.ResumeLayout();
		}

		private void panIDoAnything_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Example: width 440, percent 50 gives halves of 220, pos_width 220 and pos -220, so
			// the segments start at -220, 0, 220 and 440.
			int	left_rect_width  = e.ClipRectangle.Width / 2;  // Breite linker Rechteck
			int right_rect_width = e.ClipRectangle.Width - left_rect_width; // Breite rechter Rechteck
			int pos_width		 = Convert.ToInt32(e.ClipRectangle.Width * this.percent / 100); // Aktuelle Position
			int pos = e.ClipRectangle.Left + pos_width - e.ClipRectangle.Width;  // links außerhalb
			
			// A zero-width half would make a zero-width brush rectangle, which LinearGradientBrush
			// rejects.
			if (left_rect_width > 0 && right_rect_width > 0)
			{
				// Left segments go CadetBlue up to 75% and fade to red at their end. Right
				// segments start red and turn CadetBlue by 25%, so a red peak sits at each
				// left-right joint.
				System.Drawing.Drawing2D.Blend leftBlend = new System.Drawing.Drawing2D.Blend( 3 );
				leftBlend.Factors[ 0 ]		= 1f;
				leftBlend.Factors[ 1 ]		= 1f;
				leftBlend.Factors[ 2 ]		= 0f;
				leftBlend.Positions[ 0 ]		= 0f;
				leftBlend.Positions[ 1 ]		= 0.75f;
				leftBlend.Positions[ 2 ]		= 1f;

				System.Drawing.Drawing2D.Blend rightBlend = new System.Drawing.Drawing2D.Blend( 3 );
				rightBlend.Factors[ 0 ]		= 1f;
				rightBlend.Factors[ 1 ]		= 0f;
				rightBlend.Factors[ 2 ]		= 0f;
				rightBlend.Positions[ 0 ]	= 0f;
				rightBlend.Positions[ 1 ]	= 0.25f;
				rightBlend.Positions[ 2 ]	= 1f;


				_rect		= new Rectangle(pos - 1, e.ClipRectangle.Top , left_rect_width, e.ClipRectangle.Height);
				_leftBrush  = new System.Drawing.Drawing2D.LinearGradientBrush(_rect, Color.Red, Color.CadetBlue, 0f, false);
				_leftBrush.Blend = leftBlend;
				e.Graphics.FillRectangle(_leftBrush, pos , e.ClipRectangle.Top , left_rect_width, e.ClipRectangle.Height);
				pos = pos + left_rect_width;

				_rect		= new Rectangle(pos - 1, e.ClipRectangle.Top , right_rect_width, e.ClipRectangle.Height);
				_rightBrush = new System.Drawing.Drawing2D.LinearGradientBrush(_rect, Color.CadetBlue, Color.Red ,0f, false);
				_rightBrush.Blend = rightBlend;
				e.Graphics.FillRectangle(_rightBrush, pos , e.ClipRectangle.Top , right_rect_width, e.ClipRectangle.Height);
				pos = pos + right_rect_width;

				// Repeating the pair covers twice the width, so one whole pattern copy stays
				// visible for any pos.
				_rect		= new Rectangle(pos - 1, e.ClipRectangle.Top , left_rect_width, e.ClipRectangle.Height);
				_leftBrush  = new System.Drawing.Drawing2D.LinearGradientBrush(_rect, Color.Red , Color.CadetBlue, 0f, false);
				_leftBrush.Blend = leftBlend;
				e.Graphics.FillRectangle(_leftBrush, pos, e.ClipRectangle.Top, left_rect_width, e.ClipRectangle.Height);
				pos = pos + left_rect_width;

				_rect		= new Rectangle(pos - 1, e.ClipRectangle.Top , right_rect_width, e.ClipRectangle.Height);
				_rightBrush = new System.Drawing.Drawing2D.LinearGradientBrush(_rect, Color.CadetBlue, Color.Red, 0f, false);
				_rightBrush.Blend = rightBlend;
				e.Graphics.FillRectangle(_rightBrush, pos , e.ClipRectangle.Top , right_rect_width, e.ClipRectangle.Height);
			}
		}

		private void FrmStatusWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Without DoClose, Close calls are ignored; after DoClose the close goes through and
			// the animation timer is stopped.
			if (!allowClose)
			{
				e.Cancel = true;
			}
			else
			{
				myTimer.Stop();
			}
		}
	}
}
