using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.EditForms
{
	public partial class PELMETRAMetaInfoListControl : PELMETRAUserControl
	{
		private CALNETEC.Windows.Forms.ListViews.PELMETRAListView lvwEntries;

		private void InitializeComponent()
		{
			this.lvwEntries = new CALNETEC.Windows.Forms.ListViews.PELMETRAListView();
			this.SuspendLayout();
			// 
			// lvwEntries
			// 
			this.lvwEntries.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvwEntries.Location = new System.Drawing.Point(0, 0);
			this.lvwEntries.Name = "lvwEntries";
			this.lvwEntries.Size = new System.Drawing.Size(150, 150);
			this.lvwEntries.TabIndex = 0;
			// 
			// PELMETRAMetaInfoListControl
			// 
			this.Controls.Add(this.lvwEntries);
			this.Name = "PELMETRAMetaInfoListControl";
			this.ResumeLayout(false);

		} // InitializeComponent

	} // PELMETRAMetaInfoListControl
} // namespace CALNETEC.Windows.Forms.EditForms
