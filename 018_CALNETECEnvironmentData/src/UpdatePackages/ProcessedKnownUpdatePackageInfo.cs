using System;
using CALNETEC.Environment.Data.UpdatePackages;

namespace CALNETEC.Environment.Data.UpdatePackages
{
	/// <summary>
	/// Hält Informationen von einem verarbeiteten Updatepacket 
	/// </summary>
	[Serializable]
	public class ProcessedKnownUpdatePackageInfo : KnownUpdatePackageInfo
	{
		
	}
}
