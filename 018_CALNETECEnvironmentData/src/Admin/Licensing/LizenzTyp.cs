using System;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
	/// <summary>
	/// Definiert den Inhalt des Feldes Typ in der Lizenztabelle
	/// </summary>
	[Serializable]
	public enum LizenzTyp
	{
		Undefiniert                                                = 0,
		Mandant                                                   = 1,
		ProgrammModul                                             = 2,
		ZusatzModul                                               = 3
	}
}
