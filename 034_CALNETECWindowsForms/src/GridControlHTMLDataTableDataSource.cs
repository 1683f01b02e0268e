using System.Collections;

using CALNETEC.HTML;

namespace CALNETEC.Windows.Forms {
    /// <summary>
    /// Konkrete Implementierung der Grid-Mediation.
    /// </summary>
    public class GridControlHTMLDataTableDataSource : CALNETEC.HTML.Data.HTMLDataTableDataSource {
        #region fields

        private GridControlHTMLTableArgs _args;

        #endregion fields

        #region constructor
        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        /// <param name="yArgs">Die Konfigurationsobjekt.</param>
        public GridControlHTMLDataTableDataSource(GridControlHTMLTableArgs yArgs) {
            _args = yArgs;
        }
        #endregion

        #region overrides

        /// <summary>
        /// Gibt die Spaltennamen zurück.
        /// </summary>
        /// <returns>Die Spaltennamen als string array.</returns>
        public override string[] GetColumnNames() {
            string[] result;
            ArrayList names = new ArrayList();

            // Header texts come from grid row 0 for each exported column, in the same order as
            // SelectedColumns.
            for (int i = 0; i < _args.SelectedColumns.Length; i++) {
                int gridColumnIndex = _args.SelectedColumns[i];
                string value = _args.GridControl[0, gridColumnIndex].Text.Trim();
                names.Add(value);
            }
            result = names.ToArray(typeof(string)) as string[];
            return result;
        }

        /// <summary>
        /// Gibt die Schriftart der Zelle zurück.
        /// </summary>
        /// <param name="yRow">Die Zeilen Nummer.</param>
        /// <param name="yColumn">Die Spalten Nummer.</param>
        public override HTMLFont GetFont(int yRow, int yColumn) {
            int rowIndex = 0;
            int columnIndex = 0;

            // yRow and yColumn are positions in the exported table, mapped here to grid indexes;
            // out-of-range positions leave index 0, which falls through to the defaults below.
            if (yColumn >= 0 && yColumn < _args.ColumnCount) {
                // get index for the grid column because of rownames.
                columnIndex = _args.SelectedColumns[yColumn];
            }

            if (yRow >= 0 && yRow < _args.RowCount) {
                rowIndex = _args.SelectedRows[yRow];
            }

            // Ich verwende die Standardschrift und Farbe aus dem GridControl.
            HTMLFont result = _args.DefaultFont.Clone() as HTMLFont;

            // Index 0 is the header row or column, so only data cells pass; others keep the grid's
            // default font.
            if (columnIndex >= 1 && columnIndex <= _args.GridColumnCount && rowIndex >= 1 && rowIndex <= _args.GridRowCount) {
                CALNETEC.Windows.Forms.Grid.GridStyleInfo style = _args.GridControl[rowIndex, columnIndex];

                if (style.Font != null) {
                    // Only attributes explicitly set on the cell override the default; unset ones
                    // keep the grid's font values.
                    if (style.Font.HasBold) {
                        result.Bold = style.Font.Bold;
                    }

                    if (style.Font.HasFacename) {
                        result.FontName = style.Font.Facename;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gibt die Ausrichtung der Zelle zurück.
        /// </summary>
        /// <param name="yRow">Die Zeilen Nummer.</param>
        /// <param name="yColumn">Die Spalten Nummer.</param>
        public override HTMLAlignment GetAlignment(int yRow, int yColumn) {
            int rowIndex = 0;
            int columnIndex = 0;

            if (yColumn >= 0 && yColumn < _args.ColumnCount) {
                // get index for the grid column because of rownames.
                columnIndex = _args.SelectedColumns[yColumn];
            }

            if (yRow >= 0 && yRow < _args.RowCount) {
                rowIndex = _args.SelectedRows[yRow];
            }

            // Left is also the result for unmapped cells and for any alignment other than left,
            // right or center.
            HTMLAlignment result = HTMLAlignment.left;
            if (columnIndex >= 1 && columnIndex <= _args.GridColumnCount && rowIndex >= 1 && rowIndex <= _args.GridRowCount) {
                switch (_args.GridControl[rowIndex, columnIndex].HorizontalAlignment) {
                    case CALNETEC.Windows.Forms.Grid.GridHorizontalAlignment.Left:
                        result = HTMLAlignment.left;
                        break;
                    case CALNETEC.Windows.Forms.Grid.GridHorizontalAlignment.Right:
                        result = HTMLAlignment.right;
                        break;
                    case CALNETEC.Windows.Forms.Grid.GridHorizontalAlignment.Center:
                        result = HTMLAlignment.center;
                        break;
                    default:
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Gibt die Anzahl der Zeilen zurück.
        /// </summary>
        public override int GetRowCount() {
            return _args.RowCount;
        }

        /// <summary>
        /// Gibt den Wert der Zelle zurück.
        /// </summary>
        /// <param name="yRow">Die Zeilen Nummer.</param>
        /// <param name="yColumn">Die Spalten Nummer.</param>
        public override string GetValue(int yRow, int yColumn) {
            string result = "";
            int rowIndex = 0;
            int columnIndex = 0;
            HTMLFont font;

            if (yColumn >= 0 && yColumn < _args.ColumnCount) {
                // get index for the grid column because of rownames.
                columnIndex = _args.SelectedColumns[yColumn];
            }

            if (yRow >= 0 && yRow < _args.RowCount) {
                rowIndex = _args.SelectedRows[yRow];
            }

            // Ich verwende die Standardschrift und Farbe aus dem GridControl.
            font = _args.DefaultFont.Clone() as HTMLFont;

            // FormattedText gives the value as shown in the grid; unmapped positions return an
            // empty string.
            if (columnIndex >= 1 && columnIndex <= _args.GridColumnCount && rowIndex >= 1 && rowIndex <= _args.GridRowCount) {
                result = _args.GridControl[rowIndex, columnIndex].FormattedText;
            }

            return result;
        }
        #endregion overrides
    }
}
