/*
 * A grid that skips read-only cells: entering one moves the selection forward to the next
 * editable, visible cell. If no such cell remains before the last cell of the last row, focus
 * leaves the grid for the next tab-stop control on the form. The cell change is posted with
 * BeginInvoke rather than made inside the cell-enter handler. A text column type accepts only a
 * matching text-cell template.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.DataGridViews
{
    public class PELMETRADataGridView : DataGridView
    {
        protected override void OnCellEnter(DataGridViewCellEventArgs e)
        {
            base.OnCellEnter(e);

            // Only read-only cells trigger the skip, so editable cells behave as in a plain
            // DataGridView.
            if (this.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly)
            {
                if (!SetNextTabableCell(this, e.ColumnIndex, e.RowIndex))
                {
                    SetNextTabableControl();
                }
            }

        }

        /// <summary>
        /// Scans row by row, starting after the given cell and wrapping to column 0 of the next
        /// row. With 3 columns and 2 rows, entering read-only (1,0) checks (2,0), then (0,1),
        /// (1,1), (2,1). Returns false once the last column of the last row is reached, without
        /// testing that cell.
        /// </summary>
        private bool SetNextTabableCell(DataGridView grid, int nextColumn, int nextRow)
        {
            do
            {
                if (nextColumn == grid.Columns.Count - 1)
                {
                    nextColumn = 0;

                    if (nextRow == grid.Rows.Count - 1)
                    {
                        return false;
                    }
                    else
                    {
                        nextRow = Math.Min(grid.Rows.Count - 1, nextRow + 1);
                    }
                }
                else
                {
                    nextColumn = Math.Min(grid.Columns.Count - 1, nextColumn + 1);
                }
            }
            while (
                grid.Rows[nextRow].Cells[nextColumn].ReadOnly
                ||
                !grid.Rows[nextRow].Cells[nextColumn].Visible);

            // The change is posted because setting CurrentCell from inside a cell-enter handler is
            // a reentrant call that DataGridView rejects.
            SetColumnAndRowOnGrid zDelg = new SetColumnAndRowOnGrid(SetGridCell);
            grid.BeginInvoke(zDelg, new object[] { grid, nextColumn, nextRow });
            return true;
        }

        /// <summary>
        /// Runs later on the UI thread, so visibility is checked again. BeginEdit(true) selects the
        /// cell's text. Failures are logged, not rethrown.
        /// </summary>
        private void SetGridCell(DataGridView grid, int columnIndex, int rowIndex)
        {
            try
            {
                if (grid.Rows[rowIndex].Cells[columnIndex].Visible)
                {
                    grid.CurrentCell = grid.Rows[rowIndex].Cells[columnIndex];
                    grid.BeginEdit(true);
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine(new ExceptionInfo(ex));
            }
        }

        private void SetNextTabableControl()
        {
            Form form = this.FindForm();
            if (form != null)
            {
                // Moves forward among tab-stop controls, including nested ones, and wraps at the
                // end of the form.
                form.SelectNextControl(this, true, true, true, true);
            }
        }

        private delegate void SetColumnAndRowOnGrid(DataGridView grid, int i, int o);
    }

    public class PELMETRATextColumn : DataGridViewTextBoxColumn
    {
        public PELMETRATextColumn()
            : base()
        {
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Only a PELMETRATextCell template, or one whose type PELMETRATextCell can be
                // assigned to, is accepted; null passes through to the base.
                if (value != null && !value.GetType().IsAssignableFrom(typeof(PELMETRATextCell)))
                {
                    throw new InvalidCastException("Must be a PELMETRATextCell");
                }
                base.CellTemplate = value;
            }
        }
    }

    /// <summary>
    /// Adds nothing to the base cell; it exists as the template type the column requires.
    /// </summary>
    public class PELMETRATextCell : DataGridViewTextBoxCell
    {
        public PELMETRATextCell()
            : base()
        {
        }

    }
}
