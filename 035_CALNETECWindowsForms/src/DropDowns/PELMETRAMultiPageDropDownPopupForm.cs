/*
 * Implements a resizable drop-down popup that shows one of several pages in its content panel,
 * each picked through a button on a vertical tool strip, plus a settings page whose options are
 * read from and written to a settings store. PELMETRASetTabPage links each button to its content
 * control through the button's Tag. Clicking, hovering or key navigation checks a button, and the
 * CheckedChanged handler then shows only that button's control and raises a selection hook. When
 * CALNETECRunMode.Active is set, the constructor resolves the settings scope, reads the stored
 * options, builds the settings page and selects it; OnLoad applies the options and saved size, and
 * OnClosed writes them back. The options live in PELMETRAMultiPageDropDownConfig, registered under
 * "DropDownConfig" in the settings holder that PELMETRAMultiDropDownConfigInfoHolder wraps.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Settings;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.Panels;

namespace CALNETEC.Windows.Forms.DropDowns {
  /// <summary>
  /// Diese Klasse implementiert das DropDownPopupForm für die Anzeige mehrerer Seiten.
  /// </summary>
  public class PELMETRAMultiPageDropDownPopupForm : PELMETRADropDownPopupFormBase, ISupportInitialize {
    #region Konstanten

    /// <summary>
    /// Name of the settings page button. PELMETRASetTabPage right-aligns the button with this name
    /// and inserts every other page in front of it, so it stays last in the strip.
    /// </summary>
    public const string NAME_BUTTON_CONFIG = "tsbConfig";

    #endregion 

    #region Felder

    /// <summary>
    /// Created here, but its inner settings holder only exists after SetInfoNodeScopeAndPath runs
    /// in ConstructorIntern, so Config is null until then.
    /// </summary>
    private PELMETRAMultiDropDownConfigInfoHolder _configHolder = new PELMETRAMultiDropDownConfigInfoHolder();

    /// <summary>
    /// Assigned only in yButton_CheckedChanged. SelectNextTab and SelectPreviousTab do nothing
    /// while it is null.
    /// </summary>
    private ToolStripButton _selectedTab; 
    private bool _configAvailable;

    /// <summary>
    /// Time of the last visibility change. OnKeyUp compares against it to ignore tab navigation
    /// keys in the first 100 ms.
    /// </summary>
    private DateTime _start = DateTime.MinValue;

    // Wir erlauben die Größenänderung durch
    // den Anwender.
    private bool _inresizeSpot;
    /// <summary>
    /// True between a mouse-down inside the bottom-right resize corner and the next mouse-up;
    /// OnPaint skips the border while it is set.
    /// </summary>
    private bool _inresizing;
    /// <summary>
    /// Mouse position from the previous resize step; each OnMouseMove grows the form by the
    /// difference from this point.
    /// </summary>
    private Point _lastPosition = Point.Empty;

    #endregion 

    #region Konstruktoren

    /// <summary>
    /// Runtime constructor: the designer parts are built first, because ConstructorIntern adds
    /// controls to panelContents and tsPages.
    /// </summary>
    public PELMETRAMultiPageDropDownPopupForm(IE2KDropDownBase ySourceControl) : base(ySourceControl) {
      InitializeComponent();

      ConstructorIntern();
    }

    // Wird nur vom VSDesigner benötigt.
    protected PELMETRAMultiPageDropDownPopupForm() {
      // Skips ConstructorIntern, so no settings are read and no settings page is added.
      InitializeComponent();      
    }

    #endregion 

    #region Eigenschaften

    [Browsable(false)]
    private PELMETRAMultiPageDropDownConfig PELMETRAConfig {
      get {
        // Null until the settings holder has been created; callers such as OnLoad and
        // yButton_MouseEnter check for that.
        return _configHolder.Config;
      }
    }

    [Browsable(false)]
    public PELMETRASettingsHolder PELMETRASettings {
      get {
        return _configHolder.PELMETRASettings; 
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected PELMETRAToolStrip PELMETRATabPages {
      get {
        return tsPages;
      }
    }    

    [Category("PELMETRAMultiDropDownPopupForm")]
    [Browsable(true)]
    [DefaultValue(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public bool PELMETRAConfigAvailable {
      get {
        return _configAvailable;
      }
      set {
        // The value is always stored, but it only reaches the controls in run mode; EndInit
        // applies it again after designer initialization.
        _configAvailable = value;
        if (CALNETECRunMode.Active) {
          XVisibleConfig();
        }
      }
    }

    private void XVisibleConfig() {
      // Re-enters itself on the UI thread, so the visibility changes below always run on the
      // thread that owns the controls.
      if (InvokeRequired) {
        Invoke(new MethodInvoker(XVisibleConfig));
      } else {
        // ctlConfig only exists after SetupConfigControl, so with the designer constructor this
        // does nothing. When enabled, the settings control and the settings button are shown and
        // panelTop is hidden.
        if (ctlConfig != null) {
          ctlConfig.Visible = _configAvailable;
          panelTop.Visible = !_configAvailable;
          tsPages[NAME_BUTTON_CONFIG].Visible = _configAvailable;
        }
      }
    }
    #endregion

    #region Initialisierung

    protected virtual void OnPELMETRARegisterObjectsBeforeRestoreSettings() {
    }

    /// <summary>
    /// Override to choose where the options are stored. ConstructorIntern passes the result to the
    /// settings holder before anything is read.
    /// </summary>
    protected virtual void OnPELMETRASetInfoNodeScopeAndPath(out PELMETRAInfoScopeType yScopeTyp, out string yObjectKeyPath) {      
			yScopeTyp = PELMETRAInfoScopeType.UserPrivate;
			yObjectKeyPath = ""; 
    }

    #endregion 

    #region Methoden

    /// <summary>
    /// Hook raised from yButton_CheckedChanged after the newly checked page has been made visible.
    /// </summary>
    protected virtual void OnPELMETRASelectedTabPageChanged(PELMETRAMultiTabPageEventArgs e) {
    }

    /// <summary>
    /// Hook raised at the end of OnLoad, after list behavior and size have been taken from the
    /// stored options.
    /// </summary>
    protected virtual void OnPELMETRAMultiConfigApplied(EventArgs e) {
    }    

    // Lokaler Konstruktor 
    private void ConstructorIntern() {

        // Wenn der User Einstellungen vorgenommen hat, 
        // nehmen wir die gespeicherten Einstellungen ins Abschlußformular mit hinein.

      if (CALNETECRunMode.Active) {
        PELMETRAInfoScopeType yScopeType;
        string ObjectKeyPath;
        // The order matters: scope and path must be set before the holder exists, and subclass
        // objects must be registered before ReadFromSettingsStore so the read fills them too.
        OnPELMETRASetInfoNodeScopeAndPath(out yScopeType, out ObjectKeyPath);        
        _configHolder.SetInfoNodeScopeAndPath(yScopeType, ObjectKeyPath);
        OnPELMETRARegisterObjectsBeforeRestoreSettings();        
        _configHolder.ReadFromSettingsStore();

        SetupConfigControl();
        // The settings control is filled from the options just read. Selecting its tab right after
        // makes it the first visible page.
        ctlConfig.ReadConfiguration(_configHolder.Config);

        PELMETRASetTabPage(NAME_BUTTON_CONFIG, "Einstellungen", PELMETRAImageNames.COMMON.Properties, "Einstellungen bearbeiten", ctlConfig);
        PELMETRASetTabPagedSelected(NAME_BUTTON_CONFIG);
      }
    }

    private void SetupConfigControl() {

      try {
        SuspendLayout();

        // Built here rather than in InitializeComponent. It starts hidden and subscribes to
        // ChangedNotification so edits are stored at once.
        ctlConfig = new PELMETRAMultiPageDropDownConfigControl();
        ctlConfig.Dock = DockStyle.Fill;
        ctlConfig.Location = new System.Drawing.Point(0, 0);
        ctlConfig.Name = "ctlConfig";
        ctlConfig.Padding = new System.Windows.Forms.Padding(2);
        ctlConfig.Size = new System.Drawing.Size(379, 160);
        ctlConfig.TabIndex = 2;
        ctlConfig.Visible = false;
        ctlConfig.ChangedNotification += new EventHandler(ctlConfig_ChangedNotification);
        panelContents.Controls.Add(ctlConfig);
        panelContents.Controls.SetChildIndex(ctlConfig, 100);

      } finally {
        ResumeLayout();
      }
    }

    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);

      // Applied only to direct children of panelContents that implement
      // IE2KMultiDropDownListControl. The saved size overrides the designer size only when
      // SaveDropDownSize is on.
      if (CALNETECRunMode.Active && PELMETRAConfigAvailable && PELMETRAConfig != null) {
        foreach(Control yConrol in panelContents.Controls) {
          IE2KMultiDropDownListControl yList = yConrol as IE2KMultiDropDownListControl;
          if (yList != null) {
            yList.SelectWithSingleClick = PELMETRAConfig.SelectWithSingleClick;            
            yList.HoverSelection = PELMETRAConfig.HoverSelection;
          }
        }
        if (PELMETRAConfig.SaveDropDownSize) {
          Width = PELMETRAConfig.DropDownWidth;
          Height = PELMETRAConfig.DropDownHeight;
        }
        OnPELMETRAMultiConfigApplied(EventArgs.Empty);
      }
    }

    protected override void OnClosed(EventArgs e) {
      base.OnClosed(e);

        // Wenn der User Einstellungen vorgenommen hat, 
        // merken wir uns die neuen Einstellungen für die Zukunft.
      if (CALNETECRunMode.Active) {
        // Size is captured before the options are written, so the next popup can restore it in
        // OnLoad.
        if (PELMETRAConfig.SaveDropDownSize) {
          PELMETRAConfig.DropDownWidth = Width;
          PELMETRAConfig.DropDownHeight = Height;
        }
        _configHolder.WriteToSettingsStore();
      }
    }

    protected override void OnVisibleChanged(EventArgs e) {
      base.OnVisibleChanged(e);
      
      _start = DateTime.Now;
    }

    protected override void OnKeyUp(KeyEventArgs e) {
      base.OnKeyUp(e);

      if (e.Control || e.Alt) {
        if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Right) {
          // Navigation is ignored within 100 ms of the popup becoming visible or hidden; for
          // example, a key released 50 ms after showing does not switch tabs.
          if (DateTime.Now.Subtract(_start).TotalMilliseconds > 100) {
            SelectNextTab();
          }
        } else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Left) {
          if (DateTime.Now.Subtract(_start).TotalMilliseconds > 100) {
            SelectPreviousTab();
          }
        }
      }
    }

    protected override void OnPaint(PaintEventArgs e) {
      base.OnPaint (e);

      // The black frame is drawn only on a full repaint (clip equal to the client area) and never
      // during a resize drag.
      if (CALNETECRunMode.Active && !_inresizing && e.ClipRectangle == ClientRectangle) {
        PELMETRAGraphics.DrawRectangle(e.Graphics, Color.Black, e.ClipRectangle);
      }
    }

    private void ctlConfig_ChangedNotification(object sender, EventArgs e) {
      // Copies the edited values into the shared config object and persists them immediately, then
      // pushes the list behavior to the open list controls without waiting for the next OnLoad.
      ctlConfig.WriteConfiguration(_configHolder.Config);
      _configHolder.WriteToSettingsStore();

      foreach(Control yControl in panelContents.Controls) {
        IE2KMultiDropDownListControl yList = yControl as IE2KMultiDropDownListControl;
        if (yList != null) {
          yList.SelectWithSingleClick = PELMETRAConfig.SelectWithSingleClick;          
          yList.HoverSelection = PELMETRAConfig.HoverSelection;
        }
      }
    }

		/// <summary>
		/// Derived forms return false to turn off the corner resize handled in OnMouseMove.
		/// </summary>
		protected virtual bool EnableResizing {
			get {
				return true;
			}
		}

    protected override void OnMouseDown(MouseEventArgs e) {
      base.OnMouseDown (e);

      // _inresizeSpot was set by the last OnMouseMove, so a drag only starts when the press
      // happens inside the corner.
      if (_inresizeSpot) {
        Cursor.Current = Cursors.SizeNWSE;
        _inresizing = true;
        _lastPosition = e.Location;
      }
    }

    protected override void OnMouseUp(MouseEventArgs e) {
      base.OnMouseUp (e);

      if (_inresizing) {
        _inresizing = false;
        // Repaints the form and its children, so the border that OnPaint skipped during the drag
        // is drawn again.
        Invalidate(true);
      }
    }

    protected override void OnMouseMove(MouseEventArgs e) {
      base.OnMouseMove (e);

			if (EnableResizing) {
				if (!_inresizing) {
					// The resize corner is the last 12 pixels in each direction. With Width 405
					// and Height 412, a point qualifies only when X > 393 and Y > 400.
					if (e.X > Width - 12 && e.Y > Height - 12) {
						Cursor.Current = Cursors.SizeNWSE;
						_inresizeSpot = true;
					} else {
						_inresizeSpot = false;
					}
				} else {
					Cursor.Current = Cursors.SizeNWSE;
					// Resizes by the delta since the last move: going from (400,405) to (410,415)
					// adds 10 to both Width and Height.
					int nx = e.Location.X - _lastPosition.X;
					int ny = e.Location.Y - _lastPosition.Y;
					Width += nx;
					Height += ny;
					_lastPosition = e.Location;
				}
			}
    }
   
    /// <summary>
    /// Verschiebt den internen Focus auf die Navigationsschaltfläche mit angegebenen Namen.
    /// </summary>
    /// <param name="yName">Name der Navigationsschaltfläche</param>
    public void PELMETRASetTabPagedSelected(string yName) {
      // The tool strip's name indexer gives null for an unknown name; buttons whose Tag is not a
      // Control are never selected.
      ToolStripButton yButton = tsPages[yName] as ToolStripButton;
      if (yButton != null && yButton.Tag is Control) {
				// Unchecking everything first leaves a single checked button, and setting Checked
				// then fires yButton_CheckedChanged, which switches the visible page.
				tsPages.UnCheckAllItems();
        yButton.Checked = true;
      }
    }

    /// <summary>
    /// Verschiebt den internen Focus auf die Navigationsschaltfläche für den angegebenen Control.
    /// (Control wird schon vorher Tab-Komponente hinzugefügt worden sein.)
    /// </summary>
    /// <param name="yControl">Control der auszuwählenden Tabseite.</param>
    public void PELMETRASetTabPagedSelected(Control yControl) {
      if (yControl != null) {
        // Finds the button by the Tag reference that PELMETRASetTabPage stored; the control must
        // already have been added as a page.
        ToolStripButton yTabPageButton = GetButtonByControl(yControl);
        if (yTabPageButton != null && yTabPageButton.Tag is Control) {
					tsPages.UnCheckAllItems();
          yTabPageButton.Checked = true;
        }
      }
    }

    private void SetTabPagedSelected(Control yControl) {
      foreach (Control yItem in panelContents.Controls) {
        // Exactly one content control stays visible. panelTop is hidden only while the settings
        // page is shown.
        yItem.Visible = (yItem == yControl);
      }
      panelTop.Visible = (yControl != ctlConfig);
      Invalidate();
    }

    private ToolStripButton GetButtonByControl(Control yControl) {
      ToolStripButton yButton = null;

      foreach (ToolStripItem yItem in tsPages.Items) {
        ToolStripButton yToolStripButton = (yItem as ToolStripButton);
        // Reference comparison on Tag; the first matching button wins, and null is returned when
        // none matches.
        if (yToolStripButton != null && yToolStripButton.Tag == yControl) {
          yButton = yToolStripButton;
          break;
        }
      }
      return yButton;
    }

    /// <summary>
    /// Verschiebt den Focus auf die nächste Navigationsschaltfläche.
    /// </summary>
    protected void SelectNextTab() {
      if (_selectedTab != null) {
        // If the selected button is no longer in the strip, IndexOf gives -1 and the search starts
        // from index 0.
        int n = tsPages.Items.IndexOf(_selectedTab);
        int yTries = 0;
        do {
          if (++yTries > tsPages.Items.Count) return;
          n ++;
          // Wraps from the last item back to index 0. The loop ends when it reaches an available
          // ToolStripButton; the current tab, if available, is chosen again after a full circle,
          // and with none available (the hidden settings tab alone) nothing changes.
          if (n == tsPages.Items.Count) n = 0;
        } while (!(tsPages.Items[n] is ToolStripButton) || !tsPages.Items[n].Available);      
				tsPages.UnCheckAllItems();
        ((ToolStripButton)tsPages.Items[n]).Checked = true;
      }
    }

    /// <summary>
    /// Verschiebt den Focus auf die vorhergehende Navigationsschaltfläche.
    /// </summary>
    protected void SelectPreviousTab() {
      if (_selectedTab != null) {
        int n = tsPages.Items.IndexOf(_selectedTab);
        int yTries = 0;
        do {
          // yTries caps the search at one full circle of the strip. If no available button is
          // found, the method returns without changing the selection.
          if (++yTries > tsPages.Items.Count) return;
          n --;
          // Wraps from index 0 to the last item, mirroring the forward wrap in SelectNextTab.
          if (n < 0) n = tsPages.Items.Count - 1;
        } while (!(tsPages.Items[n] is ToolStripButton) || !tsPages.Items[n].Available);      
				tsPages.UnCheckAllItems();
        ((ToolStripButton)tsPages.Items[n]).Checked = true;
      }
    }

    /// <summary>
    /// Fügt einen TabPage zum Tab-Control hinzu und liefert die die neue Navigationsschaltfläche zurück.
    /// </summary>
    /// <param name="yName">Eindeutiger Name der Navigationsschaltfläche</param>
    /// <param name="yText">Anzuzeigender Navigationsbuttontext</param>
    /// <param name="yImageKeyName">Schlüssel des anzuzeigenden Bildes auf der Navigationsschaltfläche.</param>
    /// <param name="yToolTip">Tooltip der Navigationsschaltfläche.</param>
    /// <param name="yControl">Control, der als Inhalt der Tabseite angezeigt wird.</param>
    /// <returns>Neue Navigationsschaltfläche für die Anwendung.</returns>
    public PELMETRAToolStripButton PELMETRASetTabPage(string yName, string yText, string yImageKeyName, string yToolTip, Control yControl) {
      PELMETRAToolStripButton yButton = new PELMETRAToolStripButton();
      yButton.Name = yName;
      yButton.Text = yText;
      yButton.ToolTipText = yToolTip;
      yButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      // Only the settings button is right-aligned; all other page buttons keep the default
      // alignment.
      if (yName == NAME_BUTTON_CONFIG) {
        yButton.Alignment = ToolStripItemAlignment.Right;
      }

      // No image is set when the key is empty or no image list store is registered; with
      // DisplayStyle Image, such a button shows no picture.
      if (yImageKeyName != "" && ImageListStatifier.HasRegisteredImageListStores) {
        yButton.Image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
      }

      yButton.Tag = yControl;
      // Every other page is inserted at the settings button's index, i.e. just before it. With [A,
      // Settings], adding B gives [A, B, Settings].
      if (yName == NAME_BUTTON_CONFIG) {
        tsPages.Items.Add(yButton);
      } else {
        int nIndex = tsPages.Items.IndexOfKey(NAME_BUTTON_CONFIG);        
        tsPages.Items.Insert(nIndex, yButton);
      }
      
      if (yControl != null) {
        // The control fills panelContents. Which control is visible is decided later by
        // SetTabPagedSelected.
        yControl.Dock = DockStyle.Fill;
        panelContents.Controls.Add(yControl);
      }

      return yButton;
    }

    #endregion 

    #region Ereignisse

    /// <summary>
    /// Runs for every item added to tsPages, so each PELMETRAToolStripButton from
    /// PELMETRASetTabPage gets its click, hover and checked-state handlers here.
    /// </summary>
    private void tsPages_ItemAdded(object sender, ToolStripItemEventArgs e) {
      PELMETRAToolStripButton yButton = e.Item as PELMETRAToolStripButton;
      if (yButton != null) {
        yButton.MouseEnter += new EventHandler(yButton_MouseEnter);
        yButton.MouseLeave += new EventHandler(yButton_MouseLeave);
        yButton.Click += new EventHandler(yButton_Click);
        yButton.CheckedChanged += new EventHandler(yButton_CheckedChanged);
      }
    }

    /// <summary>
    /// Undoes the subscriptions made in tsPages_ItemAdded and drops the Tag link to the page
    /// control.
    /// </summary>
    private void tsPages_ItemRemoved(object sender, ToolStripItemEventArgs e) {
      PELMETRAToolStripButton yButton = e.Item as PELMETRAToolStripButton;
      if (yButton != null) {
        yButton.MouseEnter -= new EventHandler(yButton_MouseEnter);
        yButton.MouseLeave -= new EventHandler(yButton_MouseLeave);
        yButton.Click -= new EventHandler(yButton_Click);
        yButton.CheckedChanged -= new EventHandler(yButton_CheckedChanged);
        yButton.Tag = null;
      }
    }

    private void yButton_Click(object sender, EventArgs e) {      
      ToolStripButton yButton = sender as ToolStripButton;
      if (yButton != null) {
				tsPages.UnCheckAllItems();
        yButton.Checked = true;
      }    
    }

    private void yButton_MouseLeave(object sender, EventArgs e) {        
    }

    /// <summary>
    /// Hovering switches pages only when the stored option ActivateTabsWithMouseOver is on and the
    /// options have been loaded.
    /// </summary>
    private void yButton_MouseEnter(object sender, EventArgs e) {      
      if (PELMETRAConfig != null && PELMETRAConfig.ActivateTabsWithMouseOver) {
        ToolStripButton yButton = sender as ToolStripButton;
        if (yButton != null) {
					tsPages.UnCheckAllItems();
          yButton.Checked = true;
        }
      }    
    }

    private void yButton_CheckedChanged(object sender, EventArgs e) {      
      ToolStripButton yButton = sender as ToolStripButton;
      // Only the transition to checked matters; the unchecks from UnCheckAllItems also raise this
      // event and are ignored. A button without a control in Tag never becomes the selected tab.
      if (yButton != null && yButton.Checked) {
        Control yControl = yButton.Tag as Control;
        if (yControl != null) {
          _selectedTab = yButton;
          // The status strip shows the selected button's tooltip text as the page description.
          tsslInfo.Text = yButton.ToolTipText;
          SetTabPagedSelected(yControl);  
          OnPELMETRASelectedTabPageChanged(new PELMETRAMultiTabPageEventArgs(yButton));
        }
      }
    }

    public virtual void BeginInit() {
    }

    /// <summary>
    /// Applies PELMETRAConfigAvailable once designer initialization has finished, covering values
    /// set while run mode was not active.
    /// </summary>
    public virtual void EndInit() {
      XVisibleConfig();
    }

    #endregion 

    #region Von Component geerbte Methoden

    /// <summary> 
    /// Die verwendeten Ressourcen bereinigen.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if( disposing ) {
        if(components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Vom Windows Form-Designer generierter Code

    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.tsslInfo = new System.Windows.Forms.ToolStripStatusLabel();
      this.tsPages = new CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStrip();
      this.panelContents = new System.Windows.Forms.Panel();
      this.ssInfo = new System.Windows.Forms.StatusStrip();
      this.panelTop = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
      this.ssInfo.SuspendLayout();
			this.SuspendLayout();
      // 
      // tsslInfo
      // 
      this.tsslInfo.BackColor = System.Drawing.Color.Transparent;
      this.tsslInfo.Margin = new System.Windows.Forms.Padding(3, 3, 0, 2);
      this.tsslInfo.Name = "tsslInfo";
      this.tsslInfo.Size = new System.Drawing.Size(356, 17);
      this.tsslInfo.Spring = true;
      this.tsslInfo.Text = "Info";
      this.tsslInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // tsPages
      // 
      this.tsPages.Dock = System.Windows.Forms.DockStyle.Left;
      this.tsPages.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.tsPages.Location = new System.Drawing.Point(1, 1);
      this.tsPages.Name = "tsPages";
      this.tsPages.Padding = new System.Windows.Forms.Padding(1, 0, 1, 0);
      this.tsPages.Size = new System.Drawing.Size(27, 408);
      this.tsPages.TabIndex = 9;
      this.tsPages.ItemAdded += new System.Windows.Forms.ToolStripItemEventHandler(this.tsPages_ItemAdded);
      this.tsPages.ItemRemoved += new System.Windows.Forms.ToolStripItemEventHandler(this.tsPages_ItemRemoved);
      // 
      // panelContents
      // 
      this.panelContents.BackColor = System.Drawing.SystemColors.Window;
      this.panelContents.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelContents.Location = new System.Drawing.Point(28, 27);
      this.panelContents.Name = "panelContents";
      this.panelContents.Size = new System.Drawing.Size(374, 360);
      this.panelContents.TabIndex = 6;
      // 
      // ssInfo
      // 
      this.ssInfo.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsslInfo});
      this.ssInfo.Location = new System.Drawing.Point(28, 387);
      this.ssInfo.Name = "ssInfo";
      this.ssInfo.Size = new System.Drawing.Size(374, 22);
      this.ssInfo.TabIndex = 3;
      // 
      // panelTop
      // 
      this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelTop.Location = new System.Drawing.Point(28, 1);
      this.panelTop.Name = "panelTop";
			this.panelTop.Padding = new System.Windows.Forms.Padding(2);
      this.panelTop.Size = new System.Drawing.Size(374, 26);
      this.panelTop.TabIndex = 4;
      // 
      // PELMETRAMultiDropDownPopupForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.ClientSize = new System.Drawing.Size(405, 412);
      this.Controls.Add(this.panelContents);
      this.Controls.Add(this.ssInfo);
      this.Controls.Add(this.panelTop);
      this.Controls.Add(this.tsPages);
      this.Name = "PELMETRAMultiDropDownPopupForm";
      this.Padding = new System.Windows.Forms.Padding(1, 1, 3, 3);
      this.Text = "MultiAuswahlDropDownPopupForm";
      this.ssInfo.ResumeLayout(false);
      this.ssInfo.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

    }
    #endregion

    protected System.Windows.Forms.Panel panelContents;
    protected CALNETEC.Windows.Forms.Panels.PELMETRAPanel panelTop;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.StatusStrip ssInfo;
    private System.Windows.Forms.ToolStripStatusLabel tsslInfo;
    /// <summary>
    /// Not created by InitializeComponent; stays null unless ConstructorIntern ran in run mode.
    /// </summary>
    private PELMETRAMultiPageDropDownConfigControl ctlConfig;
    private CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStrip tsPages;
      
    #endregion

  }

  #region PELMETRAMultiTabPageEventArgs

  // Ist Serializable im Hinblick auf den Designer

  [Serializable()]
  public class PELMETRAMultiTabPageEventArgs: EventArgs {
    #region Felder
    
    private ToolStripButton _button;

    #endregion 

    #region Konstruktoren

    /// <summary>
    /// Carries the newly checked button when yButton_CheckedChanged raises the selection hook.
    /// </summary>
    public PELMETRAMultiTabPageEventArgs(ToolStripButton yButton) {
      _button = yButton;
    }

    #endregion 

    #region Eigenschaften

    public ToolStripButton Button {
      get {
        return _button;
      }
    }

    #endregion
  }

  #endregion 

  /// <summary>
  /// Konfigurationsinformationen für ein PELMETRAMultiPageDropdownPopupForm
  /// </summary>
  [Serializable()]
  public class PELMETRAMultiPageDropDownConfig: IXmlNodeSaveable {
    #region Felder

      // Die aktuellen Einstellungen für diese Anwendung    
    private bool _activateTabsWithMouseOver;
    /// <summary>
    /// Every field keeps the language default (false or 0) until it is set or read from XML.
    /// </summary>
    private bool _selectWithSingleClick;
    private bool _hoverSelection;
    private bool _saveDropDownSize;
    private int _dropDownWidth;
    private int _dropDownHeight;

    #endregion

    #region Konstruktoren

    /// <summary>
    /// A fresh instance supplies the fallback values that ReadFromXmlNode uses for missing
    /// attributes.
    /// </summary>
    public PELMETRAMultiPageDropDownConfig() {
    }

    #endregion

    #region Eigenschaften

    /// <summary>
    /// Die Listenanzeige unterstützt Hoverauswahl.
    /// </summary>
    public bool HoverSelection {
      get {
        return _hoverSelection;
      }
      set {
        _hoverSelection = value;
      }
    }

    /// <summary>
    /// Die Reiterfelder werden aktiviert, wenn die Maus darüberwandert.
    /// </summary>
    public bool ActivateTabsWithMouseOver {
      get {
        return _activateTabsWithMouseOver;
      }
      set {
        _activateTabsWithMouseOver = value;
      }
    }

    /// <summary>
    /// Die Listenanzeige unterstützt Auswahl mit Einzelklick.
    /// </summary>
    public bool SelectWithSingleClick {
      get {
        return _selectWithSingleClick;
      }
      set {
        _selectWithSingleClick = value;
      }
    }

    /// <summary>
    /// Anwender wünscht seine changierten Größeneinstellungen speichern.
    /// </summary>
    public bool SaveDropDownSize {
      get {
        return _saveDropDownSize;
      }
      set {
        _saveDropDownSize = value;
      }
    }    

    /// <summary>
    /// Merkt sich eine veränderte Breite des Laufzeitformulars.
    /// </summary>
    public int DropDownWidth {
      get {
        return _dropDownWidth;
      }
      set {
        _dropDownWidth = value;
      }
    }    

    /// <summary>
    /// Merkt sich eine veränderte Höhe des Laufzeitformulars.
    /// </summary>
    public int DropDownHeight {
      get {
        return _dropDownHeight;
      }
      set {
        _dropDownHeight = value;
      }
    }    


    #endregion Eigenschaften

    #region Methoden

    /// <summary>
    /// Each missing attribute falls back to the value of a newly constructed config, so absent
    /// entries become false or 0 instead of keeping earlier values.
    /// </summary>
    public void ReadFromXmlNode(XmlNode yNode) {
      PELMETRAMultiPageDropDownConfig yConfigDefault = new PELMETRAMultiPageDropDownConfig();
      _activateTabsWithMouseOver = XmlHelper.GetAttributeValue("ActivateTabsWithMouseOver", yConfigDefault._activateTabsWithMouseOver, yNode);
      _selectWithSingleClick = XmlHelper.GetAttributeValue("SelectWithSingleClick", yConfigDefault._selectWithSingleClick, yNode);
      _hoverSelection = XmlHelper.GetAttributeValue("HoverSelection", yConfigDefault._hoverSelection, yNode);
      _saveDropDownSize = XmlHelper.GetAttributeValue("SaveDropDownSize", yConfigDefault._saveDropDownSize, yNode);
      _dropDownWidth = XmlHelper.GetAttributeValue("DropDownWidth", yConfigDefault._dropDownWidth, yNode);
      _dropDownHeight = XmlHelper.GetAttributeValue("DropDownHeight", yConfigDefault._dropDownHeight, yNode);
    }    

    public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument) {
      XmlHelper.SetAttributeValue("ActivateTabsWithMouseOver", _activateTabsWithMouseOver, yNode, yDocument);
      XmlHelper.SetAttributeValue("SelectWithSingleClick", _selectWithSingleClick, yNode, yDocument);
      XmlHelper.SetAttributeValue("HoverSelection", _hoverSelection, yNode, yDocument);
      XmlHelper.SetAttributeValue("SaveDropDownSize", _saveDropDownSize, yNode, yDocument);
      // Width and height are written only when size saving is on; otherwise, reading the node
      // later restores them as 0.
      if (_saveDropDownSize) {
        XmlHelper.SetAttributeValue("DropDownWidth", _dropDownWidth, yNode, yDocument);
        XmlHelper.SetAttributeValue("DropDownHeight", _dropDownHeight, yNode, yDocument);
      }
    }

    #endregion Methoden
  }

  #region PELMETRAMultiDropDownConfigInfoHolder

  /// <summary>
  /// Wraps a settings holder that carries the options object under the key "DropDownConfig" and
  /// reads and writes it through the global settings store.
  /// </summary>
  [Serializable()]
  public class PELMETRAMultiDropDownConfigInfoHolder {

    #region Felder

    private PELMETRASettingsHolder _settingsHolder;

    #endregion 

    #region Eigenschaften

    public PELMETRAMultiPageDropDownConfig Config {
      get {
        if (_settingsHolder != null) {
          // Gives null when no holder exists yet or when the entry is not a
          // PELMETRAMultiPageDropDownConfig.
          return _settingsHolder.HTSettings["DropDownConfig"] as PELMETRAMultiPageDropDownConfig;
        } else {
          return null;
        }
      }
    }

    public PELMETRASettingsHolder PELMETRASettings {
      get {
        return _settingsHolder;
      }
    }

    #endregion 

    #region Methoden

    public void SetInfoNodeScopeAndPath(PELMETRAInfoScopeType yScopeTyp, string yObjectKeyPath) {      
      // Only the first call creates and configures the holder and registers a default options
      // object; later calls change nothing.
      if (_settingsHolder == null) {
        _settingsHolder = new PELMETRASettingsHolder();
        _settingsHolder.SetInfoNodeScopeAndPath(yScopeTyp, yObjectKeyPath);          
        _settingsHolder.RegisterObject("DropDownConfig", new PELMETRAMultiPageDropDownConfig());        
      }
    }

    public void ReadFromSettingsStore() {
      // Skipped when there is no holder or its ObjectKeyName is empty; otherwise the store fills
      // the registered objects in place.
      if (_settingsHolder != null && _settingsHolder.ObjectKeyName != "") {
				E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(_settingsHolder);
      }
    }

    public void WriteToSettingsStore() {
      // Same conditions as ReadFromSettingsStore. Called on every settings change and again when
      // the popup closes.
      if (_settingsHolder != null && _settingsHolder.ObjectKeyName != "") {
				E2KGUIManager.SettingsStore.Manager.PELMETRAWriteSettingsHolder(_settingsHolder);
      }
    }

    #endregion 

  }

  #endregion 
}
