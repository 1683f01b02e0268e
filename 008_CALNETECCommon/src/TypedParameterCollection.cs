/*
 * Keeps an ordered list of named TypedParameter entries, each holding a string value plus type
 * information, and a Hashtable index from name to entry. The CollectionBase hooks OnClear,
 * OnInsert, OnRemove and OnSet keep that index in step with the list, so an Add, Remove, Clear or
 * slot assignment on List also updates the name lookup. The typed GetParameter overloads convert
 * the stored string with the invariant culture and fall back to the caller's default when the name
 * is missing or the conversion fails. SetParameter and WriteIXMLNodeSaveableToParameter store
 * values as strings. ReadFromXmlNode and WriteToXmlNode persist the list as numbered
 * TypedParameter child nodes.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml;

namespace CALNETEC.Common
{
    [Serializable]
    public class TypedParameterCollection : CollectionBase, IXmlNodeSaveable
    {
        private ITypedParameterDataSourceProvider _dataSourceProvider = null;

        public ITypedParameterDataSourceProvider DataSourceProvider
        {
            get { return _dataSourceProvider; }
            set { _dataSourceProvider = value; }
        }

        /// <summary>
        /// Name-to-entry index, so name lookups never scan the list. OnRemove drops a key by name,
        /// so removing either of two list entries with the same name clears that name from the
        /// index. The name-based setters avoid this by removing the old entry first.
        /// </summary>
        private Hashtable _htEntries = new Hashtable();

        public TypedParameterCollection()
        {
        }

        /// <summary>
        /// Ruft einen TypedParameter über seinen Index ab.
        /// </summary>
        public TypedParameter this[int index]
        {
            get
            {
                // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the
                // underlying list.
                return List[index] as TypedParameter;
            }
        }

        /// <summary>
        /// Ruft einen TypedParameter über seinen Namen ab.
        /// </summary>
        public TypedParameter this[string name]
        {
            get
            {
                // An unknown name returns null; a null name makes the Hashtable throw
                // ArgumentNullException.
                return _htEntries[name] as TypedParameter;
            }
            set
            {
                // The old entry under this name leaves the list first, and OnRemove drops it from
                // the index, so the list holds one entry per name.
                TypedParameter eLast_TypedParameter = _htEntries[name] as TypedParameter;
                if (eLast_TypedParameter != null)
                {
                    List.Remove(eLast_TypedParameter);
                    _htEntries.Remove(name);
                }

                // value must be non-null. Its dfName is overwritten with the key, so the stored
                // name always equals the key. OnInsert already indexes it during List.Add, and the
                // explicit assignment after that writes the same key again.
                value.dfName = name;
                List.Add(value);
                _htEntries[value.dfName] = value;
            }
        }

        public virtual void ReadFromXmlNode(XmlNode yNode)
        {
            // Clearing through List fires OnClear, which also empties the name index, so the
            // collection is rebuilt from the XML alone.
            List.Clear();
            foreach (XmlNode eSubNode in yNode.ChildNodes)
            {
                // Matches the child names WriteToXmlNode produces (TypedParameter0,
                // TypedParameter1 and so on). OnInsert indexes each new entry under the name it
                // read.
                if (eSubNode.LocalName.StartsWith("TypedParameter"))
                {
                    TypedParameter eTypedParameter = new TypedParameter();
                    ((IXmlNodeSaveable)eTypedParameter).ReadFromXmlNode(eSubNode);
                    List.Add(eTypedParameter);
                }
            }

        }

        public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            // Old children are removed first, so a shorter list leaves no stale numbered nodes.
            // ReadFromXmlNode ignores the Count attribute and walks the child nodes instead.
            XmlHelper.ClearChildNodes(yNode);
            XmlHelper.SetAttributeValue("Count", this.List.Count, yNode, yDocument);
            for (int i = 0; i < this.List.Count; i++)
            {
                // Node names carry the list position, so three entries become TypedParameter0 to
                // TypedParameter2 in list order.
                XmlNode eSubNode = XmlHelper.CreateSubNode("TypedParameter" + i.ToString(), yNode, yDocument);
                object eObject = List[i];
                IXmlNodeSaveable eXmlSavable = eObject as IXmlNodeSaveable;
                if (eXmlSavable != null)
                {
                    eXmlSavable.WriteToXmlNode(eSubNode, eSubNode.OwnerDocument);
                }
            }
        }

        #region Getter und Setter

        /// <summary>
        /// Each getter follows the same pattern: look up by name, then convert. A missing name, a
        /// null name or a value Convert.ToBoolean cannot parse, such as "yes", all give
        /// yDefaultValue. "True" and "false" are accepted regardless of case.
        /// </summary>
        public bool GetParameter(string yName, bool yDefaultValue)
        {
            var eResult = yDefaultValue;
            try
            {
                TypedParameter eTypedParameter = _htEntries[yName] as TypedParameter;
                if (eTypedParameter != null)
                {
                    eResult = Convert.ToBoolean(eTypedParameter.dfValue, CultureInfo.InvariantCulture);
                }
            }
            catch
            {
                eResult = yDefaultValue;
            }
            return eResult;
        }

        /// <summary>
        /// Gibt einen Parameter als DateTime zurück oder den DefaultValue, wenn er nicht als solcher gefunden wurde.
        /// </summary>
        public DateTime GetParameter(string yName, DateTime yDefaultValue)
        {
            var eResult = yDefaultValue;
            try
            {
                TypedParameter eTypedParameter = _htEntries[yName] as TypedParameter;
                if (eTypedParameter != null)
                {
                    // Parses with the invariant culture, which is the culture SetParameter formats
                    // with.
                    eResult = Convert.ToDateTime(eTypedParameter.dfValue, CultureInfo.InvariantCulture);
                }
            }
            catch
            {
                eResult = yDefaultValue;
            }
            return eResult;
        }

        /// <summary>
        /// Gibt einen Parameter als Decimal zurück oder den DefaultValue, wenn er nicht als solcher gefunden wurde.
        /// </summary>
        public decimal GetParameter(string yName, decimal yDefaultValue)
        {
            var eResult = yDefaultValue;
            try
            {
                TypedParameter eTypedParameter = _htEntries[yName] as TypedParameter;
                if (eTypedParameter != null)
                {
                    // With the invariant culture, a stored "1.5" reads as 1.5 whatever the thread
                    // culture is.
                    eResult = Convert.ToDecimal(eTypedParameter.dfValue, CultureInfo.InvariantCulture);
                }
            }
            catch
            {
                eResult = yDefaultValue;
            }
            return eResult;
        }

        /// <summary>
        /// Gibt einen Parameter als Guid zurück oder den DefaultValue, wenn er nicht als solcher gefunden wurde.
        /// </summary>
        public Guid GetParameter(string yName, Guid yDefaultValue)
        {
            var eResult = yDefaultValue;
            try
            {
                TypedParameter eTypedParameter = _htEntries[yName] as TypedParameter;
                if (eTypedParameter != null)
                {
                    // The Guid constructor accepts the standard string forms; any other text
                    // throws and is caught into the default.
                    eResult = new Guid(eTypedParameter.dfValue);
                }
            }
            catch
            {
                eResult = yDefaultValue;
            }
            return eResult;
        }

        /// <summary>
        /// Gibt einen Parameter als Int32 zurück oder den DefaultValue, wenn er nicht als solcher gefunden wurde.
        /// </summary>
        public int GetParameter(string yName, int yDefaultValue)
        {
            var eResult = yDefaultValue;
            try
            {
                TypedParameter eTypedParameter = _htEntries[yName] as TypedParameter;
                if (eTypedParameter != null)
                {
                    // Example: "42" returns 42. "4.2", or a number beyond Int32 range, throws and
                    // yields the default instead.
                    eResult = Convert.ToInt32(eTypedParameter.dfValue, CultureInfo.InvariantCulture);
                }
            }
            catch
            {
                eResult = yDefaultValue;
            }
            return eResult;
        }

        /// <summary>
        /// Gibt einen Parameter als Int64 zurück oder den DefaultValue, wenn er nicht als solcher gefunden wurde.
        /// </summary>
        public long GetParameter(string yName, long yDefaultValue)
        {
            var eResult = yDefaultValue;
            try
            {
                TypedParameter eTypedParameter = _htEntries[yName] as TypedParameter;
                if (eTypedParameter != null)
                {
                    eResult = Convert.ToInt64(eTypedParameter.dfValue, CultureInfo.InvariantCulture);
                }
            }
            catch
            {
                eResult = yDefaultValue;
            }
            return eResult;
        }

        /// <summary>
        /// Gibt einen Parameter als String zurück oder den DefaultValue, wenn er nicht als solcher gefunden wurde.
        /// </summary>
        public string GetParameter(string yName, string yDefaultValue)
        {
            var eResult = yDefaultValue;
            try
            {
                TypedParameter eTypedParameter = _htEntries[yName] as TypedParameter;
                if (eTypedParameter != null)
                {
                    // No conversion happens here, so the catch only guards the lookup.
                    eResult = eTypedParameter.dfValue;
                }
            }
            catch
            {
                eResult = yDefaultValue;
            }
            return eResult;
        }

        /// <summary>
        /// Füllt ein IXmlNodeSaveable aus dem XML-Inhalt eines Parameters. Gibt zurück, ob dies gelungen ist.
        /// </summary>
        public bool FillIXmlNodeSaveableFromParameter(string yName, IXmlNodeSaveable yObjectToFill)
        {
            bool eResult = false;
            try
            {
                TypedParameter eTypedParameter = _htEntries[yName] as TypedParameter;
                if (eTypedParameter != null)
                {
                   // The stored string is expected to be an XML document as written by
                   // WriteIXMLNodeSaveableToParameter. Any exception while filling is swallowed
                   // and reported as false.
                   var eXML =  eTypedParameter.dfValue;
                    XmlHelper.FillFromStringAsXmlDocument(yObjectToFill, eXML);
                    eResult = true;
                }
            }
            catch
            {
            }
            return eResult;
        }

        /// <summary>
        /// Setzt einen Parameter auf den Wert des Objekts, vom Objekt wird die Typinformation übernommen.
        /// </summary>
        public void SetParameter(string yName, object yWert)
        {
            // A non-null value creates or updates the entry; null removes it instead.
            if (yWert != null)
            {
                TypedParameter eTypedParameter = _htEntries[yName] as TypedParameter;
                if (eTypedParameter == null)
                {
                    eTypedParameter = new TypedParameter();
                    eTypedParameter.dfName = yName;
                    // Adding before the value fields are set is fine, because OnInsert indexes by
                    // dfName, which is already assigned.
                    List.Add(eTypedParameter);
                }
                // Example: SetParameter("Max", 5) stores dfType "System.Int32" and dfValue "5". An
                // existing entry keeps its list position and only has its fields overwritten.
                eTypedParameter.dfType = yWert.GetType().FullName;
                eTypedParameter.dfValue = Convert.ToString(yWert, CultureInfo.InvariantCulture);
            }
            else
            {
                TypedParameter eTypedParameter = _htEntries[yName] as TypedParameter;
                if (eTypedParameter != null)
                {
                    // List.Remove fires OnRemove, which drops the name from the index. An unknown
                    // name changes nothing.
                    List.Remove(eTypedParameter);
                }
            }
        }

        /// <summary>
        /// Setzt einen Parameter auf den Wert des Objekts, Objekt wird als IXmlNodeSaveable behandelt und abgespeichert
        /// </summary>
        public void WriteIXMLNodeSaveableToParameter(string yName, IXmlNodeSaveable yObject)
        {
            if (yObject != null)
            {
                TypedParameter eTypedParameter = _htEntries[yName] as TypedParameter;
                if (eTypedParameter == null)
                {
                    eTypedParameter = new TypedParameter();
                    eTypedParameter.dfName = yName;
                    List.Add(eTypedParameter);
                }
                // Marks the entry through dfTypedType, which GetTypedTypeOfParameter reports,
                // rather than through dfType. The value is an XML string that
                // FillIXmlNodeSaveableFromParameter reads back.
                eTypedParameter.dfTypedType = TypedParameterType.IXmlNodeSaveable;
                eTypedParameter.dfValue = XmlHelper.WriteToStringAsXmlDocument(yObject);
            }
            else
            {
                TypedParameter eTypedParameter = _htEntries[yName] as TypedParameter;
                if (eTypedParameter != null)
                {
                    List.Remove(eTypedParameter);
                }
            }
        }

        /// <summary>
        /// Fügt den Parameter hinzu. Ein vorhandener Parameter gleichen Namens wird ersetzt.
        /// </summary>
        public void AddParameter(TypedParameter yParameter)
        {
            if (yParameter == null)
                return;

            // An entry already registered under this name leaves the list and the index first, so
            // the replacement is appended at the end rather than taking the old position.
            TypedParameter eLast_TypedParameter = _htEntries[yParameter.dfName] as TypedParameter;
            if (eLast_TypedParameter != null)
            {
                try
                {
                    List.Remove(eLast_TypedParameter);
                }
                catch
                {
                }
                _htEntries.Remove(yParameter.dfName);
            }

            // The index is written here and again by OnInsert during List.Add, both times under
            // yParameter.dfName.
            _htEntries[yParameter.dfName] = yParameter;
            List.Add(yParameter);
        }

        /// <summary>Ermittelt den typisierten Typ eines Parameters.</summary>
        public TypedParameterType GetTypedTypeOfParameter(string yName)
        {
            var eResult = TypedParameterType.Undefiniert;
            // There is no try here, so a null name throws ArgumentNullException; an unknown name
            // gives Undefiniert.
            TypedParameter eTypedParameter = _htEntries[yName] as TypedParameter;
            if (eTypedParameter != null)
            {
                eResult = eTypedParameter.dfTypedType;
            }
            return eResult;
        }

        /// <summary>Ermittelt den Typ eines Parameters.</summary>
        public Type GetTypeOfParameter(string yName)
        {
            Type eResult = null;
            try
            {
                TypedParameter eTypedParameter = _htEntries[yName] as TypedParameter;
                if (eTypedParameter != null)
                {
                    // dfType holds a FullName without an assembly, as SetParameter writes it.
                    // Type.GetType therefore resolves only types it can find by that name alone,
                    // such as "System.Int32", and otherwise returns null.
                    eResult = System.Type.GetType(eTypedParameter.dfType);
                }
            }
            catch
            {
                eResult = null;
            }

            return eResult;
        }

        #endregion Getter und Setter

        /// <summary>
        /// These hooks run before List changes, for every change made through List, including
        /// CollectionBase members such as RemoveAt and Clear.
        /// </summary>
        protected override void OnClear()
        {
            _htEntries.Clear();
            base.OnClear();
        }
        protected override void OnInsert(int index, object value)
        {
            // Objects that are not TypedParameter still enter the list but are never indexed by
            // name.
            if (value is TypedParameter)
            {
                TypedParameter eTypedParameter = value as TypedParameter;
                _htEntries[eTypedParameter.dfName] = eTypedParameter;
            }
            base.OnInsert(index, value);
        }
        protected override void OnRemove(int index, object value)
        {
            if (value is TypedParameter)
            {
                TypedParameter eTypedParameter = value as TypedParameter;
                _htEntries.Remove(eTypedParameter.dfName);
            }
            base.OnRemove(index, value);
        }
        /// <summary>
        /// Assigning a list slot swaps the old entry's name for the new one's in the index.
        /// </summary>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            if (oldValue is TypedParameter)
            {
                TypedParameter eTypedParameter = oldValue as TypedParameter;
                _htEntries.Remove(eTypedParameter.dfName);
            }
            if (newValue is TypedParameter)
            {
                TypedParameter eTypedParameter = newValue as TypedParameter;
                _htEntries[eTypedParameter.dfName] = eTypedParameter;
            }
            base.OnSet(index, oldValue, newValue);
        }

        /// <summary>
        /// Prüft die Existenz eines Parameters
        /// </summary>
        public bool ParameterExists(string yName)
        {
            // Answers from the index without scanning the list; a null name throws
            // ArgumentNullException.
            return _htEntries.ContainsKey(yName);
        }
    }
}
