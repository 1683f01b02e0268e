/*
 * Combines a back-color strip, a no-color label and a text preview, and re-raises the strip's
 * preview and selection events with itself as sender. Moving over a strip color paints the preview
 * label with it. Clicking the reset label raises both events with Color.Empty and sets the preview
 * back to white. Handlers are stored in the inherited Events list under per-instance keys.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Colors
{
    public partial class PELMETRAWordBackColorPickerControl
        : CALNETEC.Windows.Forms.PELMETRABorderedControl
    {
        /// <summary>
        /// Keys for the Events list; each instance creates its own, so handlers are looked up per
        /// control.
        /// </summary>
        private object _eventKeyColorPreview = new object();
        private object _eventKeyColorSelected = new object();

        /// <summary>
        /// Vorschau-Ereignis.
        /// </summary>
        [Category(nameof(PELMETRAWordBackColorPickerControl))]
        public event PELMETRAColorSelectedEventHandler ColorPreview
        {
            add { Events.AddHandler(_eventKeyColorPreview, value); }
            remove { Events.RemoveHandler(_eventKeyColorPreview, value); }
        }

        protected Boolean IsHookedColorPreview()
        {
            return Events[_eventKeyColorPreview] != null;
        }

        private void RaiseColorPreview(Object ySender, PELMETRAColorSelectedEventArgs yArgs)
        {
            // The handler is read once from the list and null-checked, so raising with no
            // subscriber does nothing.
            PELMETRAColorSelectedEventHandler Handler
                = (PELMETRAColorSelectedEventHandler)Events[_eventKeyColorPreview];

            if (Handler != null)
            {
                Handler(ySender, yArgs);
            }
        }

        /// <summary>
        /// Farbauswahl-Ereignis.
        /// </summary>
        [Category(nameof(PELMETRAWordBackColorPickerControl))]
        public event PELMETRAColorSelectedEventHandler ColorSelected
        {
            add { Events.AddHandler(_eventKeyColorSelected, value); }
            remove { Events.RemoveHandler(_eventKeyColorSelected, value); }
        }

        protected Boolean IsHookedColorSelected()
        {
            return Events[_eventKeyColorSelected] != null;
        }

        private void RaiseColorSelected(Object ySender, PELMETRAColorSelectedEventArgs yArgs)
        {
            PELMETRAColorSelectedEventHandler Handler =
                (PELMETRAColorSelectedEventHandler)Events[_eventKeyColorSelected];

            if (Handler != null)
            {
                Handler(ySender, yArgs);
            }
        }

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public PELMETRAWordBackColorPickerControl()
        {
            InitializeComponent();

            if (Common.CALNETECRunMode.Active)
            {
                // In run mode this replaces the white display color the designer gives the reset
                // label.
                lblResetColor.DisplayColor = Color.FromArgb(230, 238, 250);

                ctlBackColorStrip.ColorPreview +=
                    new PELMETRAColorSelectedEventHandler(ctlColorStrips_ColorPreview);
                ctlBackColorStrip.ColorSelected +=
                    new PELMETRAColorSelectedEventHandler(ctlBackColorStrip_ColorSelected);

                lblResetColor.MouseMove += new MouseEventHandler(lblResetColor_MouseMove);
            }
        }

        /// <summary>
        /// Hovering the reset label shows the no-color state as a white preview.
        /// </summary>
        private void lblResetColor_MouseMove(object sender, MouseEventArgs e)
        {
            lblPreview.BackColor = Color.White;
        }

        /// <summary>
        /// Anzeigegrößen anpassen.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // The strip field is null until InitializeComponent has run, so size changes raised
            // earlier are ignored.
            if (ctlBackColorStrip != null)
            {
                // Width is pinned to the fixed 154-pixel strip plus padding, e.g. 154 with zero
                // padding; setting Width here raises SizeChanged again, but the second pass
                // computes the same width and stops.
                this.Width = ctlBackColorStrip.Width + Padding.Horizontal;
            }
        }

        private void ctlBackColorStrip_ColorSelected(object sender, PELMETRAColorSelectedEventArgs e)
        {
            RaiseColorSelected(this, e);
        }

        private void ctlColorStrips_ColorPreview(object sender, PELMETRAColorSelectedEventArgs e)
        {
            RaiseColorPreview(this, e);

            lblPreview.BackColor = e.Color;
        }

        private void lblResetColor_Click(object sender, EventArgs e)
        {
            // The preview is raised before the selection, each with Color.Empty.
            RaiseColorPreview(this, new PELMETRAColorSelectedEventArgs(Color.Empty));
            RaiseColorSelected(this, new PELMETRAColorSelectedEventArgs(Color.Empty));

            lblPreview.BackColor = Color.White;
        }
    }
}
