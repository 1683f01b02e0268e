#region Imports

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

#endregion Imports

namespace CALNETEC.Windows.Forms
{       
    /// <summary>
    /// Tab-Steuerelement mit frei zuordenbarer Sichtbarkeit von Registerkarten (TabPages).
    /// </summary>
    [ProvideProperty("TabPageVisible", typeof(TabPage))]
    public class PELMETRATabControl : TabControl, ISupportInitialize, IExtenderProvider // TabPageVisible-Extender, siehe unten
    {         
        /// <summary>
        /// Hält die temporär in einen nicht sichtbaren Bereich ausgelagerten TabPages
        /// </summary>
        TabControl _hiddenTabPagesControl;
        
        /// <summary>
        /// Liste aller Seiten, um ihre ursprüngliche Reihenfolge, bei erneuter Anzeige, wieder herstellen zu können.
        /// </summary>
        List<TabPage> _allTabPages;

        /// <summary>
        /// Mit Sichtbarkeits-Kennzeichen für die jeweiligen TabPages
        /// </summary>
        Dictionary<TabPage, bool> _htTabPageVisible;

        /// <summary>
        /// Hält die am Ende nach der Initialisierung einzustellende TabPage.
        /// </summary>
        TabPage _merkeTabPageToSelect;

        /// <summary>
        /// Wenn der Speicher nicht durch rekursive Aufrufe aufgebraucht werden soll, vergibt man die zu setzenden Jobs, die nach und nach abzuarbeiten sind, über einen Stack.
        /// </summary>
        List<TabPageSetVisibleJob> _jobStack = new List<TabPageSetVisibleJob>();

        /// <summary>
        /// Hilfsklasse Klasse für Stack
        /// </summary>
        class TabPageSetVisibleJob
        {
            private TabPage _tp;
            private bool _visible;

            public TabPageSetVisibleJob(TabPage yTabPage, bool yVisible)
            {
                _tp = yTabPage;
                _visible = yVisible;
            }

            public TabPage TabPage
            {
                get { return _tp; }
            }

            public bool Visible
            {
                get { return _visible; }
            }
        }

        /// <summary>
        /// Für den rekursiven Aufruf der SetTabPageVisible-Funktion.
        /// </summary>
        bool _tabPageVisibling;

        public PELMETRATabControl()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
           
            this.SuspendLayout();
           
            this.AllowDrop = true;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Räumt alle sichtbaren und nichtsichtbaren TabPages auf.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _merkeTabPageToSelect = null;

            if (_allTabPages != null)
            {
                for (int i = 0; i < _allTabPages.Count; ++i)
                {
                    TabPage tp = _allTabPages[i];
                    // Pages still in TabPages are children of this control and are disposed by
                    // base.Dispose; only pages held elsewhere, such as hidden ones, are disposed
                    // here, and the IsDisposed check avoids disposing one twice.
                    if (!this.TabPages.Contains(tp) && !tp.IsDisposed)
                    {
                        tp.Dispose();
                    }
                    // This empties the list entry by entry; the decrement keeps the index at 0, so
                    // every entry is visited once.
                    _allTabPages.RemoveAt(i);
                    --i;
                }
                _allTabPages = null;

                if (_htTabPageVisible != null)
                {
                    foreach (TabPage tp in _htTabPageVisible.Keys)
                    {
                        // Any page recorded as hidden is disposed here, which covers hidden pages
                        // whose parent is the hidden TabControl.
                        if ((!_htTabPageVisible[tp]) && (!tp.IsDisposed))
                        {
                            tp.Dispose();
                        }
                    }
                    _htTabPageVisible.Clear();
                    _htTabPageVisible = null;
                }

                if (_hiddenTabPagesControl != null)
                {
                    // The pages are copied out first so that each can still be reached and
                    // disposed after the hidden TabControl itself is disposed.
                    List<TabPage> htp = new List<TabPage>();
                    foreach (TabPage tp in _hiddenTabPagesControl.TabPages)
                    {
                        htp.Add(tp);
                    }
                    _hiddenTabPagesControl.Dispose();
                    foreach (TabPage tp in htp)
                    {
                        if (!tp.IsDisposed)
                        {
                            tp.Dispose();
                        }
                    }
                    htp.Clear();
                }
                _hiddenTabPagesControl = null;
            }
            if (_hiddenTabPagesControl != null)
            {
                _hiddenTabPagesControl.Dispose();
                _hiddenTabPagesControl = null;
            }
            base.Dispose(disposing);
        }

        [DefaultValue(true)]
        public void SetTabPageVisible(TabPage yPage, bool yVisible)
        {
            TabPageSetVisibleJob job = new TabPageSetVisibleJob(yPage, yVisible);

            // A call that arrives while a change is already running, for example from an event
            // raised by changing TabPages or the selection, is queued instead of nested. The
            // outermost call then runs the queued jobs in order of arrival.
            if (_tabPageVisibling)
            {
                _jobStack.Add(job);
            }
            else
            {
                _tabPageVisibling = true;
                try
                {
                    InternSetTabPageVisible(job);
                    while (_jobStack.Count > 0)
                    {
                        // Stackgröße vor Prüfung holen, so können ggf. neue Jobs während der internen Verarbeitung dazu kommen.
                        TabPageSetVisibleJob nextJob = _jobStack[0];
                        _jobStack.RemoveAt(0);
                        InternSetTabPageVisible(nextJob);
                    }
                }
                finally
                {
                    // The flag is reset in finally, so an exception does not block later calls.
                    // Jobs still queued at that point stay in the list and run with the next call.
                    _tabPageVisibling = false;
                }
            }
        }

        [DefaultValue(true)]
        public bool GetTabPageVisible(TabPage yPage)
        {
            if (yPage == null) { return false; }
            if ((_htTabPageVisible != null) && (_htTabPageVisible.ContainsKey(yPage)))
            {
                return _htTabPageVisible[yPage];
            }
            else
            {
                // A page that was never switched through SetTabPageVisible counts as visible
                // exactly when it is in TabPages. A null page counts as not visible.
                return this.TabPages.Contains(yPage);
            }
        }

        /// <summary>
        /// Gibt die oder setzt die gerade sichtbare TabPage.
        /// </summary>
        public new TabPage SelectedTab
        {
            get { return base.SelectedTab; }
            // If the assignment leaves no page selected, the requested page is kept and selected
            // in CreateHandle once the handle exists.
            set { base.SelectedTab = value; if (base.SelectedTab == null) { _merkeTabPageToSelect = value; } }
        }

        #region private-Interna

        /// <summary>
        /// Erzeugt die Liste aller, auch der versteckten Seiten, anhand der sichtbaren Seiten.
        /// oder ergänzt die Liste anhand der aktuellen TabPages der TabControl.
        /// </summary>
        private void RefreshAllTabPageList()
        {
            // This merges the current order of TabPages into the list of all pages. Pages not yet
            // known are inserted at the current position, and a known page moves the list index to
            // just past it. Example: all = [A,B,C] and TabPages = [A,D,C] give [A,D,B,C].
            if (_allTabPages == null)
            {
                _allTabPages = new List<TabPage>();
            }
            int allTabIndex = 0;
            int ownTabIndex = 0;
            bool alleprüft = false;
            bool ownprüft = false;
            while ((!alleprüft) || (!ownprüft))
            {
                TabPage tpAll = null;
                TabPage tpOwn = null;
                if (allTabIndex < _allTabPages.Count)
                {
                    tpAll = _allTabPages[allTabIndex];
                }
                else { alleprüft = true; }
                if (ownTabIndex < this.TabPages.Count)
                {
                    tpOwn = this.TabPages[ownTabIndex];
                }
                else { ownprüft = true; }

                if (tpAll != tpOwn)
                {
                    if (!(_allTabPages.Contains(tpOwn)))
                    {
                        if (allTabIndex < _allTabPages.Count)
                        {
                            _allTabPages.Insert(allTabIndex, tpOwn);
                        }
                        else
                        {
                            _allTabPages.Add(tpOwn);
                        }
                        ++allTabIndex;
                        ++ownTabIndex;
                    }
                    else
                    {
                        // Resynchronising on a known page keeps pages that are already hidden in
                        // their place between their visible neighbours.
                        allTabIndex = _allTabPages.IndexOf(tpOwn);
                        ++allTabIndex;
                        ++ownTabIndex;
                    }
                }
                else
                {
                    ++allTabIndex;
                    ++ownTabIndex;
                }
            }
        }

        #endregion private-Interna

        #region ISupportInitialize-Implementation

        void System.ComponentModel.ISupportInitialize.BeginInit()
        {
            OnBeginInit();
        }

        void System.ComponentModel.ISupportInitialize.EndInit()
        {
            OnEndInit();
        }

        protected virtual void OnBeginInit()
        {
        }

        protected virtual void OnEndInit()
        {
        }

        #endregion ISupportInitialize-Implementation

        #region IExtenderProvider-Implementation

        bool System.ComponentModel.IExtenderProvider.CanExtend(object extendee)
        {
            if (extendee is TabPage)
            {
                TabPage tp = extendee as TabPage;
                // The TabPageVisible property is only offered for pages this control shows now or
                // has ever listed, including hidden ones.
                if ((this.TabPages.Contains(tp)) || ((_allTabPages != null) && (_allTabPages.Contains(tp))))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion IExtenderProvider-Implementation

        #region Handling-Events

        protected override void OnSizeChanged(System.EventArgs e)
        {
            try
            {
                if ((_hiddenTabPagesControl != null) && (_hiddenTabPagesControl.Size != this.Size))
                {
                    // The hidden TabControl follows this control's size, so hidden pages are laid
                    // out at the size they have when shown again.
                    _hiddenTabPagesControl.Size = this.Size;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the base size handling below still runs.
                Common.DebugLog.WriteLine("PELMETRATabControl, OnSizeChanged: Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
            }
            base.OnSizeChanged(e);
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            if (factor != new SizeF(1, 1))
            {
                if (_hiddenTabPagesControl == null)
                {
                    _hiddenTabPagesControl = new TabControl();
                }
                // Hidden pages are not children of this control, so the scaling is applied to
                // their holder as well. The holder is created here if scaling happens before any
                // page was hidden.
                _hiddenTabPagesControl.Scale(factor);

                // The tab header size is scaled by the same factor, for example 60x20 at factor
                // 1.25 becomes 75x25.
                this.ItemSize = new Size(Convert.ToInt32(1f * this.ItemSize.Width * factor.Width), Convert.ToInt32(1f * this.ItemSize.Height * factor.Height));
            }
            base.ScaleControl(factor, specified);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {

            try
            {
                // The drag coordinates are in screen space and must be converted before they are
                // compared with the tab rectangles.
                System.Drawing.Point p = this.PointToClient(new System.Drawing.Point(drgevent.X, drgevent.Y));

                for (int i = 0; i < this.TabCount; i++)
                {
                    if (this.GetTabRect(i).Contains(p))
                    {
                        // Selecting the tab under the cursor lets the user drop onto a page that
                        // was not shown when the drag began.
                        this.SelectedIndex = i;
                    }
                }
            }
            catch { }
            base.OnDragOver(drgevent);
        }

        [DefaultValue(true)]
        public override bool AllowDrop
        {
            get
            {
                return base.AllowDrop;
            }
            set
            {
                base.AllowDrop = value;
            }
        }
        #endregion Handling-Events

        #region Erzwungenes Handling-Event-Verhalten

        protected override void CreateHandle()
        {
            base.CreateHandle();
            if (_hiddenTabPagesControl == null)
            {
                // Setzt ein Handle für das TabControl. Das ist auch notwendig, sonst geht das Setzen einzelner TabPages danach schief 
                // bei der direkten Verwendung des TabControls und bspw. Doppelklick in der TCC
                _hiddenTabPagesControl = new TabControl();
                // Setzt ein Handle für eine TabPage für das hiddenTabPageControl
                _hiddenTabPagesControl.TabPages.Add(new TabPage());
            }
            _hiddenTabPagesControl.CreateControl();
            if (_allTabPages != null)
            {
                foreach (TabPage tpg in _allTabPages)
                {
                    // Handles are also created for pages that are currently hidden.
                    if (!(tpg.IsHandleCreated)) { tpg.CreateControl(); }
                }
            }

            if (_merkeTabPageToSelect != null)
            {
                // A selection requested before the handle existed is applied here, then forgotten.
                base.SelectedTab = _merkeTabPageToSelect;
                _merkeTabPageToSelect = null;
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (_allTabPages != null)
            {
                foreach (Control cntrl in this.Controls)
                {
                    if (cntrl is TabPage)
                    {
                        TabPage tp = cntrl as TabPage;
                        // A page that is a child control but not in TabPages is put back at its
                        // original position among the visible pages.
                        if (!(this.TabPages.Contains(tp)))
                        {
                            InsertTabPageAtInsertIndex(tp);
                        }
                    }
                }
            }
        }

        private bool InsertTabPageAtInsertIndex(TabPage yPage)
        {
            bool isInserted = false;
            if (_allTabPages != null)
            {
                TabPage nextPage = null;
                TabPage prevPage = null;

                int yPageIndex = _allTabPages.IndexOf(yPage);
                if (yPageIndex >= 0)
                {
                    // This finds the nearest visible page at or after the page's original
                    // position; the loop below finds the nearest visible page before it.
                    for (int i = yPageIndex; i < _allTabPages.Count; i++)
                    {
                        TabPage nextPageCandidate = _allTabPages[i];
                        if (this.TabPages.Contains(nextPageCandidate))
                        {
                            nextPage = nextPageCandidate;
                            break;
                        }
                    }
                    for (int i = yPageIndex; i >= 0; i--)
                    {
                        TabPage prevPageCandidate = _allTabPages[i];
                        if (this.TabPages.Contains(prevPageCandidate))
                        {
                            prevPage = prevPageCandidate;
                            break;
                        }
                    }
                }

                int prevPageIndex = -1;
                if (prevPage != null) { prevPageIndex = this.TabPages.IndexOf(prevPage); }
                int nextPageIndex = -1;
                if (nextPage != null) { nextPageIndex = this.TabPages.IndexOf(nextPage); }

                // The page is preferably placed in front of the next visible page. If there is
                // none, it goes right after the previous one. If neither exists, including a page
                // missing from the list, it goes at the front. Example: all = [A,B,C,D] with A and
                // D visible; showing C inserts it at index 1, giving [A,C,D].
                if (nextPageIndex >= 0)
                {
                    if (!(this.TabPages.Contains(yPage)))
                    {
                        if (_hiddenTabPagesControl.TabPages.Contains(yPage))
                        {
                            _hiddenTabPagesControl.TabPages.Remove(yPage);
                        }
                        this.TabPages.Insert(nextPageIndex, yPage);
                    }
                }
                else if (prevPageIndex >= 0)
                {
                    int nextToPrevPageIndex = prevPageIndex + 1;
                    if (!(this.TabPages.Contains(yPage)))
                    {
                        if (_hiddenTabPagesControl.TabPages.Contains(yPage))
                        {
                            _hiddenTabPagesControl.TabPages.Remove(yPage);
                        }
                        if (nextToPrevPageIndex >= this.TabPages.Count)
                        {
                            this.TabPages.Add(yPage);
                        }
                        else
                        {
                            this.TabPages.Insert(nextToPrevPageIndex, yPage);
                        }
                    }
                }
                else
                {
                    if (!(this.TabPages.Contains(yPage)))
                    {
                        if (this.TabPages.Count > 0)
                        {
                            this.TabPages.Insert(0, yPage);
                        }
                        else
                        {
                            this.TabPages.Add(yPage);
                        }
                    }
                }

                isInserted = true;
            }
            // The result is false only when no page list exists yet, and then nothing is inserted.
            return isInserted;
        }

        #endregion Erzwungenes Handling-Event-Verhalten

        #region private Interna

        private void InternSetTabPageVisible(TabPageSetVisibleJob yJob)
        {
            if ((yJob == null) || (yJob.TabPage == null))
            {
                return;
            }

            bool isCurrVisible = GetTabPageVisible(yJob.TabPage);

            // Nothing happens when the page is already in the requested state, and the state map
            // is left untouched.
            if (isCurrVisible != yJob.Visible)
            {
                if (isCurrVisible)
                {   // Tabpage soll ausblendet werden
                    if ((_allTabPages == null) || (!_allTabPages.Contains(yJob.TabPage)))
                    {
                        // Hiding a page not yet listed merges in the current page order, so later shows can
                        // restore each page to its original position.
                        RefreshAllTabPageList();
                    }

                    // In the designer the page is not moved; only its flag is recorded below.
                    if ((this.Site == null) || (!(this.Site.DesignMode)))
                    {
                        bool controlWasCreated = yJob.TabPage.IsHandleCreated;
                        if (_hiddenTabPagesControl == null)
                        {
                            _hiddenTabPagesControl = new TabControl();
                        }


                        if (this.TabPages.Contains(yJob.TabPage))
                        {   // Darf nur entfernt werden, wenn exisitiert, sonst kann es bei der direkten Verwendung der TabControls und öfterem TabPage setzen
                            // eine endlos-Schleifen geben bei der DocumentTabControl (DiaryPageAdapter)
                            int oldIndex = this.TabPages.IndexOf(yJob.TabPage);

                            if (this.SelectedIndex == oldIndex)
                            {   // Select another tabPage!
                                // The selected page is removed first so that the neighbour at the
                                // same index can be selected, clamped to the last page. Example:
                                // three pages with index 2 selected and hidden leaves two pages,
                                // and index 1 gets selected.
                                this.TabPages.Remove(yJob.TabPage);
                                if (oldIndex >= this.TabPages.Count)
                                {
                                    oldIndex = this.TabPages.Count - 1;
                                }
                                if (oldIndex < 0) { oldIndex = 0; }
                                if (oldIndex < this.TabPages.Count) { this.SelectedIndex = oldIndex; }
                            }
                        }
                        // Adding the page to the other control re-parents it, which also takes a
                        // page that was not selected out of this control's TabPages.
                        _hiddenTabPagesControl.TabPages.Add(yJob.TabPage);
                        if (controlWasCreated)
                        {   // Handle wurde beim Umhängen gelöscht, deswegen wieder erzeugen
                            yJob.TabPage.CreateControl();
                        }
                    }
                }
                else
                {   // Tabpage soll einblendet werden
                    if (_allTabPages != null)
                    {
                        this.InsertTabPageAtInsertIndex(yJob.TabPage);
                    }
                    else
                    {
                        // Without a page list no page has been hidden yet, so the page is simply
                        // appended.
                        if (!(this.TabPages.Contains(yJob.TabPage)))
                        {
                            this.TabPages.Add(yJob.TabPage);
                        }
                    }
                }

                if ((!(yJob.TabPage.IsHandleCreated)) && (this.IsHandleCreated))
                {
                    yJob.TabPage.CreateControl();
                }

                if (_htTabPageVisible == null)
                {
                    _htTabPageVisible = new Dictionary<TabPage, bool>();
                }
                // The recorded flag is what GetTabPageVisible reports from now on for this page.
                _htTabPageVisible[yJob.TabPage] = yJob.Visible;
            }
        }

        #endregion private Interna
    }
}
