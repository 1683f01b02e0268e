/*
 * Shows a small borderless, topmost form with a text label just up and left of the mouse cursor
 * while a control is a drag target. The per-control settings come from the handler's indexer on
 * each call. The form and label are created lazily, reused across calls, moved to the cursor each
 * time, and resized to fit the text. They are torn down when the hint is disabled, the control is
 * not an accepted target, the text is empty, the hide timer fires, or Dispose runs. Each
 * successful show restarts the timer, so the hint vanishes ten seconds after its last update.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using CALNETEC.Windows.Forms;

namespace CALNETEC.Windows.Forms.DragDrop
{
    public class PELMETRADragDropDraggingHint : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread together with the show calls.
        /// </summary>
        Timer timerHideDraggingHint;

        Form _formDraggingHint;
        Label _formDraggingHintLabel;
        PELMETRADragDropHandler _dragDropHandler;

        public PELMETRADragDropDraggingHint(PELMETRADragDropHandler yDragDropHandler)
        {
            _dragDropHandler = yDragDropHandler;

            timerHideDraggingHint = new Timer();
            // 10000 ms, ten seconds.
            timerHideDraggingHint.Interval = 10000;
            timerHideDraggingHint.Tick += new EventHandler(timerHideDraggingHint_Tick);
        }

        public void Dispose()
        {
            if (timerHideDraggingHint != null)
            {
                timerHideDraggingHint.Stop();
                timerHideDraggingHint.Dispose();
                timerHideDraggingHint = null;
            }

            if (_formDraggingHint != null)
            {
                _formDraggingHint.Close();
                _formDraggingHint.Dispose();
            }
            _formDraggingHint = null;
            if (_formDraggingHintLabel != null)
            {
                _formDraggingHintLabel.Dispose();
            }
            _formDraggingHintLabel = null;
        }
        public void ShowDraggingHint(Control yControl, string yText)
        {
            bool myHintEnabled = _dragDropHandler[yControl].Highlight.ShowDraggingHint;
            PELMETRAColorPair myHintColor = _dragDropHandler[yControl].Highlight.DraggingHintColor;
            bool myIsAcceptedDragAsTarget = _dragDropHandler[yControl].IsDraggingAsTarget;
            // The hint appears only when all three hold; any failing condition goes to the
            // teardown branch below.
            if (myHintEnabled && myIsAcceptedDragAsTarget && yText != "")
            {
                if (_formDraggingHint == null)
                {
                    _formDraggingHint = new Form();
                    _formDraggingHint.ShowInTaskbar = false;
                    _formDraggingHint.FormBorderStyle = FormBorderStyle.None;
                    _formDraggingHint.TopMost = true;
                    _formDraggingHint.Font = FormBase.CALNETECDefaultFont;
                    _formDraggingHint.BackColor = myHintColor.BackColor;
                    // A placeholder size one scroll bar wide and high;
                    // RecalcFormDraggingHintLabelSizeAndPositions replaces it once the label has
                    // its text.
                    _formDraggingHint.Size = new Size(SystemInformation.VerticalScrollBarWidth, SystemInformation.HorizontalScrollBarHeight);
                }

                if (_formDraggingHintLabel == null)
                {
                    _formDraggingHintLabel = new Label();
                    _formDraggingHintLabel.AutoSize = true;
                    _formDraggingHintLabel.ForeColor = myHintColor.ForeColor;
                    // AutoSize makes the label resize whenever its text changes, and the
                    // SizeChanged handler then refits the form around it.
                    _formDraggingHint.Controls.Add(_formDraggingHintLabel);
                    _formDraggingHintLabel.SizeChanged += new EventHandler(_formDraggingHintAktLabel_SizeChanged);
                }

                // A new label starts with empty text, so the first non-empty text always differs
                // and triggers a refit.
                RefreshDraggingHintLabelText(yText);

                Point myShowPosition = Control.MousePosition;
                myShowPosition.Offset(-_formDraggingHint.Width, -_formDraggingHint.Height);
                // Puts the form's bottom-right corner one scroll bar size up and left of the
                // cursor. Example: cursor (500,400), form 80×20, scroll bar 17×17 gives location
                // (403,363).
                myShowPosition.Offset(-SystemInformation.VerticalScrollBarWidth, -SystemInformation.HorizontalScrollBarHeight);
                if (_formDraggingHint.Location != myShowPosition)
                {
                    _formDraggingHint.Location = myShowPosition;
                }

                if (!_formDraggingHint.Visible)
                {
                    _formDraggingHint.Show();
                }

                // Set again after Show because showing the form can change its location, which
                // would undo the computed place.
                if (_formDraggingHint.Location != myShowPosition)
                {
                    _formDraggingHint.Location = myShowPosition;
                }

                RecalcFormDraggingHintLabelSizeAndPositions();

                // Stopping and starting restarts the countdown, so the ten seconds run from the
                // latest call.
                if (timerHideDraggingHint.Enabled)
                {
                    timerHideDraggingHint.Stop();
                }
                timerHideDraggingHint.Start();
            }
            else
            {
                if (_formDraggingHint != null)
                {
                    _formDraggingHint.Close();
                    _formDraggingHint.Dispose();
                }
                _formDraggingHint = null;
                if (_formDraggingHintLabel != null)
                {
                    _formDraggingHintLabel.Dispose();
                }
                _formDraggingHintLabel = null;
            }
        }
        private void _formDraggingHintAktLabel_SizeChanged(object sender, EventArgs e)
        {
            RecalcFormDraggingHintLabelSizeAndPositions();
        }

        private void RefreshDraggingHintLabelText(string yText)
        {
            if (_formDraggingHintLabel != null)
            {
                if (_formDraggingHintLabel.Text != yText)
                {
                    _formDraggingHintLabel.Text = yText;
                    RecalcFormDraggingHintLabelSizeAndPositions();
                }
            }
        }

        private void RecalcFormDraggingHintLabelSizeAndPositions()
        {
            if (_formDraggingHintLabel != null && _formDraggingHint != null)
            {
                // Outer size minus client size gives the frame thickness. It is added to the label
                // size so the label fits inside the client area.
                Size myFormDraggingHintBorderSizeCalc = Size.Subtract(_formDraggingHint.Size, _formDraggingHint.ClientRectangle.Size);
                // Example: label 60×15, frame 0×0, margin 17×17 gives a form of 77×32.
                Size myFormDraggingHintSizeCalc = _formDraggingHintLabel.Size + myFormDraggingHintBorderSizeCalc + new Size(SystemInformation.VerticalScrollBarWidth, SystemInformation.HorizontalScrollBarHeight);
                // Keeps the bottom-right corner fixed while the size changes. Example: form at
                // (403,363) sized 17×17 has its corner at (420,380); resizing to 77×32 moves it to
                // (343,348).
                Rectangle myFormDraggingHintBoundsCalc = new Rectangle(new Point(_formDraggingHint.Location.X + _formDraggingHint.Width - myFormDraggingHintSizeCalc.Width, _formDraggingHint.Location.Y + _formDraggingHint.Height - myFormDraggingHintSizeCalc.Height), myFormDraggingHintSizeCalc);
                if (_formDraggingHint.Bounds != myFormDraggingHintBoundsCalc)
                {
                    _formDraggingHint.Bounds = myFormDraggingHintBoundsCalc;
                }

                // Centres the label in the client area with integer division. Example: client
                // 77×32, label 60×15 gives (8,8).
                Point myLabelLocationCalc = new Point((_formDraggingHint.ClientRectangle.Width - _formDraggingHintLabel.Width) / 2, (_formDraggingHint.ClientRectangle.Height - _formDraggingHintLabel.Height) / 2);
                if (_formDraggingHintLabel.Location != myLabelLocationCalc)
                {
                    _formDraggingHintLabel.Location = myLabelLocationCalc;
                }
            }
        }

        /// <summary>
        /// Only releases the form and label; the next ShowDraggingHint builds them again.
        /// </summary>
        private void timerHideDraggingHint_Tick(object sender, EventArgs e)
        {
            if (_formDraggingHint != null)
            {
                _formDraggingHint.Close();
                _formDraggingHint.Dispose();
            }
            _formDraggingHint = null;
            if (_formDraggingHintLabel != null)
            {
                _formDraggingHintLabel.Dispose();
            }
            _formDraggingHintLabel = null;
        }
    }
}
