using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Art der Konfigurationsdatei für KonfigurationFiles.GetSpecialConfigFile.
	/// </summary>
	[Serializable]
	public enum SpecialConfigFile
	{
		/// <summary>
		/// Kein fester Dateiname: GetSpecialConfigFile gibt eine leere Zeichenkette zurück.
		/// </summary>
		AnyConfigFile,
		AbsoluteGlobalConfigFile,
		GlobalConfigFile,
		ProgramDirectoryBasedGlobalConfigFile,
		GlobalOrProgramDirectoryBasedConfigFile,
		/// <summary>
		/// Die statische Konfiguration des CoreAdmin-Dienstes: die Global.config in seinem Programmverzeichnis, die der
		/// Installer schreibt und der ProjectInstaller liest.
		/// </summary>
		STATIC = ProgramDirectoryBasedGlobalConfigFile,
		/// <summary>
		/// Die folgenden Arten haben keinen eigenen Fall und ergeben "&lt;Programmverzeichnis&gt;\&lt;Name&gt;.e2kconfig".
		/// </summary>
		LocalCoreAdmin = GlobalOrProgramDirectoryBasedConfigFile + 1,
		CoreAdminEnvironmentconfig,
		ClientStaticConfiguration
	}
}
