/*
 * Status bar for a rich text box, with labels for a message, the TXT or RTF format, the lock keys,
 * the selection length, line, column, dimensions and a zoom selector. The constructor builds every
 * label. SetRTFBox binds the bar to a box, moves its event handlers from the previous box to the
 * new one, syncs the zoom display and shows or hides labels according to the box's status strip
 * capability flags. Meta text changes on the box refresh the selection, line, column and format
 * texts. A zoom chosen in the zoom label is written back to the box and announced as a meta
 * change.
 */
using System;
using CALNETEC.Windows.Forms.StatusStrips;
using CALNETEC.Windows.Forms.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    public class E2KRTFBoxStatusStrip : PELMETRAStatusStrip
    {
        public const string NAME_SELECTION = "SELECTION";
        public const string NAME_LINE = "LINE";
        public const string NAME_COLUMN = "COLUMN";
        public const string NAME_DIMENSIONS = "DIMENSIONS";
        public const string NAME_FORMAT = "FORMAT";

        /// <summary>
        /// Each accessor looks the label up by name in Controls on every call and gives null when
        /// there is no control of that name or it has another type. NAME_TEXT and the lock names
        /// come from the base strip.
        /// </summary>
        public PELMETRAStatusStripLabel sslMessage => Controls[NAME_TEXT] as PELMETRAStatusStripLabel;
        public PELMETRAStatusStripLabel sslFormat => Controls[NAME_FORMAT] as PELMETRAStatusStripLabel;
        public PELMETRAStatusStripLabel sslCapsLock => Controls[NAME_CAPSLOCK] as PELMETRAStatusStripLabel;
        public PELMETRAStatusStripLabel sslNumLock => Controls[NAME_NUMLOCK] as PELMETRAStatusStripLabel;
        public PELMETRAStatusStripLabel sslInsLock => Controls[NAME_INSLOCK] as PELMETRAStatusStripLabel;
        public PELMETRAStatusStripLabel sslSelection => Controls[NAME_SELECTION] as PELMETRAStatusStripLabel;
        public PELMETRAStatusStripLabel sslLine => Controls[NAME_LINE] as PELMETRAStatusStripLabel;
        public PELMETRAStatusStripLabel sslColumn => Controls[NAME_COLUMN] as PELMETRAStatusStripLabel;
        public PELMETRAStatusStripLabel sslDimensions => Controls[NAME_DIMENSIONS] as PELMETRAStatusStripLabel;

        public E2KRTFBoxStatusZoomLabel sslmZoomFactor;

        /// <summary>
        /// With no box, or a box without capabilities, this falls back to the default enum value
        /// with no flags set, so every HasFlag check below is false and those labels are hidden.
        /// </summary>
        private E2KRTFBoxStatusStripItems StatusStrip => _rtfBox?.PELMETRACapabilities?.StatusStripItems ?? default(E2KRTFBoxStatusStripItems);

        private PELMETRARichTextBoxExtended _rtfBox;

        public void SetRTFBox(PELMETRARichTextBoxExtended yRTFBox)
        {
            // Handlers are detached from the previous box first, so it no longer drives this bar
            // after the switch.
            if (_rtfBox != null)
            {
                _rtfBox.SelectionChanged -= _rtfBox_SelectionChanged;
                _rtfBox.ZoomFactorChanged -= _rtfBox_ZoomFactorChanged;
                _rtfBox.E2KRTFBoxMetaTextChangeOccurred -= _rtfBox_E2KRTFBoxMetaTextChangeOccurred;
                _rtfBox = null;
            }
            _rtfBox = yRTFBox;
            // Passing null only unbinds. XVisibleLabels still runs, and with no flags it hides the
            // labels.
            if (yRTFBox != null)
            {
                _rtfBox.SelectionChanged += _rtfBox_SelectionChanged;
                _rtfBox.ZoomFactorChanged += _rtfBox_ZoomFactorChanged;
                _rtfBox.E2KRTFBoxMetaTextChangeOccurred += _rtfBox_E2KRTFBoxMetaTextChangeOccurred;
                // The zoom factor is shown as a whole percentage, e.g. 1.25 becomes 125.
                this.sslmZoomFactor.SetZoomSelection(Convert.ToInt16(_rtfBox.ZoomFactor * 100));
            }
            XVisibleLabels();
        }

        private void _rtfBox_E2KRTFBoxMetaTextChangeOccurred(object sender, E2KRTFBoxMetaTextChangeEventArgs e)
        {
            OnPELMETRARefreshLabels();
        }

        /// <summary>
        /// Keeps the zoom label in step when the box zoom changes from somewhere else.
        /// </summary>
        private void _rtfBox_ZoomFactorChanged(object sender, EventArgs e)
        {
            sslmZoomFactor.SetZoomSelection(Convert.ToInt16(_rtfBox.ZoomFactor * 100));
        }

        private void _rtfBox_SelectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Ignored unless the box offers the ZoomFactor capability. A selection of 150 sets the box
        /// zoom to 1.5, and the following notification refreshes the labels through this bar's own
        /// meta change handler.
        /// </summary>
        private void sslmZoom_E2KRTFZoomSelectionChanged(object sender, PELMETRAIntSelectedEventArgs e)
        {
            if (StatusStrip.HasFlag(E2KRTFBoxStatusStripItems.ZoomFactor))
            {
                _rtfBox.ZoomFactor = (e.Selected / 100f);
                _rtfBox.E2KRTFNotifyTextMetaChangeOccurred(new E2KRTFBoxMetaTextChangeEventArgs(E2KRTFBoxMetaTextChangeReason.ZoomFactor));
            }
        }

        /// <summary>
        /// Fills in the German label texts from the box state. Without a box nothing is updated and
        /// the constructor defaults stay.
        /// </summary>
        protected override void OnPELMETRARefreshLabels()
        {
            if (_rtfBox == null) { return; }
            sslSelection.Text = $"{_rtfBox.SelectionLength} Zeichen";
            sslLine.Text = $"Zeile:{_rtfBox.CaretPosition.Line}";
            sslColumn.Text = $"Spalte:{_rtfBox.CaretPosition.Column}";
            sslFormat.Text = _rtfBox.IsFormatRTFText ? "RTF" : "TXT";
        }

        /// <summary>
        /// Line and column share one flag, and so do the three lock labels.
        /// </summary>
        protected void XVisibleLabels()
        {
            sslMessage.Visible = StatusStrip.HasFlag(E2KRTFBoxStatusStripItems.Message);
            sslLine.Visible = StatusStrip.HasFlag(E2KRTFBoxStatusStripItems.CaretPosition);
            sslColumn.Visible = StatusStrip.HasFlag(E2KRTFBoxStatusStripItems.CaretPosition);

            sslCapsLock.Visible = StatusStrip.HasFlag(E2KRTFBoxStatusStripItems.LockStatus);
            sslNumLock.Visible = StatusStrip.HasFlag(E2KRTFBoxStatusStripItems.LockStatus);
            sslInsLock.Visible = StatusStrip.HasFlag(E2KRTFBoxStatusStripItems.LockStatus);

            // Both the dimensions label and the zoom label depend only on their own capability
            // flags.
            sslDimensions.Visible = StatusStrip.HasFlag(E2KRTFBoxStatusStripItems.Dimensions);            sslmZoomFactor.Visible = StatusStrip.HasFlag(E2KRTFBoxStatusStripItems.ZoomFactor);
        }

        public E2KRTFBoxStatusStrip() : base()
        {
            // The message label springs to take the remaining width, and the other labels align to
            // the right in the order they are added.
            AddLabel(NAME_TEXT, "", 0, "", "Klicken sie Hier um die Nachricht zu löschen", "", PELMETRAStatusStripAlignment.Spring, PELMETRABorderStyle.None);
            var lblFormat = AddLabel(NAME_FORMAT, "XXX", 0, "", "", "Format TXT oder RTF", PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);
            lblFormat.TextAlign = ContentAlignment.MiddleLeft;
            lblFormat.E2XPaddingAdd(6, 0, 6, 0);
            AddSystemLabel(PELMETRAStatusStripLabelType.CapsLock, PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);
            AddSystemLabel(PELMETRAStatusStripLabelType.NumLock, PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);
            AddSystemLabel(PELMETRAStatusStripLabelType.InsLock, PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);
            var lblSelection = AddLabel(NAME_SELECTION, "0 Zeichen", 0, "", "", "Anzahl markierter Zeichen", PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);
            lblSelection.TextAlign = ContentAlignment.MiddleLeft;
            lblSelection.E2XPaddingAdd(6, 0, 6, 0);
            var lblLine = AddLabel(NAME_LINE, "Z(0)", 0, "", "", "aktuelle Zeile", PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);
            lblLine.TextAlign = ContentAlignment.MiddleLeft;
            lblLine.E2XPaddingAdd(6, 0, 6, 0);
            var lblColumn = AddLabel(NAME_COLUMN, "S(0)", 0, "", "", "aktuelle Spalte", PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);
            lblColumn.TextAlign = ContentAlignment.MiddleLeft;
            lblColumn.E2XPaddingAdd(6, 0, 6, 0);
            AddLabel(NAME_DIMENSIONS, "0 mm", 0, "", "", "verfügbare Textbreite in Milimeter", PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left | PELMETRABorderStyle.Right);
            // The zoom label is created after the dimensions label has been added, because
            // AddControlAfter uses that label as its anchor.
            this.sslmZoomFactor = new E2KRTFBoxStatusZoomLabel();
            sslmZoomFactor.Dock = DockStyle.Right;
            this.sslmZoomFactor.E2KRTFZoomSelectionChanged += new PELMETRAIntSelectedEventHandler(this.sslmZoom_E2KRTFZoomSelectionChanged);
            this.AddControlAfter(sslmZoomFactor, sslDimensions);
            this.PELMETRASetToolTip(sslmZoomFactor, "Klicken Sie hier, um die Ansicht auf Normalgröße(100%)\r\n zu stellen oder wählen Sie aus dem Menu!", "Zoomfaktor");
        }


    }
}
