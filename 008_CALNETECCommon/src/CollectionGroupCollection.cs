/*
 * Holds the CollectionGroup buckets of a grouped collection. Groups are added and removed only
 * from within the assembly, and the parameterless Sort orders the groups by their header objects.
 */
using System;
using System.Collections;

namespace CALNETEC.Common
{
	[Serializable]
	public class CollectionGroupCollection : CollectionBaseEx
	{
		internal CollectionGroupCollection()
		{
		}
		internal void Add(object yObject)
		{
			List.Add(yObject);
		}
		internal void Remove(object yObject)
		{
			List.Remove(yObject);
		}
		public void Sort()
		{
			InnerList.Sort(new CollectionGroupCollection.GroupSorter());
		}
		public void Sort(IComparer yComparer)
		{
			InnerList.Sort(yComparer);
		}

		public class GroupSorter: IComparer
		{
			#region IComparer Members

			/// <summary>
			/// Groups without a header sort after groups that have one, and identical header
			/// references tie. Otherwise the first header decides if it implements IComparable; if
			/// only the second one does, its result is negated. Two non-comparable headers tie.
			/// </summary>
			public int Compare(object x, object y)
			{
				CollectionGroup gx = x as CollectionGroup;
				CollectionGroup gy = y as CollectionGroup;

				if (gx.GroupHeader == null && gy.GroupHeader != null)
					return 1;
				if (gx.GroupHeader != null && gy.GroupHeader == null)
					return -1;
				if (gx.GroupHeader == gy.GroupHeader)
					return 0;

				IComparable comp_gxh = gx.GroupHeader as IComparable;
				IComparable comp_gyh = gy.GroupHeader as IComparable;


				if (comp_gxh != null)
				{
					return comp_gxh.CompareTo(gy.GroupHeader);
				}
				if (comp_gyh != null)
				{
					return -comp_gyh.CompareTo(gx.GroupHeader);
				}
				return 0;

			}

			#endregion
		}

	}
}
