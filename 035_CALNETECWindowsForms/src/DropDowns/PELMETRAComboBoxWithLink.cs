/*
 * Lays a link label over a combo box so the current text reads as a clickable link whenever the
 * combo does not have focus. When the combo gets focus the label is hidden so the user can type,
 * and when focus leaves the label is shown on top again. Each change of the combo text is copied
 * into the label and announced through PELMETRAEventOccurred. A left click on the label raises
 * LinkedClicked carrying that text. Both events keep their handlers in the component's Events
 * list, each under its own private key object.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;


namespace CALNETEC.Windows.Forms.DropDowns
{
    public partial class PELMETRAComboBoxWithLink : PELMETRAUserControl, IE2KEventNotifier
    {
        #region Events
        /// <summary>
        /// The key object identifies this event's handler list in Events. It is a per-instance
        /// field, so every control keeps its own key.
        /// </summary>
        private object _eventKeyLinkClicked = new object();
        [Category("PELMETRATextBox")]
        public event System.Windows.Forms.LinkClickedEventHandler LinkedClicked
        {
            add { Events.AddHandler(_eventKeyLinkClicked, value); }
            remove { Events.RemoveHandler(_eventKeyLinkClicked, value); }
        }
        /// <summary>
        /// True while at least one handler is attached under the key.
        /// </summary>
        protected bool IsHookedLinkClicked()
        {
            return Events[_eventKeyLinkClicked] != null;
        }
        private void RaiseLinkClicked(object ySender, System.Windows.Forms.LinkClickedEventArgs yArgs)
        {
            // The combined delegate is looked up at raise time. If no handler is attached it is
            // null and nothing is raised.
            System.Windows.Forms.LinkClickedEventHandler tmpHandler = Events[_eventKeyLinkClicked] as System.Windows.Forms.LinkClickedEventHandler;
            if (tmpHandler != null)
            {
                tmpHandler(ySender, yArgs);
            }
        }
        #region IE2KEventNotifier Member
        private object _eventKeyPELMETRAEventOccurred = new object();
        [Category("PELMETRAEventNotifier")]
        public event PELMETRANotificationEventHandler PELMETRAEventOccurred
        {
            add { Events.AddHandler(_eventKeyPELMETRAEventOccurred, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value); }
        }
        protected bool IsHookedPELMETRAEventOccurred()
        {
            return Events[_eventKeyPELMETRAEventOccurred] != null;
        }
        private void RaisePELMETRAEventOccurred(object ySender, PELMETRANotificationEventArgs yArgs)
        {
            PELMETRANotificationEventHandler tmpHandler = Events[_eventKeyPELMETRAEventOccurred] as PELMETRANotificationEventHandler;
            if (tmpHandler != null)
            {
                tmpHandler(ySender, yArgs);
            }
        }
        #endregion
        #endregion

        #region Declarations
        #region NativeCombo
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public PELMETRAComboBox NativeCombo
        {
            // Hands out the inner combo itself, not a copy. Callers and the designer can set its
            // properties directly, and those changes fire cmbText_TextChanged as usual.
            get { return cmbText; }
        }
        #endregion
        #region LinkBehaviour
        private LinkBehavior _linkBehaviour = LinkBehavior.SystemDefault;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(LinkBehavior.SystemDefault)]
        [Category("PELMETRAComboBox")]
        [Description("LinkBehaviour für den agezeigten Link")]
        public LinkBehavior LinkBehaviour
        {
            get
            {
                return _linkBehaviour;
            }
            set
            {
                _linkBehaviour = value;
                // The new value reaches the label at once. If the label does not exist yet, the
                // constructor applies the stored value later.
                RefreshLinkBehaviour();
            }
        }

        private void RefreshLinkBehaviour()
        {
            // lnkText is null until InitializeComponent has run, so a setter call before that only
            // stores the value.
            if (lnkText != null)
            {
                lnkText.LinkBehavior = this.LinkBehaviour;
            }
        }
        #endregion
        #region LinktoolTipText
        private string _linktoolTipText = "";
        /// <summary>
        /// ToolTip für einen Link
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Category("PELMETRAComboBox")]
        [Description("ToolTipText für den agezeigten Link")]
        public string LinktoolTipText
        {
            get
            {
                return _linktoolTipText;
            }
            set
            {
                _linktoolTipText = value;
                RefreshLinkToolTipText();
            }
        }

        private void RefreshLinkToolTipText()
        {
            if (lnkText != null)
            {
                // The tooltip is registered on the label only, so it appears only while the label
                // is visible, that is, while the combo lacks focus.
                this.toolTip.SetToolTip(lnkText, _linktoolTipText);
            }
        }
        #endregion
        #endregion

        #region Startup
        public PELMETRAComboBoxWithLink()
        {
            InitializeComponent();
            lnkText.AutoSize = true;
            // Pushes the values that setters may have stored before the label existed. This has to
            // come after InitializeComponent.
            RefreshLinkToolTipText();
            RefreshLinkBehaviour();
        }
        #endregion
        #region EventHandling
        private void lnkText_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Any mouse button other than the left one is ignored.
            if (e.Button == MouseButtons.Left)
            {
                // The sender is the whole control, not the label. The argument is the label text,
                // which mirrors the combo text.
                RaiseLinkClicked(this, new LinkClickedEventArgs(lnkText.Text));

                // Bug: Die ToolTip wird erst nach dieser Rücksprung aktualisiert, deshalb
                // wird hier noch ein zweites mal aufgerufen
                RefreshLinkToolTipText();
            }
        }

        #region cmbText_Enter / cmbText_Leave
        private void cmbText_Enter(object sender, EventArgs e)
        {
            // The designer places the label at (1,3) over the combo, so it is hidden while the
            // combo has focus to leave the typing area free.
            lnkText.SendToBack();
            lnkText.Visible = false;
        }

        private void cmbText_Leave(object sender, EventArgs e)
        {
            // It is shown before being brought to front so it covers the combo again once focus
            // has moved elsewhere.
            lnkText.Visible = true;
            lnkText.BringToFront();
        }
        #endregion

        private void cmbText_TextChanged(object sender, EventArgs e)
        {
            // The label text always follows the combo text. Every change raises the notification
            // with an empty message string.
            lnkText.Text = cmbText.Text;

            RaisePELMETRAEventOccurred(this, new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlTextChange, ""));
        }
        #endregion
    }
}
