/*
 * Takes over stretch anchoring for chosen controls and resizes them by hand.
 * PELMETRARememberControl notes its size and its parent's size for a control anchored to both
 * opposite sides of an axis, then drops the far anchor. PELMETRAApplyToControl later sets the size
 * to the noted size plus the parent's growth since then, and can restore the anchor and forget the
 * control. The table is cleared on Dispose.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Summary description for PELMETRAAnchorMan.
    /// </summary>
    public class PELMETRAAnchorMan : Component
    {
        /// <summary>
        /// Per control, X and Y hold its noted width and height, and Width and Height hold the
        /// parent's; a zero Width or Height leaves that axis untouched.
        /// </summary>
        HashtableEx<Control, Rectangle> List = new HashtableEx<Control, Rectangle>();

        public PELMETRAAnchorMan()
            : base()
        {
        }

        public PELMETRAAnchorMan(IContainer yContainer)
            : this()
        {
            yContainer.Add(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (List != null)
            {
                List.Clear();
            }

            List = null;

            base.Dispose(disposing);
        }

        public void PELMETRARememberControl(Control c)
        {
            Rectangle r = new Rectangle();
            r.X = 0;
            r.Y = 0;
            r.Width = 0;
            r.Height = 0;

            if (c.Anchor.HasFlag(AnchorStyles.Left) && c.Anchor.HasFlag(AnchorStyles.Right))
            {
                r.X = c.Width;                      // Abstand des Controls zum Rand des Elternteils
                r.Width = c.Parent.Width;            // Breite des Elternteils
                List[c] = r;
                // The right anchor is dropped so that layout stops stretching the control and the
                // width is set by PELMETRAApplyToControl.
                c.Anchor &= ~AnchorStyles.Right;
            }

            if (c.Anchor.HasFlag(AnchorStyles.Top) && c.Anchor.HasFlag(AnchorStyles.Bottom))
            {
                // r still holds the width data from the step above, so a control stretched in both
                // axes keeps one entry covering both.
                r.Y = c.Height;
                r.Height = c.Parent.Height;
                List[c] = r;
                c.Anchor &= ~AnchorStyles.Bottom;
            }
        }

        public void PELMETRAApplyToControls(bool yRestoreAnchors)
        {
            // List.Keys returns a copy, so entries can be removed when yRestoreAnchors is true.
            foreach (Control c in List.Keys)
            {
                PELMETRAApplyToControl(c, yRestoreAnchors);
            }
        }

        public void PELMETRAApplyToControl(Control c, bool yRestoreAnchor)
        {
            if (List.Keys.Contains(c))
            {
                Rectangle r = List[c];
                if (r.Width != 0)
                {
                    // Example: noted width 200 with a parent of 500; the parent is now 600, so the
                    // width becomes 200 + (600 - 500) = 300.
                    c.Width = r.X + (c.Parent.Width - r.Width);
                    if (yRestoreAnchor)
                    {
                        c.Anchor |= AnchorStyles.Right;
                        List.Remove(c);
                    }
                }

                // The local copy r keeps the height data even after the width step has removed the
                // entry.
                if (r.Height != 0)
                {
                    c.Height = r.Y + (c.Parent.Height - r.Height);
                    if (yRestoreAnchor)
                    {
                        c.Anchor |= AnchorStyles.Bottom;
                        List.Remove(c);
                    }
                }
            }
        }
    }
}
