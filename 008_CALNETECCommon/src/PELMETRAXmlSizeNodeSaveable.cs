/*
 * Saves a Size as separate "Width" and "Height" attributes on an XML node through the
 * IXmlNodeSaveable interface. WriteToSubNode hands a temporary instance to
 * XmlHelper.WriteToSubNode under the chosen subnode name. ReadFromSubNode reads the attributes of
 * the node it is given, so callers pass the subnode itself. Values that are not present fall back
 * to the instance's current size.
 */
using System;
using System.Xml;
using System.Drawing;

namespace CALNETEC.Common
{
    /// <summary>
    /// Unlike PELMETRAXmlHelper.GetSize, which uses one "w;h" attribute, this stores Width and Height as
    /// separate attributes.
    /// </summary>
    [Serializable()]
    public class PELMETRAXmlSizeNodeSaveable : IXmlNodeSaveable
    {
        /// <summary>
        /// Starts at Size.Empty, so a fresh instance reads missing attributes as 0.
        /// </summary>
        private Size _size = Size.Empty;

        public PELMETRAXmlSizeNodeSaveable()
        {
        }

        public PELMETRAXmlSizeNodeSaveable(Size ySize)
        {
            _size = ySize;
        }

        /// <summary>
        /// Reads at construction, so absent attributes leave the width or height at zero.
        /// </summary>
        public PELMETRAXmlSizeNodeSaveable(XmlNode yNode)
        {
            ReadFromXmlNode(yNode);
        }
        public Size Size
        {
            get { return _size; }
        }

        #region Statische Methoden

        public static Size ReadFromSubNode(XmlNode yNode)
        {
            var xmlSigned = new PELMETRAXmlSizeNodeSaveable();
            xmlSigned.ReadFromXmlNode(yNode);
            return xmlSigned.Size;
        }

        public static void WriteToSubNode(Size ySize, string ySubNodeName, XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.WriteToSubNode(new PELMETRAXmlSizeNodeSaveable(ySize), ySubNodeName, yNode, yDocument);
        }
        #endregion

        #region IXmlNodeSaveable Members

        /// <summary>
        /// The current width and height are passed as the defaults, so a missing attribute keeps
        /// its present value. For example, a node with only Height="30" read into a fresh instance
        /// gives Size(0, 30).
        /// </summary>
        public void ReadFromXmlNode(XmlNode yNode)
        {
            _size.Width = XmlHelper.GetAttributeValue("Width", _size.Width, yNode);
            _size.Height = XmlHelper.GetAttributeValue("Height", _size.Height, yNode);
        }

        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("Width", _size.Width, yNode, yDocument);
            XmlHelper.SetAttributeValue("Height", _size.Height, yNode, yDocument);
        }

        #endregion
    }
}
