using System;

namespace CALNETEC.Environment.Data.FixData
{
  /// <summary>
  /// AppliedFixDataPackInfo ist eine vollständige Beschreibung eines ins Datenbanksystem eingespielten Datenpflegepakets.
  /// </summary>
  [Serializable()]
  public class AppliedFixDataPackInfo : FixDataPackageInfo
	{
    /// <summary>
    /// Zeitpunkt der Installation des Pakets im Produktivsystem
    /// </summary>
    private DateTime _applied = DateTime.Now;
    /// <summary>
    /// Defaults to DateTime.Now (local time) at construction, so an instance that is never assigned
    /// reports the moment it was created.
    /// </summary>
    public DateTime Applied
    {
      get { return _applied; }
      set { _applied = value; }
    }

    /// <summary>
    /// Datenbanksession, unter der das Paket ins Datenbanksystem eingespielt wurde
    /// </summary>
    private Guid _appliingSession = Guid.Empty;
    public Guid AppliingSession
    {
      get { return _appliingSession; }
      set { _appliingSession = value; }
    }

    /// <summary>
    /// DBUniqueName der aktualisierten Datenbank
    /// </summary>
    private string _dbUniqueName = string.Empty;
    public string DbUniqueName
    {
      get { return _dbUniqueName; }
      set { _dbUniqueName = value; }
    }

    public override string ToString()
    {
      // Base text followed by the local short date and long time, the session Guid and the
      // database name, e.g. "... applied <date> <time> by Session <guid> in DB <name>".
      return base.ToString() + " applied " + _applied.ToShortDateString() + " " + _applied.ToLongTimeString() + " by Session " + _appliingSession.ToString() + " in DB " + _dbUniqueName;
    }
	}

  /// <summary>
  /// AppliedFixDataPackInfoCollection ist eine Auflistung von AppliedFixDataPackInfo-Objekten
  /// </summary>
   [Serializable()]
  public class AppliedFixDataPackInfoCollection : FixDataPackageInfoCollection 
  {
    /// <summary>
    /// The base Add(FixDataPackageInfo) stays callable, so the list can still hold entries of other
    /// info types.
    /// </summary>
    public int Add(AppliedFixDataPackInfo yPackInfo)
    {
      return base.Add(yPackInfo);
    }

    /// <summary>
    /// Returns null both when nothing matches and when the first case-insensitive match is not an
    /// AppliedFixDataPackInfo; later entries are not searched.
    /// </summary>
    public new AppliedFixDataPackInfo this[string yPartitionName]
    {
      get
      {
        object o = base[yPartitionName];

        if (o is AppliedFixDataPackInfo)
          return (AppliedFixDataPackInfo)o;
        else
          return null;
      }
    }	
	}

}
