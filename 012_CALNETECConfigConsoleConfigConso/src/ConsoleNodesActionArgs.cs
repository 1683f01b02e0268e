/*
 * Arguments for node action handlers: the action concerned and the nodes it applies to, which are
 * handed on to the base ConsoleNodesArgs.
 */
namespace CALNETEC.ConfigConsole.ConfigConsole {
	public class ConsoleNodesActionArgs:ConsoleNodesArgs {
		private ConsoleNodeAction _action;
		#region Constructors
		public ConsoleNodesActionArgs(ConsoleNodeAction yAction,params ConsoleNodeBase[] yNodes):base(yNodes) {
			_action=yAction;
		}
		#endregion
		#region Properties
		public ConsoleNodeAction Action{get{return _action;}}
		/// <summary>
		/// The first of Nodes, null when there is none.
		/// </summary>
		public ConsoleNodeBase Node{
			get{
				// Both checks are needed, since indexing a null or empty Nodes array would throw.
				if (Nodes!=null && Nodes.Length>0) {
					return Nodes[0];
				}
				return null;
			}
		}
		#endregion
	}
}
