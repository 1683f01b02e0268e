using Tai = CALNETEC.Common.IIDTaintedObject;
using Tac = CALNETEC.Common.IIDTaintedCollectionParent;
using CALNETEC.Common.SQL.Universal;

namespace CALNETEC.Common
{
	public interface IIDTaintedCollectionParent
	{
		void OnItemDataHolderDataWasChanged(DataChangedEventArgs e);
		void OnListChanged();
	}

	public interface IIDTaintedCollectionParentEx : IIDTaintedCollectionParent
	{
		void OnListCleared();
		/// <summary>
		/// yAlreadyAdded tells whether the collection already held yObject at the time of this
		/// call.
		/// </summary>
		void OnHandleAddOrInsert(int yIndex, object yObject, bool yAlreadyAdded);
		/// <summary>
		/// yIsClear marks removals that happen as part of clearing the whole list.
		/// </summary>
		void OnHandleObjectRemove(object yValue, bool yIsClear, bool yAlreadyRemoved);
	}

}
