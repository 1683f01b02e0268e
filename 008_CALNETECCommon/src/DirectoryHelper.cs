using System;
using System.IO;

namespace CALNETEC.Common
{
	/// <summary>
	/// Hilfsroutinen für Verzeichnisse.
	/// </summary>
	public static class DirectoryHelper
	{
		/// <summary>
		/// Legt das Verzeichnis samt fehlender übergeordneter Verzeichnisse an, wenn es noch nicht existiert.
		/// Gibt zurück, ob es danach existiert; ein Fehler beim Anlegen ergibt false.
		/// </summary>
		public static bool EnsureDirectoryExists(string yDirectoryPath)
		{
			try
			{
				if (!Directory.Exists(yDirectoryPath))
					Directory.CreateDirectory(yDirectoryPath);
				return true;
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine("Verzeichnis {0} konnte nicht angelegt werden:\r\n{1}", yDirectoryPath, new Exceptions.ExceptionInfo(ex));
				return false;
			}
		}
	}
}
