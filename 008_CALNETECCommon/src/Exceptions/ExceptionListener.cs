using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;


namespace CALNETEC.Common.Exceptions
{

    public class ExceptionListener : MarshalByRefObject, IXmlNodeSaveableForMBRs, IXmlNodeSaveable, IExceptionListenerParent
    {
        public static event ExceptionInfoHandledEventHandler ExceptionInfoAdded;
        public static event EventHandler AcknowledgementPerformed;

        internal static void OnExceptionInfosAdded(ExceptionListener yListener, ExceptionInfo[] yExceptions)
        {
            ExceptionInfoHandledEventArgs yEvArgs = new ExceptionInfoHandledEventArgs(yListener, yExceptions);
            if (ExceptionInfoAdded != null)
                ExceptionInfoAdded(yListener, yEvArgs);
        }

        internal static void OnAcknowledgementPerformed(ExceptionListener yListener)
        {
            if (AcknowledgementPerformed != null)
                AcknowledgementPerformed(yListener, EventArgs.Empty);
        }
        
        /// <summary>
        /// Erzeugt als MBR einen extern nutzbaren ExceptionListener (der nicht dispose()'t wird). Bei MBRs führt ein Aufruf zu einer Verlängerung der Lifetime
        /// (durch den ExceptionListenerObserver der nach fester Zeit kommt).
        /// Die Lifetime des ExceptListeners beginnt sofort.
        /// </summary>
        /// <param name="yName">Name des Listeners</param>
        /// <returns>mbr ExceptionListener</returns>
        public static ExceptionListener CreateShortLivingListener(string yName)
        {
            ExceptionListener lRemExceptionListener = new ExceptionListener(yName);
            // One minute for the initial lease, the renewal on each call and the sponsor timeout,
            // so without calls or sponsoring the remote object expires after about a minute.
            lRemExceptionListener.SetLifeTimes(TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
            return lRemExceptionListener;
        }
        
        public ExceptionListener(string yName) : this()
        {
            _name = yName;
        }

        private Guid   _id = Guid.Empty;
        private string _name = string.Empty;
        private bool   _xmlNodeSaveSubListeners = true;
        /// <summary>
        /// Defaults used until SetLifeTimes is called: 20 minutes initial lease, and one minute
        /// each for renewal on call and for the sponsor timeout.
        /// </summary>
        private TimeSpan _lifeTimeInitial = TimeSpan.FromMinutes(20);
        private TimeSpan _lifeTimeRenewal = TimeSpan.FromMinutes(1);
        private TimeSpan _lifeTimeSponsorTimeOut = TimeSpan.FromMinutes(1);

        private ExceptionListener()
        {
            _name = "";
            _id = Guid.NewGuid();

            _listenerCollection = new ExceptionListenerCollection(this);
            _slotCollection = new ExceptionSlotCollection(this);
        }

        public void SetLifeTimes(TimeSpan yInitial, TimeSpan yOnRenewal, TimeSpan ySponsorTimeOut)
        {
            _lifeTimeInitial = yInitial;
            _lifeTimeRenewal = yOnRenewal;
            _lifeTimeSponsorTimeOut = ySponsorTimeOut;
        }
        internal void SetParentNotLinked(IExceptionListenerParent yParent)
        {
            _parentNotLinked = yParent;
        }
        

        private ExceptionListenerCollection _listenerCollection;
        private ExceptionSlotCollection _slotCollection;
        private ExceptionInfo _lastExceptionInfo;
        private IExceptionListenerParent _parent;
        private IExceptionListenerParent _parentNotLinked;
        private ExceptionInfo _firstExceptionInfo;
        private int _sponsorCount;
        private ILease _lease;
        private bool _leaseSponsorRegistered;
        private ISponsor _sponsor;

        internal bool _createdAsChild; //true falls als Child erzeugt wurde
        internal bool _wasImported; //true falls importiert wurde
        private static Hashtable _htDontThrowEventByThreadHashCode = new Hashtable(); //verhindert endlose Schleife bei Notification von Ack-Perform
        bool _stealthMode; //true = inaktiv (weder events noch parental writes)

        #region Properties

        /// <summary>
        /// Gibt den Name des ExceptionListeners zurück
        /// </summary>
        public string Name { get { return _name; } }

        /// <summary>
        /// Gibt die Guid des ExceptionListeners zurück
        /// </summary>
        public Guid Id { get { return _id; } }

        /// <summary>
        /// Gibt or legt fest, ob Subliste gespeichert wird. (soll false sein vor Express-Load-Connect, um Optimierungseffekt bei Lade- und gesammten Verbindungsaufbau zu erreichen)
        /// </summary>
        public bool XmlNodeSaveSubListeners
        {
            get { return _xmlNodeSaveSubListeners; }
            set { _xmlNodeSaveSubListeners = value; }
        }

        /// <summary>
        /// Gibt zurück, ob das Sponsoring aktiv ist.
        /// </summary>		
        public bool IsSponsoringActive { get { return _sponsorCount > 0; } }
        

        /// <summary>
        /// List der Kinder des ExceptionListeners
        /// </summary>
        public ExceptionListenerCollection SubExceptionListeners { get { return _listenerCollection; } }

        /// <summary>
        /// List der ExceptionSlots des ExceptionListener
        /// </summary>
        public ExceptionSlotCollection ExceptionSlots { get { return _slotCollection; } }

        /// <summary>
        /// Gibt die gesamte Anzahl der aufgetretenen Exceptions im ExceptionTree zurück
        /// </summary>
        public int VeryAllExceptionsCount
        {
            get
            {
                int lCount = 0;
                lCount += ExceptionSlots.Count;
                foreach (ExceptionListener lEL in _listenerCollection)
                    lCount += lEL.VeryAllExceptionsCount;

                return lCount;
            }
        }

        /// <summary>
        /// Gibt alle aufgetretenen Exceptions im ExceptionTree als Array zurück
        /// </summary>
        public ExceptionInfo[] VeryAllExceptions
        {
            get
            {
                // An empty tree returns an empty array, never null.
                ExceptionInfo[] lArray = new ExceptionInfo[0];
                ArrayList lExceptionList = new ArrayList();

                foreach (ExceptionSlot lSlot in _slotCollection)
                    lExceptionList.Add(lSlot.ExceptInfo);

                foreach (ExceptionListener lEL in _listenerCollection)
                    lExceptionList.AddRange(lEL.VeryAllExceptions);

                if (lExceptionList.Count > 0)
                {
                    lArray = new ExceptionInfo[lExceptionList.Count];
                    lExceptionList.CopyTo(lArray);
                }

                return lArray;
            }


        }

        /// <summary>
        /// Gibt die zuletzt aufgetretene Exception aus seinen ExceptionSlots zurück
        /// </summary>
        public ExceptionInfo LastOwnExceptionInfo
        {
            get
            {
                ExceptionInfo lReturn = null;
                ExceptionSlot lSlot = _slotCollection.LastExceptionSlot;
                if (lSlot != null)
                    lReturn = lSlot.ExceptInfo;

                ((IExceptionListenerParent)this).ActivateForRenewal();
                return lReturn;
            }
        }
        /// <summary>
        /// Gibt ExceptionInfo des erstem Fehlers zurück
        /// </summary>
        public ExceptionInfo FirstExceptionInfo
        {
            get
            {
                return _firstExceptionInfo;
            }
        }

        /// <summary>
        /// Gibt Zeit des zuletzt aufgetretenen Fehlers aus seinem ExceptionSlots zurück
        /// </summary>
        public DateTime LastOwnExceptionThrown
        {
            get
            {
                DateTime lDT = DateTime.MinValue;
                ExceptionSlot lSlot = _slotCollection.LastExceptionSlot;
                if (lSlot != null)
                    lDT = lSlot.Thrown;

                ((IExceptionListenerParent)this).ActivateForRenewal();
                return lDT;
            }
        }

        /// <summary>
        /// Gibt den letzten im ExceptionListener aufgetretene Exception zurück
        /// </summary>
        public ExceptionInfo LastExceptionInfo
        {
            get
            {
                try
                {
                    ((IExceptionListenerParent)this).ActivateForRenewal();
                    return _lastExceptionInfo;
                }
                catch (Exception ex)
                {
                    DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
                    throw;
                }
            }
        }

        /// <summary>
        /// Gibt die zeit des letzten im ExceptionListener aufgetretene Exception zurück
        /// </summary>
        public DateTime LastExceptionThrown
        {
            get
            {
                DateTime lDT = DateTime.MinValue;
                ExceptionSlot lSlot = _slotCollection.LastExceptionSlot;
                if (lSlot != null)
                {
                    // Only an own slot renews the lease; the sublistener branch returns the time
                    // of the last sublistener in order that has a last info, not the newest one.
                    lDT = lSlot.Thrown;
                    ((IExceptionListenerParent)this).ActivateForRenewal();
                }
                else
                {
                    foreach (ExceptionListener lEL in _listenerCollection)
                    {
                        if (lEL.LastExceptionInfo != null)
                        {
                            lDT = lEL.LastExceptionThrown;
                        }
                    }
                }

                return lDT;
            }
        }
        #endregion

        /// <summary>
        /// Löscht die letzt aufgetretene Exception im diesem ExceptionListener (behält sie aber in den Slots)
        /// </summary>
        public void Clear()
        {
            #region Clear LastExceptionInfo von Eltern
            // The parents only drop their last info if it is this same info by ID; a parent whose
            // last info came from another child keeps it.
            if (_lastExceptionInfo != null)
            {
                if (_parent != null)
                    _parent.ClearLastExceptionInfoIfEquals(_lastExceptionInfo);
                _lastExceptionInfo = null;
            }
            #endregion

            #region Clear FirstExceptionInfo von Eltern
            if (_firstExceptionInfo != null)
            {
                if (_parent != null)
                    _parent.ClearFirstExceptionInfoIfEquals(_firstExceptionInfo);
                _firstExceptionInfo = null;
            }
            #endregion

            // Slots and sublisteners are removed; the last and first info of the parents are only
            // cleared when they match, and they are not recomputed.
            _slotCollection.Clear();//auch hier, sonst werden die einzelnen ExceptionInfos nicht aus lokaler Liste entfernt!
            _listenerCollection.Clear();

            ((IExceptionListenerParent)this).ActivateForRenewal();
        }

        /// <summary>
        /// Erzeugt im ExceptionListener neue SubListener
        /// </summary>
        /// <param name="yName">Name des neuen SubListener</param>
        /// <returns>der neue SubListener</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public ExceptionListener NewSubListener(string yName)
        {
            ((IExceptionListenerParent)this).ActivateForRenewal();
            ExceptionListener l = SubExceptionListeners.NewSubListener(yName);
            // New sublisteners take this listener's lease times, so a short-living tree stays
            // short-living.
            l.SetLifeTimes(_lifeTimeInitial, _lifeTimeRenewal, _lifeTimeSponsorTimeOut);
            return l;
        }

        public ExceptionListener NewExceptionListenerNotLinked(string yName)
        {
            ((IExceptionListenerParent)this).ActivateForRenewal();
            ExceptionListener l = SubExceptionListeners.NewExceptionListener(yName);
            l.SetLifeTimes(_lifeTimeInitial, _lifeTimeRenewal, _lifeTimeSponsorTimeOut);
            return l;
        }


        /// <summary>
        /// Fügt Exceptions einem Exceptionlistener zu
        /// </summary>
        /// <param name="yExceptionInfo">die hinzuzufügende Exceptions</param>
        public void AddExceptionInfo(ExceptionInfo yExceptionInfo)
        {
            Hashtable lThrownExceptionPointer = new Hashtable();
            // The local function shares lThrownExceptionPointer across the main info and all its
            // siblings, so an inner exception shared between siblings is stored only once.
            void AddIntern(ExceptionInfo yEI)
            {
                ExceptionInfo[] lExceptionsToAdd = FlattenInnerExceptions(yEI, lThrownExceptionPointer);
                foreach (ExceptionInfo lExceptionToAdd in lExceptionsToAdd)
                {
                    // Each flattened info gets its own slot, but the added-event is raised with
                    // the outer info yEI each time, so one call with a chain of three raises three
                    // events carrying the same outer info.
                    _slotCollection.Add(lExceptionToAdd);
                    ((IExceptionListenerParent)this).ActivateForRenewal();
                    ((IExceptionListenerParent)this).HandleExceptionAdded(this, yEI);
                }
            }

            AddIntern(yExceptionInfo);

            // Siblings are consumed after the main info is added, so their slots come after it;
            // calling ConsumeSiblings removes them from the info, so adding the same info again
            // does not re-add them.
            List<ExceptionInfo> lSiblings = yExceptionInfo.ConsumeSiblings();
            foreach (ExceptionInfo lExceptionToAdd in lSiblings)
            {
                AddIntern(lExceptionToAdd);
            }
        }        

        /// <summary>
        /// Überprüft, ob Exceptions in diesem ExceptionListener aufgetreten sind
        /// </summary>
        /// <returns>true falls Exceptions aufgetreten sind</returns>
        public bool HasCatchedExceptions
        {
            get
            {
                // True when this listener or any linked sublistener has a last info, because
                // SetLastExceptionInfo pushes it up; wrappers and non-real infos are not counted.
                return LastExceptionInfo != null;
            }
        }

        /// <summary>
        /// Überprüft, ob Exceptions in diesem und allen darunter liegenden ExceptionListenern aufgetreten sind
        /// </summary>
        /// <returns>true falls Exceptions aufgetreten sind</returns>
        public bool HasCatchedVeryAnyExceptions
        {
            get
            {
                // Counts any slot, real or not, down to any depth.
                return HasCatchedExceptionsToLevel(int.MaxValue, false);
            }
        }

        /// <summary>
        /// Überprüft ob EXceptions bis zur yLevel-Ebene in den ExceptionListenern vorhanden sind
        /// </summary>
        /// <param name="yLevel">Ebene des ExceptionListener innerhalb eines Trees unter dem diese Methode aufgerufen wird</param>
        /// <returns>true falls insgesamt oder in mind. einem ExceptionListener Exceptions aufgetreten sind</returns>
        public bool HasCatchedExceptionsToLevel(int yLevel)
        {
            return HasCatchedExceptionsToLevel(yLevel, true);
        }

        /// <summary>
        /// Überprüft ob EXceptions bis zur yLevel-Ebene in den ExceptionListenern vorhanden sind
        /// </summary>
        /// <param name="yOnlyRealExceptions">true falls nur nach richtigen Exceptions gesucht werden soll</param>
        /// <param name="yLevel">Ebene des ExceptionListener innerhalb eines Trees unter dem diese Methode aufgerufen wird</param>
        /// <returns>true falls insgesamt oder in mind. einem ExceptionListener Exceptions aufgetreten sind</returns>
        public bool HasCatchedExceptionsToLevel(int yLevel, bool yOnlyRealExceptions)
        {
            // Sublisteners are only checked when none of the own slots counted as a caught
            // exception; yLevel 0 checks only this listener.
            bool lReturn = false;

            //bis yLevel in der Hierarchie nachschauen
            if (_slotCollection.Count > 0)
            {

                if (yOnlyRealExceptions)
                {
                    foreach (object lO in _slotCollection)
                    {
                        if (((ExceptionSlot)lO).IsRealException)
                        {
                            lReturn = true;
                            break;
                        }
                    }
                }
                else
                    lReturn = true;

                ((IExceptionListenerParent)this).ActivateForRenewal();
            }
            if (!lReturn && yLevel > 0)
            {
                foreach (object lObj in _listenerCollection)
                    lReturn = ((ExceptionListener)lObj).HasCatchedExceptionsToLevel(yLevel - 1, yOnlyRealExceptions) || lReturn;
            }

            return lReturn;
        }

        public bool HasCatchedExceptionsExcept(params Type[] yIgnoredExceptionsTypes)
        {
            return HasCatchedExceptionsToLevelExcept(int.MaxValue, yIgnoredExceptionsTypes);
        }

        public bool HasCatchedExceptionsToLevelExcept(int yLevel, params Type[] yIgnoredExceptionsTypes)
        {
            // With no ignored types an empty name list is passed, so every slot counts as a caught
            // exception.
            string[] lIgnoredTypeNames = new string[] { };
            if (yIgnoredExceptionsTypes.Length != 0)
            {
                lIgnoredTypeNames = new string[yIgnoredExceptionsTypes.Length];
                for (int i = 0; i < yIgnoredExceptionsTypes.Length; i++)
                    lIgnoredTypeNames[i] = yIgnoredExceptionsTypes[i].FullName;
            }
            return InternHasCatchedExceptionsToLevelExcept(yLevel, lIgnoredTypeNames);
        }

        private bool InternHasCatchedExceptionsToLevelExcept(int yLevel, string[] yIgnoredTypeNames)
        {
            bool lReturn = false;

            foreach (ExceptionSlot lSlot in _slotCollection)
            {
                if (!lSlot.ExceptInfo.IsTypesOrInheritsFrom(yIgnoredTypeNames))
                    lReturn = true;
            }

            // Sublisteners are only searched when no own slot passed the filter; each level lowers
            // yLevel by one until 0.
            if (!lReturn && yLevel > 0)
            {
                foreach (ExceptionListener lAsEL in _listenerCollection)
                    lReturn = lAsEL.InternHasCatchedExceptionsToLevelExcept(yLevel - 1, yIgnoredTypeNames) || lReturn;
            }
            return lReturn;
        }

        /// <summary>
        /// Prüft auf ExceptionInfos der gesuchten Typen
        /// </summary>
        public bool ContainsExceptionInfosForExceptionTypes(Type[] ySearchedTypes)
        {
            // A null type array returns false; an empty one finds nothing.
            if (ySearchedTypes != null)
            {
                bool lFound = false;
                foreach (ExceptionSlot lSlot in this.ExceptionSlots)
                {
                    foreach (Type lType in ySearchedTypes)
                    {
                        if (lSlot.ExceptInfo.TypeName.Equals(lType.FullName))
                        {
                            lFound = true;
                            break;
                        }
                    }
                    if (lFound)
                        break;
                }

                if (!lFound)
                {
                    foreach (ExceptionListener lEL in this.SubExceptionListeners)
                    {
                        if (lEL.ContainsExceptionInfosForExceptionTypes(ySearchedTypes))
                        {
                            lFound = true;
                            break;
                        }
                    }
                }
                return lFound;
            }
            return false;
        }

        /// <summary>
        /// Prüft auf ExceptionInfo des gesuchten Typs
        /// </summary>
        /// <param name="ySearchedType">Gesuchter Typ für den gesucht werden soll</param>
        /// <returns>true falls ExceptionInfo vom Typ gefunden, false anderenfalls</returns>
        public bool ContainsExceptionInfoForExceptionType(Type ySearchedType)
        {
            bool lFound = false;
            foreach (ExceptionSlot lSlot in this.ExceptionSlots)
            {
                if (lSlot.ExceptInfo.TypeName.Equals(ySearchedType.FullName))
                {
                    lFound = true;
                    break;
                }
            }

            // The sublisteners are searched even after an own slot matched; the result is the same
            // either way.
            foreach (ExceptionListener lEL in this.SubExceptionListeners)
            {
                if (lEL.ContainsExceptionInfoForExceptionType(ySearchedType))
                {
                    lFound = true;
                    break;
                }
            }
            return lFound;
        }
        
        /// <summary>
        /// Gibt ExceptionListener mit der yIndex-ten gesuchten Exception vom Typ der yEx-Exception zurück; rekursiv durchsucht
        /// </summary>
        /// <param name="yEx">Exception nach der gesucht wird</param>
        /// <param name="yIndex">der yIndex-te Auftreten der gesuchten Exception</param>
        /// <returns>gesuchter ExceptionListener, null falls alle gefundenen Exceptions kleiner yIndex sind (und die yIndex-te Exception beim letzten Aufruf übersprungen wurde)</returns>
        public ExceptionListener ProbeException(Exception yEx, int yIndex)
        {
            // Index 0 returns the listener with the first match; an index at or past the number of
            // matches returns null.
            int lToForget = yIndex;
            return this.InternProbeException(yEx, ref lToForget);
        }

        /// <summary>
        /// toForget is shared through the whole depth-first search: own slots first, then each
        /// sublistener in order, so the index counts matches across the tree. Only exact type-name
        /// matches count; subclasses do not.
        /// </summary>
        private ExceptionListener InternProbeException(Exception yEx, ref int toForget)
        {
            ExceptionListener lReturn = null;

            foreach (ExceptionSlot lSlot in this._slotCollection)
            {
                if (lSlot.ExceptInfo.TypeName.Equals(yEx.GetType().FullName))
                {
                    if (toForget > 0)
                        toForget -= 1;
                    else
                    {
                        lReturn = this;
                        break;
                    }
                }
            }
            if (lReturn == null)
            {
                foreach (ExceptionListener lEL in this._listenerCollection)
                {
                    ExceptionListener lELRet = lEL.InternProbeException(yEx, ref toForget);
                    if (lELRet != null)
                    {
                        lReturn = lELRet;
                        break;
                    }
                }
            }

            return lReturn;
        }
        #region Overrides
        /// <summary>
        /// Gibt den gesamten ExceptionTree ausgehend von diesem ExceptionListener als String zurück
        /// </summary>
        /// <returns>Text des ExceptionTree</returns>
        public override string ToString()
        {
            return this.GetTextOfExListener(0, this);
        }
        #endregion


        /// <summary>
        /// Löst eine Exception aus, falls ExceptionListener Exceptions enthält
        /// </summary>
        public void ThrowIfHasCatchedExceptions()
        {
            if (HasCatchedExceptions)
                throw new ExceptionListenerHasCatchedExceptionsException(this);
        }

        /// <summary>
        /// Throws the throw-able exceptions found in the listener's tree.
        /// </summary>
        public void TryThrowIfCanThrow()
        {
            foreach (ExceptionSlot lSlot in ExceptionSlots)
            {
                if (lSlot.CanThrow)
                {
                    lSlot.ExceptInfo.ThrowIfPossible();
                }
            }

            foreach (object lO in SubExceptionListeners)
            {
                ((ExceptionListener)lO).TryThrowIfCanThrow();
            }
        }

        /// <summary>
        /// Start das Sponsoring von ExceptionListenern (für MBRs)
        /// </summary>
        public void StartSponsoring()
        {
            // Sponsoring always starts at the root of the linked tree, so the whole tree is
            // sponsored together and counts stay equal along the chain.
            if (_parent != null)
                _parent.StartSponsoring();
            else
                InternStartSponsoring();
        }

        /// <summary>
        /// Sponsoring is reference counted; each start needs a matching stop. Only the first start
        /// creates a sponsor, and it is registered only if a lease already exists. The call
        /// recurses through all sublisteners, so each sublistener's count rises as well.
        /// </summary>
        internal void InternStartSponsoring()
        {
            _sponsorCount++;
            if (_sponsor == null)
            {
                _sponsor = new SponsorSubClass(this._name);
                if (_lease == null)
                    _lease = GetLifetimeService() as ILease;
                if (_lease != null && !_leaseSponsorRegistered)
                {
                    try
                    {
                        _lease.Register(_sponsor);
                        _leaseSponsorRegistered = true;
                    }
                    catch (Exception ex)
                    {
                        DebugLogE.WriteLine(_logChannelSponsoring, "ExceptionListener '{0}': Fehler beim Registrieren des Sponsors:\r\n{1}", _name, new ExceptionInfo(ex));
                    }

                }
            }

            SubExceptionListeners.StartSponsoringForAllListeners();
        }

        /// <summary>
        /// Stop das Sponsoring
        /// </summary>
        public void StopSponsoring()
        {
            if (_parent != null)
                _parent.StopSponsoring();
            else
                InternStopSponsoring();
        }

        /// <summary>
        /// Stoppt das Sponsoring soweit möglich
        /// </summary>
        public void EnsureStoppedSponsoring()
        {
            // Calls StopSponsoring until this listener's count reaches zero; because stop goes
            // through the root, this lowers the count of the whole linked tree.
            while (IsSponsoringActive)
                StopSponsoring();
        }
        /// <summary>
        /// The count never drops below zero; at zero the sponsor is unregistered and the lease
        /// reference dropped, so a later start creates a new sponsor and fetches the lease again.
        /// </summary>
        internal void InternStopSponsoring()
        {
            if (_sponsorCount > 0)
                _sponsorCount--;

            if (_sponsorCount <= 0 && _sponsor != null)
            {
                if (_lease != null)
                {
                    try
                    {
                        _lease.Unregister(_sponsor);
                        _leaseSponsorRegistered = false;
                    }
                    catch (Exception ex)
                    {
                        DebugLogE.WriteLine(_logChannelSponsoring, "Fehler beim Entregistrieren des Sponsors für ExceptionListener '{0}':\r\n{1}",
                            _name, new ExceptionInfo(ex));
                    }
                }

                _lease = null;
                _sponsor = null;
            }

            SubExceptionListeners.StopSponsoringForAllListeners();
        }

        ///<returns>The lease for this object</returns>
        public override object InitializeLifetimeService()
        {
            ILease lLease = base.InitializeLifetimeService() as ILease;
            // Lease times can only be set while the lease is still in its initial state;
            // afterwards the SetLifeTimes values no longer affect this object's lease.
            if (lLease != null && lLease.CurrentState == LeaseState.Initial)
            {
                _lease = lLease;
                _lease.InitialLeaseTime = _lifeTimeInitial;
                _lease.SponsorshipTimeout = _lifeTimeSponsorTimeOut;
                _lease.RenewOnCallTime = _lifeTimeRenewal;

                // Covers sponsoring started before remoting created the lease: the sponsor exists
                // but could not be registered yet, so it is registered here.
                if (_sponsorCount > 0 &&
                    _sponsor != null && !_leaseSponsorRegistered)
                {
                    try
                    {
                        _lease.Register(_sponsor);
                        _leaseSponsorRegistered = true;
                    }
                    catch (Exception ex)
                    {
                        DebugLogE.WriteLine(_logChannelSponsoring,
                            "Fehler beim Registrieren des Sponsores für den ExceptionListener '{0}'. \r\n Fehler: {1}",
                            _name, new ExceptionInfo(ex).ToString());
                    }
                }
            }
            return lLease;
        }

        private string GetTextOfExListener(int yTabulatorCount, ExceptionListener yListener)
        {
            string lPrefix = string.Empty;
            if (yTabulatorCount > 0)
                lPrefix = new string('\t', yTabulatorCount);

            StringBuilder lBuilder = new StringBuilder();
            lBuilder.AppendFormat("\r\n" + lPrefix + "Listener '{0}':\r\n", yListener.Name);

            // Depends on this listener's last info and not on yListener's, so the check for
            // sublisteners rests on their own HasCatchedExceptions. HasCatchedExceptions wrappers
            // are left out of the text, and the first info is written only at the root level.
            if (this.LastExceptionInfo != null)
            {
                foreach (ExceptionSlot lSlot in yListener.ExceptionSlots)
                {
                    if (lSlot.ExceptInfo != null)
                    {
                        if (!lSlot.ExceptInfo.IsHasCatchedExceptionsException)
                            lBuilder.Append(lSlot.ExceptInfo.ToString(yTabulatorCount, ExceptionInfo.DefaultLineWidth) + "\r\n");
                    }
                }

                foreach (ExceptionListener lEL in yListener.SubExceptionListeners)
                {
                    if (lEL.HasCatchedExceptions)
                        lBuilder.Append(GetTextOfExListener(yTabulatorCount + 1, lEL));
                }

                if (yTabulatorCount <= 0)
                    lBuilder.AppendFormat("Zuerst aufgetretene Exception: {0}", this.FirstExceptionInfo);
            }
            else
                lBuilder.Append("Keine Exception(s) aufgetreten");

            return lBuilder.ToString();
        }



        #region IXmlNodeSaveable Member

        void IXmlNodeSaveable.ReadFromXmlNode(XmlNode yNode)
        {
            _id = XmlHelper.GetAttributeValue("ID", Guid.Empty, yNode);
            _name = XmlHelper.GetAttributeValue("Name", "", yNode);

            // Existing slots are removed before reading. Sublisteners are not cleared here, and
            // the last and first info are only replaced when their nodes exist, so values from
            // before the read stay when the nodes are missing.
            _slotCollection.Clear();

            //slot
            XmlNode lSlots = XmlHelper.GetSubNode("ExceptionSlots", yNode);
            if (lSlots != null)
                ((IXmlNodeSaveable)_slotCollection).ReadFromXmlNode(lSlots);


            //listeners
            XmlNode lListeners = XmlHelper.GetSubNode("SubListeners", yNode);
            if (lListeners != null)
                ((IXmlNodeSaveable)_listenerCollection).ReadFromXmlNode(lListeners);

            //saveSubListeners
            _xmlNodeSaveSubListeners = XmlHelper.GetAttributeValue("XmlNodeSaveSubListeners", true, yNode);

            //lastthrown
            var lLast = XmlHelper.GetSubNode("LastExceptionInfo", yNode);
            if (lLast != null)
                _lastExceptionInfo = XmlHelper.CreateInstanceFromXmlNode(lLast, typeof(ExceptionInfo)) as ExceptionInfo;

            //firstthrown
            var lFirst = XmlHelper.GetSubNode("FirstExceptionInfo", yNode);
            if (lFirst != null)
                _firstExceptionInfo = XmlHelper.CreateInstanceFromXmlNode(lFirst, typeof(ExceptionInfo)) as ExceptionInfo;
        }
        void IXmlNodeSaveable.WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("ID", _id, yNode, yDocument);
            XmlHelper.SetAttributeValue("Name", _name, yNode, yDocument);

            //slot
            XmlNode lSlots = XmlHelper.EnsureSubNode("ExceptionSlots", yNode, yDocument);
            ((IXmlNodeSaveable)_slotCollection).WriteToXmlNode(lSlots, yDocument);

            //listeners
            if (_xmlNodeSaveSubListeners)
            {
                XmlNode lListeners = XmlHelper.EnsureSubNode("SubListeners", yNode, yDocument);
                ((IXmlNodeSaveable)_listenerCollection).WriteToXmlNode(lListeners, yDocument);
            }

            //saveSubListeners
            XmlHelper.SetAttributeValue("XmlNodeSaveSubListeners", _xmlNodeSaveSubListeners, yNode, yDocument);

            //lastthrown
            if (_lastExceptionInfo != null)
            {
                XmlHelper.WriteToSubNode(_lastExceptionInfo, "LastExceptionInfo", yNode, yDocument);
            }
            //firstthrown
            if (_firstExceptionInfo != null)
                XmlHelper.WriteToSubNode(_firstExceptionInfo, "FirstExceptionInfo", yNode, yDocument);
        }
        #endregion

        /// <summary>
        /// Picks the newer of the latest own slot and the latest sublistener slot by Thrown time;
        /// when both times are equal the own slot wins. Sets the last info to null when the subtree
        /// is empty.
        /// </summary>
        internal ExceptionSlot RefreshLastExceptionInfoAndReturnLatestSlot()
        {
            ExceptionSlot lSlot = _slotCollection.RefreshLastExceptionInfoAndReturnLatestSlot();
            ExceptionSlot lSlotL = _listenerCollection.RefreshLastExceptionInfoAndReturnLatestSlot();

            if (lSlotL != null)
            {
                if (lSlot == null || lSlotL.Thrown > lSlot.Thrown)
                {
                    lSlot = lSlotL;
                }
            }

            if (lSlot != null)
                _lastExceptionInfo = lSlot.ExceptInfo;
            else
                _lastExceptionInfo = null;

            return lSlot;
        }

        /// <summary>
        /// Mirror of the last-info refresh: picks the earliest Thrown time, with the own slot
        /// winning on a tie, and recurses into every sublistener so that each sublistener's first
        /// info is refreshed too.
        /// </summary>
        private ExceptionSlot RefreshFirstExceptionInfoAndReturnFirstSlot()
        {
            ExceptionSlot lSlot = _slotCollection.RefreshFirstExceptionInfoAndReturnFirstSlot();

            foreach (object lObj in _listenerCollection)
            {
                ExceptionListener lEL = (ExceptionListener)lObj;
                ExceptionSlot lSlotL = lEL.RefreshFirstExceptionInfoAndReturnFirstSlot();

                if (lSlotL != null)
                {
                    if (lSlot == null || lSlotL.Thrown < lSlot.Thrown)
                    {
                        lSlot = lSlotL;
                    }
                }

            }
            if (lSlot != null)
                _firstExceptionInfo = lSlot.ExceptInfo;
            else
                _firstExceptionInfo = null;

            return lSlot;
        }


        #region IExceptionListenerParent Member

        /// <summary>
        /// Only real exceptions that are not HasCatchedExceptions wrappers become the last info, so
        /// rethrowing a listener's own summary does not overwrite the original error. The first
        /// info is set only once, while it is still null.
        /// </summary>
        void IExceptionListenerParent.SetLastExceptionInfo(ExceptionInfo yExceptionInfo, ExceptionInfo yFirstExceptionInfo)
        {
            if (!yExceptionInfo.IsHasCatchedExceptionsException && yExceptionInfo.IsRealException)
            {
                _lastExceptionInfo = yExceptionInfo;


                if (_parent != null)
                    _parent.SetLastExceptionInfo(yExceptionInfo, yFirstExceptionInfo);

                if (this._firstExceptionInfo == null)
                    _firstExceptionInfo = yFirstExceptionInfo;
            }
        }

        /// <summary>
        /// Linking a child to a parent pushes the child's current last and first info upward at
        /// once, and a linked parent replaces the not-linked one.
        /// </summary>
        void IExceptionListenerParent.SetParentExceptionListener(IExceptionListenerParent yParent)
        {
            _parent = yParent;

            if (_lastExceptionInfo != null && _parent != null)
                _parent.SetLastExceptionInfo(_lastExceptionInfo, _firstExceptionInfo);

            if (_parent != null)
                _parentNotLinked = null;
        }

        /// <summary>
        /// Compares by ID, not by reference, so infos copied by import or XML loading still match.
        /// The call always goes on to the parent, even when nothing was cleared here.
        /// </summary>
        void IExceptionListenerParent.ClearLastExceptionInfoIfEquals(ExceptionInfo yExceptionInfo)
        {
            if (_lastExceptionInfo != null && yExceptionInfo != null && _lastExceptionInfo.ID == yExceptionInfo.ID)
            {
                _lastExceptionInfo = null;
            }
            if (_parent != null)
                _parent.ClearLastExceptionInfoIfEquals(yExceptionInfo);
        }

        void IExceptionListenerParent.ClearFirstExceptionInfoIfEquals(ExceptionInfo yExceptionInfo)
        {
            if (_firstExceptionInfo != null && yExceptionInfo != null && _firstExceptionInfo.ID == yExceptionInfo.ID)
            {
                _firstExceptionInfo = null;
            }
            if (_parent != null)
                _parent.ClearFirstExceptionInfoIfEquals(yExceptionInfo);
        }

        /// <summary>
        /// A refresh always starts at the root, which recomputes last and first over the whole tree
        /// below it.
        /// </summary>
        void IExceptionListenerParent.RefreshLastExceptionInfo()
        {
            if (_parent != null)
                _parent.RefreshLastExceptionInfo();
            else
                RefreshLastExceptionInfoAndReturnLatestSlot();
        }

        void IExceptionListenerParent.RefreshFirstExceptionInfo()
        {
            if (_parent != null)
                _parent.RefreshFirstExceptionInfo();
            else
                RefreshFirstExceptionInfoAndReturnFirstSlot();
        }

        void IExceptionListenerParent.StartSponsoring()
        {
            if (_parent != null)
                _parent.StartSponsoring();
            else
                InternStartSponsoring();
        }

        void IExceptionListenerParent.StopSponsoring()
        {
            if (_parent != null)
                _parent.StopSponsoring();
            else
                InternStopSponsoring();
        }

        /// <summary>
        /// One-way so that renewal calls up a remote parent chain do not block the caller or pass
        /// errors back to it.
        /// </summary>
        [OneWay]
        void IExceptionListenerParent.ActivateForRenewal()
        {
            // Passed up both the linked parent and the not-linked parent, so touching any listener
            // keeps the leases of every listener above it alive.
            if (_parent != null)
                _parent.ActivateForRenewal();
            if (_parentNotLinked != null)
                _parentNotLinked.ActivateForRenewal();
        }

        void IExceptionListenerParent.HandleExceptionAdded(ExceptionListener yListener, ExceptionInfo yInfo)
        {
            // Events go up to the top listener that was not created as a child; only that one
            // raises the static event, so one added info raises it once. A child whose parent link
            // is missing raises nothing.
            if (_createdAsChild)
            {
                if (_parent != null)
                    _parent.HandleExceptionAdded(yListener, yInfo);
            }
            else
            {
                //Das ist der letzte Exlistener -> event auslösen, aber nur wenn nicht im Stealth-Mode
                if (!StealthMode)
                    OnExceptionInfosAdded(yListener, new ExceptionInfo[] { yInfo });
            }
        }

        void IExceptionListenerParent.HandleAcknowledgementPerformed(ExceptionListener yListener)
        {
            if (_createdAsChild)
            {
                if (_parent != null)
                    _parent.HandleAcknowledgementPerformed(yListener);
                else if (_parentNotLinked != null)
                    _parentNotLinked.HandleAcknowledgementPerformed(yListener);
            }
            else
            {
                //Das ist der letzte Exlistener -> event auslösen
                OnAcknowledgementPerformed(yListener);
            }
        }

        #endregion

        #region IXmlNodeSaveableForMBRs

        void IXmlNodeSaveableForMBRs.ReadFromXmlString(string yXMLDocument)
        {
            XmlHelper.FillFromStringAsXmlDocument(this, yXMLDocument);
        }

        string IXmlNodeSaveableForMBRs.WriteToXmlString()
        {
            return XmlHelper.WriteToStringAsXmlDocument(this);
        }
        #endregion

        /// <summary>
        /// Entfernt alle unterlisten und löscht sie auch selbst
        /// </summary>
        public void ClearAllSubListeners()
        {
            // Each sublistener clears its own subtree before the collection itself is emptied.
            _listenerCollection.ClearAllSubListeners();
            _listenerCollection.Clear();
        }

        public void Save(TextWriter yWriter)
        {
            // The text writer's own encoding is passed to the XML writer, so the encoding declared
            // in the XML matches the file.
            yWriter.Write(XmlHelper.WriteToStringAsXmlDocument(this, yWriter.Encoding, true));
        }

        public void Save(string yFilePath)
        {
            using (TextWriter lWriter = File.CreateText(yFilePath))
                Save(lWriter);
        }

        public void Load(TextReader yReader)
        {
            string lXmlString = yReader.ReadToEnd();

            //SubListener löschen
            _listenerCollection.Clear();

            XmlHelper.FillFromStringAsXmlDocument(this, lXmlString);
        }

        public void Load(string yFilePath)
        {
            XmlDocument lDoc = new XmlDocument();
            lDoc.Load(yFilePath);
            XmlHelper.FillFromDocumentNode(this, lDoc);
        }

        /// <summary>
        /// Importiert vom ExceptionListener vorher abgefangene Fehler in "lebenden" ExceptionListener weiter. In yListener können
        /// weiterhin neue Fehler aufgetreten sein
        /// </summary>
        /// <param name="yListener">Das ExceptionObject von dem die Fehler (neu) geholt werden sollen</param>
        /// <param name="yOnlyIfExceptions">importiert nur Sublisteners, die auch Exceptions haben (false = alle importieren, auch die ohne exceptions) -> Optimierung für Express-Load-Connect.
        /// (Einlesen und Weiter-Propagieren von vielen leeren Beinden in vielen Fällen nutzlos).
        /// Es bleiben immer Referenzen im ExceptionTree des Clients erhalten, so wird auch nach dem Erreelen des Servers eine korrekte Fehlerinformation zurückgeliefert.</param>
        public void ImportFromShortLivingExceptionListener(ExceptionListener yListener, bool yOnlyIfExceptions)
        {
            ImportFromShortLivingExceptionListener(yListener, yOnlyIfExceptions, false);
        }

        /// <summary>
        /// Importiert vom ExceptionListener vorher abgefangene Fehler in "lebenden" ExceptionListener weiter. In yListener können
        /// weiterhin neue Fehler aufgetreten sein
        /// </summary>
        /// <param name="yListener">Das ExceptionObject von dem die Fehler (neu) geholt werden sollen</param>
        /// <param name="yOnlyIfExceptions">importiert nur Sublisteners, die auch Exceptions haben (false = alle importieren, auch die ohne exceptions) -> Optimierung für Express-Load-Connect.
        /// (Einlesen und Weiter-Propagieren von vielen leeren Beinden in vielen Fällen nutzlos).
        /// Es bleiben immer Referenzen im ExceptionTree des Clients erhalten, so wird auch nach dem Erreelen des Servers eine korrekte Fehlerinformation zurückgeliefert.</param>
        /// <param name="yDoNotSetParentLastException">Setzt nicht die LastException des Parent, falls zulässig, um Pseudofehler beim Speichern zu vermeiden. </param>
        public void ImportFromShortLivingExceptionListener(ExceptionListener yListener, bool yOnlyIfExceptions, bool yDoNotSetParentLastException)
        {
            try
            {
                _id = yListener.Id;
                _name = yListener.Name;
                _lastExceptionInfo = yListener.LastExceptionInfo;
                _firstExceptionInfo = yListener.FirstExceptionInfo;
                _xmlNodeSaveSubListeners = yListener.XmlNodeSaveSubListeners;
                // Marks the listener as imported; the _createdAsChild flag decides whether events
                // are passed up to the parent or raised here.
                _wasImported = true; //zum Heben des "_createdAsChild"-Flags, da importierte Listener nicht ihr Parent einbeziehen sollen. 

                // With yOnlyIfExceptions set, sublisteners and slots are only copied when the
                // source has a last exception or own slots; an empty source then keeps only its
                // id, name and flags.
                if (!yOnlyIfExceptions || this._lastExceptionInfo != null || yListener.ExceptionSlots.Count > 0)  //Sonderbehandlung für Express-Load-Connect (Effizienzsteigerung)
                {
                    this._listenerCollection.ImportFromShortLivingExceptionListenerCollection(yListener.SubExceptionListeners, yOnlyIfExceptions);
                    this._slotCollection.ImportFromOtherExceptionSlotCollection(yListener.ExceptionSlots);
                }
                // Pushes the imported last and first exception up the parent chain unless the
                // caller asked not to; SetLastExceptionInfo ignores infos that are not real
                // exceptions.
                if (!yDoNotSetParentLastException && _lastExceptionInfo != null)
                    ((IExceptionListenerParent)this).SetLastExceptionInfo(_lastExceptionInfo, _firstExceptionInfo);
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
                throw;
            }
        }

        /// <summary>
        /// Fügt den ExceptionListener an das Remote-Exlist an und leert anschließend durch die Clear-Anweisung das lokale Exlist.
        /// </summary>
        /// <param name="yRemoteListener">Das Exlist zu Write-Through-Zwecken</param>
        /// <param name="yClearAndStopSponsoringAfterwards">Clear() EnsureStoppedSponsoring</param>
        /// <returns>True, wenn ein Weiter-Propagieren von Fehlerinfos stattfand. False im gegenteiligen Falle, oder wenn kein RemoteListener angegeben wurde.</returns>
        public bool WriteToRemoteSubListenerIfHasExceptions(ExceptionListener yRemoteListener, bool yClearAndStopSponsoringAfterwards = true)
        {

            try
            {
                if (!HasCatchedExceptions)
                    return false; //leere exceptionListener werden NICHT hochgereicht.

                if (yRemoteListener != null)
                {
                    // Sponsoring keeps this listener's lease alive while the remote side reads
                    // from it during the import.
                    StartSponsoring();
                    try
                    {
                        // A sublistener is created in the remote tree and filled from this
                        // listener; the remote sublistener then holds the copied state, so this
                        // listener can be cleared afterwards.
                        ExceptionListener lSubEList = yRemoteListener.NewSubListener(Name);
                        SetLifeTimes(
                            System.TimeSpan.FromMinutes(1),
                            System.TimeSpan.FromMinutes(1),
                            System.TimeSpan.FromMinutes(1));
                        lSubEList.ImportFromShortLivingExceptionListener(
                            this,
                            true);
                        return true;
                    }
                    finally
                    {
                        StopSponsoring();
                    }
                }
                // Reached only when yRemoteListener is null; the errors are then written to the
                // debug log before Clear() discards them.
                DebugLogIfCatchedExceptions();
                return false;
            }
            finally
            {
                // Runs on every path, including the early return for an empty listener and the
                // case with no remote listener, so this listener is cleared and its
                // sponsoring fully stopped whenever yClearAndStopSponsoringAfterwards is set.
                if (yClearAndStopSponsoringAfterwards)
                {
                    Clear();
                    EnsureStoppedSponsoring();
                }
            }
        }

        /// <summary>
        /// Gibt alle Exceptions des Exceptiontree zurück, die Nachkommen von irgend einem der in yExceptionTypes übergebenen Typen sind
        /// </summary>
        /// <param name="yExceptionTypes">Exception-Typen, deren Infos zurückgegeben werden sollen</param>
        /// <returns>Gefilterte Liste von ExceptionInfos</returns>
        public ExceptionInfo[] GetCatchedExceptionInfosOfTypes(params Type[] yExceptionTypes)
        {
            ArrayList lNames = new ArrayList();
            foreach (Type lType in yExceptionTypes)
                lNames.Add(lType.FullName);

            string[] lNameArray = lNames.ToArray(typeof(string)) as string[];

            ArrayList lReturn = new ArrayList();

            // VeryAllExceptions lists own slots first, then each sublistener depth first, so the
            // result keeps that order.
            foreach (ExceptionInfo lEI in VeryAllExceptions)
            {
                if (lEI.IsTypesOrInheritsFrom(lNameArray))
                    lReturn.Add(lEI);
            }

            return lReturn.ToArray(typeof(ExceptionInfo)) as ExceptionInfo[];
        }
        /// <summary>
        /// Gibt eine Liste von MessageStrings zurück in der für jede ExceptionInfo im Tree genau ein Eintrag mit allen inneren Fehlermeldungen enthalten ist
        /// </summary>
        /// <param name="yExceptionTypes">Exception-Typen, deren Meldungen zurückgegeben werden sollen</param>
        /// <returns>Gefilterte Liste von Messages</returns>
        public string[] GetMessagesOfCatchedExceptionInfosOfTypes(params Type[] yExceptionTypes)
        {
            ArrayList lReturn = new ArrayList();

            foreach (ExceptionInfo lEI in this.GetCatchedExceptionInfosOfTypes(yExceptionTypes))
            {
                string lMessage = lEI.MessageRecursive;
                // Infos whose recursive message is empty are left out.
                if (lMessage != string.Empty)
                    lReturn.Add(lMessage);
            }

            return lReturn.ToArray(typeof(string)) as string[];
        }

        /// <summary>
        /// Gibt eine Liste von MessageStrings zurück in der für jede ExceptionInfo im Tree genau ein Eintrag mit allen inneren Fehlermeldungen enthalten ist
        /// </summary>
        /// <param name="yDistinct">true falls nur einmal vorkommende Exceptionmessages zurückgegeben werden sollen</param>
        /// <returns>Liste der Messages im Tree</returns>
        public string[] GetMessagesOfCatchedExceptions(bool yDistinct)
        {
            ArrayList lExceptionMessages = new ArrayList();

            Hashtable lExceptionsChecked = new Hashtable();

            foreach (ExceptionInfo lEI in this.VeryAllExceptions)
            {
                string lMessage = lEI.MessageRecursive;
                // HasCatchedExceptions wrappers are left out; with yDistinct the first occurrence
                // of each message is kept in tree order.
                if (!lEI.IsHasCatchedExceptionsException)
                {
                    if (!yDistinct || !lExceptionsChecked.ContainsKey(lMessage))
                    {
                        lExceptionMessages.Add(lMessage);
                        if (yDistinct)
                            lExceptionsChecked[lMessage] = null;
                    }
                }
            }

            return lExceptionMessages.ToArray(typeof(string)) as string[];
        }
        /// <summary>
        /// Gibt eine Liste von MessageStrings zurück in der für jede ExceptionInfo im Tree genau ein Eintrag mit allen inneren Fehlermeldungen enthalten ist. Die Fehlermeldungen sind durch Zeilenumbrüche getrennt.
        /// </summary>
        ///<param name="yDistinct">true falls nur einmal vorkommende Exceptionmessages zurückgegeben werden sollen</param>
        /// <returns>Liste der Messages im Tree, zeilenweise getrennt</returns>
        public string GetMessagesLinesOfCatchedExceptions(bool yDistinct)
        {
            return StringHelpers.ConcatZeilen(GetMessagesOfCatchedExceptions(yDistinct), true);
        }

        /// <summary>
        /// Loggt Fehlertext, falls Exceptions aufgetreten sind
        /// </summary>
        public void DebugLogIfCatchedExceptions()
        {
            if (HasCatchedExceptions)
                DebugLogE.WriteLine("Fehler:\r\n{0}", this);
        }
        /// <summary>
        /// Loggt Fehlertext, falls Exceptions aufgetreten sind
        /// </summary>
        public void DebugLogIfCatchedExceptions(DebugLog.LogChannel yLogChannel)
        {
            if (HasCatchedExceptions)
                DebugLogE.WriteLine(yLogChannel, "Fehler:\r\n{0}", this);
        }

        /// <summary>
        /// Setzt alle Exceptions in diesem ExceptionListener und in allen SubListenern auf ausgereggelt
        /// (="alle Informationen über diese Fehler wurden and den Operator weitergegeben; er kann sie aber noch abfragen.")
        /// </summary>
        public void PerformAcknowledgeAllExceptions()
        {
            // Guards against recursion on the same thread: only the outermost call of a nested
            // acknowledge (this listener and its sublisteners) raises
            // HandleAcknowledgementPerformed, so one acknowledge of a tree raises the event once,
            // not once per listener.
            bool lDontPropagate = false;
            // The key is the hash code of the current engine thread; the static hashtable is
            // shared by all listeners, so a nested call on another listener in the same thread is
            // also silenced.
            if (_htDontThrowEventByThreadHashCode.ContainsKey(EngineThread.CurrentThread.GetHashCode()))
                lDontPropagate = true;
            else
                _htDontThrowEventByThreadHashCode[EngineThread.CurrentThread.GetHashCode()] = null;
            try
            {
                foreach (object lObj in ExceptionSlots)
                {
                    ((ExceptionSlot)lObj).ExceptInfo.Acknowledged = true;
                }
                foreach (object lObj in SubExceptionListeners)
                {
                    ((ExceptionListener)lObj).PerformAcknowledgeAllExceptions();
                }
            }
            finally
            {
                if (!lDontPropagate)
                {
                    try
                    {
                        ((IExceptionListenerParent)this).HandleAcknowledgementPerformed(this);
                    }
                    finally
                    {
                        // Removed in a finally so that an exception from the event handler does
                        // not leave the thread marked and silence every later acknowledge on it.
                        _htDontThrowEventByThreadHashCode.Remove(EngineThread.CurrentThread.GetHashCode());
                    }
                }
            }
        }

        /// <summary>
        /// Entfernt diese ExceptionListener-Instanz aus ihrem Elternobjekt, falls sie reine Öffentlichkeits-Listener ist und zuvor dort Importiert wurde, und damit nicht mehr mit der Elternwelt sondern nur noch mit dem ExceptionTree des Clients interagieren soll. Es wird intern StopSponsoring aufgerufen.
        /// </summary>
        public void RemoveIfNotLinked()
        {
            // Only a listener that has a not-linked parent is removed, and one stop of sponsoring
            // is taken back for it.
            if (_parentNotLinked != null)
            {
                _parentNotLinked.RemoveNotLinkedExceptionListener(this);
                StopSponsoring();
            }
        }
        void IExceptionListenerParent.RemoveNotLinkedExceptionListener(ExceptionListener yListener)
        {
            ((IExceptionListenerParent)_listenerCollection).RemoveNotLinkedExceptionListener(yListener);
        }

        /// <summary>
        /// Entfernt alle Selbst-und-jemals-Exception-freien Sublistener. Intern wird eine rekursive Suche geführt.
        /// </summary>
        public void ClearEmptySubListeners()
        {
            SubExceptionListeners.ClearEmptyListeners();
        }

        /// <summary>
        /// Gibt or legt fest, ob Exception im Stealth-Mode neu angelegt werden, d.h. dass im Stealth-Mode:
        ///  keine Events auslösen, keine SetParents ausführen
        /// </summary>
        public bool StealthMode
        {
            get { return _stealthMode; }
            set 
            {
                _stealthMode = value;
                // Stealth mode is pushed down to every existing sublistener; sublisteners added
                // later do not take it on here.
                foreach (ExceptionListener lExlist in this.SubExceptionListeners)
                    lExlist.StealthMode = _stealthMode;
            }
        }

        private static DebugLog.LogChannel _logChannelSponsoring = DebugLog.LogChannel.GetLogChannel("ExceptionListenerSponsoring");

        private class SponsorSubClass : ISponsor
        {
            private string _listenerName = string.Empty;

            public SponsorSubClass(string yExceptionListenerName)
            {
                _listenerName = yExceptionListenerName;
            }

            /// <summary>
            /// Each renewal asks for five minutes regardless of the lifetimes set by SetLifeTimes.
            /// </summary>
            TimeSpan ISponsor.Renewal(ILease lease)
            {
                return TimeSpan.FromMinutes(5);
            }

        }

        /// <summary>
        /// Returns the chain innermost first, then the outer info, so for A wrapping B wrapping C
        /// the order is C, B, A. The hashtable shared across one AddExceptionInfo call keeps an
        /// info that already appeared, as an inner exception or a sibling, from being returned
        /// twice, and the self-reference check stops endless recursion.
        /// </summary>
        private ExceptionInfo[] FlattenInnerExceptions(ExceptionInfo yExceptionInfo, Hashtable yHTThrownExceptions)
        {
            List<ExceptionInfo> lReturn = new List<ExceptionInfo>();
            if (yExceptionInfo.InnerExceptionInfo != null && yExceptionInfo != yExceptionInfo.InnerExceptionInfo)
                if (!yHTThrownExceptions.ContainsKey(yExceptionInfo.InnerExceptionInfo))
                    lReturn.AddRange(FlattenInnerExceptions(yExceptionInfo.InnerExceptionInfo, yHTThrownExceptions));
            if (!yHTThrownExceptions.ContainsKey(yExceptionInfo))
            {
                yHTThrownExceptions[yExceptionInfo] = null;
                lReturn.Add(yExceptionInfo);
            }            
            return lReturn.ToArray();
        }        
    }

}
