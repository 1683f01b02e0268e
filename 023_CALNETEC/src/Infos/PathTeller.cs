using System;
using CALNETEC.Common.Settings;
using CALNETEC.Common.Exceptions;
using CALNETEC.Infos.Store.Remoting;

namespace CALNETEC.Infos {
    /// <summary>
    /// Basis für alle PathTeleler, die innerhalb der Konfiguration benutzt werden sollen.
    /// </summary>
    [Serializable]
    public abstract class PathTeller {

        #region private interne Felder

        /// <summary>
        /// Own prefix, used only once a default PathTeller has been set; see PathPrefix.
        /// </summary>
        private InfoNodePath _pathPrefix;
        private InfoNodePath _pathEnumerationPrefix;
        private InfoNodePath _defaultPathPrefix;
        /// <summary>
        /// When null this instance is itself the default teller; it is set only through
        /// SetDefaultPathTeller.
        /// </summary>
        private PathTeller _defaultPathTeller;

        #endregion private interne Felder

        #region Abstrakte Methoden und Eigenschaften
        /// <summary>
        /// Liefert eine Kennung für den spezifischen PathTeller zurück.
        /// </summary>
        public abstract string PathTellerType { get; }
        #endregion Abstrakte Methoden und Eigenschaften

        #region Standardpfadinformationsobjekte

        /// <summary>
        /// Gibt true zurück falls noch kein Überlagerungs-PT gesetzt ist.In dem Fall wird also der AktionPT benutzt als
        /// Überlagerungs-PT verwendet.
        /// </summary>
        public bool IsDefaultPathTeller {
            get {
                if (_defaultPathTeller == null)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Gibt den zu benutzenden Standard-PathTeller zurück
        /// </summary>
        public PathTeller DefaultPathTeller {
            get { return _defaultPathTeller; }
        }

        /// <summary>
        /// Setzt den Pfadinformationsprovider, in dem dieses als Standardpfadinformationsobjekt zu interpretieren ist.
        /// </summary>
        /// <param name="yPathTeller">Der PathTeller, in dem dieses Objekt als Standardpfadinformationsobjekt
        /// zu interpretieren ist.</param>
        internal void SetDefaultPathTeller(PathTeller yPathTeller) {
            _defaultPathTeller = yPathTeller;
        }

        /// <summary>
        /// Direkte Property auf den Default-PrefixPath
        /// </summary>
        protected InfoNodePath DefaultPathPrefix {
            get { return _defaultPathPrefix; }
            set { _defaultPathPrefix = value; }
        }

        /// <summary>
        /// Direkte Property auf den PrefixPath innerhalb des InfoNodeContents
        /// </summary>
        /// <remarks>Wird ein Defaultverweis in einem Nicht-DefaultPathTeller benutzt werden dessen Prefix verwendet</remarks>
        protected InfoNodePath PathPrefix {
            // As long as no default teller is set, the getter returns the default prefix and
            // ignores any value assigned through the setter, so a set followed by a get can return
            // a different path.
            get {
                if (IsDefaultPathTeller) return _defaultPathPrefix;
                return _pathPrefix;
            }
            set { _pathPrefix = value; }
        }

        #endregion Standardpfadinformationsobjekte

        #region Interface InfoNodePath verlängern

        /// <summary>
        /// Verlängert einen als Übergabe definierten relativen Pfad mit dem definierten
        /// PrefixPath in dieser Instanz.
        /// </summary>
        /// <param name="yRelativePath">Ein relativer Pfad in den Konfigurationen.</param>
        /// <returns>Der in der Konfiguration existierende relative Pfad.</returns>
        public InfoNodePath EnhancePath(InfoNodePath yRelativePath) {
            return InternEnhancePath(yRelativePath);
        }

        /// <summary>
        /// The result is the prefix joined with the relative path by the InfoNodePath + operator;
        /// behaviour with a null prefix depends on that operator.
        /// </summary>
        protected virtual InfoNodePath InternEnhancePath(InfoNodePath yRelativePath) {
            return PathPrefix + yRelativePath;
        }

        /// <summary>
        /// Verlängert einen als Übergabe definierten relativen Pfad mit dem definierten
        /// Default-PrefixPath in dieser Instanz.
        /// </summary>
        /// <param name="yRelativePath">Ein relativer Pfad in den Konfigurationen.</param>
        /// <returns>Der relative existierende Pfad in der Konfiguration.</returns>
        public InfoNodePath EnhanceDefaultPath(InfoNodePath yRelativePath) {
            return InternEnhanceDefaultPath(yRelativePath);
        }

        /// <summary>
        /// Always uses the default prefix, whether or not a default teller has been set.
        /// </summary>
        protected virtual InfoNodePath InternEnhanceDefaultPath(InfoNodePath yRelativePath) {
            return DefaultPathPrefix + yRelativePath;
        }

        #endregion Interface InfoNodePath verlängern
        #region Path Teller Identifier
        /// <summary>
        /// Both levels start empty, so an unset identifier looks like "Type\\\\" with two trailing
        /// separators; subclasses fill them to make the identifier unique per instance.
        /// </summary>
        protected string _pathTellerLevel1Name = string.Empty;
        protected string _pathTellerLevel2Name = string.Empty;

        /// <summary>
        /// Liefert einen für die spezifische Instanz eines PathTellers gültigen Identifier zurück.
        /// </summary>
        public string PathTellerIdentifier {
            get {
                // Example: type "Action" with levels "A" and "B" gives "Action\A\B".
                return PathTellerType + @"\" + _pathTellerLevel1Name + @"\" + _pathTellerLevel2Name;
            }
        }

        #endregion Path Teller Identifier

        /// <summary>
        /// Independent of the default-teller switch; getter and setter use the same field.
        /// </summary>
        public virtual InfoNodePath PathEnumerationPrefix {
            get { return _pathEnumerationPrefix; }
            set { _pathEnumerationPrefix = value; }
        }
    }
}
