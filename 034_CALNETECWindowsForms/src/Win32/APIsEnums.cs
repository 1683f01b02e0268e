using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Win32 constants used with the APIs* declarations.
	/// </summary>
	public static class APIsEnums
	{
		/// <summary>
		/// nCmdShow values of ShowWindow (SW_*).
		/// </summary>
		public enum ShowWindowStyles
		{
			RESTORE = 9
		}

		/// <summary>
		/// wRemoveMsg values of PeekMessage (PM_*).
		/// </summary>
		[Flags]
		public enum PeekMessageFlags
		{
			NOREMOVE = 0
		}

		/// <summary>
		/// List view messages (LVM_FIRST + n).
		/// </summary>
		public enum ListViewMessages
		{
			SETCOLUMNORDERARRAY = 0x1000 + 58,
			GETCOLUMNORDERARRAY = 0x1000 + 59
		}

		/// <summary>
		/// Access and share modes of structured storage (objbase.h).
		/// </summary>
		[Flags]
		public enum STGM
		{
			STGM_READWRITE = 0x00000002,
			STGM_SHARE_EXCLUSIVE = 0x00000010,
			STGM_CREATE = 0x00001000
		}
	}
}
