/*
 * Shows one note as a multiline text box that fills the control, with a clickable timestamp label
 * at the top right. The height switches between 60 and 180 on a label click, on Return, or when a
 * multi-line text gains focus, and Zoom moves it in larger steps. Focus in the text box marks the
 * control as selected and colors it, which is how the clipboard control finds the active note.
 * Typing restamps the note with the current time, and the loading constructor wraps its text
 * assignment in a _uiEvents section.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.TextBoxes;


namespace CALNETEC.Windows.Forms.Notes
{
    public class PELMETRAClipboardEntryControl : PELMETRAUserControl
    {

        public const int NORMAL_HEIGHT = 60;
        public const int ZOOMED_HEIGHT = 180;

        private PELMETRATextBox _txtEntry;
        private PELMETRALinkLabel _lblDatum;

        /// <summary>
        /// Handlers are kept in the control's Events list under _eventKeyTextValidated and are
        /// raised when the text box loses focus.
        /// </summary>
        [Category("PELMETRAClipboardEntryControl")]
        public event EventHandler TextValidated
        {
            add { base.Events.AddHandler(_eventKeyTextValidated, value); }
            remove { base.Events.RemoveHandler(_eventKeyTextValidated, value); }
        }

        protected bool IsHookedTextValidated()
        {
            return Events[_eventKeyTextValidated] != null;
        }
        private void RaiseTextValidated(object ySender, EventArgs yArgs)
        {
            EventHandler handler = (EventHandler)Events[_eventKeyTextValidated];
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        public void SetTextBoxContextMenuStrip(PELMETRAContextMenuEditText yContextMenu)
        {
            yContextMenu.PELMETRASetContextMenuStripAndTrapEvents(_txtEntry, true);
        }

        /// <summary>
        /// Sets an absolute height with a floor of NORMAL_HEIGHT: ZoomFix(40) gives 60, and
        /// ZoomFix(200) gives 200.
        /// </summary>
        public void ZoomFix(int yHeight)
        {
            int newHeight = Math.Max(NORMAL_HEIGHT, yHeight);
            Height = newHeight;
        }
        /// <summary>
        /// Changes the height relative to the current one with the same floor: 180 + 240 gives 420,
        /// and 60 - 240 gives 60.
        /// </summary>
        public void Zoom(int yHeight)
        {
            int newHeight = Math.Max(NORMAL_HEIGHT, Height + yHeight);
            Height = newHeight;
        }


        /// <summary>
        /// Loads a stored note. The text is assigned inside a _uiEvents.PushPopSection block, and
        /// txtEntry_TextChanged checks _uiEvents.Enabled before restamping _datum.
        /// </summary>
        public PELMETRAClipboardEntryControl(DateTime yDatum, string yText)
            : this()
        {
            _datum = yDatum;

            using (_uiEvents.PushPopSection())
            {
                _lblDatum.Text = PELMETRAFormatHelpers.DateTimeFormatted(yDatum, false, false);
                _txtEntry.Text = yText;
            }
        }

        private object _eventKeyTextValidated = new object();

        private StatusStack _uiEvents = new StatusStack();
        /// <summary>
        /// A blank note is stamped with its construction time.
        /// </summary>
        private DateTime _datum = DateTime.Now;

        public PELMETRAClipboardEntryControl()
        {
            InitializeComponent();

            _lblDatum.Text = PELMETRAFormatHelpers.DateTimeFormatted(_datum, false, false);
            _lblDatum.NormalColor = new PELMETRAColorPair(Color.SteelBlue, Color.White);
            _lblDatum.MouseOverColor = new PELMETRAColorPair(Color.Blue, Color.White);
            _lblDatum.MouseDownColor = new PELMETRAColorPair(Color.Orange, Color.White);
        }

        private void InitializeComponent()
        {
            this._lblDatum = new CALNETEC.Windows.Forms.Labels.PELMETRALinkLabel();
            this._txtEntry = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
            this.SuspendLayout();
            // 
            // _lblDatum
            // 
            this._lblDatum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._lblDatum.AutoSize = true;
            this._lblDatum.BackColor = System.Drawing.Color.Transparent;
            this._lblDatum.Cursor = System.Windows.Forms.Cursors.Hand;
            this._lblDatum.ForeColor = System.Drawing.Color.SteelBlue;
            this._lblDatum.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._lblDatum.Location = new System.Drawing.Point(434, 4);
            this._lblDatum.Name = "lblDatum";
            this._lblDatum.Size = new System.Drawing.Size(91, 13);
            this._lblDatum.TabIndex = 2;
            this._lblDatum.Text = "10.09.2014 08:12";
            this._lblDatum.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._lblDatum.Click += new System.EventHandler(this.lblDatum_Click);
            // 
            // _txtEntry
            // 
            this._txtEntry.AcceptsReturn = true;
            this._txtEntry.AcceptsTab = true;
            this._txtEntry.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._txtEntry.Dock = System.Windows.Forms.DockStyle.Fill;
            this._txtEntry.Location = new System.Drawing.Point(1, 1);
            this._txtEntry.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this._txtEntry.Multiline = true;
            this._txtEntry.Name = "txtEntry";
            this._txtEntry.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this._txtEntry.Size = new System.Drawing.Size(547, 58);
            this._txtEntry.TabIndex = 3;
            this._txtEntry.TextChanged += new System.EventHandler(this.txtEntry_TextChanged);
            this._txtEntry.Enter += new System.EventHandler(this.txtEntry_Enter);
            this._txtEntry.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtEntry_KeyUp);
            this._txtEntry.Leave += new System.EventHandler(this.txtEntry_Leave);
            this._txtEntry.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtEntry_MouseDown);
            // 
            // PELMETRAClipboardEntryControl
            // 
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this._lblDatum);
            this.Controls.Add(this._txtEntry);
            this.Name = "PELMETRAClipboardEntryControl";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(549, 60);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public bool Selected
        {
            get { return _selected; }
        }

        public DateTime Datum
        {
            get
            {
                return _datum;
            }
        }
        public string ClipbordText
        {
            get
            {
                return _txtEntry.Text;
            }
        }

        #region EventHandling

        /// <summary>
        /// Toggles the size. At exactly 60 it grows to 180 and focuses the text. Any other height,
        /// including 300 after a zoom, goes back to 60.
        /// </summary>
        private void lblDatum_Click(object sender, EventArgs e)
        {
            if (Height == NORMAL_HEIGHT)
            {
                Height = ZOOMED_HEIGHT;
                _txtEntry.Focus();
            }
            else
            {
                Height = NORMAL_HEIGHT;
            }
        }
        /// <summary>
        /// Marks the note selected and grows it to 180 if the text has more than one line and the
        /// note is smaller than that.
        /// </summary>
        private void txtEntry_Enter(object sender, EventArgs e)
        {
            ShowSelected(true);
            if ((_txtEntry.Lines.Length > 1) && (Height < ZOOMED_HEIGHT))
            {
                Height = ZOOMED_HEIGHT;
            }
        }
        /// <summary>
        /// Moves the caret to the start, clears the selection, then raises TextValidated.
        /// </summary>
        private void txtEntry_Leave(object sender, EventArgs e)
        {
            _txtEntry.SelectionStart = 0;
            ShowSelected(false);
            RaiseTextValidated(this, EventArgs.Empty);
        }

        private bool _selected = false;
        /// <summary>
        /// Sets the Selected flag read by the clipboard control and the matching background color:
        /// SteelBlue when selected, WhiteSmoke otherwise.
        /// </summary>
        private void ShowSelected(bool ySelected)
        {
            _selected = ySelected;

            try
            {
                SuspendLayout();

                if (ySelected)
                {
                    this.BackColor = Color.SteelBlue;
                }
                else
                {
                    this.BackColor = Color.WhiteSmoke;
                }
            }
            finally
            {
                ResumeLayout();
            }
        }
        private void txtEntry_MouseDown(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// Restamps _datum and the label with the current time when _uiEvents.Enabled is true and
        /// _txtEntry.Focus() returns true.
        /// </summary>
        private void txtEntry_TextChanged(object sender, EventArgs e)
        {
            if (_uiEvents.Enabled && _txtEntry.Focus())
            {
                _datum = DateTime.Now;
                _lblDatum.Text = PELMETRAFormatHelpers.DateTimeFormatted(_datum, false, false);
            }
        }
        /// <summary>
        /// Pressing Return grows a note smaller than 180 to 180.
        /// </summary>
        private void txtEntry_KeyUp(object sender, KeyEventArgs e)
        {
            if ((e.KeyData == Keys.Return) && (Height < ZOOMED_HEIGHT))
            {
                Height = ZOOMED_HEIGHT;
            }
        }

        #endregion

    }

}
