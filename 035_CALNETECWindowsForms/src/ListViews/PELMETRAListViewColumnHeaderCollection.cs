/*
 * Keeps a list view's column definitions separate from the WinForms columns actually shown, and
 * translates between the two. Each header carries its position in Headers (which is also the
 * control's column order), a DisplayIndex counted over all columns including hidden ones,
 * visibility and width. PELMETRAApplyToListView rebuilds the control's Columns, sorters and
 * special column types from the visible headers, and takes a snapshot of the first applied set as
 * Defaults. The reorder and width handlers write the control's changes back into the headers,
 * matching control columns, which cover visible columns only, to headers by Name. Any method that
 * reaches the control or ListUIEvents needs the parent passed to the constructor.
 */
using CALNETEC.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ListViews
{
    /// <summary>
    /// Enumerating the collection walks Headers in list order, not display order; use
    /// GetHeadersByDisplayIndex or VisiblesByDisplayIndex when the on-screen order matters.
    /// </summary>
    public class PELMETRAListViewColumnHeaderCollection : IEnumerable<PELMETRAListViewColumnHeader>, IDisposable
    {

        /// <summary>
        /// PELMETRAClearHeaderCollection replaces this list rather than clearing it, so a reference
        /// obtained from Headers before that call keeps pointing at the old columns.
        /// </summary>
        private List<PELMETRAListViewColumnHeader> _headers = new List<PELMETRAListViewColumnHeader>();
        /// <summary>
        /// Returns the live list, so callers can add or remove entries directly. Unlike Add, that
        /// skips setting Index and DisplayIndex.
        /// </summary>
        public List<PELMETRAListViewColumnHeader> Headers
        {
            get
            {
                return _headers;
            }
        }

        /// <summary>
        /// Null after the parameterless constructor and after Dispose; in both states the methods
        /// that reach the control or ListUIEvents fail with a NullReferenceException.
        /// </summary>
        private IE2KListViewBase _parentListView;

        /// <summary>
        /// Stays null until the first PELMETRAApplyToListView, which fills it with clones of
        /// Headers. PELMETRAClearHeaderCollection and PELMETRAResetDefaultHeaders set it back to
        /// null, so the next apply takes a new snapshot.
        /// </summary>
        private List<PELMETRAListViewColumnHeader> _defaults;
        /// <summary>
        /// Returns the stored list itself. Changes made through it change what
        /// PELMETRAResetColumnHeadersToDefault restores later.
        /// </summary>
        public List<PELMETRAListViewColumnHeader> Defaults
        {
            get
            {
                return _defaults;
            }
        }

        /// <summary>
        /// Both enumerators delegate to the List enumerator of Headers. Changing Headers while
        /// enumerating throws InvalidOperationException.
        /// </summary>
        public IEnumerator<PELMETRAListViewColumnHeader> GetEnumerator()
        {
            return this.Headers.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Headers.GetEnumerator();
        }

        /// <summary>
        /// Raised by one on every PELMETRAApplyToListView and never lowered.
        /// </summary>
        private int _headersAppliedCount = 0;
        /// <summary>True, wenn die Spaltenangaben einmal mit der ListView verknüpft wurden</summary>
        public bool HeadersAppliedOnce
        {
            get
            {
                // True once PELMETRAApplyToListView has run at least once. Clearing the headers or
                // resetting the defaults does not make it false again.
                return (_headersAppliedCount > 0);
            }
        }

        /// <summary>
        /// When set, the width and auto-size methods below skip their DebugLog entries; the
        /// constructor copies the value from a PELMETRAListView parent.
        /// </summary>
        private bool _isDiagnosticList = false;
        /// <summary>
        /// Eigenschaften: Standard Nein
        /// </summary>
        public bool IsDiagnosticList
        {
            get
            {
                return _isDiagnosticList;
            }
            set
            {
                _isDiagnosticList = value;
            }
        }

        /// <summary>
        /// Linear scan that stops at the first hidden column; an empty collection gives false.
        /// </summary>
        public bool HasAnyInvisibleColumns
        {
            get
            {
                foreach (PELMETRAListViewColumnHeader tmpHeader in Headers)
                {
                    if (!tmpHeader.Visible) return true;
                }
                return false;
            }
        }

        /// <summary>Anzahl Elemente in der Collection, mit oder ohne sichtbare Spalten</summary>
        public Int32 Count
        {
            get
            {
                return Headers.Count;
            }
        }

        /// <summary>
        /// Position-based access straight into the list, so an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException instead of returning null.
        /// </summary>
        public PELMETRAListViewColumnHeader this[int index]
        {
            get
            {
                return Headers[index];
            }
        }

        /// <summary>
        /// Name-based access through GetHeaderByName; an unknown name gives null, and with
        /// duplicate names the earliest added column wins.
        /// </summary>
        public PELMETRAListViewColumnHeader this[string name]
        {
            get
            {
                return GetHeaderByName(name);
            }
        }



        public PELMETRAListViewColumnHeaderCollection()
        {
           
        }

        /// <summary>
        /// The diagnostic flag is copied once here. A later change on the parent list view is not
        /// picked up, and parents of other types leave it false.
        /// </summary>
        public PELMETRAListViewColumnHeaderCollection(IE2KListViewBase yParent)
        {
            _parentListView = yParent;
            if (_parentListView is PELMETRAListView tmpEx)
            {
                IsDiagnosticList = tmpEx.IsDiagnosticList;
            }
        }

        /// <summary>
        /// The finalizer only drops the parent reference. Dispose does not suppress finalization,
        /// so the finalizer still runs later and simply clears the field again.
        /// </summary>
        ~PELMETRAListViewColumnHeaderCollection()
        {
            Dispose(false);
        }
        /// <summary>
        /// The disposing flag is ignored; both paths only drop the parent reference and leave the
        /// header objects untouched.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            _parentListView = null;
        }

        /// <summary>
        /// After this call the collection keeps its headers, but anything that reaches
        /// _parentListView fails.
        /// </summary>
        public void Dispose()
        {
            Dispose(false);
        }

        /// <summary>
        /// Setzt den Text der Spalten-Ueberschrift
        /// </summary>
        /// <param name="yName">Fachlicher Name</param>
        /// <param name="yText">Anzuzeigender Text</param>
        public void SetColumnHeaderText(string yName, string yText)
        {
            // An unknown name is ignored silently. Only the stored header text changes, so the
            // shown column title follows once the header pushes it to its effective column or the
            // collection is applied again.
            PELMETRAListViewColumnHeader tmpHeader = this[yName];
            if (tmpHeader != null)
            {
                tmpHeader.Text = yText;
            }
        }

        /// <summary>
        /// Resolves the parent's DefaultSearchColumn name through the name indexer, so it returns
        /// null when no header carries that name.
        /// </summary>
        public PELMETRAListViewColumnHeader GetDefaultSearchColumn()
        {
            return this[_parentListView.DefaultSearchColumn];
        }

        /// <summary>
        /// Ändert die Sichtbarkeit einer Spalte 
        /// </summary>
        /// <param name="yName">Fachlicher Name</param>
        /// <param name="yVisible">Sichtbarkeit</param>
        public void SetColumnVisibility(string yName, bool yVisible)
        {
            // Only the flag changes and nobody is notified; the control shows it after the next
            // PELMETRAApplyToListView. PELMETRASetColumnVisibility also notifies the list view.
            PELMETRAListViewColumnHeader tmpHeader = this[yName];
            if (tmpHeader != null)
            {
                tmpHeader.Visible = yVisible;
            }
        }

        /// <summary>
        /// Adds the column to this collection only; the control shows it after
        /// PELMETRAApplyToListView. A name already present is not rejected, and name lookups then
        /// find the earlier column.
        /// </summary>
        public PELMETRAListViewColumnHeader Add(string yName, string yText, int yWidth = 200, HorizontalAlignment yTextAlign = HorizontalAlignment.Left, bool yVisible = true, PELMETRAListAutoSizeType yAutoSize = PELMETRAListAutoSizeType.None, int yMinimumWidth = 10, int yMaximumWidth = Int32.MaxValue / 2, PELMETRAListSortType ySortType = PELMETRAListSortType.None, string yToolTipText = null, string yDescription = null)
        {

            PELMETRAListViewColumnHeader tmpColumnHeader = new PELMETRAListViewColumnHeader();
            tmpColumnHeader.Name = yName;
            tmpColumnHeader.Text = yText;
            tmpColumnHeader.TextAlign = yTextAlign;
            tmpColumnHeader.Visible = yVisible;
            // The auto-size settings are set before Width, with the fourth argument fixed at 0.
            // Min, max and auto-size type are therefore already in place when the width is
            // assigned.
            tmpColumnHeader.SetAutoSize(yAutoSize, yMinimumWidth, yMaximumWidth, 0);

            tmpColumnHeader.Width = yWidth;
            tmpColumnHeader.SortType = ySortType;

            // Sortable is derived from the sort type: PELMETRAListSortType.None gives a column the
            // user cannot sort, and every other type gives a sortable one.
            tmpColumnHeader.Sortable = ySortType != PELMETRAListSortType.None;

            tmpColumnHeader.ToolTipText = yToolTipText;
            tmpColumnHeader.Description = yDescription;

            // Index and DisplayIndex both get the count before insertion. With two columns
            // present, the third gets 2 and 2, so it sits last in data order and in display order.
            // If earlier reorders kept display indexes at 0..n-1, they stay gap-free.
            tmpColumnHeader.SetIndexInternal(Headers.Count);
            tmpColumnHeader.DisplayIndex = Headers.Count;

            Headers.Add(tmpColumnHeader);

            return tmpColumnHeader;
        }




        /// <summary>
        /// Gibt die PELMETRAListViewColumnHeader anhand des Spaltenindex der ListView zurück
        /// </summary>
        public PELMETRAListViewColumnHeader GetPELMETRAHeaderByEffectiveColumnIndex(int yColumnIndex)
        {
            // The effective index is a position in the control's Columns, which holds only the
            // visible headers. The header is found again by the column's Name. An index out of
            // range, or a control column whose name has no header, gives null.
            if ((yColumnIndex >= 0) && (yColumnIndex < _parentListView.MeAsPELMETRAListView.Columns.Count))
            {
                System.Windows.Forms.ColumnHeader tmpEntry = _parentListView.MeAsPELMETRAListView.Columns[yColumnIndex];
                return this[tmpEntry.Name];
            }
            return null;
        }

        /// <summary>
        /// Gibt die PELMETRAListViewColumnHeader anhand des Display-Index der ListView zurück
        /// </summary>
        public PELMETRAListViewColumnHeader GetPELMETRAHeaderByDisplayIndex(int yDisplayIndex)
        {
            // Compares the control's DisplayIndex, which counts visible columns only, so the
            // result can differ from GetHeaderByDisplayIndex for the same number when hidden
            // columns come earlier.
            foreach (System.Windows.Forms.ColumnHeader tmpEntry in _parentListView.MeAsPELMETRAListView.Columns)
            {
                if (tmpEntry.DisplayIndex == yDisplayIndex)
                {
                    return this[tmpEntry.Name];
                }
            }
            return null;
        }

        /// <summary>
        /// Gibt die folgende sichtbare Spalte zurück
        /// </summary>
        public PELMETRAListViewColumnHeader GetNexVisibleColumnHeader(System.Windows.Forms.ColumnHeader yHeader)
        {
            // Walks all headers in display order and, after the one named like yHeader, returns
            // the first visible one. With display order A, B (hidden), C, passing A gives C.
            // Passing the last visible column, or a name that is not present, gives null.
            Boolean tmpFoundHeader = false;
            foreach (PELMETRAListViewColumnHeader tmpEntry in GetHeadersByDisplayIndex())
            {
                if (!tmpFoundHeader)
                {
                    if (tmpEntry.Name == yHeader.Name)
                    {
                        tmpFoundHeader = true;
                    }
                }
                else
                {
                    if (tmpEntry.Visible)
                    {
                        return tmpEntry;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Handles the control's cancellable ColumnReordered event, whose indexes count visible
        /// columns only. It converts the move into header DisplayIndex values counted over all
        /// columns, shifting hidden columns that lie between the two positions as well.
        /// </summary>
        internal void AdjustDisplayIndexAfterColumnReorder(ColumnReorderedEventArgs e)
        {

            // Moves to or from the first display slot are cancelled, so the control keeps its
            // order and no header DisplayIndex is touched.
            if ((e.OldDisplayIndex == 0) || (e.NewDisplayIndex == 0))
            {
                // Die erste Spalte darf nie verschoben werden
                DebugLog.WriteLine("ColumnReordered: {0}, {1}->{2} CANCEL", e.Header.Text, e.OldDisplayIndex, e.NewDisplayIndex);
                e.Cancel = true;
                return;
            }

            // The target header is whichever visible column the control shows at the new display
            // index before the move takes effect. Its header DisplayIndex, not the control index,
            // becomes the moved column's new position.
            PELMETRAListViewColumnHeader tmpMovedHeader = this[e.Header.Name];
            PELMETRAListViewColumnHeader tmpNewPositionHeader = GetPELMETRAHeaderByDisplayIndex(e.NewDisplayIndex);
            DebugLog.WriteLine("ColumnReordered: {0}, {1}->{2}, eff {3}->{4}", e.Header.Text, e.OldDisplayIndex, e.NewDisplayIndex, tmpMovedHeader.DisplayIndex, tmpNewPositionHeader.DisplayIndex);

            // The display-ordered snapshot is taken before any DisplayIndex is changed below, so
            // each header is visited once, in its old order, while the loops rewrite the values.
            List<PELMETRAListViewColumnHeader> tmpHeaders = new List<PELMETRAListViewColumnHeader>(GetHeadersByDisplayIndex());
            //^ Bugfix: wenn auf Foreach umgestellt  => "Auflistung wurde geändert, die Auflistung oder Enumeration kann nicht vorgenommen werden"

            Int32 tmpDipOfMoved = tmpMovedHeader.DisplayIndex;
            // Both old positions are saved first because the moved header's DisplayIndex is
            // overwritten on the next statement and the loops compare against the old values.
            Int32 tmpDipNewPos = tmpNewPositionHeader.DisplayIndex;


            // Tausch matched auf die Position = Verschiebung nach innen
            tmpMovedHeader.DisplayIndex = tmpNewPositionHeader.DisplayIndex;

            // Moving left, every other header with DisplayIndex in [new, old) moves up by one.
            // Headers A0, B1 (hidden), C2, D3 are shown as A, C, D; dragging D from control slot 2
            // to 1 targets C (header 2), so D becomes 2 and C becomes 3, while hidden B stays 1.
            if (e.NewDisplayIndex < e.OldDisplayIndex)
            {
                // Coulumn von hinten nach vorne verschoben
                // Z.B. 2->1  
                // Alle Spalten werden um 1 nach hinten verschoben

                // Vorher: 1, 2, 3   
                // Nachher: 2, 1, 3

                foreach (PELMETRAListViewColumnHeader tmpHeader in tmpHeaders)
                {
                    if (tmpHeader.Name != tmpMovedHeader.Name)
                    {
                        // The half-open range leaves the header already at the old position out;
                        // that slot is now taken by the moved column.
                        if ((tmpHeader.DisplayIndex >= tmpDipNewPos) && (tmpHeader.DisplayIndex < tmpDipOfMoved))
                        {
                            // Zwei Spalte replacen
                            tmpHeader.DisplayIndex = tmpHeader.DisplayIndex + 1;
                            DebugLog.WriteLine("{0} {1}->{2}", tmpHeader.Name, tmpHeader.DisplayIndex - 1, tmpHeader.DisplayIndex);
                        }
                        else
                        {
                            DebugLog.WriteLine("{0} Skipped", tmpHeader.Name);
                        }
                    }
                }
            }
            else
            {
                // Spalte von vorne nach hinten verschoben
                // Z.B. 3->5 bei 5 Spalten
                // Vorher: 1, 2, 3, 4, 5
                // Nachher: 1, 2, 4, 5, 3

                // Alle Spalten werden um 1 nach vorne verschoben
                // die neue Spalte wird ganz hinten eingefügt

                foreach (PELMETRAListViewColumnHeader tmpHeader in tmpHeaders)
                {
                    // Moving right, every other header with DisplayIndex in (old, new] moves down
                    // by one. With A0, B1, C2, D3, E4, dragging B onto D's position gives B 3, C
                    // 1, D 2, leaving A0 and E4 as they were.
                    if (tmpHeader.Name != tmpMovedHeader.Name)
                    {
                        if ((tmpHeader.DisplayIndex <= tmpDipNewPos) && (tmpHeader.DisplayIndex > tmpDipOfMoved))
                        {
                            // Eine Header nach vorne replacen
                            tmpHeader.DisplayIndex = tmpHeader.DisplayIndex - 1;
                            DebugLog.WriteLine("{0} {1}->{2}", tmpHeader.Name, tmpHeader.DisplayIndex + 1, tmpHeader.DisplayIndex);
                        }
                        else
                        {
                            DebugLog.WriteLine("{0} Skipped", tmpHeader.Name);
                        }
                    }
                }
            }

            // Logs the resulting DisplayIndex of every header in list order, hidden ones included.
            foreach (PELMETRAListViewColumnHeader tmpHeader in Headers)
            {
                DebugLog.WriteLine("{0} dix={1}, {2}", tmpHeader.Name, tmpHeader.DisplayIndex, tmpHeader.Visible ? "Visible" : "");
            }
        }


        /// <returns>true, wenn Breite angepasst wurde</returns>
        public bool HandleColumnWidthChanged(ColumnWidthChangedEventArgs e)
        {
            // Runs only while ListUIEvents is Enabled; otherwise nothing changes and false is
            // returned. True means this call wrote a width back into the header or into the
            // control.
            Boolean tmpIsChanged = false;
            if (ListUIEvents.Enabled)
            {
                PELMETRAListViewColumnHeader tmpHeader = GetPELMETRAHeaderByEffectiveColumnIndex(e.ColumnIndex);
                if (tmpHeader != null)
                {
                    // For columns sized by the list view, a width the user dragged is discarded:
                    // the stored header width is written back onto the control column.
                    if (tmpHeader.AutoSize == PELMETRAListAutoSizeType.ListView)
                    {
                        if (!IsDiagnosticList)
                        {
                            E2KGUIManager.DebugLog.AddIfActive(@"PELMETRAListViews",
                                 @"ActiveListView_ColumnWidthChanged: {0} -> Reset",
                                 tmpHeader.Name);
                        }
                        // The write-back happens inside a section pushed on the same StatusStack
                        // whose Enabled flag gates this method.
                        using (ListUIEvents.PushPopSection())
                        {
                            // Auto Sized darf nicht benutzt werden (aus historischen/ideologischen Gründen)
                            tmpHeader.ColumnHeaderEffective.Width = tmpHeader.Width;
                            tmpIsChanged = true;
                        }
                    }
                    else
                    {
                        if (!IsDiagnosticList)
                        {
                            E2KGUIManager.DebugLog.AddIfActive(@"PELMETRAListViews",
                                @"ActiveListView_ColumnWidthChanged: {0}",
                                tmpHeader.Name);
                        }

                        // Equal widths mean the control already matches the header, so nothing is
                        // written and the method returns false.
                        if (tmpHeader.Width != tmpHeader.ColumnHeaderEffective.Width)
                        {
                            using (ListUIEvents.PushPopSection())
                            {
                                tmpHeader.Width = tmpHeader.ColumnHeaderEffective.Width;
                                // With CheckMinMaxAfterColumnChange on, the header's Width is
                                // written back to the control right after it was taken from it.
                                // The control then shows whatever value the header kept, not the
                                // raw dragged width.
                                if (E2KGUIManager.Configuration.ListControls.CheckMinMaxAfterColumnChange)
                                {
                                    //Limitiert die neuen Breiten
                                    tmpHeader.ColumnHeaderEffective.Width = tmpHeader.Width;
                                }
                                tmpIsChanged = true;
                            }
                        }
                    }
                }
            }
            return tmpIsChanged;
        }

        /// <summary>
        ///  Schaltet die Sichtbarkeit der Spalte um und löst das NotifyProfilePropertyChanged aus
        /// </summary>
        public void PELMETRASetColumnVisibility(String yName, bool yVisible)
        {
            // Only the first header with the name is considered; an unknown name does nothing and
            // sends no notification.
            using (ListUIEvents.PushPopSection())
            {
                foreach (PELMETRAListViewColumnHeader tmpCH in Headers)
                {
                    if (tmpCH.Name == yName)
                    {
                        // The parent is notified only when the flag actually changes, unlike
                        // SetColumnVisibility, which never notifies.
                        if (tmpCH.Visible != yVisible)
                        {
                            tmpCH.Visible = yVisible;

                            _parentListView.MeAsPELMETRAListView.PELMETRAColumnVisibilityChanged(null);

                        }
                        break;
                    }
                }
            }
        }

        /// <summary>Schaltet alle Spalten wieder sichtbar, die vom Anwender "gelöscht" worden sind</summary>
        public void PELMETRAShowAllColumnsVisble()
        {
            // Sets every header visible and notifies the parent once, even when no column was
            // hidden before.
            using (ListUIEvents.PushPopSection())
            {
                foreach (PELMETRAListViewColumnHeader tmpCH in Headers)
                {
                    tmpCH.Visible = true;
                }
                _parentListView.MeAsPELMETRAListView.PELMETRAColumnVisibilityChanged(null);

            }
        }

        /// <summary>
        /// Splits the visible client width among the visible columns sized by the list view, then
        /// pushes their new widths to the control. It runs only while ListUIEvents is Enabled.
        /// Hidden columns neither use width nor receive any.
        /// </summary>
        public void PELMETRAUpdateSizeOfAutoSizeColumns()
        {
            if (ListUIEvents.Enabled)
            {
                bool tmpMinWidthCorrection = false;

                int tmpUsedWidth = 0;
                Int32 tmpSyssAvailableWidthM = 0;
               
                List<PELMETRAListViewColumnHeader> tmpAutoSizeHeaders = new List<PELMETRAListViewColumnHeader>();
                Int32 tmpAutoSizePercentTotalW = 0;

                var tmpLvRect = _parentListView.MeAsControl.DisplayRectangle;
                // The vertical scroll bar width is always subtracted, whether or not a scroll bar
                // is shown. A 820-pixel display rectangle with a 17-pixel scroll bar leaves 803.
                tmpSyssAvailableWidthM = tmpLvRect.Width  - SystemInformation.VerticalScrollBarWidth;

                // Fixed-width visible columns add their Width to the used total. Visible auto-size
                // columns are collected and their AutoSizePercent summed. The log entry is written
                // for every header, hidden ones too.
                foreach (PELMETRAListViewColumnHeader tmpColumnHeader in this)
                {
                    if (tmpColumnHeader.Visible)
                    {
                        if (tmpColumnHeader.AutoSize != PELMETRAListAutoSizeType.ListView)
                        {
                            tmpUsedWidth += tmpColumnHeader.Width;
                        }
                        else
                        {
                            tmpAutoSizeHeaders.Add(tmpColumnHeader);
                            tmpAutoSizePercentTotalW += tmpColumnHeader.AutoSizePercent;
                        }
                    }
                    if (!IsDiagnosticList)
                    {
                        E2KGUIManager.DebugLog.AddIfActive(@"PELMETRAListViews",
                            @"CH:{0} Vis={1} Width={2} UsedWidth={3}",
                            tmpColumnHeader.Name,
                            tmpColumnHeader.Visible,
                            tmpColumnHeader.Width,
                            tmpUsedWidth);
                    }
                }

                // With room left and every collected AutoSizePercent at zero, the leftover is
                // split evenly using integer division. With 803 available and 500 used, two
                // auto-size columns each get 151, and the remaining pixel stays unused.
                if (tmpUsedWidth < tmpSyssAvailableWidthM)
                {
                    Int32 tmpAvailAutoSizedWidth = tmpSyssAvailableWidthM - tmpUsedWidth;
                    // When any auto-size column has a nonzero AutoSizePercent total, this branch
                    // assigns no width, and the control is not updated unless the other branch
                    // ran.
                    if ((tmpAutoSizeHeaders.Count > 0)&&(tmpAutoSizePercentTotalW == 0))
                    {
                        // Percent muss nicht bis 100% vergeben werden
                        foreach (PELMETRAListViewColumnHeader tmpColumnHeader in tmpAutoSizeHeaders)
                        {
                            tmpColumnHeader.Width = tmpAvailAutoSizedWidth / tmpAutoSizeHeaders.Count;
                            tmpMinWidthCorrection = true;
                            if (!IsDiagnosticList)
                            {
                                E2KGUIManager.DebugLog.AddIfActive(@"PELMETRAListViews",
                                    @"AutoSize CH:{0} Vis={1} Width={2} Avail={3} Diff={4}",
                                    tmpColumnHeader.Name,
                                    tmpColumnHeader.Visible,
                                    tmpColumnHeader.Width,
                                    tmpSyssAvailableWidthM,
                                    tmpAvailAutoSizedWidth);
                            }
                        }
                    }
                }
                else
                {
                    // When fixed columns already fill or exceed the width, every auto-size column
                    // shrinks to its MinimumWidth, but never below 10 pixels.
                    foreach (PELMETRAListViewColumnHeader tmpColumnHeader in tmpAutoSizeHeaders)
                    {
                        tmpColumnHeader.Width = Math.Max(10, tmpColumnHeader.MinimumWidth);
                        
                        tmpMinWidthCorrection = true;
                        if (!IsDiagnosticList)
                        {
                            E2KGUIManager.DebugLog.AddIfActive(@"PELMETRAListViews",
                                @"LimitSize CH:{0} Vis={1} Width={2} MinWidth={3}",
                                tmpColumnHeader.Name,
                                tmpColumnHeader.Visible,
                                tmpColumnHeader.Width,
                                tmpColumnHeader.MinimumWidth);
                        }
                    }
                }

                // Only the auto-size columns are pushed to the control, inside a pushed
                // ListUIEvents section, with layout suspended and resumed in finally even if a
                // width assignment throws.
                if (tmpMinWidthCorrection)
                {
                    using (ListUIEvents.PushPopSection())
                    {
                        try
                        {
                            _parentListView.MeAsControl.SuspendLayout();
                            foreach (PELMETRAListViewColumnHeader tmpColumnHeader in tmpAutoSizeHeaders)
                            {
                                tmpColumnHeader.ColumnHeaderEffective.Width = tmpColumnHeader.Width;
                                if (!IsDiagnosticList)
                                {
                                    E2KGUIManager.DebugLog.AddIfActive(@"PELMETRAListViews",
                                        @"Update Eff:{0} Width ={1}",
                                        tmpColumnHeader.ColumnHeaderEffective.Name,
                                        tmpColumnHeader.Width);
                                }
                            }
                        }
                        finally
                        {
                            _parentListView.MeAsControl.ResumeLayout();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one sorter per visible column whose SortType maps to a ListViewExSortType. The
        /// column number passed to each sorter is its position among visible headers in list order,
        /// the same order GetHeadersEffective gives the control's Columns.
        /// </summary>
        public IEnumerable<ListViewExSorter> GetEffectiveListViewExSorters()
        {
            IList<ListViewExSorter> tmpListViewExSorters = new List<ListViewExSorter>();
            // The counter advances for every visible column, including unsortable ones and sort
            // types not listed in the switch. With visible A (None) and B (Numeric), B's sorter
            // gets column 1.
            int tmpIndex = 0;
            foreach (PELMETRAListViewColumnHeader tmpHeader in this.Headers)
            {
                if (tmpHeader.Visible)
                {
                    switch (tmpHeader.SortType)
                    {
                        case PELMETRAListSortType.None :
                            // Ausblenden der "unsortierten" Spalten
                            break;
                        case PELMETRAListSortType.TextCI:
                            tmpListViewExSorters.Add(new ListViewExSorter(
                                  tmpIndex, ListViewExSortType.TextCaseInsensitiveSort));
                            break;
                        case PELMETRAListSortType.DateTime:
                            tmpListViewExSorters.Add(new ListViewExSorter(
                                  tmpIndex, ListViewExSortType.DateTimeSort));
                            break;
                        case PELMETRAListSortType.Numeric:
                            tmpListViewExSorters.Add(new ListViewExSorter(
                                  tmpIndex, ListViewExSortType.NumericSort));
                            break;
                        case PELMETRAListSortType.FileSize:
                            tmpListViewExSorters.Add(new ListViewExSorter(
                                  tmpIndex, ListViewExSortType.FileSizeSort));
                            break;
                        case PELMETRAListSortType.VersionNr:
                            tmpListViewExSorters.Add(new ListViewExSorter(
                                  tmpIndex, ListViewExSortType.VersionSort));
                            break;

                        case PELMETRAListSortType.ListViewItem:
                            tmpListViewExSorters.Add(new ListViewExSorter(
                                  tmpIndex, ListViewExSortType.UserDefined));
                            break;
                    }
                    tmpIndex++;
                }
            }

            return tmpListViewExSorters.ToArray();
        }

        /// <summary>
        /// Gives the header at the sorted effective column the new sort order and sets every other
        /// header to None. Hidden headers get an effective index equal to the visible count, which
        /// never matches a real column, so they always end up with None.
        /// </summary>
        internal void AdjustColumnSortOrderAfterSort(Int32 ySortedColumnEffective, SortOrder ySortOrder)
        {
         
            foreach (PELMETRAListViewColumnHeader tmpCH in Headers)
            {
                // GetIndexEffective rebuilds the effective column array on each call, which also
                // rewrites the DisplayIndex of each visible control column.
                if (GetIndexEffective(tmpCH.Name) == ySortedColumnEffective)
                {
                    tmpCH.SetSortOrder(ySortOrder);
                }
                else
                {
                    tmpCH.SetSortOrder(SortOrder.None);
                }
            }
        }


        /// <summary>Gibt anhand des Namens das PELMETRAListViewColumnHeader zurück</summary>
        public PELMETRAListViewColumnHeader GetHeaderByName(string yName)
        {
            // Exact, case-sensitive string comparison; the first match in list order is returned,
            // null if none.
            foreach (PELMETRAListViewColumnHeader tmpEntry in Headers)
            {
                if (tmpEntry.Name == yName)
                {
                    return tmpEntry;
                }
            }
            return null;
        }
       
        /// <summary>
        /// Matches the Index property stored on the header, which Add set from the list position,
        /// not the position the header currently has in Headers.
        /// </summary>
        public PELMETRAListViewColumnHeader GetHeaderByIndex(int yIndex)
        {
            foreach (PELMETRAListViewColumnHeader tmpEntry in Headers)
            {
                if (tmpEntry.Index == yIndex)
                {
                    return tmpEntry;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first header carrying that DisplayIndex. If two headers share a value, the
        /// later one is never returned.
        /// </summary>
        public PELMETRAListViewColumnHeader GetHeaderByDisplayIndex(int yDisplayIndex)
        {
            foreach (PELMETRAListViewColumnHeader tmpEntry in Headers)
            {
                if (tmpEntry.DisplayIndex == yDisplayIndex)
                {
                    return tmpEntry;
                }
            }
            return null;
        }



        /// <summary>
        /// Die Primäre Methode, um an die ColumnHeader der ListView zu gelangen
        /// Gibt die aktuell anzuzeigenden PELMETRAListViewColumnHeader-Collection zurück
        /// DisplayIndex!
        /// </summary>
        public ColumnHeader[] GetHeadersEffective()
        {
            // Visible headers come out in list order, which fixes the control's column and
            // sub-item order. Each gets a DisplayIndex equal to its rank among visible headers in
            // display order. For A (display 0), B (2) and C (1), the array is A, B, C with display
            // indexes 0, 2, 1; with B hidden, it is A, C with 0, 1.
            List<ColumnHeader> tmpHeaders = new List<ColumnHeader>();

            foreach (PELMETRAListViewColumnHeader tmpEntry in Headers)
            {
                if (tmpEntry.Visible)
                {
                    // The control column comes from the header, and its DisplayIndex is
                    // overwritten on every call. Merely reading the effective headers therefore
                    // changes the control's column objects.
                    System.Windows.Forms.ColumnHeader tmpCh = tmpEntry.ColumnHeaderEffective;
                    // Hier direkt den DisplayIndex setzen, da das Setzen von 
                    // ColumnHeaderEffective selbst noch nicht die Sortierung bzw.
                    // Ordnung der Spalten synchronisiert (Microsoft hatte Bugs mit dem DisplayIndex, deshalb wurde das vermieden)
                    tmpCh.DisplayIndex = GetDisplayIndexEffective(tmpEntry.Name);
                    tmpHeaders.Add(tmpCh);
                }
            }
            return tmpHeaders.ToArray();
        }

        /// <summary>
        /// Gibt den effektiven Index für die LVI-SubItems anhand des Spaltennames zurück 
        /// </summary>
        public Int32 GetIndexEffective(string yName)
        {
            // Counts visible columns in list order until the name is found. A hidden or unknown
            // name never breaks the loop, so it gets the number of visible columns, one past the
            // last valid sub-item index.
            Int32 tmpIndex = 0;

            foreach (System.Windows.Forms.ColumnHeader tmpEntry in GetHeadersEffective())
            {
                if (tmpEntry is not null)
                {
                    if (tmpEntry.Name == yName)
                    {
                        break;
                    }
                    tmpIndex++;
                }
            }
            return tmpIndex;
        }

        /// <summary>
        /// Gibt den effektiven DisplayIndex für die LVI-SubItems anhand des Spaltennames zurück 
        /// </summary>
        public Int32 GetDisplayIndexEffective(string yName)
        {
            // Counts visible headers that come before the name in display order, so hidden headers
            // do not take a slot. A hidden name still gets the slot it would take if shown, and an
            // unknown name gets the visible count.
            Int32 tmpDisplayIndex = 0;

            foreach (PELMETRAListViewColumnHeader tmpEntry in GetHeadersByDisplayIndex())
            {
                if (tmpEntry is not null)
                {
                    if (tmpEntry.Name == yName)
                    {
                        break;
                    }
                    else
                    {
                        if (tmpEntry.Visible)
                        {
                            tmpDisplayIndex++;
                        }
                    }
                }
            }
            return tmpDisplayIndex;
        }

        #region Methoden, die sich mit der Sortierung beschäftigen

        /// <summary>
        /// Looks through all headers in display order, hidden ones included, and returns the first
        /// that is sortable and currently has an ascending or descending order; null when none has.
        /// </summary>
        public PELMETRAListViewColumnHeader GetCurrentSortedColumn()
        {
            foreach (PELMETRAListViewColumnHeader tmpEntry in GetHeadersByDisplayIndex())
            {
                if (tmpEntry.Sortable && (tmpEntry.SortOrder != SortOrder.None))
                {
                    return tmpEntry;
                }
            }
            return null;
        }


        #endregion

        /// <summary>
        /// Looks up each display position from 0 to Count-1, so the result is complete only when
        /// the DisplayIndex values are exactly 0..Count-1. With values 0, 1 and 3, position 2 is
        /// logged as missing and the header at 3 is left out, because the loop stops at 2.
        /// </summary>
        public IEnumerable<PELMETRAListViewColumnHeader> GetHeadersByDisplayIndex()
        {
            List<PELMETRAListViewColumnHeader> tmpHeaders = new List<PELMETRAListViewColumnHeader>();
            for (int tmpEntryCount = 0;
                 tmpEntryCount < Count;
                 tmpEntryCount++)
            {
                PELMETRAListViewColumnHeader tmpEntry = GetHeaderByDisplayIndex(tmpEntryCount);
                if (tmpEntry is not null)
                {
                    tmpHeaders.Add(tmpEntry);
                }
                else
                {
                    E2KGUIManager.DebugLog.AddIfActive(
                                @"PELMETRAListViews",
                                @"GetHeadersByDisplayIndex: Column-Header DisplayIndex: {0} kann nicht gefunden werden!",
                                tmpEntryCount);
                }
            }

            return tmpHeaders.ToArray();
        }

        public PELMETRAListViewColumnHeader[] VisiblesByDisplayIndex()
        {
            // Sorts the visible headers by stored DisplayIndex. Unlike GetHeadersByDisplayIndex,
            // gaps in the numbering drop nothing. List.Sort is not stable, so headers sharing a
            // value come out in no fixed order.
            System.Collections.Generic.List<PELMETRAListViewColumnHeader> tmpHeaders  = new List<PELMETRAListViewColumnHeader>(Visibles());

            tmpHeaders.Sort(delegate (PELMETRAListViewColumnHeader x, PELMETRAListViewColumnHeader y)
            {
                return x.DisplayIndex.CompareTo(y.DisplayIndex);
            });
            return tmpHeaders.ToArray();
        }

        /// <summary>
        /// Visible headers in list order, as a new array that callers may change freely.
        /// </summary>
        public PELMETRAListViewColumnHeader[] Visibles()
        {
            List<PELMETRAListViewColumnHeader> tmpVisibles = new List<PELMETRAListViewColumnHeader>();

            foreach (PELMETRAListViewColumnHeader tmpCH in this)
            {
                if (tmpCH.Visible)
                {
                    tmpVisibles.Add(tmpCH);
                }
            }
            return tmpVisibles.ToArray();
        }


        /// <summary>
        /// Minimaler Platzbedarf der Spalten
        /// </summary>
        public int MinimumColumnsWidth()
        {
            // Sums over all headers, hidden ones included: fixed-width columns count with Width,
            // and columns sized by the list view count with their MinimumWidth.
            int tmpColsW = 0;
            foreach (PELMETRAListViewColumnHeader tmpCH in this)
            {
                if (tmpCH.AutoSize != PELMETRAListAutoSizeType.ListView)
                {
                    tmpColsW += tmpCH.Width;
                }
                else
                {
                    tmpColsW += tmpCH.MinimumWidth;
                }
            }
            return tmpColsW;
        }

        /// <summary>
        /// Aktueller Platzbedarf der Spalten
        /// </summary>
        public int CurrentColumnsWidth()
        {
            // Plain sum of the stored widths of every header, visible or not. It does not read the
            // widths the control currently shows.
            int tmpCurrentColsW = 0;
            foreach (PELMETRAListViewColumnHeader tmpCH in this)
            {
                tmpCurrentColsW += tmpCH.Width;
            }
            return tmpCurrentColsW;
        }




        /// <summary>
        /// Entfernt den Inhalt des Headers innerhalb dieser Klasse
        /// </summary>
        public void PELMETRAClearHeaderCollection()
        {
            // Drops all definitions and the defaults snapshot. The control's columns and the
            // applied count stay as they are until the next apply, which takes a new snapshot.
            _headers = new List<PELMETRAListViewColumnHeader>();
            _defaults = null;
        }

        /// <summary>
        /// Bei einer geladenen ListView wird die einmalige Default-Angabe entfernt
        /// Damit kann wieder eine neue Definition der Spalten gesetzt werden
        /// und PELMETRAApplyToListView wird erfolgreich mit der ListView
        /// verknüpft
        /// </summary>
        public void PELMETRAResetDefaultHeaders()
        {
            // The next PELMETRAApplyToListView takes its snapshot from the Headers current at that
            // moment.
            _defaults = null;
        }

        /// <summary>
        /// Needs a prior apply: Defaults is null until then, and this call then throws a
        /// NullReferenceException.
        /// </summary>
        public PELMETRAListViewColumnHeader[] PELMETRAGetDefaultHeaders()
        {
            return Defaults.ToArray();
        }

        public void PELMETRAResetColumnHeadersToDefault()
        {
            // Does nothing before the first apply or when the snapshot is empty. Otherwise it
            // refills the same Headers list instance and applies it.
            if (Defaults != null && Defaults.Count > 0)
            {
                Headers.Clear();
                foreach (PELMETRAListViewColumnHeader tmpEntry in PELMETRAGetDefaultHeaders())
                {
                    // Clones again so that later edits to Headers never reach the stored snapshot,
                    // which can be restored any number of times.
                    PELMETRAListViewColumnHeader tmpNew = tmpEntry.GetClone();
                    Headers.Add(tmpNew);
                }
                // Defaults is already set at this point, so this apply shows the restored columns
                // without taking a new snapshot.
                PELMETRAApplyToListView();
            }
        }

        /// <summary>
        /// Hier muss das ListViemEventLocked verwendet werden, um nicht von den Änderungen in den Spalten (z.B. Sortierung)
        /// überlagert zu werden.
        /// ListViewAccessor fragt nach dem Change, wenn die Columns nicht überwacht sind
        /// </summary>
        public void PELMETRAApplyToListView()
        {
            // The whole rebuild runs inside one pushed ListUIEvents section, which is also the
            // stack the width handlers check before acting.
            using (ListUIEvents.PushPopSection())
            {
                // The snapshot is taken before anything else, so the first apply stores the
                // definitions as they were passed in. Later applies leave it alone until it is
                // reset.
                if (Defaults == null )
                {
                    // Ursprungsdefinition der Columns merken
                    _defaults = new List<PELMETRAListViewColumnHeader>();
                    foreach (PELMETRAListViewColumnHeader tmpEntry in Headers)
                    {
                        PELMETRAListViewColumnHeader tmpNew = tmpEntry.GetClone();
                        Defaults.Add(tmpNew);
                    }
                }

                // The control is rebuilt only for a PELMETRAListView parent. With any other
                // parent, only the snapshot, the optional refresh and the applied count happen.
                if (_parentListView is PELMETRAListView tmpLs)
                {
                    // The columns are cleared and replaced with the visible headers in list order.
                    // Sorters are rebuilt right after with the same visible numbering, so each
                    // sorter's column index points at the matching control column.
                    tmpLs.Columns.Clear();
                    tmpLs.Columns.AddRange(GetHeadersEffective());

                    tmpLs.Sorters.Clear();
                    foreach (ListViewExSorter tmpSorter in GetEffectiveListViewExSorters())
                    {
                        tmpLs.Sorters.Add(tmpSorter);
                    }

                    // Special column types are cleared and set again, because the visible column
                    // positions they are keyed on may have changed.
                    tmpLs.PELMETRAClearSpecialColumns();

                    foreach (PELMETRAListViewColumnHeader tmpHeader in Headers)
                    {
                        if (tmpHeader.Visible)
                        {
                            tmpHeader.ColumnHeaderEffective.Width = tmpHeader.Width;

                            // Effective-Index abgleichen
                            if (tmpHeader.ColumnTyp != PELMETRAListViewColumnType.Standard)
                            {
                                // ColumnHeaderEffective.Index is read after AddRange, so it is the
                                // column's position in the newly added effective set.
                                tmpLs.PELMETRASetSpecialColumnTyp(tmpHeader.ColumnHeaderEffective.Index, tmpHeader.ColumnTyp);
                            }
                        }
                    }
                }

                // The list is refreshed only when it already holds items; an empty list gets new
                // columns without a refresh.
                if (_parentListView.ItemCount > 0)
                {
                    _parentListView.PELMETRARefreshList("PELMETRAApplyToListView()");
                }
                // Counted on every apply, including applies where the parent is not a
                // PELMETRAListView; this is what HeadersAppliedOnce reads.
                _headersAppliedCount += 1;
            }
        }

        /// <summary>
        /// The status stack lives on the parent list view, so every section push and Enabled check
        /// here needs a parent that is not null.
        /// </summary>
        protected StatusStack ListUIEvents
        {
            get
            {
                return _parentListView.UIEvents;
            }
        }

    }

}
