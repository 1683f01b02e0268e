/*
 * Describes grouping by levels. Each level lists column names, and the collection holds the levels
 * by index along with a flag for a non-grouped table. Reading a level past the end appends empty
 * levels, so callers can set columns at any depth. The combined names gather levels 0 up to a
 * given level without duplicates.
 */
using System;
using System.Collections;

namespace CALNETEC.Common.SQL.Universal
{
	[ Serializable ]
	public class UniversalDataTableGroupingInfo
		{
		private string[] _columnNames = new string[0];

		public UniversalDataTableGroupingInfo()
			{
			}

		public string[] ColumnNames
			{
			get
				{
				return _columnNames;
				}
			set
				{
				_columnNames = value;
				}
			}

		public void SetColumnNames(params string[] yColumnNames)
			{
			_columnNames = yColumnNames;
			}
		}

	[ Serializable ]
	public class UniversalDataTableGroupingInfoCollection : CollectionBase
		{
		private bool _generateNonGroupedTable = false;

		public void Add(UniversalDataTableGroupingInfo yGroupInfo)
			{
			List.Add(yGroupInfo);
			}

		public void Remove(int yLevel)
			{
			// An index out of range is ignored and nothing is removed.
			if (yLevel >= 0 && yLevel < this.Count)
				List.RemoveAt(yLevel);
			}

		public void Remove(UniversalDataTableGroupingInfo yGroupInfo)
			{
			if (List.Contains(yGroupInfo))
				List.Remove(yGroupInfo);
			}
		
		public UniversalDataTableGroupingInfo this[int yLevel] 
			{
			get 
				{
				// Reading index 3 when Count is 1 appends three empty levels, so Count becomes 4.
				while (yLevel > (Count - 1))
					List.Add(new UniversalDataTableGroupingInfo());

				return List[yLevel] as UniversalDataTableGroupingInfo;
				}
			}

		public string[] GetCombinedGroupingColumnNamesTillLevel(int yLevel)
			{
			ArrayList colNames = new ArrayList();

			// For levels {A,B} and {B,C}, level 1 gives A, B, C; levels past Count are skipped.
			for (int i = 0; i <= yLevel && i < Count; i++)
				{
				foreach (string columnName in (List[i] as UniversalDataTableGroupingInfo).ColumnNames)
					if (!colNames.Contains(columnName))
						colNames.Add(columnName);
				}

			return colNames.ToArray(typeof(string)) as string[];
			}

		public void SetCount(int yCount)
			{
			// Trims levels from the end first, then pads with empty levels until Count equals
			// yCount.
			while (List.Count > yCount)
				List.RemoveAt(List.Count - 1);

			while (List.Count < yCount)
				this.Add(new UniversalDataTableGroupingInfo());
			}

		#region Public Properties

		public bool GenerateNonGroupedTable 
			{
			get 
				{
				return _generateNonGroupedTable;
				}
			set 
				{
				_generateNonGroupedTable = value;
				}
			}
		#endregion
		}
	}
