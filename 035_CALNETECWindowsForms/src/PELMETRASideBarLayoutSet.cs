/*
 * Holds the layout of a side bar as four child layout sets: expanded strip, content host,
 * collapsed strip and tool window host. They are stored through the base indexer under their own
 * names. The constructor fills all four with new sets, so the XML methods always have an object to
 * read into or write from. ReadFromXmlNode hands each child node whose name matches a key to that
 * set, and WriteToXmlNode writes each set as a sub node under the same name.
 */
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
    [System.Serializable]
    public class PELMETRASideBarLayoutSet : E2KGUILayoutSetBase, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
    {
        //
        // Initialisierung
        public void InitializeProperties()
        {
            // Replaces any existing child sets with fresh ones; ContentHost uses the same type as
            // StripExpanded.
            this.StripExpanded = new PELMETRAGroupStripLayoutSet();
            this.ContentHost = new PELMETRAGroupStripLayoutSet();
            this.StripCollapsed = new PELMETRALabelStripLayoutSet();
            this.WindowHost = new PELMETRAToolWindowLayoutSet();
        }

        public PELMETRASideBarLayoutSet()
        {
            InitializeProperties();
        }

        #region Properties

        public PELMETRAGroupStripLayoutSet StripExpanded
        {
            // The string key serves both as the storage key in the base dictionary and as the XML
            // element name used by the read and write methods.
            get => (PELMETRAGroupStripLayoutSet)this["StripExpanded"];
            set => this["StripExpanded"] = value;
        }

        public PELMETRAGroupStripLayoutSet ContentHost
        {
            get => (PELMETRAGroupStripLayoutSet)this["ContentHost"];
            set => this["ContentHost"] = value;
        }

        public PELMETRALabelStripLayoutSet StripCollapsed
        {
            get => (PELMETRALabelStripLayoutSet)this["StripCollapsed"];
            set => this["StripCollapsed"] = value;
        }

        public PELMETRAToolWindowLayoutSet WindowHost
        {
            get => (PELMETRAToolWindowLayoutSet)this["WindowHost"];
            set => this["WindowHost"] = value;
        }

        #endregion
        #region XML

        public override void ReadFromXmlNode(XmlNode yNode)
        {
            // Child nodes with other names are ignored, and a set whose node is absent keeps its
            // current values.
            foreach (XmlNode childNode in yNode.ChildNodes)
            {
                if (childNode.Name == "StripExpanded") this.StripExpanded.ReadFromXmlNode(childNode);
                if (childNode.Name == "ContentHost") this.ContentHost.ReadFromXmlNode(childNode);
                if (childNode.Name == "StripCollapsed") this.StripCollapsed.ReadFromXmlNode(childNode);
                if (childNode.Name == "WindowHost") this.WindowHost.ReadFromXmlNode(childNode);
            }
        }

        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.WriteToSubNode(this.StripExpanded, "StripExpanded", yNode, yDocument);
            XmlHelper.WriteToSubNode(this.ContentHost, "ContentHost", yNode, yDocument);
            XmlHelper.WriteToSubNode(this.StripCollapsed, "StripCollapsed", yNode, yDocument);
            XmlHelper.WriteToSubNode(this.WindowHost, "WindowHost", yNode, yDocument);
        }

        #endregion
    }
}
