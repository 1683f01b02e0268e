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
		/// Die folgenden Arten haben keinen eigenen Fall und ergeben "&lt;Programmverzeichnis&gt;\&lt;Name&gt;.e2kconfig".
		/// </summary>
		STATIC,
		LocalCoreAdmin,
		CoreAdminEnvironmentconfig,
		ClientStaticConfiguration
	}
}
