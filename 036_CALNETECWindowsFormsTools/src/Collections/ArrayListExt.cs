using System;
using System.Collections;
using CALNETEC.ComponentModel;

namespace CALNETEC.Collections
{
	/// <summary>
	/// An ArrayList that hooks every element it takes in and releases every element it lets go.
	/// Each insertion path runs AddHandlers before the element is stored, so a derived list can
	/// reject or prepare an element there; elements that report property changes
	/// (IChangeNotifyingItem) are followed through OnItemPropertyChanged while they are stored.
	/// </summary>
	public class ArrayListExt : ArrayList
	{
		/// <summary>
		/// Raised after elements were added or removed.
		/// </summary>
		internal event EventHandler ListChanged;

		/// <summary>
		/// Raised when a stored element reports a property change.
		/// </summary>
		internal event CALNETECPropertyChangedEventHandler ItemPropertyChanged;

		public ArrayListExt() : base()
		{
		}

		protected virtual void AddHandlers(object item)
		{
			IChangeNotifyingItem notifying = item as IChangeNotifyingItem;
			if(notifying != null)
				notifying.PropertyChanged += new CALNETECPropertyChangedEventHandler(OnItemPropertyChanged);
		}

		protected virtual void RemoveHandlers(object item)
		{
			IChangeNotifyingItem notifying = item as IChangeNotifyingItem;
			if(notifying != null)
				notifying.PropertyChanged -= new CALNETECPropertyChangedEventHandler(OnItemPropertyChanged);
		}

		protected virtual void OnItemPropertyChanged(object sender, CALNETECPropertyChangedEventArgs e)
		{
			if(ItemPropertyChanged != null)
				ItemPropertyChanged(sender, e);
		}

		protected virtual void OnListChanged()
		{
			if(ListChanged != null)
				ListChanged(this, EventArgs.Empty);
		}

		public override object this[int index]
		{
			get
			{
				return base[index];
			}
			set
			{
				object old = base[index];
				AddHandlers(value);
				base[index] = value;
				RemoveHandlers(old);
				OnListChanged();
			}
		}

		public override int Add(object value)
		{
			AddHandlers(value);
			int index = base.Add(value);
			OnListChanged();
			return index;
		}

		public override void AddRange(ICollection c)
		{
			InsertRange(Count, c);
		}

		public override void Insert(int index, object value)
		{
			AddHandlers(value);
			base.Insert(index, value);
			OnListChanged();
		}

		public override void InsertRange(int index, ICollection c)
		{
			foreach(object o in c)
				AddHandlers(o);
			base.InsertRange(index, c);
			OnListChanged();
		}

		public override void SetRange(int index, ICollection c)
		{
			foreach(object o in c)
				AddHandlers(o);
			for(int i = index; i < index + c.Count && i < Count; i++)
				RemoveHandlers(base[i]);
			base.SetRange(index, c);
			OnListChanged();
		}

		public override void Remove(object obj)
		{
			int index = IndexOf(obj);
			if(index >= 0)
				RemoveAt(index);
		}

		public override void RemoveAt(int index)
		{
			object old = base[index];
			base.RemoveAt(index);
			RemoveHandlers(old);
			OnListChanged();
		}

		public override void RemoveRange(int index, int count)
		{
			for(int i = index; i < index + count && i < Count; i++)
				RemoveHandlers(base[i]);
			base.RemoveRange(index, count);
			OnListChanged();
		}

		public override void Clear()
		{
			foreach(object o in this)
				RemoveHandlers(o);
			base.Clear();
			OnListChanged();
		}
	}
}
