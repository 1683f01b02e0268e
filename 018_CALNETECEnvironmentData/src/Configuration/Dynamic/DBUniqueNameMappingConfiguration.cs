/*
 * Maps database aliases to database unique names, with a per-alias flag recorded under
 * "NeedsFixData". The three values live in parallel numbered settings, "AliasNames/NameN",
 * "DBUniqueNames/NameN" and "NeedsFixData/NameN", sharing the index N, and "DBAliasMappingCount"
 * holds how many are in use. Each lookup first finds the alias's index with a trimmed,
 * case-insensitive search, then reads or writes the matching slots. Removing a mapping shifts
 * later entries down one place so the indexes stay contiguous.
 */
using System;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
    public class DBUniqueNameMappingConfiguration : DynamicConfigurationBase
	{
		public DBUniqueNameMappingConfiguration(DynamicConfigurationBase yParentConfig,string yName)
			:base(yParentConfig,yName)
		{
		}



		#region IDynamicConfiguration Members

		public override void InitializeChildMembers()
		{
		}

		public override void InitDefaultSettings()
		{
		}
		
		public override void RemoveSettings()
		{
			this.ClearAliasDBUniqueMappings();
		}

		#endregion

		#region private access
		public int DBAliasMappingCount
		{
			get
			{
				return (int)this["DBAliasMappingCount",0];
			}
		}
		
		/// <summary>
		/// An unknown alias yields an empty string.
		/// </summary>
		public string GetDBUniqueNameFromAlias(string yAlias)
		{
			int index = GetIndexFromAlias(yAlias);
			
			string ret=string.Empty;

			if(index >= 0)
			{
				ret = GetDBUniqueNameFromIndex(index);
			}
			return ret;
		}

		/// <summary>
		/// An unknown alias reports true, as does a slot whose flag is missing.
		/// </summary>
		public bool NeedsAliasFixData(string yAlias)
		{
			int index = GetIndexFromAlias(yAlias);
			
			bool ret=true;

			if(index >= 0)
			{
				ret = GetNeedsFixDataFromIndex(index);
			}
			return ret;
		}

		public void ClearAliasDBUniqueMappings()
		{
			// Removes all three keys for each slot below the count, then the count itself, so
			// later reads see 0 mappings.
			int max = this.DBAliasMappingCount;

			for(int i=0;i<max;i++)
			{
				RemoveSetting("AliasNames/Name"+i.ToString());
				RemoveSetting("DBUniqueNames/Name"+i.ToString());
				RemoveSetting("NeedsFixData/Name"+i.ToString());
			}

			RemoveSetting("DBAliasMappingCount");
		}

		/// <summary>
		/// An existing alias keeps its index and stored spelling; only its unique name and flag are
		/// replaced. A new alias goes into the slot at the old count, after the count has been
		/// raised.
		/// </summary>
		public void SetNewAliasDBUniqueMapping(string yAlias,string yDBUniqueName,bool yNeedsFixData)
		{
			int index = GetIndexFromAlias(yAlias);

			if(index >= 0)
			{
				SetDBUniqueNameAtIndex(index,yDBUniqueName);
				SetNeedsFixDataAtIndex(index,yNeedsFixData);
			}
			else
			{
				int newCount = DBAliasMappingCount+1;
				SetDBAliasMappingCount(newCount);
				SetAliasAtIndex(newCount-1,yAlias);
				SetDBUniqueNameAtIndex(newCount-1,yDBUniqueName);
				SetNeedsFixDataAtIndex(newCount-1,yNeedsFixData);
			}		
		}

		public string [] DBAliasNames
		{
			get
			{
				int count = this.DBAliasMappingCount;
				if(count>0)
				{
					string [] ret = new string[count];
					
					// Missing slots read as empty strings.
					for(int i=0;i<count;i++)
					{
						string sName = "AliasNames/Name"+i.ToString();

						string currentAlias = (string)this[sName,string.Empty];

						ret[i] = currentAlias;
					}

					return ret;
				}

				return new string[0];
			}
		}

		public void ClearAliasDBUniqueMapping(string yAliasName)
		{
			int index = GetIndexFromAlias(yAliasName);

			if(index>=0)
			{
				RemoveAliasAtIndex(index);
			}
		}

		/// <summary>
		/// Returns false and changes nothing when the old alias is not found.
		/// </summary>
		public bool RenameAliasDbName(string yOldName,string yNewAliasName)
		{
			bool ret = true;
			int index = this.GetIndexFromAlias(yOldName);
			if(index >= 0)
			{
				this.SetAliasAtIndex(index,yNewAliasName);
			}
			else
			{
				ret = false;
			}
			return ret;
		}

		private int GetIndexFromAlias(string yAliasName)
		{
			int ret = -1;
			string [] allAliases = this.DBAliasNames;
			for(int i=0;i<allAliases.Length;i++)
			{
				if(allAliases[i].ToUpper().Trim()==yAliasName.ToUpper().Trim())
				{
					ret = i;
					break;
				}
			}
			return ret;
		}

		private void SetDBAliasMappingCount(int yCount)
		{
			this["DBAliasMappingCount"] = yCount;
		}


		private string GetDBUniqueNameFromIndex(int yIndex)
		{
			string sName = "DBUniqueNames/Name"+yIndex.ToString();

			string DBUniqueName = (string)this[sName,string.Empty];

			return DBUniqueName;
		}

		private void SetDBUniqueNameAtIndex(int yIndex,string yDBUniqueName)
		{
			string sName = "DBUniqueNames/Name"+yIndex.ToString();
			this[sName] = yDBUniqueName;
		}

		private string GetAliasFromIndex(int yIndex)
		{
			string sName = "AliasNames/Name"+yIndex.ToString();

			string DBAlias = (string)this[sName,string.Empty];

			return DBAlias;
		}

		private void SetAliasAtIndex(int yIndex,string yAliasName)
		{
			string sName = "AliasNames/Name"+yIndex.ToString();
			this[sName] = yAliasName;
		}

		private bool GetNeedsFixDataFromIndex(int yIndex)
		{
			string sName = "NeedsFixData/Name"+yIndex.ToString();

			string s = (string)this[sName,string.Empty];

			// Only a stored "False" in any letter case gives false; a missing value or any other
			// value gives true.
			if(s.ToUpper()=="FALSE")
			{
				return false;
			}

			return true;
		}

		private void SetNeedsFixDataAtIndex(int yIndex,bool yNeedsFixData)
		{
			string sName = "NeedsFixData/Name"+yIndex.ToString();

			// The flag is stored as the text "True" or "False", which GetNeedsFixDataFromIndex
			// reads back.
			this[sName] = yNeedsFixData?"True":"False";
		}

		private void RemoveAliasAtIndex(int yIndex)
		{
			this.RemoveSetting("AliasNames/Name"+yIndex.ToString());
			this.RemoveSetting("DBUniqueNames/Name"+yIndex.ToString());
			this.RemoveSetting("NeedsFixData/Name"+yIndex.ToString());

			// The count is lowered first, so the loop runs from the removed index to the new last
			// index. For example, with 3 mappings and index 0 removed, the count becomes 2, slot 1
			// moves to 0 and slot 2 moves to 1. The old last slot keeps its keys but lies beyond
			// the count.
			this.SetDBAliasMappingCount(this.DBAliasMappingCount-1);

			int max = this.DBAliasMappingCount;
			for(int i=yIndex;i<max;i++)
			{
				string dbUniqueName = this.GetDBUniqueNameFromIndex(i+1);
				string dbAlias = this.GetAliasFromIndex(i+1);
				bool needsFixData = this.GetNeedsFixDataFromIndex(i+1);

				this.SetAliasAtIndex(i,dbAlias);
				this.SetDBUniqueNameAtIndex(i,dbUniqueName);
				this.SetNeedsFixDataAtIndex(i,needsFixData);
			}
		}
		#endregion
	}
}
