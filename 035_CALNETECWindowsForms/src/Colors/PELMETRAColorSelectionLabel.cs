/*
 * Shows a colour swatch with the colour's name beside it, and lets the user pick a new colour from
 * a popup. A click opens a PELMETRAColorSelectionPopupForm below the label and passes the label to
 * it as an IE2KColorSelectionControl. That interface's SetForeColor stores the colour through
 * SetSelectedKnownColorWithEvents, which repaints the label and raises PELMETRAEventOccurred. The
 * event is kept in the component's Events list under a private key object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Common.Exceptions;
using static CALNETEC.Windows.Forms.PELMETRAGraphics;

namespace CALNETEC.Windows.Forms.Colors
{
    /// <summary>
    /// Label showing a colour swatch and its name; clicking opens a popup to pick a colour, and the
    /// pick raises PELMETRAEventOccurred.
    /// </summary>
    public class PELMETRAColorSelectionLabel : PELMETRALabelWithMenu, IE2KEventNotifier, IE2KColorSelectionControl
    {
        /// <summary>
        /// Identity key for this event in the Events list; add, remove and raise look it up by this
        /// reference.
        /// </summary>
        private object _eventKeyPELMETRAEventOccurred = new object();
        [Category("PELMETRAEventNotifier")]
        public event PELMETRANotificationEventHandler PELMETRAEventOccurred
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRAEventOccurred, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value);
            }
        }

        protected bool IsHookedPELMETRAEventOccurred()
        {
            return Events[_eventKeyPELMETRAEventOccurred] != null;
        }

        private void RaisePELMETRAEventOccurred(object ySender, PELMETRANotificationEventArgs yArgs)
        {
            // The list holds the combined delegate for all subscribers, or null when none are
            // hooked, so raising with no subscribers does nothing.
            PELMETRANotificationEventHandler yEH = (PELMETRANotificationEventHandler)Events[_eventKeyPELMETRAEventOccurred];
            if (yEH != null)
                yEH(ySender, yArgs);
        }


        void IE2KColorSelectionControl.SetForeColor(Color yForeColor)
        {
            this.SetSelectedKnownColorWithEvents(yForeColor);
        }

        void IE2KColorSelectionControl.SetBackColor(Color yBackColor)
        {
        }

        private Color _selectedColor = Color.Empty;

        public Color SelectedKnownColor
        {
            get { return _selectedColor; }
            set
            {
                _selectedColor = value;
                // Invalidate makes OnPaint redraw both the swatch and the name text from the new
                // value.
                Invalidate();
            }
        }

        public void SetSelectedKnownColorWithEvents(Color yColor)
        {
            this.SelectedKnownColor = yColor;
            // The event fires on every call, even when the colour is unchanged; the args carry
            // ControlValueChange and an empty text.
            this.RaisePELMETRAEventOccurred(this, new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlValueChange, ""));
        }


        private Color _frameColor = Color.Gainsboro;

        public Color FrameColor
        {
            get { return _frameColor; }
            set
            {
                _frameColor = value;
            }
        }
        public PELMETRAColorSelectionLabel():base()
        {
            EnableMouseHighLighting = true;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);


            IE2KColorSelectionControl yCsfc = this;
            // The popup receives this label only through the interface, so any pick made through
            // SetForeColor ends up in SetSelectedKnownColorWithEvents.
            PELMETRAColorSelectionPopupForm yCSelF = new PELMETRAColorSelectionPopupForm(yCsfc, PELMETRAColorSelectionPart.ForeColor, true);
            // Screen position one pixel right of the label's left edge and one pixel below its
            // bottom edge, so the popup opens just under the label.
            yCSelF.Location = this.PointToScreen(new Point(1, this.Height+1));
            yCSelF.Show();

        }
   
 
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The left padding of 22 is the swatch's 4-pixel offset plus its 16-pixel width plus a
            // 2-pixel gap, so the text starts right of the swatch; Text is refreshed from the
            // colour name on each paint.
            this.Padding = new Padding(22, 0, 0, 0);
            this.Text = _selectedColor.Name;
            // Centers the 16-pixel swatch vertically: for Height 24, t = 4, so the swatch spans y
            // 4 to 20.
            var t = (Height - 16) / 2;
            e.Graphics.FillRectangle(_selectedColor, new Rectangle(4, t, 16, 16));
            e.Graphics.DrawRectangle(_frameColor, new Rectangle(4, t, 16, 16));
        }
    }


}
