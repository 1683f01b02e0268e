using CALNETEC.Common.Exceptions;
using System;
using System.Collections;
using System.Data;

namespace CALNETEC.Common.SQL.Universal
{
    /// <summary>
    /// Ein benannter Satz von <see cref="UniversalDataTable"/>s, der seine Daten in ein
    /// <see cref="DataSet"/> übertragen kann.
    /// </summary>
    [Serializable]
    public class UniversalDataSet : IEnumerable
    {
        private Guid _dataSetID = Guid.NewGuid();
        private string _name;
        private UniversalDataTableCollection _tables = new UniversalDataTableCollection();

        public UniversalDataSet(string yName)
        {
            _name = yName;
        }

        public Guid DataSetID
        {
            get { return _dataSetID; }
        }

        public string Name
        {
            get { return _name; }
        }

        public UniversalDataTableCollection Tables
        {
            get { return _tables; }
        }

        /// <summary>
        /// Liefert die enthaltenen <see cref="UniversalDataTable"/>s.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _tables.GetEnumerator();
        }

        /// <summary>
        /// Überträgt alle Tabellen in das Ziel-DataSet: je Tabelle eine DataTable gleichen Namens,
        /// je Feld der DataHolder eine Spalte. Fehlende Tabellen und Spalten werden im Ziel angelegt.
        /// </summary>
        /// <returns>false, wenn ein Fehler aufgetreten ist (dieser steht im Listener)</returns>
        public bool MergeTo(DataSet yTarget, ExceptionListener yListener)
        {
            bool retVal = false;
            try
            {
                DataSet source = new DataSet(_name);
                foreach (UniversalDataTable udt in _tables)
                {
                    DataTable table = new DataTable(udt.Name);
                    foreach (UniversalDataHolderBase dataHolder in udt)
                    {
                        foreach (string fieldName in dataHolder.GetNames())
                        {
                            if (!table.Columns.Contains(fieldName))
                                table.Columns.Add(fieldName, typeof(object));
                        }
                        DataRow row = table.NewRow();
                        foreach (string fieldName in dataHolder.GetNames())
                        {
                            row[fieldName] = dataHolder[fieldName] ?? DBNull.Value;
                        }
                        table.Rows.Add(row);
                    }
                    source.Tables.Add(table);
                }
                yTarget.Merge(source, false, MissingSchemaAction.Add);
                retVal = true;
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return retVal;
        }
    }
}
