/*
 * Edits the settings of a bottom navigation control. On read it copies the parent's Settings into
 * checkboxes, a spinner and the panel list, and on write it copies them back.
 * PELMETRASetBottomNavigationControl must come first, since reading and resetting use _parent
 * unchecked. In LiveUpdate mode an Accept button is enabled by change notifications, and clicking
 * it writes, re-lays out the parent and saves.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.HTML;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.Navigation
{
    public partial class PELMETRABottomNavigationSettingsControl : PELMETRADataControl
    {
        #region Variables

        /// <summary>
        /// Null until PELMETRASetBottomNavigationControl runs; only the write path tolerates null.
        /// </summary>
        private PELMETRABottomNavigationControl _parent;
        private bool _liveUpdate;

        #endregion Variables

        #region Construction, Destruction

        public PELMETRABottomNavigationSettingsControl()
        {
            InitializeComponent();

            if (CALNETECRunMode.Active)
            {
                // Hidden at start; setting LiveUpdate decides its later visibility.
                btnAccept.Visible = false;
                errorProvider.SetWarningIconByImageName(PELMETRAImageNames.VIEW.Sync);
            }
        }

        #endregion Construction, Destruction

        #region Properties

        public bool LiveUpdate
        {
            get { return _liveUpdate; }
            // Each assignment also disables Accept, so it stays greyed until the next change.
            set { _liveUpdate = value; XVisibleControls(); }
        }

        #endregion Properties

        #region Usage

        private void XVisibleControls()
        {
            btnAccept.Visible = _liveUpdate;
            btnAccept.Enabled = false;
        }

        public void PELMETRASetBottomNavigationControl(PELMETRABottomNavigationControl yParent)
        {
            _parent = yParent;
            PELMETRAReadData();
        }

        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();
            chkSmallImages.Checked = _parent.Settings.UseSmallImages;
            chkHoverParentActive.Checked = _parent.Settings.HoverParentActive;
            spnHoverDelay.Value = _parent.Settings.HoverDelay;
            chkExpanderLeft.Checked = _parent.Settings.ExpanderLeft;
            chkUseRightToLeft.Checked = _parent.Settings.UseRightToLeft;
            chkExpanderSparse.Checked = _parent.Settings.ExpanderSparse;
            chkUseRightClick.Checked = _parent.Settings.UseRightClick;
            // The rows hold the same panel objects as Settings.Panels, so checkbox toggles edit
            // them before any write happens.
            ctlPanelProperties.ReadList(_parent.Settings.Panels.ToArray());
        }

        protected override void OnPELMETRAWriteData()
        {
            base.OnPELMETRAWriteData();

            if (_parent == null)
                return;

            _parent.Settings.UseSmallImages = chkSmallImages.Checked;
            _parent.Settings.HoverParentActive = chkHoverParentActive.Checked;
            _parent.Settings.HoverDelay = spnHoverDelay.Value;
            _parent.Settings.ExpanderLeft = chkExpanderLeft.Checked;
            _parent.Settings.UseRightToLeft = chkUseRightToLeft.Checked;
            _parent.Settings.ExpanderSparse = chkExpanderSparse.Checked;
            _parent.Settings.UseRightClick = chkUseRightClick.Checked;
            // Panels is rebuilt from the rows in their current order, so Move Up and Move Down end
            // up in the saved order.
            _parent.Settings.Panels.Clear();
            foreach (PELMETRABottomNavigationPanelProperties loPanel in ctlPanelProperties.PELMETRAGetItemTags<PELMETRABottomNavigationPanelProperties>())
            {
                _parent.Settings.Panels.Add(loPanel);
            }
        }

        /// <summary>
        /// Resets the parent, reloads the controls and then marks the data as changed, so the reset
        /// counts as an edit.
        /// </summary>
        private void btnResetToDefault_Click(object sender, EventArgs e)
        {
            _parent.PELMETRAResetSettingsToDefault();
            PELMETRAReadData();
            PELMETRASetDataChanged();
        }

        protected override void OnPELMETRADataChangedNotification(PELMETRANotificationEventArgs e)
        {
            base.OnPELMETRADataChangedNotification(e);
            // Outside live mode, change notifications leave Accept untouched.
            if (_liveUpdate)
            {
                btnAccept.Enabled = true;
                errorProvider.SetWarning(btnAccept, "Änderungen übernehmen");
            }
        }

        /// <summary>
        /// Writes first so OnChangeLayout and the save see the edited Settings. Accept and its
        /// warning are reset only when a parent exists.
        /// </summary>
        private void btnAccept_Click(object sender, EventArgs e)
        {
            PELMETRAWriteData();
            if (_parent != null)
            {
                _parent.OnChangeLayout();
                _parent.PELMETRASettingsManagerSaveSettings();
                btnAccept.Enabled = false;
                errorProvider.ResetWarning(btnAccept);
            }
        }
        #endregion Usage
    }
}
