/*
 * Turns a forward-only SqlDataReader, which must already be sorted by the group fields, into a
 * tree of GroupedRow objects, one top-level group per Read. Read consumes rows as long as they
 * match the current group's values. The first row that does not match is buffered in _lastRow and
 * seeds the next group on the following call. ApplyGroupDefinition splits each row's columns into
 * those named at the current GroupFieldsDefinition level, which are stored on the group row, and
 * the rest. The rest go into the last subgroup if it matches, or into a new one, recursing through
 * SubGroupDefinition. GroupedRow lookups fall back to parent rows, so a subgroup also sees its
 * ancestors' values.
 */
using CALNETEC.Common.SQL.Universal;
using System;
using System.Collections;
using System.Data.SqlClient;

namespace CALNETEC.Common.SQL.Universal.SqlGroupedReader
{
	public class SqlGroupedReader
	{
		private SqlDataReader _dataReader = null;
		private GroupedRow _currentGroupRow = null;
		/// <summary>
		/// _endOfReader records that the underlying reader is exhausted; _lastRow holds an
		/// already-read row that opened the next group.
		/// </summary>
		private bool _endOfReader = false;
		private Hashtable _lastRow = null;


		public SqlGroupedReader(SqlDataReader yReader)
		{
			_dataReader = yReader;
		}

		// Mit GroupDefinition. Reader muß bzgl. Gruppen vorsortiert sein
		public SqlGroupedReader(SqlDataReader yReader, GroupFieldsDefinition yGroupDefinition)
			: this(yReader)
		{
			_groupDefinition = yGroupDefinition;
		}

		public SqlGroupedReader(SqlDataReader yReader, string[] yGroupFieldNames)
			: this(yReader)
		{
			// Replaces the default definition with a single level holding the given names in
			// order; no subgroup level is set.
			_groupDefinition = new GroupFieldsDefinition();
			foreach (string fieldname in yGroupFieldNames)
			{
				_groupDefinition.AddGroupField(fieldname);
			}
		}

		public GroupedRow CurrentGroupRow
		{
			get { return _currentGroupRow; }
		}

		public bool Read()
		{
			bool result = false;

			// Nothing left: the reader is exhausted and no row was buffered by the previous call.
			if ((_endOfReader) && (_lastRow == null))
			{
				return false;
			}

			if (_lastRow != null)
			{
				// The buffered row starts the new group, so its group values are in place before
				// the loop compares further rows against them.
				_currentGroupRow = new GroupedRow();

				ApplyGroupDefinition(_lastRow, _currentGroupRow, _groupDefinition);
				result = true;

				_lastRow = null;
			}
			else if (_currentGroupRow == null)
			{
				// Reached only on the first call; later calls either resume from a buffered row or
				// have hit the end.
				_currentGroupRow = new GroupedRow();
			}

			bool exit = false;
			while ((!exit) && (_dataReader.Read()))
			{
				Hashtable fieldContents = new Hashtable();
				// Each row is copied into a table keyed by the reader's column names; a repeated
				// column name keeps the last value.
				for (int x = 0; x < _dataReader.FieldCount; x++)
				{
					string fieldname = _dataReader.GetName(x);
					object value = _dataReader.GetValue(x);
					fieldContents[fieldname] = value;
				}

				// Empty only for the very first row of the first group, which is taken without a
				// comparison.
				if (_currentGroupRow.FieldNames.Length != 0)
				{
					if (_currentGroupRow.InThisGroup(fieldContents))
					{
						ApplyGroupDefinition(fieldContents, _currentGroupRow, _groupDefinition);
						result = true;
					}
					else
					{
						// This row belongs to a different group; it is kept for the next Read, and
						// the current group ends here.
						exit = true;
						_lastRow = fieldContents;
						result = true;
					}
				}
				else
				{
					ApplyGroupDefinition(fieldContents, _currentGroupRow, _groupDefinition);
					result = true;
				}
			}

			if (!exit)
			{
				// Reached only when the reader ran out; result is false only if this call read no
				// row and none was buffered.
				_endOfReader = true;
			}

			return result;
		}

		// ruft sich bei mehreren Gruppierungsstufen (Subgroups) rekursiv selbst auf.
		private void ApplyGroupDefinition(Hashtable yFeldInhalte, GroupedRow yGroupedRowToFill,
			GroupFieldsDefinition yGroupDefinition)
		{
			// Splits one row: columns named at this level are stored on yGroupedRowToFill, and all
			// others are passed down.
			Hashtable subGroupValues = new Hashtable();
			string[] feldNames = new string[0];

			if (yGroupDefinition != null)
			{
				feldNames = yGroupDefinition.UpperGroupFieldnames;
			}

			foreach (DictionaryEntry item in yFeldInhalte)
			{
				string columnName = (string) item.Key;
				// Matching ignores case and surrounding spaces in the column name, but the stored
				// key keeps the reader's spelling. With no group fields, every column stays at
				// this level, so rows are grouped only when all their values are equal.
				if ((feldNames.Length == 0) || (Array.IndexOf(feldNames, columnName.Trim().ToUpper()) >= 0))
				{
					yGroupedRowToFill.SetValue(columnName, item.Value);
				}
				else
				{
					subGroupValues[columnName] = item.Value;
				}
			}


			if (subGroupValues.Count > 0)
			{
				if ((yGroupDefinition != null) && (yGroupDefinition.SubGroupDefinition != null))
				{
					bool needNewSubgroup = false;
					if (yGroupDefinition.SubGroupDefinition != null)
					{
						GroupedRow[] subGroups = yGroupedRowToFill.SubGroups;

						if (subGroups.Length > 0)
						{
							GroupedRow jetztigeSubgroup = subGroups[subGroups.Length - 1];
							// Rows arrive sorted, so only the last subgroup can match; an earlier
							// subgroup is never reopened.
							if (jetztigeSubgroup.InThisGroup(subGroupValues))
							{
								ApplyGroupDefinition(subGroupValues, jetztigeSubgroup,
									yGroupDefinition.SubGroupDefinition);
							}
							else
							{
								needNewSubgroup = true;
							}
						}
						else
						{
							needNewSubgroup = true;
						}
					}

					if (needNewSubgroup)
					{
						GroupedRow newRowGroup = new GroupedRow();
						yGroupedRowToFill.AddSubGroup(newRowGroup);

						ApplyGroupDefinition(subGroupValues, newRowGroup, yGroupDefinition.SubGroupDefinition);
					}
				}
				else if (yGroupDefinition != null)
				{
					// Innermost level: the remaining columns of each row become a new subgroup
					// holding all of them, one subgroup per row.
					GroupedRow newRowGroup = new GroupedRow();
					yGroupedRowToFill.AddSubGroup(newRowGroup);

					ApplyGroupDefinition(subGroupValues, newRowGroup, null);
				}
			}
		}



		private GroupFieldsDefinition _groupDefinition = new GroupFieldsDefinition();

		public GroupFieldsDefinition GroupDefinition
		{
			get { return _groupDefinition; }
			// May be set to null; ApplyGroupDefinition then stores every column on the group row
			// and builds no subgroups.
			set { _groupDefinition = value; }
		}
	}


	[Serializable]
	public class GroupFieldsDefinition
	{
		private string[] _groupFields = new string[0];
		public string[] GroupFields
		{
			get { return _groupFields; }
		}


		/// <summary>
		/// Copies into a new array on each call; duplicate names are kept.
		/// </summary>
		public void AddGroupField(string yFieldName)
		{
			ArrayList tempList = new ArrayList();
			tempList.AddRange(_groupFields);
			tempList.Add(yFieldName);
			_groupFields = new string[tempList.Count];
			tempList.CopyTo(_groupFields);
		}

		public void ClearGroupFields()
		{
			_groupFields = new string[0];
		}


		private GroupFieldsDefinition _subGroupDefinition;

		public GroupFieldsDefinition SubGroupDefinition
		{
			get { return _subGroupDefinition; }
			set { _subGroupDefinition = value; }
		}


		public string[] UpperGroupFieldnames
		{
			get
			{
				// Normalised copy used for the case-insensitive matching in SqlGroupedReader.
				string[] result = new string[0];
				if (_groupFields.Length != 0)
				{
					result = new string[_groupFields.Length];
					for (int i = 0; i < _groupFields.Length; i++)
					{
						result[i] = _groupFields[i].Trim().ToUpper();
					}
				}
				return result;
			}
		}
	}

	[Serializable]
	public class GroupedRow
	{
		private Hashtable _fieldValues = new Hashtable();

		public object this[string yFieldName]
		{
			get
			{
				// A field present here wins even if its value is null; otherwise the lookup walks
				// up the parent chain and ends in null.
				if (_fieldValues.ContainsKey(yFieldName))
				{
					return _fieldValues[yFieldName];
				}
				else if (_parent != null)
				{
					return _parent[yFieldName];
				}
				else
				{
					return null;
				}
			}
		}

		internal void SetValue(string yFieldName, object yValue)
		{
			_fieldValues[yFieldName] = yValue;
		}

		public string[] FieldNames
		{
			get
			{
				ArrayList lists = new ArrayList();
				foreach (DictionaryEntry item in _fieldValues)
				{
					lists.Add(item.Key.ToString());
				}

				string[] result = new string[0];
				if (lists.Count > 0)
				{
					result = new string[lists.Count];
					lists.CopyTo(result);
				}
				return result;
			}
		}


		public Hashtable FieldValues
		{
			get { return _fieldValues; }
		}

		private ArrayList _subRowGroups = new ArrayList();

		public GroupedRow[] SubGroups
		{
			get
			{
				// Returns a copy, so changing the array does not change this row's subgroups.
				GroupedRow[] result = new GroupedRow[0];
				if (_subRowGroups.Count > 0)
				{
					result = new GroupedRow[_subRowGroups.Count];
					_subRowGroups.CopyTo(result);
				}

				return result;
			}
		}

		public void ClearSubGroups()
		{
			foreach (GroupedRow row in _subRowGroups)
			{
				// Detached rows no longer fall back to this row for field lookups.
				row._parent = null;
			}
			_subRowGroups.Clear();
		}

		public void AddSubGroup(GroupedRow yRowGroup)
		{
			yRowGroup._parent = this;
			_subRowGroups.Add(yRowGroup);
		}

		private GroupedRow _parent = null;

		public GroupedRow Parent
		{
			get { return _parent; }
		}

		public bool InThisGroup(Hashtable yFieldContents)
		{
			bool result = true;
			bool gotValues = false;
			foreach (DictionaryEntry item in _fieldValues)
			{
				gotValues = true;
				string fieldname = (string) item.Key;
				object value = item.Value;

				// Compares only this row's own fields; a missing incoming field counts as null,
				// and two nulls count as equal.
				object incomingValue = yFieldContents[fieldname];

				if ((incomingValue != null) && (!incomingValue.Equals(value)))
				{
					result = false;
				}
				else if ((value != null) && (!value.Equals(incomingValue)))
				{
					result = false;
				}
			}

			if (!gotValues)
			{
				// A row with no fields matches nothing.
				result = false;
			}

			return result;
		}


		public int FieldCount
		{
			get { return _fieldValues.Count; }
		}


		public string GetFieldName(int yIndex)
		{
			string result = string.Empty;
			int x = -1;
			// The index follows Hashtable enumeration order, not the reader's column order; an
			// out-of-range index gives an empty string.
			foreach (string fieldName in _fieldValues.Keys)
			{
				x++;
				if (x == yIndex)
				{
					result = fieldName;
				}
			}

			return result;
		}
	}
}
