using System;
using System.Collections.Generic;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
	/// <summary>
	/// Die Lizenzzuordnungen eines Holders (siehe LizenzMappingBase).
	/// </summary>
	[Serializable]
	public class LizenzAssignmentCollection : List<LizenzAssignment>
	{
	}
}
