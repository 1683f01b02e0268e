/*
 * Side-bar group content that pairs a tool strip of tab buttons, docked left, with a panel of page
 * controls, showing one page at a time. Each tab button carries its page control in Tag. Every way
 * of selecting a tab ends by checking a button: click, mouse-over, drag hover, Ctrl/Alt arrow keys
 * and the public select methods. The CheckedChanged handler then records _selectedTab and shows
 * only that page. In run mode the constructor loads a tab configuration through a
 * PELMETRASideBarGroupTabInfoHolder and adds a right-aligned settings tab for editing it. The
 * configuration is saved when edited and when the window handle is destroyed, and subclasses hook
 * in through the virtual OnPELMETRA methods.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.Settings;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.DropDowns;

namespace CALNETEC.Windows.Forms.SideBars 
{
  public class PELMETRASideBarGroupContentTabbedControl : CALNETEC.Windows.Forms.SideBars.PELMETRASideBarGroupContentBaseControl, IE2KSideBarGroupContentTabbedControl
  {
    /// <summary>
    /// Name of the settings tab's button; PELMETRAAddTabPage right-aligns a button with this name
    /// and keeps it after all other tab buttons, and XVisibleConfig looks the button up by it.
    /// </summary>
    public const string NAME_BUTTON_CONFIG = "tsbConfig";
    /////////////////////////////////////////////////////////////////////
    // MEMBERS 
    /////////////////////////////////////////////////////////////////////
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Settings page, created only in run mode by SetupConfigControl; it stays null at design time,
    /// which XVisibleConfig and Dispose check for.
    /// </summary>
    private PELMETRASideBarGroupTabConfigControl ctlConfig;
    protected CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStrip tsPages;
    protected System.Windows.Forms.Panel panelContents;
    protected CALNETEC.Windows.Forms.Panels.PELMETRAGradientPanel panelTop;
    protected System.Windows.Forms.Panel panelBase;
    /// <summary>
    /// Delays tab activation while something is dragged over a tab button; its Tag holds the button
    /// being hovered.
    /// </summary>
    private System.Windows.Forms.Timer timerDragDropEnter;
    /// <summary>
    /// Button whose checking last showed its page; set only in yButton_CheckedChanged, and the
    /// starting point for SelectNextTab and SelectPreviousTab.
    /// </summary>
    private ToolStripButton  _selectedTab = null;
    private PELMETRASideBarGroupTabInfoHolder _configHolder = new PELMETRASideBarGroupTabInfoHolder();
    private bool             _configAvailable = false;
    /// <summary>
    /// Milliseconds a drag must hover over a tab button before that tab is selected; copied into
    /// the timer's Interval, which rejects values below 1.
    /// </summary>
    private int              _dragOverSelectIntervall = 250;
    /// <summary>
    /// Time of the last visibility change; OnKeyUp ignores arrow-key tab switching for the first
    /// 100 ms after it.
    /// </summary>
    private DateTime         _start = DateTime.MinValue;
    /////////////////////////////////////////////////////////////////////
    // IMPLEMENT INTERFACE 
    /////////////////////////////////////////////////////////////////////
    void IE2KSideBarGroupContentTabbedControl.HandleKeyUpEvent(KeyEventArgs e)
    {
      this.OnKeyUp(e);
    }
    /////////////////////////////////////////////////////////////////////
    // PROPERTIES 
    /////////////////////////////////////////////////////////////////////
    
    [Browsable(false)]
    private PELMETRASideBarGroupTabConfig Config
    {
      get
      {
        // Null until the holder has been given a scope and path, which only the run-mode
        // constructor does.
        return _configHolder.Config;
      }
    }
    [Browsable(false)]
    public PELMETRASettingsHolder    PELMETRASettings
    {
      get
      {
        return _configHolder.PELMETRASettings;
      }
    }
    /// <summary>
    /// Called from the constructor just before stored settings are read, so overrides run before a
    /// derived class's own constructor body has run.
    /// </summary>
    protected virtual void OnPELMETRARegisterObjectsBeforeRestoreSettings()
    {
    }
    protected virtual void OnPELMETRAAfterRestoreSettings()
    {
    }
    protected void PELMETRASaveConfigAndSettings()
    {
      _configHolder.WriteToSettingsStore();
    }
    
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public string PELMETRACurrentTabPage
    {
      get
      {
        // Empty string until a tab has been selected.
        if(_selectedTab != null)
          return _selectedTab.Name;
        else
          return "";
      }
    }
    [Category("PELMETRASideBarGroupTabControl")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)] 
    [DefaultValue(250)]
    public int DragOverSelectIntervall
    {
      get { return _dragOverSelectIntervall; }
      set { _dragOverSelectIntervall = value; }
    }
    [Category("PELMETRASideBarGroupTabControl")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)] 
    [DefaultValue(false)]
    public bool ConfigAvailable
    {
      get {	return _configAvailable; }
      set
      {
        _configAvailable = value;
        // Outside run mode only the flag is stored, since no settings page exists to show or hide.
        if(CALNETEC.Common.CALNETECRunMode.Active)
          this.XVisibleConfig();
      }
    }
    private void XVisibleConfig()
    {
      // Control properties must be changed on the thread that owns the handle, so a call from
      // another thread re-enters through Invoke and returns.
      if(this.InvokeRequired)
      {
        this.Invoke(new MethodInvoker(this.XVisibleConfig));
        return;
      }

      // With the settings tab available, the settings page and its button are shown and the top
      // panel hidden, otherwise the reverse; nothing happens before SetupConfigControl has run.
      if(this.ctlConfig != null)
      {
        this.ctlConfig.Visible = this._configAvailable;
        this.panelTop.Visible = !this._configAvailable;
        this.tsPages[NAME_BUTTON_CONFIG].Visible = this._configAvailable;
      }
    }
    protected virtual void OnPELMETRASetInfoNodeScopeAndPath(out PELMETRAInfoScopeType yScopeTyp, out string yObjectKeyPath)
    {
      yScopeTyp     = PELMETRAInfoScopeType.UserPrivate;
      yObjectKeyPath   = "";
    }
    public    void    PELMETRARefreshCurrentTabPage()
    { 
      // Re-selects the current tab by name, going through the same uncheck-and-check path as a
      // click.
      if(_selectedTab != null)
        this.PELMETRASetTabPagedSelected(_selectedTab.Name);
    }
    protected virtual void OnPELMETRASelectedTabPageChanged(PELMETRAMultiTabPageEventArgs e)
    {
    }
    protected virtual void OnPELMETRAMultiConfigApplied(EventArgs e)
    {
    }
    /////////////////////////////////////////////////////////////////////
    // OVERRIDE 
    /////////////////////////////////////////////////////////////////////
    public override void BeginInit()
    {
    }
    public override void EndInit()
    {
        // Applies ConfigAvailable once component initialisation is complete.
        this.XVisibleConfig();
    }
    public PELMETRASideBarGroupContentTabbedControl()
    {
      InitializeComponent();
      // Order matters: scope and path must reach the holder before it reads the store, subclasses
      // register their objects before the read, and the settings page reads the configuration only
      // after it has been restored.
      if(CALNETEC.Common.CALNETECRunMode.Active)
      {
        PELMETRAInfoScopeType yScope;
        string           yObjectKeyPath;
        this.OnPELMETRASetInfoNodeScopeAndPath(out yScope, out yObjectKeyPath);
        _configHolder.SetInfoNodeScopeAndPath(yScope, yObjectKeyPath);

        this.OnPELMETRARegisterObjectsBeforeRestoreSettings();
        _configHolder.ReadFromSettingsStore();
        this.OnPELMETRAAfterRestoreSettings();

        this.SetupConfigControl();
        ctlConfig.ReadConfiguration(_configHolder.Config);
        // The settings tab is added first so that tabs added later are inserted in front of it;
        // selecting it makes it the initial _selectedTab.
        this.PELMETRAAddTabPage(NAME_BUTTON_CONFIG, "Einstellungen", PELMETRAImageNames.COMMON.Properties,"Einstellungen bearbeiten", ctlConfig);
        this.PELMETRASetTabPagedSelected(NAME_BUTTON_CONFIG);
      }
    }
    private void SetupConfigControl()
    {
      try
      {
        this.SuspendLayout();
        this.ctlConfig = new PELMETRASideBarGroupTabConfigControl();
        this.ctlConfig.Dock = System.Windows.Forms.DockStyle.Fill;
        this.ctlConfig.Location = new System.Drawing.Point(0, 0);
        this.ctlConfig.Name = "ctlConfig";
        this.ctlConfig.Padding = new System.Windows.Forms.Padding(2);
        this.ctlConfig.Size = new System.Drawing.Size(379, 160);
        this.ctlConfig.TabIndex = 2;
        this.ctlConfig.Visible = false;
        // Edits in the settings page are written into the configuration and saved at once by
        // ctlConfig_ChangedNotification.
        this.ctlConfig.ChangedNotification += new System.EventHandler(this.ctlConfig_ChangedNotification);

        this.panelContents.Controls.Add(this.ctlConfig);
        this.panelContents.Controls.SetChildIndex(this.ctlConfig, 100);
      }
      finally
      {
        this.ResumeLayout();
      }
    }
    protected override void Dispose(bool disposing)
    {
      if(disposing && components != null)
      {
        components.Dispose();
      }
      // The settings page is unhooked before disposal and the field cleared, so a repeated Dispose
      // call skips this block.
      if(this.ctlConfig != null)
      {
        this.ctlConfig.ChangedNotification -= new System.EventHandler(this.ctlConfig_ChangedNotification);
        this.ctlConfig.Dispose();
        this.ctlConfig = null;
      }

      base.Dispose(disposing);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      if(CALNETEC.Common.CALNETECRunMode.Active)
      {
        // The stored single-click and hover options are pushed into each multi drop-down page only
        // when the settings tab is available; subclasses are then told through
        // OnPELMETRAMultiConfigApplied.
        if(this.ConfigAvailable)
        {
          if(this.Config != null)
          {
            foreach(Control yItem in this.panelContents.Controls)
            {
              IE2KMultiDropDownListControl yMulti = yItem as IE2KMultiDropDownListControl;
              if(yMulti != null)
              {
                yMulti.SelectWithSingleClick = this.Config.SelectWithSingleClick;
                yMulti.HoverSelection        = this.Config.HoverSelection;
              }
            }
            this.OnPELMETRAMultiConfigApplied(EventArgs.Empty);
          }
        }

      }
    }

    protected override void OnHandleDestroyed(EventArgs e)
    {
      base.OnHandleDestroyed(e);
      // Settings are saved whenever the window handle goes away, which happens on disposal and
      // also when the handle is re-created.
      if(CALNETEC.Common.CALNETECRunMode.Active)
        this.PELMETRASaveConfigAndSettings();
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);

      // Stamps the time so that a key release arriving right after the control appears does not
      // switch tabs.
      _start = DateTime.Now;
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
      base.OnKeyUp (e);

      // Ctrl or Alt with Down/Right moves to the next tab and with Up/Left to the previous one,
      // only while focus is inside this control; example: shown at t = 0, a Ctrl+Down released at
      // 80 ms is ignored, one at 150 ms switches tabs.
      if(base.ContainsFocus)
      {
        if(e.Control || e.Alt)
        {
          if(e.KeyCode == Keys.Down || e.KeyCode == Keys.Right)
          {
            if(DateTime.Now.Subtract(_start).TotalMilliseconds > 100)
            this.SelectNextTab();
          }
          else if(e.KeyCode == Keys.Up || e.KeyCode == Keys.Left)
          {
            if(DateTime.Now.Subtract(_start).TotalMilliseconds > 100)
            this.SelectPreviousTab();
          }
        }
      }
    }

    /////////////////////////////////////////////////////////////////////
    // PUBLIC + PROTECTED 
    /////////////////////////////////////////////////////////////////////

    public void PELMETRASetTabPagedSelected(string yName)
    {
      // Only a button carrying a page control in Tag is selected; unknown names and buttons
      // without a page are ignored.
      ToolStripButton yButton = this.tsPages[yName] as ToolStripButton;
      if(yButton != null)
      {
        Control yControl = yButton.Tag as Control;
        if(yControl != null)
        {
          this.tsPages.UnCheckAllItems();
          // Checking the button raises CheckedChanged when its state changes, and that handler
          // shows the page.
          yButton.Checked = true;
        }
      }
    }

    public void PELMETRASetTabPagedSelected(Control yControl)
    {
      if(yControl != null)
      {
        // Finds the button whose Tag is this control; a control not attached to any tab is
        // ignored.
        ToolStripButton yButton = this.GetButtonByControl(yControl);
        if(yButton != null)
        {
          Control yTag = yButton.Tag as Control;
          if(yTag != null)
          {
            this.tsPages.UnCheckAllItems();
            yButton.Checked = true;
          }
        }
      }
    }
    private void SetTabPagedSelected(Control yControl)
    {
      // Makes exactly the given page visible among panelContents' children, and shows the top
      // panel for every page except the settings page.
      foreach(Control yControlItem in this.panelContents.Controls)
      {
        yControlItem.Visible = (yControlItem == yControl);
      }
      panelTop.Visible = (yControl != this.ctlConfig);

      this.Invalidate();
    }
    private ToolStripButton GetButtonByControl(Control yControl)
    {
      // Returns the first button whose Tag is the same object as yControl, or null.
      ToolStripButton yButton = null;
      foreach(ToolStripItem yItemx in tsPages.Items)
      {
        ToolStripButton yItem = yItemx as ToolStripButton;
        if(yItem != null && yItem.Tag == yControl)
        {
          yButton = yItem;
          break;
        }
      }
      return yButton;
    }
    protected void SelectNextTab()
    {
      if( this._selectedTab != null )
      {
        // Walks forward with wrap-around, skipping items that are not buttons or not Available;
        // yTries caps the walk at Items.Count steps. Example: items [A, separator, B, Settings], B
        // selected, Settings hidden: the walk visits Settings, then wraps to A and stops. If only
        // B is available, the fourth step returns to B and re-checks it.
        int id = tsPages.Items.IndexOf(_selectedTab);
        int yTries = 0;
        do
        {
          if( ++yTries > tsPages.Items.Count )
            return;
          id++;
          if( id == tsPages.Items.Count ) 
            id = 0;
        } while( !(tsPages.Items[id] is ToolStripButton) || !tsPages.Items[id].Available);

        tsPages.UnCheckAllItems();
        ((ToolStripButton)tsPages.Items[id]).Checked = true;
      }

    }
    protected void SelectPreviousTab()
    {
      if( this._selectedTab != null )
      {
        // Mirror of SelectNextTab walking backwards; stepping below 0 wraps to the last item, e.g.
        // from A at index 0 to Settings at index 3.
        int id = tsPages.Items.IndexOf(_selectedTab);
        int yTries = 0;
        do
        {
          if( ++yTries > tsPages.Items.Count )
            return;
          id--;
          if( id < 0 ) 
            id = tsPages.Items.Count-1;
        } while( !(tsPages.Items[id] is ToolStripButton) || !tsPages.Items[id].Available);

        tsPages.UnCheckAllItems();
        ((ToolStripButton)tsPages.Items[id]).Checked = true;
      }
    }
    public PELMETRAToolStripButton PELMETRAAddTabPage(
        string yName
      , string yText
      , string yImageKeyName
      , string yToolTip
      , Control yControl)
    {
      // Builds an image-only tab button with yText and yToolTip as its text and tooltip; adding it
      // to tsPages fires ItemAdded, which wires its event handlers.
      PELMETRAToolStripButton ButtonTab = new PELMETRAToolStripButton();

      ButtonTab.Name = yName;
      ButtonTab.Text = yText;
      ButtonTab.ToolTipText = yToolTip;

      ButtonTab.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;

      if(yName == NAME_BUTTON_CONFIG)
        ButtonTab.Alignment = ToolStripItemAlignment.Right;
      else
        ButtonTab.Alignment = ToolStripItemAlignment.Left;

      // The image is looked up only for a non-empty key and when image stores are registered;
      // otherwise the button has no image.
      if( yImageKeyName != "" && ImageListStatifier.HasRegisteredImageListStores)
      {
        ButtonTab.Image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
      }

      ButtonTab.Tag = yControl;

      // The settings button is appended and other buttons go in front of it, so with [A, Settings]
      // a new tab B gives [A, B, Settings]; without a settings button, tabs are simply appended.
      if(yName == NAME_BUTTON_CONFIG)
        tsPages.Items.Add(ButtonTab);
      else
      {
        int yConfigIndex = tsPages.Items.IndexOfKey(NAME_BUTTON_CONFIG);
        if(yConfigIndex < 0)
          tsPages.Items.Add(ButtonTab);
        else
          tsPages.Items.Insert(yConfigIndex, ButtonTab);
      }

      // The page is docked to fill and stays visible until the next selection hides every page but
      // the chosen one; with a null control the button has no page, and checking it changes
      // nothing.
      if(yControl != null)
      {
        yControl.Dock = DockStyle.Fill;
        panelContents.Controls.Add(yControl);
      }

      return ButtonTab;
    }
  

    private void tsPages_ItemAdded(object sender, ToolStripItemEventArgs e)
    {
      PELMETRAToolStripButton yButton = e.Item as PELMETRAToolStripButton;
      if(yButton != null)
      {
        // Handlers are attached here on ItemAdded and not in PELMETRAAddTabPage, so
        // PELMETRAToolStripButtons added to tsPages by any route get them.
        yButton.AllowDrop = true;

        yButton.MouseEnter       += new EventHandler(yButton_MouseEnter);
        yButton.MouseLeave       += new EventHandler(yButton_MouseLeave);
        yButton.Click            += new EventHandler(yButton_Click);
        yButton.CheckedChanged   += new EventHandler(yButton_CheckedChanged);

        yButton.DragEnter += new DragEventHandler(yButton_DragEnter);
        yButton.DragOver  += new DragEventHandler(yButton_DragOver);
        yButton.DragLeave += new EventHandler(yButton_DragLeave);
      }
    }

    private void tsPages_ItemRemoved(object sender, ToolStripItemEventArgs e)
    {
      // Detaches the same handlers and clears Tag, so the button no longer maps to a page; the
      // page control itself stays in panelContents.
      PELMETRAToolStripButton yButton = e.Item as PELMETRAToolStripButton;
      if(yButton != null)
      {
        yButton.MouseEnter       -= new EventHandler(yButton_MouseEnter);
        yButton.MouseLeave       -= new EventHandler(yButton_MouseLeave);
        yButton.Click            -= new EventHandler(yButton_Click);
        yButton.CheckedChanged   -= new EventHandler(yButton_CheckedChanged);

        yButton.DragEnter -= new DragEventHandler(yButton_DragEnter);
        yButton.DragOver  -= new DragEventHandler(yButton_DragOver);
        yButton.DragLeave -= new EventHandler(yButton_DragLeave);
        
        yButton.Tag = null;
      }
    }

    private void yButton_Click(object sender, EventArgs e)
    {
      PELMETRAToolStripButton yButton = sender as PELMETRAToolStripButton;
      if(yButton != null)
      {
        this.tsPages.UnCheckAllItems();
        yButton.Checked = true;
      }
    }
    private void yButton_MouseLeave(object sender, EventArgs e)
    {
    }
    private void yButton_MouseEnter(object sender, EventArgs e)
    {
      // Hover selection applies only when the configuration enables it and no mouse button is
      // held, so pressing or dragging across buttons does not switch tabs; drags use the timer
      // instead.
      if(this.Config != null && this.Config.ActivateTabsWithMouseOver)
      {
        if(Control.MouseButtons == 0)
        {
          PELMETRAToolStripButton yButton = sender as PELMETRAToolStripButton;
          if(yButton != null)
          {
            this.tsPages.UnCheckAllItems();
            yButton.Checked = true;


          }
        }
      }
    }

    private void yButton_CheckedChanged(object sender, EventArgs e)
    {
      PELMETRAToolStripButton yButton = sender as PELMETRAToolStripButton;
      if(yButton != null)
      {
        // Only the change to checked acts, and only for buttons carrying a page; _selectedTab is
        // updated before the page is shown and before subclasses are notified.
        if(yButton.Checked)
        {
          Control yControl = yButton.Tag as Control;
          if(yControl != null)
          {
            _selectedTab = yButton;
            this.SetTabPagedSelected(yControl);
            this.OnPELMETRASelectedTabPageChanged(new PELMETRAMultiTabPageEventArgs(yButton));
          }
        }
      }

    }
    private void yButton_DragEnter(object sender, DragEventArgs e)
    {
      PELMETRAToolStripButton yButton = sender as PELMETRAToolStripButton;
      if(yButton != null)
      {
        // Accepts the drag as Copy and restarts the hover timer for this button; leaving before
        // the interval elapses stops it. With the default 250 ms, a drag held over a tab for 300
        // ms selects that tab.
        e.Effect = DragDropEffects.Copy;
        timerDragDropEnter.Interval = this.DragOverSelectIntervall;
        timerDragDropEnter.Tag      = yButton;
        timerDragDropEnter.Start();
      }
    }

    private void yButton_DragOver(object sender, DragEventArgs e)
    {
      // Keeps the Copy effect while the drag moves over the button.
      if(sender is PELMETRAToolStripButton)
        e.Effect = DragDropEffects.Copy;
    }

    private void yButton_DragLeave(object sender, EventArgs e)
    {
      timerDragDropEnter.Tag = null;
      timerDragDropEnter.Stop();
    }

    private void timerDragDropEnter_Tick(object sender, EventArgs e)
    {
      PELMETRAToolStripButton yButton = timerDragDropEnter.Tag as PELMETRAToolStripButton;
      // The timer is stopped and cleared before selecting, so one hover selects the tab only once.
      this.timerDragDropEnter.Stop();
      this.timerDragDropEnter.Tag = null;
      if(yButton != null)
      {
        this.tsPages.UnCheckAllItems();
        yButton.Checked = true;
      }
    }
    private void ctlConfig_ChangedNotification(object sender, EventArgs e)
    {
      // Copies the edited values into the shared configuration and saves it immediately. Then, as
      // in OnLoad but without notifying subclasses, it applies the single-click and hover options
      // to every multi drop-down page.
      this.ctlConfig.WriteConfiguration(this._configHolder.Config);
      this._configHolder.WriteToSettingsStore();

      foreach(Control yItem in this.panelContents.Controls)
      {
        IE2KMultiDropDownListControl yMulti = yItem as IE2KMultiDropDownListControl;
        if(yMulti != null)
        {
          yMulti.SelectWithSingleClick = this.Config.SelectWithSingleClick;
          yMulti.HoverSelection        = this.Config.HoverSelection;
        }
      }
    }
    /////////////////////////////////////////////////////////////////////
    // HELPERS 
    /////////////////////////////////////////////////////////////////////
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.tsPages = new CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStrip();
      this.panelContents = new System.Windows.Forms.Panel();
      this.panelTop = new CALNETEC.Windows.Forms.Panels.PELMETRAGradientPanel();
      this.panelBase = new System.Windows.Forms.Panel();
      this.timerDragDropEnter = new System.Windows.Forms.Timer(this.components);
      this.panelBase.SuspendLayout();
      this.SuspendLayout();
      // 
      // tsPages
      // 
      this.tsPages.Dock = System.Windows.Forms.DockStyle.Left;
      this.tsPages.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.tsPages.Location = new System.Drawing.Point(0, 0);
      this.tsPages.Name = "tsPages";
      this.tsPages.Padding = new System.Windows.Forms.Padding(1, 0, 1, 0);
      this.tsPages.Size = new System.Drawing.Size(27, 274);
      this.tsPages.TabIndex = 9;
      this.tsPages.ItemAdded += new System.Windows.Forms.ToolStripItemEventHandler(this.tsPages_ItemAdded);
      this.tsPages.ItemRemoved += new System.Windows.Forms.ToolStripItemEventHandler(this.tsPages_ItemRemoved);
      // 
      // panelContents
      // 
      this.panelContents.BackColor = System.Drawing.SystemColors.Window;
      this.panelContents.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelContents.Location = new System.Drawing.Point(27, 26);
      this.panelContents.Name = "panelContents";
      this.panelContents.Size = new System.Drawing.Size(244, 248);
      this.panelContents.TabIndex = 6;
      // 
      // panelTop
      // 
      this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelTop.GradientDirection = CALNETEC.Windows.Forms.PELMETRAGradientDirection.Horizontal;
      this.panelTop.Location = new System.Drawing.Point(27, 0);
      this.panelTop.Name = "panelTop";
      this.panelTop.Padding = new System.Windows.Forms.Padding(2);
      this.panelTop.Size = new System.Drawing.Size(244, 26);
      this.panelTop.TabIndex = 4;
      // 
      // panelBase
      // 
      this.panelBase.Controls.Add(this.panelContents);
      this.panelBase.Controls.Add(this.panelTop);
      this.panelBase.Controls.Add(this.tsPages);
      this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelBase.Location = new System.Drawing.Point(0, 0);
      this.panelBase.Name = "panelBase";
      this.panelBase.Size = new System.Drawing.Size(271, 274);
      this.panelBase.TabIndex = 10;
      // 
      // timerDragDropEnter
      // 
      this.timerDragDropEnter.Interval = 250;
      this.timerDragDropEnter.Tick += new System.EventHandler(this.timerDragDropEnter_Tick);
      // 
      // PELMETRASideBarGroupTabControl
      // 
      this.Controls.Add(this.panelBase);
      this.Name = "PELMETRASideBarGroupTabControl";
      this.Size = new System.Drawing.Size(271, 274);
      this.panelBase.ResumeLayout(false);
      this.panelBase.PerformLayout();
      this.ResumeLayout(false);

    }

  }
}
