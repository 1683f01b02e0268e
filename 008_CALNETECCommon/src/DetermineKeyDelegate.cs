namespace CALNETEC.Common
{
	/// <summary>
	/// generic delegates
	/// </summary>
	public delegate TKey DetermineKeyDelegate<TKey, TValue>(TValue yValue);
}
