namespace CALNETEC.Windows.Forms.TabbedMDI
{
    partial class TabbedMDITabGroupControl
    {
        private System.ComponentModel.IContainer components = null;

        #region Vom Komponenten-Designer generierter Code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblTabsScrollRight = new System.Windows.Forms.Label();
            this.lblTabsScrollLeft = new System.Windows.Forms.Label();
            this.lblTabsListeMenu = new System.Windows.Forms.Label();
            this.MDITabsFlowLayoutPanel = new System.Windows.Forms.Panel();
            this.MDITabsFlowLayout = new TabbedMDITabFlowlayoutControl();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.popupMenuController = new CALNETEC.Windows.Forms.XPPopupMenus.XPPopupMenuController(this.components);
            this.imageListStatifier = new ImageListStatifier(this.components);
            this.MDITabsFlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTabsScrollRight
            // 
            this.lblTabsScrollRight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTabsScrollRight.BackColor = System.Drawing.Color.Transparent;
            this.lblTabsScrollRight.ImageIndex = 0;
            this.lblTabsScrollRight.Location = new System.Drawing.Point(697, 6);
            this.lblTabsScrollRight.Name = "lblTabsScrollRight";
            this.lblTabsScrollRight.Size = new System.Drawing.Size(16, 16);
            this.lblTabsScrollRight.TabIndex = 9;
            this.toolTip.SetToolTip(this.lblTabsScrollRight, "zum nächsten Fenster(Strg-Tab)");
            this.lblTabsScrollRight.MouseLeave += new System.EventHandler(this.lblTabsScrollRight_MouseLeave);
            this.lblTabsScrollRight.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblTabsScrollRight_MouseUp);
            this.lblTabsScrollRight.MouseEnter += new System.EventHandler(this.lblTabsScrollRight_MouseEnter);
            // 
            // lblTabsScrollLeft
            // 
            this.lblTabsScrollLeft.AllowDrop = true;
            this.lblTabsScrollLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTabsScrollLeft.BackColor = System.Drawing.Color.Transparent;
            this.lblTabsScrollLeft.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTabsScrollLeft.ImageIndex = 1;
            this.lblTabsScrollLeft.Location = new System.Drawing.Point(679, 6);
            this.lblTabsScrollLeft.Name = "lblTabsScrollLeft";
            this.lblTabsScrollLeft.Size = new System.Drawing.Size(16, 16);
            this.lblTabsScrollLeft.TabIndex = 8;
            this.toolTip.SetToolTip(this.lblTabsScrollLeft, "zum vorigen Fenster(Strg+Shift-Tab)");
            this.lblTabsScrollLeft.MouseLeave += new System.EventHandler(this.lblTabsScrollLeft_MouseLeave);
            this.lblTabsScrollLeft.DragOver += new System.Windows.Forms.DragEventHandler(this.lblTabsScrollLeft_DragOver);
            this.lblTabsScrollLeft.DragLeave += new System.EventHandler(this.lblTabsScrollLeft_DragLeave);
            this.lblTabsScrollLeft.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblTabsScrollLeft_MouseUp);
            this.lblTabsScrollLeft.MouseEnter += new System.EventHandler(this.lblTabsScrollLeft_MouseEnter);
            // 
            // lblTabsListeMenu
            // 
            this.lblTabsListeMenu.AllowDrop = true;
            this.lblTabsListeMenu.BackColor = System.Drawing.Color.Transparent;
            this.lblTabsListeMenu.ImageIndex = 2;
            this.lblTabsListeMenu.Location = new System.Drawing.Point(2, 7);
            this.lblTabsListeMenu.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.lblTabsListeMenu.Name = "lblTabsListeMenu";
            this.lblTabsListeMenu.Size = new System.Drawing.Size(16, 16);
            this.lblTabsListeMenu.TabIndex = 7;
            this.lblTabsListeMenu.MouseLeave += new System.EventHandler(this.lblTabsListeMenu_MouseLeave);
            this.lblTabsListeMenu.DragOver += new System.Windows.Forms.DragEventHandler(this.lblTabsListeMenu_DragOver);
            this.lblTabsListeMenu.Click += new System.EventHandler(this.lblTabsListeMenu_Click);
            this.lblTabsListeMenu.DragLeave += new System.EventHandler(this.lblTabsListeMenu_DragLeave);
            this.lblTabsListeMenu.MouseEnter += new System.EventHandler(this.lblTabsListeMenu_MouseEnter);
            // 
            // MDITabsFlowLayoutPanel
            // 
            this.MDITabsFlowLayoutPanel.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.MDITabsFlowLayoutPanel.Controls.Add(this.lblTabsListeMenu);
            this.MDITabsFlowLayoutPanel.Controls.Add(this.lblTabsScrollLeft);
            this.MDITabsFlowLayoutPanel.Controls.Add(this.lblTabsScrollRight);
            this.MDITabsFlowLayoutPanel.Controls.Add(this.MDITabsFlowLayout);
            this.MDITabsFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.MDITabsFlowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.MDITabsFlowLayoutPanel.Name = "MDITabsFlowLayoutPanel";
            this.MDITabsFlowLayoutPanel.Padding = new System.Windows.Forms.Padding(20, 0, 36, 0);
            this.MDITabsFlowLayoutPanel.Size = new System.Drawing.Size(714, 24);
            this.MDITabsFlowLayoutPanel.TabIndex = 7;
            this.MDITabsFlowLayoutPanel.MouseLeave += new System.EventHandler(this.panelMDIFlowLayout_MouseLeave);
            // 
            // MDITabsFlowLayout
            // 
            this.MDITabsFlowLayout.AllowDrop = true;
            this.MDITabsFlowLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MDITabsFlowLayout.InActiveItemForeColor = System.Drawing.SystemColors.ControlText;
            this.MDITabsFlowLayout.Location = new System.Drawing.Point(20, 0);
            this.MDITabsFlowLayout.Name = "MDITabsFlowLayout";
            this.MDITabsFlowLayout.Size = new System.Drawing.Size(658, 24);
            this.MDITabsFlowLayout.TabIndex = 6;
            this.MDITabsFlowLayout.WrapContents = false;
            this.MDITabsFlowLayout.FlowLayoutItem_Clicked += new CALNETEC.Windows.Forms.FlowLayout.FlowLayoutItemEventHandler(this.MDITabsFlowLayout_FlowLayoutItem_Clicked);
            this.MDITabsFlowLayout.Click += new System.EventHandler(this.MDITabsFlowLayout_Click);
            this.MDITabsFlowLayout.FlowLayoutItem_CloseClicked += new CALNETEC.Windows.Forms.FlowLayout.FlowLayoutItemEventHandler(this.MDITabsFlowLayout_FlowLayoutItem_CloseClicked);
            this.MDITabsFlowLayout.FlowLayoutItem_Selected += new CALNETEC.Windows.Forms.FlowLayout.FlowLayoutItemEventHandler(this.MDITabsFlowLayout_FlowLayoutItem_Selected);
            this.MDITabsFlowLayout.MouseEnter += new System.EventHandler(this.MDITabsFlowLayout_MouseEnter);
            // 
            // imageListStatifier
            // 
            this.imageListStatifier.Lookup = null;
            // 
            // TabbedMDITabGroupControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MDITabsFlowLayoutPanel);
            this.Name = "TabbedMDITabGroupControl";
            this.Size = new System.Drawing.Size(714, 24);
            this.MDITabsFlowLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private CALNETEC.Windows.Forms.XPPopupMenus.XPPopupMenuController popupMenuController;
        private ImageListStatifier imageListStatifier;
        private System.Windows.Forms.Panel MDITabsFlowLayoutPanel;
        private System.Windows.Forms.Label lblTabsScrollRight;
        private System.Windows.Forms.Label lblTabsScrollLeft;
        private TabbedMDITabFlowlayoutControl MDITabsFlowLayout;
        private System.Windows.Forms.Label lblTabsListeMenu;
        private System.Windows.Forms.ToolTip toolTip;
    }
}
