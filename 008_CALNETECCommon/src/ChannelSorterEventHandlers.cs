using System;


namespace CALNETEC.Common
{
	#region Events
	/// <summary>
	/// Both handlers use the usual shape of a sender plus event arguments.
	/// </summary>
	[global::System.Serializable]
	public delegate void ChannelSorterDataSortedEventHandler(object ySender, ChannelSorterDataSortedEventArgs yArgs);
	[global::System.Serializable]
	public delegate void ChannelSorterDetermineNextDataEventHandler(object ySender, ChannelSorterDetermineNextDataEventArgs yArgs);
	#endregion
}
