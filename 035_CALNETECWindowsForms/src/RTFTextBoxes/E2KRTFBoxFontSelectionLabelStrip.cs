/*
 * Provides a strip where the user picks a font family and steps the font size for the attached
 * rich text box, along with the font-name dropdown it uses. Family picks arrive through the
 * dropdown's FontSelected event and size steps through the increase and decrease labels. Both end
 * in SetCurrentFont, except that a size step on RTF-formatted text rewrites the RTF directly, one
 * point per sized run. The size is kept as an index into a lazily loaded size list, which
 * CurrentFontSize, the click handler and SetCurrentFontSize share. The dropdown exists only in run
 * mode, and a box must be attached through PELMETRASetRTFBox before the size or font methods are
 * used.
 */
using CALNETEC.Common;
using CALNETEC.Common.Document;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Diagnostics;
using CALNETEC.Windows.Forms.Fonts;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    /// <summary>
    /// The control name LS_FONTS_PLAIN set in the constructor is the name
    /// E2KRTFBoxLabelStripHost.FONTS_PLAIN looks up, so the two must stay equal.
    /// </summary>
    public class E2KRTFBoxFontSelectionLabelStrip : E2KRTFBoxLabelStripBase
    {

        // Members
        PELMETRAFontNameComboListBox cmbFont;

        /// <summary>
        /// Key into the control's event handler list; only its identity matters, so each instance
        /// has its own key object.
        /// </summary>
        object _eventKeyCurrentFontChanged = new object();

        /// <summary>
        /// Source of the Font objects that SetCurrentFont applies; it is disposed together with the
        /// strip in Dispose.
        /// </summary>
        PELMETRAFontCache _fontCache = new PELMETRAFontCache();

        /// <summary>
        /// Loaded lazily from PELMETRAFontSizeInfo.GetListFontSizes(); the index below always points
        /// into this list.
        /// </summary>
        List<int> _possibleFontSizes = null;
        /// <summary>
        /// An index into PossibleFontSizes, not a point size; it starts at 0, so CurrentFontSize is
        /// the first listed size until SetCurrentFontSize or a size click moves it.
        /// </summary>
        int _currentFontSizeIndex = 0;

        [System.ComponentModel.Category("E2KRTFViewerFontLabelStrip")]
        public event EventHandler CurrentFontChanged
        {
            add { this.Events.AddHandler(_eventKeyCurrentFontChanged, value); }
            remove { this.Events.RemoveHandler(_eventKeyCurrentFontChanged, value); }
        }

        protected bool IsHookedCurrentFontChanged()
        {
            return (this.Events[_eventKeyCurrentFontChanged] != null);
        }

        private void RaiseCurrentFontChanged(
            Object ySender,
            EventArgs yArgs)
        {
            // Looks up the delegate stored under the key; when no handler is attached nothing is
            // called.
            if (this.Events[_eventKeyCurrentFontChanged] is EventHandler e)
            {
                e(ySender, yArgs);
            }
        }

        [System.ComponentModel.Browsable(false)]
        public string CurrentFontName
        {
            get
            {
                return cmbFont.SelectedFontName;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public int CurrentFontSize
        {
            get
            {
                // Translates the stored index into points; the first read also loads the size list
                // through PossibleFontSizes.
                return PossibleFontSizes[_currentFontSizeIndex];
            }
        }


        /// <summary>
        /// Runs from the base while strip events are suppressed: it shows the new box's base font
        /// in the dropdown, then XAbleMenuLabels overwrites the text with the selection's font.
        /// </summary>
        protected override void OnPELMETRASetRTFBox()
        {
            if (_rtfBox != null)
            {
                cmbFont.SelectedFontName = _rtfBox.Font.Name;
            }
            XAbleMenuLabels();
        }

        public void XAbleMenuLabels()
        {
            if (_rtfBox == null)
            {
                return;
            }
            if (this.InvokeOnlyIfRequired(() => { XAbleMenuLabels(); }))
            {
                return;
            }
            // A null SelectionFont clears the dropdown text instead of showing a name.
            cmbFont.Text = _rtfBox.SelectionFont != null ? _rtfBox.SelectionFont.Name : "";
            PELMETRATraceLog.AddLine(this,
                string.Format("{0}", _rtfBox.SelectionFont));
        }

        public void XVisibleMenuLabels()
        {
            this.InvokeOnlyIfRequired(() => { XVisibleMenuLabels(); });
        }

        /// <summary>
        /// Ermöglicht das Setzen der Systemschriftartenliste, die überlicherweise im Kontextmenu verwendet wird.
        /// Die genannten Schriftarten werden zuerst bzgl. Verfügbarkeit geprüft.
        /// </summary>
        /// <param name="yFontNames">Die Namen der Schriftarten, die sollten geprüft und gesetzt werden.</param>
        public void PELMETRASetAvailableFontNames(params string[] yFontNames)
        {
            // Trims and upper-cases with the invariant culture, so a request of " tahoma " matches
            // the installed family Tahoma.
            List<string> tUpr = new List<string>();
            foreach (var v in yFontNames)
            {
                tUpr.Add(v.Trim().ToUpperInvariant());
            }
            List<string> tList = new List<string>();
            // Walks the installed families rather than the request, so the result keeps the
            // system's spelling and order, drops names that are not installed or lack a regular
            // style, and holds each family once even if it was requested twice.
            foreach (FontFamily fa in FontFamily.Families)
            {
                if (tUpr.Contains(fa.Name.Trim().ToUpperInvariant()))
                {
                    if (fa.IsStyleAvailable(FontStyle.Regular))
                    {
                        tList.Add(fa.Name);
                    }
                }
            }

            // cmbFont is null outside run mode; the filtered list is then built but not used.
            if (cmbFont != null)
            {
                cmbFont.SetFontNames(tList);
            }
        }

        public E2KRTFBoxFontSelectionLabelStrip(PELMETRARichTextBoxExtended yRTFBox)
            : this()
        {
            this.PELMETRASetRTFBox(yRTFBox);
        }

        /// <summary>
        /// Everything below depends on CALNETECRunMode.Active; when it is false cmbFont stays null,
        /// and members that read it, such as CurrentFontName or SetCurrentFont, cannot be used.
        /// </summary>
        public E2KRTFBoxFontSelectionLabelStrip()
        {
            this.Name = "LS_FONTS_PLAIN";

            if (CALNETECRunMode.Active)
            {
                PELMETRAAddFlatLabel(
                    "LBH",
                    "Schriftart: ",
                    "",
                    "",
                    "",
                    PELMETRALabelStripAlignment.Left,
                    PELMETRALabelStripDisplayStyle.ImageAndText);

                cmbFont = this.PELMETRAAddControl<PELMETRAFontNameComboListBox>(new PELMETRAFontNameComboListBox(),
                    "CMBFONTS", 200, "", PELMETRALabelStripAlignment.Left);
                // A pick in the dropdown goes through cmbFontName_FontSelected into
                // SetCurrentFont.
                cmbFont.FontSelected += cmbFontName_FontSelected;

                // The names FONT_INCREASE and FONT_DECREASE are the keys that
                // OnPELMETRALabelClicked switches on.
                PELMETRAAddLabel(
                    "FONT_INCREASE",
                    "Schriftgrad vergrößern",
                    PELMETRAImageNames.FORMAT.FontIncrease,
                    "Schriftgrad vergrößern",
                    "",
                    true,
                    PELMETRALabelStripAlignment.Left,
                    PELMETRALabelStripDisplayStyle.ImageOnly).AdditionalWidthForAutoRespect = 4;

                PELMETRAAddLabel(
                    "FONT_DECREASE",
                    "Schriftgrad verkleinern",
                    PELMETRAImageNames.FORMAT.FontDecrease,
                    "Schriftgrad verkleinern",
                    "",
                    true,
                    PELMETRALabelStripAlignment.Left,
                    PELMETRALabelStripDisplayStyle.ImageOnly).AdditionalWidthForAutoRespect = 4;



                // Limits the dropdown to these four families, keeping only those installed with a
                // regular style.
                this.PELMETRASetAvailableFontNames(new string[]
                {
                "Consolas",
                "Courier New",
                "Tahoma",
                "Verdana",
                });
            }
        }

        protected override void Dispose(bool disposing)
        {
            _rtfBox = null;
            // The cache is nulled after disposal, so a second Dispose call skips it.
            if (_fontCache != null)
            {
                _fontCache.Dispose();
                _fontCache = null;
            }
            base.Dispose(disposing);
        }

        protected override void OnPELMETRALabelClicked(PELMETRALabelStripEventArgs e)
        {
            // The base first forwards the click to the box as an item operation; the size handling
            // below runs after that.
            base.OnPELMETRALabelClicked(e);
            switch (e.Name)
            {
                case "FONT_DECREASE":
                    {
                        // Index 0 is the floor, so a click at the smallest listed size changes
                        // nothing.
                        if (_currentFontSizeIndex > 0)
                        {
                            _currentFontSizeIndex--;
                            // RTF-formatted text is rebuilt through a PELMETRADocument. The
                            // default font and every run with an explicit size lose one point,
                            // whatever the list step is, and the result replaces the box's RTF;
                            // runs without an explicit size follow the default font. For example,
                            // runs at 12 and 9 points become 11 and 8.
                            if (_rtfBox.IsFormatRTFText)
                            {
                                PELMETRADocument docTarget = new PELMETRADocument();
                                docTarget.ImportFromRTFText(_rtfBox.Rtf, '«', '»');
                                docTarget.DocumentInfo.DefaultFont.SizeInPoints--;
                                foreach (PELMETRADocParagraph p in docTarget.Paragraphs)
                                {
                                    foreach (PELMETRADocTextRun t in p.TextRuns)
                                    {
                                        if (t.Font.IsSizeSpecified)
                                        {
                                            t.Font.SizeInPoints--;
                                        }
                                    }
                                }
                                _rtfBox.PELMETRASetRTFText(docTarget.ToRTFText(), false);
                            }
                            else
                            {
                                // Plain text gets the list size at the new index for the whole
                                // box; with a list of 8, 9, 10 and the index going from 2 to 1,
                                // the box font becomes 9 points.
                                SetCurrentFont(cmbFont.SelectedFontName, CurrentFontSize);
                            }
                        }
                    }
                    break;
                case "FONT_INCREASE":
                    {
                        // The upper bound is the last list index, so the index stays valid for
                        // CurrentFontSize.
                        if (_currentFontSizeIndex < PossibleFontSizes.Count - 1)
                        {
                            _currentFontSizeIndex++;
                            // Mirrors the decrease branch: the default font and each explicitly
                            // sized run grow by one point.
                            if (_rtfBox.IsFormatRTFText)
                            {
                                PELMETRADocument docTarget = new PELMETRADocument();
                                docTarget.ImportFromRTFText(_rtfBox.Rtf, '«', '»');
                                docTarget.DocumentInfo.DefaultFont.SizeInPoints++;
                                foreach (PELMETRADocParagraph p in docTarget.Paragraphs)
                                {
                                    foreach (PELMETRADocTextRun t in p.TextRuns)
                                    {
                                        if (t.Font.IsSizeSpecified)
                                        {
                                            t.Font.SizeInPoints++;
                                        }
                                    }
                                }
                                _rtfBox.PELMETRASetRTFText(docTarget.ToRTFText(), false);
                            }
                            else
                            {
                                SetCurrentFont(cmbFont.SelectedFontName, CurrentFontSize);
                            }
                        }
                    }
                    break;
            }
        }

        void cmbFontName_FontSelected(object sender, PELMETRAStringSelectedEventArgs e)
        {
            // Pairs the newly picked family with the size at the current index.
            SetCurrentFont(cmbFont.SelectedFontName, CurrentFontSize);
        }

        void SetCurrentFontSize(int yFontSize)
        {
            // A linear search for the size. A size not in the list leaves index 0, the first
            // listed size, and a value listed twice ends on its later index. For example, with a
            // list of 8, 10, 12 a size of 10 gives index 1 and a size of 11 gives index 0.
            _currentFontSizeIndex = 0;
            int i = 0;
            foreach (int ps in PossibleFontSizes)
            {
                if (ps == yFontSize)
                {
                    _currentFontSizeIndex = i;
                }
                i++;
            }
        }

        List<int> PossibleFontSizes
        {
            get
            {
                if (_possibleFontSizes == null)
                {
                    // Loaded on first access and reused for the strip's lifetime.
                    _possibleFontSizes = new List<int>(PELMETRAFontSizeInfo.GetListFontSizes());
                }
                return _possibleFontSizes;
            }
        }

        /// <summary>
        /// Applies a family and size to the box: it updates the dropdown and the size index, keeps
        /// the style of the box's base font, and raises CurrentFontChanged once the font is set.
        /// yFontSize goes to the cache as given even when it is not in the size list, while the
        /// index then falls back to 0.
        /// </summary>
        public void SetCurrentFont(
            string yFontName,
            int yFontSize)
        {
            cmbFont.SelectedFontName = yFontName;
            SetCurrentFontSize(yFontSize);
            FontStyle style = FontStyle.Regular;
            // The style comes from the box's base Font, not from the selection; a null Font falls
            // back to Regular.
            if (_rtfBox.Font != null)
            {
                style = _rtfBox.Font.Style;
            }
            Font newFont = _fontCache.GetFont(
                yFontName,
                yFontSize,
                style);

            // In RTF mode the font is put on all text through a select-all, and the selection
            // stack section restores the previous selection when it ends.
            if (_rtfBox.IsFormatRTFText)
            {
                // Problemlos in RTF:
                using (PELMETRARichTextSelectionStack.PushPopSection(_rtfBox))
                {
                    _rtfBox.SelectAll();
                    _rtfBox.SelectionFont = newFont;
                }
            }
            else
            {
                // Plain text has one font for the whole box, so the base Font is replaced.
                _rtfBox.Font = newFont;
            }
            RaiseCurrentFontChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only changes what the dropdown shows: no font reaches the box and CurrentFontChanged is
        /// not raised.
        /// </summary>
        public void SelectCurrentFont(
            string yFontName,
            int yFontSize = 0)
        {
            cmbFont.SelectedFontName = yFontName;
        }

        public void ClearCurrentFont()
        {
            cmbFont.PELMETRAClearSelectedItem();
        }

    }

    /// <summary>
    /// Dropdown list of font names shown with one image per item; it remembers the last committed
    /// or assigned name in SelectedFontName and reports user commits through FontSelected.
    /// </summary>
    public class PELMETRAFontNameComboListBox : PELMETRAComboListBox
    {
        private object _eventKeyFontSelected = new object();

        List<string> _listFontNames = new List<string>();
        public List<string> ListFontNames
        {
            get { return _listFontNames; }
        }

        string _selectedFontName = "";
        public string SelectedFontName
        {
            get { return _selectedFontName; }
            // Assigning from code updates the field and the display text but does not raise
            // FontSelected; only OnSelectionChangeCommitted does that.
            set
            {
                _selectedFontName = value;
                this.Text = value;
            }
        }

        [System.ComponentModel.Category("PELMETRAFontNameComboListBox")]
        public event PELMETRAStringSelectedEventHandler FontSelected
        {
            add { this.Events.AddHandler(_eventKeyFontSelected, value); }
            remove { this.Events.RemoveHandler(_eventKeyFontSelected, value); }
        }

        protected bool IsHookedFontSelected()
        {
            return (this.Events[_eventKeyFontSelected] != null);
        }

        private void RaiseFontSelected(
            Object ySender,
            PELMETRAStringSelectedEventArgs yArgs)
        {
            if (this.Events[_eventKeyFontSelected] is PELMETRAStringSelectedEventHandler e)
            {
                e(ySender, yArgs);
            }
        }

        public PELMETRAFontNameComboListBox()
        {
            this.DropDownStyleIntern = ComboBoxStyle.DropDownList;
            this.ListBoxDrawMode = PELMETRAListBoxDrawMode.Imaged;
            AutoSize = false;
            Width = 150;
        }

        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            base.OnSelectionChangeCommitted(e);
            // Takes the committed entry from Text after the base handling, then raises
            // FontSelected with that name.
            _selectedFontName = this.Text;
            RaiseFontSelected(this, new PELMETRAStringSelectedEventArgs(_selectedFontName));
        }

        /// <summary>
        /// Fills the list with every installed family that has a regular style; each family is
        /// briefly created as a Font at its em height and disposed at once.
        /// </summary>
        public void InitializeSystemFontNames()
        {
            List<string> tList = new List<string>();
            foreach (FontFamily fa in FontFamily.Families)
            {
                if (fa.IsStyleAvailable(FontStyle.Regular))
                {
                    using (Font f = new Font(fa.Name, (float)fa.GetEmHeight(FontStyle.Regular)))
                    {
                        tList.Add(fa.Name);
                    }
                }
            }
            SetFontNames(tList);
        }

        public void SetFontNames(IEnumerable<string> yFontNames)
        {
            // Keeps its own copy for ListFontNames and then replaces the data source; yFontNames
            // is enumerated twice, so it must yield the same names both times.
            _listFontNames = new List<string>(yFontNames);

            PELMETRAClearListDataSource();
            PELMETRASetListDataSource(yFontNames.ToArray());
            // Every item gets the same image key.
            ListDataSource.SetAllImageKeyNames(PELMETRAImageNames.FORMAT.FormularStil);
        }
    }
}
