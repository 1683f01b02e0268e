/*
 * Keeps a tree of exception listeners and the exceptions they record. ExceptionListenerCollection
 * holds child ExceptionListener objects, and also listeners created for it but not yet added.
 * ExceptionSlotCollection holds ExceptionSlot wrappers around ExceptionInfo objects. Both
 * implement IExceptionListenerParent: they cache a last and a first exception info and forward
 * updates, clears, sponsoring requests and notifications to their own parent, so a change made low
 * in the tree climbs toward the root. Adding a listener links this collection as its parent, while
 * removing, replacing or clearing unlinks it, and both collections can be written to and read from
 * XML nodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Remoting.Messaging;
using System.Xml;

namespace CALNETEC.Common.Exceptions
{

	#region ExceptionListener Deklaration
	/// <summary>
	/// Zusammenfassung für ExceptionListenerCollection.
	/// </summary>
	public class ExceptionListenerCollection : CollectionBaseMarshalByRef, IXmlNodeSaveable, IExceptionListenerParent
    {
        #region Data Fields
        /// <summary>
        /// Target of every forwarded call; while null, each forwarding method does nothing and
        /// IsSponsoringActive reports false.
        /// </summary>
        private IExceptionListenerParent _parent;
		/// <summary>
		/// Listeners made by NewExceptionListener that report to this collection without being in
		/// List; Add moves them into List, and the sponsoring methods and RemoveEmptyListeners
		/// treat them as well.
		/// </summary>
		private ArrayList _alCreatedExceptionListenersNotInCollection = new ArrayList();
	    /// <summary>
	    /// Cached at this level by SetLastExceptionInfo and
	    /// RefreshLastExceptionInfoAndReturnLatestSlot, and cleared by
	    /// ClearLastExceptionInfoIfEquals.
	    /// </summary>
	    private ExceptionInfo _lastExceptionInfo;
	    /// <summary>
	    /// Set only while still null, so the first value offered stays until
	    /// ClearFirstExceptionInfoIfEquals removes it.
	    /// </summary>
	    private ExceptionInfo _firstExceptionInfo;
        #endregion
        #region Constructors
        internal ExceptionListenerCollection(IExceptionListenerParent yParent)
		{
			_parent = yParent;
		}
		public ExceptionListenerCollection()
		{
		}
        #endregion

        #region Public Properties
        /// <summary>
        /// Shortcut for the first match, the same as this[yName, 0].
        /// </summary>
        new public ExceptionListener this[string yName]
		{
			get
			{
				return this[yName,0];
			}
		}

		/// <summary>
		/// Compares upper-cased names and skips yIndex earlier matches. With listeners "a", "A" and
		/// "b", this["a", 1] returns "A". If there are too few matches the result is null, and a
		/// negative index returns the first match because cnt &gt; 0 fails.
		/// </summary>
		public new ExceptionListener this[string yName,int yIndex]
		{
			get
			{
				ExceptionListener resp = null;
				int cnt = yIndex;
				foreach (ExceptionListener tmpListener in List)
				{
					if (tmpListener.Name.ToUpper().Equals(yName.ToUpper()))
					{
						if (cnt > 0)
						{
							cnt--;
						}
						else
						{
							resp = tmpListener;
							break;
						}
					}
				}
				return resp;
			} // END get
		}
		#endregion

		#region Operations

		#region ExceptionListenerCollection.StartSponsoringForAllListeners()
		public void StartSponsoringForAllListeners()
		{
		    // Runs under SyncRoot; an exception from any listener is logged, and the listeners
		    // after it in this call are skipped.
		    lock (this.SyncRoot) {
				try
				{
					foreach (ExceptionListener tmpListener in this.ToArray())
					{
						if (tmpListener != null)
						{
							tmpListener.InternStartSponsoring();
						}
					}
                    // Pending listeners are started too, so they match the linked ones when Add
                    // later moves them into List.
                    foreach (ExceptionListener tmpListener2 in _alCreatedExceptionListenersNotInCollection)
                    {
                        tmpListener2.InternStartSponsoring();
                    }
                }
				catch(Exception ex)
				{
					DebugLogE.WriteLine("Fehler:\r\n{0}",new ExceptionInfo(ex));
				}
			}
        } // END StartSponsoringForAllListeners()
		#endregion
		#region ExceptionListenerCollection.StopSponsoringForAllListeners()
		public void StopSponsoringForAllListeners()
		{
		    // Mirrors StartSponsoringForAllListeners: same lock, same coverage of linked and
		    // pending listeners, and the same log-and-stop on an exception.
		    lock (this.SyncRoot) {
				try
				{
					foreach (ExceptionListener tmpListener in this.ToArray())
					{
						if (tmpListener != null)
						{
							tmpListener.InternStopSponsoring();
						}
					}
				    foreach (ExceptionListener tmpListener2 in _alCreatedExceptionListenersNotInCollection) {
				        tmpListener2.InternStopSponsoring();
				    }
                }
				catch(Exception ex)
				{
					DebugLogE.WriteLine("Fehler:\r\n{0}",new ExceptionInfo(ex));
				}
			}
		} // END StopSponsoringForAllListeners()
		#endregion
		#region ExceptionListenerCollection.Add(ExceptionListener...)
		/// <summary>
		/// Returns the index in List, or -1 for null, which is only logged as a warning together
		/// with the current stack trace.
		/// </summary>
		public int Add(ExceptionListener yListener)
		{
			if (yListener == null)
			{
				DebugLogW.WriteLine("ES WURDE NULL als Exceptionlistener der ExceptionListenerCollection hinzugefügt!\r\n{0}",Environment.StackTrace);
				return -1;
			}
		    lock (SyncRoot) {
		        ((IExceptionListenerParent)yListener).SetParentExceptionListener(this);
		        bool wasCreatedInThisCollection = false;
		        // A listener taken from the pending list got its sponsoring state when it was
		        // created. Only other listeners are started or stopped here to match
		        // IsSponsoringActive.
		        if (_alCreatedExceptionListenersNotInCollection.Contains(yListener))
		        {
		            wasCreatedInThisCollection = true;
		            _alCreatedExceptionListenersNotInCollection.Remove(yListener);
		        }
		        else
		        {
		            if (IsSponsoringActive && !yListener.IsSponsoringActive)
		            {
		                yListener.InternStartSponsoring();
		            }
		            if (!IsSponsoringActive && yListener.IsSponsoringActive)
		            {
		                yListener.InternStopSponsoring();
		            }
		        }
		        int retVal = List.Add(yListener);
		        // Only for a listener moved in from the pending list: it inherits StealthMode when
		        // the owner is an ExceptionListener. Unless it is in stealth mode, all its
		        // exceptions are then announced through OnExceptionInfosAdded.
		        if (wasCreatedInThisCollection && _parent is ExceptionListener)
		        {
		            yListener.StealthMode = ((ExceptionListener) _parent).StealthMode;
		        }
		        if (wasCreatedInThisCollection && !yListener.StealthMode)
		        {
		            ExceptionListener.OnExceptionInfosAdded(yListener, yListener.VeryAllExceptions);
		        }
		        return retVal;
		    }
		}
        #endregion
        #region NewSubListener und NewExceptionListener
        /// <summary>
        /// Created and inserted at once through Add. Because it is not pending, Add aligns its
        /// sponsoring state.
        /// </summary>
        public ExceptionListener NewSubListener(string yName)
        {
            ExceptionListener listener = new ExceptionListener(yName);
            listener._createdAsChild = true;
            Add(listener);
            return listener;
        }
        /// <summary>
        /// Not inserted into List. The listener is held in the pending list and linked with
        /// SetParentNotLinked, and sponsoring starts right away if active. A later Add moves it in;
        /// RemoveNotLinkedExceptionListener drops it.
        /// </summary>
        public ExceptionListener NewExceptionListener(string yName)
        {
            ExceptionListener listener = new ExceptionListener(yName);
            listener._createdAsChild = true;
            if (this.IsSponsoringActive)
            {
                listener.InternStartSponsoring();
            }
            lock (this.SyncRoot)
            {
                _alCreatedExceptionListenersNotInCollection.Add(listener);
            }
            listener.SetParentNotLinked(this);
            return listener;
        }
        /// <summary>
        /// Does nothing when the listener is not pending.
        /// </summary>
        void IExceptionListenerParent.RemoveNotLinkedExceptionListener(ExceptionListener yListener) {
            lock (SyncRoot) {
                if (_alCreatedExceptionListenersNotInCollection.Contains(yListener))
                {
                    _alCreatedExceptionListenersNotInCollection.Remove(yListener);
                }
            }
        }
        #endregion


		#region ExceptionListenerCollection.RefreshLastExceptionInfoAndReturnLatestSlot()
		/// <summary>
		/// Asks each child to refresh and keeps the slot with the latest Thrown. Because only a
		/// strictly later time replaces the current pick, the earlier listener wins a tie.
		/// _lastExceptionInfo becomes that slot's info, or null when no child returns a slot;
		/// _firstExceptionInfo is left as it is.
		/// </summary>
		internal ExceptionSlot RefreshLastExceptionInfoAndReturnLatestSlot()
		{
			ExceptionSlot resp = null;
		    foreach (ExceptionListener tmpListener in this)
		    {
				ExceptionSlot tmpSlot = tmpListener.RefreshLastExceptionInfoAndReturnLatestSlot();
				if (tmpSlot != null)
				{
					if (resp == null || tmpSlot.Thrown > resp.Thrown)
					{
						resp = tmpSlot;
					}
				}
			}
			if (resp != null)
			{
				_lastExceptionInfo = resp.ExceptInfo;
			}
			else
			{
				_lastExceptionInfo = null;
			}
			return resp;
		}
        #endregion

        #region ExceptionListenerCollection.ImportFromShortLivingExceptionListenerCollection...
        /// <summary>
        /// Re-creates each listener of the other collection as a new sub-listener with the same
        /// name, then imports its content. With yOnlyIfExceptions true, listeners without caught
        /// exceptions are skipped.
        /// </summary>
        public void ImportFromShortLivingExceptionListenerCollection(ExceptionListenerCollection yListenerCollection, bool yOnlyIfExceptions)
        {
            foreach (ExceptionListener tmpListener in yListenerCollection)
            {
                if (tmpListener.HasCatchedExceptions || !yOnlyIfExceptions)
                {
                    ExceptionListener myListener = this.NewSubListener(tmpListener.Name);
                    myListener.ImportFromShortLivingExceptionListener(tmpListener, yOnlyIfExceptions, true);
                }
            }
        }
        #endregion

		#region ExceptionListenerCollection.RemoveEmptyListeners()
		/// <summary>
		/// After a Remove, i is decremented so that the element that moved into the freed index is
		/// checked next. The pending list is pruned the same way.
		/// </summary>
		public void RemoveEmptyListeners()
		{
			for (int i = 0; i < this.Count; i++)
			{
				ExceptionListener listener = this[i] as ExceptionListener;
				if (listener != null)
				{
					if (!listener.HasCatchedExceptions)
					{
						this.Remove(listener);
						i--;
					}
				}
			}
		    for (int i = 0; i < _alCreatedExceptionListenersNotInCollection.Count; i++) {
		        ExceptionListener listener = _alCreatedExceptionListenersNotInCollection[i] as ExceptionListener;
		        if (listener != null) {
		            if (!listener.HasCatchedExceptions) {
		                _alCreatedExceptionListenersNotInCollection.Remove(listener);
		                i--;
		            }
		        }
		    }
		}
		#endregion
        #endregion

        #region Properties von Parent
        void IExceptionListenerParent.SetLastExceptionInfo(ExceptionInfo yExceptionInfo, ExceptionInfo yFirstExceptionInfo)
        {
            // Only real exceptions that are not the "has caught exceptions" kind update the cache
            // and travel upward; any other info is dropped here without forwarding.
            if (!yExceptionInfo.IsHasCatchedExceptionsException && yExceptionInfo.IsRealException)
            {
                _lastExceptionInfo = yExceptionInfo;
                if (_firstExceptionInfo == null)
                {
                    _firstExceptionInfo = yFirstExceptionInfo;
                }
                if (_parent != null)
                {
                    _parent.SetLastExceptionInfo(yExceptionInfo, yFirstExceptionInfo);
                }
            }
        }

        /// <summary>
        /// When relinking, the cached last and first info are pushed to the new parent, so its
        /// cache covers this subtree's exceptions.
        /// </summary>
        void IExceptionListenerParent.SetParentExceptionListener(IExceptionListenerParent yParent)
        {
            _parent = yParent;
            if (_lastExceptionInfo != null && _parent != null)
            {
                _parent.SetLastExceptionInfo(_lastExceptionInfo,_firstExceptionInfo);
            }
        }
        public bool IsSponsoringActive
        {
            get
            {
                return _parent != null && _parent.IsSponsoringActive;
            }
        }
        #endregion

        #region Operationen von Parent
        /// <summary>
        /// Matches by ID, not by reference, and forwards upward whether or not anything matched
        /// here.
        /// </summary>
        void IExceptionListenerParent.ClearLastExceptionInfoIfEquals(ExceptionInfo yExceptionInfo)
        {
            if (_lastExceptionInfo != null && yExceptionInfo != null && _lastExceptionInfo.ID == yExceptionInfo.ID)
            {
                _lastExceptionInfo = null;
            }
            if (_parent != null)
            {
                _parent.ClearLastExceptionInfoIfEquals(yExceptionInfo);
            }
        }
        /// <summary>
        /// Same ID rule as for the last info, applied to the first info, and also forwarded
        /// unconditionally.
        /// </summary>
        void IExceptionListenerParent.ClearFirstExceptionInfoIfEquals(ExceptionInfo yExceptionInfo)
        {
            if (_firstExceptionInfo != null && yExceptionInfo != null && _firstExceptionInfo.ID == yExceptionInfo.ID)
            {
                _firstExceptionInfo = null;
            }
            if (_parent != null)
            {
                _parent.ClearFirstExceptionInfoIfEquals(yExceptionInfo);
            }
        }
        /// <summary>
        /// This method, and the ones after it down to HandleAcknowledgementPerformed, only forward
        /// to the parent when one is set.
        /// </summary>
        void IExceptionListenerParent.RefreshLastExceptionInfo()
        {
            if (_parent != null)
            {
                _parent.RefreshLastExceptionInfo();
            }
        }
	    void IExceptionListenerParent.RefreshFirstExceptionInfo()
	    {
	        if (_parent != null)
	        {
	            _parent.RefreshFirstExceptionInfo();
	        }
	    }
        void IExceptionListenerParent.StartSponsoring()
        {
            if (_parent != null)
            {
                _parent.StartSponsoring();
            }
        }
        void IExceptionListenerParent.StopSponsoring()
        {
            if (_parent != null)
            {
                _parent.StopSponsoring();
            }
        }
        /// <summary>
        /// OneWay makes the remoting caller not wait for this forward to finish.
        /// </summary>
        [OneWay]
        void IExceptionListenerParent.ActivateForRenewal()
        {
            if (_parent != null)
            {
                _parent.ActivateForRenewal();
            }
        }
        void IExceptionListenerParent.HandleExceptionAdded(ExceptionListener yListener, ExceptionInfo yInfo)
        {
            if (_parent != null)
            {
                _parent.HandleExceptionAdded(yListener, yInfo);
            }
        }
        void IExceptionListenerParent.HandleAcknowledgementPerformed(ExceptionListener yListener)
        {
            if (_parent != null)
            {
                _parent.HandleAcknowledgementPerformed(yListener);
            }
        }
        #endregion

        #region Operationen der Schnittstelle IXmlNodeSaveable zum Export und Import
        /// <summary>
        /// Replaces the contents with the ExceptionListener objects read from the node and ignores
        /// other types. Clear runs OnBeforeClear for the old listeners. base.Add bypasses this
        /// class's Add, so the read listeners get no parent link and no sponsoring alignment here.
        /// </summary>
        void IXmlNodeSaveable.ReadFromXmlNode(XmlNode yNode)
        {
            object[] objectsReadFromNode = XmlHelper.ReadArrayOfXmlNodeSaveableFromXmlNode(yNode);
            this.Clear();
            foreach (object tmpObject in objectsReadFromNode)
            {
                if (tmpObject is ExceptionListener)
                {
                    base.Add(tmpObject);
                }
            }
        }
        void IXmlNodeSaveable.WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            // Writes every entry of this collection through the shared XmlHelper routine,
            // mirroring ReadFromXmlNode.
            XmlHelper.WriteCollectionOfXmlNodeSaveableToXmlNode(this, yNode, yDocument);
        }
        #endregion

        #region Events der Basisklasse überschreiben
        /// <summary>
        /// Detach step shared by the remove, replace and clear hooks: it stops sponsoring on an
        /// active listener and unlinks its parent. Values that are not listeners are ignored.
        /// </summary>
        private void HandleRemove(object yValue)
		{
			ExceptionListener tmpListener = yValue as ExceptionListener;
			if (tmpListener != null)
			{
				if (tmpListener.IsSponsoringActive)
				{
					tmpListener.StopSponsoring();
				}
				((IExceptionListenerParent)tmpListener).SetParentExceptionListener(null);
			}
		}
		/// <summary>
		/// Only the outgoing value is detached; the incoming one is not linked here.
		/// </summary>
		protected override void OnBeforeSetValue(int yIndex, object yOldValue, object yNewValue)
		{
			this.HandleRemove(yOldValue);
			base.OnBeforeSetValue (yIndex, yOldValue, yNewValue);
		}
		protected override void OnBeforeRemove(object yValue)
		{
			this.HandleRemove(yValue);
			base.OnBeforeRemove (yValue);
		}
		/// <summary>
		/// Every listed listener is detached before the base class empties the list.
		/// </summary>
		protected override void OnBeforeClear()
		{
            foreach (ExceptionListener tmpListener in this)
            {
                this.HandleRemove(tmpListener);
            }
			base.OnBeforeClear ();
		}
		#endregion

        #region ClearSubListeners    
        /// <summary>
        /// The list is copied under the lock, and each listener is called outside it, so their work
        /// does not hold SyncRoot.
        /// </summary>
        public void ClearAllSubListeners()
        {
            ArrayList listCopy = null;
            lock (SyncRoot)
            {
                listCopy = new ArrayList(List);
            }
            foreach (ExceptionListener listener in listCopy)
            {
                listener.ClearAllSubListeners();
            }
        }
        /// <summary>
        /// Listeners with no caught exceptions first clear their own empty sub-listeners and are
        /// then removed. Iterating over a copy lets Remove change List during the loop.
        /// </summary>
        public void ClearEmptyListeners()
        {
            lock (SyncRoot)
            {
                ArrayList copy = new ArrayList(List);
                foreach (ExceptionListener listener in copy)
                {
                    if (!listener.HasCatchedExceptions)
                    {
                        listener.ClearEmptySubListeners();
                        Remove(listener);
                    }
                }
            }
        }
        #endregion
    }

	/// <summary>
	/// Exception whose message is built once from a listener's counts and stored in its own field.
	/// Serialization saves it under its own key, so Message survives a round trip.
	/// </summary>
	[Serializable]
	public class ExceptionListenerHasCatchedExceptionsException: Exception, System.Runtime.Serialization.ISerializable
	{
		private string _message = "";
		/// <summary>
		/// Deserialization constructor: it restores the message saved by GetObjectData under the
		/// same key.
		/// </summary>
		protected ExceptionListenerHasCatchedExceptionsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
		{
			_message = info.GetString("ExceptionListenerHasCatchedExceptionsExceptionMessage");
		}
		#region ExceptionListenerHasCatchedExceptionsException.ExceptionListenerHasCatchedExceptionsException( ... )
		/// <summary>
		/// Counts all exceptions with VeryAllExceptionsCount and the direct ones with
		/// ExceptionSlots.Count, for example "Der ExceptionListener X hat 5 Exceptions empfangen,
		/// davon 2 direkt.".
		/// </summary>
		public ExceptionListenerHasCatchedExceptionsException(ExceptionListener yListener)
		{
			_message = string.Format("Der ExceptionListener {0} hat {1} Exceptions empfangen, davon {2} direkt.",
				yListener.Name,
				yListener.VeryAllExceptionsCount,
				yListener.ExceptionSlots.Count);
		}
		#endregion
		#region ExceptionListenerHasCatchedExceptionsException.Message
		/// <summary>
		/// Returns the stored text in place of the base message.
		/// </summary>
		public override string Message
		{
			get
			{
				return _message;
			}
		}
		#endregion
		#region ExceptionListenerHasCatchedExceptionsException.GetObjectData( ... )
		/// <summary>
		/// Writes the base data first, then the message under the key the deserialization
		/// constructor reads.
		/// </summary>
		void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData (info, context);
			info.AddValue("ExceptionListenerHasCatchedExceptionsExceptionMessage", _message);
		}
        #endregion
    }
	#endregion

    #region Klasse ExceptionSlot
    /// <summary>
    /// Wraps one ExceptionInfo with a real-exception flag fixed at creation. Slots compare by their
    /// info, and a slot without info sorts first.
    /// </summary>
    public class ExceptionSlot : MarshalByRefObject, IXmlNodeSaveable, IComparable
    {
        #region Daten
        private ExceptionInfo _exceptInfo;
        /// <summary>
        /// Copies the info reference and the other slot's flag as they are, instead of reading the
        /// flag from the info again.
        /// </summary>
        internal static ExceptionSlot CreateSlotFromOther(ExceptionSlot yOtherSlot)
        {
            return new ExceptionSlot()
            {
                _exceptInfo = yOtherSlot.ExceptInfo,
                _isRealException = yOtherSlot.IsRealException
            };
        }
        #endregion

        #region Ctor
        /// <summary>
        /// The flag defaults to true and is taken from the info when there is one, so a slot with
        /// null info counts as a real exception.
        /// </summary>
        internal ExceptionSlot(ExceptionInfo yExInfo) : this()
        {
            _exceptInfo = yExInfo;
            if (_exceptInfo != null)
            {
                _isRealException = _exceptInfo.IsRealException;
            }
        }
        private ExceptionSlot()
		{
		}
        private bool _isRealException = true;
        #endregion

        #region Eigenschaften
        /// <summary>
        /// Null info gives DateTime.MinValue, so such a slot loses every "latest" comparison and
        /// wins every "earliest" one.
        /// </summary>
        public DateTime Thrown
        {
            get
            {
                if (_exceptInfo != null)
                    return _exceptInfo.Thrown;
                else
                    return DateTime.MinValue;
            }
        }
        /// <summary>
        /// False when there is no info; otherwise the info decides.
        /// </summary>
        public bool CanThrow
        {
            get
            {
                return _exceptInfo != null && _exceptInfo.CanThrow;
            }
        }

        public bool IsRealException
        {
            get
            {
                return _isRealException;
            }
        }

        public ExceptionInfo ExceptInfo
        {
            get
            {
                return _exceptInfo;
            }
        }
        #endregion

        #region IXmlNodeSaveable Implementierung
        /// <summary>
        /// Only the info is read back; _isRealException keeps its default of true.
        /// </summary>
        void IXmlNodeSaveable.ReadFromXmlNode(XmlNode yNode)
        {
            _exceptInfo = XmlHelper.CreateInstanceFromXmlNode(yNode, typeof(ExceptionInfo)) as ExceptionInfo;            
        }
        /// <summary>
        /// A slot without info writes nothing into the node.
        /// </summary>
        void IXmlNodeSaveable.WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            if (_exceptInfo != null)
            {
                ((IXmlNodeSaveable)_exceptInfo).WriteToXmlNode(yNode, yDocument);
            }
        }
        #endregion
        #region IComparable Implementierung
        /// <summary>
        /// Two slots without info are equal, and one without info sorts before one with info. An
        /// argument that is not an ExceptionSlot, null included, makes this slot compare greater.
        /// </summary>
        public int CompareTo(object obj)
        {
            ExceptionSlot info = obj as ExceptionSlot;
            if (info != null)
            {
                if (_exceptInfo == null && info._exceptInfo == null)
                {
                    return 0;
                }
                if (_exceptInfo == null)
                {
                    return -1;
                }
                return _exceptInfo.CompareTo(info._exceptInfo);
            }
			else
			{
				return 1;
			}
        }
        #endregion
    }
    #endregion
    #region Klasse ExceptionSlotCollection
    /// <summary>
    /// Ordered list of ExceptionSlot objects. It caches the last and first info and forwards parent
    /// calls the same way the listener collection does.
    /// </summary>
    public class ExceptionSlotCollection : CollectionBaseMarshalByRef, IXmlNodeSaveable,IExceptionListenerParent
    {
        #region Data Fields
	    private ExceptionInfo _lastExceptionInfo;
	    private ExceptionInfo _firstExceptionInfo;
        private IExceptionListenerParent _parent;
        #endregion
        #region Constructors
        internal ExceptionSlotCollection(IExceptionListenerParent yParent)
		{
			_parent = yParent;
		}
		public ExceptionSlotCollection()
		{
		}
        #endregion

        #region Operations
        /// <summary>
        /// Appends a slot and reports its info upward as the last one. The first info offered is
        /// the cached one, or this new info when none is cached yet. No real-exception filter is
        /// applied at this level.
        /// </summary>
        internal void Add(ExceptionInfo yExceptionInfo)
        {
            ExceptionSlot tmpSlot = new ExceptionSlot(yExceptionInfo);
            List.Add(tmpSlot);
			ExceptionInfo firstException = _firstExceptionInfo;
			if (firstException==null)
			{
				firstException = yExceptionInfo;
			}
            ((IExceptionListenerParent)this).SetLastExceptionInfo(yExceptionInfo,firstException);
        }
        /// <summary>
        /// Also resets both caches; the parent is not told.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            _lastExceptionInfo = null;
	        _firstExceptionInfo = null;
	    }

        #endregion

        #region IXmlNodeSaveable Member

        /// <summary>
        /// Replaces List with the slots read from the node; the last and first caches are not
        /// updated.
        /// </summary>
        void IXmlNodeSaveable.ReadFromXmlNode(XmlNode yNode)
        {
            this.List.Clear();
            object[] objectsReadFromNode = XmlHelper.ReadArrayOfXmlNodeSaveableFromXmlNode(yNode);
            foreach (object tmpObject in objectsReadFromNode)
            {
                if (tmpObject is ExceptionSlot)
                {
                    this.List.Add(tmpObject);
                }
            }
        }

        void IXmlNodeSaveable.WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.WriteCollectionOfXmlNodeSaveableToXmlNode(this.List,yNode,yDocument);
        }

        #endregion
        #region ExceptionSlotCollection Internas
        /// <summary>
        /// Picks the latest real slot by Thrown. A non-real slot is never picked, and on a tie the
        /// earlier slot stays. The cache and the result become null when there is no real slot.
        /// </summary>
        internal ExceptionSlot RefreshLastExceptionInfoAndReturnLatestSlot()
        {
            ExceptionSlot resp = null;
            foreach (ExceptionSlot tmpExceptionSlot in List)
            {
                if (tmpExceptionSlot != null)
                {
                    if (resp == null || tmpExceptionSlot.Thrown > resp.Thrown)
                    {
                        if (tmpExceptionSlot.IsRealException)
                        {
                            resp = tmpExceptionSlot;
                        }
                    }
                }
            }
            if (resp != null)
            {
                _lastExceptionInfo = resp.ExceptInfo;
            }
            else
            {
                _lastExceptionInfo = null;
            }
            return resp;
        }
        /// <summary>
        /// Picks the earliest slot by Thrown. Unlike the "latest" search, non-real slots count
        /// here. On a tie the earlier slot stays.
        /// </summary>
        internal ExceptionSlot RefreshFirstExceptionInfoAndReturnFirstSlot()
		{
			ExceptionSlot resp = null;
			foreach (ExceptionSlot tmpExceptionSlot in List)
			{
				if (tmpExceptionSlot != null)
				{
					if (resp == null || tmpExceptionSlot.Thrown < resp.Thrown)
					{
						resp = tmpExceptionSlot;
					}
				}
			}
			if (resp != null)
			{
				_firstExceptionInfo = resp.ExceptInfo;
			}
			else
			{
				_firstExceptionInfo = null;
			}
			return resp;
		}
	    public ExceptionInfo LastExceptionInfo
	    {
	        get
	        {
	            return _lastExceptionInfo;
	        }
	    }

        /// <summary>
        /// Last slot in list order, which need not be the one with the latest Thrown; null when the
        /// list is empty.
        /// </summary>
        internal ExceptionSlot LastExceptionSlot
        {
            get
            {
                if (this.Count > 0)
                {
                    return (ExceptionSlot)List[List.Count - 1];
                }
                return null;
            }
        }

         #endregion Internas
        /// <summary>
        /// Always overwrites the last info, while the first info is kept once it is set, and then
        /// forwards both upward.
        /// </summary>
        void IExceptionListenerParent.SetLastExceptionInfo(ExceptionInfo yExceptionInfo, ExceptionInfo yFirstExceptionInfo)
        {
            _lastExceptionInfo = yExceptionInfo;
	        if (_firstExceptionInfo == null) {
	            _firstExceptionInfo = yFirstExceptionInfo;
	        }
            if (_parent != null)
            {
                _parent.SetLastExceptionInfo(yExceptionInfo,yFirstExceptionInfo);
            }
        }

        /// <summary>
        /// The cached pair is pushed to a new parent only when a last info exists.
        /// </summary>
        void IExceptionListenerParent.SetParentExceptionListener(IExceptionListenerParent yParent)
        {
            _parent = yParent;
            if (_lastExceptionInfo != null && _parent != null)
            {
                _parent.SetLastExceptionInfo(_lastExceptionInfo,_firstExceptionInfo);
            }
        }

        bool IExceptionListenerParent.IsSponsoringActive
        {
            get
            {
                return _parent != null && _parent.IsSponsoringActive;
            }
        }

        #region IExceptionListenerParent Member


        /// <summary>
        /// Clears by ID match and always forwards the request upward.
        /// </summary>
        void IExceptionListenerParent.ClearLastExceptionInfoIfEquals(ExceptionInfo yExceptionInfo)
        {
            if (_lastExceptionInfo != null && yExceptionInfo != null && _lastExceptionInfo.ID == yExceptionInfo.ID)
            {
                _lastExceptionInfo = null;
            }
            if (_parent != null)
            {
                _parent.ClearLastExceptionInfoIfEquals(yExceptionInfo);
            }
        }
        void IExceptionListenerParent.ClearFirstExceptionInfoIfEquals(ExceptionInfo yExceptionInfo)
        {
            if (_firstExceptionInfo != null && yExceptionInfo != null && _firstExceptionInfo.ID == yExceptionInfo.ID)
            {
                _firstExceptionInfo = null;
            }
            if (_parent != null)
            {
                _parent.ClearFirstExceptionInfoIfEquals(yExceptionInfo);
            }
        }
        void IExceptionListenerParent.RefreshLastExceptionInfo()
        {
            if (_parent != null)
            {
            	_parent.RefreshLastExceptionInfo();
            }
        }
        void IExceptionListenerParent.RefreshFirstExceptionInfo()
        {
            if (_parent != null)
            {
                _parent.RefreshFirstExceptionInfo();
            }
        }
		void IExceptionListenerParent.StartSponsoring()
		{
			if (_parent != null)
			{
				_parent.StartSponsoring ();
			}
		}
		void IExceptionListenerParent.StopSponsoring()
		{
			if (_parent != null)
			{
				_parent.StopSponsoring ();
			}
		}
        [OneWay]
		void IExceptionListenerParent.ActivateForRenewal()
		{
            if (_parent != null)
            {
                _parent.ActivateForRenewal();
            }
        }
        void IExceptionListenerParent.HandleExceptionAdded(ExceptionListener yListener, ExceptionInfo yInfo)
        {
            if (_parent != null)
            {
                _parent.HandleExceptionAdded(yListener, yInfo);
            }
        }

        void IExceptionListenerParent.HandleAcknowledgementPerformed(ExceptionListener yListener)
        {
            if (_parent != null)
            {
                _parent.HandleAcknowledgementPerformed(yListener);
            }
        }

        void IExceptionListenerParent.RemoveNotLinkedExceptionListener(ExceptionListener yListener)
        {
            if (_parent != null)
            {
                _parent.RemoveNotLinkedExceptionListener(yListener);
            }
        }
        #endregion

        #region ImportFromOtherExceptionSlotCollection
        /// <summary>
        /// Appends copies of slots that have info, skipping the "has caught exceptions" kind. It
        /// then takes over the other collection's last and first info, replacing this collection's
        /// values without notifying the parent.
        /// </summary>
        public void ImportFromOtherExceptionSlotCollection(ExceptionSlotCollection ySlotCollection)
        {
            foreach (ExceptionSlot tmpSlot in ySlotCollection)
            {
                if (tmpSlot.ExceptInfo != null && !tmpSlot.ExceptInfo.IsHasCatchedExceptionsException) {
                    ExceptionSlot tmpNewSlot = ExceptionSlot.CreateSlotFromOther(tmpSlot);
                    List.Add(tmpNewSlot);
                }
            }
            _lastExceptionInfo = ySlotCollection.LastExceptionInfo;
            _firstExceptionInfo = ySlotCollection.FirstExceptionInfo;
        }
        public ExceptionInfo FirstExceptionInfo
        {
            get
            {
                return _firstExceptionInfo;
            }
        }
        #endregion
    }
    #endregion

  
}
