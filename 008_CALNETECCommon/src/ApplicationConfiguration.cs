/*
 * Reads typed values from the appSettings section and writes them back to the application's
 * .config file. Reads go through ConfigurationManager.AppSettings: the key is matched without
 * regard to case, and the caller's default is used when the key is missing or its text does not
 * parse. Writes take a different path. They reload the config XML into an
 * ApplicationConfigurationFile, replace or append the entry in its
 * ApplicationConfigurationFileEntryCollection, and write the appSettings node back into the same
 * file. The nested types model the clear, add and remove elements of appSettings in document
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

#region Using Directives
using System.Reflection;
using System.Configuration;

using CALNETEC.Common;

#endregion

namespace CALNETEC.Common
{
  /// <summary>
  /// Lesen und Schreiben von Einstellungen aus dem Abschnitt appSettings der Anwendungskonfiguration.
  /// </summary>
  public class ApplicationConfiguration
  {
    #region Private Fields
    /// <summary>
    /// The single shared instance, created on the first read of Configuration. The constructor is
    /// private, so that property is the only way to obtain an instance.
    /// </summary>
    private static ApplicationConfiguration _configuration = null;
    /// <summary>
    /// Holds the parsed entries of the .config file, filled on the first AppConfigFile access.
    /// SetConfigurationString reloads it from disk before every write.
    /// </summary>
    private ApplicationConfigurationFile _appConfigFile = null;
    #endregion

    #region Properties
    public static ApplicationConfiguration Configuration
    {
      get
      {
        if (_configuration == null)
        {
          _configuration = new ApplicationConfiguration();
        }
        return _configuration;
      }
    }

    private ApplicationConfiguration()
    { }

    /// <summary>
    /// Pfad der .config-Datei, die zur aktuellen Anwendung gehört.
    /// </summary>
    public string AppConfigFilePath
    {
      get
      {
        // The entry assembly's file path with ".config" appended, e.g. "Tool.exe" becomes
        // "Tool.exe.config".
        return System.Reflection.Assembly.GetEntryAssembly().Location + ".config";
      }
    }

    /// <summary>
    /// Zugriff auf den Configurationcontent aus der Datei.
    /// Der Inhalt wird beim ersten Zugriff aus der Datei gelesen und danach zwischengespeichert.
    /// </summary>
    public ApplicationConfigurationFile AppConfigFile
    {
      get
      {
        // The file is read once and then kept; later edits to the file on disk are seen only
        // once a Set reads it again.
        if (_appConfigFile == null)
        {
          _appConfigFile = new ApplicationConfigurationFile(AppConfigFilePath);
        }
        return _appConfigFile;
      }
    }
    #endregion

    #region Indizierer
    /// <summary>
    /// Returns the stored text unchanged and the default only when no key matches. Unlike the typed
    /// indexers there is no try/catch here, so a null name throws out of the Trim call in
    /// GetCorrectConfigKey.
    /// </summary>
    public string this[string yName, string yDefaultWert]
    {
      get
      {
        return GetConfigurationString(yName, yDefaultWert);
      }
    }

    /// <summary>
    /// The default is turned into invariant text so that a missing key goes through the same parse
    /// as a stored value. Example: key absent, default 30, gives "30" and then 30. Text such as
    /// "12.5" or "abc", or any exception inside the try, returns the default.
    /// </summary>
    public Int64 this[string yName, Int64 yDefaultWert]
    {
      get
      {
        Int64 result = yDefaultWert;
        try
        {
          string a = yDefaultWert.ToString(CultureInfo.InvariantCulture);
          result = Int64.Parse(GetConfigurationString(yName, a), CultureInfo.InvariantCulture);
        }
        catch
        { }
        return result;
      }
    }

    /// <summary>
    /// Parsing uses the invariant culture, so "2.5" reads as 2.5 on any machine. A stored "2,5"
    /// reads as 25, because Double.Parse allows the comma as a group separator.
    /// </summary>
    public Double this[string yName, Double yDefaultWert]
    {
      get
      {
        Double result = yDefaultWert;
        try
        {
          string a = yDefaultWert.ToString(CultureInfo.InvariantCulture);
          result = Double.Parse(GetConfigurationString(yName, a), CultureInfo.InvariantCulture);
        }
        catch
        { }
        return result;
      }
    }

    /// <summary>
    /// Any form the Guid string constructor accepts, for example with braces or without hyphens, is
    /// read from the file; anything else returns the default.
    /// </summary>
    public Guid this[string yName, Guid yDefaultWert]
    {
      get
      {
        Guid result = yDefaultWert;
        try
        {
          // The "D" format gives the hyphenated form, which the Guid constructor reads back.
          string a = yDefaultWert.ToString("D");
          string aValue = GetConfigurationString(yName, a);
          result = new Guid(aValue);
        }
        catch
        { }
        return result;
      }
    }

    /// <summary>
    /// Boolean.Parse accepts "true" or "false" in any case, with surrounding whitespace. Values
    /// such as "1" or "yes" fall back to the default.
    /// </summary>
    public Boolean this[string yName, Boolean yDefaultWert]
    {
      get
      {
        Boolean result = yDefaultWert;
        try
        {
          string a = yDefaultWert.ToString();
          result = Boolean.Parse(GetConfigurationString(yName, a));
        }
        catch{}
        return result;
      }
    }

    /// <summary>
    /// The invariant "G" pattern puts the month before the day and has no fractions of a second.
    /// Even when the key is missing, the default goes through this text, so its milliseconds are
    /// lost.
    /// </summary>
    public DateTime this[string yName, DateTime yDefaultWert]
    {
      get
      {
        DateTime result = yDefaultWert;
        try
        {
          string a = yDefaultWert.ToString("G", CultureInfo.InvariantCulture);
          result = DateTime.Parse(GetConfigurationString(yName, a), CultureInfo.InvariantCulture);
        }
        catch
        { }
        return result;
      }
    }

    /// <summary>
    /// TimeSpan.ToString gives the constant form such as "00:05:00", which TimeSpan.Parse reads
    /// back. A value like "5" parses as five days.
    /// </summary>
    public TimeSpan this[string yName, TimeSpan yDefaultWert]
    {
      get
      {
        TimeSpan result = yDefaultWert;
        try
        {
          string a = yDefaultWert.ToString();
          result = TimeSpan.Parse(GetConfigurationString(yName, a));
        }
        catch
        { }
        return result;
      }
    }
    #endregion

    #region Set Für Indizierer
    /// <summary>
    /// Each overload formats the value as the matching indexer formats its default, so the stored
    /// text is parsed by the same rules when read.
    /// </summary>
    public void Set(string yName, string yWert)
    {
      SetConfigurationString(yName, yWert);
    }
    public void Set(string yName, Int64 yWert)
    {
      SetConfigurationString(yName, yWert.ToString(CultureInfo.InvariantCulture));
    }
    public void Set(string yName, Double yWert)
    {
      SetConfigurationString(yName, yWert.ToString(CultureInfo.InvariantCulture));
    }
    public void Set(string yName, Guid yWert)
    {
      SetConfigurationString(yName, yWert.ToString("D"));
    }
    public void Set(string yName, Boolean yWert)
    {
      SetConfigurationString(yName, yWert.ToString());
    }
    public void Set(string yName, DateTime yWert)
    {
      SetConfigurationString(yName, yWert.ToString("G", CultureInfo.InvariantCulture));
    }
    public void Set(string yName, TimeSpan yWert)
    {
      SetConfigurationString(yName, yWert.ToString());
    }
    #endregion

    #region private Methods

    #region configuration reading functions
    /// <summary>
    /// Trims the requested name and upper-cases it invariantly, then returns the spelling of the
    /// first key in ConfigurationManager.AppSettings whose upper-case form is equal. Example: "
    /// loglevel " finds "LogLevel". It returns "" when nothing matches. Only the loaded
    /// configuration is searched, not the file on disk.
    /// </summary>
    private string GetCorrectConfigKey(string yKeyCaseInsensitive)
    {
      string uppKey = yKeyCaseInsensitive.Trim().ToUpperInvariant();
      string result = "";
      foreach (string appKey in ConfigurationManager.AppSettings.AllKeys)
      {
        if (appKey.ToUpperInvariant() == uppKey)
        {
          result = appKey;
          break;
        }
      }
      return result;
    }

    private string GetConfigurationString(string yName, string yDefault)
    {
      string result = yDefault;
      string realkey = GetCorrectConfigKey(yName);
      // An empty result from GetCorrectConfigKey means the key is absent, so the caller's default
      // stays.
      if (realkey != string.Empty)
      {
        result = ConfigurationManager.AppSettings[realkey];
      }
      return result;
    }

    /// <summary>
    /// Reuses the existing key spelling when the loaded configuration has one, so Set("loglevel",
    /// "3") writes key "LogLevel". If no key matches, the name is written exactly as passed.
    /// </summary>
    private void SetConfigurationString(string yName, string yWert)
    {
      string realkey = GetCorrectConfigKey(yName);
      if (realkey == string.Empty)
      {
        realkey = yName;
      }
      ApplicationConfigurationFileEntry anEntry = new ApplicationConfigurationFileEntry();
      anEntry.Key = realkey;
      anEntry.Value = yWert;
      // Reloading before adding makes the save start from the current file contents. If the load
      // fails, the previously cached entries stay and are the ones written.
      AppConfigFile.ReadFrom(AppConfigFilePath);
      // Add drops any entry with the same key, compared without case, and appends the new one, so
      // the key moves to the end of appSettings.
      AppConfigFile.Entries.Add(anEntry);
      AppConfigFile.SaveTo(AppConfigFilePath);
    }
    #endregion

    #endregion

    #region Structs
    public class ApplicationConfigurationFileEntry
    {
      /// <summary>
      /// A new entry defaults to an add element with empty key and value.
      /// </summary>
      private ApplicationConfigurationFileEntryType _type = ApplicationConfigurationFileEntryType.Add;
      private string _key = "";
      private string _value = "";

      public ApplicationConfigurationFileEntry()
      {}

      public ApplicationConfigurationFileEntryType Type { get {return this._type;} set{this._type = value;}}
      public string Key {get{return this._key;} set{this._key = value;}}
      public string Value {get{return this._value;} set{this._value = value;}}
    }

    /// <summary>
    /// Keeps the appSettings elements in document order with at most one entry per key. Order
    /// matters because SaveTo writes the elements back in list order.
    /// </summary>
    public class ApplicationConfigurationFileEntryCollection : CollectionBase
    {
      /// <summary>
      /// Hinzufügen eines Eintrages zur Liste. Existiert in der Liste schon ein Eintrag mit dem selben Schlüssel, dann wird der Eintrag überschrieben.
      /// </summary>
      public void Add(ApplicationConfigurationFileEntry yEntry)
      {
        // Only the first clear entry is kept; later clear entries are dropped without notice.
        if (yEntry.Type == ApplicationConfigurationFileEntryType.Clear)
        {
          if (this.ClearEntry == null)
          {
            this.List.Add(yEntry);
          }
        }
        else
        {
          // The lookup matches keys whatever the entry type. Reading "add A" followed by "remove
          // A" therefore leaves only the remove entry, placed last.
          ApplicationConfigurationFileEntry anEntry = this[yEntry.Key];
          if (anEntry != null)
          {
            this.List.Remove(anEntry);
          }
          this.List.Add(yEntry);
        }
      }

      /// <summary>
      /// Entfernt den ersten Eintrag mit dem angegebenen Schlüssel aus der Liste.
      /// </summary>
      public void RemoveEntry(string yKey)
      {
        ApplicationConfigurationFileEntry anEntry = this[yKey];
        if (anEntry != null)
        {
          this.List.Remove(anEntry);
        }
      }

      public void RemoveClearEntry()
      {
        ApplicationConfigurationFileEntry anEntry = this.ClearEntry;
        if (anEntry != null)
        {
          this.List.Remove(anEntry);
        }
      }

      /// <summary>
      /// Returns the first entry whose key matches without regard to case, or null. Clear entries
      /// carry the key "".
      /// </summary>
      public ApplicationConfigurationFileEntry this[String yKey]
      {
        get
        {
          ApplicationConfigurationFileEntry result = null;
          foreach (ApplicationConfigurationFileEntry anEntry in this)
          {
            //Groß-/Kleinschreibung ignorieren
            if (anEntry.Key.ToUpperInvariant() == yKey.ToUpperInvariant())
            {
              result = anEntry;
              break;
            }
          }
          return result;
        }
      }

      /// <summary>
      /// der erste Clear-Eintrag in der Liste bzw null (es könnte > 1 geben, ist aber nicht standardmäßig)!
      /// </summary>
      public ApplicationConfigurationFileEntry ClearEntry
      {
        get
        {
          ApplicationConfigurationFileEntry result = null;
          foreach (ApplicationConfigurationFileEntry anEntry in this.List)
          {
            if (anEntry.Type == ApplicationConfigurationFileEntryType.Clear)
            {
              result = anEntry;
              break;
            }
          }
          return result;
        }
      }
    }

    /// <summary>
    /// Enthält die Einträge des Abschnitts appSettings einer Konfigurationsdatei.
    /// </summary>
    public class ApplicationConfigurationFile
    {
      /// <summary>
      /// Created with the object and never replaced; ReadFrom clears and refills this same
      /// collection.
      /// </summary>
      private ApplicationConfigurationFileEntryCollection _entries = new ApplicationConfigurationFileEntryCollection();

      /// <summary>
      /// Dateiname der Anwendungskonfiguration (AssemblyName.exe.config).
      /// </summary>
      public ApplicationConfigurationFile(string yFilePath)
      {
        // Loads the file immediately. A file that cannot be read leaves the collection empty.
        this.ReadFrom(yFilePath);
      }

      public ApplicationConfigurationFile()
      { }

      /// <summary>
      /// Exceptions from loading are swallowed. The entries are cleared only after the XML has
      /// loaded, so a failed load keeps whatever the collection held before.
      /// </summary>
      public void ReadFrom(string yFilePath)
      {
        try
        {
          XmlDocument theDocument = new XmlDocument();
          theDocument.Load(yFilePath);
          this.ReadFrom(theDocument);
        }
        catch
        { }
      }

      public void ReadFrom(XmlDocument yDocument)
      {
        try
        {
          // Entries are cleared before parsing, so an exception part way through leaves only the
          // entries read up to that point.
          this.Entries.Clear();
          XmlNode rootNode = XmlHelper.GetSubNode("configuration", yDocument);
          XmlNode settingsNode = null;
          // Without a configuration element, appSettings is looked for directly under the
          // document.
          if (rootNode == null)
          {
            rootNode = yDocument;
          }
          if (rootNode != null)
          {
            settingsNode = XmlHelper.GetSubNode("appSettings", rootNode);
          }
          if (settingsNode != null)
          {
            foreach (XmlNode aNode in settingsNode.ChildNodes)
            {
              string aKey = XmlHelper.GetAttributeValue("key", "", aNode);
              string aValue = XmlHelper.GetAttributeValue("value", "", aNode);
              // Add and remove elements with an empty key are skipped. Comments, whitespace and
              // unknown elements are ignored.
              if (aNode.LocalName == "add" && aKey != string.Empty)
              {
                ApplicationConfigurationFileEntry aFileEntry = new ApplicationConfigurationFileEntry();
                aFileEntry.Type = ApplicationConfigurationFileEntryType.Add;
                aFileEntry.Key = aKey;
                aFileEntry.Value = aValue;
                this.Entries.Add(aFileEntry);
              }
              else if (aNode.LocalName == "remove" && aKey != string.Empty)
              {
                ApplicationConfigurationFileEntry aFileEntry = new ApplicationConfigurationFileEntry();
                aFileEntry.Type = ApplicationConfigurationFileEntryType.Remove;
                aFileEntry.Key = aKey;
                aFileEntry.Value = "";
                this.Entries.Add(aFileEntry);
              }
              else if (aNode.LocalName == "clear")
              {
                ApplicationConfigurationFileEntry aFileEntry = new ApplicationConfigurationFileEntry();
                aFileEntry.Type = ApplicationConfigurationFileEntryType.Clear;
                aFileEntry.Key = "";
                aFileEntry.Value = "";
                this.Entries.Add(aFileEntry);
              }
            }
          }
        }
        catch
        {}
      }

      /// <summary>
      /// When the file does not exist, a new document is built and saved, holding only
      /// configuration and appSettings.
      /// </summary>
      public void SaveTo(string yFilePath)
      {
        try
        {
          XmlDocument theDocument = new XmlDocument();
          if (System.IO.File.Exists(yFilePath))
          {
            theDocument.Load(yFilePath);
          }
          this.SaveTo(theDocument);
          // SaveTo updates the existing document, so other sections of the file are kept. Read
          // and write errors are swallowed.
          theDocument.Save(yFilePath);
        }
        catch
        {}
      }

      /// <summary>
      /// Creates the configuration and appSettings nodes when absent, clears the children of
      /// appSettings, then writes one element per entry in list order. Remove elements get only a
      /// key attribute and clear elements get none.
      /// </summary>
      public void SaveTo(XmlDocument yDocument)
      {
        XmlNode rootNode = XmlHelper.EnsureSubNode("configuration", yDocument, yDocument);
        XmlNode settingsNode = XmlHelper.EnsureSubNode("appSettings", rootNode, yDocument);
        XmlHelper.ClearChildNodes(settingsNode);
        XmlNode aNewNode = null;
        foreach (ApplicationConfigurationFileEntry anEntry in this.Entries)
        {
          switch (anEntry.Type)
          {
            case ApplicationConfigurationFileEntryType.Add:
              {
                aNewNode = yDocument.CreateElement("add");
                XmlHelper.SetAttributeValue("key", anEntry.Key, aNewNode, yDocument);
                XmlHelper.SetAttributeValue("value", anEntry.Value, aNewNode, yDocument);
                settingsNode.AppendChild(aNewNode);
                break;
              }
            case ApplicationConfigurationFileEntryType.Remove:
              {
                aNewNode = yDocument.CreateElement("remove");
                XmlHelper.SetAttributeValue("key", anEntry.Key, aNewNode, yDocument);
                settingsNode.AppendChild(aNewNode);
                break;
              }
            case ApplicationConfigurationFileEntryType.Clear:
              {
                aNewNode = yDocument.CreateElement("clear");
                settingsNode.AppendChild(aNewNode);
                break;
              }
          }
        }
      }

      public ApplicationConfigurationFileEntryCollection Entries {get {return this._entries;}}
    }

    public enum ApplicationConfigurationFileEntryType
    {
      Clear,
      Add,
      Remove
    }
    #endregion
  }
}
