using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
    partial class PELMETRABorderedControl
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();

            this.Name = "PELMETRABorderedControl";
            this.ResumeLayout(false);
        }
    }
}
