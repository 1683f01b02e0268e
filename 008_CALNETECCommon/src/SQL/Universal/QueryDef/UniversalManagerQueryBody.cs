using System;
using System.Collections.Generic;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	#region UniversalManagerQueryBody
	/// <summary>
	/// Stellt alles Notwendige bereit, um SQL Queries anlegen zu kÃķnnen.
	/// </summary>
	[Serializable()]
	public class UniversalManagerQueryBody
        : IXmlNodeSaveable
        , ICloneable
	{
        #region Members
        /// <summary>
        /// Starts as a tautology, so a body without an explicit condition has a non-null condition.
        /// </summary>
        private UMQDConditionBase _condition = new UMQDTautologyCondition();
        /// <summary>
        /// Root of the body's parameter tree; the condition's parameters hang below it.
        /// </summary>
        private UMQDParameterCollection _parameters = new UMQDParameterCollection();
        private string _mainTableAlias = "";
        private string _orderTagName = "";
        private long _offset = 0;
        /// <summary>
        /// The default Offset 0 with Count long.MaxValue selects from the start without an upper
        /// limit.
        /// </summary>
        private long _count = long.MaxValue;
        private List<string> _additionalColumns = new List<string>();
        private string[] _orderByFieldNames = null;
        private bool _onlyAdditionalColumns = false;
        private UMQDTableLockHint _mainTableMinimalLockHint;
        UMQDTableLockHint _mainTableMaximalLockHint = UMQDTableLockHint.XLock;
        private UMQDTableLockHint _wholeQueryMinimalLockHint;
        UMQDTableLockHint _wholeQueryMaximalLockHint = UMQDTableLockHint.XLock;
        private bool _distinctSelect = false;

        /// <summary>
        /// Objekte, fÃžr den Ablagezweck zwischen Datenschicht und Anzeige,
        /// die nichts zum Speichern der Abfrage dienen
        /// </summary>
        private HashtableEx<string, object> _htexStateObjects =
            new HashtableEx<string, object>();
        #endregion
        public bool DistinctSelect { get { return _distinctSelect; } set { _distinctSelect = value; } }
        /// <summary>
        /// Initialisiert eine neue Instanz von UniversalManagerQueryBody.
        /// </summary>
        public UniversalManagerQueryBody()
        {
            InitializeParameterCollections();
        }
        /// <summary>
        /// Initialisiert eine neue Instanz von UniversalManagerQueryBody.
        /// </summary>
        /// <param name="yCondition">Die Condition mit der die Abfrage anfÃĪngt.</param>
        public UniversalManagerQueryBody(UMQDConditionBase yCondition)
        {
            _condition = yCondition;
            InitializeParameterCollections();
        }
		/// <summary>
		/// Die Condition mit der die Abfrage anfÃĪngt.
		/// </summary>
		public UMQDConditionBase Condition
		{
			get { return _condition; }
			set
			{
				// Swaps the condition's parameter branch together with the condition, so stale
				// parameters do not stay in the tree.
				Parameters.RemoveSubCollection(_condition.Parameters);
				_condition = value;
				Parameters.AddSubCollection(_condition.Parameters);
			}
		}
		public List<string> AdditionalColumns { get { return _additionalColumns; } }
        public UMQDParameterCollection Parameters { get { return _parameters; } }
        /// <summary>
        /// Clears all branches before reattaching the current condition. It runs after construction
        /// and at the end of every read.
        /// </summary>
        protected virtual void InitializeParameterCollections()
        {
            Parameters.ClearSubCollections();
            Parameters.AddSubCollection(_condition.Parameters);
        }
        #region Xml (De)Serialisierung
        public virtual void ReadFromXmlNode(XmlNode yNode)
        {
            _mainTableAlias = XmlHelper.GetAttributeValue("MainTableAlias", "", yNode);
            _orderTagName = XmlHelper.GetAttributeValue("OrderTagName", "", yNode);
            // Only alias, order tag, order fields, distinct flag, condition, top-level parameters
            // and additional columns are read. Offset, Count, lock hints and OnlyAdditionalColumns
            // keep their current values.
            _orderByFieldNames = XmlHelper.GetAttributeValue<string[]>("OrderByFieldNames", new string[] { }, yNode);
            _distinctSelect = string.Equals(XmlHelper.GetAttributeValue("DistinctSelect", "false", yNode), "true", StringComparison.OrdinalIgnoreCase);
            XmlNode tQueryConditionNode = XmlHelper.GetSubNode("QueryCondition", yNode);
            // The condition is replaced here, so its parameters get relinked by the
            // InitializeParameterCollections call at the end.
            _condition = UMQDConditionBase.CreateFromXmlNode(tQueryConditionNode);
            XmlNode tParameterNode = XmlHelper.GetSubNode("Parameters", yNode);
            if (tParameterNode != null)
                _parameters.ReadTopLevelParametersFromXmlNode(tParameterNode);
            _additionalColumns.Clear();
            XmlNode tAdditionalColumnsNode = XmlHelper.GetSubNode("AdditionalColumns", yNode);
            if (tAdditionalColumnsNode != null)
            {
                foreach (XmlNode tNode in tAdditionalColumnsNode.ChildNodes)
                {
                    if (tNode.Name == "AdditionalColumn")
                    {
                        string tColumnName = XmlHelper.GetAttributeValue("ColumnName", string.Empty, tNode);
                        // Empty column names are dropped.
                        if (tColumnName != string.Empty)
                            _additionalColumns.Add(tColumnName);
                    }
                }
            }
            InitializeParameterCollections();
        }
        public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("MainTableAlias", _mainTableAlias, yNode, yDocument);
            XmlHelper.SetAttributeValue("OrderTagName", _orderTagName, yNode, yDocument);
            XmlHelper.SetAttributeValue("OrderByFieldNames", _orderByFieldNames, yNode, yDocument);
            XmlHelper.SetAttributeValue("DistinctSelect", _distinctSelect.ToString(), yNode, yDocument);
            XmlNode tQueryConditionNode = XmlHelper.EnsureSubNode("QueryCondition", yNode, yDocument);
            _condition.WriteToXmlNode(tQueryConditionNode, yDocument);
            XmlNode tParameterNode = XmlHelper.EnsureSubNode("Parameters", yNode, yDocument);
            // Sub-collections are not written here; they belong to the condition's own XML.
            _parameters.WriteTopLevelParametersToXmlNode(tParameterNode, yDocument);
            XmlNode tAdditionalColumnsNode = XmlHelper.EnsureSubNode("AdditionalColumns", yNode, yDocument);
            foreach (string tColumn in _additionalColumns)
            {
                XmlNode tNode = XmlHelper.CreateSubNode("AdditionalColumn", tAdditionalColumnsNode, yDocument);
                XmlHelper.EnsureAttribute("ColumnName", tNode, yDocument).Value = tColumn;
            }
        }
        #endregion
        public string[] OrderByFieldNames
        {
            get { return _orderByFieldNames; }
            set { _orderByFieldNames = value; }
        }
        public virtual object Clone()
        {
            return DeepCloner.CloneWithSerialize(this);
        }
        public virtual void SetStandardTableName(string yTableName)
        {
            _condition.SetStandardTableName(yTableName);
        }
        public string MainTableAlias { get { return _mainTableAlias; } set { _mainTableAlias = value; } }
		public string OrderTagName { get { return _orderTagName; } set { _orderTagName = value; } }
		public long Offset { get { return _offset; } set { _offset = value; } }
		public long Count { get { return _count; } set { _count = value; } }
        /// <summary>
        /// legt fest, ob nur die AdditionalColumns geholt werden, oder auch
        /// noch alle Spalten der MainTable (true)
        /// </summary>
        public bool OnlyAdditionalColumns { get { return _onlyAdditionalColumns; } set { _onlyAdditionalColumns = value; } }
        /// <summary>
        /// Um sicherzustellen, dass es zu keinem Deadlock kommt,
        /// wird hier festgelegt, ob man lieber auf die Haupttabelle,
        /// als auf die gesamte Anfrage mit einem TABLOCKX sperren soll.
        /// </summary>
        public UMQDTableLockHint MainTableMinimalLockHint { get { return UMQDTableLockHintHelper.LeftIsStronger(
                                                                         WholeQueryMinimalLockHint,_mainTableMinimalLockHint)
                                                                    ? WholeQueryMinimalLockHint : _mainTableMinimalLockHint; }
                                                            set { _mainTableMinimalLockHint = value; } }
        /// <summary>
        /// Um sicherzustellen, dass es zu keinem Deadlock kommt,
        /// wird hier festgelegt, ob man lieber auf die Haupttabelle,
        /// als auf die gesamte Anfrage mit einem TABLOCKX sperren soll.
        /// </summary>
        public UMQDTableLockHint MainTableMaximalLockHint { get { return UMQDTableLockHintHelper.LeftIsWeaker(WholeQueryMaximalLockHint, _mainTableMaximalLockHint)
                                                                ? WholeQueryMaximalLockHint : _mainTableMaximalLockHint ; }
                                                            set { _mainTableMaximalLockHint = value; } }
        /// <summary>
        /// Um sicherzustellen, dass es zu keinem Deadlock kommt,
        /// wird hier festgelegt, ob man lieber auf die gesamte Anfrage, als auf
        /// die Haupttabelle mit einem TABLOCKX sperren soll.
        /// </summary>
        public UMQDTableLockHint WholeQueryMinimalLockHint { get { return _wholeQueryMinimalLockHint; } set { _wholeQueryMinimalLockHint = value; } }
        /// <summary>
        /// Um sicherzustellen, dass es zu keinem Deadlock kommt,
        /// wird hier festgelegt, ob man lieber auf die gesamte Anfrage, als auf
        /// die Haupttabelle mit einem TABLOCKX sperren soll.
        /// </summary>
        public UMQDTableLockHint WholeQueryMaximalLockHint { get { return _wholeQueryMaximalLockHint; } set { _wholeQueryMaximalLockHint = value; } }
        #region StateObjects
        public void SetStateObject(string yName, object yState)
        {
            // Null removes the entry. State objects are neither written to nor read from XML.
            if (yState == null)
                _htexStateObjects.Remove(yName);
            else
                _htexStateObjects[yName] = yState;
        }
        public object GetStateObject(string yName, object yDefault)
        {
            // Returns yDefault when the name is unknown.
            return _htexStateObjects.ContainsKey(yName) ? _htexStateObjects[yName] : yDefault;
        }
        public string[] GetStateObjectNames()
        {
            return _htexStateObjects.KeysToArray();
        }
        #endregion
    }
	#endregion
}
