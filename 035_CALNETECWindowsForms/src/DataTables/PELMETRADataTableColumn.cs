/*
 * Describes one table column by name, caption and description, plus a tag kept in the base object.
 * The name is what the table's name lookups match against.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DataTables;
using System;

namespace CALNETEC.Windows.Forms.DataTables
{
    [Serializable]
    public class PELMETRADataTableColumn : PELMETRADataTableChildObject, INamedObject
    {
        /// <summary>
        /// Computed from the parent table on each read rather than stored, so it follows the
        /// column's current position in the list; the column needs a parent table first.
        /// </summary>
        public Int32 ColumnIndex
        {
            get
            {
                return Table.GetColumnIndex(this);
            }
        }

        string _name = "";
        string _caption = "";
        string _description = "";

        public PELMETRADataTableColumn()
        {
        }

        public PELMETRADataTableColumn(String yName, String yCaption, String yDescription, object yTag = null)
        {
            _name = yName;
            _caption = yCaption;
            _description = yDescription;
            _tag = yTag;
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Caption
        {
            get
            {
                return _caption;
            }
            set
            {
                _caption = value;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }
    }
}
