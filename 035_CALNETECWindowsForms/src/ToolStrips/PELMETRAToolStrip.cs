/*
 * A WinForms tool strip that fills itself from PELMETRA menu items, from context menus or from
 * direct Add calls. It sends clicks and drop-down openings to its own PELMETRAItemClicked and
 * PELMETRABeforePopup events, and it paints its background from the current E2KGUILayout set. Most
 * Add methods build an item and look up its image in the small list, then the large list, then
 * ImageListStatifier. They then call PELMETRAAddItem, which places any stored separator before the
 * item and hooks the drop-down events. The import methods record separators in _htxSeparators, and
 * PELMETRACheckSeparatorVisiblity uses that map and the item order to hide separators that would
 * stand alone. A LayoutChanged handler is added in the constructor and removed on dispose or
 * finalization; it repaints the strip when the layout switches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Linq;
using System.Resources;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.ToolStrips
{
    public class PELMETRAToolStrip : ToolStrip
    {
        /// <summary>
        /// These are per-instance keys into the inherited Events list. Each PELMETRA event stores
        /// its combined delegate under its own key, so the add/remove accessors and the Raise
        /// methods must use the same object.
        /// </summary>
        private object _eventKeyPELMETRABeforePopup = new object();
        private object _eventKeyPELMETRAItemClicked = new object();
        /// <summary>
        /// A new Guid is made for each instance and never changed. It appears only in the debug log
        /// lines of OnPELMETRABeforePopup and OnPELMETRAItemClicked, where it tells strips with
        /// equal names apart.
        /// </summary>
        Guid _id = Guid.NewGuid();
        /// <summary>
        /// Backs UsePELMETRAGuiLayoutX. When false, OnPaintBackground keeps only the base painting
        /// and never calls RenderToolStrip.
        /// </summary>
        private bool _usePELMETRAGuiLayout = true;

        /// <summary>
        /// Maps an item to the separator that stands before it. Only the three import methods fill
        /// it. PELMETRACheckSeparatorVisiblity copies each key's Available value onto its
        /// separator, and nothing in this class removes entries.
        /// </summary>
        HashtableEx<ToolStripItem, ToolStripSeparator> _htxSeparators = new HashtableEx<ToolStripItem, ToolStripSeparator>();
        
        /// <summary>
        /// ToolStripButton für Overflowbehandlung
        /// </summary>
        private ToolStripButton tsddCustomize;

        /// <summary>
        /// Holds the root last passed to PELMETRAImportFromMenuItem. OnPELMETRABeforePopup forwards
        /// to it while it is set, and both context menu imports reset it to null.
        /// </summary>
        private PELMETRAMenuItem _omittedRootItem;

        /// <summary>
        /// Color.Empty means no override. Any other value is put into BackColor by RenderToolStrip
        /// instead of drawing the layout's gradient.
        /// </summary>
        Color _overrideBackColor = Color.Empty;
        
        public event ToolStripItemClickedEventHandler PELMETRAItemClicked
        {
            add { Events.AddHandler(_eventKeyPELMETRAItemClicked, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAItemClicked, value); }
        }

        /// <summary>
        /// Lets derived classes skip building event data when nobody listens. The Events list holds
        /// null for a key once its last handler is removed.
        /// </summary>
        protected bool IsHookedPELMETRAItemClicked()
        {
            return Events[_eventKeyPELMETRAItemClicked] != null;
        }
        
        void RaisePELMETRAItemClicked(object ySender, ToolStripItemClickedEventArgs yArgs)
        {
            // The stored value is a multicast delegate of all subscribers, called in the order
            // they were added. The as-cast gives null when no handler is left, and then nothing is
            // raised.
            ToolStripItemClickedEventHandler handler = Events[_eventKeyPELMETRAItemClicked] as ToolStripItemClickedEventHandler;
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        public event CancelEventHandler PELMETRABeforePopup
        {
            add { Events.AddHandler(_eventKeyPELMETRABeforePopup, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRABeforePopup, value); }
        }

        protected bool IsHookedPELMETRABeforePopup()
        {
            return Events[_eventKeyPELMETRABeforePopup] != null;
        }
        
        void RaisePELMETRABeforePopup(object ySender, CancelEventArgs yArgs)
        {
            // All handlers receive the same CancelEventArgs, so a Cancel set by one is seen by the
            // handlers that run after it.
            CancelEventHandler handler = Events[_eventKeyPELMETRABeforePopup] as CancelEventHandler;
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        public static PELMETRAToolStrip PELMETRAStandard()
        {
            var toolStrip = new PELMETRAToolStrip();

            // Returns a strip with the grip hidden and a minimum size of 30 by 30 pixels.
            // Everything else keeps its default, including AlwaysShowOverflow false and the GUI
            // layout on.
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip.MinimumSize = new Size(30, 30);

            return toolStrip;
        }

        public PELMETRAToolStrip() : base()
        {
            // Subscribing keeps the handler list of E2KGUILayout pointing at this instance until
            // Dispose or the finalizer removes the handler again.
            E2KGUILayout.LayoutChanged += new EventHandler(E2KGUILayout_LayoutChanged);//damit der Toolstrip auch mitgewechselt hat
        }

        ~PELMETRAToolStrip()
        {
            // The finalizer removes the handler a second time. A new EventHandler built from the
            // same target and method compares equal to the one that was added, so this removal
            // matches it.
            E2KGUILayout.LayoutChanged -= new EventHandler(E2KGUILayout_LayoutChanged);
        }
        
        protected override void Dispose(bool disposing)
        {
            // Unsubscribes first, so a later layout switch no longer invalidates a disposed
            // control. Both image lists are disposed and set to null whatever the disposing flag
            // is, so SmallImageList and LargeImageList return null afterwards.
            E2KGUILayout.LayoutChanged -= new EventHandler(E2KGUILayout_LayoutChanged);
            if (_smallImageList != null)
            {
                _smallImageList.Dispose();
                _smallImageList = null;
            }
            if (_largeImageList != null)
            {
                _largeImageList.Dispose();
                _largeImageList = null;
            }
            base.Dispose(disposing);
        }

        void E2KGUILayout_LayoutChanged(object sender, EventArgs e)
        {
            // Only schedules a repaint. RenderToolStrip reads the new colors from
            // E2KGUILayout.CurrentSet during the next background paint.
            this.Invalidate();
        }

        //nur für seltsame VS2008 Rendering Fehler auf gemergten ContextMenüs
        protected override void OnMouseEnter(EventArgs e)
        {
            // The strip's own MouseEnter and each item's MouseEnter, hooked in OnItemAdded, both
            // lead to DoAutoFocusOnMouseEnter.
            base.OnMouseEnter(e);
            if (AutoFocusOnMouseEnter)
            {
                DoAutoFocusOnMouseEnter();
            }

        }
        protected override void OnItemAdded(ToolStripItemEventArgs e)
        {
            base.OnItemAdded(e);
            // Each added item gets the MouseEnter hook, so hovering any item can activate the
            // form. OnItemRemoved takes the hook off again, so an item moved to another strip no
            // longer calls back here.
            e.Item.MouseEnter += new EventHandler(Item_MouseEnter);
        }

        protected override void OnItemRemoved(ToolStripItemEventArgs e)
        {
            base.OnItemRemoved(e);
            e.Item.MouseEnter -= new EventHandler(Item_MouseEnter);
        }
        
        void Item_MouseEnter(object sender, EventArgs e)
        {
            if (AutoFocusOnMouseEnter)
            {
                DoAutoFocusOnMouseEnter();
            }
        }

        /// <summary>
        /// Aktiviert das Parentform, wenn es noch nicht den Fokus hat
        /// </summary>
        private void DoAutoFocusOnMouseEnter()
        {
            // The flag is checked again here because the item hooks stay attached while it is
            // false and must then do nothing. Focus is called only when no control of the form
            // holds focus, so hovering never pulls focus away from a control inside the same form.
            if (AutoFocusOnMouseEnter)
            {
                Form form = this.FindForm();
                if (form != null && !form.ContainsFocus)
                {
                    form.Focus();
                }
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Stretching is recomputed on every size change while AllowAutoStretchItems is true.
            // Turning the flag on does not stretch anything until the next resize or an explicit
            // call.
            if (_allowAutoStretchItems)
            {
                PELMETRAAutoStretchItems();
            }
        }

        /// <summary>
        /// Verteilt die freie Breite auf alle AutoStretch-Items und kürzt deren Text bei Bedarf
        /// </summary>
        public void PELMETRAAutoStretchItems()
        {
            // CreateGraphics below needs a window handle, so before the handle exists the method
            // returns and changes nothing.
            if (!this.IsHandleCreated)
            {
                return;
            }
            if (!_allowAutoStretchItems)
            {
                return;
            }
            try
            {
                List<ToolStripItem> stretchItems = new List<ToolStripItem>();
                // Starts from the inner width and subtracts everything that does not stretch.
                // Example: a Width of 400 with padding of 2 and 2 leaves 396. A visible grip 3
                // wide with margins of 2 and 2 brings this to 389.
                int freeWidth = this.Width - this.Padding.Left - this.Padding.Right;
                if (GripStyle == ToolStripGripStyle.Visible)
                {
                    freeWidth -= GripRectangle.Width;
                    freeWidth -= GripMargin.Left;
                    freeWidth -= GripMargin.Right;
                }

                foreach (ToolStripItem item in Items)
                {
                    // Items that are not Available take no room; they are neither stretched nor
                    // subtracted.
                    if (!item.Available)
                    {
                        continue;
                    }
                    IE2KToolStripButton stretchButton = item as IE2KToolStripButton;
                    // Only IE2KToolStripButton items with AutoStretch on whose display style
                    // includes text are stretched. An image-only stretch button counts as a fixed
                    // item, and its width is subtracted.
                    if (stretchButton != null && stretchButton.AutoStretch
                        && (item.DisplayStyle == ToolStripItemDisplayStyle.ImageAndText || item.DisplayStyle == ToolStripItemDisplayStyle.Text))
                    {
                        stretchItems.Add(item);
                        continue;
                    }
                    // Subtracts the width plus both margins. Continuing the example, fixed items
                    // of 100 and 50 including margins bring the 389 down to 239.
                    freeWidth -= item.Width + item.Margin.Left + item.Margin.Right;
                }

                foreach (ToolStripItem item in stretchItems)
                {
                    // AutoSize is turned off, or the strip would size the item to its text again
                    // and drop the width set below.
                    item.AutoSize = false;
                    // Restores the full text kept from before any earlier shortening, so a wider
                    // strip can show more of the text again.
                    item.Text = ((IE2KToolStripButton)item).TextBeforeAutoStretch;
                    // Each stretch item gets an equal share, and integer division drops the
                    // remainder. Example: 239 free and two items give 119 each, and margins of 0
                    // and 2 leave a width of 117.
                    int textSpace = freeWidth / stretchItems.Count - item.Margin.Left - item.Margin.Right;
                    item.Width = textSpace;
                    if (item.DisplayStyle == ToolStripItemDisplayStyle.ImageAndText)
                    {
                        // With an image, the text gets only what is left after the small icon
                        // width plus 8 pixels. With a 16-pixel icon, the 117 becomes 93.
                        textSpace -= SystemInformation.SmallIconSize.Width + 8;
                    }
                    item.ImageAlign = ContentAlignment.MiddleLeft;
                    item.TextAlign = ContentAlignment.MiddleLeft;
                    // Puts the image on the left and the text after it, both left-aligned, so the
                    // text starts at a fixed spot and is cut at its right end.
                    item.TextImageRelation = TextImageRelation.ImageBeforeText;

                    //Text kürzen bis er in den Platz passt
                    using (Graphics gr = this.CreateGraphics())
                    {
                        // The text is measured with the item's own font in the strip's graphics. A
                        // text that already fits is kept whole.
                        int textWidth = gr.MeasureString(item.Text, item.Font).ToSize().Width;
                        if (textWidth > textSpace)
                        {
                            // Each pass drops one more character and appends "..." before
                            // measuring again. Example: "Customers" (9 characters) tries
                            // "Customer...", then "Custome...", and so on, and stops at the first
                            // that fits or when length reaches 0.
                            int length = item.Text.Length - 1;
                            string shortText;
                            do
                            {
                                shortText = item.Text.Substring(0, length--) + "...";
                                textWidth = gr.MeasureString(shortText, item.Font).ToSize().Width;
                            } while (textWidth > textSpace && length > 0);
                            item.Text = shortText;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during stretching is logged through DebugLogE and swallowed, so a
                // resize never fails here. Items handled before the error keep their new size and
                // text.
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
        }

        /// <summary>
        /// These lists are the image sources for the Add methods: the small list is searched first,
        /// then the large one. The strip disposes both in Dispose.
        /// </summary>
        private ImageList _smallImageList;
        private ImageList _largeImageList;

        /// <summary>
        /// Hidden from the designer and not serialized, so the lists must be assigned in code
        /// before any Add call that should find its images there.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ImageList SmallImageList
        {
            get { return _smallImageList; }
            set { _smallImageList = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ImageList LargeImageList
        {
            get { return _largeImageList; }
            set { _largeImageList = value; }
        }

        /// <summary>
        /// Backs AlwaysShowOverflow. The setter runs EnsureOverflow at once, so the extra overflow
        /// button is created or removed immediately.
        /// </summary>
        private bool _alwaysShowOverflow = false;
        /// <summary>
        /// Gibt an ob der Overflowbutton auf diesem Toolstrip angezeigt werden soll
        /// default = false
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRAToolStrip")]
        [Description("Soll dieser Toolstrip immer den Overflowbutton anzeigen?")]
        public bool AlwaysShowOverflow
        {
            get
            {
                return _alwaysShowOverflow;
            }
            set
            {
                _alwaysShowOverflow = value;
                this.EnsureOverflow();
            }
        }

        /// <summary>
        /// The setter invalidates the strip, so switching the layout painting on or off shows at
        /// the next paint.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category("PELMETRAToolStrip")]
        [Description("Soll dieser Toolstrip mit dem aktuellen Gui-Layout mitgehen?")]
        public bool UsePELMETRAGuiLayoutX
        {
            get
            {
                return _usePELMETRAGuiLayout;
            }
            set
            {
                _usePELMETRAGuiLayout = value;
                this.Invalidate();
            }
        }

        private bool _allowAutoStretchItems = false;
        /// <summary>
        /// The setter only stores the flag. OnSizeChanged and PELMETRAAutoStretchItems read it.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRAToolStrip")]
        [Description("Soll dieser Toolstrip AutoStretchItems anzeigen? Wird im OnSizeChanged() getriggert!")]
        public bool AllowAutoStretchItems
        {
            get
            {
                return _allowAutoStretchItems;
            }
            set
            {
                _allowAutoStretchItems = value;
            }
        }

        /// <summary>
        /// Read on every mouse entry by OnMouseEnter, Item_MouseEnter and DoAutoFocusOnMouseEnter,
        /// so a change takes effect at once.
        /// </summary>
        private bool _autoFocusOnMouseEnter = false;
        /// <summary>
        /// Gibt an ob der Toolstrip bei MouseEnter das Parentform aktiviert
        /// default = false
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRAToolStrip")]
        [Description("Soll dieser Toolstrip bei MouseEnter das Parentform Aktivieren")]
        public bool AutoFocusOnMouseEnter
        {
            get
            {
                return _autoFocusOnMouseEnter;
            }
            set
            {
                _autoFocusOnMouseEnter = value;
            }
        }

        /// <summary>
        /// The setter does not invalidate. The new color is applied at the next background paint,
        /// and only while the GUI layout is in use.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Color), "Empty")]
        [Category("PELMETRAToolStrip")]
        public Color OverrideBackColor
        {
            get
            {
                return _overrideBackColor;
            }
            set
            {
                _overrideBackColor = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid ID => _id;

        /// <summary>
        /// Wird im OnPaintBackground getriggert
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The base background is painted first and RenderToolStrip draws over it, so the
            // gradient and the border win wherever both paint.
            base.OnPaintBackground(e);
            if (_usePELMETRAGuiLayout)
            {
                RenderToolStrip(this, e);
            }
        }

        /// <summary>
        /// Kann auch von außen aufgerufen werden
        /// </summary>
        public void RenderToolStrip(PELMETRAToolStrip yToolStrip, PaintEventArgs e)
        {
            // Nothing is drawn unless CALNETECRunMode is active and a GUI layout is active; the
            // colors then come from E2KGUILayout.CurrentSet.Menus. Colors are applied to
            // yToolStrip but drawn with e.Graphics, so a caller passing another strip must pass
            // that strip's paint args.
            if (CALNETECRunMode.Active && E2KGUILayout.IsActive)
            {
                Rectangle r = e.ClipRectangle;

                // The area is one pixel shorter, so the fill and the border end one pixel above
                // the bottom of the clip area.
                r.Height -= 1;

                E2KGUILayoutSet.PELMETRAMenuLayoutSet layout = E2KGUILayout.CurrentSet.Menus;

                //Hintergrund
                if (yToolStrip.OverrideBackColor != Color.Empty)
                {
                    // The override color wins over the layout's gradient. On this path only
                    // BackColor is set and no gradient is drawn.
                    yToolStrip.BackColor = yToolStrip.OverrideBackColor;
                }
                else if (layout.ToolStrips.BackGround.Gradient.StartColor != Color.Empty)
                {
                    PELMETRAGradient gradient = layout.ToolStrips.BackGround.Gradient;
                    if (gradient.Direction != PELMETRAGradientDirection.Auto)
                    {
                        if (yToolStrip.LayoutStyle == ToolStripLayoutStyle.Table
                            || yToolStrip.LayoutStyle == ToolStripLayoutStyle.VerticalStackWithOverflow)
                        {
                            gradient.Direction = PELMETRAGradientDirection.Horizontal;
                        }
                        else
                        {
                            gradient.Direction = PELMETRAGradientDirection.Vertical;
                        }
                    }
                    // BackColor takes the gradient's stop color, so parts painted outside this
                    // method match the color the gradient ends in.
                    yToolStrip.BackColor = gradient.StopColor;
                    PELMETRAGraphics.FillGradient(e.Graphics, gradient, r);
                }

                //umrandung
                if (layout.ToolStrips.Borders != Color.Empty)
                {
                    // The border is drawn after any fill so it stays visible. It is drawn on both
                    // background paths, including the override color.
                    Color borderColor = layout.ToolStrips.Borders;
                    PELMETRAGraphics.DrawRectangle(e.Graphics, borderColor, r); 
                }
            }
        }
        
        /// <summary>
        /// Erstellt oder entfernt den Overflow Button
        /// </summary>
        private void EnsureOverflow()
        {
            // Called from the AlwaysShowOverflow setter and from ClearAllItems. A button is
            // created only when none exists yet, so repeated calls add at most one.
            if (_alwaysShowOverflow)
            {
                if (this.tsddCustomize == null)
                {
                    this.tsddCustomize = new ToolStripButton();

                    //
                    // tsddCustomize
                    //
                    this.SuspendLayout();
                    this.tsddCustomize.Alignment = ToolStripItemAlignment.Right;
                    this.tsddCustomize.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    this.tsddCustomize.Name = "tsddCustomize";
                    // Overflow Always puts the button into the overflow drop-down whatever the
                    // free space, so the overflow button shows even when all other items fit.
                    // Alignment Right keeps it at the end.
                    this.tsddCustomize.Overflow = ToolStripItemOverflow.Always;
                    this.tsddCustomize.AutoSize = true;
                    this.tsddCustomize.Text = "Schaltfächen hinzufügen oder entfernen";
                    this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.tsddCustomize });
                    this.ResumeLayout(false);
                }
            }
            else if (this.tsddCustomize != null)
            {
                // The button is taken out of Items before it is disposed. The field is cleared, so
                // the next true value builds a new button.
                this.SuspendLayout();
                this.Items.Remove(tsddCustomize);
                this.tsddCustomize.Dispose();
                this.tsddCustomize = null;
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Schaut nach welches der ToolStripItem mit dem yName daherkommt
        /// und kümmert sich um Available/Enabled
        /// </summary>
        public void PELMETRASyncMenuItemStatusFrom(PELMETRAMenuItem yItem)
        {
            // Matches by Name. Every strip item with that name is updated, and none when no name
            // matches. Separators are not rechecked here, unlike in the context menu overload.
            foreach (ToolStripItem stripItem in this.Items)
            {
                if (stripItem.Name == yItem.Name)
                {
                    stripItem.Available = yItem.Available;
                    stripItem.Enabled = yItem.Enabled;
                }
            }
        }

        /// <summary>
        /// pelmetra2+ Überladung für ContextMenus
        /// </summary>
        public ToolStripItem this[string yName]
        {
            get
            {
                // Uses the Items string indexer, which returns the first item whose Name matches,
                // or null when none does.
                return this.Items[yName];
            }
        }



        /// <summary>
        /// Schaut nach welches der ToolStripItems mit dem Namen der PELMETRAMenuItems daherkommt
        /// und kümmert sich um Available/Enabled
        /// </summary>
        public void PELMETRASyncMenuItemStatusFrom(PELMETRAContextMenuStrip yContextMenu)
        {
            // Each strip item is compared with every context menu item. When several menu items
            // share a name, the last match sets the values. The separator check afterwards depends
            // on these Available values being set first.
            foreach (ToolStripItem stripItem in this.Items)
            {
                foreach (PELMETRAMenuItem item in yContextMenu.PELMETRAGetItemsArray())
                {
                    if (stripItem.Name == item.Name)
                    {
                        stripItem.Available = item.Available;
                        stripItem.Enabled = item.Enabled;
                    }
                }
            }
            PELMETRACheckSeparatorVisiblity();
        }

        /// <summary>
        /// Geht die Separators durch und kontrolliert dessen Visibility.
        /// Sind angrenzenden Buttons nicht Sichtbar/verfügbar dann auch die Separators nicht
        /// </summary>
        public void PELMETRACheckSeparatorVisiblity()
        {
            // When called from another thread, the whole method runs again on the UI thread
            // through Invoke, which waits for it to finish. The else keeps the work from running
            // twice.
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRACheckSeparatorVisiblity));
            }

            else
            {
                foreach (ToolStripItem item in Items)
                {
                    // Every separator is first made visible again, so one that an earlier call hid
                    // can come back once its neighbours are shown. The Available values of the
                    // buttons must already be set, for example by PELMETRASyncMenuItemStatusFrom,
                    // before this runs.
                    if (item is ToolStripSeparator)
                    {
                        ((ToolStripSeparator)item).Available = true; //initial alle auf sichbar setzen, ist sichtbarkeit der Buttons/MenuItems bereits gesetzt (PELMETRASyncMenuItemStatusFrom() )
                    }
                }

                //HashTable verwenden, wenn mal Separator und ToolStripItem auseinanderliegen sollen

                foreach (ToolStripItem item in _htxSeparators.Keys)
                {
                    // Each keyed separator takes its item's Available value. The steps after this
                    // only ever hide separators, so a separator hidden here stays hidden.
                    _htxSeparators[item].Available = item.Available;
                }

                // Holds the item just before the current one, whether or not that item is
                // available.
                ToolStripItem previousItemWasVisible = null;
                foreach (ToolStripItem item in Items)
                {
                    if (item is ToolStripSeparator)
                    {
                        ToolStripSeparator separator = item as ToolStripSeparator;

                        //wenn davor kein Button ist
                        if (previousItemWasVisible == null)
                        {
                            // Example: items Sep, A, Sep, Sep, B (not available), Sep, C. The
                            // first separator has nothing before it and is hidden, and the one
                            // after A stays. The next one follows a separator and is hidden, and
                            // the one after B is hidden. A separator at the very end keeps its
                            // value.
                            separator.Available = false;
                        }
                        //davor ein Separator
                        else if (previousItemWasVisible is ToolStripSeparator)
                        {
                            separator.Available = false;
                        }
                        //wenn davor ein nicht sichtbares Item war
                        else if (!previousItemWasVisible.Available)
                        {
                            separator.Available = false;
                        }
                    }
                    // Set for every item, including unavailable ones, which is why the branches
                    // above check the previous item's own Available.
                    previousItemWasVisible = item;
                }
            }
        }

        /// <summary>
        /// alle Items anhand des MenuItems anlegen
        /// </summary>
        public void PELMETRAImportFromMenuItem(PELMETRAMenuItem yOmittedRoot)
        {
            // Passes None, which means no override in the overload below, so each item keeps the
            // Image style it is built with.
            PELMETRAImportFromMenuItem(yOmittedRoot, ToolStripItemDisplayStyle.None);
        }

        /// <summary>
        /// alle Items anhand des MenuItems anlegen
        /// </summary>
        public void PELMETRAImportFromMenuItem(PELMETRAMenuItem yOmittedRoot, ToolStripItemDisplayStyle yStyle)
        {
            // Keeps the root so that OnPELMETRABeforePopup can pass the popup event on to it. Items
            // already on the strip stay, so importing twice adds every item twice.
            _omittedRootItem = yOmittedRoot;
            // Only items with ToolsStripVisible true get a strip item. Each becomes an Image-style
            // button with no separator of its own, and a HasSeparator item gets a plain separator
            // placed just before it.
            foreach (PELMETRAMenuItem item in yOmittedRoot.PELMETRAGetItemsArray())
            {
                if (item.ToolsStripVisible)
                {
                    ToolStripItem tsItem = item.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, PELMETRASeparator.No);
                    //zuerst den Separator falls notwendig
                    if (item.HasSeparator)
                    {
                        ToolStripSeparator separator = new ToolStripSeparator();
                        this.Items.Add(separator);
                        // The separator is keyed by the button that follows it, so
                        // PELMETRACheckSeparatorVisiblity shows or hides it together with that
                        // button. The separator is added to Items before the button so that it
                        // sits to the left of it.
                        _htxSeparators[tsItem] = separator;
                    }
                    // Any style other than None replaces the Image style used when the button was
                    // created.
                    if (yStyle != ToolStripItemDisplayStyle.None)
                    {
                        tsItem.DisplayStyle = yStyle;
                    }
                    // Added straight to Items, not through PELMETRAAddItem, so no separator stored
                    // on the button is inserted.
                    this.Items.Add(tsItem);

                    //events zuweisen
                    ToolStripDropDownButton tsddb = tsItem as ToolStripDropDownButton;
                    if (tsddb != null)
                    {
                        // Clicks inside the drop-down are passed on as PELMETRAItemClicked. Unlike
                        // PELMETRAAddItem, this import hooks no DropDownOpening, so
                        // PELMETRABeforePopup is not raised for these drop-downs.
                        tsddb.DropDownItemClicked += tsddb_DropDownItemClicked;

                        PELMETRAToolStripDropDownButton pelmetraTsddb = tsddb as PELMETRAToolStripDropDownButton;
                        if (pelmetraTsddb != null)
                        {
                            pelmetraTsddb.TriggerParentToolstripMenuItemClick = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// alle Items anhand des ContextMenus anlegen
        /// </summary>
        public void PELMETRAImportFromContextMenu(PELMETRAContextMenuStrip yContextMenu)
        {
            // Clears any root kept by an earlier menu import, so that root no longer gets
            // PELMETRABeforePopup calls.
            _omittedRootItem = null;
            // Uses the same build steps as the menu import, but every button keeps the Image style
            // and no drop-down event is hooked.
            foreach (PELMETRAMenuItem item in yContextMenu.PELMETRAGetItemsArray())
            {
                if (item.ToolsStripVisible)
                {
                    ToolStripItem tsItem = item.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, PELMETRASeparator.No);
                    //zuerst den Separator falls notwendig
                    if (item.HasSeparator)
                    {
                        ToolStripSeparator separator = new ToolStripSeparator();
                        this.Items.Add(separator);
                        _htxSeparators[tsItem] = separator;
                    }
                    this.Items.Add(tsItem);
                }
            }
        }

        /// <summary>
        /// alle Items anhand des ContextMenus anlegen
        /// </summary>
        public void PELMETRAImportFromContextMenu(PELMETRAContextMenuStrip yContextMenu, params string[] yItemNames)
        {
            _omittedRootItem = null;
            // Filters by name. The strip order follows the context menu, not yItemNames, and names
            // with no visible menu item are ignored. An empty name list imports nothing.
            List<string> itemNames = new List<string>(yItemNames);
            foreach (PELMETRAMenuItem item in yContextMenu.PELMETRAGetItemsArray())
            {
                if (item.ToolsStripVisible && itemNames.Contains(item.Name))
                {
                    ToolStripItem tsItem = item.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image, PELMETRASeparator.No);
                    //zuerst den Separator falls notwendig
                    if (item.HasSeparator)
                    {
                        ToolStripSeparator separator = new ToolStripSeparator();
                        this.Items.Add(separator);
                        _htxSeparators[tsItem] = separator;
                    }
                    this.Items.Add(tsItem);
                }
            }
        }

        public ToolStripItem PELMETRAAddItemWithSeparator(ToolStripItem yItem)
        {
            // The separator goes onto the strip before the item does, so it stands to the left of
            // the item. The same item passed in is returned.
            AddSeparatorTo(yItem);
            return PELMETRAAddItem(yItem);
        }

        /// <summary>
        /// Adds a separator named after the item plus ".Separator" directly to Items, then stores
        /// it on the item if its type has a Separator slot. It must run before PELMETRAAddItem: the
        /// separator is already on the strip at that point, so PELMETRAAddItem does not add a second
        /// one.
        /// </summary>
        private ToolStripSeparator AddSeparatorTo(ToolStripItem yItem)
        {
            ToolStripSeparator separator = new ToolStripSeparator();
            separator.Name = yItem.Name + ".Separator";
            this.PELMETRAAddItem(separator);

            //Separator zuweisen
            PELMETRAToolStripButton pelmetraTsBtn = yItem as PELMETRAToolStripButton;
            // The item types are tried in this order, and the first match stores the separator.
            // For any other item type the separator is still on the strip but stored nowhere, and
            // only its name ties it to the item.
            if (pelmetraTsBtn != null)
            {
                pelmetraTsBtn.Separator = separator;
                return separator;
            }

            PELMETRAToolStripDropDownButton pelmetraTsDDBtn = yItem as PELMETRAToolStripDropDownButton;
            if (pelmetraTsDDBtn != null)
            {
                pelmetraTsDDBtn.Separator = separator;
                return separator;
            }

            PELMETRAToolStripDropDownBase pelmetraTsDDb = yItem as PELMETRAToolStripDropDownBase;
            if (pelmetraTsDDb != null)
            {
                pelmetraTsDDb.Separator = separator;
                return separator;
            }

            PELMETRAToolStripSplitDropDownButton pelmetraTsDDSplitx = yItem as PELMETRAToolStripSplitDropDownButton;
            if (pelmetraTsDDSplitx != null)
            {
                pelmetraTsDDSplitx.Separator = separator;
                return separator;
            }

            return separator;
        }
        /// <summary>
        /// Fügt das ToolstripItem dem Toolstrip hinzu
        /// </summary>
        public ToolStripItem PELMETRAAddItem(ToolStripItem yItem)
        {
            //wenn bereits ein Separator im ToolStripButton vorhanden ist, diesen zuerst einfügen 
            PELMETRAToolStripButton pelmetraTsBtn = yItem as PELMETRAToolStripButton;
            // A separator already stored on one of the PELMETRA item types is added just before the
            // item, so the two always stand next to each other. Only the first matching type is
            // checked. Items of other types get no separator.
            if (pelmetraTsBtn != null && pelmetraTsBtn.Separator != null)
            {
                this.Items.Add(pelmetraTsBtn.Separator);
            }
            else
            {
                PELMETRAToolStripDropDownButton pelmetraTsDDBtn = yItem as PELMETRAToolStripDropDownButton;
                if (pelmetraTsDDBtn != null && pelmetraTsDDBtn.Separator != null)
                {
                    this.Items.Add(pelmetraTsDDBtn.Separator); ;
                }
                else
                {
                    PELMETRAToolStripDropDownBase pelmetraTsDDb = yItem as PELMETRAToolStripDropDownBase;
                    if (pelmetraTsDDb != null && pelmetraTsDDb.Separator != null)
                    {
                        this.Items.Add(pelmetraTsDDb.Separator); ;
                    }
                    else
                    {
                        PELMETRAToolStripSplitDropDownButton pelmetraTsDDSplitx = yItem as PELMETRAToolStripSplitDropDownButton;
                        if (pelmetraTsDDSplitx != null && pelmetraTsDDSplitx.Separator != null)
                        {
                            this.Items.Add(pelmetraTsDDSplitx.Separator); ;
                        }
                    }
                }

            }

            // Every drop-down item gets both hooks, whether it is a PELMETRA type or a plain
            // ToolStripDropDownItem subclass.
            ToolStripDropDownItem ddItem = yItem as ToolStripDropDownItem;

            if (ddItem != null)
            {
                // Opening a drop-down raises PELMETRABeforePopup, and clicks inside it are passed
                // on as PELMETRAItemClicked. Calling this twice with the same item hooks the
                // handlers twice.
                ddItem.DropDownOpening += tsddb_DropDownOpening;
                ddItem.DropDownItemClicked += tsddb_DropDownItemClicked;
                PELMETRAToolStripDropDownButton pelmetraTsddb = ddItem as PELMETRAToolStripDropDownButton;
                if (pelmetraTsddb != null)
                {
                    pelmetraTsddb.TriggerParentToolstripMenuItemClick = false;
                }
            }
            // The item itself comes last, after its separator, so the separator stands to its left
            // in a horizontal strip.
            this.Items.Add(yItem);
            return yItem;
        }

        private void tsddb_DropDownOpening(object sender, EventArgs e)
        {
            // A new CancelEventArgs, with Cancel false, is made for each opening.
            CancelEventArgs args = new CancelEventArgs();
            this.OnPELMETRABeforePopup(args);
        }
        private void tsddb_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Clicks inside any hooked drop-down reach PELMETRAItemClicked but not the base
            // ItemClicked, which fires only for items directly on this strip.
            this.OnPELMETRAItemClicked(e);
        }

        /// <summary>
        /// Order of notice: subscribers of PELMETRABeforePopup first, then the imported root, then
        /// every item whose Tag holds a PELMETRAMenuItem. All of them share the same event args.
        /// </summary>
        public virtual void OnPELMETRABeforePopup(CancelEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAToolStrip.OnPELMETRABeforePopup in {0}({1})", Name, ID);
            this.RaisePELMETRABeforePopup(this, e);
            if (_omittedRootItem != null)
            {
                // The same args object passes through every receiver, so a Cancel set by an
                // earlier one is visible to later ones. Nothing in this method stops early on
                // Cancel.
                _omittedRootItem.OnPELMETRABeforePopup(e);
            }
            foreach (var item in this.Items)
            {
                // Items without a PELMETRAMenuItem in Tag are skipped.
                PELMETRAMenuItem bItem = ((ToolStripItem)item).Tag as PELMETRAMenuItem;
                if (bItem != null)
                {
                    bItem.OnPELMETRABeforePopup(e);
                }
            }
        }

        /// <summary>
        /// Every click on a top-level item is raised as the base ItemClicked first and then as
        /// PELMETRAItemClicked.
        /// </summary>
        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            // RaiseItemClicked lets code outside the strip take this same path.
            base.OnItemClicked(e);
            this.OnPELMETRAItemClicked(e);
        }

        public virtual void OnPELMETRAItemClicked(ToolStripItemClickedEventArgs e)
        {
            // e.ClickedItem must not be null, because its Name is read for the log entry before
            // the event is raised.
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAToolStrip.OnPELMETRAItemClicked in {0}({1}): {2}", Name, ID, e.ClickedItem.Name);
            this.RaisePELMETRAItemClicked(this, e);
        }
        /// <summary>
        /// Usefull für PELMETRAContextMenus vom Hauptmenu
        /// </summary>
        internal void RaiseItemClicked(ToolStripItemClickedEventArgs e)
        {
            // Goes through OnItemClicked, so ItemClicked and then PELMETRAItemClicked fire, and
            // overrides in derived classes also run.
            OnItemClicked(e);
        }


        /// <summary>
        /// Fügt einen Separator dem Toolstrip hinzu
        /// </summary>
        public ToolStripSeparator PELMETRAAddSeparator(string yName)
        {
            // Goes through PELMETRAAddItem. A plain separator matches none of the PELMETRA types,
            // so nothing extra is inserted before it and no drop-down hook applies.
            ToolStripSeparator separator = new ToolStripSeparator();
            separator.Name = yName;
            this.PELMETRAAddItem(separator);
            return separator;
        }

        /// <summary>
        /// Fügt einen ProgressBar dem Toolstrip hinzu
        /// </summary>
        public ToolStripProgressBar AddProgressBar(string yName)
        {
            // Added through PELMETRAAddItem like the other items. A progress bar gets no separator
            // and no drop-down hook there.
            ToolStripProgressBar pb = new ToolStripProgressBar();
            pb.Name = yName;
            this.PELMETRAAddItem(pb);
            return pb;
        }

        /// <summary>
        /// Erstellt eine ComboBox auf dem Toolstrip
        /// </summary>
        public ToolStripComboBox AddComboBox(string yName, string yText, int yWidth, ComboBoxStyle yStyle, string yToolTipText)
        {
            ToolStripComboBox box = new ToolStripComboBox();
            box.Name = yName;
            box.Text = yText;
            box.Width = yWidth;
            box.DropDownStyle = yStyle;
            // Width is always set, but AutoSize is turned off only for a nonzero width. With 0,
            // AutoSize stays on and the box sizes itself.
            if (yWidth != 0)
            {
                box.AutoSize = false;
            }
            box.ToolTipText = yToolTipText;
            this.PELMETRAAddItem(box);
            return box;
        }

        /// <summary>
        /// Erstellt eine TextBox auf dem Toolstrip
        /// </summary>
        public ToolStripTextBox AddTextBox(string yName, string yText, int yWidth, string yToolTipText)
        {
            ToolStripTextBox txt = new ToolStripTextBox();
            txt.Name = yName;
            txt.Text = yText;
            txt.Width = yWidth;
            // Same width rule as the combo box: 0 keeps AutoSize on, and any other value fixes the
            // width.
            if (yWidth != 0)
            {
                txt.AutoSize = false;
            }
            txt.ToolTipText = yToolTipText;
            this.PELMETRAAddItem(txt);
            return txt;
        }

        /// <summary>
        /// Erstellt ein Label
        /// </summary>
        public ToolStripLabel AddLabel(string yName, string yText, ToolStripItemDisplayStyle yDisplayStyle, string yImageKeyPath, string yToolTipText)
        {
            ToolStripLabel lbl = new ToolStripLabel();
            lbl.Name = yName;
            lbl.Text = yText;
            lbl.TextAlign = ContentAlignment.MiddleCenter;
            // At an image scaling height of 32 the label gets a fixed size: the text width
            // measured with the strip's font and rounded by Convert.ToInt32, and a height of 32.
            // At any other height AutoSize stays on.
            if (this.ImageScalingSize.Height == 32)
            {
                lbl.AutoSize = false;
                using (Graphics gr = this.CreateGraphics())
                {
                    lbl.Width = Convert.ToInt32(gr.MeasureString(lbl.Text, this.Font).Width);
                    lbl.Height = 32;
                }
            }
            // Images are looked up in the small list, then the large list, then through
            // ImageListStatifier.GetEnsuredImage when neither list holds the key. The button Add
            // methods below repeat the same lookup.
            if (yImageKeyPath != "")
            {
                if (_smallImageList != null && _smallImageList.Images.ContainsKey(yImageKeyPath))
                {
                    lbl.Image = _smallImageList.Images[yImageKeyPath];
                }
                else if (_largeImageList != null && _largeImageList.Images.ContainsKey(yImageKeyPath))
                {
                    lbl.Image = _largeImageList.Images[yImageKeyPath];
                }
                else
                {
                    lbl.Image = ImageListStatifier.GetEnsuredImage(yImageKeyPath);
                }
            }
            lbl.DisplayStyle = yDisplayStyle;
            lbl.ToolTipText = yToolTipText;
            this.PELMETRAAddItem(lbl);
            return lbl;
        }

        /// <summary>
        /// Erstellt einen ToolStripButton anhand der Properties des PELMETRAMenuItems menuItem
        /// </summary>
        public PELMETRAToolStripButton PELMETRAAddButtonFromMenuItem(PELMETRAMenuItem yItem, ToolStripItemDisplayStyle yDisplayStyle = ToolStripItemDisplayStyle.ImageAndText, ToolStripItemAlignment yAlignment = ToolStripItemAlignment.Left)
        {
            // Builds a button with no separator and with false for the drop-down flag. The as-cast
            // returns null if the created item is of another type, even though it has already been
            // added to the strip.
            return this.PELMETRAAddItem(yItem.PELMETRACreateToolStripButton(yDisplayStyle, false, yAlignment, PELMETRASeparator.No)) as PELMETRAToolStripButton;
        }

        /// <summary>
        /// Erstellt einen ToolStripButton anhand der Properties des PELMETRAMenuItems menuItem
        /// </summary>
        public PELMETRAToolStripDropDownButton PELMETRAAddDropDownButtonFromMenuItem(PELMETRAMenuItem yItem, ToolStripItemDisplayStyle yDisplayStyle = ToolStripItemDisplayStyle.ImageAndText, ToolStripItemAlignment yAlignment = ToolStripItemAlignment.Left)
        {
            // Same as the button version but with true for the drop-down flag. The result is null
            // if the created item is not a PELMETRAToolStripDropDownButton.
            return this.PELMETRAAddItem(yItem.PELMETRACreateToolStripButton(yDisplayStyle, true, yAlignment, PELMETRASeparator.No)) as PELMETRAToolStripDropDownButton;
        }

        /// <summary>
        /// Erstellt einen ToolStripButton und fügt ihn mit diesen Werten ein
        /// </summary>
        public PELMETRAToolStripButton PELMETRAAddButton(string yName, string yText, ToolStripItemDisplayStyle yDisplayStyle, string yImageKeyPath, string yToolTipText)
        {
            // Differs from the overload below only in using Left alignment.
            return this.PELMETRAAddButton(yName, yText, yDisplayStyle, yImageKeyPath, yToolTipText, ToolStripItemAlignment.Left);
        }

        public PELMETRAToolStripButton PELMETRAAddButton(string yName, string yText, ToolStripItemDisplayStyle yDisplayStyle, string yImageKeyPath, string yToolTipText, ToolStripItemAlignment yAlignment)
        {
            PELMETRAToolStripButton stripBtn = new PELMETRAToolStripButton();

            stripBtn.Name = yName;
            stripBtn.Text = yText;
            // ImageKeyName keeps the key even when the image came from ImageListStatifier.
            stripBtn.ImageKeyName = yImageKeyPath;
            if (yImageKeyPath != "")
            {
                if (_smallImageList != null && _smallImageList.Images.ContainsKey(yImageKeyPath))
                {
                    stripBtn.Image = _smallImageList.Images[yImageKeyPath];
                }
                else if(_largeImageList != null && _largeImageList.Images.ContainsKey(yImageKeyPath))
                {
                    stripBtn.Image = _largeImageList.Images[yImageKeyPath];
                }
                else
                {
                    stripBtn.Image = ImageListStatifier.GetEnsuredImage(yImageKeyPath);
                }
            }
            stripBtn.Alignment = yAlignment;
            stripBtn.DisplayStyle = yDisplayStyle;
            stripBtn.ToolTipText = yToolTipText;
            this.PELMETRAAddItem(stripBtn);

            return stripBtn;
        }


        /// <summary>
        /// Erstellt einen ToolStripDropDownButton und fügt ihn mit diesen Werten ein
        /// </summary>
        public PELMETRAToolStripDropDownButton PELMETRAAddDropDownButton(string yName, string yText, ToolStripItemDisplayStyle yDisplayStyle, string yImageKeyPath, string yToolTipText)
        {
            PELMETRAToolStripDropDownButton dropDownBtn = new PELMETRAToolStripDropDownButton();

            dropDownBtn.Name = yName;
            dropDownBtn.Text = yText;
            dropDownBtn.ImageKeyName = yImageKeyPath;
            if (yImageKeyPath != "")
            {
                if (_smallImageList != null && _smallImageList.Images.ContainsKey(yImageKeyPath))
                {
                    dropDownBtn.Image = _smallImageList.Images[yImageKeyPath];
                }
                else if (_largeImageList != null && _largeImageList.Images.ContainsKey(yImageKeyPath))
                {
                    dropDownBtn.Image = _largeImageList.Images[yImageKeyPath];
                }
                else
                {
                    dropDownBtn.Image = ImageListStatifier.GetEnsuredImage(yImageKeyPath);
                }
            }
            dropDownBtn.DisplayStyle = yDisplayStyle;
            dropDownBtn.ToolTipText = yToolTipText;
            this.PELMETRAAddItem(dropDownBtn);

            return dropDownBtn;
        }

        public PELMETRAToolStripListDropDown PELMETRAAddListDropDown(string yName, AnnotatedList yDataSource, PELMETRADropDownSelectionStyle yStyle, int yWidth, string yToolTipText = "")
        {
            PELMETRAToolStripListDropDown dropDown = new PELMETRAToolStripListDropDown();
            dropDown.Name = yName;
            dropDown.Width = yWidth;
            // With a width of 0 the drop-down sizes itself. The selection style and data source
            // are set before the item is added to the strip.
            if (yWidth != 0)
            {
                dropDown.AutoSize = false;
            }
            dropDown.ListSelectionStyle = yStyle;
            dropDown.DataSource = yDataSource;
            dropDown.ToolTipText = yToolTipText;
            this.PELMETRAAddItem(dropDown);

            return dropDown;
        }
        /// <summary>
        /// Erstellt einen PELMETRAToolStripSplitDropDownButton und fügt ihn mit diesen Werten ein
        /// </summary>
        public PELMETRAToolStripSplitDropDownButton PELMETRAAddSplitDropDownButton(string yName, string yText, ToolStripItemDisplayStyle yDisplayStyle, string yImageKeyPath, string yToolTipText)
        {
            PELMETRAToolStripSplitDropDownButton splitDropDownButton = new PELMETRAToolStripSplitDropDownButton();

            splitDropDownButton.Name = yName;
            splitDropDownButton.Text = yText;
            // This type stores the key in ImageKey, while the other button types here use
            // ImageKeyName.
            splitDropDownButton.ImageKey = yImageKeyPath;
            if (yImageKeyPath != "")
            {
                if (_smallImageList != null && _smallImageList.Images.ContainsKey(yImageKeyPath))
                {
                    splitDropDownButton.Image = _smallImageList.Images[yImageKeyPath];
                }
                else if(_largeImageList != null && _largeImageList.Images.ContainsKey(yImageKeyPath))
                {
                    splitDropDownButton.Image = _largeImageList.Images[yImageKeyPath];
                }
                else
                {
                    splitDropDownButton.Image = ImageListStatifier.GetEnsuredImage(yImageKeyPath);
                }
            }
            splitDropDownButton.DisplayStyle = yDisplayStyle;
            splitDropDownButton.ToolTipText = yToolTipText;
            this.PELMETRAAddItem(splitDropDownButton);

            return splitDropDownButton;
        }

        public PELMETRAToolStripSplitDropDownButton PELMETRAChangeSplitDropDownButton(string yName, string yText, ToolStripItemDisplayStyle yDisplayStyle, string yImageKeyPath, string yToolTipText)
        {
            // Works only on an existing split button found by name. For a missing name or another
            // item type nothing changes and null is returned. A found button keeps its place in
            // Items.
            PELMETRAToolStripSplitDropDownButton splitDropDownButton = this[yName] as PELMETRAToolStripSplitDropDownButton;
            if (splitDropDownButton != null)
            {

                splitDropDownButton.Name = yName;
                splitDropDownButton.Text = yText;
                splitDropDownButton.ImageKey = yImageKeyPath;
                if (yImageKeyPath != "")
                {
                    if (_smallImageList != null && _smallImageList.Images.ContainsKey(yImageKeyPath))
                    {
                        splitDropDownButton.Image = _smallImageList.Images[yImageKeyPath];
                    }
                    else if (_largeImageList != null && _largeImageList.Images.ContainsKey(yImageKeyPath))
                    {
                        splitDropDownButton.Image = _largeImageList.Images[yImageKeyPath];
                    }
                    else
                    {
                        splitDropDownButton.Image = ImageListStatifier.GetEnsuredImage(yImageKeyPath);
                    }
                }
                splitDropDownButton.DisplayStyle = yDisplayStyle;
                splitDropDownButton.ToolTipText = yToolTipText;
            }
            return splitDropDownButton;
        }

        /// <summary>
        /// Fügt eine PELMETRA-CheckBox Button und fügt ihn mit diesen Werten ein
        /// </summary>
        public PELMETRAToolStripCheckBox PELMETRAAddCheckBox(string yName, string yText, bool yChecked, string yToolTipText)
        {
            // This shorthand sets CheckOnClick to true and the alignment to Left.
            return this.PELMETRAAddCheckBox(yName, yText, true, yChecked, yToolTipText, ToolStripItemAlignment.Left);
        }

        public PELMETRAToolStripCheckBox PELMETRAAddCheckBox(string yName, string yText, bool yCheckOnClick, bool yChecked, string yToolTipText, ToolStripItemAlignment yAlignment)
        {
            PELMETRAToolStripCheckBox fb = new PELMETRAToolStripCheckBox();
            fb.Name = yName;
            fb.Text = yText;
            fb.CheckOnClick = yCheckOnClick;
            fb.Alignment = yAlignment;
            fb.ToolTipText = yToolTipText;
            fb.Checked = yChecked; //der geht schief wenn man den Wert vor Alignment setzt
            this.PELMETRAAddItem(fb);
            return fb;
        }

        /// <summary>
        /// Fügt eine PELMETRA-CheckBox Button und fügt ihn mit diesen Werten ein
        /// </summary>
        public PELMETRAToolStripCheckBox PELMETRAAddCheckBox(string yName, string yText, CheckState yCheckState, string yToolTipText)
        {
            // Same shorthand for a CheckState value: CheckOnClick true and Left alignment.
            return this.PELMETRAAddCheckBox(yName, yText, true, yCheckState, yToolTipText, ToolStripItemAlignment.Left);
        }

        public PELMETRAToolStripCheckBox PELMETRAAddCheckBox(string yName, string yText, bool yCheckOnClick, CheckState yCheckState, string yToolTipText, ToolStripItemAlignment yAlignment)
        {
            PELMETRAToolStripCheckBox fb = new PELMETRAToolStripCheckBox();
            fb.Name = yName;
            fb.Text = yText;
            fb.CheckOnClick = yCheckOnClick;
            fb.Alignment = yAlignment;
            fb.ToolTipText = yToolTipText;
            fb.CheckState = yCheckState; //der geht schief wenn man den Wert vor Alignment setzt
            this.PELMETRAAddItem(fb);
            return fb;
        }

        /// <summary>
        /// Erstellt einen ToolStripButton32x32 und fügt ihn mit diesen Werten ein
        /// </summary>
        public PELMETRAToolStripButton32x32 PELMETRAAddDropDownButton32x32(string yName, string yText, ToolStripItemDisplayStyle yDisplayStyle, string yImageKeyPath, string yToolTipText, ToolStripDropDown yDropDown)
        {
            // A null yDropDown keeps whatever drop-down the new button was created with.
            PELMETRAToolStripButton32x32 dropDownBtn = this.PELMETRAAddDropDownButton32x32(yName, yText, yDisplayStyle, yImageKeyPath, yToolTipText);
            if (yDropDown != null)
            {
                dropDownBtn.DropDown = yDropDown;
            }
            return dropDownBtn;
        }

        /// <summary>
        /// Erstellt einen ToolStripButton32x32 und fügt ihn mit diesen Werten ein
        /// </summary>
        public PELMETRAToolStripButton32x32 PELMETRAAddDropDownButton32x32(string yName, string yText, ToolStripItemDisplayStyle yDisplayStyle, string yImageKeyPath, string yToolTipText, ToolStripItem[] yMenuItems)
        {
            PELMETRAToolStripButton32x32 dropDownBtn = this.PELMETRAAddDropDownButton32x32(yName, yText, yDisplayStyle, yImageKeyPath, yToolTipText);
            // yMenuItems must not be null, and an empty array leaves the drop-down unset. Adding
            // an item to the new menu's Items takes it out of any collection it belonged to
            // before.
            if (yMenuItems.Length > 0)
            {
                dropDownBtn.DropDown = new ToolStripDropDownMenu();
                foreach (var item in yMenuItems)
                {
                    dropDownBtn.DropDown.Items.Add(item);
                }
            }
            return dropDownBtn;
        }

        /// <summary>
        /// Erstellt einen ToolStripButton32x32 und fügt ihn mit diesen Werten ein
        /// </summary>
        public PELMETRAToolStripButton32x32 PELMETRAAddDropDownButton32x32(string yName, string yText, ToolStripItemDisplayStyle yDisplayStyle, string yImageKeyPath, string yToolTipText)
        {
            PELMETRAToolStripButton32x32 dropDownBtn = new PELMETRAToolStripButton32x32();

            dropDownBtn.Name = yName;
            dropDownBtn.Text = yText;
            // Eight pixels of right padding leave room after the text, and the image sits at the
            // middle left.
            dropDownBtn.Padding = new Padding(0, 0, 8, 0);
            dropDownBtn.ImageAlign = ContentAlignment.MiddleLeft;
            dropDownBtn.ImageKeyName = yImageKeyPath;
            if (yImageKeyPath != "")
            {
                if (_smallImageList != null && _smallImageList.Images.ContainsKey(yImageKeyPath))
                {
                    dropDownBtn.Image = _smallImageList.Images[yImageKeyPath];
                }
                else if (_largeImageList != null && _largeImageList.Images.ContainsKey(yImageKeyPath))
                {
                    dropDownBtn.Image = _largeImageList.Images[yImageKeyPath];
                }
                else
                {
                    dropDownBtn.Image = ImageListStatifier.GetEnsuredImage(yImageKeyPath);
                }
            }
            dropDownBtn.DisplayStyle = yDisplayStyle;
            dropDownBtn.ToolTipText = yToolTipText;
            this.PELMETRAAddItem(dropDownBtn);

            return dropDownBtn;
        }
                
        /// <summary>
        /// Entfernt alle Items von diesem ToolStrip
        /// </summary>
        public void ClearAllItems(params string[] yExcept)
        {
            List<string> names = new List<string>(yExcept);
            List<ToolStripItem> items = new List<ToolStripItem>();
            // With names given, items come from a snapshot array from GetItems, so removing them
            // inside the loop is allowed. Without names, everything is cleared at once, including
            // the overflow button.
            if (names.Count > 0)
            {
                foreach (var item in this.GetItems<ToolStripItem>())
                {
                    if (!names.Contains(item.Name))
                    {
                        items.Add(item);
                        Items.Remove(item);
                    }
                }
            }
            else
            {
                foreach (ToolStripItem item in Items)
                {
                    items.Add(item);
                }
                this.Items.Clear();
            }
            foreach (var item in items)
            {
                // Every removed item is disposed, so item references taken before the call must
                // not be used again.
                item.Dispose();
            }
            // If the overflow button was removed it is already disposed. The field is cleared so
            // that EnsureOverflow builds a new one while AlwaysShowOverflow is true.
            if (this.tsddCustomize != null && items.Contains(this.tsddCustomize))
            {
                this.tsddCustomize = null;
                this.EnsureOverflow();
            }
        }

        /// <summary>
        /// Prüft alle Buttons auf diesem Toolstrip
        /// </summary>
        public void CheckAllItems(params string[] yExcept)
        {
            // Only ToolStripButton items and their subclasses are checked. Other items, and
            // buttons named in yExcept, keep their state.
            List<string> names = new List<string>(yExcept);
            foreach (object o in this.Items)
            {
                ToolStripButton btn = o as ToolStripButton;
                if (btn != null && !names.Contains(btn.Name))
                {
                    btn.Checked = true;
                }
            }
        }

        /// <summary>
        /// Entfernt den Haken von allen Buttons auf diesem Toolstrip
        /// </summary>
        public void UnCheckAllItems()
        {
            // Clears Checked on every ToolStripButton, with no exceptions.
            foreach (object o in this.Items)
            {
                ToolStripButton btn = o as ToolStripButton;
                if (btn != null)
                {
                    btn.Checked = false;
                }
            }
        }

        /// <summary>
        /// Setzt oder entfernt den Haken eines Buttons
        /// </summary>
        public void XCheckItem(string yName, bool yValue)
        {
            // Has no effect when no item has the name or the item is not a ToolStripButton.
            ToolStripButton btn = this.Items[yName] as ToolStripButton;
            if (btn != null)
            {
                btn.Checked = yValue;
            }
        }

        /// <summary>
        /// Soll einen Button anklickbar machen oder auch nicht
        /// </summary>
        public void XAbleItem(string yName, bool yValue)
        {
            // Only ToolStripButton items are changed; drop-downs and other types keep their
            // Enabled value.
            if (this[yName] is ToolStripButton)
            {
                ToolStripButton btn = this[yName] as ToolStripButton;
                if (btn != null)
                {
                    btn.Enabled = yValue;
                }
            }
        }

        public void XAvailableItem(string yName, bool yValue)
        {
            // Works on any item type, and Available false also takes the item out of the layout.
            // Separators are not rechecked, so call PELMETRACheckSeparatorVisiblity afterwards
            // when neighbours matter.
            ToolStripItem stripItem = this[yName];
            if (stripItem != null)
            {
                stripItem.Available = yValue;
            }
        }

        /// <summary>
        /// Gibt alle Items vom Typ (T) vom Toolstrip zurück
        /// </summary>
        public T[] GetItems<T>()
        {
            // Returns a new array in Items order, so callers can change Items while going through
            // it, as ClearAllItems does.
            List<T> list = new List<T>();
            foreach (var item in this.Items)
            {
                if (item is T)
                {
                    list.Add((T)item);
                }
            }
            return list.ToArray();
        }
    }
}
