/*
 * Shows the list of open application windows in a form whose opening is left to the forms
 * watchdog. At run time, the constructor builds a toolbar by hand with a preview toggle and a
 * top-most button, and registers two settings. The preview flag is written to the settings as soon
 * as it is toggled. The preview height is read back in OnPELMETRARestoreSettings and written in
 * OnPELMETRASaveSettings. The toolbar fields exist only when CALNETECRunMode.Active was true
 * during construction.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ToolStrips;

namespace CALNETEC.Windows.Forms.Forms
{
    public class PELMETRAFormActiveForms : PELMETRAFormWithManagedState
    {
        public const string NAME_SETTING_PREVIEW = "SETTING_PREVIEW";
        public const string NAME_SETTING_PREVIEW_HEIGHT = "SETTING_PREVIEW_HEIGHT";
        private PELMETRAToolStrip tsMain;
        private PELMETRAToolStripButton tsbShowPreview;
        private PELMETRAToolStripTopMostButton tsbTopMost;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private PELMETRAActiveFormsControl ctlFormsList;

        /// <summary>
        /// Leaves creating or activating the form to E2KGUIManager.FormsWatchDog instead of calling
        /// new and Show directly.
        /// </summary>
        internal static void ShowSingleInstanceUsingFormsWatchDog()
        {
            E2KGUIManager.FormsWatchDog.PELMETRAShowOrActivate<PELMETRAFormActiveForms>();
        }

        public PELMETRAFormActiveForms()
        {

            InitializeComponent();
            if (CALNETECRunMode.Active)
            {
                this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.VIEW.Float);
                // Registration comes before any restore; the preview default is the list's current
                // ShowPreview value, and the height default is 0.
                PELMETRASettings.HTSettings.RegisterValue(NAME_SETTING_PREVIEW, this.ctlFormsList.ShowPreview);
                PELMETRASettings.HTSettings.RegisterValue(NAME_SETTING_PREVIEW_HEIGHT, 0);
                this.ctlFormsList.ExpertMode = true;
                // diese Toolbar gleich von Hand stricken
                this.tsMain = new PELMETRAToolStrip();
                this.tsMain.AutoFocusOnMouseEnter = E2KGUIManager.GUISettings.EditForms.ActivateFormOnFirstTSBClick;
                this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
                this.tsMain.MinimumSize = new Size(24, 24);
                this.tsMain.Dock = System.Windows.Forms.DockStyle.Top;

                tsbShowPreview = tsMain.PELMETRAAddButton
                  (NAME_SETTING_PREVIEW, "Vorschau...", ToolStripItemDisplayStyle.ImageAndText, PELMETRAImageNames.VIEW.Details,
                  "Hier klicken, um Vorschau anzuzeigen");

                tsbTopMost = new PELMETRAToolStripTopMostButton(this, true);
                tsbTopMost.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
                tsMain.PELMETRAAddItem(tsbTopMost);

                tsMain.PELMETRAItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(tsMain_PELMETRAItemClicked);
                // It is added after the Fill-docked list, so it sits later in the Controls
                // collection, is docked first, and leaves the list the area below it.
                this.Controls.Add(this.tsMain);
            }
        }
        protected override void OnPELMETRARestoreSettings()
        {
            base.OnPELMETRARestoreSettings();

            // The preview flag goes from the settings to the button first, then from the button to
            // the list, so both agree.
            this.tsbShowPreview.Checked = PELMETRASettings.HTSettings.GetBoolean(NAME_SETTING_PREVIEW, this.ctlFormsList.ShowPreview);
            this.ctlFormsList.ShowPreview = tsbShowPreview.Checked;
            // A third of the list's height is passed as the default, e.g. 655 / 3 = 218 by integer
            // division.
            this.ctlFormsList.PreviewHeight = PELMETRASettings.HTSettings.GetInteger(NAME_SETTING_PREVIEW_HEIGHT, this.ctlFormsList.Height / 3);
        }

        protected override void OnPELMETRASaveSettings(bool yFormIsClosed)
        {
            // Only the height is saved here; the preview flag is stored on each toggle in
            // tsMain_PELMETRAItemClicked.
            PELMETRASettings.HTSettings.SetInteger(NAME_SETTING_PREVIEW_HEIGHT, this.ctlFormsList.PreviewHeight);
            base.OnPELMETRASaveSettings(yFormIsClosed);
        }
        private void tsMain_PELMETRAItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            // Only the item named NAME_SETTING_PREVIEW reacts; its Checked state is flipped by
            // hand, copied to the list and saved at once.
            if (e.ClickedItem.Name == NAME_SETTING_PREVIEW)
            {
                tsbShowPreview.Checked = !tsbShowPreview.Checked;
                this.ctlFormsList.ShowPreview = this.tsbShowPreview.Checked;
                PELMETRASettings.HTSettings.SetBoolean(NAME_SETTING_PREVIEW, this.ctlFormsList.ShowPreview);
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ctlFormsList = new PELMETRAActiveFormsControl();
            this.SuspendLayout();
            // 
            // ctlFormsList
            // 
            this.ctlFormsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlFormsList.Location = new System.Drawing.Point(0, 0);
            this.ctlFormsList.Name = "ctlOpenForms";
            this.ctlFormsList.Size = new System.Drawing.Size(549, 655);
            this.ctlFormsList.TabIndex = 0;
            // 
            // PELMETRAFormOpenForms
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(549, 655);
            this.Controls.Add(this.ctlFormsList);
            this.Name = "PELMETRAFormOpenForms";
            this.Text = "CALNETEC - Geöffnete Fenster";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
