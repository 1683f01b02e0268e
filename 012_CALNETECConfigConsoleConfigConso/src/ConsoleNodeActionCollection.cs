using System;
using System.Collections;
namespace CALNETEC.ConfigConsole.ConfigConsole {
	/// <summary>
	/// The actions of one node (or the sub actions of one action, then without node).
	/// </summary>
	public class ConsoleNodeActionCollection:CollectionBase {
		private ConsoleNodeBase _node;
		public ConsoleNodeActionCollection(ConsoleNodeBase yNode) {
			_node=yNode;
		}
		#region Adding
		public int Add(ConsoleNodeAction yAction) {
			return List.Add(yAction);
		}
		public ConsoleNodeAction AddNewAction(string yDisplayName) {
			ConsoleNodeAction newAction=new ConsoleNodeAction(yDisplayName);
			this.Add(newAction);
			return newAction;
		}
		public ConsoleNodeAction AddSeparator() {
			return AddSeparator(false);
		}
		/// <summary>
		/// A separator is an action named "-"; yVisibleInSubNode as for other actions.
		/// </summary>
		public ConsoleNodeAction AddSeparator(bool yVisibleInSubNode) {
			ConsoleNodeAction separator=AddNewAction("-");
			separator.VisibleInSubNode=yVisibleInSubNode;
			return separator;
		}
		#endregion
		/// <summary>
		/// The node owning these actions; null for sub actions.
		/// </summary>
		public ConsoleNodeBase Node {get {return _node;}}
	}
}
