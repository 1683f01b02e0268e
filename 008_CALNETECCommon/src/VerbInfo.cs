using System;

namespace CALNETEC.Common {
    /// <summary>
    /// Beschreibt ein Verb (Shell-Aktion) einer Datei.
    /// </summary>
    [Serializable]
    public class VerbInfo {
        private VerbWellKnownTyp _wellKnownTyp;

        public VerbInfo(VerbWellKnownTyp yWellKnownTyp) {
            _wellKnownTyp = yWellKnownTyp;
        }

        /// <summary>
        /// Die bekannte Art des Verbs; VerbInfoWellKnownSet sucht danach.
        /// </summary>
        public VerbWellKnownTyp WellKnownTyp {
            get {
                return _wellKnownTyp;
            }
        }
    }
}
