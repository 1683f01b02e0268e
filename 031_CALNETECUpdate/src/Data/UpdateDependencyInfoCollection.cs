/*
 * Keeps the needed-update entries of one update in list order and compares two such collections as
 * sets rather than sequences.
 */
using System;
using System.Collections;

namespace CALNETEC.Update.Data
{
	/// <summary>
	/// Zusammenfassung für UpdateDependencyInfoCollection.
	/// </summary>
	[Serializable]
	public class UpdateDependencyInfoCollection : CollectionBase
	{
		/// <summary>
		/// Duplicates are not filtered, so the same id and name can be stored twice.
		/// </summary>
		public void Add(Guid yNeededUpdateId, string yNeededUpdateName)
		{
			UpdateDependencyInfo info = UpdateDependencyInfo.CreateDependencyInfo(yNeededUpdateId,yNeededUpdateName);
			List.Add(info);
		}

		public UpdateDependencyInfo this[ int i ]
		{
			get
			{
				return (UpdateDependencyInfo) List[i];
			}
			set
			{
				List[i] = value;
			}
		}

		/// <summary>
		/// Each side must contain every entry of the other, matched by id and name, so order and
		/// repeats are ignored: [A, A] equals [A].
		/// </summary>
		public override bool Equals(object obj)
		{
			if(obj is UpdateDependencyInfoCollection)
			{
				UpdateDependencyInfoCollection infos = (UpdateDependencyInfoCollection)obj;
				bool ret = true;
				foreach(UpdateDependencyInfo info in this.List)
				{
					if(!infos.List.Contains(info))
						ret = false;
				}
				foreach(UpdateDependencyInfo info in infos.List)
				{
					if(!this.List.Contains(info))
						ret = false;
				}
				return ret;
			}
			else 
				return base.Equals (obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}
	}
}
