/*
 * Defines string name/value pairs, a tagged variant that carries an extra untyped object, and an
 * ordered list collection of pairs that can save itself to XML. Unlike the hashtable-based
 * object-pair collection, this collection is a plain List, so duplicate names are allowed and name
 * lookups return the first match. The collection writes one "Element" child node per pair, and
 * each pair stores Name and Value as attributes with CRLF encoded as "¶". Reading reverses this.
 * The many Add helpers format a value into text and append it, returning the new pair so callers
 * can adjust it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using System.Linq;

namespace CALNETEC.Common
{
    [Serializable()]
    public class PELMETRANameValuePair : IE2KNameValuePair, IXmlNodeSaveable
    {
        private string _name = "";
        private string _value = "";

        public PELMETRANameValuePair()
        {
        }

        public PELMETRANameValuePair(string yName, string yValue)
        {
            _name = yName;
            _value = yValue;
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        #region IXmlNodeSaveable Members

        /// <summary>
        /// Missing attributes fall back to the empty strings of a fresh instance. Each "¶" becomes
        /// CRLF, so "a¶b" reads back as "a", CRLF, "b". A bare "\n" was never encoded on write, so
        /// it passes through unchanged.
        /// </summary>
        public void ReadFromXmlNode(XmlNode yNode)
        {
            var def = new PELMETRANameValuePair();
            _name = XmlHelper.GetAttributeValue("Name", def._name, yNode).Replace("¶", "\r\n");
            _value = XmlHelper.GetAttributeValue("Value", def._value, yNode).Replace("¶", "\r\n");
        }

        /// <summary>
        /// Encodes only the exact sequence "\r\n" as "¶" to keep multi-line text inside a single
        /// attribute. Any literal "¶" already in the text will be read back as a line break.
        /// </summary>
        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("Name", _name.Replace("\r\n", "¶"), yNode, yDocument);
            XmlHelper.SetAttributeValue("Value", _value.Replace("\r\n", "¶"), yNode, yDocument);
        }

        #endregion
    }

    [Serializable()]
    public class PELMETRANameValuePairTagged : PELMETRANameValuePair
    {
        /// <summary>
        /// Any object kept alongside the pair. The XML methods inherited from the base class
        /// neither write nor read it.
        /// </summary>
        private object _tag;

        public PELMETRANameValuePairTagged()
        {
        }

        public PELMETRANameValuePairTagged(string yName, string yValue, object yTag = null)
            : base(yName, yValue)
        {
            _tag = yTag;
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public Guid TagAsID
        {
            get
            {
                if (this.Tag is Guid)
                    return (Guid)this.Tag;

                return Guid.Empty;
            }
        }

        public string TagAsString
        {
            get
            {
                if (this.Tag is string)
                    return (string)this.Tag;

                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same cast rules as ValueAs: a wrong type throws InvalidCastException, and a
        /// null Tag with a value-type T throws while unboxing.
        /// </summary>
        public T TagAs<T>()
        {
            T tval = (T)this.Tag;
            if (tval != null)
                return tval;

            return default(T);
        }
    }

    [Serializable()]
    public class PELMETRANameValuePairCollection : IXmlNodeSaveable, IEnumerable
    {
        private List<PELMETRANameValuePair> _innerList = new List<PELMETRANameValuePair>();

        public PELMETRANameValuePairCollection()
        {

        }

        public static PELMETRANameValuePairCollection FromArray(System.Array yArray)
        {
            PELMETRANameValuePairCollection result = new PELMETRANameValuePairCollection();
            result.LoadFromArray(yArray);
            return result;
        }

        /// <summary>
        /// Uses the same array layout as the object-pair collection, but values are stored as text.
        /// Rank-1 entries get "", and rank-2 entries use the ToString of column 1.
        /// </summary>
        public void LoadFromArray(System.Array yArray)
        {
            Clear();
            for (Int32 i = 0; i <= yArray.GetUpperBound(0); i++)
            {
                if (yArray.Rank == 1)
                {
                    Add(new PELMETRANameValuePair(yArray.GetValue(i).ToString(), ""));
                }
                else if (yArray.GetUpperBound(1) >= 1)
                {
                    Add(new PELMETRANameValuePair(yArray.GetValue(i, 0).ToString(), yArray.GetValue(i, 1).ToString()));
                }
            }
        }

        private void Clear()
        {
            _innerList.Clear();
        }

        /// <summary>
        /// Adds the given instances themselves, not copies, so the new collection and the source
        /// share pair objects.
        /// </summary>
        public PELMETRANameValuePairCollection(IEnumerable<PELMETRANameValuePair> yElements)
        {
            AddRange(yElements);
        }

        /// <summary>
        /// The copy shares element instances with yAnother: GetElements returns a new array of the
        /// same objects, so editing a pair's Value shows in both collections.
        /// </summary>
        public PELMETRANameValuePairCollection(PELMETRANameValuePairCollection yAnother)
        {
            AddRange(yAnother.GetElements());
        }

        public List<PELMETRANameValuePair> InnerList
        {
            get { return _innerList; }
        }

        public PELMETRANameValuePair this[string yName]
        {
            get { return GetElementByName(yName); }
        }

        /// <summary>
        /// Returns the first pair with this name, or appends a new one. For example, with no "Mode"
        /// entry, EnsureElementByName("Mode", "1") adds ("Mode", "1"); a second call returns that
        /// same pair and ignores the default.
        /// </summary>
        public PELMETRANameValuePair EnsureElementByName(string yName, string yDefaultValue = "")
        {
            var result = GetElementByName(yName);

            if (result == null)
            {
                result = new PELMETRANameValuePair(yName, yDefaultValue);
                Add(result);
            }

            return result;
        }

        /// <summary>
        /// Exact, case-sensitive match. Returns the first hit, or null when there is none.
        /// </summary>
        public PELMETRANameValuePair GetElementByName(string yName)
        {
            return _innerList.Find(x => (x.Name == yName));
        }

        public PELMETRANameValuePair GetFirstElementByValue(string yValue)
        {
            return _innerList.Find(x => (x.Value == yValue));
        }

        public PELMETRANameValuePair[] ToArray()
        {
            return _innerList.ToArray();
        }

        public void AddRange(IEnumerable<PELMETRANameValuePair> yElements)
        {
            this.InnerList.AddRange(yElements);
        }

        public PELMETRANameValuePair[] GetElements()
        {
            return ToArray();
        }

        /// <summary>
        /// Replaces the contents and keeps the given instances, including tagged subclasses.
        /// </summary>
        public void SetElements(params PELMETRANameValuePair[] yElements)
        {
            _innerList.Clear();
            _innerList.AddRange(yElements);
        }

        /// <summary>
        /// Replaces the contents with new PELMETRANameValuePair copies, so any subclass type or Tag
        /// of the source elements is not kept.
        /// </summary>
        public void SetElements(IEnumerable<IE2KNameValuePair> yElements)
        {
            _innerList.Clear();
            foreach (var element in yElements)
                _innerList.Add(new PELMETRANameValuePair(element.Name, element.Value));
        }

        public PELMETRANameValuePair Add(PELMETRANameValuePair yNVP)
        {
            _innerList.Add(yNVP);
            return yNVP;
        }

        public PELMETRANameValuePair Add(string yName, string yValue)
        {
            var nvp = new PELMETRANameValuePair(yName, yValue);
            _innerList.Add(nvp);
            return nvp;
        }

        /// <summary>
        /// A null object is stored as the literal text "&lt;null&gt;"; otherwise its ToString text
        /// is stored.
        /// </summary>
        public PELMETRANameValuePair Add(string yName, object yObject)
        {
            var nvp = new PELMETRANameValuePair(yName, yObject == null ? "<null>" : yObject.ToString());
            _innerList.Add(nvp);
            return nvp;
        }

        public void AddRangeByNamesLeaveValueEmpty(params string[] yNames)
        {
            foreach (string s in yNames)
                _innerList.Add(new PELMETRANameValuePair(s, ""));
        }

        public PELMETRANameValuePair AddFormat(string yName, string yFormat, params object[] args)
        {
            var nvp = new PELMETRANameValuePair(yName, string.Format(yFormat, args));
            _innerList.Add(nvp);
            return nvp;
        }

        public PELMETRANameValuePair AddDecimal(string yName, decimal yDecimal, string yCurrency = "")
        {
            var nvp = new PELMETRANameValuePair(yName, PELMETRAFormatHelpers.DecimalFormatted(yDecimal).PELMETRAAppend(yCurrency, " "));
            _innerList.Add(nvp);
            return nvp;
        }

        /// <summary>
        /// The Z variants pass yEmptyValue to the formatting helper, and the result then goes with
        /// yCurrency and a space to PELMETRAAppend.
        /// </summary>
        public PELMETRANameValuePair AddDecimalZ(string yName, decimal yDecimal, string yEmptyValue = "", string yCurrency = "")
        {
            var nvp = new PELMETRANameValuePair(yName, PELMETRAFormatHelpers.DecimalFormattedZ(yDecimal, yEmptyValue).PELMETRAAppend(yCurrency, " "));
            _innerList.Add(nvp);
            return nvp;
        }

        public PELMETRANameValuePair AddDate(string yName, DateTime yDate, bool yDayOfWeek = false)
        {
            var nvp = new PELMETRANameValuePair(yName, PELMETRAFormatHelpers.DateFormatted(yDate, yDayOfWeek));
            _innerList.Add(nvp);
            return nvp;
        }

        public PELMETRANameValuePair AddDateZ(string yName, DateTime yDate, bool yDayOfWeek = false, string yEmptyValue = "")
        {
            var nvp = new PELMETRANameValuePair(yName, PELMETRAFormatHelpers.DateFormattedZ(yDate, yDayOfWeek, yEmptyValue));
            _innerList.Add(nvp);
            return nvp;
        }

        public int Count
        {
            get { return _innerList.Count; }
        }

        /// <summary>
        /// Builds a new list on every call, so changing the returned list does not change the
        /// collection.
        /// </summary>
        public List<string> Names
        {
            get
            {
                List<string> names = new List<string>();
                foreach (PELMETRANameValuePair nvp in _innerList)
                {
                    names.Add(nvp.Name);
                }
                return names;
            }
        }

        public List<string> Values
        {
            get
            {
                List<string> values = new List<string>();
                foreach (PELMETRANameValuePair nvp in _innerList)
                {
                    values.Add(nvp.Value);
                }
                return values;
            }
        }

        #region IXmlNodeSaveable Members

        /// <summary>
        /// Appends without clearing, so reading into a collection that already has items keeps them
        /// and adds to them. Only children whose LocalName is "Element" are read; all others are
        /// skipped.
        /// </summary>
        public virtual void ReadFromXmlNode(XmlNode yNode)
        {
            foreach (XmlNode childNode in yNode.ChildNodes)
            {
                if (childNode.LocalName == "Element")
                {
                    PELMETRANameValuePair nvp = new PELMETRANameValuePair();
                    nvp.ReadFromXmlNode(childNode);
                    _innerList.Add(nvp);
                }
            }
        }

        /// <summary>
        /// Writes pairs in list order, so a write followed by a read keeps order and duplicate
        /// names.
        /// </summary>
        public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            foreach (PELMETRANameValuePair nvp in _innerList)
            {
                XmlNode childNode = XmlHelper.CreateSubNode("Element", yNode, yDocument);
                nvp.WriteToXmlNode(childNode, yDocument);
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Implemented explicitly, so foreach over the collection yields objects; use InnerList for
        /// typed iteration.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _innerList.GetEnumerator();
        }

        #endregion

    }

}
