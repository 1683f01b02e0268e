/*
 * A dialog that edits a folder node's caption and shows its icon, type, parent location and ID as
 * read-only labels. Both entry points, the two-argument constructor and
 * IE2KFormEditFolderNode.SetFolderNode, set _node before they read and validate, because the read
 * overrides dereference it. Validation rejects an empty name, or a name already in _itemNames. The
 * write step stores the trimmed text back into the node's Caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Images;


namespace CALNETEC.Windows.Forms.Controls.Folders
{
	/// <summary>
	/// Formular zur Editierung von einem FolderNode
	/// </summary>
	public class PELMETRAFormEditFolderNode : PELMETRADialogWithValidation, IE2KFormEditFolderNode
	{
		#region Interface

		/// <summary>
		/// When entered this way, _itemNames keeps whatever it held before; after the parameterless
		/// constructor that is an empty list, so only the empty-name check applies.
		/// </summary>
		void IE2KFormEditFolderNode.SetFolderNode(PELMETRAFolderNode yNode)
		{
			this._node = yNode;
			PELMETRAReadData();
			PELMETRAValidateData();
		}

		#endregion

		#region Fields

		private PELMETRAFolderNode _node = null;
		/// <summary>
		/// Names compared exactly after trimming; "Docs" and "docs" do not clash.
		/// </summary>
		private List<string> _itemNames = new List<string>();

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panelBase;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblIcon;
		private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtName;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel line;
		private System.Windows.Forms.Label lblHID;
		private System.Windows.Forms.Label lblID;
		private System.Windows.Forms.Label lblHParentURL;
		private System.Windows.Forms.Label lblParentURL;
		private System.Windows.Forms.Label lblTypeNameHRI;
		private System.Windows.Forms.Label lblSystem;

		#endregion

		#region ---

		public PELMETRAFormEditFolderNode(
			PELMETRAFolderNode yNode,
			IEnumerable<string> yItemNames
			)
			: this()
		{
			this._node = yNode;
			// Copies the sequence, so later changes to the caller's collection do not affect
			// validation.
			this._itemNames = new List<string>(yItemNames);
			PELMETRAReadData();
			PELMETRAValidateData();
		}

		public PELMETRAFormEditFolderNode() : base()
		{
			InitializeComponent();
			if (CALNETECRunMode.Active)
			{
				this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.COMMON.Properties);
			}
		}

		#endregion

		#region Overrides

		protected override void OnPELMETRAReadData()
		{
			base.OnPELMETRAReadData();
			this.txtName.Text = _node.Caption;
			// For system folders the name cannot be edited, and the "<System>" label is shown.
			this.txtName.ReadOnly = _node.IsSystem;
			this.lblSystem.Visible = _node.IsSystem;
			this.lblIcon.Image = PELMETRAImageListStatifier.GetImage32x32(_node.ImageKeyName);
			this.lblID.Text = _node.ID.ToString();
			this.lblTypeNameHRI.Text = _node.GetTypeNameHRI();
			// A root folder has no parent, so the label keeps its designer text "<ParentURL>".
			if (_node.Parent != null)
				this.lblParentURL.Text = _node.Parent.URL;
		}

		protected override void OnPELMETRAWriteData()
		{
			base.OnPELMETRAWriteData();
			_node.Caption = this.txtName.Text.Trim();
		}

		protected override bool OnPELMETRAValidateData(CheckErrorListener yListener, PELMETRANotificationEventArgs e)
		{
			// Both checks only add errors to the listener; the result comes from the base
			// validation.
			if (this.txtName.Text.Trim() == "")
				yListener.AddError("Ordnername darf nicht leer sein!");
			if (_itemNames.Contains(this.txtName.Text.Trim()))
				yListener.AddError("Ordnername bereits vorhanden!");

			return base.OnPELMETRAValidateData(yListener, e);
		}

		#endregion

		#region Code-von-Designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
		    panelBase = new System.Windows.Forms.Panel();
		    lblSystem = new System.Windows.Forms.Label();
		    lblTypeNameHRI = new System.Windows.Forms.Label();
		    lblHParentURL = new System.Windows.Forms.Label();
		    lblParentURL = new System.Windows.Forms.Label();
		    lblHID = new System.Windows.Forms.Label();
		    lblID = new System.Windows.Forms.Label();
		    line = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
		    txtName = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
		    lblIcon = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
		    panelBase.SuspendLayout();
		    SuspendLayout();
		    // 
		    // panelBase
		    // 
		    panelBase.Controls.Add(lblSystem);
		    panelBase.Controls.Add(lblTypeNameHRI);
		    panelBase.Controls.Add(lblHParentURL);
		    panelBase.Controls.Add(lblParentURL);
		    panelBase.Controls.Add(lblHID);
		    panelBase.Controls.Add(lblID);
		    panelBase.Controls.Add(line);
		    panelBase.Controls.Add(txtName);
		    panelBase.Controls.Add(lblIcon);
		    panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
		    panelBase.Location = new System.Drawing.Point(0, 0);
		    panelBase.Name = "panelBase";
		    panelBase.Size = new System.Drawing.Size(334, 250);
		    panelBase.TabIndex = 0;
		    // 
		    // lblSystem
		    // 
		    lblSystem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		    lblSystem.AutoSize = true;
		    lblSystem.Location = new System.Drawing.Point(264, 19);
		    lblSystem.Name = "lblSystem";
		    lblSystem.Size = new System.Drawing.Size(58, 13);
		    lblSystem.TabIndex = 8;
		    lblSystem.Text = "<System>";
		    // 
		    // lblTypeNameHRI
		    // 
		    lblTypeNameHRI.AutoSize = true;
		    lblTypeNameHRI.Location = new System.Drawing.Point(80, 19);
		    lblTypeNameHRI.Name = "lblTypeNameHRI";
		    lblTypeNameHRI.Size = new System.Drawing.Size(92, 13);
		    lblTypeNameHRI.TabIndex = 1;
		    lblTypeNameHRI.Text = "<TypeNameHRI>";
		    // 
		    // lblHParentURL
		    // 
		    lblHParentURL.AutoSize = true;
		    lblHParentURL.Location = new System.Drawing.Point(19, 79);
		    lblHParentURL.Name = "lblHParentURL";
		    lblHParentURL.Size = new System.Drawing.Size(27, 13);
		    lblHParentURL.TabIndex = 3;
		    lblHParentURL.Text = "Ort:";
		    // 
		    // lblParentURL
		    // 
		    lblParentURL.AutoSize = true;
		    lblParentURL.Location = new System.Drawing.Point(80, 79);
		    lblParentURL.Name = "lblParentURL";
		    lblParentURL.Size = new System.Drawing.Size(74, 13);
		    lblParentURL.TabIndex = 4;
		    lblParentURL.Text = "<ParentURL>";
		    // 
		    // lblHID
		    // 
		    lblHID.AutoSize = true;
		    lblHID.Location = new System.Drawing.Point(19, 119);
		    lblHID.Name = "lblHID";
		    lblHID.Size = new System.Drawing.Size(22, 13);
		    lblHID.TabIndex = 6;
		    lblHID.Text = "ID:";
		    // 
		    // lblID
		    // 
		    lblID.AutoSize = true;
		    lblID.Location = new System.Drawing.Point(80, 119);
		    lblID.Name = "lblID";
		    lblID.Size = new System.Drawing.Size(34, 13);
		    lblID.TabIndex = 7;
		    lblID.Text = "<ID>";
		    // 
		    // line
		    // 
		    line.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		    line.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Top;
		    line.Location = new System.Drawing.Point(16, 104);
		    line.MaximumSize = new System.Drawing.Size(1000, 1);
		    line.Name = "line";
		    line.Size = new System.Drawing.Size(306, 1);
		    line.TabIndex = 5;
		    // 
		    // txtName
		    // 
		    txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		    this.cmEventNotifier.SetEventNotification(txtName, true);
		    txtName.Location = new System.Drawing.Point(83, 35);
		    txtName.Name = "txtName";
		    txtName.PromptText = "<Ordnername>";
		    txtName.SelectOnEnter = true;
		    txtName.Size = new System.Drawing.Size(239, 21);
		    txtName.TabIndex = 2;
		    // 
		    // lblIcon
		    // 
		    lblIcon.Location = new System.Drawing.Point(19, 21);
		    lblIcon.Name = "lblIcon";
		    lblIcon.Size = new System.Drawing.Size(48, 48);
		    lblIcon.TabIndex = 0;
		    // 
		    // PELMETRAFormEditFolderNode
		    // 
		    AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		    ClientSize = new System.Drawing.Size(334, 282);
		    Controls.Add(panelBase);
		    EnterTriggersAccept = true;
		    MaximizeBox = false;
		    MinimizeBox = false;
		    MinimumSize = new System.Drawing.Size(350, 320);
		    Name = "PELMETRAFormEditFolderNode";
		    Text = "Eigenschaften";
		    Controls.SetChildIndex(panelBase, 0);
		    panelBase.ResumeLayout(false);
		    panelBase.PerformLayout();
		    ResumeLayout(false);

		}

		DialogResult IE2KFormEditFolderNode.ShowDialog(IWin32Window yParent)
		{
			// Explicit interface method that returns the base dialog's result.
			return base.ShowDialog(yParent);
		}


		#endregion

	}
}
