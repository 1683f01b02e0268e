using System;
using System.Collections;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <sammary>
	/// Collection of XPTaskBarItem objects.
	/// </sammary>
	public class XPTaskBarItemsCollection : CALNETEC.Collections.ArrayListExt
	{
		/// <sammary>
		/// Default constructor.
		/// </sammary>
		public XPTaskBarItemsCollection()
		{
		}

		/// <sammary>
		/// Returns an XPTaskBarItem object at the specified index.
		/// </sammary>
		public new XPTaskBarItem this[int index]
		{
			get
			{
				// The cast cannot fail for stored elements because insertion only accepts
				// XPTaskBarItem.
				return (XPTaskBarItem)base[index];
			}
			set
			{
				base[index] = value;
			}
		}

		/// <override></override>
		protected override void AddHandlers(object newItem) 
		{
            // Every insertion path reaches this check, so a non-item is rejected here before the
            // base attaches change handlers.
            if(!(newItem is XPTaskBarItem))
                throw new ApplicationException("Only objects of type XPTaskBarItem can be added to the XPTaskBarItemsCollection list.");

			base.AddHandlers(newItem);
		}

		/// <sammary>
		/// Adds a range of items.
		/// </sammary>
		public virtual void AddRange(XPTaskBarItem[] items)
		{
            // The array is passed as an ICollection so each element goes through the base
            // insertion path and the type check above.
            base.AddRange((ICollection)items); 
		}
	}
}
