/*
 * Console test of the queue: four arithmetic jobs each walk through states 0 to 4, and a single
 * registered state changer computes every next state. Each transition prints one calculation, and
 * the fourth transition marks the job Done.
 */
using System;

namespace CALNETEC.Common.JobQueue
{
	public class TestForQueueJobQueue
	{
		private class MyTestJob:QueueJobBase
		{
			private int zahl1;
			private int zahl2;
			/// <summary>
			/// The default of -1 makes an unconfigured job's initial state due one second before it
			/// is built.
			/// </summary>
			private int seconds=-1;
			private int interval;
			public int Zahl1
			{
				get
				{
					return zahl1;
				}
				set
				{
					zahl1=value;
				}
			}
			public int Zahl2
			{
				get
				{
					return zahl2;
				}
				set
				{
					zahl2=value;
				}
			}
			public int Seconds
			{
				get
				{
					return seconds;
				}
				set
				{
					seconds=value;
				}
			}
			public int Interval
			{
				get
				{
					return interval;
				}
				set
				{
					interval=value;
				}
			}
			/// <summary>
			/// The initial state has Id 0 and is due Seconds after it is built, which happens on
			/// the first history access, when the job is queued.
			/// </summary>
			protected override JobState GetInitialState()
			{
				//Fängt beim State 0 an, siehe MyTestStateChanger
				return new JobState(DateTime.Now.AddSeconds(seconds)){Id=0}; 
			}
			public override string ToString()
			{
				return "MyTestJob "+zahl1.ToString()+zahl2.ToString();
			}
		}
		private class MyTestStateChanger:IQueueJobStateChangeHandler,IQueueJobHandler
		{
			#region IMyTestStateChanger Members
			public JobState NextState(QueueJobBase yJob,JobState yOldState)
			{
				JobState ret=null;
				// Only int Ids are handled; state n yields state n+1, due Interval seconds from
				// now, after printing the operation for n: 0 sum, 1 difference, 2 integer
				// quotient, 3 product.
				if ((yJob is MyTestJob) && (yOldState.Id is int))
				{
					MyTestJob job=(MyTestJob)yJob;
					int oldNum=(int)yOldState.Id;
					int num=oldNum+1;
					Console.WriteLine(DateTime.Now.ToLongTimeString()+" ("+job.Zahl1.ToString()+job.Zahl2.ToString()+") StateWechsel,alt:{0} neu: {1}",oldNum,num);
					//Neuen State entsprechend der alten ID generieren:
					if (oldNum==0) Console.WriteLine("{0} + {1}={2}",job.Zahl1,job.Zahl2,job.Zahl1+job.Zahl2);
					else if (oldNum==1) Console.WriteLine("{0} - {1}={2}",job.Zahl1,job.Zahl2,job.Zahl1-job.Zahl2);
					else if (oldNum==2) Console.WriteLine("{0} / {1}={2}",job.Zahl1,job.Zahl2,job.Zahl1/job.Zahl2);
					else if (oldNum==3) Console.WriteLine("{0} * {1}={2}",job.Zahl1,job.Zahl2,job.Zahl1*job.Zahl2);
					//Neuen State erzeugen
					ret=new JobState(DateTime.Now.AddSeconds(job.Interval)) {Id=num};
					// The state produced from state 3 has Id 4 and carries Done, which ends the
					// job in SetNewState; for j1 (5, 3) the printed results are 8, 2, 1 and 15.
					if (num>=4) 
					{
						//Bei derzeitig 5 States, das heißt State 0-4, ist hier
						//das Ende des Jobs erreicht	
						ret.ResultingFinalResult=QueueJobFinalResult.Done;
						Console.WriteLine(DateTime.Now.ToLongTimeString()+" ("+job.Zahl1.ToString()+job.Zahl2.ToString()+") Endgültigen State abgeliefert.");
					}
				}
				return ret;
			}

			public bool CanHandleState(QueueJobBase yJob    , JobState yState)
			{
				bool ret=false;
				if ((yJob is MyTestJob) && (yState.Id is int))
				{
					int i=(int)yState.Id;
					// Only Ids 0 to 3 can be advanced; state 4 needs no handling because its Done
					// result has already stopped the job.
					if ((i<=3) && (i>=0)) ret=true;	
				}
				return ret;
			}
			#endregion
			#region IQueueJobHandler Members
			public bool CanHandleJob(QueueJobBase yJob)
			{
				if (yJob is MyTestJob) return true;
				return false;
			}
			#endregion
		}
		public static void Main()
		{
			//Zunächst Handler anmelden
			MyTestStateChanger stateChanger=new MyTestStateChanger();
			QueueJobHandlerProvider handlerProvider=new QueueJobHandlerProvider();
			handlerProvider.AddJobHandler(stateChanger);

			//Dann QueueJobQueue einrichten
			QueueJobQueue queue=new QueueJobQueue(handlerProvider,"TestQueue");

			Console.WriteLine("Queue erzeugt.");
			//Dann Jobs der Queue hinzufügen:
			MyTestJob j1=new MyTestJob();
			j1.Zahl1=5;
			j1.Zahl2=3;
			j1.Seconds=5;
			j1.Interval=5;
			queue.DoQueueJob(j1);

			MyTestJob j4=new MyTestJob();
			j4.Zahl1=8;
			j4.Zahl2=2;
			j4.Seconds=5;
			j4.Interval=10;
			queue.DoQueueJob(j4);

			MyTestJob j3=new MyTestJob();
			j3.Zahl1=9;
			j3.Zahl2=3;
			j3.Seconds=6;
			j3.Interval=7;
			queue.DoQueueJob(j3);

			MyTestJob j2=new MyTestJob();
			j2.Zahl1=7;
			j2.Zahl2=3;
			j2.Seconds=12;
			j2.Interval=4;
			queue.DoQueueJob(j2);
			Console.WriteLine("Jobs in Queue gestellt, sollten in 5 Sekunden loslegen");
			// ReadLine keeps the process alive while the timer and thread-pool callbacks run the
			// jobs.
			Console.ReadLine();
		}
	}
}
