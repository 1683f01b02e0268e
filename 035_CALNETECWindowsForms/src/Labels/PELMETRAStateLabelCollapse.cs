/*
 * A state label with a boolean Collapsed that picks between two image keys. While expanded it
 * returns the collapse image, and while collapsed the expand image. Setting Collapsed always
 * refreshes the label but raises CollapsedChanged only when the value actually changes. A left
 * click toggles the state unless the label is ReadOnly.
 */
using CALNETEC.Windows.Forms.Images;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Labels
{
    /// <summary>
    /// A StateLabel that toggles between a collapse and an expand image.
    /// </summary>
    public class PELMETRAStateLabelCollapse : PELMETRAStateLabelBase
    {
        #region Fields and Properties

        #region BaseKeyProperties

        /// <summary>
        /// Image shown while expanded, offering collapse; OnPELMETRAGetCurrentImageKeyPath picks
        /// between the two keys.
        /// </summary>
        private string _imageKeyNameCollapse = PELMETRAImageNames.DOCKING.DockTop;

        /// <summary>
        /// Returned by OnPELMETRAGetCurrentImageKeyPath while Collapsed is true.
        /// </summary>
        private string _imageKeyNameExpand = PELMETRAImageNames.DOCKING.DockBottom;

        #endregion

        #region Collapsed

        private bool _collapsed = false;
        /// <summary>
        /// Gets or sets whether the label is collapsed and therefore shows the expand image.
        /// </summary>
        [Category("PELMETRAStateLabel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        public bool Collapsed
        {
            get
            {
                return _collapsed;
            }
            set
            {
                // Compared before the assignment; assigning the same value still refreshes but
                // fires no event.
                bool myThresholdExceeded = (_collapsed != value);
                _collapsed = value;
                // Refreshes before raising the event, so handlers already see the updated label.
                this.PELMETRARefresh();
                if (myThresholdExceeded)
                {
                    OnCollapsedChanged(EventArgs.Empty);
                }
            }
        }
        #endregion
        #endregion

        #region Methods and Events
        public PELMETRAStateLabelCollapse() : base()
        {
            // Refreshes once at construction so the initial image matches the default expanded
            // state.
            PELMETRARefresh();
        }

        #region OnChangedApply

        #region CollapsedChanged

        private object _eventKeyCollapsedChanged = new object();

        /// <summary>
        /// OnCollapsedChanged
        /// </summary>
        [Category("PELMETRAStateLabel")]
        public event EventHandler CollapsedChanged
        {
            add { Events.AddHandler(_eventKeyCollapsedChanged, value); }
            remove { Events.RemoveHandler(_eventKeyCollapsedChanged, value); }
        }

        protected bool IsHookedCollapsedChanged()
        {
            return (Events[_eventKeyCollapsedChanged] != null);
        }

        private void RaiseCollapsedChanged(object ySender, EventArgs yArgs)
        {
            EventHandler myEvent = Events[_eventKeyCollapsedChanged] as EventHandler;
            if (myEvent != null)
            {
                myEvent(ySender, yArgs);
            }
        }

        /// <summary>
        /// Raises the CollapsedChanged-event.
        /// </summary>
        /// <param name="yArgs">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnCollapsedChanged(EventArgs yArgs)
        {
            // Handlers receive this label as sender; an override that does not call the base
            // version stops the event from reaching them.
            EventHandler myHandler = Events[_eventKeyCollapsedChanged] as EventHandler;
            if (myHandler != null) myHandler(this, yArgs);
        }

        #endregion
        #endregion

        #region OnChanged

        protected override string OnPELMETRAGetCurrentImageKeyPath()
        {
            // Example: Collapsed = true returns the expand key, and false returns the collapse
            // key.
            if (_collapsed)
            {
                return _imageKeyNameExpand;
            }
            else
            {
                return _imageKeyNameCollapse;
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // When ReadOnly, the base method is not called either, so MouseClick handlers do not
            // run at all.
            if (!this.ReadOnly)
            {
                // Only the left button toggles; other buttons still reach the base handler.
                if (e.Button == MouseButtons.Left)
                {
                    this.Collapsed = (!this.Collapsed);
                }
                base.OnMouseClick(e);
            }
        }
        #endregion
        #endregion

    }
}
