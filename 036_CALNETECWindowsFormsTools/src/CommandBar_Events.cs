namespace CALNETEC.Windows.Forms.Tools {
	using System;
	using System.Drawing;


	#region CommandBar Wrapping EventArgs

	/// <summary>
	/// Provides data for the CBarResizing and CBarResized events.
	/// </summary>
	public class CommandBarWrappingEventArgs : EventArgs {

		protected Size szClient = System.Drawing.Size.Empty;
		protected CommandBarResizeType cbResizeType = CommandBarResizeType.None;

		/// <summary>
		/// Creates a new instance of CommandBarWrappingEventArgs
		/// </summary>
		public CommandBarWrappingEventArgs(Size clientsize, CommandBarResizeType resizetype) {
			szClient = clientsize;
			cbResizeType = resizetype;
		}

		/// <summary>
		/// Gets or sets the client size of the CommandBar.
		/// </summary>
		public Size ClientSize {
			get { return szClient; }
			// This is settable so handlers can alter the size, and later handlers see the altered
			// value.
			set { szClient = value; }
		}

		/// <summary>
		/// Gets the type of resizing as a value of the <see cref="CommandBarResizeType"/> enumeration.
		/// </summary>
		public CommandBarResizeType CommandBarResizeType {
			// This is fixed at construction, so handlers cannot change the kind of resizing.
			get { return cbResizeType; }
		}
	} 

	#endregion

	#region CommandBar StateChanging EventArgs

	/// <summary>
	/// Provides data for the CBarStateChanging event.
	/// </summary>
	public class CommandBarStateChangingEventArgs : EventArgs {

		protected CommandBarDockState cbarDockState = CommandBarDockState.None;

		/// <summary>
		/// Creates a new instance of CommandBarStateChangingEventArgs
		/// </summary>
		public CommandBarStateChangingEventArgs(CommandBarDockState state) {
			cbarDockState = state;
		}

		/// <summary>
		/// Gets or sets the DockState for the CommandBar.
		/// </summary>
		public CommandBarDockState NewDockState {
			get { return cbarDockState; }
			// Handlers share this one instance, so each sees the state left by earlier handlers,
			// and a later handler can override it.
			set { cbarDockState = value; }
		}
	} 

	#endregion
}
