using System;

namespace CALNETEC.Environment.Data.UpdatePackages
{
	/// <summary>
	/// Hält Informationen von einem Update-Pacet 
	/// </summary>
	[Serializable]
	public class UpdatePackageInfo
	{
		#region Private Member
		/// <summary>
		/// All counts start at zero. Nothing in this class keeps them from being set negative.
		/// </summary>
		private int					_anzahlUPFFiles						= 0;
		private int					_anzahlFDPFiles						= 0;
		private int					_anzahlCCFFiles						= 0;
		private int					_anzahlUCFFiles						= 0;
		private string				_name						 = string.Empty;
		/// <summary>
		/// Starts at version 0.0, so ToString and Import work before any version is set.
		/// </summary>
		private Version				_updatePackageVersion		 = new Version();
		private string				_beschreibung = string.Empty;
		private Guid                _applicationID = Guid.Empty;
		#endregion Private Member

		/// <summary>
		/// Standard-Konstruktor 
		/// </summary>
		public UpdatePackageInfo()
		{
		}

		#region Properties		
		///<summary>Die Version des Updatepakets</summary>
		public Version UpdatePackageVersion {
			get{ return _updatePackageVersion; }
			set{ _updatePackageVersion = value; }
		}
		#endregion

		/// <summary>
		/// Stellt das Objekt als besser leserlichen string da 
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// For example, PackageName "Basis" with version 2.1 gives "Basis(2.1)".
			return string.Format("{0}({1})", PackageName, UpdatePackageVersion);
		}


		/// <summary>
		/// Einfügen der Daten des gegebenen PackageInfo-Objektes
		/// Achtung, es wird kein String-Verweis kopiert.
		/// </summary>
		/// <param name="yOtherInfo"></param>
		public void Import(UpdatePackageInfo yOtherInfo)
		{
			// Alle Referenzen aufbrechen
			_name = string.Copy(yOtherInfo._name);
			// Rebuilds the version from its string form, so the copy never shares the source's
			// Version object. A null source version throws here.
			_updatePackageVersion = new Version(yOtherInfo._updatePackageVersion.ToString());
			_anzahlCCFFiles = yOtherInfo._anzahlCCFFiles;
			_anzahlFDPFiles = yOtherInfo._anzahlFDPFiles;
			_anzahlUCFFiles = yOtherInfo._anzahlUCFFiles;
			_anzahlUPFFiles = yOtherInfo._anzahlUPFFiles;
			// Like the name above, string.Copy throws ArgumentNullException if the source value
			// was set to null.
			_beschreibung = string.Copy(yOtherInfo._beschreibung);
		}
		
 
		#region Properties
		
		///<summary>Anzahl von Dateien mit der Endung UPF im Updatepaket</summary>
		public int AnzahlUpdatePoolFiles {
			get{ return _anzahlUPFFiles; }
			set{ _anzahlUPFFiles = value; }
		}

		///<summary>Anzahl von FDP-Dateien (Daten-Pakete) im Updatepaket</summary>
		public int AnzahlFixDataPackageFiles {
			get{ return _anzahlFDPFiles; }
			set{ _anzahlFDPFiles = value; }
		}

		///<summary>Anzahl von CCF-Dateien (DataSet) im Updatepaket</summary>
		public int AnzahlCoreConfigFiles {
			get{ return _anzahlCCFFiles; }
			set{ _anzahlCCFFiles = value; }
		}

		///<summary>Anzahl von UCF-Dateien (XMl) im Updatepaket</summary>
		public int AnzahlUniversalConfigFiles {
			get{ return _anzahlUCFFiles; }
			set{ _anzahlUCFFiles = value; }
		}

		///<summary>Die Beschreibung des Inhalts des Updatepakets</summary>
		public string Beschreibung {
			get{ return _beschreibung; }
			set{ _beschreibung = value; }
		}

		///<summary>Der UPD- Paketname</summary>
		public string PackageName {
			get{ return _name; }
			set{ _name = value; }
		}
		
		/// <summary>Die ID der dazugehörigen Anwendung</summary>
		public Guid ApplicationID {
			get{ return _applicationID; }
			set{ _applicationID = value; }
		}
		#endregion
	}
	
}
