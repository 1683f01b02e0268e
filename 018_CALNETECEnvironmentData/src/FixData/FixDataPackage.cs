using System;
using System.Collections;

using CALNETEC.Common;
using CALNETEC.Common.Packaging;
using CALNETEC.Common.SQL;
using CALNETEC.Infos;


namespace CALNETEC.Environment.Data.FixData
{
  /// <summary>
  /// Eine Datenpflege wird auf dem Repräsentationssystem und auf dem Produktivsysten erstellt. Die Datenpflege selbst 
  /// wird als ein Paket in einem XML-Format gespeichert. Die zu pflegenden Tabellen werden mit dem aktuellen, definierten Inhalt in das XML-
  /// Dokument eingetragen. Neben den Daten werden auch einige Informationen über Pflege in das Paket aufgenommen. 
  /// Dazu zählen neben der Partition. die Versionsnummer, die Länderversion, aber auch die von einer Pflege betroffenen Tabellen.
  /// Die Länderversion kann beispielsweise sein: "de-DE/EUR", "en-US/USD", aber auch "multi/EUR".
  /// </summary>
  [Serializable()]
  public class FixDataPackage : FilePackage
  {
    /// <summary>
    /// Every new package starts in the partition "CALNETEC" until PartitionName is assigned.
    /// </summary>
    public FixDataPackage()
    {
      Settings["PartitionName"] = "CALNETEC";
    }

    /// <summary>
    /// Die Versionsnummer liegt in Form eines Version-Objekts vor. Wird diese Eigenschaft gesetzt, werden intern
    /// die Werte für Major, Minor, Build und Revision gesetzt.
    /// </summary>
    public Version PackageVersion
    {
      get
      {
        // Missing settings read as 0, so an unset package reports 0.0.0.0. Convert.ToInt32 throws
        // OverflowException for stored values outside the int range.
        int vMajor = Convert.ToInt32(Settings["VersionMajor", 0L]);
        int vMinor = Convert.ToInt32(Settings["VersionMinor", 0L]);
        int vBuild = Convert.ToInt32(Settings["VersionBuild", 0L]);
        int vRevision = Convert.ToInt32(Settings["VersionRevision", 0L]);

        return new Version(vMajor, vMinor, vBuild, vRevision);
      }
      set
      {
        // Assign a Version with all four components. An unset Build or Revision is -1; it is
        // stored as is, and the getter's four-argument Version constructor rejects negative parts.
        Settings["VersionMajor"] = (long)value.Major;
        Settings["VersionMinor"] = (long)value.Minor;
        Settings["VersionBuild"] = (long)value.Build;
        Settings["VersionRevision"] = (long)value.Revision;
      }
    }

    /// <summary>
    /// Die Partition der Anwendung, für die die Datenpflege vorgesehen ist
    /// </summary>
    public string PartitionName
    {
      get { return (string)Settings["PartitionName", ""]; }
      set { Settings["PartitionName"] = value; }
    }

    public string ApplicationCulture
    {
      get { return (string)Settings["ApplicationCulture", ""]; }
      set { Settings["ApplicationCulture"] = value; }
    }

    // Den betroffenen Tabellen werden als eine Reihe von Wörtern, getrennt durch ein Komma abgespeichert.
    // Die Property stellt einen String-Array zur Verfügung, in dem der Tabelleninhalt geschrieben werden kann. 
    public string[] AffectedTableNames
    {
      get
      {
        // A missing setting reads as an empty string, which yields an empty array.
        string affectedTableNames = (string)Settings["AffectedTableNames", ""];

        ArrayList nameList = new ArrayList();
        foreach (string name in CommaSeparated.ParseList(affectedTableNames))
        {
          // Blank entries are dropped and the rest are trimmed. For example, parsed entries " A",
          // " ", "B " give {"A", "B"}, so surrounding blanks do not survive a write and read back.
          if (!StringHelpers.IsNullOrEmptyTrimmed(name))
          {
            nameList.Add(name.Trim());
          }
        }

        return (string[])nameList.ToArray(typeof(string));
      }
      set
      {
        // Stored only as the single comma-list string; the array itself is not kept.
        string affectedTableNames = CommaSeparated.GetList(value);
        Settings["AffectedTableNames"] = affectedTableNames;
      }
    }

    /// <summary>
    /// Die Methode packt einen Info-Datensatz aus der geöffneten FilePackage-Datei aus.
    /// </summary>
    /// <returns> Den Info-Datensatz </returns>
    public FixDataPackageInfo GetPackageInfo()
    {
      // PartitionName on the info has no setter, so the name is copied through Name. The table
      // array comes fresh from the getter and shares nothing with Settings.
      FixDataPackageInfo result = new FixDataPackageInfo();

      result.ApplicationCulture = this.ApplicationCulture;
      result.PartitionName.Name = this.PartitionName;
      result.Version = this.PackageVersion;
      result.AffectedTableNames = this.AffectedTableNames;

      return result;
    }
	}
}
