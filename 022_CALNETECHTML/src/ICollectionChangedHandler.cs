namespace CALNETEC.HTML
{
	/// <summary>
	/// Specifies whether a class has handler methods for removing, replacing or adding
	/// elements.
	/// </summary>
	public interface ICollectionChangedHandler
	{
		/// <summary>
		/// Callbacks that let an owner react to changes in a collection of HTMLObject elements.
		/// </summary>
		void HandleObjectRemoved(HTMLObject yObject);
		void HandleObjectAdded(int yIndex, HTMLObject yObject);
		void HandleObjectReplaced(int yIndex, HTMLObject yOldObject, HTMLObject yNewObject);
		void HandleListCleared();
	}
}
