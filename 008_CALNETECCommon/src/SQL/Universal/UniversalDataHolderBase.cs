/*
 * Keeps a record's named field values in a data store and tracks which fields changed. It also
 * supports edit sessions, comparison and sorting, cloning, and XML and HTML output. Every read and
 * write picks the edit copy when one is open and the committed store otherwise. Field-name layouts
 * come from a structure object that _structure creates lazily through GetResponsibleStructure; by
 * default it asks the subclass Init methods. Indexer writes compare old and new values, let
 * OnDataChanging veto the write, store the value, record the field as changed and raise
 * DataWasChanged. With UpdateWithSave they then call OnUpdate. Cached XML-backed instances are
 * written back into their string fields before EndEdit, XML output and FinalizeBeforeSetRecord.
 */
using CALNETEC.Common.Exceptions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal
{
    /// <summary>
    /// DataHolder-Funktionalitäten, welche in allen (System-)DH zur Verfügung
    /// gestellt werden.
    /// </summary>
    [Serializable]
    public abstract class UniversalDataHolderBase :
        IComparable, IXmlNodeSaveable, IChangeMonitorable, ICloneImportable, ICloneable, IEditableObject
    {
        #region Events: DataWasChanged, EditBegun, EditEnding, EditEnded, EditCancelled

        #region Field _dataWasChanged

        /// <summary>
        /// Handlers are not serialized, so a deserialized holder starts with no DataWasChanged
        /// subscribers.
        /// </summary>
        [NonSerialized]
        private UniversalDataHolderDataChangedDelegate _dataWasChanged;

        #endregion

        /// <summary>
        /// Nutzen Sie dieses Event um festzustellen wann sich im DataHolder Daten geändert haben.
        /// </summary>
        public event UniversalDataHolderDataChangedDelegate DataWasChanged
        {
            // The accessors store handlers in the non-serialized field, so subscribers never
            // travel with a serialized holder.
            add { _dataWasChanged += value; }
            remove { _dataWasChanged -= value; }
        }

        #region Field _editBegun

        [NonSerialized]
        private EventHandler _editBegun;

        #endregion

        /// <summary>
        /// Raised by BeginEdit, and only when it creates a new edit copy.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public event EventHandler EditBegun
        {
            add { _editBegun += value; }
            remove { _editBegun -= value; }
        }

        #region Field _editEnding

        [NonSerialized]
        private CancelEventHandler _editEnding;

        #endregion

        /// <summary>
        /// Raised by EndEdit before anything is written back. A handler that sets Cancel keeps the
        /// edit copy open and unwritten, and EditEnded is then not raised.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public event CancelEventHandler EditEnding
        {
            add { _editEnding += value; }
            remove { _editEnding -= value; }
        }

        #region Field _editEnded

        [NonSerialized]
        private EventHandler _editEnded;

        #endregion

        /// <summary>
        /// Raised after the edit copy has been written into the committed store and the
        /// changed-fields store has ended its edit.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public event EventHandler EditEnded
        {
            add { _editEnded += value; }
            remove { _editEnded -= value; }
        }

        #region Field _editCancelled

        [NonSerialized]
        private EventHandler _editCancelled;

        #endregion

        /// <summary>
        /// Raised by CancelEdit only when an edit copy existed and was discarded.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public event EventHandler EditCancelled
        {
            add { _editCancelled += value; }
            remove { _editCancelled -= value; }
        }

        #endregion

        #region fields

        private static IClientSideAtSerializationUniversalDataHolderContextProvider _clientSideContextProvider;
        private static IServerSideAtPersistationUniversalDataHolderContextProvider _serverSideContextProvider;

        /// <summary>
        /// Static, so one provider is shared by every holder instance of every subclass in the
        /// process.
        /// </summary>
        public static IClientSideAtSerializationUniversalDataHolderContextProvider ClientSideContextProvider
        {
            get { return _clientSideContextProvider; }
            set { _clientSideContextProvider = value; }
        }

        public static IServerSideAtPersistationUniversalDataHolderContextProvider ServerSideContextProvider
        {
            get { return _serverSideContextProvider; }
            set { _serverSideContextProvider = value; }
        }

        /// <summary>
        /// GetOrderFieldNamesByTagName compares against this value after uppercasing its argument,
        /// so any letter case of the tag selects the equals-field names.
        /// </summary>
        public const string OrderTagNameUseEqualFieldNames = "USEEQUALFIELDNAMES";

        #region Field _dataHolderWasPersisted

        /// <summary>
        /// Written through the DataHolderWasPersisted setter, which also sets the before-set-record
        /// flag whenever this becomes true.
        /// </summary>
        private bool _dataHolderWasPersisted;

        #endregion

        #region Field _dataHolderWasPersistedBeforeSetRecords

        private bool _dataHolderWasPersistedBeforeSetRecords;

        #endregion

        #region Field _htStoredData

        /// <summary>
        /// Holds the committed values and is created in the constructor by the structure. While an
        /// edit is open, writes go to _currentEditedData and reach this store only on EndEdit.
        /// </summary>
        private UniversalDataHolderDataStore _htStoredData;

        #endregion

        #region Field _dataHolderContext

        /// <summary>
        /// Created on first access by DataHolderContext, and cloned or cleared by
        /// ImportFromDataHolderWithOutSubHolders.
        /// </summary>
        private UniversalDataHolderContext _dataHolderContext;

        #endregion

        #region Field _stackEditStates

        // der Stack der EditDaten brauchen wir nur, wenn wir innerhalb einer Update-EditSection
        // auch noch EditSections für eine SubGeschichte brauchen!

        private Stack _stackEditStates;

        #endregion

        #region Field __editedData

        /// <summary>
        /// The open edit copy. Non-null means InEditMode, and every read and write path prefers it
        /// over _htStoredData.
        /// </summary>
        private UniversalDataHolderDataStore _currentEditedData;

        #endregion

        #region Field _changedFieldsStore

        /// <summary>
        /// Null while nothing is tracked. Reset, EndEdit and CancelEdit set it back to null once
        /// the store reports IsCompletelyEmpty, so Changed is then false and ChangedFieldNames is
        /// empty.
        /// </summary>
        private UniversalDataHolderChangedFieldsStore _changedFieldsStore;

        #endregion

        #region Field __subDataHolders

        /// <summary>
        /// Created on demand by _subDataHolders. ImportFromDataHolder checks this raw field to tell
        /// a source that never had sub holders.
        /// </summary>
        private UniversalDataHolderBaseCollection __subDataHolders;

        #endregion

        #region Field _serializationCallbackEnsured

        /// <summary>
        /// Not serialized, so it is false again after deserialization. The next GetHashCode call
        /// then runs the store's OnDeserialization once.
        /// </summary>
        [NonSerialized]
        private bool _serializationCallbackEnsured;

        #endregion

        #region Field __logChannel

        /// <summary>
        /// Not serialized; _logChannel fetches the channel again on first use.
        /// </summary>
        [NonSerialized]
        private DebugLog.LogChannel __logChannel;

        #endregion

        #region Field _suppressChangeMonitoringCount

        /// <summary>
        /// Nesting depth of suppression sections. It is not serialized, so a deserialized holder
        /// starts with monitoring active.
        /// </summary>
        [NonSerialized]
        private int _suppressChangeMonitoringCount;

        #endregion

        #endregion

        #region Constructors, Destructors, Finalizers

        /// <summary>
        /// Reading _structure here calls the virtual GetResponsibleStructure during base
        /// construction, before any derived constructor body has run. An override must not depend
        /// on state that a derived constructor sets.
        /// </summary>
        public UniversalDataHolderBase()
        {
            _htStoredData = _structure.CreateDataStore(this);
        }

        #endregion

        #region SetEdit, EndEdit, CancelEdit, EditInternal, IsEditInternal,
        #region DataChangedEventProcessor
        #region KAND: Feldauswertungen
        /// <summary>
        /// Liefert ein Array der Feldnamen im DataHolder, die zuletzt verändert wurden.
        /// </summary>
        public string[] ChangedFieldNames
        {
            // Returns an empty array rather than null when no changes are tracked.
            get
            {
                if (_changedFieldsStore != null)
                {
                    return _changedFieldsStore.ChangedFieldNames;
                }

                return new string[0];
            }
        }
        #endregion

        #region KAND: Schreibfunktionen
        public virtual void SetFieldChanging(object yNewValue, string yFieldName)
        {
            // The old value comes from BaseGet, so it reflects the open edit copy. The result of
            // OnDataChanging is not returned to the caller.
            OnDataChanging(BaseGet(yFieldName), yNewValue, yFieldName);
        }

        public virtual void SetFieldChanged(string yFieldName)
        {
            // The store is created on the first recorded change.
            if (_changedFieldsStore == null)
            {
                _changedFieldsStore = new UniversalDataHolderChangedFieldsStore();
            }

            _changedFieldsStore.SetFieldChanged(yFieldName);

            // The event receives the store's whole ChangedFieldNames list, so subscribers see
            // every field it currently reports, not only yFieldName.
            OnDataWasChanged(ChangedFieldNames);
        }
        #endregion

        #region KAND: Änderungen zurücksetzen
        /// <summary>
        /// Setzt das DataHolder-Objekt auf unverändert zurück.
        /// Insbesondere aber ist Changed nach diesem Methoden-Aufruf auf false gesetzt.
        /// </summary>
        public virtual void ResetChangedStatus()
        {
            if (_changedFieldsStore != null)
            {
                _changedFieldsStore.ResetChangedStatus();

                // An empty store is dropped so that Changed reads false without a store.
                if (_changedFieldsStore.IsCompletelyEmpty)
                {
                    _changedFieldsStore = null;
                }
            }
        }
        #endregion

        #region KAND: Indikator Nicht Verändert
        public virtual bool Changed
        {
            // True only while a store exists and reports at least one changed field.
            get { return _changedFieldsStore != null && _changedFieldsStore.Count > 0; }
        }
        #endregion

        #region KAND: Monitoring-Suspensionen
        public void PushSuppressChangeMonitoring()
        {
            // Each push needs a matching pop; monitoring resumes only when the count returns to
            // zero.
            _suppressChangeMonitoringCount++;
        }

        public void PopSuppressChangeMonitoring()
        {
            // Surplus pops stop at zero, so an unbalanced pop cannot leave the count negative.
            if (_suppressChangeMonitoringCount > 0)
            {
                _suppressChangeMonitoringCount--;
            }
        }

        public IDisposable SuppressChangeMonitoringSection()
        {
            // Meant for a using block: construction pushes suppression and disposal pops it.
            return new MyOwnChangeMonitoringSupressor(this);
        }

        private class MyOwnChangeMonitoringSupressor : IDisposable
        {
            #region Field _parent

            private UniversalDataHolderBase _parent;

            #endregion

            public MyOwnChangeMonitoringSupressor(UniversalDataHolderBase yParent)
            {
                _parent = yParent;
                _parent.PushSuppressChangeMonitoring();
            }

            /// <summary>
            /// A section that is never disposed still pops and resets when the finalizer runs, at a
            /// time the garbage collector chooses.
            /// </summary>
            ~MyOwnChangeMonitoringSupressor()
            {
                Dispose(false);
            }

            protected virtual void Dispose(bool yInDispose)
            {
                if (_parent != null)
                {
                    _parent.PopSuppressChangeMonitoring();
                    // Leaving a section also resets the changed status, which clears marks that
                    // existed before the section began as well as those made inside it.
                    _parent.ResetChangedStatus();
                }

                // Clearing the parent makes a second Dispose, or the finalizer after Dispose, do
                // nothing. The count is therefore popped at most once per section.
                _parent = null;
            }

            #region IDisposable Members

            public void Dispose()
            {
                Dispose(true);
            }

            #endregion
        }

        #region Property ShouldSuppressChangeMonitoring

        /// <summary>
        /// Für DataHolder welche NIEMALS eine <see cref="Changed"/>-
        /// Markierung enthalten dürfen, kann diese Property überladen
        /// werden, um das Ändern der Daten ohne Markieren zu erzwingen.
        /// </summary>
        public virtual bool ShouldSuppressChangeMonitoring
        {
            get { return false; }
        }

        #endregion

        public bool IsSuppressingChangeMonitoring
        {
            // Suppression is active when a subclass forces it, or when at least one push is
            // outstanding.
            get { return ShouldSuppressChangeMonitoring || _suppressChangeMonitoringCount > 0; }
        }
        #endregion
        #endregion

        #region KAND: Änderungsüberwachung
        /// <summary>
        /// Wird implizit von der überschriebenen Klassenmethode BeginEdit gerufen.
        /// </summary>
        private void ChangedFieldNamesBeginEdit()
        {
            // Without a store there is nothing to snapshot. Marks made during the edit create a
            // new store.
            if (_changedFieldsStore != null)
            {
                _changedFieldsStore.BeginEdit();
            }
        }

        /// <summary>
        /// Wird implizit von der überschriebenen Klassenmethode CancelEdit gerufen.
        /// </summary>
        private void ChangedFieldNamesCancelEdit()
        {
            if (_changedFieldsStore != null)
            {
                // The store rolls back its own edit-time marks. It is dropped if nothing remains.
                _changedFieldsStore.CancelEdit();
                if (_changedFieldsStore.IsCompletelyEmpty)
                {
                    _changedFieldsStore = null;
                }
            }
        }

        /// <summary>
        /// Wird implizit von der überschriebenen Klassenmethode EndEdit gerufen.
        /// </summary>
        private void ChangedFieldNamesEndEdit()
        {
            if (_changedFieldsStore != null)
            {
                _changedFieldsStore.EndEdit();
                if (_changedFieldsStore.IsCompletelyEmpty)
                {
                    _changedFieldsStore = null;
                }
            }
        }

        /// <summary>
        /// Wird von den Implementierungen von ImportFromDataHolderWithOutSubHolders aufgerufen.
        /// 
        /// Der ist analog zu den Methoden BeginEdit, EndEdit und CancelEdit
        /// zu sehen, welche einen internen Zustand des Zwischenspeicherns
        /// übernehmen.
        /// </summary>
        /// <param name="yDataHolder"></param>
        private void ChangedFieldNamesImportFromDataHolder(UniversalDataHolderBase yDataHolder)
        {
            // The source's marks replace this holder's marks entirely; a source without a store
            // leaves this holder with none.
            if (yDataHolder._changedFieldsStore != null)
            {
                _changedFieldsStore = new UniversalDataHolderChangedFieldsStore();
                _changedFieldsStore.ImportFrom(yDataHolder._changedFieldsStore);
            }
            else
            {
                _changedFieldsStore = null;
            }
        }
        #endregion
        #endregion

        #region SetField, GetField

        #region KAND: Namensabfragen
        public string[] GetAllExistingNames()
        {
            UniversalDataHolderDataStore dataStore = _htStoredData;

            // An open edit copy takes precedence, so names reflect uncommitted data.
            if (_currentEditedData != null)
                dataStore = _currentEditedData;

            return _structure.BaseGetAllExistingNames(dataStore);
        }

        public string[] GetNamesWithValueNotNull()
        {
            return GetNamesWithValueNotNullExcept(new string[0]);
        }

        public string[] GetNamesWithValueNotNullExcept(string[] yNames)
        {
            return GetNames(FeldSuche.NotNull, yNames);
        }

        public string[] GetNamesWithValueNull()
        {
            return GetNamesWithValueNullExcept(new string[0]);
        }

        public string[] GetNamesWithValueNullExcept(string[] yNames)
        {
            return GetNames(FeldSuche.Null, yNames);
        }

        public string[] GetNames()
        {
            return GetNamesExcept(new string[0]);
        }

        public string[] GetNamesExcept(string[] yNames)
        {
            return GetNames(FeldSuche.Egal, yNames);
        }

        /// <summary>
        /// Liefert die Namen der im DH gespeicherten Felder.
        /// </summary>
        /// <returns>Ein Array aller im DataHolder gespeicherten Feldnamen.</returns>
        public string[] GetNames(FeldSuche ySuche, string[] yExcepts)
        {
            // Names come from the structure's layout, filtered against the active store.
            UniversalDataHolderDataStore dataStore = _htStoredData;

            if (_currentEditedData != null)
                dataStore = _currentEditedData;

            return _structure.GetNames(dataStore, ySuche, yExcepts);
        }
        #endregion

        #region KAND: Datumsabfragen
        internal bool IsLastChangedDateField(string yFieldName)
        {
            return _structure.IsLastChangedDateField(yFieldName);
        }
        #endregion

        #region Basismethoden GetField/SetField, Indexer, GetStringOrEmpty
        /// <summary>
        /// The default applies only when the store yields null; a DBNull value is returned as is.
        /// Trimming runs after the default, so with AutoTrimStringContents a default of " x " comes
        /// back as "x".
        /// </summary>
        public virtual object BaseGet(string yName, object yDefaultIfNull)
        {
            var returnValue = null as object;

            UniversalDataHolderDataStore dataStore = _htStoredData;
            if (_currentEditedData != null)
                dataStore = _currentEditedData;

            returnValue = dataStore.GetData(yName, _structure);
            if (returnValue == null)
            {
                returnValue = yDefaultIfNull;
            }

            if (AutoTrimStringContents)
            {
                var stringValue = returnValue as String;
                if (stringValue != null)
                {
                    returnValue = stringValue.Trim();
                }
            }

            return returnValue;
        }

        public object BaseGet(string yName)
        {
            return BaseGet(yName, null);
        }

        public bool BaseSet(string yName, object yValue)
        {
            return BaseSet(yName, yValue, true);
        }

        /// <summary>
        /// Returns whether the value counted as a change. With ySetReturnWert false there is no
        /// comparison and no veto, and the result is always true.
        /// </summary>
        public bool BaseSet(string yName, object yValue, bool ySetReturnWert)
        {
            bool erg = true;
            bool canSet = true;

            UniversalDataHolderDataStore dataStore = _htStoredData;
            if (_currentEditedData != null)
                dataStore = _currentEditedData;

            if (ySetReturnWert)
            {
                object oldValue = dataStore.GetData(yName, _structure);
                // Old and new values are compared with object.Equals on the boxed values, so an
                // Int32 5 against an Int64 5 counts as a change.
                if (oldValue != null)
                {
                    erg = !object.Equals(oldValue, yValue);
                }
                else
                {
                    // With no old value, writing null still counts as a change when the field has
                    // no entry yet, because the write creates it. Writing null over an existing
                    // null entry does not count.
                    erg = yValue != null || !dataStore.ContainsDataForName(yName, _structure);
                }
                if (erg)
                    canSet = OnDataChanging(oldValue, yValue, yName);
            }

            if (canSet)
            {
                object setValue = yValue;
                // Trimming happens after the comparison. Writing " a" over a stored "a" therefore
                // reports a change even though the stored value stays "a".
                if (AutoTrimStringContents)
                {
                    var stringValue = setValue as String;
                    if (stringValue != null)
                    {
                        setValue = stringValue.Trim();
                    }
                }

                dataStore.SetData(yName, _structure, setValue);

                return erg;
            }
            else
                return false;
        }

        public object this[string yName, object yDefaultIfNull]
        {
            get { return BaseGet(yName, yDefaultIfNull); }
        }

        public object this[string yName]
        {
            get { return BaseGet(yName); }
            // Suppressed writes skip comparison, veto, change marking and OnUpdate. Monitored
            // writes do all four.
            set
            {
                if (IsSuppressingChangeMonitoring)
                {
                    BaseSet(yName, value, ySetReturnWert: false);
                }
                else
                {
                    bool isChanged = BaseSet(yName, value, ySetReturnWert: true);
                    // Suppression is checked again after the write, so suppression that starts
                    // during it, for example inside OnDataChanging, still prevents the mark.
                    if (!IsSuppressingChangeMonitoring && isChanged)
                    {
                        SetFieldChanged(yName);
                        // UpdateWithSave is the default behaviour, so by default every changed
                        // indexer write calls OnUpdate with the field name and the unchanged input
                        // value.
                        if (Behavior == UniversalDataHolderUpdateBehaviour.UpdateWithSave)
                        {
                            UpdateEventArgs e = new UpdateEventArgs();
                            e.Name = yName;
                            e.Value = value;
                            ExceptionListener listener = new ExceptionListener("PropertySet");
                            OnUpdate(e, listener);
                        }
                    }
                }
            }
        }

        public string GetStringOrEmpty(string yName)
        {
            return GetString(yName, String.Empty);
        }

        #endregion
        #endregion

        #region GetString, GetGuid, GetBoolean, GetInt32, GetDateTime, GetDecimal, GetSingle, GetDouble, GetBinary
        public string GetString(string yName)
        {
            return GetString(yName, null);
        }

        /// <summary>
        /// Null and DBNull yield yDefault. Other values pass through Convert.ToString, which
        /// formats numbers with the current culture.
        /// </summary>
        public string GetString(string yName, string yDefault)
        {
            object value = this[yName];
            if (value == null || value is DBNull)
                return yDefault;
            return Convert.ToString(value);
        }

        /// <summary>
        /// Any value that is not a boxed Guid, including Guid text, fails the cast and yields
        /// Guid.Empty.
        /// </summary>
        public Guid GetGuid(string yName)
        {
            try
            {
                object value = this[yName];
                if (value == null || value is DBNull)
                    return Guid.Empty;
                return (Guid)value;
            }
            catch
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Works for any integer-convertible value: a byte 2 gives true and 0 gives false. Text
        /// such as "1" converts too, while unconvertible text yields yDefault.
        /// </summary>
        public bool GetGanzzahlAsBoolean(string yName, bool yDefault)
        {
            try
            {
                object value = this[yName];
                if (value == null || value is DBNull)
                    return yDefault;
                else
                    return Convert.ToInt64(value) != 0; // Da der gelieferte Wert vom Typ tinyint ist.
            }
            catch
            {
                return yDefault;
            }
        }

        /// <summary>
        /// Convert.ToBoolean treats nonzero numbers as true and parses "true" or "false" text.
        /// Everything else falls back to yDefault.
        /// </summary>
        public bool GetBoolean(string yName, bool yDefault)
        {
            try
            {
                object value = this[yName];

                if (value == null || value is DBNull)
                    return yDefault;
                else
                    return Convert.ToBoolean(value);
            }
            catch
            {
                return yDefault;
            }
        }

        /// <summary>
        /// Out-of-range values such as 40000 throw OverflowException, which is caught and turned
        /// into yDefault, as in the other numeric getters.
        /// </summary>
        public Int16 GetInt16(string yName, Int16 yDefault)
        {
            try
            {
                object value = this[yName];
                if (value == null || value is DBNull)
                    return yDefault;
                else
                    return Convert.ToInt16(value);
            }
            catch
            {
                return yDefault;
            }
        }

        public Int32 GetInt32(string yName, Int32 yDefault)
        {
            try
            {
                object value = this[yName];
                if (value == null || value is DBNull)
                    return yDefault;
                else
                    return Convert.ToInt32(value);
            }
            catch
            {
                return yDefault;
            }
        }

        public Int64 GetInt64(string yName, Int64 yDefault)
        {
            try
            {
                object value = this[yName];
                if (value == null || value is DBNull)
                    return yDefault;
                else
                    return Convert.ToInt64(value);
            }
            catch
            {
                return yDefault;
            }
        }

        /// <summary>
        /// The cast unboxes, so it works for a boxed T or a boxed value of its exact underlying
        /// type. A boxed Int64 for an Int32-based enum throws, and yDefault is returned.
        /// </summary>
        public T GetEnumValue<T>(string yName, T yDefault) where T: struct, IConvertible
        {
            try
            {
                object value = this[yName];
                if (value == null || value is DBNull)
                    return yDefault;
                else
                    return (T)value;
            }
            catch
            {
                return yDefault;
            }
        }

        /// <summary>
        /// DateTime.MinValue stands for null or unconvertible values; WriteToSimpleHTMLRow renders
        /// that value as an empty cell.
        /// </summary>
        public DateTime GetDateTime(string yName)
        {
            try
            {
                object value = this[yName];
                if (value == null || value is DBNull)
                    return DateTime.MinValue;
                else
                    return DataHelpers.SqlToDateTime(value);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Null, DBNull and conversion failure all return 0, so callers cannot tell them apart from
        /// a stored zero.
        /// </summary>
        public decimal GetDecimal(string yName)
        {
            try
            {
                object value = this[yName];
                if (value == null || value is DBNull)
                    return 0;
                else
                    return Convert.ToDecimal(value);
            }
            catch
            {
                return 0;
            }
        }

        public Single GetSingle(string yName)
        {
            try
            {
                object value = this[yName];
                if (value == null || value is DBNull)
                    return (Single)0.0;
                else
                    return Convert.ToSingle(value);
            }
            catch
            {
                return (Single)0.0;
            }
        }

        public double GetDouble(string yName)
        {
            try
            {
                object value = this[yName];
                if (value == null || value is DBNull)
                    return 0.0;
                else
                    return Convert.ToDouble(value);
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Returns an empty array rather than null for missing, null or non-binary values.
        /// </summary>
        public byte[] GetBinary(string yName)
        {
            try
            {
                object value = this[yName];
                if (value == null || value is DBNull)
                    return new byte[0];
                else
                    return (byte[])value;
            }
            catch
            {
                return new byte[0];
            }
        }
        #endregion

        #region BaseGetHelper
        public object[] BaseGetAllValues()
        {
            UniversalDataHolderDataStore dataStore = _htStoredData;

            if (_currentEditedData != null)
                dataStore = _currentEditedData;

            return _structure.BaseGetAllValues(dataStore);
        }
        #endregion

        #region NameChecks
        internal void EnsureFieldNamesInitialization()
        {
            _structure.EnsureFieldNamesInitialization();
        }

        internal void DoFieldNamesInitialization()
        {
            _structure.DoFieldNamesInitialization();
        }

        /// <summary>
        /// True when the store has an entry for the name, even when that entry's value is null.
        /// </summary>
        public bool HasField(string yFieldName)
        {
            UniversalDataHolderDataStore dataStore = _htStoredData;

            if (_currentEditedData != null)
                dataStore = _currentEditedData;

            return dataStore.ContainsDataForName(yFieldName, _structure);
        }

        public bool CheckAllFieldsInitialized()
        {
            // Checks only the committed store, not an open edit copy.
            return _structure.CheckAllFieldsInitialized(_htStoredData);
        }

        #endregion

        #region properties
        /// <summary>
        /// Gibt an, ob das Vorhandensein von "nur" Leerzeichen in einem String
        /// beim Schreiben in den DH gleichbedeutend mit einem String.Empty ist.
        /// </summary>
        protected virtual bool AutoTrimStringContents
        {
            // When overridden to true, strings are trimmed on both read and write.
            get { return false; }
        }

        public UniversalDataHolderUpdateBehaviour Behavior
        {
            get { return _behavior; }
            set { _behavior = value; }
        }

        #region KAND: Anzahl Felder
        public virtual int DataHolderFieldCount
        {
            // Counts entries in the committed store only, so values added in an open edit are not
            // included until EndEdit.
            get { return _htStoredData.GetCount(_structure); }
        }
        #endregion

        private UniversalDataHolderUpdateBehaviour _behavior = UniversalDataHolderUpdateBehaviour.UpdateWithSave;

        public virtual UniversalDataHolderBaseCollection SubDataHolders
        {
            get { return _subDataHolders; }
        }

        public bool DataHolderWasPersisted
        {
            get { return _dataHolderWasPersisted; }
            // Setting true also sets the before-set-record flag; setting false leaves that flag
            // unchanged.
            private set
            {
                _dataHolderWasPersisted = value;
                if (_dataHolderWasPersisted)
                    _dataHolderWasPersistedBeforeSetRecords = _dataHolderWasPersisted;
            }
        }

        public bool DataHolderWasPersistedBeforeSetRecord
        {
            get { return _dataHolderWasPersistedBeforeSetRecords; }
            private set { _dataHolderWasPersistedBeforeSetRecords = value; }
        }

        public void SetDataHolderWasPersisted(bool yDHWP, bool yDHWPBSR)
        {
            // The order matters. Setting (true, false) first sets both flags to true, then the
            // second assignment puts the before flag back to false, so the result matches the
            // arguments.
            DataHolderWasPersisted = yDHWP;
            DataHolderWasPersistedBeforeSetRecord = yDHWPBSR;
        }

        public UniversalDataHolderContext DataHolderContext
        {
            get
            {
                if (_dataHolderContext == null)
                {
                    _dataHolderContext = new UniversalDataHolderContext();
                }
                return _dataHolderContext;
            }
        }

        private UniversalDataHolderBaseCollection _subDataHolders
        {
            get
            {
                if (__subDataHolders == null)
                {
                    __subDataHolders = new UniversalDataHolderBaseCollection();
                }
                return __subDataHolders;
            }
        }
        #endregion

        #region MakeAllNull
        /// <summary>
        /// Setzt alle DataHolder-Felder auf "null".
        /// </summary>
        public virtual void MakeAllNull()
        {
            // GetNames lists every name the structure knows, so absent fields gain null entries.
            // Each write goes through the indexer and is marked and sent to OnUpdate unless
            // monitoring is suppressed.
            foreach (string fName in GetNames())
            {
                this[fName] = null;
            }
        }

        public void MakeAllNullNotChangedMonitored()
        {
            // The section suppresses marking, and its disposal resets the changed status
            // afterwards.
            using (SuppressChangeMonitoringSection())
            {
                MakeAllNull();
            }
        }
        #endregion

        #region ExportToMatchPairs
        /// <summary>
        /// Values come through BaseGet, so they reflect the edit copy and trimming; a name without
        /// an entry produces a pair with a null value.
        /// </summary>
        public virtual UniversalManagerSqlMatchPairCollection ExportToMatchPairs(string[] yColumnNames)
        {
            UniversalManagerSqlMatchPairCollection matchPairColl = new UniversalManagerSqlMatchPairCollection();
            foreach (string fieldName in yColumnNames)
            {
                matchPairColl.Add(fieldName, BaseGet(fieldName, null));
            }

            return matchPairColl;
        }

        public UniversalManagerSqlMatchPairCollection ExportToMatchPairsWithValueNotNull()
        {
            return ExportToMatchPairs(GetNamesWithValueNotNull());
        }

        public UniversalManagerSqlMatchPairCollection ExportToMatchPairsWithValueNotNullExcept(string[] yExceptNames)
        {
            return ExportToMatchPairs(GetNamesWithValueNotNullExcept(yExceptNames));
        }

        public UniversalManagerSqlMatchPairCollection ExportToMatchPairsWithValueNull()
        {
            return ExportToMatchPairs(GetNamesWithValueNull());
        }

        public UniversalManagerSqlMatchPairCollection ExportToMatchPairsWithValueNullExcept(string[] yExceptNames)
        {
            return ExportToMatchPairs(GetNamesWithValueNullExcept(yExceptNames));
        }

        public UniversalManagerSqlMatchPairCollection ExportToMatchPairsAll()
        {
            return ExportToMatchPairs(GetNames());
        }

        public UniversalManagerSqlMatchPairCollection ExportToMatchPairsAllExcept(string[] yExceptNames)
        {
            return ExportToMatchPairs(GetNamesExcept(yExceptNames));
        }
        #endregion

        #region Matches
        public bool Matches(UniversalManagerSqlMatchPairCollection yMatchPairs)
        {
            return yMatchPairs.MatchesDataHolder(this);
        }
        #endregion

        #region GetDataEntries
        public DictionaryEntry[] GetDataEntries()
        {
            UniversalDataHolderDataStore dataStore = _htStoredData;

            if (_currentEditedData != null)
                dataStore = _currentEditedData;

            // Entries come from the edit copy while one is open.
            return dataStore.GetDataEntries(_structure);
        }
        #endregion

        #region virtual public LogChannel _logChannel
        public virtual DebugLog.LogChannel _logChannel
        {
            get
            {
                if (__logChannel == null)
                {
                    __logChannel = DebugLog.LogChannel.GetLogChannel("DataHolder");
                }

                return __logChannel;
            }
        }
        #endregion

        #region DisplayValue-Methoden
        public virtual string DisplayValue
        {
            get
            {
                // Non-null values are joined with single spaces in the order the structure lists
                // them. DBNull is not null and prints as an empty string, so values "A", null,
                // DBNull and 5 give "A  5".
                string displayValue = String.Empty;
                object[] allValues = BaseGetAllValues();
                bool isFirstValue = true;

                foreach (object actValue in allValues)
                {
                    if (actValue != null)
                    {
                        if (!isFirstValue)
                            displayValue += " ";
                        displayValue += actValue.ToString();
                        isFirstValue = false;
                    }
                }
                return displayValue;
            }
        }
        #endregion

        #region GetNames, GetPrimaryKeyNames, GetAdditionalFieldNames, GetTimeStampFieldNames, CanBulkFill, BulkFill
        #region KAND: SubDataHolder-Funktionalitäten
        public virtual UniversalDataHolderBase NewSubDataHolder()
        {
            // ImportFromDataHolder calls this for each copied sub holder, so an override decides
            // the type of copied children.
            return NewHolderBase();
        }
        #endregion

        #region KAND: Primärschlüsselfunktionalitäten
        protected virtual string[] InitPrimaryKeyFieldNames()
        {
            return new string[0];
        }

        public string[] GetPrimaryKeyNames()
        {
            // With no declared keys, a field named "ID" becomes the sole key if present; otherwise
            // all names act as the key. For example, names {ID, Name} give {ID}, while {Code,
            // Name} give {Code, Name}.
            string[] retVal = InitPrimaryKeyFieldNames();
            if (retVal.Length == 0)
            {
                string[] allFieldNames = GetNames();
                if (StringHelpers.Contains("ID", allFieldNames))
                {
                    retVal = new string[] { "ID" };
                }
                else
                {
                    retVal = allFieldNames;
                }
            }
            return retVal;
        }
        #endregion

        #region KAND: Restliche Namensabfragen
        /// <summary>
        /// Feeds the structure's additional names, which count toward the full name list but not
        /// toward CheckAllFieldsInitialized.
        /// </summary>
        protected virtual string[] InitAdditionalFieldNames()
        {
            return new string[0];
        }

        protected virtual string[] InitTimeStampFieldNames()
		{
			return new string[0];
		}
		#endregion

		#region BulkFill-Methoden
		/// <summary>
		/// Bestimmt, ob der DataHolder eine BulkFill-Methode hat.
		/// </summary>
		public virtual bool CanBulkFill
		{
			get { return true; }
		}

		/// <summary>
		/// Writes straight into the active store, bypassing comparison, veto and events. The final
		/// reset then clears existing change marks as well.
		/// </summary>
		public virtual void BulkFill(string[] yNames, object[] yValues)
		{
			UniversalDataHolderDataStore dataStore = _htStoredData;

			if (_currentEditedData != null)
				dataStore = _currentEditedData;

			dataStore.BulkFill(yNames, _structure, yValues);

			ResetChangedStatus();
		}
		#endregion
		#endregion

		#region GetOrderFieldNameByTagName,
		public virtual string[] GetOrderFieldNamesByTagName(string yOrderTagName)
		{
			return _structure.GetOrderFieldNamesByTagName(yOrderTagName);
		}
		#endregion

		#region GetFieldHRIName, GetFieldHRIValueName, GetFieldDescription, GetTimeStampFieldNames
		public virtual string GetFieldHRIName(string yFieldName)
		{
			// The default display name is the field name itself.
			return yFieldName;
		}

		public virtual string GetFieldHRIValueName(string yFieldName, object yValue)
		{
			// Null shows as "<null>"; DBNull shows as its ToString, an empty string.
			if (yValue != null)
			{
				return yValue.ToString();
			}
			return "<null>";
		}

		public virtual string GetFieldDescription(string yFieldName)
		{
			return String.Empty;
		}

		internal virtual string[] GetLastChangedDateFields()
		{
			return _structure.GetLastChangedDateFields();
		}

        public virtual string[] GetTimeStampFieldNames()
		{
			return _structure.GetTimeStampFieldNames();
		}
		#endregion

		#region Serialization-Callbacks, Fetch-Callback, Persistierung-Callbacks
        #region KAND: Serialization-Callbacks
        public virtual void OnBeforeFillFromFetch()
        {
        }

        public virtual void OnAfterFillFromFetch()
        {
        }
        #endregion

        #region KAND: Event-Callbacks
        #region KAND: Update Save
        /// <summary>
        /// The base implementation only prepares a listener and performs no update; subclasses
        /// supply the actual work.
        /// </summary>
        protected virtual void OnUpdate(UpdateEventArgs e, ExceptionListener yListener)
        {
            if (yListener == null)
            {
                yListener = new ExceptionListener("Update");
            }
            else
            {
                yListener.NewSubListener("Update");
            }
        }
        #endregion
        #endregion

        #region KAND: Persistierungs-Callbacks
        public virtual bool FinalizeBeforeSetRecord(ExceptionListener yListener)
        {
            // Cached XML-backed instances are serialized back into their string fields through the
            // indexer. Changed text is therefore marked and may call OnUpdate. The base method
            // always returns true.
            if (__htexWellKnownXmlSerializedInstances != null)
            {
                SaveAllWellKnownXmlSerializedInstancesToDataFields();
            }

            return true;
        }

        public virtual bool FinalizeBeforePartialUpdateRecord(ExceptionListener yListener)
        {
            return true;
        }

        public virtual bool FinalizeBeforeTransferRecord(string yDestinationAlias, ExceptionListener yListener)
        {
            // A transfer is prepared exactly like a set record unless a subclass overrides it.
            return FinalizeBeforeSetRecord(yListener);
        }

        #region KAND: Speichern
        public virtual void Save()
        {
            // The empty name and null value tell this whole-holder save apart from the per-field
            // updates the indexer sends.
            UpdateEventArgs updateEventArgs = new UpdateEventArgs();
			updateEventArgs.Name = String.Empty;
			updateEventArgs.Value = null;

			ExceptionListener listener = new ExceptionListener("Save");

			OnUpdate(updateEventArgs, listener);
		}
		#endregion
		#endregion

        #region WasSerialized (geschützt)
        public override int GetHashCode()
		{
			// Name arrays are not serialized, so they are rebuilt first. The store's
			// deserialization callback runs once per instance before hashing.
			EnsureFieldNamesInitialization();

			if (!_serializationCallbackEnsured)
			{
				_htStoredData.OnDeserialization(this);
				_serializationCallbackEnsured = true;
			}

			return _structure.GetDataHashCode(this);
		}
		#endregion
		#endregion

		#region interface Implementations
        #region IComparable Members
        public override bool Equals(object obj)
		{
			// Equality means CompareTo returns zero, so only the compare fields matter. Anything
			// that is not a holder compares as 1 and is never equal.
			return CompareTo(obj) == 0;
		}
		#endregion

		#region override ToString
		/// <summary>
		/// Liefert die String-Repräsentation des DataHolder-Objekts ab.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return DisplayValue;
		}
		#endregion
        #region IWellKnownSerializedObject Members
        internal void QuickFill(object[] yData)
		{
			// CancelEdit discards any open edit copy and the cached XML instances first, so the
			// raw values land in the committed store.
			CancelEdit();
			_structure.QuickFill(_htStoredData, yData);
		}

        /// <summary>
        /// Returning false vetoes the pending BaseSet; nothing is stored and BaseSet returns false.
        /// </summary>
        protected virtual bool OnDataChanging(object yOldValue, object yNewValue, params string[] yFieldNames)
        {
            return true;
        }

        protected virtual void OnDataWasChanged(params string[] yFieldNames)
        {
            if (_dataWasChanged != null)
            {
                // Sender and event arguments both carry this holder.
                _dataWasChanged(this, new DataChangedEventArgs(this, yFieldNames));
            }
        }
		#region _structure (intern)
		internal UniversalDataHolderStructureBase _structure
		{
			get
			{
				// The structure is resolved once and kept in the serialized or non-serialized
				// field according to ShouldSerialize. A non-serialized structure is lost on
				// deserialization and recreated on the next access.
				if (__structureSerialized == null && __structureNonSerialized == null)
				{
                    UniversalDataHolderStructureBase structure = GetResponsibleStructure();
					if (structure.ShouldSerialize)
						__structureSerialized = structure;
					else
						__structureNonSerialized = structure;
				}
				if (__structureSerialized != null)
					return __structureSerialized;
				else
					return __structureNonSerialized;
			}
		}

		/// <summary>
		/// The field that holds the layout of the data this holder might have
		/// </summary>
        [NonSerialized]
        private UniversalDataHolderStructureBase __structureNonSerialized;
        /// <summary>
        /// Serialized with the holder; the default instanced structure lands here because its
        /// ShouldSerialize is true.
        /// </summary>
        private UniversalDataHolderStructureBase __structureSerialized;

		#region nested class UniversalDataHolderInstancedStructure
		/// <summary>
		/// Takes its name lists from the parent's Init methods and caches them in non-serialized
		/// arrays. Those arrays are rebuilt lazily after deserialization or whenever one is found
		/// null.
		/// </summary>
		[Serializable]
        public sealed class UniversalDataHolderInstancedStructure : UniversalDataHolderStructureBase
		{
			#region Field _parent
			/// <summary>
			/// Parent-DH.
			/// <remarks>WICHTIG: Feld NICHT serialisieren!</remarks>
			/// </summary>
			private UniversalDataHolderBase _parent;
			#endregion
            #region Field __FieldNames
	        [NonSerialized]
			string[] __FieldNames;
            #endregion

			string[] _FieldNames
			{
				get
				{
					// Any missing array triggers a full rebuild that fills all five lists and the
					// union at once.
					if (__FieldNames == null)
					{
						DoFieldNamesInitialization();
					}
					return __FieldNames;
				}
			}

            #region Field __EqualsFieldNames
	        [NonSerialized]
			string[] __EqualsFieldNames;
            #endregion

			string[] _EqualsFieldNames
			{
				get
				{
					if (__EqualsFieldNames == null)
					{
						DoFieldNamesInitialization();
					}

					return __EqualsFieldNames;
				}
			}
            #region Field __LastChangedDateFields
	        [NonSerialized]
			string[] __LastChangedDateFields;
            #endregion

			string[] _LastChangedDateFields
			{
				get
				{
					if (__LastChangedDateFields == null)
					{
						DoFieldNamesInitialization();
					}

					return __LastChangedDateFields;
				}
			}

            #region Field __AdditionalFieldNames
	        [NonSerialized]
			string[] __AdditionalFieldNames;
            #endregion

			string[] _AdditionalFieldNames
			{
				get
				{
					if (__AdditionalFieldNames == null)
					{
						DoFieldNamesInitialization();
					}

					return __AdditionalFieldNames;
				}
			}

            #region Field __TimeStampFieldNames
	        [NonSerialized]
			string[] __TimeStampFieldNames;
            #endregion

			string[] _TimeStampFieldNames
			{
				get
				{
					if (__TimeStampFieldNames == null)
					{
						DoFieldNamesInitialization();
					}

					return __TimeStampFieldNames;
				}
			}

            #region Field __AllFieldNames
	        [NonSerialized]
			string[] __AllFieldNames;
            #endregion

			string[] _AllFieldNames
			{
				get
				{
					if (__AllFieldNames == null)
					{
						DoFieldNamesInitialization();
					}

					return __AllFieldNames;
				}
			}

			public UniversalDataHolderInstancedStructure(UniversalDataHolderBase yParent)
			{
				_parent = yParent;
			}

			#region nicht serialisierte Felder reinitialisieren
			public override void EnsureFieldNamesInitialization()
			{
				// Rebuilds when any cached array is missing, for example after deserialization.
				if (__AdditionalFieldNames == null || __AllFieldNames == null || __TimeStampFieldNames == null || __EqualsFieldNames == null
					|| __FieldNames == null || __LastChangedDateFields == null)
					DoFieldNamesInitialization();
			}

			public override void DoFieldNamesInitialization()
			{
				__FieldNames = _parent.InitFieldNames();

				__EqualsFieldNames = _parent.InitEqualsFieldNames();

				__LastChangedDateFields = _parent.InitLastChangedDateFields();

				__AdditionalFieldNames = _parent.InitAdditionalFieldNames();

                __TimeStampFieldNames = _parent.InitTimeStampFieldNames();

				// If any Init method returned null, every array is reset to null, so the lists
				// stay consistent and the next getter access tries again.
				if (__FieldNames != null && __EqualsFieldNames != null && __LastChangedDateFields != null &&
					__AdditionalFieldNames != null && __TimeStampFieldNames != null)
				{
					string[][] allFieldNames = {__AdditionalFieldNames, __LastChangedDateFields, __EqualsFieldNames, __FieldNames, __TimeStampFieldNames };

					Hashtable ht = new Hashtable();
					foreach (string[] sa in allFieldNames)
					{
						foreach (string s in sa)
						{
							// A leading "-" marks a descending compare field and is stripped
							// before the union; a lone "-" is skipped. Keys are uppercased, so the
							// last spelling wins. With equals names {"-NAME","ID"} and field names
							// {"Name"}, the union holds "Name" and "ID".
							if (s.StartsWith("-"))
							{
								if (s.Length > 1)
								{
									string sNoMinus = s.Substring(1);
									ht[sNoMinus.ToUpperInvariant()] = sNoMinus;
								}
							}
							else
							{
								ht[s.ToUpperInvariant()] = s;
							}
						}
					}

					// The result follows Hashtable value order, which is not defined, so all-names
					// order is not the declaration order.
					ArrayList collectedN = new ArrayList(ht.Values);
					__AllFieldNames = (string[])collectedN.ToArray(typeof(string));
				}
				else
				{
					__FieldNames = null;
					__EqualsFieldNames = null;
					__LastChangedDateFields = null;
					__AdditionalFieldNames = null;
					__AllFieldNames = null;
					__TimeStampFieldNames = null;
				}
			}
			#endregion

			#region abstract methods der Basisklasse implementiert

			public override string[] GetVergleichsFelderForCompare()
			{
				// Equals-field names decide comparison; without any, every plain field name is
				// used. Entries may carry the "-" descending prefix.
				string[] erg = _EqualsFieldNames;
				if (erg.Length == 0) erg = _FieldNames;
				return erg;
			}

			public override string[] GetLastChangedDateFields()
			{
				// Returns an empty array rather than null.
				string[] retVal = new string[0];

				if (_LastChangedDateFields != null)
				{
					retVal = _LastChangedDateFields;
				}

				return retVal;
			}

			public override bool IsLastChangedDateField(string yFieldName)
			{
				bool retVal = false;

				if (_LastChangedDateFields != null)
				{
					foreach (string fieldName in _LastChangedDateFields)
					{
						// The match ignores case.
						if (String.Compare(fieldName, yFieldName, true) == 0)
						{
							retVal = true;
							break;
						}
					}
				}

				return retVal;
			}

			public override string[] GetTimeStampFieldNames()
			{
				string[] retVal = new string[0];

				if (_TimeStampFieldNames != null)
				{
					retVal = _TimeStampFieldNames;
				}

				return retVal;
			}

			/// <summary>
			/// Matches the name case-insensitively against the timestamp field names.
			/// </summary>
			public override bool IsTimeStampField(string yFieldName)
			{
				bool retVal = false;

				if (_LastChangedDateFields != null)
				{
					foreach (string fieldName in _TimeStampFieldNames)
					{
						if (String.Compare(fieldName, yFieldName, true) == 0)
						{
							retVal = true;
							break;
						}
					}
				}

				return retVal;
			}

			internal override bool CheckAllFieldsInitialized(UniversalDataHolderDataStore yDataStore)
			{
				bool erg = true;
				// Every missing declared field is logged rather than stopping at the first, and
				// only plain field names are checked.
				foreach (string fName in _FieldNames)
				{
					if (!yDataStore.ContainsDataForName(fName, this))
					{
						erg = false;
						DebugLogE.WriteLine(_parent._logChannel, "DataHolder {0}: Das Feld '{1}' wurde nicht initialisiert !!!", this.GetType().FullName, fName);
					}
				}

				return erg;
			}


			internal override string[] BaseGetAllExistingNames(UniversalDataHolderDataStore yDataStore)
			{
				string[] retVal = new string[0];
				// An empty store yields no names. Otherwise a name is listed when it has an entry,
				// even one holding null.
				if (yDataStore.GetCount(this) > 0)
				{
					List<string> collN = new List<string>();
					foreach (string fName in _AllFieldNames)
					{
						if (yDataStore.ContainsDataForName(fName, this))
						{
							collN.Add(fName);
						}
					}
					retVal = collN.ToArray();
				}
				return retVal;
			}

			internal override object[] BaseGetAllValues(UniversalDataHolderDataStore yDataStore)
			{
				// Yields one value per known name, null for names without an entry, and an empty
				// array for an empty store.
				if (yDataStore.GetCount(this) > 0)
				{
					ArrayList a = new ArrayList();

					foreach (string fName in _AllFieldNames)
					{
						a.Add(yDataStore.GetData(fName, this));
					}

					return a.ToArray();
				}

				return new object[0];
			}

			#region METHODE: GetOrderFieldNameByTagName
			public override string[] GetOrderFieldNamesByTagName(string yOrderTagName)
			{
				// A null tag or any letter case of USEEQUALFIELDNAMES selects the equals-field
				// names; other tags give an empty array.
				if (yOrderTagName == null || yOrderTagName.ToUpperInvariant() == OrderTagNameUseEqualFieldNames)
				{
					return _EqualsFieldNames;
				}

				return new string[0];
			}
			#endregion

			internal override string[] GetNames(UniversalDataHolderDataStore yDataStore, FeldSuche ySuche, string[] yExcepts)
			{
				// Exclusions are matched case-insensitively, so excluding "id" removes "ID".
				Hashtable htExcepts = new Hashtable();
				foreach (string aExc in yExcepts)
				{
					htExcepts[aExc.ToUpperInvariant()] = true;
				}

				ArrayList retVal = new ArrayList();

				foreach (string fName in _AllFieldNames)
				{
					bool hinzufuegen = false;
					object obj = null;

					switch (ySuche)
					{
						case FeldSuche.NotNull:
							obj = yDataStore.GetData(fName, this);
							// DBNull counts as null for both NotNull and Null searches. Names
							// without an entry read as null and count as Null.
							if (obj != null && !obj.GetType().Equals(typeof(DBNull)))
								hinzufuegen = true;
							break;
						case FeldSuche.Null:
							obj = yDataStore.GetData(fName, this);
							if (obj == null || (obj != null && obj.GetType().Equals(typeof(DBNull))))
								hinzufuegen = true;
							break;
						case FeldSuche.Egal:
						default:
							hinzufuegen = true;
							break;
					}

					if (hinzufuegen && !htExcepts.ContainsKey(fName.ToUpperInvariant()))
						retVal.Add(fName);
				}

				string[] erg = retVal.ToArray(typeof(string)) as string[];
				return erg;
			}

			internal override UniversalDataHolderDataStore CreateDataStore(UniversalDataHolderBase yDataHolder)
			{
				// Both stores are plain hashtable stores, and the holder argument is not used;
				// BeginEdit passes null.
				return new UniversalDataHolderHashTableDataStore();
			}

			internal override UniversalDataHolderDataStore CreateDataStoreForEditedData(UniversalDataHolderBase yDataHolder)
			{
				return new UniversalDataHolderHashTableDataStore();
			}

			public override bool ShouldSerialize
			{
				get
				{
					// True keeps this structure in the serialized field, so it travels with the
					// holder.
					return true;
				}
			}
			#endregion
		}
		#endregion
		#endregion
		#endregion

		#region NewHolder
        public abstract UniversalDataHolderBase NewHolderBase();
		#endregion
		#region InitFieldNames
		/// <summary>
		/// A null result from this or any other Init method leaves every cached name array null.
		/// </summary>
		protected abstract string[] InitFieldNames();
		#endregion
		#region InitEqualsFieldNames
		protected abstract string[] InitEqualsFieldNames();
		#endregion
		#region InitLastChangedDateFields
		protected abstract string[] InitLastChangedDateFields();
		#endregion

		#region Synchronisier-Methoden
		#region ImportFromDataHolder/ImportFromDataHolderWithoutSubHolders/RefreshFromUpdateTemplate
		/// <summary>
		/// Kopiert den Inhalt ohne Sub-DataHolder-Objekt in den DataHolder.
		/// </summary>
		/// <param name="yDataHolder">DataHolder-Objekt, dessen Inhalt OHNE Sub-DataHolder-Objekte
		/// in den DataHolder kopiert werden soll.</param>
		public virtual void ImportFromDataHolderWithOutSubHolders(UniversalDataHolderBase yDataHolder)
		{
			// Copies every name the source knows, including nulls, with BaseSet in non-monitoring
			// mode. There is no veto and no marking, and the values land in this holder's edit
			// copy if one is open.
			foreach(string itemName in yDataHolder.GetNames(FeldSuche.Egal, new string[0]))
			{
				object value = yDataHolder.BaseGet(itemName, null);
				this.BaseSet(itemName, value, false);//SetField not set field to CHanged state
			}

            ChangedFieldNamesImportFromDataHolder(yDataHolder);

            // The raw field is copied, bypassing the setter, so the before-set-record flag keeps
            // its own value.
            _dataHolderWasPersisted = yDataHolder._dataHolderWasPersisted;
			_behavior = yDataHolder._behavior;

			if (yDataHolder._dataHolderContext != null)
			{
				_dataHolderContext = (UniversalDataHolderContext) yDataHolder._dataHolderContext.Clone();
			}
			else
			{
				_dataHolderContext = null;
			}

            // Cached XML instances are refilled from the newly imported string fields.
            ReloadAllWellKnownXmlNodeSaveableInstances();
		}

		/// <summary>
		/// Kopiert den Inhalt von einem anderen DataHolder-Objekt in den DataHolder.
		/// </summary>
		/// <param name="yDataHolder">DataHolder-Objekt, das VOLLSTÄNDIG in den DataHolder kopiert werden soll.</param>
		public virtual void ImportFromDataHolder(UniversalDataHolderBase yDataHolder)
		{
			ImportFromDataHolderWithOutSubHolders(yDataHolder);

			// Copied sub holders are appended to any this holder already has. A source without sub
			// holders clears this holder's list instead.
			if (yDataHolder.__subDataHolders != null)
			{
				foreach(UniversalDataHolderBase subDH in yDataHolder._subDataHolders)
				{
					UniversalDataHolderBase targetDH = NewSubDataHolder();
					targetDH.ImportFromDataHolder(subDH);
					_subDataHolders.Add(targetDH);
				}
			}
			else
			{
				__subDataHolders = null;
			}
		}

		/// <summary>
		/// Kopiert den Inhalt eines DataHolder-Objekts ohne Sub-DataHolder,
		/// jedoch nur von den Feldern, die in dem anderen DataHolder-Objekt
		/// nicht null sind.
		/// </summary>
		/// <param name="yUDHB">DataHolder-Objekt, das als Update-Template dient.</param>
		public void RefreshFromUpdateTemplate(UniversalDataHolderBase yUDHB)
		{
			// Only non-null template fields are copied. Suppression keeps the writes unmarked and
			// out of OnUpdate, and leaving the section resets the changed status again.
			using (SuppressChangeMonitoringSection())
			{
				foreach (string fieldName in yUDHB.GetNamesWithValueNotNull())
				{
					object value = yUDHB[fieldName];
					this[fieldName] = value;
				}
				ResetChangedStatus();
			}
		}
		#endregion
		#endregion

		#region GetResponsibleStructure
		protected virtual UniversalDataHolderStructureBase GetResponsibleStructure()
		{
		  // Called from _structure, possibly during construction; an override can return a shared
		  // structure instead of a per-instance one.
		  return new UniversalDataHolderInstancedStructure(this);
		}
		#endregion

      #region Gespeicherte Felder (inkl. Erben aus BaseDataHolderType) als HTML ausgeben

      /// <summary>
      /// Alle Felder als Tabellenreihe.
      /// </summary>
      /// <param name="yWriter"></param>
      public virtual void WriteToSimpleHTMLRow(TextWriter yWriter)
      {
         WriteToSimpleHTMLRow(yWriter, this.GetNames());
      }

      public virtual void WriteToSimpleHTMLRow(TextWriter yWriter, string[] yFieldNames)
      {
         // Writes one table row with one cell per requested name. Values are escaped as XML text
         // before writing.
         yWriter.Write("<TR>");
         foreach (string fieldName in yFieldNames)
         {
            string t = "";
            object o = this[fieldName];
            if (o != null)
            {
               // DateTime.MinValue shows as empty, a value whose time of day is zero shows the
               // short date only, and anything else uses the general format; both follow the
               // current culture.
               if (o is DateTime)
               {
                  DateTime d = (DateTime) o;
                  if (d == DateTime.MinValue)
                  {
                     t = "";
                  }
                  else if (d.TimeOfDay == TimeSpan.Zero)
                  {
                     t = d.ToShortDateString();
                  }
                  else
                  {
                     t = d.ToString("G");
                  }
               }
               else
               {
                  t = o.ToString();
               }
            }
            t = XmlHelper.FormatAsXMLText(t);
            // Empty cells get &nbsp;, so the table still draws their borders.
            if (t == "") t = "&nbsp;";
            yWriter.Write("<TD>{0}</TD>", t);
         }
         yWriter.WriteLine("</TR>");
      }
      #endregion

      #region IComparable Members
      public virtual int CompareTo(object obj)
      {
         // Null or a non-holder compares as 1. Otherwise the compare fields of this holder's
         // structure are checked in order, and the first nonzero column result decides.
         int erg = 1;
         if (obj != null && obj is UniversalDataHolderBase)
         {
            UniversalDataHolderBase dh = (UniversalDataHolderBase)obj;
            // Vergleich der DataHolder in der Folge der VergleichFeldnamen
            string[] vf = _structure.GetVergleichsFelderForCompare();
            erg = 0;
            foreach (string vfn in vf)
            {
               erg = CompareColumn(vfn, this, dh);
               if (erg != 0)
                  break;
            }
         }
         return erg;
      }
		#endregion

		#region CompareColumn (public static)
		public static int CompareColumn(string yColumnNameFunc, UniversalDataHolderBase yDH1, UniversalDataHolderBase yDH2)
		{
			string colName = yColumnNameFunc;
			bool desc = false;
			// A "-" prefix reverses the order, but only when a name follows it. A column named "-"
			// is read as is.
			if (colName.Length > 1 && colName.Substring(0, 1) == "-")
			{
				colName = colName.Substring(1);
				desc = true;
			}
			int erg = 0;
			object val1 = yDH1[colName];
			object val2 = yDH2[colName];
			if (val1 == DBNull.Value)
				val1 = null;
			if (val2 == DBNull.Value)
				val2 = null;
			// Enums are converted to their underlying numeric type so they compare by value.
			if (val1 != null && val1.GetType().IsEnum)
				val1 = Convert.ChangeType(val1, Enum.GetUnderlyingType(val1.GetType()));
			if (val2 != null && val2.GetType().IsEnum)
				val2 = Convert.ChangeType(val2, Enum.GetUnderlyingType(val2.GetType()));
			// SqlGuid orders GUIDs the way SQL Server sorts them, which differs from
			// Guid.CompareTo ordering.
			if (val1 is Guid && val2 is Guid)
			{
				SqlGuid sg1 = new SqlGuid((Guid)val1);
				SqlGuid sg2 = new SqlGuid((Guid)val2);
				erg = sg1.CompareTo(sg2);
			}
			else if (val1 != null && val1.GetType().GetInterface("IComparable") != null)
			{
				// A non-null value type sorts after null. Values of different types, such as Int32
				// against Int64, make CompareTo throw ArgumentException, which is not caught here.
				if (val1 is ValueType && val2 == null)
					erg = 1;
				else
					erg = ((IComparable)val1).CompareTo(val2);
			}
			else if (val2 != null && val2.GetType().GetInterface("IComparable") != null)
			{
				// Only the second value is comparable, so its result is negated to keep the order
				// as val1 against val2.
				if (val2 is ValueType && val1 == null)
					erg = -1;
				else
					erg = ((IComparable)val2).CompareTo(val1) * -1;
			}
			else
				erg = 0;
			// Descending is applied last. For "-Amount" with values 5 and 3, the result 1 becomes
			// -1.
			if (desc)
				erg = -erg;

			return erg;
		}
      #endregion
      #endregion

		#region overloaded operators "==" and "!="
		public static bool operator==(UniversalDataHolderBase a, UniversalDataHolderBase b)
		{
			// Two nulls are equal. A null against a holder calls that holder's CompareTo(null),
			// which returns 1, so the result is false.
			if ((object)a != null)
				return a.Equals(b);
			else
				return ((object)b == null || b.Equals(a));
		}

      public static bool operator !=(UniversalDataHolderBase a, UniversalDataHolderBase b)
		{
			if ((object)a != null)
			{
				return !a.Equals(b);
			}

			return ((object)b != null && !b.Equals(a));
        }
        #endregion

        #region IXmlNodeSaveable Members
        /// <summary>
        /// Reads consecutive FieldData children until another element or the closing end element.
        /// Entries with type NULL, an empty type or an unconvertible value are skipped and leave
        /// the existing value unchanged. Accepted values go through the indexer, so they are marked
        /// as changed.
        /// </summary>
        public virtual void ReadFromXmlReader(XmlTextReader yReader)
		{
			// valueName = LName
			// valueType = FieldType
			// valueValue = Field
			if (!yReader.IsEmptyElement)
			{
				while (yReader.Read())
				{
					if (yReader.IsStartElement())
					{
						if (yReader.LocalName == "FieldData")
						{
							string fName = StringHelpers.IfNullEmpty(yReader.GetAttribute("FieldName"));
							string fType = StringHelpers.IfNullEmpty(yReader.GetAttribute("FieldType"));
							if (StringHelpers.IsNullOrEmpty(fType))
							{
								fType = "NULL";
							}
							// Consumes the element through its end tag, so the outer loop resumes
							// at the next sibling.
							string fVal = ReadXmlElementValue(yReader);

							if (fName != String.Empty)
							{
								object obj = null;
								if (fType != "NULL")
								{
									obj = StringHelpers.GetObjectEntsprechung(fVal, fType);
									if (obj != null)
									{
										this[fName] = obj;
									}
								}
							}
						}
						else
						{
							break;
						}
					}
					else
					{
						if (yReader.NodeType == XmlNodeType.EndElement)
						{
							break;
						}
					}
				}
			}

            if (__htexWellKnownXmlSerializedInstances != null)
            {
                ReloadAllWellKnownXmlNodeSaveableInstances();
            }
        }

		private string ReadXmlElementValue(XmlTextReader yReader)
		{
			string erg = String.Empty;
			bool noNodeYet = true;
			if (!yReader.IsEmptyElement)
			{
				while (noNodeYet && yReader.Read())
				{
					switch (yReader.NodeType)
					{
						case XmlNodeType.Text:
							// Literal backslash-n sequences become real newlines. If several text
							// nodes occur, the last one wins.
							erg = yReader.Value.Replace(@"\n","\n");
							break;
						case XmlNodeType.EndElement:
							noNodeYet = false;
							break;
					}
				}
			}
			return erg;
		}

		/// <summary>
		/// Same rules as the reader version; a missing FieldType defaults to NULL, so that entry is
		/// skipped.
		/// </summary>
		public virtual void ReadFromXmlNode(XmlNode yNode)
		{
			foreach (XmlNode fieldData in yNode.ChildNodes)
			{
				if (fieldData.LocalName == "FieldData")
				{
                    string fName = XmlHelper.GetAttributeValue("FieldName", String.Empty, fieldData);
                    string fType = XmlHelper.GetAttributeValue("FieldType", "NULL", fieldData);
					string fVal = fieldData.InnerText;
					if (fName != String.Empty)
					{
						object obj = null;
						if (fType != "NULL")
						{
							obj = StringHelpers.GetObjectEntsprechung(fVal, fType);
							if (obj != null)
							{
								this[fName] = obj;
							}
						}
					}
				}
			}

            if (__htexWellKnownXmlSerializedInstances != null)
            {
                ReloadAllWellKnownXmlNodeSaveableInstances();
            }
        }

		public virtual void WriteToXmlWriter(XmlTextWriter yXTW)
		{
			ExceptionListener exceptions = new ExceptionListener("FinalizeBeforeSetRecord");
			// Nothing is written when FinalizeBeforeSetRecord fails or records exceptions.
			if (this.FinalizeBeforeSetRecord(exceptions) && !exceptions.HasCatchedExceptions)
			{
				string[] namesInternal = GetNames(FeldSuche.Egal, new string[0]);
				foreach (string fName in namesInternal)
				{
					object value = this[fName];
					yXTW.WriteStartElement("FieldData");
					yXTW.WriteAttributeString("FieldName", fName);
					if (value == null)
					{
						yXTW.WriteAttributeString("FieldType", "NULL");
					}
					else
					{
						if (value is byte[])
						{
							yXTW.WriteAttributeString("FieldType", "byte[]");
						}
						else
						{
							// The type is written as the short runtime type name, such as Int32 or
							// String; byte arrays get the name byte[]. Null values get type NULL
							// and no text.
							yXTW.WriteAttributeString("FieldType", value.GetType().Name);
						}
						string sv = StringHelpers.GetStringEntsprechung(value);
						yXTW.WriteString(sv);
					}
					yXTW.WriteEndElement();
				}
			}
		}

		public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			ExceptionListener exceptions = new ExceptionListener("FinalizeBeforeSetRecord");
            if (this.FinalizeBeforeSetRecord(exceptions) && !exceptions.HasCatchedExceptions)
			{
				// Children are first copied into a list because removing nodes while enumerating
				// the live ChildNodes list would skip some.
				ArrayList nl = new ArrayList();
				foreach (XmlNode n in yNode.ChildNodes)
				{
					nl.Add(n);
				}
				foreach (XmlNode n in nl)
				{
					yNode.RemoveChild(n);
				}
				string[] namesInternal = GetNames(FeldSuche.Egal, new string[0]);
				foreach (string fName in namesInternal)
				{
					object value = this[fName];
					XmlNode fNode = XmlHelper.CreateSubNode("FieldData", yNode, yDocument);
					XmlHelper.SetAttributeValue("FieldName", fName, fNode, yDocument);
					if (value == null)
					{
						XmlHelper.SetAttributeValue("FieldType", "NULL", fNode, yDocument);
					}
					else
					{
						if (value is byte[])
						{
							XmlHelper.SetAttributeValue("FieldType", "byte[]", fNode, yDocument);
						}
						else
						{
							XmlHelper.SetAttributeValue("FieldType", value.GetType().Name, fNode, yDocument);
						}
						string sv = StringHelpers.GetStringEntsprechung(value);
						XmlText text = yDocument.CreateTextNode(sv);
						fNode.AppendChild(text);
					}
				}
			}
        }

        #endregion

        #region Well-known IXmlNodeSaveable instance handling

        /// <summary>
        /// Keyed by the trimmed, lowercased field name and created only when first needed.
        /// </summary>
        private HashtableEx<string, IXmlNodeSaveable> __htexWellKnownXmlSerializedInstances;

        private HashtableEx<string, IXmlNodeSaveable> _htexWellKnownXmlSerializedInstances
        {
            get
            {
                if (__htexWellKnownXmlSerializedInstances == null)
                {
                    __htexWellKnownXmlSerializedInstances = new HashtableEx<string, IXmlNodeSaveable>();
                }
                return __htexWellKnownXmlSerializedInstances;
            }
        }

        private void SaveAllWellKnownXmlSerializedInstancesToDataFields()
        {
            if (__htexWellKnownXmlSerializedInstances != null)
            {
                foreach (KeyValuePair<string, IXmlNodeSaveable> kvp in __htexWellKnownXmlSerializedInstances)
                {
                    string instanceAsWellFormedXml = XmlHelper.WriteToStringAsXmlDocument(kvp.Value);
                    string oldValue = this[kvp.Key] as string;
                    // Writing only when the XML text differs keeps unchanged instances from
                    // marking their fields as changed.
                    if (instanceAsWellFormedXml != oldValue)
                    {
                        this[kvp.Key] = instanceAsWellFormedXml;
                    }
                }
            }
        }

        protected T GetWellKnownXmlNodeSaveableInstance<T>(string yName)
            where T: class, IXmlNodeSaveable
        {
            // Names are normalized, so " Config " and "config" share one cached instance.
            string actName = yName.Trim().ToLowerInvariant();
            // A cached instance of another type yields null here and is replaced by a newly
            // created T.
            T myRetVal = _htexWellKnownXmlSerializedInstances[actName] as T;
            if (myRetVal == null)
            {
                myRetVal = CreateWellKnownXmlNodeSaveableInstance<T>(yName);
                // A failed creation caches nothing, so the next call tries again. A created
                // instance is cached even when its field is empty.
                if (myRetVal != null)
                {
                    _htexWellKnownXmlSerializedInstances[actName] = myRetVal;

                    string myStrVal = GetString(yName, "");
                    if (!StringHelpers.IsNullOrEmpty(myStrVal))
                    {
                        XmlHelper.FillFromStringAsXmlDocument(myRetVal, myStrVal);
                    }
                }
            }

            return myRetVal;
        }

        protected void ReloadAllWellKnownXmlNodeSaveableInstances()
        {
            // Each cached instance is refilled from its string field; an empty field leaves the
            // instance as it is.
            if (__htexWellKnownXmlSerializedInstances != null)
            {
                foreach (string myKey in __htexWellKnownXmlSerializedInstances.Keys)
                {
                    IXmlNodeSaveable myInstance = __htexWellKnownXmlSerializedInstances[myKey];

                    string myStrVal = GetString(myKey, "");
                    if (!StringHelpers.IsNullOrEmpty(myStrVal))
                    {
                        XmlHelper.FillFromStringAsXmlDocument(myInstance, myStrVal);
                    }
                }
            }
        }

        protected virtual T CreateWellKnownXmlNodeSaveableInstance<T>(string yFieldName)
            where T: class, IXmlNodeSaveable
        {
            try
            {
                Type newType = typeof(T);
                // Non-public parameterless constructors are accepted as well. Failure is logged
                // and null is returned rather than thrown.
                ConstructorInfo defCtor = newType.GetConstructor(
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance,
                    null, new Type[0], null);
                if (defCtor != null)
                {
                    return defCtor.Invoke(new object[0]) as T;
                }
                else
                {
                    throw new MissingMethodException(string.Format("Es konnte kein parameterloser Konstruktor für Typ {0} gefunden werden!", newType.FullName));
                }

            }
            catch (Exception myException)
            {
                DebugLogE.WriteLine("Fehler beim Instanzieren einer WellKnownXmlNodeSaveableInstance des Typs {0}:\r\n{1}", typeof(T).FullName, new ExceptionInfo(myException));
            }

            return null;
        }

        #endregion

        #region Cloneable Members

        public virtual void ImportFromClone(object yClone)
		{
			// Non-holder arguments are ignored without error.
			UniversalDataHolderBase src = yClone as UniversalDataHolderBase;
			if (src != null)
			{
				this.ImportFromDataHolder(src);
			}
		}

		/// <summary>
		/// Diese Methode liefert einen Klon dieses DataHolders
		/// </summary>
		/// <returns></returns>
		public virtual object Clone()
		{
			// The copy includes values, change marks, context and sub holders. Field values
			// themselves are copied by reference.
			UniversalDataHolderBase newDH = NewHolderBase();
			newDH.ImportFromClone(this);
			return newDH;
		}
		#endregion

      #region Edit concept

      protected virtual void OnEditBegun()
		{
			// The delegate is copied to a local before the null check, so a handler removed in
			// between does not cause a null call.
			EventHandler eh = _editBegun;
			if (eh != null)
				eh(this, new EventArgs());
		}

		protected virtual void OnEditEnded()
		{
			EventHandler eh = _editEnded;
			if (eh != null)

				eh(this, new EventArgs());
		}

		protected virtual void OnEditCancelled()
		{
			EventHandler eh = _editCancelled;
			if (eh != null)
				eh(this, new EventArgs());
		}

		protected virtual void OnEditEnding(CancelEventArgs args)
		{
			CancelEventHandler eh = _editEnding;
			if (eh != null)
			{
				eh(this, args);
			}
		}

		public bool InEditMode
		{
			get
			{
				// Only an open edit copy counts; a cancelled or completed edit leaves this false.
				return _currentEditedData != null;
			}
		}

		#region KAND: Schreibfunktionen
		public virtual void EndEdit()
		{
			//Bevor editiert wird, werden die internen XmlNodeSaveable-Instanzen noch persistiert
			if (__htexWellKnownXmlSerializedInstances != null)
			{
				// Runs even without an open edit, and then writes into the committed store.
				SaveAllWellKnownXmlSerializedInstancesToDataFields();
			}

			if (_currentEditedData != null)
			{
				CancelEventArgs args = new CancelEventArgs(false);
				OnEditEnding(args);
				if (!args.Cancel)
				{
					// Copies the edited values into the committed store; the edit copy is
					// discarded afterwards.
					_currentEditedData.WriteTo(_htStoredData, _structure);
					_currentEditedData = null;
					if (_stackEditStates != null && _stackEditStates.Count > 0)
					{
						// A stacked outer edit state becomes current again; otherwise the stack is
						// released.
						_currentEditedData = _stackEditStates.Pop() as UniversalDataHolderDataStore;
					}
					else
					{
						_stackEditStates = null;
					}
					ChangedFieldNamesEndEdit();

					OnEditEnded();
				}
			}
		}

		public virtual void CancelEdit()
		{
			if (_currentEditedData != null)
			{
				// Edited values are discarded without touching the committed store.
				_currentEditedData = null;
				if (_stackEditStates != null && _stackEditStates.Count > 0)
				{
					_currentEditedData = _stackEditStates.Pop() as UniversalDataHolderDataStore;
				}
				else
				{
					_stackEditStates = null;
				}
				ChangedFieldNamesCancelEdit();
				OnEditCancelled();
			}

			// Runs even when no edit is open. Cached XML instances are disposed and dropped, so
			// the next lookup rebuilds them from the field strings.
			if (__htexWellKnownXmlSerializedInstances != null)
			{
				foreach (var instance in __htexWellKnownXmlSerializedInstances.Values)
				{
					var disposable = instance as IDisposable;
					if (disposable != null)
						disposable.Dispose();
				}
                __htexWellKnownXmlSerializedInstances.Clear();
                __htexWellKnownXmlSerializedInstances = null;
			}
		}

		#region KAND: Lesefunktionen
		public virtual void BeginEdit()
		{
			//Bevor editiert wird, werden die internen XmlNodeSaveable-Instanzen noch persistiert
			if (__htexWellKnownXmlSerializedInstances != null && __htexWellKnownXmlSerializedInstances.Count > 0)
			{
				SaveAllWellKnownXmlSerializedInstancesToDataFields();
			}

			// A second BeginEdit during an open edit does nothing and raises no event.
			if (_currentEditedData == null)
			{
				_currentEditedData = _structure.CreateDataStoreForEditedData(null);
				// The edit copy starts as a full copy of the committed values, so reads stay
				// consistent.
				_htStoredData.WriteTo(_currentEditedData, _structure);
				ChangedFieldNamesBeginEdit();

				OnEditBegun();
			}
        }
		#endregion

		#endregion

		#endregion

		#region enum FeldSuche
		/// <summary>
		/// Egal selects all known names. NotNull selects names whose value is neither null nor
		/// DBNull. Null selects missing, null or DBNull values.
		/// </summary>
		public enum FeldSuche
		{
			Egal = 0,
			NotNull = 1,
			Null = 2
		}
		#endregion
    }
}
