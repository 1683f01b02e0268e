/*
 * A ribbon tab heading label that selects itself on mouse down, or when a drag lingers over it,
 * recording itself as its parent panel's last selection and raising TabSelected. Selection changes
 * switch the label's colours and mouse highlighting. The layout hook falls back to the ribbon's
 * tab-head label colours and turns on uppercase text for the Office style. The Text setter stores
 * the caller's value and displays an upper-cased copy when that mode is on.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using System.ComponentModel;
using CALNETEC.Windows.Forms.GUIEvents;
using System.Drawing;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Ribbons
{
    /// <summary>
    /// Represents a tab head label in the ribbon bar.
    /// </summary>
	public class PELMETRARibbonTabHeadLabel : PELMETRALabel
	{
        #region PELMETRARibbonTabHeadLabelEvents

        #region "PELMETRARibbonTabHeadLabelEvents:Declarations"

        /// <summary>
        /// A unique key for storing TabSelected handlers in the shared Events list.
        /// </summary>
        private object _eventKeyTabSelected = new object();

        #endregion

        #region "PELMETRARibbonTabHeadLabelEvents:Events"

        public event EventHandler TabSelected
        {
            add { Events.AddHandler(_eventKeyTabSelected, value); }
            remove { Events.RemoveHandler(_eventKeyTabSelected, value); }
        }

        protected bool IsHookedTabSelected()
        {
            // True when at least one TabSelected handler is attached.
            return (Events[_eventKeyTabSelected] != null);
        }

        private void RaiseTabSelected(object ySender, EventArgs yArgs)
        {
            EventHandler lHandler = Events[_eventKeyTabSelected] as EventHandler;
            if (lHandler != null)
            {
                lHandler(ySender, yArgs);
            }
        }

        #endregion

        #endregion

        #region UseUpperCaseText

        private bool _useUpperCaseText = false;
        /// <summary>
        /// Changing the mode re-assigns the displayed text so the Text setter runs again with the
        /// new flag.
        /// </summary>
        public bool UseUpperCaseText
        {
            get { return _useUpperCaseText; }
            set
            {
                _useUpperCaseText = value;
                Text = Text; //apply possibly again up/lower case handling.
            }
        }

        #endregion

        #region E2KGUILayout Handling
        protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType, PELMETRALabelColorSet yCS = null)
        {
            E2KGUIManager.DebugLog.AddIfActive("E2KGUILayout", "TabHeadLabel[{0}].OnPELMETRAApplyGUILayoutSet({1})", this.Name, yRefreshType.ToString());

            if (yCS == null) //style is set by tabbar tab style.. switching style directly with layoutset doesnt work.
            {
                yCS = E2KGUILayout.CurrentSet.Ribbon.TabHead.Labels;
            }
            base.OnPELMETRAApplyGUILayoutSet(yRefreshType, yCS);

            UseUpperCaseText = (E2KGUILayout.LayoutStyle == E2KGUILayout.GUILayoutStyle.Office); //Ribbon Font should be uppercase for Office style, used by Up/Lower case behaviour of Ribbon Tab Heads.
        }
        #endregion

        #region TabBar

        private PELMETRARibbonTabBar _tabBar;
        /// <summary>
        /// Gets the tab bar that owns this control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRARibbonTabBar TabBar
        {
            get { return _tabBar; }
            set { _tabBar = value; }
        }

        #endregion

        #region Text

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Example: with uppercase on, "Start" is kept as given but displayed as "START";
                // ToUpper follows the current culture.
                _originalText = value;
                if (_useUpperCaseText)
                {
                    base.Text = value.ToUpper();
                    return;
                }
                base.Text = value;
            }
        }
        private string _originalText = "";
        #endregion

        #region "Construction and destruction"

        private Timer timerDragDropEnter;
		public PELMETRARibbonTabHeadLabel()
		{
            Padding = new Padding(8, 0, 8, 0);
            TextAlign = ContentAlignment.MiddleCenter;
            
            this.EnableMouseHighLighting = true;
            // AllowDrop is set only here, so OnDragEnter, which uses the timer, can fire only when
            // the timer exists.
            if (CALNETECRunMode.Active)
            {
                this.AllowDrop = true;
                this.timerDragDropEnter = new Timer();
                this.timerDragDropEnter.Tick += new EventHandler(timerDragDropEnter_Tick);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Any failure while disposing the timer is swallowed, and the field is cleared either
            // way, before base disposal.
            try
            {
                if (timerDragDropEnter != null)
                {
                    timerDragDropEnter.Dispose();
                }
            }
            catch
            {
            }
            timerDragDropEnter = null;

            base.Dispose(disposing);

            _tabBar = null;
        }
        #endregion

        private PELMETRARibbonTabHeadsPanel ParentPanel
        {
            // Null when the label has no parent or is hosted by any other kind of container.
            get { return Parent as PELMETRARibbonTabHeadsPanel ; }
        }

        protected override void OnSelectionChanged(PELMETRABoolSelectedEventArgs e)
        {
            base.OnSelectionChanged(e);

            EnableMouseHighLighting = !e.Selected; //disable MouseHighLighting after selection until next mouse hover.

            if (e.Selected)
            {
                // A colour set is applied only if it is not empty, so an unset colour set leaves
                // the current colours in place.
                SelectedColor.ApplyToControlIfNotEmpty(this);
            }
            else
            {
                NormalColor.ApplyToControlIfNotEmpty(this);
            }
             
            Invalidate();
        }

        /// <summary>
        /// Selected is always set, but the last-selection record and the TabSelected event happen
        /// only when the parent is a tab heads panel.
        /// </summary>
        public void SelectItem()
        {
            Selected = true;

            if (ParentPanel != null)
            {
                 ParentPanel._LastselectedSet = this;
                RaiseTabSelected(this, EventArgs.Empty);
            }
        }

        public void UnSelectItem()
        {
            Selected = false;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // A press of any mouse button selects the tab.
            SelectItem();
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);

            // A Copy effect is accepted for any drag, and every enter restarts the 500 ms timer.
            e.Effect = DragDropEffects.Copy;
            //select the tab automatically when the drag stays over it.
            timerDragDropEnter.Interval = 500;
            timerDragDropEnter.Start();
        }

        private void timerDragDropEnter_Tick(object sender, EventArgs e)
        {
            timerDragDropEnter.Stop();
            // The mouse position is converted to the parent's coordinates because Bounds is
            // expressed there. After 500 ms, the tab is selected only if the cursor is still over
            // the label with the left button held.
            Point pt = this.Parent.PointToClient(Control.MousePosition);
            if (this.Bounds.Contains(pt) && Control.MouseButtons == MouseButtons.Left)
            {
                SelectItem();

                E2KGUIManager.Events.RaiseGUIEvent(new E2KGUIEventDragDropArgs(this.Name, "", PELMETRADragDropGUIEventType.SelectedByDragEnter, this));
            }
        }
	}
}
