/*
 * Stores a Guid array in an XML node as a Count attribute plus one child node per entry, and reads
 * it back. Writing names the children ID0, ID1 and so on, in array order. Reading ignores those
 * names and fills the array by the position of the child nodes.
 */
using System;
using System.Xml;

namespace CALNETEC.Common
{
    /// <summary>
    /// <see cref="Guid"/>-Array, das in einem Xml-Knoten gespeichert werden
    /// kann.
    /// </summary>
    [Serializable]
    public class PELMETRAXmlGuidArrayNodeSaveable : IXmlNodeSaveable
    {
        /// <summary>
        /// Die vorliegenden <see cref="Guid"/>s, wenn sie einmal geladen wurden.
        /// </summary>
        private Guid [] _guidArray = new Guid [0];

        public Guid [] Guids
        {
            get
            {
                return _guidArray;
            }
        }

        public PELMETRAXmlGuidArrayNodeSaveable ( Guid [] yGuidArray )
        {
            _guidArray = yGuidArray;
        }

        public void ReadFromXmlNode ( XmlNode yNode )
        {
            // The array length comes from the Count attribute, with 0 passed as the default, not
            // from the number of child nodes.
            int anzahl = XmlHelper.GetAttributeValue ( "Count", 0, yNode );
            _guidArray = new Guid [anzahl];

            int i = 0;

            foreach (XmlNode node in yNode.ChildNodes)
            {
                // Guid.Empty is passed as the default for each child's content.
                _guidArray [i++] = XmlHelper.GetNodeContent ( node, Guid.Empty );
            }
        }

        public void WriteToXmlNode ( XmlNode yNode, XmlDocument yDocument )
        {
            XmlHelper.SetAttributeValue ( "Count", _guidArray.Length, yNode, yDocument );

            int i = 0;

            foreach ( Guid entry in _guidArray)
            {
                // For example, two Guids produce sub-nodes ID0 and ID1, and Count is written as 2.
                XmlHelper.SetSubNodeContent ( string.Format ( "ID{0}", i++ ),
                    entry, yNode, yDocument );
            }
        }
    }
}
