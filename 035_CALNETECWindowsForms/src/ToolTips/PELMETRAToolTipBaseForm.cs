/*
 * Borderless, manually positioned form that draws configurable borders and closes itself once the
 * mouse has entered it and then left it. At run time the constructor starts a 10 ms timer. Each
 * tick compares the cursor with DesktopBounds: it first waits for the cursor to come in, then
 * closes the form on the first tick that finds it outside.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using CALNETEC.Windows.Forms.UIEditors;

namespace CALNETEC.Windows.Forms.ToolTips
{
	/// <summary>
	/// Formulario base de los de los formularios que ayudan a implementar los controles que muestran formularios 'evaneciéndose'
    /// sobre el propio control que le da origen cuando se cumplen condiciones específicas (normalmente cuando se posiciona el
    /// mouse sobre ellos).
	/// </summary>
	public class PELMETRAToolTipBaseForm : PELMETRABaseForm
    {
        /// <summary>
        /// Becomes true on the first tick that finds the cursor inside the form and never goes
        /// back, so the form cannot close before the cursor has visited it.
        /// </summary>
        private bool _mouseWasIn = false;
        private PELMETRABorderStyle _borders = PELMETRABorderStyle.All;
        private Color _borderColor = SystemColors.ControlDark;
        private System.Windows.Forms.Timer timerCheckVisible;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Añade borders al painting.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRABorderStyle.All)]
        [Category("PELMETRAToolTipBaseForm")]
        [Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public PELMETRABorderStyle Borders
        {
            get
            {
                return _borders;
            }
            set
            {
                _borders = value;
                // Invalidating the whole form makes OnPaint see a full-client clip, so the borders
                // are redrawn with the new value.
                this.Invalidate();
            }
        }

        /// <summary>
        /// Color de los bordes.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Color), "ControlDark")]
        [Category("PELMETRAToolTipBaseForm")]
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                _borderColor = value;
                this.Invalidate();
            }
        }

        public PELMETRAToolTipBaseForm()
        {
            InitializeComponent();

            // The timer runs only when CALNETECRunMode.Active is true; otherwise nothing closes
            // the form on its own.
            if (CALNETEC.Common.CALNETECRunMode.Active)
                timerCheckVisible.Start();
        }

        private void timerCheckVisible_Tick(object sender, EventArgs e)
        {
            if (_mouseWasIn)
            {
                // With the 10 ms interval, the form closes within about one tick of the cursor
                // leaving its desktop rectangle.
                if (!this.DesktopBounds.Contains(Control.MousePosition))
                    this.Close();
                else
                    timerCheckVisible.Start();
            }
            else
            {
                if (this.DesktopBounds.Contains(Control.MousePosition))
                    _mouseWasIn = true;

                timerCheckVisible.Start();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint (e);

            // Borders are drawn only when the whole client area is repainted; a partial
            // invalidation skips them.
            if(e.ClipRectangle == this.ClientRectangle)
                PELMETRAGraphics.PELMETRADrawBorders(e.Graphics, this.ClientRectangle, _borders, _borderColor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // The container owns the timer, so disposing it also disposes the timer.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerCheckVisible = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timerCheckVisible
            // 
            this.timerCheckVisible.Interval = 10;
            this.timerCheckVisible.Tick += new System.EventHandler(this.timerCheckVisible_Tick);
            // 
            // PELMETRAToolTipBaseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PELMETRAToolTipBaseForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "PELMETRAToolTipBaseForm";
            this.ResumeLayout(false);

        }
    }
}
