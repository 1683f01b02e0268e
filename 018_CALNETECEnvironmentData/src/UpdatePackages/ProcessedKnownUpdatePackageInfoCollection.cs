using System;
using CALNETEC.Environment.Data.UpdatePackages;

namespace CALNETEC.Environment.Data.UpdatePackages
{
	/// <summary>
	/// Collection von Infos über bereits abgearbeitete UDPs
	/// </summary>
	[Serializable]
	public class ProcessedKnownUpdatePackageInfoCollection : KnownUpdatePackageInfoCollection
	{
	}
}
