/*
 * Base for variables whose value is chosen from a list of name/value pairs. It turns the element
 * names into a data source for list controls. It collects tag names from the element values and
 * stores the elements in an "Elements" sub-node of the variable's XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DocumentTags;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    [Serializable()]
    public class E2KUDVSelectionVariableBase : E2KUDVVariableBase
    {
        /// <summary>
        /// The selectable entries; values may contain tag names, which GetAllContainedTagNames
        /// picks up.
        /// </summary>
        private PELMETRANameValuePairCollection _elements	= new PELMETRANameValuePairCollection();

        public E2KUDVSelectionVariableBase()
        {
        }

        public PELMETRANameValuePairCollection Elements
        {
            get { return _elements; }
        }

        /// <summary>
        /// Builds a new list on every call, with the element name passed as both the first and
        /// third argument and an empty second argument; element values are not used.
        /// </summary>
        public AnnotatedList GetDataSource()
        {
            AnnotatedList _dataSource = new AnnotatedList();
            foreach (PELMETRANameValuePair _pair in Elements)
            {
                _dataSource.Add(new AnnotatedListItem(_pair.Name, "", _pair.Name));
            }

            return _dataSource;
        }

        public override string[] GetAllContainedTagNames()
        {
            List<string> _tagNames = new List<string>();

            _tagNames.AddRange(base.GetAllContainedTagNames());

            foreach (PELMETRANameValuePair _nvp in Elements)
            {
                // Empty values are skipped before the tag search.
                if (_nvp.Value != "")
                {
                    _tagNames.AddRange(PELMETRADocumentTagDescriptor.GetAllContainedTagNames(_nvp.Value));
                }
            }

            return _tagNames.PELMETRADecollateList();
        }

        #region ********** Network Streaming **********

        public override void ReadFromXmlNode(XmlNode yNode)
        {
            base.ReadFromXmlNode(yNode);

            // The old elements are dropped before reading; if the node holds several "Elements"
            // children, each one reads into the same collection.
            _elements.InnerList.Clear();
            foreach (XmlNode node in yNode.ChildNodes)
            {
                if (node.LocalName == "Elements")
                {
                    _elements.ReadFromXmlNode(node);
                }
            }
        }

        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            base.WriteToXmlNode(yNode, yDocument);

            // The "Elements" sub-node is written even when the collection is empty.
            XmlNode _node = XmlHelper.CreateSubNode("Elements", yNode, yDocument);
            Elements.WriteToXmlNode(_node, yDocument);
        }

        #endregion
    }
}
