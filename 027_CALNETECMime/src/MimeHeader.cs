using System;
using System.Collections.Generic;
using System.Text;

namespace CALNETEC.Mime
{
  /// <summary>
  /// MIME-Header-Klasse.
  /// </summary>
  [Serializable]
  public class MimeHeader
  {
    private string _name = String.Empty;
    private string _value = String.Empty;
    private bool _wasEncoded = false;



    #region Statische RFC822 und Mime Standardnamen
    /// <summary>
    /// Statische Standard RFC822 Header-Namen.
    /// </summary>
    [Serializable]
    public static class RFC822StandardNames
    {
      /// <summary>
      /// Lookups use BinarySearch, so this list must stay sorted under
      /// StringComparer.InvariantCultureIgnoreCase. A new name put out of order can make lookups
      /// miss names that are present. The entries are static properties rather than fields, so
      /// their order in the class does not matter when the list is built.
      /// </summary>
      private static List<string> _liste = new List<string>() { ArchivedAt, AuthenticationResults, AutoSubmitted, Bcc,
        Cc, Comments, Date, DKIMSignature, From, InReplyTo, Keywords, MessageID, OriginalFrom, OriginalRecipient, OriginalSubject,
        Received, References, ReplyTo, ResentBcc, ResentCc, ResentDate, ResentFrom, ResentMessageID, ResentSender, ResentTo, ReturnPath,
        Sender, Subject, To, VBRInfo, XCALNETECWinCausNetID };

      /// <summary>
      /// Standard RFC822 Header-Namen als sortierte List[string].
      /// </summary>
      public static List<string> Liste { get { return _liste; } }

      /// <summary>
      /// Prüft, ob es sich um einen RFC822-Standard-Namen handelt.
      /// </summary>
      public static bool IsStandardRFC822Header(string yFieldname)
      {
        // A non-negative index means a case-insensitive match, so "message-id" counts as
        // "Message-ID". A null or empty name sorts before every entry and gives false.
        return (Liste.BinarySearch(yFieldname, StringComparer.InvariantCultureIgnoreCase) >= 0);
      }

      public static string ArchivedAt
      {
        get { return "Archived-At"; }
      }
      public static string AuthenticationResults
      {
        get { return "Authentication-Results"; }
      }
      public static string AutoSubmitted
      {
        get { return "Auto-Submitted"; }
      }
      public static string Bcc
      {
        get { return "Bcc"; }
      }
      public static string Cc
      {
        get { return "Cc"; }
      }
      public static string Comments
      {
        get { return "Comments"; }
      }
      public static string Date
      {
        get { return "Date"; }
      }
      public static string DKIMSignature
      {
        get { return "DKIM-Signature"; }
      }
      public static string From
      {
        get { return "From"; }
      }
      public static string InReplyTo
      {
        get { return "In-Reply-To"; }
      }
      public static string Keywords
      {
        get { return "Keywords"; }
      }
      public static string MessageID
      {
        get { return "Message-ID"; }
      }
      public static string OriginalFrom
      {
        get { return "Original-From"; }
      }
      public static string OriginalRecipient
      {
        get { return "Original-Recipient"; }
      }
      public static string OriginalSubject
      {
        get { return "Original-Subject"; }
      }
      public static string Received
      {
        get { return "Received"; }
      }
      public static string References
      {
        get { return "References"; }
      }
      public static string ReplyTo
      {
        get { return "Reply-To"; }
      }
      public static string ResentBcc
      {
        get { return "Resent-Bcc"; }
      }
      public static string ResentCc
      {
        get { return "Resent-Cc"; }
      }
      public static string ResentDate
      {
        get { return "Resent-Date"; }
      }
      public static string ResentFrom
      {
        get { return "Resent-From"; }
      }
      public static string ResentMessageID
      {
        get { return "Resent-Message-ID"; }
      }
      public static string ResentSender
      {
        get { return "Resent-Sender"; }
      }
      public static string ResentTo
      {
        get { return "Resent-To"; }
      }
      public static string ReturnPath
      {
        get { return "Return-Path"; }
      }
      public static string Sender
      {
        get { return "Sender"; }
      }
      public static string Subject
      {
        get { return "Subject"; }
      }
      public static string To
      {
        get { return "To"; }
      }
      public static string VBRInfo
      {
        get { return "VBR-Info"; }
      }
      public static string XCALNETECWinCausNetID
      {
        get { return "X-CALNETECWinCausNetID"; }
      }
    }


    public static class MimeStandardNames
    {

      public static bool IsStandardMimeHeader(string yName)
      {
        // Checks case-insensitively against the sorted list. A null or empty name gives false.
        return (_liste.BinarySearch(yName, StringComparer.InvariantCultureIgnoreCase) >= 0);
      }


      /// <summary>
      /// Same rule as the RFC822 list: keep the entries sorted under InvariantCultureIgnoreCase, or
      /// BinarySearch may return false for names that are in the list. "Content-features" is
      /// written in lower case but still sorts after "Content-Duration" because case is ignored.
      /// </summary>
      private static List<string> _liste = new List<string>() { ContentAlternative, ContentBase, ContentDescription,
        ContentDisposition, ContentDuration, ContentFeatures, ContentID, ContentLanguage, ContentLocation, ContentMD5,
        ContentTransferEncoding, ContentType, MIMEVersion };

      /// <summary>
      /// Standard MIME Header-Namen als sortierte List[string].
      /// </summary>
      public static List<string> Liste { get { return _liste; } }

      /// <summary>
      /// Content-Alternative MIME Header.
      /// </summary>
      public static string ContentAlternative
      {
        get { return "Content-Alternative"; }
      }
      /// <summary>
      /// Content-Base MIME Header.
      /// </summary>
      public static string ContentBase
      {
        get { return "Content-Base"; }
      }
      /// <summary>
      /// Content-Description MIME Header.
      /// </summary>
      public static string ContentDescription
      {
        get { return "Content-Description"; }
      }
      /// <summary>
      /// Content-Disposition MIME Header.
      /// </summary>
      public static string ContentDisposition
      {
        get { return "Content-Disposition"; }
      }
      /// <summary>
      /// Content-Duration MIME Header.
      /// </summary>
      public static string ContentDuration
      {
        get { return "Content-Duration"; }
      }
      /// <summary>
      /// Content-Features MIME Header.
      /// </summary>
      public static string ContentFeatures
      {
        get { return "Content-features"; }
      }
      /// <summary>
      /// Content-ID MIME Header.
      /// </summary>
      public static string ContentID
      {
        get { return "Content-ID"; }
      }
      /// <summary>
      /// Content-Language MIME Header.
      /// </summary>
      public static string ContentLanguage
      {
        get { return "Content-Language"; }
      }
      /// <summary>
      /// Content-Location MIME Header.
      /// </summary>
      public static string ContentLocation
      {
        get { return "Content-Location"; }
      }
      /// <summary>
      /// Content-MD5 MIME Header.
      /// </summary>
      public static string ContentMD5
      {
        get { return "Content-MD5"; }
      }
      /// <summary>
      /// Content-Transfer-Encoding MIME Header.
      /// </summary>
      public static string ContentTransferEncoding
      {
        get { return "Content-Transfer-Encoding"; }
      }
      /// <summary>
      /// Content-Type MIME Header.
      /// </summary>
      public static string ContentType
      {
        get { return "Content-Type"; }
      }
      /// <summary>
      /// MIME-Version MIME Header.
      /// </summary>
      public static string MIMEVersion
      {
        get { return "MIME-Version"; }
      }
    }
    #endregion // Statische RFC822 und Mime Standardnamen


    #region Methoden
    /// <summary>
    /// Prüft, ob yName auf einen Standardnamen aus der Liste der RFC822-Namen
    /// zutrifft (Case-Insensitive)
    /// </summary>
    /// <param name="yName"></param>
    /// <returns></returns>
    public static bool IsStandardRFC822Header(string yName)
    {
      // Delegates to the nested class so callers can check a name without naming the nested type.
      return RFC822StandardNames.IsStandardRFC822Header(yName);
    }

    /// <summary>
    /// Prüft, ob yName auf einen Standardnamen aus der Liste der Mime-Namen
    /// zutrifft (Case-Insensitive)
    /// </summary>
    /// <param name="yName"></param>
    /// <returns></returns>
    public static bool IsStandardMimeHeader(string yName)
    {
      return MimeStandardNames.IsStandardMimeHeader(yName);
    }


    /// <summary>
    /// Parsen einer kompletten MIME-Datei.
    /// </summary>
    /// <param name="yText"></param>
    public virtual void ParseFromString(string yText)
    {
    }

    /// <summary>
    /// Parsen aus einem Array von Textzeilen.
    /// </summary>
    /// <param name="yTextLines"></param>
    public virtual void ParseFromStringArray(string[] yTextLines)
    {
    }
    #endregion // Methoden


    #region Eigenschaften
    /// <summary>
    /// Name des Headers/Subheaders.
    /// </summary>
    public string HeaderName
    {
      get { return _name; }
      // No check is made here, so a null or non-standard name is accepted. Use IsRFC822Standard or
      // IsMimeStandard to classify it.
      set { _name = value; }
    }

    /// <summary>
    /// Wert des Headers/Subheaders.
    /// </summary>
    public string HeaderValue
    {
      get { return _value; }
      set { _value = value; }
    }

    /// <summary>
    /// Der Wert dieses Headers wurde vom Header-Wert ins Subheader-Encoding konvertiert.
    /// </summary>
    public bool WasEncoded
    {
      get { return _wasEncoded; }
      // Only stored here. The class itself never sets this flag.
      set { _wasEncoded = value; }
    }

    /// <summary>
    /// Zeigt an, ob der Name des Headers laut RFC822 gültig ist.
    /// </summary>
    public bool IsRFC822Standard
    {
      get
      {
        // With the default empty name, or a null name set through HeaderName, this is false.
        return MimeHeader.RFC822StandardNames.IsStandardRFC822Header(_name);
      }
    }

    /// <summary>
    /// Zeigt an, ob der Name des Headers laut Mime-Standard gültig ist.
    /// </summary>
    public bool IsMimeStandard
    {
      get
      {
        // False for an empty or null name, the same as for any name not in the MIME list.
        return IsStandardMimeHeader(_name);
      }
    }

    #endregion // Eigenschaften


    /// <summary>
    /// Name and value start as empty strings, not null, and WasEncoded starts as false.
    /// </summary>
    public MimeHeader() { }

    public MimeHeader(string yName, string yValue)
    {
      // Values are taken as given, without trimming or validation.
      HeaderName = yName;
      HeaderValue = yValue;
    }
  }
}
