/*
 * Wraps a list of name/value entries and stores each non-empty one as a "Value" child node, which
 * is read back by the entry's own parser.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    [Serializable()]
    public class E2KUDVValueCollection : IXmlNodeSaveable
    {
        #region ********** Fields **********

        private List<E2KUDVValue> _innerList = new List<E2KUDVValue>();

        #endregion

        #region ********** Construction **********

        public E2KUDVValueCollection()
        {
        }

        #endregion

        #region ********** Properties **********

        public List<E2KUDVValue> InnerList
        {
            get { return _innerList; }
        }

        #endregion

        #region ********** Network Streaming **********

        public void ReadFromXmlNode(XmlNode yNode)
        {
            // Entries are appended to the list as it stands, and child nodes with any other name
            // are ignored.
            foreach (XmlNode node in yNode.ChildNodes)
            {
                if (node.LocalName == "Value")
                {
                    E2KUDVValue val = new E2KUDVValue();
                    val.ReadFromXmlNode(node);
                    InnerList.Add(val);
                }
            }
        }

        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            foreach (E2KUDVValue val in InnerList)
            {
                // Entries whose value is blank after trimming are not written, so after a save and
                // a fresh read their names are missing from the list.
                if (!val.IsEmpty)
                {
                    XmlNode node = XmlHelper.CreateSubNode("Value", yNode, yDocument);
                    val.WriteToXmlNode(node, yDocument);
                }
            }
        }

        #endregion
    }
}
