/*
 * A validating dialog that lets the user pick a folder from their stored desktop node tree.
 * Settings are read from the info store on first use and then cached. The tree view gets a copy of
 * the root, and its selection changes update CurrentFolder and rerun validation, which fails while
 * no folder is chosen. When a NodeSettingsDirty GUI event arrives, the cache is dropped and a
 * "REFRESH" timer command later reloads the root and rebuilds the tree.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Helpers;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Settings;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    public partial class PELMETRADialogSelectDesktopFolder : CALNETEC.Windows.Forms.Dialogs.PELMETRADialogWithValidation
    {
        private PELMETRADesktopNodesSettings _settings;
        private PELMETRADesktopNodesSettings Settings
        {
            get
            {
                // The first access after construction, or after the cache is cleared, creates
                // settings and reads the store, so reading RootNode may touch the store.
                if (_settings == null)
                {
                    _settings = new PELMETRADesktopNodesSettings();
                    _settings.ReadSettingsFromInfoStore();
                }

                return _settings;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRADesktopRootNode RootNode
        {
            get { return Settings.RootNode; }
        }

        private PELMETRADesktopFolderNode _currentFolder;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRADesktopFolderNode CurrentFolder
        {
            get { return _currentFolder; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabel Header
        {
            get { return lblHeader; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabel Footer
        {
            get { return lblFooter; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected PELMETRADesktopNodeTreeViewSparse NativeTreeView
        {
            get { return ctlTreeView; }
        }


        /// <summary>
        /// Chaining to the private constructor builds the controls first, so the labels exist
        /// before their texts are set. An empty caption gets the default caption, and the title
        /// becomes the dialog header, a dash and the caption.
        /// </summary>
        public PELMETRADialogSelectDesktopFolder(string yCaption = "", string yHeaderText = "", string yFooterText = "")
            : this()
        {
            if (yCaption == "")
                yCaption = "Bitte wählen sie den Ordner";

            Text = string.Format("{0} - {1}", CALNETEC.Windows.Forms.Dialogs.PELMETRADialogBase.DialogHeader, yCaption);

            lblHeader.Text = yHeaderText;
            lblFooter.Text = yFooterText;
        }

        private PELMETRADialogSelectDesktopFolder()
            : base()
        {
            InitializeComponent();

            if (CALNETECRunMode.Active)
            {
                Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.VIEW.Float);

                // Reading RootNode here loads the settings. The tree keeps its own copy, while
                // _currentFolder starts at the settings root itself, so a folder counts as chosen
                // from the start.
                ctlTreeView.PELMETRASetDesktopRootNode(RootNode);
                _currentFolder = RootNode;

                // Like the root loading above, the handler is attached only when
                // CALNETECRunMode.Active is true.
                ctlTreeView.PELMETRASelectNodeChanged += new PELMETRADesktopNodeEventHandler(ctlTreeView_PELMETRASelectNodeChanged);
            }
        }

        private void ctlTreeView_PELMETRASelectNodeChanged(object sender, PELMETRADesktopNodeEventArgs e)
        {
            // The event's node becomes the chosen folder, and validation reruns so the dialog
            // reflects the new choice.
            _currentFolder = e.Node;
            PELMETRAValidateData();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The tree is built only once the dialog is shown. Selecting a non-null _currentFolder
            // afterwards raises PELMETRASelectNodeChanged, whose handler sets the folder again and
            // validates.
            ctlTreeView.PELMETRARefreshFromRootNode();
            ctlTreeView.PELMETRASelectNode(_currentFolder);
            // This extra validation covers a null folder, for which PELMETRASelectNode raises
            // nothing.
            PELMETRAValidateData();
        }

        protected override bool OnPELMETRAValidateData(CheckErrorListener yListener, PELMETRANotificationEventArgs e)
        {
            if (_currentFolder == null)
            {
                // A null folder is reported as an error, and the base check still runs afterwards.
                yListener.AddError("Kein Ordner ausgewählt!");
            }

            return base.OnPELMETRAValidateData(yListener, e);
        }

        protected override void OnPELMETRAMultiPurposeTimerElapsed(PELMETRATimerWithCommandEventArgs e)
        {
            base.OnPELMETRAMultiPurposeTimerElapsed(e);
            if (e.Command == "REFRESH")
            {
                // Because _settings was cleared, RootNode reads the store again before the tree
                // copies it. The tree keeps its current folder and reselects it during the rebuild
                // if a tree node carries it as Tag.
                ctlTreeView.PELMETRASetDesktopRootNode(RootNode);
                ctlTreeView.PELMETRARefreshFromRootNode();
            }
        }

        protected override void OnE2KGUIEventOccurred(E2KGUIEventArgs e)
        {
            base.OnE2KGUIEventOccurred(e);
            // Only desktop NodeSettingsDirty events, as raised by
            // PELMETRADesktopNodesSettings.SaveSettingsToInfoStore, trigger a reload; other GUI
            // events only reach the base.
            if ((e is PELMETRADesktopGUIEventArgs) && (e as PELMETRADesktopGUIEventArgs).EventType == PELMETRADesktopGUIEventType.NodeSettingsDirty)
            {
                _settings = null;
                // The refresh hands the tree the root that RootNode re-reads from the store.
                PELMETRAStartMultiPurposeTimer("REFRESH", 250);
            }
        }
    }
}
