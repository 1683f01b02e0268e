/*
 * Event plumbing for ListViewEx: a handler delegate and arguments carrying one ListViewItem, which
 * is null when the parameterless constructor is used.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	public delegate void ListViewExEventHandler(object sender, ListViewExEventArgs e);
	[Serializable]
	public class ListViewExEventArgs : EventArgs {
		private ListViewItem _item = null;

		public ListViewExEventArgs() : this(null) {}

		public ListViewExEventArgs(ListViewItem yItem) {
			this._item = yItem;
		}

		public ListViewItem Item {
			get {return(this._item);}
		}


	}
}
