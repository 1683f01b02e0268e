using System;
using Microsoft.Win32;

namespace CALNETEC.Common
{
	/// <summary>
	/// Hilfsroutinen für die Registry.
	/// </summary>
	public static class RegistryHelpers
	{
		/// <summary>
		/// Öffnet einen Schlüssel über seinen vollen Pfad, z. B. "HKEY_LOCAL_MACHINE\SOFTWARE\...", nur zum Lesen.
		/// Gibt null zurück, wenn der Schlüssel nicht existiert.
		/// </summary>
		public static RegistryKey OpenKeyPath(string yKeyPath)
		{
			int separator = yKeyPath.IndexOf('\\');
			string hiveName = separator < 0 ? yKeyPath : yKeyPath.Substring(0, separator);
			string subKey = separator < 0 ? string.Empty : yKeyPath.Substring(separator + 1);

			RegistryKey hive;
			switch (hiveName.ToUpperInvariant())
			{
				case "HKEY_LOCAL_MACHINE": case "HKLM": hive = Registry.LocalMachine; break;
				case "HKEY_CURRENT_USER": case "HKCU": hive = Registry.CurrentUser; break;
				case "HKEY_CLASSES_ROOT": case "HKCR": hive = Registry.ClassesRoot; break;
				case "HKEY_USERS": case "HKU": hive = Registry.Users; break;
				case "HKEY_CURRENT_CONFIG": hive = Registry.CurrentConfig; break;
				default: throw new ArgumentException("Unbekannter Registry-Zweig: " + hiveName, "yKeyPath");
			}
			return subKey.Length == 0 ? hive : hive.OpenSubKey(subKey, false);
		}
	}
}
