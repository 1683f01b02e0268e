/*
 * Reads the embedded country table into entry objects and turns it into selectable lists keyed by
 * the 2-letter or 3-letter code. GetResourceEntries fetches the XML document from
 * GlobalizationResourceHelper. ReadFromXMLDocument then builds one ISO3166CountryCodeEntry per
 * matching element through the entry's IXmlNodeSaveable reader. The list builders pass each entry
 * through InFilter, which applies the two Austrian WebERV flags of an
 * ISO3166CountryCodeEntryFilter. The resource is loaded and parsed again on every list request,
 * and nothing is cached between calls.
 */
using System;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Globalization.Remoting.Resources;

namespace CALNETEC.Globalization.Remoting
{
  /// <summary>
  /// Liste der ISO-3166 2- und 3-Letter Countrycodes
  /// </summary>
  public class ISO3166CountryCodes
  {
    /// <summary>
    /// The entry's child elements are looked up and written under this namespace by both
    /// ReadFromXmlNode and WriteToXmlNode, so changing it changes which resource elements are
    /// recognised.
    /// </summary>
    public const string ISO3166CountryCodesXMLNamespace = "http://www.iso.org/ISO3166Liste-CALNETEC";

    /// <summary>
    /// Only direct children of the root element whose local name is ISO_3166-1_Entry become
    /// entries, and the namespace of that element itself is not checked. Any exception is logged,
    /// including the one raised when yDoc is null, and the entries gathered up to that point are
    /// returned. A bad element therefore yields a shortened array rather than an error, and an
    /// empty document yields an empty array.
    /// </summary>
    public static ISO3166CountryCodeEntry[] ReadFromXMLDocument(XmlDocument yDoc)
    {
      System.Collections.ArrayList theList = new System.Collections.ArrayList();

      try
      {
        if (yDoc.HasChildNodes)
        {
          if (yDoc.DocumentElement != null)
          {
            foreach (XmlNode node in yDoc.DocumentElement.ChildNodes)
            {
              if (node.LocalName == "ISO_3166-1_Entry")
              {

                ISO3166CountryCodeEntry entry = new ISO3166CountryCodeEntry();
                ((IXmlNodeSaveable)(entry)).ReadFromXmlNode(node);

                theList.Add(entry);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
      }
      return theList.ToArray(typeof(ISO3166CountryCodeEntry)) as ISO3166CountryCodeEntry[];

    }

    /// <summary>
    /// No caching: each call reloads and reparses the embedded resource, so repeated calls repeat
    /// the whole load.
    /// </summary>
    public static ISO3166CountryCodeEntry[] GetResourceEntries()
    {
      return ReadFromXMLDocument(GlobalizationResourceHelper.GetISO3166_2LC_3LC_Document());
    }

    /// <summary>
    /// A null filter throws here, outside any catch. When IncludeEmptySelection is set, the
    /// placeholder item comes first, ahead of the country items, which keep the order of the
    /// resource file. The 2-letter code is passed as the first and third item argument and the name
    /// as the second.
    /// </summary>
    public static AnnotatedList GetISO3166CountryCodesList_2LC(ISO3166CountryCodeEntryFilter yFilter)
    {
      AnnotatedList andc = new AnnotatedList();

      if (yFilter.IncludeEmptySelection)
      {
        andc.Add(new AnnotatedListItem("<kein>", "keine Auswahl", ""));
      }

      ISO3166CountryCodeEntry[] tl = GetResourceEntries();
      foreach (ISO3166CountryCodeEntry entry in tl)
      {
        if (InFilter(entry, yFilter))
        {
          andc.Add(new AnnotatedListItem(entry.Code2LC, entry.Name, entry.Code2LC));
        }
      }
      return andc;
    }


    /// <summary>
    /// Works like the 2-letter list but is keyed by Code3LC. IncludeEmptySelection is not consulted
    /// here, so this list never gets a placeholder item.
    /// </summary>
    public static AnnotatedList GetISO3166CountryCodesList_3LC(ISO3166CountryCodeEntryFilter yFilter)
    {
      AnnotatedList andc = new AnnotatedList();

      ISO3166CountryCodeEntry[] tl = GetResourceEntries();
      foreach (ISO3166CountryCodeEntry entry in tl)
      {
        if (InFilter(entry, yFilter))
        {
          andc.Add(new AnnotatedListItem(entry.Code3LC, entry.Name, entry.Code3LC));
        }
      }

      return andc;
    }

    /// <summary>
    /// The Needed test runs first, so with both flags set every entry is rejected. An entry with
    /// UseInAustrianWebERV false fails the Needed test, and one with true fails the Forbidden test.
    /// With neither flag set, every entry passes.
    /// </summary>
    private static bool InFilter(ISO3166CountryCodeEntry yEntry, ISO3166CountryCodeEntryFilter yFilter)
    {
      bool yIncluded = true;

      if (yFilter.UseInAustrianWebERVNeeded && !yEntry.UseInAustrianWebERV)
      {
        yIncluded = false;
      }
      else if (yFilter.UseInAustrianWebERVForbidden && yEntry.UseInAustrianWebERV)
      {
        yIncluded = false;
      }
      return yIncluded;
    }
  }

  /// <summary>
  /// Kriterien für standardisierte Länderlisten
  /// Diese sind unter anderem für WebERV wichtig, da dort nur
  /// eine bestimmte Untermenge zulässig ist.
  /// </summary>
  [Serializable()]
  public class ISO3166CountryCodeEntryFilter
  {
    /// <summary>
    /// Each of these static properties returns a new instance, so a caller may change its
    /// properties without affecting other callers. IncludeEmptySelection stays false in all three.
    /// </summary>
    public static ISO3166CountryCodeEntryFilter OnlySuitableForAustrianWebERV
    {
      get
      {
        return new ISO3166CountryCodeEntryFilter(true, false);
      }
    }
    public static ISO3166CountryCodeEntryFilter OnlyNotSuitableForAustrianWebERV
    {
      get
      {
        return new ISO3166CountryCodeEntryFilter(false, true);
      }
    }

    public static ISO3166CountryCodeEntryFilter NoFilter
    {
      get
      {
        return new ISO3166CountryCodeEntryFilter(false, false);
      }
    }
    /// <summary>
    /// Leaves all three flags false, so the filter lets every entry through and adds no
    /// placeholder.
    /// </summary>
    public ISO3166CountryCodeEntryFilter()
    {
    }

    /// <summary>
    /// Erstellt die Filter-Methode.
    /// </summary>
    /// <param name="yWebERVNeeded">Wenn true: Nur Einträge die für WebERV relevant sind, angezeigt</param>
    /// <param name="yWebERVForbidden">Wenn true: Nur Einträge, die <b>nicht</b> für WebERV relevant sind, angezeigt</param>
    public ISO3166CountryCodeEntryFilter(bool yWebERVNeeded, bool yWebERVForbidden)
    {
      _useInAustrianWebERVForbidden = yWebERVForbidden;
      _useInAustrianWebERVNeeded = yWebERVNeeded;
    }

    private bool _useInAustrianWebERVNeeded;
    public bool UseInAustrianWebERVNeeded
    {
      get
      {
        return _useInAustrianWebERVNeeded;
      }
      set
      {
        _useInAustrianWebERVNeeded = value;
      }
    }

    private bool _useInAustrianWebERVForbidden;
    public bool UseInAustrianWebERVForbidden
    {
      get
      {
        return _useInAustrianWebERVForbidden;
      }
      set
      {
        _useInAustrianWebERVForbidden = value;
      }
    }

    private bool _includeEmptySelection;
    public bool IncludeEmptySelection
    {
      get
      {
        return _includeEmptySelection;
      }
      set
      {
        _includeEmptySelection = value;
      }
    }


  }

  /// <summary>
  /// Holds one country record read from the resource. The constructor is internal, so code outside
  /// this assembly cannot create instances directly and gets them from ReadFromXMLDocument.
  /// </summary>
  [Serializable()]
  public class ISO3166CountryCodeEntry : IXmlNodeSaveable
  {
    internal ISO3166CountryCodeEntry()
    {
    }

    /// <summary>
    /// The fields start as empty strings so the properties return "" rather than null before
    /// ReadFromXmlNode runs.
    /// </summary>
    private string _name = "";
    public string Name
    {
      get
      {
        return _name;
      }
    }
    private string _code2LC = "";
    public string Code2LC
    {
      get
      {
        return _code2LC;
      }
    }
    private string _code3LC = "";
    public string Code3LC
    {
      get
      {
        return _code3LC;
      }
    }
    private bool _useInAustrianWebERV = false;
    public bool UseInAustrianWebERV
    {
      get
      {
        return _useInAustrianWebERV;
      }
    }
    private string _kfzKZ = "";
    public string KfzKZ
    {
      get
      {
        return _kfzKZ;
      }
    }
    private bool _kfzPreferred;
    public bool KfzPreferred
    {
      get
      {
        return  _kfzPreferred; 
      }
    }

    private string _name_AT = "";
    public string Name_AT
    {
      get
      {
        // Falls back to the plain name when no Austrian name was stored. For example, with _name
        // "X" and _name_AT "", the property returns "X".
        if (_name_AT == "")
        {
          return _name;
        }
        return _name_AT;
      }
    }

    private string _waehrungsKuerzel = "";
    public string WaehrungsKuerzel
    {
      get
      {
        return _waehrungsKuerzel;
      }
    }

    /// <summary>
    /// Each field is read from the child element of the given name in the list namespace, with a
    /// fallback of the field's type passed as the last argument. The element names must match those
    /// in WriteToXmlNode for a written node to read back the same values.
    /// </summary>
    void IXmlNodeSaveable.ReadFromXmlNode(XmlNode yNode)
    {
      _name = XmlHelper.GetSubNodeContentWithNamespace("ISO_3166-1_Country_name", ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace, yNode, "");
      _useInAustrianWebERV = XmlHelper.GetSubNodeContentWithNamespace("Austrian_WebERV", ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace, yNode, false);
      _code2LC = XmlHelper.GetSubNodeContentWithNamespace("ISO_3166-1_Alpha-2_Code_element", ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace, yNode, "");
      _code3LC = XmlHelper.GetSubNodeContentWithNamespace("ISO_3166-1_Alpha-3_Code_element", ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace, yNode, "");
      _kfzKZ = XmlHelper.GetSubNodeContentWithNamespace("KFZ", ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace, yNode, "");
      _kfzPreferred = XmlHelper.GetSubNodeContentWithNamespace("Preferred", ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace, yNode, false);
      _name_AT = XmlHelper.GetSubNodeContentWithNamespace("Name_AT", ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace, yNode, "");
      _waehrungsKuerzel = XmlHelper.GetSubNodeContentWithNamespace("WKZL", ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace, yNode, "");
    }

    /// <summary>
    /// Writes the raw _name_AT, not the Name_AT fallback. An entry without an Austrian name
    /// therefore keeps it empty over a write and read round trip, instead of gaining a copy of
    /// Name.
    /// </summary>
    void IXmlNodeSaveable.WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
    {
      XmlHelper.SetSubNodeContentWithNamespace("ISO_3166-1_Country_name", ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace, _name, yNode, yDocument);
      XmlHelper.SetSubNodeContentWithNamespace("Austrian_WebERV", ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace, _useInAustrianWebERV, yNode, yDocument);
      XmlHelper.SetSubNodeContentWithNamespace("ISO_3166-1_Alpha-2_Code_element", ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace, _code2LC, yNode, yDocument);
      XmlHelper.SetSubNodeContentWithNamespace("ISO_3166-1_Alpha-3_Code_element", ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace, _code3LC, yNode, yDocument);
      XmlHelper.SetSubNodeContentWithNamespace("KFZ", ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace, _kfzKZ, yNode, yDocument);
      XmlHelper.SetSubNodeContentWithNamespace("Preferred", ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace, _kfzPreferred, yNode, yDocument);
      XmlHelper.SetSubNodeContentWithNamespace("Name_AT", ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace, _name_AT, yNode, yDocument);
      XmlHelper.SetSubNodeContentWithNamespace("WKZL", ISO3166CountryCodes.ISO3166CountryCodesXMLNamespace, _waehrungsKuerzel, yNode, yDocument);
    }
  }
}
