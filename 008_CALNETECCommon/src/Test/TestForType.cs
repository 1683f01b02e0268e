/*
 * Logs the runtime type of a TestEnum value; the underlying type is looked up and discarded.
 */
using System;

namespace CALNETEC.Common.Test
{
	public class TestForType
	{
		public static void Main()
		{
			TestEnum te = TestEnum.AuchEinWert;
			Type vType = te.GetType();
			Enum.GetUnderlyingType(vType);
			DebugLogI.WriteLine("Typ:{0}", vType);
		}
	}
}
