using System.ComponentModel;
using System.Drawing;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.TreeViews;
using CALNETEC.Windows.Forms.DocumentTags;

namespace CALNETEC.Windows.Forms.Controls.DocumentTags
{
	partial class PELMETRADocumentTagSectionControl
	{
		#region Designer generated code
		private IContainer components = null;
		private PELMETRATreeView tvwNodes;

		private void InitializeComponent()
		{
			this.tvwNodes = new PELMETRATreeView();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// tvwNodes
			// 
			this.tvwNodes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvwNodes.Indent = 8;
			this.tvwNodes.Location = new System.Drawing.Point(0, 0);
			this.tvwNodes.Name = "tvwNodes";
			this.tvwNodes.NodeCountBehaviour = CALNETEC.Windows.Forms.TreeViews.PELMETRATreeViewNodeCountBehaviour.UserCount;
			this.tvwNodes.ShowNodeCount = true;
			this.tvwNodes.Size = new System.Drawing.Size(283, 404);
			this.tvwNodes.TabIndex = 0;
			// 
			// PELMETRADocumentTagSectionControl
			// 
			this.Controls.Add(this.tvwNodes);
			this.Name = "PELMETRADocumentTagSectionControl";
			this.Size = new System.Drawing.Size(283, 404);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
