/*
 * Starts a test window with visual styles and drives BusyForm from a blocking routine. That
 * routine shows a multi-line status text, steps the progress from 0 to 99 every 50 ms, hides the
 * bar and finally hides the form.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Common.Busy.Test
{
	/// <summary>
	/// Klasse zum test
	/// </summary>
	public class TestForBusyForm
	{
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the main thread.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new TestFormBusy());
		}

		/// <summary>
		/// Busy Form test
		/// </summary>
		public static void DoBusyProgress()
		{
			BusyForm.ShowForm("Dies ist ein ganz langer Statustext, um zu zeigen, daß ein ganz langer Statustext in mehreren\r\n Zeilen so\r\n aussieht wie er aussieht auch wenn das eventuell nicht ganz schön ist.");
			EngineThread.Sleep(10000);
			BusyForm.SetProgress(0);
			for (int _count = 0; _count < 100; _count++)
			{
				EngineThread.Sleep(50);
				BusyForm.SetProgress(_count);
			}
			BusyForm.HideProgress();
			EngineThread.Sleep(10000);
			BusyForm.HideForm();
		}
	}
}
