using System;
using System.Windows.Forms;


namespace CALNETEC.Windows.Forms.Suche
{

    /// <summary>Eventargs für die Suchmethode</summary>
    [Serializable()]
    public class SearchAndReplaceEventArgs : System.EventArgs
    {

        #region private

        /// <summary>
        /// Stays null when the constructor is given null; GetMessageboxParent then falls back to
        /// the caller's alternative.
        /// </summary>
        private IWin32Window _messageboxParent = null;

        private SearchMode _searchMode;

        /// <summary>
        /// Set in the constructor and replaceable later through the setter, since the class is
        /// mutable.
        /// </summary>
        private string _suchBegriff = "";

        private string _replacement = "";

        #endregion

        #region Constructor

        /// <summary>Konstruktor für die EventArgs für die Suchmethode</summary>
        public SearchAndReplaceEventArgs(IWin32Window yParent, string ySuchbegriff, string yReplacement, SearchMode ySearchMode)
        {
            _messageboxParent = yParent;
            // Stored as given, with no null check, so the empty-string defaults of the fields hold
            // only until the constructor runs.
            _suchBegriff = ySuchbegriff;
            _searchMode = ySearchMode;
            _replacement = yReplacement;
        }

        #endregion

        #region public Properties

        /// <summary>Der Suchbegriff</summary>
        public string SuchBegriff
        {
            get
            {
                return _suchBegriff;
            }
            set
            {
                _suchBegriff = value;
            }
        }

        /// <summary>Der Suchmodus z.B: Rückwärts usw.</summary>
        public SearchMode SearchMode
        {
            get
            {
                return _searchMode;
            }
            set
            {
                _searchMode = value;
            }
        }

        /// <summary>Gibt an,dass der die Suche rückwärts laufen soll</summary>
        public bool IsReverseSearch
        {
            get
            {
                // SearchMode is combined as bit flags, so several options can be set at once; the
                // mask test is true whenever the Reverse bit is present, whatever else is set.
                return (this.SearchMode & SearchMode.Reverse) ==  SearchMode.Reverse;
            }
        }

        /// <summary>Gibt an,dass der die Suchparameter zurückgesetzt werden sollen</summary>
        public bool IsResetSearch
        {
            get
            {
                return (this.SearchMode & SearchMode.ResetSuche) ==  SearchMode.ResetSuche;
            }
        }

        /// <summary>Gibt an, ob der Suchbegriff ein Regulärer Ausdruck ist</summary>
        public bool IsRegexSearch
        {
            get
            {
                return (this.SearchMode & SearchMode.RegexSearch) == SearchMode.RegexSearch;
            }
        }

        /// <summary>Gibt an, ob die Suche case sensitive ausgeführt werden soll</summary>
        public bool IsCaseSensitiveSearch
        {
            get
            {
                return (this.SearchMode & SearchMode.CaseSensitive) == SearchMode.CaseSensitive;
            }
        }

        /// <summary>Gibt an, dass gesucht und ersetzt werden soll</summary>
        public bool IsReplace
        {
            get
            {
                return (this.SearchMode & SearchMode.Replace) == SearchMode.Replace;
            }
        }

        /// <summary>Gibt an, dass alle Stellen ersetzt werden sollen</summary>
        public bool IsReplaceAll
        {
            get
            {
                // Tested on its own flag, independent of IsReplace; a caller handling replace-all
                // has to check this flag and not rely on IsReplace being set too.
                return (this.SearchMode & SearchMode.ReplaceAll) == SearchMode.ReplaceAll;
            }
        }

        /// <summary>Der Text, durch den der Suchbegriff ersetzt werden soll</summary>
        public string Replacement
        {
            get
            {
                return _replacement;
            }
            set
            {
                _replacement = value;
            }
        }


        #endregion public Properties

        #region public Methoden


        /// <summary>Gibt den Controll zurück der für eine Messagebox verwendet wird</summary>
       public IWin32Window GetMessageboxParent(IWin32Window yAlternative)
        {
            // A parent given at construction always wins; the alternative is used only when none
            // was given, and may itself be null.
            if (_messageboxParent == null)
            {
                return yAlternative;
            }
            return _messageboxParent;
        }

        #endregion
    }
}
