namespace CALNETEC.Windows.Forms
{
    partial class PELMETRAFoundationControlBase
    {
        public bool DEFAULT_FONT_TAHOMA = true;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            if (!Common.CALNETECRunMode.Active && DEFAULT_FONT_TAHOMA)
            {
                this.Font = GetDefaultFont();
            }
            //
            // PELMETRAFoundationControlBase
            //
            this.Name = "PELMETRAFoundationControlBase";
            this.ResumeLayout(false);

        }
    }
}
