/*
 * Builds namespace providers from three groups of info namespaces: configuration, settings and
 * localization. Each group is built the same way. InfoManager is asked for a PathTeller per scope,
 * each teller is resolved to an InfoNamespace, and each namespace is wrapped in a
 * NamespaceWrapper. The full GetNamespaceProvider overload calls the three group builders in that
 * order and logs the elapsed time. The session overload first reads the client session context and
 * loads the entities it refers to through the authentication, licensing, identity and session
 * managers. The MandantenInfo overload builds the configuration group only.
 */
using System;

using CALNETEC.Common;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Exceptions;
using CALNETEC.Infos;

using CALNETEC.Environment.Admin.Authentication;
using CALNETEC.Environment.Admin.Licensing;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Environment.Session;

namespace CALNETEC.Environment.Infos
{
    /// <summary>
    /// Deriving from MarshalByRefObject means remote callers in another AppDomain work with a proxy
    /// to this instance rather than a copy.
    /// </summary>
    public class NamespaceProviderManager : MarshalByRefObject, IInfoNamespaceProviderManager
    {
        /// <summary>
        /// One static channel is shared by all instances, and every start, timing and error message
        /// of this class is written to it.
        /// </summary>
        private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("NamespaceProMan");

        InfoManager _infoManager;
        AuthenticationManager _authManager;
        LizenzManager _lizenzManager;
        ISecurityIdentityReader _identityReader;
        ClientSessionManager _sessionManager;

        /// <summary>
        /// The dependencies are stored without null checks. A null manager fails only when a method
        /// that uses it runs, and every builder uses _infoManager.
        /// </summary>
        public NamespaceProviderManager(InfoManager yInfoManager,
            AuthenticationManager yAuthenticationManager,
            LizenzManager yLizenzManager,
            ISecurityIdentityReader yIdentityReader,
            ClientSessionManager ySessionManager)
        {
            _infoManager = yInfoManager;
            _authManager = yAuthenticationManager;
            _lizenzManager = yLizenzManager;
            _identityReader = yIdentityReader;
            _sessionManager = ySessionManager;
        }

        /// <summary>
        /// Builds six configuration scopes. App, Mandant and workstation tellers are requested only
        /// when their info is non-null, and the combined Mandant plus workstation teller needs
        /// both. The global and organizational unit tellers are always requested. yUserData is
        /// accepted but not read here.
        /// </summary>
        public IInfoNamespacesConfiguration GetNamespacesConfiguration(Guid ySessionId,
            Guid yOrganizationalUnitId,
            MandantenInfo yMandantenInfo,
            UserData yUserData,
            WorkstationInfo yWSInfo,
            ApplicationInfo yAppInfo)
        {
            //reguläre Standard-Konfigurations-Namespaces erzeugen
            //App -> Mandant -> Global -> Ws -> MandantWs
            PathTeller appteller = null;
            if (yAppInfo != null)
            {
                appteller = _infoManager.GetConfigurationPathTeller(ySessionId, yAppInfo);
            }

            PathTeller msteller = null;
            if (yMandantenInfo != null)
            {
                msteller = _infoManager.GetConfigurationPathTeller(ySessionId, yMandantenInfo);
            }

            // The global teller depends only on the session. It is still null-checked below, so a
            // null result from InfoManager yields a wrapper around null.
            PathTeller globalteller = _infoManager.GetConfigurationPathTeller(ySessionId);

            PathTeller wsteller = null;
            if (yWSInfo != null)
            {
                wsteller = _infoManager.GetConfigurationPathTeller(ySessionId, yWSInfo);
            }

            PathTeller mswsteller = null;

            if (yMandantenInfo != null && yWSInfo != null)
            {
                mswsteller = _infoManager.GetConfigurationPathTeller(ySessionId, yMandantenInfo, yWSInfo);
            }

            // Requested even when yOrganizationalUnitId is Guid.Empty, which is what the
            // MandantenInfo overload passes.
            PathTeller ousteller = _infoManager.GetConfigurationPathTeller(ySessionId, yOrganizationalUnitId);

            // diese sind aber nicht "readonly" wegen der Versionsunterschiede der Benutzerdefinierten Formulare
            InfoNamespace appNamespace = null;
            if (appteller != null)
            {
                appNamespace = _infoManager.GetInfoNamespace(appteller);
            }

            InfoNamespace msNamespace = null;
            if (msteller != null)
            {
                msNamespace = _infoManager.GetInfoNamespace(msteller);
            }

            InfoNamespace globalNamespace = null;
            if (globalteller != null)
            {
                globalNamespace = _infoManager.GetInfoNamespace(globalteller);
            }

            InfoNamespace wsNamespace = null;
            if (wsteller != null)
            {
                wsNamespace = _infoManager.GetInfoNamespace(wsteller);
            }

            InfoNamespace mswsNamespace = null;
            if (mswsteller != null)
            {
                mswsNamespace = _infoManager.GetInfoNamespace(mswsteller);
            }

            InfoNamespace ousNamespace = null;
            if (ousteller != null)
            {
                ousNamespace = _infoManager.GetInfoNamespace(ousteller);
            }

            // A wrapper is created for every scope, even when its namespace is null, so the
            // configuration always receives six wrapper objects.
            NamespaceWrapper appWrapper = new NamespaceWrapper(appNamespace);
            NamespaceWrapper msWrapper = new NamespaceWrapper(msNamespace);
            NamespaceWrapper globalWrapper = new NamespaceWrapper(globalNamespace);
            NamespaceWrapper wsWrapper = new NamespaceWrapper(wsNamespace);
            NamespaceWrapper mswsWrapper = new NamespaceWrapper(mswsNamespace);
            NamespaceWrapper ousWrapper = new NamespaceWrapper(ousNamespace);

            // All six arguments share one type and bind by position. Swapping two would silently
            // mix scopes without a compile error.
            return new InfoNamespacesConfiguration(
                appWrapper,
                msWrapper,
                globalWrapper,
                wsWrapper,
                mswsWrapper,
                ousWrapper);
        }

        /// <summary>
        /// Unlike the configuration builder, all three settings tellers are requested
        /// unconditionally, and yUserData and yWorkstationInfo are passed through without null
        /// checks.
        /// </summary>
        public IInfoNamespacesSettings GetNamespacesSettings(Guid ySessionId, UserData yUserData,
            WorkstationInfo yWorkstationInfo)
        {
            PathTeller globalteller = _infoManager.GetSettingsPathTeller(ySessionId);
            PathTeller userteller = _infoManager.GetSettingsPathTeller(ySessionId, yUserData);
            PathTeller wsteller = _infoManager.GetSettingsPathTeller(ySessionId, yUserData, yWorkstationInfo);

            // diese sind dann ausschließlich zu lesende Namespaces
            InfoNamespace globalNamespace = _infoManager.GetInfoNamespace(globalteller);
            NamespaceWrapper globalWrapper = new NamespaceWrapper(globalNamespace);
            
            InfoNamespace userNamespace = _infoManager.GetInfoNamespace(userteller);
            NamespaceWrapper userWrapper = new NamespaceWrapper(userNamespace);
            
            InfoNamespace wsNamespace = _infoManager.GetInfoNamespace(wsteller);
            NamespaceWrapper ws3Wrapper = new NamespaceWrapper(wsNamespace);

			// The constructor order is workstation, global, user, which differs from the order in
			// which the namespaces were built above.
			return new InfoNamespacesSettings(ws3Wrapper, globalWrapper, userWrapper);
        }

        /// <summary>
        /// Splits yLanguageCulture at the first hyphen. For example, "de-AT" yields "AT", "de-"
        /// yields "de" because nothing follows the hyphen, and "de" yields "de". For "zh-Hant-TW"
        /// the result is "Hant-TW", since only the first hyphen counts. A null argument throws on
        /// IndexOf.
        /// </summary>
        public IInfoNamespacesLocalization GetNamespacesLocalization(string yLanguageCulture)
        {
			PathTeller globalteller = null;
			int pos = yLanguageCulture.IndexOf('-');
			string cult = string.Empty;
            if (pos >= 0)
            {
                //wenn der String mit [-] aufhört
				if (pos + 1 >= yLanguageCulture.Length)
					cult = yLanguageCulture.Substring(0, pos).Trim();
				else
					cult = yLanguageCulture.Substring(pos + 1).Trim();
            }
			else
				cult = yLanguageCulture.Trim();
            
			// The global localization namespace is found from the trimmed part computed above.
			globalteller = _infoManager.GetGlobalizationPathTeller(cult);

			// The culture namespace is found from the full, unsplit culture name.
			PathTeller cultureteller = _infoManager.GetGlobalizationPathTellerByCultureName(yLanguageCulture);

            // diese sind dann ausschließlich zu lesende Namespaces
            InfoNamespace globalNamespace = _infoManager.GetInfoNamespace(globalteller);

            InfoNamespace cultureNamespace = _infoManager.GetInfoNamespace(cultureteller);
            NamespaceWrapper cultureWrapper = new NamespaceWrapper(cultureNamespace);

            NamespaceWrapper globalWrapper = new NamespaceWrapper(globalNamespace);

            // Passed as culture first, then global.
            return new InfoNamespacesLocalization(cultureWrapper, globalWrapper);
        }

        /// <summary>
        /// Full overload. Null infos are logged as Guid.Empty. Exceptions from the three builders
        /// are not caught here and reach the caller. A null yCultureName throws in
        /// GetNamespacesLocalization.
        /// </summary>
        public IInfoNamespaceProvider GetNamespaceProvider(
            Guid ySessionId,
            Guid yOrganizationalUnitId,
            MandantenInfo yMandantenInfo,
            UserData yUserData,
            WorkstationInfo yWSInfo,
            ApplicationInfo yAppInfo,
            string yCultureName)
        {
            DebugLog.WriteLine(_logChannel, $"GetNamespaceProvider Start, für MandantenID: {(yMandantenInfo != null ? yMandantenInfo.ID : Guid.Empty)}, UserID: {(yUserData != null ? yUserData.ID : Guid.Empty)}, AppID: {(yAppInfo != null ? yAppInfo.ID : Guid.Empty)}, WorkstationID: {(yWSInfo != null ? yWSInfo.ID : Guid.Empty)}, SessionID: {ySessionId}, Culture: {yCultureName}");
            DateTime requeststart = System.DateTime.Now;
            IInfoNamespacesConfiguration config = this.GetNamespacesConfiguration(ySessionId, yOrganizationalUnitId,
                yMandantenInfo, yUserData, yWSInfo, yAppInfo);
            IInfoNamespacesSettings settings = this.GetNamespacesSettings(ySessionId, yUserData, yWSInfo);
            IInfoNamespacesLocalization localization =
                this.GetNamespacesLocalization(yCultureName);
            // NamespaceProvider takes the groups in the order configuration, localization,
            // settings.
            NamespaceProvider ret = new NamespaceProvider(config, localization, settings);

            // The duration is measured with wall-clock DateTime.Now, so a system clock change
            // during the call distorts the logged seconds.
            TimeSpan duration = System.DateTime.Now.Subtract(requeststart);
            DebugLog.WriteLine(_logChannel, "Namespaces (für SessionId, OrganizationalUnitId, MandantenInfo, " +
                "UserData, WSInfo, AppInfo, CultureName) zusammenzubasteln nach {0} s abgeschlossen...", duration.TotalSeconds);

            return ret;
        }

        /// <summary>
        /// Resolves everything else from the session id. Returns null both when the session is
        /// unknown and when any step throws; only the sub-listener tells the two cases apart. A
        /// null yExListener throws before the try block and so reaches the caller.
        /// </summary>
        public IInfoNamespaceProvider GetNamespaceProvider(Guid ySessionId, Guid yOrganizationalUnitId, ExceptionListener yExListener)
        {
            DebugLog.WriteLine(_logChannel, $"GetNamespaceProvider Start, für SessionID: {ySessionId}, OrganizationalUnitID: {yOrganizationalUnitId}");
            DateTime requeststart = System.DateTime.Now;
            ExceptionListener exlistener = yExListener.NewSubListener("GetNamespaceProvider");
            IInfoNamespaceProvider ret = null;
            try
            {
                WorkstationInfo ws3ninfo = new WorkstationInfo();

                // A null context means the session manager has no data for the id, or its data has
                // no context.
                ClientSessionContext sessionContext = this.GetClientSessionContext(ySessionId);
                if (sessionContext != null)
                {
                    // getting workstation info from context
                    ws3ninfo = this._authManager.GetWorkstationInfoFromId(sessionContext.WorkStationId);

                    // getting data info from context
                    MandantenInfo mandantenInfo = this._lizenzManager.GetMandantenInfo(sessionContext.MandantenId);

                    // The application info is looked up with the context's MandantenId.
                    ApplicationInfo appInfo = this._lizenzManager.GetApplicationInfo(sessionContext.MandantenId);

                    // The loaded User is passed where UserData is expected, so User must be
                    // assignable to UserData.
                    User user = this._identityReader.LoadUser(ySessionId, sessionContext.UserId, exlistener);
                    ret = this.GetNamespaceProvider(ySessionId, yOrganizationalUnitId, mandantenInfo, user, ws3ninfo, appInfo, sessionContext.CultureName);
                }
                else
                {
                    DebugLog.WriteLine(_logChannel, "NamespaceProviderManager: Die Session mit der ID {0} ist unbekannt oder bereits deaktiviert !!!", ySessionId);
                }

                // This timing is logged even when the session was unknown and no provider was
                // built.
                TimeSpan duration = System.DateTime.Now.Subtract(requeststart);
                DebugLog.WriteLine(_logChannel, "Namespaces (nur für SessionID und OrgUnitID) " +
                    "zusammenzubasteln nach {0} s abgeschlossen...", duration.TotalSeconds);
            }
            catch (Exception ex)
            {
                // The exception is recorded in the sub-listener and written to the log, and the
                // method then returns null instead of rethrowing.
                exlistener.AddExceptionInfo(new ExceptionInfo(ex));

                DebugLog.WriteLine(_logChannel, "GetNamespaceProvider: Fehlermeldung:\r\n" + (new ExceptionInfo(ex)).ToString());

                return null;
            }

            return ret;
        }

        /// <summary>
        /// With null user, workstation and app infos, only the Mandant, global and organizational
        /// unit tellers are requested. The provider carries null settings and localization, so it
        /// offers configuration only.
        /// </summary>
        public IInfoNamespaceProvider GetNamespaceProvider(MandantenInfo yMandantenInfo)
        {
            DebugLog.WriteLine(_logChannel, $"Start GetNamespaceProvider, für MandantenID: {(yMandantenInfo != null ? yMandantenInfo.ID : Guid.Empty)}");
            DateTime requeststart = System.DateTime.Now;
            IInfoNamespacesConfiguration config = this.GetNamespacesConfiguration(Guid.Empty, Guid.Empty,
                yMandantenInfo, null, null, null);
            IInfoNamespacesSettings settings = null;
            IInfoNamespacesLocalization localization = null;
            NamespaceProvider ret = new NamespaceProvider(config, localization, settings);

            TimeSpan duration = System.DateTime.Now.Subtract(requeststart);
            DebugLog.WriteLine(_logChannel, "Namespaces (nur für MandantenInfo) zusammenzubasteln nach {0} s abgeschlossen...",
                duration.TotalSeconds);

            return ret;
        }

        /// <summary>
        /// Returns null when the session manager has no data for the id; otherwise it returns the
        /// data's Context, which may itself be null.
        /// </summary>
        private ClientSessionContext GetClientSessionContext(Guid ySessionId)
        {
            ClientSessionContext ret = null;
            var sessionData = _sessionManager.GetClientSessionDataFromId(ySessionId);
            if (sessionData != null)
            {
                ret = sessionData.Context;
            }

            return ret;
        }

    }

}
