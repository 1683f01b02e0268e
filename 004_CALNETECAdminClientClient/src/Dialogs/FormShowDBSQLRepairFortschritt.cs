/*
 * Shows the progress of an SQLFS repair. SetProgress can be called from any thread and runs the
 * label and bar updates on the UI thread. Closing is refused, whether by the user or by code,
 * until Closable is set to true.
 */
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Zeigt den Fortschritt der SQLFS-Reparatur, den der Service meldet; lässt sich erst
	/// schließen, wenn Closable gesetzt ist.
	/// </summary>
	public class FormShowDBSQLRepairFortschritt : CALNETEC.Windows.Forms.FormBase, IProgressSink
	{
		private Label lbStatus = new Label();
		private Label lbSubStatus = new Label();
		private ProgressBar pbProgress = new ProgressBar();
		private bool _closable;

		public FormShowDBSQLRepairFortschritt()
		{
			this.Text = "SQLFS-Reparatur";
			this.ClientSize = new System.Drawing.Size(400, 90);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterScreen;
			lbStatus.SetBounds(8, 8, 384, 16);
			lbSubStatus.SetBounds(8, 30, 384, 16);
			pbProgress.SetBounds(8, 56, 384, 20);
			this.Controls.AddRange(new Control[] { lbStatus, lbSubStatus, pbProgress });
		}

		public bool Closable
		{
			get { return _closable; }
			set { _closable = value; }
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (!_closable)
			{
				// This also blocks Close() calls from code, so callers must set Closable to true
				// before closing the window.
				e.Cancel = true;
			}
			base.OnFormClosing(e);
		}

		public void SetProgress(IProgress yProgress)
		{
			// The values are read on the calling thread, and the delegate works on these copies
			// rather than on yProgress.
			string status = yProgress.Status;
			string subStatus = yProgress.SubStatus;
			// The cast truncates the fraction, so 42.9 becomes 42.
			int percent = (int)yProgress.PercentDouble;
			MethodInvoker show = delegate
			{
				lbStatus.Text = status;
				lbSubStatus.Text = subStatus;
				// ProgressBar throws outside its default range of 0 to 100, so the value is
				// clamped first: 120 becomes 100 and -5 becomes 0.
				pbProgress.Value = System.Math.Max(0, System.Math.Min(100, percent));
			};
			if (this.InvokeRequired)
			{
				// Invoke blocks the calling thread until the UI thread has applied the values.
				this.Invoke(show);
			}
			else
			{
				show();
			}
		}
	}
}
