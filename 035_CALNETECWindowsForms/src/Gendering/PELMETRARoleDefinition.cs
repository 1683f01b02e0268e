/*
 * Describes one role: its own ID, name, color, texts, scope and the ID of the term it refers to.
 * Term details such as class type and name are not stored but looked up on each read in the
 * current data store's terms dictionary, falling back to Undefined or empty strings when the term
 * is missing. The definition round-trips through XML attributes, with the color kept by name and
 * the scope as an integer.
 */
using System;
using CALNETEC.Common;
using System.Drawing;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.GUIEvents;

namespace CALNETEC.Windows.Forms.Gendering
{
  [Serializable()]
  public class PELMETRARoleDefinition : IIDTaintedObject, IXmlNodeSaveable
  {

    /// <summary>
    /// Maps the term's class type to an image key; a null definition or any class type not listed,
    /// including Undefined for a missing term, keeps RoleEmpty.
    /// </summary>
    public static string GetImageKeyPath(PELMETRARoleDefinition yRoleDefinition) 
    {
			string imagePath = PELMETRAImageNames.GENDERING.RoleEmpty;
			if (yRoleDefinition != null)
			{
				switch (yRoleDefinition.TermClassType) 
				{
					case PELMETRATermClassType.Verb: imagePath = PELMETRAImageNames.GENDERING.TermVerb; break;
					case PELMETRATermClassType.Noun: imagePath = PELMETRAImageNames.GENDERING.TermNoun; break;
					case PELMETRATermClassType.Subject: imagePath = PELMETRAImageNames.GENDERING.TermSubject; break;
					case PELMETRATermClassType.Role: imagePath = PELMETRAImageNames.GENDERING.TermRole; break;
					case PELMETRATermClassType.Pronoun: imagePath = PELMETRAImageNames.GENDERING.TermPronoun; break;
				}
			}
			return imagePath;
    }

    /// <summary>
    /// Every new instance gets a fresh ID, which ReadFromXmlNode replaces when the node carries
    /// one.
    /// </summary>
    private Guid _id = Guid.NewGuid();
    private Guid _termID = Guid.Empty;
    private string _name = "";
    private Color _color = Color.Empty;
    private string _description = "";
    private string _helpText = "";
    private bool _isSystem = false;
    private PELMETRATermScopeType _scopeType = PELMETRATermScopeType.Local;

    /// <summary>
    /// The third argument is stored as TermID, not as ID; ID stays the freshly generated one.
    /// </summary>
    public PELMETRARoleDefinition(string yName, Color yColor, Guid yDefinitionID) 
    {
      _name = yName;
      _color = yColor;
      _termID = yDefinitionID;
    }

    public PELMETRARoleDefinition(string yName) 
    {
      _name = yName;
    }

    public PELMETRARoleDefinition() 
    {
    }

    #region "public props"
    public Guid ID 
    {
      get { return _id; }
    }

    public string Name 
    {
      get { return _name; }
      set { _name = value; }
    }

    public Guid TermID  
    {
      get { return _termID; }
      set { _termID = value; }
    }
    
    public Color Color 
    {
      get { return _color; }
      set { _color = value; }
    }

    /// <summary>
    /// Looked up on every read, so each Term* property below performs up to two lookups, one for
    /// the null test and one for the value.
    /// </summary>
    public PELMETRATermDefinition TermDefinition 
    {
      get { return PELMETRAGenderingEngine.DataStores.Current.TermsDictionary.LookupByID(_termID); }
    }

    public PELMETRATermClassType TermClassType 
    {
      get 
      {
        if (TermDefinition != null)
          return TermDefinition.ClassType;
        return PELMETRATermClassType.Undefined;
      }
    }

    public string TermClassName 
    {
      get 
      {
        if (TermDefinition != null)
          return TermDefinition.ClassName;
        return "";
      }
    }

    public string TermClassTypeName 
    {
      get 
      {
        if (TermDefinition != null)
          return TermDefinition.ClassTypeName;
        return "";
      }
    }

    public string TermName 
    {
      get 
      {
        if (TermDefinition != null)
          return TermDefinition.Name;
        return "";
      }
    }

    public string Description 
    {
      get { return _description; }
      set { _description = value; }
    }

    public string HelpText 
    {
      get { return _helpText; }
      set { _helpText = value; }
    }


    public PELMETRATermScopeType ScopeType 
    {
      get { return _scopeType; }
      set { _scopeType = value; }
    }

    public bool IsSystem 
    {
      get { return _isSystem; }
      set { _isSystem = value; }
    }

    #endregion

    #region "public"
    /// <summary>
    /// Only Name is searched, not the forms of the referenced term.
    /// </summary>
    public virtual bool MatchesAnyField(String yText, PELMETRAStringSearchFlags yFlags) 
    {
      return PELMETRATerm.MatchesString(Name, yText, yFlags);
    }


    /// <summary>
    /// Color.Name gives an eight-digit hex ARGB string for colors without a known name; HexNumber
    /// parsing into int accepts all eight digits, so "ff0000ff" becomes -16776961, which FromArgb
    /// turns back into alpha 255, red 0, green 0, blue 255. Other names, such as "Red", go to
    /// Color.FromName.
    /// </summary>
    private static Color ColorFromSavedName(string yName)
    {
      int argb;
      if (yName != null && yName.Length == 8 && int.TryParse(yName, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out argb))
        return Color.FromArgb(argb);
      return Color.FromName(yName);
    }

    #region IXmlNodeSaveable Member
    /// <summary>
    /// The fresh instance rd supplies the default for each missing attribute, so a node without ID
    /// gets a new random ID and one without ScopeType gets Local.
    /// </summary>
    public virtual void ReadFromXmlNode(System.Xml.XmlNode  yNode)
		{
      PELMETRARoleDefinition rd = new PELMETRARoleDefinition();
      _id = CALNETEC.Common.XmlHelper.GetAttributeValue("ID", rd._id, yNode);
      _termID = CALNETEC.Common.XmlHelper.GetAttributeValue("TermID", rd._termID, yNode);
      // Color is stored by Name only; a hex ARGB name is read back as its value, and Color.FromName
      // on any other unknown name yields a color with all components zero.
      _color = ColorFromSavedName(CALNETEC.Common.XmlHelper.GetAttributeValue("Color", rd._color.Name, yNode));
      _name = CALNETEC.Common.XmlHelper.GetAttributeValue("Name", rd._name, yNode);
      _description = CALNETEC.Common.XmlHelper.GetAttributeValue("Description", rd._description, yNode);
      _helpText = CALNETEC.Common.XmlHelper.GetAttributeValue("HelpText", rd._helpText, yNode);
      // ScopeType is stored as the enum's integer value and cast back on reading.
      _scopeType = (PELMETRATermScopeType)CALNETEC.Common.XmlHelper.GetAttributeValue("ScopeType", (int)rd._scopeType, yNode);
      _isSystem = CALNETEC.Common.XmlHelper.GetAttributeValue("IsSystem", rd._isSystem, yNode);   
		}
		/// <summary>
		/// Writes the same attribute names ReadFromXmlNode reads, so the two must change together.
		/// </summary>
		public void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
      CALNETEC.Common.XmlHelper.SetAttributeValue("ID", _id, yNode, yDocument);
      CALNETEC.Common.XmlHelper.SetAttributeValue("TermID", _termID, yNode, yDocument);
      CALNETEC.Common.XmlHelper.SetAttributeValue("Color", _color.Name, yNode, yDocument);
      CALNETEC.Common.XmlHelper.SetAttributeValue("Name", _name, yNode, yDocument);
      CALNETEC.Common.XmlHelper.SetAttributeValue("Description", _description, yNode, yDocument);
      CALNETEC.Common.XmlHelper.SetAttributeValue("HelpText", _helpText, yNode, yDocument);
      CALNETEC.Common.XmlHelper.SetAttributeValue("ScopeType", (int)_scopeType, yNode, yDocument);
      CALNETEC.Common.XmlHelper.SetAttributeValue("IsSystem", _isSystem, yNode, yDocument);
		}
    #endregion

    #endregion
  



  }
}
