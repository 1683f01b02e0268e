/*
 * Ordered history of a job's states, newest last, plus a hashtable keyed by InstanceId that
 * answers ContainsInstance without scanning the list.
 */
using System.Collections;

namespace CALNETEC.Common.JobQueue
{
	public class JobStateCollection:CollectionBase
	{
		private Hashtable _htInstances=new Hashtable();
		internal JobStateCollection()
		{
		}

		public object SyncRoot
		{
			get
			{
				return List.SyncRoot;
			}
		}
		public JobState this[int yIndex]
		{
			get
			{
				return (JobState)List[yIndex];
			}
		}
		public bool ContainsInstance(JobState yState)
		{
			bool ret=false;
			if (_htInstances[yState.InstanceId] is JobState)
			{
				ret=true;
			}
			return ret;
		}

		internal void Add(JobState yState)
		{
			lock(SyncRoot)
			{
				// The occurrence count is one plus the entries already holding this same object,
				// so a first insert records 1.
				int cnt=1;
				foreach (JobState js in List)
				{
					if ((object)js==(object)yState)
					{
						cnt++;
					}
				}
				yState.SetOccuranceCount(cnt);
				List.Add(yState);
				_htInstances[yState.InstanceId]=yState;
			}
		}
	}
}
