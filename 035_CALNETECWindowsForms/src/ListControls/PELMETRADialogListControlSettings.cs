/*
 * Shows a dialog that edits one list control's display settings: its column layout, where the
 * details pane sits, gridlines and zebra shading. The constructor takes the list control from the
 * provider and builds the layout. In active run mode it also fills the header labels, enables each
 * option only if the control supports it, and preloads the current values. Click handlers set
 * IsDirty. OnPELMETRASaveData then pushes the details style, gridlines and zebra to _listControl.
 * Column edits live in ctlListe, which tracks its own dirty state and applies itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.ListControls;

/// <summary>
/// Dialog for one list control: column layout, details pane position, gridlines and zebra shading.
/// Saving happens in OnPELMETRASaveData, and only for parts marked dirty.
/// </summary>
public class PELMETRADialogListControlSettings : PELMETRADialogWithValidation
{
    #region Private

    /// <summary>
    /// Taken once from the provider in the constructor; the save step reads and changes its
    /// settings.
    /// </summary>
    private PELMETRAListControl _listControl;
    private bool _isDirty;

    #endregion Private

    #region Properties

    /// <summary>
    /// Covers only the details, gridline and zebra options; column edits are tracked by
    /// ctlListe.IsDirty instead.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool IsDirty
    {
        get { return _isDirty; }
        set { _isDirty = value; }
    }

    #endregion Properties

    #region Protected

    private List<PELMETRAListViewColumnHeader> _header = [];

    #endregion Protected

    #region Ctor

    /// <summary>
    /// Outside CALNETECRunMode.Active only the designer layout is built. No captions, enabled
    /// states or current settings are loaded.
    /// </summary>
    public PELMETRADialogListControlSettings(IE2KListControlProvider yLCP)
    {
        // Read before InitializeComponent, so a null provider throws before any control is
        // created.
        _listControl = yLCP.ListControl;

        InitializeComponent();

        // Texte
        if (CALNETECRunMode.Active)
        {
            PELMETRASetCaptionAndIcon("Ansicht definieren", PELMETRAImageNames.VIEW.DetailsPreview);

            lblHHeader.PELMETRASetTextAndImage("Infos aus:", PELMETRAImageNames.DOCUMENT.Add, ContentAlignment.MiddleLeft, ContentAlignment.MiddleRight);

            // Persisted settings swap the header image from Add to Commit.
            if (_listControl.PELMETRASettings.IsPersisted)
            {
                lblHHeader.PELMETRASetImage(PELMETRAImageNames.DOCUMENT.Commit);
            }

            lblScopeTyp.PELMETRASetText(_listControl.PELMETRASettings.ScopeTyp.ToString());
            lblObjectKeyName.PELMETRASetText(_listControl.PELMETRASettings.ObjectKeyName);

            // Liste
            ctlListe.SetPELMETRAListControl(_listControl);

            // Sichtbarkeit
            IE2KListControl listControl = _listControl;
            // Right and bottom need all three capability checks; radDetailsOff is never disabled
            // here, so turning the pane off stays available.
            radDetailsBottom.Enabled = listControl.PELMETRACanCustomizeDetails() && listControl.PELMETRACanShowDetails() && listControl.PELMETRACanShowDetailsBottom();
            radDetailsRight.Enabled = listControl.PELMETRACanCustomizeDetails() && listControl.PELMETRACanShowDetails() && listControl.PELMETRACanShowDetailsRight();
            chkGridLines.Enabled = listControl.PELMETRACanShowGridlines();
            chkZebraLines.Enabled = listControl.PELMETRACanShowZebra();
            chkImageColumns.Enabled = false;

            // Einstellungen
            radDetailsBottom.Checked = _listControl.PELMETRASettings.Preview.DetailStyle == PELMETRAListControlDetailsStyle.Bottom;
            // Each style matches at most one radio. A style matching none leaves all three
            // unchecked, and saving would then store Off.
            radDetailsRight.Checked = _listControl.PELMETRASettings.Preview.DetailStyle == PELMETRAListControlDetailsStyle.Right;
            radDetailsOff.Checked = _listControl.PELMETRASettings.Preview.DetailStyle == PELMETRAListControlDetailsStyle.Off;
            // Loaded even when the checkbox is disabled; the save masks these with Enabled.
            chkGridLines.Checked = _listControl.PELMETRASettings.Gridlines;
            chkZebraLines.Checked = _listControl.PELMETRASettings.ShowZebra;
        }
    }

    #endregion Ctor

    #region Public

    #endregion Public

    #region Protected

    protected override void OnPELMETRASaveData()
    {
        base.OnPELMETRASaveData();

        // 1. Settings
        if (IsDirty)
        {
            // Bottom wins over right, and anything else becomes Off.
            var pDetailStyle =
                  radDetailsBottom.Checked ? PELMETRAListControlDetailsStyle.Bottom
                : radDetailsRight.Checked ? PELMETRAListControlDetailsStyle.Right
                : PELMETRAListControlDetailsStyle.Off;

            _listControl.PELMETRAShowDetailsPanel(pDetailStyle, false);

            // A disabled option saves as false. For example, stored Gridlines true with
            // PELMETRACanShowGridlines false leaves the box checked but disabled, so false is
            // written.
            _listControl.PELMETRASettings.Gridlines = chkGridLines.Enabled && chkGridLines.Checked;
            _listControl.PELMETRASettings.ShowZebra = chkZebraLines.Enabled && chkZebraLines.Checked;

            // Runs after the two assignments above, so the list is redrawn with the new flags.
            _listControl.PELMETRAShowGridlines();
            _listControl.PELMETRAShowZebraLines();

            // Erst speichern wenn gesamt beendet ist.
            if (!ctlListe.IsDirty)
            {
                // Columns are saved by ApplyModificationsToPELMETRAListControl below. When they are
                // dirty too, this save is skipped so the settings are written once, after both
                // parts are applied.
                _listControl.PELMETRASettingsManagerSaveSettings();
            }
        }

        // 2. Columns
        if (ctlListe.IsDirty)
        {
            ctlListe.ApplyModificationsToPELMETRAListControl(); // Anwenden und speichern.
        }
    }

    #endregion Protected

    #region Events

    /// <summary>
    /// Resets the columns and both checkboxes but leaves the details radio as chosen. IsDirty is
    /// set so the checkbox defaults get written on save.
    /// </summary>
    private void btnResetToStandard_Click(object sender, EventArgs e)
    {
        ctlListe.ResetColumnHeadersToDefaults();
        chkGridLines.Checked = E2KGUIManager.GUISettings.ListControlDefaults.Gridlines;
        chkZebraLines.Checked = E2KGUIManager.GUISettings.ListControlDefaults.ShowZebra;

        IsDirty = true; // Speichern
    }

    /// <summary>
    /// Wired to Click, not CheckedChanged, so setting Checked in the constructor does not mark the
    /// dialog dirty.
    /// </summary>
    private void radDetails_Click(object sender, EventArgs e)
    {
        IsDirty = true; // Speichern
    }

    /// <summary>
    /// Shared by all three checkboxes, including chkImageColumns.
    /// </summary>
    private void chkBox_Click(object sender, EventArgs e)
    {
        IsDirty = true; // Speichern
    }

    #endregion Events

    #region Designer generated code

    /// <summary>
    /// Releases the designer container before the base dialog disposes its own resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
                components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds two tabs, columns and further options, under a header panel; this is where the Click
    /// handlers that set IsDirty are attached.
    /// </summary>
    private void InitializeComponent()
    {
        this.grpColumns = new System.Windows.Forms.GroupBox();
        this.ctlListe = new CALNETEC.Windows.Forms.ListControls.PELMETRAListControlColumnListControl();
        this.grpDetails = new System.Windows.Forms.GroupBox();
        this.radDetailsRight = new System.Windows.Forms.RadioButton();
        this.radDetailsBottom = new System.Windows.Forms.RadioButton();
        this.radDetailsOff = new System.Windows.Forms.RadioButton();
        this.panelBase = new System.Windows.Forms.Panel();
        this.tabSettings = new System.Windows.Forms.TabControl();
        this.tabColumns = new System.Windows.Forms.TabPage();
        this.tabSonstige = new System.Windows.Forms.TabPage();
        this.btnResetToStandard = new System.Windows.Forms.Button();
        this.grpListView = new System.Windows.Forms.GroupBox();
        this.chkImageColumns = new System.Windows.Forms.CheckBox();
        this.chkZebraLines = new System.Windows.Forms.CheckBox();
        this.chkGridLines = new System.Windows.Forms.CheckBox();
        this.lblObjectKeyName = new Windows.Forms.Labels.PELMETRALabel();
        this.panelTop = new Windows.Forms.Panels.PELMETRAPanel();
        this.lblScopeTyp = new Windows.Forms.Labels.PELMETRALabel();
        this.lblHHeader = new Windows.Forms.Labels.PELMETRALabel();
        ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
        this.grpColumns.SuspendLayout();
        this.grpDetails.SuspendLayout();
        this.panelBase.SuspendLayout();
        this.tabSettings.SuspendLayout();
        this.tabColumns.SuspendLayout();
        this.tabSonstige.SuspendLayout();
        this.grpListView.SuspendLayout();
        this.panelTop.SuspendLayout();
        this.SuspendLayout();
        // 
        // grpColumns
        // 
        this.grpColumns.Controls.Add(this.ctlListe);
        this.grpColumns.Dock = System.Windows.Forms.DockStyle.Fill;
        this.grpColumns.Location = new System.Drawing.Point(3, 3);
        this.grpColumns.Name = "grpColumns";
        this.grpColumns.Size = new System.Drawing.Size(542, 344);
        this.grpColumns.TabIndex = 1;
        this.grpColumns.TabStop = false;
        this.grpColumns.Text = "verfügbare Spalten";
        // 
        // ctlListe
        // 
        this.ctlListe.Dock = System.Windows.Forms.DockStyle.Fill;
        this.ctlListe.Location = new System.Drawing.Point(3, 17);
        this.ctlListe.Name = "ctlListe";
        this.ctlListe.Size = new System.Drawing.Size(536, 324);
        this.ctlListe.TabIndex = 0;
        // 
        // grpDetails
        // 
        this.grpDetails.AutoSize = true;
        this.grpDetails.Controls.Add(this.radDetailsRight);
        this.grpDetails.Controls.Add(this.radDetailsBottom);
        this.grpDetails.Controls.Add(this.radDetailsOff);
        this.grpDetails.Dock = System.Windows.Forms.DockStyle.Top;
        this.grpDetails.Location = new System.Drawing.Point(3, 3);
        this.grpDetails.Name = "grpDetails";
        this.grpDetails.Size = new System.Drawing.Size(542, 103);
        this.grpDetails.TabIndex = 2;
        this.grpDetails.TabStop = false;
        this.grpDetails.Text = "Detailbereich";
        // 
        // radDetailsRight
        // 
        this.radDetailsRight.AutoSize = true;
        this.radDetailsRight.Location = new System.Drawing.Point(15, 66);
        this.radDetailsRight.Name = "radDetailsRight";
        this.radDetailsRight.Size = new System.Drawing.Size(58, 17);
        this.radDetailsRight.TabIndex = 2;
        this.radDetailsRight.TabStop = true;
        this.radDetailsRight.Text = "Rechts";
        this.radDetailsRight.UseVisualStyleBackColor = true;
        this.radDetailsRight.Click += new System.EventHandler(this.radDetails_Click);
        // 
        // radDetailsBottom
        // 
        this.radDetailsBottom.AutoSize = true;
        this.radDetailsBottom.Location = new System.Drawing.Point(15, 43);
        this.radDetailsBottom.Name = "radDetailsBottom";
        this.radDetailsBottom.Size = new System.Drawing.Size(54, 17);
        this.radDetailsBottom.TabIndex = 1;
        this.radDetailsBottom.TabStop = true;
        this.radDetailsBottom.Text = "Unten";
        this.radDetailsBottom.UseVisualStyleBackColor = true;
        this.radDetailsBottom.Click += new System.EventHandler(this.radDetails_Click);
        // 
        // radDetailsOff
        // 
        this.radDetailsOff.AutoSize = true;
        this.radDetailsOff.Location = new System.Drawing.Point(15, 20);
        this.radDetailsOff.Name = "radDetailsOff";
        this.radDetailsOff.Size = new System.Drawing.Size(43, 17);
        this.radDetailsOff.TabIndex = 0;
        this.radDetailsOff.TabStop = true;
        this.radDetailsOff.Text = "Aus";
        this.radDetailsOff.UseVisualStyleBackColor = true;
        this.radDetailsOff.Click += new System.EventHandler(this.radDetails_Click);
        // 
        // panelBase
        // 
        this.panelBase.Controls.Add(this.tabSettings);
        this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panelBase.Location = new System.Drawing.Point(0, 25);
        this.panelBase.Name = "panelBase";
        this.panelBase.Padding = new System.Windows.Forms.Padding(4);
        this.panelBase.Size = new System.Drawing.Size(564, 390);
        this.panelBase.TabIndex = 4;
        // 
        // tabSettings
        // 
        this.tabSettings.Controls.Add(this.tabColumns);
        this.tabSettings.Controls.Add(this.tabSonstige);
        this.tabSettings.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tabSettings.ItemSize = new System.Drawing.Size(78, 24);
        this.tabSettings.Location = new System.Drawing.Point(4, 4);
        this.tabSettings.Name = "tabSettings";
        this.tabSettings.SelectedIndex = 0;
        this.tabSettings.Size = new System.Drawing.Size(556, 382);
        this.tabSettings.TabIndex = 5;
        // 
        // tabColumns
        // 
        this.tabColumns.Controls.Add(this.grpColumns);
        this.tabColumns.Location = new System.Drawing.Point(4, 28);
        this.tabColumns.Name = "tabColumns";
        this.tabColumns.Padding = new System.Windows.Forms.Padding(3);
        this.tabColumns.Size = new System.Drawing.Size(548, 350);
        this.tabColumns.TabIndex = 0;
        this.tabColumns.Text = "Spaltenlayout";
        this.tabColumns.UseVisualStyleBackColor = true;
        // 
        // tabSonstige
        // 
        this.tabSonstige.Controls.Add(this.grpListView);
        this.tabSonstige.Controls.Add(this.grpDetails);
        this.tabSonstige.Location = new System.Drawing.Point(4, 28);
        this.tabSonstige.Name = "tabSonstige";
        this.tabSonstige.Padding = new System.Windows.Forms.Padding(3);
        this.tabSonstige.Size = new System.Drawing.Size(548, 350);
        this.tabSonstige.TabIndex = 1;
        this.tabSonstige.Text = "Weitere";
        this.tabSonstige.UseVisualStyleBackColor = true;
        // 
        // btnResetToStandard
        // 
        this.btnResetToStandard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btnResetToStandard.Location = new System.Drawing.Point(368, 29);
        this.btnResetToStandard.Name = "btnResetToStandard";
        this.btnResetToStandard.Size = new System.Drawing.Size(190, 25);
        this.btnResetToStandard.TabIndex = 5;
        this.btnResetToStandard.Text = "Zurücksetzen auf Standard";
        this.btnResetToStandard.UseVisualStyleBackColor = true;
        this.btnResetToStandard.Click += new System.EventHandler(this.btnResetToStandard_Click);
        // 
        // grpListView
        // 
        this.grpListView.Controls.Add(this.chkImageColumns);
        this.grpListView.Controls.Add(this.chkZebraLines);
        this.grpListView.Controls.Add(this.chkGridLines);
        this.grpListView.Dock = System.Windows.Forms.DockStyle.Top;
        this.grpListView.Location = new System.Drawing.Point(3, 106);
        this.grpListView.Name = "grpListView";
        this.grpListView.Size = new System.Drawing.Size(542, 94);
        this.grpListView.TabIndex = 4;
        this.grpListView.TabStop = false;
        this.grpListView.Text = "Listen-Einstellungen";
        // 
        // chkImageColumns
        // 
        this.chkImageColumns.AutoSize = true;
        this.chkImageColumns.Location = new System.Drawing.Point(14, 67);
        this.chkImageColumns.Name = "chkImageColumns";
        this.chkImageColumns.Size = new System.Drawing.Size(134, 17);
        this.chkImageColumns.TabIndex = 2;
        this.chkImageColumns.Text = "Grafikspalten erlauben";
        this.chkImageColumns.UseVisualStyleBackColor = true;
        this.chkImageColumns.Click += new System.EventHandler(this.chkBox_Click);
        // 
        // chkZebraLines
        // 
        this.chkZebraLines.AutoSize = true;
        this.chkZebraLines.Location = new System.Drawing.Point(14, 44);
        this.chkZebraLines.Name = "chkZebraLines";
        this.chkZebraLines.Size = new System.Drawing.Size(54, 17);
        this.chkZebraLines.TabIndex = 1;
        this.chkZebraLines.Text = "Zebra";
        this.chkZebraLines.UseVisualStyleBackColor = true;
        this.chkZebraLines.Click += new System.EventHandler(this.chkBox_Click);
        // 
        // chkGridLines
        // 
        this.chkGridLines.AutoSize = true;
        this.chkGridLines.Location = new System.Drawing.Point(14, 21);
        this.chkGridLines.Name = "chkGridLines";
        this.chkGridLines.Size = new System.Drawing.Size(82, 17);
        this.chkGridLines.TabIndex = 0;
        this.chkGridLines.Text = "Rasterlinien";
        this.chkGridLines.UseVisualStyleBackColor = true;
        this.chkGridLines.Click += new System.EventHandler(this.chkBox_Click);
        // 
        // lblObjectKeyName
        // 
        this.lblObjectKeyName.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
        this.lblObjectKeyName.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lblObjectKeyName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblObjectKeyName.Location = new System.Drawing.Point(185, 1);
        this.lblObjectKeyName.Name = "lblObjectKeyName";
        this.lblObjectKeyName.Padding = new System.Windows.Forms.Padding(1, 1, 1, 1);
        this.lblObjectKeyName.Size = new System.Drawing.Size(378, 20);
        this.lblObjectKeyName.TabIndex = 6;
        this.lblObjectKeyName.Text = "<ObjectKeyName>";
        this.lblObjectKeyName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblObjectKeyName.UseContextMenuCopyText = true;
        // 
        // panelTop
        // 
        this.panelTop.Controls.Add(this.lblObjectKeyName);
        this.panelTop.Controls.Add(this.lblScopeTyp);
        this.panelTop.Controls.Add(this.lblHHeader);
        this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
        this.panelTop.Location = new System.Drawing.Point(0, 0);
        this.panelTop.Name = "panelTop";
        this.panelTop.Padding = new System.Windows.Forms.Padding(1, 1, 1, 4);
        this.panelTop.Size = new System.Drawing.Size(564, 25);
        this.panelTop.TabIndex = 6;
        // 
        // lblScopeTyp
        // 
        this.lblScopeTyp.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.TopBottom;
        this.lblScopeTyp.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblScopeTyp.Location = new System.Drawing.Point(85, 1);
        this.lblScopeTyp.Name = "lblScopeTyp";
        this.lblScopeTyp.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
        this.lblScopeTyp.Size = new System.Drawing.Size(100, 20);
        this.lblScopeTyp.TabIndex = 7;
        this.lblScopeTyp.Text = "<ScopeTyp>";
        this.lblScopeTyp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // lblHHeader
        // 
        this.lblHHeader.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
        this.lblHHeader.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblHHeader.Location = new System.Drawing.Point(1, 1);
        this.lblHHeader.Name = "lblHHeader";
        this.lblHHeader.Padding = new System.Windows.Forms.Padding(1, 1, 1, 1);
        this.lblHHeader.Size = new System.Drawing.Size(84, 20);
        this.lblHHeader.TabIndex = 8;
        this.lblHHeader.Text = "Infos aus:";
        this.lblHHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // PELMETRADialogListControlSettings
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.ClientSize = new System.Drawing.Size(564, 447);
        this.Controls.Add(this.btnResetToStandard);
        this.Controls.Add(this.panelBase);
        this.Controls.Add(this.panelTop);
        this.Name = "PELMETRADialogListControlSettings";
        this.Text = "Ansicht definieren";
        this.Controls.SetChildIndex(this.panelTop, 0);
        this.Controls.SetChildIndex(this.panelBase, 0);
        this.Controls.SetChildIndex(this.btnResetToStandard, 0);
        ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
        this.grpColumns.ResumeLayout(false);
        this.grpDetails.ResumeLayout(false);
        this.grpDetails.PerformLayout();
        this.panelBase.ResumeLayout(false);
        this.tabSettings.ResumeLayout(false);
        this.tabColumns.ResumeLayout(false);
        this.tabSonstige.ResumeLayout(false);
        this.tabSonstige.PerformLayout();
        this.grpListView.ResumeLayout(false);
        this.grpListView.PerformLayout();
        this.panelTop.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    #endregion Designer generated code

    #region Private

    private IContainer? components = null;
    private PELMETRAListControlColumnListControl ctlListe;
    private GroupBox grpColumns;
    private GroupBox grpDetails;
    private RadioButton radDetailsRight;
    private RadioButton radDetailsBottom;
    private RadioButton radDetailsOff;

    private Panel panelBase;
    private TabControl tabSettings;
    private TabPage tabColumns;
    private TabPage tabSonstige;
    private Button btnResetToStandard;
    private GroupBox grpListView;
    private CheckBox chkImageColumns;
    private CheckBox chkZebraLines;
    private CheckBox chkGridLines;
    private Windows.Forms.Labels.PELMETRALabel lblObjectKeyName;
    private PELMETRAPanel panelTop;
    private Windows.Forms.Labels.PELMETRALabel lblScopeTyp;
    private Windows.Forms.Labels.PELMETRALabel lblHHeader;
    #endregion Private
}
