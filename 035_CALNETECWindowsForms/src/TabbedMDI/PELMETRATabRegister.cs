#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Menus;

#endregion

namespace CALNETEC.Windows.Forms.TabbedMDI
{
    /// <summary>
    /// Tab strip of a tabbed MDI group: holds the PELMETRATabLabels in an inner panel (so a label's
    /// Parent.Parent is the register), lays them out from left to right in the order of the panel's
    /// controls, keeps one label selected and reports adding, removing, selecting, closing and tabs
    /// dropped onto it from another register.
    /// </summary>
    public class PELMETRATabRegister : PELMETRAUserControl
    {
        private const int TAB_SPACING = 2;
        private const int TAB_MIN_WIDTH = 40;

        private Object _eventKeyPELMETRATabAdded = new Object();
        private Object _eventKeyPELMETRATabRemoved = new Object();
        private Object _eventKeyPELMETRATabSelected = new Object();
        private Object _eventKeyPELMETRATabUnSelected = new Object();
        private Object _eventKeyPELMETRATabDropped = new Object();
        private Object _eventKeyPELMETRATabCloseClicked = new Object();

        private Panel panelTabs;

        private int _suspendReposition = 0;
        private String _selectedTabName = "";
        private String _lastSelectedTabName = "";

        #region Events

        public event PELMETRATabRegisterEventHandler PELMETRATabAdded
        {
            add { Events.AddHandler(_eventKeyPELMETRATabAdded, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRATabAdded, value); }
        }

        public event PELMETRATabRegisterEventHandler PELMETRATabRemoved
        {
            add { Events.AddHandler(_eventKeyPELMETRATabRemoved, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRATabRemoved, value); }
        }

        public event PELMETRATabRegisterEventHandler PELMETRATabSelected
        {
            add { Events.AddHandler(_eventKeyPELMETRATabSelected, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRATabSelected, value); }
        }

        public event PELMETRATabRegisterEventHandler PELMETRATabUnSelected
        {
            add { Events.AddHandler(_eventKeyPELMETRATabUnSelected, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRATabUnSelected, value); }
        }

        /// <summary>
        /// A tab label was dropped onto the free area of this register; RegisterName is the name of
        /// the register the label comes from.
        /// </summary>
        public event PELMETRATabRegisterEventHandler PELMETRATabDropped
        {
            add { Events.AddHandler(_eventKeyPELMETRATabDropped, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRATabDropped, value); }
        }

        public event PELMETRATabRegisterEventHandler PELMETRATabCloseClicked
        {
            add { Events.AddHandler(_eventKeyPELMETRATabCloseClicked, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRATabCloseClicked, value); }
        }

        private void RaiseEvent(Object yEventKey, String yRegisterName, String yTabName)
        {
            PELMETRATabRegisterEventHandler yDelegate = (PELMETRATabRegisterEventHandler) Events[yEventKey];

            if (yDelegate != null)
            {
                yDelegate(this, new PELMETRATabRegisterEventArgs(yRegisterName, yTabName));
            }
        }

        #endregion

        public PELMETRATabRegister()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Name of the selected tab, "" when none is selected.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String SelectedTabName
        {
            get { return _selectedTabName; }
        }

        /// <summary>
        /// Name of the tab that was selected before the current selection.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String LastSelectedTabName
        {
            get { return _lastSelectedTabName; }
        }

        #endregion

        #region Labels

        public PELMETRATabLabel[] PELMETRAGetContainedLabels()
        {
            List<PELMETRATabLabel> yLabels = new List<PELMETRATabLabel>();

            foreach (Control xControl in panelTabs.Controls)
            {
                if (xControl is PELMETRATabLabel)
                {
                    yLabels.Add(xControl as PELMETRATabLabel);
                }
            }

            return yLabels.ToArray();
        }

        /// <summary>
        /// One menu item per tab, named like the tab, the selected tab checked.
        /// </summary>
        public PELMETRAMenuItem[] PELMETRAGetMenuOfContainedLabels()
        {
            List<PELMETRAMenuItem> yItems = new List<PELMETRAMenuItem>();

            foreach (PELMETRATabLabel xLabel in PELMETRAGetContainedLabels())
            {
                PELMETRAMenuItem yItem = new PELMETRAMenuItem(xLabel.Name, xLabel.Text.Trim());
                yItem.Image = (xLabel.Image == null) ? null : (Image) xLabel.Image.Clone();
                yItem.Checked = xLabel.Selected;
                yItems.Add(yItem);
            }

            return yItems.ToArray();
        }

        public bool PELMETRAContains(PELMETRATabLabel yLabel)
        {
            return yLabel != null && panelTabs.Controls.Contains(yLabel);
        }

        public PELMETRATabLabel PELMETRAGetLabelByName(String yName)
        {
            foreach (PELMETRATabLabel xLabel in PELMETRAGetContainedLabels())
            {
                if (xLabel.Name == yName)
                {
                    return xLabel;
                }
            }

            return null;
        }

        /// <summary>
        /// Name of the tab under the mouse pointer, "" when the pointer is over no tab.
        /// </summary>
        public String PELMETRAGetTabNameMouseOver()
        {
            Point yPoint = panelTabs.PointToClient(Control.MousePosition);

            foreach (PELMETRATabLabel xLabel in PELMETRAGetContainedLabels())
            {
                if (xLabel.Visible && xLabel.Bounds.Contains(yPoint))
                {
                    return xLabel.Name;
                }
            }

            return "";
        }

        public void PELMETRAAddLabel(PELMETRATabLabel yLabel, bool yFireEvent)
        {
            yLabel.CloseClicked += new EventHandler(Label_CloseClicked);

            panelTabs.Controls.Add(yLabel);

            RepositionLabels();

            if (yFireEvent)
            {
                RaiseEvent(_eventKeyPELMETRATabAdded, Name, yLabel.Name);
            }
        }

        /// <summary>
        /// A removed selected tab leaves the register without selection; its name becomes the last
        /// selected one.
        /// </summary>
        public void PELMETRARemoveLabel(PELMETRATabLabel yLabel, bool yFireEvent)
        {
            if (!PELMETRAContains(yLabel))
            {
                return;
            }

            yLabel.CloseClicked -= Label_CloseClicked;

            panelTabs.Controls.Remove(yLabel);

            if (yLabel.Name == _selectedTabName)
            {
                _lastSelectedTabName = _selectedTabName;
                _selectedTabName = "";
            }

            RepositionLabels();

            if (yFireEvent)
            {
                RaiseEvent(_eventKeyPELMETRATabRemoved, Name, yLabel.Name);
            }
        }

        public void PELMETRARemoveLabelByName(String yName, bool yFireEvent)
        {
            PELMETRATabLabel yLabel = PELMETRAGetLabelByName(yName);

            if (yLabel != null)
            {
                PELMETRARemoveLabel(yLabel, yFireEvent);
            }
        }

        /// <summary>
        /// Sets name, text, image and tooltip of a tab and lays the tabs out again.
        /// </summary>
        public void PELMETRARefreshLabel(PELMETRATabLabel yLabel, String yName, String yText, Image yImage,
                                         String yToolTipHeader, String yToolTipText)
        {
            if (yLabel.Name != yName && yLabel.Name == _selectedTabName)
            {
                _selectedTabName = yName;
            }

            yLabel.Name = yName;
            yLabel.PELMETRASetImageAndText(yImage, yText, ContentAlignment.MiddleLeft);
            yLabel.E2KJITToolTipSetHeaderAndText(yToolTipHeader, yToolTipText);

            RepositionLabels();
        }

        #endregion

        #region Selection

        /// <summary>
        /// Selects the tab and unselects the former one; returns null (and changes nothing) when the
        /// tab is not in this register or is disabled.
        /// </summary>
        public PELMETRATabLabel PELMETRASelectLabel(PELMETRATabLabel yLabel, bool yFireEvent)
        {
            if (!PELMETRAContains(yLabel) || !yLabel.Enabled)
            {
                return null;
            }

            PELMETRATabLabel yFormer = PELMETRAGetLabelByName(_selectedTabName);

            if (yFormer != null && yFormer != yLabel)
            {
                yFormer.Selected = false;

                if (yFireEvent)
                {
                    RaiseEvent(_eventKeyPELMETRATabUnSelected, Name, yFormer.Name);
                }
            }

            if (_selectedTabName != yLabel.Name)
            {
                _lastSelectedTabName = _selectedTabName;
                _selectedTabName = yLabel.Name;
            }

            yLabel.Selected = true;

            RepositionLabels();

            if (yFireEvent)
            {
                RaiseEvent(_eventKeyPELMETRATabSelected, Name, yLabel.Name);
            }

            return yLabel;
        }

        public PELMETRATabLabel PELMETRASelectLabelByName(String yName, bool yFireEvent)
        {
            PELMETRATabLabel yLabel = PELMETRAGetLabelByName(yName);

            if (yLabel == null)
            {
                return null;
            }

            return PELMETRASelectLabel(yLabel, yFireEvent);
        }

        /// <summary>
        /// Selects the next enabled tab after the selected one, from the last to the first again;
        /// fires no events.
        /// </summary>
        public void PELMETRASelectNextLabel()
        {
            SelectNeighbour(1);
        }

        /// <summary>
        /// Selects the enabled tab before the selected one, from the first to the last again; fires
        /// no events.
        /// </summary>
        public void PELMETRASelectPreviousItem()
        {
            SelectNeighbour(-1);
        }

        private void SelectNeighbour(int yStep)
        {
            PELMETRATabLabel[] yLabels = PELMETRAGetContainedLabels();

            if (yLabels.Length == 0)
            {
                return;
            }

            int yStart = Array.IndexOf(yLabels, PELMETRAGetLabelByName(_selectedTabName));

            // Without a selection the search starts in front of the first (or behind the last) tab.
            if (yStart < 0)
            {
                yStart = (yStep > 0) ? -1 : yLabels.Length;
            }

            for (int i = 1; i <= yLabels.Length; i++)
            {
                int yIndex = ((yStart + i * yStep) % yLabels.Length + yLabels.Length) % yLabels.Length;

                if (yLabels[yIndex].Enabled)
                {
                    PELMETRASelectLabel(yLabels[yIndex], false);
                    return;
                }
            }
        }

        /// <summary>
        /// Unselects every tab without firing events; the selected tab becomes the last selected one.
        /// </summary>
        public void PELMETRAUnselectAllItems()
        {
            foreach (PELMETRATabLabel xLabel in PELMETRAGetContainedLabels())
            {
                if (xLabel.Selected)
                {
                    xLabel.Selected = false;
                }
            }

            if (_selectedTabName != "")
            {
                _lastSelectedTabName = _selectedTabName;
                _selectedTabName = "";
            }

            RepositionLabels();
        }

        #endregion

        #region Layout

        public void SuspendRepositionTabs()
        {
            _suspendReposition++;
        }

        /// <summary>
        /// The tabs are laid out again once the last suspension is resumed.
        /// </summary>
        public void ResumeRepositionTabs()
        {
            if (_suspendReposition > 0)
            {
                _suspendReposition--;
            }

            if (_suspendReposition == 0)
            {
                RepositionLabels();
            }
        }

        /// <summary>
        /// Lays the tabs out from left to right in the order of the inner panel's controls, aligned
        /// at the bottom. When they don't fit, all tabs are narrowed alike (to at least
        /// TAB_MIN_WIDTH).
        /// </summary>
        public void RepositionLabels()
        {
            if (_suspendReposition > 0 || panelTabs == null)
            {
                return;
            }

            PELMETRATabLabel[] yLabels = PELMETRAGetContainedLabels();

            if (yLabels.Length == 0)
            {
                return;
            }

            int yTotal = 0;
            int[] yWidths = new int[yLabels.Length];

            for (int i = 0; i < yLabels.Length; i++)
            {
                yWidths[i] = GetPreferredTabWidth(yLabels[i]);
                yTotal += yWidths[i] + TAB_SPACING;
            }

            int yAvailable = panelTabs.ClientSize.Width - TAB_SPACING;

            if (yTotal > yAvailable && yAvailable > 0)
            {
                int yEqual = Math.Max(TAB_MIN_WIDTH, yAvailable / yLabels.Length - TAB_SPACING);

                for (int i = 0; i < yWidths.Length; i++)
                {
                    yWidths[i] = Math.Min(yWidths[i], yEqual);
                }
            }

            panelTabs.SuspendLayout();

            try
            {
                int yLeft = TAB_SPACING;

                for (int i = 0; i < yLabels.Length; i++)
                {
                    yLabels[i].Bounds = new Rectangle(yLeft, panelTabs.ClientSize.Height - yLabels[i].Height,
                                                      yWidths[i], yLabels[i].Height);
                    yLeft += yWidths[i] + TAB_SPACING;
                }
            }
            finally
            {
                panelTabs.ResumeLayout();
            }

            panelTabs.Invalidate();
        }

        /// <summary>
        /// Text width plus image, the dirty mark and the close button.
        /// </summary>
        private static int GetPreferredTabWidth(PELMETRATabLabel yLabel)
        {
            int yWidth = TextRenderer.MeasureText(yLabel.Text, yLabel.Font).Width
                         + yLabel.Padding.Horizontal + 16 + 2 + 8;

            if (yLabel.Image != null)
            {
                yWidth += yLabel.Image.Width;
            }

            return Math.Max(TAB_MIN_WIDTH, yWidth);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            RepositionLabels();
        }

        #endregion

        #region Event handling

        private void Label_CloseClicked(object sender, EventArgs e)
        {
            PELMETRATabLabel yLabel = sender as PELMETRATabLabel;

            if (yLabel != null)
            {
                RaiseEvent(_eventKeyPELMETRATabCloseClicked, Name, yLabel.Name);
            }
        }

        private void panelTabs_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRATabLabel)))
            {
                e.Effect = e.AllowedEffect & DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void panelTabs_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRATabLabel)))
            {
                PELMETRATabLabel yLabel = e.Data.GetData(typeof(PELMETRATabLabel)) as PELMETRATabLabel;

                if (yLabel != null)
                {
                    PELMETRATabRegister ySource = yLabel.PELMETRAParentRegister;

                    RaiseEvent(_eventKeyPELMETRATabDropped, ySource != null ? ySource.Name : "", yLabel.Name);
                }
            }
        }

        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.panelTabs = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panelTabs
            // 
            this.panelTabs.AllowDrop = true;
            this.panelTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTabs.Location = new System.Drawing.Point(0, 0);
            this.panelTabs.Name = "panelTabs";
            this.panelTabs.Size = new System.Drawing.Size(400, 32);
            this.panelTabs.TabIndex = 0;
            this.panelTabs.DragOver += new System.Windows.Forms.DragEventHandler(this.panelTabs_DragOver);
            this.panelTabs.DragDrop += new System.Windows.Forms.DragEventHandler(this.panelTabs_DragDrop);
            // 
            // PELMETRATabRegister
            // 
            this.Controls.Add(this.panelTabs);
            this.Name = "PELMETRATabRegister";
            this.Size = new System.Drawing.Size(400, 32);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
