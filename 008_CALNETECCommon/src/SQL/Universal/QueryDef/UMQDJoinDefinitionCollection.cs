/*
 * Keeps the ordered list of join definitions for a query definition or for a parent join, and ties
 * each join's parameter collection into one shared parameter tree. Adding or inserting a join sets
 * its parent collection and attaches its Parameters as a sub-collection of JoinParameters, which
 * renames clashing parameter names across the whole tree; removing or clearing undoes both links.
 * Alias lookups recurse through each join's SubJoins, and Occures builds on them so the
 * IfNotOccures methods skip a duplicate join and return null. SortDependend reorders joins so each
 * comes after the joins it depends on, and the lock hint methods clamp a table's hint against the
 * parent query definition, or else the parent join.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
namespace CALNETEC.Common.SQL.Universal.QueryDef
{
    #region UMQDJoinDefinitionCollection
    /// <summary>
    /// Stellt die Abfolge von Kollektionen von UMQDJoinDefinitions dar.
    /// </summary>
    [Serializable()]
    public sealed class UMQDJoinDefinitionCollection 
        : CollectionBase
        , IXmlNodeSaveable
    {
        #region Members
        /// <summary>
        /// Join type used by the AddNew and InsertNew overloads that take none; ReadFromXmlNode
        /// sets it to Inner when the attribute is missing.
        /// </summary>
        private UMQDJoinType _defaultJoinType;
        /// <summary>
        /// When set, it wins over _parentJD in both lock hint methods, and it is the only source of
        /// the main table alias check in Occures.
        /// </summary>
        private UniversalManagerQueryDef _parentQD;
        private UMQDJoinDefinition _parentJD;
        /// <summary>
        /// Each join's Parameters collection is attached here as a sub-collection, in the same
        /// front-to-back order as the joins in the list.
        /// </summary>
        private UMQDParameterCollection _parameters = new UMQDParameterCollection();
        #endregion
        #region Constructor(s)
        /// <summary>
        /// Initialisiert eine neue Instanz von UMQDJoinDefinitionCollection.
        /// </summary>
        public UMQDJoinDefinitionCollection()
        {
        }
        #endregion
        #region Properties
        public UMQDJoinType DefaultJoinType { get { return _defaultJoinType; } set { _defaultJoinType = value; } }
        #region Parent
        internal void SetParentQD(UniversalManagerQueryDef yParentQD)
        {
            _parentQD = yParentQD;
        }
        internal void SetParentJD(UMQDJoinDefinition yParentJD)
        {
            _parentJD = yParentJD;
        }
        #endregion
        #endregion
        #region Methods
        #region Add methods
        /// <summary>
        /// The parent link is set only after the item is in the list. AddSubCollection then
        /// re-checks parameter names over the whole tree, so the new join's parameters may be
        /// renamed.
        /// </summary>
        public void Add(UMQDJoinDefinition yJoinDefinition)
        {
            List.Add(yJoinDefinition);
            if (yJoinDefinition != null)
                yJoinDefinition.SetParentCollection(this);

            _parameters.AddSubCollection(yJoinDefinition.Parameters);
        }
        /// <summary>
        /// Puts the join at index 0 and its parameters first among the sub-collections, so joins
        /// and parameter sub-collections keep the same order.
        /// </summary>
        public void Insert(UMQDJoinDefinition yJoinDefinition)
        {
            List.Insert(0, yJoinDefinition);
            if (yJoinDefinition != null)
                yJoinDefinition.SetParentCollection(this);

            _parameters.InsertSubCollection(yJoinDefinition.Parameters);
        }
        public UMQDJoinDefinition AddNew(
            string yJoinedTableName, 
            string yJoinedTableAlias,
            UMQDCrossTablesEqualsCondition yJoinCondition)
        {
            // Uses DefaultJoinType as it is when the call is made; changing DefaultJoinType later
            // does not change joins already created.
            return AddNew(yJoinedTableName, yJoinedTableAlias, DefaultJoinType, yJoinCondition);
        }
        public UMQDJoinDefinition AddNew(
            string yJoinedTableName, 
            string yJoinedTableAlias,
            UMQDJoinType yJoinType,
            UMQDCrossTablesEqualsCondition yJoinCondition)
        {
            // The join type is set before Add, so the join is already complete when it is linked
            // into the collection and parameter tree.
            UMQDJoinDefinition tResult = new UMQDJoinDefinition(yJoinedTableName, yJoinedTableAlias, yJoinCondition);
            tResult.JoinType = yJoinType;
            Add(tResult);
            return tResult;
        }
        public UMQDJoinDefinition InsertNew(
            string yJoinedTableName, 
            string yJoinedTableAlias,
            UMQDCrossTablesEqualsCondition yJoinCondition)
        {
            return InsertNew(yJoinedTableName, yJoinedTableAlias, DefaultJoinType, yJoinCondition);
        }
        public UMQDJoinDefinition InsertNew(
            string yJoinedTableName, 
            string yJoinedTableAlias,
            UMQDJoinType yJoinType,
            UMQDCrossTablesEqualsCondition yJoinCondition)
        {
            UMQDJoinDefinition tResult = new UMQDJoinDefinition(yJoinedTableName, yJoinedTableAlias, yJoinCondition);
            tResult.JoinType = yJoinType;
            Insert(tResult);
            return tResult;
        }
        #endregion
        public UMQDParameterCollection JoinParameters { get { return _parameters; } }
        /// <summary>
        /// The parent query definition is set after reading. Reading only clears and adds joins,
        /// and neither step uses the parent.
        /// </summary>
        public static UMQDJoinDefinitionCollection CreateFromXmlNode(
            XmlNode yNode, 
            UniversalManagerQueryDef yParentQD)
        {
            UMQDJoinDefinitionCollection tJoinDefinitions = new UMQDJoinDefinitionCollection();
            tJoinDefinitions.ReadFromXmlNode(yNode);
            tJoinDefinitions.SetParentQD(yParentQD);
            return tJoinDefinitions;
        }

        /// <summary>
        /// Runs before CollectionBase empties the list, so the loop still sees every join. Only
        /// joins whose Parent is still this collection are detached.
        /// </summary>
        protected override void OnClear()
        {
            base.OnClear();
            foreach (UMQDJoinDefinition tJoinDefinition in List)
            {
                if (tJoinDefinition.Parent == this)
                    tJoinDefinition.SetParentCollection(null);
            }
        }
        /// <summary>
        /// ÃĪhnliches Verhalten wie im UMQDConditionBase.
        /// s.a. <see cref="OnRemoveComplete"/> und <see cref="OnClearComplete"/>.
        /// </summary>
        protected override void OnClearComplete()
        {
            // Runs after the list has been emptied. Dropping the parameter sub-collections here
            // means JoinParameters no longer reaches any former join's parameters.
            base.OnClearComplete();
            foreach (UMQDJoinDefinition tJoinDefinition in List)
            {
                if (tJoinDefinition.Parent == this)
                    tJoinDefinition.SetParentCollection(null);
            }

            _parameters.ClearSubCollections();
        }
        /// <summary>
        /// ÃĪhnliches Verhalten wie im UMQDConditionBase.
        /// s.a. <see cref="OnClearComplete"/>.
        /// </summary>
        /// <param name="index">Der zu entfernende Index [auf dem neu aufgebauten Feld]</param>
        /// <param name="value">Das zu entfernende Object</param>
        protected override void OnRemoveComplete(int index, object value)
        {
            // Runs for both Remove and RemoveAt. The join's parameters leave the tree, but
            // parameters renamed when the join was added keep their new names.
            base.OnRemoveComplete(index, value);

            UMQDJoinDefinition tJoinDefinition = value as UMQDJoinDefinition;
            if (tJoinDefinition != null)
            {
                if (tJoinDefinition.Parent == this)
                    tJoinDefinition.SetParentCollection(null);

                _parameters.RemoveSubCollection(tJoinDefinition.Parameters);
            }
        }
        #region Methods for syncronizing with each other and the QD
        public void SetStandardTableName(string yTableName)
        {
            // The cast throws InvalidCastException if the list holds an item that is not a
            // UMQDJoinDefinition.
            foreach (object tObject in this)
                ((UMQDJoinDefinition)tObject).SetStandardTableName(yTableName);
        }
        /// <summary>
        /// Liefert alle Aliase auf eine bestimmte Tabelle.
        /// </summary>
        /// <param name="yTableName">Der Tabellenname. Das RÃžckgabe-Array ist leer, wenn die Tabelle nicht vorkommt.</param>
        /// <returns>Die Liste mit den Alias</returns>
        public string[] GetAliasesFromTableName(string yTableName)
        {
            // Table names are compared case-insensitively, joins with a null or blank table name
            // are skipped, and aliases are trimmed. Results come depth-first, with each join's
            // alias before its sub-joins' aliases. Example: join Orders as o with sub-join Orders
            // as o2, then join orders as o3, gives ["o", "o2", "o3"]. Duplicates are kept.
            ArrayList tReturner = new ArrayList();
            foreach (UMQDJoinDefinition tJoinDefinition in List)
            {
                if (tJoinDefinition.JoinedTableName != null
                    && tJoinDefinition.JoinedTableName.Trim() != ""
                    && String.Compare(tJoinDefinition.JoinedTableName, yTableName, true) == 0)
                    tReturner.Add(tJoinDefinition.JoinedTableAlias.Trim());
                if (tJoinDefinition.SubJoins.Count > 0)
                {
                    string[] tSub = tJoinDefinition.SubJoins.GetAliasesFromTableName(yTableName);
                    tReturner.AddRange(tSub);
                }
            }
            return tReturner.ToArray(typeof(string)) as string[];
        }
        /// <summary>
        /// Entscheidet, ob eine Tabelle unter einem bestimmten Alias bereits vorkommt.
        /// </summary>
        /// <param name="yAliasName">Der Alias</param>
        /// <param name="yTableName">Der zu berÃžcksichtigende Tabellenname</param>
        /// <returns>True, wenn unter dem angegebenen Alias schon ein Join Definition mit dem angegebenen Tabellenname existiert, ansonsten False</returns>
        public bool Occures(string yAliasName, string yTableName)
        {
            // The main table alias is only checked when a parent query definition is set. A match on
            // the main table alias counts as occurring whatever the table name is.
            bool tReturner = _parentQD != null && StringHelpers.EqualsCI(_parentQD.MainTableAlias, yAliasName);
            if (!tReturner)
            {
                // An alias counts only if it belongs to a join on that table. Example: with only
                // Customer as c joined, Occures("c", "Orders") is false and Occures("c",
                // "customer") is true.
                string[] tAliases = GetAliasesFromTableName(yTableName);
                tReturner = StringHelpers.Contains(yAliasName, tAliases, false, "");
            }
            return tReturner;
        }
        /// <summary>
        /// FÃžgt eine neue JoinDefinition an die Collection an, falls ein entsprechender
        /// Join nicht schon existiert.
        /// </summary>
        public UMQDJoinDefinition AddNewIfNotOccures(string yJoinedTableName, string yJoinedTableAlias, UMQDJoinType yJoinType, UMQDCrossTablesEqualsCondition yJoinCondition)
        {
            // Returns null, and adds nothing, when the alias already occurs for that table or is
            // the main table alias; callers must handle a null result.
            return Occures(yJoinedTableAlias, yJoinedTableName)
                ? null : AddNew(yJoinedTableName, yJoinedTableAlias, yJoinType, yJoinCondition);
        }
        public UMQDJoinDefinition AddNewIfNotOccures(string yJoinedTableName, string yJoinedTableAlias, UMQDCrossTablesEqualsCondition yJoinCondition)
        {
            return Occures(yJoinedTableAlias, yJoinedTableName)
                ? null : AddNew(yJoinedTableName, yJoinedTableAlias, yJoinCondition);
        }
        /// <summary>
        /// FÃžgt eine neue JoinDefinition am Anfang der Collection an, falls ein entsprechender
        /// Join nicht schon existiert.
        /// </summary>
        public UMQDJoinDefinition InsertNewIfNotOccures(string yJoinedTableName, string yJoinedTableAlias, UMQDJoinType yJoinType, UMQDCrossTablesEqualsCondition yJoinCondition)
        {
            // Same check as AddNewIfNotOccures, but the new join goes to the front of the list and
            // of the parameter sub-collections.
            return Occures(yJoinedTableAlias, yJoinedTableName)
                ? null : InsertNew(yJoinedTableName, yJoinedTableAlias, yJoinType, yJoinCondition);
        }
        public UMQDJoinDefinition InsertNewIfNotOccures(string yJoinedTableName, string yJoinedTableAlias, UMQDCrossTablesEqualsCondition yJoinCondition)
        {
            return Occures(yJoinedTableAlias, yJoinedTableName)
                ? null : InsertNew(yJoinedTableName, yJoinedTableAlias, yJoinCondition);
        }
        /// <summary>
        /// Ordnet <see cref="UMQDJoinDefinition"/>s so, dass 
        /// JD2 nie von JD1 abhÃĪngig ist, wenn JD2 in der Reihenfolge vor JD1 kommt.
        /// </summary>
        public void SortDependend()
        {
            // Each pass looks for the first pair in the wrong order, moves the dependent join to
            // just after the join it depends on, and then restarts. It stops after a pass with no
            // move, or after 1000 passes, so circular dependencies end in the order the last pass
            // leaves. It works on InnerList, so no CollectionBase hooks fire: parent links stay
            // and the parameter sub-collection order is not changed.
            bool tChanged = true;
            int tCounter;
            for (tCounter = 0; tChanged && tCounter < 1000; tCounter++)
            {
                tChanged = false;
                for (int i = 0; i < InnerList.Count; i++)
                {
                    UMQDJoinDefinition jd1 = InnerList[i] as UMQDJoinDefinition;
                    for (int j = 0; j < InnerList.Count; j++)
                    {
                        UMQDJoinDefinition jd2 = InnerList[j] as UMQDJoinDefinition;
                        if (jd2 != jd1)
                        {
                            string tAliasJD2 = jd2.JoinedTableAlias;
                            // A join with an empty alias is referred to by its table name, so the
                            // dependency check uses that name instead.
                            if (tAliasJD2 == "")
                                tAliasJD2 = jd2.JoinedTableName;

                            // Case where the earlier join depends on a later one. Example: [A, B]
                            // with A depending on B's alias: removing A gives [B], IndexOf(B)+1 is
                            // 1, and inserting there gives [B, A].
                            if (jd1.DependsOnAlias(tAliasJD2) && i < j)
                            {
                                InnerList.Remove(jd1);
                                int k = InnerList.IndexOf(jd2) + 1;
                                InnerList.Insert(k, jd1);
                                tChanged = true;
                                break;
                            }
                            string tAliasJD1 = jd1.JoinedTableAlias;
                            if (tAliasJD1 == "")
                                tAliasJD1 = jd1.JoinedTableName;

                            // The mirror case, where jd1 is the later join and jd2 is an earlier
                            // join that depends on it.
                            if (jd2.DependsOnAlias(tAliasJD1) && j < i)
                            {
                                InnerList.Remove(jd2);
                                int k = InnerList.IndexOf(jd1) + 1;
                                InnerList.Insert(k, jd2);
                                tChanged = true;
                                break;
                            }
                        }
                    }
                    // Indices are no longer valid after a move, so the outer loops restart from
                    // the beginning.
                    if (tChanged)
                        break;
                }
            }
        }
        #endregion
        #region interne Logik
        public void ReadFromXmlNode(XmlNode yNode)
        {
            _defaultJoinType = XmlHelper.GetAttributeValue(
                "DefaultJoinType", UMQDJoinType.Inner, yNode);
            //jede vorhanden Join Definition wird hier gelÃķscht!!!
            Clear();
            // Clear goes through the OnClear hooks, so old joins and their parameter
            // sub-collections are detached before the new ones are added. Only child nodes named
            // JoinDefinition are read.
            foreach (XmlNode tSubNode in yNode.ChildNodes)
            {
                if (tSubNode.Name == "JoinDefinition")
                {
                    UMQDJoinDefinition tJoinDefinition = UMQDJoinDefinition.CreateFromXmlNode(tSubNode);
                    Add(tJoinDefinition);
                }
            }
        }
        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue(
                "DefaultJoinType", _defaultJoinType, yNode, yDocument);

            // Writes one JoinDefinition sub-node per join, in list order, which is the shape
            // ReadFromXmlNode reads back. Parent links and JoinParameters are not written.
            foreach (UMQDJoinDefinition tJoinDefinition in List)
            {
                XmlNode tXmlSubNode = XmlHelper.CreateSubNode("JoinDefinition", yNode, yDocument);
                tJoinDefinition.WriteToXmlNode(tXmlSubNode, yDocument);
            }
        }
        #endregion
        public string GetDebugString(int yIndentLevel)
        {
            string tIndent = new String('\t', yIndentLevel);
            StringBuilder tReturner = new StringBuilder();
            // Writes a header with the join count; each join's own debug text is indented one
            // level deeper.
            tReturner.AppendFormat("{0}BEGIN {1} JOINDEFINITIONS\r\n", tIndent, Count);
            foreach (UMQDJoinDefinition tJoinDefinition in this)
            {
                tReturner.Append(tJoinDefinition.GetDebugString(yIndentLevel + 1));
            }
            tReturner.AppendFormat("{0}END JOINDEFINITIONS\r\n", tIndent);
            return tReturner.ToString();
        }
        #endregion
        #region Interne Info-Logik
        /// <summary>
        /// If LeftIsWeaker says the parent's maximum is weaker, the parent's maximum is returned;
        /// otherwise the table's own hint is. The parent query definition is checked first, then
        /// the parent join. With no parent, the table's hint is returned unchanged.
        /// </summary>
        internal UMQDTableLockHint GetTableMaximalLockHint(UMQDTableLockHint yTableMaximalLockHint)
        {
            if (_parentQD != null)
            {
                return UMQDTableLockHintHelper.LeftIsWeaker(_parentQD.WholeQueryMaximalLockHint, yTableMaximalLockHint)
                    ? _parentQD.WholeQueryMaximalLockHint : yTableMaximalLockHint;
            }
            else if(_parentJD != null)
            {
                return UMQDTableLockHintHelper.LeftIsWeaker(_parentJD.MaximalLockHint, yTableMaximalLockHint)
                    ? _parentJD.MaximalLockHint : yTableMaximalLockHint;
            }
            else
                return yTableMaximalLockHint;
        }
        /// <summary>
        /// Mirror of the maximal case, using LeftIsStronger: the parent's minimum replaces the
        /// table's hint when it is stronger. The query definition comes before the parent join.
        /// </summary>
        internal UMQDTableLockHint GetTableMinimalLockHint(UMQDTableLockHint yTableMinimalLockHint)
        {
            if(_parentQD != null)
            {
                return UMQDTableLockHintHelper.LeftIsStronger(_parentQD.WholeQueryMinimalLockHint, yTableMinimalLockHint)
                    ? _parentQD.WholeQueryMinimalLockHint : yTableMinimalLockHint;
            }
            else if (_parentJD != null)
            {
                return UMQDTableLockHintHelper.LeftIsStronger(_parentJD.MinimalLockHint, yTableMinimalLockHint)
                    ? _parentJD.MinimalLockHint : yTableMinimalLockHint;
            }
            else
                return yTableMinimalLockHint;
        }
        #endregion
    }
    #endregion
}
