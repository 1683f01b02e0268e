using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    partial class E2KRTFTextViewerControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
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
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // rtfBox
            // 
            this.rtfBox.BackColor = System.Drawing.Color.White;
            this.cmEventNotifier.SetEventNotification(this.rtfBox, true);
            this.rtfBox.Location = new System.Drawing.Point(1, 24);
            this.rtfBox.ReadOnly = true;
            this.rtfBox.Size = new System.Drawing.Size(578, 114);
            this.rtfBox.UsePrivatePELMETRAContextMenuEditText = true;
            // 
            // lshHost
            // 
            this.lshHost.Location = new System.Drawing.Point(1, 1);
            this.lshHost.Size = new System.Drawing.Size(578, 23);
            // 
            // stsStatus
            // 
            this.stsStatus.Location = new System.Drawing.Point(1, 138);
            this.stsStatus.Size = new System.Drawing.Size(578, 17);
            // 
            // E2KRTFTextViewerControl
            // 
            this.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.Name = "E2KRTFTextViewerControl";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(580, 156);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region IE2KControlBase Members

        bool IE2KControlBase.ContainsFocus
        {
            get {return base.ContainsFocus;}
        }

        Control.ControlCollection IE2KControlBase.Controls
        {
            get {return base.Controls;}
        }

        bool IE2KControlBase.Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }

        bool IE2KControlBase.IsHandleCreated
        {
            get { return base.IsHandleCreated; }
        }

        System.Drawing.Point IE2KControlBase.Location
        {
            get { return base.Location; }
            set { base.Location = value; }
        }

        string IE2KControlBase.Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        Control IE2KControlBase.Parent
        {
            get { return base.Parent; }
            set { base.Parent = value; }
        }

        System.Drawing.Size IE2KControlBase.Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }

        int IE2KControlBase.TabIndex
        {
            get { return base.TabIndex; }
            set { base.TabIndex = value; }
        }

        bool IE2KControlBase.Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        void IE2KControlBase.BringToFront()
        {
            base.BringToFront();
        }

        void IE2KControlBase.SendToBack()
        {
            base.SendToBack();
        }

        #endregion

    }
}
