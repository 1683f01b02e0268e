/*
 * A ListBox that raises SingleItemSelected when the user confirms an item. Enter on key-up always
 * raises it. A click or a double click raises it, depending on MouseBehaviour, but only when an
 * item is selected. In single-selection mode it can also select the item under the mouse as the
 * pointer moves. It adds helpers that select by index or by text and report the resulting index.
 * The static renderer draws one item for any IE2KListBoxRendererProvider, with optional images and
 * disabled colours, and shows a placeholder text when the index is not in the data source.
 */
using CALNETEC.Common;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;


namespace CALNETEC.Windows.Forms.DropDowns
{
    /// <summary>  
    /// PELMETRAListBox  
    /// </summary>

    public class PELMETRAListBox : ListBox
    {
        #region Events
        /// <summary>
        /// Per-instance key for SingleItemSelected handlers in the Events list.
        /// </summary>
        private object _eventKeySingleItemSelected = new object();
        [Category("PELMETRAListBox")]
        public event System.EventHandler SingleItemSelected
        {
            add { this.Events.AddHandler(_eventKeySingleItemSelected, value); }
            remove { this.Events.RemoveHandler(_eventKeySingleItemSelected, value); }
        }
        protected bool IsHookedSingleItemSelected()
        {
            return (this.Events[_eventKeySingleItemSelected] != null);
        }
        private void RaiseSingleItemSelected(object ySender, System.EventArgs yArgs)
        {
            // A direct cast; a null entry stays null and then no handler runs.
            System.EventHandler tEventHandler = (System.EventHandler)(this.Events[_eventKeySingleItemSelected]);
            if (tEventHandler != null)
            {
                tEventHandler(ySender, yArgs);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Hover selection is only honoured by OnMouseMove while SelectionMode is One.
        /// </summary>
        private bool _hoverSelection = false;
        /// <summary>
        /// gibt an, ob Item per Mouse-Hover selektiert wird
        /// nur im Selection-Mode = One einsetzen
        /// </summary>
        [Category("PELMETRAListBox")]
        [DefaultValue(false)]
        [Description("Nur anwendbar wenn Selection-Mode = One")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool HoverSelection
        {
            get
            {
                return _hoverSelection;
            }
            set
            {
                _hoverSelection = value;
            }

        }

        /// <summary>
        /// Chooses whether a single click or a double click confirms an item; Enter confirms in
        /// either mode.
        /// </summary>
        private PELMETRAListMouseBehaviour _mouseBehaviour = PELMETRAListMouseBehaviour.SingleClick;
        [Category("PELMETRAListBox")]
        [DefaultValue(PELMETRAListMouseBehaviour.SingleClick)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public PELMETRAListMouseBehaviour MouseBehaviour
        {
            get
            {
                return _mouseBehaviour;
            }
            set
            {
                _mouseBehaviour = value;
            }

        }

        #endregion


        public PELMETRAListBox()
        {
            bool tRunMode = CALNETECRunMode.Active;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }


        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (this.SelectionMode == SelectionMode.One)
            {
                // Ignores move events that report the same point as the previous one, so a
                // stationary pointer does not reselect.
                if (!(_lastMouse == e.Location))
                {
                    if (_hoverSelection)
                    {
                        // IndexFromPoint gives ListBox.NoMatches (-1) over empty space, and
                        // assigning that clears the selection.
                        var x = IndexFromPoint(e.Location);
                        if (this.SelectedIndex != x)
                        {
                            this.SelectedIndex = x;
                        }
                    }
                }

                // Updated even while hover selection is off, so turning it on later compares
                // against a current point.
                _lastMouse = e.Location;

            }
        }
        /// <summary>
        /// Starts at (0,0), so a first move that lands exactly on the origin counts as unchanged.
        /// </summary>
        private Point _lastMouse = System.Drawing.Point.Empty;
        /// <summary>
        /// versucht das Item mit dem Text yText zu selektieren
        /// </summary>
        public int SingleSelectItemByText(string yText)
        {
            // Finds the first item equal to yText, or -1; reset is off, so a miss keeps the
            // current selection and returns its index.
            var x = this.Items.IndexOf(yText);
            return this.SingleSelectItem(x, false);
        }

        /// <summary>
        /// setzt das selektierte Item und gibt den entsprechenden Index zurück
        /// </summary>
        /// <param name="yResetInvalid">True hier wird bei Fehlversuch der selektierte Item-Index auf -1 gesetzt</param>
        public int SingleSelectItem(int yIndex, bool yResetInvalid = true)
        {
            // Example: with 3 items, index 3 fails; with reset on the selection becomes -1 and -1
            // is returned, with reset off the previous index comes back.
            if (yIndex >= 0 && yIndex < this.Items.Count)
            {
                this.SelectedIndex = yIndex;
            }
            else
            {
                if (yResetInvalid)
                    this.SelectedIndex = -1;
            }

            // Reads back the control's actual index rather than echoing the argument.
            return this.SelectedIndex;
        }



        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnSelectedValueChanged(System.EventArgs e)
        {
            base.OnSelectedValueChanged(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Fires on key-up even when no item is selected.
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
            {
                this.RaiseSingleItemSelected(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Base runs first, so MouseClick subscribers run before SingleItemSelected, and a
            // click on empty space with no selection confirms nothing.
            if (this.SelectedItem != null)
            {
                if (this.MouseBehaviour == PELMETRAListMouseBehaviour.SingleClick)
                {
                    this.RaiseSingleItemSelected(this, EventArgs.Empty);
                }
            }

        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Same check for double clicks, used only in DoubleClick mode.
            if (this.SelectedItem != null)
            {
                if (this.MouseBehaviour == PELMETRAListMouseBehaviour.DoubleClick)
                {
                    this.RaiseSingleItemSelected(this, EventArgs.Empty);
                }
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
        }


    }

    public static class PELMETRAListBoxRenderer
    {
        /// <summary>
        /// Draws a single owner-drawn item using colours, texts and images supplied by the
        /// provider.
        /// </summary>
        public static void DrawListBoxItem(IE2KListBoxRendererProvider LB, DrawItemEventArgs e)
        {
            // A non-zero Bounds.X is taken as the padded case; it uses the drop-down text and
            // fixed offsets, while the list case uses the list-box text and the item's own bounds.
            bool padding = (e.Bounds.X != 0);
            Point textLocation = e.Bounds.Location;


            // When disabled, the provider's colours replace the state colours from the event.
            Color cFore = (LB.Enabled == true) ? e.ForeColor : LB.DisabledForeColor;
            Color cBack = (LB.Enabled == true) ? e.BackColor : LB.DisabledBackColor;

           
            // DrawBackground paints the state colour; in the padded case cBack then paints over
            // it.
            e.DrawBackground();
            if (padding == true)
            {
                PELMETRAGraphics.FillRectangle(e.Graphics, cBack, e.Bounds);
            }


            PELMETRAListDataSource tSource = LB.ListDataSource;
            // Without a data source only the background and the focus rectangle are drawn.
            if (tSource != null)
            {
                string tText;


                // Indexes outside the source, such as -1, fall to the placeholder branch.
                if (tSource.ContainsIndex(e.Index))
                {
                    if (padding == true)
                    {
                        tText = LB.ToStringDropDownText(tSource[e.Index]);
                    }
                    else
                    {
                        tText = LB.ToStringListBoxText(tSource[e.Index]);
                    }
                    if (LB.UseImages == true)
                    {
                        string imageName = tSource[e.Index].ImageKeyName;
                        // background-rect
                        Rectangle r1;
                        Rectangle r2; // shifted back-rect

                        // Padded: the image is fixed at (3,3) and the text shifts by the image
                        // width; list: the image sits 2px in at Bounds.Y+2 and the text shifts by
                        // 2 plus the width, so for a width of 16 the shift point is (18,2).
                        if (padding == true)
                        {
                            // RL compensation
                            r1 = new Rectangle(new Point(3, 3), LB.ImageSizePadded);  // image rect
                            r2 = e.Bounds.ShiftShrink(new Point(LB.ImageSizePadded.Width, 1));
                        }
                        else
                        {
                            r1 = new Rectangle(new Point(2, e.Bounds.Y + 2), LB.ImageSizePadded);  // image rect
                            r2 = e.Bounds.ShiftShrink(new Point(2 + LB.ImageSizePadded.Width, 2));
                        }

                        // An empty name skips the lookup, and a missing image skips only the
                        // image; the text is still drawn.
                        if (imageName != "")
                        {
                            Image tImage = ImageListStatifier.GetEnsuredImage(imageName);
                            if (tImage != null)
                            {
                                e.Graphics.DrawImageUnscaled(tImage, r1);
                            }
                        }
                        TextRenderer.DrawText(e.Graphics, tText, e.Font, r2, cFore, TextFormatFlags.Default);
                    }
                    else
                    {
                        if (padding == true)
                        {
                            // Padded text is drawn at a fixed y of 3 from the origin, not from
                            // Bounds.
                            Rectangle r2 = new Rectangle(0, 3, e.Bounds.Width, e.Bounds.Height);
                            TextRenderer.DrawText(e.Graphics, tText, e.Font, r2, cFore, TextFormatFlags.Default);
                        }
                        else
                        {
                            TextRenderer.DrawText(e.Graphics, tText, e.Font, e.Bounds, cFore, TextFormatFlags.Default);

                        }
                    }
                }
                else
                {
                    tText = LB.NothingSelectedText;
                    // The placeholder colour applies only when the item lacks focus; a focused
                    // item keeps the state or disabled colour.
                    if ((e.State & DrawItemState.Focus) != DrawItemState.Focus)
                    {
                        cFore = (LB.Enabled == true) ? LB.NothingSelectedColor : LB.DisabledForeColor;
                    }
                    // An empty placeholder draws no text.
                    if (tText != "")
                    {
                        Rectangle r2 = new Rectangle(0, 3, e.Bounds.Width, e.Bounds.Height);
                        TextRenderer.DrawText(e.Graphics, tText, e.Font, r2, cFore, TextFormatFlags.Default);

                    }
                }
            }

            // Drawn last so it sits over the text and the image.
            e.DrawFocusRectangle();

        }

    }
}
