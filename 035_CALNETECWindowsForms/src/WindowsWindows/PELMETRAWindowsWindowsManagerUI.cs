using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Images;


namespace CALNETEC.Windows.Forms.WindowsWindows
{
    /// <summary>
    /// UI-Manager für Windows-Windows
    /// </summary>
    /// <remarks></remarks>
    public class PELMETRAWindowsWindowsManagerUI : IDisposable
    {
        /// <summary>
        /// Holds the last seen windows keyed by 32-bit handle. It is the baseline for the change
        /// check, and every check replaces it.
        /// </summary>
        HashtableEx<int, PELMETRAWindowsWindow> _lastSituation = new HashtableEx<int, PELMETRAWindowsWindow>();
        private readonly object _lastSituationLock = new object();

        public void Dispose()
        {
        }

        /// <summary>
        /// Gibt alle WindowsWindows zurück, optional gefiltert.
        /// </summary>
        /// <remarks></remarks>
        public WindowsWindow[] GetWindowsWindows(PELMETRAWindowsWindowsFilter yFilter = null)
        {
            List<WindowsWindow> lResult = new List<WindowsWindow>();
            try
            {
                if (yFilter == null)
                {
                    lResult.AddRange(WindowsWindow.GetWindows());
                }
                else
                {
                    foreach (WindowsWindow WW in WindowsWindow.GetWindows())
                    {
                        if (yFilter.MatchesNative(WW))
                        {
                            lResult.Add(WW);
                        }
                    }
                }
            }
            catch (Exception xxx)
            {
                DebugLogE.WriteLine(new CALNETEC.Common.Exceptions.ExceptionInfo(xxx));
            }
            return lResult.ToArray();
        }

        #region Erweiterungen

        /// <summary>
        /// Prüft, ob sich die WindowsWindow-Situation geändert hat.
        /// </summary>
        /// <param name="yCurrentOpen">Die aktuell offenen Fenster.</param>
        /// <returns>True wenn irgendwas an der Fenster-Liste geändert wurde</returns>
        /// <remarks></remarks>
        public Boolean PELMETRACheckWindowsSituationChanged(out PELMETRAWindowsWindow[] yCurrentOpen)
        {
            // die aktuelle ww-liste holen
            HashtableEx<int, PELMETRAWindowsWindow> theseWindowsWindows = PELMETRAGetWindowsHTX(null);


            // The lock is taken on a fixed object, because the finally block swaps the table.
            lock (_lastSituationLock)
            {
                try
                {
                    // wenn die anzahl ungleich ist, ist's schonmal geändert
                    if (_lastSituation.Count != theseWindowsWindows.Count)
                    {
                        // Every early return still runs the finally block, so the new snapshot is
                        // stored and yCurrentOpen is set on all paths.
                        return true;
                    }

                    // dann jedes hwnd machen
                    foreach (int hWnd in theseWindowsWindows.KeysToArray())
                    {
                        PELMETRAWindowsWindow newWW = theseWindowsWindows[hWnd];
                        // This relies on the indexer returning null for a missing key, which is
                        // treated as a newly opened window.
                        PELMETRAWindowsWindow currentWW = _lastSituation[hWnd];

                        // gab's das unter lastSituation noch nicht?
                        if (currentWW == null)
                        {
                            return true;
                        }

                        // wenn nicht gleich:
                        if (!newWW.Equals(currentWW))
                        {
                            return true;
                        }
                    }

                    // dann jedes hwnd machen
                    foreach (int hWnd in _lastSituation.KeysToArray())
                    {
                        // gibt es nicht mehr:
                        if (!theseWindowsWindows.ContainsKey(hWnd))
                        {
                            return true;
                        }
                    }

                    return false;
                }
                finally
                {
                    // The baseline is replaced whatever the result, so two checks in a row with no
                    // window changes give false the second time.
                    _lastSituation = theseWindowsWindows;
                    yCurrentOpen = _lastSituation.ValuesToArray();
                }
            }
        }



        /// <summary>
        /// Erstellt ein HWND-indiziertes Hashtable der Windows-Windows,
        /// das bei anschl. Fensteränderungsanfragen mit verglichen werden kann.
        /// </summary>
        /// <param name="yPELMETRAWindowsWindows">Wenn angegeben, werden diese Fenster verwendet, ansonsten werden die aktuellen Fenster abgefragt.
        /// </param>        
        /// <remarks></remarks>
        public HashtableEx<int, PELMETRAWindowsWindow> PELMETRAGetWindowsHTX(PELMETRAWindowsWindow[] yPELMETRAWindowsWindows = null)
        {
            HashtableEx<int, PELMETRAWindowsWindow> ex = new HashtableEx<int, PELMETRAWindowsWindow>();
            if (yPELMETRAWindowsWindows == null)
            {
                yPELMETRAWindowsWindows = this.PELMETRAGetWindows();
            }

            foreach (PELMETRAWindowsWindow this_ww in yPELMETRAWindowsWindows)
            {
                // IntPtr is cast to Int32 for the key; this cast throws OverflowException for a
                // handle value that does not fit in 32 bits.
                ex[(Int32)this_ww.HWnd] = this_ww;
            }
            return ex;
        }

        /// <summary>
        /// Gibt alle PELMETRAWindowsWindow-Objekte zurück.
        /// </summary>
        /// <remarks></remarks>
        public PELMETRAWindowsWindow[] PELMETRAGetWindows()
        {
            List<PELMETRAWindowsWindow> ww2 = new List<PELMETRAWindowsWindow>();
            foreach (WindowsWindow ww in WindowsWindow.GetWindows())
            {
                ww2.Add(new PELMETRAWindowsWindow(ww));
            }
            return ww2.ToArray();
        }


        /// <summary>
        /// Gibt alle Windows-Windows gefiltert zurück.
        /// </summary>
        /// <param name="yFilter">Optionaler Filter.</param>        
        public PELMETRAWindowsWindow[] PELMETRAGetWindows(PELMETRAWindowsWindowsFilter yFilter)
        {
            return PELMETRAGetWindows(yFilter, false);
        }
        /// <summary>
        /// Gibt alle Windows-Windows gefiltert zurück.
        /// </summary>
        /// <param name="yFilter">Optionaler Filter.</param>        
        /// <param name="ySetLastWindowsSituation">Wenn True, wird die abgefragte Liste als letzte Fenstersituation gemerkt.</param>        
        public PELMETRAWindowsWindow[] PELMETRAGetWindows(PELMETRAWindowsWindowsFilter yFilter, Boolean ySetLastWindowsSituation)
        {
            List<PELMETRAWindowsWindow> lResult = new List<PELMETRAWindowsWindow>();

            // Liste mit allen Windows erstellen
            try
            {
                PELMETRAWindowsWindow[] ww2 = this.PELMETRAGetWindows();
                if (ySetLastWindowsSituation)
                {
                    lock (_lastSituationLock)
                    {
                        _lastSituation = PELMETRAGetWindowsHTX(ww2);
                    }
                }


                if (yFilter != null)
                {
                    lResult.AddRange(this.PELMETRAGetFilteredWindows(ww2, yFilter));
                }
                else
                {
                    lResult.AddRange(ww2);
                }
            }
            catch (Exception xxx)
            {
                DebugLogE.WriteLine(new CALNETEC.Common.Exceptions.ExceptionInfo(xxx));
            }
            return lResult.ToArray();
        }


        /// <summary>
        /// Filtert die im Parameter angegebene Liste nach den angegebenen Parametern.
        /// </summary>
        /// <remarks></remarks>
        public PELMETRAWindowsWindow[] PELMETRAGetFilteredWindows(PELMETRAWindowsWindow[] yPELMETRAWindows, PELMETRAWindowsWindowsFilter yFilter)
        {
            List<PELMETRAWindowsWindow> lResult = new List<PELMETRAWindowsWindow>();

            // die gesamtliste durchtesten
            try
            {
                if (yFilter == null)
                {
                    lResult.AddRange(yPELMETRAWindows);
                }
                else
                {
                    foreach (PELMETRAWindowsWindow ww in yPELMETRAWindows)
                    {
                        if (yFilter.Matches(ww))
                        {
                            lResult.Add(ww);
                        }
                    }
                }
            }
            catch (Exception xxx)
            {
                DebugLogE.WriteLine(new CALNETEC.Common.Exceptions.ExceptionInfo(xxx));
            }
            return lResult.ToArray();
        }

        #endregion

        /// <summary>
        /// Bringt ein Fenster in den Vordergrund.
        /// </summary>
        /// <param name="yForm">Das Fenster.</param>
        /// <returns>True wenn erfolgreich.</returns>        
        public Boolean PELMETRABringToFrontWithAPI(IWin32Window yForm)
        {
            return WindowsWindow.BringToFront(yForm);
        }
    }

    /// <summary>
    /// Filter zum Filtern von <see cref="WindowsWindow"/>s anhand 
    /// von Allowlists, Denylists und Attributen wie dem Sichtbar-Flag.
    /// </summary>       
    [Serializable()]
    public class PELMETRAWindowsWindowsFilter
    {
        /// <summary>
        /// Matches names against a list of patterns without regard to case. An empty list returns
        /// the caller's default value.
        /// </summary>
        public class TextFilter
        {
            public TextFilter(Boolean yUseContains = true)
            {
                this._useContains = yUseContains;
            }

            /// <summary>
            /// Contains mode: a match anywhere in yTest. Otherwise: a prefix match, or, when the
            /// pattern starts with *, a match anywhere after all * are removed. For example,
            /// "*note" matches "Notepad", while "pad" does not match "Notepad".
            /// </summary>
            public Boolean NameMatches(String yTest, Boolean yDefaultIfNone)
            {
                if (this.Names.Count == 0)
                {
                    return yDefaultIfNone;
                }

                foreach (String lname in this.Names)
                {
                    if (this._useContains)
                    {
                        // enthält-suche
                        if (yTest.ToLowerInvariant().Contains(lname.ToLowerInvariant()))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // mit führendem wildcard als enthält-suche
                        if (lname.StartsWith("*"))
                        {
                            // Replace removes every *, not just the leading one, so "*a*b"
                            // searches for "ab".
                            if (yTest.ToLowerInvariant().Contains(lname.Replace("*", "").ToLowerInvariant()))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if (yTest.ToLowerInvariant().StartsWith(lname.ToLowerInvariant()))
                            {
                                return true;
                            }
                        }
                    }
                }


                return false;
            }

            public Int32 Count
            {
                get
                {
                    return this.Names.Count;
                }
            }
            public void Add(String yName)
            {
                this.Names.Add(yName);
            }

            List<String> _names = new List<string>();
            public List<String> Names
            {
                get
                {
                    return this._names;
                }
            }
            Boolean _useContains = true;
            public Boolean UseContains
            {
                get
                {
                    return this._useContains;
                }
                set
                {
                    this._useContains = value;
                }
            }
        }

        /// <summary>
        /// Sets the match mode on all four text filters through the UseContains property.
        /// </summary>
        public PELMETRAWindowsWindowsFilter(Boolean yUseContains)
        {
            this.UseContains = yUseContains;
        }

        /// <summary>
        /// Liste der einzuschließenden HWnds
        /// </summary>
        List<IntPtr> _hwndsInclude = new List<IntPtr>();
        /// <summary>
        /// Liste der nicht einzuschließenden HWnds
        /// </summary>
        List<IntPtr> _hwndsExclude = new List<IntPtr>();
        /// <summary>
        /// Liste der einzuschließenden ProzessIDs
        /// </summary>
        List<Int32> _pidsInclude = new List<Int32>();
        /// <summary>
        /// Liste der nicht einzuschließenden ProzessIDs
        /// </summary>
        List<Int32> _pidsExclude = new List<Int32>();
        /// <summary>
        /// Liste der einzuschließenden Klassenamen
        /// </summary>
        TextFilter _classNamesInclude = new TextFilter();
        /// <summary>
        /// Liste der nicht einzuschließenden Klassenamen
        /// </summary>
        TextFilter _classNamesExclude = new TextFilter();
        /// <summary>
        /// Liste der einzuschließenden Titel
        /// </summary>
        TextFilter _titlesInclude = new TextFilter();
        /// <summary>
        /// Liste der nicht einzuschließenden Titel
        /// </summary>
        TextFilter _titlesExclude = new TextFilter();
        /// <summary>
        /// Wenn True, wird die Funktion 'inhaltet' genutzt, ansonsten 'beginnt mit' bzw. am Anfang ein * wird inhalt genutzt
        /// </summary>
        Boolean _useContains = true;
        /// <summary>
        /// Sichtbarkeits-Flag
        /// </summary>
        XMLBoolean _visible;
        /// <summary>
        /// Top-Level-Fenster-Flag
        /// </summary>
        XMLBoolean _wasFirst;
        /// <summary>
        /// IsActive-Flag
        /// </summary>
        XMLBoolean _isActive;

        /// <summary>
        /// Matches-Check mit verschiedenen Text-Vergleichen
        /// </summary>
        public Boolean Matches(PELMETRAWindowsWindow yWW)
        {
            // Each flag uses three states: TRUE keeps only windows with the flag set, FALSE keeps
            // only windows with it cleared, and any other value leaves the flag out of the filter.
            if (yWW.IsActive == true && this.IsActive == XMLBoolean.FALSE) return false;
            if (yWW.IsActive == false && this.IsActive == XMLBoolean.TRUE) return false;

            if (yWW.WasFirst == true && this.WasFirst == XMLBoolean.FALSE) return false;
            if (yWW.WasFirst == false && this.WasFirst == XMLBoolean.TRUE) return false;

            if (yWW.Visible == true && this.Visible == XMLBoolean.FALSE) return false;
            if (yWW.Visible == false && this.Visible == XMLBoolean.TRUE) return false;


            // An empty include list means include everything, so an exclude-only filter still
            // works. The exclude list is checked only for names the include list accepted.
            if (this.ClassNamesInclude.Count > 0 || this.ClassNamesExclude.Count > 0)
            {
                Boolean isInInclude = this.ClassNamesInclude.NameMatches(yWW.ClassName, true);
                if (isInInclude)
                {
                    Boolean isInExclude = this.ClassNamesExclude.NameMatches(yWW.ClassName, false);
                    isInInclude = isInInclude && !isInExclude;
                }
                if (!isInInclude)
                {
                    return false;
                }
            }

            if (this.TitlesInclude.Count > 0 || this.TitlesExclude.Count > 0)
            {
                Boolean isInInclude = this.TitlesInclude.NameMatches(yWW.Title, true);
                if (isInInclude)
                {
                    Boolean isInExclude = this.TitlesExclude.NameMatches(yWW.Title, false);
                    isInInclude = isInInclude && !isInExclude;
                }
                if (!isInInclude)
                {
                    return false;
                }
            }

            // The handle and PID lists follow the same rule: an empty list does not filter
            // anything.
            if (this.HWndsInclude.Count > 0 && !this.HWndsInclude.Contains(yWW.HWnd)) return false;
            if (this.HWndsExclude.Count > 0 && this.HWndsExclude.Contains(yWW.HWnd)) return false;

            // The unsigned PID is cast to Int32 to compare with the list.
            if (this.PIDsInclude.Count > 0 && !this.PIDsInclude.Contains((Int32)yWW.PID)) return false;
            if (this.PIDsExclude.Count > 0 && this.PIDsExclude.Contains((Int32)yWW.PID)) return false;

            return true;
        }



        /// <summary>
        /// Matches-Check für ein natives WindowsWindow,
        /// das dazu in ein PELMETRAWindowsWindow umgewandelt wird.
        /// </summary>
        public Boolean MatchesNative(WindowsWindow yWindowsWindow)
        {
            return this.Matches(new PELMETRAWindowsWindow(yWindowsWindow));
        }

        /// <summary>
        /// Liste der einzuschließenden HWnds
        /// </summary>
        public List<IntPtr> HWndsInclude
        {
            get
            {
                return this._hwndsInclude;
            }
        }
        /// <summary>
        /// Liste der nicht einzuschließenden HWnds
        /// </summary>
        public List<IntPtr> HWndsExclude
        {
            get
            {
                return this._hwndsExclude;
            }
        }

        /// <summary>
        /// Liste der einzuschließenden ProzessIDs
        /// </summary>
        public List<Int32> PIDsInclude
        {
            get
            {
                return this._pidsInclude;
            }
        }
        /// <summary>
        /// Liste der nicht einzuschließenden ProzessIDs
        /// </summary>
        public List<Int32> PIDsExclude
        {
            get
            {
                return this._pidsExclude;
            }
        }
        /// <summary>
        /// Liste der einzuschließenden Klassenamen
        /// </summary>
        public TextFilter ClassNamesInclude
        {
            get
            {
                return this._classNamesInclude;
            }
        }
        /// <summary>
        /// Liste der nicht einzuschließenden Klassenamen
        /// </summary>
        public TextFilter ClassNamesExclude
        {
            get
            {
                return this._classNamesExclude;
            }
        }
        /// <summary>
        /// Liste der einzuschließenden Titel
        /// </summary>
        public TextFilter TitlesInclude
        {
            get
            {
                return this._titlesInclude;
            }
        }
        /// <summary>
        /// Liste der nicht einzuschließenden Titel
        /// </summary>
        public TextFilter TitlesExclude
        {
            get
            {
                return this._titlesExclude;
            }
        }
        /// <summary>
        /// Sichtbarkeits-Flag
        /// </summary>
        public XMLBoolean Visible
        {
            get
            {
                return this._visible;
            }
            set
            {
                this._visible = value;
            }
        }
        /// <summary>
        /// Top-Level-Fenster-Flag
        /// </summary>
        public XMLBoolean WasFirst
        {
            get
            {
                return this._wasFirst;
            }
            set
            {
                this._wasFirst = value;
            }
        }
        /// <summary>
        /// IsActive-Flag
        /// </summary>
        public XMLBoolean IsActive
        {
            get
            {
                return this._isActive;
            }
            set
            {
                this._isActive = value;
            }
        }

        /// <summary>
        /// Wenn True, wird die Funktion 'inhaltet' genutzt, ansonsten 'beginnt mit' bzw. am Anfang ein * wird inhalt genutzt
        /// </summary>
        /// <remarks></remarks>
        public Boolean UseContains
        {
            get
            {
                return this._useContains;
            }
            set
            {
                // The value is passed on to every text filter, so setting it after names were
                // added changes how those names match.
                this._useContains = value;
                this.ClassNamesInclude.UseContains = value;
                this.ClassNamesExclude.UseContains = value;
                this.TitlesInclude.UseContains = value;
                this.TitlesExclude.UseContains = value;
            }
        }
    }

    /// <summary>
    /// Format für in Tabellen zu repräsentierende WindowsWindows
    /// </summary>
    /// <remarks></remarks>
    [Serializable()]
    public class PELMETRAWindowsWindow
    {
        /// <summary>
        /// Abfrage des Original
        /// </summary>
        public WindowsWindow GetWindowsWindow()
        {
            foreach (WindowsWindow ww in WindowsWindow.GetWindows())
            {
                if (ww.HWnd == this._HWnd)
                {
                    return ww;
                }
            }
            return null;
        }

        /// <summary>
        /// BringToFront nach hWnd-Suche.
        /// </summary>
        public Boolean BringToFront()
        {
            WindowsWindow ww = this.GetWindowsWindow();
            // Returns false without any call when the window cannot be found.
            return ww != null && ww.BringToFront();
        }

        /// <summary>
        /// Prüft Gleichheit mit nativem WindowsWindow
        /// </summary>
        public Boolean EqualsWW(WindowsWindow yWW)
        {
            PELMETRAWindowsWindow ww = new PELMETRAWindowsWindow(yWW);
            return (this.Equals(ww));
        }

        /// <summary>
        /// Prüft Gleichheit mit eigenem Typ
        /// </summary>
        public Boolean Equals(PELMETRAWindowsWindow yWW)
        {
            return this._HWnd == yWW.HWnd
                && this._PID == yWW.PID
                && this._className == yWW.ClassName
                && this._title == yWW.Title
                && this._visible == yWW.Visible
                && this._wasFirst == yWW.WasFirst
                && this._isActive == yWW.IsActive;
        }


        /// <summary>
        /// Konstruktor mit nativem WindowsWindow
        /// </summary>
        public PELMETRAWindowsWindow(WindowsWindow yWW)
        {
            this.ImportFrom(yWW);
        }

        /// <summary>
        /// Import von WindowsWindow
        /// </summary>
        public void ImportFrom(WindowsWindow yWW)
        {
            this._HWnd = yWW.HWnd;

            this._PID = yWW.PID;
            this._className = yWW.ClassName;
            this._title = yWW.Title;

            this._visible = yWW.Visible;
            this._wasFirst = yWW.WasFirst;
            this._isActive = yWW.IsActive;
        }


        #region Properties

        IntPtr _HWnd = IntPtr.Zero;
        /// <summary>
        /// Window-Handle (handle vom Fenster)
        /// </summary>
        public IntPtr HWnd
        {
            get
            {
                return this._HWnd;
            }
        }
        UInt32 _PID = 0;
        /// <summary>
        /// Process-ID zum HWnd
        /// </summary>
        public UInt32 PID
        {
            get
            {
                return _PID;
            }
        }

        String _className = "";
        /// <summary>
        /// Klassenname
        /// </summary>
        public String ClassName
        {
            get
            {
                return this._className;
            }
        }
        String _title = "";
        /// <summary>
        /// Titel des Fensters
        /// </summary>
        public String Title
        {
            get
            {
                return this._title;
            }
        }

        Boolean _visible = false;
        /// <summary>
        /// Sichtbar-Flag
        /// </summary>
        public Boolean Visible
        {
            get
            {
                return this._visible;
            }
        }
        Boolean _wasFirst = false;
        /// <summary>
        /// Top-Level-Window-Flag
        /// </summary>
        public Boolean WasFirst
        {
            get
            {
                return this._wasFirst;
            }
        }
        Boolean _isActive = false;
        /// <summary>
        /// Aktiv-Flag
        /// </summary>
        public Boolean IsActive
        {
            get
            {
                return this._isActive;
            }
        }
        #endregion
    }
}
