/*
 * Keeps a process-wide active flag and a static list of shutdown callbacks. PeformShutdown runs
 * each callback registered so far once, in registration order, and empties the list. Callbacks
 * registered while it runs are kept for a later call.
 */
using System.Collections.Generic;

namespace CALNETEC.Common
{
	public class CALNETECRunMode
	{
		public static bool Active
		{
			get{
				return _active;
			}
			set{
				_active = value;
			}
		}
		public static void RegisterShutdownCallback(PerformShutdownDelegate yCallback)
		{
			lock (_listShutDownDelegates)
			{
				_listShutDownDelegates.Add(yCallback);
			}
		}

		

		public static void PeformShutdown()
		{
			List<PerformShutdownDelegate> listDelegates = new List<PerformShutdownDelegate>();
			lock (_listShutDownDelegates)
			{
				listDelegates.AddRange(_listShutDownDelegates);
				_listShutDownDelegates.Clear();
			}

			foreach (PerformShutdownDelegate del in listDelegates)
			{
				// An exception from one callback is swallowed so that the remaining callbacks
				// still run.
				try
				{
					del();
				}
				catch
				{
				}
			}
		}
		public CALNETECRunMode()
		{
		}

		private static bool _active = false;
		private static List<PerformShutdownDelegate> _listShutDownDelegates = new List<PerformShutdownDelegate>();

	}
}
