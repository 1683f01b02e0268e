/*
 * Holds an ordered list of menu item layouts and saves it to and loads it from XML. Items can be
 * added one at a time, in ranges or as separators, and looked up by name. ReadFromXmlNode replaces
 * the whole list with one layout per child element named "E2KMILayout". WriteToXmlNode appends one
 * such child per item, in list order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Menus
{
    [Serializable]
    public class PELMETRAMenuItemsLayoutCollection : IXmlNodeSaveable
    {
        /// <summary>
        /// Items returns this same list, so callers can change it directly without going through
        /// Add.
        /// </summary>
        private List<PELMETRAMenuItemLayout> _items = new List<PELMETRAMenuItemLayout>();

        public List<PELMETRAMenuItemLayout> Items { get { return _items; } }

        /// <summary>
        /// Names come back in list order, and duplicate names stay in the result.
        /// </summary>
        public string[] GetItemNames()
        {
            var tNamesList = new List<string>();
            foreach (var tItem in _items)
            {
                tNamesList.Add(tItem.Name);
            }
            return tNamesList.ToArray();
        }

        public PELMETRAMenuItemLayout Add(PELMETRAMenuItemLayout yPELMETRAMenuItemLayout)
        {
            Items.Add(yPELMETRAMenuItemLayout);
            return yPELMETRAMenuItemLayout;
        }

        public void AddRange(IEnumerable<PELMETRAMenuItemLayout> yPELMETRAMenuItemLayouts)
        {
            Items.AddRange(yPELMETRAMenuItemLayouts);
        }

        public PELMETRAMenuItemLayout AddSeparator()
        {
            var tSep = PELMETRAMenuItemLayout.NewSeparator();
            Items.Add(tSep);
            return tSep;
        }

        /// <summary>
        /// A linear scan using case-sensitive ordinal string equality that stops at the first
        /// match.
        /// </summary>
        public bool Contains(string yName)
        {
            foreach(var tItem in _items)
            {
                if (tItem.Name == yName)
                    return true;
            }
            return false;
        }

        public void Clear()
        {
            _items.Clear();
        }

        #region IXmlNodeSaveable Members

        public virtual void ReadFromXmlNode(XmlNode yNode)
        {
            // Clearing first means a node with no "E2KMILayout" children leaves the collection
            // empty; other child elements are skipped.
            _items.Clear();
            foreach (XmlNode tNode in yNode)
	        {
                if (tNode.LocalName == "E2KMILayout")
                {
                    var tPELMETRAMenuItemLayout = new PELMETRAMenuItemLayout();
                    tPELMETRAMenuItemLayout.ReadFromXmlNode(tNode);
                    _items.Add(tPELMETRAMenuItemLayout);
                }
	        }
        }

        public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            foreach (var tItem in _items)
            {
                // Existing children of yNode are not removed, so writing twice into the same node
                // duplicates the entries.
                var tNode = XmlHelper.CreateSubNode("E2KMILayout", yNode, yDocument);
                tItem.WriteToXmlNode(tNode, yDocument);
            }
        }

        #endregion
    }
}
