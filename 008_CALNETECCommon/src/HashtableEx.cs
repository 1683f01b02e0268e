/*
 * Wraps a non-generic Hashtable in a typed dictionary that casts keys and values back to TKey and
 * TValue on every read. Keys, Values and enumeration hand out copied snapshots, so callers may
 * change the table while looping over them. HashtableExHelper splits two such tables into keys or
 * values found only in one, only in the other, or in both. For shared keys it pairs both values in
 * a DoubleValueDictEntry.
 */
namespace CALNETEC.Common;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

public static class HashtableExHelper {
  /// <typeparam name="T">Typ des Schlüssels</typeparam>
  /// <typeparam name="X">Werttyp für Hashtable 1</typeparam>
  /// <typeparam name="Y">Werttyp für Hashtable 2</typeparam>
  /// <param name="yDict1">Hashtable 1</param>
  /// <param name="yDict2">Hashtable 2</param>
  /// <param name="yNichtIn1">nur in Hashtable 2 enthaltene Schlüssel</param>
  /// <param name="yNichtIn2">nur in Hashtable 1 enthaltene Schlüssel</param>
  /// <param name="yInBeiden">in beiden Hashtables enthaltene Schlüssel</param>
  public static void CalcDifferencesKeys<T, X, Y>(HashtableEx<T, X> yDict1, HashtableEx<T, Y> yDict2, out T[] yNichtIn1, out T[] yNichtIn2, out T[] yInBeiden) {
    // Each key of yDict2 lands in exactly one of the first two lists, so the second loop only
    // collects keys missing from yDict2. For example, keys {1, 2} and {2, 3} give yNichtIn1 [3],
    // yNichtIn2 [1] and yInBeiden [2].
    List<T> vInBeiden = new List<T>();

    List<T> vNichtIn1 = new List<T>();
    foreach (T vKey in yDict2.Keys) {
      if (!yDict1.ContainsKey(vKey)) {
        vNichtIn1.Add(vKey);
      } else {
        vInBeiden.Add(vKey);
      }
    }

    List<T> vNichtIn2 = new List<T>();
    foreach (T vKey in yDict1.Keys) {
      if (!yDict2.ContainsKey(vKey)) {
        vNichtIn2.Add(vKey);
      }
    }

    yNichtIn1 = vNichtIn1.ToArray();
    yNichtIn2 = vNichtIn2.ToArray();
    yInBeiden = vInBeiden.ToArray();
  }

  /// <summary>
  /// Splits the keys the same way as CalcDifferencesKeys but returns values: the only-in-one lists
  /// hold that table's values. Each shared key yields one entry carrying its yDict1 and yDict2
  /// values.
  /// </summary>
  public static void CalcDifferencesValues<T, X, Y>(
      HashtableEx<T, X> yDict1,
      HashtableEx<T, Y> yDict2,
      out Y[] yNichtIn1,
      out X[] yNichtIn2,
      out DoubleValueDictEntry<T, X, Y>[] yInBeiden) {
    List<DoubleValueDictEntry<T, X, Y>> vInBeiden = new List<DoubleValueDictEntry<T, X, Y>>();

    List<Y> vNichtIn1 = new List<Y>();
    foreach (T vKey in yDict2.Keys) {
      if (!yDict1.ContainsKey(vKey)) {
        vNichtIn1.Add(yDict2[vKey]);
      } else {
        vInBeiden.Add(new DoubleValueDictEntry<T, X, Y>(vKey, yDict1[vKey], yDict2[vKey]));
      }
    }

    List<X> vNichtIn2 = new List<X>();
    foreach (T vKey in yDict1.Keys) {
      if (!yDict2.ContainsKey(vKey)) {
        vNichtIn2.Add(yDict1[vKey]);
      }
    }

    yNichtIn1 = vNichtIn1.ToArray();
    yNichtIn2 = vNichtIn2.ToArray();
    yInBeiden = vInBeiden.ToArray();
  }
}

/// <summary>
/// Serves as the debugger view of a table: Items is marked RootHidden, so entries show directly as
/// children instead of under an Items node.
/// </summary>
class HashtableExDebugViewProxy {
  private IHashtableExDebuggable _parent;

  public HashtableExDebugViewProxy(IHashtableExDebuggable yParent) {
    this._parent = yParent;
  }

  [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
  public KeyValuePairDebug[] Items {
    get { return this._parent.GetDictionaryEntriesForDebug().ToArray(); }
  }

  /// <summary>
  /// Displays each entry as its value, named by its key in brackets.
  /// </summary>
  [DebuggerDisplay("{value}", Name = "[{key}]", Type = "")]
  internal class KeyValuePairDebug {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private object key;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private object value;

    public KeyValuePairDebug(object key, object value) {
      this.value = value;
      this.key = key;
    }

    public object Key {
      get { return key; }
    }

    public object Value {
      get { return value; }
    }
  }
}

/// <summary>
/// Attaches a key to a pair of values, one from each table compared by CalcDifferencesValues.
/// </summary>
[Serializable]
public class DoubleValueDictEntry<TKey, XValue, YValue> : ValuePair<XValue, YValue> {
  private TKey _key;

  /// <summary>
  /// Leaves the key at default(TKey), and the base pair comes from its own parameterless
  /// constructor.
  /// </summary>
  protected DoubleValueDictEntry() {
    _key = default(TKey);
  }

  public DoubleValueDictEntry(TKey yKey, XValue yValueX, YValue yValueY)
      : base(yValueX, yValueY) {
    _key = yKey;
  }

  public virtual TKey Key {
    get { return _key; }
    set { _key = value; }
  }
}

[Serializable]
[DebuggerTypeProxy(typeof(HashtableExDebugViewProxy))]
[DebuggerDisplay("Count = {Count}")]
public class HashtableEx<TKey, TValue> : ICloneable, IEnumerable<KeyValuePair<TKey, TValue>>,
    IReadOnlyHashtableEx<TKey, TValue>, IHashtableExDebuggable {
  private Hashtable _htDaten;

  public HashtableEx() {
    _htDaten = new Hashtable();
  }

  /// <summary>
  /// Stores the given table itself without copying, so changes made through either object are seen
  /// by both.
  /// </summary>
  public HashtableEx(Hashtable yBaseHashTable) {
    _htDaten = yBaseHashTable;
  }

  public void Clear() {
    _htDaten.Clear();
  }

  public object SyncRoot {
    get { return _htDaten.SyncRoot; }
  }

  public bool ContainsKey(TKey yKey) {
    return _htDaten.ContainsKey(yKey);
  }

  public bool ContainsValue(TValue yValue) {
    return _htDaten.ContainsValue(yValue);
  }

  public void CopyTo(ICollection<KeyValuePair<TKey, TValue>> yCollection) {
    foreach (DictionaryEntry vEntry in _htDaten) {
      KeyValuePair<TKey, TValue> vEintrag = new KeyValuePair<TKey, TValue>((TKey)vEntry.Key, (TValue)vEntry.Value);
      yCollection.Add(vEintrag);
    }
  }

  public int Count {
    get { return _htDaten.Count; }
  }

  /// <summary>
  /// Each call builds a new list, so changing it does not touch the table.
  /// </summary>
  public ICollection<TKey> Keys {
    get { return this.KeysList; }
  }

  public ICollection<TValue> Values {
    get { return this.ValuesList; }
  }

  private List<TKey> KeysList {
    get {
      List<TKey> vRes = new List<TKey>();
      foreach (TKey vKey in _htDaten.Keys) {
        vRes.Add(vKey);
      }
      return vRes;
    }
  }

  private List<TValue> ValuesList {
    get {
      List<TValue> vRes = new List<TValue>();
      foreach (DictionaryEntry vEntry in _htDaten) {
        vRes.Add((TValue)vEntry.Value);
      }
      return vRes;
    }
  }

  public TKey[] KeysToArray() {
    return this.KeysList.ToArray();
  }

  public TValue[] ValuesToArray() {
    return this.ValuesList.ToArray();
  }

  /// <summary>
  /// A missing key reads as null. That yields null for a reference TValue but fails the unboxing
  /// cast for a value type. Setting adds the key or overwrites its value.
  /// </summary>
  public TValue this[TKey yKey] {
    get { return (TValue)_htDaten[yKey]; }
    set { _htDaten[yKey] = value; }
  }

  /// <summary>
  /// Returns yDefaultValue when the key is missing or its stored value is null or not a TValue. For
  /// example, an int table read as [7, -1] with no key 7 gives -1.
  /// </summary>
  public TValue this[TKey yKey, TValue yDefaultValue] {
    get {
      object vRval = _htDaten[yKey];
      if (vRval != null && vRval is TValue) {
        return (TValue)vRval;
      }
      return yDefaultValue;
    }
  }

  public void Remove(TKey yKey) {
    _htDaten.Remove(yKey);
  }

  public TKey[] ExtractSameKeys<TValue2>(IReadOnlyHashtableEx<TKey, TValue2> yOtherHTEx) {
    List<TKey> vResList = new List<TKey>();
    foreach (TKey vKey in yOtherHTEx.Keys) {
      if (this.ContainsKey(vKey)) {
        vResList.Add(vKey);
      }
    }
    return vResList.ToArray();
  }

  public TKey[] ExtractKeysNotInMe<TValue2>(IReadOnlyHashtableEx<TKey, TValue2> yOtherHTEx) {
    List<TKey> vResList = new List<TKey>();
    foreach (TKey vKey in yOtherHTEx.Keys) {
      if (!this.ContainsKey(vKey)) {
        vResList.Add(vKey);
      }
    }
    return vResList.ToArray();
  }

  #region "add" d.h. eine Art append für eine Hashtable

  /// <summary>
  /// Goes through the indexer, so a duplicate key overwrites its value instead of throwing as
  /// Hashtable.Add would.
  /// </summary>
  public void Add(TKey yKey, TValue yValue) {
    this[yKey] = yValue;
  }

  #endregion "add" d.h. eine Art append für eine Hashtable

  /// <summary>
  /// The callback supplies each object's key, and a later object with the same key replaces an
  /// earlier one.
  /// </summary>
  public void FillFrom(IEnumerable<TValue> yObjects, DetermineKeyDelegate<TKey, TValue> yCallback) {
    foreach (TValue vO in yObjects) {
      TKey vKey = yCallback(vO);
      this[vKey] = vO;
    }
  }

  #region public object Clone()

  /// <summary>
  /// Hashtable.Clone copies entries shallowly, so the key sets diverge afterwards while
  /// reference-type values stay shared.
  /// </summary>
  public object Clone() {
    HashtableEx<TKey, TValue> vResObject = new HashtableEx<TKey, TValue>();

    vResObject._htDaten = (_htDaten.Clone() as Hashtable);

    return vResObject;
  }

  #endregion public object Clone()

  #region IEnumerable Members

  /// <summary>
  /// Copies all entries into a list first, so the caller may modify the table while enumerating.
  /// </summary>
  IEnumerator IEnumerable.GetEnumerator() {
    List<KeyValuePair<TKey, TValue>> vEnumList = new List<KeyValuePair<TKey, TValue>>();
    foreach (DictionaryEntry vEntry in _htDaten) {
      var vKVP = new KeyValuePair<TKey, TValue>((TKey)vEntry.Key, (TValue)vEntry.Value);
      vEnumList.Add(vKVP);
    }
    return vEnumList.GetEnumerator();
  }

  #endregion IEnumerable Members

  #region IEnumerable<KeyValuePair<TKey,TValue>> Members

  public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
    List<KeyValuePair<TKey, TValue>> vEnumList = new List<KeyValuePair<TKey, TValue>>();
    foreach (DictionaryEntry vEntry in _htDaten) {
      var vKVP = new KeyValuePair<TKey, TValue>((TKey)vEntry.Key, (TValue)vEntry.Value);
      vEnumList.Add(vKVP);
    }
    return vEnumList.GetEnumerator();
  }

  #endregion

  #region Implementation of IDebugViewData

  /// <summary>
  /// Yields raw keys and values without casting, and runs lazily over the live table.
  /// </summary>
  IEnumerable<HashtableExDebugViewProxy.KeyValuePairDebug> IHashtableExDebuggable.GetDictionaryEntriesForDebug() {
    foreach (DictionaryEntry iEntry in this._htDaten) {
      yield return new HashtableExDebugViewProxy.KeyValuePairDebug(iEntry.Key, iEntry.Value);
    }
  }

  #endregion
}
