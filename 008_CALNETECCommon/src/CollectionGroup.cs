/*
 * An ordered bucket of objects that share a group. Only this assembly adds or removes members, and
 * whichever member is first, also after a sort, serves as the group header.
 */
using System;
using System.Collections;

namespace CALNETEC.Common
{
	[Serializable]
	public class CollectionGroup : CollectionBaseEx{

		public CollectionGroup(): base(){
		}
		internal void Add(object yObject)
		{
			List.Add(yObject);
		}
		internal void Remove(object yObject)
		{
			List.Remove(yObject);
		}
		public object GroupHeader
		{
			get{
				if (List.Count > 0){
					return List[0];
				}
				return null;
			}
		}
		public void Sort()
		{
			InnerList.Sort();
		}
		public void Sort(IComparer yComparer)
		{
			InnerList.Sort(yComparer);
		}
	}
}
