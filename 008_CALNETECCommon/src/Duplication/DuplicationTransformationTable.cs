using System;
using System.Collections;
using System.Collections.Generic;
using CALNETEC.Common.SQL.Universal;

namespace CALNETEC.Common.Duplication
{
    /// <summary>
    /// Hier wird eine Transformationstabelle gehalten, der aus alten Sharivar - Objekt zu neuem SHaririVar transformiert und
    /// ggf. zum persistieren gemerkt.
    /// Zum bequemen kopieren, wenn Datensätze bzw. die referenzierten Daten kopiert werden.
    /// 
    /// Innerhalb der Transformationsgruppe tauchen Objekte bzw. die OldID's an mehreren Stellen auf, dann kann das 2. Mal 
    /// an der selben Stelle die alte OldID zurückgeliefert werden. Damit eine schöne referenzielle Integrität erhalten bleibt.
    /// </summary>
    public class DuplicationTransformationTable : IEnumerable, IDisposable
    {
        /// <summary>
        /// Shared by all tables; holder registrations and ID notifications in this class are logged
        /// on this channel.
        /// </summary>
        internal static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("Duplication");

        #region PrivateMembers

        /// <summary>
        /// Three parallel maps that Add fills together: old ID to new object, new ID to new object,
        /// and old ID to new ID. Only Add writes them, and only Dispose clears them.
        /// </summary>
        private HashtableEx<Guid, object> _htexNewByOldID = new HashtableEx<Guid, object>();
        private HashtableEx<Guid, object> _htexNewByNewID = new HashtableEx<Guid, object>();
        private HashtableEx<Guid, Guid> _htexNewIDByOldID = new HashtableEx<Guid, Guid>();
        /// <summary>
        /// Objects to save, kept in the order they were added. Nulls and repeats are stored as
        /// given.
        /// </summary>
        private ArrayList _persistObjects = new ArrayList();

        /// <summary>
        /// Key: OldID(Wartend auf diese Id), Value: IDuplicationIDGotKnownHolder
        /// </summary>
        private HashtableEx<Guid, DuplicationIDGotKnownHolder> _htexWaitingHoldersByOldID = new HashtableEx<Guid, DuplicationIDGotKnownHolder>();
        /// <summary>
        /// Key: OldID(Wartend auf diese Id), Value: List(WaitingDataHolderHolder)
        /// </summary>
        private HashtableEx<Guid, List<WaitingDataHolderHolder>> _htexRegisteredDataHolderHolderListByWaitingOLDID = new HashtableEx<Guid, List<WaitingDataHolderHolder>>();
        /// <summary>
        /// These callbacks run once, after all holders, at the end of CheckAllRegistrations, and
        /// are then dropped.
        /// </summary>
        private List<HandleAfterAllRegistrationChecks> _listRegisteredHandler = new List<HandleAfterAllRegistrationChecks>();
        #endregion

        #region CTOR
        /// <summary>
        /// Erstellt eine neue DuplicationTransformationTable,
        /// Man sollte nicht vergessen, die Tabelle zu entsorgen.
        /// </summary>
        /// <returns></returns>
        public static DuplicationTransformationTable CreateNewDTTAndDontForgetToDispose()
        {
            // The constructor is private, so this is the only way to get a table.
            return new DuplicationTransformationTable();
        }

        private DuplicationTransformationTable()
        {
        }
        #endregion

        #region IDisposable Members: Dispose, ~DuplicationTransformationTable
        /// <summary>
        /// Vor dem Disposing wird gecheckt, ob es ungehaltene Holder gibt, diese werden in _htexWaitingHoldersByOldID geknallt.
        /// Die Objekte bekommen nicht mehr mitgeteilt, dass die ID's bekannt sind.
        /// </summary>
        ~DuplicationTransformationTable()
        {
            // Pending callbacks and holders are not run or told here; only the maps are cleared.
            // After Dispose, _disposed is true and this does nothing.
            Dispose(false);
        }
        /// <summary>
        /// Das Object wird disposed
        /// Vor dem Disposing wird gecheckt, ob es ungehaltene Holder gibt, diese werden in _htexWaitingHoldersByOldID geknallt.
        /// Die Objekte bekommen nicht mehr mitgeteilt, dass die ID's bekannt sind.
        /// </summary>
        /// <param name="yInDispose"></param>
        protected virtual void Dispose(Boolean yInDispose)
        {
            // CheckAllRegistrations calls CheckDisposed, so it must run before _disposed is set
            // below.
            if (!_disposed)
            {
                //Letzter Versuch, noch nicht gemeldete Registrierungen zu erkennen.
                if (yInDispose) { CheckAllRegistrations(); }
                //Persist-Zeugs rausknallen
                _persistObjects.Clear();
                _htexNewByNewID.Clear();
                _htexNewByOldID.Clear();
                _htexNewIDByOldID.Clear();

                //Datenholder rausknallen
                //Zuerst die DataHolder leeren
                foreach (List<WaitingDataHolderHolder> mylist in _htexRegisteredDataHolderHolderListByWaitingOLDID.ValuesToArray())
                {
                    if (mylist != null)
                    {
                        foreach (WaitingDataHolderHolder holder in mylist)
                        {
                            // Drops the references to the data holders, so a disposed table no
                            // longer keeps them reachable.
                            holder.DataHolder = null;
                        }
                        mylist.Clear();
                    }
                }
                _htexRegisteredDataHolderHolderListByWaitingOLDID.Clear();

                //Und die Holder entsorgen
                foreach (DuplicationIDGotKnownHolder holder in _htexWaitingHoldersByOldID.ValuesToArray())
                {
                    // Holders still waiting here never saw their old ID become known. They are
                    // disposed without being told a new ID.
                    if (yInDispose) { holder.Dispose(); }
                }
                _htexWaitingHoldersByOldID.Clear();

                //Zusätzliche Registrierungen knallen
                _listRegisteredHandler.Clear();

                // This is set last because CheckAllRegistrations above throws once it is true.
                _disposed = true;
            }
        }
        private bool _disposed = false;
        /// <summary>
        /// Das Object wird disposed
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Methoden

        /// <summary>
        /// Liefert die NeueId für eine alte ID
        /// Falls die alte ID noch nicht bekannt ist, wird die alteId zurückgeliefert.
        /// Zum Addieren zu einem GuidArray (ReferenzCombinaisons z.B.)
        /// </summary>
        public Guid GetNewIDByOldID(Guid yOldID)
        {
            CheckDisposed();
            // A missing entry and an entry whose new ID is Guid.Empty both fall back to the old
            // ID. For example, an unknown ID A returns A, so the result can always be added to an
            // ID list.
            Guid nId = _htexNewIDByOldID[yOldID, Guid.Empty];
            if (nId != Guid.Empty)
            {
                return nId;
            }
            return yOldID;
        }

        /// <summary>
        /// Registriert ein neues Object mit seiner neuen ID zu einer alten ID.
        /// </summary>
        public void Add(Guid yOldID, Guid yNewID, Object yNewObject)
        {
            Add(yOldID, yNewID, yNewObject, false);
        }

        /// <summary>
        /// Registriert ein neues Object mit seiner neuen ID zu einer alten ID.
        /// Ohne yOverride wird eine Exception geworfen, wenn ein Object dieses Typs zur alten ID bereits bekannt ist.
        /// </summary>
        public void Add(Guid yOldID, Guid yNewID, Object yNewObject, bool yOverride)
        {
            CheckDisposed();
            // An empty old ID is dropped: nothing is stored and no holder is told.
            if (yOldID == Guid.Empty) { return; }
            // A null object skips the duplicate check. An object of an unrelated type under the
            // same old ID also passes and replaces the earlier entry. With yOverride, all three
            // maps are overwritten.
            if (!yOverride && yNewObject != null && IsAlreadyKnown(yOldID, yNewObject.GetType()))
            {
                throw new SystemException(string.Format("Das Object mit der ID {0} und vom Typ {1} wurde bereits geclont!!!", yOldID, yNewObject.GetType().FullName));
            }
            // A null object still records the ID mapping, but IsAlreadyKnown and GetByOldID then
            // treat the old ID as unknown.
            _htexNewByOldID[yOldID] = yNewObject;
            _htexNewByNewID[yNewID] = yNewObject;
            _htexNewIDByOldID[yOldID] = yNewID;
            // This runs after the maps are written. The holder waiting on this old ID is notified
            // once and removed, so a later Add for the same ID reaches no holder.
            CallHolders(yOldID, yNewID, yNewObject);
        }

        /// <summary>
        /// Ist die OldID bereits bekannt?
        /// </summary>
        /// <param name="yOldID"></param>
        /// <returns></returns>
        public bool IsAlreadyKnown(Guid yOldID)
        {
            return IsAlreadyKnown(yOldID, null);
        }

        /// <summary>
        /// Ist ein Object mit der OldID bereits bekannt?
        /// </summary>
        /// <param name="yOldID"></param>
        /// <param name="yType"></param>
        /// <returns></returns>
        public bool IsAlreadyKnown(Guid yOldID, Type yType)
        {
            CheckDisposed();
            Boolean retbool = false;
            Object oldObj = _htexNewByOldID[yOldID];
            // A stored null object counts as not known.
            if (oldObj != null)
            {
                retbool = true;
                if (yType != null)
                {
                    Type srctype = oldObj.GetType();
                    // Types match when they are equal or when either derives from the other. With
                    // a Derived object stored, asking for Base or Derived gives true, and an
                    // unrelated type gives false.
                    if (yType != srctype
                        && !srctype.IsSubclassOf(yType)
                        && !yType.IsSubclassOf(srctype)
                        )
                    {
                        retbool = false;
                    }
                }
            }
            return retbool;
        }


        /// <summary>
        /// Registriert ein Object zur Persistierung
        /// </summary>
        public void AddObjectToPersist(Object yObject)
        {
            CheckDisposed();
            // There is no null or duplicate check, so the same object can be saved twice.
            _persistObjects.Add(yObject);
        }

        /// <summary>
        /// Registriert ein enumerierbares Object (Collection) zur Persistierung
        /// </summary>
        public void AddObjectsToPersist(IEnumerable yCollection)
        {
            CheckDisposed();
            // A null collection throws NullReferenceException here.
            foreach (Object obj in yCollection)
            {
                _persistObjects.Add(obj);
            }
        }


        /// <summary>
        /// Registriert einen DataHolder zur Transformation.
        /// </summary>
        /// <param name="yDataHolder"></param>
        public void RegisterDataHolderForGUIDTransformation(UniversalDataHolderBase yDataHolder)
        {
            CheckDisposed();
            if (yDataHolder == null) { return; }
            string dataHolderName = yDataHolder.GetType().Name;
            // Only entries with a string key and a Guid value are registered; all others are
            // skipped.
            foreach (DictionaryEntry kvp in yDataHolder.GetDataEntries())
            {
                string fieldName = kvp.Key as string;
                if (fieldName != null)
                {
                    if (kvp.Value is Guid)
                    {
                        Guid fieldValue = (Guid)kvp.Value;
                        // The holder for an old ID that is already known at this point is not
                        // notified by this call. That happens only when CheckAllRegistrations
                        // runs.
                        RegisterWaitForOldID(fieldValue, dataHolderName);
                        WaitingDataHolderHolder holder = new WaitingDataHolderHolder();
                        holder.DataHolder = yDataHolder;
                        holder.WaitingFieldName = fieldName;
                        // Calling this twice for the same data holder lists its fields twice.
                        // Guid.Empty values are listed too, although their holder is never stored.
                        List<WaitingDataHolderHolder> list = this.GetWaitingDataHolderHolderList(fieldValue);
                        list.Add(holder);
                    }
                }
            }
        }


        /// <summary>
        /// Registriert ein Objekt, welches gerne benachrichtigt werden möchte, wenn in der Zukunft die
        /// yOldID bekannt wird.
        /// </summary>
        /// <param name="yOldID">alteID</param>
        /// <param name="yDebugName">Hinweisstring, falls Debugging vom holder erwünscht ist</param>
        /// <returns>Objekt, welches die</returns>
        public IDuplicationIDGotKnownHolder RegisterWaitForOldID(Guid yOldID, string yDebugName)
        {
            CheckDisposed();

            // An empty ID gets a throwaway holder that is not stored, so it is never notified.
            if (yOldID == Guid.Empty)
            {
                DebugLogE.WriteLine(_logChannel, "DuplicationTransformationTable: KEIN HOLDER WEIL GUID EMPTY!!!({0})", yDebugName);
                return new DuplicationIDGotKnownHolder(this, yOldID, "KEIN HOLDER WEIL GUID EMPTY!!!");
            }

            // One holder per old ID is shared by all callers. A later caller's yDebugName only
            // reaches the log.
            DuplicationIDGotKnownHolder holder = _htexWaitingHoldersByOldID[yOldID];
            if (holder == null)
            {
                holder = new DuplicationIDGotKnownHolder(this, yOldID, yDebugName);
                _htexWaitingHoldersByOldID[yOldID] = holder;
                DebugLogI.WriteLine(_logChannel, "DuplicationTransformationTable: Holder für ID {0}({1}) erstellt.", yOldID.ToString(), yDebugName);
            }
            else
            {
                DebugLogI.WriteLine(_logChannel, "DuplicationTransformationTable: Holder für ID {0}({1}) ist vorhanden.", yOldID.ToString(), yDebugName);
            }
            return holder;
        }


        /// <summary>
        /// Überprüft, welche ID's bereits bekannt sind.
        /// Durchsucht die Holderliste und gibt die IsBekannt - Methode für jede bereits bekannte ID aufgerufen.
        /// Danach werden fertig bearbeitete Holder gelöscht.
        /// 
        /// Bitte danach Dispose() Aufrufen! (mindestens incl. beim letztmöglichen Zeitpunkt)
        /// </summary>
        public void CheckAllRegistrations()
        {
            CheckDisposed();
            List<Guid> donelist = new List<Guid>();
            // Finished IDs are removed after the loop, so the table is not changed while it is
            // being enumerated.
            foreach (KeyValuePair<Guid, DuplicationIDGotKnownHolder> element in _htexWaitingHoldersByOldID)
            {
                Guid OldID = element.Key;
                DuplicationIDGotKnownHolder holder = element.Value;
                if (this.ContainsOldID(OldID))
                {
                    // Resolves to the new ID. The object may be null if Add was given none.
                    Guid newID = this[OldID];
                    object newObj = this.GetByOldID(OldID, null);
                    holder.HandleIDBekannt(OldID, newID, newObj);
                    donelist.Add(OldID);
                    DebugLogI.WriteLine(_logChannel, "DuplicationTransformationTable: ID {0}({1}) ist bekanntgeworden:ID: {2}, Object: {3}", OldID, holder.DebugName, newID, newObj);
                }
                else
                {
                    DebugLogI.WriteLine(_logChannel, "DuplicationTransformationTable: ID {0}({1}) ist noch nicht bekannt.", OldID, holder.DebugName);
                }
            }
            foreach (Guid id in donelist)
            {
                _htexWaitingHoldersByOldID.Remove(id);
            }

            //Als letztes das Sonntagsgemümmel ins benachrichtigen.
            foreach (HandleAfterAllRegistrationChecks callback in _listRegisteredHandler)
            {
                callback();
            }
            _listRegisteredHandler.Clear();
        }

        /// <summary>
        /// Registrierung eines Callbackauftrages für ein Dating ganz zum Schluß, wenn alle Duplikationen abgeschlossen wurden.
        /// </summary>
        public void RegisterHandleAfterAllRegistrationChecks(HandleAfterAllRegistrationChecks yCallback)
        {
            CheckDisposed();
            _listRegisteredHandler.Add(yCallback);
        }


        /// <summary>
        /// Liefert alle zur Persistierung registrierten Objekte.
        /// </summary>
        /// <returns></returns>
        public Object[] GetObjectsToPersist()
        {
            CheckDisposed();
            // Returns a copy; objects added afterwards are not in it.
            return _persistObjects.ToArray();
        }

        /// <summary>
        /// Holt ein Object mit der Alten ID,
        /// ist in der Instanz kein Object mit der Alten Id vorhanden, ist das Resultat das DefaultObject
        /// </summary>
        /// <param name="yOldID"></param>
        /// <param name="yDefault"></param>
        /// <returns></returns>
        public Object GetByOldID(Guid yOldID, Object yDefault)
        {
            CheckDisposed();
            Object retval = _htexNewByOldID[yOldID];
            if (retval == null)
            {
                retval = yDefault;
            }
            return retval;
        }

        /// <summary>
        /// Holt ein Object mit der NeuenID
        /// ist in der Instanz keine NeueID vorhanden, ist das Resultat das DefaultObject
        /// </summary>
        /// <param name="yOldID"></param>
        /// <param name="yDefault"></param>
        /// <returns></returns>
        public Object GetByNewID(Guid yOldID, Object yDefault)
        {
            CheckDisposed();
            // The parameter is looked up in the new-ID map despite its name.
            Object retval = _htexNewByNewID[yOldID];
            if (retval == null)
            {
                retval = yDefault;
            }
            return retval;
        }

        private void CheckDisposed()
        {
            // Every public member except Dispose calls this first.
            if (_disposed) { throw new ObjectDisposedException("Die betreffende DuplicationTransformationTable wurde bereits disposed!"); }
        }
        /// <summary>
        /// Liefert die NeueId für eine alte ID
        /// Falls die alte ID noch nicht bekannt ist, wird die alteId zurückgeliefert oder Guid.Empty falls nichts zu liefern ist.
        /// </summary>
        private Guid this[Guid yOldID]
        {
            get
            {
                //Empty darf IMMER getauscht werden. Dadurch wird der Code hoffentlich einfacher.
                if (yOldID == Guid.Empty) { return Guid.Empty; }
                Guid nId = _htexNewIDByOldID[yOldID, Guid.Empty];
                if (nId != Guid.Empty)
                {
                    return nId;
                }
                return yOldID;
            }
        }

        /// <summary>
        /// Ist die aktuelle ID in der Transformationstabelle registriert ?
        /// </summary>
        /// <param name="yOldID"></param>
        /// <returns></returns>
        private bool ContainsOldID(Guid yOldID)
        {
            if (yOldID == Guid.Empty)
            {
                //Empty darf IMMER getauscht werden. Dadurch wird der Code hoffentlich einfacher.
                return true;
            }
            // Guid.Empty is never a key here, because Add ignores empty old IDs.
            return _htexNewIDByOldID.ContainsKey(yOldID);
        }

        /// <summary>
        /// Registriert ein Datenholderholderobject in einer hoffentlich schnellen HashtableEx.
        /// Wird benötigt, wenn ein DataHolder aufgerufen wird (IDBekannt) oder zum Dispose
        /// </summary>
        private List<WaitingDataHolderHolder> GetWaitingDataHolderHolderList(Guid yOLDID)
        {
            // Creates and stores an empty list on first request. Asking for an ID nobody waits on
            // therefore leaves an empty list behind until Dispose.
            List<WaitingDataHolderHolder> list = _htexRegisteredDataHolderHolderListByWaitingOLDID[yOLDID];
            if (list == null)
            {
                list = new List<WaitingDataHolderHolder>();
                _htexRegisteredDataHolderHolderListByWaitingOLDID[yOLDID] = list;
            }
            return list;
        }

        /// <summary>
        /// Pairs a data holder with the name of one of its fields that held a waited-for old ID.
        /// </summary>
        private class WaitingDataHolderHolder
        {
            private UniversalDataHolderBase _dataHolder = null;
            public string WaitingFieldName
            {
                get
                {
                    return _waitingFieldName;
                }
                set
                {
                    _waitingFieldName = value;
                }
            }
            private string _waitingFieldName = "";
            public UniversalDataHolderBase DataHolder
            {
                get
                {
                    return _dataHolder;
                }
                set
                {
                    _dataHolder = value;
                }
            }
        }

        /// <summary>
        /// Callen der Holder für ID - Registrierungsberechtigte
        /// </summary>
        private void CallHolders(Guid yOldID, Guid yNewID, Object yNewObject)
        {
            DuplicationIDGotKnownHolder holder = _htexWaitingHoldersByOldID[yOldID];
            // With no waiting holder there is nothing to notify; the maps are already updated.
            if (holder == null) { return; }

            holder.HandleIDBekannt(yOldID, yNewID, yNewObject);

            _htexWaitingHoldersByOldID.Remove(yOldID);
            return;
        }

        /// <summary>
        /// Berechtigte Holder informieren, übergibt die Infos an die UniversalDataHolder
        /// </summary>
        internal void HandleIDBekannt(Guid yOldID, Guid yNewID, Object yNewObject)
        {
            List<WaitingDataHolderHolder> list = GetWaitingDataHolderHolderList(yOldID);
            foreach (WaitingDataHolderHolder myuse in list)
            {
                Guid fieldvalueID = Guid.Empty;
                // The field is read again and rewritten only if it still holds the old ID, so a
                // value changed in the meantime is kept. For example, a field holding A becomes B
                // after Add(A, B, obj), and a second call finds B and does nothing.
                Object fieldvalue = myuse.DataHolder[myuse.WaitingFieldName];
                if (fieldvalue is Guid)
                {
                    fieldvalueID = (Guid)fieldvalue;
                }
                if (fieldvalueID == yOldID)
                {
                    myuse.DataHolder[myuse.WaitingFieldName] = yNewID;
                }
            }
            return;
        }


        #endregion

        #region Implementation of IEnumerable

        /// <summary>
        /// Liefert eine Enumeration der Objekte , die persistiert werden sollen
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            CheckDisposed();
            // Enumerates the live list. Adding objects while enumerating makes the ArrayList
            // enumerator throw InvalidOperationException.
            return _persistObjects.GetEnumerator();
        }

        #endregion

    }
}
