using System;
using System.Collections;

namespace CALNETEC.Environment.Data.Session
{
	/// <summary>Enumerator über die LockSessions einer ClientSession unter Beachtung des EnumerationFilter.</summary>
	[Serializable]
	public class ClientSessionEnumerator: IEnumerator
	{
		private ClientSession myClientSession;
		/// <summary>
		/// -1 means before the first element; Reset returns to this state.
		/// </summary>
		private int currentPosition = -1;

		internal ClientSessionEnumerator(ClientSession yClientSession)
		{
			myClientSession = yClientSession;
		}

		/// <summary>See <see cref="IEnumerator.Reset"/>.</summary>
		public void Reset()
		{
			currentPosition = -1;
		}

		/// <summary>See <see cref="IEnumerator.MoveNext"/>.</summary>
		public bool MoveNext()
		{
			// Positions index the full inner list, so the bound is the unfiltered count, not the
			// filtered Count.
			if(currentPosition < myClientSession.NonFilteredCount-1)
			{
				currentPosition++;
				if(myClientSession.EnumerationFilter == LockSessionFilter.AllLockSessions)
				{
					return true;
				}
				else
				{
					// Active lock sessions are those with Deactivated false; DeActiveLockSessions
					// looks for true.
					bool searchedState = false;
					switch(myClientSession.EnumerationFilter)
					{
						case LockSessionFilter.ActiveLockSessions:
							searchedState = false;
							break;
						case LockSessionFilter.DeActiveLockSessions:
							searchedState = true;
							break;
					}
					if(myClientSession[currentPosition].Deactivated == searchedState)
					{
						return true;
					}
					else
					{
						// A non-matching entry is skipped by recursing, one stack frame per
						// skipped entry.
						return MoveNext();
					}
				}
			}
			return false;
		}
		
		/// <summary>See <see cref="IEnumerator.Current"/>.</summary>
		public object Current
		{
			get
			{
				// Indexes the full list. Before the first MoveNext the position is -1, and the
				// indexer throws ArgumentOutOfRangeException.
				return myClientSession[currentPosition];
			}
		}
	}
	
	/// <summary>
	/// Wird genutzt, um alle ClientSessions mit ihren Location- und LockSession- Informationen
	/// zurückzugeben.
	/// Eine ClientSession besitzt mindestens das Stammobjekt ClientSessionData und die Liste der Locksessions
	/// innerhalb der entsprechende Session
	/// </summary>
	[Serializable]
	public class ClientSession: IEnumerable, ICollection
	{
		private ClientSessionData		myData;
		private ArrayList						innerList							= new ArrayList();
		/// <summary>
		/// With the default ActiveLockSessions, enumeration and Count leave out deactivated entries
		/// until the filter is changed.
		/// </summary>
		private LockSessionFilter		enumerationFilter			= LockSessionFilter.ActiveLockSessions;

		internal ArrayList InnerList
		{
			get{ return innerList; }
		}

		#region Properties		
		///<summary>Grunddaten der SessionData</summary>
		public ClientSessionData Data {
			get {return myData;}
			set {myData=value;}
		}

		/// <summary>
		/// Gibt die SessionId der ClientSession
		/// </summary>
		public Guid	SessionId
		{
			get
			{
				// Throws NullReferenceException while Data is null.
				return this.Data.SessionId;
			}
		}

		/// <summary>
		/// Definiert, wie die Enumeration arbeiten wird.
		/// </summary>
		public LockSessionFilter EnumerationFilter
		{
			get
			{
				return enumerationFilter;
			}
			set
			{
				enumerationFilter = value;
			}
		}
		#endregion


		/// <summary>
		/// Erstellt eine ClientSession und legt die übergebenen ClientSessionValues dafür an.
		/// </summary>
		/// <param name="yData">Die Grunddaten der ClientSession</param>
		public ClientSession(ClientSessionData yData)
		{
			myData=yData;
		}

		/// <summary>
		/// Fügt der ClientSession einen neuen LockSession- Eintrag hinzu
		/// </summary>
		/// <param name="yLockSession">Das Locksessionobjekt, das der SessionData zugefügt werden soll</param>
		/// <returns>Der neue Index</returns>
		public int Add(LockSession yLockSession)
		{
			return InnerList.Add(yLockSession);
		}

		/// <summary>
		/// Entfernt alle LockSessions
		/// </summary>
		public void ClearLockSessions()
		{
			InnerList.Clear();
		}

		/// <summary>
		/// Ermittelt Informationen über eine bestimmten LockSession an angegebenem Index
		/// </summary>
		/// <param name="yIndex">Der gewünschte Dateneintrag im Index</param>
		public LockSession this[int yIndex]
		{
			get 
			{
				// The index refers to the unfiltered list, whatever EnumerationFilter is set to.
				return (LockSession) InnerList[yIndex];
			}
		}
		
		/// <summary>
		/// Ermittelt Informationen über eine bestimmten LockSession mit dem angegebenem Namen
		/// </summary>
		/// <param name="yLockSessionName">Der Name der LockSession</param>
		public LockSession this[string yLockSessionName]
		{
			get 
			{
				LockSession lS = null;
				foreach (LockSession aLS in InnerList)
				{
					// Case-insensitive match by upper-casing, and the first match wins. Returns
					// null if none matches; a null name throws.
					if (aLS.LockSessionName.ToUpper().Equals(yLockSessionName.ToUpper()))
					{
						lS = aLS;
						break;
					}
				}
				return lS;
			}
		}
		
		/// <summary>See <see cref="IEnumerable.GetEnumerator"/>.</summary>
		public IEnumerator GetEnumerator()
		{
			// The enumerator reads the list and the filter live, so changing either during
			// enumeration changes what it yields.
			return new ClientSessionEnumerator(this);
		}
		
		/// <summary>See <see cref="ICollection.CopyTo"/>.</summary>
		public void CopyTo(Array array, int index)
		{
			// Copies only the entries that EnumerationFilter lets through, so exactly Count items
			// are written.
			foreach(object oLS in this)
			{
				array.SetValue(oLS, index++);
			}
		}
		
		/// <summary>See <see cref="ICollection.IsSynchronized"/>.</summary>
		public bool IsSynchronized
		{
			get
			{
				return InnerList.IsSynchronized;
			}
		}

		/// <summary>
		/// Gibt die Anzahl aller LockSession- Einträge zurück, 
		/// die mit EnumerationFilter=NoFiltering kommen.
		/// </summary>
		public int NonFilteredCount
		{
			get
			{
				return InnerList.Count;
			}
		}
		
		/// <summary>See <see cref="ICollection.Count"/>.</summary>
		public int Count
		{
			get
			{
				int count = 0;
				// Uses the same Deactivated rule as the enumerator, so Count equals the number of
				// items a foreach yields.
				if(enumerationFilter==LockSessionFilter.AllLockSessions)
				{
					count = InnerList.Count;
				}
				else
				{
					bool searchedState = false;
					switch(enumerationFilter)
					{
						case LockSessionFilter.ActiveLockSessions:
							searchedState = false;
							break;
						case LockSessionFilter.DeActiveLockSessions:
							searchedState = true;
							break;
					}
					foreach(object oLS in InnerList)
					{
						if(((LockSession) oLS).Deactivated == searchedState)
						{
							count++;
						}
					}
				}

				return count;
			}
		}
	
		/// <summary>See <see cref="ICollection.SyncRoot"/>.</summary>
		public object SyncRoot
		{
			get
			{
				return InnerList.SyncRoot;
			}
		}
	}
}
