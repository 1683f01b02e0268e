/*
 * Keeps the colours of a flow layout label panel in the base class's keyed store, one entry per
 * property name. It reads and writes them as XML child elements with the same names. Both
 * constructors first create empty colour sets through InitializeProperties. The full constructor
 * then fills those sets with ImportFrom instead of storing the objects it was passed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms {
   #region PELMETRALabelFlowLayoutSet
   /// <summary>
   /// Colours of a flow layout label panel: the panel itself, its plain, link and section labels
   /// and its spacer lines.
   /// </summary>
   [Serializable]
   [TypeConverter(typeof(ExpandableObjectConverter))]
   public class PELMETRALabelFlowLayoutSet : E2KGUILayoutSetBase,
                                   IE2KGUILayoutSetDictionary,
                                   IXmlNodeSaveable {
      #region Konstruktoren

      /// <summary>
      /// Every key gets a value here, so each getter finds an entry of the type it casts to;
      /// SpacerLine starts as Color.Empty.
      /// </summary>
      public void InitializeProperties() {
         Panel = new PELMETRAPanelColorSet();
         Labels = new PELMETRALabelColorSet();
         LinkLabels = new PELMETRALabelColorSet();
         SectionLabels = new PELMETRALabelColorSet();
         SpacerLine = Color.Empty;
      }

      public PELMETRALabelFlowLayoutSet() {
         InitializeProperties();
      }

      /// <summary>
      /// The call to this() runs first, so the four sets already exist when ImportFrom is called on
      /// them; SpacerLine is a value and is simply assigned.
      /// </summary>
      public PELMETRALabelFlowLayoutSet(PELMETRAPanelColorSet yPanel,
                                   PELMETRALabelColorSet yLabels,
                                   PELMETRALabelColorSet yLinkLabels,
                                   PELMETRALabelColorSet ySectionLabels,
                                   Color ySpacerLine) : this() {
         Panel.ImportFrom(yPanel);
         Labels.ImportFrom(yLabels);
         LinkLabels.ImportFrom(yLinkLabels);
         SectionLabels.ImportFrom(ySectionLabels);
         SpacerLine = ySpacerLine;
      }
      #endregion

      #region Eigene Eigenschaften

      public PELMETRAPanelColorSet Panel {
         get {
            return (PELMETRAPanelColorSet)this["Panel"];
         }
         set {
            this["Panel"] = value;
         }
      }

      public PELMETRALabelColorSet Labels {
         get {
            return (PELMETRALabelColorSet)this["Labels"];
         }
         set {
            this["Labels"] = value;
         }
      }

      public PELMETRALabelColorSet LinkLabels {
         get {
            return (PELMETRALabelColorSet)this["LinkLabels"];
         }
         set {
            this["LinkLabels"] = value;
         }
      }

      public PELMETRALabelColorSet SectionLabels {
         get {
            return (PELMETRALabelColorSet)this["SectionLabels"];
         }
         set {
            this["SectionLabels"] = value;
         }
      }

      /// <summary>
      /// The colour is kept boxed in the keyed store and unboxed on each read.
      /// </summary>
      public Color SpacerLine {
         get {
            return (Color)this["SpacerLine"];
         }
         set {
            this["SpacerLine"] = value;
         }
      }
      #endregion

      #region IXmlNodeSaveable
      /// <summary>
      /// The base data is read before the parts. Child elements that match none of the five names
      /// are ignored, and a part without an element keeps its current value.
      /// </summary>
      public override void ReadFromXmlNode(XmlNode yNode) {
         base.ReadFromXmlNode(yNode);

         foreach (XmlNode nodXLObjekt in yNode.ChildNodes) {
            if (nodXLObjekt.Name == "Panel") {
               Panel.ReadFromXmlNode(nodXLObjekt);
            } else if (nodXLObjekt.Name == "Labels") {
               Labels.ReadFromXmlNode(nodXLObjekt);
            } else if (nodXLObjekt.Name == "LinkLabels") {
               LinkLabels.ReadFromXmlNode(nodXLObjekt);
            } else if (nodXLObjekt.Name == "SectionLabels") {
               SectionLabels.ReadFromXmlNode(nodXLObjekt);
            } else if (nodXLObjekt.Name == "SpacerLine") {
               // Color is a value type with no reader of its own, so the colour is read through
               // PELMETRAColorPair's single-colour helper and then assigned.
               SpacerLine = PELMETRAColorPair.ReadSingleColorFromXmlNode(nodXLObjekt);
            }
         }
      }

      /// <summary>
      /// Writes the five parts under the same element names that ReadFromXmlNode matches. Unlike
      /// reading, the base data is written after the parts.
      /// </summary>
      public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
         XmlHelper.WriteToSubNode(Panel, "Panel", yNode, yDocument);
         XmlHelper.WriteToSubNode(Labels, "Labels", yNode, yDocument);
         XmlHelper.WriteToSubNode(LinkLabels, "LinkLabels", yNode, yDocument);
         XmlHelper.WriteToSubNode(SectionLabels, "SectionLabels", yNode, yDocument);
         // The spacer line is written through the single-colour helper, which matches the way it
         // is read back.
         PELMETRAColorPair.WriteSingleColorToSubNode(SpacerLine, "SpacerLine", yNode, yDocument);

         base.WriteToXmlNode(yNode, yDocument);
      }
      #endregion
   } // PELMETRALabelFlowLayoutSet
   #endregion
}
