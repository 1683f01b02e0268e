/*
 * Keeps the child objects of a container in a CollectionBase list and reports each change to the
 * ICollectionChangedHandler given at construction. Insertions, removals and replacements are
 * reported after the list has changed; clearing reports every child as removed first and then the
 * cleared list.
 */
using System;
using System.Collections;

namespace CALNETEC.HTML
{
	/// <summary>
	/// The child objects of a HTML container; every change is reported to the owner.
	/// </summary>
	[Serializable]
	public class HTMLObjectCollection : CollectionBase
	{
		#region Variables
		private ICollectionChangedHandler _handler;
		#endregion

		#region Constructors
		public HTMLObjectCollection(ICollectionChangedHandler yHandler)
		{
			_handler = yHandler;
		}
		#endregion

		#region Access methods
		public void Add(HTMLObject yObject)
		{
			List.Add(yObject);
		}

		/// <summary>
		/// An index past the end appends the object, so int.MaxValue means "at the end".
		/// </summary>
		public void Insert(int yIndex, HTMLObject yObject)
		{
			if (yIndex > List.Count)
				yIndex = List.Count;
			List.Insert(yIndex, yObject);
		}

		public void Remove(HTMLObject yObject)
		{
			List.Remove(yObject);
		}

		public int IndexOf(HTMLObject yObject)
		{
			return List.IndexOf(yObject);
		}

		public HTMLObject this[int yIndex]
		{
			get { return List[yIndex] as HTMLObject; }
		}
		#endregion

		#region Protected methods
		protected override void OnInsertComplete(int index, object value)
		{
			// Runs after the object is in the list, so index is its final position; a value that
			// is not an HTMLObject reaches the handler as null.
			_handler.HandleObjectAdded(index, value as HTMLObject);
			base.OnInsertComplete(index, value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			_handler.HandleObjectRemoved(value as HTMLObject);
			base.OnRemoveComplete(index, value);
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			_handler.HandleObjectReplaced(index, oldValue as HTMLObject, newValue as HTMLObject);
			base.OnSetComplete(index, oldValue, newValue);
		}

		protected override void OnClear()
		{
			// OnClear runs before the list is emptied, so every child is still in InnerList and is
			// reported as removed one by one; OnClearComplete then reports the empty list.
			foreach (HTMLObject lObject in InnerList)
			{
				_handler.HandleObjectRemoved(lObject);
			}
			base.OnClear();
		}

		protected override void OnClearComplete()
		{
			_handler.HandleListCleared();
			base.OnClearComplete();
		}
		#endregion
	}
}
