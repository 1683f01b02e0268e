/*
 * A test window with one button whose click calls TestForBusyForm.DoBusyProgress, to try out the
 * busy form by hand.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Common.Busy.Test
{
	/// <summary>
	/// Testfenster für das Busyform: der Knopf startet TestForBusyForm.DoBusyProgress.
	/// </summary>
	public class TestFormBusy : Form
	{
		private Button btnStart;

		/// <summary>
		/// Lays out the form in code: a 160×24 button 12 pixels from the top left, in a 184×48
		/// client area, which leaves that 12-pixel margin on every side (12+160+12, 12+24+12).
		/// </summary>
		public TestFormBusy()
		{
			this.btnStart = new Button();
			this.btnStart.Location = new System.Drawing.Point(12, 12);
			this.btnStart.Size = new System.Drawing.Size(160, 24);
			this.btnStart.Text = "Busyform testen";
			this.btnStart.Click += new EventHandler(btnStart_Click);
			this.ClientSize = new System.Drawing.Size(184, 48);
			this.Controls.Add(this.btnStart);
			this.Text = "TestFormBusy";
		}

		private void btnStart_Click(object sender, EventArgs e)
		{
			TestForBusyForm.DoBusyProgress();
		}
	}
}
