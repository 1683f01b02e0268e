/*
 * Bundles the user-workstation, common and user info namespaces for settings, stored once by the
 * constructor and exposed read-only. CheckConnection chains their own checks.
 */
using System;

namespace CALNETEC.Infos
{
    [Serializable]
    public class InfoNamespacesSettings : IInfoNamespacesSettings
    {

        #region Felder

        private IInfoNamespace _namespaceUserWorkstation;
        private IInfoNamespace _namespaceCommon;
        private IInfoNamespace _namespaceUser;

        #endregion Felder

        public InfoNamespacesSettings(IInfoNamespace yUserWorkstation, IInfoNamespace yCommon,
                                        IInfoNamespace yUser) {
            _namespaceUserWorkstation = yUserWorkstation;
            _namespaceCommon = yCommon;
            _namespaceUser = yUser;
        }

        #region Interface

        public IInfoNamespace UserWorkstation {
            get{
                return _namespaceUserWorkstation;
            }
        }

        public IInfoNamespace Common {
            get{
                return _namespaceCommon;
            }
        }

        public IInfoNamespace User {
            get{
                return _namespaceUser;
            }
        }

        #endregion Interface

        /// <summary>
        /// Probes UserWorkstation, then Common, then User and stops at the first false, so a failed
        /// UserWorkstation leaves the other two untouched; none of the three is null-checked here,
        /// so each must be set.
        /// </summary>
        public bool CheckConnection()
        {
            return UserWorkstation.CheckConnection() && Common.CheckConnection() && User.CheckConnection();
        }

    }
}
