/*
 * Event data carrying the nodes an event is about, plus a details window that code handling the
 * event can set.
 */
using System;
using System.ComponentModel;
namespace CALNETEC.ConfigConsole.ConfigConsole {
	public class ConsoleNodesArgs:EventArgs {
		private ConsoleNodeBase[] _nodes;
		private CALNETEC.Windows.Forms.DetailsWindow _detailsWindow;
		#region Constructors
		/// <summary>
		/// The array is kept as passed, not copied.
		/// </summary>
		public ConsoleNodesArgs(ConsoleNodeBase[] yNodes) {
			_nodes=yNodes;
		}
		#endregion
		#region Properties
		[
		EditorBrowsable(EditorBrowsableState.Advanced)
		]
		public ConsoleNodeBase[] Nodes{get{return _nodes;}}
		[
		EditorBrowsable(EditorBrowsableState.Advanced)
		]
		public CALNETEC.Windows.Forms.DetailsWindow DetailsWindow {
			get{return _detailsWindow;}
			set{_detailsWindow=value;}
		}
		#endregion
	}
}
