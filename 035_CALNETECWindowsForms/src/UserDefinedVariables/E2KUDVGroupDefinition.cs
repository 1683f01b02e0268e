/*
 * Holds an ordered tree of variable definitions, where nested groups are themselves definitions,
 * and carries the group's expanded and visible flags. Most queries walk the tree depth-first
 * through GetDefinitionsRecursive or GetVisibleDefinitions, with each group listed before its own
 * children. Add, Insert and Replace set the child's Parent to this group. Every structural change
 * sets the dirty flag, which only an outside caller clears. ReadFromXmlNode and WriteToXmlNode map
 * each child to an XML sub-node named after its data type, so a written tree can be read back into
 * the same types.
 */
using System;
using System.Collections.Generic;
using CALNETEC.Common;
using System.Xml;
using CALNETEC.Windows.Forms.DocumentTags;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Collapsibles;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    [Serializable()]
    public class E2KUDVGroupDefinition : E2KUDVDefinitionBase
    {
        #region ********** Fields **********

        /// <summary>
        /// Direct children only, in display and serialization order; nested groups keep their own
        /// lists.
        /// </summary>
        private List<E2KUDVDefinitionBase> _definitions = new List<E2KUDVDefinitionBase>();
        private bool _expanded = true;		// gibt an, ob die Gruppe beim nächsten Laden des Wegleitungseditors ausgeklappt sein soll
        private bool _visible = true;		// gibt an, ob die Gruppe sichtbar ist ('Sichtbar für Kunden')
        /// <summary>
        /// Set by Clear, Add, Insert, Remove and Replace, but not by the Expanded or Visible
        /// setters or by changes to a child's value; cleared only through the IsDirty setter.
        /// </summary>
        private bool _isDirty = false;

        #endregion

        #region ********** ShowInitialTag **********

        /// <summary>
        /// Groups never show an initial tag, whatever the base class would decide.
        /// </summary>
        public override bool ShowInitialTag()
        {
            return false;
        }

        #endregion

        #region ********** Construction **********

        public E2KUDVGroupDefinition()
        {
        }

        #endregion

        #region ********** Properties **********

        /// <summary>
        /// Exposes the live list, so adding through it skips the Parent assignment and the dirty
        /// flag that Add and Insert perform.
        /// </summary>
        public List<E2KUDVDefinitionBase> InnerList
        {
            get { return _definitions; }
        }

        /// <summary>
        /// Returns a fresh array copy, so callers may add or remove children while looping over it
        /// without the list's enumerator failing.
        /// </summary>
        public IEnumerable<E2KUDVDefinitionBase> Definitions
        {
            get { return _definitions.ToArray(); }
        }

        public int Count
        {
            get { return _definitions.Count; }
        }

        #endregion

        #region ********** VisibleDefinitions **********

        public IEnumerable<E2KUDVDefinitionBase> VisibleDefinitions(bool yRecursive = false)
        {
            return GetVisibleDefinitions(this, yRecursive);
        }

        /// <summary>
        /// A hidden definition is skipped together with its whole subtree, even if some of its
        /// children are visible; a visible group is listed before its visible children.
        /// </summary>
        public static IEnumerable<E2KUDVDefinitionBase> GetVisibleDefinitions(E2KUDVGroupDefinition yGroup, bool yRecursive = false)
        {
            List<E2KUDVDefinitionBase> _visibleDefs = new List<E2KUDVDefinitionBase>();

            foreach (E2KUDVDefinitionBase def in yGroup.Definitions)
            {
                if (def.Visible)
                {
                    _visibleDefs.Add(def);

                    if (yRecursive)
                    {
                        E2KUDVGroupDefinition groupDef = def as E2KUDVGroupDefinition;
                        if (groupDef != null)
                        {
                            _visibleDefs.AddRange(GetVisibleDefinitions(groupDef, yRecursive));
                        }
                    }
                }
            }

            return _visibleDefs.ToArray();
        }

        public int CountVisible(bool yRecursive = false)
        {
            return CountVisible(this, yRecursive);
        }

        /// <summary>
        /// Counts the flattened result, so with yRecursive a visible nested group counts once for
        /// itself and once for each visible descendant.
        /// </summary>
        public static int CountVisible(E2KUDVGroupDefinition yGroup, bool yRecursive = false)
        {
            List<E2KUDVDefinitionBase> _visibleDefs = new List<E2KUDVDefinitionBase>();

            _visibleDefs.AddRange(GetVisibleDefinitions(yGroup, yRecursive));
            return _visibleDefs.Count;
        }

        #endregion

        #region ********** Add/Remove-AH **********

        public void ClearDefinitions()
        {
            _definitions.Clear();
            _isDirty = true;
        }

        #endregion

        #region ********** ImportFrom **********

        /// <summary>
        /// Empties the child list first, which also marks the group dirty, and then lets the base
        /// class take over the import.
        /// </summary>
        public override void ImportFrom(E2KUDVDefinitionBase yAnother)
        {
            ClearDefinitions();
            base.ImportFrom(yAnother);
        }

        #endregion

        #region ********** GetDefinitionByName **********

        /// <summary>
        /// Returns the first match in depth-first order (a group before its children), or null;
        /// when names repeat in different groups, only the first one is found.
        /// </summary>
        public E2KUDVDefinitionBase GetDefinitionByName(string yName)
        {
            foreach (E2KUDVDefinitionBase def in GetDefinitionsRecursive())
            {
                if (def.Name == yName)
                {
                    return def;
                }
            }
            return null;
        }

        public E2KUDVDefinitionBase GetDefinitionByTagName(string yTagName)
        {
            foreach (E2KUDVDefinitionBase def in GetDefinitionsRecursive())
            {
                if (def.TagName == yTagName)
                {
                    return def;
                }
            }
            return null;
        }

        #endregion

        #region ********** Remove **********

        /// <summary>
        /// The lookup is recursive and removal takes the match out of whichever group holds it,
        /// nested or not.
        /// </summary>
        public void RemoveByName(string yName)
        {
            // The lookup starts from this group, so the match lies somewhere in this tree and
            // RemoveRecursive will find the group that holds it.
            E2KUDVDefinitionBase def = GetDefinitionByName(yName);
            if (def != null)
            {
                RemoveRecursive(def);
                // Also marks this root dirty, even when the match sat in a nested group that has
                // already set its own flag.
                _isDirty = true;
            }
        }

        public void RemoveByTagName(string yTagName)
        {
            E2KUDVDefinitionBase def = GetDefinitionByTagName(yTagName);
            if (def != null)
            {
                RemoveRecursive(def);
                _isDirty = true;
            }
        }

        /// <summary>
        /// Direct children only; a definition in a nested group is not found, but the dirty flag is
        /// set either way.
        /// </summary>
        public void Remove(E2KUDVDefinitionBase yDefinition)
        {
            _definitions.Remove(yDefinition);
            _isDirty = true;
        }

        /// <summary>
        /// Tries this group's own list first, then descends into nested groups in order and stops
        /// at the first one that removes the item; only the group that held it sets its flag here,
        /// and the result tells callers whether to keep searching.
        /// </summary>
        private bool RemoveRecursive(E2KUDVDefinitionBase yDefinition)
        {
            if (_definitions.Remove(yDefinition))
            {
                _isDirty = true;
                return true;
            }
            foreach (E2KUDVDefinitionBase sub in _definitions)
            {
                E2KUDVGroupDefinition group = sub as E2KUDVGroupDefinition;
                if (group != null && group.RemoveRecursive(yDefinition))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region ********** Replace **********

        /// <summary>
        /// Keeps the position. Example: with children [A, B, C], Replace(B, X) finds index 1,
        /// removes B to get [A, C] and inserts X at 1, giving [A, X, C].
        /// </summary>
        public void Replace(E2KUDVDefinitionBase yOrgDefinition, E2KUDVDefinitionBase yNewDefinition)
        {
            int i = _definitions.IndexOf(yOrgDefinition);
            _definitions.Remove(yOrgDefinition);
            yNewDefinition.Parent = this;
            _definitions.Insert(i, yNewDefinition);
            _isDirty = true;
        }

        #endregion

        #region ********** Add and Insert **********

        public E2KUDVDefinitionBase Add(E2KUDVDefinitionBase yDefinition)
        {
            // Parent is set before the child joins the list, so the child is never listed here
            // with another parent.
            yDefinition.Parent = this;
            _definitions.Add(yDefinition);
            _isDirty = true;
            return yDefinition;
        }

        /// <summary>
        /// Same rules as Add, but the child goes in at yIndex and later children move one place
        /// back.
        /// </summary>
        public E2KUDVDefinitionBase Insert(int yIndex, E2KUDVDefinitionBase yDefinition)
        {
            yDefinition.Parent = this;
            _definitions.Insert(yIndex, yDefinition);
            _isDirty = true;
            return yDefinition;
        }

        #endregion

        #region ********** DataType **********

        protected override E2KUDVDataType GetDataType()
        {
            return E2KUDVDataType.Group;
        }

        /// <summary>
        /// Yields the names of the direct children only, as a string array, not the names from
        /// nested groups.
        /// </summary>
        public override object GetValue()
        {
            List<string> nameCollection = new List<string>();
            foreach (E2KUDVDefinitionBase def in _definitions)
            {
                nameCollection.Add(def.Name);
            }

            return nameCollection.ToArray();
        }

        internal override string GetFormattedValue()
        {
            return "";	  // ist irrelevant, kann hier nicht ausgelesen werden
        }

        #endregion

        #region ********** ValidateValues **********

        public override bool ValidateValue(CheckErrorListener yListener)
        {
            return base.ValidateValue(yListener);
        }

        #endregion

        #region ********** ValidateDefinition **********

        public override bool ValidateDefinition(CheckErrorListener yListener)
        {
            return base.ValidateDefinition(yListener);
        }

        #endregion

        #region ********** GetValues **********

        /// <summary>
        /// Flattens the tree: nested groups add their children's values in place but no value of
        /// their own, and hidden definitions are included.
        /// </summary>
        public E2KUDVValue[] GetValues()
        {
            return GetValues(this);
        }

        private E2KUDVValue[] GetValues(E2KUDVGroupDefinition yGroup)
        {
            List<E2KUDVValue> _values = new List<E2KUDVValue>();

            foreach (E2KUDVDefinitionBase subDef in yGroup.Definitions)
            {
                if (subDef is E2KUDVGroupDefinition)
                {
                    _values.AddRange(GetValues(subDef as E2KUDVGroupDefinition));
                }
                else
                {
                    _values.Add(subDef.Value);
                }
            }

            return _values.ToArray();
        }

        #endregion

        #region ********** GetNames **********

        /// <summary>
        /// Group names are included as well, because GetDefinitionsRecursive lists each group
        /// before its children.
        /// </summary>
        public string[] GetNames()		// Liefert alle Namen (d.h. ganz tief)
        {
            List<string> _names = new List<string>();

            foreach (E2KUDVDefinitionBase subDef in GetDefinitionsRecursive())
            {
                _names.Add(subDef.Name);
            }

            return _names.ToArray();
        }

        /// <summary>
        /// Leaves out every definition with that name, not only the first one.
        /// </summary>
        public string[] GetNamesExcept(string yName)
        {
            List<string> _names = new List<string>();

            foreach (E2KUDVDefinitionBase subDef in GetDefinitionsRecursive())
            {
                if (subDef.Name != yName)
                {
                    _names.Add(subDef.Name);
                }
            }

            return _names.ToArray();
        }

        public string[] GetTagNames()
        {
            List<string> _names = new List<string>();

            foreach (E2KUDVDefinitionBase subDef in GetDefinitionsRecursive())
            {
                _names.Add(subDef.TagName);
            }

            return _names.ToArray();
        }

        public string[] GetTagNamesExcept(string yTagName)
        {
            List<string> _names = new List<string>();

            foreach (E2KUDVDefinitionBase subDef in GetDefinitionsRecursive())
            {
                if (subDef.TagName != yTagName)
                {
                    _names.Add(subDef.TagName);
                }
            }

            return _names.ToArray();
        }

        #endregion

        #region ********** GetDefinitionsRecursive **********

        /// <summary>
        /// Walks depth-first. Example: children G1 (a group holding T1 and T2) and T3 give [G1, T1,
        /// T2, T3]; with yVisibleOnly and G1 hidden, the result is [T3].
        /// </summary>
        public E2KUDVDefinitionBase[] GetDefinitionsRecursive(bool yVisibleOnly = false)
        {
            return GetDefinitionsRecursive(this, yVisibleOnly);
        }

        private E2KUDVDefinitionBase[] GetDefinitionsRecursive(E2KUDVGroupDefinition yGroup, bool yVisibleOnly)
        {
            List<E2KUDVDefinitionBase> _defs = new List<E2KUDVDefinitionBase>();

            foreach (E2KUDVDefinitionBase def in yGroup.Definitions)
            {
                if ((def.Visible) || (!yVisibleOnly))
                {
                    _defs.Add(def);
                    if (def is E2KUDVGroupDefinition)
                    {
                        _defs.AddRange(GetDefinitionsRecursive(def as E2KUDVGroupDefinition, yVisibleOnly));
                    }
                }
            }

            return _defs.ToArray();
        }

        #endregion

        #region ********** GetAllContainedTagNames **********

        /// <summary>
        /// Each entry's own GetAllContainedTagNames runs over the flattened list, and a nested
        /// group's call walks its subtree again.
        /// </summary>
        public override string[] GetAllContainedTagNames()
        {
            List<string> _tagNames = new List<string>();

            foreach (E2KUDVDefinitionBase subDef in GetDefinitionsRecursive())
            {
                _tagNames.AddRange(subDef.GetAllContainedTagNames());
            }

            // Tags from nested definitions can repeat, so the combined list goes through
            // PELMETRADecollateList.
            return _tagNames.PELMETRADecollateList();
        }

        #endregion

        #region ********** SetValues **********

        /// <summary>
        /// Uses the collection's live list; values whose names match no definition are ignored.
        /// </summary>
        public void SetValues(E2KUDVValueCollection yValuesCollection)
        {
            SetValues(this, yValuesCollection.InnerList);
        }

        public void SetValues(params E2KUDVValue[] yValues)
        {
            SetValues(this, yValues);
        }

        /// <summary>
        /// Each child takes every value whose name matches its own, so when names repeat, the last
        /// matching value wins. A group can receive a value for its own name, and the walk still
        /// descends into it, at a cost of children times values comparisons.
        /// </summary>
        private void SetValues(E2KUDVGroupDefinition yGroup, IEnumerable<E2KUDVValue> yValues)
        {
            foreach (E2KUDVDefinitionBase subDef in yGroup.Definitions)
            {
                foreach (E2KUDVValue val in yValues)
                {
                    if (val.Name == subDef.Name)
                    {
                        subDef.Value = val;
                    }
                }

                if (subDef is E2KUDVGroupDefinition)
                {
                    SetValues(subDef as E2KUDVGroupDefinition, yValues);
                }
            }
        }

        #endregion

        #region ********** State **********

        /// <summary>
        /// Derived only from the Expanded flag, with no state of its own.
        /// </summary>
        public PELMETRACollapsibleState State
        {
            get
            {
                return _expanded ? PELMETRACollapsibleState.Expanded : PELMETRACollapsibleState.Collapsed;
            }
        }

        #endregion		   

        #region ********** Visible **********

        /// <summary>
        /// The group keeps visibility in its own field, which ReadFromXmlNode and WriteToXmlNode
        /// persist as the Visible attribute.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }

        public bool Expanded
        {
            get { return _expanded; }
            set { _expanded = value; }
        }

        #endregion

        #region ********** IsDirty **********

        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        #endregion

        #region ********** Network Streaming **********

        /// <summary>
        /// Attributes missing from the node fall back to the values of a fresh group, which are
        /// true for both Expanded and Visible.
        /// </summary>
        public override void ReadFromXmlNode(XmlNode yNode)
        {
            base.ReadFromXmlNode(yNode);

            E2KUDVGroupDefinition _default = new E2KUDVGroupDefinition();
            _expanded = XmlHelper.GetAttributeValue("Expanded", _default._expanded, yNode);
            _visible = XmlHelper.GetAttributeValue("Visible", _default.Visible, yNode);

            // Children are appended to any already present; each child goes through Add, which
            // sets its Parent and marks the group dirty.
            foreach (XmlNode node in yNode.ChildNodes)
            {
                E2KUDVDefinitionBase def = null;

                // Each element name is compared with the name of a data type; a child node that
                // matches none of them is skipped without error.
                if (node.LocalName == E2KUDVDataType.Group.ToString())
                {
                    def = new E2KUDVGroupDefinition();
                }
                else if (node.LocalName == E2KUDVDataType.Text.ToString())
                {
                    def = new E2KUDVTextVariable();
                }
                else if (node.LocalName == E2KUDVDataType.MultiLineText.ToString())
                {
                    def = new E2KUDVMultiLineTextVariable();
                }
                else if (node.LocalName == E2KUDVDataType.SingleSelection.ToString())
                {
                    def = new E2KUDVSingleSelectionVariable();
                }
                else if (node.LocalName == E2KUDVDataType.MultiSelection.ToString())
                {
                    def = new E2KUDVMultiSelectionVariable();
                }
                else if (node.LocalName == E2KUDVDataType.Integer.ToString())
                {
                    def = new E2KUDVIntegerVariable();
                }
                else if (node.LocalName == E2KUDVDataType.Currency.ToString())
                {
                    def = new E2KUDVCurrencyVariable();
                }
                else if (node.LocalName == E2KUDVDataType.Double.ToString())
                {
                    def = new E2KUDVDoubleVariable();
                }
                else if (node.LocalName == E2KUDVDataType.Date.ToString())
                {
                    def = new E2KUDVDateVariable();
                }
                else if (node.LocalName == E2KUDVDataType.Boolean.ToString())
                {
                    def = new E2KUDVBooleanVariable();
                }
                else if (node.LocalName == E2KUDVDataType.ThreeState.ToString())
                {
                    def = new E2KUDVThreeStateVariable();
                }
                else if (node.LocalName == E2KUDVDataType.Message.ToString())
                {
                    def = new E2KUDVMessageDefinition();
                }

                if (def != null)
                {
                    def.ReadFromXmlNode(node);
                    Add(def);
                }
            }
        }

        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            E2KUDVGroupDefinition _default = new E2KUDVGroupDefinition();
            base.WriteToXmlNode(yNode, yDocument);

            // Both flags are written every time, even when they hold their default values.
            XmlHelper.SetAttributeValue("Expanded", _expanded, yNode, yDocument);
            XmlHelper.SetAttributeValue("Visible", _visible, yNode, yDocument);

            foreach (E2KUDVDefinitionBase def in _definitions)
            {
                // The sub-node is named after the child's data type, the same names
                // ReadFromXmlNode matches to choose the class to create.
                XmlNode node = XmlHelper.CreateSubNode(def.DataType.ToString(), yNode, yDocument);
                def.WriteToXmlNode(node, yDocument);
            }
        }

        #endregion

        #region ********** EnsureTagNames **********

        /// <summary>
        /// Fills in names and captions that are empty, across the whole tree and including groups.
        /// The counter rises only when a name is assigned, and the format pads it to three digits,
        /// so the seventh unnamed definition gets its upper-cased DataTypeText followed by "007",
        /// and number 1234 prints all four digits.
        /// </summary>
        public void EnsureTagNames()
        {
            int i = 1;
            foreach (E2KUDVDefinitionBase def in GetDefinitionsRecursive())
            {
                if (def.Name == "")
                {
                    def.Name = string.Format("{0}{1:000}", def.DataTypeText.ToUpper(), i++);
                }
                // The caption becomes the DataTypeText followed by a colon; names given earlier in
                // the walk are not checked against each other for repeats.
                if (def.Caption == "")
                {
                    def.Caption = string.Format("{0}:", def.DataTypeText);
                }
            }
        }

        #endregion
    }
}
