/*
 * A table whose list storage is another table. New data holders come from that table and are then
 * made to match this view's filter pairs.
 */
using System.Collections;

namespace CALNETEC.Common.SQL.Universal
{
	public class UniversalDataTableFilteredView : UniversalDataTable
		{
		UniversalDataTable _basedTable;

		public UniversalDataTableFilteredView(UniversalDataTable yUniversalDataTable)
			{
			_basedTable = yUniversalDataTable;
			}

		protected override IList InternalArrayList => _basedTable;

		public override UniversalDataHolderBase NewUniversalDataHolder()
			{
			UniversalDataHolderBase dataHolder = _basedTable.NewUniversalDataHolder();

			FilterMatchPairs.MakeMatching(dataHolder);

			return dataHolder;
			}
		}
	}
