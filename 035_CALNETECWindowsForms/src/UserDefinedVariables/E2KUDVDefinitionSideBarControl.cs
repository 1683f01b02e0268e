/*
 * Wraps one tree-list of definitions that fills the whole control. Setting the collection and
 * selecting a tag by name are passed straight to that inner list. When the base class reads data,
 * the inner list reloads its contents after the base step.
 */
#region Using-Directives
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
#endregion

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
	public class E2KUDVDefinitionSideBarControl : CALNETEC.Windows.Forms.PELMETRADataControl
	{
		private E2KUDVDefinitionTreeListControl ctlDefinitions;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Chains to the parameterless constructor first, so the inner list exists before the
		/// collection is handed to it.
		/// </summary>
		public E2KUDVDefinitionSideBarControl(E2KUDVDefinitionCollection yDefinitions)
			: this()
		{
			this.E2KUDVSetCollection(yDefinitions);
		}



		public E2KUDVDefinitionSideBarControl()
			: base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only an explicit dispose releases the designer components; the finalizer path skips
			// managed objects.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ctlDefinitions = new E2KUDVDefinitionTreeListControl();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// ctlDefinitions
			// 
			this.ctlDefinitions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cmEventNotifier.SetEventNotification(this.ctlDefinitions, true);
			this.ctlDefinitions.Location = new System.Drawing.Point(0, 0);
			this.ctlDefinitions.Name = "ctlDefinitions";
			this.ctlDefinitions.Size = new System.Drawing.Size(413, 368);
			this.ctlDefinitions.TabIndex = 1;
			// 
			// E2KUDVDefinitionSideBarControl
			// 
			this.Controls.Add(this.ctlDefinitions);
			this.Name = "E2KUDVDefinitionSideBarControl";
			this.Size = new System.Drawing.Size(413, 368);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);

		}

		public void E2KUDVSetCollection(E2KUDVDefinitionCollection yDefinitions)
		{
			this.ctlDefinitions.E2KUDVSetCollection(yDefinitions);

		}
	

		public void PELMETRASelectTagByName(string yName)
		{
			this.ctlDefinitions.PELMETRASelectTagByName(yName);
		}
		protected override void OnPELMETRAReadData()
		{
			base.OnPELMETRAReadData();
			this.ctlDefinitions.ReadList();
		}//
	}//class
}//namespace
