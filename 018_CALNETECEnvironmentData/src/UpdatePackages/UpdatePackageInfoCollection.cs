using System;
using System.Collections;

namespace CALNETEC.Environment.Data.UpdatePackages
{
	/// <summary>
	/// Collection von Informationen über Updatepakete 
	/// </summary>
	[Serializable]
	public class UpdatePackageInfoCollection : CollectionBase
	{
		/// <summary>
		/// Standard-Konstruktor 
		/// </summary>
		public UpdatePackageInfoCollection()
		{
		}

		/// <summary>
		/// Einfügen einer Info-Information in die Collection 
		/// </summary>
		/// <param name="yUpdatePackageInfo">Die hinzuzufügende Info-Information</param>
		/// <returns>Index von yUpdatePackageInfo</returns>
		public virtual int Add(UpdatePackageInfo yUpdatePackageInfo)
		{
			// Goes through CollectionBase, whose validation rejects null with
			// ArgumentNullException. Duplicates are accepted.
			return List.Add(yUpdatePackageInfo);
		}
	}
}
