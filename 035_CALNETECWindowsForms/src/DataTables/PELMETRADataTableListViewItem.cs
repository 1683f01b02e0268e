/*
 * A list item that stands for one PELMETRADataTableRow, kept in Tag and read back through ROW. For
 * a PELMETRADataTableListControl it defines the headers: a leading icon or row-number column, then
 * one column per table column. It fills its subitems with the row's cell texts in cell order, so
 * cells must be stored in the same order as the table's columns.
 */
namespace CALNETEC.Windows.Forms.DataTables
{
	using CALNETEC.Common;
	using CALNETEC.Common.Document;
	using CALNETEC.Common.SQL;
	using CALNETEC.Windows.Forms.ListControls;
	using CALNETEC.Windows.Forms.ListViews;
	using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using static CALNETEC.Windows.Forms.Images.PELMETRAImageNames;

    [Serializable]
    public class PELMETRADataTableListViewItem : PELMETRAListViewItem
    {
        public const string CH_ICON = "ICON";
		private bool _showRowIndex;

		public PELMETRADataTableRow ROW
        {
            get
            {
                return GetTagAs<PELMETRADataTableRow>();
            }
        }

        public PELMETRADataTableListViewItem(PELMETRADataTableRow yRow, bool yShowRowIndex = false)
        {
            Tag = yRow;
			_showRowIndex = yShowRowIndex;
		}

		public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
		{
			base.ApplyColumnHeaders(yLCB);

			// The leading column is 40 wide, or 80 and right-aligned when row numbers are shown.
			int xWidth = 40 + ((yLCB as PELMETRADataTableListControl).ShowRowIndex ? 40 : 0);
			HorizontalAlignment xAlign = (yLCB as PELMETRADataTableListControl).ShowRowIndex ? HorizontalAlignment.Right : HorizontalAlignment.Left;

			yLCB.PELMETRAAddColumnHeader(CH_ICON, "", xWidth, xAlign, true, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.None, "", "");
			// The control must be a PELMETRADataTableListControl with a DataTable set; otherwise
			// this throws.
			foreach (PELMETRADataTableColumn xColumn in (yLCB as PELMETRADataTableListControl).DataTable.Columns)
			{
				// Each table column becomes a header keyed by its Name, titled with its Caption
				// and given its Description.
				yLCB.PELMETRAAddColumnHeader(xColumn.Name, xColumn.Caption, 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, -1, PELMETRAListSortType.None, xColumn.Description, "");
			}
		}

		public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            ImageKeyPath = LISTVIEW.Column;

			if (_showRowIndex)
			{
				// RowIndex is shifted by one, so the first row shows "1".
				Text = (ROW.RowIndex + 1).ToString();
			}
			else
			{
				Text = "";
			}
			foreach (PELMETRADataTableCell xCell in ROW.Cells)
			{
				// Each cell text becomes the next subitem after the leading column, in the row's
				// cell order.
				Add(xCell.Text);
			}
			if (_showRowIndex)
			{
				// WinForms applies per-subitem colours only when UseItemStyleForSubItems is false.
				// Subitem 0 is the item's own text, here the row-number column.
				UseItemStyleForSubItems = false;
				SubItems[0].BackColor = Color.WhiteSmoke;
			}

			// Returns true and asks the caller to clear the internal subitems afterwards.
			yClearInternalSubItemsAfterwards = true;
			return true;
		}
	}
}
