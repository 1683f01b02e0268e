/*
 * Dialog that edits one user-defined variable definition. The header fields map to the
 * definition's data type, name, caption, scope and invisible flag, the bottom panel to its help
 * text, and the control that fills the space between them handles the settings that depend on the
 * type. The constructor loads the type and scope lists, copies the definition into the controls
 * and validates once. Validation checks the tag name against the names passed in and adds the
 * errors of the embedded control. Picking another type replaces the edited definition with a new
 * one of that type, so callers take the result from CurrentDefinition.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    /// <summary>
    /// Dialog zum Bearbeiten einer Variablen-Definition: Typ, Tag-Name, Beschriftung,
    /// Gültigkeitsbereich, Abfrage und Hilfetext; die typabhängigen Einstellungen zeigt das
    /// eingebettete <see cref="E2KUDVDefinitionsControl"/>. Wird der Typ gewechselt, liefert
    /// <see cref="CurrentDefinition"/> eine neue Definition mit neuer ID.
    /// </summary>
    public class PELMETRADialogEditUDVDefinition : PELMETRADialogWithValidation
    {
        /// <summary>
        /// Changed in place by OnPELMETRAWriteData, but replaced by a new object when the type
        /// changes.
        /// </summary>
        private E2KUDVDefinitionBase _definition;
        /// <summary>
        /// Starts empty so validation can search it even when the caller passes null.
        /// </summary>
        private string[] _existingNames = new string[0];

        private IContainer components;
        private Panel panelHeader;
        private PELMETRALabel lblHDataType;
        private PELMETRAListDropDown lddDataType;
        private PELMETRALabel lblHName;
        private PELMETRATextBox txtName;
        private PELMETRALabel lblHCaption;
        private PELMETRATextBox txtCaption;
        private PELMETRALabel lblHScope;
        private PELMETRAListDropDown lddScope;
        private CheckBox chkInvisible;
        private E2KUDVDefinitionsControl ctlDefinitions;
        private Panel panelHelp;
        private PELMETRALabel lblHHelptext;
        private PELMETRATextBox txtHelptext;

        /// <summary>
        /// Die bearbeitete Definition; nach einem Typwechsel die neu angelegte.
        /// </summary>
        public E2KUDVDefinitionBase CurrentDefinition
        {
            get { return _definition; }
        }

        /// <param name="yDefinition">wird direkt bearbeitet (solange der Typ bleibt)</param>
        /// <param name="yExistingNames">die schon vergebenen Namen, die der Tag-Name nicht haben darf</param>
        public PELMETRADialogEditUDVDefinition(E2KUDVDefinitionBase yDefinition, string[] yExistingNames) : this()
        {
            // Throws ArgumentNullException for a null definition; the read, write and type-change
            // code expects one to be set.
            if (yDefinition == null)
            {
                throw new ArgumentNullException(nameof(yDefinition));
            }
            _definition = yDefinition;
            _existingNames = yExistingNames ?? new string[0];

            // The lists must be set before PELMETRAReadData, which selects entries in them by tag.
            lddDataType.DataSource = GetDataTypeList();
            lddScope.DataSource = GetScopeTypeList();

            // Validates right after reading, so an empty or taken name is reported as soon as the
            // dialog opens.
            PELMETRAReadData();
            PELMETRAValidateData();
        }

        /// <summary>
        /// Used by the other constructor through this(), so the controls exist before it fills
        /// them; on its own it leaves the definition unset.
        /// </summary>
        public PELMETRADialogEditUDVDefinition()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates a throwaway definition for each enum value except Undefined to get its text and
        /// description; the list follows the enum order. A type without its own case in
        /// NewDefinition would show as "Undefined" with an empty description.
        /// </summary>
        private static AnnotatedList GetDataTypeList()
        {
            AnnotatedList list = new AnnotatedList();
            foreach (E2KUDVDataType tDataType in Enum.GetValues(typeof(E2KUDVDataType)))
            {
                if (tDataType != E2KUDVDataType.Undefined)
                {
                    E2KUDVDefinitionBase tDefinition = E2KUDVDefinitionBase.NewDefinition(tDataType, E2KUDVScopeType.Local);
                    list.Add(new AnnotatedListItem(tDefinition.DataTypeText, tDefinition.DataTypeDescription, tDataType));
                }
            }
            return list;
        }

        private static AnnotatedList GetScopeTypeList()
        {
            AnnotatedList list = new AnnotatedList();
            list.Add(new AnnotatedListItem("Lokal", "wird nicht abgefragt", E2KUDVScopeType.Local));
            list.Add(new AnnotatedListItem("Veröffentlicht", "wird beim Erstellen des Dokuments abgefragt", E2KUDVScopeType.Public));
            return list;
        }

        protected override bool OnPELMETRAValidateData(CheckErrorListener yListener, PELMETRANotificationEventArgs e)
        {
            // The name is trimmed before the checks, just as on writing. The duplicate check is
            // exact and case-sensitive: with "KUNDE" taken, " KUNDE " is rejected but "kunde"
            // passes. If the list holds the edited definition's own name, keeping that name is
            // reported as taken.
            string tName = txtName.Text.Trim();
            if (tName == "")
            {
                yListener.AddError("Tag-Name darf nicht leer sein!");
            }
            else if (Array.IndexOf(_existingNames, tName) >= 0)
            {
                yListener.AddError("Tag-Name '{0}' ist bereits vergeben!", tName);
            }

            if (_definition != null)
            {
                ctlDefinitions.PELMETRAValidateData(yListener);
            }

            // Returns the base result, with the errors collected above.
            return base.OnPELMETRAValidateData(yListener, e);
        }

        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();

            // Selects the entries whose tags equal the definition's data type and scope.
            lddDataType.SetSelectedTag(_definition.DataType);
            txtName.Text = _definition.Name;
            txtCaption.Text = _definition.Caption;
            lddScope.SetSelectedTag(_definition.ScopeTyp);
            chkInvisible.Checked = _definition.Invisible;
            txtHelptext.Text = _definition.HelpText;
            ctlDefinitions.PELMETRAReadData();
        }

        protected override void OnPELMETRAWriteData()
        {
            base.OnPELMETRAWriteData();

            // Name, caption and help text are stored trimmed; PreMerge, InitialTagName and Parent
            // are not touched here.
            _definition.Name = txtName.Text.Trim();
            _definition.Caption = txtCaption.Text.Trim();
            // Local is passed as the fallback value when no scope entry gives a tag.
            _definition.ScopeTyp = lddScope.GetSelectedItemTag<E2KUDVScopeType>(E2KUDVScopeType.Local);
            _definition.Invisible = chkInvisible.Checked;
            _definition.HelpText = txtHelptext.Text.Trim();
            ctlDefinitions.PELMETRAWriteData();
        }

        /// <summary>
        /// Ein anderer Typ ergibt eine neue Definition, die Name, Beschriftung, Gültigkeit,
        /// Abfrage, Hilfetext und Einordnung der bisherigen übernimmt.
        /// </summary>
        private void lddDataType_PELMETRADropDownSelectionChanged(object sender, EventArgs e)
        {
            if (_uiEvents.Enabled && _definition != null)
            {
                // The current type is passed as the fallback, so without a usable selection
                // nothing changes.
                E2KUDVDataType tDataType = lddDataType.GetSelectedItemTag<E2KUDVDataType>(_definition.DataType);
                if (tDataType != _definition.DataType)
                {
                    // Type-specific settings of the old definition are not copied; only the fields
                    // set below carry over, and the new object has a new ID. The definition the
                    // caller passed in stays as it was.
                    E2KUDVDefinitionBase tNew = E2KUDVDefinitionBase.NewDefinition(tDataType, lddScope.GetSelectedItemTag<E2KUDVScopeType>(_definition.ScopeTyp));
                    tNew.Name = txtName.Text.Trim();
                    tNew.Caption = txtCaption.Text.Trim();
                    tNew.Invisible = chkInvisible.Checked;
                    tNew.HelpText = txtHelptext.Text.Trim();
                    tNew.PreMerge = _definition.PreMerge;
                    tNew.InitialTagName = _definition.InitialTagName;
                    tNew.Parent = _definition.Parent;
                    _definition = tNew;
                    // The embedded control is read again and the dialog revalidated after the
                    // switch.
                    ctlDefinitions.PELMETRAReadData();
                    PELMETRAValidateData();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generierter Code

        /// <summary>
        /// Docking works from the highest child index down. After the SetChildIndex calls,
        /// panelHeader and panelHelp come before ctlDefinitions, so they take the top and bottom
        /// edges first and ctlDefinitions fills what is left between them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.lblHDataType = new PELMETRALabel();
            this.lddDataType = new PELMETRAListDropDown();
            this.lblHName = new PELMETRALabel();
            this.txtName = new PELMETRATextBox();
            this.lblHCaption = new PELMETRALabel();
            this.txtCaption = new PELMETRATextBox();
            this.lblHScope = new PELMETRALabel();
            this.lddScope = new PELMETRAListDropDown();
            this.chkInvisible = new System.Windows.Forms.CheckBox();
            this.ctlDefinitions = new E2KUDVDefinitionsControl();
            this.panelHelp = new System.Windows.Forms.Panel();
            this.lblHHelptext = new PELMETRALabel();
            this.txtHelptext = new PELMETRATextBox();
            ((ISupportInitialize)(this.lddDataType)).BeginInit();
            ((ISupportInitialize)(this.lddScope)).BeginInit();
            this.panelHeader.SuspendLayout();
            this.panelHelp.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeader
            // 
            this.panelHeader.Controls.Add(this.lblHDataType);
            this.panelHeader.Controls.Add(this.lddDataType);
            this.panelHeader.Controls.Add(this.lblHName);
            this.panelHeader.Controls.Add(this.txtName);
            this.panelHeader.Controls.Add(this.lblHCaption);
            this.panelHeader.Controls.Add(this.txtCaption);
            this.panelHeader.Controls.Add(this.lblHScope);
            this.panelHeader.Controls.Add(this.lddScope);
            this.panelHeader.Controls.Add(this.chkInvisible);
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(640, 112);
            this.panelHeader.TabIndex = 0;
            // 
            // lblHDataType
            // 
            this.lblHDataType.AutoSize = true;
            this.lblHDataType.Location = new System.Drawing.Point(8, 9);
            this.lblHDataType.Name = "lblHDataType";
            this.lblHDataType.TabIndex = 0;
            this.lblHDataType.Text = "Typ:";
            // 
            // lddDataType
            // 
            this.lddDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmEventNotifier.SetEventNotification(this.lddDataType, true);
            this.lddDataType.Location = new System.Drawing.Point(114, 6);
            this.lddDataType.Name = "lddDataType";
            this.lddDataType.Size = new System.Drawing.Size(192, 21);
            this.lddDataType.TabIndex = 1;
            this.lddDataType.PELMETRADropDownSelectionChanged += new System.EventHandler(this.lddDataType_PELMETRADropDownSelectionChanged);
            // 
            // lblHName
            // 
            this.lblHName.AutoSize = true;
            this.lblHName.Location = new System.Drawing.Point(8, 36);
            this.lblHName.Name = "lblHName";
            this.lblHName.TabIndex = 2;
            this.lblHName.Text = "Tag-Name:";
            // 
            // txtName
            // 
            this.cmEventNotifier.SetEventNotification(this.txtName, true);
            this.txtName.Location = new System.Drawing.Point(114, 33);
            this.txtName.Name = "txtName";
            this.txtName.PromptText = "<Tag-Name (nicht leer)>";
            this.txtName.Size = new System.Drawing.Size(192, 21);
            this.txtName.TabIndex = 3;
            // 
            // lblHCaption
            // 
            this.lblHCaption.AutoSize = true;
            this.lblHCaption.Location = new System.Drawing.Point(8, 63);
            this.lblHCaption.Name = "lblHCaption";
            this.lblHCaption.TabIndex = 4;
            this.lblHCaption.Text = "Beschriftung:";
            // 
            // txtCaption
            // 
            this.txtCaption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmEventNotifier.SetEventNotification(this.txtCaption, true);
            this.txtCaption.Location = new System.Drawing.Point(114, 60);
            this.txtCaption.Name = "txtCaption";
            this.txtCaption.PromptText = "<Beschriftung>";
            this.txtCaption.Size = new System.Drawing.Size(514, 21);
            this.txtCaption.TabIndex = 5;
            // 
            // lblHScope
            // 
            this.lblHScope.AutoSize = true;
            this.lblHScope.Location = new System.Drawing.Point(320, 9);
            this.lblHScope.Name = "lblHScope";
            this.lblHScope.TabIndex = 6;
            this.lblHScope.Text = "Gültigkeit:";
            // 
            // lddScope
            // 
            this.lddScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmEventNotifier.SetEventNotification(this.lddScope, true);
            this.lddScope.Location = new System.Drawing.Point(400, 6);
            this.lddScope.Name = "lddScope";
            this.lddScope.Size = new System.Drawing.Size(140, 21);
            this.lddScope.TabIndex = 7;
            // 
            // chkInvisible
            // 
            this.chkInvisible.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkInvisible, true);
            this.chkInvisible.Location = new System.Drawing.Point(114, 88);
            this.chkInvisible.Name = "chkInvisible";
            this.chkInvisible.TabIndex = 8;
            this.chkInvisible.Text = "Nicht abfragen (unsichtbar)";
            this.chkInvisible.UseVisualStyleBackColor = true;
            // 
            // ctlDefinitions
            // 
            this.ctlDefinitions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmEventNotifier.SetEventNotification(this.ctlDefinitions, true);
            this.ctlDefinitions.Location = new System.Drawing.Point(0, 112);
            this.ctlDefinitions.Name = "ctlDefinitions";
            this.ctlDefinitions.Size = new System.Drawing.Size(640, 200);
            this.ctlDefinitions.TabIndex = 1;
            // 
            // panelHelp
            // 
            this.panelHelp.Controls.Add(this.lblHHelptext);
            this.panelHelp.Controls.Add(this.txtHelptext);
            this.panelHelp.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHelp.Location = new System.Drawing.Point(0, 312);
            this.panelHelp.Name = "panelHelp";
            this.panelHelp.Size = new System.Drawing.Size(640, 60);
            this.panelHelp.TabIndex = 2;
            // 
            // lblHHelptext
            // 
            this.lblHHelptext.AutoSize = true;
            this.lblHHelptext.Location = new System.Drawing.Point(8, 6);
            this.lblHHelptext.Name = "lblHHelptext";
            this.lblHHelptext.TabIndex = 0;
            this.lblHHelptext.Text = "Hilfetext:";
            // 
            // txtHelptext
            // 
            this.txtHelptext.AcceptsReturn = true;
            this.txtHelptext.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmEventNotifier.SetEventNotification(this.txtHelptext, true);
            this.txtHelptext.Location = new System.Drawing.Point(114, 3);
            this.txtHelptext.Multiline = true;
            this.txtHelptext.Name = "txtHelptext";
            this.txtHelptext.PromptText = "<Hilfetext>";
            this.txtHelptext.Size = new System.Drawing.Size(514, 52);
            this.txtHelptext.TabIndex = 1;
            // 
            // PELMETRADialogEditUDVDefinition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(640, 404);
            this.Controls.Add(this.ctlDefinitions);
            this.Controls.Add(this.panelHelp);
            this.Controls.Add(this.panelHeader);
            this.MinimumSize = new System.Drawing.Size(560, 360);
            this.Name = "PELMETRADialogEditUDVDefinition";
            this.Text = "Variable bearbeiten";
            this.Controls.SetChildIndex(this.panelHeader, 0);
            this.Controls.SetChildIndex(this.panelHelp, 0);
            this.Controls.SetChildIndex(this.ctlDefinitions, 0);
            ((ISupportInitialize)(this.lddDataType)).EndInit();
            ((ISupportInitialize)(this.lddScope)).EndInit();
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.panelHelp.ResumeLayout(false);
            this.panelHelp.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
