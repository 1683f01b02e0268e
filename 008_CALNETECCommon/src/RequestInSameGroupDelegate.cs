namespace CALNETEC.Common
{
	#region BinaryDataProcCheckInSameGroupDelegate
	/// <summary>
	/// Returns true when both objects fall in one group. yState carries caller data.
	/// </summary>
	public delegate bool RequestInSameGroupDelegate(object yState, object yObject1, object yObject2);
	#endregion

	#region BinaryDataProcCheckInSameGroupDelegate<T>
	public delegate bool RequestInSameListGroupDelegate<T>(object yState, T yObject1, T yObject2);
	#endregion
}
