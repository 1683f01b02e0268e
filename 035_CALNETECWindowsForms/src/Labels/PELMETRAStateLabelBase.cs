using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Labels
{
#region PELMETRAStateLabel

    /// <summary>
    /// Subclasses supply the state through the OnPELMETRA hooks, and PELMETRARefresh applies it.
    /// </summary>
    public class PELMETRAStateLabelBase : PELMETRALabel, IReadOnlyControllable
    {
        bool _readOnly = false;
        private System.Windows.Forms.ToolTip toolTip;
        #region Neue Eigenschaften

        [Browsable(true)]
        [Category("PELMETRAStateLabel")]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                // Only stores the flag; nothing in this class reads it.
                _readOnly = value;
            }
        }
        #endregion
                
        [Category("PELMETRAStateLabel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public string LocalToolTipText
        {
            get { return this.JITToolTipText; }
            set
            {
                this.JITToolTipText = value;
                // Setting the text triggers a full refresh, not just a tooltip update, so the
                // subclass hooks run here too.
                PELMETRARefresh();
            }
        }

        protected virtual string OnPELMETRAGetCurrentImageKeyPath()
        {
            return "";
        }

        protected virtual string OnPELMETRAGetCurrentLabelText()
        {
            return "";
        }

        public void Clear()
        {
            Image = null;
            Text = "";
        }

        protected virtual void OnPELMETRARefresh()
        {
        }

        public void PELMETRARefresh()
        {
            if (InvokeRequired) {
                // Windows Forms is not thread safe and requires that methods that access controls be executed on
                // the UI thread. The Invoke method can be used to call the specified delegate on the UI thread. 
                // Instead of calling this delegate directly, we will use the Invoke method.  The purpose of this 
                // is to get the calling thread to a safe execution area of code. Invoke will execute the requested
                // delegate, PELMETRARefresh, on the UI thread, which is a safe execution area, with given parameters
                // (none in this case) and then wait until the request returns before exiting this section of code.
                Invoke(new MethodInvoker(PELMETRARefresh));
            }
            else {
                // The refresh runs only when CALNETECRunMode.Active is set; otherwise image, text
                // and tooltip keep their current values.
                if (CALNETECRunMode.Active) {
                    // The hook runs first so that a subclass can update its state before the image
                    // key and text are read.
                    OnPELMETRARefresh();
                    // The two virtual getters return "" unless a subclass overrides them, so the
                    // base class alone shows an empty key and empty text.
                    PELMETRASetImageAndText(OnPELMETRAGetCurrentImageKeyPath(), OnPELMETRAGetCurrentLabelText(), ImageAlign);
                    ShowToolTip();
                }
            }
        }

        private void ShowToolTip() {
            if (InvokeRequired)
            {
                // Same marshalling as in PELMETRARefresh; Invoke blocks the calling thread until
                // the tooltip has been set on the UI thread.
                Invoke(new MethodInvoker(ShowToolTip));
            }
            else
            {
                string buffer = LocalToolTipText;
                // The tooltip is reassigned on every refresh, so a changed LocalToolTipText only
                // shows after PELMETRARefresh has run.
                toolTip.SetToolTip(this, buffer);
            }
        }

        #region  Erzeugen und Freigeben 

        public PELMETRAStateLabelBase()
        {
            InitializeComponent();
        }

        #endregion
       
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            // Hier sagt PELMETRALabelMode beim Schließen des
            // Excel-Arbeitsblattes, das Image sei disposed.
            Image = null;
            base.Dispose(disposing);
        }

#region  Vom Komponenten-Designer generierter Code


    private System.ComponentModel.IContainer components;


    private void InitializeComponent()
    {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new ToolTip(this.components);
            this.SuspendLayout();
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 200;
        // 
        // PELMETRAStateLabelBase
        // 
        this.Size = new System.Drawing.Size(16, 16);
        this.ResumeLayout(false);
    }

#endregion
       
    }
    #endregion // PELMETRAStateLabel    
}
