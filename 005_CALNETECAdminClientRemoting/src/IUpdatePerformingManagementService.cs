/*
 * Remote contract for listing known updates, finding the updates needed in a database named by its
 * unique name, marking updates as needed or failed, and running the needed ones.
 */
namespace CALNETEC.AdminClient.Remoting {
    using System;

    using Common = CALNETEC.Common;
    using Net = CALNETEC.Common.Net;

    using Update = CALNETEC.Update;

    public interface IUpdatePerformingManagementService : Net.IRemoteManager {

        void SetUpdateStatusNeeded(Guid yUpdateId, string yDBUniqueName, Guid ySessionId);

        void SetUpdateAsErrorInDB(Guid yUpdateID, string yDBUniqueName, Guid ySessionId);

        void PerformNeededUpdates(string yDBUniqueName, Guid ySessionId);

        /// <summary>
        /// Returns IDs only; GetKnownUpdateInfos returns the full infos for the same set.
        /// </summary>
        Guid[] GetKnownUpdateIDs(Guid ySessionId);

        /// <summary>
        /// The ID-only counterpart of GetNeededUpdateInfosInDB.
        /// </summary>
        Guid[] GetNeededUpdateIDsInDB(string yDBUniqueName, Guid ySessionId);

        Update.Data.UpdateInfo GetUpdateInfo(Guid yUpdateId, Guid ySessionId);

        Update.Data.UpdateInfo[] GetKnownUpdateInfos(Guid ySessionId);

        Update.Data.UpdateInfo[] GetNeededUpdateInfosInDB(string yDBUniqueName, Guid ySessionId);

        bool CheckSessionRightsPerformUpdate(Guid ySessionId);

        bool CheckSessionRightsReadUpdateInfos(Guid ySessionId);

		string[] GetShortAssemblyNamesInUpdatePool(Guid ySessionID);

		/// <summary>
		/// Because of params, callers may pass zero or more assembly names, such as the array that
		/// GetShortAssemblyNamesInUpdatePool returns.
		/// </summary>
		Type[] GetSuitableTypes(Guid ySessionID, Type ySearchedType, params string[] yAssemblyNames);
    }
}
