/*
 * Describes the look of a form as two parts, a body color set and a header layout set. Both are
 * kept in the base class's string-keyed slots "Body" and "Header" and read back through typed
 * casts. Copying runs ImportFrom on the parts each object already owns instead of swapping
 * references, so the constructors first create fresh parts and then import into them. For XML,
 * each part is written to a child node named after its key and read back by that name.
 * PELMETRAFormHeaderLayoutSet adds a FontInfo part to the inherited header layout and handles it
 * the same way.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PELMETRAFormLayoutSet :E2KGUILayoutSetBase, IE2KGUILayoutSetDictionary, IXmlNodeSaveable
    {
        /// <summary>
        /// Replaces both parts with new instances. The setters store them under the same keys the
        /// getters cast from.
        /// </summary>
        public void InitializeProperties()
        {
            Body = new PELMETRAFormColorSet();
            Header = new PELMETRAFormHeaderLayoutSet();
        }

        public PELMETRAFormLayoutSet()
        {
            InitializeProperties();
        }

        /// <summary>
        /// Copies into this object's existing parts through their own ImportFrom, so the Body and
        /// Header references stay unchanged.
        /// </summary>
        public virtual void ImportFrom(PELMETRAFormLayoutSet yOther)
        {
            Body.ImportFrom(yOther.Body);
            Header.ImportFrom(yOther.Header);
        }

        /// <summary>
        /// Chains to the default constructor so that Body and Header exist before the import.
        /// </summary>
        public PELMETRAFormLayoutSet(PELMETRAFormColorSet yBody, PELMETRAFormHeaderLayoutSet yHeader):this()
        {
            Body.ImportFrom(yBody);
            Header.ImportFrom(yHeader);
        }

        public PELMETRAFormColorSet Body
        {
            get
            {
                // The cast throws InvalidCastException if an object of another type was stored
                // under "Body".
                return (PELMETRAFormColorSet)this["Body"];
			}
            set
            {
                this["Body"] = value;
            }
        }
        public PELMETRAFormHeaderLayoutSet Header
        {
            get
            {
                return (PELMETRAFormHeaderLayoutSet)this["Header"];
            }
            set
            {
                this["Header"] = value;
            }
        }

        public override void ReadFromXmlNode(XmlNode yNode)
        {
            PELMETRAGroupHeaderLayoutSet GHLSDummy = new PELMETRAGroupHeaderLayoutSet();

            // Children with other names are skipped. If the Body or Header child is missing, that
            // part keeps its current values.
            foreach (XmlNode Child in yNode.ChildNodes)
            {                
                if (Child.Name == "Body")
                {
                    Body.ReadFromXmlNode(Child);
                }

                if (Child.Name == "Header")
                {
                    Header.ReadFromXmlNode(Child);
                }
            }
        }

        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            // Writes Body before Header, each under a child node named like the key that
            // ReadFromXmlNode matches.
            XmlHelper.WriteToSubNode(Body, "Body", yNode, yDocument);
            XmlHelper.WriteToSubNode(Header, "Header", yNode, yDocument);
        }
    }

    [Serializable]
    public class PELMETRAFormHeaderLayoutSet : PELMETRAHeaderLayoutSet
    {
        /// <summary>
        /// Runs the base setup first and then adds an empty font info, so that ImportFrom and
        /// ReadFromXmlNode have an object to fill.
        /// </summary>
        public override void InitializeProperties()
        {
            base.InitializeProperties();

            FontInfo = PELMETRAFontInfo.Empty;
        }

        public PELMETRAFormHeaderLayoutSet()
        {
            InitializeProperties();
        }

        /// <summary>
        /// Builds fresh parts through the default constructor and then copies yOther into them.
        /// Clone relies on this.
        /// </summary>
        public PELMETRAFormHeaderLayoutSet(PELMETRAFormHeaderLayoutSet yOther):this()
        {
            ImportFrom(yOther);
        }

        public PELMETRAFormHeaderLayoutSet(E2KGUILayoutImageColorStyle yImageColorStyle,
                                       PELMETRAPanelColorSet yPanel,
                                       PELMETRALabelColorSet yLabelCaption,
                                       PELMETRALabelColorSet yLabels,
                                       PELMETRAFontInfo yFontInfo = null)
            : this()
        {
            ImageColorStyle = yImageColorStyle;

            Panel.ImportFrom(yPanel);
            LabelCaption.ImportFrom(yLabelCaption);
            Labels.ImportFrom(yLabels);
            // yFontInfo defaults to null and is passed to ImportFrom unchanged.
            FontInfo.ImportFrom(yFontInfo);
        }

        /// <summary>
        /// Copies the inherited parts through the base ImportFrom, then the font info.
        /// </summary>
        public void ImportFrom(PELMETRAFormHeaderLayoutSet other)
        {
            base.ImportFrom(other);
            FontInfo.ImportFrom(other.FontInfo);
        }

        public PELMETRAFormHeaderLayoutSet Clone()
        {
            return new PELMETRAFormHeaderLayoutSet(this);
        }

        /// <summary>
        /// Each read returns a new instance, so a caller can change it without affecting any other
        /// caller.
        /// </summary>
        public static PELMETRAFormHeaderLayoutSet Empty
        {
            get
            {
                return new PELMETRAFormHeaderLayoutSet();
            }
        }

        public PELMETRAFontInfo FontInfo
        {
            get
            {
                return (PELMETRAFontInfo)this["FontInfo"];
            }
            set
            {
                this["FontInfo"] = value;
            }
        }


        public override void ReadFromXmlNode(XmlNode yNode)
        {
            // The base reads its own children first. This loop then picks up only the FontInfo
            // child.
            base.ReadFromXmlNode(yNode);

            PELMETRAGroupHeaderLayoutSet GHLSDummy = new PELMETRAGroupHeaderLayoutSet();

            foreach (XmlNode Child in yNode.ChildNodes)
            {
                if (Child.Name == "FontInfo")
                {
                    FontInfo.ReadFromXmlNode(Child);
                }
            }
        }


        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            // FontInfo is written after the base parts as one extra child node.
            base.WriteToXmlNode(yNode, yDocument);
            XmlHelper.WriteToSubNode(FontInfo, "FontInfo", yNode, yDocument);
        }
    }

    [Serializable]
    public class PELMETRAGradientStripLayoutSet
    {
        /// <summary>
        /// Holds no state, and the constructor does nothing.
        /// </summary>
        public PELMETRAGradientStripLayoutSet()
		{
	    }
	}
}
