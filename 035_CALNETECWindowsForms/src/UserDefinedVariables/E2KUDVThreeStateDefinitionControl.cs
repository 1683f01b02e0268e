/*
 * Edits the three-state settings of a user-defined-variable definition: a display text and a
 * formatted document value for each of True, False and NotSet, a skip-empty flag, and a default
 * state. OnPELMETRAReadData copies these from the inherited _definition's AsThreeState into the
 * controls, and OnPELMETRAWriteData copies them back; both act only when the definition's data
 * type is ThreeState. The default-state combo lists the three display texts in a fixed order, and
 * each text box's Validated event rebuilds that list so it follows the user's edits.
 */
namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
  public class E2KUDVThreeStateDefinitionControl : E2KUDVDefinitionBaseControl
  {

    #region Construction, Control events.. and Overrides

    /// <summary>
    /// InitializeComponent must run first, because the three popup fields stay null until it
    /// creates them.
    /// </summary>
    public E2KUDVThreeStateDefinitionControl()
    {
      InitializeComponent();
      // The shared edit context menu is only attached when CALNETECRunMode.Active is set, so the
      // designer never sees it.
      if (Common.CALNETECRunMode.Active)
      {
        mtxtThreeStateTrue.MTXEditorFormContextMenuStrip = ctxUDVEditText;
        mtxtThreeStateFalse.MTXEditorFormContextMenuStrip = ctxUDVEditText;
        mtxtThreeStateNotSet.MTXEditorFormContextMenuStrip = ctxUDVEditText;
      }
    }

    /// <summary>
    /// Runs the base read first, then fills the three-state controls. For any other data type these
    /// controls are left untouched.
    /// </summary>
    protected override void OnPELMETRAReadData()
    {
      base.OnPELMETRAReadData();
      if (_definition.DataType == E2KUDVDataType.ThreeState)
      {
        txtThreeStateTrue.Text = _definition.AsThreeState.TrueValue;
        txtThreeStateFalse.Text = _definition.AsThreeState.FalseValue;
        txtThreeStateNotSet.Text = _definition.AsThreeState.NotSetValue;
        mtxtThreeStateTrue.MultiLineText = _definition.AsThreeState.TrueFormattedValue;
        mtxtThreeStateFalse.MultiLineText = _definition.AsThreeState.FalseFormattedValue;
        mtxtThreeStateNotSet.MultiLineText = _definition.AsThreeState.NotSetFormattedValue;
        chkSkipEmptyText.Checked = _definition.AsThreeState.SkipEmptyText;
        // Item order fixes the index mapping used here, in OnPELMETRAWriteData and in the Validated
        // handler: 0 = NotSet/Indeterminate, 1 = False/Unchecked, 2 = True/Checked. Reordering
        // this array means changing all three switches.
        cmbThreeStateDefault.SetItemsCollection(new string[] { _definition.AsThreeState.NotSetValue, _definition.AsThreeState.FalseValue, _definition.AsThreeState.TrueValue });
        System.Windows.Forms.CheckState defValue = _definition.AsThreeState.Default;
        switch (defValue)
        {
          case System.Windows.Forms.CheckState.Indeterminate:
            cmbThreeStateDefault.SelectedIndex = 0;
            break;
          case System.Windows.Forms.CheckState.Unchecked:
            cmbThreeStateDefault.SelectedIndex = 1;
            break;
          case System.Windows.Forms.CheckState.Checked:
            cmbThreeStateDefault.SelectedIndex = 2;
            break;
        }
      }
    }

    /// <summary>
    /// Runs the base write first, then copies the three-state controls back into the definition.
    /// For any other data type nothing three-state is written.
    /// </summary>
    protected override void OnPELMETRAWriteData()
    {
      base.OnPELMETRAWriteData();
      if (_definition.DataType == E2KUDVDataType.ThreeState)
      {
        _definition.AsThreeState.TrueValue = txtThreeStateTrue.Text;
        _definition.AsThreeState.FalseValue = txtThreeStateFalse.Text;
        _definition.AsThreeState.NotSetValue = txtThreeStateNotSet.Text;
        _definition.AsThreeState.TrueFormattedValue = mtxtThreeStateTrue.MultiLineText;
        _definition.AsThreeState.FalseFormattedValue = mtxtThreeStateFalse.MultiLineText;
        _definition.AsThreeState.NotSetFormattedValue = mtxtThreeStateNotSet.MultiLineText;
        _definition.AsThreeState.SkipEmptyText = chkSkipEmptyText.Checked;
        // Indeterminate is the fallback: index 0, an empty selection (-1) and any other index all
        // map to it. For example, SelectedIndex 2 maps to Checked and 1 maps to Unchecked.
        System.Windows.Forms.CheckState defValue = System.Windows.Forms.CheckState.Indeterminate;
        switch (cmbThreeStateDefault.SelectedIndex)
        {
          case 1:
            defValue = System.Windows.Forms.CheckState.Unchecked;
            break;
          case 2:
            defValue = System.Windows.Forms.CheckState.Checked;
            break;
        }
        _definition.AsThreeState.Default = defValue;
      }
    }


    /// <summary>
    /// Shared by the Validated events of all three display-text boxes, which are wired in
    /// InitializeComponent. The selection is saved before the list is rebuilt so that it can be put
    /// back afterwards. For example, suppose the user picked index 1 and then edits the True text
    /// while the stored default is Checked. The switch selects 2, and the saved 1 then selects
    /// False again.
    /// </summary>
    private void txtThreeStateTrueFalseIndeterminate_Validated(object sender, System.EventArgs e)
    {
      // Combo items come from the current text box contents, so the list shows the user's edits.
      int selIndex = cmbThreeStateDefault.SelectedIndex;
      cmbThreeStateDefault.SetItemsCollection(new string[] { txtThreeStateNotSet.Text, txtThreeStateFalse.Text, txtThreeStateTrue.Text });
      // Selects the stored default state, then restores the user's current pick if there was one.
      System.Windows.Forms.CheckState defValue = _definition.AsThreeState.Default;
      switch (defValue)
      {
        case System.Windows.Forms.CheckState.Indeterminate:
          cmbThreeStateDefault.SelectedIndex = 0;
          break;
        case System.Windows.Forms.CheckState.Unchecked:
          cmbThreeStateDefault.SelectedIndex = 1;
          break;
        case System.Windows.Forms.CheckState.Checked:
          cmbThreeStateDefault.SelectedIndex = 2;
          break;
      }
      // With no earlier pick (-1), the stored default's index is kept.
      if (selIndex >= 0)
        cmbThreeStateDefault.SelectedIndex = selIndex;
    }
    #endregion // Construction, Control events.. and Overrides

    #region Dispose..

    /// <summary>
    /// Disposes the designer container, if there is one, before the base class disposes its own
    /// resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion // Dispose..

    #region Designer generated Code
    private System.ComponentModel.IContainer components;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabel l4;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabel l3;
    private CALNETEC.Windows.Forms.TextBoxes.PELMETRASingleLineTextPopupControl mtxtThreeStateNotSet;
    private CALNETEC.Windows.Forms.TextBoxes.PELMETRASingleLineTextPopupControl mtxtThreeStateFalse;
    private CALNETEC.Windows.Forms.TextBoxes.PELMETRASingleLineTextPopupControl mtxtThreeStateTrue;
    private CALNETEC.Windows.Forms.DropDowns.PELMETRAComboBox cmbThreeStateDefault;
    private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtThreeStateNotSet;
    private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtThreeStateFalse;
    private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtThreeStateTrue;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHThreeStateNotSet;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHThreeStateFalse;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHThreeStateTrue;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHThreeStateDefault;
    private System.Windows.Forms.CheckBox chkSkipEmptyText;

    /// <summary>
    /// Builds the layout. The row captions go into the inherited panelCaption, and the editors go
    /// into panelContents in rows at y 19, 42, 65 and 88. Each editor is registered with
    /// cmEventNotifier. The tab order alternates between each plain text box and its formatted
    /// popup.
    /// </summary>
    private void InitializeComponent()
    {
      this.l4 = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.l3 = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.mtxtThreeStateNotSet = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASingleLineTextPopupControl();
      this.mtxtThreeStateFalse = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASingleLineTextPopupControl();
      this.mtxtThreeStateTrue = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASingleLineTextPopupControl();
      this.cmbThreeStateDefault = new CALNETEC.Windows.Forms.DropDowns.PELMETRAComboBox();
      this.txtThreeStateNotSet = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
      this.txtThreeStateFalse = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
      this.txtThreeStateTrue = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
      this.lblHThreeStateNotSet = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.lblHThreeStateFalse = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.lblHThreeStateTrue = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.lblHThreeStateDefault = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.chkSkipEmptyText = new System.Windows.Forms.CheckBox();
      this.panelCaption.SuspendLayout();
      this.panelContents.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // panelCaption
      // 
      this.panelCaption.Controls.Add(this.lblHThreeStateNotSet);
      this.panelCaption.Controls.Add(this.lblHThreeStateFalse);
      this.panelCaption.Controls.Add(this.lblHThreeStateTrue);
      this.panelCaption.Controls.Add(this.lblHThreeStateDefault);
      this.panelCaption.Size = new System.Drawing.Size(120, 121);
      // 
      // panelContents
      // 
      this.panelContents.Controls.Add(this.chkSkipEmptyText);
      this.panelContents.Controls.Add(this.l4);
      this.panelContents.Controls.Add(this.l3);
      this.panelContents.Controls.Add(this.mtxtThreeStateNotSet);
      this.panelContents.Controls.Add(this.mtxtThreeStateFalse);
      this.panelContents.Controls.Add(this.mtxtThreeStateTrue);
      this.panelContents.Controls.Add(this.cmbThreeStateDefault);
      this.panelContents.Controls.Add(this.txtThreeStateNotSet);
      this.panelContents.Controls.Add(this.txtThreeStateFalse);
      this.panelContents.Controls.Add(this.txtThreeStateTrue);
      this.panelContents.Size = new System.Drawing.Size(517, 121);
      // 
      // l4
      // 
      this.l4.AutoSize = true;
      this.l4.Location = new System.Drawing.Point(217, 3);
      this.l4.Name = "l4";
      this.l4.Size = new System.Drawing.Size(95, 13);
      this.l4.TabIndex = 1;
      this.l4.Text = "Wert im Dokument";
      // 
      // l3
      // 
      this.l3.AutoSize = true;
      this.l3.Location = new System.Drawing.Point(3, 3);
      this.l3.Name = "l3";
      this.l3.Size = new System.Drawing.Size(90, 13);
      this.l3.TabIndex = 0;
      this.l3.Text = "Anzeige/Abfrage:";
      // 
      // mtxtThreeStateNotSet
      // 
      this.mtxtThreeStateNotSet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cmEventNotifier.SetEventNotification(this.mtxtThreeStateNotSet, true);
      this.mtxtThreeStateNotSet.Location = new System.Drawing.Point(214, 65);
      this.mtxtThreeStateNotSet.Name = "mtxtThreeStateNotSet";
      this.mtxtThreeStateNotSet.Size = new System.Drawing.Size(300, 20);
      this.mtxtThreeStateNotSet.TabIndex = 7;
      // 
      // mtxtThreeStateFalse
      // 
      this.mtxtThreeStateFalse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cmEventNotifier.SetEventNotification(this.mtxtThreeStateFalse, true);
      this.mtxtThreeStateFalse.Location = new System.Drawing.Point(214, 42);
      this.mtxtThreeStateFalse.Name = "mtxtThreeStateFalse";
      this.mtxtThreeStateFalse.Size = new System.Drawing.Size(300, 20);
      this.mtxtThreeStateFalse.TabIndex = 5;
      // 
      // mtxtThreeStateTrue
      // 
      this.mtxtThreeStateTrue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cmEventNotifier.SetEventNotification(this.mtxtThreeStateTrue, true);
      this.mtxtThreeStateTrue.Location = new System.Drawing.Point(214, 19);
      this.mtxtThreeStateTrue.Name = "mtxtThreeStateTrue";
      this.mtxtThreeStateTrue.Size = new System.Drawing.Size(300, 20);
      this.mtxtThreeStateTrue.TabIndex = 3;
      // 
      // cmbThreeStateDefault
      // 
      this.cmbThreeStateDefault.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmEventNotifier.SetEventNotification(this.cmbThreeStateDefault, true);
      this.cmbThreeStateDefault.Location = new System.Drawing.Point(6, 88);
      this.cmbThreeStateDefault.Name = "cmbThreeStateDefault";
      this.cmbThreeStateDefault.Size = new System.Drawing.Size(205, 21);
      this.cmbThreeStateDefault.TabIndex = 8;
      // 
      // txtThreeStateNotSet
      // 
      this.cmEventNotifier.SetEventNotification(this.txtThreeStateNotSet, true);
      this.txtThreeStateNotSet.Location = new System.Drawing.Point(6, 65);
      this.txtThreeStateNotSet.Name = "txtThreeStateNotSet";
      this.txtThreeStateNotSet.PromptText = "<Default für Undefiniert(leer)>";
      this.txtThreeStateNotSet.Size = new System.Drawing.Size(205, 20);
      this.txtThreeStateNotSet.TabIndex = 6;
      this.txtThreeStateNotSet.Validated += new System.EventHandler(this.txtThreeStateTrueFalseIndeterminate_Validated);
      // 
      // txtThreeStateFalse
      // 
      this.cmEventNotifier.SetEventNotification(this.txtThreeStateFalse, true);
      this.txtThreeStateFalse.Location = new System.Drawing.Point(6, 42);
      this.txtThreeStateFalse.Name = "txtThreeStateFalse";
      this.txtThreeStateFalse.PromptText = "<Default für False>";
      this.txtThreeStateFalse.Size = new System.Drawing.Size(205, 20);
      this.txtThreeStateFalse.TabIndex = 4;
      this.txtThreeStateFalse.Validated += new System.EventHandler(this.txtThreeStateTrueFalseIndeterminate_Validated);
      // 
      // txtThreeStateTrue
      // 
      this.cmEventNotifier.SetEventNotification(this.txtThreeStateTrue, true);
      this.txtThreeStateTrue.Location = new System.Drawing.Point(6, 19);
      this.txtThreeStateTrue.Name = "txtThreeStateTrue";
      this.txtThreeStateTrue.PromptText = "<Default für True>";
      this.txtThreeStateTrue.Size = new System.Drawing.Size(205, 20);
      this.txtThreeStateTrue.TabIndex = 2;
      this.txtThreeStateTrue.Validated += new System.EventHandler(this.txtThreeStateTrueFalseIndeterminate_Validated);
      // 
      // lblHThreeStateNotSet
      // 
      this.lblHThreeStateNotSet.AutoSize = true;
      this.lblHThreeStateNotSet.Location = new System.Drawing.Point(3, 68);
      this.lblHThreeStateNotSet.Name = "lblHThreeStateNotSet";
      this.lblHThreeStateNotSet.Size = new System.Drawing.Size(88, 13);
      this.lblHThreeStateNotSet.TabIndex = 2;
      this.lblHThreeStateNotSet.Text = "Text(Undefiniert):";
      // 
      // lblHThreeStateFalse
      // 
      this.lblHThreeStateFalse.AutoSize = true;
      this.lblHThreeStateFalse.Location = new System.Drawing.Point(3, 45);
      this.lblHThreeStateFalse.Name = "lblHThreeStateFalse";
      this.lblHThreeStateFalse.Size = new System.Drawing.Size(62, 13);
      this.lblHThreeStateFalse.TabIndex = 1;
      this.lblHThreeStateFalse.Text = "Text(False):";
      // 
      // lblHThreeStateTrue
      // 
      this.lblHThreeStateTrue.AutoSize = true;
      this.lblHThreeStateTrue.Location = new System.Drawing.Point(3, 22);
      this.lblHThreeStateTrue.Name = "lblHThreeStateTrue";
      this.lblHThreeStateTrue.Size = new System.Drawing.Size(59, 13);
      this.lblHThreeStateTrue.TabIndex = 0;
      this.lblHThreeStateTrue.Text = "Text(True):";
      // 
      // lblHThreeStateDefault
      // 
      this.lblHThreeStateDefault.AutoSize = true;
      this.lblHThreeStateDefault.Location = new System.Drawing.Point(3, 91);
      this.lblHThreeStateDefault.Name = "lblHThreeStateDefault";
      this.lblHThreeStateDefault.Size = new System.Drawing.Size(73, 13);
      this.lblHThreeStateDefault.TabIndex = 3;
      this.lblHThreeStateDefault.Text = "Wert(Default):";
      // 
      // chkSkipEmptyText
      // 
      this.chkSkipEmptyText.AutoSize = true;
      this.cmEventNotifier.SetEventNotification(this.chkSkipEmptyText, true);
      this.chkSkipEmptyText.Location = new System.Drawing.Point(214, 90);
      this.chkSkipEmptyText.Name = "chkSkipEmptyText";
      this.chkSkipEmptyText.Size = new System.Drawing.Size(283, 17);
      this.chkSkipEmptyText.TabIndex = 9;
      this.chkSkipEmptyText.Text = "Abfragetext nicht in leeren Dokumentwert übernehmen";
      this.toolTip.SetToolTipText(this.chkSkipEmptyText, "Normalerweise wird der Abfragetext in den Wert im Dokument\r\nübernommen, wenn dies" +
        "er leer ist.\r\nHier können sie eine leeren Text im Dokument erzwingen.\r\n");
      this.chkSkipEmptyText.UseVisualStyleBackColor = true;
      // 
      // E2KUDVThreeStateDefinitionControl
      // 
      this.Name = "E2KUDVThreeStateDefinitionControl";
      this.Size = new System.Drawing.Size(637, 121);
      this.panelCaption.ResumeLayout(false);
      this.panelCaption.PerformLayout();
      this.panelContents.ResumeLayout(false);
      this.panelContents.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion // Designer generated Code
  }
}
