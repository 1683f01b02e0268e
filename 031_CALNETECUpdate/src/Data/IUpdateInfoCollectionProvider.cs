/*
 * Declares a lookup that returns the UpdateInfo for an update's Guid.
 */
using System;

namespace CALNETEC.Update.Data
{
	public interface IUpdateInfoCollectionProvider
	{
		UpdateInfo GetUpdateInfo(Guid yUpdateId);
	}
}
