using System.Windows.Forms;
using System.Text;
using Microsoft.Win32;
using CALNETEC.Windows.Forms.Shared;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Converts the key values to char values while keeping credit for diacritics
	/// </summary>
	public class KeyPressHelper
	{
		/// <summary>
		/// Converts a virtual key to a single character without a scan code.
		/// </summary>
		public static char ConvertKeyToChar(int yKeyData, ref bool yWasDiacritic)
		{
			return ConvertKeyToChar(yKeyData, 0, ref yWasDiacritic);
		}

		/// <summary>
		/// Converts a key stroke to a single character, and lets callers know if the character is part of a diacritic mark
		/// </summary>
		/// <param name="yMessage">The prepopulated Message object to parse</param>
		/// <returns>The converted character</returns>
		public static char ConvertKeyToCharForProcessCmdKey(Message yMessage, ref bool yWasDiacritic)
		{
			// Bits 16 to 23 of a key message's LParam hold the scan code; for example, 0x00AB0001
			// masked and shifted gives 0xAB.
			return ConvertKeyToChar(IntPointerHelper.ConvertToInt32(yMessage.WParam), (int) ((CALNETEC.Runtime.InteropServices.NativeMethods.ConvertPointerTo32bit(yMessage.LParam) & 0xFF0000) >> 16), ref yWasDiacritic);
		}

        /// <summary>
        /// Converts the key values to char values while keeping credit for diacritics
        /// </summary>
        /// <param name="yVirtKey">Virtual key code</param>
        /// <param name="yScanCode">Scan code of the key</param>
		/// <param name="yWasDiacritic">Set to true if the key is a diacritic (dead) key</param>
		/// <returns>The converted character, or '\0' if none</returns>
        public static char ConvertKeyToChar(int yVirtKey, int yScanCode, ref bool yWasDiacritic)
        {
			// Filled with the state of every virtual key, so ToUnicode can apply Shift, AltGr and
			// Caps Lock.
			byte[] yKeyState = new byte[256];
			char resultingChar = '\0';
			
			int rc = 0;
			// If the keyboard state cannot be read, '\0' is returned and the diacritic flag is
			// left untouched.
			if (CALNETEC.Runtime.InteropServices.NativeMethods.GetKeyboardState(yKeyState))
            {
				StringBuilder strBuilder = new StringBuilder();
				strBuilder.EnsureCapacity(64);  // Pad by double.
				rc = CALNETEC.Runtime.InteropServices.NativeMethods.ToUnicode((uint)yVirtKey, (uint)yScanCode, yKeyState, strBuilder, 32, 0);
				// ToUnicode returns -1 for a dead key. The flag is only ever set here, never
				// cleared, so a value of true passed in stays true.
				if (rc == -1)
                    yWasDiacritic = true;
				string str = "";
				// A positive result is the number of characters written. Only the first is
				// returned, so a second character from a dead key that cannot combine is dropped.
				if (rc > 0)
				{
					str = strBuilder.ToString();
					if (str.Length > 0)
						resultingChar = str[0];
				}
			}
			
			return resultingChar;
        }
	}
}
