using System;
using System.Collections.Generic;

namespace CALNETEC.Common.SQL.Universal
{
    /// <summary>
    /// ServerSide-TransportTable: Die Datenzeilen werden als Wertearrays in Spaltenreihenfolge
    /// transportiert, die DataHolder entstehen erst beim Empfänger aus der CloneTemplate.
    /// </summary>
    [Serializable]
    public class UniversalDataHolderTransportTable<T> : ITransportTable where T : UniversalDataHolderBase
    {
        private T _cloneTemplate;
        private List<object[]> _rows = new List<object[]>();

        public UniversalDataHolderTransportTable(T yCloneTemplate)
        {
            _cloneTemplate = yCloneTemplate;
        }

        /// <summary>
        /// Vorlage für die Abfrage und für die DataHolder beim Empfänger
        /// </summary>
        public T CloneTemplate
        {
            get { return _cloneTemplate; }
        }

        /// <summary>
        /// Die empfangenen Datenzeilen
        /// </summary>
        public IList<object[]> Rows
        {
            get { return _rows.AsReadOnly(); }
        }

        /// <summary>
        /// Füllt Daten-Zeile
        /// </summary>
        public void AddData(object[] yData)
        {
            _rows.Add(yData);
        }
    }
}
