#region Using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.HTML;
using CALNETEC.HTML.Data;
using CALNETEC.Windows.Forms.Grid;

#endregion Using

namespace CALNETEC.Windows.Forms {
    /// <summary>
    /// Hilfsklasse zum Umgang mit den Grids.
    /// </summary>
    public class GridHelpers {
        #region Fields

        private bool _readOnly;
        private GridControl _gridControl;

        #endregion Fields

        /// <summary>
        /// Erstellt HTML-Tabelle anhand eines Grids.
        /// <para>Der erste Eintrag der Argumente wird als Spaltenüberschriften übernommen.</para>
        /// </summary>
        /// <param name="yArgs">Die Argumente.</param>
        public static HTMLDataTable CreateDataTableFromGridControl(GridControlHTMLTableArgs yArgs) {
            // The argument object captures row and column selections when it is built or changed,
            // so grid edits made after that are not seen by the export.
            return new HTMLDataTable(new GridControlHTMLDataTableDataSource(yArgs));
        }

        #region Constructor

        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        /// <param name="yGridControl">Das GridControl welches bearbeitet werden soll.</param>
        public GridHelpers(ref GridControl yGridControl) {
            // Keeps the grid it is given; all handlers below are attached to that instance and are
            // never detached, so this helper lives as long as the grid does.
            _gridControl = yGridControl;

            _gridControl.CurrentCellDeactivated += new GridCurrentCellDeactivatedEventHandler(this._gridControl_CurrentCellDeactivated);
            _gridControl.CurrentCellMoving += new GridCurrentCellMovingEventHandler(_gridControl_CurrentCellMoving);
            _gridControl.CurrentCellActivated += new EventHandler(this._gridControl_CurrentCellActivated);
            _gridControl.PrepareViewStyleInfo += new GridPrepareViewStyleInfoEventHandler(_gridControl_PrepareViewStyleInfo);

            //disable default header rendering...
            _gridControl.BaseStylesMap["Header"].StyleInfo.Enabled = false;

            // Row, table and multi-cell selection must stay enabled, because the HTML export reads
            // whole selected rows and columns from the grid's selections.
            _gridControl.AllowSelection = GridSelectionFlags.Row | GridSelectionFlags.Table | GridSelectionFlags.Cell
                | GridSelectionFlags.Multiple | GridSelectionFlags.Shift | GridSelectionFlags.Keyboard | GridSelectionFlags.AlphaBlend;

            // Cell Model für die Spaltenüberschriftenzellen
            _gridControl.CellModels.Add("ColumnHeaderCell", new GridSortColumnHeaderCellModel(_gridControl.Model));
            // Header clicks drive sorting; only left clicks on row 0 with a column index above 0
            // reach SortCol.
            _gridControl.CellClick += new GridCellClickEventHandler(HandleAClick);
            // _readOnly starts from the grid's current ReadOnly and follows it whenever this
            // event fires.
            _readOnly = _gridControl.ReadOnly;
            _gridControl.ReadOnlyChanged += new EventHandler(_gridControl_ReadOnlyChanged);
        }


        #endregion  Constructor

        #region Events

        /// <summary>
        /// Tritt ein wenn sich die ReadOnly Eigenschaft geändert hat.
        /// </summary>
        private void _gridControl_ReadOnlyChanged(object sender, EventArgs e) {
            _readOnly = _gridControl.ReadOnly;
        }

        #endregion

        #region Public

        /// <summary>
        /// Löscht die aktuelle Zeile
        /// </summary>
        /// <remarks>Hebt nicht den Readonly Modus auf!</remarks>
        /// <returns>Return True on Success or False on Failure</returns>
        public bool DeleteRow() {
            // On ReadOnly do nothing
            if (_readOnly) {
                return false;
            }

            // Stays false unless the removal succeeded; exceptions are logged and reported as
            // false rather than rethrown.
            bool webs = false;

            if (_gridControl.CurrentCell != null) {
                int active = _gridControl.CurrentCell.RowIndex;
                // Row 0 is the header row, so only data rows from 1 to RowCount can be removed.
                if (active >= 1 && active <= _gridControl.Data.RowCount) {
                    try {
                        _gridControl.Data.RemoveRows(active, 1);
                        _gridControl.Refresh();
                        webs = true;
                    } catch (Exception se) {
                        DebugLog.WriteLine(se);
                    }
                }
            }
            return webs;
        }
        /// <summary>
        /// fügt eine neue zeile oberhalb der aktuellen Zeile ein.
        /// </summary>
        /// <remarks>Hebt nicht den Readonly Modus auf!</remarks>
        /// <returns>Return the new RowIndex or -1 if failure. New Row will allways be edited.</returns>
        public int InsertNewRow() {
            // On ReadOnly do nothing
            if (_readOnly) {
                return -1;
            }

            int index = -1;

            if (_gridControl.CurrentCell != null) {
                int active = _gridControl.CurrentCell.RowIndex;
                // Only inserts above an existing data row; with no current cell or on the header
                // row nothing happens and -1 is returned.
                if (active >= 1 && active <= _gridControl.Data.RowCount) {
                    try {
                        _gridControl.Data.InsertRows(active, 1);
                        _gridControl.Refresh();
                        // The new row takes index active and pushes the old row down by one;
                        // editing starts in column 1.
                        this.MoveCurrentCellAndEdit(active, 1, GridSetCurrentCellOptions.ScrollInView);
                        index = active;
                    } catch (Exception se) {
                        DebugLog.WriteLine(se);
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Fügt am ende eine neue Zeile ein.
        /// </summary>
        /// <remarks>Hebt nicht den Readonly Modus auf!</remarks>
        /// <returns>Return the new RowIndex or -1 if failure. New Row will allways be edited.</returns>
        public int AddNewRow() {
            // On ReadOnly do nothing
            if (_readOnly) {
                return -1;
            }

            int index = -1;

            try {
                // Inserting at RowCount + 1 appends after the last row, so with 5 rows the new row
                // becomes row 6.
                _gridControl.Data.InsertRows(_gridControl.Data.RowCount + 1, 1);
                _gridControl.Refresh();
                // Read after the insert, so RowCount already includes the new row and equals its
                // index.
                index = _gridControl.Data.RowCount;
                this.MoveCurrentCellAndEdit(index, 1, GridSetCurrentCellOptions.ScrollInView);
            } catch (Exception se) {
                DebugLog.WriteLine(se);
            }

            return index;
        }

        /// <summary>
        /// Verschiebt den Focus eine Zeile nach Unten. Wobei KeineTabstop beachtet wird.
        /// Die Cursorspalte der aktuellen Zelle wird beibehalten
        /// </summary>
        /// <remarks>
        /// Hebt nicht den ReadOnly Modus auf!
        /// Beendet nicht die aktuelle Zeile!
        /// </remarks>
        public void MoveSelectionDown() {
            // On ReadOnly do nothing
            if (_readOnly) {
                return;
            }

            // Assumes a current cell exists; unlike the insert and delete methods there is no null
            // check here.
            int colIndex = _gridControl.CurrentCell.ColIndex;
            bool foundEnabledCell = false;

            // Walks left from the current column until the cell one row below is enabled, so the
            // cursor lands on the nearest enabled column at or left of the current one.
            while (!_gridControl[_gridControl.CurrentCell.RowIndex + 1, colIndex].Enabled) {
                // The flag is set when the walk runs out of columns; despite its name it then
                // means no enabled cell was found and no move happens.
                if (colIndex >= 2 && colIndex <= _gridControl.Data.ColCount) {
                    --colIndex;
                } else {
                    foundEnabledCell = true;
                    break;
                }
            }

            if (foundEnabledCell == false) {
                this.MoveCurrentCellAndEdit(_gridControl.CurrentCell.RowIndex + 1, colIndex,
                    GridSetCurrentCellOptions.ScrollInView);
            }
        }

        /// <summary>
        /// Verschiebt den Focus eine Zeile nach Oben. Wobei KeineTabstop beachtet wird.
        /// Die Cursorspalte der aktuellen Zelle wird beibehalten
        /// </summary>
        /// <remarks>
        /// Hebt nicht den ReadOnly Modus auf!
        /// Beendet nicht die aktuelle Zeile!
        /// </remarks>
        public void MoveSelectionUp() {
            // On ReadOnly do nothing
            if (_readOnly) {
                return;
            }

            int colIndex = _gridControl.CurrentCell.ColIndex;
            bool foundEnabledCell = false;

            // Same leftward search as MoveSelectionDown, but for the row above.
            while (!_gridControl[_gridControl.CurrentCell.RowIndex - 1, colIndex].Enabled) {
                if (colIndex >= 2 && colIndex <= _gridControl.Data.ColCount) {
                    --colIndex;
                } else {
                    foundEnabledCell = true;
                    break;
                }
            }

            if (foundEnabledCell == false) {
                this.MoveCurrentCellAndEdit(_gridControl.CurrentCell.RowIndex - 1, colIndex,
                    GridSetCurrentCellOptions.ScrollInView);
            }
        }

        /// <summary>
        /// Verschiebt die Auswahl auf eine Zelle und kann diese gleich in Edit-Modus versetzen.
        /// </summary>
        /// <param name="yRowIndex">Die Zeile</param>
        /// <param name="yColumnIndex">Die Spalte</param>
        /// <param name="yOption">Die CurserOptions</param>
        /// <remarks>
        /// Hebt nicht den ReadOnly Modus auf!
        /// Beendet nicht die aktuelle Zeile!
        /// </remarks>
        public void MoveCurrentCellAndEdit(int yRowIndex, int yColumnIndex, GridSetCurrentCellOptions yOption) {
            // Verschieben der Zelle
            if (yRowIndex >= 1 && yRowIndex <= _gridControl.RowCount) {
                _gridControl.CurrentCell.MoveTo(yRowIndex, yColumnIndex, yOption);
                _gridControl.Select();
                // In read-only mode the cell is only selected, not put into edit mode.
                if (_readOnly == false) {
                    _gridControl.CurrentCell.BeginEdit();
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Tritt ein wenn die aktuelle Zelle des GridControls deaktiviert wird. 
        /// </summary>
        private void _gridControl_CurrentCellDeactivated(object sender, GridCurrentCellDeactivatedEventArgs e) {
            // Refresh the previous row                 
            if (_gridControl.RefreshCurrentCellBehavior != GridRefreshCurrentCellBehavior.RefreshRow) {
                GridControlBase grid = _gridControl;
                GridCurrentCell curCell = _gridControl.CurrentCell;
                // Skips the refresh only when moving within the same row, which avoids redrawing a
                // row that stays current.
                if (!curCell.IsInMoveTo || curCell.MoveToRowIndex != curCell.MoveFromRowIndex) {
                    grid.RefreshRange(GridRangeInfo.Row(e.RowIndex), GridRangeOptions.MergeAllSpannedCells);
                }
            }
        }

        /// <summary>
        /// Tritt ein wenn die aktuelle Zelle des GridControls bewegt wird.
        /// </summary>
        private void _gridControl_CurrentCellMoving(object sender, GridCurrentCellMovingEventArgs e) {
            // this is needed to refresh the current row marker
            e.Options |= GridSetCurrentCellOptions.ForceRefresh;
        }

        /// <summary>
        /// Tritt ein wenn die aktuelle Zelle des GridControls aktiviert wird.
        /// </summary>
        private void _gridControl_CurrentCellActivated(object sender, EventArgs e) {
            // Refresh the current row
            if (_gridControl.RefreshCurrentCellBehavior != GridRefreshCurrentCellBehavior.RefreshRow) {
                GridControlBase grid = _gridControl;
                GridCurrentCell curCell = _gridControl.CurrentCell;
                // make sure that this _gridControl is really active, otherwiese
                // skip refresh of current row... 
                if (!curCell.IsInMoveTo || curCell.MoveToRowIndex != curCell.MoveFromRowIndex || !curCell.MoveFromActiveState) {
                    grid.RefreshRange(GridRangeInfo.Row(curCell.RowIndex), GridRangeOptions.MergeAllSpannedCells);
                }
            }
        }

        /// <summary>
        /// Tritt ein um der Zelle den Vordergrund bzw. Schrifttyp zuzuweisen.
        /// </summary>
        private void _gridControl_PrepareViewStyleInfo(object sender, GridPrepareViewStyleInfoEventArgs e) {
            GridControlBase grid = _gridControl;
            GridCurrentCell curCell = _gridControl.CurrentCell;
            // make sure cell is not on the header row or column
            if (e.RowIndex > grid.Model.Rows.HeaderCount && e.ColIndex > grid.Model.Cols.HeaderCount &&
                curCell.HasCurrentCellAt(e.RowIndex)) {
                // select the current cell with uncolored bold black text
                e.Style.TextColor = Color.Black;
                e.Style.Font.Bold = true;
            }
        }

        /// <summary>
        /// Sortiert eine Spalte im GridControl
        /// </summary>
        /// <param name="col">die Spalte</param>
        private void SortCol(int col) {
            // On ReadOnly do nothing
            if (_readOnly) {
                return;
            }

            // End the current edit of the cell (if necessary)
            if (_gridControl.CurrentCell.IsEditing) {
                // An open edit is committed first so the edited value takes part in the sort.
                _gridControl.CurrentCell.EndEdit();
            }
            GridStyleInfo style = new GridStyleInfo();
            style.Tag = "";

            int i;
            // clear any old headers that are sorted
            for (i = 1; i <= _gridControl.ColCount; i++) {
                if (i != col && _gridControl[0, i].CellType == "ColumnHeaderCell") {
                    _gridControl[0, i].CellType = "Header";
                    break;
                }
            }
            _gridControl[0, col].CellType = "ColumnHeaderCell";

            // place the appropriate arrow in the column header
            if (_gridControl[0, col].HasTag) {
                if (((ListSortDirection)_gridControl[0, col].Tag) == ListSortDirection.Ascending) {
                    _gridControl[0, col].Tag = ListSortDirection.Descending;
                } else {
                    _gridControl[0, col].Tag = ListSortDirection.Ascending;
                }
            } else {
                _gridControl[0, col].Tag = ListSortDirection.Ascending;
            }

            object o = _gridControl[0, col].Tag;
            // Checked again because a Tag set from elsewhere may not be a ListSortDirection.
            if (o is ListSortDirection) {
                ListSortDirection LsD = (ListSortDirection)o;
                _gridControl.Data.SortByColumn(col, LsD);
                _gridControl.Refresh();
            }
        }

        /// <summary>
        /// Click Event der sortierbaren Spalten zum sortieren.
        /// </summary>
        private void HandleAClick(object sender, GridCellClickEventArgs e) {
            if (e.MouseEventArgs.Button == MouseButtons.Left && e.RowIndex == 0 && e.ColIndex > 0) {
                if (_readOnly == false) {
                    SortCol(e.ColIndex);
                }
            }
        }

        #endregion
    }
}
