/*
 * A list control that shows a PELMETRADataTable, one list item per row, with a tiled preview of
 * the selected row in its details pane. Every loader builds a fresh table through
 * PELMETRADataTableHelper and passes it to PELMETRASetDataTable. That method stores the table,
 * rebuilds the column headers at once and optionally requests a refresh. The refresh handler then
 * clears the list and bulk-adds one PELMETRADataTableListViewItem per row. Headers are produced by
 * a row-less item that reads this control's DataTable, so the table has to be stored before
 * headers are built.
 */
namespace CALNETEC.Windows.Forms.DataTables
{
	using CALNETEC.Common;
	using CALNETEC.Common.SQL.Universal;
	using CALNETEC.Windows.Forms.DataImport;
	using CALNETEC.Windows.Forms.Images;
	using CALNETEC.Windows.Forms.ListControls;
	using CALNETEC.Windows.Forms.ListViews;
	using CALNETEC.Windows.Forms.Previews;
	using System;
    using System.ComponentModel;
    using System.Data.SqlClient;
    using System.Windows.Forms;

    public class PELMETRADataTableListControl : PELMETRAListControl
	{
		private PELMETRADataTable _dataTable;
		/// <summary>
		/// Created only in run mode, so it stays null in the designer.
		/// </summary>
		private PELMETRAPreviewTiledListControl preview;

		/// <summary>
		/// Read when items and headers are created. A change shows only after the next header
		/// rebuild and refresh.
		/// </summary>
		private bool _showRowIndex;
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAListControl")]
		[DefaultValue(false)]
		public bool ShowRowIndex
		{
			get
			{
				return _showRowIndex;
			}

			set
			{
				_showRowIndex = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRADataTable DataTable
		{
			get
			{
				return _dataTable;
			}
		}

		public void PELMETRASetDataTableFromPlainText(string yPlainText, char yColumnSeparatorChar, char yTextDelimiterChar = '\0', bool yFirstLineColumnNames = false, bool yRefreshList = false)
		{
			var xDataTable = PELMETRADataTableHelper.PELMETRAGetDataTableFromPlainText(yPlainText, yColumnSeparatorChar, yTextDelimiterChar, yFirstLineColumnNames);
			PELMETRASetDataTable(xDataTable, yRefreshList);
		}

		public void PELMETRASetDataTableFromPlainText(string yPlainText, E2KCSVDescriptor yDescriptor, bool yRefreshList = false)
		{
			var xDataTable = PELMETRADataTableHelper.PELMETRAGetDataTableFromPlainText(yPlainText, yDescriptor);
			PELMETRASetDataTable(xDataTable, yRefreshList);
		}

		public void PELMETRASetDataTableFromCSVFileDescriptor(E2KCSVFileDescriptor yDescriptor, bool yRefreshList = false)
		{
			// No listener is passed, so load errors end up in the debug log only.
			var xDataTable = PELMETRADataTableHelper.PELMETRAGetDataTableFromCSVFileDescriptor(yDescriptor);
			PELMETRASetDataTable(xDataTable, yRefreshList);
		}

		public void PELMETRASetDataTableFromCSVParser(E2KCSVParser yParser, bool yRefreshList = false, Action yCallBackAfterBulkAddItemsFinished = null)
		{
			var xDataTable = PELMETRADataTableHelper.PELMETRAGetDataTableFromCSVParser(yParser);
			PELMETRASetDataTable(xDataTable, yRefreshList);
		}

		public void PELMETRASetDataTableFromDataGridView(DataGridView yDataGrid, bool yFirstLineColumnNames = false, bool yDefinedColumnsOnly = false, bool yRefreshList = false)
		{
			var xDataTable = PELMETRADataTableHelper.PELMETRAGetDataTableFromDataGridView(yDataGrid, yFirstLineColumnNames, yDefinedColumnsOnly);
			PELMETRASetDataTable(xDataTable, yRefreshList);
		}

		public void PELMETRASetUniversalDataTable(UniversalDataTable yUniversalDataTable, bool ySortColumnHeaders, bool yRefreshList = false)
        {
			var xDataTable = PELMETRADataTableHelper.PELMETRAGetDataTableFromUniversalDataTable(yUniversalDataTable, ySortColumnHeaders);
			PELMETRASetDataTable(xDataTable, yRefreshList);
		}

        /// <summary>
        /// Stores the given table by reference and clears the list while rebuilding headers.
        /// Without yRefreshList the list stays empty under the new headers until a refresh is
        /// requested.
        /// </summary>
        public virtual void PELMETRASetDataTable(PELMETRADataTable yDataTable, bool yRefreshList = false)
        {
            _dataTable = yDataTable;

            OnPELMETRACreateCreateColumnsForDataTable();

			if (yRefreshList)
			{
				PELMETRARefreshList("E2KSETDATATABLE");
			}
        }

		/// <summary>
		/// The list is always cleared first. A table with no columns shows no items even if it has
		/// rows.
		/// </summary>
		protected override void OnPELMETRAHandleRefreshList(PELMETRAListViewRefreshListEventArgs e)
		{
			base.OnPELMETRAHandleRefreshList(e);

			PELMETRAClearList();

			if (_dataTable != null && _dataTable.Columns.Count > 0)
			{
				var xItems = new System.Collections.Generic.List<PELMETRADataTableListViewItem>();
				foreach (PELMETRADataTableRow xRow in _dataTable.Rows)
				{
					PELMETRADataTableListViewItem xItem = new PELMETRADataTableListViewItem(xRow, _showRowIndex);
					xItems.Add(xItem);
				}
				// Items are collected first and added in one bulk call rather than one at a time.
				PELMETRABulkAddItems(xItems.ToArray());
			}
		}

		/// <summary>
		/// Invoke runs the rebuild on the UI thread and blocks the calling thread until it
		/// finishes.
		/// </summary>
		protected void OnPELMETRACreateCreateColumnsForDataTable()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(OnPELMETRACreateCreateColumnsForDataTable));
			}
			else
			{
				PELMETRAClearList();

                // This item has no row and serves only as the template whose ApplyColumnHeaders
                // defines the headers.
                PELMETRADataTableListViewItem xItem = new PELMETRADataTableListViewItem(null, false);
				PELMETRAColumnHeaders.PELMETRAClearHeaderCollection();
				PELMETRAApplyColumnHeadersFrom(xItem, true);
				PELMETRAColumnHeaders.PELMETRAApplyToListView();
            }
        }

        public PELMETRADataTableListControl()
        {
            Name = nameof(PELMETRADataTableListControl);

            // Details and preview settings are applied only in run mode, not in the designer.
            if (CALNETECRunMode.Active)
            {
                UseImageCache = true;

                PELMETRAConfig.Details.Possible = false;
                PELMETRAConfig.CustomizeDetailsPossible = true;
                PELMETRAConfig.Details.Possible = true;
                PELMETRAConfig.Details.BottomPossible = true;
                PELMETRAConfig.Details.RightPossible = true;
                PELMETRAConfig.UsePreviewTimer = true;
                preview = new PELMETRAPreviewTiledListControl();
                PELMETRADetailsAddControl(preview);
            }
        }

        /// <summary>
        /// Only items of this control's item type are previewed, using the row stored in the item.
        /// </summary>
        protected override void OnPELMETRADetailsHandleShowPreview(PELMETRAListViewItemPreviewEventArgs e)
        {
            base.OnPELMETRADetailsHandleShowPreview(e);

            if (e.Item is PELMETRADataTableListViewItem xItem)
            {
                preview.PELMETRAShowDataTableRow(xItem.ROW);
            }
        }
    }
}
