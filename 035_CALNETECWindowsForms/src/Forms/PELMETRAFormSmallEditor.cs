/*
 * Small resizable tool window that shows text in one multiline text box filling the window.
 * Callers set the text through SetText or the string constructor. The edit context menu is
 * attached to the text box.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.TextBoxes;
using System.CodeDom.Compiler;


namespace CALNETEC.Windows.Forms.Forms
{
	public class PELMETRAFormSmallEditor : PELMETRAFormWithManagedState
	{
		private PELMETRAContextMenuEditText _ctx = null;
		private System.ComponentModel.IContainer components;
		private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtEditor;
		private System.Windows.Forms.ToolTip toolTip;
		public void SetText(string yText)
		{
			this.txtEditor.Text = yText;
		}
		/// <summary>
		/// Chaining to this() creates txtEditor before SetText writes to it.
		/// </summary>
		public PELMETRAFormSmallEditor(string yText):this()
		{
			SetText(yText);
		}
		public PELMETRAFormSmallEditor()
		{
			InitializeComponent();
			// The menu is created with the components container, so Dispose releases it together
			// with the tool tip.
			_ctx = new PELMETRAContextMenuEditText(this.components);
			_ctx.PELMETRASetContextMenuStripAndTrapEvents(this.txtEditor, true);
		}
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
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.txtEditor = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// txtEditor
			// 
			this.txtEditor.AttachToEditContextMenu = false;
			this.txtEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtEditor.Location = new System.Drawing.Point(0, 0);
			this.txtEditor.Multiline = true;
			this.txtEditor.Name = "txtEditor";
			this.txtEditor.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtEditor.Size = new System.Drawing.Size(314, 136);
			this.txtEditor.TabIndex = 0;
			// 
			// PELMETRAFormSmallEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			this.ClientSize = new System.Drawing.Size(314, 136);
			this.Controls.Add(this.txtEditor);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "PELMETRAFormSmallEditor";
			this.Text = "Text anzeigen...";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
