/*
 * Saves a Point as separate "X" and "Y" attributes on an XML node through the IXmlNodeSaveable
 * interface. The static helpers wrap a throwaway instance: WriteToSubNode hands one to
 * XmlHelper.WriteToSubNode under the given subnode name, and ReadFromSubNode reads the attributes
 * of the node it is passed. A caller reading back must therefore pass the subnode itself, not its
 * parent.
 */
using System;
using System.Xml;
using System.Drawing;

namespace CALNETEC.Common
{
    /// <summary>
    /// Unlike PELMETRAXmlHelper.GetPoint, which uses one "x;y" attribute, this stores X and Y as
    /// separate attributes.
    /// </summary>
    [Serializable()]
    public class PELMETRAXmlPointNodeSaveable : IXmlNodeSaveable
    {
        /// <summary>
        /// Starts at Point.Empty, so a fresh instance reads missing attributes as 0.
        /// </summary>
        private Point _point = Point.Empty;

        public PELMETRAXmlPointNodeSaveable()
        {
        }

        public PELMETRAXmlPointNodeSaveable(Point yPoint)
        {
            _point = yPoint;
        }

        /// <summary>
        /// Reads at construction, so missing attributes leave the coordinates at zero.
        /// </summary>
        public PELMETRAXmlPointNodeSaveable(XmlNode yNode)
        {
            ReadFromXmlNode(yNode);
        }
        public Point Point
        {
            get { return _point; }
        }

        #region Statische Methoden

        public static Point ReadFromSubNode(XmlNode yNode)
        {
            var xmlSigned = new PELMETRAXmlPointNodeSaveable();
            xmlSigned.ReadFromXmlNode(yNode);
            return xmlSigned.Point;
        }

        public static void WriteToSubNode(Point yPoint, string ySubNodeName, XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.WriteToSubNode(new PELMETRAXmlPointNodeSaveable(yPoint), ySubNodeName, yNode, yDocument);
        }
        #endregion

        #region IXmlNodeSaveable Members

        /// <summary>
        /// The current coordinates are passed as the defaults, so a missing attribute keeps its
        /// existing value. For example, reading a node with only X="7" into a fresh instance gives
        /// Point(7, 0).
        /// </summary>
        public void ReadFromXmlNode(XmlNode yNode)
        {
            _point.X = XmlHelper.GetAttributeValue("X", _point.X, yNode);
            _point.Y = XmlHelper.GetAttributeValue("Y", _point.Y, yNode);
        }

        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("X", _point.X, yNode, yDocument);
            XmlHelper.SetAttributeValue("Y", _point.Y, yNode, yDocument);
        }

        #endregion
    }
}
