/*
 * Holds grammatical term definitions for gendered text. A base definition carries identity, class
 * and scope metadata plus one wrapped term object, and subclass constructors bind a fixed class ID
 * and create the matching term: verb, noun, or the subject-shaped term that roles, adjectives and
 * pronouns reuse. The predefined pronoun definitions come with German forms for each gender, case
 * and number. Static helpers map class IDs to class types, image keys and pick lists for the UI.
 * The collection keeps definitions in an ID-keyed list, sets a dirty flag on Add and Remove, and
 * round-trips them through XML. Loading rebuilds each entry with CreateByClassID from its ClassID
 * attribute, so the factory, the class ID constants and the subclass constructors must stay in
 * step.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Common.Language;

namespace CALNETEC.Windows.Forms.Gendering {
  /// <summary>
  /// Each definition owns a single _term object that a subclass constructor creates. The Is* and
  /// As* members below test and cast that object at runtime, so a role or adjective definition,
  /// which holds a PELMETRATermSubject, answers true to IsSubject.
  /// </summary>
  [Serializable]
  public class PELMETRATermDefinition : IIDTaintedObject, IXmlNodeSaveable {
    /// <summary>
    /// Returns "" for a null definition; otherwise it returns the image key of the definition's
    /// ClassType.
    /// </summary>
    public static string GetImageKeyPath(PELMETRATermDefinition yTermDefinition) {
      if(yTermDefinition != null) {
        return GetImageKeyPathByClassType(yTermDefinition.ClassType);
      }
      return "";
    }

    /// <summary>
    /// Returns "" for a null definition; otherwise it returns the image key of its ScopeType.
    /// </summary>
    public static string GetScopeImageKeyPath(PELMETRATermDefinition yTermDefinition) {
      if(yTermDefinition != null) {
        return GetScopeImageKeyPath(yTermDefinition.ScopeType);
      }
      return "";
    }

    public static string GetScopeImageKeyPath(PELMETRATermScopeType yScopeType) {
      // Starts as "" so that any scope value outside the four handled cases yields an empty key.
      string s = "";
      switch(yScopeType) {
        case PELMETRATermScopeType.Local:
          s = PELMETRAImageNames.SCOPES.Local;
          break;
        case PELMETRATermScopeType.Inherited:
          s = PELMETRAImageNames.SCOPES.Inherited;
          break;
        case PELMETRATermScopeType.Published:
          s = PELMETRAImageNames.SCOPES.Published;
          break;
        case PELMETRATermScopeType.Public:
          s = PELMETRAImageNames.SCOPES.Public;
          break;
      }

      return s;
    }

    public static string GetImageKeyPathByClassID(Guid yClassID) {
      return GetImageKeyPathByClassType(GetClassTypeByClassID(yClassID));
    }

    public static string GetImageKeyPathByClassType(PELMETRATermClassType yClassType) {
      // Undefined, or any class type without a case here, leaves the key as "".
      string s = "";
      switch(yClassType) {
        case PELMETRATermClassType.Verb:
          s = PELMETRAImageNames.GENDERING.TermVerb;
          break;
        case PELMETRATermClassType.Noun:
          s = PELMETRAImageNames.GENDERING.TermNoun;
          break;
        case PELMETRATermClassType.Subject:
          s = PELMETRAImageNames.GENDERING.TermSubject;
          break;
        case PELMETRATermClassType.Role:
          s = PELMETRAImageNames.GENDERING.TermRole;
          break;
        case PELMETRATermClassType.Pronoun:
          s = PELMETRAImageNames.GENDERING.TermPronoun;
          break;
        case PELMETRATermClassType.Adjective:
          s = PELMETRAImageNames.GENDERING.TermAdjective;
          break;
      }

      return s;
    }

    /// <summary>
    /// All pronoun class IDs, the generic one and the five concrete ones, collapse to the one
    /// Pronoun class type. For example, CLASSID_DEFINITE_PRONOUN and CLASSID_PRONOUN both give
    /// Pronoun. Any unknown ID writes a debug line and returns Undefined.
    /// </summary>
    public static PELMETRATermClassType GetClassTypeByClassID(Guid yClassID) {
      PELMETRATermClassType classType = PELMETRATermClassType.Undefined;
      if(yClassID == CLASSID_VERB) {
        classType = PELMETRATermClassType.Verb;
      }
      else if(yClassID == CLASSID_NOUN) {
        classType = PELMETRATermClassType.Noun;
      }
      else if(yClassID == CLASSID_SUBJECT) {
        classType = PELMETRATermClassType.Subject;
      }
      else if(yClassID == CLASSID_ROLE) {
        classType = PELMETRATermClassType.Role;
      }
      else if(yClassID == CLASSID_ADJECTIVE) {
        classType = PELMETRATermClassType.Adjective;
      }
      else if(yClassID == CLASSID_PRONOUN ||
        yClassID == CLASSID_PERSONAL_PRONOUN ||
        yClassID == CLASSID_DEFINITE_PRONOUN ||
        yClassID == CLASSID_INDEFINITE_PRONOUN ||
        yClassID == CLASSID_POSESSIVESINGLE_PRONOUN ||
        yClassID == CLASSID_POSSESIVEMULTIPLE_PRONOUN) {
        classType = PELMETRATermClassType.Pronoun;
      }
      else {
        DebugLogE.WriteLine("What the F*...");
      }
      return classType;
    }

    /// <summary>
    /// Factory that the collection's ReadFromXmlNode uses to rebuild entries from their ClassID
    /// attribute. It returns null for the generic CLASSID_PRONOUN and for any unknown ID, so only
    /// these ten IDs can be loaded back.
    /// </summary>
    public static PELMETRATermDefinition CreateByClassID(Guid yClassID) {
      if(yClassID == CLASSID_VERB) {
        return new PELMETRATermVerbDefinition();
      }
      if(yClassID == CLASSID_NOUN) {
        return new PELMETRATermNounDefinition();
      }
      if(yClassID == CLASSID_SUBJECT) {
        return new PELMETRATermSubjectDefinition();
      }
      if(yClassID == CLASSID_ROLE) {
        return new PELMETRATermRoleDefinition();
      }
      if(yClassID == CLASSID_ADJECTIVE) {
        return new PELMETRATermAdjectivDefinition();
      }
      if(yClassID == CLASSID_PERSONAL_PRONOUN) {
        return new PELMETRATermPersonalPronounDefinition();
      }
      if(yClassID == CLASSID_DEFINITE_PRONOUN) {
        return new PELMETRATermDefinitePronounDefinition();
      }
      if(yClassID == CLASSID_INDEFINITE_PRONOUN) {
        return new PELMETRATermInDefinitePronounDefinition();
      }
      if(yClassID == CLASSID_POSESSIVESINGLE_PRONOUN) {
        return new PELMETRATermPossesiveSinglePronounDefinition();
      }
      if(yClassID == CLASSID_POSSESIVEMULTIPLE_PRONOUN) {
        return new PELMETRATermPossesiveMultiplePronounDefinition();
      }

      return null;
    }

    /// <summary>
    /// These values are written as the ClassID attribute and read back through CreateByClassID, so
    /// changing one makes saved XML for that class unloadable. The Guid constructor accepts the
    /// forms with and without braces alike.
    /// </summary>
    public static readonly Guid CLASSID_VERB = new Guid("0E72F7D0-2910-4A4C-8C7C-BB48B1B9D675");
    public static readonly Guid CLASSID_NOUN = new Guid("27EB9154-79EB-4A9D-BAB8-FBBCD8C4599D");
    public static readonly Guid CLASSID_SUBJECT = new Guid("{3554BE55-9C58-4E38-B565-97EB82F04474}");
    public static readonly Guid CLASSID_ROLE = new Guid("{BE866EEE-229C-4D9D-8353-D7AFD0604AC5}");
    public static readonly Guid CLASSID_ADJECTIVE = new Guid("{934EA100-92FC-4CFE-8713-A85F0B5E9C08}");

    /// <summary>
    /// The generic pronoun ID appears in the pick lists and in GetClassTypeByClassID, but no
    /// subclass constructor uses it. Only the five IDs below create concrete definitions.
    /// </summary>
    public static readonly Guid CLASSID_PRONOUN = new Guid("{9208EC46-D4EA-4F77-8D1F-E89E35ED362E}");
    public static readonly Guid CLASSID_PERSONAL_PRONOUN = new Guid("{B44579EF-9C7E-4071-8E2A-B08E15381C95}");
    public static readonly Guid CLASSID_DEFINITE_PRONOUN = new Guid("{125894E4-ABAB-472D-ACAE-153B464E3F80}");
    public static readonly Guid CLASSID_INDEFINITE_PRONOUN = new Guid("{FDEB7A6C-A3BC-4F1E-BA59-74F3B7D4D3DE}");
    public static readonly Guid CLASSID_POSESSIVESINGLE_PRONOUN = new Guid("{C0D23A72-8030-4A9A-9505-95D2C7AC8224}");
    public static readonly Guid CLASSID_POSSESIVEMULTIPLE_PRONOUN = new Guid("{833D536F-688D-4614-814F-7D878A368DD7}");

    /// <summary>
    /// The list is keyed by the PELMETRATermClassType value. ClassTypeName looks up its display
    /// name here, and there is one entry per class type other than Undefined.
    /// </summary>
    public static AnnotatedList GetClassTypeListByClassType() {
      return new AnnotatedList() {
        new AnnotatedListItem("Verb", "Singular/Plural", PELMETRATermClassType.Verb),
        new AnnotatedListItem("Hauptwort", "Geschlecht/Deklination", PELMETRATermClassType.Noun),
        new AnnotatedListItem("Pronomen", "Artikel,Präpositionen", PELMETRATermClassType.Pronoun),
        new AnnotatedListItem("Subjekt", "Alle Geschlechter", PELMETRATermClassType.Subject),
        new AnnotatedListItem("Adjektiv", "Alle Geschlechter", PELMETRATermClassType.Adjective),
        new AnnotatedListItem("Rolle", "Subjekt, gesteuert aus Formular", PELMETRATermClassType.Role)
      };
    }

    /// <summary>
    /// The list is keyed by class ID. Passing yIncludeSystem adds the five concrete pronoun
    /// classes. ClassName always passes true, so the names of predefined pronouns resolve too.
    /// </summary>
    public static AnnotatedList GetClassTypeListByClassID(bool yIncludeSystem) {
      AnnotatedList list = new AnnotatedList();
      list.Add(new AnnotatedListItem("Verb", "Zeitwort: Singular/Plural", CLASSID_VERB));
      list.Add(new AnnotatedListItem("Nomen", "Hauptwort: Geschlecht/Deklination", CLASSID_NOUN));
      list.Add(new AnnotatedListItem("Pronomen", "Artikel,Präpositionen", CLASSID_PRONOUN));
      list.Add(new AnnotatedListItem("Subjekt", "Alle Geschlechter", CLASSID_SUBJECT));
      list.Add(new AnnotatedListItem("Adjektiv", "Alle Geschlechter", CLASSID_ADJECTIVE));
      list.Add(new AnnotatedListItem("Rolle", "Subjekt, gesteuert aus Formular", CLASSID_ROLE));
      if(yIncludeSystem) {
        list.Add(new AnnotatedListItem("Personalpronomen", "er/sie/es", CLASSID_PERSONAL_PRONOUN));
        list.Add(new AnnotatedListItem("Bestimmter Artikel", "der/die/das", CLASSID_DEFINITE_PRONOUN));
        list.Add(new AnnotatedListItem("Unbestimmter Artikel", "ein/eine/ein", CLASSID_INDEFINITE_PRONOUN));
        list.Add(new AnnotatedListItem("Besitzanz. Artikel(EZ)", "sein/ihr/sein", CLASSID_POSESSIVESINGLE_PRONOUN));
        list.Add(new AnnotatedListItem("Besitzanz. Artikel(MZ)", "seine/ihre/seine", CLASSID_POSSESIVEMULTIPLE_PRONOUN));
      }
      return list;
    }

    public static AnnotatedList GetScopeTypeListAll() {
      return GetScopeTypeList(false);
    }

    /// <summary>
    /// With yForEdit true, Inherited and Public are left out, leaving Local and Published as the
    /// scopes offered for editing. With false, all four scopes appear in enum-listing order.
    /// </summary>
    public static AnnotatedList GetScopeTypeList(bool yForEdit) {
      AnnotatedList list = new AnnotatedList();
      list.Add(new AnnotatedListItem("Lokal", "in diesem Baustein definiert", PELMETRATermScopeType.Local));
      if(yForEdit == false) {
        list.Add(new AnnotatedListItem("Geerbt", "aus einem übergeordeten Baustein geerbt", PELMETRATermScopeType.Inherited));
      }
      list.Add(new AnnotatedListItem("Veröffentlicht", "Veröffentlichte Definitionen(Systemverwaltung)", PELMETRATermScopeType.Published));
      if(yForEdit == false) {
        list.Add(new AnnotatedListItem("Global", "Vordefinierte Elemente(CALNETEC)", PELMETRATermScopeType.Public));
      }
      return list;
    }

    /// <summary>
    /// Each call builds a new full scope list and looks the scope up by value.
    /// </summary>
    public static string GetScopeName(PELMETRATermScopeType yScope) {
      return GetScopeTypeListAll().GetName(yScope);
    }

    public static string GetScopeDescription(PELMETRATermScopeType yScope) {
      return GetScopeTypeListAll().GetDescription(yScope);
    }

    /// <summary>
    /// Builds the full list twice, once for the name and once for the description. For Local this
    /// gives "Lokal: in diesem Baustein definiert".
    /// </summary>
    public static string GetScopeToolTip(PELMETRATermScopeType yScope) {
      return string.Format("{0}: {1}", GetScopeTypeListAll().GetName(yScope), GetScopeTypeListAll().GetDescription(yScope));
    }

    /// <summary>
    /// A fresh ID for each new instance. ReadFromXmlNode replaces it with the stored value, and the
    /// pronoun constructor sets it equal to the class ID.
    /// </summary>
    protected Guid _id = Guid.NewGuid();
    public Guid ID {
      get {
        return _id;
      }
    }

    /// <summary>
    /// The random default survives only through the internal parameterless constructor. Every
    /// subclass constructor passes one of the CLASSID constants instead.
    /// </summary>
    protected Guid _classID = Guid.NewGuid();
    public Guid ClassID {
      get {
        return _classID;
      }
    }

    protected PELMETRATermClassType _classType;
    public PELMETRATermClassType ClassType {
      get {
        return _classType;
      }
    }

    /// <summary>
    /// Resolves the display name through the class-ID list, with system entries included, and for
    /// nouns appends the gender. A noun definition gives "Nomen (" plus AsNoun.SexFormatted plus
    /// ")".
    /// </summary>
    public string ClassName {
      get {
        var s = GetClassTypeListByClassID(true).GetName(ClassID);
        if(IsNoun) {
          s += string.Format(" ({0})", AsNoun.SexFormatted);
        }
        return s;
      }
    }

    public string ClassTypeName {
      get {
        return GetClassTypeListByClassType().GetName(ClassType);
      }
    }

    protected string _name = "";
    public string Name {
      get {
        return _name;
      }
      set {
        _name = value;
      }
    }

    /// <summary>
    /// Read-only covers both system definitions, flagged by the persisted IsSystem attribute, and
    /// predefined ones, marked by an ID equal to the class ID.
    /// </summary>
    public bool IsReadOnly {
      get {
        return IsSystem || IsPredefined;
      }
    }

    /// <summary>
    /// True only when the ID equals the class ID. The pronoun constructor sets this up, so each
    /// predefined pronoun has a fixed ID and every instance of the same pronoun class shares that
    /// ID. Ordinary definitions get two independent random GUIDs.
    /// </summary>
    public bool IsPredefined {
      get {
        return _classID == _id;
      }
    }

    protected bool _isSystem = false;
    public bool IsSystem {
      get {
        return _isSystem;
      }
    }

    protected PELMETRATermScopeType _scopeType = PELMETRATermScopeType.Local;
    public PELMETRATermScopeType ScopeType {
      get {
        return _scopeType;
      }
      set {
        _scopeType = value;
      }
    }

    protected string _description = "";
    public string Description {
      get {
        return _description;
      }
      set {
        _description = value;
      }
    }

    protected string _helpText = "";
    public string HelpText {
      get {
        return _helpText;
      }
      set {
        _helpText = value;
      }
    }

    /// <summary>
    /// Set by each subclass constructor. The internal parameterless constructor leaves it null.
    /// </summary>
    protected PELMETRATerm _term;
    /// <summary>
    /// Used by ReadFromXmlNode as a source of default attribute values, and otherwise not used in
    /// this document.
    /// </summary>
    internal PELMETRATermDefinition() {
    }

    protected PELMETRATermDefinition(Guid yClassID, PELMETRATermClassType yClassType) {
      _classID = yClassID;
      _classType = yClassType;
    }

    /// <summary>
    /// Dispatches on the runtime term type, and the first match wins. A verb uses only the number,
    /// a noun uses case and number, and a subject-shaped term uses gender, case and number. Any
    /// other term returns "".
    /// </summary>
    public string GetTextForInstance(PELMETRATermSex s, PELMETRATermCase c, PELMETRATermNumber n) {
      var str = "";
      if(IsVerb) {
        str = AsVerb[n];
      }
      else if(IsNoun) {
        str = AsNoun[c, n];
      }
      else if(IsSubject) {
        str = AsSubject[s, c, n];
      }

      return str;
    }

    public virtual void ReadFromXmlNode(XmlNode yNode) {
      // A throwaway instance supplies a fallback for each missing attribute. Because its ID and
      // class ID are fresh random GUIDs, a node without an ID attribute gets a new random ID.
      PELMETRATermDefinition defaultPELMETRATermDefinition = new PELMETRATermDefinition();

      _id = XmlHelper.GetAttributeValue("ID", defaultPELMETRATermDefinition._id, yNode);
      _classID = XmlHelper.GetAttributeValue("ClassID", defaultPELMETRATermDefinition._classID, yNode);
      // Enums are stored as their integer values and cast straight back, so renumbering an enum
      // changes what saved files mean.
      _classType = (PELMETRATermClassType)XmlHelper.GetAttributeValue("ClassType", (int)defaultPELMETRATermDefinition._classType, yNode);
      _name = XmlHelper.GetAttributeValue("Name", defaultPELMETRATermDefinition._name, yNode);
      _description = XmlHelper.GetAttributeValue("Description", defaultPELMETRATermDefinition._description, yNode);
      _helpText = XmlHelper.GetAttributeValue("HelpText", defaultPELMETRATermDefinition._helpText, yNode);
      _scopeType = (PELMETRATermScopeType)XmlHelper.GetAttributeValue("ScopeType", (int)defaultPELMETRATermDefinition._scopeType, yNode);
      _isSystem = XmlHelper.GetAttributeValue("IsSystem", defaultPELMETRATermDefinition._isSystem, yNode);

      // Only the first Term child is read, and it is read into the existing _term. The object
      // therefore has to come from a subclass constructor, normally through CreateByClassID,
      // before this runs. Any other child nodes are ignored.
      foreach(XmlNode xmlNode in yNode.ChildNodes) {
        if(xmlNode.Name == "Term") {
          _term.ReadFromXmlNode(xmlNode);
          break;
        }
      }
    }

    /// <summary>
    /// Uses the same attribute names that ReadFromXmlNode reads. The term goes into a single Term
    /// sub-node, which matches the first-Term-child lookup on reading.
    /// </summary>
    public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
      XmlHelper.SetAttributeValue("ID", _id, yNode, yDocument);
      XmlHelper.SetAttributeValue("ClassID", _classID, yNode, yDocument);
      XmlHelper.SetAttributeValue("ClassType", (int)_classType, yNode, yDocument);
      XmlHelper.SetAttributeValue("Name", _name, yNode, yDocument);
      XmlHelper.SetAttributeValue("Description", _description, yNode, yDocument);
      XmlHelper.SetAttributeValue("HelpText", _helpText, yNode, yDocument);
      XmlHelper.SetAttributeValue("ScopeType", (int)_scopeType, yNode, yDocument);
      XmlHelper.SetAttributeValue("IsSystem", _isSystem, yNode, yDocument);

      XmlNode xmlNode = XmlHelper.CreateSubNode("Term", yNode, yDocument);
      _term.WriteToXmlNode(xmlNode, yDocument);
    }

    public PELMETRATermVerb AsVerb {
      get { return _term as PELMETRATermVerb; }
    }
    public PELMETRATermNoun AsNoun {
      get {
        return _term as PELMETRATermNoun;
      }
    }
    public PELMETRATermSubject AsSubject {
      get {
        return _term as PELMETRATermSubject;
      }
    }

    public bool IsVerb {
      get {
        return _term is PELMETRATermVerb;
      }
    }
    public bool IsNoun {
      get {
        return _term is PELMETRATermNoun;
      }
    }
    public bool IsSubject {
      get {
        return _term is PELMETRATermSubject;
      }
    }

    /// <summary>
    /// Delegates the search to the wrapped term, using the same dispatch order as
    /// GetTextForInstance. Terms that are not a verb, noun or subject never match.
    /// </summary>
    public virtual bool MatchesAnyField(string yText, PELMETRAStringSearchFlags yFlags) {
      if(IsVerb) {
        return AsVerb.MatchesAnyField(yText, yFlags);
      }
      if(IsNoun) {
        return AsNoun.MatchesAnyField(yText, yFlags);
      }
      if(IsSubject) {
        return AsSubject.MatchesAnyField(yText, yFlags);
      }
      return false;
    }
  }

  [Serializable]
  public class PELMETRATermVerbDefinition : PELMETRATermDefinition {
    /// <summary>
    /// Binds the verb class ID and type and creates an empty verb term.
    /// </summary>
    public PELMETRATermVerbDefinition() : base(CLASSID_VERB, PELMETRATermClassType.Verb) {
      _term = new PELMETRATermVerb();
    }
    public PELMETRATermVerb T {
      get { return _term as PELMETRATermVerb; }
    }
  }

  [Serializable]
  public class PELMETRATermNounDefinition : PELMETRATermDefinition {
    /// <summary>
    /// Binds the noun class ID and type and creates an empty noun term.
    /// </summary>
    public PELMETRATermNounDefinition() : base(CLASSID_NOUN, PELMETRATermClassType.Noun) {
      _term = new PELMETRATermNoun();
    }
    public PELMETRATermNoun T {
      get { return _term as PELMETRATermNoun; }
    }
  }

  [Serializable]
  public class PELMETRATermSubjectDefinition : PELMETRATermDefinition {
    /// <summary>
    /// Chains to the protected constructor, which already creates a subject term. This constructor
    /// then assigns a further new instance.
    /// </summary>
    public PELMETRATermSubjectDefinition() : this(CLASSID_SUBJECT, PELMETRATermClassType.Subject) {
      _term = new PELMETRATermSubject();
    }

    /// <summary>
    /// Lets role and adjective definitions reuse the subject term under their own class ID and
    /// class type.
    /// </summary>
    protected PELMETRATermSubjectDefinition(Guid yClassID, PELMETRATermClassType yClassType)
      : base(yClassID, yClassType) {
      _term = new PELMETRATermSubject();
    }

    public PELMETRATermSubject T {
      get { return _term as PELMETRATermSubject; }
    }
    /// <summary>
    /// Shortcuts to the three gendered form tables of the subject term. Each table is indexed by
    /// case and then by number.
    /// </summary>
    public PELMETRATermCased Male { get { return T.Male; } }
    public PELMETRATermCased Female { get { return T.Female; } }
    public PELMETRATermCased UniSex { get { return T.UniSex; } }
  }

  [Serializable]
  public class PELMETRATermRoleDefinition : PELMETRATermSubjectDefinition {
    public PELMETRATermRoleDefinition() : base(CLASSID_ROLE, PELMETRATermClassType.Role) {
    }
  }

  [Serializable]
  public class PELMETRATermAdjectivDefinition : PELMETRATermSubjectDefinition {
    public PELMETRATermAdjectivDefinition() : base(CLASSID_ADJECTIVE, PELMETRATermClassType.Adjective) {
    }
  }

  [Serializable]
  public class PELMETRATermPronounDefinition : PELMETRATermSubjectDefinition {

    /// <summary>
    /// Runs after the base constructors have set the class ID and type. Setting _id to the class ID
    /// makes IsPredefined and IsReadOnly true, and the scope becomes Public. The name is taken from
    /// ClassName, for example "Personalpronomen". Finally, the subject term the base created is
    /// replaced with a PELMETRATermPronoun.
    /// </summary>
    protected PELMETRATermPronounDefinition(Guid yClassID, PELMETRATermPronounType yPronounType)
      : base(yClassID, PELMETRATermClassType.Pronoun) {
      _id = yClassID;

      _scopeType = PELMETRATermScopeType.Public;
      _name = ClassName;

      _pronounType = yPronounType;
      _term = new PELMETRATermPronoun();
    }

    protected PELMETRATermPronounType _pronounType;
    public PELMETRATermPronounType PronounType {
      get {
        return _pronounType;
      }
    }
  }

  [Serializable]
  public class PELMETRATermPersonalPronounDefinition : PELMETRATermPronounDefinition {

    /// <summary>
    /// Fills all 24 forms: three genders times four cases times two numbers. A later
    /// ReadFromXmlNode overwrites these from the stored Term node.
    /// </summary>
    public PELMETRATermPersonalPronounDefinition()
      : base(CLASSID_PERSONAL_PRONOUN, PELMETRATermPronounType.Personal) {

      // Replaces the description with the sample forms shown in the pick list.
      this.Description = "er/sie/es";

      T.Male.Nominativ.Singular = "er";
      T.Male.Nominativ.Plural = "sie";
      T.Male.Genetiv.Singular = "sein";
      T.Male.Genetiv.Plural = "ihre";
      T.Male.Dativ.Singular = "ihm";
      T.Male.Dativ.Plural = "ihnen";
      T.Male.Akkusativ.Singular = "ihn";
      T.Male.Akkusativ.Plural = "sie";

      T.Female.Nominativ.Singular = "sie";
      T.Female.Nominativ.Plural = "sie";
      T.Female.Genetiv.Singular = "ihre";
      T.Female.Genetiv.Plural = "ihre";
      T.Female.Dativ.Singular = "ihr";
      T.Female.Dativ.Plural = "ihnen";
      T.Female.Akkusativ.Singular = "sie";
      T.Female.Akkusativ.Plural = "sie";

      T.UniSex.Nominativ.Singular = "es";
      T.UniSex.Nominativ.Plural = "sie";
      T.UniSex.Genetiv.Singular = "seine";
      T.UniSex.Genetiv.Plural = "ihre";
      T.UniSex.Dativ.Singular = "ihm";
      T.UniSex.Dativ.Plural = "ihnen";
      T.UniSex.Akkusativ.Singular = "es";
      T.UniSex.Akkusativ.Plural = "sie";
    }
  }

  [Serializable]
  public class PELMETRATermDefinitePronounDefinition : PELMETRATermPronounDefinition {

    /// <summary>
    /// Same layout as the personal pronoun, filled with the forms of the definite article.
    /// </summary>
    public PELMETRATermDefinitePronounDefinition()
      : base(CLASSID_DEFINITE_PRONOUN, PELMETRATermPronounType.Definite) {

      this.Description = "der/die/das";

      T.Male.Nominativ.Singular = "der";
      T.Male.Nominativ.Plural = "die";
      T.Male.Genetiv.Singular = "des";
      T.Male.Genetiv.Plural = "der";
      T.Male.Dativ.Singular = "dem";
      T.Male.Dativ.Plural = "den";
      T.Male.Akkusativ.Singular = "den";
      T.Male.Akkusativ.Plural = "die";

      T.Female.Nominativ.Singular = "die";
      T.Female.Nominativ.Plural = "die";
      T.Female.Genetiv.Singular = "der";
      T.Female.Genetiv.Plural = "der";
      T.Female.Dativ.Singular = "der";
      T.Female.Dativ.Plural = "den";
      T.Female.Akkusativ.Singular = "die";
      T.Female.Akkusativ.Plural = "die";

      T.UniSex.Nominativ.Singular = "das";
      T.UniSex.Nominativ.Plural = "die";
      T.UniSex.Genetiv.Singular = "des";
      T.UniSex.Genetiv.Plural = "der";
      T.UniSex.Dativ.Singular = "dem";
      T.UniSex.Dativ.Plural = "den";
      T.UniSex.Akkusativ.Singular = "das";
      T.UniSex.Akkusativ.Plural = "die";
    }
  }

  [Serializable]
  public class PELMETRATermInDefinitePronounDefinition : PELMETRATermPronounDefinition {

    /// <summary>
    /// Same layout, filled with indefinite-article forms. For plurals it takes definite forms such
    /// as "die" and "den".
    /// </summary>
    public PELMETRATermInDefinitePronounDefinition()
      : base(CLASSID_INDEFINITE_PRONOUN, PELMETRATermPronounType.InDefinite) {

      this.Description = "ein/eine/ein";

      T.Male.Nominativ.Singular = "ein";
      T.Male.Nominativ.Plural = "die";
      T.Male.Genetiv.Singular = "eines";
      T.Male.Genetiv.Plural = "deren";
      T.Male.Dativ.Singular = "einem";
      T.Male.Dativ.Plural = "den";
      T.Male.Akkusativ.Singular = "einen";
      T.Male.Akkusativ.Plural = "die";

      T.Female.Nominativ.Singular = "eine";
      T.Female.Nominativ.Plural = "die";
      T.Female.Genetiv.Singular = "einer";
      T.Female.Genetiv.Plural = "deren";
      T.Female.Dativ.Singular = "einer";
      T.Female.Dativ.Plural = "den";
      T.Female.Akkusativ.Singular = "eine";
      T.Female.Akkusativ.Plural = "die";

      T.UniSex.Nominativ.Singular = "ein";
      T.UniSex.Nominativ.Plural = "die";
      T.UniSex.Genetiv.Singular = "eines";
      T.UniSex.Genetiv.Plural = "deren";
      T.UniSex.Dativ.Singular = "einem";
      T.UniSex.Dativ.Plural = "den";
      T.UniSex.Akkusativ.Singular = "ein";
      T.UniSex.Akkusativ.Plural = "die";
    }
  }

  [Serializable]
  public class PELMETRATermPossesiveSinglePronounDefinition : PELMETRATermPronounDefinition {

    /// <summary>
    /// Same layout, filled with possessive forms for a single possessed item.
    /// </summary>
    public PELMETRATermPossesiveSinglePronounDefinition()
      : base(CLASSID_POSESSIVESINGLE_PRONOUN, PELMETRATermPronounType.PossesiveSingle) {

      this.Description = "sein/ihr/sein";

      T.Male.Nominativ.Singular = "sein";
      T.Male.Nominativ.Plural = "ihre";
      T.Male.Genetiv.Singular = "seines";
      T.Male.Genetiv.Plural = "ihrer";
      T.Male.Dativ.Singular = "seinem";
      T.Male.Dativ.Plural = "ihren";
      T.Male.Akkusativ.Singular = "seinen";
      T.Male.Akkusativ.Plural = "ihren";

      T.Female.Nominativ.Singular = "ihr";
      T.Female.Nominativ.Plural = "ihre";
      T.Female.Genetiv.Singular = "ihres";
      T.Female.Genetiv.Plural = "ihrer";
      T.Female.Dativ.Singular = "ihrem";
      T.Female.Dativ.Plural = "ihren";
      T.Female.Akkusativ.Singular = "ihren";
      T.Female.Akkusativ.Plural = "ihren";

      T.UniSex.Nominativ.Singular = "sein";
      T.UniSex.Nominativ.Plural = "ihre";
      T.UniSex.Genetiv.Singular = "seines";
      T.UniSex.Genetiv.Plural = "ihrer";
      T.UniSex.Dativ.Singular = "seinem";
      T.UniSex.Dativ.Plural = "ihren";
      T.UniSex.Akkusativ.Singular = "seinen";
      T.UniSex.Akkusativ.Plural = "ihren";
    }
  }

  [Serializable]
  public class PELMETRATermPossesiveMultiplePronounDefinition : PELMETRATermPronounDefinition {

    /// <summary>
    /// Same layout, filled with possessive forms for several possessed items.
    /// </summary>
    public PELMETRATermPossesiveMultiplePronounDefinition()
      : base(CLASSID_POSSESIVEMULTIPLE_PRONOUN, PELMETRATermPronounType.PossesiveMultiple) {

      this.Description = "seine/ihre/ihre";

      T.Male.Nominativ.Singular = "seine";
      T.Male.Nominativ.Plural = "ihre";
      T.Male.Genetiv.Singular = "seiner";
      T.Male.Genetiv.Plural = "ihrer";
      T.Male.Dativ.Singular = "seine";
      T.Male.Dativ.Plural = "ihre";
      T.Male.Akkusativ.Singular = "seine";
      T.Male.Akkusativ.Plural = "ihre";

      T.Female.Nominativ.Singular = "ihre";
      T.Female.Nominativ.Plural = "ihre";
      T.Female.Genetiv.Singular = "ihrer";
      T.Female.Genetiv.Plural = "ihrer";
      T.Female.Dativ.Singular = "ihre";
      T.Female.Dativ.Plural = "ihre";
      T.Female.Akkusativ.Singular = "ihre";
      T.Female.Akkusativ.Plural = "ihre";

      T.UniSex.Nominativ.Singular = "seine";
      T.UniSex.Nominativ.Plural = "ihre";
      T.UniSex.Genetiv.Singular = "seiner";
      T.UniSex.Genetiv.Plural = "ihrer";
      T.UniSex.Dativ.Singular = "sein";
      T.UniSex.Dativ.Plural = "ihre";
      T.UniSex.Akkusativ.Singular = "seine";
      T.UniSex.Akkusativ.Plural = "ihre";
    }
  }

  /// <summary>
  /// Holds the definitions of one container and serializes them as child nodes. Each child's
  /// element name comes from the definition name, and its ClassID attribute selects the subclass on
  /// reading.
  /// </summary>
  [Serializable]
  public class PELMETRATermDefinitionCollection : IXmlNodeSaveable {
    #region private fields
    /// <summary>
    /// Set by Add and both Remove overloads. Editing a definition or reading from XML does not set
    /// it, so callers clear it through the setter after saving.
    /// </summary>
    private bool _isDirty;

    /// <summary>
    /// Lookups and removal go by the definitions' Guid ID through the list's indexer and
    /// RemoveByID.
    /// </summary>
    private IDTaintedList<PELMETRATermDefinition> _liste = new IDTaintedList<PELMETRATermDefinition>();
    #endregion private fields

    public PELMETRATermDefinitionCollection() {
    }

    /// <summary>
    /// Exposes the live list, so changes made through it bypass the dirty flag.
    /// </summary>
    public IDTaintedList<PELMETRATermDefinition> InternalList {
      get {
        return _liste;
      }
    }

    /// <summary>
    /// Returns a snapshot copy, so callers can iterate while definitions are added or removed.
    /// </summary>
    public IEnumerable<PELMETRATermDefinition> GetList() {
      return _liste.ToList();
    }

    public PELMETRATermDefinition this[Guid yTermID] {
      get {
        return LookupByID(yTermID);
      }
    }

    /// <summary>
    /// Produces one item per definition, keyed by ID. A verb named "gehen" with description
    /// "laufen" appears with the text "Verb(laufen)".
    /// </summary>
    public AnnotatedList GetTermListByClassID() {
      AnnotatedList list = new AnnotatedList();
      foreach(PELMETRATermDefinition defintion in _liste) {
        list.Add(new AnnotatedListItem(defintion.Name, string.Format("{0}({1})", defintion.ClassTypeName, defintion.Description), defintion.ID));
      }
      return list;
    }

    public void Add(PELMETRATermDefinition yTermDefinition) {
      _liste.Add(yTermDefinition);
      _isDirty = true;
    }

    public void Remove(PELMETRATermDefinition yTermDefinition) {
      _liste.Remove(yTermDefinition);
      _isDirty = true;
    }

    public void Remove(Guid yTermID) {
      _liste.RemoveByID(yTermID);
      _isDirty = true;
    }

    public bool IsDirty {
      get {
        return _isDirty;
      }
      set {
        _isDirty = value;
      }
    }

    public PELMETRATermDefinition LookupByID(Guid yTermID) {
      return _liste[yTermID];
    }

    public PELMETRATermDefinition Lookup(PELMETRATermInstance yInstance) {
      return null;
    }

    private PELMETRATermDefinition Lookup(Guid yDefinitionID, string yText, PELMETRATermCase yCase, PELMETRATermSex ySex, PELMETRATermNumber yNumber) {
      foreach(PELMETRATermDefinition item in _liste) {
      }
      return null;
    }

    /// <summary>
    /// Every child must carry a ClassID attribute, and Guid.Parse throws if it is malformed.
    /// Entries are appended without clearing the existing list or setting the dirty flag. A
    /// predefined pronoun first gets its built-in forms from its constructor, and the stored Term
    /// node then overwrites them.
    /// </summary>
    public void ReadFromXmlNode(XmlNode yNode) {
      foreach(XmlNode node in yNode.ChildNodes) {
        Guid classID = Guid.Parse(node.Attributes["ClassID"].Value);
        PELMETRATermDefinition definition = PELMETRATermDefinition.CreateByClassID(classID);
        definition.ReadFromXmlNode(node);
        _liste.Add(definition);
      }
    }

    /// <summary>
    /// The element name is taken from the definition Name, encoded as a valid XML element name.
    /// Reading ignores that name and relies on the ClassID attribute.
    /// </summary>
    public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
      // EncodeLocalName escapes characters that are not valid in element names; a space, for
      // example, becomes _x0020_. Two definitions with the same name produce sibling elements with
      // the same name, which reading accepts because it looks only at ClassID.
      foreach(PELMETRATermDefinition definition in _liste) {
        XmlNode node = XmlHelper.CreateSubNode(XmlConvert.EncodeLocalName(definition.Name), yNode, yDocument);
        definition.WriteToXmlNode(node, yDocument);
      }
    }
  }
}
