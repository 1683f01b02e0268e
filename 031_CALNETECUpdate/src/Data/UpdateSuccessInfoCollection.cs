/*
 * Keeps one UpdateSuccessInfo per database name, matching names without regard to case through
 * ToUpper. SetUpdateSuccessInDB replaces an existing entry for the name or appends a new one, and
 * the string indexer returns the first match or null. Two collections are equal when each entry of
 * either is found in the other through UpdateSuccessInfo.Equals.
 */
using System;
using System.Collections;

using CALNETEC.Update.Shared;

namespace CALNETEC.Update.Data
{
	[Serializable] 
	public class UpdateSuccessInfoCollection: CollectionBase
	{
		internal void SetUpdateSuccessInDB(string yDBUniqueName, DateTime yDatum, UpdateSuccessStatus yStatus)
		{
			UpdateSuccessInfo oUpdateSuccessInfo = UpdateSuccessInfo.CreateUpdateSuccessInfo(yDBUniqueName, yDatum, yStatus);
	
			bool bAdd = true;
			for(int i = 0; i < List.Count; i++)
			{
				if (((UpdateSuccessInfo) List[i]).DbUniqueName.ToUpper() == yDBUniqueName.ToUpper())
				{
					bAdd = false;
					// Replacing keeps the entry at its existing position in the list.
					List[i] = oUpdateSuccessInfo;
					break;
				}
			}
			if (bAdd)
			{
				this.List.Add(oUpdateSuccessInfo);
			}
		}

		public UpdateSuccessInfo this[string yDBUniqueName] 
		{
			get
			{
				UpdateSuccessInfo oInfoReturn = null;
				foreach (UpdateSuccessInfo oInfo in List)
				{
					if (oInfo.DbUniqueName.ToUpper() == yDBUniqueName.ToUpper())
					{
						oInfoReturn = oInfo;
						break;
					}
				}
				return oInfoReturn;
			}
		}

	
		#region --- Object Overrides ---

		public override bool Equals(object obj)
		{
			if (obj is UpdateSuccessInfoCollection)
			{
				UpdateSuccessInfoCollection typObj = (UpdateSuccessInfoCollection) obj;

				bool bOk = true;

				foreach (UpdateSuccessInfo oInfo in this.List)
				{
					if(!typObj.List.Contains(oInfo))
					{
						bOk = false;
					}
				}
				foreach (UpdateSuccessInfo oInfo in typObj.List)
				{
					if(!this.List.Contains(oInfo))
					{
						bOk = false;
					}
				}
				// Order and counts are not compared, so duplicates on one side do not change the
				// result.
				return bOk;
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion --- Object Overrides ---
	}
}
