/*
 * Stores a string array in an XML node as a Count attribute plus one child node per entry, and
 * reads it back. Writing names the children String0, String1 and so on, in array order. Reading
 * ignores the names and fills the array by the position of the child nodes.
 */
using System;
using System.Xml;

namespace CALNETEC.Common
{
    /// <summary>
    /// Zeichenketten-Array, das in einem Xml-Knoten gespeichert werden
    /// kann.
    /// </summary>
    [Serializable]
    public class PELMETRAXmlStringArrayNodeSaveable : IXmlNodeSaveable
    {
        /// <summary>
        /// Die vorliegenden Zeichenketten, wenn sie einmal geladen wurden.
        /// </summary>
        private String [] _stringArray = new String [0];

        public String [] Strings
        {
            get
            {
                return _stringArray;
            }
        }

        public PELMETRAXmlStringArrayNodeSaveable ( String [] yStringArray )
        {
            _stringArray = yStringArray;
        }

        public void ReadFromXmlNode ( XmlNode yNode )
        {
            // The array length is taken from Count, with 0 as the default, not from the number of
            // child nodes.
            int anzahl = XmlHelper.GetAttributeValue ( "Count", 0, yNode );
            _stringArray = new String [anzahl];

            int i = 0;

            foreach (XmlNode node in yNode.ChildNodes)
            {
                // An empty string is passed as the default for each child's content.
                _stringArray [i++] = XmlHelper.GetNodeContent ( node, "" );
            }
        }

        public void WriteToXmlNode ( XmlNode yNode, XmlDocument yDocument )
        {
            XmlHelper.SetAttributeValue ( "Count", _stringArray.Length, yNode, yDocument );

            int i = 0;

            foreach ( String entry in _stringArray)
            {
                // For example, three strings produce Count="3" and sub-nodes String0, String1 and
                // String2.
                XmlHelper.SetSubNodeContent ( string.Format ( "String{0}", i++ ),
                    entry, yNode, yDocument );
            }
        }
    }
}
