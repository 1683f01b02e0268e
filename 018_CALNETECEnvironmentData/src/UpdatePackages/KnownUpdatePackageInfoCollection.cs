using System;
using System.Collections.Specialized;

namespace CALNETEC.Environment.Data.UpdatePackages
{
	/// <summary>
	/// Collection, in der die Informationen über bekannte UPDs gehalten werden
	/// </summary>
	[Serializable]
	public class KnownUpdatePackageInfoCollection : UpdatePackageInfoCollection
	{
		/// <summary>
		/// Standard-Konstruktor 
		/// </summary>
		public KnownUpdatePackageInfoCollection()
		{
		}

		/// <summary>
		/// Hinzufügen 
		/// </summary>
		/// <param name="yUpdatePackageInfo"></param>
		/// <returns></returns>
		public int Add(KnownUpdatePackageInfo yUpdatePackageInfo)
		{
			// The indexer and FileNames cast every stored item to KnownUpdatePackageInfo, so only
			// that type may be stored in this collection.
			return base.Add(yUpdatePackageInfo);
		}
		
		/// <summary>
		/// Index-Operator
		/// </summary>
		/// <param name="yFileName">Der Index des gesuchten Objekts</param>
		/// <returns>Entweder das gefundenen Objekt oder null</returns>
		public virtual KnownUpdatePackageInfo this[string yFileName]
		{
			get 
			{
				KnownUpdatePackageInfo updP = null;
				// Matching ignores case by upper-casing both sides, and the first match wins. A
				// null argument or an entry with a null FileName throws.
				string name = yFileName.ToUpper();
				foreach (KnownUpdatePackageInfo nUDPInfo in List)
				{
					if (nUDPInfo.FileName.ToUpper() == name)
					{
						updP = nUDPInfo;
						break;
					}
				}
				return updP;
			}
		}
		
		/// <summary>Die Dateienamen der aktuell gefundenen Updates</summary>
		public string[] FileNames
		{
			get
			{
				// Never returns null: an empty collection yields an empty array.
				string[] files = new string[0];
				StringCollection tempCollection = new StringCollection();
				foreach (KnownUpdatePackageInfo udpInfo in List)
				{
					tempCollection.Add(udpInfo.FileName);
				}
				if (tempCollection.Count > 0)
				{
					files = new string[tempCollection.Count];
					tempCollection.CopyTo(files, 0);
				}
				return files;
			}
		}
	}
}
