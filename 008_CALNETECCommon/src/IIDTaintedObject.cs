using System;

namespace CALNETEC.Common
{
	public interface IIDTaintedObject
	{
		/// <summary>
		/// Items are identified by this Guid, which has no setter here.
		/// </summary>
		Guid ID { get; }
	}
}
