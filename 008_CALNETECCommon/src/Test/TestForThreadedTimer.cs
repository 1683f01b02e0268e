/*
 * Exercises ThreadedTimerEx by enabling it twice and calling Start three times, then logging each
 * elapsed event until Stop. The log shows whether repeated calls start more than one timer.
 */
using CALNETEC.Common;
using System.Xml.Serialization;
using System.Threading;

namespace CALNETEC.Common.Test
{
	public class TestForThreadedTimer
	{
		public static void Main()
		{
			ThreadedTimerEx ttx = new ThreadedTimerEx("SupiTimer",2000);
			ttx.TimerElapsed += new ThreadedTimerElapsedEventHandler(timer_TimerElapsed);
			DebugLogI.WriteLine("Jetzt.");
			ttx.Enabled = true;
			EngineThread.Sleep(1500);
			ttx.Enabled = true;
			ttx.Start();
			ttx.Start();
			ttx.Start();
			EngineThread.Sleep(10000);
			ttx.Stop();
			DebugLogI.WriteLine("Fertig.");
		}

		private static void timer_TimerElapsed(object ySender, ThreadedTimerElapsedEventArgs yArgs)
		{
			DebugLogI.WriteLine("Timer Elapsed!!!");
		}
	}
}
