/*
 * Shows a stack of named message labels docked to the top of the panel, and the panel is visible
 * only while it holds at least one child. The Show methods build a PELMETRAMessageLabel with
 * colors, borders, padding, tooltip and an optional image, replacing any existing child of the
 * same name. The Hide methods remove the label, unhook its handlers and dispose it. A left click
 * or double click on a label raises a panel-level event carrying that label, then hides the label
 * when its AutoHideOnClick is set. Public methods that touch Controls rerun themselves through
 * Invoke when called off the control's thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Common;
using CALNETEC.Common.Delegates;

namespace CALNETEC.Windows.Forms.Panels
{
    /// <summary>
    /// Label type created by the panel; AutoHideOnClick decides whether a left click or double
    /// click removes it.
    /// </summary>
    public class PELMETRAMessageLabel : PELMETRAAutoSizeLabel
    {
        private bool _autoHideOnClick = true;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        [Category("PELMETRAMessageLabel")]
        public bool AutoHideOnClick
        {
            get { return _autoHideOnClick; }
            set { _autoHideOnClick = value; }
        }
    }

    /// <summary>
    /// Event data handed to panel subscribers, carrying the label that was clicked or
    /// double-clicked.
    /// </summary>
    public class PELMETRAMessageLabelEventArgs : CancelEventArgs
    {
        private PELMETRAMessageLabel _label;

        #region ctor
        public PELMETRAMessageLabelEventArgs(PELMETRAMessageLabel yLabel)
        {
            this._label = yLabel;
        }
        #endregion

        public PELMETRAMessageLabel Label { get { return _label; } }

    }

    public class PELMETRAMessagePanel : Panel
    {
        #region Events
        /// <summary>
        /// Key under which the handlers of this event are stored in the component's Events list.
        /// </summary>
        private object _eventKeyPELMETRAMessageLabelDoubleClicked = new object();
        [Category("PELMETRAMessageLabel")]
        public event PELMETRAMessageLabelEventHandler PELMETRAMessageLabelDoubleClicked
        {
            add { this.Events.AddHandler(_eventKeyPELMETRAMessageLabelDoubleClicked, value); }
            remove { this.Events.RemoveHandler(_eventKeyPELMETRAMessageLabelDoubleClicked, value); }
        }
        protected bool IsHookedPELMETRAMessageLabelDoubleClicked()
        {
            return (this.Events[_eventKeyPELMETRAMessageLabelDoubleClicked] != null);
        }
        /// <summary>
        /// Looks up the combined delegate for the key; does nothing when no handler is subscribed.
        /// </summary>
        private void RaisePELMETRAMessageLabelDoubleClicked(object ySender, PELMETRAMessageLabelEventArgs yArgs)
        {
            PELMETRAMessageLabelEventHandler l_EventDelegate =
                (this.Events[_eventKeyPELMETRAMessageLabelDoubleClicked] as PELMETRAMessageLabelEventHandler);
            if (l_EventDelegate != null)
            {
                l_EventDelegate(ySender, yArgs);
            }
        }

        /// <summary>
        /// Separate key so click and double-click handlers are kept in different lists.
        /// </summary>
        private object _eventKeyPELMETRAMessageLabelClicked = new object();
        [Category("PELMETRAMessageLabel")]
        public event PELMETRAMessageLabelEventHandler PELMETRAMessageLabelClicked
        {
            add { this.Events.AddHandler(_eventKeyPELMETRAMessageLabelClicked, value); }
            remove { this.Events.RemoveHandler(_eventKeyPELMETRAMessageLabelClicked, value); }
        }
        protected bool IsHookedPELMETRAMessageLabelClicked()
        {
            return (this.Events[_eventKeyPELMETRAMessageLabelClicked] != null);
        }
        private void RaisePELMETRAMessageLabelClicked(object ySender, PELMETRAMessageLabelEventArgs yArgs)
        {
            PELMETRAMessageLabelEventHandler l_EventDelegate =
                (this.Events[_eventKeyPELMETRAMessageLabelClicked] as PELMETRAMessageLabelEventHandler);
            if (l_EventDelegate != null)
            {
                l_EventDelegate(ySender, yArgs);
            }
        }


        #endregion

        #region ctor
        /// <summary>
        /// The container owns the tooltip, so disposing it in Dispose also disposes the tooltip.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ToolTip toolTip;

        public PELMETRAMessagePanel()
        {
            InitializeComponent();

        }

        /// <summary>
        /// The tooltip shows after 100 ms, reshows after 100 ms and hides after 5 s; the default
        /// panel size is 425x66.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new ToolTip(this.components);
            this.SuspendLayout();
            this.toolTip.AutoPopDelay = 5000;
            this.toolTip.InitialDelay = 100;
            this.toolTip.ReshowDelay = 100;
            this.Size = new Size(425, 66);
            this.ResumeLayout(false);
        }
        #endregion

        #region Ueberschreibungen
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns null when no child has that name or the child is not a PELMETRAMessageLabel.
        /// </summary>
        public PELMETRAMessageLabel this[string yName] { get { return this.GetMessageLabel(yName); } }
        #endregion

        #region Methods
        public PELMETRAMessageLabel GetMessageLabel(string yName)
        {
            // Off the control's thread the call reruns through Invoke, which blocks until the
            // lookup returns.
            if (this.InvokeRequired)
            {
                return this.Invoke(new GetMessageLabelDelegate(this.GetMessageLabel), new object[] { yName }) as PELMETRAMessageLabel;
            }
            return this.Controls[yName] as PELMETRAMessageLabel;
        }
        #endregion

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Showing the panel tracks the child count: adding the first label shows it, removing
            // the last hides it.
            base.Visible = (this.Controls.Count > 0);
        }
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            base.Visible = (this.Controls.Count > 0);
        }

        #region Anzeigemethoden

        /// <summary>
        /// Info, error and warning differ only in the color pair; each uses full borders, 4 px
        /// padding and auto-hide on click.
        /// </summary>
        public PELMETRAMessageLabel PELMETRAShowInfo(string yName, string yText, string yToolTip = "", string yImageKeyPath = "")
        {
            return this.PELMETRAShowMessage(yName, yText, yToolTip, new PELMETRAColorPair(Color.Black, Color.White),
                yImageKeyPath, PELMETRABorderStyle.All, new Padding(4), true);
        }
        public PELMETRAMessageLabel PELMETRAShowError(string yName, string yText, string yToolTip = "", string yImageKeyPath = "")
        {
            return this.PELMETRAShowMessage(yName, yText, yToolTip, new PELMETRAColorPair(Color.White, Color.Maroon),
                yImageKeyPath, PELMETRABorderStyle.All, new Padding(4), true);
        }
        public PELMETRAMessageLabel PELMETRAShowWarning(string yName, string yText, string yToolTip = "", string yImageKeyPath = "")
        {
            return this.PELMETRAShowMessage(yName, yText, yToolTip, new PELMETRAColorPair(Color.Maroon, Color.LemonChiffon), yImageKeyPath,
                PELMETRABorderStyle.All, new Padding(4), true);
        }

        /// <summary>
        /// Uses the warning colors and lets the caller attach an extra Click handler.
        /// </summary>
        public PELMETRAMessageLabel PELMETRAShowMessage(string yName, string yText, string yToolTip = "", string yImageKeyPath = "", EventHandler yClickHandler = null)
        {
            return this.PELMETRAShowMessage(yName, yText, yToolTip, new PELMETRAColorPair(Color.Maroon, Color.LemonChiffon), yImageKeyPath,
                PELMETRABorderStyle.All, new Padding(4), true, yClickHandler);
        }

        public PELMETRAMessageLabel PELMETRAShowMessage(string yName, string yText, string yToolTip, PELMETRAColorPair yNormalColor, string yImageKeyPath = "", EventHandler yClickHandler = null)
        {
            return this.PELMETRAShowMessage(yName, yText, yToolTip, yNormalColor, yImageKeyPath, PELMETRABorderStyle.All, new Padding(4), true, yClickHandler);
        }
        /// <summary>
        /// Delegate matching the full overload, so that overload can pass itself to Invoke.
        /// </summary>
        private delegate PELMETRAMessageLabel PELMETRAShowMessageDelegate(string yName, string yText, string yToolTipText, PELMETRAColorPair yNormalColor, string yImageKeyPath, PELMETRABorderStyle yBorderStyle, Padding yPadding, bool yAutoHideOnClick, EventHandler yClickHandler);
        public PELMETRAMessageLabel PELMETRAShowMessage(string yName, string yText, string yToolTipText,
            PELMETRAColorPair yNormalColor, string yImageKeyPath, PELMETRABorderStyle yBorderStyle, Padding yPadding, bool yAutoHideOnClick, EventHandler yClickHandler = null)
        {
            if (this.InvokeRequired)
            {
                // The arguments are boxed into an array and the same overload runs again on the
                // control's thread, returning the new label.
                return (PELMETRAMessageLabel)this.Invoke(
                    new PELMETRAShowMessageDelegate(this.PELMETRAShowMessage), new object[] {
                        yName
                        , yText
                        , yToolTipText
                        , yNormalColor
                        , yImageKeyPath
                        , yBorderStyle
                        , yPadding
                        , yAutoHideOnClick
                        , yClickHandler });
            }

            // A reused name replaces the old label: it is removed and disposed first, so names
            // stay unique among the children.
            if (this.Controls.ContainsKey(yName))
            {
                this.PELMETRAHideMessage(yName);
            }
            PELMETRAMessageLabel l_Result = new PELMETRAMessageLabel();
            // Top docking places the labels one below another across the panel's width.
            l_Result.Dock = DockStyle.Top;
            l_Result.Name = yName;
            l_Result.JITToolTipText = yToolTipText;
            l_Result.NormalColor = yNormalColor;
            l_Result.EnableMouseHighLighting = true;
            l_Result.Borders = yBorderStyle;
            l_Result.Padding = yPadding;
            // The panel's own handlers are attached here and detached again in HideMessage.
            l_Result.MouseClick += l_MouseClick;
            l_Result.MouseDoubleClick += l_MouseDoubleClick;
            l_Result.AutoHideOnClick = yAutoHideOnClick;
            // An empty image path shows text only; otherwise image and text are set together,
            // aligned middle left.
            if (yImageKeyPath == "")
            {
                l_Result.PELMETRASetText(yText);
            }
            else
            {
                l_Result.PELMETRASetImageAndText(yImageKeyPath, yText, ContentAlignment.MiddleLeft);
            }
            // With no tooltip text and auto-hide enabled, a default tooltip tells the user that
            // clicking closes the message.
            if ((l_Result.JITToolTipText.Trim() == "") && (yAutoHideOnClick))
            {
                l_Result.JITToolTipText = "Bitte klicken Sie hier, um diese Meldung zu schließen!";
            }

            // The caller's Click handler stays attached until the label is disposed; HideMessage
            // does not detach it.
            if (yClickHandler != null)
            {
                l_Result.Click += yClickHandler;
            }
            this.Controls.Add(l_Result);
            // One pixel of padding is set while labels are shown; HideMessage resets it to zero
            // once the panel is empty.
            this.Padding = new Padding(1);
            // The tooltip is registered after the label is added, using the final text, which may
            // be the default.
            toolTip.SetToolTip(l_Result, l_Result.JITToolTipText);

            return l_Result;
        }

        public void PELMETRAHideAllMessages()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.PELMETRAHideAllMessages));
                return;
            }
            List<PELMETRAMessageLabel> l = new List<PELMETRAMessageLabel>();
            // Children are copied first because HideMessage removes from Controls; the loop casts
            // every child, so a child that is not a PELMETRAMessageLabel throws here.
            foreach (PELMETRAMessageLabel l_Label in this.Controls)
            {
                l.Add(l_Label);
            }
            foreach (PELMETRAMessageLabel l_Label in l)
            {
                this.HideMessage(l_Label);
            }
        }

        private delegate bool IsMessageVisibleDelegate(string yName);
        /// <summary>
        /// Checks only whether a child of that name exists, not the child's Visible state.
        /// </summary>
        public bool IsMessageVisible(string yName)
        {
            if (this.InvokeRequired)
            {
                return (bool)this.Invoke(new IsMessageVisibleDelegate(this.IsMessageVisible), new object[] { yName });
            }
            return this.Controls.ContainsKey(yName);
        }

        public void PELMETRAHideMessage(string yName)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new StringTellerDelegate(this.PELMETRAHideMessage), new object[] { yName });
                return;
            }
            // A child with this name that is not a message label yields null, which HideMessage
            // ignores because the Contains check fails.
            if (this.Controls.ContainsKey(yName))
            {
                PELMETRAMessageLabel l_Label = this.Controls[yName] as PELMETRAMessageLabel;
                HideMessage(l_Label);
            }
        }
        #endregion

        #region -->PrivMethoden

        private delegate PELMETRAMessageLabel GetMessageLabelDelegate(string yName);
        /// <summary>
        /// Removes, unregisters, unhooks and disposes one label; calling it twice for the same
        /// label does nothing the second time.
        /// </summary>
        private void HideMessage(PELMETRAMessageLabel yLabel)
        {
            if (this.Controls.Contains(yLabel))
            {
                try
                {
                    // Suspending layout makes the removal and the padding change take effect in
                    // one layout pass in the finally block.
                    this.SuspendLayout();
                    PELMETRAMessageLabel l_Found = yLabel;
                    this.Controls.Remove(l_Found);
                    // Drops the tooltip entry for the label before it is disposed.
                    this.toolTip.SetToolTip(l_Found, null);

                    if (this.Controls.Count == 0)
                    {
                        this.Padding = new Padding(0);
                    }
                    // Handlers are detached before disposal so the panel does not keep references
                    // to the disposed label.
                    l_Found.MouseClick -= l_MouseClick;
                    l_Found.MouseDoubleClick -= l_MouseDoubleClick;
                    l_Found.Dispose();
                }
                finally
                {
                    this.ResumeLayout();
                }
            }
        }
        private void l_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the left button counts; the event is raised with the panel as sender before the
            // label is hidden, so handlers still see it in Controls.
            if (e.Button == MouseButtons.Left)
            {
                PELMETRAMessageLabel l_Sender = sender as PELMETRAMessageLabel;
                this.RaisePELMETRAMessageLabelClicked(this, new PELMETRAMessageLabelEventArgs(l_Sender));
                if (l_Sender.AutoHideOnClick)
                {
                    HideMessage(l_Sender);
                }
            }
        }

        private void l_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PELMETRAMessageLabel l_Sender = sender as PELMETRAMessageLabel;
                // Same order as for a single click: subscribers are notified first, then the label
                // is hidden when auto-hide is on.
                this.RaisePELMETRAMessageLabelDoubleClicked(this, new PELMETRAMessageLabelEventArgs(l_Sender));
                if (l_Sender.AutoHideOnClick)
                {
                    HideMessage(l_Sender);
                }
            }
        }
        #endregion
    }
}
