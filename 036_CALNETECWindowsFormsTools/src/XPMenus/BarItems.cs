using System;
using System.Collections;
using CALNETEC.Collections;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// A list of BarItems. The list of a manager hands each item it takes the manager.
	/// </summary>
	public class BarItems : ArrayListExt
	{
		internal BarManager manager;

		public BarItems() : base()
		{
		}

		public new BarItem this[int index]
		{
			get
			{
				return (BarItem)base[index];
			}
			set
			{
				base[index] = value;
			}
		}

		protected override void AddHandlers(object item)
		{
			if(!(item is BarItem))
				throw new ArrayTypeMismatchException();
			if(manager != null)
				((BarItem)item).Manager = manager;
			base.AddHandlers(item);
		}

		/// <summary>
		/// The first item with the given ID, or null.
		/// </summary>
		public BarItem FindItem(string id)
		{
			foreach(BarItem item in this)
				if(item.ID == id)
					return item;
			return null;
		}

		/// <summary>
		/// An ID is valid for an item when it is not empty and no other item of the list has it.
		/// </summary>
		public bool IsValidItemID(BarItem item, string id)
		{
			if(id == null || id.Length == 0)
				return false;
			foreach(BarItem other in this)
				if(other != item && other.ID == id)
					return false;
			return true;
		}
	}
}
