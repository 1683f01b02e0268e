using System;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
	[Serializable]
	public enum ModulTyp
	{
		/// <summary>
		/// Kein Modultyp; GetSpecificLizenzItems nimmt es als "alle".
		/// </summary>
		Undefiniert = -1,
		/// <summary>
		/// Value 2 is not defined.
		/// </summary>
		Standard = 0,
		Wincaus = 1,
        WincausAddOn = 3,
        Tierarzt = 4, 
        WinProduct = 5,
		
	}
}
