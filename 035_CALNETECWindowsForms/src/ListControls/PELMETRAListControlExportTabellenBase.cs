using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CALNETEC.Common;

using CALNETEC.Windows.Forms.ListViews;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ListControls
{
    /// <summary>
    /// Hilfsklasse, um eine exportierbare Datenzeile zu vereinheitlichen - vor allem hinsichtlich der
    /// Gleichheitsaspekte, wenn die distinkten Werte ermittelt werden sollen
    /// </summary>
    public class PELMETRAListControlExportZeile
    {
        private string[] _data;

        /// <summary>
        /// The array is kept by reference, not copied, so changing it after construction changes
        /// both equality and hash code of the row.
        /// </summary>
        internal PELMETRAListControlExportZeile(string[] data)
        {
            _data = data;
        }

        /// <summary>
        /// Datenfelder dieser Zeile holen
        /// </summary>
        public string[] Data
        {
            get { return _data; }
        }

        public override bool Equals(object obj)
        {
            // Two rows with null data count as equal only through the reference check; null
            // against a non-null array is unequal.
            return obj is PELMETRAListControlExportZeile other &&
                   (_data == other._data || (_data != null && other._data != null && _data.SequenceEqual(other._data)));
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Order-sensitive hash, e.g. ["a","b"] and ["b","a"] normally hash differently; a
                // null field adds 0, matching SequenceEqual treating two nulls as equal.
                int hash = 17;
                if (_data != null)
                {
                    foreach (string s in _data)
                        hash = hash * 31 + (s?.GetHashCode() ?? 0);
                }
                return hash;
            }
        }
    }

    /// <summary>
    /// Hilfsklasse, um PELMETRAList-Controls auf generische Art in exportierbare Datenzeilen umwandeln zu können.
    /// 
    /// Die Parameter (Spalten, nur selektierte Zeilen, distinkte Zeilen) werden bei der Erzeugung der Instanz
    /// übergeben.
    /// 
    /// Um Memory-Bedarf zu beschränken bei großen Listen, werden die Zeilen nicht in einer referenzierten
    /// Liste gespeichert, sondern bei jeder Enumeration neu aus dem Control generiert.
    /// </summary>
    public class PELMETRAListControlExportTabelle : MarshalByRefWithLifetimeManagement
    {
        /// <summary>
        /// Used as a set of rows already seen (values are always null); shared by CountZeilen and
        /// GetZeilen, so running both at once would mix their results.
        /// </summary>
        private Hashtable _htDistinctDaten = new Hashtable();
        private PELMETRAListViewColumnHeader[] _columnsToExport;
        private string _tabellenName = "";
        private PELMETRAListControl _listControl;
        private bool _onlySelected;
        private bool _distinct;

        #region Internal C'tor

        internal PELMETRAListControlExportTabelle(string yTabellenName, PELMETRAListControl yListControl, PELMETRAListViewColumnHeader[] yColumnsToExport, bool yOnlySelected, bool yDistinct)
        {
            _tabellenName = yTabellenName;
            _listControl = yListControl;
            _columnsToExport = yColumnsToExport;
            _onlySelected = yOnlySelected;
            _distinct = yDistinct;
        }

        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
            _listControl = null;
            _htDistinctDaten.Clear();
            _columnsToExport = null;
        }

        #endregion
        
        /// <summary>
        /// Anzahl der Datenzeilen ermitteln - berücksichtigt Selektions- und Distinctinformationen
        /// </summary>
        public long CountZeilen()
        {
            long count = 0;
            // Cleared on every call so a count never skips rows remembered by an earlier count or
            // enumeration.
            _htDistinctDaten.Clear();
            var listViewItems = _listControl.PELMETRAGetItems<PELMETRAListViewItem>();
            for (int i = 0; i < listViewItems.Length; i++)
            {
                PELMETRAListViewItem lvi = listViewItems[i];
                if (TakeZeile(lvi))
                {
                    if (_distinct)
                    {
                        // Field text is taken from the subitem at the column's effective index, so
                        // the fields follow the order of the exported columns rather than the
                        // display order.
                        PELMETRAListControlExportZeile zeile = new PELMETRAListControlExportZeile(_columnsToExport.Select(ch => lvi.SubItems[ch.ColumnHeaderEffective.Index].Text).ToArray());
                        if (!_htDistinctDaten.ContainsKey(zeile))
                        {
                            _htDistinctDaten[zeile] = null;
                            count++;
                        }
                    }
                    else
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Prüft, ob das PELMETRAListViewItem exportiert werden soll (nur selektierte Zeilen, falls gefordert)
        /// </summary>
        private bool TakeZeile(PELMETRAListViewItem yLVI)
        {
            return !_onlySelected || yLVI.Selected;
        }

        /// <summary>
        /// Enumeriert die einzelnen Datenzeilen, die aus dem PELMETRAListControl extrahiert werden.
        /// Berücksichtigt werden ggf. nur selektierte Zeilen und ggf. nur distinkte Zeilen.
        /// </summary>
        public IEnumerable<PELMETRAListControlExportZeile> GetZeilen()
        {
            _htDistinctDaten.Clear();
            // Items are fetched again on each enumeration, so rows added or changed in the control
            // between CountZeilen and GetZeilen can make the count and the written rows differ.
            var listViewItems = _listControl.PELMETRAGetItems<PELMETRAListViewItem>();
            for (int i = 0; i < listViewItems.Length; i++)
            {
                PELMETRAListViewItem lvi = listViewItems[i];
                if (TakeZeile(lvi))
                {
                    // Built for every taken row, even duplicates, because the distinct check needs
                    // the full field values.
                    PELMETRAListControlExportZeile zeile = new PELMETRAListControlExportZeile(_columnsToExport.Select(ch => lvi.SubItems[ch.ColumnHeaderEffective.Index].Text).ToArray());
                    if (_distinct)
                    {
                        if (!_htDistinctDaten.ContainsKey(zeile))
                        {
                            _htDistinctDaten[zeile] = null;
                            yield return zeile;
                        }
                    }
                    else
                    {
                        yield return zeile;
                    }
                }
            }
        }

        private int[] _colMaxLengths;

        /// <summary>
        /// Ermittelt die Längen der einzelnen Spalten, die man für fixe Spaltenbreiten braucht
        /// </summary>
        public void CalculateColMaxLengths(bool yWithColumnNames)
        {
            // Starts at 0 per column, so an all-empty column with no header gets width 0 and is
            // padded with nothing.
            int[] colMaxLengths = new int[_columnsToExport.Length];            
            if (yWithColumnNames)
            {
                for (int i = 0; i < _columnsToExport.Length; i++)
                {
                    if (_columnsToExport[i].Text.Length > colMaxLengths[i])
                        colMaxLengths[i] = _columnsToExport[i].Text.Length;
                }
            }
            // Walks every row once more just for widths, so a fixed-width export reads the control
            // twice.
            foreach (var zeile in GetZeilen())
            {
                for (int i = 0; i < _columnsToExport.Length; i++)
                {
                    // Widths count characters before line breaks are replaced, so a field whose
                    // text contains the writer's newline measures longer than it is written.
                    if (zeile.Data[i].Length > colMaxLengths[i])
                        colMaxLengths[i] = zeile.Data[i].Length;
                }
            }
            // Assigned only at the end, so ColMaxLengths keeps the previous values if a row throws
            // on the way.
            _colMaxLengths = colMaxLengths;
        }

        /// <summary>
        /// Die max-Spaltenbreiten enthalten die Werte von CalculateColMaxLengths
        /// seit der letzten Ausführung dieser Methode.
        /// </summary>
        public int[] ColMaxLengths
        {
            get { return _colMaxLengths; }
        }

        /// <summary>
        /// Liste der zu exportierenden Header-Spalten
        /// </summary>
        public PELMETRAListViewColumnHeader[] ColumnsToExport
        { 
            get { return _columnsToExport; }
        }

        /// <summary>
        /// Erstellt eine Zeile aus den Header-Texten der zu exportierenden Spalten, z.B. für die Überschrifts-Zeile.
        /// </summary>
        public PELMETRAListControlExportZeile CreateFakedZeileWithColumnHeaderText()
        {
            // Marked as faked because it is not a data row; it never enters the distinct set and
            // so cannot hide a data row with the same texts.
            return new PELMETRAListControlExportZeile(ColumnsToExport.Select(c => c.Text).ToArray());
        }

        /// <summary>
        /// Der Name der Tabelle, wird für Exporte in z.B. Excel-2003-XML benötigt.
        /// </summary>
        public string TabellenName 
        { 
            get { return _tabellenName; }
            set { _tabellenName = value; } 
        }
    }
}
