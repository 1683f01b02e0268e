/*
 * A borderless, topmost popup form that takes its size limits from a source drop-down and the
 * screen's working area, tells that source when it opens and closes, and closes itself on
 * deactivation, leaving focus or Escape. The constructor that takes a source applies the source's
 * size and then clamps it. ShowOnTop reports the opening, shows the form and clamps the size again
 * against the screen the form is now on. CloseDropDown asks the source whether closing may go
 * ahead, raises the closed notification at most once, and then closes the form asynchronously. A
 * single reusable timer calls a virtual hook with a command.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DropDowns
{
    public class PELMETRADropDownPopupFormBase : FormBase, IE2KDropDownPopupFormBase
    {
        /// <summary>
        /// Margins in pixels that OnDropDownCheckSize keeps between the popup and the bottom and
        /// right edges of the screen's working area.
        /// </summary>
        public const int MIN_DISTANCE_TO_BOTTOM_OF_SCREEN = 48;
        public const int MIN_DISTANCE_TO_RIGHT_OF_SCREEN = 16;

        /// <summary>
        /// When this is null, no sizing from the source happens and no open or close notifications
        /// are sent. Dispose sets it to null.
        /// </summary>
        protected IE2KDropDownBase _sourceDropDown;
        protected PELMETRAToolTip toolTip;

        #region Delegates

        /// <summary>
        /// Lets PELMETRAStartMultiPurposeTimer call itself again through Invoke on the UI thread,
        /// with the same arguments.
        /// </summary>
        delegate void StartMultiPurposeTimerDelegate(string yCommand, int yIntervall, params PELMETRANameObjectPair[] yNOPs);

        #endregion

        /// <summary>
        /// Created on first use in PELMETRAStartMultiPurposeTimer and added to components, so it is
        /// disposed along with them.
        /// </summary>
        private Timer timerMultiPurpose;

        #region Properties

        /// <summary>
        /// CloseDropDown can run several times, from OnDeactivate, OnLeave and Escape. This flag
        /// keeps the closed notification to a single call.
        /// </summary>
        private bool _handleclosedTriggeredOnce = false;
        /// <summary>
        /// Set only after base.OnShown has run, so it stays false while the Shown handlers are
        /// still running.
        /// </summary>
        private bool _onShownPerformed = false;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected bool OnShownPerformed
        {
            get { return _onShownPerformed; }
        }

        /// <summary>
        /// Set only after base.OnLoad has run, so it stays false while the Load handlers are still
        /// running.
        /// </summary>
        private bool _onLoadPerformed = false;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected bool OnLoadPerformed
        {
            get { return _onLoadPerformed; }
        }

        private System.ComponentModel.IContainer components;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected System.ComponentModel.IContainer _components
        {
            get { return components; }
        }

        #endregion

        /// <summary>
        /// Runs after the parameterless constructor, so the designer's default 199x162 client size
        /// is replaced by the source's sizes where they are positive.
        /// </summary>
        public PELMETRADropDownPopupFormBase(IE2KDropDownBase ySourceDropDown)
            : this()
        {
            // INITIALIZATION
            _sourceDropDown = ySourceDropDown;

            if (_sourceDropDown != null)
            {
                OnDropDownSetSize();
                OnDropDownCheckSize();
            }
        }

        protected StatusStack _uiEvents = new StatusStack();
        /// <summary>
        /// CloseDropDown does nothing while this is not Enabled. It is exposed through the
        /// interface's CloseOnLeave.
        /// </summary>
        protected StatusStack _closeOnLeave = new StatusStack();

        /// <summary>
        /// Dispose removes the handler with a new delegate for the same target and method. Delegate
        /// equality makes that removal match this subscription.
        /// </summary>
        protected PELMETRADropDownPopupFormBase()
        {
            InitializeComponent();
            E2KGUILayout.LayoutChanged += new EventHandler(E2KGUILayout_LayoutChanged);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            E2KGUILayout.LayoutChanged -= new EventHandler(E2KGUILayout_LayoutChanged);
            _sourceDropDown = null;

            base.Dispose(disposing);
        }

        private void E2KGUILayout_LayoutChanged(object sender, EventArgs e)
        {
            // Passing true also invalidates child controls, so the whole popup repaints after a
            // layout change.
            this.Invalidate(true);
        }

        /// <summary>
        /// The opened notification runs before Show. The size check runs after Show because it
        /// picks the screen from the form's current Location. TopMost must be true here, because
        /// CloseDropDown ignores forms that are not topmost.
        /// </summary>
        public void ShowOnTop()
        {
            if (_sourceDropDown != null)
            {
                _sourceDropDown.OnHandlePELMETRADropDownFormOpened(new PELMETRADropDownFormEventArgs(this));
            }

            this.TopMost = true;
            this.Show();
            this.OnDropDownCheckSize();
            this.BringToFront();
            this.Activate();
        }

        public void CloseDropDown()
        {
            // Several conditions must all hold to close: the form is not being disposed or already
            // disposed, it is still topmost, and closing on leave is enabled.
            if (!base.Disposing && !base.IsDisposed && base.TopMost && _closeOnLeave.Enabled)
            {
                PELMETRADropDownFormEventArgs e = new PELMETRADropDownFormEventArgs(this);
                if (_sourceDropDown != null)
                {
                    // The source can veto the close by setting e.Cancel.
                    _sourceDropDown.OnHandlePELMETRADropDownFormClosing(e);
                }

                if (!e.Cancel)
                {
                    if (_sourceDropDown != null && !_handleclosedTriggeredOnce)
                    {
                        // Event sollte nur ein Mal ausgelöst werden
                        _sourceDropDown.OnHandlePELMETRADropDownFormClosed(EventArgs.Empty);
                        _handleclosedTriggeredOnce = true;
                    }

                    try
                    {
                        // BeginInvoke delays Close until the current message has finished, for
                        // example the deactivate event that triggered this call. Any exception
                        // thrown while queueing the call is swallowed.
                        this.BeginInvoke((MethodInvoker)this.Close);
                    }
                    catch
                    {
                        // Wenn Form vor dem Aufruf geschlossen wurde, entsteht ein Fehler
                    }
                }
            }
        }

        #region Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _onLoadPerformed = true;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _onShownPerformed = true;
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            CloseDropDown();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            CloseDropDown();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // KeyPreview is set in InitializeComponent, so Escape reaches the form even when a
            // child control has focus.
            if (e.KeyData == Keys.Escape)
            {
                CloseDropDown();
            }
        }
        #endregion

        /// <summary>
        /// Default indent of 1, which subclasses can override.
        /// </summary>
        public virtual int OnGetDropDownLocationLeftIndent()
        {
            return 1;
        }

        /// <summary>
        /// Only positive DropDownWidth and DropDownHeight values are applied, so a zero value keeps
        /// the current size. The result is then clamped by OnDropDownCheckSize.
        /// </summary>
        protected virtual void OnDropDownSetSize()
        {
            // INITIALIZATION (SIZE)
            if (_sourceDropDown != null)
            {
                // Width
                if (_sourceDropDown.DropDownWidth > 0)
                {
                    this.Width = _sourceDropDown.DropDownWidth;
                }

                // Height
                if (_sourceDropDown.DropDownHeight > 0)
                {
                    this.Height = _sourceDropDown.DropDownHeight;
                }

                OnDropDownCheckSize();
            }
        }

        /// <summary>
        /// If Size is out of legal range, correct it
        /// </summary>
        protected virtual void OnDropDownCheckSize()
        {
            // INIT
            if (_sourceDropDown != null)
            {
                // The working area of the screen that contains the form's top-left corner, not
                // necessarily the primary screen.
                var xWorkingArea = Screen.FromPoint(this.Location).WorkingArea;

                // Height
                if (_sourceDropDown.DropDownMinimumHeight > 0 && this.Height < _sourceDropDown.DropDownMinimumHeight)
                {
                    this.Height = _sourceDropDown.DropDownMinimumHeight;
                }
                if (_sourceDropDown.DropDownMaximumHeight > 0 && this.Height > _sourceDropDown.DropDownMaximumHeight)
                {
                    this.Height = _sourceDropDown.DropDownMaximumHeight;
                }

                // Width
                if (_sourceDropDown.LimitPopupToParentWidth)
                {
                    // Setting the width to the parent's width still goes through the minimum and
                    // maximum width checks below.
                    this.Width = _sourceDropDown.CurrentParentWidth;
                }

                if (_sourceDropDown.DropDownMinimumWidth > 0 && this.Width < _sourceDropDown.DropDownMinimumWidth)
                {
                    this.Width = _sourceDropDown.DropDownMinimumWidth;
                }
                if (_sourceDropDown.DropDownMaximumWidth > 0 && this.Width > _sourceDropDown.DropDownMaximumWidth)
                {
                    this.Width = _sourceDropDown.DropDownMaximumWidth;
                }

                // Towards bottom focus
                if (this.Height > xWorkingArea.Height * 2 / 3)
                {
                    this.Height = xWorkingArea.Height * 2 / 3;
                }

                // Example: Bottom 1040, Top 900, Height 300 gives 1248, which is more than 1040.
                // Then xNewHeight = max(150, 1040-900-48 = 92) = 150. Since 900+150+48 = 1098 is
                // still more than 1040, the popup flips above the control.
                if ((Top + Height + MIN_DISTANCE_TO_BOTTOM_OF_SCREEN) > xWorkingArea.Bottom)
                {
                    // Despite its name, xTop holds the height from before this adjustment.
                    var xTop = this.Height;
                    var xNewHeight = Math.Max(_sourceDropDown.DropDownMinimumHeight <= 0 ? 150 : _sourceDropDown.DropDownMinimumHeight, xWorkingArea.Bottom - Top - MIN_DISTANCE_TO_BOTTOM_OF_SCREEN);
                    if (Top + xNewHeight + MIN_DISTANCE_TO_BOTTOM_OF_SCREEN <= xWorkingArea.Bottom)
                    {
                        Height = xNewHeight;
                    }
                    else
                    {
                        int xControlHeight;
                        // A temporary ComboBox measures the standard height of one control, so the
                        // flipped popup opens above the control instead of covering it.
                        using (var xTemp = new ComboBox())
                        {
                            xControlHeight = xTemp.Height;
                        }

                        Top -= xControlHeight;
                        // Continuing the example with a control height of 21: Top becomes 879,
                        // which is more than 300, so the popup keeps its full height and Top
                        // becomes 579.
                        if (Top > xTop)
                        {
                            Top -= Height;
                        }
                        else
                        {
                            Top -= xNewHeight;
                            Height = xNewHeight;
                        }
                    }
                }

                // Towards right focus
                if (Left + Width + MIN_DISTANCE_TO_RIGHT_OF_SCREEN > xWorkingArea.Right)
                {
                    // Example: Right 1920 and Width 300 give Left 1604. The "- +" works as a plain
                    // subtraction.
                    Left = xWorkingArea.Right - Width - +MIN_DISTANCE_TO_RIGHT_OF_SCREEN;
                }
            }
        }

        /// <summary>
        /// In Tile view, the width is the widest measured text across all columns, plus the scroll
        /// bar width, plus the widest image width. In other views, only columns 0 and 1 count. Both
        /// paths end with OnDropDownSetSize, so a positive DropDownWidth on the source replaces the
        /// computed width. With one column or fewer, only the final sizing calls run.
        /// </summary>
        protected void LVDDRecalcWidth(ListView yListView, int yAdditionalWidth)
        {
            // INIT
            if (yListView != null)
            {

                if (yListView.View == View.Tile)
                {
                    if (yListView.Columns.Count > 1)
                    {
                        var xMaxSubItemsWidth = 0;

                        for (int i = 0; i < yListView.Columns.Count; i++)
                        {
                            var xWidth = LVDDGetAutoSizeColumnWidths(yListView, i);
                            if (xMaxSubItemsWidth < xWidth)
                            {
                                xMaxSubItemsWidth = xWidth;
                            }
                        }
                        xMaxSubItemsWidth += SystemInformation.VerticalScrollBarWidth;
                        // Index -1 makes the helper return the widest image width instead of a
                        // text width.
                        xMaxSubItemsWidth += LVDDGetAutoSizeColumnWidths(yListView, -1);
                        this.Width = xMaxSubItemsWidth + yAdditionalWidth;

                    }
                }
                else
                {
                    // Width
                    if (yListView.Columns.Count > 1 && _sourceDropDown != null)
                    {
                        var xVScrollBarWidth = SystemInformation.VerticalScrollBarWidth;

                        // 1. - Fullsize the first column (for performance)

                        yListView.Columns[0].Width = _sourceDropDown.DropDownTextBoxWidth - 2;

                        if (yListView.Items.Count > 0)
                        {
                            yListView.Columns[1].Width = LVDDGetAutoSizeColumnWidths(yListView, 1);
                        }

                        // The extra 8 pixels are a fixed padding added on top of the two columns
                        // and the scroll bar.
                        var xWidth = yListView.Columns[0].Width + yListView.Columns[1].Width + xVScrollBarWidth + 8;
                        base.Width = xWidth + yAdditionalWidth + 0;
                    }
                }
            }

            OnDropDownSetSize();
            OnDropDownCheckSize();
        }

        /// <summary>
        /// The height assumes every item is as tall as the first. Example: first item top 2, item
        /// height 17, 10 items gives 2+8+170 = 180, plus yAdditionalHeight. A positive
        /// DropDownHeight on the source still overrides this, and an empty list leaves the height
        /// unchanged.
        /// </summary>
        protected void LVDDRecalcHeight(ListView yListView, int yAdditionalHeight)
        {
            // INIT
            if (yListView != null && yListView.Items.Count > 0)
            {

                var xItemHeight = yListView.Items[0].Bounds.Height;
                var xHeight = yListView.Items[0].Bounds.Top + 8;
                xHeight += yListView.Items.Count * xItemHeight;
                // Um Offset zu erreichen
                base.Height = xHeight + yAdditionalHeight;
            }

            OnDropDownSetSize();
            OnDropDownCheckSize();
        }

        /// <summary>
        /// Returns 0 for a null or empty list. For index 0 or above, every item needs a subitem at
        /// that index, and each measured text width gets 8 pixels of padding.
        /// </summary>
        private int LVDDGetAutoSizeColumnWidths(ListView yListView, int yColumnIndex = 1)
        {

            int xMaxSubItemWidth = 0;
            if (yListView != null)
            {
                foreach (ListViewItem item in yListView.Items)
                {
                    if (yColumnIndex < 0)
                    {
                        // An item's image counts only if it has an index or key and an ImageList.
                        // The result is the ImageList's fixed image width, not the drawn image.
                        if ((item.ImageIndex >= 0 || !item.ImageKey.PELMETRAIsNullOrEmpty()) && item.ImageList != null)
                        {
                            if (xMaxSubItemWidth < item.ImageList.ImageSize.Width)
                            {
                                xMaxSubItemWidth = item.ImageList.ImageSize.Width;
                            }
                        }
                    }
                    else
                    {
                        // Note: Use TextRenderer instead of e.Graphics.MeasureString

                        Size textSize = TextRenderer.MeasureText(item.SubItems[yColumnIndex].Text, item.Font);
                        textSize.Width = textSize.Width + 8;

                        if (xMaxSubItemWidth <= textSize.Width)
                        {
                            xMaxSubItemWidth = textSize.Width;
                        }
                    }

                }
            }
            return xMaxSubItemWidth;
        }

        #region IE2KDropDownPopupFormBase Members

        /// <summary>
        /// An explicit implementation, so the stack can only be reached through the interface.
        /// </summary>
        StatusStack IE2KDropDownPopupFormBase.CloseOnLeave
        {
            get { return _closeOnLeave; }
        }

        #endregion

        #region Timer code
        // capsulate use of a timer in order to trigger a command

        public void PELMETRAStartMultiPurposeTimer(string yCommand, int yIntervall, params PELMETRANameObjectPair[] yNOPs)
        {
            // A Windows Forms Timer must be started on the UI thread, so calls from other threads
            // are marshalled there.
            if (this.InvokeRequired)
            {
                this.Invoke(new StartMultiPurposeTimerDelegate(PELMETRAStartMultiPurposeTimer), new object[] { yCommand, yIntervall, yNOPs });
                return;
            }
            if (timerMultiPurpose == null)
            {
                timerMultiPurpose = new Timer(components);
                this.timerMultiPurpose.Tick += new EventHandler(timerMultiPurpose_Tick);
            }
            // Calling this again while the timer is pending restarts it. The earlier command and
            // interval are replaced and never fire. The interval must be at least 1, or setting
            // Interval throws.
            timerMultiPurpose.Stop();
            timerMultiPurpose.Tag = new PELMETRATimerWithCommandEventArgs(yCommand, yIntervall, yNOPs);
            timerMultiPurpose.Interval = yIntervall;
            timerMultiPurpose.Start();
        }

        private void timerMultiPurpose_Tick(object sender, EventArgs e)
        {
            this.OnMultiPurposeTick();
        }

        private void OnMultiPurposeTick()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(OnMultiPurposeTick));
                return;
            }
            // Stopping before the hook runs makes each start fire exactly once. The hook may start
            // the timer again with a new command.
            timerMultiPurpose.Stop();
            PELMETRATimerWithCommandEventArgs xArgs = timerMultiPurpose.Tag as PELMETRATimerWithCommandEventArgs;
            OnPELMETRAMultiPurposeTimerElapsed(xArgs);
        }

        /// <summary>
        /// An empty hook. Subclasses override it to act on the command and values passed to
        /// PELMETRAStartMultiPurposeTimer.
        /// </summary>
        protected virtual void OnPELMETRAMultiPurposeTimerElapsed(PELMETRATimerWithCommandEventArgs e)
        {
        }

        public void PELMETRAStopMultiPurposeTimer()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(PELMETRAStopMultiPurposeTimer));
                return;
            }
            // Does nothing if the timer was never started.
            if (timerMultiPurpose != null)
            {
                timerMultiPurpose.Stop();
            }
        }
        #endregion
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new PELMETRAToolTip(components);
            this.SuspendLayout();
            // 
            // PELMETRADropDownPopupFormBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(199, 162);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "PELMETRADropDownPopupFormBase";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
