/*
 * Provides the shared base for label strips bound to one extended rich text box. PELMETRASetRTFBox
 * swaps the box together with its four event hooks. Each event passes only when both the strip's
 * _uiEvents and the box's UIEvents are enabled, and then lands in a virtual hook that refreshes
 * the items: selection changes are debounced through a timer, text and meta-text changes refresh
 * the selection state at once, and assigned text also refreshes visibility. Clicks on labels, and
 * on menu items of labels with menus, go back to the box as item operations. The X methods ask
 * E2KRTFBoxGUIItemsFactory for the visible, enabled or selected state of each label and dropdown.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    public abstract class E2KRTFBoxLabelStripBase : PELMETRALabelStrip
    {

        /// <summary>
        /// Debounce delay between the last selection change and the refresh.
        /// </summary>
        public const int TIMER_SELECTION_CHANGED_INTERVAL_MS = 100;

        // Members
        private Timer timerRefreshRTFLabelStrip;

        /// <summary>
        /// Shared with derived strips; while it is null the box handlers and X methods return at
        /// once.
        /// </summary>
        protected PELMETRARichTextBoxExtended _rtfBox;
        public PELMETRARichTextBoxExtended RTFBOX
        {
            get { return _rtfBox; }
        }


        protected override PELMETRALabelStripLabelsLayout OnPELMETRACreateLabelStripLayout()
        {
            return base.OnPELMETRACreateLabelStripLayout();
        }

        /// <summary>
        /// Names of the operation items to create. The base constructor calls it in run mode before
        /// the derived constructor body runs, so an override must not depend on state set there.
        /// </summary>
        protected virtual string[] OnE2KRTFBoxInitializeAndAddGUIItems()
        {
            return new string[] { };
        }


        /// <summary>
        /// Adds one item by operation name through the factory; PELMETRAAddOperationItem does the
        /// same but returns it as a Control.
        /// </summary>
        public PELMETRALabel PELMETRAAddOperationLabel(
            string yOperationName,
            PELMETRALabelStripAlignment yAlign = PELMETRALabelStripAlignment.Left)
        {
            return E2KRTFBoxGUIItemsFactory.AddOperationLabel(
                this,
                yOperationName,
                yAlign);
        }

        public Control PELMETRAAddOperationItem(
            string yOperationName,
            PELMETRALabelStripAlignment yAlign = PELMETRALabelStripAlignment.Left)
        {
            return E2KRTFBoxGUIItemsFactory.AddGUIItem(
                this,
                yOperationName,
                yAlign);
        }


        public void PELMETRASetRTFBox(PELMETRARichTextBoxExtended yRTFBox)
        {
            // Strip events stay suppressed while the box is swapped and while the derived strip
            // reacts in OnPELMETRASetRTFBox.
            using (_uiEvents.PushPopSection())
            {
                // The previous box is unhooked before the new one is hooked, so setting the same
                // box again leaves each handler attached only once.
                if (_rtfBox != null)
                {
                    _rtfBox.SelectionChanged -= _rtfBox_SelectionChanged;
                    _rtfBox.TextChanged -= _rtfBox_TextChanged;
                    _rtfBox.E2KRTFBoxAssignTextOccurred -= _rtfBox_E2KRTFBoxAssignTextOccurred;
                    _rtfBox.E2KRTFBoxMetaTextChangeOccurred -= _rtfBox_E2KRTFBoxMetaTextChangeOccurred;
                }

                _rtfBox = yRTFBox;

                if (_rtfBox != null)
                {
                    _rtfBox.SelectionChanged += _rtfBox_SelectionChanged;
                    _rtfBox.TextChanged += _rtfBox_TextChanged;
                    _rtfBox.E2KRTFBoxAssignTextOccurred += _rtfBox_E2KRTFBoxAssignTextOccurred;
                    _rtfBox.E2KRTFBoxMetaTextChangeOccurred += _rtfBox_E2KRTFBoxMetaTextChangeOccurred;
                }

                OnPELMETRASetRTFBox();
            }
        }

        void _rtfBox_TextChanged(object sender, EventArgs e)
        {
            if (_rtfBox == null)
            {
                return;
            }
            // Both gates must be open: the strip's own stack suppresses events during a box swap,
            // and the box's UIEvents lets the box silence them as well.
            if (_uiEvents.Enabled && _rtfBox.UIEvents.Enabled)
            {
                OnE2KRTFBoxTextChanged(e);
            }
        }

        void _rtfBox_SelectionChanged(object sender, EventArgs e)
        {
            if (_rtfBox == null)
            {
                return;
            }
            if (_uiEvents.Enabled && _rtfBox.UIEvents.Enabled)
            {
                OnE2KRTFBoxSelectionChanged(e);
            }
        }

        void _rtfBox_E2KRTFBoxAssignTextOccurred(object sender, E2KRTFBoxAssignTextEventArgs e)
        {
            if (_rtfBox == null)
            {
                return;
            }
            if (_uiEvents.Enabled && _rtfBox.UIEvents.Enabled)
            {
                OnE2KRTFBoxAssignTextOccurred(e);
            }
        }

        void _rtfBox_E2KRTFBoxMetaTextChangeOccurred(object sender, E2KRTFBoxMetaTextChangeEventArgs e)
        {
            if (_rtfBox == null)
            {
                return;
            }
            if (_uiEvents.Enabled && _rtfBox.UIEvents.Enabled)
            {
                OnE2KRTFBoxMetaTextChangeOccurred(e);
            }
        }

        protected virtual void OnE2KRTFBoxTextChanged(EventArgs e)
        {
            XSelectGUItems();
        }

        protected virtual void OnE2KRTFBoxSelectionChanged(EventArgs e)
        {
            // A selection change does not refresh at once; it restarts the timer, so a burst of
            // changes gives one refresh.
            StartTimerSelectionChanged();
        }

        protected virtual void OnE2KRTFBoxAssignTextOccurred(E2KRTFBoxAssignTextEventArgs e)
        {
            // Assigned text can change which items apply, so visibility is refreshed before
            // selection state.
            XVisibleGUIItems();
            XSelectGUItems();
        }

        protected virtual void OnE2KRTFBoxMetaTextChangeOccurred(E2KRTFBoxMetaTextChangeEventArgs e)
        {
            XSelectGUItems();
        }

        protected override void OnPELMETRALabelClicked(PELMETRALabelStripEventArgs e)
        {
            // After the base handling the click becomes an item operation on the box; derived
            // strips call this before their own handling.
            base.OnPELMETRALabelClicked(e);
            if (_rtfBox != null)
            {
                _rtfBox.PELMETRAHandleItemOperation(new E2KRTFBoxOperationItemEventArgs(e));
            }
        }

        void lbm_PELMETRAContextMenuItemClicked(
            object sender,
            PELMETRAContextMenuItemClickedEventArgs e)
        {
            if (_rtfBox != null)
            {
                _rtfBox.PELMETRAHandleItemOperation(new E2KRTFBoxOperationItemEventArgs(e));
            }
        }

        /// <summary>
        /// Sets Visible for each label and dropdown through the factory and leaves other controls
        /// alone; a control of both kinds is handled once, as a label.
        /// </summary>
        public void XVisibleGUIItems()
        {
            if (_rtfBox == null)
            {
                return;
            }
            // When InvokeOnlyIfRequired returns true, the queued lambda re-enters this method, so
            // this call stops here.
            if (this.InvokeOnlyIfRequired(() => { XVisibleGUIItems(); }))
            {
                return;
            }
            foreach (var c in this.ControlsArray)
            {
                PELMETRALabel lb = c as PELMETRALabel;
                if (lb != null)
                {
                    E2KRTFBoxGUIItemsFactory.HandleItemGUIAttributes(
                        RTFBOX,
                        E2KRTFBoxGUIItemAttribute.Visible,
                        new E2KRTFBoxOperationItemEventArgs(lb));
                    continue;
                }
                PELMETRADropDownBoxBase cb = c as PELMETRADropDownBoxBase;
                if (cb != null)
                {
                    E2KRTFBoxGUIItemsFactory.HandleItemGUIAttributes(
                        RTFBOX,
                        E2KRTFBoxGUIItemAttribute.Visible,
                        new E2KRTFBoxOperationItemEventArgs(cb));
                    continue;
                }
            }
        }

        /// <summary>
        /// Same walk as XVisibleGUIItems, for the Enabled attribute.
        /// </summary>
        public void XAbleGUIItems()
        {
            if (_rtfBox == null)
            {
                return;
            }
            if (this.InvokeOnlyIfRequired(() => { XAbleGUIItems(); }))
            {
                return;
            }
            foreach (var c in this.ControlsArray)
            {
                PELMETRALabel lb = c as PELMETRALabel;
                if (lb != null)
                {
                    E2KRTFBoxGUIItemsFactory.HandleItemGUIAttributes(
                        RTFBOX,
                        E2KRTFBoxGUIItemAttribute.Enabled,
                        new E2KRTFBoxOperationItemEventArgs(lb));
                    continue;
                }
                PELMETRADropDownBoxBase cb = c as PELMETRADropDownBoxBase;
                if (cb != null)
                {
                    E2KRTFBoxGUIItemsFactory.HandleItemGUIAttributes(
                        RTFBOX,
                        E2KRTFBoxGUIItemAttribute.Enabled,
                        new E2KRTFBoxOperationItemEventArgs(cb));
                    continue;
                }
            }
        }

        /// <summary>
        /// Same walk, for the Selected attribute; the debounce timer, text changes, meta-text
        /// changes and assigned text all end here.
        /// </summary>
        public void XSelectGUItems()
        {
            if (_rtfBox == null)
            {
                return;
            }
            if (this.InvokeOnlyIfRequired(() => { XSelectGUItems(); }))
            {
                return;
            }
            foreach (var c in this.ControlsArray)
            {
                PELMETRALabel lb = c as PELMETRALabel;
                if (lb != null)
                {
                    E2KRTFBoxGUIItemsFactory.HandleItemGUIAttributes(
                        RTFBOX,
                        E2KRTFBoxGUIItemAttribute.Selected,
                        new E2KRTFBoxOperationItemEventArgs(lb));
                    continue;
                }
                PELMETRADropDownBoxBase cb = c as PELMETRADropDownBoxBase;
                if (cb != null)
                {
                    E2KRTFBoxGUIItemsFactory.HandleItemGUIAttributes(
                        RTFBOX,
                        E2KRTFBoxGUIItemAttribute.Selected,
                        new E2KRTFBoxOperationItemEventArgs(cb));
                    continue;
                }
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Only labels with menus are hooked, so their menu item clicks reach the box;
            // OnControlRemoved unhooks them again.
            PELMETRALabelWithMenu lb = e.Control as PELMETRALabelWithMenu;
            if (lb != null)
            {
                lb.PELMETRAContextMenuItemClicked += lbm_PELMETRAContextMenuItemClicked;
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            PELMETRALabelWithMenu lb = e.Control as PELMETRALabelWithMenu;
            if (lb != null)
            {
                lb.PELMETRAContextMenuItemClicked -= lbm_PELMETRAContextMenuItemClicked;
            }
        }

        public E2KRTFBoxLabelStripBase()
        {
            // Items and the timer are built only when CALNETECRunMode.Active is set; otherwise the
            // timer stays null and the timer methods must not be reached.
            if (CALNETECRunMode.Active)
            {
                this.LabelsLayout.BorderHighLighting = true;

                this.LabelsLayout.Borders = PELMETRABorderStyle.All;

                this.LabelsLayout.BorderMargin = new Padding(1, 1, 1, 1);


                // Each name from the virtual hook becomes one left-aligned item through the
                // factory, in list order.
                List<string> lv = new List<string>();
                lv.AddRange(OnE2KRTFBoxInitializeAndAddGUIItems());
                foreach (string v in lv)
                {
                    E2KRTFBoxGUIItemsFactory.AddGUIItem(this,
                        v,
                        PELMETRALabelStripAlignment.Left);
                }

                // The timer starts out stopped; StartTimerSelectionChanged sets its interval each
                // time it starts it.
                timerRefreshRTFLabelStrip = new Timer();
                timerRefreshRTFLabelStrip.Tick += timerRefreshRTFLabelStrip_Tick;
            }

        }

        protected override void Dispose(bool disposing)
        {
            // Errors while tearing down the timer are swallowed, so the box unhooking and base
            // disposal still run.
            try
            {
                if (timerRefreshRTFLabelStrip != null)
                {
                    timerRefreshRTFLabelStrip.Stop();
                    timerRefreshRTFLabelStrip.Tick -= timerRefreshRTFLabelStrip_Tick;
                    timerRefreshRTFLabelStrip.Dispose();

                    timerRefreshRTFLabelStrip = null;
                }
            }
            catch
            {
            }

            // Unhooks the box so that it no longer calls into this strip after disposal.
            if (_rtfBox != null)
            {
                _rtfBox.SelectionChanged -= _rtfBox_SelectionChanged;
                _rtfBox.TextChanged -= _rtfBox_TextChanged;
                _rtfBox.E2KRTFBoxAssignTextOccurred -= _rtfBox_E2KRTFBoxAssignTextOccurred;
                _rtfBox.E2KRTFBoxMetaTextChangeOccurred -= _rtfBox_E2KRTFBoxMetaTextChangeOccurred;

                _rtfBox = null;
            }
            base.Dispose(disposing);
        }

        private void StartStopTimerSelectionChanged(bool yStartStop)
        {
            if (yStartStop)
            {
                StartTimerSelectionChanged();
            }
            else
            {
                StopTimerSelectionChanged();
            }
        }

        private void StartTimerSelectionChanged()
        {
            if (this.InvokeOnlyIfRequired(() => { StartTimerSelectionChanged(); }))
            {
                return;
            }
            // Stop followed by Start restarts the countdown; selection changes at 0, 60 and 130 ms
            // give a single refresh at 230 ms.
            timerRefreshRTFLabelStrip.Stop();
            timerRefreshRTFLabelStrip.Interval = TIMER_SELECTION_CHANGED_INTERVAL_MS;
            timerRefreshRTFLabelStrip.Start();
        }

        private void StopTimerSelectionChanged()
        {
            if (this.InvokeOnlyIfRequired(() => { StopTimerSelectionChanged(); }))
            {
                return;
            }
            timerRefreshRTFLabelStrip.Stop();
        }

        void timerRefreshRTFLabelStrip_Tick(object sender, EventArgs e)
        {
            // One-shot: the timer stops before the refresh, so each burst yields one
            // XSelectGUItems call.
            timerRefreshRTFLabelStrip.Stop();
            XSelectGUItems();
        }

        /// <summary>
        /// Suppression stack: the box handlers read Enabled, and PushPopSection marks a using block
        /// during which strip events are held back.
        /// </summary>
        protected StatusStack _uiEvents = new StatusStack();

        /// <summary>
        /// Hook called at the end of PELMETRASetRTFBox, still inside the suppressed section; it
        /// also runs when the box is set to null.
        /// </summary>
        protected virtual void OnPELMETRASetRTFBox()
        {
            
        }

    }
}
