/*
 * Defines ready-made label strips for a rich text box toolbar. Each specialised strip overrides
 * OnE2KRTFBoxInitializeAndAddGUIItems to return its item keys and sets a fixed Name in its
 * parameterless constructor. Its one-argument constructor chains to that constructor before
 * linking the box with PELMETRASetRTFBox, so the Name is set before the link. The generic
 * E2KRTFBoxLabelStrip does not override that method, and its items are added explicitly through
 * E2KRTFBoxGUIItemsFactory.AddGUIItem.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.Panels;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
  public class E2KRTFBoxLabelStrip : E2KRTFBoxLabelStripBase
  {
    protected override void OnPELMETRASetRTFBox()
    {
      // Abgeleitete klassen überschreiben diese Methode. Diese Methode ist jedoch 
      // nicht abstract, da ein leerer E2KRTFBoxLabelStrip im Designer erzeugt 
      // wird und anschließend die Eigenschaft AutoInit auf True gesetzt werden 
      // kann. 
    }

    /// <summary>
    /// Chains to the parameterless constructor first, so its default Name is overwritten by yName;
    /// the rich text box is optional and is passed to PELMETRASetRTFBox even when null.
    /// </summary>
    public E2KRTFBoxLabelStrip(string yName, PELMETRARichTextBoxExtended yRTFBox = null)
      : this()
    {
      Name = yName;
      this.PELMETRASetRTFBox(yRTFBox);
    }
    public E2KRTFBoxLabelStrip()
      : base()
    {
      this.Name = "NameNichtVergessen";

      if (CALNETEC.Common.CALNETECRunMode.Active)
      {
      }
    }

    /// <summary>
    /// Copies the keys into a list and adds each in array order, left aligned, duplicates included;
    /// a null array makes AddRange throw ArgumentNullException.
    /// </summary>
    public void E2KRTFBoxInitializeAndAddGUIItems(string[] yGUIItems)
    {
      List<string> vGUIItemsList = new List<string>();
      vGUIItemsList.AddRange(yGUIItems);

      foreach (string vGUIItem in vGUIItemsList)
        E2KRTFBoxGUIItemsFactory.AddGUIItem(this, vGUIItem, CALNETEC.Windows.Forms.Labels.PELMETRALabelStripAlignment.Left);
    }
  }

  #region E2KRTFBoxFormatLabelStrip (Complete Implementation)

  public class E2KRTFBoxFormatLabelStrip : E2KRTFBoxLabelStripBase
  {
    protected override string[] OnE2KRTFBoxInitializeAndAddGUIItems()
    {
      return new string[]
      {
        "FONT_STYLE_BOLD",
        "FONT_STYLE_ITALIC",
        "FONT_STYLE_UNDERLINE",
        "FONT_STYLE_STRIKEOUT",
        "FONT_STYLE_SUBSCRIPT",
        "FONT_STYLE_SUPERSCRIPT",
        "FONT_STYLE_PROTECTED",
        "FONT_STYLE_RESET",
        "TEXT_OPERATIONS_MENU",
      };
    }

    public E2KRTFBoxFormatLabelStrip(PELMETRARichTextBoxExtended yRTFBox)
      : this()
    {
      this.PELMETRASetRTFBox(yRTFBox);
    }
    public E2KRTFBoxFormatLabelStrip()
      : base()
    {
      this.Name = "LS_FORMAT";

      if (CALNETEC.Common.CALNETECRunMode.Active)
      {
      }
    }
  }

  #endregion

  #region E2KRTFBoxFontSelectionRTFLabelStrip (Complete Implementation)

  public class E2KRTFBoxFontSelectionRTFLabelStrip : E2KRTFBoxLabelStripBase
  {
    /// <summary>
    /// Matches requested names against installed families after trimming and upper-casing both
    /// sides invariantly, and keeps only families with a regular style, in the system's own
    /// spelling. For example, an input of '  myfont ' matches a family named 'MyFont', and 'MyFont'
    /// is what gets collected.
    /// </summary>
    public void PELMETRASetAvailableFontNames(params string[] yFontNames)
    {
      List<string> vUpperFontNamesList = new List<string>();
      foreach (string vFontName in yFontNames)
      {
        vUpperFontNamesList.Add(vFontName.Trim().ToUpperInvariant());
      }

      List<string> vAvailableFontNamesList = new List<string>();
      foreach (System.Drawing.FontFamily vFontFamily in System.Drawing.FontFamily.Families)
      {
        if (   (vUpperFontNamesList.Contains(vFontFamily.Name.Trim().ToUpperInvariant()))
               && (vFontFamily.IsStyleAvailable(System.Drawing.FontStyle.Regular))
             )
          vAvailableFontNamesList.Add(vFontFamily.Name);
      }
    }

    protected override string[] OnE2KRTFBoxInitializeAndAddGUIItems()
    {
      return new string[]
      {
        "FONT_NAME_ASSIGN",
        "FONT_SIZE_ASSIGN",
        "FONT_SIZE_INCREASE",
        "FONT_SIZE_DECREASE",
      };
    }

    public E2KRTFBoxFontSelectionRTFLabelStrip(PELMETRARichTextBoxExtended yRTFBox)
      : this()
    {
      this.PELMETRASetRTFBox(yRTFBox);
    }
    public E2KRTFBoxFontSelectionRTFLabelStrip()
      : base()
    {
      this.Name = "LS_FONTS_RTF";

      if (CALNETEC.Common.CALNETECRunMode.Active)
      {
      }
    }
  }

  #endregion

  #region E2KRTFBoxAlignmentLabelStrip (Complete Implementation)

  public class E2KRTFBoxAlignmentLabelStrip : E2KRTFBoxLabelStripBase
  {
    protected override string[] OnE2KRTFBoxInitializeAndAddGUIItems()
    {
      return new string[]
      {
        "PARAGRAPH_ALIGN_LEFT",
        "PARAGRAPH_ALIGN_CENTER",
        "PARAGRAPH_ALIGN_RIGHT",
        "PARAGRAPH_ALIGN_JUSTIFY",
      };
    }

    public E2KRTFBoxAlignmentLabelStrip(PELMETRARichTextBoxExtended yRTFBox)
      : this()
    {
      this.PELMETRASetRTFBox(yRTFBox);
    }
    public E2KRTFBoxAlignmentLabelStrip()
      : base()
    {
      this.Name = "LS_ALIGN";

      if (CALNETEC.Common.CALNETECRunMode.Active)
      {
      }
    }
  }

  #endregion

  #region E2KRTFBoxBulletIndentLabelStrip (Complete Implementation)

  public class E2KRTFBoxBulletIndentLabelStrip : E2KRTFBoxLabelStripBase
  {
    protected override string[] OnE2KRTFBoxInitializeAndAddGUIItems()
    {
      return new string[]
      {
        "PARAGRAPH_BULLET_STYLE",
        "SEPARATOR_s1",
        "PARAGRAPH_INDENT_DECREASE ",
        "PARAGRAPH_INDENT_INCREASE",
      };
    }

    public E2KRTFBoxBulletIndentLabelStrip(PELMETRARichTextBoxExtended yRTFBox)
      : this()
    {
      this.PELMETRASetRTFBox(yRTFBox);
    }
    public E2KRTFBoxBulletIndentLabelStrip()
      : base()
    {
      this.Name = "LS_BULLETS";

      // In run mode this strip also gets a right-aligned VIEW_SHOW_SPECIALCHARS operation label
      // besides the keys it returns; the designer does not get it.
      if (CALNETEC.Common.CALNETECRunMode.Active)
      {
        PELMETRAAddOperationLabel("VIEW_SHOW_SPECIALCHARS", CALNETEC.Windows.Forms.Labels.PELMETRALabelStripAlignment.Right);
      }
    }

  }

  #endregion
}
