/*
 * Shows a dialog for editing one gendering role definition: its name, color, visibility scope,
 * optional term and help text. The full constructor stores the role and data store, fills the
 * scope list, copies the role into the controls and runs validation. While the dialog is open,
 * scope and term changes are written straight into the role definition, and the other fields are
 * only copied back in OnPELMETRAWriteData. When the dialog closes without OK, the captured term
 * and scope are restored. The New button opens a nested term dialog and adds a confirmed term to
 * the data store's terms dictionary.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.IO;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Windows.Forms.Colors;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Gendering
{
    public class PELMETRAFormEditRoleDefinition : PELMETRADialogWithValidation
    {
        private PELMETRAGenderingDataStore _dataStore;
        private PELMETRARoleDefinition _roleDefinition;
        /// <summary>
        /// Captured once in the constructor and never updated, so they still hold the pre-edit
        /// values when OnFormClosed needs to undo live edits.
        /// </summary>
        private PELMETRATermScopeType _initialScopeType;
        private Guid _initialTermID;

        private IContainer components;
        private PELMETRATextBox txtHelptext;
        private PELMETRALabel lblHHelptext;
        private PELMETRATextBox txtName;
        private PELMETRALabel lblHName;
        private PELMETRALabel lblHClassID;
        private PELMETRALabel lblClassID;
        private PELMETRALabel lblHID;
        private PELMETRALabel lblID;
        private PELMETRATermSelectionDropDownControl ctlRoleTerm;
        private PELMETRALabel lblHRoleTerm;
        private PELMETRAColorSelectionLabel lblKnownColor;
        private PELMETRALabel lblDataSource;
        private PELMETRAListDropDown lddDataSource;
        private PELMETRATextBox txtSourceName;
        private PELMETRAPanel panelTop;
        private PELMETRALabel lblHColor;
        private PELMETRAListDropDown lddScopeType;
        private PELMETRALabel lblHScope;
        private PELMETRALabel lblTermHelp;
        private PELMETRALabel label1;
        private PELMETRALabel label2;
        private Button btnSearchTerm;
        private Button btnNewTerm;

        public PELMETRARoleDefinition RoleDefinition { get => _roleDefinition; }

        /// <summary>
        /// Returns the scope captured at construction, unaffected by later changes to
        /// RoleDefinition.ScopeType.
        /// </summary>
        public PELMETRATermScopeType InitialScopeType { get => _initialScopeType; }

        private PELMETRAGenderingDataStore DataStore { get => _dataStore; }

        public PELMETRAFormEditRoleDefinition(PELMETRAGenderingDataStore yDataStore, PELMETRARoleDefinition yRoleDefinition) : this()
        {
            if (yRoleDefinition == null)
            {
                throw new ArgumentNullException(nameof(PELMETRARoleDefinition));
            }
            _initialScopeType = yRoleDefinition.ScopeType;
            // The term is also written straight into the role definition on selection, so the
            // original term and scope are put back when the dialog is not confirmed.
            _initialTermID = yRoleDefinition.TermID;
            _roleDefinition = yRoleDefinition;
            _dataStore = yDataStore;

            // The scope list must be bound before PELMETRAReadData, otherwise SetSelectedTag has no
            // matching item to select.
            lddScopeType.DataSource = PELMETRATermDefinition.GetScopeTypeList(true);

            ctlRoleTerm.DataStore = yDataStore;

            // Validation runs right after loading, so the dialog opens with errors already shown;
            // for example, a role with an empty name is flagged at once.
            PELMETRAReadData();
            PELMETRAValidateData();
        }

        /// <summary>
        /// Builds only the controls; the full constructor chains here first, so every control
        /// exists before it binds data to them.
        /// </summary>
        public PELMETRAFormEditRoleDefinition()
        {
            InitializeComponent();
            _ = CALNETECRunMode.Active;
        }

        /// <summary>
        /// Errors are collected in the listener rather than thrown, and the base check runs last,
        /// so its errors are added to these. A name of "   " trims to "" and is rejected; a color
        /// of Empty, Transparent or White is rejected.
        /// </summary>
        protected override bool OnPELMETRAValidateData(CheckErrorListener yListener, PELMETRANotificationEventArgs e)
        {
            Color loColor = lblKnownColor.SelectedKnownColor;
            if (loColor == Color.Empty || loColor == Color.Transparent || loColor == Color.White)
            {
                yListener.AddError("Farbe darf nicht leer oder weiss sein!");
            }

            if (txtName.Text.Trim() == "")
            {
                yListener.AddError("Name muss abgegeben sein!!");
            }

            return base.OnPELMETRAValidateData(yListener, e);
        }

        /// <summary>
        /// Class ID and term selection are set only when the role has a term definition; otherwise
        /// lblClassID keeps its designer text "&lt;Class-ID&gt;". The term image is set in both
        /// cases, so GetImageKeyPath may receive null.
        /// </summary>
        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();

            lblID.Text = _roleDefinition.ID.ToString();
            if (_roleDefinition.TermDefinition != null)
            {
                lblClassID.Text = _roleDefinition.TermDefinition.ClassID.ToString();
                ctlRoleTerm.SetSelectedTermByID(_roleDefinition.TermDefinition.ID, PELMETRANotificationEventType.SuppressNotification);
            }
            lblHRoleTerm.PELMETRASetImage(PELMETRATermDefinition.GetImageKeyPath(_roleDefinition.TermDefinition));
            // Definitionname
            txtName.Text = _roleDefinition.Name;
            // Farbe
            lblKnownColor.SelectedKnownColor = _roleDefinition.Color;
            // Hilfetext
            txtHelptext.Text = _roleDefinition.HelpText;
            lblHScope.PELMETRASetImage(PELMETRATermDefinition.GetScopeImageKeyPath(_roleDefinition.ScopeType));
            lddScopeType.SetSelectedTag(_roleDefinition.ScopeType);
        }

        /// <summary>
        /// Name and help text are stored trimmed, and the scope falls back to None when no item is
        /// selected; term and scope may already hold these values from the change handlers.
        /// </summary>
        protected override void OnPELMETRAWriteData()
        {
            base.OnPELMETRAWriteData();

            _roleDefinition.Name = txtName.Text.Trim();
            _roleDefinition.Color = lblKnownColor.SelectedKnownColor;
            _roleDefinition.ScopeType = lddScopeType.GetSelectedItemTag<PELMETRATermScopeType>(PELMETRATermScopeType.None);
            _roleDefinition.TermID = ctlRoleTerm.SelectedTermID;
            // Hilfetext
            _roleDefinition.HelpText = txtHelptext.Text.Trim();
        }

        /// <summary>
        /// Only term and scope are restored, because they are the only fields changed before
        /// confirmation; the null check covers an instance built with the parameterless
        /// constructor.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DialogResult != DialogResult.OK && _roleDefinition != null)
            {
                _roleDefinition.TermID = _initialTermID;
                _roleDefinition.ScopeType = _initialScopeType;
            }
            base.OnFormClosed(e);
        }

        private void lddScopeType_PELMETRADropDownSelectionChanged(object sender, EventArgs e)
        {
            // Writing the scope through at once means the New button seeds a new term with the
            // scope currently shown.
            if (_uiEvents.Enabled)
            {
                _roleDefinition.ScopeType = lddScopeType.GetSelectedItemTag<PELMETRATermScopeType>(PELMETRATermScopeType.None);
                lblHScope.PELMETRASetImage(PELMETRATermDefinition.GetScopeImageKeyPath(_roleDefinition.ScopeType));
            }
        }

        private void lddScopeType_PELMETRAGetListViewImageKeyPath(object sender, PELMETRAGetImageKeyPathEventArgs e)
        {
            // The cast relies on every list item's tag being a PELMETRATermScopeType, as the list
            // from GetScopeTypeList supplies; setting Handled tells the control to use this key
            // path.
            e.ImageKeyPath = PELMETRATermDefinition.GetScopeImageKeyPath((PELMETRATermScopeType)e.Tag);
            e.Handled = true;
        }

        private void ctlTermSelection_SelectedPELMETRATermDefinitionChanged(object sender, PELMETRATermDefinitionEventArgs e)
        {
            // The term is written through immediately, and the label image is then derived from
            // the role's term definition.
            _roleDefinition.TermID = ctlRoleTerm.SelectedTermID;
            lblHRoleTerm.PELMETRASetImage(PELMETRATermDefinition.GetImageKeyPath(_roleDefinition.TermDefinition));
        }

        private void btnSearchTerm_Click(object sender, EventArgs e)
        {
            // Seeds the term search with the role name, trimmed.
            ctlRoleTerm.StartSearch(txtName.Text.Trim());
        }

        private void btnNewTerm_Click(object sender, EventArgs e)
        {
            // The new term starts with the untrimmed role name and the role's current scope.
            PELMETRATermDefinition oTerm = new PELMETRATermDefinition();
            oTerm.Name = txtName.Text;
            oTerm.ScopeType = _roleDefinition.ScopeType;

            using (var oDlg = new PELMETRAFormEditTermDefinition(this.DataStore, oTerm))
            {
                // Only a confirmed term is added to the dictionary and selected; the selection
                // passes SuppressNotification, and a ForcedNotification for this dialog is raised
                // afterwards.
                if (oDlg.ShowDialog(this) == DialogResult.OK)
                {
                    this.DataStore.TermsDictionary.Add(oDlg.TermDefinition);
                    ctlRoleTerm.SetSelectedTermByID(oDlg.TermDefinition.ID, PELMETRANotificationEventType.SuppressNotification);
                    OnPELMETRAEventNotification(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ForcedNotification, ""));
                }
            }
        }

        /// <summary>
        /// Disposes the designer component container before the base form's own cleanup.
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
        /// Creates and lays out the controls and wires the scope-list and term-selection events
        /// plus both button handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtHelptext = new PELMETRATextBox();
            this.lblHHelptext = new PELMETRALabel();
            this.txtName = new PELMETRATextBox();
            this.lblHName = new PELMETRALabel();
            this.lblHClassID = new PELMETRALabel();
            this.lblClassID = new PELMETRALabel();
            this.lblHID = new PELMETRALabel();
            this.lblID = new PELMETRALabel();
            this.lblHRoleTerm = new PELMETRALabel();
            this.lblDataSource = new PELMETRALabel();
            this.lddDataSource = new PELMETRAListDropDown();
            this.txtSourceName = new PELMETRATextBox();
            this.panelTop = new PELMETRAPanel();
            this.lblHColor = new PELMETRALabel();
            this.lddScopeType = new PELMETRAListDropDown();
            this.lblHScope = new PELMETRALabel();
            this.lblTermHelp = new PELMETRALabel();
            this.label1 = new PELMETRALabel();
            this.label2 = new PELMETRALabel();
            this.btnSearchTerm = new Button();
            this.btnNewTerm = new Button();
            this.lblKnownColor = new PELMETRAColorSelectionLabel();
            this.ctlRoleTerm = new PELMETRATermSelectionDropDownControl();
            ((ISupportInitialize)(this.lddDataSource)).BeginInit();
            this.panelTop.SuspendLayout();
            ((ISupportInitialize)(this.lddScopeType)).BeginInit();
            ((ISupportInitialize)(this.ctlRoleTerm)).BeginInit();
            this.SuspendLayout();
            //
            // txtHelptext
            //
            this.txtHelptext.AcceptsReturn = true;
            this.txtHelptext.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
            this.cmEventNotifier.SetEventNotification(this.txtHelptext, true);
            this.txtHelptext.Location = new Point(94, 356);
            this.txtHelptext.Multiline = true;
            this.txtHelptext.Name = "txtHelptext";
            this.txtHelptext.PromptText = "<Hilfetext>";
            this.txtHelptext.Size = new Size(526, 49);
            this.txtHelptext.TabIndex = 24;
            //
            // lblHHelptext
            //
            this.lblHHelptext.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.lblHHelptext.AutoSize = true;
            this.lblHHelptext.Location = new Point(12, 359);
            this.lblHHelptext.Name = "lblHHelptext";
            this.lblHHelptext.Size = new Size(52, 13);
            this.lblHHelptext.TabIndex = 23;
            this.lblHHelptext.Text = "Hilfetext:";
            //
            // txtName
            //
            this.cmEventNotifier.SetEventNotification(this.txtName, true);
            this.txtName.Location = new Point(94, 46);
            this.txtName.Name = "txtName";
            this.txtName.PromptText = "<Definitionname 50 (nicht leer)>";
            this.txtName.Size = new Size(192, 21);
            this.txtName.TabIndex = 18;
            //
            // lblHName
            //
            this.lblHName.AutoSize = true;
            this.lblHName.Location = new Point(6, 49);
            this.lblHName.Name = "lblHName";
            this.lblHName.Size = new Size(66, 13);
            this.lblHName.TabIndex = 17;
            this.lblHName.Text = "Rollenname:";
            //
            // lblHClassID
            //
            this.lblHClassID.AutoSize = true;
            this.lblHClassID.Dock = DockStyle.Left;
            this.lblHClassID.ForeColor = Color.Gainsboro;
            this.lblHClassID.Location = new Point(106, 2);
            this.lblHClassID.MinimumSize = new Size(1, 13);
            this.lblHClassID.Name = "lblHClassID";
            this.lblHClassID.Size = new Size(51, 13);
            this.lblHClassID.TabIndex = 21;
            this.lblHClassID.Text = "Class-ID:";
            //
            // lblClassID
            //
            this.lblClassID.AutoSize = true;
            this.lblClassID.Dock = DockStyle.Left;
            this.lblClassID.ForeColor = Color.Gainsboro;
            this.lblClassID.Location = new Point(157, 2);
            this.lblClassID.MinimumSize = new Size(1, 13);
            this.lblClassID.Name = "lblClassID";
            this.lblClassID.Size = new Size(63, 13);
            this.lblClassID.TabIndex = 22;
            this.lblClassID.Text = "<Class-ID>";
            //
            // lblHID
            //
            this.lblHID.AutoSize = true;
            this.lblHID.Dock = DockStyle.Left;
            this.lblHID.ForeColor = Color.Gainsboro;
            this.lblHID.Location = new Point(0, 2);
            this.lblHID.MinimumSize = new Size(1, 13);
            this.lblHID.Name = "lblHID";
            this.lblHID.Size = new Size(47, 13);
            this.lblHID.TabIndex = 19;
            this.lblHID.Text = "Role-ID:";
            //
            // lblID
            //
            this.lblID.AutoSize = true;
            this.lblID.Dock = DockStyle.Left;
            this.lblID.ForeColor = Color.Gainsboro;
            this.lblID.Location = new Point(47, 2);
            this.lblID.MinimumSize = new Size(1, 13);
            this.lblID.Name = "lblID";
            this.lblID.Size = new Size(59, 13);
            this.lblID.TabIndex = 20;
            this.lblID.Text = "<Role-ID>";
            //
            // lblHRoleTerm
            //
            this.lblHRoleTerm.ImageAlign = ContentAlignment.MiddleRight;
            this.lblHRoleTerm.Location = new Point(6, 106);
            this.lblHRoleTerm.Name = "lblHRoleTerm";
            this.lblHRoleTerm.Size = new Size(85, 18);
            this.lblHRoleTerm.TabIndex = 15;
            this.lblHRoleTerm.Text = "Term(opt.):";
            this.lblHRoleTerm.TextAlign = ContentAlignment.MiddleLeft;
            //
            // lblDataSource
            //
            this.lblDataSource.AutoSize = true;
            this.lblDataSource.Location = new Point(6, 213);
            this.lblDataSource.Name = "lblDataSource";
            this.lblDataSource.Size = new Size(74, 13);
            this.lblDataSource.TabIndex = 27;
            this.lblDataSource.Text = "Daten-Quelle:";
            //
            // lddDataSource
            //
            this.lddDataSource.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmEventNotifier.SetEventNotification(this.lddDataSource, true);
            this.lddDataSource.Location = new Point(94, 210);
            this.lddDataSource.Name = "lddDataSource";
            this.lddDataSource.NothingSelectedText = "<Undefiniert>";
            this.lddDataSource.Size = new Size(192, 21);
            this.lddDataSource.TabIndex = 28;
            //
            // txtSourceName
            //
            this.cmEventNotifier.SetEventNotification(this.txtSourceName, true);
            this.txtSourceName.Location = new Point(94, 237);
            this.txtSourceName.Name = "txtSourceName";
            this.txtSourceName.PromptText = "<Name 50 (nicht leer)>";
            this.txtSourceName.Size = new Size(192, 21);
            this.txtSourceName.TabIndex = 29;
            //
            // panelTop
            //
            this.panelTop.BorderColor = Color.Gainsboro;
            this.panelTop.Borders = PELMETRABorderStyle.Bottom;
            this.panelTop.Controls.Add(this.lblClassID);
            this.panelTop.Controls.Add(this.lblHClassID);
            this.panelTop.Controls.Add(this.lblID);
            this.panelTop.Controls.Add(this.lblHID);
            this.panelTop.Dock = DockStyle.Top;
            this.panelTop.Location = new Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Padding = new Padding(0, 2, 0, 2);
            this.panelTop.Size = new Size(634, 17);
            this.panelTop.TabIndex = 30;
            //
            // lblHColor
            //
            this.lblHColor.AutoSize = true;
            this.lblHColor.Location = new Point(8, 74);
            this.lblHColor.Name = "lblHColor";
            this.lblHColor.Size = new Size(39, 13);
            this.lblHColor.TabIndex = 33;
            this.lblHColor.Text = "Farbe:";
            //
            // lddScopeType
            //
            this.lddScopeType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmEventNotifier.SetEventNotification(this.lddScopeType, true);
            this.lddScopeType.Location = new Point(376, 46);
            this.lddScopeType.Name = "lddScopeType";
            this.lddScopeType.NothingSelectedText = "<Undefiniert>";
            this.lddScopeType.Size = new Size(103, 21);
            this.lddScopeType.TabIndex = 35;
            this.lddScopeType.PELMETRAGetListViewImageKeyPath += new PELMETRAGetImageKeyPathEventHandler(this.lddScopeType_PELMETRAGetListViewImageKeyPath);
            this.lddScopeType.PELMETRADropDownSelectionChanged += new EventHandler(this.lddScopeType_PELMETRADropDownSelectionChanged);
            //
            // lblHScope
            //
            this.lblHScope.ImageAlign = ContentAlignment.MiddleRight;
            this.lblHScope.Location = new Point(292, 47);
            this.lblHScope.Name = "lblHScope";
            this.lblHScope.Size = new Size(78, 18);
            this.lblHScope.TabIndex = 34;
            this.lblHScope.Text = "Sichtbar:";
            this.lblHScope.TextAlign = ContentAlignment.MiddleLeft;
            //
            // lblTermHelp
            //
            this.lblTermHelp.AutoSize = true;
            this.lblTermHelp.ForeColor = Color.SteelBlue;
            this.lblTermHelp.Location = new Point(94, 138);
            this.lblTermHelp.Name = "lblTermHelp";
            this.lblTermHelp.Size = new Size(309, 13);
            this.lblTermHelp.TabIndex = 36;
            this.lblTermHelp.Text = "dient als Vorschlagswert, wenn nach diesem Wort gesucht wird";
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new Point(6, 185);
            this.label1.Name = "label1";
            this.label1.Size = new Size(187, 13);
            this.label1.TabIndex = 37;
            this.label1.Text = "Steuerung mit folgender Datenquelle:";
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new Point(8, 240);
            this.label2.Name = "label2";
            this.label2.Size = new Size(86, 13);
            this.label2.TabIndex = 38;
            this.label2.Text = "Name/Tagname:";
            //
            // btnSearchTerm
            //
            this.btnSearchTerm.Location = new Point(295, 105);
            this.btnSearchTerm.Name = "btnSearchTerm";
            this.btnSearchTerm.Size = new Size(75, 23);
            this.btnSearchTerm.TabIndex = 39;
            this.btnSearchTerm.Text = "Suchen...";
            this.btnSearchTerm.UseVisualStyleBackColor = true;
            this.btnSearchTerm.Click += new EventHandler(this.btnSearchTerm_Click);
            //
            // btnNewTerm
            //
            this.btnNewTerm.Location = new Point(376, 105);
            this.btnNewTerm.Name = "btnNewTerm";
            this.btnNewTerm.Size = new Size(75, 23);
            this.btnNewTerm.TabIndex = 40;
            this.btnNewTerm.Text = "Neu...";
            this.btnNewTerm.UseVisualStyleBackColor = true;
            this.btnNewTerm.Click += new EventHandler(this.btnNewTerm_Click);
            //
            // lblKnownColor
            //
            this.lblKnownColor.BackColor = Color.Transparent;
            this.lblKnownColor.BorderColor = Color.Gainsboro;
            this.lblKnownColor.Borders = PELMETRABorderStyle.All;
            this.lblKnownColor.EnableMouseHighLighting = true;
            this.cmEventNotifier.SetEventNotification(this.lblKnownColor, true);
            this.lblKnownColor.FrameColor = Color.Gainsboro;
            this.lblKnownColor.Location = new Point(94, 70);
            this.lblKnownColor.Name = "lblKnownColor";
            this.lblKnownColor.Padding = new Padding(22, 0, 0, 0);
            this.lblKnownColor.Size = new Size(192, 22);
            this.lblKnownColor.TabIndex = 25;
            this.lblKnownColor.Text = "AliceBlue";
            this.lblKnownColor.TextAlign = ContentAlignment.MiddleLeft;
            //
            // ctlRoleTerm
            //
            this.ctlRoleTerm.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmEventNotifier.SetEventNotification(this.ctlRoleTerm, true);
            this.ctlRoleTerm.Location = new Point(94, 106);
            this.ctlRoleTerm.Name = "ctlRoleTerm";
            this.ctlRoleTerm.NothingSelectedText = "<Undefiniert>";
            this.ctlRoleTerm.Size = new Size(192, 21);
            this.ctlRoleTerm.TabIndex = 16;
            this.ctlRoleTerm.SelectedPELMETRATermDefinitionChanged += new PELMETRATermDefinitionEventHandler(this.ctlTermSelection_SelectedPELMETRATermDefinitionChanged);
            //
            // PELMETRAFormEditRoleDefinition
            //
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.ClientSize = new Size(634, 462);
            this.Controls.Add(this.btnNewTerm);
            this.Controls.Add(this.btnSearchTerm);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblTermHelp);
            this.Controls.Add(this.lddScopeType);
            this.Controls.Add(this.lblHScope);
            this.Controls.Add(this.lblHColor);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.txtSourceName);
            this.Controls.Add(this.lddDataSource);
            this.Controls.Add(this.lblDataSource);
            this.Controls.Add(this.lblKnownColor);
            this.Controls.Add(this.txtHelptext);
            this.Controls.Add(this.lblHHelptext);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblHName);
            this.Controls.Add(this.ctlRoleTerm);
            this.Controls.Add(this.lblHRoleTerm);
            this.MinimumSize = new Size(650, 500);
            this.Name = "PELMETRAFormEditRoleDefinition";
            this.Text = "Gendering-Rolle bearbeiten";
            this.Controls.SetChildIndex(this.lblHRoleTerm, 0);
            this.Controls.SetChildIndex(this.ctlRoleTerm, 0);
            this.Controls.SetChildIndex(this.lblHName, 0);
            this.Controls.SetChildIndex(this.txtName, 0);
            this.Controls.SetChildIndex(this.lblHHelptext, 0);
            this.Controls.SetChildIndex(this.txtHelptext, 0);
            this.Controls.SetChildIndex(this.lblKnownColor, 0);
            this.Controls.SetChildIndex(this.lblDataSource, 0);
            this.Controls.SetChildIndex(this.lddDataSource, 0);
            this.Controls.SetChildIndex(this.txtSourceName, 0);
            this.Controls.SetChildIndex(this.panelTop, 0);
            this.Controls.SetChildIndex(this.lblHColor, 0);
            this.Controls.SetChildIndex(this.lblHScope, 0);
            this.Controls.SetChildIndex(this.lddScopeType, 0);
            this.Controls.SetChildIndex(this.lblTermHelp, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.btnSearchTerm, 0);
            this.Controls.SetChildIndex(this.btnNewTerm, 0);
            ((ISupportInitialize)(this.lddDataSource)).EndInit();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            ((ISupportInitialize)(this.lddScopeType)).EndInit();
            ((ISupportInitialize)(this.ctlRoleTerm)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
