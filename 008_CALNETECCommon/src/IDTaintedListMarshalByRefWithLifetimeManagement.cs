using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;
using System.Security.Permissions;
using System.Collections;
using CALNETEC.Common.SQL.Universal;

namespace CALNETEC.Common
{
	/// <summary>
	/// Wraps an enumerator so it carries the lifetime management of its base. Once disposed,
	/// MoveNext returns false and Current returns null.
	/// </summary>
	internal class CollectionEnumeratorMarshalByRefWithLifetimeManagement<T> : MarshalByRefWithLifetimeManagement, IEnumerator<T> where T : class
	{
		private IEnumerator<T> _enumerator;
		public CollectionEnumeratorMarshalByRefWithLifetimeManagement(IEnumerable<T> yEnumarable)
		{
			this._enumerator = yEnumarable.GetEnumerator();
		}
		protected override void Dispose(Boolean yInDispose)
		{
			base.Dispose(yInDispose);
			// Disposes the wrapped enumerator and clears the reference, so later calls see the
			// disposed state instead of reaching it.
			if (this._enumerator != null)
			{
				this._enumerator.Dispose();
			}
			this._enumerator = null;
		}

		public T Current
		{
			get
			{
				if (this._enumerator != null)
				{
					return this._enumerator.Current;
				}
				else return null;
			}
		}
		object IEnumerator.Current
		{
			get
			{
				if (this._enumerator != null)
				{
					return this._enumerator.Current;
				}
				else return null;
			}
		}
		public Boolean MoveNext()
		{
			return this._enumerator != null && this._enumerator.MoveNext();
		}
		public void Reset()
		{
			if (this._enumerator != null)
			{
				this._enumerator.Reset();
			}
		}
	}

	/// <summary>
	/// <para>Enthält eine List(Kollektion) von IIDTaintedObject Objekten</para>
	/// <para>Substituion for a simple *MarshalByRefWithLifetimeManagement class which holds a Tainted List from this name space</para>
	/// <para>To be used in a remoting context of any proprietary kind where lifetime management of the owner class needs manual intervention.</para>
	/// <para>Holds also the Tainted stuff by implementing all of its interfaces, which means it can be remoted with all its changedstatus sauce and lifetime management of the remoting client itself</para>
	/// </summary>
	[Serializable]
	public class IDTaintedListMarshalByRefWithLifetimeManagement<T> :
		MarshalByRefWithLifetimeManagement, ICloneable, IList<T>, IIDTaintedReadOnlyList<T>, IChangeMonitorable, IIDTaintedCollectionParentEx
		where T : class, IIDTaintedObject
	{
		/// <summary>
		/// _parentSimple receives the data-changed and list-changed notifications. _parentEx is set
		/// only when the parent also implements IIDTaintedCollectionParentEx; otherwise the clear,
		/// add and remove notifications stop at this wrapper.
		/// </summary>
		private IIDTaintedCollectionParent _parentSimple = null;
		private IIDTaintedCollectionParentEx _parentEx = null;

		/// <summary>
		/// inner objix list
		/// </summary>
		private IDTaintedList<T> _innerList;
		/// <summary>
		/// Konstruktor für die Kollektion
		/// </summary>
		public IDTaintedListMarshalByRefWithLifetimeManagement(IIDTaintedCollectionParent yParent) : this()
		{
			_parentSimple = yParent;
			_parentEx = yParent as IIDTaintedCollectionParentEx;
		}
		/// <summary>
		/// Konstruktor für die Kollektion
		/// </summary>
		public IDTaintedListMarshalByRefWithLifetimeManagement() : base()
		{
			// The inner list takes this wrapper as its parent, so it reports to the explicit
			// parent-interface members below. With the parent constructor, this runs before the
			// parent fields are assigned.
			this._innerList = new IDTaintedList<T>((IIDTaintedCollectionParent)this);
		}
		/// <summary>
		/// constructor accepting an IEnumerable<> of T
		/// </summary>
		public IDTaintedListMarshalByRefWithLifetimeManagement(IEnumerable<T> yCollection) : this()
		{
			foreach (T l in yCollection)
			{
				_innerList.Add(l);
			}
		}
		/// <summary>
		/// constructor accepting an IEnumerable
		/// </summary>
		public IDTaintedListMarshalByRefWithLifetimeManagement(IEnumerable yCollection) : this()
		{
			foreach (Object l in yCollection)
			{
				// Nulls and elements that are not T are skipped.
				if (l is T)
				{
					_innerList.Add((T)l);
				}
			}
		}
		/// <summary>
		/// dispose
		/// </summary>
		protected override void Dispose(bool yInDispose)
		{
			base.Dispose(yInDispose);
		}

		/// <summary>
		/// enhanced indexers returning test class
		/// </summary>
		public virtual T this[Guid yID]
		{
			get
			{
				return _innerList[yID];
			}
			set
			{
				_innerList[yID] = value;
			}
		}

		/// <summary>
		/// enhanced indexers returning test class
		/// </summary>
		public virtual T this[int yIndex]
		{
			get
			{
				return _innerList[yIndex];
			}
			set
			{
				_innerList[yIndex] = value;
			}
		}

		/// <summary>
		/// enhanced add method returning test class
		/// </summary>
		public virtual int Add(T yItem)
		{
			return this._innerList.Add(yItem);
		}

		/// <summary>
		/// enhanced AddRange method
		/// </summary>
		public virtual void AddRange(params T[] yItems)
		{
			_innerList.AddRange(yItems);
		}

		/// <summary>
		/// enhanced AddRange method accepting an IEnumerable<> of T
		/// </summary>
		public virtual void AddRange(IEnumerable<T> yCollection)
		{
			_innerList.AddRange(yCollection);
		}

		/// <summary>
		/// <para>Überschreibt Clone von Object, erstellt object copy</para>
		/// </summary>
		/// <returns>Neues Objekt, dass kopiert ist - nicht als ein von System.Object abgeleitetes Objekt</returns>
		public virtual object Clone()
		{
			return new IDTaintedListMarshalByRefWithLifetimeManagement<T>((IEnumerable)this);
		}


		/// <summary>
		/// clear inner list
		/// </summary>
		public void Clear()
		{
			this._innerList.Clear();
		}

		/// <summary>
		/// count inner list
		/// </summary>
		public int Count
		{
			get
			{
				return _innerList.Count;
			}
		}

		/// <summary>
		/// delegate to inner list
		/// </summary>
		public virtual IDTaintedList<T> GetRange(int yStartIndex, int yAnzahl)
		{
			return _innerList.GetRange(yStartIndex, yAnzahl);
		}

		/// <summary>
		/// enhanced Insert method
		/// </summary>
		public virtual void Insert(int yIndex, T yItem)
		{
			_innerList.Insert(yIndex, yItem);
		}

		/// <summary>
		/// enhanced InsertRange method
		/// </summary>
		public virtual void InsertRange(int yStartIndex, params T[] yItems)
		{
			_innerList.InsertRange(yStartIndex, yItems);
		}

		/// <summary>
		/// enhanced SetRange method
		/// </summary>
		public virtual void SetRange(int yZielStartIndex, params T[] yItems)
		{
			_innerList.SetRange(yZielStartIndex, yItems);
		}

		/// <summary>
		/// delegate to inner list
		/// </summary>
		public virtual bool DoMonitorChanges
		{
			set { _innerList.DoMonitorChanges = value; }
			get { return _innerList.DoMonitorChanges; }
		}

		/// <summary>
		/// delegate to inner list
		/// </summary>
		public virtual void SetMonitorChanges(bool yDoMonitor)
		{
			this._innerList.SetMonitorChanges(yDoMonitor);
		}

		/// <summary>
		/// Gets whether or not the list is currently monitoring changes to its data. If set to true, the collection becomes a parent to all IIDTaintedObject items in the collection
		/// </summary>
		public virtual bool AreChangesMonitored { get { return this._innerList.AreChangesMonitored; } }

		/// <summary>
		/// Kopiert die Collection in ein Array
		/// </summary>
		public virtual T[] ToArray()
		{
			// Calls the inner list's non-generic ToArray(Type). The `as T[]` cast gives null
			// rather than throwing on another element type.
			Array t = this._innerList.ToArray(typeof(T));
			return t as T[];
		}

		/// <summary>
		/// delegates to inner list
		/// removes an object reference from the internal list.
		/// </summary>
		/// <returns>false when object was not found in list</returns>
		public virtual Boolean Remove(T yObject)
		{
			// The inner rule applies: yObject must not be null.
			return _innerList.Remove(yObject);
		}

		/// <summary>
		/// delegates to inner list
		/// </summary>
		public virtual T[] GetNewlyAddedOrChangedInstances()
		{
			return this._innerList.GetNewlyAddedOrChangedInstances();
		}

		/// <summary>
		/// delegates to inner list
		/// </summary>
		public virtual Guid[] GetRemovedInstanceIDs()
		{
			return this._innerList.GetRemovedInstanceIDs();
		}


		/// <summary>
		/// delegates to inner list
		/// </summary>
		public virtual void FillFromPersist(IEnumerable<T> yInstances)
		{
			this._innerList.FillFromPersist(yInstances);
		}

		/// <summary>
		/// delegates to inner list
		/// </summary>
		public virtual void PushDisableMonitorChanges()
		{
			this._innerList.PushDisableMonitorChanges();
		}

		/// <summary>
		/// delegates to inner list
		/// </summary>
		public virtual void PopEnableMonitorChanges()
		{
			this._innerList.PopEnableMonitorChanges();
		}

		/// <summary>
		/// delegates to inner list
		/// </summary>
		public virtual IDisposable PushPopDisableMonitorChangesSection()
		{
			// The level is pushed before returning, and disposing the section pops it through the
			// callback, so each section pairs one push with one pop.
			this.PushDisableMonitorChanges();
			return new PushPopSectionWithCallback(delegate ()
			{
				this.PopEnableMonitorChanges();
			});
		}

		/// <summary>
		/// Sortiert mit System.Collections.Generic.IComparer der List (Kollektion)
		/// </summary>
		/// <param name="yComparer">Sortierer</param>
		public virtual void Sort(IComparer<T> yComparer)
		{
			// Routed to the inner Sort(IComparer<T>), which sorts the whole list.
			_innerList.Sort(yComparer);
		}

		/// <summary>
		/// <para>Sortiert mit System.Collections.Generic.IComparer der List (Kollektion)</para>
		/// </summary>
		/// <param name="yIndex">Start Index</param>
		/// <param name="yCount">Anzahl Objekte</param>
		/// <param name="yComparer">Sortierer</param>
		public virtual void Sort(int yIndex, int yCount, IComparer<T> yComparer)
		{
			_innerList.Sort(yIndex, yCount, yComparer);
		}

		/// <summary>
		/// <para>Gibt einen remotingfähigen Enumerator über die Collection zurück</para>
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			return new CollectionEnumeratorMarshalByRefWithLifetimeManagement<T>((IList<T>)this._innerList);
		}
		#region IList<T> Members

		int IList<T>.IndexOf(T item)
		{
			return ((IList<T>)this._innerList).IndexOf(item);
		}

		void IList<T>.Insert(int index, T item)
		{
			((IList<T>)this._innerList).Insert(index, item);
		}

		void IList<T>.RemoveAt(int index)
		{
			((IList<T>)this._innerList).RemoveAt(index);
		}

		#endregion

		#region ICollection<T> Members

		void ICollection<T>.Add(T item)
		{
			((ICollection<T>)this._innerList).Add(item);
		}

		bool ICollection<T>.Contains(T item)
		{
			return ((ICollection<T>)this._innerList).Contains(item);
		}

		void ICollection<T>.CopyTo(T[] array, int arrayIndex)
		{
			((ICollection<T>)this._innerList).CopyTo(array, arrayIndex);
		}

		bool ICollection<T>.IsReadOnly
		{
			// Delegates to the inner list, which always reports false.
			get { return ((ICollection<T>)this._innerList).IsReadOnly; }
		}

		bool ICollection<T>.Remove(T item)
		{
			return ((ICollection<T>)this._innerList).Remove(item);
		}

		#endregion

		#region IEnumerable Members


		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion

		#region IChangeMonitorable Members

		/// <summary>
		/// delegates to inner list
		/// </summary>
		public virtual bool Changed
		{
			get { return this._innerList.Changed; }
		}

		/// <summary>
		/// delegates to inner list
		/// </summary>
		public virtual void ResetChangedStatus()
		{
			this._innerList.ResetChangedStatus();
		}

		#endregion

		#region ICloneImportable Members

		/// <summary>
		/// delegates to inner list
		/// </summary>
		public virtual void ImportFromClone(object yClone)
		{
			this._innerList.ImportFromClone(yClone);
			return;
		}

		public bool InEditMode
		{
			get { return this._innerList.InEditMode; }
		}


		public virtual void EndEdit()
		{
			this._innerList.EndEdit();
		}

		public virtual void CancelEdit()
		{
			this._innerList.CancelEdit();
		}

		public virtual void BeginEdit()
		{
			this._innerList.BeginEdit();
		}

		#endregion

		#region IIDTaintedCollectionParentEx Members

		/// <summary>
		/// Empty hooks for subclasses. Each runs before the notification is passed on to the
		/// parent.
		/// </summary>
		protected virtual void HandleClear()
		{
		}

		protected virtual void HandleAddOrInsert(int yIndex, object yObject, bool yAlreadyAdded)
		{
		}

		protected virtual void HandleObjectRemove(object yValue, bool yIsClear, bool yAlreadyRemoved)
		{
		}

		protected virtual void HandleItemDataHolderDataWasChanged(DataChangedEventArgs e)
		{
		}

		protected virtual void HandleListChanged()
		{
		}

		void IIDTaintedCollectionParentEx.OnListCleared()
		{
			this.HandleClear();
			// Forwarded only when the parent implements the extended interface.
			if (this._parentEx != null)
			{
				this._parentEx.OnListCleared();
			}
		}

		void IIDTaintedCollectionParentEx.OnHandleAddOrInsert(int yIndex, object yObject, bool yAlreadyAdded)
		{
			this.HandleAddOrInsert(yIndex, yObject, yAlreadyAdded);
			if (this._parentEx != null)
			{
				this._parentEx.OnHandleAddOrInsert(yIndex, yObject, yAlreadyAdded);
			}
		}

		void IIDTaintedCollectionParentEx.OnHandleObjectRemove(object yValue, bool yIsClear, bool yAlreadyRemoved)
		{
			this.HandleObjectRemove(yValue, yIsClear, yAlreadyRemoved);
			if (this._parentEx != null)
			{
				this._parentEx.OnHandleObjectRemove(yValue, yIsClear, yAlreadyRemoved);
			}
		}

		void IIDTaintedCollectionParent.OnItemDataHolderDataWasChanged(DataChangedEventArgs e)
		{
			this.HandleItemDataHolderDataWasChanged(e);
			// Forwarded to any parent, since this member belongs to the base parent interface.
			if (this._parentSimple != null)
			{
				this._parentSimple.OnItemDataHolderDataWasChanged(e);
			}
		}

		void IIDTaintedCollectionParent.OnListChanged()
		{
			this.HandleListChanged();
			if (this._parentSimple != null)
			{
				this._parentSimple.OnListChanged();
			}
		}

		#endregion
	}
}
