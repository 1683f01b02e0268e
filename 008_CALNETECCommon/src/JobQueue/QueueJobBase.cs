/*
 * Base for queued jobs: a derived type supplies the initial state, and SetNewState appends each
 * later state to a lazily built history whose last entry is CurrentState. Building that history
 * pushes the initial state through SetNewState. A state whose ResultingFinalResult is not Unknown
 * sets FinalResult and raises FinalResultKnown, after which IsRunning is false.
 */
using System;

namespace CALNETEC.Common.JobQueue
{
	public abstract class QueueJobBase
	{
		private JobStateCollection _stateHistory;
		private Guid _id=Guid.NewGuid(); //Jede Instanz erhält Guid ID
		private bool _enableRaisingEvents=false;
		private QueueJobFinalResult _finalResult=QueueJobFinalResult.Unknown;
		/// <summary>
		/// Return job's initial state
		/// Must be implemented by derived job type.
		/// </summary>
		/// <returns></returns>
		protected abstract JobState GetInitialState();
		public event JobStateChangingDelegate OnStateChanging;
		public event JobStateChangedDelegate OnStateChanged;
		public event QueueJobTellDelegate FinalResultKnown;
		public QueueJobBase()
		{
		}
		public JobStateCollection StateHistory
		{
			get
			{
				if (_stateHistory==null)
				{
					InitJobStates();
				}
				return _stateHistory;
			}
		}
		public JobState CurrentState
		{
			get
			{
				JobState ret=null;
				if (StateHistory.Count>0)
				{
					ret=StateHistory[StateHistory.Count-1];
				}
				return ret;
			}
		}
		public bool EnableRaisingEvents
		{
			get
			{
				return _enableRaisingEvents;
			}
			set
			{
				_enableRaisingEvents=value;
			}
		}
		public Guid Id
		{
			get
			{
				return _id;
			}
		}
		public QueueJobFinalResult FinalResult
		{
			get
			{
				return _finalResult;
			}
		}
		public bool IsRunning
		{
			get
			{
				return (_finalResult==QueueJobFinalResult.Unknown);
			}
		}
		internal void SetFinalResult(QueueJobFinalResult yResult)
		{
			_finalResult=yResult;
			if (yResult!=QueueJobFinalResult.Unknown)
			{
				if (FinalResultKnown!=null) FinalResultKnown(this,new QueueJobArgs(this));
			}
		}
		/// <summary>
		/// Identity is the Guid: another job matches on an equal Id, and a bare Guid matches its
		/// own job's Id; GetHashCode agrees with this.
		/// </summary>
		public override bool Equals(object obj)
		{
			if ((obj is QueueJobBase)) return _id.Equals(((QueueJobBase)obj).Id);
			if ((obj is Guid)) return _id.Equals(((Guid)obj));
			return base.Equals(obj);
		}
		public override int GetHashCode()
		{
			return _id.GetHashCode();
		}
		public override string ToString()
		{
			return base.ToString()+", ID="+Id.ToString();
		}
		internal void SetNewState(JobState yNewState)
		{
			JobStateChangingArgs changingArgs=new JobStateChangingArgs(this,CurrentState,yNewState);
			JobStateChangedArgs changedArgs=changingArgs;
			// A handler of OnStateChanging may set Cancel, which drops the change entirely: no
			// history entry, no timestamps and no OnStateChanged.
			if ((EnableRaisingEvents) && (OnStateChanging!=null)) OnStateChanging(this,changingArgs);
			if (!changingArgs.Cancel) 
			{
				//Zunächst schauen ob Instanz ds neuen State bereits in StateHistory enthalten:
				if (StateHistory.ContainsInstance(yNewState))
					throw new QueueJobStateChangeInsufficiencyException(this,yNewState);

				// The outgoing state is stamped as left before the new one is stamped as entered
				// and appended, which makes it CurrentState.
				if (CurrentState!=null)
				{
					CurrentState.SetLeftNow();
				}
				yNewState.SetEnteredNow();
				StateHistory.Add(yNewState);
				if (yNewState.ResultingFinalResult!=QueueJobFinalResult.Unknown)
				{
					SetFinalResult(yNewState.ResultingFinalResult);
				}
				if ((EnableRaisingEvents) && (OnStateChanged!=null)) OnStateChanged(this,changedArgs);
			}
		}
		private void InitJobStates()
		{
			// Events are on during the initial transition and stay on afterwards, whatever
			// EnableRaisingEvents held before the first history access.
			EnableRaisingEvents=true;
			// The history must be assigned before SetNewState, because SetNewState reads
			// CurrentState and an unset history would re-enter this method.
			_stateHistory=new JobStateCollection();
			JobState state=GetInitialState();
			SetNewState(state);
			EnableRaisingEvents=true;
		}
	}
}
