using System;
using System.Collections;
using CALNETEC.Common.SQL.Universal.QueryDef;
using CALNETEC.DataTransfer.XML.Settings;

namespace CALNETEC.DataTransfer.Transfer
{
    #region EDTTransferDefinition

    /// <summary>
    /// The tables of a transfer, built from the settings' EDTDefinition, and the query of each main
    /// table. An export starts at the main tables and follows the relations of each table.
    /// </summary>
    [Serializable]
    public class EDTTransferDefinition
    {
        private Hashtable _htTablesByUpperName = new Hashtable();
        private Hashtable _htMainTableQueryDefsByUpperName = new Hashtable();
        private EDTTransferTableEntry[] _mainTableEntries;

        public EDTTransferDefinition(EDTDefinitionInstantClass ySettings)
        {
            foreach (EDTTransferTableClass yItem in ySettings.TableListe)
            {
                this._htTablesByUpperName[yItem.Name.ToUpper()] = new EDTTransferTableEntry(this, yItem, yItem.Name);
            }

            ArrayList yTmpList = new ArrayList();
            foreach (MainTableNameInstantClass yItem in ySettings.MainTableNameListe)
            {
                // A main table without its own table entry is exported with the default settings:
                // its data, no relations.
                EDTTransferTableEntry yEntry = GetTable(yItem.Inhalt);
                if (yEntry == null)
                {
                    yEntry = new EDTTransferTableEntry(this, new EDTTransferTableClass(), yItem.Inhalt);
                    this._htTablesByUpperName[yItem.Inhalt.ToUpper()] = yEntry;
                }
                yTmpList.Add(yEntry);
            }
            this._mainTableEntries = yTmpList.ToArray(typeof(EDTTransferTableEntry)) as EDTTransferTableEntry[];
        }

        /// <summary>
        /// The main tables in the order of the settings.
        /// </summary>
        public EDTTransferTableEntry[] MainTableEntries
        { get { return this._mainTableEntries; } }

        /// <summary>
        /// The table with the name (case is ignored), null when the definition has none.
        /// </summary>
        public EDTTransferTableEntry GetTable(string yName)
        {
            return this._htTablesByUpperName[yName.ToUpper()] as EDTTransferTableEntry;
        }

        /// <summary>
        /// The query that selects the rows of the main table, null while none was set.
        /// </summary>
        public UniversalManagerQueryDef GetMainTableQueryDef(string yMainTableName)
        {
            return this._htMainTableQueryDefsByUpperName[yMainTableName.ToUpper()] as UniversalManagerQueryDef;
        }

        public void SetMainTableQueryDef(string yMainTableName, UniversalManagerQueryDef yQueryDef)
        {
            this._htMainTableQueryDefsByUpperName[yMainTableName.ToUpper()] = yQueryDef;
        }
    }
    #endregion
}
