/*
 * Loads the embedded ISO 639 language table and offers it either as entry objects or as a
 * selectable list labelled with the German name. Both forms are restricted to languages that have
 * an ISO639-1 code. GetResourceEntries fetches the document from GlobalizationResourceHelper, and
 * ReadFromXmlDocument turns each ISO639Entry element into an ISO639SprachCodesEntry. Both public
 * list methods reload and reparse the resource on every call.
 */
using System;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Globalization.Remoting.Resources;

namespace CALNETEC.Globalization.Remoting
{
  public class ISO639SprachCodes
  {
    /// <summary>
    /// The child elements of each entry are read and written under this namespace.
    /// </summary>
    public const string ISO639SprachCodesXMLNamespace = "http://www.iso.org/ISO639Liste-CALNETEC";

    /// <summary>
    /// Matches direct children of the root by the local name ISO639Entry only. Exceptions are
    /// logged, including the one from a null yDoc, and the entries collected before the failure are
    /// returned. The result is therefore never null, but it may be empty or cut short.
    /// </summary>
    public static ISO639SprachCodesEntry[] ReadFromXmlDocument(XmlDocument yDoc)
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
              if (node.LocalName == "ISO639Entry")
              {

                ISO639SprachCodesEntry entry = new ISO639SprachCodesEntry();
                entry.ReadFromXmlNode(node);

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
      return theList.ToArray(typeof(ISO639SprachCodesEntry)) as ISO639SprachCodesEntry[];

    }

    public static ISO639SprachCodesEntry[] GetResourceEntries()
    {
      return ReadFromXmlDocument(GlobalizationResourceHelper.GetISO639_1_2_Document());
    }

    /// <summary>
    /// Entries with an empty ISO639-1 code are skipped. The 2-letter code is passed as the first
    /// and third item argument and Name_DE as the second. When requested, the placeholder item
    /// comes before all language items.
    /// </summary>
    public static AnnotatedList GetISO639SprachCodesList_Spec1_DE(bool yIncludeEmptySelection)
    {
      AnnotatedList andc = new AnnotatedList();

      if (yIncludeEmptySelection)
      {
        andc.Add(new AnnotatedListItem("<kein>", "keine Auswahl", ""));
      }
      ISO639SprachCodesEntry[] tl = GetResourceEntries();

      foreach (ISO639SprachCodesEntry entry in tl)
      {
        if (entry.ISO639_1.Length > 0)
        {
          andc.Add(new AnnotatedListItem(entry.ISO639_1, entry.Name_DE, entry.ISO639_1));
        }
      }
      return andc;
    }

    /// <summary>
    /// Applies the same non-empty ISO639-1 test as the list method, so both return the same
    /// languages in resource order.
    /// </summary>
    public static ISO639SprachCodesEntry[] GetISO639SprachCodeEntries_Spec1_DE()
    {
      System.Collections.ArrayList andc = new System.Collections.ArrayList();

      ISO639SprachCodesEntry[] tl = GetResourceEntries();

      foreach (ISO639SprachCodesEntry entry in tl)
      {
        if (entry.ISO639_1.Length > 0)
        {
          andc.Add(entry);
        }
      }
      return andc.ToArray(typeof(ISO639SprachCodesEntry)) as ISO639SprachCodesEntry[];
    }

  }

  /// <summary>
  /// Unlike the country entry, the reader and writer here are public members, so
  /// ReadFromXmlDocument calls ReadFromXmlNode without an interface cast.
  /// </summary>
  [Serializable()]
  public class ISO639SprachCodesEntry : IXmlNodeSaveable
  {
    internal ISO639SprachCodesEntry()
    {
    }

    private string _iso639_2B = "";
    public string ISO639_2B
    {
      get
      {
        return _iso639_2B;
      }
    }
    private string _iso639_2T = "";
    public string ISO639_2T
    {
      get
      {
        return _iso639_2T;
      }
    }
    private string _iso639_1 = "";
    public string ISO639_1
    {
      get
      {
        return _iso639_1;
      }
    }
    private string _name_EN = "";
    public string Name_EN
    {
      get
      {
        return _name_EN;
      }
    }
    private string _name_FR = "";
    public string Name_FR
    {
      get
      {
        return _name_FR;
      }
    }
    private string _name_DE = "";
    public string Name_DE
    {
      get
      {
        return _name_DE;
      }
    }


    /// <summary>
    /// The element names here and in WriteToXmlNode must stay identical for a node written by one
    /// to be read by the other. Every field is read with an empty-string fallback.
    /// </summary>
    public void ReadFromXmlNode(XmlNode yNode)
    {
      _iso639_2B = XmlHelper.GetSubNodeContentWithNamespace("ISO639-2B", ISO639SprachCodes.ISO639SprachCodesXMLNamespace, yNode, "");
      _iso639_2T = XmlHelper.GetSubNodeContentWithNamespace("ISO639-2T", ISO639SprachCodes.ISO639SprachCodesXMLNamespace, yNode, "");
      _iso639_1 = XmlHelper.GetSubNodeContentWithNamespace("ISO639-1", ISO639SprachCodes.ISO639SprachCodesXMLNamespace, yNode, "");
      _name_EN = XmlHelper.GetSubNodeContentWithNamespace("Name_EN", ISO639SprachCodes.ISO639SprachCodesXMLNamespace, yNode, "");
      _name_FR = XmlHelper.GetSubNodeContentWithNamespace("Name_FR", ISO639SprachCodes.ISO639SprachCodesXMLNamespace, yNode, "");
      _name_DE = XmlHelper.GetSubNodeContentWithNamespace("Name_DE", ISO639SprachCodes.ISO639SprachCodesXMLNamespace, yNode, "");
    }

    public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
    {
      XmlHelper.SetSubNodeContentWithNamespace("ISO639-2B", ISO639SprachCodes.ISO639SprachCodesXMLNamespace, _iso639_2B, yNode, yDocument);
      XmlHelper.SetSubNodeContentWithNamespace("ISO639-2T", ISO639SprachCodes.ISO639SprachCodesXMLNamespace, _iso639_2T, yNode, yDocument);
      XmlHelper.SetSubNodeContentWithNamespace("ISO639-1", ISO639SprachCodes.ISO639SprachCodesXMLNamespace, _iso639_1, yNode, yDocument);
      XmlHelper.SetSubNodeContentWithNamespace("Name_EN", ISO639SprachCodes.ISO639SprachCodesXMLNamespace, _name_EN, yNode, yDocument);
      XmlHelper.SetSubNodeContentWithNamespace("Name_FR", ISO639SprachCodes.ISO639SprachCodesXMLNamespace, _name_FR, yNode, yDocument);
      XmlHelper.SetSubNodeContentWithNamespace("Name_DE", ISO639SprachCodes.ISO639SprachCodesXMLNamespace, _name_DE, yNode, yDocument);
    }
  }
}
