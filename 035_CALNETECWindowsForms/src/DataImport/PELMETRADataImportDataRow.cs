/*
 * Builds an import row from a raw table row and a set of field definitions. CreateFrom takes over
 * the raw row's cells and makes one field per definition. Each field gets its text from the cell
 * at the definition's column index, parsed by the definition's data type, or the definition's
 * typed default when the index is negative. The fields live in a nested name-keyed collection that
 * can also be looked up by raw column index through the definitions.
 * FeedFieldValuesFormattedToNewRow writes the parsed values out as text into a new row of another
 * table, in definition order.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.DataTables;


//***************************************************************************
//**
//**  Model-Block - Field Definitions für Importformular
//**  PELMETRADataImportDataRow
//**
//***************************************************************************

namespace CALNETEC.Windows.Forms.DataImport
{
    /// <summary>
    /// Richtiges Datum aus Rohdaten zusammentragen und richtigen Bezeichner Date/Zeit-Zahl erzeugen
    /// mit Plausibiltätskontrolle
    /// </summary>
    [Serializable()] public class PELMETRADataImportDataRow : PELMETRADataTableRow
    {

        PELMETRADataImportFieldDefinitionCollection _definititions;
        public PELMETRADataImportFieldDefinitionCollection Definititions
        {
            get { return _definititions; }
        }
        /// <summary>
        /// Created on first access of DataFields, so a row built without CreateFrom still has an
        /// empty collection.
        /// </summary>
        PELMETRADataImportDataRow.PELMETRADataImportDataRowFields _dataFields;
        public PELMETRADataImportDataRow.PELMETRADataImportDataRowFields DataFields
        {
            get
            {
                if ((_dataFields == null))
                {
                    _dataFields = new PELMETRADataImportDataRow.PELMETRADataImportDataRowFields(this);
                }
                return _dataFields;
            }
        }

        public PELMETRADataTableRow FeedFieldValuesFormattedToNewRow(PELMETRADataTable yParentDataTable)
        {
            // The new row is added to the target table before any cell is filled.
            PELMETRADataTableRow _tableRow = yParentDataTable.AddNewRow();
            // Cells follow the order of the fields, which is the order of the definitions, not the
            // raw column order; definitions for raw columns 3 and 0 give a cell from column 3
            // first, then one from column 0.
            foreach (PELMETRADataImportFieldData _dataField in DataFields.ToArray())
            {
                // A null value becomes an empty cell so every field keeps its position in the new
                // row.
                _tableRow.AddCellByText(_dataField.FieldValue == null ? "" : _dataField.FieldValue.ToString());
            }
            return _tableRow;
        }

        public static PELMETRADataImportDataRow CreateFrom(PELMETRADataTableRow yRawDataRow, IEnumerable<PELMETRADataImportFieldDefinition> yDefinititions)
        {
            // Wraps the sequence in a definition collection and delegates to the overload below.
            return PELMETRADataImportDataRow.CreateFrom(yRawDataRow, new PELMETRADataImportFieldDefinitionCollection(yDefinititions));
        }

        /// <summary>
        /// Datenfelder erstellen und gleich die Daten aus den Zellen parsen
        /// </summary>
        /// <param name="yRawDataRow"></param>
        /// <param name="yDefinititions"></param>
        /// <returns></returns>
        public static PELMETRADataImportDataRow CreateFrom(PELMETRADataTableRow yRawDataRow, PELMETRADataImportFieldDefinitionCollection yDefinititions)
        {
            PELMETRADataImportDataRow dataRow = new PELMETRADataImportDataRow();
            dataRow._definititions = yDefinititions;
            // The new row takes the raw row's table as parent; the other two arguments are passed
            // as null.
            dataRow.SetParent(yRawDataRow.Table, null, null);
            // The raw row's cells are added so the column indexes in the definitions address the
            // same values.
            dataRow.Cells.AddRange(yRawDataRow.Cells);
            foreach (PELMETRADataImportFieldDefinition definition in dataRow._definititions)
            {
                PELMETRADataImportFieldData _field = new PELMETRADataImportFieldData(definition);
                dataRow.DataFields.Add(_field);
                // A non-negative index maps the field to a raw cell, so ColumnIndex 2 reads the
                // third cell's text; a negative index marks a field with no source column.
                if ((definition.ColumnIndex >= 0))
                {
                    _field.FieldText = dataRow.Cells[(int)definition.ColumnIndex].Text;
                    // FieldText keeps the raw text next to the parsed value.
                    _field.FieldValue = definition.ParseFromStringUsingDataType(_field.FieldText);
                }
                else
                {
                    // Standardwert (kann auch null/Nothing sein)
                    _field.FieldValue = definition.DefaultValueTyped;
                }
            }

            return dataRow;
        }

        [Serializable()] public class PELMETRADataImportDataRowFields
        {
            PELMETRADataImportDataRow _parent;


            /// <summary>
            /// Keyed by name, which the string indexer uses directly.
            /// </summary>
            INamedObjectList<PELMETRADataImportFieldData> _innerList = new INamedObjectList<PELMETRADataImportFieldData>();
            public PELMETRADataImportDataRowFields(PELMETRADataImportDataRow yParent)
        {
                _parent = yParent;
            }

            public PELMETRADataImportFieldData[] ToArray()
            {
                return _innerList.ToArray();
            }

            public int Count
            {
                get { return _innerList.Count; }
            }

            public PELMETRADataImportFieldData Add(PELMETRADataImportFieldData yField)
            {
                _innerList.Add(yField);
                return yField;
            }

            public void Remove(PELMETRADataImportFieldData yField)
            {
                _innerList.Remove(yField);
            }

            public PELMETRADataImportFieldData this[string yColumnName]
            {
                get
                {
                    return _innerList[yColumnName];
                }
            }


            public PELMETRADataImportFieldData this[int yRawDataColumnIndex]
            {
                get
                {
                    // Translates a raw column index into a field name through the parent row's
                    // definitions, so this indexer depends on CreateFrom having set them.
                    var _colName = _parent.Definititions.GetColumnNameByColumnIndex(yRawDataColumnIndex);
                    if ((_colName != string.Empty))
                    {
                        return _innerList[_colName];
                    }
                    else
                    {
                        // An index with no assigned definition gives null instead of a lookup with
                        // an empty name.
                        return null;
                    }
                }
            }

            public INamedObjectList<PELMETRADataImportFieldData> InnerList
            {
                get { return _innerList; }
            }
        }
    }

}
