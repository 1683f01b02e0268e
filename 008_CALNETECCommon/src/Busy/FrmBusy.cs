using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Common.Busy
{
	/// <summary>
	/// Das Fenster, das BusyForm auf einem eigenen Thread zeigt: ein Statustext, ein Glühbalken als Zeichen der
	/// Beschäftigung und ein Fortschrittsbalken, der erst mit dem ersten Fortschrittswert erscheint.
	/// </summary>
	public class FrmBusy : Form
	{
		/// <summary>
		/// Wird von BusyForm gesetzt, wenn das Fenster ausgeblendet werden soll.
		/// </summary>
		internal bool _hidden = true;

		private string _statusText = string.Empty;

		private System.ComponentModel.Container components = null;
		private Label lblStatus;
		private CtrlGlowBar ctrlGlowBar;
		private ProgressBar pgbProgress;

		private delegate void ProgressSetterDelegate(double yProgressPercent);

		public FrmBusy()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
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

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblStatus = new System.Windows.Forms.Label();
			this.ctrlGlowBar = new CALNETEC.Common.Busy.CtrlGlowBar();
			this.pgbProgress = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(12, 12);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(376, 64);
			this.lblStatus.TabIndex = 0;
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ctrlGlowBar
			// 
			this.ctrlGlowBar.Location = new System.Drawing.Point(12, 82);
			this.ctrlGlowBar.Name = "ctrlGlowBar";
			this.ctrlGlowBar.Size = new System.Drawing.Size(376, 6);
			this.ctrlGlowBar.TabIndex = 1;
			// 
			// pgbProgress
			// 
			this.pgbProgress.Location = new System.Drawing.Point(12, 94);
			this.pgbProgress.Maximum = 100;
			this.pgbProgress.Name = "pgbProgress";
			this.pgbProgress.Size = new System.Drawing.Size(376, 16);
			this.pgbProgress.TabIndex = 2;
			this.pgbProgress.Visible = false;
			// 
			// FrmBusy
			// 
			this.ClientSize = new System.Drawing.Size(400, 122);
			this.ControlBox = false;
			this.Controls.Add(this.pgbProgress);
			this.Controls.Add(this.ctrlGlowBar);
			this.Controls.Add(this.lblStatus);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FrmBusy";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Der angezeigte Statustext. Er kann von jedem Thread gesetzt werden; die Anzeige folgt auf dem Thread des Fensters.
		/// </summary>
		public string StatusText
		{
			get { return _statusText; }
			set
			{
				_statusText = value;
				if (this.InvokeRequired)
				{
					this.BeginInvoke(new MethodInvoker(ShowStatusText));
				}
				else
				{
					ShowStatusText();
				}
			}
		}

		private void ShowStatusText()
		{
			lblStatus.Text = _statusText;
		}

		/// <summary>
		/// Zeigt den Fortschrittsbalken mit dem Prozentwert (0 bis 100); kehrt sofort zurück.
		/// </summary>
		public void SetProgressAsync(double yProgressPercent)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ProgressSetterDelegate(SetProgressAsync), new object[] { yProgressPercent });
			}
			else
			{
				pgbProgress.Value = Math.Max(pgbProgress.Minimum, Math.Min(pgbProgress.Maximum, Convert.ToInt32(yProgressPercent)));
				pgbProgress.Visible = true;
			}
		}

		/// <summary>
		/// Blendet den Fortschrittsbalken aus.
		/// </summary>
		public void HideProgress()
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MethodInvoker(HideProgress));
			}
			else
			{
				pgbProgress.Visible = false;
			}
		}
	}
}
