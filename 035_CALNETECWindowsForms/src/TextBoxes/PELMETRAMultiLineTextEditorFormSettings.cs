/*
 * Holds the settings of a multi-line text editor dialog: its caption, image key, how changes are
 * confirmed, and the two confirmation texts. ApplyTo hands them to a dialog or copies them into a
 * control. The expandable converter lets a property grid show the object as nested properties, and
 * the DefaultValue attributes keep default values out of designer code. For the dialog, ApplyTo
 * passes this instance to SetupDialog; for the controls, it copies the fields into the control's
 * own settings object with Import.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.TextBoxes
{
  [Serializable]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class PELMETRAMultiLineTextEditorFormSettings
  {
    public PELMETRAMultiLineTextEditorFormSettings(string yFormCaption, string yFormImageKeyName, PELMETRADialogConfirmChangesMode yConfirmChanges, string yConfirmSaveText, string yConfirmDiscardText)
    {
      _formCaption = yFormCaption;
      _formImageKeyName = yFormImageKeyName;
      _confirmChangesMode = yConfirmChanges;
      _confirmSaveText = yConfirmSaveText;
      _confirmDiscardText = yConfirmDiscardText;
    }

    public PELMETRAMultiLineTextEditorFormSettings()
    {

    }

    /// <summary>
    /// Copies all five values from yOther; a null argument throws NullReferenceException, and later
    /// changes to yOther are not seen here.
    /// </summary>
    public void Import(PELMETRAMultiLineTextEditorFormSettings yOther)
    {
      _formCaption = yOther.FormCaption;
      _formImageKeyName = yOther.FormImageKeyName;
      _confirmChangesMode = yOther.ConfirmChangesMode;
      _confirmSaveText = yOther.ConfirmSaveText;
      _confirmDiscardText = yOther.ConfirmDiscardText;
    }

    private string _formCaption = "";

    [DefaultValue("")]
    public string FormCaption
    {
      get { return _formCaption; }
      set { _formCaption = value; }
    }

    private string _formImageKeyName = "";

    [DefaultValue("")]
    public string FormImageKeyName
    {
      get { return _formImageKeyName; }
      set { _formImageKeyName = value; }
    }

    private PELMETRADialogConfirmChangesMode _confirmChangesMode = PELMETRADialogConfirmChangesMode.ConfirmDiscardChanges;

    [DefaultValue(PELMETRADialogConfirmChangesMode.ConfirmDiscardChanges)]
    public PELMETRADialogConfirmChangesMode ConfirmChangesMode
    {
      get { return _confirmChangesMode; }
      set { _confirmChangesMode = value; }
    }

    private string _confirmSaveText = "";

    [DefaultValue("")]
    public string ConfirmSaveText
    {
      get { return _confirmSaveText; }
      set { _confirmSaveText = value; }
    }

    private string _confirmDiscardText = "";

    [DefaultValue("")]
    public string ConfirmDiscardText
    {
      get { return _confirmDiscardText; }
      set { _confirmDiscardText = value; }
    }

    /// <summary>
    /// SetupDialog receives this instance itself, together with the optional menu.
    /// </summary>
    public void ApplyTo(PELMETRADialogEditMultiLineText yMTXDialog, PELMETRAContextMenuStrip yContextMenuStrip = null)
    {
      yMTXDialog.SetupDialog(this, yContextMenuStrip);
    }

    /// <summary>
    /// Copies rather than shares, so changing this object after ApplyTo leaves the control's
    /// settings unchanged.
    /// </summary>
    public void ApplyTo(PELMETRAMultiLineTextControl yMTX)
    {
      yMTX.MTXEditorFormSettings.Import(this);
    }

    public void ApplyTo(PELMETRAMultiLineTextBox yMTB)
    {
      yMTB.MTXEditorFormSettings.Import(this);
    }
  }
}
