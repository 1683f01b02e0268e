/*
 * An untyped grouped collection. Each insert, remove, replace and clear on the base list is
 * mirrored into a CollectionGroupCollection, with a hashtable that maps each item to its
 * CollectionGroup. Subclasses supply InSameGroup: an item joins the first group whose header it
 * matches or else starts a new group, and a group that becomes empty is removed.
 */
using System;
using System.Collections;

namespace CALNETEC.Common
{
	[Serializable]
	public abstract class GroupedCollectionBase: CollectionBaseEx
	{
		public GroupedCollectionBase(): base()
		{
		}

		private System.Collections.Hashtable _htGroupByObject = new System.Collections.Hashtable();
		private CollectionGroupCollection _groups = new CollectionGroupCollection();

		protected abstract bool InSameGroup(object yObject1, object yObject2);

		public CollectionGroupCollection Groups
		{
			get{
				return _groups;
			}
		}

		public void HandleChange(object yObject)
		{

			CollectionGroup group = _htGroupByObject[yObject] as CollectionGroup;

			if (group != null && !InSameGroup(yObject, group.GroupHeader))
			{
				HandleRemove(yObject);
				HandleAdd(yObject);
			}
		}

		/// <summary>
		/// Sorts the flat list and the items inside each group, but not the group list, so the
		/// groups stay in creation order until Groups.Sort is called.
		/// </summary>
		public void Sort()
		{
			InnerList.Sort();
			foreach(object gc in _groups)
			{
				((CollectionGroup)gc).Sort();
			}
		}
		public void Sort(IComparer yComparer)
		{
			InnerList.Sort(yComparer);
			foreach(object gc in _groups)
			{
				((CollectionGroup)gc).Sort(yComparer);
			}
		}

		protected override void OnClearCompleted()
		{
			base.OnClearCompleted ();
			_groups.Clear();
			_htGroupByObject.Clear();
		}

		protected override void OnInsertCompleted(int yIndex, object yValue)
		{
			base.OnInsertCompleted (yIndex, yValue);
			HandleAdd(yValue);
		}

		protected override void OnRemoveCompleted(int yIndex, object yValue)
		{
			base.OnRemoveCompleted (yIndex, yValue);
			HandleRemove(yValue);
		}

		protected override void OnSetCompleted(int yIndex, object yOldValue, object yNewValue)
		{
			base.OnSetCompleted (yIndex, yOldValue, yNewValue);
			HandleRemove(yOldValue);
			HandleAdd(yNewValue);
		}
		/// <summary>
		/// An item with no recorded group is ignored. When the removed item was the header, the
		/// next item of its group becomes the header.
		/// </summary>
		private void HandleRemove(object yObject)
		{
			CollectionGroup group = this._htGroupByObject[yObject] as CollectionGroup;
			if (group != null)
			{
				group.Remove(yObject);
				this._htGroupByObject.Remove(yObject);
				if (group.GroupHeader == null)
				{
					_groups.Remove(group);
				}
			}
		}
		private void HandleAdd(object yObject)
		{
			CollectionGroup tofind = null;
			foreach(CollectionGroup g in _groups)
			{
				if (InSameGroup(yObject, g.GroupHeader))
				{
					tofind = g;
					break;
				}
			} 
			if (tofind == null)
			{
				tofind = new CollectionGroup();
				_groups.Add(tofind);
			}
			_htGroupByObject[yObject] = tofind;
			tofind.Add(yObject);
		}
	}
}
