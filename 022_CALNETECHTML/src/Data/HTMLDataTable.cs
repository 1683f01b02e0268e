/*
 * Builds an HTML table from an HTMLDataTableDataSource and fills it lazily, just before rendering.
 * The FromListView helpers wrap a ListView in a new data source, and the constructor only stores
 * that source. OnBeforeRender calls GetData, which copies the header names and each cell's text,
 * font and alignment into the table a single time. It then lets the base class render, reporting
 * progress around both steps.
 */
using System;
using System.Data;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.HTML.Data
{
	[Serializable]
	public class HTMLDataTable : HTMLTable, IProgressEventSource
	{
		#region . Fields .
		private HTMLDataTableDataSource _dataSource = null;
		/// <summary>
		/// Set at the end of GetData so later renders skip refilling, which would otherwise add
		/// every cell's run a second time.
		/// </summary>
		private bool _dataInitialized = false;
		#endregion .


		public static HTMLDataTable FromListView(ListView yListView, bool yOnlySelectedRows)
		{
            return new HTMLDataTable(new HTMLDataTableDataSource(yListView, yOnlySelectedRows, true));
		}


		public static HTMLDataTable FromListView(ListView yListView, bool yOnlySelectedRows, bool yOnlySelectedColumns)
		{
			return new HTMLDataTable(new HTMLDataTableDataSource(yListView, yOnlySelectedRows, yOnlySelectedColumns));
		}





		public HTMLDataTable(HTMLDataTableDataSource yDataSource)
		{
			_dataSource = yDataSource;
		}

        private IProgress _progress = new Progress();

		private void GetData()
		{
			if (_dataInitialized)
			{
				return;
			}

			string[] columnNames = _dataSource.GetColumnNames();
			string[] aliasNames = _dataSource.AliasNamesForHeader;

			// Alias names replace the column names only for the header text; the data loop below
			// still runs over columnNames.Length.
			string[] columnNames2 = columnNames;
			if (aliasNames != null)
			{
				columnNames2 = aliasNames;
			}

			for (int i = 0; i < columnNames2.Length; i++)
			{
				this.SetColumnName(i, columnNames2[i]);
			}

			this.AddColumnNamesToFirstRow(true);

			//Datenzeilen
			int rowCount = _dataSource.GetRowCount();

			//Progress
			Progress.PushProgressAndSetMinMaxPercent(true);
			Progress.MaxCount = rowCount;
			Progress.Count = 0;
			OnHandleProgress(Progress);

			// Each row pushes its own progress level with MaxCount set to the column count and
			// closes it with PopProgressAndIncrement, so the outer level, whose MaxCount is
			// rowCount, advances once per row.
			for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
			{
				//Progress
				Progress.PushProgressAndSetMinMaxPercent(true);
				Progress.MaxCount = columnNames.Length;
				Progress.Count = 0;
				OnHandleProgress(Progress);

				for (int columnIndex = 0; columnIndex < columnNames.Length; columnIndex++)
				{
					//Cell
					HTMLCell cellAtRowColumn = this[rowIndex + 1, columnIndex];
					cellAtRowColumn.AddRun(_dataSource.GetValue(rowIndex, columnIndex));
					HTMLFont cellFont = _dataSource.GetFont(rowIndex, columnIndex);
					if (cellFont != null)
					{
						cellAtRowColumn.Font = cellFont;
					}
					HTMLAlignment cellAlignment = _dataSource.GetAlignment(rowIndex, columnIndex);
					if (cellAlignment != HTMLAlignment.align_default)
					{
						cellAtRowColumn.ContentAlignment = cellAlignment;
					}

					//Progress
					Progress.IncrementCount();
					OnHandleProgress(Progress);
				}
				
				//Progress
				Progress.PopProgressAndIncrement();
				OnHandleProgress(Progress);
			}

			Progress.PopProgress();

			_dataInitialized = true;
		}

		protected override void OnBeforeRender()
		{
			Progress.PushProgressAndSetMinMaxPercent(true);
			{
				Progress.MaxCount = 2;
				Progress.Count = 0;

				// GetData runs before base.OnBeforeRender, so the cells are already filled when
				// the base step runs.
				GetData();

				Progress.Count = 1;
				OnHandleProgress(Progress);

				base.OnBeforeRender();

				Progress.Count = 2;
				OnHandleProgress(Progress);
			}
			Progress.PopProgress();
		}


	}
}
