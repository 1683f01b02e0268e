/*
 * Remote contract for installing, starting, stopping, uninstalling and querying cores by name,
 * with a session ID on every call; it extends ICoreManagementService and IRemoteManager.
 */
namespace CALNETEC.AdminClient.Remoting {
    using System;

    using Common = CALNETEC.Common;
    using Net = CALNETEC.Common.Net;
    using Infos = CALNETEC.Common.Infos;

    public interface ICoreWindowsServiceManagementService : ICoreManagementService, Net.IRemoteManager {

        #region Installation / Deinstallation
        bool InstallCore(Guid ySessionId, string yCoreName, Guid yMandantID);
        /// <summary>
        /// Same as the overload above, but without a mandant ID.
        /// </summary>
        bool InstallCore(Guid ySessionId, string yCoreName);
        bool UninstallCore(Guid ySessionId, string yCoreName, bool yOverrideSessions);
        #endregion

        #region Controlling
        bool StartCore(Guid ySessionId, string yCoreName);
        bool StopCore(Guid ySessionId, string yCoreName, bool yOverrideSessions);
        #endregion

        #region Statusabfragen
        CoreStatus GetCoreStatus(Guid ySessionId, string yCoreName);

        /// <summary>
        /// Takes the same arguments as StopCore, so a caller can check with the same override flag
        /// before stopping.
        /// </summary>
        bool CanStopCoreService(Guid ySessionId, string yCoreName, bool yOverrideSessions);
        /// <summary>
        /// Takes the same arguments as UninstallCore, so a caller can check with the same flag
        /// first.
        /// </summary>
        bool CanDeinstallCore(Guid ySessionId, string yCoreName, bool yOverrideSessions);
        #endregion

        /// <summary>
        /// Works from an ApplicationInfo instead of a core name.
        /// </summary>
        bool CreateNewCoreDynamicConfigurationFromTemplate(Guid ySessionID, Infos.ApplicationInfo yApplicationInfo);
    }
}
