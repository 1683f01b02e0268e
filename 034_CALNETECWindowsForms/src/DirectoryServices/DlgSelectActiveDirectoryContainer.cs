/*
 * Lets the user pick an Active Directory entry from a CtlActiveDirectoryTree docked above an
 * OK/Cancel panel. The caller reads SelectedEntry after the dialog closes with OK.
 */
using System;
using System.DirectoryServices;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.DirectoryServices
{
	/// <summary>
	/// Dialog to pick a container of the Active Directory from a CtlActiveDirectoryTree; OK is
	/// enabled while an entry is selected.
	/// </summary>
	public class DlgSelectActiveDirectoryContainer : Form
	{
		private CtlActiveDirectoryTree ctlTree;
		private Panel panButtons;
		private Button btnOK;
		private Button btnCancel;

		public DlgSelectActiveDirectoryContainer()
		{
			InitializeComponent();
			// The handler below runs only on later changes, so OK is set here to match the tree's
			// initial selection.
			btnOK.Enabled = ctlTree.SelectedEntry != null;
		}

		private void InitializeComponent()
		{
			this.ctlTree = new CtlActiveDirectoryTree();
			this.panButtons = new Panel();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.panButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// ctlTree
			// 
			this.ctlTree.Dock = DockStyle.Fill;
			this.ctlTree.Name = "ctlTree";
			this.ctlTree.TabIndex = 0;
			this.ctlTree.SelectedEntryChanged += new EventHandler(this.ctlTree_SelectedEntryChanged);
			// 
			// panButtons
			// 
			this.panButtons.Controls.Add(this.btnOK);
			this.panButtons.Controls.Add(this.btnCancel);
			this.panButtons.Dock = DockStyle.Bottom;
			this.panButtons.Size = new Size(392, 36);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(228, 7);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(309, 7);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Abbrechen";
			// 
			// DlgSelectActiveDirectoryContainer
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(392, 400);
			this.Controls.Add(this.ctlTree);
			this.Controls.Add(this.panButtons);
			this.MinimizeBox = false;
			this.Name = "DlgSelectActiveDirectoryContainer";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Active Directory-Container auswählen";
			this.panButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The chosen container, or null.
		/// </summary>
		public DirectoryEntry SelectedEntry
		{
			get { return ctlTree.SelectedEntry; }
		}

		private void ctlTree_SelectedEntryChanged(object sender, EventArgs e)
		{
			btnOK.Enabled = ctlTree.SelectedEntry != null;
		}
	}
}
