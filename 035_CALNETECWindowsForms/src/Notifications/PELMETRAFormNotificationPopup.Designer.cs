namespace CALNETEC.Windows.Forms.Notifications
{

#pragma warning disable 1591

    partial class PELMETRAFormNotificationPopup
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelHeader = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
            this.lblTimer = new System.Windows.Forms.Label();
            this.lblCaption = new System.Windows.Forms.Label();
            this.lblImage = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblPin = new CALNETEC.Windows.Forms.Labels.PELMETRAStateLabelPinned();
            this.lblClose = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelBase = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
            this.ctlNotifications = new PELMETRANotificationListControl();
            this.lblProperties = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.panelHeader.SuspendLayout();
            this.panelBase.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeader
            // 
            this.panelHeader.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panelHeader.Controls.Add(this.lblTimer);
            this.panelHeader.Controls.Add(this.lblCaption);
            this.panelHeader.Controls.Add(this.lblProperties);
            this.panelHeader.Controls.Add(this.lblPin);
            this.panelHeader.Controls.Add(this.lblClose);
            this.panelHeader.Controls.Add(this.lblImage);
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(1, 1);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.panelHeader.Size = new System.Drawing.Size(298, 20);
            this.panelHeader.TabIndex = 1;
            // 
            // lblTimer
            // 
            this.lblTimer.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblTimer.ImageIndex = 0;
            this.lblTimer.Location = new System.Drawing.Point(195, 0);
            this.lblTimer.Name = "lblTimer";
            this.lblTimer.Size = new System.Drawing.Size(49, 19);
            this.lblTimer.TabIndex = 5;
            this.lblTimer.Text = "remain";
            this.lblTimer.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip.SetToolTip(this.lblTimer, "verbleibende Zeit bis zum Schließen");
            this.lblTimer.MouseEnter += new System.EventHandler(this.Control_MouseEnter);
            this.lblTimer.MouseLeave += new System.EventHandler(this.Control_MouseLeave);
            // 
            // lblCaption
            // 
            this.lblCaption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCaption.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCaption.ImageIndex = 0;
            this.lblCaption.Location = new System.Drawing.Point(25, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(219, 19);
            this.lblCaption.TabIndex = 2;
            this.lblCaption.Text = "CALNETEC.net - Benachrichtigung";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCaption.MouseEnter += new System.EventHandler(this.Control_MouseEnter);
            this.lblCaption.MouseLeave += new System.EventHandler(this.Control_MouseLeave);
            // 
            // lblImage
            // 
            this.lblImage.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblImage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblImage.ImageKeyName = "NOTIFICATIONS.Occurred";
            this.lblImage.Location = new System.Drawing.Point(0, 0);
            this.lblImage.Name = "lblImage";
            this.lblImage.Size = new System.Drawing.Size(25, 19);
            this.lblImage.TabIndex = 3;
            this.lblImage.MouseEnter += new System.EventHandler(this.Control_MouseEnter);
            this.lblImage.MouseLeave += new System.EventHandler(this.Control_MouseLeave);
            // 
            // lblPin
            // 
            this.lblPin.BackColor = System.Drawing.Color.Transparent;
            this.lblPin.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblPin.EnableMouseHighLighting = true;
            this.lblPin.Location = new System.Drawing.Point(262, 0);
            this.lblPin.MinimumSize = new System.Drawing.Size(16, 16);
            this.lblPin.Name = "lblPin";
            this.lblPin.PinColorOn = CALNETEC.Windows.Forms.Labels.PELMETRAStateLabelPinColor.Orange;
            this.lblPin.Size = new System.Drawing.Size(18, 19);
            this.lblPin.TabIndex = 1;
            this.toolTip.SetToolTip(this.lblPin, "Immer sichtbar ?");
            this.lblPin.Click += new System.EventHandler(this.lblPin_Click);
            this.lblPin.MouseEnter += new System.EventHandler(this.Control_MouseEnter);
            this.lblPin.MouseLeave += new System.EventHandler(this.Control_MouseLeave);
            // 
            // lblClose
            // 
            this.lblClose.BackColor = System.Drawing.Color.Transparent;
            this.lblClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblClose.EnableMouseHighLighting = true;
            this.lblClose.ImageKeyName = "FILE.Close";
            this.lblClose.Location = new System.Drawing.Point(280, 0);
            this.lblClose.Name = "lblClose";
            this.lblClose.Size = new System.Drawing.Size(18, 19);
            this.lblClose.TabIndex = 0;
            this.lblClose.Click += new System.EventHandler(this.lblClose_Click);
            this.lblClose.MouseEnter += new System.EventHandler(this.Control_MouseEnter);
            this.lblClose.MouseLeave += new System.EventHandler(this.Control_MouseLeave);
            // 
            // panelBase
            // 
            this.panelBase.BackColor = System.Drawing.Color.DarkGray;
            this.panelBase.Borders = PELMETRABorderStyle.All;
            this.panelBase.Controls.Add(this.ctlNotifications);
            this.panelBase.Controls.Add(this.panelHeader);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new System.Windows.Forms.Padding(1);
            this.panelBase.Size = new System.Drawing.Size(300, 115);
            this.panelBase.TabIndex = 2;
            // 
            // ctlNotifications
            // 
            this.ctlNotifications.AutoScroll = true;
            this.ctlNotifications.AutoScrollMargin = new System.Drawing.Size(16, 0);
            this.ctlNotifications.BackColor = System.Drawing.Color.White;
            this.ctlNotifications.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlNotifications.Location = new System.Drawing.Point(1, 21);
            this.ctlNotifications.Name = "ctlNotifications";
            this.ctlNotifications.Size = new System.Drawing.Size(298, 93);
            this.ctlNotifications.TabIndex = 2;
            // 
            // lblProperties
            // 
            this.lblProperties.BackColor = System.Drawing.Color.Transparent;
            this.lblProperties.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblProperties.EnableMouseHighLighting = true;
            this.lblProperties.ImageKeyName = "NOTIFICATIONS.Properties";
            this.lblProperties.Location = new System.Drawing.Point(244, 0);
            this.lblProperties.Name = "lblProperties";
            this.lblProperties.Size = new System.Drawing.Size(18, 19);
            this.lblProperties.TabIndex = 6;
            this.toolTip.SetToolTip(this.lblProperties, "Konfigurieren");
            this.lblProperties.Click += new System.EventHandler(this.lblProperties_Click);
            // 
            // PELMETRAFormNotificationPopup
            // 
            this.ClientSize = new System.Drawing.Size(300, 115);
            this.Controls.Add(this.panelBase);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PELMETRAFormNotificationPopup";
            this.ShowInTaskbar = false;
            this.Text = "CALNETEC.net - Notification";
            this.TopMost = true;
            this.panelHeader.ResumeLayout(false);
            this.panelBase.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private CALNETEC.Windows.Forms.Panels.PELMETRAPanel panelHeader;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblClose;
        private CALNETEC.Windows.Forms.Labels.PELMETRAStateLabelPinned lblPin;
        private System.Windows.Forms.Label lblCaption;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblImage;
        private System.Windows.Forms.Label lblTimer;
        private System.Windows.Forms.ToolTip toolTip;
        private CALNETEC.Windows.Forms.Panels.PELMETRAPanel panelBase;
        private PELMETRANotificationListControl ctlNotifications;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblProperties;
    }

#pragma warning restore 1591

}
