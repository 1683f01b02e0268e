namespace CALNETEC.Windows.Forms {
	/// <summary>
	/// Win32 constants that the controls' WndProc overrides compare messages against.
	/// </summary>
	public static class Native {
		public enum WindowMessages {
			WM_NCHITTEST = 0x0084,
		}
	}
}
