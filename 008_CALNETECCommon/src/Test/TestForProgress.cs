/*
 * Drives a Progress object from a button click in a small WinForms window, reporting to a
 * BusyFormProgressSink through randomly sized, recursively nested sections. Every step logs the
 * current, minimum and maximum percentages. An error is logged whenever the percentage falls below
 * the value recorded after the previous step, so the run checks that overall progress only rises.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Common.Test
{
	class TestForProgress
	{

		static Random _randy = new Random();

		/// <summary>
		/// Percentage recorded after each loop step at any depth. CheckMonotonAufsteigend compares
		/// against it, and each click resets it to zero.
		/// </summary>
		static double lastpercent = 0.0;

		[STAThread]
		public static void Main()
		{

			Form f = new Form();

			Button bt = new Button();
			bt.Text = "Clickme";
			bt.Click += new EventHandler(Bt_Click);
			f.Controls.Add(bt);

			Application.EnableVisualStyles();
			CALNETECRunMode.Active = true;
			Application.Run(f);
		}

		private static void Bt_Click(object sender, EventArgs e)
		{

			lastpercent = 0.0;

			Progress progress = new Progress();
			progress.MaxCountL = 1;
			using (BusyFormProgressSink psink = new BusyFormProgressSink())
			{
				using (progress.PushPopAndIncrementSection(null))
				{
					DebugProgress(progress, psink, 0, 3, "");
				}
			}
		}

		/// <summary>
		/// Recurses down to yMaxDepth. Inner levels count 1 per step and push a section per step,
		/// while the leaf level counts in random steps of 1 to 9 over 5 to 20 loops. For example,
		/// maxloop 7 with increment 4 gives MaxCountL 28, which is reached after 7 increments of 4.
		/// </summary>
		private static void DebugProgress(Progress yProgress, IProgressSink yPSink, int yDepth, int yMaxDepth, String yPrefix)
		{

			int maxloop = _randy.Next(5, 21);

			int increment;

			if (yDepth < yMaxDepth)
			{
				increment = 1;
			}
			else
			{
				increment = _randy.Next(1, 10);
			}

			yProgress.MaxCountL = maxloop * increment;

			for (int xp = 0; xp < maxloop; xp++)
			{
				String myprefix = yPrefix.PELMETRAAppend(string.Format("{0}/{1}", xp, yProgress.MaxCountL), ",");
				yProgress.Status = myprefix;

				if(yDepth < yMaxDepth)
				{
					using (yProgress.PushPopAndIncrementSection(null))
					{
						DebugProgress(yProgress, yPSink, yDepth + 1, yMaxDepth, myprefix);
					}
					CheckMonotonAufsteigend(yProgress);
				}
				else
				{
					yProgress.IncrementCount(increment);
					CheckMonotonAufsteigend(yProgress);
					yProgress.SetProgress(yPSink);
				}

				yProgress.SetProgress(yPSink);

				lastpercent = yProgress.PercentDouble;
			}
			yProgress.SetProgress(yPSink);
		}

		private static void CheckMonotonAufsteigend(Progress yProgress)
		{

			DebugLogI.WriteLine(String.Format("Percent: {0:0.0}% MinPercent:{1:0.0}% MaxPercent:{2:0.0}% MaxCount:{3} Count:{4}", yProgress.PercentDouble, yProgress.MinPercent, yProgress.MaxPercent, yProgress.MaxCountL, yProgress.CountL));

			if(yProgress.PercentDouble < lastpercent)
			{
				DebugLogE.WriteLine("HE!!!");
			}
		}
	}
}
