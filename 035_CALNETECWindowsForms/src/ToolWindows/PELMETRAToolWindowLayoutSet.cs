/*
 * Holds the colour layout of a tool window host as named entries of the inherited layout-set
 * indexer: one header-and-body set for the focused state, one for the unfocused state, and a
 * splitter colour. The nested stated set and the outer set follow the same pattern. The
 * constructor fills every entry with a fresh object, and the properties cast the indexer entries
 * back to their types. The XML methods write each entry to a child node of the same name and read
 * matching children back into the objects already there, so reading depends on the constructor
 * having run first.
 */
using System;
using System.Drawing;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Layout of a tool window host: header and body for the focused (active) and unfocused
    /// (inactive) state, and the splitter colour used in both.
    /// </summary>
    [Serializable]
    public class PELMETRAToolWindowLayoutSet : E2KGUILayoutSetBase, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
    {
        #region PELMETRAToolWindowStatedLayoutSet

        /// <summary>
        /// Header and body colours of a tool window in one focus state.
        /// </summary>
        [Serializable]
        public class PELMETRAToolWindowStatedLayoutSet : E2KGUILayoutSetBase, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
        {
            /// <summary>
            /// Puts fresh Body and Header objects into the indexer; ReadFromXmlNode and the copying
            /// constructor fill these objects in place and need them to exist.
            /// </summary>
            public void InitializeProperties()
            {
                this.Body = new PELMETRAPanelColorSet();
                this.Header = new PELMETRAGroupHeaderLayoutSet();
            }

            public PELMETRAToolWindowStatedLayoutSet()
            {
                InitializeProperties();
            }

            /// <summary>
            /// Runs the parameterless constructor first so Body and Header exist, then copies the
            /// content of yBody and yHeader into them rather than keeping the passed objects.
            /// </summary>
            public PELMETRAToolWindowStatedLayoutSet(PELMETRAPanelColorSet yBody, PELMETRAGroupHeaderLayoutSet yHeader) : this()
            {
                this.Body.ImportFrom(yBody);
                this.Header.ImportFrom(yHeader);
            }

            public PELMETRAPanelColorSet Body
            {
                get => (PELMETRAPanelColorSet)this["Body"];
                set => this["Body"] = value;
            }

            public PELMETRAGroupHeaderLayoutSet Header
            {
                get => (PELMETRAGroupHeaderLayoutSet)this["Header"];
                set => this["Header"] = value;
            }

            public override void ReadFromXmlNode(XmlNode yNode)
            {
                // Children with other names are skipped, and a missing child leaves its part
                // unchanged; if a name appears twice, the later node is read last and wins.
                foreach (XmlNode childNode in yNode.ChildNodes)
                {
                    if (childNode.Name == "Body") this.Body.ReadFromXmlNode(childNode);
                    if (childNode.Name == "Header") this.Header.ReadFromXmlNode(childNode);
                }
            }

            public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
            {
                XmlHelper.WriteToSubNode(this.Body, "Body", yNode, yDocument);
                XmlHelper.WriteToSubNode(this.Header, "Header", yNode, yDocument);
            }
        }

        #endregion

        /// <summary>
        /// ActiveSet and InActiveSet get two distinct instances, so changing one focus state leaves
        /// the other alone.
        /// </summary>
        public void InitializeProperties()
        {
            this.ActiveSet = new PELMETRAToolWindowStatedLayoutSet();
            this.InActiveSet = new PELMETRAToolWindowStatedLayoutSet();
            this.SplitterColor = Color.Empty;
        }

        public PELMETRAToolWindowLayoutSet()
        {
            InitializeProperties();
        }

        #region Properties

        public PELMETRAToolWindowStatedLayoutSet ActiveSet
        {
            get => (PELMETRAToolWindowStatedLayoutSet)this["ActiveSet"];
            set => this["ActiveSet"] = value;
        }

        public PELMETRAToolWindowStatedLayoutSet InActiveSet
        {
            get => (PELMETRAToolWindowStatedLayoutSet)this["InActiveSet"];
            set => this["InActiveSet"] = value;
        }

        public Color SplitterColor
        {
            get => (Color)this["SplitterColor"];
            set => this["SplitterColor"] = value;
        }

        #endregion
        #region XML

        public override void ReadFromXmlNode(XmlNode yNode)
        {
            foreach (XmlNode childNode in yNode.ChildNodes)
            {
                if (childNode.Name == "ActiveSet") this.ActiveSet.ReadFromXmlNode(childNode);
                if (childNode.Name == "InActiveSet") this.InActiveSet.ReadFromXmlNode(childNode);
                // Unlike the two sets, which are filled in place, the splitter colour is replaced
                // by the value read from the node.
                if (childNode.Name == "SplitterColor") this.SplitterColor = PELMETRAColorPair.ReadSingleColorFromXmlNode(childNode);
            }
        }

        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.WriteToSubNode(this.ActiveSet, "ActiveSet", yNode, yDocument);
            XmlHelper.WriteToSubNode(this.InActiveSet, "InActiveSet", yNode, yDocument);
            PELMETRAColorPair.WriteSingleColorToSubNode(this.SplitterColor, "SplitterColor", yNode, yDocument);
        }

        #endregion
    }
}
