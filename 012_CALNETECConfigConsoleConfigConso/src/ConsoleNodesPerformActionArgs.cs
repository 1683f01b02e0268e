/*
 * Action event data that also carries dirt flags; NodesDirty holds the enum's default value until
 * someone sets it.
 */
namespace CALNETEC.ConfigConsole.ConfigConsole {
	public class ConsoleNodesPerformActionArgs: ConsoleNodesActionArgs{
		private ConsoleNodeDirtyTypes _nodeDirty;
		public ConsoleNodesPerformActionArgs(ConsoleNodeAction yAction,params ConsoleNodeBase[] yNodes):base(yAction,yNodes) {}
		#region Properties
		public ConsoleNodeDirtyTypes NodesDirty{get{return _nodeDirty;} set {_nodeDirty=value; }}
		#endregion
	}
}
