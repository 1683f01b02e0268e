/*
 * Models the inflected forms of a term as nested XML-saveable tables: a numbered term holds
 * singular and plural, a cased term holds four numbered terms, one per case, and a sexed term
 * holds three cased terms, one per sex. Verbs reuse the numbered level, nouns the cased level plus
 * a fixed sex, and subjects, pronouns and adjectives the full sexed level. Each level's indexer
 * picks one sub-table, so chained indexers reach a single string, and MatchesAnyField walks all
 * strings below a node through the shared MatchesString test.
 */
using System;
using CALNETEC.Common;
using System.Xml;

namespace CALNETEC.Windows.Forms.Gendering
{
  [Serializable()]
  public abstract class PELMETRATerm : IXmlNodeSaveable
  {
    /// <summary>
    /// Each subclass decides which of its strings are searched.
    /// </summary>
    public abstract bool MatchesAnyField(String yText, PELMETRAStringSearchFlags yFlags);


    #region IXmlNodeSaveable Members

    /// <summary>
    /// The base reads and writes nothing; subclasses override both to persist their forms.
    /// </summary>
    public virtual void  ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
		}

		public virtual void  WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
		}


		#endregion

    /// <summary>
    /// The Contains flag wins over CaseSensitive: it removes every "*" from the search text and
    /// tests for an ordinal, case-sensitive substring, e.g. "*haus*" becomes "haus" and matches
    /// "Rathaus". Without it the text must be a prefix, compared with the invariant culture and
    /// case-sensitive only when CaseSensitive is set.
    /// </summary>
    public static Boolean MatchesString(string yTextToSearch, string yText, PELMETRAStringSearchFlags yFlags)
    {
        // Masking with the flag and comparing to the flag's own value tests whether that bit is
        // set.
        if (((int)(yFlags & PELMETRAStringSearchFlags.Contains)) == Convert.ToInt32(PELMETRAStringSearchFlags.Contains))
          return yTextToSearch.Contains(yText.Replace("*", ""));
        else if (((int)(yFlags & PELMETRAStringSearchFlags.CaseSensitive)) == Convert.ToInt32(PELMETRAStringSearchFlags.CaseSensitive))
          return yTextToSearch.StartsWith(yText, StringComparison.InvariantCulture);
      else
        return yTextToSearch.StartsWith(yText, StringComparison.InvariantCultureIgnoreCase);
    }

  }

  [Serializable()]
  public class PELMETRATermNumbered : PELMETRATerm
  {

    #region "list sources"
    /// <summary>
    /// Each row holds a display label, an empty string and the enum value.
    /// </summary>
    public static PELMETRAListDataSource GetNumberList()
    {
      var lds = new PELMETRAListDataSource
            (new Object[,]{
					{"Singular", "", PELMETRATermNumber.Singular},
					{"Plural", "", PELMETRATermNumber.Plural}
			});
      return lds;
    }

    #endregion

    private String _singular = "";
    private String _plural = "";
    public String Singular
    {
      get { return _singular; }
      set { _singular = value; }
    }
    public String Plural
    {
      get { return _plural; }
      set { _plural = value; }
    }


    /// <summary>
    /// Any value other than Plural, including undefined ones, returns Singular.
    /// </summary>
    public String this[PELMETRATermNumber n]
    {
      get
      {
        switch (n)
        {
          case PELMETRATermNumber.Plural: return Plural;
        }
        return Singular;
      }
    }

    /// <summary>
    /// Stops at the first match, testing Singular before Plural.
    /// </summary>
    public override bool MatchesAnyField(string yText, PELMETRAStringSearchFlags yFlags) 
    {
      if (MatchesString(Singular, yText, yFlags)) return true;
      if (MatchesString(Plural, yText, yFlags)) return true;
      return false;
    }

    #region IXmlNodeSaveable Members

    public override void ReadFromXmlNode(System.Xml.XmlNode yNode)
    {
      _singular = CALNETEC.Common.XmlHelper.GetAttributeValue("Singular", "", yNode);
      _plural = CALNETEC.Common.XmlHelper.GetAttributeValue("Plural", "", yNode);
    }

    public override void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
    {
      CALNETEC.Common.XmlHelper.SetAttributeValue("Singular", _singular, yNode, yDocument);
      CALNETEC.Common.XmlHelper.SetAttributeValue("Plural", _plural, yNode, yDocument);
    }
    #endregion
  }

  [Serializable()]
  public class PELMETRATermCased : PELMETRATerm
  {
    public PELMETRATermNumbered Nominativ = new PELMETRATermNumbered();
    public PELMETRATermNumbered Genetiv = new PELMETRATermNumbered();
    public PELMETRATermNumbered Dativ = new PELMETRATermNumbered();
    public PELMETRATermNumbered Akkusativ = new PELMETRATermNumbered();

    #region "list sources"
    public static PELMETRAListDataSource GetCasesList()
    {
      var lds = new PELMETRAListDataSource
            (new Object[,]{
					{"Nominativ", "", PELMETRATermCase.Nominativ},
					{"Genetiv", "", PELMETRATermCase.Genetiv},
					{"Dativ", "", PELMETRATermCase.Dativ},
					{"Akkusativ", "", PELMETRATermCase.Akkusativ}
			});
      return lds;
    }
    #endregion

    /// <summary>
    /// Unlisted cases fall back to Nominativ.
    /// </summary>
    public PELMETRATermNumbered this[PELMETRATermCase c]
    {
      get
      {
        switch (c)
        {
          case PELMETRATermCase.Genetiv: return Genetiv;
          case PELMETRATermCase.Dativ: return Dativ;
          case PELMETRATermCase.Akkusativ: return Akkusativ;
        }
        return Nominativ;
      }
    }

    /// <summary>
    /// Checks up to eight strings, case by case, each singular before plural.
    /// </summary>
    public override bool MatchesAnyField(string yText, PELMETRAStringSearchFlags yFlags) 
    {
      if (Nominativ.MatchesAnyField(yText, yFlags)) return true;
      if (Genetiv.MatchesAnyField(yText, yFlags)) return true;
      if (Dativ.MatchesAnyField(yText, yFlags)) return true;
      if (Akkusativ.MatchesAnyField(yText, yFlags)) return true;
      return false;
    }

    #region IXmlNodeSaveable Members

    /// <summary>
    /// Child elements are dispatched by name; unknown names are skipped and a missing case keeps
    /// its current forms.
    /// </summary>
    public override void ReadFromXmlNode(System.Xml.XmlNode yNode)
    {

      foreach (System.Xml.XmlNode n in yNode.ChildNodes)
      {
        switch (n.Name)
        {
          case "Nominativ": this.Nominativ.ReadFromXmlNode(n); break;
          case "Genetiv": this.Genetiv.ReadFromXmlNode(n); break;
          case "Dativ": Dativ.ReadFromXmlNode(n); break;
          case "Akkusativ": Akkusativ.ReadFromXmlNode(n); break;
        }
      }
      
    }

    /// <summary>
    /// Writes one child element per case, each with Singular and Plural attributes, under the names
    /// ReadFromXmlNode expects.
    /// </summary>
    public override void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
    {
      System.Xml.XmlNode child;

      //Nominativ
      child = CALNETEC.Common.XmlHelper.CreateSubNode("Nominativ", yNode, yDocument);
      this.Nominativ.WriteToXmlNode(child, yDocument);

      //Genetiv
      child = CALNETEC.Common.XmlHelper.CreateSubNode("Genetiv", yNode, yDocument);
      this.Genetiv.WriteToXmlNode(child, yDocument);

      //Dativ
      child = CALNETEC.Common.XmlHelper.CreateSubNode("Dativ", yNode, yDocument);
      this.Dativ.WriteToXmlNode(child, yDocument);

      //Akkusativ
      child = CALNETEC.Common.XmlHelper.CreateSubNode("Akkusativ", yNode, yDocument);
      this.Akkusativ.WriteToXmlNode(child, yDocument);
      
    }
    #endregion
  }

  [Serializable()]
  public class PELMETRATermSexed : PELMETRATerm
  {
    private PELMETRATermCased _male = new PELMETRATermCased();
    private PELMETRATermCased _female = new PELMETRATermCased();
    private PELMETRATermCased _uniSex = new PELMETRATermCased();

    #region "list sources"
    public static PELMETRAListDataSource GetSexList()
    {
      var lds = new PELMETRAListDataSource
            (new Object[,]{
					{"Männlich", "", PELMETRATermSex.Male},
                    {"Weiblich", "", PELMETRATermSex.Female},
                    {"Sächlich", "", PELMETRATermSex.UniSex}
			});
      return lds;
    }
    /// <summary>
    /// Any value outside the three sexes formats as Male, matching the indexer's fallback.
    /// </summary>
    public static String FormattedShort(PELMETRATermSex ySex)
    {
      switch (ySex) 
      {
        case PELMETRATermSex.Male: return "M";
        case PELMETRATermSex.Female: return "W";
        case PELMETRATermSex.UniSex: return "S";
      }
      return "M";
    }
    public static String FormattedLong(PELMETRATermSex ySex)
    {
      switch (ySex) 
      {
        case PELMETRATermSex.Male: return "Männlich";
        case PELMETRATermSex.Female: return "Weiblich";
        case PELMETRATermSex.UniSex: return "Sächlich";
      }
      return "Männlich";
    }

    #endregion

    public PELMETRATermCased Male
    {
      get { return _male; }
      set { _male = value; }
    }

    public PELMETRATermCased Female
    {
      get { return _female; }
      set { _female = value; }
    }

    public PELMETRATermCased UniSex
    {
      get { return _uniSex; }
      set { _uniSex = value; }
    }

    /// <summary>
    /// Female and UniSex are matched explicitly; everything else returns Male.
    /// </summary>
    public PELMETRATermCased this[PELMETRATermSex s]
    {
      get
      {
        switch (s)
        {
          case PELMETRATermSex.Female: return Female;
          case PELMETRATermSex.UniSex: return UniSex;
        }
        return Male;
      }
    }

    /// <summary>
    /// Covers all 3 × 4 × 2 = 24 forms, stopping at the first match.
    /// </summary>
    public override bool MatchesAnyField(string yText, PELMETRAStringSearchFlags yFlags) 
    {
      if (Male.MatchesAnyField(yText, yFlags)) return true;
      if (Female.MatchesAnyField(yText, yFlags)) return true;
      if (UniSex.MatchesAnyField(yText, yFlags)) return true;
      return false;
    }

    #region IXmlNodeSaveable Members

    public override void ReadFromXmlNode(System.Xml.XmlNode yNode)
    {

      foreach (System.Xml.XmlNode n in yNode.ChildNodes)
      {
        switch (n.Name)
        {
          case "Male": this.Male.ReadFromXmlNode(n); break;
          case "Female": Female.ReadFromXmlNode(n); break;
          case "UniSex": UniSex.ReadFromXmlNode(n); break;
        }
      }



    }

    /// <summary>
    /// Nests three sex elements, each holding the four case elements written by PELMETRATermCased.
    /// </summary>
    public override void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
    {
      System.Xml.XmlNode child;

      //Male
      child = CALNETEC.Common.XmlHelper.CreateSubNode("Male", yNode, yDocument);
      this.Male.WriteToXmlNode(child, yDocument);

      //Female
      child = CALNETEC.Common.XmlHelper.CreateSubNode("Female", yNode, yDocument);
      this.Female.WriteToXmlNode(child, yDocument);

      //UniSex
      child = CALNETEC.Common.XmlHelper.CreateSubNode("UniSex", yNode, yDocument);
      this.UniSex.WriteToXmlNode(child, yDocument);

    }
    #endregion
  }

  /// <summary>
  /// sag, an Verben kann man nur die Singular/Plural-Info dranhängen
  /// </summary>
  [Serializable()]
  public class PELMETRATermVerb : PELMETRATermNumbered
  {
    /// <summary>
    /// Only the number selects the form; the case argument is not used, and the comparison is exact
    /// and case-sensitive.
    /// </summary>
    public Boolean Matches(String yText, PELMETRATermCase c, PELMETRATermNumber n)
    {
      return (this[n] == yText);
    }
  }

  [Serializable()]
  public class PELMETRATermNoun : PELMETRATermCased
  {

    private PELMETRATermSex _sex;
    public PELMETRATermSex Sex
    {
      get { return _sex; }
      set { _sex = value; }
    }


    public String SexFormatted
    {
      get { return PELMETRATermSexed.FormattedShort(Sex); }
    }

    /// <summary>
    /// Picks the case table, then the number, e.g. (Dativ, Plural) returns Dativ.Plural.
    /// </summary>
    public String this[PELMETRATermCase c, PELMETRATermNumber n]
    {
      get
      {
        return this[c][n];
      }
    }

    public Boolean Matches(String yText, PELMETRATermCase c, PELMETRATermNumber n)
    {
      return (this[c, n] == yText);
    }

    #region IXmlNodeSaveable Overrides

    public override void ReadFromXmlNode(System.Xml.XmlNode yNode)
    {
      // The 0 is the value used when the Sex attribute is missing; the sex sits as an attribute on
      // the same node whose children hold the cases.
      this.Sex = (PELMETRATermSex)CALNETEC.Common.XmlHelper.GetAttributeValue("Sex", 0, yNode);
      base.ReadFromXmlNode(yNode);
    }

    public override void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
    {
      CALNETEC.Common.XmlHelper.SetAttributeValue("Sex", (int)this.Sex, yNode, yDocument);
      base.WriteToXmlNode(yNode, yDocument);
    }
    #endregion
  }

  [Serializable()]
  public class PELMETRATermSubject : PELMETRATermSexed
  {
    /// <summary>
    /// Chains the three indexers, e.g. (Female, Genetiv, Singular) returns Female.Genetiv.Singular;
    /// unlisted values fall back at each level.
    /// </summary>
    public String this[PELMETRATermSex s, PELMETRATermCase c, PELMETRATermNumber n]
    {
      get
      {
        return this[s][c][n];
      }
    }

    public Boolean Matches(String yText, PELMETRATermSex s,
               PELMETRATermCase c, PELMETRATermNumber n)
    {
      return (this[s, c, n] == yText);
    }
  }

  /// <summary>
  /// Pronouns and adjectives add nothing to the subject's forms, storage or search.
  /// </summary>
  [Serializable()]
  public class PELMETRATermPronoun : PELMETRATermSubject { }

  [Serializable()]
  public class PELMETRATermAdjective : PELMETRATermSubject { }
}
