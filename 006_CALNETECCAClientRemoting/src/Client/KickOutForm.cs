/*
 * Shows a message and a countdown to Limit, refreshed by a one-second timer that starts in the
 * constructor and runs until the form is disposed. The window stays on top, and OK closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.CAClient.Remoting.Client
{
	/// <summary>
	/// Tells the user that the session is being ended by an administrator and counts down the time
	/// left until Limit, when the client closes.
	/// </summary>
	public class KickOutForm : Form
	{
		private Label lbMessage;
		private Label lbRestzeit;
		private Button btOK;
		private Timer _timer;
		/// <summary>
		/// Defaults to now, so the countdown shows 0:00 until Limit is set.
		/// </summary>
		private DateTime _limit = DateTime.Now;

		public KickOutForm()
		{
			InitializeComponent();
			_timer.Tick += new EventHandler(_timer_Tick);
			_timer.Start();
		}

		public string Message
		{
			get { return lbMessage.Text; }
			set { lbMessage.Text = value; }
		}

		public DateTime Limit
		{
			get { return _limit; }
			set { _limit = value; ShowRestzeit(); }
		}

		private void ShowRestzeit()
		{
			TimeSpan rest = _limit - DateTime.Now;
			// A limit in the past shows 0:00 rather than a negative time.
			if (rest < TimeSpan.Zero) rest = TimeSpan.Zero;
			// Minutes are the truncated total, so times over an hour are not wrapped. For example,
			// 125 seconds shows "2:05".
			lbRestzeit.Text = string.Format("Das Programm wird in {0}:{1:00} Minuten geschlossen.", (int)rest.TotalMinutes, rest.Seconds);
		}

		private void _timer_Tick(object sender, EventArgs e)
		{
			ShowRestzeit();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) _timer.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lbMessage = new Label();
			this.lbRestzeit = new Label();
			this.btOK = new Button();
			this._timer = new Timer();
			this.SuspendLayout();
			this.lbMessage.Location = new Point(12, 12);
			this.lbMessage.Size = new Size(410, 90);
			this.lbRestzeit.Location = new Point(12, 110);
			this.lbRestzeit.Size = new Size(410, 20);
			this.btOK.DialogResult = DialogResult.OK;
			this.btOK.Location = new Point(347, 138);
			this.btOK.Size = new Size(75, 23);
			this.btOK.Text = "OK";
			this.btOK.Click += delegate { this.Close(); };
			this._timer.Interval = 1000;
			this.AcceptButton = this.btOK;
			this.ClientSize = new Size(434, 173);
			this.Controls.Add(this.lbMessage);
			this.Controls.Add(this.lbRestzeit);
			this.Controls.Add(this.btOK);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.Text = "CALNETEC - Sitzung wird beendet";
			this.ResumeLayout(false);
		}
	}
}
