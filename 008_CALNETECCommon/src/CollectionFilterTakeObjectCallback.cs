using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für TakeObjectCallback.
	/// </summary>
	[global::System.Serializable]
	public delegate bool CollectionFilterTakeObjectCallback(object yObject);
}
