using System;

using CALNETEC.Common;
using CALNETEC.Common.SQL;
using CALNETEC.Infos;


namespace CALNETEC.Environment.Data.FixData
{
  /// <summary>
  /// FixDataPackageInfo enthält die Info-Daten zu einer Datenpflegedatei
  /// </summary>
  [Serializable()]
  public class FixDataPackageInfo
	{
    /// <summary>
    /// Die Partition der Anwendung, für die die Datenpflege vorgesehen ist (CALNETEC usw.)
    /// </summary>
    private PunctatedFixDataPartitionName _partitionName = new PunctatedFixDataPartitionName();
    /// <summary>
    /// Read-only and never null; change the partition through Name or NameParts.
    /// </summary>
    public PunctatedFixDataPartitionName PartitionName
    {
      get { return _partitionName; }
    }

    /// <summary>
    /// Die Versionsnummer liegt in Form eines Version-Objekts vor.
    /// </summary>
    private Version _version = new Version();
    /// <summary>
    /// The default Version() is 0.0, with Build and Revision undefined.
    /// </summary>
    public Version Version
    {
      get { return _version; }
      set { _version = value; }
    }

    /// <summary>
    /// die Installationseinheit besteht aus einer Kultur und einer WaehrungsLKZ (EUR-View, USD-View...)
    /// </summary>
    private string _applicationCulture = string.Empty;
    public string ApplicationCulture
    {
      get { return _applicationCulture; }
      set { _applicationCulture = value; }
    }

    public override string ToString()
    {
      return string.Format("{0}({1} {2})", this.PartitionName, this.ApplicationCulture, this.Version);
    }

    /// <summary>
    /// Den betroffenen Tabellen werden als eine Reihe von Wörtern in Anführungszeichen, getrennt durch ein Komma
    /// abgespeichert. Der Inhalt wird jedoch hier zur einfacheren Handhabung in einem Array gespeichert.
    /// </summary>
    private string[] _affectedTableNames = new string[0];
    /// <summary>
    /// Stores and returns the array reference without copying or null check, so callers share one
    /// array.
    /// </summary>
    public string[] AffectedTableNames
    {
      get { return _affectedTableNames;  }
      set  { _affectedTableNames = value; }
    }

    public void Import(FixDataPackageInfo yOtherInfo)
    {
      this.PartitionName.Name = yOtherInfo.PartitionName.Name;
      // Throws NullReferenceException if the other info's Version is null. The string round trip
      // keeps the same number of version components.
      this.Version = new Version(yOtherInfo.Version.ToString());
      this.ApplicationCulture = yOtherInfo.ApplicationCulture;
      // The array is shared with the other info, so element changes show in both.
      this.AffectedTableNames = yOtherInfo.AffectedTableNames;
    }
	}
}
