/*
 * Holds six info namespaces supplied at construction (application, mandant, common, workstation,
 * mandant-workstation and organizational unit) and exposes each through a read-only property,
 * since the fields are assigned only in the constructor. CheckConnection probes all six in a fixed
 * order with short-circuit &&. It returns false as soon as one namespace reports no connection.
 * Because the class is Serializable, every non-null namespace it references must be serializable
 * too for an instance to be serialized.
 */
using System;

namespace CALNETEC.Infos {

    [Serializable]
    public class InfoNamespacesConfiguration : IInfoNamespacesConfiguration {

        #region Felder

        private IInfoNamespace _namespaceApplication;
        private IInfoNamespace _namespaceMandant;
        private IInfoNamespace _namespaceCommon;
        private IInfoNamespace _namespaceWorkstation;
        private IInfoNamespace _namespaceMandantWorkstation;
        private IInfoNamespace _namespaceOU;

        #endregion Felder

        /// <summary>
        /// No argument is checked for null and each is stored as given, but CheckConnection calls
        /// every property directly, so all six must be non-null before it is used.
        /// </summary>
        public InfoNamespacesConfiguration(IInfoNamespace yApplication, IInfoNamespace yMandant, IInfoNamespace yCommon,
                                            IInfoNamespace yWorkstation, IInfoNamespace yMandantWorkstation, IInfoNamespace yOUNamespace) {
            _namespaceApplication = yApplication;
            _namespaceMandant = yMandant;
            _namespaceCommon = yCommon;
            _namespaceWorkstation = yWorkstation;
            _namespaceMandantWorkstation = yMandantWorkstation;
            _namespaceOU = yOUNamespace;
        }

        #region Interface

        public IInfoNamespace Application {
            get{
                return _namespaceApplication;
            }
        }

        public IInfoNamespace Mandant {
            get{
                return _namespaceMandant;
            }
        }

        public IInfoNamespace Common {
            get{
                return _namespaceCommon;
            }
        }

        public IInfoNamespace Workstation {
            get{
                return _namespaceWorkstation;
            }
        }

        public IInfoNamespace MandantWorkstation {
            get{
                return _namespaceMandantWorkstation;
            }
        }

        public IInfoNamespace OrganizationalUnitNamespace {
            get {
                return _namespaceOU;
            }
        }

        #endregion Interface
        /// <summary>
        /// The order sets the cost: with Application unreachable, none of the other five is
        /// contacted and the result is false; true comes back only when all six report true.
        /// </summary>
        public bool CheckConnection()
        {
            return Application.CheckConnection() && Mandant.CheckConnection() &&
                Common.CheckConnection() && Workstation.CheckConnection() && MandantWorkstation.CheckConnection()
                && OrganizationalUnitNamespace.CheckConnection();
        }
    }
}
