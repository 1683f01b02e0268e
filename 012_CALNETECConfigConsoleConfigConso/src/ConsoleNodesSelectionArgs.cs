namespace CALNETEC.ConfigConsole.ConfigConsole {
	/// <summary>
	/// Nodes is an empty array when built with no arguments.
	/// </summary>
	public class ConsoleNodesSelectionArgs : ConsoleNodesArgs {
		// Provides this eventargs to send all Selected consolenodes
		public ConsoleNodesSelectionArgs(params ConsoleNodeBase[] yNodes):base(yNodes) {}
	}
}
