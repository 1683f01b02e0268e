/*
 * In run mode with AutoScroll on, moves the group box's existing children, once, into a new
 * scrolling panel that fills the box. The move is attempted when AutoScroll is set and again when
 * the handle is created.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;

namespace CALNETEC.Windows.Forms.Panels
{
    /// <summary>
    /// A plain GroupBox cannot scroll. With AutoScroll on, its children are moved once into an
    /// inner PELMETRAAutoScrollPanel.
    /// </summary>
    public class PELMETRAAutoScrollGroupBox : GroupBox
    {
        #region Declarations
        private bool _autoScroll;
        /// <summary>
        /// Stays null until the move happens, and is never replaced afterwards.
        /// </summary>
        private PELMETRAAutoScrollPanel panelContent;
        #endregion

        #region Properties
        [Category("PELMETRAGroupBox")]
        [DefaultValue(false)]
        public bool AutoScroll
        {
            get => _autoScroll;
            set
            {
                _autoScroll = value;
                MoveControlsToContentPanel();
            }
        }
        #endregion
        #region Constructor
        public PELMETRAAutoScrollGroupBox()
        {
        }
        #endregion

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            MoveControlsToContentPanel();
        }

        private void MoveControlsToContentPanel()
        {
            // With no children yet, nothing is created, so a later call can still move them.
            // Turning AutoScroll off later does not move them back.
            if (CALNETECRunMode.Active && AutoScroll && panelContent == null)
            {
                if (Controls.Count > 0)
                {
                    // make a new
                    panelContent = new PELMETRAAutoScrollPanel
                    {
                        Name = "panelContent",
                        AutoScroll = true
                    };
                    // Iterates over a copy, because adding a child to the inner panel removes it
                    // from this box's Controls.
                    foreach (Control cur in PELMETRAControlHelpers.ToArray(Controls))
                    {
                        // Converts each position into coordinates inside the display area. For
                        // example, with the display area at (3,16), a child at (10,30) moves to
                        // (7,14).
                        cur.Left -= DisplayRectangle.Left;
                        cur.Top -= DisplayRectangle.Top;
                        panelContent.Controls.Add(cur);
                    }

                    this.E2XControlAddDocked(panelContent, DockStyle.Fill, -1, PELMETRAControlZOrder.NoChange, null);
                }
            }
        }
    }
}
