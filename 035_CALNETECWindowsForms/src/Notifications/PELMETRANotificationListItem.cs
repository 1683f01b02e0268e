/*
 * Displays one notification as a selectable row with an icon, a priority image, a caption with a
 * timestamp and the message text. Click and mouse events on the child labels are passed on to the
 * item, so the text area reacts like the row itself. SetMessage stores the message and fills the
 * labels. Selection changes are then written back to that message. Colours and the docking default
 * come from InitializePreRequisites, and the current GUI layout set can restyle the item through
 * OnPELMETRAApplyGUILayoutSet.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;

namespace CALNETEC.Windows.Forms.Notifications
{
    /// <summary>
    /// Ein Eintrag einer NotificationList, der eine Benachrichtigung anzeigt.
    /// </summary>
    public class PELMETRANotificationListItem : PELMETRAPanelSelectable
    {
        /// <summary>
        /// Mirrors lblPriority.Visible and defaults to a shown priority column. Its setter,
        /// PriorityColumnVisible, updates both.
        /// </summary>
        private bool _priorityColumnVisible = true;
        private PELMETRALabel lblImage;
        private PELMETRALabel lblCaption;
        private PELMETRAAutoHeightLabel lblMessage;
        /// <summary>
        /// Null until SetMessage runs. OnSelectionChanged dereferences it, so a message must be set
        /// before the item's selection changes.
        /// </summary>
        private PELMETRANotificationMessage _notificationMessage;
        public PELMETRANotificationMessage NotificationMessage => _notificationMessage;
        /// <summary>
        /// Hierxarchiezugriff auf die Steurerkomponente.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRANotificationListControl ParentList => Parent as PELMETRANotificationListControl;
        private IContainer components;

        /// <summary>
        /// The refresh type is not used. The item's settings always come from the current layout
        /// set.
        /// </summary>
        protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            E2KGUILayout.CurrentSet.Notifications.NotificationItem.ApplyToNotificationItem(this);
        }

        public PELMETRANotificationListItem()
        {
            InitializeComponent();

            // Subscribes after InitializeComponent because that method creates the labels. The
            // labels cover the panel, so without this forwarding a click on the text would not
            // reach the item's own handlers.
            foreach (Label lbl in this.E2XGetControlsArray<Label>())
            {
                lbl.Click += lbl_Click;
                lbl.DoubleClick += lbl_DoubleClick;
                lbl.MouseDown += lbl_MouseDown;
                lbl.MouseEnter += lbl_MouseEnter;
                lbl.MouseLeave += lbl_MouseLeave;
                lbl.MouseUp += lbl_MouseUp;
            }
        }

        /// <summary>
        /// Updates the message first, so anything reacting to the base handling already sees the
        /// new Selected value.
        /// </summary>
        protected override void OnSelectionChanged(PELMETRABoolSelectedEventArgs e)
        {
            _notificationMessage.Selected = e.Selected;
            base.OnSelectionChanged(e);
        }

        private void lbl_Click(object sender, EventArgs e)
        {
            OnClick(e);
        }
        private void lbl_DoubleClick(object sender, EventArgs e)
        {
            OnDoubleClick(e);
        }
        private void lbl_MouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter(e);
        }
        private void lbl_MouseLeave(object sender, EventArgs e)
        {
            OnMouseLeave(e);
        }
        private void lbl_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }
        private void lbl_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        public void SetMessage(PELMETRANotificationMessage yMessage)
        {
            _notificationMessage = yMessage;

            NotificationMessage.DoWith(msg =>
                {
                    lblImage.PELMETRASetImage(msg.ImageKeyPath);

                    // Only sets bold for priorities flagged bold. The helper is then given the
                    // whole item.
                    if (msg.GetPriorityBold())
                    {
                        lblCaption.Bold = true;
                        PELMETRAControlHelpers.ServeBoldFontConsumer(this);
                    }
                    PELMETRAColorPair msgColor = msg.GetPriorityColor();
                    // An empty or transparent priority colour keeps the current normal colours.
                    if (!(msgColor.IsEmptyOrTransparent))
                    {
                        PELMETRAApplyToMeAndMyNormalColor(msgColor);
                    }
                    lblPriority.PELMETRASetImage(msg.GetPriorityImageKeyPath());
                    // "G" is the culture's general date/time pattern (short date plus long time),
                    // followed by the caption.
                    lblCaption.Text = String.Format("{0:G} {1}", msg.DateTime, _notificationMessage.Caption);
                    lblMessage.Text = msg.Text;
                    if (msg.ToolTipText != "")
                    {
                        // ParentList is null unless the item sits in a
                        // PELMETRANotificationListControl, so the item must be parented before a
                        // message with tooltip text is set.
                        ParentList.ToolTip.SetToolTipHeaderAndText(new Control[] { this, lblImage, lblCaption, lblMessage }, msg.ToolTipHeader, msg.ToolTipText);
                    }
                });
        }

        /// <summary>
        /// Returns the same field as NotificationMessage and is hidden from the designer.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRANotificationMessage Message => _notificationMessage;

        /// <summary>
        /// Disposes the designer component container only on explicit disposal, then lets the base
        /// class release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private PELMETRALabel lblPriority;

        /// <summary>
        /// Applies the value directly to lblPriority, so the column can be hidden before or after a
        /// message is set.
        /// </summary>
        public bool PriorityColumnVisible { get => _priorityColumnVisible; set { _priorityColumnVisible = value; lblPriority.Visible = value; } }

        /// <summary>
        /// Docking runs from the last added control back to the first. lblImage docks left at x=4
        /// (20 wide), lblPriority next at x=24, and caption and message fill the rest at x=44, the
        /// message under the caption at y=24.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblImage = new PELMETRALabel();
            this.lblCaption = new PELMETRALabel();
            this.lblMessage = new PELMETRAAutoHeightLabel();
            this.lblPriority = new PELMETRALabel();
            this.SuspendLayout();
            // 
            // lblImage
            // 
            this.lblImage.Dock = DockStyle.Left;
            this.lblImage.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblImage.Location = new System.Drawing.Point(4, 4);
            this.lblImage.MinimumSize = new System.Drawing.Size(20, 0);
            this.lblImage.Name = "lblImage";
            this.lblImage.Size = new System.Drawing.Size(20, 34);
            this.lblImage.TabIndex = 0;
            // 
            // lblCaption
            // 
            this.lblCaption.Dock = DockStyle.Top;
            this.lblCaption.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblCaption.Location = new System.Drawing.Point(44, 4);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(152, 20);
            this.lblCaption.TabIndex = 1;
            this.lblCaption.Text = "Caption";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = DockStyle.Top;
            this.lblMessage.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblMessage.Location = new System.Drawing.Point(44, 24);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(152, 14);
            this.lblMessage.TabIndex = 2;
            this.lblMessage.Text = "Message";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblState
            // 
            this.lblPriority.Dock = DockStyle.Left;
            this.lblPriority.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblPriority.Location = new System.Drawing.Point(24, 4);
            this.lblPriority.MinimumSize = new System.Drawing.Size(20, 0);
            this.lblPriority.Name = "lblState";
            this.lblPriority.Size = new System.Drawing.Size(20, 34);
            this.lblPriority.TabIndex = 3;
            // 
            // PELMETRANotificationListItem
            // 
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Borders = PELMETRABorderStyle.Top;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.lblPriority);
            this.Controls.Add(this.lblImage);
            this.MinimumSize = new Size(200, 40);
            this.Name = "PELMETRANotificationListItem";
            this.Padding = new Padding(4);
            this.Size = new System.Drawing.Size(200, 40 + 2);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Supplies the default colours for each state. Dock Top lets several items stack in the
        /// parent list.
        /// </summary>
        protected override void InitializePreRequisites()
        {
            base.InitializePreRequisites();

			NormalColor = new PELMETRAColorPair(Color.Black, Color.White);
			SelectedColor = new PELMETRAColorPair(Color.Black, Color.LightSteelBlue);
			MouseOverColor = new PELMETRAColorPair(Color.Black, Color.Wheat);
			MouseDownColor = new PELMETRAColorPair(Color.Black, Color.Orange);
			Dock = DockStyle.Top;
		}
    }
}
