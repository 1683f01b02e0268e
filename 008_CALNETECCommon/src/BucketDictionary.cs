/*
 * Groups values under keys: a Hashtable maps each key to its own List<TValue>, and reading the
 * indexer for an unknown key stores and returns an empty list, so callers can append without
 * checking first. The removal methods can dispose values and keys before they drop an entry. The
 * nested enumerator walks the Hashtable live, so reading a new key inside such a loop adds an
 * entry and makes the enumerator throw.
 */
namespace CALNETEC.Common;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Beispiel:
/// BucketDictionary<int, string> vBD = new BucketDictionary<int, string>();
/// vBD[1].Add("1a");
/// vBD[1].Add("1b");
/// vBD[2].Add("2a");
/// vBD[2].Add("2b");
/// vBD[3].Add("3a"); 
///    ...ergibt 3 Listen mit je 2 Einträgen. Die Listen enthalten "1a"+"1b", "2a"+"2b", "3a" 
/// </summary>
[Serializable]
[DebuggerDisplay("Count = {Count}")]
public class BucketDictionary<TKey, TValue> :
    ICloneable, IEnumerable, IEnumerable<KeyValuePair<TKey, List<TValue>>> {
  /// <summary>
  /// Holds one List&lt;TValue&gt; per key, stored untyped and cast back on every read.
  /// </summary>
  private Hashtable _htListsByKey = new Hashtable();

  public BucketDictionary() {
  }

  /// <summary>
  /// Getting never returns null: a missing key, or one stored with null, gets a new empty list.
  /// Setting stores the given list as it is.
  /// </summary>
  public List<TValue> this[TKey yKey] {
    get { return this.GetList(yKey, yEnsure: true); }
    set { _htListsByKey[yKey] = value; }
  }

  public int Count {
    get { return _htListsByKey.Count; }
  }

  public object SyncRoot {
    get { return _htListsByKey.SyncRoot; }
  }

  public IEnumerable<TKey> Keys {
    get { return new TypeCastEnumerable<TKey>(_htListsByKey.Keys); }
  }

  /// <summary>
  /// Copies the keys into a new list on each call, so a caller may remove entries while looping
  /// over the copy.
  /// </summary>
  public List<TKey> KeysList {
    get {
      List<TKey> vRes = new List<TKey>();
      foreach (DictionaryEntry vEntry in _htListsByKey) {
        vRes.Add((TKey)vEntry.Key);
      }
      return vRes;
    }
  }

  public IEnumerable<List<TValue>> Lists {
    get {
      return new TypeCastEnumerable<List<TValue>>(_htListsByKey.Values);
    }
  }

  public List<List<TValue>> ListOfLists {
    get {
      List<List<TValue>> vRes = new List<List<TValue>>();
      foreach (DictionaryEntry vEntry in _htListsByKey) {
        vRes.Add((List<TValue>)vEntry.Value);
      }
      return vRes;
    }
  }

  public void Clear() {
    _htListsByKey.Clear();
  }

  /// <summary>
  /// Loops over a key array snapshot, because removing entries while enumerating the Hashtable
  /// would break its enumerator. Disposable values and keys are disposed before each list is
  /// emptied and its entry removed.
  /// </summary>
  public void ClearAndDisposeAll() {
    foreach (TKey vKey in this.KeysToArray()) {
      List<TValue> vList = this[vKey];
      foreach (TValue yValue in vList) {
        if (yValue is IDisposable) {
          ((IDisposable)yValue).Dispose();
        }
      }
      vList.Clear();
      if (vKey is IDisposable) {
        ((IDisposable)vKey).Dispose();
      }
      _htListsByKey.Remove(vKey);
    }
  }

  public TKey[] KeysToArray() {
    return this.KeysList.ToArray();
  }

  public List<TValue>[] ListsToArray() {
    return this.ListOfLists.ToArray();
  }

  public bool ContainsKey(TKey yKey) {
    return _htListsByKey.ContainsKey(yKey);
  }

  /// <summary>
  /// With yEnsure false, a missing key or a stored value that is not a List&lt;TValue&gt; yields
  /// null.
  /// </summary>
  public List<TValue> GetList(TKey yKey, bool yEnsure = true) {
    List<TValue> vList = _htListsByKey[yKey] as List<TValue>;
#pragma warning disable S2589 // Boolean expressions should not be gratuitous
    if (yEnsure && vList == null) {
      vList = new List<TValue>();
      _htListsByKey[yKey] = vList;
    }
#pragma warning restore S2589 // Boolean expressions should not be gratuitous
    return vList;
  }

  /// <summary>
  /// Returns the keys of the other dictionary that also exist here, in the other's key order; the
  /// value types may differ because only keys are compared.
  /// </summary>
  public TKey[] ExtractSameKeys<TValue2>(BucketDictionary<TKey, TValue2> yOtherBDict) {
    List<TKey> vResList = new List<TKey>();
    foreach (TKey vKey in yOtherBDict.KeysList) {
      if (this.ContainsKey(vKey)) {
        vResList.Add(vKey);
      }
    }
    return vResList.ToArray();
  }

  /// <summary>
  /// For example, other keys {1, 2, 3} and own keys {2} give [1, 3], in the other dictionary's
  /// order.
  /// </summary>
  public TKey[] ExtractKeysNotInMe<TValue2>(BucketDictionary<TKey, TValue2> yOtherBDict) {
    List<TKey> vResList = new List<TKey>();
    foreach (TKey vKey in yOtherBDict.KeysList) {
      if (!this.ContainsKey(vKey)) {
        vResList.Add(vKey);
      }
    }
    return vResList.ToArray();
  }

  /// <summary>
  /// The indexer creates a list for a missing key, so vList is never null here, and the entry is
  /// then removed, leaving nothing behind. Clearing also empties the list for anyone still holding
  /// a reference to it.
  /// </summary>
  public void RemoveAll(TKey yKey) {
    List<TValue> vList = this[yKey];
    if (vList != null) {
      vList.Clear();
      _htListsByKey.Remove(yKey);
    }
  }

  public void RemoveAndDisposeAll(TKey yKey) {
    List<TValue> vList = this[yKey];
    if (vList != null) {
      foreach (TValue yValue in vList) {
        if (yValue is IDisposable) {
          ((IDisposable)yValue).Dispose();
        }
      }
      vList.Clear();
      if (yKey is IDisposable) {
        ((IDisposable)yKey).Dispose();
      }
      _htListsByKey.Remove(yKey);
    }
  }

  #region public object Clone()

  /// <summary>
  /// Hashtable.Clone is shallow, so for keys present before cloning both objects share the same
  /// List&lt;TValue&gt;: adding through the clone changes the original's bucket. Adding or removing
  /// keys affects only one of them.
  /// </summary>
  public object Clone() {
    BucketDictionary<TKey, TValue> vResObject = new BucketDictionary<TKey, TValue>();

    vResObject._htListsByKey = (_htListsByKey.Clone() as Hashtable);

    return vResObject;
  }

  #endregion public object Clone()

  public IEnumerator GetEnumerator() {
    return new BDEnumerator<TKey, TValue>(this);
  }

  IEnumerator<KeyValuePair<TKey, List<TValue>>> IEnumerable<KeyValuePair<TKey, List<TValue>>>.GetEnumerator() {
    return new BDEnumerator<TKey, TValue>(this);
  }

  #region private class BDEnumerator : IEnumerator

  /// <summary>
  /// Adapts the Hashtable's enumerator, casting each DictionaryEntry to a KeyValuePair on access.
  /// </summary>
  private class BDEnumerator<TKeyEnum, TValueEnum> :
      IEnumerator<KeyValuePair<TKeyEnum, List<TValueEnum>>> {
    private IEnumerator _runningEnum;
    private BucketDictionary<TKeyEnum, TValueEnum> _parent;

    public BDEnumerator(BucketDictionary<TKeyEnum, TValueEnum> yParent) {
      _parent = yParent;
      _runningEnum = yParent._htListsByKey.GetEnumerator();
    }

    #region IEnumerator<X> Members

    public KeyValuePair<TKeyEnum, List<TValueEnum>> Current {
      get {
        DictionaryEntry vEntry = (DictionaryEntry)_runningEnum.Current;
        return new KeyValuePair<TKeyEnum, List<TValueEnum>>(
            (TKeyEnum)vEntry.Key,
            (List<TValueEnum>)vEntry.Value);
      }
    }

    public void Dispose() {
      IDisposable vRunDisp = _runningEnum as IDisposable;
      if (vRunDisp != null) {
        vRunDisp.Dispose();
      }
      _runningEnum = null;
      _parent = null;
    }

    #endregion IEnumerator<X> Members

    #region IEnumerator Members

    object IEnumerator.Current {
      get { return this.Current; }
    }

    public bool MoveNext() {
      return _runningEnum.MoveNext();
    }

    /// <summary>
    /// Takes a fresh enumerator from the parent rather than resetting the old one.
    /// </summary>
    public void Reset() {
      _runningEnum = _parent._htListsByKey.GetEnumerator();
    }

    #endregion IEnumerator Members
  }

  #endregion private class BDEnumerator : IEnumerator
}
