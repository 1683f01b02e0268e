using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace CALNETEC.Windows.Forms.DocumentTags {
	partial class PELMETRAFormSelectDocumentTag {
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
			this.panelBase = new System.Windows.Forms.Panel();
			this.ctlTagSelection = new CALNETEC.Windows.Forms.DocumentTags.PELMETRADocumentTagContentSelectionControl();
			this.panelBase.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBase
			// 
			this.panelBase.BackColor = System.Drawing.Color.White;
			this.panelBase.Controls.Add(this.ctlTagSelection);
			this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBase.Location = new System.Drawing.Point(4, 24);
			this.panelBase.Name = "panelBase";
			this.panelBase.Padding = new System.Windows.Forms.Padding(4);
			this.panelBase.Size = new System.Drawing.Size(691, 371);
			this.panelBase.TabIndex = 0;
			// 
			// ctlTagSelection
			// 
			this.ctlTagSelection.BackColor = System.Drawing.Color.White;
			this.ctlTagSelection.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlTagSelection.Location = new System.Drawing.Point(4, 4);
			this.ctlTagSelection.Name = "ctlTagSelection";
			this.ctlTagSelection.Size = new System.Drawing.Size(683, 363);
			this.ctlTagSelection.TabIndex = 0;
			this.ctlTagSelection.VSplitterPosition = 121;
			// 
			// PELMETRAFormSelectDocumentTag
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(699, 399);
			this.Controls.Add(this.panelBase);
			this.Name = "PELMETRAFormSelectDocumentTag";
			this.Controls.SetChildIndex(this.panelBase, 0);
			this.panelBase.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		protected PELMETRADocumentTagContentSelectionControl ctlTagSelection;

		protected Panel panelBase;
		#endregion
	}
}
