using System;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
	/// <summary>
	/// Nicht mehr gültige Lizenzeinträge können im Lizenzcode überleben.
	/// Da aber Ihr- Anfragezweck weggefallen ist, werden Sie Lizenzprüfungen in der Form entzogen,
	/// dass sie als ZuPrüfende Lizenz entweder nicht auftrauchen oder als unsichtbar für IsInited
	/// und GetAllLizenzen geschalten werden.
	/// </summary>
	[Serializable]
	[Flags]
	public enum LizenzObsoletTyp
	{
		Undefiniert = 0,
		Ungueltig = 1,
		Unsichtbar = 2
	}
}
