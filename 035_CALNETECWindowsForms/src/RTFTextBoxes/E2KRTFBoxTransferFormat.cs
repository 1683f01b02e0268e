/*
 * Copies the font, text color and background color of a rich text box's selection and applies them
 * to a later selection, much like a format painter. SetupTransfer reads the format of the current
 * selection into the properties, turns on Active, shows a brush cursor, raises
 * StartTransferOccurred and notifies the box. While Active, the box's MouseUp handler builds a
 * change request from the stored values, applies it to the selection at that moment and calls
 * TerminateTransfer. TerminateTransfer clears the stored values, restores the I-beam cursor,
 * raises StopTransferOccurred and notifies the box again.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Windows.Forms.CustomCursors;



namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    /// <summary>
    /// transfers the format of a selection to another selection of a rich text box
    /// </summary>
    public class E2KRTFBoxTransferFormat : IDisposable
    {
        /// <summary>
        /// event handler list
        /// </summary>
        private System.ComponentModel.EventHandlerList Events = new System.ComponentModel.EventHandlerList();

        /// <summary>
        /// stop transfer event key
        /// </summary>
        private Object _eventKeyStopTransferOccurred = new object();

        /// <summary>
        /// hooked to event stop transfer occurred
        /// </summary>
        /// <returns></returns>
        protected Boolean IsHookedStopTransferOccurred()
        {
            // The handler list returns null for a key that has no handlers, so this is true only
            // while at least one subscriber is attached.
            return (Events[_eventKeyStopTransferOccurred] != null);
        }

        /// <summary>
        /// event occurs when the transfer stops
        /// </summary>
        public event EventHandler StopTransferOccurred
        {
            // Handlers are stored in the shared list under this key object, and several
            // subscribers are combined into one delegate.
            add { Events.AddHandler(_eventKeyStopTransferOccurred, value); }
            remove { Events.RemoveHandler(_eventKeyStopTransferOccurred, value); }
        }

        /// <summary>
        /// Only the identity of this key object tells the start event apart from the stop event in
        /// the shared list.
        /// </summary>
        private Object _eventKeyStartTransferOccurred = new object();

        protected Boolean IsHookedStartTransferOccurred()
        {
            return (Events[_eventKeyStartTransferOccurred] != null);
        }

        public event EventHandler StartTransferOccurred
        {
            add { Events.AddHandler(_eventKeyStartTransferOccurred, value); }
            remove { Events.RemoveHandler(_eventKeyStartTransferOccurred, value); }
        }


        /// <summary>
        /// Looks up the combined delegate when called and invokes every subscriber synchronously;
        /// with no subscribers nothing happens.
        /// </summary>
        private void RaiseStartTransferOccurred(Object ySender, EventArgs yArgs)
        {
            EventHandler handler = (EventHandler)this.Events[_eventKeyStartTransferOccurred];

            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        private void RaiseStopTransferOccurred(Object ySender, EventArgs yArgs)
        {
            EventHandler handler = (EventHandler)this.Events[_eventKeyStopTransferOccurred];

            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        /// <summary>
        /// rich text box pointer
        /// </summary>
        private PELMETRARichTextBoxExtended _rtfBox = null;

        /// <summary>
        /// acutal status
        /// </summary>
        private Boolean _active = false;

        /// <summary>
        /// font info
        /// </summary>
        private PELMETRAFontInfo _fontInfo = null;

        /// <summary>
        /// forecolor
        /// </summary>
        private Color _foreColor = Color.Empty;

        /// <summary>
        /// backcolor
        /// </summary>
        private Color _backColor = Color.Empty;

        /// <summary>
        /// rich text box
        /// </summary>
        private PELMETRARichTextBoxExtended RTFBOX
        {
            get { return _rtfBox; }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="yRTFBox"></param>
        public E2KRTFBoxTransferFormat(PELMETRARichTextBoxExtended yRTFBox)
        {
            // Handlers are attached here at once, so the box must be non-null. The box keeps this
            // object reachable until Dispose detaches them.
            _rtfBox = yRTFBox;


            _rtfBox.SelectionChanged += new EventHandler(_rtfBox_SelectionChanged);
            _rtfBox.MouseDown += new MouseEventHandler(_rtfBox_MouseDown);
            _rtfBox.MouseUp += new MouseEventHandler(_rtfBox_MouseUp);
        }

        /// <summary>
        /// The finalizer runs the same cleanup as Dispose.
        /// </summary>
        ~E2KRTFBoxTransferFormat()
        {
            this.Dispose();
        }
        /// <summary>
        /// selection change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _rtfBox_SelectionChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// mouse down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _rtfBox_MouseDown(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// mouse up
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _rtfBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Without a prior SetupTransfer, or Active set through the property, a mouse up leaves
            // the selection untouched.
            if (Active)
            {
                E2KRTFBoxChangeSelectionArgs args = new E2KRTFBoxChangeSelectionArgs();

                // The font is skipped when FontInfo is null. SetupTransfer always fills it, but a
                // caller can clear it through the property.
                if ((FontInfo != null))
                {
                    args.AddFlag(E2KRTFBoxChangeSelectionFlags.SetFont, FontInfo);
                }

                // The fore color goes in the first value slot and the back color in the second,
                // with null in the other slot, so each flag carries only its own color.
                args.AddFlag(E2KRTFBoxChangeSelectionFlags.SetForeColor, ForeColor, null);
                args.AddFlag(E2KRTFBoxChangeSelectionFlags.SetBackColor, null, BackColor);


                //apply changes
                _rtfBox.PELMETRAApplySelectionChange(args);

                //terminate
                TerminateTransfer();
            }
        }

        /// <summary>
        /// terminate transfer mode
        /// </summary>
        public void TerminateTransfer()
        {
            //reset values
            _active = false;
            // Clearing every captured value means a later mouse up has nothing left from this
            // transfer.
            _fontInfo = null;
            _foreColor = Color.Empty;
            _backColor = Color.Empty;

            // Puts back the normal text cursor that replaced the brush cursor set in
            // SetupTransfer.
            RTFBOX.Cursor = Cursors.IBeam;

            // Raised after the reset, so handlers see Active as false.
            RaiseStopTransferOccurred(this, EventArgs.Empty);

            // The box is told of a meta change with the same reason used when the transfer starts.
            this.RTFBOX.E2KRTFNotifyTextMetaChangeOccurred(new E2KRTFBoxMetaTextChangeEventArgs(E2KRTFBoxMetaTextChangeReason.TransferFormatChange));
        }

        /// <summary>
        /// setup transfer mode with
        /// </summary>
        public void SetupTransfer()
        {
            // Values are read from the box's selection at this moment, so the source text must
            // already be selected when this is called.
            Active = true;
            FontInfo = new PELMETRAFontInfo(_rtfBox.SelectionFont);
            ForeColor = _rtfBox.SelectionColor;
            BackColor = _rtfBox.SelectionBackColor;

            // The brush cursor marks the box as waiting for the target selection.
            RTFBOX.Cursor = PELMETRACustomCursors.IBeamBrushCursor;

            // Raised after capture, so handlers already see Active as true and the stored format.
            RaiseStartTransferOccurred(this, EventArgs.Empty);

            this.RTFBOX.E2KRTFNotifyTextMetaChangeOccurred(new E2KRTFBoxMetaTextChangeEventArgs(E2KRTFBoxMetaTextChangeReason.TransferFormatChange));
        }

        /// <summary>
        /// actual status
        /// </summary>
        public Boolean Active
        {
            get { return _active; }
            set { _active = value; }
        }

        /// <summary>
        /// font info
        /// </summary>
        public PELMETRAFontInfo FontInfo
        {
            // Public setters let a caller change what the next mouse up will apply.
            get { return _fontInfo; }
            set { _fontInfo = value; }
        }

        /// <summary>
        /// forecolor to transfer
        /// </summary>
        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        /// <summary>
        /// backcolor to transfer
        /// </summary>
        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        /// <summary>
        /// disposer
        /// </summary>
        public void Dispose()
        {
            // The handler list is released and nulled, so the events cannot be used after
            // disposal.
            if (Events != null)
            { Events.Dispose(); }

            Events = null;

            if (_rtfBox != null)
            {
                // Removing with new delegate instances works because delegates compare equal when
                // they share the same target and method.
                _rtfBox.SelectionChanged -= new EventHandler(_rtfBox_SelectionChanged);
                _rtfBox.MouseDown -= new MouseEventHandler(_rtfBox_MouseDown);
                _rtfBox.MouseUp -= new MouseEventHandler(_rtfBox_MouseUp);
            }

            // Dropping the box reference makes the null check above skip the detach on a second
            // call.
            _rtfBox = null;
        }

    }
}
