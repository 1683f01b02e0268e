/*
 * Keeps a set of entries keyed by name, each with a check flag, an arbitrary value and a
 * PELMETRAHashTableContext, and offers typed and formatted views of an entry's value. The
 * collection stores entries in a HashtableEx under each entry's Name, so the indexer, Contains,
 * RemoveEntry and the add methods all work through that key. A read through the indexer can insert
 * an entry when AutoEnsureEntries is on, while GetValue checks Contains first and so never does.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DataImport
{
    [Serializable]
    public class PELMETRACheckedNameObjectPairCollection
    {
        /// <summary>
        /// When true, reading a name that is not present through the indexer stores and returns a
        /// placeholder entry instead of passing back the table's null.
        /// </summary>
        bool _autoEnsureEntries = false;
        public bool AutoEnsureEntries
        {
            get => _autoEnsureEntries;
            set => _autoEnsureEntries = value;
        }

        HashtableEx<string, PELMETRACheckedNameObjectPair> _htxCollection = new HashtableEx<string, PELMETRACheckedNameObjectPair>();

        public PELMETRACheckedNameObjectPairCollection(bool yAutoEnsureEntries = false)
        {
            _autoEnsureEntries = yAutoEnsureEntries;
        }

        public void Clear()
        {
            _htxCollection.Clear();
        }
        /// <summary>
        /// Returns the backing table itself, so changes made through it bypass AddEntry and the
        /// auto-ensure path.
        /// </summary>
        public HashtableEx<string, PELMETRACheckedNameObjectPair> InnerList
        {
            get => _htxCollection;
        }
        public PELMETRACheckedNameObjectPair[] ToArray()
        {
            return _htxCollection.ValuesToArray();
        }

        public PELMETRACheckedNameObjectPair[] GetElements()
        {
            return ToArray();
        }
        /// <summary>
        /// Builds new pairs from Name, Checked and Value only, so each copy shares the original's
        /// Value object and starts with a fresh PELMETRAHashTableContext rather than the original's
        /// context.
        /// </summary>
        public PELMETRACheckedNameObjectPair[] CloneElements()
        {
            var yElements = new List<PELMETRACheckedNameObjectPair>();
            foreach (var yElement in _htxCollection.ValuesToArray())
            {
                yElements.Add(new PELMETRACheckedNameObjectPair(yElement.Name, yElement.Checked, yElement.Value)); 
            }
            return yElements.ToArray();
        }
        public int Count
        {
            get => _htxCollection.Count;
        }
        /// <summary>
        /// Builds a new list on every read, so adding to or removing from it leaves the collection
        /// unchanged.
        /// </summary>
        public List<string> Names
        {
            get
            {
                var myList = new List<string>();
                myList.AddRange(_htxCollection.KeysToArray()); 
                return myList;
            }
        }
        /// <summary>
        /// Each item is stored under its own Name; if two items in the sequence share a name, the
        /// later one is written last.
        /// </summary>
        public void AddRange(IEnumerable<PELMETRACheckedNameObjectPair> yEntries)
        {
            foreach (var yItem in yEntries)
            {
                _htxCollection[yItem.Name] = yItem; 
            }
        }
        /// <summary>
        /// Example: with AutoEnsureEntries on, this["Foo"] on an empty collection stores a new
        /// unchecked entry named Foo with a null value, and Count becomes 1. A plain read can
        /// therefore grow the collection.
        /// </summary>
        public PELMETRACheckedNameObjectPair this[string yName]
        {
            get
            {
                PELMETRACheckedNameObjectPair yResult = _htxCollection[yName];
                if (yResult == null && _autoEnsureEntries)
                {
                    yResult = new PELMETRACheckedNameObjectPair (yName, false, null);
                    _htxCollection[yName] = yResult; 
                }
                return yResult; 
            }
        }
        /// <summary>
        /// A name that is not present gives default(T), for example 0 for int, and no entry is
        /// created.
        /// </summary>
        public T GetValue<T>(string yName)
        {
            if (Contains(yName))
            {
                return this[yName].ValueAs<T>(); 
            }
            return default(T); 
        }
        public PELMETRACheckedNameObjectPair AddEntry(PELMETRACheckedNameObjectPair yEntry)
        {
            _htxCollection[yEntry.Name] = yEntry;
            return yEntry;
        }
        public PELMETRACheckedNameObjectPair AddEntry(string yName, bool yChecked, object yValue)
        {
            var yEntry = new PELMETRACheckedNameObjectPair(yName, yChecked, yValue);
            _htxCollection[yName] = yEntry;
            return yEntry;
        }
        public void RemoveEntry(string yName)
        {
            _htxCollection.Remove(yName);
        }
        public bool Contains(string yName)
        {
            return _htxCollection.ContainsKey(yName);
        }
    }
    /// <summary>
    /// Name and Value are read-only properties; they change only through SetName, SetValue and
    /// Import.
    /// </summary>
    [Serializable]
    public class PELMETRACheckedNameObjectPair
    {
        /// <summary>
        /// Unlike CloneElements, this copies the whole entry, context included, through
        /// DeepCloner.CloneWithSerialize.
        /// </summary>
        public PELMETRACheckedNameObjectPair GetClone()
        {
            return DeepCloner.CloneWithSerialize(this); 
        }
        /// <summary>
        /// Overwrites this entry in place; the value and the context are taken through
        /// DeepCloner.CloneWithSerialize rather than by reference.
        /// </summary>
        public void Import(PELMETRACheckedNameObjectPair yAnother)
        {
            _name = yAnother.Name;
            _checked = yAnother.Checked;
            _value = DeepCloner.CloneWithSerialize(yAnother.Value);
            _htxContext = DeepCloner.CloneWithSerialize(yAnother.HTXContext);
        }

        string _name = "";
        bool _checked = false;

        PELMETRAHashTableContext _htxContext = new PELMETRAHashTableContext(); 

        object _value;

        public PELMETRACheckedNameObjectPair(string yName, bool yChecked, object yValue )
        {
            _name = yName;
            _checked = yChecked;
            _value = yValue;
        }
        public bool Checked
        {
            get => _checked;
            set => _checked = value; 
        }
        public void SetName(string yName)
        {
            _name = yName; 
        }
        public void SetValue(object yValue)
        {
            _value = yValue; 
        }
        /// <summary>
        /// This is a direct cast, not a conversion. A boxed int read as ValueAs&lt;long&gt; throws
        /// InvalidCastException, and a null Value with a value-type T throws at the cast before the
        /// null check is reached.
        /// </summary>
        public T ValueAs<T> ()
        {
            var yValue = (T)this.Value; 
            if (yValue != null)
            {
                return yValue;
            }
            else
            {
                return default(T); 
            }
        }
        /// <summary>
        /// Anything that is not a boxed Guid, null included, gives Guid.Empty.
        /// </summary>
        public Guid ValueAsID
        {
            get
            {
                if (this.Value is Guid)
                {
                    return (Guid)this.Value; 
                }
                else
                {
                    return Guid.Empty;
                }
            }
        }
        public string ValueAsString
        {
            get
            {
                if (this.Value is string)
                {
                    return (string)this.Value;
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Two nulls are equal and a single null is not; otherwise the ToString texts are compared.
        /// So the int 5 and the string "5" count as equal, while 1.0m and 1 do not, because "1.0"
        /// and "1" differ.
        /// </summary>
        public static bool ValueEquals(object o1, object o2)
        {
            if (o1 is null && o2 is null)
            {
                return true;
            }

            if (o1 is null && !(o2 is null))
            {
                return false;
            }

            if (!(o1 is null) && o2 is null)
            {
                return false;
            }

            return o1.ToString() == o2.ToString();
        }

        /// <summary>
        /// Applies the same rules as the static overload to this entry's Value.
        /// </summary>
        public bool ValueEquals(object other)
        {
            if (Value is null && other is null)
            {
                return true;
            }

            if (Value is null && !(other is null))
            {
                return false;
            }

            if (!(Value is null) && other is null)
            {
                return false;
            }

            return Value.ToString() == other.ToString();
        }
        /// <summary>
        /// Only ushort, uint, short, int and long are formatted; anything else gives an empty
        /// string. A yMaxLen of 0 or below selects the type's full bit width. Signed short and int
        /// are first reinterpreted as unsigned, so a short of -1 is passed as 65535 with width 16.
        /// </summary>
        public string ToBinaryString(int yMaxLen = 0 )
        {
            if (this.Value is ushort)
            {
                return PELMETRAFormatHelpers.FormatBinary(((ushort)this.Value), yMaxLen <= 0 ? 16 : yMaxLen); 
            }
            else if (this._value is uint)
            {
                return PELMETRAFormatHelpers.FormatBinary(((uint)this.Value), yMaxLen <= 0 ? 32 : yMaxLen);
            }
            else if (this._value is short)
            {
                return PELMETRAFormatHelpers.FormatBinary(((ushort)(short)this.Value), yMaxLen <= 0 ? 16 : yMaxLen);
            }
            else if (this._value is int)
            {
                return PELMETRAFormatHelpers.FormatBinary(((uint)(int)this.Value), yMaxLen <= 0 ? 32 : yMaxLen);
            }
            else if (this._value is long)
            {
                return PELMETRAFormatHelpers.FormatBinary(((long)this.Value), yMaxLen <= 0 ? 64 : yMaxLen);
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// The value is padded to its type's width after the prefix, so ushort 255 gives "0x00FF".
        /// Negative short, int and long print their two's-complement form, so int -1 gives
        /// "0xFFFFFFFF". Other types give an empty string.
        /// </summary>
        public string ToHexString(string yPrefix = "0x")
        {
            if (this.Value is ushort)
            {
                return string.Format(( yPrefix + "{0:X04}"), Value);
            }
            else if (this._value is uint)
            {
                return string.Format((yPrefix + "{0:X08}"), Value);
            }
            else if (this._value is short)
            {
                return string.Format((yPrefix + "{0:X04}"), Value);
            }
            else if (this._value is int)
            {
                return string.Format((yPrefix + "{0:X08}"), Value);
            }
            else if (this._value is long)
            {
                return string.Format((yPrefix + "{0:X016}"), Value);
            }
            else
            {
                return "";
            }
        }
        public string Name
        {
            get
            {
                return _name;  
            }
        }
        public object Value
        {
            get
            {
                return _value;  
            }
        }

        public PELMETRAHashTableContext HTXContext
        {
            get
            {
                return _htxContext; 
            }
        }
        
    }

}
