using System;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
	/// <summary>
	/// Provider des ILizenzManagers
	/// </summary>
	public interface ILizenzManagerProvider
	{
		/// <summary>
		/// Access to the licence manager.
		/// </summary>
		ILizenzManager LizenzManager{get;}
	}
}
