/*
 * Holds the child nodes of one owning node, built on CollectionBase. Add and the index setter make
 * the owner each node's parent, and CollectionBase's completion hooks mark the owner
 * SubNodes-dirty after every insert, replace, remove or clear. It can also be bound to a ListView
 * whose items carry nodes in their Tag, so that a node can be selected there.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using CALNETEC.Common;
namespace CALNETEC.ConfigConsole.ConfigConsole {
	public class ConsoleNodeCollection:CollectionBase {
		ConsoleNodeBase _parentNode;
		ListView _showingListView;
		bool _multiSelect;

		public ConsoleNodeCollection(ConsoleNodeBase yParentNode) {
			_parentNode=yParentNode;
		}
		#region Add,Remove,Indexer-Management
		/// <summary>
		/// A null node fails at SetParentNode before anything is added.
		/// </summary>
		public virtual int Add(ConsoleNodeBase yConsoleNode) {
			yConsoleNode.SetParentNode(_parentNode);
			return List.Add(yConsoleNode);
		}
		public virtual ConsoleNodeBase this [int yIndex] {
			get {
				return (ConsoleNodeBase)List[yIndex];
			}
			set {
				value.SetParentNode(_parentNode);
				List[yIndex]=value;
			}

		}

		/// <summary>
		/// Nodes not in the list are ignored; a removed node keeps its ParentNode.
		/// </summary>
		public void Remove(ConsoleNodeBase yNode) {
			if (List.Contains(yNode)) {
				List.Remove(yNode);
			}
		}
		#endregion
		#region Set Dirty
		protected override void OnInsertComplete(int index, object value) {
			base.OnInsertComplete (index, value);
			this.SetParentDirty();
		}
		protected override void OnSetComplete(int index, object oldValue, object newValue) {
			base.OnSetComplete (index, oldValue, newValue);
			this.SetParentDirty();
		}

		protected override void OnClearComplete() {
			base.OnClear();
			this.SetParentDirty();
		}

		protected override void OnRemoveComplete(int index, object value) {
			base.OnRemoveComplete (index, value);
			this.SetParentDirty();
		}

		private void SetParentDirty() {
			this._parentNode.SetDirtySubNodes();
		}

		#endregion
		#region Datenbindung
		public ListView ShowingListView{
			get {
				return _showingListView;
			}
			set {
				_showingListView=value;
			}
		}
		/// <summary>
		/// Switches to the ListView's thread when needed, clears the selection, then selects and
		/// focuses the first item whose Tag is this exact node; if none matches, nothing stays
		/// selected.
		/// </summary>
		public void SelectInListView(ConsoleNodeBase yNode) {
			if (_showingListView!=null) { // Für wizardulars...
				if (_showingListView.InvokeRequired) {
					_showingListView.Invoke(new ConsoleNodeTellerDelegate(SelectInListView),new object[]{yNode});
				} else {
					_showingListView.SelectedItems.Clear();
					foreach (ListViewItem item in _showingListView.Items) {
						if (item.Tag==yNode) {
							if (!item.Selected) {
								item.Selected=true;
							}
							if (!item.Focused) {
								item.Focused=true;
							}
							break;
						}
						
					}
				}
			}
		}
		#endregion
		public bool MultiSelect{
			get {
				return _multiSelect;
			}
			set {
				_multiSelect=value;
			}
		}
		#region Convenience
		public ConsoleNodeBase[] ToArray() { return ToArray<ConsoleNodeBase>(); }
		/// <summary>
		/// ArrayList.ToArray(Type) throws InvalidCastException if any element is not a T.
		/// </summary>
		public T[] ToArray<T>() where T:ConsoleNodeBase { return InnerList.ToArray(typeof(T)) as T[]; }
		#endregion
	}
}
