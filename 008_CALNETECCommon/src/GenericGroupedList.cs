/*
 * A typed grouped list. Every item added to the list is also placed in a GenericListGroup: the
 * first existing group whose header InSameGroup accepts, or a new group. A hashtable maps each
 * item to its group, so removals, replacements and HandleChange find the group directly, and a
 * group is dropped once its last item leaves. The base rule puts all items in one group. Sort
 * orders the flat list, the group list and each group's items by the same ordering, so after a
 * sort every header is the smallest item of its group.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace CALNETEC.Common
{
	/// <summary>
	/// A group's first item is its header, and groups compare by header. A group whose header is
	/// not IComparable sorts before one whose header is, and every group sorts after null.
	/// </summary>
	[Serializable]
	public class GenericListGroup<T> : CollectionBaseExTyped<T>, IComparable, IComparable<GenericListGroup<T>> where T : class,new()
	{
		public GenericListGroup()
		{
		}

		public T GroupHeader
		{
			get
			{
				if (List.Count > 0)
				{
					return List[0] as T;
				}
				return null;
			}
		}

		public void Sort()
		{
			InnerList.Sort();
		}
		public void Sort(Comparison<T> yComparer)
		{
			InnerList.Sort(new GenericGroupedList<T>.ElementSorter<T>(yComparer));
		}
		public void Sort(IComparer<T> yComparer)
		{
			InnerList.Sort(new GenericGroupedList<T>.ElementSorter<T>(yComparer));
		}

		#region IComparable Members

		public int CompareTo(GenericListGroup<T> other)
		{
			if (other == null) return 1;

			IComparable me = GroupHeader as IComparable;
			IComparable yhem = other.GroupHeader as IComparable;

			if (me == null && yhem == null)
				return 0;
			if (me == null && yhem != null)
				return -1;
			if (me != null && yhem == null)
				return 1;

			return me.CompareTo(yhem);
		}

		int IComparable.CompareTo(object obj)
		{
			return this.CompareTo(obj as GenericListGroup<T>);
		}

		#endregion
	}
	[Serializable]
	public abstract class GenericGroupedList<T> : CollectionBaseExTyped<T> where T : class, new()
	{
		private HashtableEx<T, GenericListGroup<T>> _htexGroupByObject = new HashtableEx<T, GenericListGroup<T>>();
		private List<GenericListGroup<T>> _groups = new List<GenericListGroup<T>>();

		public GenericGroupedList()
		{
		}
		public IEnumerable<GenericListGroup<T>> Groups
		{
			get{
				return _groups;
			}
		}
		public GenericListGroup<T>[] GroupsArray
		{
			get
			{
				return _groups.ToArray();
			}
		}
		public int GroupCount
		{
			get
			{
				return _groups.Count;
			}
		}
		protected virtual bool InSameGroup(T yObject1, T yObject2){
			return true;	// all in one group by default
		}

		/// <summary>
		/// Call this after data that affects grouping has changed. An item that no longer fits its
		/// group's header is moved to the first group that matches, or to a new one, and is
		/// appended at its end. Items with no recorded group are ignored.
		/// </summary>
		public void HandleChange(T yData)
		{
			GenericListGroup<T> group = _htexGroupByObject[yData];

			if (group != null && !InSameGroup(yData, group.GroupHeader))
			{
				HandleRemove(yData);
				HandleAdd(yData);
			}
		}

		public void Sort()
		{
			InnerList.Sort();
			_groups.Sort();
			foreach (GenericListGroup<T> g in _groups)
			{
				g.Sort();
			}
		}
		public void Sort(IComparer<T> yComparer)
		{
			InnerList.Sort(new ElementSorter<T>(yComparer));
			_groups.Sort(new GroupSorter<T>(yComparer));
			foreach (GenericListGroup<T> g in _groups)
			{
				g.Sort(yComparer);
			}
		}
		public void Sort(Comparison<T> yComparer)
		{
			InnerList.Sort(new ElementSorter<T>(yComparer));
			_groups.Sort(new GroupSorter<T>(yComparer));
			foreach (GenericListGroup<T> g in _groups)
			{
				g.Sort(yComparer);
			}
		}

		public void AddRange(IEnumerable<T> yDatas)
		{
			foreach (T item in yDatas)
			{
				this.Add(item);
			}
		}
		public GenericListGroup<T> GetGroupOf(T yData)
		{
			if (yData == null) return null;
			return _htexGroupByObject[yData];
		}
		#region comparers
		public class ElementSorter<TT> : IComparer, IComparer<TT> where TT: class,new()
		{
			private IComparer<TT> _compi;
			private Comparison<TT> _compa;

			public ElementSorter(IComparer<TT> yC)
			{
				_compi = yC;
			}
			public ElementSorter(Comparison<TT> yC)
			{
				_compa = yC;
			}
			public ElementSorter()
			{

			}

			#region IComparer Members

			/// <summary>
			/// Null sorts last and identical references tie. Otherwise a Comparison decides, else
			/// an IComparer, else the items' own IComparable. With none of these, every pair ties.
			/// </summary>
			public int Compare(object x, object y)
			{
				TT tt_x = x as TT;
				TT tt_y = y as TT;


				if (tt_x == null && tt_y != null) return 1;
				if (tt_x != null && tt_y == null) return -1;
				if (tt_x == tt_y) return 0;

				if (_compa != null)
				{
					return _compa(tt_x,tt_y);
				}
				if (_compi != null)
				{
					return _compi.Compare(tt_x,tt_y);
				}
				
				
				
				IComparable comp_x = tt_x as IComparable;
				IComparable comp_y = tt_y as IComparable;


				if (comp_x != null)
				{
					return comp_x.CompareTo(tt_y);
				}
				if (comp_y != null)
				{
					return -comp_y.CompareTo(tt_x);
				}

				return 0;
			}

			#endregion

			#region IComparer<T> Members

			int IComparer<TT>.Compare(TT x, TT y)
			{
				return this.Compare(x, y);
			}

			#endregion
		}
		public class GroupSorter<TT> : IComparer, IComparer<GenericListGroup<TT>> where TT : class, new()
		{
			private ElementSorter<TT> _sorty;
			public GroupSorter(IComparer<TT> yC)
			{
				_sorty = new ElementSorter<TT>(yC);
			}
			public GroupSorter(Comparison<TT> yC)
			{
				_sorty = new ElementSorter<TT>(yC);
			}
			public GroupSorter()
			{
				_sorty = new ElementSorter<TT>();
			}


			#region IComparer<GroupSorter<T>> Members

			/// <summary>
			/// Groups are ordered by their headers through the same element rules, so a null or
			/// empty group counts as a null header and goes last.
			/// </summary>
			public int Compare(object x, object y)
			{
				GenericListGroup<TT> gx = x as GenericListGroup<TT>;
				GenericListGroup<TT> gy = y as GenericListGroup<TT>;

				return _sorty.Compare(gx?.GroupHeader, gy?.GroupHeader);
			}
			int IComparer<GenericListGroup<TT>>.Compare(GenericListGroup<TT> x, GenericListGroup<TT> y)
			{
				return this.Compare(x, y);
			}

			#endregion
		}

		#endregion
		#region collectionBase Overrides
		protected override void OnClearCompleted()
		{
			base.OnClearCompleted ();
			_groups.Clear();
			_htexGroupByObject.Clear();
		}

		protected override void OnInsertCompleted(int yIndex, T yValue)
		{
			base.OnInsertCompleted (yIndex, yValue);
			HandleAdd(yValue);
		}

		protected override void OnRemoveCompleted(int yIndex, T yValue)
		{
			base.OnRemoveCompleted (yIndex, yValue);
			HandleRemove(yValue);
		}

		/// <summary>
		/// A replacement regroups the slot: the old value leaves its group, which is dropped if
		/// that empties it, before the new value is placed.
		/// </summary>
		protected override void OnSetCompleted(int yIndex, T yOldValue, T yNewValue)
		{
			base.OnSetCompleted (yIndex, yOldValue, yNewValue);
			HandleRemove(yOldValue);
			HandleAdd(yNewValue);
		}
		#endregion

		/// <summary>
		/// Null and untracked items are ignored. Removing a header makes the next item of that
		/// group its header.
		/// </summary>
		private void HandleRemove(T yObject)
		{
			if (object.ReferenceEquals(yObject, null)) return;
			GenericListGroup<T> group = this._htexGroupByObject[yObject];
			if (group != null)
			{
				group.Remove(yObject);
				this._htexGroupByObject.Remove(yObject);
				if (group.GroupHeader == null)
				{
					_groups.Remove(group);
				}
			}
		}
		/// <summary>
		/// Linear scan: the item joins the first group, in the current group order, whose header
		/// InSameGroup accepts, so with n groups an add makes up to n calls. Because the item is
		/// appended, it becomes a header only when it starts a new group.
		/// </summary>
		private void HandleAdd(T yObject)
		{
			if (object.ReferenceEquals(yObject, null)) return;
			GenericListGroup<T> tofind = null;
			foreach(GenericListGroup<T> g in _groups)
			{
				if (InSameGroup(yObject, g.GroupHeader))
				{
					tofind = g;
					break;
				}
			} 
			if (tofind == null)
			{
				tofind = new GenericListGroup<T>();
				_groups.Add(tofind);
			}
			_htexGroupByObject[yObject] = tofind;
			tofind.Add(yObject);
		}
	}
}
