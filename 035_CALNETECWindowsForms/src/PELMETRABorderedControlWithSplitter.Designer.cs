using System.Windows.Forms;
using CALNETEC.Windows.Forms.Splitters;

namespace CALNETEC.Windows.Forms
{
    partial class PELMETRABorderedControlWithSplitter
    {
        /// <summary> 
        /// Die native Splitter Kontrolle
        /// </summary>
        private CALNETEC.Windows.Forms.Splitters.PELMETRASplitter splitter;

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public PELMETRABorderedControlWithSplitter()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Bereinigen aller verwendeten Ressourcen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {

            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitter = new CALNETEC.Windows.Forms.Splitters.PELMETRASplitter(this.components);
            this.SuspendLayout();
            // 
            // PELMETRABorderedControlWithSplitter
            // 
            this.Name = "PELMETRABorderedControlWithSplitter";
            this.ResumeLayout(false);

        }

        #endregion

    }
}
