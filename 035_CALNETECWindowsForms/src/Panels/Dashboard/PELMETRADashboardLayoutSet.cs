using System;
using System.ComponentModel;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Dashboard colours: the layout panel, the panels on it and the caption colours of the active
    /// and the inactive panel. Each part is stored under the key of its property name, which is
    /// also its XML element name.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PELMETRADashboardLayoutSet : E2KGUILayoutSetBase, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
    {
        public void InitializeProperties()
        {
            this.LayoutPanel = new PELMETRAPanelColorSet();
            this.Panel = new PELMETRAPanelColorSet();
            this.PanelActiveCaption = PELMETRAColorPair.Empty;
            this.PanelInactiveCaption = PELMETRAColorPair.Empty;
        }

        public PELMETRADashboardLayoutSet()
        {
            this.InitializeProperties();
        }

        public PELMETRAPanelColorSet LayoutPanel
        {
            get => (PELMETRAPanelColorSet)this["LayoutPanel"];
            set => this["LayoutPanel"] = value;
        }
        public PELMETRAPanelColorSet Panel
        {
            get => (PELMETRAPanelColorSet)this["Panel"];
            set => this["Panel"] = value;
        }
        public PELMETRAColorPair PanelActiveCaption
        {
            get => (PELMETRAColorPair)this["PanelActiveCaption"];
            set => this["PanelActiveCaption"] = value;
        }
        public PELMETRAColorPair PanelInactiveCaption
        {
            get => (PELMETRAColorPair)this["PanelInactiveCaption"];
            set => this["PanelInactiveCaption"] = value;
        }

        /// <summary>
        /// Unmatched child elements are ignored, and a missing element keeps its current value.
        /// </summary>
        public override void ReadFromXmlNode(XmlNode yNode)
        {
            base.ReadFromXmlNode(yNode);
            foreach (XmlNode childNode in yNode.ChildNodes)
            {
                if (childNode.Name == "LayoutPanel") { this.LayoutPanel.ReadFromXmlNode(childNode); }
                if (childNode.Name == "Panel") { this.Panel.ReadFromXmlNode(childNode); }
                if (childNode.Name == "PanelActiveCaption") { this.PanelActiveCaption.ReadFromXmlNode(childNode); }
                if (childNode.Name == "PanelInactiveCaption") { this.PanelInactiveCaption.ReadFromXmlNode(childNode); }
            }
        }
        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            base.WriteToXmlNode(yNode, yDocument);
            XmlHelper.WriteToSubNode(this.LayoutPanel, "LayoutPanel", yNode, yDocument);
            XmlHelper.WriteToSubNode(this.Panel, "Panel", yNode, yDocument);
            XmlHelper.WriteToSubNode(this.PanelActiveCaption, "PanelActiveCaption", yNode, yDocument);
            XmlHelper.WriteToSubNode(this.PanelInactiveCaption, "PanelInactiveCaption", yNode, yDocument);
        }
    }
}
