/*
 * Edits a desktop node's properties in a dialog. The node and a list of names already in use
 * arrive together, either through the node constructor or through SetDesktopNode. They are copied
 * into the form, then validated at once. Caption and description can be changed and written back
 * only when the node is a folder; ID, type name, parent URL and icon are display-only. Validation
 * rejects an empty name and any trimmed name that already appears in the supplied list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.TextBoxes;


namespace CALNETEC.Windows.Forms.Controls.Desktop
{
	public class PELMETRAFormEditDesktopNode : PELMETRADialogWithValidation, IE2KFormEditDesktopNode
	{
		#region IE2KFormEditDesktopNode
		/// <summary>
		/// Interface entry point that mirrors the node constructor. The node must be set before the
		/// read, because OnPELMETRAReadData dereferences _node.
		/// </summary>
		void IE2KFormEditDesktopNode.SetDesktopNode(PELMETRADesktopNodeBase yNode, IEnumerable<string> yItemNames)
		{
			_node = yNode;
			// Copies the names into a new list, so later changes to the caller's sequence do not
			// affect validation.
			_itemNames = new List<string>(yItemNames);
			PELMETRAReadData();
			PELMETRAValidateData();
		}
		#endregion
		
		#region Designer-Felder
		protected Panel panelBase;
		protected PELMETRATextBox txtName;
		protected PELMETRALabel line;
		private IContainer components;
		private PELMETRALabel lblIcon;
		private Label lblHID;
		private Label lblID;
		private Label lblHParentURL;
		private Label lblParentURL;
		private Label lblTypeNameHRI;
		private Label lblHDescription;
		protected PELMETRATextBox txtDescription;
		#endregion
		
		#region Node
		protected PELMETRADesktopNodeBase _node;
		public PELMETRAFormEditDesktopNode(PELMETRADesktopNodeBase yNode, IEnumerable<string> yItemNames) : this()
		{
			_node = yNode;
			_itemNames = new List<string>(yItemNames);
			PELMETRAReadData();
			PELMETRAValidateData();
		}


		#endregion
		
		#region private _itemNames
		protected List<string> _itemNames = new List<string>();
		#endregion

		#region Konstruktor
		public PELMETRAFormEditDesktopNode() :base()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();

			// The icon is looked up only when CALNETECRunMode.Active is set; otherwise the form
			// keeps its default icon.
			if (CALNETECRunMode.Active)
			{
				Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.COMMON.Properties);
			}
		}
		#endregion	
		
		#region OnPELMETRAData
		protected override void OnPELMETRAReadData()
		{
			base.OnPELMETRAReadData ();
			txtName.Text = _node.Caption;
			txtDescription.Text = _node.Description;
			
			
			// Non-folders get a read-only name, matching OnPELMETRAWriteData, which writes nothing
			// back for them.
			txtName.ReadOnly = ! _node.IsFolder;
			
			lblIcon.PELMETRASetImage(_node.ImageKeyName);

			lblID.Text = _node.ID.ToString();
			lblTypeNameHRI.Text = _node.GetTypeNameHRI();
			// Without a parent, the label keeps its designer text "<ParentURL>".
			if(_node.Parent != null)
				lblParentURL.Text = _node.Parent.URL;
		}

		protected override void OnPELMETRAWriteData ()
		{
			base.OnPELMETRAWriteData ();
			// Both values are trimmed before storing, so "  Docs " is saved as "Docs".
			if(_node.IsFolder)
			{
				_node.Caption = txtName.Text.Trim();
				_node.Description = txtDescription.Text.Trim();
			}
		}


		/// <summary>
		/// Both checks use the trimmed text. A name of spaces only counts as empty, and " Docs"
		/// clashes with "Docs" in _itemNames; the match is case-sensitive. Errors go to the
		/// listener, and the base result is returned.
		/// </summary>
		protected override bool OnPELMETRAValidateData(Common.Exceptions.CheckErrorListener yListener, PELMETRANotificationEventArgs e)
		{
			if(txtName.Text.Trim() == "")
				yListener.AddError("Ordnername darf nicht leer sein!");
			if(_itemNames.Contains(txtName.Text.Trim()))
				yListener.AddError("Ordnername bereits vorhanden!");

			return base.OnPELMETRAValidateData (yListener,e);
		}

		#endregion
		
		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Komponentenentwickler-generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelBase = new System.Windows.Forms.Panel();
			this.line = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblID = new System.Windows.Forms.Label();
			this.lblHID = new System.Windows.Forms.Label();
			this.lblParentURL = new System.Windows.Forms.Label();
			this.lblHParentURL = new System.Windows.Forms.Label();
			this.lblTypeNameHRI = new System.Windows.Forms.Label();
			this.txtName = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
			this.lblIcon = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblHDescription = new System.Windows.Forms.Label();
			this.txtDescription = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
			this.panelBase.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBase
			// 
			this.panelBase.Controls.Add(this.txtDescription);
			this.panelBase.Controls.Add(this.lblHDescription);
			this.panelBase.Controls.Add(this.lblTypeNameHRI);
			this.panelBase.Controls.Add(this.lblHParentURL);
			this.panelBase.Controls.Add(this.lblParentURL);
			this.panelBase.Controls.Add(this.lblHID);
			this.panelBase.Controls.Add(this.lblID);
			this.panelBase.Controls.Add(this.line);
			this.panelBase.Controls.Add(this.txtName);
			this.panelBase.Controls.Add(this.lblIcon);
			this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBase.Location = new System.Drawing.Point(0, 0);
			this.panelBase.Name = "panelBase";
			this.panelBase.Size = new System.Drawing.Size(334, 250);
			this.panelBase.TabIndex = 0;
			// 
			// line
			// 
			this.line.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Top;
			this.line.Location = new System.Drawing.Point(16, 79);
			this.line.MaximumSize = new System.Drawing.Size(1000, 1);
			this.line.Name = "line";
			this.line.Size = new System.Drawing.Size(306, 1);
			this.line.TabIndex = 5;
			// 
			// lblID
			// 
			this.lblID.AutoSize = true;
			this.lblID.Location = new System.Drawing.Point(89, 85);
			this.lblID.Name = "lblID";
			this.lblID.Size = new System.Drawing.Size(34, 13);
			this.lblID.TabIndex = 7;
			this.lblID.Text = "<ID>";
			// 
			// lblHID
			// 
			this.lblHID.AutoSize = true;
			this.lblHID.Location = new System.Drawing.Point(16, 85);
			this.lblHID.Name = "lblHID";
			this.lblHID.Size = new System.Drawing.Size(22, 13);
			this.lblHID.TabIndex = 6;
			this.lblHID.Text = "ID:";
			// 
			// lblParentURL
			// 
			this.lblParentURL.AutoSize = true;
			this.lblParentURL.Location = new System.Drawing.Point(89, 61);
			this.lblParentURL.Name = "lblParentURL";
			this.lblParentURL.Size = new System.Drawing.Size(74, 13);
			this.lblParentURL.TabIndex = 4;
			this.lblParentURL.Text = "<ParentURL>";
			// 
			// lblHParentURL
			// 
			this.lblHParentURL.AutoSize = true;
			this.lblHParentURL.Location = new System.Drawing.Point(16, 61);
			this.lblHParentURL.Name = "lblHParentURL";
			this.lblHParentURL.Size = new System.Drawing.Size(27, 13);
			this.lblHParentURL.TabIndex = 3;
			this.lblHParentURL.Text = "Ort:";
			// 
			// lblTypeNameHRI
			// 
			this.lblTypeNameHRI.AutoSize = true;
			this.lblTypeNameHRI.Location = new System.Drawing.Point(89, 19);
			this.lblTypeNameHRI.Name = "lblTypeNameHRI";
			this.lblTypeNameHRI.Size = new System.Drawing.Size(92, 13);
			this.lblTypeNameHRI.TabIndex = 1;
			this.lblTypeNameHRI.Text = "<TypeNameHRI>";
			// 
			// txtName
			// 
			this.cmEventNotifier.SetEventNotification(this.txtName, true);
			this.txtName.Location = new System.Drawing.Point(92, 35);
			this.txtName.Name = "txtName";
			this.txtName.PromptText = "<Ordnername>";
			this.txtName.SelectOnEnter = true;
			this.txtName.Size = new System.Drawing.Size(230, 21);
			this.txtName.TabIndex = 2;
			// 
			// lblIcon
			// 
			this.lblIcon.Location = new System.Drawing.Point(19, 21);
			this.lblIcon.Name = "lblIcon";
			this.lblIcon.PreferLargeImage = true;
			this.lblIcon.Size = new System.Drawing.Size(48, 48);
			this.lblIcon.TabIndex = 0;
			// 
			// lblHDescription
			// 
			this.lblHDescription.AutoSize = true;
			this.lblHDescription.Location = new System.Drawing.Point(16, 104);
			this.lblHDescription.Name = "lblHDescription";
			this.lblHDescription.Size = new System.Drawing.Size(75, 13);
			this.lblHDescription.TabIndex = 8;
			this.lblHDescription.Text = "Beschreibung:";
			// 
			// txtDescription
			// 
			this.cmEventNotifier.SetEventNotification(this.txtDescription, true);
			this.txtDescription.Location = new System.Drawing.Point(92, 101);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.PromptText = "<Beschreibung>";
			this.txtDescription.SelectOnEnter = true;
			this.txtDescription.Size = new System.Drawing.Size(230, 45);
			this.txtDescription.TabIndex = 9;
			// 
			// PELMETRAFormEditDesktopNode
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(334, 282);
			this.Controls.Add(this.panelBase);
			this.EnterTriggersAccept = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(350, 320);
			this.Name = "PELMETRAFormEditDesktopNode";
			this.Text = "Eigenschaften";
			this.Controls.SetChildIndex(this.panelBase, 0);
			this.panelBase.ResumeLayout(false);
			this.panelBase.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#region Dialog
		/// <summary>
		/// Explicit interface implementation that forwards to Form.ShowDialog with the given owner
		/// window.
		/// </summary>
		DialogResult IE2KFormEditDesktopNode.ShowDialog(IWin32Window yParent)
		{
			return ShowDialog(yParent);
		}
		#endregion

	}
}
