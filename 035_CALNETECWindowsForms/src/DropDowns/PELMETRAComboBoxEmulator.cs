/*
 * A TextBox that imitates a combo box: a small label docked to its right edge serves as the
 * drop-down button, and a left click on it raises the DropDown event. Handlers are stored in the
 * control's Events list under a private key object and looked up only when the event is raised.
 * Setting DropDownStyle shows or hides the button, moving to the UI thread first when needed.
 * Items, SelectedIndex and DroppedDown are plain stored values with no checks of their own.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace CALNETEC.Windows.Forms.DropDowns
{
    public class PELMETRAComboBoxEmulator : TextBox
    {
        private PELMETRALabel lblDropDown;

        /// <summary>
        /// Per-instance key for DropDown handlers in the Events list, so they never mix with
        /// another event's handlers.
        /// </summary>
        private object _eventKeyDropDown = new object();
        [Category("Behaviour")]
        public event System.EventHandler DropDown
        {
            add { this.Events.AddHandler(_eventKeyDropDown, value); }
            remove { this.Events.RemoveHandler(_eventKeyDropDown, value); }
        }
        /// <summary>
        /// True when at least one DropDown handler is subscribed.
        /// </summary>
        protected bool IsHookedDropDown()
        {
            return (this.Events[_eventKeyDropDown] != null);
        }
        /// <summary>
        /// Fetches the combined delegate at call time, so all current subscribers run in order;
        /// with none it does nothing.
        /// </summary>
        private void RaiseDropDown(object ySender, System.EventArgs yArgs)
        {
            System.EventHandler tEventHandler = (System.EventHandler)(this.Events[_eventKeyDropDown]);
            if (tEventHandler != null)
            {
                tEventHandler(ySender, yArgs);
            }
        }


        #region Machine

        private ComboBoxStyle _dropDownStyle = ComboBoxStyle.DropDown;
        /// <summary>
        /// The setter refreshes the button on every assignment, even when the value does not
        /// change.
        /// </summary>
        public ComboBoxStyle DropDownStyle { get { return _dropDownStyle; } set { _dropDownStyle = value; this.XShowDropDownStyle(); } }


        private void XShowDropDownStyle()
        {
            // From another thread, re-enters this method through a blocking Invoke on the thread
            // that owns the handle.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(XShowDropDownStyle));
            }
            else
            {
                switch (_dropDownStyle)
                {
                    // DropDown and DropDownList both show the arrow button; Simple, the default
                    // branch, hides it.
                    case ComboBoxStyle.DropDown:
                        lblDropDown.PELMETRASetImage(PELMETRAImageNames.ARROWS.ButtonDropDown);
                        lblDropDown.Visible = true;
                        break;
                    case ComboBoxStyle.DropDownList:
                        lblDropDown.PELMETRASetImage(PELMETRAImageNames.ARROWS.ButtonDropDown);
                        lblDropDown.Visible = true;
                        break;
                    default:
                        lblDropDown.Visible = false;
                        break;
                }
            }
        }


        private List<object> _items = new List<object>();
        public List<object> Items { get { return _items; } }

        private Int32 _selectedIndex = -1;
        /// <summary>
        /// No range check is made; -1 is the starting value and means no selection.
        /// </summary>
        public Int32 SelectedIndex { get { return _selectedIndex; } set { _selectedIndex = value; } }

        private bool _droppedDown = false;
        public bool DroppedDown { get { return _droppedDown; } set { _droppedDown = value; } }
        #endregion


        public PELMETRAComboBoxEmulator()
        {


            InitializeComponent();

            bool tRunMode = CALNETECRunMode.Active;
        }

        /// <summary>
        /// Creates the 16x16 arrow label docked to the right inside the text box and wires its
        /// click to DropDown.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDropDown = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.SuspendLayout();
            // 
            // lblDropDown
            // 
            this.lblDropDown.BackColor = Color.Transparent;
            this.lblDropDown.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblDropDown.EnableMouseHighLighting = true;
            this.lblDropDown.ImageKeyName = "ARROWS.ButtonDropDown";
            this.lblDropDown.Location = new System.Drawing.Point(80, 0);
            this.lblDropDown.Name = "lblDropDown";
            this.lblDropDown.Size = new System.Drawing.Size(16, 16);
            this.lblDropDown.TabIndex = 0;

            this.lblDropDown.MouseClick += lblDropDown_MouseClick;
 
            this.Controls.Add(this.lblDropDown);
            this.ResumeLayout(false);
        }

        private void lblDropDown_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the left button opens; the sender passed on is this control, not the label.
            if (e.Button == MouseButtons.Left)
            {
                RaiseDropDown(this, EventArgs.Empty);
            }
        }
    }
}
