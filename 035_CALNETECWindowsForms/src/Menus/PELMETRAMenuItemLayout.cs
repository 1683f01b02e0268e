/*
 * Describes one entry of a menu layout, either a command by its definition Name or a separator
 * named "-", together with its ToolStrip alignment, placement and display style. NewLayout copies
 * these settings from a definition, and NewSeparator sets only the name. The two XML methods save
 * the four values as attributes, with each enum stored as its integer value, and read them back.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Menus
{
    [Serializable]
    public class PELMETRAMenuItemLayout : IXmlNodeSaveable
    {
        private string _name = "";
        private ToolStripItemAlignment _aligment;
        private ToolStripItemPlacement _placement;
        private ToolStripItemDisplayStyle _displayStyle;

        public static PELMETRAMenuItemLayout NewSeparator()
        {
            return new PELMETRAMenuItemLayout()
            {
                Name = "-"
            };
        }

        public static PELMETRAMenuItemLayout NewLayout(PELMETRAMenuItemDefinition yPELMETRAMenuItemDefinition)
        {
            return new PELMETRAMenuItemLayout()
            {
                Name = yPELMETRAMenuItemDefinition.Name,
                Aligment = yPELMETRAMenuItemDefinition.Aligment,
                Placement = yPELMETRAMenuItemDefinition.Placement,
                DisplayStyle = yPELMETRAMenuItemDefinition.DisplayStyle
            };
        }

        public string Name { get => this._name; set => this._name = value; }
        public ToolStripItemAlignment Aligment { get => this._aligment; set => this._aligment = value; }
        public ToolStripItemPlacement Placement { get => this._placement; set => this._placement = value; }
        public ToolStripItemDisplayStyle DisplayStyle { get => this._displayStyle; set => this._displayStyle = value; }

        public virtual void ReadFromXmlNode(XmlNode yNode)
        {
            // A fresh instance supplies the values passed with each attribute name: an empty name
            // and each enum's zero value.
            PELMETRAMenuItemLayout data =  new PELMETRAMenuItemLayout();

            this._name = XmlHelper.GetAttributeValue( "Name", data._name, yNode);
            // The attribute names, including the spelling "Aligment", must match WriteToXmlNode
            // exactly, or values written earlier will not be read back.
            this._aligment = (ToolStripItemAlignment)XmlHelper.GetAttributeValue("Aligment", (int)data._aligment, yNode);
            this._placement = (ToolStripItemPlacement)XmlHelper.GetAttributeValue("Placement", (int)data._placement, yNode);
            this._displayStyle = (ToolStripItemDisplayStyle)XmlHelper.GetAttributeValue("DisplayStyle", (int)data._displayStyle, yNode);
        }

        public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("Name", this._name, yNode, yDocument);
            // Enums are written as integers, so renumbering any of these enum types would change
            // what stored layouts mean.
            XmlHelper.SetAttributeValue("Aligment", (int)this._aligment, yNode, yDocument);
            XmlHelper.SetAttributeValue("Placement", (int)this._placement, yNode, yDocument);
            XmlHelper.SetAttributeValue("DisplayStyle", (int)this._displayStyle, yNode, yDocument);
        }
    }
}
