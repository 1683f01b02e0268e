/*
 * Groups the configuration, localization and settings namespace bundles into one provider and
 * offers a static lookup from a SettingInheritageScope to one namespace. DetermineNamespace reads
 * only the Configuration bundle for Common, Mandant and MandantWorkstation, and only the Settings
 * bundle for User and UserWorkstation. Any other scope value yields null. When the provider or the
 * needed bundle is null it writes a debug line and returns null, so callers must handle a null
 * result. CheckConnection cascades into each bundle's own CheckConnection.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Settings;
using CALNETEC.Infos.Store.Remoting;

namespace CALNETEC.Infos {

    [Serializable]
    public class NamespaceProvider : IInfoNamespaceProvider {

        private IInfoNamespacesConfiguration _inConfig;
        private IInfoNamespacesLocalization _inLocalization;
        private IInfoNamespacesSettings _inSettings;

        /// <summary>
        /// Gibt je nach Übergabeparameter ein InfoNamespace-Objekt zurück.
        /// </summary>
        /// <param name="yINP">Der zugrundeliegende NamespaceProvider</param>
        /// <param name="yScope">Der Konfigurationsbereich.</param>
        /// <returns></returns>
        public static IInfoNamespace DetermineNamespace(IInfoNamespaceProvider yINP, SettingInheritageScope yScope) {
            // Example: with yScope = User and a provider whose Settings is null, the User case
            // logs the Settings message, breaks out of the switch and reaches the final return
            // null.
            if (yINP != null) {
                switch (yScope) {
                    case SettingInheritageScope.Common:
                        if (yINP.Configuration != null)
                            return yINP.Configuration.Common;
                        DebugLog.WriteLine("NamespaceProvider, DetermineNamespace: Der Configuration-NamespaceProvider war null!!!");
                        break;
                    case SettingInheritageScope.Mandant:
                        if (yINP.Configuration != null)
                            return yINP.Configuration.Mandant;
                        DebugLog.WriteLine("NamespaceProvider, DetermineNamespace: Der Configuration-NamespaceProvider war null!!!");
                        break;
                    case SettingInheritageScope.MandantWorkstation:
                        if (yINP.Configuration != null)
                            return yINP.Configuration.MandantWorkstation;
                        DebugLog.WriteLine("NamespaceProvider, DetermineNamespace: Der Configuration-NamespaceProvider war null!!!");
                        break;
                    case SettingInheritageScope.User:
                        if (yINP.Settings != null)
                            return yINP.Settings.User;
                        DebugLog.WriteLine("NamespaceProvider, DetermineNamespace: Der Settings-NamespaceProvider war null!!!");
                        break;
                    case SettingInheritageScope.UserWorkstation:
                        if (yINP.Settings != null)
                            return yINP.Settings.UserWorkstation;
                        DebugLog.WriteLine("NamespaceProvider, DetermineNamespace: Der Settings-NamespaceProvider war null!!!");
                        break;
                    // Any other scope value lands here silently, with no debug line, and ends in
                    // return null.
                    default:
                        break;
                }
            } else
                DebugLog.WriteLine("NamespaceProvider, DetermineNamespace: Der IInfoNamespaceProvider war null!!!");
            return null;
        }

        /// <summary>
        /// Stores the three bundles unchecked; DetermineNamespace tolerates null bundles, but
        /// CheckConnection calls all three directly and needs them set.
        /// </summary>
        public NamespaceProvider(IInfoNamespacesConfiguration yConfiguration,
                                 IInfoNamespacesLocalization yLocalization,
                                 IInfoNamespacesSettings ySettings) {
            _inConfig = yConfiguration;
            _inLocalization = yLocalization;
            _inSettings = ySettings;
        }

        public IInfoNamespacesSettings Settings {
            get {
                return _inSettings;
            }
        }
        public IInfoNamespacesConfiguration Configuration {
            get {
                return _inConfig;
            }
        }
        public IInfoNamespacesLocalization Localization {
            get {
                return _inLocalization;
            }
        }

        /// <summary>
        /// True only if all three bundles report a connection; evaluation runs Configuration, then
        /// Localization, then Settings, and stops at the first false.
        /// </summary>
        public bool CheckConnection()
        {
            return Configuration.CheckConnection() && Localization.CheckConnection() && Settings.CheckConnection();
        }


    }


}
