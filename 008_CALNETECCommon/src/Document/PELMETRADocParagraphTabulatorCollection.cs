/*
 * Keeps a paragraph's explicit tab stops, positioned in millimetres, and finds the next stop after
 * a position, generating default stops at multiples of DefaultTabWidthMM past the last explicit
 * one. The Add overloads keep at most one stop per exact position and call Resort. The scans in
 * FindByPosition and GetNextTabulatorAt rely on that ascending order. CollectionBase's insert,
 * remove and set hooks keep each stop's Parent pointing at the collection that holds it. Stops can
 * also be copied from or diffed against another collection, written as RTF, or saved to and read
 * from XML.
 */
using System;

namespace CALNETEC.Common.Document
{
    [Serializable]
    public class PELMETRADocParagraphTabulatorCollection : System.Collections.CollectionBase, IXmlNodeSaveable
    {
        /// <summary>
        /// Width of generated stops in millimetres; 12.7 mm is half an inch. ReadFromXmlNode falls
        /// back to 31.75 instead.
        /// </summary>
        private float _defaultTabWidth = (float)(12.7);

        #region Constructors and destructors
        /// <summary>
        /// Constructor
        /// </summary>
        internal PELMETRADocParagraphTabulatorCollection()
        {
        }
        #endregion

        #region Properties

        #region First-level properties
        /// <summary>
        /// Returns null rather than throwing for an index outside 0..Count-1.
        /// </summary>
        public PELMETRADocParagraphTabulator this[int yIndex]
        {
            get
            {
                if (yIndex >= 0 && yIndex < this.Count)
                {
                    return List[yIndex] as PELMETRADocParagraphTabulator;
                }
                else
                {
                    return null;
                }
            }
        }

        public float DefaultTabWidthMM
        {
            get { return _defaultTabWidth; }
            set { _defaultTabWidth = value; }
        }
        #endregion

        #endregion

        #region Methods
        public PELMETRADocParagraphTabulator Add(float yPositionMM)
        {
            return Add(yPositionMM, PELMETRADocParagraphTabulatorType.Left);
        }

        /// <summary>
        /// An existing stop at exactly this position only gets its Type changed and is returned as
        /// it is; otherwise the new stop goes through the object overload of Add.
        /// </summary>
        public PELMETRADocParagraphTabulator Add(float yPositionMM, PELMETRADocParagraphTabulatorType yType)
        {
            PELMETRADocParagraphTabulator tab = this.FindByPosition(yPositionMM);

            if (tab == null)
            {
                tab = new PELMETRADocParagraphTabulator(yPositionMM, yType);
                this.Add(tab);
                this.Resort();
            }
            else
            {
                tab.Type = yType;
            }

            return tab;
        }

        /// <summary>
        /// A stop at the same exact position is removed first, which clears its Parent via
        /// OnRemoveComplete, so the new one replaces it rather than duplicating it. Null is
        /// ignored.
        /// </summary>
        public void Add(PELMETRADocParagraphTabulator yNewTabulator)
        {
            if (yNewTabulator == null)
            {
                return;
            }

            // try to locate a actual equal tab
            PELMETRADocParagraphTabulator tab = this.FindByPosition(yNewTabulator.PositionMM);

            if (tab != null)
            {
                this.Remove(tab);
            }

            List.Add(yNewTabulator);
            // The stop was appended at the end, so sorting restores the ascending order that the
            // scans depend on.
            this.Resort();
        }

        public void Remove(PELMETRADocParagraphTabulator yNewTabulator)
        {
            if (List.Contains(yNewTabulator) == true)
            {
                List.Remove(yNewTabulator);
            }
        }

        /// <summary>
        /// This is an exact float match, so a position that differs by rounding removes nothing.
        /// </summary>
        public void RemoveAtPosition(float yPositionMM)
        {
            PELMETRADocParagraphTabulator tab = this.FindByPosition(yPositionMM);

            if (tab != null)
            {
                List.Remove(tab);
            }
        }

        /// <summary>
        /// Returns the first stop strictly to the right of the position. Stops generated here are
        /// marked not fixed and point their Parent at this collection, but they are never added to
        /// it.
        /// </summary>
        public PELMETRADocParagraphTabulator GetNextTabulatorAt(float yPositionMM)
        {
            PELMETRADocParagraphTabulator result = null;
            for (int i = 0; i < this.InnerList.Count; i++)
            {
                PELMETRADocParagraphTabulator tab = this[i];
                if (tab.PositionMM > yPositionMM)
                {
                    result = tab;
                    break;
                }
            }

            // A negative position always yields a stop at 0. That is an explicit stop sitting
            // exactly at 0, otherwise a generated one, even when explicit stops lie between the
            // position and 0.
            if (yPositionMM < 0)
            {
                if (result == null || result.PositionMM != 0)
                {
                    result = new PELMETRADocParagraphTabulator(0);
                    result.SetFixedTab(false);
                    result.SetParent(this);
                }
            }
            // Example with width 12.7 and explicit stops at 10 and 30: position 40 gives search
            // 10, ceil(10/12.7) = 1, so a stop at 42.7. Position 50 gives search 20, ceil(1.57) =
            // 2, so a stop at 55.4.
            if (result == null)
            {
                // still nothing found - get the last tab (if any) and accumulate all
                // tab-widths until there is a tab width which is bigger than the
                // position.
                float currPos = 0;

                if (this.Count > 0)
                {
                    PELMETRADocParagraphTabulator tab = this[this.Count - 1];
                    if (tab.PositionMM > currPos)
                    {
                        currPos = tab.PositionMM;
                    }
                }

                float searchPosition = yPositionMM - currPos;
                if (searchPosition < 0)
                {
                    searchPosition = 0;
                }
                // A width of zero makes the quotient infinite or NaN, which Convert.ToInt32
                // rejects with an OverflowException, so the width must be positive.
                int tabWidthMultiplier =
                    Convert.ToInt32(Math.Ceiling(Convert.ToDouble(1.0 * searchPosition / this.DefaultTabWidthMM)));

                // Reached when the position equals the last explicit stop (search 0), which keeps
                // the generated stop strictly to its right: position 30 above also gives 42.7.
                if (tabWidthMultiplier <= 0)
                {
                    tabWidthMultiplier = 1;
                }

                result = new PELMETRADocParagraphTabulator(currPos + tabWidthMultiplier * this.DefaultTabWidthMM);
                result.SetFixedTab(false);
                result.SetParent(this);
            }
            return result;
        }

        /// <summary>
        /// Returns null when no stop has exactly this position; the early exit is only correct
        /// while the list is ascending.
        /// </summary>
        public PELMETRADocParagraphTabulator FindByPosition(float yPosition)
        {
            for (int i = 0; i < this.InnerList.Count; i++)
            {
                PELMETRADocParagraphTabulator tab = this[i];
                if (tab.PositionMM == yPosition)
                {
                    return tab;
                }
                else if (tab.PositionMM > yPosition)
                {
                    // since we're ordered we can exit here, because the
                    // tabulator to search for is no longer in our list
                    break;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike Import, this discards the current stops and width first. Clear runs only the
        /// clear hooks, not OnRemoveComplete, so discarded stops keep their Parent. The clones get
        /// this collection as Parent when they are inserted.
        /// </summary>
        public void ImportTabs(PELMETRADocParagraphTabulatorCollection yOther, float yDefaultTabWidth)
        {
            this._defaultTabWidth = yDefaultTabWidth;

            this.Clear();

            // now copy the tabs from the given tabulator, 
            // in order to make them our own
            foreach (PELMETRADocParagraphTabulator other in yOther)
            {
                PELMETRADocParagraphTabulator newTab = other.Clone() as PELMETRADocParagraphTabulator;
                List.Add(newTab);
            }

            this.Resort();
        }

        /// <summary>
        /// Writes only fixed tabs; the default stops that GetNextTabulatorAt makes are never
        /// emitted.
        /// </summary>
        public void WriteRTFText(PELMETRADocumentState yPELMETRADocumentState, out bool yAnyThingWritten, System.IO.TextWriter yWriter)
        {
            bool tabsWritten = false;

            foreach (PELMETRADocParagraphTabulator tab in this)
            {
                if (tab.IsFixedTab)
                {
                    // Types other than Center, Left and Right write only the position.
                    switch (tab.Type)
                    {
                        case PELMETRADocParagraphTabulatorType.Center:
                            yWriter.Write(@"\tqc ");
                            break;
                        case PELMETRADocParagraphTabulatorType.Left:
                            yWriter.Write(@"\tql ");
                            break;
                        case PELMETRADocParagraphTabulatorType.Right:
                            yWriter.Write(@"\tqr ");
                            break;
                    }

                    // RTF positions are in twips, 1440 per inch: 12.7 mm is 0.5 inch and writes
                    // \tx720. The kind word has to come before the \tx it qualifies.
                    yWriter.Write(@"\tx{0}", Convert.ToInt32((tab.PositionMM / 25.4f) * 1440f));

                    tabsWritten = true;
                }
            }

            yAnyThingWritten = tabsWritten;
        }

        /// <summary>
        /// Sorting InnerList bypasses the CollectionBase hooks, so Parent values are not touched.
        /// </summary>
        internal void Resort()
        {
            InnerList.Sort(new PELMETRADocParagraphTabulatorComparer());
        }
        #endregion

        #region Event handlers

        private void HandleAdd(Object yTab)
        {
            PELMETRADocParagraphTabulator tab = yTab as PELMETRADocParagraphTabulator;
            if (tab != null)
            {
                tab.SetParent(this);
            }
        }

        private void HandleRemove(Object yTab)
        {
            PELMETRADocParagraphTabulator tab = yTab as PELMETRADocParagraphTabulator;
            // A stop whose Parent is already another collection is left alone.
            if (tab != null && tab.Parent == this)
            {
                tab.SetParent(null);
            }
        }

        protected override void OnInsertComplete(int index, Object value)
        {
            base.OnInsertComplete(index, value);
            this.HandleAdd(value);
        }

        protected override void OnRemoveComplete(int index, Object value)
        {
            base.OnRemoveComplete(index, value);
            this.HandleRemove(value);
        }

        /// <summary>
        /// Runs when an element is replaced through the IList indexer; the old stop is detached
        /// before the new one is attached.
        /// </summary>
        protected override void OnSetComplete(int index, Object oldValue, Object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            this.HandleRemove(oldValue);
            this.HandleAdd(newValue);
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();
        }
        #endregion

        #region Implementation of IXmlNodeSaveable

        /// <summary>
        /// A missing DefaultTabWidth attribute gives 31.75, not the 12.7 initializer. Only children
        /// named Tabulator become stops, kept in document order, and each gets its Parent through
        /// OnInsertComplete.
        /// </summary>
        public void ReadFromXmlNode(System.Xml.XmlNode yNode)
        {
            this.List.Clear();

            _defaultTabWidth = XmlHelper.GetAttributeValue("DefaultTabWidth", (float)(31.75), yNode);

            foreach (System.Xml.XmlNode child in yNode.ChildNodes)
            {
                if (child.LocalName == "Tabulator")
                {
                    PELMETRADocParagraphTabulator tab = new PELMETRADocParagraphTabulator();
                    tab.ReadFromXmlNode(child);
                    this.List.Add(tab);
                }
            }
        }

        public void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("DefaultTabWidth", _defaultTabWidth, yNode, yDocument);

            foreach (PELMETRADocParagraphTabulator tab in this.List)
            {
                System.Xml.XmlNode child = XmlHelper.CreateSubNode("Tabulator", yNode, yDocument);

                tab.WriteToXmlNode(child, yDocument);
            }
        }

        /// <summary>
        /// Keeps the current stops. Each copy goes through Add, so it replaces a stop at the same
        /// position and the list is resorted after every addition.
        /// </summary>
        public void Import(PELMETRADocParagraphTabulatorCollection yOther)
        {
            this._defaultTabWidth = yOther._defaultTabWidth;

            foreach (PELMETRADocParagraphTabulator otherTab in yOther)
            {
                PELMETRADocParagraphTabulator tab = new PELMETRADocParagraphTabulator();
                tab.Import(otherTab);
                this.Add(tab);
            }
        }
        #endregion

        /// <summary>
        /// Builds a new collection of clones of yOther's stops, with yOther's default width. If
        /// each stop here has a counterpart in yOther at the same position and Type,
        /// yOtherHasLessTabs is false and only yOther's unmatched stops are copied; otherwise it is
        /// true and all of yOther's stops are copied. Example: this {10 Left, 20 Left} against {10
        /// Left, 20 Left, 30 Right} gives false and {30 Right}; with yOther's 20 as Center it gives
        /// true and all three.
        /// </summary>
        public PELMETRADocParagraphTabulatorCollection Compare(PELMETRADocParagraphTabulatorCollection yOther, out bool yOtherHasLessTabs)
        {
            PELMETRADocParagraphTabulatorCollection result = new PELMETRADocParagraphTabulatorCollection();

            result.DefaultTabWidthMM = yOther.DefaultTabWidthMM;

            bool addInWholeOtherTabs = false;

            System.Collections.Hashtable existingTabs = new System.Collections.Hashtable();

            foreach (PELMETRADocParagraphTabulator myTab in this.List)
            {
                PELMETRADocParagraphTabulator otherTab = yOther.FindByPosition(myTab.PositionMM);
                if (otherTab != null && otherTab.Type == myTab.Type)
                {
                    existingTabs[otherTab] = null;
                }
                else
                {
                    // we found a tab in which none at the same position
                    // is in the given other tabulator collection
                    // this indicates the necessity of adding the whole 
                    // tabulators from the other collection
                    addInWholeOtherTabs = true;
                }
            }

            if (addInWholeOtherTabs == true)
            {
                yOtherHasLessTabs = true;
                foreach (PELMETRADocParagraphTabulator otherTab in yOther)
                {
                    PELMETRADocParagraphTabulator newTabulator = otherTab.Clone() as PELMETRADocParagraphTabulator;
                    result.Add(newTabulator);
                }
            }
            else
            {
                yOtherHasLessTabs = false;
                foreach (PELMETRADocParagraphTabulator otherTab in yOther)
                {
                    if (existingTabs.ContainsKey(otherTab) == false)
                    {
                        PELMETRADocParagraphTabulator newTabulator = otherTab.Clone() as PELMETRADocParagraphTabulator;
                        result.Add(newTabulator);
                    }
                }
            }

            result.Resort();

            return result;
        }

    }
}
