using System;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.Common
{
	/// <summary>
	/// Die Rechte-Bits, die der UserManager auf der Objektklasse User/Gruppen prüft: Lesen,
	/// alle Elemente auflisten (Directory), ein Element bearbeiten bzw. speichern/ersetzen (Write)
	/// und neu anlegen (New).
	/// </summary>
	public static class PELMETRAAccessRights
	{
		public const RightsType Right_Read = RightsType.Read;
		public const RightsType Right_AccessAllElements = RightsType.Directory;
		public const RightsType Right_EditElement = RightsType.Write;
		public const RightsType Right_Create = RightsType.Write;
		public const RightsType Right_CreateNew = RightsType.New;
	}
}
