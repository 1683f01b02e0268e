/*
 * Holds the three colour sets of a collapsible group and moves them to and from XML. The
 * constructor fills each set with system-colour defaults. The properties keep the sets in the base
 * dictionary under their own names. The XML methods use the same names as child node names, so
 * renaming a part means changing the property, the read and the write together.
 */
using System;
using System.Drawing;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Colours of the collapsible group controls: the header panel, the caption label and the
    /// collapse/close label. Each part is stored in the base dictionary under its property name,
    /// which is also its XML node name.
    /// </summary>
    [Serializable]
    public class PELMETRACollapsibleGroupLayoutSet : E2KGUILayoutSetBase, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
    {
        public void InitializeProperties()
        {
            this.PanelHeader = new PELMETRAPanelColorSet(SystemColors.ControlText, SystemColors.ControlLight, SystemColors.ControlDark);
            this.LabelHeader = PELMETRALabelColorSet.Default();
            this.LabelClose = PELMETRALabelColorSet.Default();
        }

        public PELMETRACollapsibleGroupLayoutSet()
        {
            InitializeProperties();
        }

        #region Properties

        public PELMETRAPanelColorSet PanelHeader
        {
            // The cast throws InvalidCastException if the dictionary entry under this name holds a
            // different type.
            get => (PELMETRAPanelColorSet)this["PanelHeader"];
            set => this["PanelHeader"] = value;
        }

        public PELMETRALabelColorSet LabelHeader
        {
            get => (PELMETRALabelColorSet)this["LabelHeader"];
            set => this["LabelHeader"] = value;
        }

        public PELMETRALabelColorSet LabelClose
        {
            get => (PELMETRALabelColorSet)this["LabelClose"];
            set => this["LabelClose"] = value;
        }

        #endregion
        #region XML

        /// <summary>
        /// Reads into the existing sets instead of replacing them, so InitializeProperties must
        /// have run first. Child nodes with other names are skipped, and a missing node leaves that
        /// set at its default.
        /// </summary>
        public override void ReadFromXmlNode(XmlNode yNode)
        {
            foreach (XmlNode childNode in yNode.ChildNodes)
            {
                if (childNode.Name == "PanelHeader") this.PanelHeader.ReadFromXmlNode(childNode);
                if (childNode.Name == "LabelHeader") this.LabelHeader.ReadFromXmlNode(childNode);
                if (childNode.Name == "LabelClose") this.LabelClose.ReadFromXmlNode(childNode);
            }
        }

        /// <summary>
        /// Writes each set under the node name that ReadFromXmlNode looks for, so the output can be
        /// read back by it.
        /// </summary>
        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.WriteToSubNode(this.PanelHeader, "PanelHeader", yNode, yDocument);
            XmlHelper.WriteToSubNode(this.LabelHeader, "LabelHeader", yNode, yDocument);
            XmlHelper.WriteToSubNode(this.LabelClose, "LabelClose", yNode, yDocument);
        }

        #endregion
    }
}
