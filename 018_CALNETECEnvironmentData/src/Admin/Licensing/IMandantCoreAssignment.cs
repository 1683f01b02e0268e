/*
 * Pairs a core name with a mandant id, both read-only.
 */
using System;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
	public interface IMandantCoreAssignment
	{
		string CoreName{get;}
		Guid MandantId{get;}
	}
}
