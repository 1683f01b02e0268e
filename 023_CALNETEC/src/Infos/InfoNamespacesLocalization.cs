/*
 * Pairs the culture-language and culture info namespaces for localization, set once by the
 * constructor and read through getters. CheckConnection is true only when both respond.
 */
using System;

namespace CALNETEC.Infos {
    [Serializable]
    public class InfoNamespacesLocalization : IInfoNamespacesLocalization {

        #region Felder

        private IInfoNamespace _namespaceCultureLanguage;
        private IInfoNamespace _namespaceCulture;

        #endregion Felder

        public InfoNamespacesLocalization(IInfoNamespace yCultureLanguage, IInfoNamespace yCulture) {
            _namespaceCultureLanguage = yCultureLanguage;
            _namespaceCulture = yCulture;
        }

        #region Interface

        public IInfoNamespace CultureLanguage {
            get {
                return _namespaceCultureLanguage;
            }
        }

        public IInfoNamespace Culture {
            get {
                return _namespaceCulture;
            }
        }

        #endregion Interface

        /// <summary>
        /// Culture is not probed when CultureLanguage already fails; neither property is
        /// null-checked, so both must be set.
        /// </summary>
        public bool CheckConnection()
        {
            return CultureLanguage.CheckConnection() && Culture.CheckConnection();
        }
    }
}
