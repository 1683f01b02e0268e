using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Shows the MDI children of a form as tabs. Ctrl+Tab and Ctrl+Shift+Tab switch to the next
	/// and the previous child.
	/// </summary>
	[ToolboxItem(false)]
	public class TabbedMDIManager : Component
	{
		private Form mdiParent = null;

		public TabbedMDIManager()
		{
		}

		/// <summary>
		/// The MDI container whose children are shown as tabs.
		/// </summary>
		[Browsable(false)]
		public Form MdiParent
		{
			get { return mdiParent; }
			set { mdiParent = value; }
		}

		/// <summary>
		/// Handles the keys that switch between the children; true when the key was taken.
		/// </summary>
		public bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if(mdiParent == null)
				return false;
			Keys key = keyData & Keys.KeyCode;
			Keys modifiers = keyData & Keys.Modifiers;
			if(key != Keys.Tab || (modifiers != Keys.Control && modifiers != (Keys.Control | Keys.Shift)))
				return false;
			Form[] children = mdiParent.MdiChildren;
			if(children.Length == 0)
				return false;
			int index = Array.IndexOf(children, mdiParent.ActiveMdiChild);
			if(modifiers == Keys.Control)
				index = (index + 1) % children.Length;
			else
				index = (index <= 0 ? children.Length : index) - 1;
			children[index].Activate();
			return true;
		}
	}
}
