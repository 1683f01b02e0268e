using System;
using System.ComponentModel;

namespace CALNETEC.Common
{
	#region IE2KListDataItem
	public interface IE2KListDataItem : IComparable
	{
		string Name { get; set; }
		string Description { get; set; }
		string ImageKeyName { get; set; }
		object Tag { get; set; }

		#region Methods To Access the Tag
		/// <summary>
		/// Gives a typed view of Tag, so callers need not cast it themselves.
		/// </summary>
		T GetTagAs<T>();
		T GetTagAs<T>(T yDefault);
		string TagAsString { get; }
		Guid TagAsID { get; }
		#endregion
	}
	#endregion
}
