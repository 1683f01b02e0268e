/*
 * A bordered container control whose Borders, BorderMargin and BorderColor setters recompute
 * Padding through PELMETRABorderedControlRenderer and repaint, with the borders drawn while the
 * background is painted. It also runs one reusable WinForms timer that carries a command and
 * name/object pairs in its Tag and hands them to an overridable hook when it fires. Timer start,
 * stop and tick calls made off the UI thread are marshalled back onto it with Invoke before the
 * timer is touched. Helpers report whether the parent form holds focus, find an ancestor of a
 * given type, and suspend or resume layout along the whole parent chain.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using CALNETEC.Windows.Forms.UIEditors;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.Container.Obsolete
{
    public class PELMETRABorderedContainer : ContainerControl, IE2KBorderedControl
    {
        private IContainer components;
        private System.Windows.Forms.Timer timerMultiPurpose;

        /// <summary>
        /// Protected so derived controls can share this status stack; nothing in this class reads
        /// it.
        /// </summary>
        protected StatusStack _uiEvents = new StatusStack();

        private delegate void StartMultiPurposeTimerDelegate(string yCommand, int yIntervall, params PELMETRANameObjectPair[] yNOPs);

        /// <summary>
        /// The three border settings start at zero margin, Gainsboro and zero extra padding, and
        /// Borders starts at None, so no border is drawn until Borders is set.
        /// </summary>
        private Padding _borderMargin = new Padding(0);
        private Color _borderColor = Color.Gainsboro;
        private Padding _borderPadding = new Padding(0);
        private PELMETRABorderStyle _borders;

        protected virtual Color GetDefaultBorderColor()
        {
            return Color.Gainsboro;
        }

        public void PELMETRAApplyPadding(bool yResetPadding)
        {
            OnPELMETRAApplyPadding(yResetPadding);
        }

        protected virtual void OnPELMETRAApplyPadding(bool yResetPadding)
        {
            // The renderer computes Padding from this control's current border settings; the
            // setters pass false for the reset flag. Invalidate repaints the borders with the new
            // values.
            this.Padding = PELMETRABorderedControlRenderer.PELMETRAGetPadding(this, yResetPadding);
            this.Invalidate();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Padding BorderExtraPadding
        {
            get { return this._borderPadding; }
            set { this._borderPadding = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRABorderStyle.None)]
        [Category("PELMETRABorderedContainer")]
        [Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public PELMETRABorderStyle Borders
        {
            get { return this._borders; }
            // Every border setter recomputes Padding and repaints. BorderExtraPadding does not, so
            // call PELMETRAApplyPadding after changing it.
            set
            {
                this._borders = value;
                OnPELMETRAApplyPadding(false);
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRABorderedContainer")]
        public Padding BorderMargin
        {
            get { return this._borderMargin; }
            set
            {
                this._borderMargin = value;
                OnPELMETRAApplyPadding(false);
            }
        }

        /// <summary>
        /// The designer finds ShouldSerialize and Reset methods by name, so BorderMargin is written
        /// to designer code only when it differs from Padding.Empty.
        /// </summary>
        private bool ShouldSerializeBorderMargin()
        {
            return BorderMargin != Padding.Empty;
        }

        private void ResetBorderMargin()
        {
            BorderMargin = Padding.Empty;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRABorderedContainer")]
        public Color BorderColor
        {
            get { return this._borderColor; }
            set
            {
                this._borderColor = value;
                OnPELMETRAApplyPadding(false);
            }
        }

        /// <summary>
        /// Compares against the virtual default, so a subclass that overrides GetDefaultBorderColor
        /// also changes what counts as a non-default colour here and in ResetBorderColor.
        /// </summary>
        private bool ShouldSerializeBorderColor()
        {
            return (BorderColor != GetDefaultBorderColor());
        }

        private void ResetBorderColor()
        {
            BorderColor = GetDefaultBorderColor();
        }

        /// <summary>
        /// Propertie gibt Auskunft ob das Form aktiv ist
        /// </summary>
        public bool IsParentFormActive()
        {
            // Returns false when the control has no parent form; any exception is logged and also
            // yields false.
            try
            {
                if (ParentForm != null)
                    return ParentForm.ContainsFocus;

                return false;
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
            return false;
        }

        public T FindParent<T>()
        {
            return PELMETRAControlHelpers.FindParent<T>(this);
        }

        protected void PELMETRASuspendLayoutRecursive()
        {
            // This suspends every ancestor up to the top-level control. It must be paired with
            // PELMETRAResumeLayoutRecursive to balance each suspend count.
            for (Control c = this; c != null; c = c.Parent)
            {
                c.SuspendLayout();
            }
        }

        protected void PELMETRAResumeLayoutRecursive()
        {
            // Each level resumes without laying out, and then one layout pass is requested at the
            // parent form, which lays out the whole tree once.
            for (Control c = this; c != null; c = c.Parent)
            {
                c.ResumeLayout(false);
            }
            if (ParentForm != null)
                ParentForm.ResumeLayout(true);
        }

        public PELMETRABorderedContainer()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            _ = CALNETECRunMode.Active;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            // 
            // PELMETRABorderedContainer
            // 
            this.Name = "PELMETRABorderedContainer";
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Border positions depend on the control's size, so a resize repaints the whole
            // control, but only when some border is set.
            if (Borders != PELMETRABorderStyle.None)
                Invalidate();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // Borders are drawn whenever the repainted area touches the client area; drawing is
            // clipped to the invalidated region, so partial repaints restore them too.
            if (this.ClientRectangle.IntersectsWith(e.ClipRectangle) && (Borders != PELMETRABorderStyle.None))
            {
                Rectangle cr = this.ClientRectangle;
                // The full client rectangle is passed, not the clip rectangle, so borders are
                // placed by the control's size even during a partial repaint.
                OnDrawBorders(e, cr);
            }
        }

        protected virtual void OnDrawBorders(PaintEventArgs e, Rectangle yClientRectangle)
        {
            PELMETRABorderedControlRenderer.PELMETRADrawBorders(this, e, yClientRectangle);
        }

        public void PELMETRAStartMultiPurposeTimer(string yCommand, int yIntervall, params PELMETRANameObjectPair[] yNOPs)
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks until the call finishes on the UI thread, so the timer is always
                // created and configured there.
                this.Invoke(new StartMultiPurposeTimerDelegate(PELMETRAStartMultiPurposeTimer), new object[] { yCommand, yIntervall, yNOPs });
                return;
            }

            // The timer is created lazily on first use and added to components, so Dispose also
            // disposes it.
            if (timerMultiPurpose == null)
            {
                timerMultiPurpose = new System.Windows.Forms.Timer(components);
                timerMultiPurpose.Tick += new EventHandler(timerMultiPurpose_Tick);
            }

            // Stopping before replacing Tag means a new call overrides any pending command:
            // starting "A" at 500 ms and then "B" at 200 ms before the tick fires only delivers
            // "B", after 200 ms.
            timerMultiPurpose.Stop();
            timerMultiPurpose.Tag = new PELMETRATimerWithCommandEventArgs(yCommand, yIntervall, yNOPs);
            timerMultiPurpose.Interval = yIntervall;
            timerMultiPurpose.Start();
        }

        private void timerMultiPurpose_Tick(object sender, EventArgs e)
        {
            OnMultiPurposeTick();
        }

        private void OnMultiPurposeTick()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(OnMultiPurposeTick));
                return;
            }

            // The timer is stopped before the hook runs, so each start yields one tick unless
            // AutoReset restarts it with the same command, interval and pairs.
            timerMultiPurpose.Stop();
            PELMETRATimerWithCommandEventArgs t = timerMultiPurpose.Tag as PELMETRATimerWithCommandEventArgs;
            OnPELMETRAMultiPurposeTimerElapsed(t);
            if (t.AutoReset)
                PELMETRAStartMultiPurposeTimer(t.Command, t.IntervallMS, t.NOPs.ToArray());
        }

        /// <summary>
        /// Empty by default; derived controls override it and dispatch on e.Command.
        /// </summary>
        protected virtual void OnPELMETRAMultiPurposeTimerElapsed(PELMETRATimerWithCommandEventArgs e)
        {

        }

        public void PELMETRAStopMultiPurposeTimer()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(PELMETRAStopMultiPurposeTimer));
                return;
            }

            // Does nothing if the timer was never started, and leaves Tag set, so a later start
            // replaces it anyway.
            if (timerMultiPurpose != null)
            {
                timerMultiPurpose.Stop();
            }
        }
    }
}
