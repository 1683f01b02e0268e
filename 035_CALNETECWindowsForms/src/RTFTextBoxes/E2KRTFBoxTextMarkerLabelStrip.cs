/*
 * Hosts a search bar on a label strip that drives an E2KRTFBoxTextMarker for the attached rich
 * text box. When the base class assigns a box, the strip disposes any earlier marker and builds a
 * new one bound to that box. Pressing Enter in the combo box, leaving it, or clicking the MARK
 * label highlights every match. The PREVIOUS and NEXT labels step through the matches. Each action
 * is moved onto the UI thread before it reaches the marker, and XAbleGUIItems is called after it.
 */
using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.TextBoxes;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    /// <summary>
    /// Label-Leiste für Editor-Box.
    /// </summary>
    public class E2KRTFBoxTextMarkerLabelStrip : E2KRTFBoxLabelStripBase
    {
        private CALNETEC.Windows.Forms.DropDowns.PELMETRAComboBox cmbMark;
        /// <summary>
        /// Null until a box is assigned. Every handler below checks it and returns early, so the
        /// strip does nothing without a box.
        /// </summary>
        private E2KRTFBoxTextMarker _marker = null;
        /// <summary>
        /// Gibt das Markier-Objekt zurück.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public E2KRTFBoxTextMarker Marker { get { return _marker; } }
        /// <summary>
        /// Runs when the base assigns or clears the box. The old marker is disposed first, so it
        /// detaches its KeyUp handler from the previous box before a new marker subscribes to the
        /// current one.
        /// </summary>
        protected override void OnPELMETRASetRTFBox()
        {
            if (_marker != null)
            {
                _marker.Dispose();
                _marker = null;
            }
            if (_rtfBox != null)
            {
                _marker = new E2KRTFBoxTextMarker(_rtfBox);
            }
        }

        /// <summary>
        /// Initialisiert die Leiste.
        /// </summary>
        public E2KRTFBoxTextMarkerLabelStrip(PELMETRARichTextBoxExtended yRTFBox = null)
            : this()
        {
            // Goes through PELMETRASetRTFBox so that OnPELMETRASetRTFBox builds the marker. Passing
            // null leaves the strip without a marker, and every action then does nothing.
            this.PELMETRASetRTFBox(yRTFBox);
        }
        /// <summary>
        /// Initialisiert die Leiste.
        /// </summary>
        public E2KRTFBoxTextMarkerLabelStrip()
        {
            this.Name = "LS_MARKER";
            // Labels and the combo box are only added when CALNETECRunMode.Active is set. Outside
            // that mode cmbMark stays null.
            if (CALNETECRunMode.Active)
            {
                PELMETRAAddLabel("MARK", "Markieren:",
                    yImageKeyName: PELMETRAImageNames.FORMAT.BackColor,
                    yToolTipText: "Alle Markieren");
                // Combo box 200 wide that holds the search term. Its Leave handler also stores
                // non-empty terms as drop-down items.
                this.cmbMark = this.PELMETRAAddControl<CALNETEC.Windows.Forms.DropDowns.PELMETRAComboBox>(new CALNETEC.Windows.Forms.DropDowns.PELMETRAComboBox(), "CMBTEXT", 200);
                this.cmbMark.KeyUp += cmbMark_KeyUp;
                this.cmbMark.Leave += cmbMark_Leave;
                this.cmbMark.TextChanged += cmbMark_TextChanged;
                // The tooltips name F3 and Shift-F3 because the marker handles those keys itself,
                // through the rich text box's KeyUp event.
                this.PELMETRAAddLabel("PREVIOUS", "Zum letzten Auftreten",
                   yImageKeyName: PELMETRAImageNames.ARROWS.MovePrevious,
                   yToolTipText: "Zum letzten Auftreten(Shift-F3)",
                   yDisplay: PELMETRALabelStripDisplayStyle.ImageOnly);
                this.PELMETRAAddLabel("NEXT", "Zum nächsten Auftreten",
                   yImageKeyName: PELMETRAImageNames.ARROWS.MoveNext,
                   yToolTipText: "Zum nächsten Auftreten(F3)",
                   yDisplay: PELMETRALabelStripDisplayStyle.ImageOnly);
            }
        }
        /// <summary>
        /// Disposing the marker unhooks it from the box's KeyUp, so later F3 presses in the box no
        /// longer reach this strip's marker.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_marker != null)
            {
                _marker.Dispose();
                _marker = null;
            }
            base.Dispose(disposing);
        }
        protected override void OnPELMETRALabelClicked(PELMETRALabelStripEventArgs e)
        {
            base.OnPELMETRALabelClicked(e);
            // The cases match the names passed to PELMETRAAddLabel in the constructor. The term is
            // trimmed, so surrounding spaces never count as part of the search.
            switch (e.Name)
            {
                case "MARK":
                    {
                        this.MarkAllSearchResults(cmbMark.Text.Trim());
                        break;
                    }
                case "PREVIOUS":
                    {
                        this.SelectPreviousMark();
                        break;
                    }
                case "NEXT":
                    {
                        this.SelectNextMark();
                        break;
                    }

            }
        }

        /// <summary>
        /// The marker moves only while its index is below the match count minus one. With three
        /// matches at index 2, a click changes nothing.
        /// </summary>
        private void SelectNextMark()
        {
            if (_marker == null)
            {
                return;
            }
            // Invoke runs this same method synchronously on the UI thread, and the return keeps
            // the body from running twice.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(SelectNextMark));
                return;
            }
            Marker.SelectNextMark();
            this.XAbleGUIItems();
        }
        private void SelectPreviousMark()
        {
            if (_marker == null)
            {
                return;
            }
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(SelectPreviousMark));
                return;
            }
            Marker.SelectPreviousMark();
            this.XAbleGUIItems();
        }
        #region TextchangedEvents
        /// <summary>
        /// Only the index goes back to 0; the old highlights and results stay. The next search then
        /// selects the first match.
        /// </summary>
        private void cmbMark_TextChanged(object sender, EventArgs e)
        {
            if (_marker == null)
            {
                return;
            }
            Marker.ResetCurrentMark();
            this.XAbleGUIItems();
        }
        private void cmbMark_Leave(object sender, EventArgs e)
        {
            if (_marker == null)
            {
                return;
            }
            // An empty term still reaches the marker, which whitens the background and empties its
            // results, but it is not stored as an item.
            string yText = cmbMark.Text.Trim();
            this.MarkAllSearchResults(yText);
            if (yText != "")
            {
                this.cmbMark.Items.Add(yText);
            }
        }
        private void cmbMark_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                this.MarkAllSearchResults(cmbMark.Text.Trim());
            }
        }
        private void SelectCurrentMark()
        {
            if (_marker == null)
            {
                return;
            }
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(SelectCurrentMark));
                return;
            }
            Marker.SelectCurrentMark();
            this.XAbleGUIItems();
        }
        #endregion
        private void MarkAllSearchResults(string ySearchText)
        {
            if (_marker == null)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                // StringTellerDelegate carries the search text into the UI-thread call. Invoke
                // blocks until the search and highlighting have finished.
                this.Invoke(new StringTellerDelegate(this.MarkAllSearchResults), ySearchText);
                return;
            }
            Marker.MarkAllSearchResults(ySearchText);
            this.XAbleGUIItems();
        }

    }
}
