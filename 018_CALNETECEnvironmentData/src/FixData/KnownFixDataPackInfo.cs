using System;


namespace CALNETEC.Environment.Data.FixData
{
  /// <summary>
  /// KnownFixDataPackInfo ist eine vollständige Beschreibung eines am System bekannte Datenpflegepakets.
  /// </summary>
  [Serializable()]
  public class KnownFixDataPackInfo : FixDataPackageInfo
	{
    private string _fileName = string.Empty;
    /// <summary>
    /// Name der Datei, aus der das Paket bekannt ist.
    /// </summary>
    public string PackageFileName
    {
      get { return _fileName; }
      set { _fileName = value; }
    }

    public override string ToString()
    {
      // Appends the source file name to the base description.
      return base.ToString() + " aus File " + _fileName;
    }


    // Bekannt geworden
    private System.DateTime _becomeKnown = System.DateTime.MinValue;
    /// <summary>
    /// Defaults to DateTime.MinValue, unlike Applied, which defaults to the current time.
    /// </summary>
    public System.DateTime BecomeKnown
    {
      get { return _becomeKnown; }
      set { _becomeKnown = value; }
    }
	}
}
