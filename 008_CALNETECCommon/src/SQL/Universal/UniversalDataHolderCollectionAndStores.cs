/*
 * Provides the in-memory helpers around UniversalDataHolderBase: a searchable holder collection, a
 * changed-field tracker with edit snapshots, a multi-column comparer, a serializable context bag
 * and two interchangeable value stores. Searches and removals read each holder through its string
 * indexer and match with Equals tried in both directions. The changed-field tracker and the
 * hash-table store key names by ToUpperInvariant, so lookups ignore case, while the array store
 * maps names to slots through UniversalDataHolderTypedStructure. Most store methods take the
 * structure as an argument instead of holding it, so callers must pass the same structure each
 * time. The stores and the context write their own serialization entries, and the context first
 * lets a chain of client-side providers fill its parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Management;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Universal.QueryDef;
using Newtonsoft.Json;

namespace CALNETEC.Common.SQL.Universal;

/// <summary>
/// Untyped CollectionBase list of holders, searched linearly in insertion order.
/// </summary>
[Serializable]
public class UniversalDataHolderBaseCollection : CollectionBase
{
    /// <summary>
    /// Returns the index that the new holder was stored at.
    /// </summary>
    public int Add(UniversalDataHolderBase yDataHolder)
    {
        return List.Add(yDataHolder);
    }

    public UniversalDataHolderBase this[int yIndex] => (UniversalDataHolderBase)base.List[yIndex];

    /// <summary>
    /// Returns the first match in list order, or null when GetRecords finds nothing.
    /// </summary>
    public UniversalDataHolderBase this[string ySuchFeldName, object ySuchInhalt]
    {
        get
        {
            UniversalDataHolderBase result = null;
            UniversalDataHolderBase[] records = GetRecords(ySuchFeldName, ySuchInhalt);
            if (records != null)
            {
                result = records[0];
            }

            return result;
        }
    }

    /// <summary>
    /// Passing the base holder type turns the type filter off, so only the field value decides.
    /// </summary>
    public UniversalDataHolderBase[] GetRecords(string ySuchFeldName, object ySuchInhalt)
    {
        return GetRecords(ySuchFeldName, ySuchInhalt, typeof(UniversalDataHolderBase));
    }

    public UniversalDataHolderBase[] GetRecords(string ySuchFeldName, object ySuchInhalt,
        Type ySearchedType)
    {
        ArrayList a = new ArrayList();
        UniversalDataHolderBase[] array;

        foreach (object current in List)
        {
            if (current is UniversalDataHolderBase)
            {
                UniversalDataHolderBase universalDataHolderBase = (UniversalDataHolderBase)current;
                // Starts as a match so that, with the base type, every holder goes on to the value
                // test.
                bool isTypeMatch = true;
                if (ySearchedType != typeof(UniversalDataHolderBase))
                {
                    isTypeMatch = false;
                    Type type = universalDataHolderBase.GetType();
                    // A holder passes when its runtime type equals the searched type or is a base
                    // of it; searching with D, derived from B, matches holders of type D or B but
                    // not those of a subclass of D.
                    if ((ySearchedType == type) || (ySearchedType.IsSubclassOf(type)))
                    {
                        isTypeMatch = true;
                    }
                }

                if (isTypeMatch)
                {
                    object fieldValue = universalDataHolderBase[ySuchFeldName];
                    // Equals is tried from both sides, so a match needs one non-null side that
                    // reports equality; two nulls never match, and a boxed int 5 does not match a
                    // boxed long 5.
                    if (((fieldValue != null) && (fieldValue.Equals(ySuchInhalt))) || ((ySuchInhalt != null) && (ySuchInhalt.Equals(fieldValue))))
                    {
                        a.Add(universalDataHolderBase);
                    }
                }
            }
        }

        // With no match the result is null, not an empty array, which is why the indexer checks
        // for null.
        array = null;
        if (a.Count > 0)
        {
            // The array is created with the element type of the matches when they all share one
            // type, otherwise with the base holder type.
            Type elementType = a[0].GetType();
            foreach (object match in a)
            {
                if (match.GetType() != elementType)
                {
                    elementType = typeof(UniversalDataHolderBase);
                    break;
                }
            }
            // A derived element type lets the caller cast the result to that subclass array type,
            // for example Derived[].
            array = (UniversalDataHolderBase[])Array.CreateInstance(elementType, a.Count);
            a.CopyTo(array);
        }

        return array;
    }

    public int RemoveRecords(string ySuchFeld, object ySuchInhalt)
    {
        int result = 0;
        for (int i = 0; i < List.Count; i++)
        {
            // Every entry is cast to the holder type here, with no type check as in GetRecords.
            object fieldValue = ((UniversalDataHolderBase)List[i])[ySuchFeld];
            if (((fieldValue != null) && (fieldValue.Equals(ySuchInhalt))) || ((ySuchInhalt != null) && (ySuchInhalt.Equals(fieldValue))))
            {
                List.RemoveAt(i);
                // Steps back so the entry that moved into slot i after RemoveAt is tested as well.
                i--;
                result++;
            }
        }

        return result;
    }
}

/// <summary>
/// Records which fields of a holder changed, keyed case-insensitively, and follows IEditableObject
/// so an edit can be rolled back.
/// </summary>
[Serializable]
public class UniversalDataHolderChangedFieldsStore : IEditableObject
{
    /// <summary>
    /// Null outside edit mode; during an edit it holds a copy of the changed fields taken when the
    /// edit began.
    /// </summary>
    private Hashtable _htChangedFieldsBeforeEdit;
    /// <summary>
    /// Key is the upper-case name, value is the spelling from the first call for that name.
    /// </summary>
    private Hashtable _htCurrentChangedFields = new Hashtable();

    public int Count => _htCurrentChangedFields.Count;

    /// <summary>
    /// Returns the stored spellings in hashtable order, which need not be the order of the calls.
    /// </summary>
    public string[] ChangedFieldNames
    {
        get
        {
            List<string> list = new List<string>();
            foreach (string item in _htCurrentChangedFields.Values)
            {
                list.Add(item);
            }

            return list.ToArray();
        }
    }

    public virtual void SetFieldChanged(string yFieldName)
    {
        // Calling with "Name" and then "NAME" leaves one entry whose value stays "Name".
        string key = yFieldName.ToUpperInvariant();
        if (!_htCurrentChangedFields.ContainsKey(key))
        {
            _htCurrentChangedFields[key] = yFieldName;
        }
    }

    public bool Changed => _htCurrentChangedFields.Count > 0;

    public bool IsCompletelyEmpty
    {
        get
        {
            // While an edit is open this is false even if no field changed, unlike Changed.
            if ((_htChangedFieldsBeforeEdit == null) && ((_htCurrentChangedFields == null) || (_htCurrentChangedFields.Count <= 0)))
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Clears only the current changes; an open edit's snapshot stays, so CancelEdit can bring the
    /// pre-edit changes back.
    /// </summary>
    public virtual void ResetChangedStatus()
    {
        _htCurrentChangedFields.Clear();
    }

    /// <summary>
    /// Fills new tables instead of sharing the other store's, so later changes on one store do not
    /// reach the other.
    /// </summary>
    public void ImportFrom(UniversalDataHolderChangedFieldsStore yOtherStore)
    {
        if (yOtherStore._htChangedFieldsBeforeEdit != null)
        {
            _htChangedFieldsBeforeEdit = new Hashtable();
            foreach (DictionaryEntry de in yOtherStore._htChangedFieldsBeforeEdit)
            {
                _htChangedFieldsBeforeEdit[de.Key] = de.Value;
            }
        }
        else
        {
            _htChangedFieldsBeforeEdit = null;
        }

        _htCurrentChangedFields = new Hashtable();
        foreach (DictionaryEntry de in yOtherStore._htCurrentChangedFields)
        {
            _htCurrentChangedFields[de.Key] = de.Value;
        }
    }

    public bool InEditMode => _htChangedFieldsBeforeEdit != null;

    /// <summary>
    /// A second BeginEdit during an open edit is ignored, keeping the first snapshot.
    /// </summary>
    public void BeginEdit()
    {
        if (!InEditMode)
        {
            _htChangedFieldsBeforeEdit = new Hashtable();
            foreach (DictionaryEntry de in _htCurrentChangedFields)
            {
                _htChangedFieldsBeforeEdit[de.Key] = de.Value;
            }
        }
    }

    public void CancelEdit()
    {
        if (InEditMode)
        {
            // The snapshot table itself becomes the current set; no copy is needed because the
            // snapshot reference is dropped next.
            _htCurrentChangedFields = _htChangedFieldsBeforeEdit;
            _htChangedFieldsBeforeEdit = null;
        }
    }

    public void EndEdit()
    {
        if (InEditMode)
        {
            // Keeps the current changes and only discards the snapshot.
            _htChangedFieldsBeforeEdit = null;
        }
    }
}

/// <summary>
/// Orders holders column by column, with per-column descending order.
/// </summary>
[Serializable]
public class UniversalDataHolderComparer : IComparer
{
    /// <summary>
    /// Empty by default, so Compare returns 0 for any two holders until columns are set.
    /// </summary>
    private string[] _orderColumnNames = new string[0];

    private string[] __descendingColumnNames = new string[0];

    /// <summary>
    /// Upper-case lookup of descending columns, so Compare can test a column name regardless of
    /// case.
    /// </summary>
    private Hashtable _htDescendingColumnNamesByUpperColumnName = new Hashtable();

    public UniversalDataHolderComparer()
    {
    }

    public UniversalDataHolderComparer(UniversalDataHolderBase yDataHolder, string yOrderTagName)
    {
        // Takes the ordering columns from the holder's tag lookup; no column is descending.
        _orderColumnNames = yDataHolder.GetOrderFieldNamesByTagName(yOrderTagName);
    }

    public UniversalDataHolderComparer(params string[] yOrderColumnNames)
    {
        OrderColumnNames = yOrderColumnNames;
    }

    public string[] OrderColumnNames
    {
        get
        {
            return _orderColumnNames;
        }
        set
        {
            _orderColumnNames = value;
        }
    }

    public string[] DescendingColumnNames
    {
        get
        {
            return __descendingColumnNames;
        }
        set
        {
            // Only a different array reference rebuilds the lookup; assigning the same array after
            // changing its contents leaves the old lookup.
            if (__descendingColumnNames != value)
            {
                _htDescendingColumnNamesByUpperColumnName.Clear();
                __descendingColumnNames = value;
                foreach (string text in __descendingColumnNames)
                {
                    _htDescendingColumnNamesByUpperColumnName[text.ToUpperInvariant()] = text;
                }
            }
        }
    }

    public void SetDescendingColumnNames(params string[] yColumnNames)
    {
        DescendingColumnNames = yColumnNames;
    }

    public int Compare(object x, object y)
    {
        // Objects that are not holders become null and are ordered like null.
        UniversalDataHolderBase holderX = x as UniversalDataHolderBase;
        UniversalDataHolderBase holderY = y as UniversalDataHolderBase;
        // A null side sorts before a non-null one.
        if ((holderX == null) && (holderY != null))
        {
            return -1;
        }
        if ((holderX != null) && (holderY == null))
        {
            return 1;
        }
        int result = 0;
        string[] orderColumnNames = _orderColumnNames;
        // The first column that differs decides, and its result is negated when that column is
        // descending; with columns Name and Date, Date descending, equal names and a Date result
        // of 1 give -1.
        foreach (string columnName in orderColumnNames)
        {
            result = UniversalDataHolderBase.CompareColumn(columnName, holderX, holderY);
            if (result != 0)
            {
                if (!_htDescendingColumnNamesByUpperColumnName.ContainsKey(columnName.ToUpperInvariant()))
                {
                    break;
                }
                result = -result;
                break;
            }
        }
        return result;
    }
}

/// <summary>
/// Name-keyed parameter bag that travels with a holder and is filled by provider chains when it is
/// serialized or persisted.
/// </summary>
[Serializable]
public class UniversalDataHolderContext : ISerializable, ICloneable
{
    private Hashtable _contextParameters = new Hashtable();

    public UniversalDataHolderContext()
    {
    }

    /// <summary>
    /// The field initializer runs before this body, so the lock object exists; the table is then
    /// replaced by the deserialized one.
    /// </summary>
    private UniversalDataHolderContext(SerializationInfo info, StreamingContext context)
    {
        lock (_contextParameters.SyncRoot)
        {
            _contextParameters =
                (Hashtable)info.GetValue("_contextParameters", typeof(Hashtable));
        }
    }

    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        lock (_contextParameters.SyncRoot)
        {
            // Providers fill the context before it is written, so the stream carries their values
            // and this instance is changed too.
            FillWithClientContextProvider();
            info.AddValue("_contextParameters", _contextParameters, typeof(Hashtable));
        }
    }

    internal void FillWithClientContextProvider()
    {
        FillWithClientContextProvider(UniversalDataHolderBase.ClientSideContextProvider);
    }

    /// <summary>
    /// Walks the provider chain through NextProvider, head first, until a null link ends it.
    /// </summary>
    private void FillWithClientContextProvider(
        IClientSideAtSerializationUniversalDataHolderContextProvider yProvider)
    {
        if (yProvider != null)
        {
            yProvider.FillContext(this);
            FillWithClientContextProvider(yProvider.NextProvider);
        }
    }

    internal void FillWithServerContextProvider(UniversalDataHolderBase yDataHolder)
    {
        FillWithServerContextProvider(UniversalDataHolderBase.ServerSideContextProvider, yDataHolder);
    }

    private void FillWithServerContextProvider(
        IServerSideAtPersistationUniversalDataHolderContextProvider yProvider,
        UniversalDataHolderBase yDataHolder)
    {
        // Runs only with both a provider and a holder, and hands each provider the holder's
        // last-changed date fields.
        if ((yProvider != null) && (yDataHolder != null))
        {
            yProvider.FillContextFields(yDataHolder, this, yDataHolder.GetLastChangedDateFields());
            FillWithServerContextProvider(yProvider.NextProvider, yDataHolder);
        }
    }

    public Hashtable ContextParameters => _contextParameters;

    /// <summary>
    /// Keys and values that implement ICloneable are cloned, all others are shared with this
    /// context; an entry whose key is null after cloning is left out.
    /// </summary>
    public object Clone()
    {
        UniversalDataHolderContext result = new UniversalDataHolderContext();

        foreach (DictionaryEntry de in _contextParameters)
        {
            object key = de.Key;
            if (key is ICloneable)
            {
                key = ((ICloneable)key).Clone();
            }

            object value = de.Value;
            if (value is ICloneable)
            {
                value = ((ICloneable)value).Clone();
            }

            if (key != null)
            {
                result._contextParameters[key] = value;
            }
        }

        return result;
    }
}

/// <summary>
/// Storage for a holder's field values; each operation receives the structure that defines the
/// fields.
/// </summary>
[Serializable]
internal abstract class UniversalDataHolderDataStore
{
    public abstract void BulkFill(string[] yNames, UniversalDataHolderStructureBase yStructure,
        object[] yValues);

    public abstract void SetData(string yName, UniversalDataHolderStructureBase yStructure, object yValue);

    public abstract object GetData(string yName, UniversalDataHolderStructureBase yStructure);

    public abstract void Clear(UniversalDataHolderStructureBase yStructure);

    public abstract bool ContainsDataForName(string yName, UniversalDataHolderStructureBase yStructure);

    public abstract void WriteTo(UniversalDataHolderDataStore yOther, UniversalDataHolderStructureBase yStructure);

    public abstract int GetCount(UniversalDataHolderStructureBase yStructure);

    public abstract void OnDeserialization(UniversalDataHolderBase ySender);

    public abstract DictionaryEntry[] GetDataEntries(UniversalDataHolderStructureBase yStructure);

    public abstract void QuickFill(UniversalDataHolderStructureBase yStructure, object[] yData);

    public abstract void BulkMakeAllNull(UniversalDataHolderStructureBase yStructure);
}

/// <summary>
/// Store that keeps values in a hashtable keyed by upper-case field name, accepting any field name
/// and ignoring the structure in most operations.
/// </summary>
[Serializable]
internal sealed class UniversalDataHolderHashTableDataStore : UniversalDataHolderDataStore, ISerializable
{
    /// <summary>
    /// Not serialized directly; GetObjectData writes the entries one by one instead.
    /// </summary>
    [NonSerialized]
    private Hashtable _htData;

    public UniversalDataHolderHashTableDataStore()
    {
        _htData = new Hashtable();
    }

    /// <summary>
    /// Replaces all entries; names and values are parallel arrays, and two names that differ only
    /// in case make Hashtable.Add throw.
    /// </summary>
    public override void BulkFill(string[] yNames, UniversalDataHolderStructureBase yStructure, object[] yValues)
    {
        _htData.Clear();
        for (int i = 0; i < yNames.Length; i++)
        {
            _htData.Add(yNames[i].ToUpperInvariant(), yValues[i]);
        }
    }

    public override void SetData(string yName, UniversalDataHolderStructureBase yStructure, object yValue)
    {
        _htData[yName.ToUpperInvariant()] = yValue;
    }

    public override object GetData(string yName, UniversalDataHolderStructureBase yStructure)
    {
        return _htData[yName.ToUpperInvariant()];
    }

    public override void Clear(UniversalDataHolderStructureBase yStructure)
    {
        _htData.Clear();
    }

    public override bool ContainsDataForName(string yName, UniversalDataHolderStructureBase yStructure)
    {
        return _htData.ContainsKey(yName.ToUpperInvariant());
    }

    public override void WriteTo(UniversalDataHolderDataStore yOther, UniversalDataHolderStructureBase yStructure)
    {
        // The other store is expected to be a hash-table store; its entries are replaced by these.
        UniversalDataHolderHashTableDataStore htOwner = yOther as UniversalDataHolderHashTableDataStore;
        htOwner._htData.Clear();
        foreach (DictionaryEntry de in _htData)
        {
            htOwner._htData.Add(de.Key, de.Value);
        }
    }

    public override void OnDeserialization(UniversalDataHolderBase ySender)
    {
    }

    public override int GetCount(UniversalDataHolderStructureBase yStructure)
    {
        return _htData.Count;
    }

    public override DictionaryEntry[] GetDataEntries(UniversalDataHolderStructureBase yStructure)
    {
        List<DictionaryEntry> result = new List<DictionaryEntry>();
        foreach (DictionaryEntry de in _htData)
        {
            result.Add(de);
        }

        return result.ToArray();
    }

    /// <summary>
    /// Values are taken by position in the order GetNames yields the structure's names, so yData
    /// needs at least one value per name.
    /// </summary>
    public override void QuickFill(UniversalDataHolderStructureBase yStructure, object[] yData)
    {
        int index = 0;
        foreach (string name in yStructure.GetNames(
                     this, UniversalDataHolderBase.FeldSuche.Egal, new string[0]))
        {
            SetData(name, yStructure, yData[index]);
            index++;
        }
    }

    /// <summary>
    /// Keeps every key with a null value, so ContainsDataForName stays true for them, unlike after
    /// Clear.
    /// </summary>
    public override void BulkMakeAllNull(UniversalDataHolderStructureBase yStructure)
    {
        foreach (string name in yStructure.GetNames(
                     this, UniversalDataHolderBase.FeldSuche.Egal, new string[0]))
        {
            SetData(name, yStructure, null);
        }
    }

    private UniversalDataHolderHashTableDataStore(SerializationInfo info, StreamingContext context)
    {
        _htData = new Hashtable();
        // Names and values are read into arrays by the index in their entry name, because the
        // enumerator order is not relied on.
        int count = info.GetInt32("C");
        string[] names = new string[count];
        object[] values = new object[count];
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry serializationEntry = enumerator.Current;
            if (serializationEntry.Name.StartsWith("N"))
            {
                int index = Convert.ToInt32(serializationEntry.Name.Substring(1));
                names[index] = (string)serializationEntry.Value;
            }

            if (serializationEntry.Name.StartsWith("V"))
            {
                int index = Convert.ToInt32(serializationEntry.Name.Substring(1));
                values[index] = serializationEntry.Value;
            }
        }

        for (int i = 0; i < count; i++)
        {
            string name = names[i];
            if (name != null)
            {
                // A name without a V entry maps to null, matching the null values that were not
                // written.
                _htData[name] = values[i];
            }
        }
    }

    /// <summary>
    /// Writes the count and indexed pairs; the table A=1, B=null yields C=2, N0="A", V0=1, N1="B".
    /// </summary>
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("C", _htData.Count);
        int index = 0;
        foreach (DictionaryEntry de in _htData)
        {
            info.AddValue($"N{index}", (string)de.Key);
            if (de.Value != null)
            {
                info.AddValue($"V{index}", de.Value);
            }

            index++;
        }
    }
}

/// <summary>
/// Store that keeps values in an object array indexed by the typed structure's field positions.
/// </summary>
[Serializable]
internal sealed class UniversalDataHolderArrayDataStore : UniversalDataHolderDataStore, ISerializable
{
    private object[] _data;

    public UniversalDataHolderArrayDataStore(UniversalDataHolderBase yParent,
        UniversalDataHolderTypedStructure yStructure)
    {
        // One slot per structure field, all null at first.
        _data = new object[yStructure.Count];
    }

    public UniversalDataHolderArrayDataStore(UniversalDataHolderTypedStructure yStructure) : this(
        null, yStructure)
    {
    }

    public bool GetIsAllInitialized(UniversalDataHolderTypedStructure yStructure)
    {
        // True only when no slot is null and the array is at least as long as the structure.
        return (Array.IndexOf(_data, null) < 0) && (_data.Length >= yStructure.Count);
    }

    public override void BulkFill(string[] yNames, UniversalDataHolderStructureBase yStructure, object[] yValues)
    {
        for (int i = 0; i < yNames.Length; i++)
        {
            SetData(yNames[i], yStructure, yValues[i]);
        }
    }

    public override void SetData(string yName, UniversalDataHolderStructureBase yStructure, object yValue)
    {
        UniversalDataHolderTypedStructure typedStructure = (UniversalDataHolderTypedStructure)yStructure;
        // The name is mapped to a slot; an index outside the array is ignored by SetArrayData.
        int indexOfField = typedStructure.GetIndexOfField(yName);
        SetArrayData(indexOfField, typedStructure, yValue);
    }

    public override object GetData(string yName, UniversalDataHolderStructureBase yStructure)
    {
        UniversalDataHolderTypedStructure typedStructure = (UniversalDataHolderTypedStructure)yStructure;
        int indexOfField = typedStructure.GetIndexOfField(yName);
        return GetArrayData(indexOfField, typedStructure);
    }

    public override void Clear(UniversalDataHolderStructureBase yStructure)
    {
        // Drops the whole array rather than nulling its slots, unlike BulkMakeAllNull.
        _data = null;
    }

    public override bool ContainsDataForName(string yName, UniversalDataHolderStructureBase yStructure)
    {
        // A field holding null counts as having no data.
        return GetData(yName, yStructure) != null;
    }

    public override void WriteTo(UniversalDataHolderDataStore yOther, UniversalDataHolderStructureBase yStructure)
    {
        UniversalDataHolderTypedStructure typedStructure1 = yStructure as UniversalDataHolderTypedStructure;
        UniversalDataHolderArrayDataStore arrayStore = yOther as UniversalDataHolderArrayDataStore;
        // With a typed structure and an array store on both sides the array is copied in one step;
        // the elements themselves are shared.
        if ((typedStructure1 != null) && (arrayStore != null))
        {
            arrayStore._data = new object[_data.Length];
            Array.Copy(_data, 0, arrayStore._data, 0, _data.Length);
        }
        else
        {
            // Otherwise values are copied name by name for the names GetNames yields from the
            // other store.
            foreach (string name in yStructure.GetNames(yOther,
                         UniversalDataHolderBase.FeldSuche.NotNull, new string[0]))
            {
                object data = GetData(name, yStructure);
                yOther.SetData(name, yStructure, data);
            }
        }
    }

    public override int GetCount(UniversalDataHolderStructureBase yStructure)
    {
        // Reports the structure's field count, not the array length.
        return (yStructure as UniversalDataHolderTypedStructure).Count;
    }

    public override void OnDeserialization(UniversalDataHolderBase ySender)
    {
    }

    /// <summary>
    /// Returns the live array, so changes made by the caller reach this store.
    /// </summary>
    public object[] GetData(UniversalDataHolderTypedStructure yTypedStructure)
    {
        return _data;
    }

    public object GetArrayData(int yIndex, UniversalDataHolderTypedStructure yTypedStructure)
    {
        // Reads outside the array yield null instead of throwing.
        if ((yIndex >= 0) && (yIndex < _data.Length))
        {
            return _data[yIndex];
        }

        return null;
    }

    public void SetArrayData(int yIndex, UniversalDataHolderTypedStructure yTypedStructure, object yValue)
    {
        if ((yIndex >= 0) && (yIndex < _data.Length))
        {
            _data[yIndex] = yValue;
        }
    }

    public override DictionaryEntry[] GetDataEntries(UniversalDataHolderStructureBase yStructure)
    {
        UniversalDataHolderTypedStructure typedStructure = yStructure as UniversalDataHolderTypedStructure;
        List<DictionaryEntry> result = new List<DictionaryEntry>();
        // Pairs each field name with its slot; fields past the array's end get null.
        for (int i = 0; i < typedStructure.FieldNames.Length; i++)
        {
            DictionaryEntry item = new DictionaryEntry(typedStructure.FieldNames[i],
                GetArrayData(i, typedStructure));
            result.Add(item);
        }

        return result.ToArray();
    }

    public override void QuickFill(UniversalDataHolderStructureBase yStructure, object[] yData)
    {
        // Adopts the caller's array as the storage without copying it.
        _data = yData;
    }

    public override void BulkMakeAllNull(UniversalDataHolderStructureBase yStructure)
    {
        if (_data != null)
        {
            for (int i = 0; i < _data.Length; i++)
            {
                _data[i] = null;
            }
        }
    }

    private UniversalDataHolderArrayDataStore(SerializationInfo info, StreamingContext context)
    {
        int count = info.GetInt32("C");
        // Slots without a V entry stay null, matching values that were not written.
        _data = new object[count];
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry serializationEntry = enumerator.Current;
            if (serializationEntry.Name.StartsWith("V"))
            {
                int index = Convert.ToInt32(serializationEntry.Name.Substring(1));
                _data[index] = serializationEntry.Value;
            }
        }
    }

    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // Writes the array length as C and each non-null slot as V plus its index.
        info.AddValue("C", _data.Length);
        for (int i = 0; i < _data.Length; i++)
        {
            object obj = _data[i];
            if (obj != null)
            {
                info.AddValue($"V{i}", obj);
            }
        }
    }
}
