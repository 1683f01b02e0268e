/*
 * Shows the linked search drop-down's data source as rows in a details list view, and writes the
 * row the user picks (by click, double-click or Enter) back to the drop-down before closing. When
 * CALNETECRunMode.Active is true, OnLoad builds the columns, copies display settings from the
 * drop-down, fills and sizes the list, and subscribes to the drop-down's data-source-changed
 * event, which triggers a refill. Printable keys typed in the list are appended to the drop-down's
 * combo text. Backspace and Delete shorten or clear that text and may close the popup. Dragging
 * the bottom-right corner resizes the form, and Dispose removes the event subscription.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using PELMETRAEntity = CALNETEC.Common.AnnotatedListItem;

namespace CALNETEC.Windows.Forms.DropDowns
{
    /// <summary>
    /// The popup form of a combo box where the user selects a value from the list.
    /// This version uses a <see cref="PELMETRAListView" />.
    /// </summary>
    public class PELMETRASearchListDropDownPopupForm : PELMETRADropDownPopupFormBase
    {
        /// <summary>
        /// The column name for the list view.
        /// This may be overridden in the <see cref="OnPELMETRAAddColumnHeaders"/>.
        /// </summary>
        public const string CH_NAME = "NAME";

        /// <summary>
        /// The column name for the list view.
        /// This may be overridden in the <see cref="OnPELMETRAAddColumnHeaders"/>.
        /// </summary>
        public const string CH_DESCRIPTION = "DESCRIPTION";

        /// <summary>
        /// Key data of the most recent KeyDown on the list view; lvwListe_KeyUp ignores any key-up
        /// whose data differs, so a release whose press did not reach this list does nothing.
        /// </summary>
        private Keys _lastKeyDown = Keys.None;

        /// <summary>
        /// The list view that shows the entries.
        /// </summary>
        protected PELMETRAListView ListView;

        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Adds columns to the <see cref="ListView"/> form.
        /// </summary>
        /// <remarks>
        /// Can be overridden in derived classes.
        /// </remarks>
        protected virtual void OnPELMETRAAddColumnHeaders()
        {
            // OnLoad looks this column up by CH_NAME to set its header text, so an override must
            // still add a column under that key.
            ListView.PELMETRAColumnHeaders.Add(
                CH_NAME, "Name", 30,
                HorizontalAlignment.Left, true,
                PELMETRAListAutoSizeType.None, 30);

            ListView.PELMETRAColumnHeaders.Add(
                CH_DESCRIPTION, "Beschreibung", 30,
                HorizontalAlignment.Left, true,
                PELMETRAListAutoSizeType.None, 120);
        }

        /// <summary>
        /// Returns a <see cref="PELMETRAListViewItem"/> for the given item.
        /// </summary>
        /// <param name="yItem">
        /// An <see cref="IAnnotatedListItem"/> that represents
        /// the item of the list.
        /// </param>
        /// <returns>
        /// A value of type <see cref="PELMETRAListViewItem"/>.
        /// </returns>
        /// <remarks>
        /// Can be overridden in derived classes.
        /// </remarks>
        protected virtual PELMETRAListViewItem OnPELMETRACreateListViewItem(IAnnotatedListItem yItem)
        {
            // The Tag keeps the source item; the click, double-click and Enter handlers read it
            // back with an "as AnnotatedListItem" cast, so a Tag of another type reaches
            // SetSelectedItem as null.
            var result = new PELMETRAListViewItem(
                                        yItem.Name,
                                        yItem.Description)
            {
                Tag = yItem
            };

            return result;
        }

        /// <summary>
        /// Fills the <see cref="ListView" /> with the <see cref="PELMETRADropDownBase.DataSource" />.
        /// </summary>
        /// <param name="yAnnotatedList">A <see cref="AnnotatedList" />, which is the
        /// data source object.</param>
        /// <remarks>
        /// Can be overridden in derived classes.
        /// </remarks>
        protected virtual void OnPELMETRAFillAnnotedList(AnnotatedList yAnnotatedList)
        {
            // The argument is not used; FillAnnotatedList reads SourceDropDown.DataSource itself,
            // so an override that wants to fill from the given list must do its own filling.
            FillAnnotatedList();
        }

        /// <summary>
        /// Returns <see cref="_sourceDropDown" /> as <see cref="IE2KSearchListDropDown" />.
        /// </summary>
        protected IE2KSearchListDropDown SourceDropDown
        {
            get
            {
                // Null when _sourceDropDown is null or does not implement IE2KSearchListDropDown.
                // Only FillAnnotatedList and Dispose check for null; the other members dereference
                // it directly.
                return _sourceDropDown as IE2KSearchListDropDown;

            }
        }

        /// <summary>
        /// Client-area mouse position at the previous resize step; OnMouseMove measures each step's
        /// size change from it.
        /// </summary>
        private Point _lastPosition = Point.Empty;

        /// <summary>
        /// The standard constructor of <see cref="PELMETRASearchListDropDownPopupForm" />.
        /// </summary>
        public PELMETRASearchListDropDownPopupForm() :
            base()
        {
            // Creates ListView and wires its handlers; ListView stays null until this runs.
            InitializeComponent();
        }

        /// <summary>
        /// <para>Creates a <see cref="PELMETRASearchListDropDownPopupForm" /> instance,</para>
        /// <para>which is linked to an instance of type <see cref="PELMETRADropDownBase" />.</para>
        /// </summary>
        public PELMETRASearchListDropDownPopupForm(IE2KDropDownBase ySourceDropDown) :
            base(ySourceDropDown)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the <see cref="ListView" /> with the data source.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" />
        /// instance containing the arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Base
            base.OnLoad(e);

            // Outside run mode no columns, items or event subscription are set up, so the list
            // stays empty.
            if (CALNETEC.Common.CALNETECRunMode.Active)
            {
                // Columns are defined before PELMETRAApplyColumnHeadersToListView puts them on the
                // view, and must exist before the CH_NAME lookup below.
                OnPELMETRAAddColumnHeaders();

                ListView.UseImageCache = true;
                ListView.PELMETRAApplyColumnHeadersToListView();

                ListView.HeaderStyle = SourceDropDown.ListHeaderStyle;

                if (SourceDropDown.IsShowingMRUList)
                    ListView.Columns[CH_NAME].Text = "Zuletzt";
                else
                    ListView.Columns[CH_NAME].Text = "Name";

                ListView.HoverSelection = SourceDropDown.HoverSelection;
                ListView.MultiSelect = false;
                ListView.CheckBoxes = false;

                // Filling selects and focuses the first row, and the width and height
                // recalculation that follows runs on the already filled list.
                OnPELMETRAFillAnnotedList(SourceDropDown.DataSource);

                LVDDRecalcWidth(ListView, 0);
                LVDDRecalcHeight(ListView, 0);

                // Subscribed last, after the first fill; the flag in LinkEventsDataSourceChanged
                // keeps a repeated load from adding a second handler.
                LinkEventsDataSourceChanged();
            }
        }

        /// <summary>
        /// Resizes the last <see cref="ListView"/> column to
        /// fit the possible remaining horizontal space.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance
        /// containing the event data.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Base
            base.OnSizeChanged(e);

            // Size changes can arrive before InitializeComponent has created ListView or before
            // OnLoad has added columns; both cases are skipped.
            if ((ListView != null) && ListView.Columns.Count > 0)
                ControlHelpers.ResizeLastListViewColumn(ListView);
        }

        private bool _eventsDataSourceChangedLinked = false;
        private void LinkEventsDataSourceChanged()
        {
            // The flag makes linking and unlinking idempotent, so Dispose after a Backspace or
            // Delete has already unlinked does not remove the handler a second time.
            if (!_eventsDataSourceChangedLinked)
                SourceDropDown.PELMETRADataSourceChanged += SourceDropDown_PELMETRADataSourceChanged;

            _eventsDataSourceChangedLinked = true;
        }

        private void UnlinkEventsDataSourceChanged()
        {
            if (_eventsDataSourceChangedLinked)
                SourceDropDown.PELMETRADataSourceChanged -= SourceDropDown_PELMETRADataSourceChanged;

            _eventsDataSourceChangedLinked = false;
        }

        /// <summary>
        /// Releases all resources used by this <see cref="PELMETRASearchListDropDownPopupForm"/>.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources;
        /// false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            // UnlinkEventsDataSourceChanged dereferences SourceDropDown, so it runs only while a
            // drop-down is linked. _sourceDropDown is cleared afterwards, so SourceDropDown
            // returns null from then on.
            if (SourceDropDown != null)
                UnlinkEventsDataSourceChanged();
            
            _sourceDropDown = null;
            
            // Base
            base.Dispose(disposing);
        }

        private void SourceDropDown_PELMETRADataSourceChanged(object sender, EventArgs e)
        {
            // Refills from the drop-down's current DataSource on each change; FillAnnotatedList
            // moves the work to the UI thread if the event comes from another thread.
            OnPELMETRAFillAnnotedList(SourceDropDown.DataSource);
        }

        private void FillAnnotatedList()
        {
            // Off the UI thread, Invoke runs this same method synchronously on the form's thread,
            // and this call then returns without touching the control.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(FillAnnotatedList));
                return;
            }

            // The fill runs inside a section pushed on _uiEvents, which the using block pops even
            // if the fill throws. The selection handlers act only while _uiEvents.Enabled is true.
            using (_uiEvents.PushPopSection())
            {
                // Cleared first in every case, so the list ends up empty when the drop-down or its
                // data source is null.
                ListView.PELMETRAClearList();

                if (SourceDropDown != null)
                {
                    if (SourceDropDown.DataSource != null)
                    {
                        List<PELMETRAListViewItem> lvItems = new List<PELMETRAListViewItem>();

                        // Each element is cast to AnnotatedListItem by the foreach, so an element
                        // of another type throws InvalidCastException.
                        foreach (PELMETRAEntity item in SourceDropDown.DataSource)
                        {
                            PELMETRAListViewItem lvItem = OnPELMETRACreateListViewItem(item);

                            // The drop-down raises its image-key event with the item's Tag; the
                            // row gets an image key path only when a handler sets Handled.
                            PELMETRAGetImageKeyPathEventArgs e = new PELMETRAGetImageKeyPathEventArgs(item.Tag);
                            SourceDropDown.RaisePELMETRAGetListViewImageKeyPath(this, e);

                            if (e.Handled)
                                lvItem.ImageKeyPath = e.ImageKeyPath;

                            lvItems.Add(lvItem);
                        }

                        // Rows are built first and then added in one bulk call.
                        ListView.PELMETRABulkAddItems(lvItems);

                        // Selecting and focusing the first row lets Enter accept it at once, and
                        // focusing the list sends the following key events to it.
                        if (ListView.Items.Count > 0)
                        {
                            ListView.Items[0].Selected = true;
                            ListView.Items[0].Focused = true;
                        }

                        ListView.Focus();
                    }
                }
                else
                {
                    DebugLogE.WriteLine("Can anyone tell me why?");
                }
            }
        }

        private void ListView_PELMETRAListViewMouseClick(object sender, PELMETRAListViewClickEventArgs e)
        {
            // Without SelectWithSingleClick a click only moves the selection and a double-click is
            // needed. With it, the popup closes even when nothing is selected or _uiEvents is
            // disabled.
            if (SourceDropDown.SelectWithSingleClick)
            {
                if (_uiEvents.Enabled)
                    if (ListView.SelectedItems.Count > 0)
                    {
                        SourceDropDown.SetSelectedItem(ListView.SelectedItems[0].Tag as AnnotatedListItem);
                        // The selected item is stored before the drop-down's selection-changed
                        // handling runs, so that handling sees the new item.
                        _sourceDropDown.OnHandlePELMETRADropDownSelectionChanged();
                    }

                CloseDropDown();
            }
        }

        private void ListView_PELMETRAListViewMouseDoubleClick(object sender, PELMETRAListViewClickEventArgs e)
        {
            if (_uiEvents.Enabled)
                if (ListView.SelectedItems.Count > 0)
                {
                    SourceDropDown.SetSelectedItem(ListView.SelectedItems[0].Tag as AnnotatedListItem);
                    _sourceDropDown.OnHandlePELMETRADropDownSelectionChanged();
                }

            // A double-click closes the popup whatever SelectWithSingleClick is set to.
            CloseDropDown();
        }

        private void lvwListe_KeyUp(object sender, KeyEventArgs e)
        {
            // Closing the popup may dispose it before a key-up is delivered; such key-ups are
            // dropped.
            if (IsDisposed || Disposing)
                return;

            E2KGUIManager.DebugLog.AddIfActive("PELMETRADropDowns",
                "PELMETRASeachListDropDownPopupForm.lvwListe_KeyUp: {0} {1} Last-Down: {2}",
                Name, e.KeyData, _lastKeyDown);

            if (e.KeyData != _lastKeyDown)
                return;

            if (_uiEvents.Enabled)
            {
                // Enter is compared by KeyCode, so it also accepts with modifiers held; Back and
                // Delete compare KeyData and act only without modifiers.
                if (e.KeyCode == Keys.Return)
                {
                    if (ListView.SelectedItems.Count > 0)
                    {
                        SourceDropDown.SetSelectedItem(ListView.SelectedItems[0].Tag as AnnotatedListItem);
                        _sourceDropDown.OnHandlePELMETRADropDownSelectionChanged();
                        CloseDropDown();
                    }
                }
                else if (e.KeyData == Keys.Back)
                {
                    // Example with MinimumCharsForSearch 2: "abc" becomes "ab" (2 >= 2); with
                    // "ab", 1 < 2, so the text is cleared and the popup closes. With a minimum of
                    // 0, "a" becomes "" and empty text is left unchanged.
                    if (SourceDropDown.ComboText.Length - 1 >= SourceDropDown.MinimumCharsForSearch)
                        SourceDropDown.ComboText = SourceDropDown.ComboText.Substring(0, SourceDropDown.ComboText.Length - 1);

                    else
                        if (SourceDropDown.MinimumCharsForSearch > 0)
                        {
                            // Unlinked before the text is cleared, so any data-source change
                            // raised by clearing does not refill the closing popup.
                            UnlinkEventsDataSourceChanged();
                            
                            SourceDropDown.ComboText = "";
                            CloseDropDown();
                        }
                }
                else if (e.KeyData == Keys.Delete)
                {
                    // With a minimum of 0, Delete does nothing.
                    if (SourceDropDown.MinimumCharsForSearch > 0)
                    {
                        UnlinkEventsDataSourceChanged();
                        
                        SourceDropDown.ComboText = "";
                        CloseDropDown();
                    }
                }
            }
        }

        private void lvwListe_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only printable characters extend the combo text; Backspace, Enter and other control
            // characters are handled in lvwListe_KeyUp.
            if (!char.IsControl(e.KeyChar))
            {
                SourceDropDown.ComboText += e.KeyChar.ToString();
            }
        }

        private void lvwListe_KeyDown(object sender, KeyEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRADropDowns",
                "PELMETRASeachListDropDownPopupForm.lvwListe_KeyDown: {0} {1}",
                Name, e.KeyData);

            // Read by lvwListe_KeyUp to pair each release with its press.
            _lastKeyDown = e.KeyData;
        }

        private void lvwListe_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRADropDowns",
                "PELMETRASeachListDropDownPopupForm.lvwListe_PreviewKeyDown: {0} {1}",
                Name, e.KeyData);

            DebugLogI.WriteLine("lvwListe_PreviewKeyDown");
        }

        /// <summary>
        /// A derived class that returns false turns off the corner drag, because OnMouseMove then
        /// never sets _inresizeSpot.
        /// </summary>
        protected virtual bool EnableResizing
        {
            get { return true; }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Base
            base.OnMouseDown(e);

            // _inresizeSpot was set by the last mouse move over the corner zone, so a press there
            // starts a drag.
            if (_inresizeSpot)
            {
                Cursor.Current = Cursors.SizeNWSE;
                _inresizing = true;

                _lastPosition = e.Location;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Base
            base.OnMouseUp(e);

            if (_inresizing)
            {
                _inresizing = false;
                // Repaints the form and its child controls once the drag ends.
                this.Invalidate(true);
            }
        }

        private bool _inresizeSpot = false;
        private bool _inresizing = false;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Base
            base.OnMouseMove(e);

            if (EnableResizing)
            {
                if (!_inresizing)
                {
                    // Corner zone: with Width 284, an X from 273 upward counts, and likewise Y
                    // against Height.
                    if ((e.X > this.Width - 12) && (e.Y > this.Height - 12))
                    {
                        Cursor.Current = Cursors.SizeNWSE;
                        _inresizeSpot = true;
                    }
                    else
                        _inresizeSpot = false;
                }
                else
                {
                    Cursor.Current = Cursors.SizeNWSE;
                    // Example: moving from (280,260) to (285,263) grows the form by 5 by 3.
                    // Storing the new point means each step adds only the movement since the
                    // previous step.
                    int dx = e.Location.X - _lastPosition.X;
                    int dy = e.Location.Y - _lastPosition.Y;

                    this.Width += dx;
                    this.Height += dy;

                    _lastPosition = e.Location; 
                }
            }
        }

        /// <summary>
        /// Docks the list to fill the form in details view with full-row selection, and wires the
        /// key and mouse handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.ListView = new PELMETRAListView();
            this.SuspendLayout();
            // 
            // ListView
            // 
            this.ListView.Dock = DockStyle.Fill;
            this.ListView.FullRowSelect = true;
            this.ListView.HideSelection = false;
            this.ListView.Location = new Point(0, 0);
            this.ListView.Name = "ListView";
            this.ListView.Size = new Size(284, 262);
            this.ListView.TabIndex = 0;
            this.ListView.UseCompatibleStateImageBehavior = false;
            this.ListView.View = View.Details;
            this.ListView.KeyPress += new KeyPressEventHandler(this.lvwListe_KeyPress);
            this.ListView.KeyDown += new KeyEventHandler(this.lvwListe_KeyDown);
            this.ListView.PELMETRAListViewMouseClick += new PELMETRAListViewClickEventHandler(this.ListView_PELMETRAListViewMouseClick);
            this.ListView.KeyUp += new KeyEventHandler(this.lvwListe_KeyUp);
            this.ListView.PELMETRAListViewMouseDoubleClick += new PELMETRAListViewClickEventHandler(this.ListView_PELMETRAListViewMouseDoubleClick);
            // 
            // PELMETRASearchListDropDownPopupForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.ClientSize = new Size(284, 262);
            this.Controls.Add(this.ListView);
            this.Name = "PELMETRASearchListDropDownPopupForm";
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Implements a derived <see cref="PELMETRAListViewItem"/> that is
    /// suppportive in handling <see cref="AnnotatedList"/> data types.
    /// </summary>
    /// <remarks>
    /// Especially suppportive in handling <see cref="PELMETRASearchListDropDownPopupForm" /> items.
    /// </remarks>
    [Serializable()]
    public class PELMETRAAnnotatedListViewItem : PELMETRAListViewItem
    {
        /// <summary>
        /// Implements <see cref="PELMETRAAnnotatedListViewItem"/> standard constructor.
        /// </summary>
        public PELMETRAAnnotatedListViewItem() : base()
        {
        } 
    }
}
