/*
 * Shows one import field definition, held in the item's Tag, as a row in the source or selection
 * list of the field mover control. ApplyColumnHeaders declares the columns and
 * OnRefreshEffectiveFromTag fills one cell per column in that same order from the definition, so a
 * column added in one must be added at the same position in the other. The row colours come from
 * the definition's Mandatory and ColumnIndex values, which the mover control changes when an item
 * moves. OnPELMETRACompareTo orders rows when a column is sorted.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListControls;


namespace CALNETEC.Windows.Forms.DataImport
{
  [Serializable]
  public class PELMETRADataImportFieldMoverListViewItem : PELMETRAListViewItem
  {
    public const string CH_ICON = "VISIBLE";
    public const string CH_INDEX = "INDEX";
    public const string CH_NAME = "NAME";
    public const string CH_MANDATORY = "MANDATORY";
    public const string CH_DEFAULT = "DEFAULT";
    public const string CH_TYPENAME = "TYPENAME";
    public const string CH_VALIDATE = "VALIDATE";
    public const string CH_MINVALUE = "MINVALUE";
    public const string CH_MAXVALUE = "MINVALUE";
    public const string CH_SOURCEINDEX = "SOURCEINDEX";

    /// <summary>
    /// True only while the item sits in a ListView whose Name is "ctlSource"; an item not yet added
    /// to any list gives false.
    /// </summary>
    public bool IsSourceControl
    {
      get
      {
        return ListView != null && ListView.Name == "ctlSource";
      }
    }

    /// <summary>
    /// Integer and LongInteger share one icon, as do Decimal and Double; Undefined gets an empty
    /// key and any value not listed falls to the Tags image.
    /// </summary>
    public static string PELMETRAGetImageKeyPath(PELMETRADataImportFieldDataType yDefinitionDataType)
    {
      switch (yDefinitionDataType)
      {
        case PELMETRADataImportFieldDataType.String:
          return PELMETRAImageNames.CONTROLS.TextBox;
        case PELMETRADataImportFieldDataType.DateTime:
          return PELMETRAImageNames.CONTROLS.DateDropDown;
        case PELMETRADataImportFieldDataType.Integer:
        case PELMETRADataImportFieldDataType.LongInteger:
          return PELMETRAImageNames.CONTROLS.IntegerTextBox;
        case PELMETRADataImportFieldDataType.Decimal:
        case PELMETRADataImportFieldDataType.Double:
          return PELMETRAImageNames.CONTROLS.DecimalTextBox;
        case PELMETRADataImportFieldDataType.Boolean:
          return PELMETRAImageNames.LISTVIEW.Checked;
        case PELMETRADataImportFieldDataType.Guid:
          return PELMETRAImageNames.COMMON.Elipsis;

        case PELMETRADataImportFieldDataType.Undefined:
          return "";
        default:
          return PELMETRAImageNames.TEXT.Tags;
      }
    }

    /// <summary>
    /// Null when Tag holds anything other than a definition; the refresh method reads it without a
    /// check, so Tag must hold a definition before the row is refreshed.
    /// </summary>
    public PELMETRADataImportFieldDefinition DEF { get { return Tag as PELMETRADataImportFieldDefinition; } }


    /// <summary>
    /// Konstruktor.
    /// </summary>
    public PELMETRADataImportFieldMoverListViewItem()
    {
    }

    /// <summary>
    /// Konstruktor.
    /// </summary>
    /// <param name="yDefinition">Parametername.</param>
    public PELMETRADataImportFieldMoverListViewItem(PELMETRADataImportFieldDefinition yDefinition)
    {
      // The mover control finds rows with PELMETRAGetItemByTag on this object, so the definition
      // instance identifies the row in both lists.
      this.Tag = yDefinition;
    }

    /// <summary>
    /// Wenn nicht anders definiert überschreibt der 'intern' erzeugte Text die bei Add() erzeugten Sub-Items.
    /// </summary>
    public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
    {
      // The untitled first column shows the item's image; the refresh method sets Text empty for
      // it.
      yLCB.PELMETRAAddColumnHeader(CH_ICON, "", 30, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "", "");

      yLCB.PELMETRAAddColumnHeader(CH_NAME, "Spaltenname", 120, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.ListViewItem, "Spaltenname im Datensatz-Eingabebereich.", "");
      yLCB.PELMETRAAddColumnHeader(CH_MANDATORY, "Muss", 40, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "Muss diese Spalte ausgefüllt werden?", "").ColumnTyp = PELMETRAListViewColumnType.CheckBox;
      yLCB.PELMETRAAddColumnHeader(CH_DEFAULT, "Default", 80, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Default(Standardwert) dieser Spalte.", "");

      yLCB.PELMETRAAddColumnHeader(CH_INDEX, "IX", 30, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "Index", "Spaltennummer(1-Basiert) für die Import-Datei");

      yLCB.PELMETRAAddColumnHeader(CH_TYPENAME, "Datentyp", 120, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Datentyp dieser Eingabe-Spalten.", "");
      // These two columns show lengths for String and value limits for numeric and date types, as
      // chosen by the switch in the refresh method.
      yLCB.PELMETRAAddColumnHeader(CH_MINVALUE, "Minimal", 120, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Minimalwert oder Länge", "");
      yLCB.PELMETRAAddColumnHeader(CH_MINVALUE, "Maximal", 120, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Maximalwert oder Länge", "");

      yLCB.PELMETRAAddColumnHeader(CH_SOURCEINDEX, "SX", 30, HorizontalAlignment.Center, false, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "SourceIndex", "Spaltennummer(0-Basiert) für die Definition");
    }

    /// <summary>
    /// Nach dem definieren der Tag-Eigenschaft aufzurufen um die anzuzeigenden Informationen zu berechnen.
    /// </summary>
    public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
    {
      // Cells are appended in header order: first-column text, name, mandatory checkbox, default,
      // 1-based column number, type name, minimum, maximum, source index.
      this.Text = "";

      this.ImageKeyPath = PELMETRAGetImageKeyPath(DEF.DataType);

      Add(DEF.ColumnName);
      this.AddImageCheckBox(DEF.Mandatory);
      Add(DEF.DefaultValue);

      this.AddIntegerZ(DEF.ColumnIndexBase1, "-");

      Add(DEF.TypeName);

      // Each branch adds two cells, so the source-index cell lands under the SX header; Boolean
      // and Guid have no range and show "-", and types not listed, such as Undefined, show "?".
      switch (DEF.DataType)
      {
        case PELMETRADataImportFieldDataType.Boolean:
        case PELMETRADataImportFieldDataType.Guid:
          this.Add("-");
          this.Add("-");
          break;

        case PELMETRADataImportFieldDataType.String:
          this.AddIntegerZ(DEF.MinLength, "-");
          this.AddIntegerZ(DEF.MaxLength, "-");
          break;

        case PELMETRADataImportFieldDataType.Integer:
          this.AddIntegerZ(DEF.IntMinValue, "-");
          this.AddIntegerZ(DEF.IntMaxValue, "-");
          break;

        case PELMETRADataImportFieldDataType.LongInteger:
          this.AddIntegerZ(DEF.LongMinValue, "-");
          this.AddIntegerZ(DEF.LongMaxValue, "-");
          break;

        case PELMETRADataImportFieldDataType.Decimal:
          this.AddDecimalZ(DEF.DecMinValue, "-");
          this.AddDecimalZ(DEF.DecMaxValue, "-");
          break;

        case PELMETRADataImportFieldDataType.Double:
          this.AddDoubleZ(DEF.DblMinValue, 4, "-");
          this.AddDoubleZ(DEF.DblMaxValue, 4, "-");
          break;

        case PELMETRADataImportFieldDataType.DateTime:
          this.AddDateZ(DEF.DatMinValue, "-");
          this.AddDateZ(DEF.DatMaxValue, "-");
          break;

        default:
          this.Add("?");
          this.Add("?");
          break;
      }

      this.AddIntegerZ(DEF.SourceIndex, "-");

      // Mandatory rows get maroon text; a row whose ColumnIndex is 0 or more gets a honeydew
      // background, and because the mover control sets ColumnIndex to -1 when an item leaves the
      // selection, that row turns white.
      this.SetForeColor(DEF.Mandatory ? Color.Maroon : Color.Black);
      this.SetBackColor(DEF.ColumnIndex >= 0 ? Color.Honeydew : Color.White);

      // Together with returning true, this tells the base item to use the cells built here rather
      // than any sub-items added elsewhere.
      yClearInternalSubItemsAfterwards = true;
      return true;
    }
    /// <summary>
    /// 3-Way-Compare.
    /// </summary>
    /// <param name="yItem">The item.</param>
    /// <param name="ySortOrder">The sort order.</param>
    /// <param name="yColumnName">Name of the column.</param>
    public override int OnPELMETRACompareTo(PELMETRAListViewItem yItem, SortOrder ySortOrder, string yColumnName)
    {
      int xResult = 0;
      // With SortOrder.None the method returns 0 for every pair.
      if (ySortOrder != SortOrder.None)
      {
        var LHS = DEF;
        // The other item is assumed to be of this same type.
        var RHS = (yItem as PELMETRADataImportFieldMoverListViewItem).DEF;

        // Rows without a definition sort before rows with one, and two such rows compare equal.
        if (LHS == null && RHS == null)
          return 0;

        if (LHS == null && RHS != null)
          return -1;

        if (LHS != null && RHS == null)
          return 1;

        // Sorting by any column other than name, index or mandatory returns 0 for every pair.
        switch (yColumnName)
        {
          case CH_NAME:
            xResult = LHS.ColumnName.CompareTo(RHS.ColumnName);
            break;
          case CH_INDEX:
            xResult = LHS.ColumnIndex.CompareTo(RHS.ColumnIndex);
            // Ties on ColumnIndex fall back to name, negated for descending; for example, with
            // both rows at index 2 and names "A" and "B", descending gives a negative name
            // comparison times -1, so a positive result.
            if (xResult == 0)
              xResult = LHS.ColumnName.CompareTo(RHS.ColumnName) * (ySortOrder == SortOrder.Descending ? -1 : 1);
            break;
          case CH_MANDATORY:
            xResult = LHS.Mandatory.CompareTo(RHS.Mandatory);
            // Rows with the same Mandatory flag are ordered by name in the same way as index ties.
            if (xResult == 0)
              xResult = LHS.ColumnName.CompareTo(RHS.ColumnName) * (ySortOrder == SortOrder.Descending ? -1 : 1);
            break;
        }
      }

      return xResult;
    }

  }
}
