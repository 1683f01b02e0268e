/*
 * Registry of job handlers kept in insertion order; each lookup returns the first registered
 * handler that implements the requested handler interface and accepts the job, or null if none
 * does.
 */
using System;
using System.Collections;

namespace CALNETEC.Common.JobQueue
{
	public class QueueJobHandlerProvider:IQueueJobHandlerProvider
	{
		/// <summary>
		/// Fügt Jobhandler der Verwaltungsliste hinzu
		/// </summary>
		/// <param name="yJobHandler"></param>
		public void AddJobHandler(IQueueJobHandler yJobHandler)
		{
			_list.Add(yJobHandler);
		}
		public void Remove(IQueueJobHandler yJobHandler)
		{
			_list.Remove(yJobHandler);
		}
		public void Clear()
		{
			_list.Clear();
		}
		IQueueJobStateChangeHandler IQueueJobHandlerProvider.GetStateChangeHandlerForJob(QueueJobBase yJob)
		{
			return (IQueueJobStateChangeHandler)GetJobHandlerOfType(yJob,typeof(IQueueJobStateChangeHandler));
		}
		IQueueJobCompletionHandler IQueueJobHandlerProvider.GetCompletionHandlerForJob(QueueJobBase yJob)
		{
			return (IQueueJobCompletionHandler)GetJobHandlerOfType(yJob,typeof(IQueueJobCompletionHandler));
		}
		
		private IQueueJobHandler GetJobHandlerOfType(QueueJobBase yJob,Type yHandlerInterfaceType)
		{
			IQueueJobHandler ret=null;
			foreach (IQueueJobHandler jh in _list)
			{
				// The interface is found by its full name, ignoring case, through GetInterface;
				// CanHandleJob is asked only of handlers that pass this check, and the scan stops
				// at the first one that accepts.
				if ((jh.GetType().GetInterface(yHandlerInterfaceType.FullName,true)!=null) && 
					jh.CanHandleJob(yJob))
				{
					ret=jh;
					break;
				}
			}
			return ret;
		}
		private ArrayList _list=new ArrayList();
	}
}
