/*
 * Stores an Int32 array in an XML node as a Count attribute plus one child node per entry, and
 * reads it back. Writing names the children Int0, Int1 and so on, in array order. Reading ignores
 * the names and fills the array by the position of the child nodes.
 */
using System;
using System.Xml;

namespace CALNETEC.Common
{
    /// <summary>
    /// Zahlen-Array, das in einem Xml-Knoten gespeichert werden
    /// kann.
    /// </summary>
    [Serializable]
    public class PELMETRAXmlIntegerArrayNodeSaveable : IXmlNodeSaveable
    {
        /// <summary>
        /// Die vorliegenden Zahlen, wenn sie einmal geladen wurden.
        /// </summary>
        private Int32 [] _intArray = new Int32 [0];

        public Int32 [] Integers
        {
            get
            {
                return _intArray;
            }
        }
        public PELMETRAXmlIntegerArrayNodeSaveable ( Int32 [] yIntegerArray )
        {
            _intArray = yIntegerArray;
        }

        public void ReadFromXmlNode ( XmlNode yNode )
        {
            // The length comes from Count, with 0 as the default, not from how many children are
            // present.
            int anzahl = XmlHelper.GetAttributeValue ( "Count", 0, yNode );
            _intArray = new Int32 [anzahl];

            int i = 0;

            foreach (XmlNode node in yNode.ChildNodes)
            {
                // 0 is passed as the default for each child's content.
                _intArray [i++] = XmlHelper.GetNodeContent ( node, 0 );
            }
        }

        public void WriteToXmlNode ( XmlNode yNode, XmlDocument yDocument )
        {
            XmlHelper.SetAttributeValue ( "Count", _intArray.Length, yNode, yDocument );

            int i = 0;

            foreach (int entry in _intArray)
            {
                // For example, the array {5, 7} produces Count="2" and sub-nodes Int0 and Int1.
                XmlHelper.SetSubNodeContent ( string.Format ( "Int{0}", i++ ),
                    entry, yNode, yDocument );
            }
        }
    }
}
