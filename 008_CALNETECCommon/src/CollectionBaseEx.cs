using System;
using System.Collections;

namespace CALNETEC.Common
{
	/// <summary>
	/// <see cref="CollectionBase"/> mit Nachbenachrichtigungen unter eigenen Namen
	/// (OnClearCompleted, OnInsertCompleted, OnRemoveCompleted, OnSetCompleted), die nach
	/// jeder Änderung über <see cref="CollectionBase.List"/> aufgerufen werden.
	/// </summary>
	[Serializable]
	public abstract class CollectionBaseEx : CollectionBase
	{
		protected CollectionBaseEx()
		{
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			OnClearCompleted();
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			OnInsertCompleted(index, value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			OnRemoveCompleted(index, value);
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			OnSetCompleted(index, oldValue, newValue);
		}

		/// <summary>
		/// Nach dem Leeren der Liste.
		/// </summary>
		protected virtual void OnClearCompleted()
		{
		}

		/// <summary>
		/// Nach dem Einfügen von yValue an yIndex.
		/// </summary>
		protected virtual void OnInsertCompleted(int yIndex, object yValue)
		{
		}

		/// <summary>
		/// Nach dem Entfernen von yValue von yIndex.
		/// </summary>
		protected virtual void OnRemoveCompleted(int yIndex, object yValue)
		{
		}

		/// <summary>
		/// Nach dem Ersetzen von yOldValue durch yNewValue an yIndex.
		/// </summary>
		protected virtual void OnSetCompleted(int yIndex, object yOldValue, object yNewValue)
		{
		}
	}
}
