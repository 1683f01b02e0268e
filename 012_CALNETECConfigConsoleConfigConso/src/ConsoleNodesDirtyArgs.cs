/*
 * Event data for NodeDirty: the node's whole set of dirt flags after the change, not just the
 * added ones; only code in this assembly can build it.
 */
namespace CALNETEC.ConfigConsole.ConfigConsole {
	public class ConsoleNodesDirtyArgs:ConsoleNodesArgs {
		private ConsoleNodeDirtyTypes _nodeDirty;
		#region Constructors
		internal ConsoleNodesDirtyArgs(ConsoleNodeDirtyTypes yTypes,params ConsoleNodeBase[] yNodes):base(yNodes) {
			_nodeDirty=yTypes;
		}
		#endregion
		#region Properties
		public ConsoleNodeDirtyTypes NodeDirty{get{return _nodeDirty;}}
		#endregion
	}
}
