/*
 * A status-strip label with a drop-down of fixed zoom percentages that shows the current zoom and
 * reports the user's choice. Each menu item stores its percentage as an int in Tag, and that value
 * is the only link between items and zoom factors. A click passes through
 * OnPELMETRAContextMenuItemClicked to OnZoomSelectionChanged, which first updates the checks and
 * caption through SetZoomSelection and then raises ZoomSelectionChanged. Hosts that call
 * SetZoomSelection directly only update the display and raise no event, so they can mirror an
 * outside zoom change without a feedback loop.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Labels;
using System.Windows.Forms.Design;

namespace CALNETEC.Windows.Forms.Documents
{
    public class PELMETRAZoomStatusStripSplitButton : PELMETRALabelWithMenu
    {
        public const string NAME_ZOOM_400 = "ZOOM_400";
        public const string NAME_ZOOM_200 = "ZOOM_200";
        public const string NAME_ZOOM_150 = "ZOOM_150";
        public const string NAME_ZOOM_125 = "ZOOM_125";
        public const string NAME_ZOOM_100 = "ZOOM_100";
        public const string NAME_ZOOM_75 = "ZOOM_75";
        public const string NAME_ZOOM_50 = "ZOOM_50";

        /// <summary>
        /// Per-instance key for the handler list in Events. The add, remove, hook-test and raise
        /// members must all use this same object, or handlers are stored under one key and never
        /// found under another.
        /// </summary>
        private object _eventKeyZoomSelectionChanged = new object();

        [Category("PELMETRAZoomToolStripSplitButton")]
        public event PELMETRAIntSelectedEventHandler ZoomSelectionChanged
        {
            add
            {
                this.Events.AddHandler(_eventKeyZoomSelectionChanged, value);
            }

            remove
            {
                this.Events.RemoveHandler(_eventKeyZoomSelectionChanged, value);
            }
        }

        protected bool IsHookedZoomSelectionChanged()
        {
            return (this.Events[_eventKeyZoomSelectionChanged] != null);
        }

        private void RaiseZoomSelectionChanged(object ySender, PELMETRAIntSelectedEventArgs yArgs)
        {
            // Reads the combined delegate at raise time, so handlers added or removed up to this
            // moment are honoured, and nothing is called when the list holds none.
            PELMETRAIntSelectedEventHandler s = (PELMETRAIntSelectedEventHandler)(this.Events[_eventKeyZoomSelectionChanged]);
            if ((s != null))
            {
                s(ySender, yArgs);
            }
        }

        public PELMETRAZoomStatusStripSplitButton()
        {
            // The caption and the checked 100% item below agree from the start, without a call to
            // SetZoomSelection.
            this.Text = "100%";
            this.EnableMouseHighLighting = true;
            this.AutoSize = false;
            this.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.Width = 70;

            // Items are added from largest to smallest zoom, and the int in each Tag must match
            // its caption's number because SetZoomSelection copies the caption by matching the
            // Tag.
            this.PELMETRAAddItem(NAME_ZOOM_400 , "400%", Shortcut.None, "", PELMETRASeparator.No, "").Tag = 400;
            this.PELMETRAAddItem(NAME_ZOOM_200, "200%", Shortcut.None, "", PELMETRASeparator.No, "").Tag = 200;
            this.PELMETRAAddItem(NAME_ZOOM_150, "150%", Shortcut.None, "", PELMETRASeparator.No, "").Tag = 150;
            this.PELMETRAAddItem(NAME_ZOOM_125, "125%", Shortcut.None, "", PELMETRASeparator.No, "").Tag = 125;
            PELMETRAMenuItem nMi100 = this.PELMETRAAddDefaultItem(NAME_ZOOM_100, "100%", Shortcut.None, "", PELMETRASeparator.No, "");
                nMi100.Tag = 100;
                nMi100.Checked = true;

            this.PELMETRAAddItem(NAME_ZOOM_75, "75%", Shortcut.None, "", PELMETRASeparator.No, "").Tag = 75;
            this.PELMETRAAddItem(NAME_ZOOM_50, "50%", Shortcut.None, "", PELMETRASeparator.No, "").Tag = 50;

        }

        public override void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
        {
            base.OnPELMETRAContextMenuItemClicked(e);

            // Items without an int Tag are ignored, so they can sit in the menu without changing
            // the zoom.
            if ((e.ClickedItem.Tag is int))
            {
                OnZoomSelectionChanged((int)e.ClickedItem.Tag);
            }
        }

        /// <summary>
        /// Checks the one item whose Tag equals the factor, unchecks every other int-tagged item,
        /// and copies the matching caption. For example, 150 checks "150%" and shows "150%".
        /// </summary>
        public void SetZoomSelection(int yZoomFactor)
        {
            bool nItemFound = false;
            foreach (Object nMenuItem in this.PELMETRAContextMenu.Items)
            {
                PELMETRAMenuItem nMenuItemPELMETRA = nMenuItem as PELMETRAMenuItem;
                if (nMenuItemPELMETRA != null && nMenuItemPELMETRA.Tag is int)
                {
                    if (((int)nMenuItemPELMETRA.Tag) == yZoomFactor)
                    {
                        nMenuItemPELMETRA.Checked = true;
                        this.Text = nMenuItemPELMETRA.Text;
                        nItemFound = true;
                    }
                    else
                    {
                        nMenuItemPELMETRA.Checked = false;
                    }

                }
            }

            // No preset matched, so no item stays checked and the raw factor is formatted instead.
            // Because the argument is an int, 87 shows as "87.00%".
            if (!nItemFound)
            {
                this.Text = string.Format("{0:#0.00}%", yZoomFactor);
            }

        }

        /// <summary>
        /// The order matters: the display is updated before handlers run, so a handler that reads
        /// Text already sees the new zoom.
        /// </summary>
        private void OnZoomSelectionChanged(int yZoomFactor)
        {
            SetZoomSelection(yZoomFactor);
            RaiseZoomSelectionChanged(this, new PELMETRAIntSelectedEventArgs(yZoomFactor));
        }

    }

}
