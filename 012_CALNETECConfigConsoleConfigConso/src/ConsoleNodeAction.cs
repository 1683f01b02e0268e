using System;
using System.Windows.Forms;
namespace CALNETEC.ConfigConsole.ConfigConsole {
	/// <summary>
	/// An action of a node, shown by the console as a menu entry. A DisplayName of "-" is a
	/// separator.
	/// </summary>
	public class ConsoleNodeAction {
		public event PerformConsoleNodesActionDelegate OnAction;
		public event ConsoleNodesActionGetAbilityDelegate GetEnabled;
		public event ConsoleNodesActionGetAbilityDelegate GetChecked;
		private string _displayName=String.Empty;
		private ConsoleNodeActionCollection _subActions;
		private Shortcut _shortCut=Shortcut.None;
		private bool _multipleEnabled;
		private bool _visibleInSubNode;
		public ConsoleNodeAction(string yDisplayName) {
			_displayName=yDisplayName;
			_subActions=new ConsoleNodeActionCollection(null);
		}
		#region Properties
		public string DisplayName{
			get{return _displayName;}
			set{_displayName=value;}
		}
		public ConsoleNodeActionCollection SubActions{get{return _subActions;}}
		public Shortcut ShortCut{
			get{return _shortCut;}
			set{_shortCut=value;}
		}
		/// <summary>
		/// Gibt an, ob die Action auch für mehrere markierte Knoten zugleich angeboten wird
		/// </summary>
		public bool MultipleEnabled{
			get{return _multipleEnabled;}
			set{_multipleEnabled=value;}
		}
		/// <summary>
		/// Gibt an, ob die Action auch in den Unterknoten angeboten wird
		/// </summary>
		public bool VisibleInSubNode{
			get{return _visibleInSubNode;}
			set{_visibleInSubNode=value;}
		}
		#endregion
		#region Performing
		/// <summary>
		/// Raises OnAction; the console calls it when the user picks the action.
		/// </summary>
		internal void PerformAction(object sender,ConsoleNodesPerformActionArgs e) {
			if (OnAction!=null) {
				OnAction(sender,e);
			}
		}
		/// <summary>
		/// True without a GetEnabled handler.
		/// </summary>
		internal bool IsEnabled(object sender,ConsoleNodesActionArgs e) {
			return GetEnabled==null || GetEnabled(sender,e);
		}
		/// <summary>
		/// False without a GetChecked handler.
		/// </summary>
		internal bool IsChecked(object sender,ConsoleNodesActionArgs e) {
			return GetChecked!=null && GetChecked(sender,e);
		}
		#endregion

	}
}
