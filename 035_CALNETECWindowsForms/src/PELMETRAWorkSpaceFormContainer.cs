/*
 * Keeps GUI colour and style settings as named entries in a dictionary that each layout set
 * inherits from E2KGUILayoutSetBase, with typed properties acting as views onto those entries.
 * Sets nest: header, strip and panel sets hold further colour sets as entries, and ImportFrom
 * copies values into the nested instances a set already owns. Clone and the copy constructors run
 * through ImportFrom, so nested sets must exist before it is called. XML reading walks the child
 * nodes by name and hands each nested node to the matching set, and writing emits one sub-node per
 * entry. A separate per-thread table keeps named call parameters that are defined and removed
 * around a section of work.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using System.Linq;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Panels;

namespace CALNETEC.Windows.Forms
{
   #region PELMETRAHeaderLayoutSet

   /// <summary>
   /// Holds an image colour style plus panel, caption-label and label colour sets, each stored as a
   /// dictionary entry.
   /// </summary>
   [Serializable]
   public class PELMETRAHeaderLayoutSet : E2KGUILayoutSetBase,
                                      IE2KGUILayoutSetDictionary,
                                      IXmlNodeSaveable {
      #region initialize

      /// <summary>
      /// Each nested set must exist before ImportFrom runs, because ImportFrom copies into these
      /// instances rather than replacing them. Being virtual, the derived override runs when this
      /// base constructor calls it.
      /// </summary>
      public virtual void InitializeProperties() {
         Panel = new PELMETRAPanelColorSet();
         LabelCaption = new PELMETRALabelColorSet();
         Labels = new PELMETRALabelColorSet();
         ImageColorStyle = E2KGUILayoutImageColorStyle.Undefined;
      }

      public PELMETRAHeaderLayoutSet() {
         InitializeProperties();
      }

      /// <summary>
      /// Chains to this() so Panel, LabelCaption and Labels exist. Without it, ImportFrom would
      /// dereference null entries.
      /// </summary>
      public PELMETRAHeaderLayoutSet(PELMETRAHeaderLayoutSet yOther) : this() {
         ImportFrom(yOther);
      }

      /// <summary>
      /// Copies the image style and the three colour sets into the fresh sets made by this(), so
      /// the caller's objects are not stored.
      /// </summary>
      public PELMETRAHeaderLayoutSet(E2KGUILayoutImageColorStyle yImageColorStyle,
                                PELMETRAPanelColorSet yPanel,
                                PELMETRALabelColorSet yLabelCaption,
                                PELMETRALabelColorSet yLabels,
                                PELMETRAHatchTextureStyle yHatchTexture,
                                Color yHatchColor) : this() {
         ImageColorStyle = yImageColorStyle;
         Panel.ImportFrom(yPanel);
         LabelCaption.ImportFrom(yLabelCaption);
         Labels.ImportFrom(yLabels);
      }

      /// <summary>
      /// Copies into the existing nested sets, so anyone already holding Panel, LabelCaption or
      /// Labels sees the new values. A null yOther throws.
      /// </summary>
      public virtual void ImportFrom(PELMETRAHeaderLayoutSet yOther) {
         ImageColorStyle = yOther.ImageColorStyle;
         Panel.ImportFrom(yOther.Panel);
         LabelCaption.ImportFrom(yOther.LabelCaption);
         Labels.ImportFrom(yOther.Labels);
      }

      public PELMETRAHeaderLayoutSet Clone() {
         return new PELMETRAHeaderLayoutSet(this);
      }

      /// <summary>
      /// Returns a new instance on every call, so callers may change it without affecting other
      /// users.
      /// </summary>
      public static PELMETRAHeaderLayoutSet Empty {
         get {
            return new PELMETRAHeaderLayoutSet();
         }
      }
      #endregion

      #region Properties

      /// <summary>
      /// Unboxes the stored entry. A missing key would give null, and unboxing null to an enum
      /// throws, so InitializeProperties must have set it.
      /// </summary>
      public E2KGUILayoutImageColorStyle ImageColorStyle {
         get {
            return (E2KGUILayoutImageColorStyle)this["ImageColorStyle"];
         }
         set {
            this["ImageColorStyle"] = value;
         }
      }

      public PELMETRAPanelColorSet Panel {
         get {
            return (PELMETRAPanelColorSet)this["Panel"];
         }
         set {
            this["Panel"] = value;
         }
      }

      public PELMETRALabelColorSet LabelCaption {
         get {
            return (PELMETRALabelColorSet)this["LabelCaption"];
         }
         set {
            this["LabelCaption"] = value;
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
      #endregion

      #region IXmlNodeSaveable
      /// <summary>
      /// The fresh group-header instance exists only to supply the default ImageColorStyle
      /// (Undefined after initialisation) as the fallback. Child nodes with other names are
      /// skipped, and absent children leave current values untouched.
      /// </summary>
      public override void ReadFromXmlNode(XmlNode yNode) {
         var ctr = new PELMETRAGroupHeaderLayoutSet();

         foreach (XmlNode nodXLObjekt in yNode.ChildNodes) {
            if (nodXLObjekt.Name == "ImageColorStyle") {
               // Reads the value by name from the parent node yNode, not from nodXLObjekt itself.
               ImageColorStyle = (E2KGUILayoutImageColorStyle)XmlHelper.GetSubNodeContent("ImageColorStyle", yNode, (int)ctr.ImageColorStyle);
            }

            if (nodXLObjekt.Name == "Panel") {
               Panel.ReadFromXmlNode(nodXLObjekt);
            }

            if (nodXLObjekt.Name == "LabelCaption") {
               LabelCaption.ReadFromXmlNode(nodXLObjekt);
            }

            if (nodXLObjekt.Name == "Labels") {
               Labels.ReadFromXmlNode(nodXLObjekt);
            }
         }
      }

      /// <summary>
      /// An Undefined style is not written. On reading, the missing node leaves the freshly
      /// initialised Undefined value in place, so the round trip holds. The nested sets are always
      /// written.
      /// </summary>
      public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
         if (ImageColorStyle != E2KGUILayoutImageColorStyle.Undefined) {
            XmlHelper.SetSubNodeContent("ImageColorStyle", (int)ImageColorStyle, yNode, yDocument);
         }

         XmlHelper.WriteToSubNode(Panel, "Panel", yNode, yDocument);

         XmlHelper.WriteToSubNode(LabelCaption, "LabelCaption", yNode, yDocument);

         XmlHelper.WriteToSubNode(Labels, "Labels", yNode, yDocument);
      }
      #endregion
   }
   #endregion

   #region PELMETRAGroupStripLayoutSet

   /// <summary>
   /// Combines an outer panel colour set, a content colour set and a group header that carries
   /// hatch settings.
   /// </summary>
   [Serializable]
   public class PELMETRAGroupStripLayoutSet : E2KGUILayoutSetBase,
                              IE2KGUILayoutSetDictionary,
                              IXmlNodeSaveable {
      #region Konstruktoren

      public void InitializeProperties() {
         Panel = new PELMETRAPanelColorSet();
         Content = new PELMETRAPanelColorSet();
         Header = new PELMETRAGroupHeaderLayoutSet();
      }

      public PELMETRAGroupStripLayoutSet() {
         InitializeProperties();
      }

      public PELMETRAGroupStripLayoutSet(PELMETRAGroupStripLayoutSet yOther) : this() {
         ImportFrom(yOther);
      }
      #endregion

      #region IE2KGUIMemberSet
      /// <summary>
      /// Both Header references are typed as PELMETRAGroupHeaderLayoutSet, so the hiding overload
      /// is chosen and hatch texture and colour are copied too.
      /// </summary>
      public void ImportFrom(PELMETRAGroupStripLayoutSet yOther) {
         Panel.ImportFrom(yOther.Panel);
         Content.ImportFrom(yOther.Content);
         Header.ImportFrom(yOther.Header);
      }

      public PELMETRAGroupStripLayoutSet Clone() {
         return new PELMETRAGroupStripLayoutSet(this);
      }

      public static PELMETRAGroupStripLayoutSet Empty {
         get {
            return new PELMETRAGroupStripLayoutSet();
         }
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

      public PELMETRAPanelColorSet Content {
         get {
            return (PELMETRAPanelColorSet)this["Content"];
         }
         set {
            this["Content"] = value;
         }
      }

      public PELMETRAGroupHeaderLayoutSet Header {
         get {
            return (PELMETRAGroupHeaderLayoutSet)this["Header"];
         }
         set {
            this["Header"] = value;
         }
      }
      #endregion

      #region IXmlNodeSaveable
      /// <summary>
      /// Panel is tested on its own, while Content and Header share an else-if chain. Each child
      /// node is matched by name at most once, and unknown names are ignored.
      /// </summary>
      public override void ReadFromXmlNode(XmlNode yNode) {
         foreach (XmlNode nodXLObjekt in yNode.ChildNodes) {
            if (nodXLObjekt.Name == "Panel") {
               Panel.ReadFromXmlNode(nodXLObjekt);
            }

            if (nodXLObjekt.Name == "Content") {
               Content.ReadFromXmlNode(nodXLObjekt);
            } else if (nodXLObjekt.Name == "Header") {
               Header.ReadFromXmlNode(nodXLObjekt);
            }
         }
      }

      /// <summary>
      /// Writes all three nested sets unconditionally, in the order Panel, Content, Header.
      /// </summary>
      public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
         XmlHelper.WriteToSubNode(Panel, "Panel", yNode, yDocument);

         XmlHelper.WriteToSubNode(Content, "Content", yNode, yDocument);

         XmlHelper.WriteToSubNode(Header, "Header", yNode, yDocument);
      }
      #endregion
   }
   #endregion

   #region PELMETRAGroupHeaderLayoutSet

   /// <summary>
   /// Adds a hatch texture and a hatch colour to the header layout.
   /// </summary>
   [Serializable]
   public class PELMETRAGroupHeaderLayoutSet : PELMETRAHeaderLayoutSet {
      #region initialize

      /// <summary>
      /// Calls the base first so the colour sets exist, then adds the hatch entries with their
      /// "nothing" values: None and Color.Empty.
      /// </summary>
      public override void InitializeProperties() {
         base.InitializeProperties();
         HatchColor = Color.Empty;
         HatchTexture = PELMETRAHatchTextureStyle.None;
      }

      /// <summary>
      /// Because the base constructor already dispatched to the override, this second call runs
      /// initialisation again and replaces the nested sets with new empty ones.
      /// </summary>
      public PELMETRAGroupHeaderLayoutSet() {
         InitializeProperties();
      }

      public PELMETRAGroupHeaderLayoutSet(PELMETRAGroupHeaderLayoutSet yOther) : this() {
         ImportFrom(yOther);
      }

      /// <summary>
      /// Delegates to the full constructor with no hatch texture and an empty hatch colour.
      /// </summary>
      public PELMETRAGroupHeaderLayoutSet(E2KGUILayoutImageColorStyle yImageColorStyle,
                                PELMETRAPanelColorSet yPanel,
                                PELMETRALabelColorSet yLabelCaption,
                                PELMETRALabelColorSet yLabels) : this(yImageColorStyle, yPanel, yLabelCaption, yLabels, PELMETRAHatchTextureStyle.None, Color.Empty) {
      }
      /// <summary>
      /// Uses this() for fresh nested sets, then copies the given colour sets into them and stores
      /// the hatch values directly.
      /// </summary>
      public PELMETRAGroupHeaderLayoutSet(E2KGUILayoutImageColorStyle yImageColorStyle,
                                      PELMETRAPanelColorSet yPanel,
                                      PELMETRALabelColorSet yLabelCaption,
                                      PELMETRALabelColorSet yLabels,
                                      PELMETRAHatchTextureStyle yHatchTexture,
                                      Color yHatchColor) : this() {
         ImageColorStyle = yImageColorStyle;
         Panel.ImportFrom(yPanel);
         LabelCaption.ImportFrom(yLabelCaption);
         Labels.ImportFrom(yLabels);
         HatchTexture = yHatchTexture;
         HatchColor = yHatchColor;
      }

      /// <summary>
      /// Hides rather than overrides the base ImportFrom; a call through a PELMETRAHeaderLayoutSet
      /// reference copies no hatch values.
      /// </summary>
      public void ImportFrom(PELMETRAGroupHeaderLayoutSet other) {
         base.ImportFrom(other);
         HatchTexture = other.HatchTexture;
         HatchColor = other.HatchColor;
      }

      /// <summary>
      /// Hides the base Clone. Calling Clone through a PELMETRAHeaderLayoutSet reference builds a
      /// base-type copy without hatch entries.
      /// </summary>
      public new PELMETRAGroupHeaderLayoutSet Clone() {
         return new PELMETRAGroupHeaderLayoutSet(this);
      }

      public static new PELMETRAGroupHeaderLayoutSet Empty {
         get {
            return new PELMETRAGroupHeaderLayoutSet();
         }
      }
      #endregion

      #region Properties

      public PELMETRAHatchTextureStyle HatchTexture {
         get {
            return (PELMETRAHatchTextureStyle)this["HatchTexture"];
         }
         set {
            this["HatchTexture"] = value;
         }
      }

      public Color HatchColor {
         get {
            return (Color)this["HatchColor"];
         }
         set {
            this["HatchColor"] = value;
         }
      }
      #endregion

      #region IXmlNodeSaveable
      /// <summary>
      /// The base pass reads the image style and colour sets first. A second loop over the same
      /// children then picks up the hatch entries.
      /// </summary>
      public override void ReadFromXmlNode(XmlNode yNode) {
         base.ReadFromXmlNode(yNode);

         var ctr = new PELMETRAGroupHeaderLayoutSet();

         foreach (XmlNode nodXLObjekt in yNode.ChildNodes) {

            if (nodXLObjekt.Name == "HatchColor") {
               // The colour is read from the child node itself, unlike HatchTexture.
               HatchColor = PELMETRAColorPair.ReadSingleColorFromXmlNode(nodXLObjekt);
            }


            if (nodXLObjekt.Name == "HatchTexture") {
               // Looks the texture up by name under the parent yNode, falling back to the freshly
               // initialised None.
               HatchTexture = (PELMETRAHatchTextureStyle)XmlHelper.GetSubNodeContent("HatchTexture", yNode, (int)ctr.HatchTexture);
            }
         }
      }

      /// <summary>
      /// HatchColor is always written, even when empty. HatchTexture is left out when None, which
      /// matches the default used on reading.
      /// </summary>
      public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
         base.WriteToXmlNode(yNode, yDocument);

         PELMETRAColorPair.WriteSingleColorToSubNode(HatchColor, "HatchColor", yNode, yDocument);

         if (HatchTexture != PELMETRAHatchTextureStyle.None) {
            XmlHelper.SetSubNodeContent("HatchTexture", (int)HatchTexture, yNode, yDocument);
         }
      }
      #endregion
   }
   #endregion

   #region E2KGUILayoutSetBase

   /// <summary>
   /// Stores every setting as a name/object pair, so a subclass property is simply a typed cast
   /// over one named entry.
   /// </summary>
   [Serializable]
   public class E2KGUILayoutSetBase : IXmlNodeSaveable {
      #region private Felder

      private string _comment = "";

      private Dictionary<string, object> _dictValues = new Dictionary<string, object>();
      #endregion

      #region Implementation of IE2KGUILayoutSetDictionary
      /// <summary>
      /// A missing name yields null rather than throwing, and the setter adds or replaces. Subclass
      /// getters that unbox value types such as Color throw if their entry was never set.
      /// </summary>
      public object this[string yName] {
         get {
            if (_dictValues.ContainsKey(yName)) {
               return _dictValues[yName];
            } else {
               return null;
            }
         }
         set {
            _dictValues[yName] = value;
         }
      }

      private Dictionary<string, object> InternDictionary {
         get {
            return _dictValues;
         }
      }

      
      internal string Comment {
         get {
            return _comment;
         }
         set {
            _comment = value;
         }
      }

      /// <summary>
      /// Determines whether a value with the given name is stored.
      /// </summary>
      public bool ContainsKey(string name) {
         return InternDictionary.ContainsKey(name);
      }

      /// <summary>
      /// Also true for a missing name, since null is not a layout set.
      /// </summary>
      public bool IsValue(string name) {
         return !(this[name] is E2KGUILayoutSetBase);
      }


      public bool IsLayoutSet(string name) {
         return this[name] is E2KGUILayoutSetBase;
      }

      public E2KGUILayoutSetBase AsLayoutSet(string name) {
         return this[name] as E2KGUILayoutSetBase;
      }

      #region Type based implementation

      /// <summary>
      /// Returns default(T) when the name is missing or holds a value of another type. The 'is T'
      /// test is false for null, so nothing throws.
      /// </summary>
      public T GetValue<T>(string name) {
         T kyValue = default(T);
         if (this[name] is T) {
            kyValue = (T)this[name];
         }
         return kyValue;
      }

      /// <summary>
      /// Writes straight into the dictionary, the same as the indexer setter, without a type check.
      /// </summary>
      public void SetValue<T>(string name, T yValue) {
         InternDictionary[name] = yValue;
      }


      /// <summary>
      /// Falls back to Color.Empty for a missing name or a non-Color value.
      /// </summary>
      public Color GetColor(string name) {
         if (this[name] is Color) {
            return (Color)this[name];
         } else {
            return Color.Empty;
         }
      }

      public void SetColor(string name, Color yValue) {
         this[name] = yValue;
      }

      /// <summary>
      /// Unlike GetColor there is no fallback: an entry of another type fails the cast.
      /// </summary>
      public PELMETRAColorPair GetPELMETRAColor(string name) {
         return (PELMETRAColorPair)this[name];
      }

      public void SetPELMETRAColor(string name, PELMETRAColorPair yValue) {
         this[name] = yValue;
      }
      #endregion
      #endregion

      #region Konstruktoren

      public E2KGUILayoutSetBase() {
      }
      #endregion

      #region IXmlNodeSaveable
      /// <summary>
      /// Empty in the base class. Each subclass overrides it to read its own entries, and the
      /// Comment field is not read here.
      /// </summary>
      public virtual void ReadFromXmlNode(XmlNode yNode) {
      }

      /// <summary>
      /// Writes nothing in the base class. Subclasses emit their own sub-nodes.
      /// </summary>
      public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
      }
      #endregion

      #region Image Painting
      /// <summary>
      /// Lists every stored key. Dictionary enumeration gives no ordering guarantee, and subclasses
      /// may override to choose or order the names.
      /// </summary>
      protected virtual string[] DefinitionNames() { 
         return InternDictionary.Keys.ToArray();
      }

      /// <summary>
      /// Builds one definition per name. Nested sets become layout-set definitions, and every other
      /// entry, including a null one, becomes a value definition that refers back to this set and
      /// the name.
      /// </summary>
      public E2KGUILayoutItemDefinition[] GetDefinitions() {
         var result = new List<E2KGUILayoutItemDefinition>();
         foreach(string name in DefinitionNames()) {
            if(IsLayoutSet(name)) {
               result.Add(E2KGUILayoutItemDefinition.NewLayoutSet(AsLayoutSet(name), name));
            } else {
               result.Add(E2KGUILayoutItemDefinition.NewValue(this, name));
            }
         }
         return result.ToArray();
      }
      #endregion
   }
   #endregion

   #region PELMETRAFormColorSet
   /// <summary>
   /// Holds a fore/back colour pair and a border colour for a form.
   /// </summary>
   [Serializable]
   [TypeConverter(typeof(ExpandableObjectConverter))]
   public class PELMETRAFormColorSet : E2KGUILayoutSetBase,
                                   IE2KGUILayoutSetDictionary,
                                   IXmlNodeSaveable {
      #region Konstruktoren

      public virtual void InitializeProperties() {
         Normal = PELMETRAColorPair.Empty;
         Borders = Color.Empty;
      }

      public PELMETRAFormColorSet() {
         InitializeProperties();
      }

      /// <summary>
      /// Does not chain to this(), so only the two entries assigned here exist. Both are all that
      /// the properties need.
      /// </summary>
      public PELMETRAFormColorSet(PELMETRAColorPair yNormal,
                              Color yBorders) {
         Normal = yNormal;
         Borders = yBorders;
      }

      public PELMETRAFormColorSet(Color yForeColor,
                              Color yBackColor,
                              Color yBorders) {
         Normal = new PELMETRAColorPair(yForeColor, yBackColor);
         Borders = yBorders;
      }

      /// <summary>
      /// Skips InitializeProperties. ImportFrom sets both entries itself, wrapping the other set's
      /// Normal in a new pair instead of sharing it.
      /// </summary>
      public PELMETRAFormColorSet(PELMETRAFormColorSet yOther) {
         ImportFrom(yOther);
      }
      #endregion

      #region IE2KGUIMemberSet
      public void ImportFrom(PELMETRAFormColorSet yOther) {
         Normal = new PELMETRAColorPair(yOther.Normal);
         Borders = yOther.Borders;
      }

      public PELMETRAFormColorSet Clone() {
         return new PELMETRAFormColorSet(this);
      }

      public static PELMETRAFormColorSet Empty {
         get {
            return new PELMETRAFormColorSet();
         }
      }

      /// <summary>
      /// Window text on window background with dark grey borders.
      /// </summary>
      public static PELMETRAFormColorSet Default() {
         return new PELMETRAFormColorSet(new PELMETRAColorPair(SystemColors.WindowText, SystemColors.Window), Color.DarkGray);
      }
      #endregion

      #region Eigene Eigenschaften

      public PELMETRAColorPair Normal {
         get {
            return (PELMETRAColorPair)this["Normal"];
         }
         set {
            this["Normal"] = value;
         }
      }

      public Color Borders {
         get {
            return (Color)this["Borders"];
         }
         set {
            this["Borders"] = value;
         }
      }
      #endregion

      #region Für Ausgabe
      /// <summary>
      /// A null form is ignored. Colours go through ApplyToControlIfNotEmpty, and the border colour
      /// is set only on forms that implement IE2KBorderedControl.
      /// </summary>
      public void ApplyToForm(Form yForm) {
         if (yForm != null) {
            Normal.ApplyToControlIfNotEmpty(yForm);

            if (yForm is IE2KBorderedControl bc) {
               bc.BorderColor = Borders;
            }
         }
      }
      #endregion

      #region IXmlNodeSaveable
      /// <summary>
      /// Normal is read into the existing pair object, while Borders is replaced by a newly read
      /// colour.
      /// </summary>
      public override void ReadFromXmlNode(XmlNode yNode) {
         foreach (XmlNode nodXLObjekt in yNode.ChildNodes) {
            if (nodXLObjekt.Name == "Normal") {
               Normal.ReadFromXmlNode(nodXLObjekt);
            } else if (nodXLObjekt.Name == "Borders") {
               Borders = PELMETRAColorPair.ReadSingleColorFromXmlNode(nodXLObjekt);
            }
         }
      }

      public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
         XmlHelper.WriteToSubNode(Normal, "Normal", yNode, yDocument);

         PELMETRAColorPair.WriteSingleColorToSubNode(Borders, "Borders", yNode, yDocument);
      }
      #endregion
   }
   #endregion

   #region PELMETRAStripLayoutSet
   /// <summary>
   /// Holds a foreground colour, a background (flat colour or gradient) and a border colour for a
   /// strip.
   /// </summary>
   [Serializable]
   [TypeConverter(typeof(ExpandableObjectConverter))]
   public class PELMETRAStripLayoutSet : E2KGUILayoutSetBase,
                                   IE2KGUILayoutSetDictionary,
                                   IXmlNodeSaveable {
      #region Konstruktoren

      /// <summary>
      /// BackGround must be a live instance, because ImportFrom and ApplyToControl call into it.
      /// </summary>
      public void InitializeProperties() {
         ForeColor = default(Color);
         BackGround = new PELMETRAStripColorSet();
         Borders = default(Color);
      }

      public PELMETRAStripLayoutSet() {
         InitializeProperties();
      }

      /// <summary>
      /// Takes the fore colour from the pair and uses its back colour as a flat background.
      /// </summary>
      public PELMETRAStripLayoutSet(PELMETRAColorPair yFlatBody,
                              Color yBorders) {
         ForeColor = yFlatBody.ForeColor;
         BackGround = new PELMETRAStripColorSet(yFlatBody.BackColor);
         Borders = yBorders;
      }

      public PELMETRAStripLayoutSet(Color yForeColor,
                              Color yFlatBodyBackColor,
                              Color yBorders) {
         ForeColor = yForeColor;
         BackGround = new PELMETRAStripColorSet(yFlatBodyBackColor);
         Borders = yBorders;
      }

      public PELMETRAStripLayoutSet(Color yForeColor,
                              PELMETRAGradient yGradientBody,
                              Color yBorders) {
         ForeColor = yForeColor;
         BackGround = new PELMETRAStripColorSet(yGradientBody);
         Borders = yBorders;
      }
      public PELMETRAStripLayoutSet(Color yForeColor, PELMETRAGradientDirection yDirection, Color yStartColor, Color yStopColor, Color yBorders) {
         ForeColor = yForeColor;
         BackGround = new PELMETRAStripColorSet(yDirection, yStartColor, yStopColor);
         Borders = yBorders;
      }

      /// <summary>
      /// Chains to this() so BackGround exists. ImportFrom copies into it and would otherwise hit a
      /// null entry.
      /// </summary>
      public PELMETRAStripLayoutSet(PELMETRAStripLayoutSet yOther) : this() {
         ImportFrom(yOther);
      }
      #endregion

      #region IE2KGUIMemberSet
      public void ImportFrom(PELMETRAStripLayoutSet yOther) {
         ForeColor = yOther.ForeColor;
         BackGround.ImportFrom(yOther.BackGround);
         Borders = yOther.Borders;
      }

      public static PELMETRAStripLayoutSet Empty {
         get {
            return new PELMETRAStripLayoutSet();
         }
      }

      /// <summary>
      /// Empty foreground on a transparent flat background with dark grey borders.
      /// </summary>
      public static PELMETRAStripLayoutSet Default() {
         return new PELMETRAStripLayoutSet(new PELMETRAColorPair(Color.Empty, Color.Transparent), Color.DarkGray);
      }

      public PELMETRAStripLayoutSet Clone() {
         return new PELMETRAStripLayoutSet(this);
      }

      /// <summary>
      /// Pairs the foreground with the flat background colour.
      /// </summary>
      public PELMETRAColorPair PELMETRAColorFlat() {
         return new PELMETRAColorPair(ForeColor, BackGround.BackColor);
      }

      /// <summary>
      /// Uses the gradient's start colour as the background of the pair.
      /// </summary>
      public PELMETRAColorPair PELMETRAColorGradient() {
         return new PELMETRAColorPair(ForeColor, BackGround.Gradient.StartColor);
      }
      #endregion

      #region Eigene Eigenschaften

      public Color ForeColor {
         get {
            return (Color)this["ForeColor"];
         }
         set {
            this["ForeColor"] = value;
         }
      }

      public PELMETRAStripColorSet BackGround {
         get {
            return (PELMETRAStripColorSet)this["BackGround"];
         }
         set {
            this["BackGround"] = value;
         }
      }


      public Color Borders {
         get {
            return (Color)this["Borders"];
         }
         set {
            this["Borders"] = value;
         }
      }
      #endregion

      #region Für Ausgabe
      /// <summary>
      /// Null controls are ignored. The background goes through the strip colour set, and borders
      /// are set only on IE2KBorderedControl implementers.
      /// </summary>
      public void ApplyToControl(Control yControl) {
         if (yControl != null) {
            BackGround.ApplyToControl(yControl);

            if (yControl is IE2KBorderedControl bc) {
               bc.BorderColor = Borders;
            }
         }
      }
      #endregion

      #region IXmlNodeSaveable
      /// <summary>
      /// Each child is matched by name, unknown names are ignored, and absent children keep their
      /// current values.
      /// </summary>
      public override void ReadFromXmlNode(XmlNode yNode) {
         foreach (XmlNode nodXLObjekt in yNode.ChildNodes) {
            if (nodXLObjekt.Name == "BackGround") {
               BackGround.ReadFromXmlNode(nodXLObjekt);
            } else if (nodXLObjekt.Name == "ForeColor") {
               ForeColor = PELMETRAColorPair.ReadSingleColorFromXmlNode(nodXLObjekt);
            } else if (nodXLObjekt.Name == "Borders") {
               Borders = PELMETRAColorPair.ReadSingleColorFromXmlNode(nodXLObjekt);
            }
         }
      }

      /// <summary>
      /// Writes the background sub-node first, then the fore and border colours.
      /// </summary>
      public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
         XmlHelper.WriteToSubNode(BackGround, "BackGround", yNode, yDocument);

         PELMETRAColorPair.WriteSingleColorToSubNode(ForeColor, "ForeColor", yNode, yDocument);

         PELMETRAColorPair.WriteSingleColorToSubNode(Borders, "Borders", yNode, yDocument);
      }
      #endregion
   }
   #endregion

   #region PELMETRAStripColorSet
   /// <summary>
   /// Holds either a flat back colour or a gradient for a strip background.
   /// </summary>
   [Serializable]
   [TypeConverter(typeof(ExpandableObjectConverter))]
   public class PELMETRAStripColorSet : E2KGUILayoutSetBase,
                                    IE2KGUILayoutSetDictionary,
                                    IXmlNodeSaveable {
      #region Konstruktoren

      public void InitializeProperties() {
         BackColor = Color.Empty;
         Gradient = default(PELMETRAGradient);
      }

      public PELMETRAStripColorSet() {
         InitializeProperties();
      }
      /// <summary>
      /// The gradient is set to PELMETRAGradient.Empty so that ApplyToControl takes the flat-colour
      /// branch.
      /// </summary>
      public PELMETRAStripColorSet(Color yBackColor) {
         BackColor = yBackColor;
         Gradient = PELMETRAGradient.Empty;
      }

      /// <summary>
      /// BackColor is left empty, because the gradient is meant to supply the background.
      /// </summary>
      public PELMETRAStripColorSet(PELMETRAGradient yGradient) {
         BackColor = Color.Empty;
         Gradient = yGradient;
      }

      public PELMETRAStripColorSet(PELMETRAGradientDirection yDirection, Color yStartColor, Color yStopColor) {
         BackColor = Color.Empty;
         Gradient = new PELMETRAGradient(yDirection, yStartColor, yStopColor);
      }

      /// <summary>
      /// Skips InitializeProperties. ImportFrom assigns both entries directly, so none is missing.
      /// </summary>
      public PELMETRAStripColorSet(PELMETRAStripColorSet yOther) {
         ImportFrom(yOther);
      }
      #endregion

      #region IE2KGUIMemberSet
      public void ImportFrom(PELMETRAStripColorSet yOther) {
         BackColor = yOther.BackColor;
         // Gradient is assigned as one value; the copy is shared or copied depending on the kind
         // of type PELMETRAGradient is.
         Gradient = yOther.Gradient;
      }

      public static PELMETRAStripColorSet Empty {
         get {
            return new PELMETRAStripColorSet();
         }
      }

      public PELMETRAStripColorSet Clone() {
         return new PELMETRAStripColorSet(this);
      }
      #endregion

      #region Eigene Eigenschaften

      public Color BackColor {
         get {
            return (Color)this["BackColor"];
         }
         set {
            this["BackColor"] = value;
         }
      }

      public PELMETRAGradient Gradient {
         get {
            return (PELMETRAGradient)this["Gradient"];
         }
         set {
            this["Gradient"] = value;
         }
      }
      #endregion

      #region Für Ausgabe
      /// <summary>
      /// Sets the control's BackColor only when the gradient is empty. A non-empty gradient leaves
      /// the control's back colour unchanged.
      /// </summary>
      public void ApplyToControl(Control yControl) {
         if (yControl != null) {
            if (Gradient.IsEmpty) {
               yControl.BackColor = BackColor;
            }
         }
      }
      #endregion

      #region IXmlNodeSaveable
      /// <summary>
      /// BackColor is replaced by a newly read colour. The gradient reads through its own
      /// ReadFromXmlNode on the value the getter returns.
      /// </summary>
      public override void ReadFromXmlNode(XmlNode yNode) {
         foreach (XmlNode nodXLObjekt in yNode.ChildNodes) {
            if (nodXLObjekt.Name == "BackColor") {
               BackColor = PELMETRAColorPair.ReadSingleColorFromXmlNode(nodXLObjekt);
            }

            if (nodXLObjekt.Name == "Gradient") {
               Gradient.ReadFromXmlNode(nodXLObjekt);
            }
         }
      }

      /// <summary>
      /// An empty back colour or an empty gradient is not written. Reading then leaves those
      /// entries at whatever the set already holds, so a fresh set reads back its defaults.
      /// </summary>
      public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
         if (!BackColor.IsEmpty) {
            PELMETRAColorPair.WriteSingleColorToSubNode(BackColor, "BackColor", yNode, yDocument);
         }

         if (!Gradient.IsEmpty) {
            XmlHelper.WriteToSubNode(Gradient, "Gradient", yNode, yDocument);
         }
      }
      #endregion
   }
   #endregion

   #region PELMETRAPanelColorSet
   /// <summary>
   /// Holds a fore/back colour pair and a border colour for a panel.
   /// </summary>
   [Serializable]
   [TypeConverter(typeof(ExpandableObjectConverter))]
   public class PELMETRAPanelColorSet : E2KGUILayoutSetBase,
                                   IE2KGUILayoutSetDictionary,
                                   IXmlNodeSaveable {
      #region Konstruktoren

      public virtual void InitializeProperties() {
         Normal = PELMETRAColorPair.Empty;
         Borders = Color.Empty;
      }

      public PELMETRAPanelColorSet() {
         InitializeProperties();
      }

      /// <summary>
      /// Stores the given pair itself rather than a copy, whereas ImportFrom wraps the source pair
      /// in a new one.
      /// </summary>
      public PELMETRAPanelColorSet(PELMETRAColorPair yNormal,
                              Color yBorders) {
         Normal = yNormal;
         Borders = yBorders;
      }

      public PELMETRAPanelColorSet(Color yForeColor,
                              Color yBackColor,
                              Color yBorders) {
         Normal = new PELMETRAColorPair(yForeColor, yBackColor);
         Borders = yBorders;
      }

      public PELMETRAPanelColorSet(PELMETRAPanelColorSet yOther) {
         ImportFrom(yOther);
      }
      #endregion

      #region IE2KGUIMemberSet
      public void ImportFrom(PELMETRAPanelColorSet yOther) {
         Normal = new PELMETRAColorPair(yOther.Normal);
         Borders = yOther.Borders;
      }

      public PELMETRAPanelColorSet Clone() {
         return new PELMETRAPanelColorSet(this);
      }

      public static PELMETRAPanelColorSet Empty {
         get {
            return new PELMETRAPanelColorSet();
         }
      }

      /// <summary>
      /// Empty foreground on a transparent background with dark grey borders.
      /// </summary>
      public static PELMETRAPanelColorSet Default() {
         return new PELMETRAPanelColorSet(new PELMETRAColorPair(Color.Empty, Color.Transparent), Color.DarkGray);
      }
      #endregion

      #region Eigene Eigenschaften

      public PELMETRAColorPair Normal {
         get {
            return (PELMETRAColorPair)this["Normal"];
         }
         set {
            this["Normal"] = value;
         }
      }

      public Color Borders {
         get {
            return (Color)this["Borders"];
         }
         set {
            this["Borders"] = value;
         }
      }
      #endregion

      #region Für Ausgabe
      /// <summary>
      /// Always sets the border colour, since PELMETRAPanel exposes BorderColor directly.
      /// ApplyToControl does so only for IE2KBorderedControl implementers.
      /// </summary>
      public void ApplyToPanel(PELMETRAPanel yPanel) {
         if (yPanel != null) {
            Normal.ApplyToControlIfNotEmpty(yPanel);

            yPanel.BorderColor = Borders;
         }
      }

      public void ApplyToControl(Control yControl) {
         if (yControl != null) {
            Normal.ApplyToControlIfNotEmpty(yControl);

            if (yControl is IE2KBorderedControl bc) {
               bc.BorderColor = Borders;
            }
         }
      }
      #endregion

      #region IXmlNodeSaveable
      /// <summary>
      /// Normal is read into the existing pair, while Borders is replaced by a newly read colour.
      /// </summary>
      public override void ReadFromXmlNode(XmlNode yNode) {
         foreach (XmlNode nodXLObjekt in yNode.ChildNodes) {
            if (nodXLObjekt.Name == "Normal") {
               Normal.ReadFromXmlNode(nodXLObjekt);
            } else if (nodXLObjekt.Name == "Borders") {
               Borders = PELMETRAColorPair.ReadSingleColorFromXmlNode(nodXLObjekt);
            }
         }
      }

      public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
         XmlHelper.WriteToSubNode(Normal, "Normal", yNode, yDocument);

         PELMETRAColorPair.WriteSingleColorToSubNode(Borders, "Borders", yNode, yDocument);
      }
      #endregion
   }
   #endregion

   #region PELMETRALabelStripLayoutSet
   /// <summary>
   /// Holds a panel colour set for the strip and a label colour set for the labels on it.
   /// </summary>
   [Serializable]
   [TypeConverter(typeof(ExpandableObjectConverter))]
   public class PELMETRALabelStripLayoutSet : E2KGUILayoutSetBase,
                                   IE2KGUILayoutSetDictionary,
                                   IXmlNodeSaveable {
      #region Konstruktoren

      public void InitializeProperties() {
         Strip = new PELMETRAPanelColorSet();
         Labels = new PELMETRALabelColorSet();
      }

      public PELMETRALabelStripLayoutSet() {
         InitializeProperties();

      }

      /// <summary>
      /// The two sets made by this() are replaced here. The label pairs are passed in the order
      /// normal, selected, over, down, which differs from this constructor's own parameter order.
      /// </summary>
      public PELMETRALabelStripLayoutSet(PELMETRAColorPair yStripNormal,
                                    Color yStripBorders,
                                    PELMETRAColorPair yLabelsNormal,
                                    PELMETRAColorPair yLabelsOver,
                                    PELMETRAColorPair yLabelsDown,
                                    PELMETRAColorPair yLabelsSelected,
                                    Color yLabelBorders) : this() {
         Strip = new PELMETRAPanelColorSet(yStripNormal, yStripBorders);
         Labels = new PELMETRALabelColorSet(yLabelsNormal, yLabelsSelected, yLabelsOver, yLabelsDown, yLabelBorders);

      }

      /// <summary>
      /// Copies into the sets created by this(), so the passed objects themselves are not stored.
      /// </summary>
      public PELMETRALabelStripLayoutSet(PELMETRAPanelColorSet yStrip,
                                    PELMETRALabelColorSet yLabels) : this() {
         Strip.ImportFrom(yStrip);
         Labels.ImportFrom(yLabels);
      }
      #endregion

      #region IE2KGUIMemberSet
      public void ImportFrom(PELMETRALabelStripLayoutSet yOther) {
         Strip.ImportFrom(yOther.Strip);
         Labels.ImportFrom(yOther.Labels);
      }
      #endregion

      #region Eigene Eigenschaften

      public PELMETRAPanelColorSet Strip {
         get {
            return (PELMETRAPanelColorSet)this["Strip"];
         }
         set {
            this["Strip"] = value;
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
      #endregion

      #region IXmlNodeSaveable
      /// <summary>
      /// The base reader is empty in E2KGUILayoutSetBase. Strip and Labels are each read into their
      /// existing instances.
      /// </summary>
      public override void ReadFromXmlNode(XmlNode yNode) {
         base.ReadFromXmlNode(yNode);

         foreach (XmlNode nodXLObjekt in yNode.ChildNodes) {
            if (nodXLObjekt.Name == "Strip") {
               Strip.ReadFromXmlNode(nodXLObjekt);
            }

            if (nodXLObjekt.Name == "Labels") {
               Labels.ReadFromXmlNode(nodXLObjekt);
            }
         }
      }

      /// <summary>
      /// Writes the nested sets first and then calls the base writer, which writes nothing in
      /// E2KGUILayoutSetBase.
      /// </summary>
      public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
         XmlHelper.WriteToSubNode(Strip, "Strip", yNode, yDocument);

         XmlHelper.WriteToSubNode(Labels, "Labels", yNode, yDocument);

         base.WriteToXmlNode(yNode, yDocument);
      }
      #endregion
   } // PELMETRALabelStripLayoutSet
   #endregion

   #region E2KGUIThreadState
   /// <summary>
   /// Keeps named call parameters per thread. A static table maps each managed thread id to its own
   /// Hashtable of values.
   /// </summary>
   internal class E2KGUIThreadState {
      /// <summary>
      /// Looks up the current thread's state under the table's SyncRoot lock. A null result creates
      /// and registers a new state, so callers always get an object.
      /// </summary>
      private static E2KGUIThreadState GetState() {
         E2KGUIThreadState kyResult = null;

         lock (_htexThreadState.SyncRoot) {
            int id = System.Threading.Thread.CurrentThread.ManagedThreadId;
            kyResult = _htexThreadState[id];

            if (kyResult == null) {
               kyResult = new E2KGUIThreadState();
               _htexThreadState[id] = kyResult;
            }
         }

         return kyResult;
      }

      /// <summary>
      /// Stores the value under the state object's own lock. Defining a name twice replaces the
      /// value, and a single removal then drops the name altogether.
      /// </summary>
      private static void DefineCallParameter(string yName, object yWert) {
         E2KGUIThreadState kySet = GetState();

         lock (kySet) {
            kySet._htState[yName] = yWert;
         }
      }

      /// <summary>
      /// Removes the name, then under the table lock drops the thread's whole entry once its
      /// Hashtable is empty, so threads without parameters keep no state. GetState takes the same
      /// lock again, which Monitor allows on the same thread.
      /// </summary>
      private static void RemoveCallParameter(string yName) {
         E2KGUIThreadState kySet = GetState();

         lock (kySet) {
            kySet._htState.Remove(yName);
         }

         lock (_htexThreadState.SyncRoot) {
            kySet = GetState();

            if (kySet._htState.Count <= 0) {
               int id = System.Threading.Thread.CurrentThread.ManagedThreadId;
               _htexThreadState.Remove(id);
            }
         }
      }

      /// <summary>
      /// Builds the returned IDisposable through PushPopSectionWithCallback.Section, from one
      /// callback that defines the parameter and one that removes it. The value is visible only to
      /// the calling thread.
      /// </summary>
      public static System.IDisposable CallParameterSection(string yName, object yWert) {
         return PushPopSectionWithCallback.Section(
            () => DefineCallParameter(yName, yWert),
            () => RemoveCallParameter(yName) 
         );
      }

      /// <summary>
      /// The Hashtable indexer returns null for an unknown name. GetState registers an empty state
      /// for the thread if none existed, and that state remains until a later removal empties it.
      /// </summary>
      public static object GetCallParameterValue(string yName) {
         E2KGUIThreadState kySet = GetState();

         lock (kySet) {
            return kySet._htState[yName];
         }
      }
      /// <summary>
      /// Per-thread name/value pairs. It is accessed under a lock on the owning state object.
      /// </summary>
      private System.Collections.Hashtable _htState = new System.Collections.Hashtable();

      /// <summary>
      /// Private, so instances come only from GetState.
      /// </summary>
      E2KGUIThreadState() {
      }

      /// <summary>
      /// Shared by all threads and keyed by ManagedThreadId. It is guarded by its SyncRoot.
      /// </summary>
      static HashtableEx<int, E2KGUIThreadState> _htexThreadState = new HashtableEx<int, E2KGUIThreadState>();
   }
   #endregion
}
