#region Using Directives
using System;
#endregion

namespace CALNETEC.Windows.Forms.FileSystem {

	/// <summary>
	/// Legt fest, welcher Dialog zur Ordnerauswahl verwendet wird.
	/// </summary>
	[Serializable]
	public enum PELMETRAFolderDialogStyle {
		/// <summary>
		/// Values 0 and 1 are stored, so they must not be changed.
		/// </summary>
		FolderBrowserDialog	= 0,
		OpenFolderDialog	= 1,
	}

	[Serializable]
	[Flags]
	public enum PELMETRAOpenFileDialogOptions {
		/// <summary>
		/// Bit flags; None is 0.
		/// </summary>
		None				= 0x0000,
		MultiSelect			= 0x0001,
		RestoreDirectory	= 0x0002,
	}

	/// <summary>
	/// Event signature for folder selection.
	/// </summary>
	public delegate void SelectFolderEventHandler( object ySender, SelectFolderEventArgs yArgs );

}
