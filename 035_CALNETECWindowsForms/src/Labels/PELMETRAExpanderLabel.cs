/*
 * A clickable header label that switches between expanded and collapsed and shows or hides one
 * associated control to match. A left mouse press flips State. The State setter updates the
 * associated control's visibility through XVisibleAssociatedControl, repaints, and raises
 * StateChanged. The background paint draws a 16-pixel arrow at the right edge: a collapse arrow
 * while expanded and an expand arrow while collapsed. EndInit widens the label by those 16 pixels
 * beyond its text.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Collapsibles;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Labels {
    public class PELMETRAExpanderLabel: PELMETRALabel ,ISupportInitialize{
        public PELMETRAExpanderLabel() {
        }
 
        
        #region Event on KeyDown
        /// <summary>
        /// Key object for the control's Events list; its identity, not its value, groups the
        /// StateChanged handlers.
        /// </summary>
        private object _eventKeyStateChanged = new object();

        [Category("PELMETRALabel")]
        public event PELMETRACollapsibleStateEventHandler StateChanged
        {
            add {
                this.Events.AddHandler(_eventKeyStateChanged, value);
            }
            remove {
                this.Events.RemoveHandler(_eventKeyStateChanged, value);
            }
        }
        protected bool IsHookedStateChanged() {
            return Events[_eventKeyStateChanged] != null;
        }
        /// <summary>
        /// Looks up the combined delegate by key and calls it only if a handler is attached; with
        /// none attached, nothing happens.
        /// </summary>
        private void RaiseStateChanged(object ySender, PELMETRACollapsibleStateEventArgs yArgs) {
            PELMETRACollapsibleStateEventHandler eh = Events[_eventKeyStateChanged] as PELMETRACollapsibleStateEventHandler;
            if (eh != null)
                eh(ySender, yArgs);
        }


        #endregion

        #region Properties

        /// <summary>
        /// The getter always reports false and the setter discards the value, so neither designer
        /// nor code can turn on automatic sizing; EndInit sets the width.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AutoSize {
            get {
                return false;
            }
            set {
            }
        }

        private Control _associatedControl = null;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(null)]
        [Category("PELMETRALabel")]
        public Control AssociatedControl {
            get { return _associatedControl; }
            // Null is accepted. A newly assigned control is shown or hidden at once to match
            // State, while a previously assigned one keeps whatever visibility it had.
            set { _associatedControl = value; XVisibleAssociatedControl(); }
        }
        private PELMETRACollapsibleState _state = PELMETRACollapsibleState.Expanded;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue( PELMETRACollapsibleState.Expanded)]
        [Category("PELMETRALabel")]
        public PELMETRACollapsibleState State {
            get { return _state; }
            // StateChanged is raised on every assignment, even when the value does not change, and
            // only after the associated control's visibility has been updated.
            set {
                _state = value;
                XVisibleAssociatedControl();
                RaiseStateChanged(this, new PELMETRACollapsibleStateEventArgs(value, false));
                
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsExpanded {
            get { return _state == PELMETRACollapsibleState.Expanded; }

        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsCollapsed {
            get { return _state == PELMETRACollapsibleState.Collapsed; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Only the left button toggles; other buttons go straight to the base handler. The toggle
        /// goes through the State setter, so the visibility change and StateChanged both happen
        /// before base.OnMouseDown.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                if (State == PELMETRACollapsibleState.Expanded) {
                    State = PELMETRACollapsibleState.Collapsed;
                } else {
                    State = PELMETRACollapsibleState.Expanded;
                }

            }
            base.OnMouseDown(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            base.OnPaintBackground(e);
            // Arrows are drawn only while CALNETECRunMode.Active is true; otherwise only the base
            // background is painted.
            if (CALNETECRunMode.Active) {
                // A strip 16 pixels wide at the right edge, full height, into which the image is
                // scaled; e.g. a 120x20 label draws the arrow between x 104 and x 120.
                Rectangle r = new Rectangle(this.Width -16, 0,16, this.Height);
                    if (State==PELMETRACollapsibleState.Expanded) {
                        Image img = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.MENUS.SmallCollapseArrow );
                        e.Graphics.DrawImage(img,r);
                    } else {
                        Image img = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.MENUS.SmallExpandArrow );
                        e.Graphics.DrawImage(img,r);
                    
                    }
            }
        }
        private void XVisibleAssociatedControl() {
            // When called from another thread, the method re-runs itself on the control's thread
            // through Invoke, which blocks until it finishes, so Invalidate and Visible are only
            // touched on that thread.
            if (this.InvokeRequired) {
                Invoke(new MethodInvoker(XVisibleAssociatedControl));
            } else {
                Invalidate();
                // Visibility is pushed to the associated control only while CALNETECRunMode.Active
                // is true; otherwise State still changes and the label still repaints.
                if (CALNETECRunMode.Active) {
                    if (_associatedControl != null) {
                        _associatedControl.Visible =  State==PELMETRACollapsibleState.Expanded;
                    }
                }
            }
        }
        #endregion


        #region ISupportInitialize Members

        public void BeginInit() {
        }

        public void EndInit() {
            //overridden, da AutoSize und es keinen Clue gibt
            PELMETRASetImageAndText(this.ImageKeyName,Text.Trim(),TextAlign );
            // The width is the unwrapped text width in the current font plus 16 pixels for the
            // arrow strip; e.g. text measuring 84 pixels gives a width of 100. This only happens
            // when EndInit is called, as initialization code for ISupportInitialize controls does.
            this.Width = TextRenderer.MeasureText(Text, Font).Width+16;
        }

        #endregion
    }
}
