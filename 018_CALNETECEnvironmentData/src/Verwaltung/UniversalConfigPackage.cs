namespace CALNETEC.Environment.Data.Verwaltung
{	
	using System;
	using CALNETEC.Common.Packaging;
	
	/// <summary>
	/// Paket für die verschiedenen zu installierenden Einstellungskomponenten
	/// der APP und seine Erstellung.
	/// </summary>
	public class UniversalConfigPackage : FilePackage
	{
		public UniversalConfigPackage()
		{
		}

		/// <summary>
		/// Gibt an, ob alle Dateien auf den absoluten Laufzeitpafd im Dateinamen der FilePackageFile installiert werden sollen.
		/// </summary>
		public bool UseAbsolutPath 
		{ 
			get
			{
				// Defaults to true, so a package without this setting installs onto the absolute
				// path.
				return (bool)this.Settings["UseAbsolutPath",true];
			}
			set
			{
				this.Settings["UseAbsolutPath"] = value;
			}
		}	

		/// <summary>
		/// Gibt den absoluten Pfad an, auf den alle PackageFiles installiert werden sollen.
		/// Wird UseAbsolutePath = false gesetzt, wird der Pfad, in dem der Updatemanager läuft an diese Stelle gelegt.
		/// </summary>
		public string AbsolutPath 
		{
			get
			{
				// Only meaningful while UseAbsolutPath is true; an unset value reads as an empty
				// string.
				return (string)this.Settings["AbsolutPath",""];
			}
			set
			{
				this.Settings["AbsolutPath"] = value;
			}
		}	
	}	
}
