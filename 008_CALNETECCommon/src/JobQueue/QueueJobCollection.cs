/*
 * Job list of a queue; Add and both indexers lock the list's SyncRoot, and Add raises JobAdded
 * while still holding that lock.
 */
using System;
using System.Collections;

namespace CALNETEC.Common.JobQueue
{
	public class QueueJobCollection:CollectionBase
	{
		internal event QueueJobTellDelegate JobAdded;
		internal int Add(QueueJobBase yJob)
		{
			lock(this.List.SyncRoot)
			{
				int ret=this.List.Add(yJob);
				if (JobAdded!=null) JobAdded(yJob,new QueueJobArgs(yJob));
				return ret;
			}
		}
		public QueueJobBase this[int yIndex]
		{
			get 
			{ 
				lock (this.List.SyncRoot)
				{
					return (QueueJobBase)List[yIndex];
				}
			}
		}
		public object SyncRoot
		{
			get
			{
				return List.SyncRoot;
			}
		}
		/// <summary>
		/// Gibt Job anhand der Guid-ID zurück
		/// </summary>
		public  QueueJobBase this[Guid yId]
		{
			get
			{
				lock (this.List.SyncRoot)
				{
					QueueJobBase ret=null;
					// The Guid is matched through QueueJobBase.Equals, which accepts a Guid; with
					// no match pos stays at -1 and the result is null.
					int pos=this.List.IndexOf(yId);
					if (pos>=0)
					{
						ret=(QueueJobBase)this.List[pos];
					}
					return ret;
				}
			}
		}
	}
}
