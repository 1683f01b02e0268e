using System;

namespace CALNETEC.Common.JobQueue
{
	/// <summary>
	/// Ein gemeinsamer Arbeitsbereich zwischen dem Queue-Abarbeiter und Anwendungscode.
	/// </summary>
	public class JobState
	{
		#region Class Members
		#region Public

		//=========================================================================
		/// <summary>
		/// Konstruktor mit dem geplanten Zeitpunkt des Verlassens der Queue.
		/// </summary>
		public JobState(DateTime yShouldLeave)
		{
			// Only the planned leave time is set here. Entered and Left keep their sentinel values
			// until SetEnteredNow and SetLeftNow are called.
			this._shouldLeave = yShouldLeave;
		}

		//=========================================================================
		/// <summary>
		/// Zeitpunkt des Eintreffens des Jobs in der Queue.
		/// </summary>
		public DateTime Entered 
		{ 
			get
			{
				// Stays DateTime.MinValue until SetEnteredNow runs, so MinValue means the job has
				// not been entered yet.
				return _entered;
			}
		}

		//=========================================================================
		/// <summary>
		/// Zeitpunkt des Verlassens der Queue.
		/// </summary>
		public DateTime Left
		{ 
			get
			{
				// Stays DateTime.MaxValue until SetLeftNow runs, so MaxValue means the job has not
				// left yet.
				return _left;
			}
		}

		//=========================================================================
		/// <summary>
		/// Geplanter Zeitpunkt des Verlassens der Queue.
		/// </summary>
		public DateTime ShouldLeave
		{ 
			get
			{
				return _shouldLeave;
			}
			set
			{
				_shouldLeave = value;
			}
		}

		//=========================================================================
		/// <summary>
		/// Liefert die strikte Job-Identifikation.
		/// </summary>
		public System.IComparable Id
		{ 
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		//=========================================================================
		/// <summary>
		/// Wie oft wurde eine gleiche Job-Identifikation vorgefunden
		/// </summary>
		public int OccuranceCount
		{ 
			get
			{
				// Starts at 1, which counts the job itself as one occurrence. Only
				// SetOccuranceCount changes it.
				return _occuranceCount;
			}
		}

		/// <summary>
		/// Liefert bzw. setzt das abschließende Endergebnis
		/// </summary>
		public QueueJobFinalResult ResultingFinalResult
		{
			get
			{
				return _resultingFinalResult;
			}
			set
			{
				_resultingFinalResult = value;
			}
		}

		#endregion
		#region IMPL

		/// <summary>
		/// Zeitpunkt des Eintreffens des Jobs in der Queue.
		/// </summary>
		private DateTime _entered = DateTime.MinValue;

		/// <summary>
		/// Zeitpunkt des Verlassens der Queue.
		/// </summary>
		private DateTime _left = DateTime.MaxValue;

		/// <summary>
		/// Geplanter Zeitpunkt des Verlassens der Queue.
		/// </summary>
		private DateTime _shouldLeave = DateTime.MaxValue;

		/// <summary>
		/// Ist die Job-Instanz nicht verläßlich eindeutig, kann eine Id vergeben hier werden.
		/// </summary>
		private IComparable _id;

		/// <summary>
		/// Wie oft wurde eine gleiche Job-Identifikation vorgefunden.
		/// </summary>
		private int _occuranceCount = 1;

		/// <summary>
		/// Das letztendlich aus dem Job resultierende Endergebnis.
		/// </summary>
		private QueueJobFinalResult _resultingFinalResult;

		/// <summary>
		/// Die Instanz-Id der JobState-Instanz - sollte die JobState für mehrere Jobs nacheinander verwendet werden.
		/// </summary>
		private Guid _instanceId = Guid.NewGuid();

		/// <summary>
		/// Setzt den Zeitpunkt des Eintreffens auf jetzt.
		/// </summary>
		internal void SetEnteredNow()
		{
			// Uses local time from DateTime.Now, so Entered and Left compare only with other local
			// timestamps.
			_entered = DateTime.Now;
		}

		/// <summary>
		/// Setzt den Zeitpunkt des Verlassens auf jetzt.
		/// </summary>
		internal void SetLeftNow()
		{
			_left = DateTime.Now;
		}

		//=========================================================================
		/// <summary>
		/// Setzt die Occurance-Count.
		/// </summary>
		/// <param name="yCount">Die neue Anzahl.</param>
		internal void SetOccuranceCount(int yCount)
		{
			_occuranceCount = yCount;
		}

		//=========================================================================
		/// <summary>
		/// Die Instanz-Id der JobState-Instanz.
		/// </summary>
		internal System.Guid InstanceId
		{
			// A new Guid for each instance, independent of Id. It tells two JobState objects apart
			// even when their Ids compare equal.
			get
			{
				return _instanceId;
			}
		}

		#endregion

		#region Public Overriden Methoden

		//=========================================================================
		/// <summary>
		/// Stellt fest, ob dieses JobState gleich dem Übergabe ist.
		/// </summary>
		/// <param name="obj">Der zu untersuchende JobState.</param>
		/// <returns>true, falls der Zustand gleich ist, ansonsten false.</returns>
		public override bool Equals(object obj)
		{
			// When an Id is set, equality rests on the Id alone through CompareTo, so two
			// instances with equal Ids are equal. Without an Id, base.Equals is used, which is
			// reference equality.
			if (obj is JobState && _id != null)
			{
				return (_id.CompareTo(((JobState)obj)._id) == 0);
			}
		
			return base.Equals (obj);
		}

		//=========================================================================
		/// <summary>
		/// JobState Informationen als string.
		/// </summary>
		/// <returns>JobState Informationen als string.</returns>
		public override string ToString()
		{
			return string.Format("StateId:{0}, Entered: {1}, Left: {2}, Occ: {3}", Id.ToString(), Entered, Left, OccuranceCount);
		}

		//=========================================================================
		/// <summary>
		/// Der Hashcode-Algorithmus verwendet die ID.
		/// </summary>
		public override int GetHashCode()
		{
			// Kept in step with Equals: equal Ids give equal hashes. Without an Id, the default
			// object hash is used.
			return _id != null ? _id.GetHashCode () : base.GetHashCode ();		
		}

		#endregion

		#endregion
	}
}
