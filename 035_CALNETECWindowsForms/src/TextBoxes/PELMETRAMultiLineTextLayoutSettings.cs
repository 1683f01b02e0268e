/*
 * Persists a multi-line text control's font, font size index, tab width, word wrap and status
 * strip choice as integers in the settings table, under a per-user path built from the control's
 * name and its form's name. The constructor and OnBeforeSaveSettings read these values from the
 * control. OnAfterRestoreSettings writes the restored values back, applying the font together with
 * its size first.
 */
using CALNETEC.Windows.Forms.Settings;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TextBoxes
{
  [Serializable]
  public class PELMETRAMultiLineTextLayoutSettings : PELMETRASettingsHolder
  {
    private PELMETRAMultiLineTextControl _parent;

    /// <summary>
    /// The control must already be on a form, because ParentForm.Name is read here.
    /// </summary>
    public PELMETRAMultiLineTextLayoutSettings(PELMETRAMultiLineTextControl yParent)
    {
      _parent = yParent;
      this.SetInfoNodeScopeAndPath(PELMETRAInfoScopeType.UserPrivate, $"MultiLineTextControl.{_parent.Name}.{_parent.ParentForm.Name}");
      TextFont = _parent.TextFont;
      FontIndex = _parent.TextFontSize;
      TabWidth = _parent._tabWidthInChars;
      WordWrap = _parent.WordWrap;
      StatusStrip = _parent.ShowStatusStrip;
    }

    public override void OnAfterRestoreSettings()
    {
      base.OnAfterRestoreSettings();
      _parent.XApplyNewTextFont(TextFont, FontIndex, true);
      _parent.SetTabWidth(TabWidth);
      _parent.WordWrap = WordWrap;
      _parent.ShowStatusStrip = StatusStrip;
    }

    public override void OnBeforeSaveSettings()
    {
      base.OnBeforeSaveSettings();
      TextFont = _parent.TextFont;
      FontIndex = _parent.TextFontSize;
      TabWidth = _parent._tabWidthInChars;
      WordWrap = _parent.WordWrap;
      StatusStrip = _parent.ShowStatusStrip;
    }

    public PELMETRAMultiLineFonts TextFont
    {
      // The enum is stored as its int value and cast back when read.
      get { return (PELMETRAMultiLineFonts)HTSettings["TextFont"]; }
      set { HTSettings["TextFont"] = (int)value; }
    }

    public int FontIndex
    {
      get { return (int)HTSettings["FontIndex"]; }
      set { HTSettings["FontIndex"] = value; }
    }

    public int TabWidth
    {
      get { return (int)HTSettings["TabWidth"]; }
      set { HTSettings["TabWidth"] = value; }
    }

    public bool WordWrap
    {
      // Booleans are stored as 1 or 0, and any other stored number reads as false; both getters
      // need an int stored under their key.
      get { return (int)HTSettings["WordWrap"] == 1; }
      set { HTSettings["WordWrap"] = value ? 1 : 0; }
    }

    public bool StatusStrip
    {
      get { return (int)HTSettings["StatusStrip"] == 1; }
      set { HTSettings["StatusStrip"] = value ? 1 : 0; }
    }
  }
}
