/*
 * Stores arbitrary objects under arbitrary keys in one Hashtable, and every public member that
 * touches the table locks its SyncRoot. Values are reached either by key or by runtime type; typed
 * lookups scan all entries in Hashtable enumeration order, not insertion order. Overwriting
 * through the indexer, type-wide replacement and removal dispose the IDisposable values they
 * displace. RemoveStateValues and Dispose also dispose IDisposable keys. Values added without a
 * key are stored under a fresh Guid.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CALNETEC.Common
{
    /// <summary>
    /// Represents a variable set of key value pairs that can be used to store session state INSIDE an application.
    /// All operations are thread safe.
    /// </summary>
    [Serializable]
    public class TypedState : MarshalByRefWithLifetimeManagement
    {
        #region Declarations

        /// <summary>
        /// Verwendete HashTable.
        /// </summary>
        private Hashtable _htState = new Hashtable();

        #endregion Declarations

        #region Construction and Destruction

        public TypedState()
        {
        }

        /// <summary>
        /// Wird vom Framework aufgerufen, wenn ein Objekt bei Dispose einen Schritt weiter in der Destruktion ist.
        /// </summary>
        protected override void Dispose(bool yInDispose)
        {
            // Base cleanup runs before the entries are disposed. The table is emptied at the end
            // but not set to null.
            base.Dispose(yInDispose);
            if (_htState != null)
            {
                // Entries are copied out first, because removing from a Hashtable while
                // enumerating it makes the enumerator throw InvalidOperationException.
                List<DictionaryEntry> eRemoveList = new List<DictionaryEntry>();
                foreach (DictionaryEntry eEntry in _htState)
                {
                    eRemoveList.Add(eEntry);
                }

                foreach (DictionaryEntry eEntry in eRemoveList)
                {
                    IDisposable eKeyDisposable = eEntry.Key as IDisposable;
                    IDisposable eValueDisposable = eEntry.Value as IDisposable;
                    // Entries with a disposable key or value are removed before being disposed;
                    // the rest go with the final Clear.
                    if (eKeyDisposable != null || eValueDisposable != null)
                    {
                        _htState.Remove(eEntry.Key);

                        if (eKeyDisposable != null)
                        {
                            eKeyDisposable.Dispose();
                        }
                        if (eValueDisposable != null)
                        {
                            eValueDisposable.Dispose();
                        }
                    }
                }
                _htState.Clear();
            }
        }
        #endregion Construction and Destruction

        #region Own Methods

        /// <summary>
        /// Zeichnet den Sync-Mechanismus auf. Unterhalb dieses Punktes sind die Operationen thread safe
        /// </summary>
        public object SyncRoot { get { return _htState.SyncRoot; } }

        /// <summary>
        /// Gibt die Anzahl der Sessionparameter im Cache zurück.
        /// </summary>
        public int Count
        {
            get
            {
                // Callers can lock SyncRoot themselves to group several calls into one step. The
                // lock is reentrant for the same thread, so these members still work inside it.
                lock (SyncRoot)
                {
                    return _htState.Count;
                }
            }
        }

        /// <summary>
        /// Richtet zu einem Objekt einen Entry im Sessioncache ein.
        /// </summary>
        /// <param name="yKey">Schlüssel des Sessioncacheentrys</param>
        /// <param name="yValue">Objekt, welches unter yKey im Cache abgelegt wird</param>
        public object this[object yKey]
        {
            get
            {
                lock (SyncRoot)
                {
                    return _htState[yKey];
                }
            }
            set
            {
                lock (SyncRoot)
                {
                    // Disposes the displaced value only when a different object replaces it, so
                    // reassigning the same instance keeps it alive. Example: this["a"] = x, then
                    // this["a"] = y, disposes x if it is IDisposable. A missing key reads as null,
                    // so nothing is disposed.
                    object eOldRestore = _htState[yKey];
                    if (eOldRestore != value)
                    {
                        IDisposable eDisposable = eOldRestore as IDisposable;
                        if (eDisposable != null)
                        {
                            eDisposable.Dispose();
                        }
                    }
                    _htState[yKey] = value;
                }
            }
        }

        public object[] GetAllKeys()
        {
            // Copying under the lock gives a snapshot that callers can iterate without holding the
            // lock.
            List<object> eResult = new List<object>();
            lock (SyncRoot)
            {
                foreach (DictionaryEntry eEntry in _htState)
                {
                    eResult.Add(eEntry.Key);
                }
            }
            return eResult.ToArray();
        }
        public object[] GetAllStateValues()
        {
            List<object> eResult = new List<object>();
            lock (SyncRoot)
            {
                foreach (DictionaryEntry eEntry in _htState)
                {
                    eResult.Add(eEntry.Value);
                }
            }
            return eResult.ToArray();
        }

        /// <summary>
        /// The is-test fails for a missing key, a stored null or another runtime type, and each of
        /// these returns yDefault. A boxed int with T = long also gives yDefault, because no
        /// numeric conversion is made.
        /// </summary>
        public T GetStateValue<T>(object yKey, T yDefault)
        {
            lock (SyncRoot)
            {
                var eResult = _htState[yKey];
                if (eResult is T)
                {
                    return (T)eResult;
                }
                else
                {
                    return yDefault;
                }
            }
        }
        public T GetStateValue<T>(object yKey) where T : class
        {
            lock (SyncRoot)
            {
                var eResult = _htState[yKey];
                if (eResult is T)
                {
                    return (T)eResult;
                }
                else
                {
                    return null;
                }
            }
        }

        public void SetStateValue(object yKey, object yValue)
        {
            lock (SyncRoot)
            {
                // Unlike the indexer, overwriting here does not dispose the previous value.
                _htState[yKey] = yValue;
            }
        }

        public void AddStateValue(object yValue)
        {
            lock (SyncRoot)
            {
                // Each call gets a new Guid key, so repeated adds pile up as separate entries,
                // reachable only through the typed and bulk methods.
                _htState[Guid.NewGuid()] = yValue;
            }
        }

        /// <summary>
        /// Afterwards at most one entry holds a value of type T, namely yValue.
        /// </summary>
        public void AddStateValueAndReplaceSameValues<T>(T yValue)
        {
            lock (SyncRoot)
            {
                // ePossibleKey starts as the first matching key in enumeration order. eFoundKey is
                // the key already holding this very instance, compared by reference. For a
                // value-type T each comparison boxes afresh, so eFoundKey stays null.
                object ePossibleKey = null;
                object eFoundKey = null;
                List<DictionaryEntry> eRemoveList = new List<DictionaryEntry>();
                foreach (DictionaryEntry eEntry in _htState)
                {
                    if (eEntry.Value is T)
                    {
                        eRemoveList.Add(eEntry);
                        if (ePossibleKey == null)
                        {
                            ePossibleKey = eEntry.Key;
                        }
                        if (eEntry.Value == (object)yValue)
                        {
                            eFoundKey = eEntry.Key;
                        }
                    }
                }

                foreach (DictionaryEntry eEntry in eRemoveList)
                {
                    // Every matching entry is removed. Disposable ones move ePossibleKey to their
                    // key and are disposed unless they are yValue itself. Example: k1 holds plain
                    // a, k2 holds disposable b, and yValue is c; both go, b is disposed and c
                    // lands under k2.
                    IDisposable eDisposable = eEntry.Value as IDisposable;
                    if (eDisposable != null)
                    {
                        ePossibleKey = eEntry.Key;
                        _htState.Remove(eEntry.Key);

                        if (eEntry.Value != (object)yValue)
                        {
                            eDisposable.Dispose();
                        }
                    }
                    else
                    {
                        _htState.Remove(eEntry.Key);
                    }
                }

                // The key chosen is the one that already held yValue, else ePossibleKey, else a
                // new Guid when no value of type T existed.
                if (eFoundKey != null)
                {
                    _htState[eFoundKey] = yValue;
                }
                else if (ePossibleKey != null)
                {
                    _htState[ePossibleKey] = yValue;
                }
                else
                {
                    _htState[Guid.NewGuid()] = yValue;
                }
            }
        }

        public T[] GetTypedStateValues<T>()
        {
            lock (SyncRoot)
            {
                // The result order follows Hashtable enumeration, not insertion order.
                List<T> eStateValues = new List<T>();
                foreach (DictionaryEntry eDictionaryEntry in _htState)
                {
                    if (eDictionaryEntry.Value is T)
                    {
                        eStateValues.Add((T)eDictionaryEntry.Value);
                    }
                }
                return eStateValues.ToArray();
            }
        }
        public T GetFirstTypedStateValue<T>() where T : class
        {
            lock (SyncRoot)
            {
                // When several values of type T exist, which one comes first is not defined; null
                // is returned when none exist.
                foreach (DictionaryEntry eDictionaryEntry in _htState)
                {
                    if (eDictionaryEntry.Value is T)
                    {
                        return (T)(eDictionaryEntry.Value);
                    }
                }
                return null;
            }
        }
        public T GetFirstTypedStateValue<T>(T yDefault)
        {
            lock (SyncRoot)
            {
                // A stored null never matches, since the is-test is false for null.
                foreach (DictionaryEntry eDictionaryEntry in _htState)
                {
                    if (eDictionaryEntry.Value is T)
                    {
                        return (T)(eDictionaryEntry.Value);
                    }
                }
                return yDefault;
            }
        }
        public void RemoveStateValues<T>()
        {
            lock (SyncRoot)
            {
                // Matches are gathered first and removed afterwards, because the table cannot
                // change while it is being enumerated.
                List<DictionaryEntry> eRemoveList = new List<DictionaryEntry>();
                foreach (DictionaryEntry eEntry in _htState)
                {
                    if (eEntry.Value is T)
                    {
                        eRemoveList.Add(eEntry);
                    }
                }

                foreach (DictionaryEntry eEntry in eRemoveList)
                {
                    IDisposable eKeyDisposable = eEntry.Key as IDisposable;
                    IDisposable eValueDisposable = eEntry.Value as IDisposable;
                    // Disposable keys and values are disposed after their entry is removed; other
                    // matches are only removed.
                    if (eKeyDisposable != null || eValueDisposable != null)
                    {
                        _htState.Remove(eEntry.Key);

                        if (eKeyDisposable != null)
                        {
                            eKeyDisposable.Dispose();
                        }
                        if (eValueDisposable != null)
                        {
                            eValueDisposable.Dispose();
                        }
                    }
                    else
                    {
                        _htState.Remove(eEntry.Key);
                    }
                }
            }
        }
        #endregion Own Methods
    }
}
