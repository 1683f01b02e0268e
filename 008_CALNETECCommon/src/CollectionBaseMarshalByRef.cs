using System;
using System.Collections;

namespace CALNETEC.Common
{
	/// <summary>
	/// Wie <see cref="CollectionBase"/>, aber per Referenz über Remoting-Grenzen hinweg nutzbar.
	/// Änderungen über <see cref="List"/> rufen vorher die OnBefore...-Methoden auf;
	/// <see cref="InnerList"/> ändert ohne sie.
	/// </summary>
	public abstract class CollectionBaseMarshalByRef : MarshalByRefObject, IList
	{
		private ArrayList _list = new ArrayList();

		protected CollectionBaseMarshalByRef()
		{
		}

		/// <summary>
		/// Die Liste ohne Benachrichtigungen.
		/// </summary>
		protected ArrayList InnerList
		{
			get { return _list; }
		}

		/// <summary>
		/// Die Liste mit Benachrichtigungen (OnBeforeSetValue, OnBeforeRemove, OnBeforeClear).
		/// </summary>
		protected IList List
		{
			get { return this; }
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public object SyncRoot
		{
			get { return _list.SyncRoot; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool IsFixedSize
		{
			get { return false; }
		}

		public object this[int yIndex]
		{
			get { return _list[yIndex]; }
			set
			{
				OnBeforeSetValue(yIndex, _list[yIndex], value);
				_list[yIndex] = value;
			}
		}

		public int Add(object yValue)
		{
			return _list.Add(yValue);
		}

		public void Insert(int yIndex, object yValue)
		{
			_list.Insert(yIndex, yValue);
		}

		public void Remove(object yValue)
		{
			int index = _list.IndexOf(yValue);
			if (index >= 0)
				RemoveAt(index);
		}

		public void RemoveAt(int yIndex)
		{
			OnBeforeRemove(_list[yIndex]);
			_list.RemoveAt(yIndex);
		}

		public virtual void Clear()
		{
			OnBeforeClear();
			_list.Clear();
		}

		public bool Contains(object yValue)
		{
			return _list.Contains(yValue);
		}

		public int IndexOf(object yValue)
		{
			return _list.IndexOf(yValue);
		}

		public void CopyTo(Array yArray, int yIndex)
		{
			_list.CopyTo(yArray, yIndex);
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		/// <summary>
		/// Kopie der Einträge, z.B. zum Durchlaufen, während die Liste geändert werden darf.
		/// </summary>
		public object[] ToArray()
		{
			return _list.ToArray();
		}

		#region Benachrichtigungen
		/// <summary>
		/// Vor dem Überschreiben des Eintrags an yIndex.
		/// </summary>
		protected virtual void OnBeforeSetValue(int yIndex, object yOldValue, object yNewValue)
		{
		}

		/// <summary>
		/// Vor dem Entfernen eines Eintrags.
		/// </summary>
		protected virtual void OnBeforeRemove(object yValue)
		{
		}

		/// <summary>
		/// Vor dem Leeren der Liste, solange die Einträge noch enthalten sind.
		/// </summary>
		protected virtual void OnBeforeClear()
		{
		}
		#endregion
	}
}
