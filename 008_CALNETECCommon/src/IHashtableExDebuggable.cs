using System.Collections.Generic;

namespace CALNETEC.Common
{
	internal interface IHashtableExDebuggable
	{
		/// <summary>
		/// Supplies the entries shown by the debugger view proxy. It is visible only inside this
		/// assembly.
		/// </summary>
		IEnumerable<HashtableExDebugViewProxy.KeyValuePairDebug> GetDictionaryEntriesForDebug();
	}
}
