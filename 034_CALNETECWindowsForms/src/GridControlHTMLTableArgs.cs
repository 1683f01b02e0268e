/*
 * Holds a snapshot of which grid columns and rows the HTML table export uses, how many there are,
 * the grid's full column and row counts, and a default font taken from the grid's font and fore
 * color. RecalcFields derives all of these. It runs in the constructor and again whenever
 * GridControl or OnlySelectedCells is set, so later changes to the grid's selection or size are
 * not picked up until one of those is assigned. The data source maps table column i to
 * SelectedColumns[i] and table row j to SelectedRows[j], and uses GridColumnCount and GridRowCount
 * as bounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.HTML;
using CALNETEC.Windows.Forms.Grid;

namespace CALNETEC.Windows.Forms {
    /// <summary>
    /// Klasst mit den Konfigurationsdaten zur Generierung einer HTML-Tabelle anhand eines Grids.
    /// </summary>
    public class GridControlHTMLTableArgs {
        #region fields

        private GridControl _gridControl;
        /// <summary>
        /// Sorted, distinct grid column indices starting at 1, produced by
        /// GetSelectedColumnIndizes.
        /// </summary>
        private int[] _selectedColumns;
        private int _columnCount;
        /// <summary>
        /// Grid ColCount as it was at the last recalculation, used as the upper bound when the data
        /// source reads a cell.
        /// </summary>
        private int _gridColumnCount;
        private int[] _selectedRows;
        private int _rowCount;
        private int _gridRowCount;
        private HTMLFont _defaultFont;
        /// <summary>
        /// Can be switched on by RecalcFields(true) itself when a whole column or row is found
        /// selected.
        /// </summary>
        private bool _onlySelectedCells;

        #endregion fields

        #region constructor

        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        /// <param name="yControl">Das GridControl welches geplottet werden soll.</param>
        public GridControlHTMLTableArgs(GridControl yControl) {
            _gridControl = yControl;

            // True makes the selection count even though the flag still starts false, so an export
            // built while columns or rows are selected uses just those.
            this.RecalcFields(true);
        }


        #endregion

        #region properties

        /// <summary>
        /// Das GridControl welches geplottet werden soll.
        /// </summary>
        public GridControl GridControl {
            get { return _gridControl; }
            set {
                _gridControl = value;
                // With false, the new grid's selection is read only if OnlySelectedCells is
                // already true; otherwise all of its columns and rows are used.
                this.RecalcFields(false);
            }
        }

        /// <summary>
        /// Die vom User selektieren Spalten.
        /// </summary>
        internal int[] SelectedColumns {
            get { return _selectedColumns; }
        }

        /// <summary>
        /// Die Anzahl der Spalten.
        /// </summary>
        internal int ColumnCount {
            get { return _columnCount; }
        }

        /// <summary>
        /// Die Anzahl der Spalten des Grids.
        /// </summary>
        internal int GridColumnCount {
            get { return _gridColumnCount; }
        }

        /// <summary>
        /// Die vom User selektieren Zeilen.
        /// </summary>
        internal int[] SelectedRows {
            get { return _selectedRows; }
        }

        /// <summary>
        /// Die Anzahl der Zeilen im Monitoring.
        /// </summary>
        internal int RowCount {
            get { return _rowCount; }
        }

        /// <summary>
        /// Die Anzahl der Zeilen im Grid.
        /// </summary>
        internal int GridRowCount {
            get { return _gridRowCount; }
        }

        /// <summary>
        /// Die Standardschrift für HTML-Zellen in einer Tabelle.
        /// </summary>
        public HTMLFont DefaultFont {
            get { return _defaultFont; }
        }

        /// <summary>
        /// Gibt an, ob nur selektierte Zellen berücksichtigt werden sollen.
        /// </summary>
        public bool OnlySelectedCells {
            get { return _onlySelectedCells; }
            set {
                _onlySelectedCells = value;
                // Setting true with nothing selected still yields every column and row, because of
                // the fallback in the index helpers, while the flag stays true.
                this.RecalcFields(false);
            }
        }

        #endregion properties

        #region methods

        private void RecalcFields(bool yCalcOnlySelected) {
            // The two index helpers may set _onlySelectedCells, and _gridControl must be non-null
            // here or every following read throws.
            _selectedColumns = this.GetSelectedColumnIndizes(yCalcOnlySelected);
            _columnCount = _selectedColumns.Length;
            _gridColumnCount = _gridControl.ColCount;
            _selectedRows = this.GetSelectedRowsIndizes(yCalcOnlySelected);
            _rowCount = _selectedRows.Length;
            _gridRowCount = _gridControl.RowCount;

            // Ich verwende die Standardschrift und Farbe aus dem GridControl.
            _defaultFont = new HTMLFont();
            // Only boldness, color and family name are copied; the font size is not.
            _defaultFont.Bold = _gridControl.Font.Bold;
            _defaultFont.Color = _gridControl.ForeColor;
            _defaultFont.FontName = _gridControl.Font.FontFamily.Name;
        }

        private int[] GetSelectedColumnIndizes(bool yCalcOnlySelected) {
            ArrayList cols = new ArrayList();

            if (_onlySelectedCells || yCalcOnlySelected) {
                foreach (GridRangeInfo info in _gridControl.Selections.GetSelectedCols(false, false)) {
                    // Only whole-column ranges count; a plain block of cells adds nothing here.
                    if (info.IsCols) {
                        for (int i = info.Left; i <= info.Right; i++) {
                            // Overlapping ranges such as 2–4 and 3–5 give 2, 3, 4, 5 with no
                            // repeats.
                            if (!cols.Contains(i)) {
                                cols.Add(i);
                            }
                            // The flag flips only when at least one index is collected inside a
                            // column range.
                            if (yCalcOnlySelected) {
                                _onlySelectedCells = true;
                            }
                        }
                    }
                }
            }

            // With no usable selection every column from 1 to ColCount is used, so the array is
            // empty only for a grid with no columns.
            if (cols.Count <= 0) {
                for (int i = 1; i <= _gridControl.ColCount; i++) {
                    cols.Add(i);
                }
            }
            // Ranges arrive in selection order; selecting column 5 and then column 2 gives [2, 5]
            // after sorting.
            cols.Sort();
            return cols.ToArray(typeof(int)) as int[];
        }

        private int[] GetSelectedRowsIndizes(bool yCalcOnlySelected) {
            ArrayList rows = new ArrayList();

            if (_onlySelectedCells || yCalcOnlySelected) {
                foreach (GridRangeInfo info in _gridControl.Selections.GetSelectedRows(false, false)) {
                    // Same rules as for columns: only whole-row ranges count, duplicates are
                    // skipped, the flag is set when rows are found, and the result is sorted.
                    if (info.IsRows) {
                        for (int i = info.Top; i <= info.Bottom; i++) {
                            if (!rows.Contains(i)) {
                                rows.Add(i);
                            }
                            if (yCalcOnlySelected) {
                                _onlySelectedCells = true;
                            }
                        }
                    }
                }
            }

            // Falls back to every row from 1 to RowCount.
            if (rows.Count <= 0) {
                for (int i = 1; i <= _gridControl.RowCount; i++) {
                    rows.Add(i);
                }
            }
            rows.Sort();
            return rows.ToArray(typeof(int)) as int[];
        }

        #endregion methods
    }
}
