/*
 * Turns parsed transfer settings into a runtime tree: one table entry per table, holding relation
 * entries that describe the parent-to-child field links. A table entry is built from a settings
 * table and creates its relations, passing itself in as their parent. Each relation later finds
 * its child table by name through the owning table's definition. The settings table's Type decides
 * whether the table's rows are exported or treated as fixed data.
 */
using System;
using System.Collections;
using CALNETEC.DataTransfer.XML.Settings;

namespace CALNETEC.DataTransfer.Transfer
{
    #region EDTTransferTableEntry

    [Serializable]
    public class EDTTransferTableEntry
    {

        private EDTTransferDefinition _parent;
        private EDTTransferRelationEntry[] _relations;

        private bool _fixData = false;

        private string _name = "";
        private string _lastChangedFieldName = "";
        private bool _exportData = true;

        /// <summary>
        /// Copies the name, the last-changed field name and the relations out of the settings. The
        /// Type flags are evaluated after the relations are built.
        /// </summary>
        internal EDTTransferTableEntry(EDTTransferDefinition yParent, EDTTransferTableClass ySettingsTable, string yName)
        {
            this._parent = yParent;

            this._name = yName;
            this._lastChangedFieldName = ySettingsTable.LastChangedFieldName;

            ArrayList yTmpList;

            yTmpList = new ArrayList();
            foreach (EDTDefinitionRelationEltClass yItem in ySettingsTable.RelationListe)
            {
                EDTTransferRelationEntry yTmpTransferRelationEntry = new EDTTransferRelationEntry(this, yItem);
                yTmpList.Add(yTmpTransferRelationEntry);
            }
            // The ArrayList is copied into a typed array in settings order, with one relation
            // entry for each RelationListe item.
            this._relations = yTmpList.ToArray(typeof(EDTTransferRelationEntry)) as EDTTransferRelationEntry[];

            // Both checks compare the same Type value, so at most one of them applies. Any other
            // type keeps the defaults, export true and fixed-data false.
            if (ySettingsTable.Type == EDTTransferTableTypeType.OnlyRelations)
            { this._exportData = false; }
            if (ySettingsTable.Type == EDTTransferTableTypeType.FixData)
            { this._fixData = true; }
        }

        public EDTTransferDefinition Parent
        { get { return this._parent; } }

        public string Name
        { get { return this._name; } }

        public string LastChangedFieldName
        { get { return this._lastChangedFieldName; } }

        public EDTTransferRelationEntry[] Relations
        { get { return this._relations; } }

        public bool FixData
        { get { return this._fixData; } }

        public bool ExportData
        { get { return this._exportData; } }
    }
    #endregion


    #region EDTTransferRelationEntry

    [Serializable]
    public class EDTTransferRelationEntry
    {

        private EDTTransferTableEntry _parentTable;
        private EDTTransferTableEntry _childTableEntry;
        private string[] _parentTableFieldNames = new string[0];
        private string[] _childTableFieldNames = new string[0];
        private string _childTableName = "";


        /// <summary>
        /// Parent and child key field names are collected from the settings into two separate
        /// arrays. The child table is stored only as a name and resolved later.
        /// </summary>
        public EDTTransferRelationEntry(EDTTransferTableEntry yParent, EDTDefinitionRelationEltClass ySettingsRel)
        {
            this._parentTable = yParent;

            ArrayList yTmpList;

            yTmpList = new ArrayList();
            foreach (ParentTableFieldNameInstantClass yItem in ySettingsRel.ParentTableFieldNameListe)
            {
                // Empty entries are skipped, so this array can be shorter than
                // ParentTableFieldNameListe. The same filter is applied to the child field names
                // below.
                if (yItem.Inhalt != "") yTmpList.Add(yItem.Inhalt);
            }
            this._parentTableFieldNames = yTmpList.ToArray(typeof(string)) as string[];

            yTmpList = new ArrayList();
            foreach (ChildTableFieldNameInstantClass yItem in ySettingsRel.ChildTableFieldNameListe)
            {
                if (yItem.Inhalt != "") yTmpList.Add(yItem.Inhalt);
            }
            this._childTableFieldNames = yTmpList.ToArray(typeof(string)) as string[];

            this._childTableName = ySettingsRel.TableName;
        }

        public string[] ParentTableFieldNames
        { get { return this._parentTableFieldNames; } }

        public string[] ChildTableFieldNames
        { get { return this._childTableFieldNames; } }

        public EDTTransferTableEntry ChildTableEntry
        {
            get
            {
                // The child table is looked up through the owning definition on first read and
                // cached. If GetTable returns null, the cache stays null and the lookup runs again
                // on the next read.
                if (this._childTableEntry == null)
                {
                    this._childTableEntry = this._parentTable.Parent.GetTable(this._childTableName);
                }
                return this._childTableEntry;
            }
        }

        public string ChildTableName { get { return this._childTableName; } }
    }
    #endregion
}
