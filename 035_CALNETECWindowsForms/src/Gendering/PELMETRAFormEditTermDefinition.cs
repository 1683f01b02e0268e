/*
 * Dialog that edits one gendering term definition. The constructor fills the class and scope
 * lists, PELMETRAReadData copies the definition into the controls, and PELMETRAWriteData copies
 * them back; PELMETRAValidateData runs after each load. Choosing another class replaces the held
 * definition with a fresh one from CreateByClassID, and only the trimmed name carries over. The
 * scope drop-down writes into the definition as soon as it changes, while the other fields reach
 * it only on write. Ctrl+Enter in the name box or the proposal link copies the name into every box
 * of the embedded definition editor.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.TextBoxes;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Dialogs;
using System.Resources;

namespace CALNETEC.Windows.Forms.Gendering
{
  public class PELMETRAFormEditTermDefinition : PELMETRADialogWithValidation
  {
    #region Class variables

    private PELMETRAGenderingDataStore _dataStore = null;
    private PELMETRATermDefinition _termDefinition = null;
    /// <summary>
    /// Scope as it was when the dialog opened. The scope drop-down handler changes
    /// _termDefinition.ScopeType directly, so this field is the only place the starting value is
    /// kept.
    /// </summary>
    private PELMETRATermScopeType _initialScopeType = PELMETRATermScopeType.None;
    #endregion Class variables

    #region Properties

    /// <summary>
    /// This can return a different object than the one passed to the constructor, because a class
    /// change swaps in a new definition.
    /// </summary>
    public PELMETRATermDefinition TermDefinition { get { return _termDefinition; } }
    public PELMETRATermScopeType InitialScopeType { get { return _initialScopeType; } }

    private PELMETRAGenderingDataStore DataStore { get { return _dataStore; } }
    #endregion Properties

    #region Construction
    /// <summary>
    /// Chains to the parameterless constructor first, so the controls exist and, in active run
    /// mode, the sex list is loaded before anything here touches them.
    /// </summary>
    public PELMETRAFormEditTermDefinition(PELMETRAGenderingDataStore yDataStore, PELMETRATermDefinition yTermDefinition)
            : this()
    {
      _dataStore = yDataStore;

      if (yTermDefinition == null) { throw new ArgumentNullException("PELMETRATermDefinition"); }

      _initialScopeType = yTermDefinition.ScopeType;
      _termDefinition = yTermDefinition;

      // Both lists are filled before PELMETRAReadData, which selects entries in them by tag. A
      // read-only definition gets the full scope list, and an editable one gets the list from
      // GetScopeTypeList(true).
      lddClassType.DataSource = PELMETRATermDefinition.GetClassTypeListByClassID(_termDefinition.IsPredefined);

      if (_termDefinition.IsReadOnly)
        lddScopeType.DataSource = PELMETRATermDefinition.GetScopeTypeListAll();
      else
        lddScopeType.DataSource = PELMETRATermDefinition.GetScopeTypeList(true);

      PELMETRAReadData();
      PELMETRAValidateData();
    }

    public PELMETRAFormEditTermDefinition()
    {
      InitializeComponent();

      // In design mode the form is built from InitializeComponent alone, with no icon, sex list or
      // sex handler.
      if (CALNETECRunMode.Active == true)
      {
        this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.GENDERING.Properties);

        cmbSex.PELMETRASetListDataSource(PELMETRATermSexed.GetSexList(), PELMETRADropDownSetDataSourceFlags.None);
        // The handler is attached after the data source is set. It also checks _termDefinition for
        // null, because the parameterless constructor leaves it unset.
        cmbSex.SelectedIndexChanged += cmbSex_SelectedIndexChanged;
      }
    }
    #endregion Construction

    #region Overrides

    protected override bool OnPELMETRAValidateData(CheckErrorListener yListener, PELMETRANotificationEventArgs e)
    {

      // A definition whose ID equals its ClassID is reported as a system definition. The error
      // goes to the listener, and the base result is still returned.
      if (_termDefinition.ID == _termDefinition.ClassID)
        yListener.AddError("System-Definition, kann nicht veändert werde!");

      return base.OnPELMETRAValidateData(yListener, e);
    }

    protected override void OnPELMETRAReadData()
    {
      base.OnPELMETRAReadData();

      lblID.Text = _termDefinition.ID.ToString();
      lblClassID.Text = _termDefinition.ClassID.ToString();

      lddClassType.SetSelectedTag(_termDefinition.ClassID);
      lblHClassType.PELMETRASetImage(PELMETRATermDefinition.GetImageKeyPath(_termDefinition));

      txtName.Text = _termDefinition.Name;
      txtDescription.Text = _termDefinition.Description;
      txtHelptext.Text = _termDefinition.HelpText;

      lblHScope.PELMETRASetImage(PELMETRATermDefinition.GetScopeImageKeyPath(_termDefinition));
      lddScopeType.SetSelectedTag(_termDefinition.ScopeType);

      // Name, description and class follow IsReadOnly, and help text stays editable either way.
      // Scope is also locked whenever it is not Local, so an editable definition with a non-Local
      // scope shows a locked scope box until the scope label is clicked.
      lddClassType.ReadOnly = _termDefinition.IsReadOnly;
      txtName.ReadOnly = _termDefinition.IsReadOnly;
      txtDescription.ReadOnly = _termDefinition.IsReadOnly;
      lddScopeType.ReadOnly = _termDefinition.IsReadOnly || (_termDefinition.ScopeType != PELMETRATermScopeType.Local);

      // Sex is selected only for the Noun class type. The label and combo are shown only when
      // AsNoun is non-null.
      if (_termDefinition.ClassType == PELMETRATermClassType.Noun)
        cmbSex.PELMETRASetSelectedItemTag(_termDefinition.AsNoun.Sex);

      lblSex.Visible = _termDefinition.AsNoun != null;
      cmbSex.Visible = _termDefinition.AsNoun != null;

      // The embedded editor gets the same object, and its values are written back by
      // ctlEditDefinition.PELMETRAWriteData at the end of a write.
      ctlEditDefinition.SetDefinition(_termDefinition);
    }

    protected override void OnPELMETRAWriteData()
    {
      base.OnPELMETRAWriteData();

      // Text fields are trimmed on write, so " Lehrer " is stored as "Lehrer".
      _termDefinition.ScopeType = lddScopeType.GetSelectedItemTag(PELMETRATermScopeType.None);
      _termDefinition.Name = txtName.Text.Trim();
      _termDefinition.Description = txtDescription.Text.Trim();
      _termDefinition.HelpText = txtHelptext.Text.Trim();

      if (_termDefinition.ClassType == PELMETRATermClassType.Noun)
        _termDefinition.AsNoun.Sex = cmbSex.PELMETRAGetSelectedItemTag(PELMETRATermSex.Male);

      ctlEditDefinition.PELMETRAWriteData();
    }

    #endregion Overrides

    #region Events

    private void lddClassType_PELMETRADropDownSelectionChanged(object sender, EventArgs e)
    {
      if (_uiEvents.Enabled)
      {
        // If CreateByClassID returns null, the current definition and controls stay unchanged.
        PELMETRATermDefinition definition = PELMETRATermDefinition.CreateByClassID(lddClassType.GetSelectedItemTag(Guid.Empty));

        if (definition != null)
        {
          definition.Name = txtName.Text.Trim();

          // Only the name survives the swap. PELMETRAReadData then refills description, help text,
          // scope and sex from the new object, replacing what was typed. After that the editor
          // boxes are all set to the name, and validation reruns for the new class.
          _termDefinition = definition;

          PELMETRAReadData();
          ctlEditDefinition.SetAllTextBoxes(_termDefinition.Name);
          PELMETRAValidateData();
        }
      }
    }

    private void lddScopeType_PELMETRADropDownSelectionChanged(object sender, EventArgs e)
    {
      if (_uiEvents.Enabled)
      {
        // Written to the definition at once rather than on PELMETRAWriteData. The scope icon is
        // refreshed from the new value alone.
        _termDefinition.ScopeType = lddScopeType.GetSelectedItemTag(PELMETRATermScopeType.None);
        lblHScope.PELMETRASetImage(PELMETRATermDefinition.GetScopeImageKeyPath(_termDefinition.ScopeType));
      }
    }

    private void txtName_KeyUp(object sender, KeyEventArgs e)
    {
      // Only the exact Ctrl+Enter combination triggers the fill; Ctrl+Shift+Enter does not,
      // because KeyData includes every modifier.
      if (e.KeyData == (Keys.Control | Keys.Enter))
      {
        ctlEditDefinition.SetAllTextBoxes(txtName.Text.Trim());
      }
    }

    private void cmbSex_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (_uiEvents.Enabled && (_termDefinition != null) && (_termDefinition.AsNoun != null))
      {
        // Writing and then reading round-trips the whole form through the definition, so every
        // control, including the embedded editor through SetDefinition, is refreshed from the
        // updated object.
        PELMETRAWriteData();
        PELMETRAReadData();
      }
    }

    private void lddClassType_PELMETRAGetListViewImageKeyPath(object sender, PELMETRAGetImageKeyPathEventArgs e)
    {
      // Items of the class list carry class IDs as Guid tags, and each item's icon is derived from
      // that ID.
      e.ImageKeyPath = PELMETRATermDefinition.GetImageKeyPathByClassID((Guid) e.Tag);
      e.Handled = true;
    }

    private void lddScopeType_PELMETRAGetListViewImageKeyPath(object sender, PELMETRAGetImageKeyPathEventArgs e)
    {
      // Scope list items carry their scope type as the tag, and each gets the matching scope icon.
      e.ImageKeyPath = PELMETRATermDefinition.GetScopeImageKeyPath((PELMETRATermScopeType)e.Tag); 
      e.Handled = true;
    }

    private void lnkProposal_Click(object sender, EventArgs e)
    {
      ctlEditDefinition.SetAllTextBoxes(txtName.Text.Trim());
    }

    /// <summary>
    /// Clicking the scope label unlocks the scope drop-down even for read-only or non-Local
    /// definitions. The lock is set again on the next PELMETRAReadData.
    /// </summary>
    private void lblHScope_Click(object sender, EventArgs e)
    {
      lddScopeType.ReadOnly = false;
    }
    #endregion Events

    #region Dispose Interface

    /// <summary>
    /// Releases the designer component container before the base dialog disposes.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion Dispose Interface
    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELMETRAFormEditTermDefinition));
      this.panelBase = new System.Windows.Forms.Panel();
      this.lnkProposal = new PELMETRALinkLabel();
      this.cmbSex = new CALNETEC.Windows.Forms.DropDowns.PELMETRAComboListBox();
      this.lblSex = new System.Windows.Forms.Label();
      this.txtDescription = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
      this.lblHDescription = new System.Windows.Forms.Label();
      this.panelTop = new PELMETRAPanel();
      this.lblClassID = new System.Windows.Forms.Label();
      this.lblHClassID = new System.Windows.Forms.Label();
      this.lblID = new System.Windows.Forms.Label();
      this.lblHID = new System.Windows.Forms.Label();
      this.lddScopeType = new CALNETEC.Windows.Forms.DropDowns.PELMETRAListDropDown();
      this.lblHScope = new PELMETRALabel();
      this.txtHelptext = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
      this.lblHHelptext = new PELMETRALabel();
      this.txtName = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
      this.lblHName = new System.Windows.Forms.Label();
      this.ctlEditDefinition = new CALNETEC.Windows.Forms.Gendering.PELMETRATermDefinitionEditControl();
      this.lddClassType = new CALNETEC.Windows.Forms.DropDowns.PELMETRAListDropDown();
      this.lblHClassType = new PELMETRALabel();
      this.panelBase.SuspendLayout();
      this.panelTop.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)this.lddScopeType).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lddClassType)).BeginInit();
      this.SuspendLayout();
      // 
      // panelBase
      // 
      this.panelBase.Controls.Add(this.lnkProposal);
      this.panelBase.Controls.Add(this.cmbSex);
      this.panelBase.Controls.Add(this.lblSex);
      this.panelBase.Controls.Add(this.txtDescription);
      this.panelBase.Controls.Add(this.lblHDescription);
      this.panelBase.Controls.Add(this.panelTop);
      this.panelBase.Controls.Add(this.lddScopeType);
      this.panelBase.Controls.Add(this.lblHScope);
      this.panelBase.Controls.Add(this.txtHelptext);
      this.panelBase.Controls.Add(this.lblHHelptext);
      this.panelBase.Controls.Add(this.txtName);
      this.panelBase.Controls.Add(this.lblHName);
      this.panelBase.Controls.Add(this.ctlEditDefinition);
      this.panelBase.Controls.Add(this.lddClassType);
      this.panelBase.Controls.Add(this.lblHClassType);
      this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelBase.Location = new System.Drawing.Point(0, 0);
      this.panelBase.Name = "panelBase";
      this.panelBase.Size = new System.Drawing.Size(634, 430);
      this.panelBase.TabIndex = 0;
      // 
      // lnkProposal
      // 
      this.lnkProposal.AutoSize = true;
      this.lnkProposal.BackColor = System.Drawing.Color.Transparent;
      this.lnkProposal.Cursor = System.Windows.Forms.Cursors.Hand;
      this.lnkProposal.ForeColor = System.Drawing.Color.SteelBlue;
      this.lnkProposal.Image = ((System.Drawing.Image)(resources.GetObject("lnkProposal.Image")));
      this.lnkProposal.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lnkProposal.ImageKeyName = "COMMON.Designer";
      this.lnkProposal.Location = new System.Drawing.Point(475, 77);
      this.lnkProposal.MinimumSize = new System.Drawing.Size(1, 16);
      this.lnkProposal.Name = "lnkProposal";
      this.lnkProposal.Size = new System.Drawing.Size(120, 16);
      this.lnkProposal.TabIndex = 10;
      this.lnkProposal.Text = "      Vorschlag eintragen";
      this.lnkProposal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lnkProposal.Click += new System.EventHandler(this.lnkProposal_Click);
      // 
      // cmbSex
      // 
      this.cmbSex.Location = new System.Drawing.Point(366, 50);
      this.cmbSex.Name = "cmbSex";
      this.cmbSex.Size = new System.Drawing.Size(103, 21);
      this.cmbSex.TabIndex = 7;
      this.cmbSex.Visible = false;
      // 
      // lblSex
      // 
      this.lblSex.AutoSize = true;
      this.lblSex.Location = new System.Drawing.Point(291, 53);
      this.lblSex.Name = "lblSex";
      this.lblSex.Size = new System.Drawing.Size(63, 13);
      this.lblSex.TabIndex = 6;
      this.lblSex.Text = "Geschlecht:";
      this.lblSex.Visible = false;
      // 
      // txtDescription
      // 
      this.cmEventNotifier.SetEventNotification(this.txtDescription, true);
      this.txtDescription.Location = new System.Drawing.Point(93, 76);
      this.txtDescription.Name = "txtDescription";
      this.txtDescription.PromptText = "<Beschreibung 50>";
      this.txtDescription.Size = new System.Drawing.Size(376, 21);
      this.txtDescription.TabIndex = 9;
      // 
      // lblHDescription
      // 
      this.lblHDescription.AutoSize = true;
      this.lblHDescription.Location = new System.Drawing.Point(14, 79);
      this.lblHDescription.Name = "lblHDescription";
      this.lblHDescription.Size = new System.Drawing.Size(75, 13);
      this.lblHDescription.TabIndex = 8;
      this.lblHDescription.Text = "Beschreibung:";
      // 
      // panelTop
      // 
      this.panelTop.BorderColor = System.Drawing.Color.Gainsboro;
      this.panelTop.Borders = PELMETRABorderStyle.Bottom;
      this.panelTop.Controls.Add(this.lblClassID);
      this.panelTop.Controls.Add(this.lblHClassID);
      this.panelTop.Controls.Add(this.lblID);
      this.panelTop.Controls.Add(this.lblHID);
      this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelTop.Location = new System.Drawing.Point(0, 0);
      this.panelTop.Name = "panelTop";
      this.panelTop.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
      this.panelTop.Size = new System.Drawing.Size(634, 17);
      this.panelTop.TabIndex = 0;
      // 
      // lblClassID
      // 
      this.lblClassID.AutoSize = true;
      this.lblClassID.Dock = System.Windows.Forms.DockStyle.Left;
      this.lblClassID.ForeColor = System.Drawing.Color.Gainsboro;
      this.lblClassID.Location = new System.Drawing.Point(163, 2);
      this.lblClassID.MinimumSize = new System.Drawing.Size(1, 13);
      this.lblClassID.Name = "lblClassID";
      this.lblClassID.Size = new System.Drawing.Size(63, 13);
      this.lblClassID.TabIndex = 3;
      this.lblClassID.Text = "<Class-ID>";
      // 
      // lblHClassID
      // 
      this.lblHClassID.AutoSize = true;
      this.lblHClassID.Dock = System.Windows.Forms.DockStyle.Left;
      this.lblHClassID.ForeColor = System.Drawing.Color.Gainsboro;
      this.lblHClassID.Location = new System.Drawing.Point(112, 2);
      this.lblHClassID.MinimumSize = new System.Drawing.Size(1, 13);
      this.lblHClassID.Name = "lblHClassID";
      this.lblHClassID.Size = new System.Drawing.Size(51, 13);
      this.lblHClassID.TabIndex = 2;
      this.lblHClassID.Text = "Class-ID:";
      // 
      // lblID
      // 
      this.lblID.AutoSize = true;
      this.lblID.Dock = System.Windows.Forms.DockStyle.Left;
      this.lblID.ForeColor = System.Drawing.Color.Gainsboro;
      this.lblID.Location = new System.Drawing.Point(50, 2);
      this.lblID.MinimumSize = new System.Drawing.Size(1, 13);
      this.lblID.Name = "lblID";
      this.lblID.Size = new System.Drawing.Size(62, 13);
      this.lblID.TabIndex = 1;
      this.lblID.Text = "<Term-ID>";
      // 
      // lblHID
      // 
      this.lblHID.AutoSize = true;
      this.lblHID.Dock = System.Windows.Forms.DockStyle.Left;
      this.lblHID.ForeColor = System.Drawing.Color.Gainsboro;
      this.lblHID.Location = new System.Drawing.Point(0, 2);
      this.lblHID.MinimumSize = new System.Drawing.Size(1, 13);
      this.lblHID.Name = "lblHID";
      this.lblHID.Size = new System.Drawing.Size(50, 13);
      this.lblHID.TabIndex = 0;
      this.lblHID.Text = "Term-ID:";
      // 
      // lddScopeType
      // 
      this.lddScopeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.lddScopeType.Location = new System.Drawing.Point(366, 23);
      this.lddScopeType.Name = "lddScopeType";
      this.lddScopeType.NothingSelectedText = "<Undefiniert>";
      this.lddScopeType.Size = new System.Drawing.Size(103, 21);
      this.lddScopeType.TabIndex = 3;
      this.lddScopeType.PELMETRAGetListViewImageKeyPath += new CALNETEC.Windows.Forms.PELMETRAGetImageKeyPathEventHandler(this.lddScopeType_PELMETRAGetListViewImageKeyPath);
      this.lddScopeType.PELMETRADropDownSelectionChanged += new System.EventHandler(this.lddScopeType_PELMETRADropDownSelectionChanged);
      // 
      // lblHScope
      // 
      this.lblHScope.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lblHScope.Location = new System.Drawing.Point(291, 24);
      this.lblHScope.Name = "lblHScope";
      this.lblHScope.Size = new System.Drawing.Size(69, 18);
      this.lblHScope.TabIndex = 2;
      this.lblHScope.Text = "Sichtbar:";
      this.lblHScope.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblHScope.Click += new System.EventHandler(this.lblHScope_Click);
      // 
      // txtHelptext
      // 
      this.txtHelptext.AcceptsReturn = true;
      this.txtHelptext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.cmEventNotifier.SetEventNotification(this.txtHelptext, true);
      this.txtHelptext.Location = new System.Drawing.Point(93, 372);
      this.txtHelptext.Multiline = true;
      this.txtHelptext.Name = "txtHelptext";
      this.txtHelptext.PromptText = "<Hilfetext>";
      this.txtHelptext.Size = new System.Drawing.Size(526, 49);
      this.txtHelptext.TabIndex = 13;
      // 
      // lblHHelptext
      // 
      this.lblHHelptext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblHHelptext.AutoSize = true;
      this.lblHHelptext.Location = new System.Drawing.Point(19, 375);
      this.lblHHelptext.Name = "lblHHelptext";
      this.lblHHelptext.Size = new System.Drawing.Size(52, 13);
      this.lblHHelptext.TabIndex = 12;
      this.lblHHelptext.Text = "Hilfetext:";
      // 
      // txtName
      // 
      this.cmEventNotifier.SetEventNotification(this.txtName, true);
      this.txtName.Location = new System.Drawing.Point(93, 50);
      this.txtName.Name = "txtName";
      this.txtName.PromptText = "<Definitionname 50 (nicht leer)>";
      this.txtName.Size = new System.Drawing.Size(192, 21);
      this.txtName.TabIndex = 5;
      this.txtName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtName_KeyUp);
      // 
      // lblHName
      // 
      this.lblHName.AutoSize = true;
      this.lblHName.Location = new System.Drawing.Point(13, 53);
      this.lblHName.Name = "lblHName";
      this.lblHName.Size = new System.Drawing.Size(38, 13);
      this.lblHName.TabIndex = 4;
      this.lblHName.Text = "Name:";
      // 
      // ctlEditDefinition
      // 
      this.ctlEditDefinition.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.ctlEditDefinition.AutoScroll = true;
      this.ctlEditDefinition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.ctlEditDefinition.Location = new System.Drawing.Point(93, 102);
      this.ctlEditDefinition.Name = "ctlEditDefinition";
      this.ctlEditDefinition.Size = new System.Drawing.Size(526, 263);
      this.ctlEditDefinition.TabIndex = 11;
      // 
      // lddClassType
      // 
      this.lddClassType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.lddClassType.Location = new System.Drawing.Point(93, 23);
      this.lddClassType.Name = "lddClassType";
      this.lddClassType.NothingSelectedText = "<Undefiniert>";
      this.lddClassType.Size = new System.Drawing.Size(192, 21);
      this.lddClassType.TabIndex = 1;
      this.lddClassType.PELMETRAGetListViewImageKeyPath += new CALNETEC.Windows.Forms.PELMETRAGetImageKeyPathEventHandler(this.lddClassType_PELMETRAGetListViewImageKeyPath);
      this.lddClassType.PELMETRADropDownSelectionChanged += new System.EventHandler(this.lddClassType_PELMETRADropDownSelectionChanged);
      // 
      // lblHClassType
      // 
      this.lblHClassType.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lblHClassType.Location = new System.Drawing.Point(13, 24);
      this.lblHClassType.Name = "lblHClassType";
      this.lblHClassType.Size = new System.Drawing.Size(76, 18);
      this.lblHClassType.TabIndex = 0;
      this.lblHClassType.Text = "Klasse:";
      this.lblHClassType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // PELMETRAFormEditTermDefinition
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.ClientSize = new System.Drawing.Size(634, 462);
      this.Controls.Add(this.panelBase);
      this.MinimumSize = new System.Drawing.Size(650, 500);
      this.Name = "PELMETRAFormEditTermDefinition";
      this.Text = "Gendering-Term bearbeiten";
      this.Controls.SetChildIndex(this.panelBase, 0);
      this.panelBase.ResumeLayout(false);
      this.panelBase.PerformLayout();
      this.panelTop.ResumeLayout(false);
      this.panelTop.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)this.lddScopeType).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lddClassType)).EndInit();
      this.ResumeLayout(false);

    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel panelBase;
    private PELMETRAListDropDown lddClassType;
    private PELMETRALabel lblHClassType;
    private PELMETRATermDefinitionEditControl ctlEditDefinition;
    private System.Windows.Forms.Label lblHName;
    private PELMETRATextBox txtName;
    private PELMETRATextBox txtHelptext;
    private PELMETRALabel lblHHelptext;
    private PELMETRAListDropDown lddScopeType;
    private PELMETRALabel lblHScope;
    private PELMETRAPanel panelTop;
    private System.Windows.Forms.Label lblClassID;
    private System.Windows.Forms.Label lblHClassID;
    private System.Windows.Forms.Label lblID;
    private System.Windows.Forms.Label lblHID;
    private PELMETRATextBox txtDescription;
    private System.Windows.Forms.Label lblHDescription;
    /// <summary>
    /// Hidden in the designer; PELMETRAReadData shows it only when the definition has a noun part.
    /// </summary>
    private PELMETRAComboListBox cmbSex;
    private System.Windows.Forms.Label lblSex;
    private PELMETRALinkLabel lnkProposal;
    #endregion
  }
}
