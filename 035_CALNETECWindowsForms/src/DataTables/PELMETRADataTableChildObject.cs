/*
 * Gives table-owned objects a back-reference to their table and optionally to a column and row,
 * plus a free-form Tag with typed accessors.
 */
using System;

namespace CALNETEC.Windows.Forms.DataTables
{
    /// <summary>
    /// Base for objects owned by a PELMETRADataTable. The parent links stay null until SetParent is
    /// called.
    /// </summary>
    [Serializable]
    public class PELMETRADataTableChildObject
    {
        private protected PELMETRADataTable _table = null;

        public PELMETRADataTable Table
        {
            get { return _table; }
        }

		/// <summary>
		/// These have no public getters here. Only derived classes in this assembly can read them.
		/// </summary>
		private protected PELMETRADataTableColumn _column = null;
		private protected PELMETRADataTableRow _row = null;

		private protected object _tag = null;
        public object Tag
        {
            get
            {
                return _tag;
            }

            set
            {
                _tag = value;
            }
        }

        /// <summary>
        /// Returns default(T) when Tag is null or holds another type. A boxed int requested as long
        /// yields 0.
        /// </summary>
        public T GetTagAs<T>()
		{
			T xResult = default(T);
			if (Tag is T)
			{
				xResult = (T)Tag;
			}
			return xResult;
		}

		public T GetTagAs<T>(T yDefault)
		{
			T xResult = yDefault;
			if (Tag is T)
			{
				xResult = (T)Tag;
			}
			return xResult;
		}

		public PELMETRADataTableChildObject()
        {
        }

        /// <summary>
        /// All three links are overwritten. Omitting yColumn or yRow resets them to null instead of
        /// keeping earlier values.
        /// </summary>
        public void SetParent(PELMETRADataTable yTable, PELMETRADataTableColumn yColumn = null, PELMETRADataTableRow yRow = null)
		{
            _table = yTable;
            _column = yColumn;
            _row = yRow;
		}
	}
}
