/*
 * Lets the user pick either a single color or a fore/back color pair, starting from the values
 * passed to a constructor. The selection panel and the two swatch labels write into
 * _selectedForeColor and _selectedBackColor. Each change goes through PELMETRAReadData, so
 * OnPELMETRAReadData repaints the sample label, the swatches and the mode caption. The constructor
 * values are kept so Reset can restore them, and an active pick on either swatch blocks closing
 * until it is stopped.
 */
using CALNETEC.Windows.Forms.Images;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Colors
{
    /// <summary>
    /// Dialogfenster zur Auswahl von Farben.
    /// Akzeptiert optional ein vordefiniertes Farbpaar für die Auswahl.
    /// </summary>
    public partial class PELMETRADialogSelectColor
        : CALNETEC.Windows.Forms.Dialogs.PELMETRADialogWithValidation
    {
        /// <summary>
        /// Defaults to ColorPair and only the single-color constructor switches it, so the
        /// parameterless constructor leaves pair mode with empty colors.
        /// </summary>
        private PELMETRAColorSelectionMode _selectionMode = PELMETRAColorSelectionMode.ColorPair;

        /// <summary>
        /// Working selection, read by the public getters; in single-color mode only the foreground
        /// field carries the chosen color.
        /// </summary>
        private Color _selectedForeColor = Color.Empty;
        private Color _selectedBackColor = Color.Empty;

        /// <summary>
        /// Starting values, assigned only in the constructors and restored by Reset.
        /// </summary>
        private Color _originalForeColor = Color.Empty;
        private Color _originalBackColor = Color.Empty;

        /// <summary>
        /// Die vom Anwender gewählte Vordergrundfarbe.
        /// </summary>
        public Color SelectedForeColor
        {
            get { return _selectedForeColor; }
        }

        /// <summary>
        /// Die vom Anwender gewählte Hintergrundfarbe.
        /// </summary>
        public Color SelectedBackColor
        {
            get { return _selectedBackColor; }
        }

        /// <summary>
        /// Modus der Farbwahl. Gibt an, ob eine einzelne Farbe, oder ein Farbpaar gewählt wurde.
        /// </summary>
        public PELMETRAColorSelectionMode SelectionMode
        {
            get { return _selectionMode; }
        }

        /// <summary>
        /// Die vom Anwender gewählte Einzelfarbe.
        /// </summary>
        public Color SelectedSingleColor
        {
            get { return _selectedForeColor; }
        }

        /// <summary>
        /// Das vom Anwender gewählte Farbpaar.
        /// </summary>
        public PELMETRAColorPair SelectedPELMETRAColorPair()
        {
            // Builds a new pair from the current fields on every call.
            return new PELMETRAColorPair(_selectedForeColor, _selectedBackColor);
        }

        /// <summary>
        /// Parameterloser Standardkonstruktor.
        /// </summary>
        public PELMETRADialogSelectColor()
        {
            this.InitializeComponent();

            // Everything below runs only when CALNETECRunMode.Active is set; otherwise only the
            // designer layout is built.
            if (Common.CALNETECRunMode.Active)
            {
                this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.COMMON.Colors);

                // The swatch labels report a picked color and the start and stop of their pick
                // timer; these drive the hint label and disable the other swatch.
                lblFG.PresentationColorChanged += new PELMETRAColorSelectedEventHandler(lblFG_PresentationColorChanged);
                lblFG.PickColorTimerStarted += new EventHandler(lblFG_PickColorTimerStarted);
                lblFG.PickColorTimerStopped += new EventHandler(lblFG_PickColorTimerStopped);

                lblBG.PresentationColorChanged += new PELMETRAColorSelectedEventHandler(lblBG_PresentationColorChanged);
                lblBG.PickColorTimerStarted += new EventHandler(lblBG_PickColorTimerStarted);
                lblBG.PickColorTimerStopped += new EventHandler(lblBG_PickColorTimerStopped);

                // KeyPreview lets the form see key presses before the focused child control, which
                // the CTRL/ESC hint below refers to.
                this.KeyPreview = true;

                lblInfoPick.Text =
                    "Bitte drücken sie die CTRL-Taste um den Fabwert zu übernehmen, oder ESC um den Vorgang abzubrechen.";
            }
        }

        /// <summary>
        /// Konstruktor für die Farbwahl einer einzelnen Farbe.
        /// </summary>
        /// <param name="ySingleColor">Der zu wählende Farbwert.</param>
        /// <param name="yCaption">Optionale Überschrift.</param>
        public PELMETRADialogSelectColor(Color ySingleColor, string yCaption = "")
            : this()
        {
            // Only an empty string gets the default caption; a null caption is assigned unchanged.
            if (yCaption == "")
            {
                yCaption = "Bitte wählen Sie die Farbe...";
            }

            this.PELMETRACaption = yCaption;

            lblInfoAllg.Text =
                "Bitte wählen Sie mit Linksklick aus dem Set der verfügbaren die Farben.";

            // Mode and colors are set before PELMETRAReadData so the first refresh shows them and
            // XShowControls can hide the background swatch.
            _selectionMode = PELMETRAColorSelectionMode.SingleColor;
            _selectedForeColor = ySingleColor;
            _originalForeColor = ySingleColor;

            ctlSelectionPanel.SetColor(ySingleColor);
            this.PELMETRAReadData();
        }

        /// <summary>
        /// Konstruktor für ein vordefiniertes Farbpaar.
        /// </summary>
        /// <param name="yColorPair">Das Farbpaar für die Farbwahl.</param>
        /// <param name="yCaption">Optionale Überschrift.</param>
        public PELMETRADialogSelectColor(PELMETRAColorPair yColorPair, string yCaption = "")
            : this()
        {
            if (yCaption == "")
            {
                yCaption = "Bitte wählen Sie das Farbpaar...";
            }

            this.PELMETRACaption = yCaption;

            lblInfoAllg.Text =
                "Bitte wählen aus dem Set der vordefinierten Farben.\r\nLinksklick wählt die Vordergrundfarbe, Rechtsklick die Hintergrundfarbe.";

            _selectionMode = PELMETRAColorSelectionMode.ColorPair;

            _selectedForeColor = yColorPair.ForeColor;
            _selectedBackColor = yColorPair.BackColor;

            _originalForeColor = yColorPair.ForeColor;
            _originalBackColor = yColorPair.BackColor;

            ctlSelectionPanel.SetColorPair(yColorPair);
            this.PELMETRAReadData();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // While a swatch is picking, a close attempt only stops the pick and is cancelled;
            // both labels are checked so both timers stop in one attempt.
            if (lblFG.PickColorTimerActive)
            {
                lblFG.StopPickColorTimer();

                e.Cancel = true;
            }

            if (lblBG.PickColorTimerActive)
            {
                lblBG.StopPickColorTimer();

                e.Cancel = true;
            }

            base.OnFormClosing(e);
        }

        /// <summary>
        /// A color picked on a swatch updates the field, refreshes the display and then triggers
        /// validation of the dialog.
        /// </summary>
        private void lblBG_PresentationColorChanged(object sender, PELMETRAColorSelectedEventArgs e)
        {
            _selectedBackColor = e.Color;

            this.PELMETRAReadData();

            this.PELMETRAEventNotificationCallValidate();
        }

        private void lblFG_PresentationColorChanged(object sender, PELMETRAColorSelectedEventArgs e)
        {
            _selectedForeColor = e.Color;

            this.PELMETRAReadData();

            this.PELMETRAEventNotificationCallValidate();
        }

        /// <summary>
        /// Initialisierung des Anzeigepanels.
        /// </summary>
        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();

            lblCaption.Text = _selectionMode.ToString();

            lblTest.ForeColor = _selectedForeColor;
            lblTest.BackColor = _selectedBackColor;

            // The background swatch is refreshed only in pair mode; in single mode XShowControls
            // hides it.
            lblFG.SetPresentationColor(_selectedForeColor, false);

            if (_selectionMode == PELMETRAColorSelectionMode.ColorPair)
            {
                lblBG.SetPresentationColor(_selectedBackColor, false);
            }

            XShowControls();
        }

        private void XShowControls()
        {
            // Re-enters itself on the UI thread when called from another thread, because control
            // properties are changed below.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(XShowControls));
                return;
            }

            // Equal widths mean the widening has not happened yet, so it runs once: with the
            // designer sizes lblFG (Left 9, Width 79, Right 88) and lblBG (Left 94, Width 79) give
            // 79 + (94 - 88 + 79) = 164, spanning both swatches; afterwards the widths differ and
            // later refreshes skip this.
            if (_selectionMode == PELMETRAColorSelectionMode.SingleColor && lblFG.Width == lblBG.Width)
            {
                lblFG.Width +=
                    lblBG.Left - lblFG.Right + lblBG.Width;

                lblBG.Visible = false;
            }
        }

        /// <summary>
        /// Übernahme der Vordergrundfarbe.
        /// </summary>
        private void ctlSelectionPanel_ForeColorSelected(object sender, PELMETRAColorSelectedEventArgs e)
        {
            // Refreshes the display only; no validation call is made on this path.
            _selectedForeColor = e.Color;

            this.PELMETRAReadData();
        }

        private void ctlSelectionPanel_BackColorSelected(object sender, PELMETRAColorSelectedEventArgs e)
        {
            // Background picks are ignored in single-color mode, so the background keeps the value
            // the constructor left.
            if (_selectionMode == PELMETRAColorSelectionMode.ColorPair)
            {
                _selectedBackColor = e.Color;

                this.PELMETRAReadData();
            }
        }

        private void lblReset_Click(object sender, EventArgs e)
        {
            // Restores the constructor values; in single-color mode the original background is
            // Color.Empty.
            _selectedForeColor = _originalForeColor;
            _selectedBackColor = _originalBackColor;

            this.PELMETRAReadData();

            this.PELMETRAEventNotificationCallValidate();
        }

        private void lblFG_PickColorTimerStarted(object sender, EventArgs e)
        {
            // While the foreground swatch picks, the hint is shown and the background swatch is
            // disabled so only one pick runs at a time; the stopped handler reverses both.
            lblInfoPick.Visible = true;
            lblBG.Enabled = false;
        }

        private void lblFG_PickColorTimerStopped(object sender, EventArgs e)
        {
            lblInfoPick.Visible = false;
            lblBG.Enabled = true;
        }

        private void lblBG_PickColorTimerStarted(object sender, EventArgs e)
        {
            lblInfoPick.Visible = true;
            lblFG.Enabled = false;
        }

        private void lblBG_PickColorTimerStopped(object sender, EventArgs e)
        {
            lblInfoPick.Visible = false;
            lblFG.Enabled = true;
        }

        protected internal override void OnPELMETRABeforeApplyFormState(
                Windows.Forms.Forms.PELMETRABeforeFormStateApplyEventArgs e)
        {
            // The designer sets FixedToolWindow, so applying the saved form state is limited to
            // the location.
            if (this.FormBorderStyle == FormBorderStyle.FixedToolWindow)
            {
                e.ApplyProps = Forms.PELMETRAFormStateApplyProperty.Location;
            }
            base.OnPELMETRABeforeApplyFormState(e);
        }
    }
}
