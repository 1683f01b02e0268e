using System;

namespace CALNETEC.Infos {
	/// <summary>
	/// enumeration ActivateCacheHint
	/// </summary>
	[Serializable()]
	public enum ActivateCacheHint : int { No = 0, Yes = 1 };
}
