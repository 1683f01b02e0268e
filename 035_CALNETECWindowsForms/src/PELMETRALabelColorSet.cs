/*
 * Holds a label's colors for four interaction states plus a border color, storing each in the base
 * layout set under a fixed key equal to its property name. It offers preset factories, copying,
 * application to two label control types, and XML persistence. The properties read and write
 * through GetPELMETRAColor/SetPELMETRAColor and GetColor/SetColor, so the base set is the single
 * store. XML reading matches child elements by name, so their order does not matter and unknown
 * elements are skipped.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Labels;
using System.ComponentModel;
using System.Drawing;
using System.Xml;

namespace CALNETEC.Windows.Forms
{
    [System.Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PELMETRALabelColorSet : E2KGUILayoutSetBase, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
    {
        /// <summary>
        /// Called from the parameterless constructor, so an override runs before any derived
        /// constructor body has executed.
        /// </summary>
        public virtual void InitializeProperties()
        {
            Normal = PELMETRAColorPair.Empty;
            MouseOver = PELMETRAColorPair.Empty;
            MouseDown = PELMETRAColorPair.Empty;
            Selected = PELMETRAColorPair.Empty;
            Borders = Color.Empty;
        }

        internal PELMETRALabelColorSet()
        {
            this.InitializeProperties();
        }

        /// <summary>
        /// Builds a new instance on every access, so changing one result never affects another.
        /// </summary>
        public static PELMETRALabelColorSet Empty
        {
            get
            {
                return new PELMETRALabelColorSet();
            }
        }

        /// <summary>
        /// Gets the default label color set.
        /// </summary>
        public static PELMETRALabelColorSet Default()
        {
            // Each pair leaves its first color empty and sets only the second; this preset and
            // DefaultInactive differ only in the MouseOver and MouseDown pairs.
            return new PELMETRALabelColorSet(
                yNormal: new PELMETRAColorPair(Color.Empty, Color.Transparent),
                yOver: new PELMETRAColorPair(Color.Empty, SystemColors.ActiveCaption),
                yDown: new PELMETRAColorPair(Color.Empty, SystemColors.ActiveCaption),
                ySelected: new PELMETRAColorPair(Color.Empty, Color.Orange),
                yBorders: Color.Gainsboro
            );
        }

        public static PELMETRALabelColorSet DefaultInactive()
        {
            return new PELMETRALabelColorSet(
                yNormal: new PELMETRAColorPair(Color.Empty, Color.Transparent),
                yOver: new PELMETRAColorPair(Color.Empty, Color.White),
                yDown: new PELMETRAColorPair(Color.Empty, Color.Silver),
                ySelected: new PELMETRAColorPair(Color.Empty, Color.Orange),
                yBorders: Color.Gainsboro
            );
        }

        /// <summary>
        /// Same as the five-argument form with Borders set to Color.Empty.
        /// </summary>
        public PELMETRALabelColorSet(PELMETRAColorPair yNormal, PELMETRAColorPair yOver, PELMETRAColorPair yDown, PELMETRAColorPair ySelected)
            : this(yNormal, yOver, yDown, ySelected, Color.Empty)
        {
        }

        /// <summary>
        /// Chaining to this() runs InitializeProperties first, and the assignments below then
        /// overwrite those empty values.
        /// </summary>
        public PELMETRALabelColorSet(PELMETRAColorPair yNormal, PELMETRAColorPair yOver, PELMETRAColorPair yDown, PELMETRAColorPair ySelected, Color yBorders)
            : this()
        {
            Normal = yNormal;
            MouseOver = yOver;
            MouseDown = yDown;
            Selected = ySelected;
            Borders = yBorders;
        }

        /// <summary>
        /// Copy constructor; a null yOther throws inside ImportFrom.
        /// </summary>
        public PELMETRALabelColorSet(PELMETRALabelColorSet yOther)
            : this()
        {
            ImportFrom(yOther);
        }

        /// <summary>
        /// Assigns clones of the four pairs, while Borders, being a Color struct, is copied by
        /// value.
        /// </summary>
        public void ImportFrom(PELMETRALabelColorSet yOther)
        {
            this.Normal = yOther.Normal.Clone();
            this.MouseOver = yOther.MouseOver.Clone();
            this.MouseDown = yOther.MouseDown.Clone();
            this.Selected = yOther.Selected.Clone();
            this.Borders = yOther.Borders;
        }

        public PELMETRALabelColorSet Clone()
        {
            return new PELMETRALabelColorSet(this);
        }

        /// <summary>
        /// The key string must stay equal to the XML element name used in ReadFromXmlNode and
        /// WriteToXmlNode.
        /// </summary>
        public PELMETRAColorPair Normal
        {
            get { return GetPELMETRAColor("Normal"); }
            set { SetPELMETRAColor("Normal", value); }
        }

        public PELMETRAColorPair MouseOver
        {
            get { return GetPELMETRAColor("MouseOver"); }
            set { SetPELMETRAColor("MouseOver", value); }
        }

        public PELMETRAColorPair MouseDown
        {
            get { return GetPELMETRAColor("MouseDown"); }
            set { SetPELMETRAColor("MouseDown", value); }
        }

        public PELMETRAColorPair Selected
        {
            get { return GetPELMETRAColor("Selected"); }
            set { SetPELMETRAColor("Selected", value); }
        }

        public Color Borders
        {
            get { return GetColor("Borders"); }
            set { SetColor("Borders", value); }
        }

        /// <summary>
        /// A null label is ignored; otherwise all five colors are assigned, border included.
        /// </summary>
        public virtual void ApplyToLabel(PELMETRALabel yLabel)
        {
            if (yLabel != null)
            {
                yLabel.NormalColor = this.Normal;
                yLabel.MouseOverColor = this.MouseOver;
                yLabel.MouseDownColor = this.MouseDown;
                yLabel.SelectedColor = this.Selected;
                yLabel.BorderColor = this.Borders;
            }
        }

        /// <summary>
        /// Unlike ApplyToLabel, this does not set a border color.
        /// </summary>
        public virtual void ApplyToRotatingLabel(PELMETRARotatingLabel yLabel)
        {
            if (yLabel != null)
            {
                yLabel.NormalColor = this.Normal;
                yLabel.MouseOverColor = this.MouseOver;
                yLabel.MouseDownColor = this.MouseDown;
                yLabel.SelectedColor = this.Selected;
            }
        }

        #region IXmlNodeSaveable-Implementierung

        /// <summary>
        /// Base data is read first, then each child element is matched against the five state
        /// names.
        /// </summary>
        public override void ReadFromXmlNode(XmlNode yNode)
        {
            base.ReadFromXmlNode(yNode);

            foreach (XmlNode vChild in yNode.ChildNodes)
            {
                if (vChild.Name == "Normal")
                {
                    // Fills the pair returned by the Normal getter in place from the child
                    // element.
                    this.Normal.ReadFromXmlNode(vChild);
                }
                else if (vChild.Name == "MouseOver")
                {
                    this.MouseOver.ReadFromXmlNode(vChild);
                }
                else if (vChild.Name == "MouseDown")
                {
                    this.MouseDown.ReadFromXmlNode(vChild);
                }
                else if (vChild.Name == "Selected")
                {
                    this.Selected.ReadFromXmlNode(vChild);
                }
                else if (vChild.Name == "Borders")
                {
                    // Borders is a single Color rather than a pair, so it is read with the
                    // single-color helper and assigned through the setter.
                    this.Borders = PELMETRAColorPair.ReadSingleColorFromXmlNode(vChild);
                }
            }
        }

        /// <summary>
        /// Writes MouseDown before MouseOver; the reader matches elements by name, so this order
        /// has no effect on loading.
        /// </summary>
        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            base.WriteToXmlNode(yNode, yDocument);

            XmlHelper.WriteToSubNode(this.Normal, "Normal", yNode, yDocument);
            XmlHelper.WriteToSubNode(this.MouseDown, "MouseDown", yNode, yDocument);
            XmlHelper.WriteToSubNode(this.MouseOver, "MouseOver", yNode, yDocument);
            XmlHelper.WriteToSubNode(this.Selected, "Selected", yNode, yDocument);
            PELMETRAColorPair.WriteSingleColorToSubNode(this.Borders, "Borders", yNode, yDocument);
        }

        #endregion
    }
}
