using System;
using System.Collections;

namespace CALNETEC.Common
{
	/// <summary>
	/// Typsichere <see cref="CollectionBaseEx"/>: Einträge vom Typ T, Nachbenachrichtigungen mit T.
	/// </summary>
	[Serializable]
	public abstract class CollectionBaseExTyped<T> : CollectionBaseEx where T : class
	{
		protected CollectionBaseExTyped()
		{
		}

		public int Add(T yValue)
		{
			return List.Add(yValue);
		}

		public void Remove(T yValue)
		{
			List.Remove(yValue);
		}

		protected override void OnInsertCompleted(int yIndex, object yValue)
		{
			base.OnInsertCompleted(yIndex, yValue);
			OnInsertCompleted(yIndex, (T)yValue);
		}

		protected override void OnRemoveCompleted(int yIndex, object yValue)
		{
			base.OnRemoveCompleted(yIndex, yValue);
			OnRemoveCompleted(yIndex, (T)yValue);
		}

		protected override void OnSetCompleted(int yIndex, object yOldValue, object yNewValue)
		{
			base.OnSetCompleted(yIndex, yOldValue, yNewValue);
			OnSetCompleted(yIndex, (T)yOldValue, (T)yNewValue);
		}

		/// <summary>
		/// Nach dem Einfügen von yValue an yIndex.
		/// </summary>
		protected virtual void OnInsertCompleted(int yIndex, T yValue)
		{
		}

		/// <summary>
		/// Nach dem Entfernen von yValue von yIndex.
		/// </summary>
		protected virtual void OnRemoveCompleted(int yIndex, T yValue)
		{
		}

		/// <summary>
		/// Nach dem Ersetzen von yOldValue durch yNewValue an yIndex.
		/// </summary>
		protected virtual void OnSetCompleted(int yIndex, T yOldValue, T yNewValue)
		{
		}
	}
}
