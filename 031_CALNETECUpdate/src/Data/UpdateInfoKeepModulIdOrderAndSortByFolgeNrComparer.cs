/*
 * Sorts UpdateInfo objects so that module groups keep the order in which each ModulId first
 * appears in the input, while entries sharing a ModulId are ordered by ascending FolgeNr. The
 * constructor scans the unsorted list once to number each ModulId, and Compare ranks different
 * modules by those numbers. The static helper copies a collection into an ArrayList, builds the
 * comparer from that same list before sorting, and returns the result as an array.
 */
using System;
using System.Collections;

namespace CALNETEC.Update.Data
{
	public class UpdateInfoKeepModulIdOrderAndSortByFolgeNrComparer: IComparer
	{
		private Hashtable _htModulIdOrderNr = new Hashtable();

		public UpdateInfoKeepModulIdOrderAndSortByFolgeNrComparer(ArrayList yListToSort)
		{
			int i = 0;
			foreach (object oUpdateInfo in yListToSort)
			{
				if (oUpdateInfo is UpdateInfo)
				{
					UpdateInfo info = (UpdateInfo) oUpdateInfo;
					if (_htModulIdOrderNr[info.ModulId] == null)
					{
						// For input modules A, B, A, C the numbers become A=1, B=2, C=3.
						i++;	//Erstvorkommen einer neuen ModulId mit Reihenfolgententeil hochzählen
						_htModulIdOrderNr[info.ModulId] = i; //ModulId mit Reihenfolgennummer in HT merken
					}
				}
			}

		}

		private int GetOrderNrFromModulId(Guid yModulId)
		{
			object oOrderNr = _htModulIdOrderNr[yModulId];
			if (oOrderNr is int)
			{
				return (int) oOrderNr;
			}
			// ModulIds unseen by the constructor get 0, ranking before every numbered module.
			return 0; 
		}

		#region IComparer Members

		int IComparer.Compare(object x, object y)
		{
			if (x is UpdateInfo && y is UpdateInfo)
			{
				UpdateInfo infoOnlyX = (UpdateInfo) x;
				UpdateInfo infoOnlyY = (UpdateInfo) y;

				if (infoOnlyX.ModulId == infoOnlyY.ModulId)
				{
					//selbe ModulId - nach FolgeNr unterscheiden

					if (infoOnlyX.FolgeNr < infoOnlyY.FolgeNr)
					{
						return -1;
					}
					if (infoOnlyX.FolgeNr == infoOnlyY.FolgeNr)
					{
						return 0;
					}
					return 1;
				}
					
				//andere ModulId
				
				int iOrderNrX = GetOrderNrFromModulId(infoOnlyX.ModulId);
				int iOrderNrY = GetOrderNrFromModulId(infoOnlyY.ModulId);

				return iOrderNrX.CompareTo(iOrderNrY);
			}
			// Non-UpdateInfo items compare as equal to anything.
			return 0;
		}
		#endregion

		public static UpdateInfo[] SortCollectionByFolgeNrKeepModulOrderAndReturnAsArray(UpdateInfoCollection yCollection)
		{
			UpdateInfo[] oList = new UpdateInfo[0];
			if (yCollection.Count > 0)
			{
				oList = new UpdateInfo[yCollection.Count];
				ArrayList aListToSort = new ArrayList();
				foreach (UpdateInfo info in yCollection)
				{
					aListToSort.Add(info);
				}
				
				aListToSort.Sort(new UpdateInfoKeepModulIdOrderAndSortByFolgeNrComparer(aListToSort));
				aListToSort.CopyTo(oList);
			}
			return oList;
		}

	}
}
