using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Summary description for PELMETRAFoundationControl.
    /// </summary>
    partial class PELMETRAFoundationControl
    {
        private System.ComponentModel.IContainer components;
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new PELMETRAToolTip(components);
            this.anchorman = new PELMETRAAnchorMan(components);
            this.SuspendLayout();

            toolTip.NativeToolTipPopup += new PopupEventHandler(toolTip_NativeToolTipPopup);
            // 
            // PELMETRAFoundationControl
            // 
            this.Name = "PELMETRAFoundationControl";
            this.ResumeLayout(false);
        }

        void toolTip_NativeToolTipPopup(object sender, PopupEventArgs e)
        {
            OnPELMETRANativeToolTipPopup(e);
        }
        #endregion // Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
