using System;

namespace CALNETEC.Windows.Forms.Shared
{
	/// <summary>
	/// Conversions of pointer sized values.
	/// </summary>
	public class IntPointerHelper
	{
		private IntPointerHelper()
		{
		}

		/// <summary>
		/// The low 32 bits of a pointer sized value; ToInt32 would throw on a 64 bit value that
		/// does not fit.
		/// </summary>
		public static int ConvertToInt32(IntPtr value)
		{
			return unchecked((int)value.ToInt64());
		}
	}
}
