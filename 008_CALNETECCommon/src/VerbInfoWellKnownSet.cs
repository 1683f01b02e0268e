/*
 * Holds a set of verb descriptors and finds them by their well-known type. The constructor copies
 * the given array into a private list once. Every lookup and named property scans that list again
 * on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALNETEC.Common {
    [Serializable]
    public class VerbInfoWellKnownSet {
        private List<VerbInfo> _allVerbs = new List<VerbInfo>();

        /// <summary>
        /// Only code in the same assembly can build a set; replacing slots of the passed array
        /// later does not change the list.
        /// </summary>
        internal VerbInfoWellKnownSet(VerbInfo[] yAllVerbs) {
            _allVerbs.AddRange(yAllVerbs);
        }
        public VerbInfo GetVerb(VerbWellKnownTyp yTyp) {
            // If several verbs share a type, only the earliest is ever returned; with no match
            // this yields the default value.
            return _allVerbs.FirstOrDefault(vi => vi.WellKnownTyp == yTyp);
        }
        public bool ContainsVErb(VerbWellKnownTyp yTyp) {
            return _allVerbs.Any(vi => vi.WellKnownTyp == yTyp);
        }

        public IEnumerable<VerbInfo> Verbs {
            get {
                return _allVerbs;
            }
        }
        /// <summary>
        /// These properties give the default value when the verb is absent, so ContainsVErb can be
        /// checked first.
        /// </summary>
        public VerbInfo WKVerbEdit {
            get {
                return this.GetVerb(VerbWellKnownTyp.Edit);
            }
        }
        public VerbInfo WKVerbOpen {
            get {
                return this.GetVerb(VerbWellKnownTyp.Open);
            }
        }
        public VerbInfo WKVerbOpenAsReadOnly {
            get {
                return this.GetVerb(VerbWellKnownTyp.OpenAsReadOnly);
            }
        }
        public VerbInfo WKVerbPrint {
            get {
                return this.GetVerb(VerbWellKnownTyp.Print);
            }
        }
        public VerbInfo WKVerbPrintShowDialog {
            get {
                return this.GetVerb(VerbWellKnownTyp.PrintShowDialog);
            }
        }
        public VerbInfo WKVerbPrintTo {
            get {
                return this.GetVerb(VerbWellKnownTyp.PrintTo);
            }
        }
    }
}
