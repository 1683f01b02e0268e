/*
 * Provides a borderless, resizable floating window that holds one or more docking containers in
 * panelContents. It can be dragged by its header or by any container. Adding a container hooks its
 * mouse and close events, and the panel's ControlAdded handler marks the container's tool windows
 * InDockingHost. Closing a container, or removing it some other way, sets those tool windows back
 * to Idle and unhooks the events. When the last container is gone the form closes itself. Loading,
 * closing, moving, resizing and container changes all report to E2KGUIManager.Docking, and a
 * fixed-to-top mode shrinks the form down to its first container's header.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.ToolWindows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Controls.Docking
{
  public class PELMETRADockingHostForm : PELMETRAFormNoBorderResizeAble, IIDTaintedObject
  {
    /// <summary>
    /// PELMETRADockingManagerUI keeps its host forms by PELMETRAFormID.
    /// </summary>
    Guid IIDTaintedObject.ID { get { return PELMETRAFormID; } }

    #region Information_if_a_form_is_fixed_to_top

    /// <summary>
    /// When true, the form's height is the first container's header height plus padding, and
    /// OnPELMETRASizeChanged skips the base handling.
    /// </summary>
    private bool _isFixedToTop = false;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool IsFixedToTop
    {
      get { return _isFixedToTop; }
      // Only a non-main form that has a first container resizes and signals, and only on a real
      // change. In every other case the value is just stored, so a flag set on a main or empty
      // form takes effect later through EnsureIsFixedTopAfterFormShow.
      set
      {
        if (!IsMainDockingForm && this.FirstContainer != null)
        {
          if (!_isFixedToTop && value)
          {
            _isFixedToTop = value;
            // Example: a header height of 30 with the form's Padding of 4 on each side (Vertical
            // 8) gives a height of 38.
            this.Height = FirstContainer.HeaderHeightForFixTop + this.Padding.Vertical;
            E2KGUIManager.Docking.PELMETRASignalSettingsChanged();
          }
          else if (_isFixedToTop && !value)
          {
            _isFixedToTop = value;
            // Restores the height from SizeStateNormal, which the base form provides.
            this.Height = this.SizeStateNormal.Height;
            E2KGUIManager.Docking.PELMETRASignalSettingsChanged();
          }
        }
        _isFixedToTop = value;
      }
    }

    /// <summary>
    /// Reapplies the collapsed height when the flag is already set, because the setter changes the
    /// height only on a false-to-true transition.
    /// </summary>
    public void EnsureIsFixedTopAfterFormShow()
    {
      if (_isFixedToTop && !IsMainDockingForm && this.FirstContainer != null)
      {
        this.Height = FirstContainer.HeaderHeightForFixTop + this.Padding.Vertical;
      }
    }

    /// <summary>
    /// While the form is fixed, size changes are not passed to the base handler, so the collapsed
    /// height does not go through the base class's size processing.
    /// </summary>
    protected override void OnPELMETRASizeChanged(PELMETRASizeChangedEventArgs e)
    {
      if (!_isFixedToTop)
      {
        base.OnPELMETRASizeChanged(e);
      }
    }

    #endregion Information_if_a_form_is_fixed_to_top

    public bool IsMainDockingForm
    {
      get
      {
        // Two or more containers is also the threshold at which panelHeader becomes visible.
        return panelContents.Controls.Count >= 2;
      }
    }

    public IEnumerable<PELMETRADockingHostContainer> Containers
    {
      get
      {
        var ll = new List<PELMETRADockingHostContainer>();
        // The cast assumes panelContents only ever holds PELMETRADockingHostContainer controls.
        foreach (PELMETRADockingHostContainer container in panelContents.Controls)
        {
          ll.Add(container);
        }
        // The result is a copied array, so callers such as OnFormClosed can loop over it even if
        // panelContents changes during the loop.
        return ll.ToArray();
      }
    }

    public bool PELMETRAContains(PELMETRADockingHostContainer yContainer)
    {
      return panelContents.Controls.Contains(yContainer);
    }

    public PELMETRADockingHostForm(PELMETRADockingHostContainer yContainer)
      : this()
    {
      // The panel is still empty at this point, so PELMETRAAddContainerControl also sizes the form
      // to fit this container.
      this.PELMETRAAddContainerControl(yContainer, DockStyle.Fill);
    }

    #region Designer, Constructor etc.

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel panelContents;
    private PELMETRAPanel panelHeader;
    private PELMETRALabel lblCaption;
    private PELMETRALabel lblClose;
    private PELMETRALabel lblPinned;
    private PELMETRALabel lblMaximized;
    private System.Windows.Forms.ToolTip toolTip;

    /// <summary>
    /// Set to false by container_ContainerClose around its own Remove call, so that
    /// panelContents_ControlRemoved does nothing for that removal.
    /// </summary>
    private bool handleControlRemoved = true;

    /// <summary>
    /// Press point in the coordinates of the container that raised ContainerMouseDown;
    /// container_ContainerMouseMove uses it as the drag anchor.
    /// </summary>
    private Point _mouseDownAt = Point.Empty;
    /// <summary>
    /// Press point in the coordinates of the header or caption label; panelHeader_MouseMove uses it
    /// as the drag anchor.
    /// </summary>
    private Point _headerMouseDownAt = Point.Empty;

    public PELMETRADockingHostForm()
    {
      this.InitializeComponent();

      // Event wiring, caption and icon are applied only when CALNETECRunMode.Active is true;
      // otherwise the form keeps its plain InitializeComponent layout.
      if (CALNETECRunMode.Active)
      {
        this.Text = E2KGUIManager.Docking.DockingFormCaption;
        this.Icon = ImageListStatifier.GetEnsuredIcon(E2KGUIManager.Docking.DockingFormImageKeyPath);
        lblCaption.PELMETRASetImageAndText(E2KGUIManager.Docking.DockingFormImageKeyPath, E2KGUIManager.Docking.DockingFormCaption, ContentAlignment.MiddleLeft);

        panelHeader.DoubleClick += new EventHandler(panelHeader_DoubleClick);
        panelHeader.MouseDown += new MouseEventHandler(panelHeader_MouseDown);
        panelHeader.MouseMove += new MouseEventHandler(panelHeader_MouseMove);
        // The caption label fills the header, so it needs the same drag handlers for a press on
        // the caption to move the form too.
        lblCaption.MouseDown += new MouseEventHandler(panelHeader_MouseDown);
        lblCaption.MouseMove += new MouseEventHandler(panelHeader_MouseMove);
        lblPinned.Click += new EventHandler(lblPinned_Click);
        lblMaximized.Click += new EventHandler(lblMaximized_Click);
        lblClose.Click += new EventHandler(lblClose_Click);

        lblPinned.MaximumSize = new System.Drawing.Size(18, 18);
        lblMaximized.MaximumSize = new System.Drawing.Size(18, 18);
        lblClose.MaximumSize = new System.Drawing.Size(18, 18);

        this.panelContents.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.panelContents_ControlAdded);
        this.panelContents.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.panelContents_ControlRemoved);
      }
    }

    /// <summary>
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    protected override void OnLocationChanged(EventArgs e)
    {
      base.OnLocationChanged(e);

      // lblCaption is null until InitializeComponent has run, so location and size changes raised
      // before that send no settings signal.
      if (CALNETECRunMode.Active)
      {
        if (this.lblCaption != null)
        {
          E2KGUIManager.Docking.PELMETRASignalSettingsChanged();
        }
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);

      if (CALNETECRunMode.Active)
      {
        if (this.lblCaption != null)
        {
          E2KGUIManager.Docking.PELMETRASignalSettingsChanged();
        }
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      if (CALNETECRunMode.Active)
      {
        // The form is registered with the docking manager on load and unregistered again in
        // OnFormClosed.
        E2KGUIManager.Docking.PELMETRAAddDockingForm(this);
        E2KGUIManager.Docking.PELMETRASignalSettingsChanged();
      }
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      base.OnFormClosed(e);

      if (CALNETECRunMode.Active)
      {
        // Tool windows still marked InDockingHost go back to Idle before the form unregisters.
        // Containers left in the panel are not removed one by one at this point.
        foreach (var container in this.Containers)
        {
          foreach (var window in container.ContentControls)
          {
            if (E2KGUIManager.ToolWindows.GetState(window.ClassName) == PELMETRAToolWindowState.InDockingHost)
            {
              E2KGUIManager.ToolWindows.SetState(window.ClassName, PELMETRAToolWindowState.Idle);
            }
          }
        }

        E2KGUIManager.Docking.PELMETRARemoveDockingForm(this);
        E2KGUIManager.Docking.PELMETRASignalSettingsChanged();
      }
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      // Brings the pin and maximize buttons in line with the initial TopMost = true and
      // WindowState.
      this.XShowWindowState();
    }

    public void PELMETRAAddContainerControl(PELMETRADockingHostContainer yContainer, DockStyle yDockStyle)
    {
      PELMETRADockingHostContainer container = yContainer;
      container.ContainerMouseDown += new MouseEventHandler(container_ContainerMouseDown);
      container.ContainerMouseMove += new MouseEventHandler(container_ContainerMouseMove);
      container.ContainerClose += new ControlEventHandler(container_ContainerClose);

      container.Dock = yDockStyle;
      // The splitter is active only for containers docked to an edge; a Fill container has nothing
      // to split against.
      container.SplitterActive = container.Dock != DockStyle.Fill;

      if (panelContents.Controls.Count == 0)
      {
        // Only the first container sizes the form. Example: a 286x217 container with form Padding
        // 4 (Size 8x8) and panel Padding 0 gives a 294x225 form.
        this.Size = container.Size + this.Padding.Size + panelContents.Padding.Size;
      }

      // Adding the container raises panelContents_ControlAdded, which updates header visibility,
      // forces a single container to Fill and marks its tool windows InDockingHost.
      panelContents.Controls.Add(container);
      E2KGUIManager.Docking.PELMETRASignalSettingsChanged();
    }

    /// <summary>
    /// Unlike PELMETRAAddContainerControl, this keeps the container's Dock, leaves the form size as it
    /// is and raises no settings signal.
    /// </summary>
    public void PELMETRAAddContainerControlPlain(PELMETRADockingHostContainer yContainer)
    {
      PELMETRADockingHostContainer container = yContainer;
      container.ContainerMouseDown += new MouseEventHandler(container_ContainerMouseDown);
      container.ContainerMouseMove += new MouseEventHandler(container_ContainerMouseMove);
      container.ContainerClose += new ControlEventHandler(container_ContainerClose);
      container.SplitterActive = container.Dock != DockStyle.Fill;

      panelContents.Controls.Add(container);
    }

    private void container_ContainerClose(object sender, System.Windows.Forms.ControlEventArgs e)
    {
      // Ignores containers that are not in this form.
      if (panelContents.Controls.Contains(e.Control))
      {
        // Suppresses the ControlRemoved handler, which would otherwise reset states, unhook events
        // and schedule its own close. The flag is set back to true right after the removal.
        this.handleControlRemoved = false;
        panelContents.Controls.Remove(e.Control);
        this.handleControlRemoved = true;

        // With one container left, it takes the whole panel and its splitter is turned off.
        this.panelHeader.Visible = panelContents.Controls.Count >= 2;
        if (panelContents.Controls.Count == 1)
        {
          this.FirstContainer.Dock = DockStyle.Fill;
          this.FirstContainer.SplitterActive = false;
        }

        PELMETRADockingHostContainer container = e.Control as PELMETRADockingHostContainer;
        foreach (var window in container.ContentControls)
        {
          if (E2KGUIManager.ToolWindows.GetState(window.ClassName) == PELMETRAToolWindowState.InDockingHost)
          {
            E2KGUIManager.ToolWindows.SetState(window.ClassName, PELMETRAToolWindowState.Idle);
          }
        }

        container.ContainerMouseDown -= new MouseEventHandler(container_ContainerMouseDown);
        container.ContainerMouseMove -= new MouseEventHandler(container_ContainerMouseMove);
        container.ContainerClose -= new ControlEventHandler(container_ContainerClose);
        // This path disposes the container; the ControlRemoved path only unhooks it.
        container.Dispose();

        if (panelContents.Controls.Count == 0)
        {
          // The form closes right away here, while the ControlRemoved path closes it through the
          // "CLOSE" timer.
          this.PELMETRACloseThreadSafe();
        }

        E2KGUIManager.Docking.PELMETRASignalSettingsChanged();
      }
    }

    private PELMETRADockingHostContainer FirstContainer
    {
      get
      {
        // Returns null when the panel is empty or its first control is not a
        // PELMETRADockingHostContainer; callers here check Count first.
        if (panelContents.Controls.Count > 0)
        {
          return panelContents.Controls[0] as PELMETRADockingHostContainer;
        }
        return null;
      }
    }

    private PELMETRADockingHostContainer LastContainer
    {
      get
      {
        if (panelContents.Controls.Count > 0)
        {
          return panelContents.Controls[panelContents.Controls.Count - 1] as PELMETRADockingHostContainer;
        }
        return null;
      }
    }

    /// <summary>
    /// Gives Dock Fill and an inactive splitter to the first control other than yExcept, then
    /// stops; nothing changes if yExcept is the only control.
    /// </summary>
    internal void ApplyDockFillToNextContainer(PELMETRADockingHostContainer yExcept)
    {
      foreach (Control control in panelContents.Controls)
      {
        if (control != yExcept)
        {
          control.Dock = DockStyle.Fill;
          ((PELMETRADockingHostContainer)control).SplitterActive = false;

          break; // es gibt nur eine
        }
      }
    }

    private void panelContents_ControlAdded(object sender, ControlEventArgs e)
    {
      this.panelHeader.Visible = panelContents.Controls.Count >= 2;

      // A lone container always fills the panel, whatever Dock style it was added with.
      if (panelContents.Controls.Count == 1)
      {
        this.FirstContainer.Dock = DockStyle.Fill;
        this.FirstContainer.SplitterActive = false;
      }

      var container = e.Control as PELMETRADockingHostContainer;
      if (container != null)
      {
        foreach (var window in container.ContentControls)
        {
          E2KGUIManager.ToolWindows.SetState(window.ClassName, PELMETRAToolWindowState.InDockingHost);
        }
      }
    }

    private void panelContents_ControlRemoved(object sender, ControlEventArgs e)
    {
      // Runs only for removals that container_ContainerClose did not start.
      if (this.handleControlRemoved)
      {
        var container = e.Control as PELMETRADockingHostContainer;
        if (container != null)
        {
          foreach (var window in container.ContentControls)
          {
            if (E2KGUIManager.ToolWindows.GetState(window.ClassName) == PELMETRAToolWindowState.InDockingHost)
            {
              E2KGUIManager.ToolWindows.SetState(window.ClassName, PELMETRAToolWindowState.Idle);
            }
          }
        }
        container.ContainerMouseDown -= new MouseEventHandler(container_ContainerMouseDown);
        container.ContainerMouseMove -= new MouseEventHandler(container_ContainerMouseMove);
        container.ContainerClose -= new ControlEventHandler(container_ContainerClose);

        this.panelHeader.Visible = panelContents.Controls.Count >= 2;
        if (panelContents.Controls.Count == 0)
        {
          // The close is deferred by 100 ms through the multi-purpose timer and carried out in
          // OnPELMETRAMultiPurposeTimerElapsed, rather than from inside this removal event.
          this.PELMETRAStartMultiPurposeTimer("CLOSE", 100);
        }
        else if (panelContents.Controls.Count == 1)
        {
          this.FirstContainer.Dock = DockStyle.Fill;
          this.FirstContainer.SplitterActive = false;
        }
      }
    }

    protected override void OnPELMETRAMultiPurposeTimerElapsed(PELMETRATimerWithCommandEventArgs e)
    {
      base.OnPELMETRAMultiPurposeTimerElapsed(e);

      if (e.Command == "CLOSE")
      {
        this.PELMETRACloseThreadSafe();
      }
    }

    private void container_ContainerMouseDown(object sender, MouseEventArgs e)
    {
      _mouseDownAt = e.Location;
    }

    private void container_ContainerMouseMove(object sender, MouseEventArgs e)
    {
      if (this.WindowState == FormWindowState.Normal && e.Button == MouseButtons.Left)
      {
        // Moves the form by the offset between the current point and the press point. Example:
        // pressed at (10,5), now at (25,8), so the form moves by (15,3) and the cursor stays over
        // the same spot on the container.
        this.Location += new Size(e.Location) - new Size(_mouseDownAt);
      }
    }

    private void panelHeader_MouseDown(object sender, MouseEventArgs e)
    {
      _headerMouseDownAt = e.Location;
    }

    private void panelHeader_MouseMove(object sender, MouseEventArgs e)
    {
      // Dragging is ignored while the form is maximized and works only with the left button held
      // down.
      if (this.WindowState == FormWindowState.Normal && e.Button == MouseButtons.Left)
      {
        this.Location += new Size(e.Location) - new Size(_headerMouseDownAt);
      }
    }

    private void lblClose_Click(object sender, EventArgs e)
    {
      // A normal close runs OnFormClosed, which resets tool window states and unregisters the
      // form.
      this.Close();
    }

    private void lblMaximized_Click(object sender, EventArgs e)
    {
      this.WindowState = this.WindowState == FormWindowState.Normal ? FormWindowState.Maximized : FormWindowState.Normal;
      this.XShowWindowState();
    }

    private void lblPinned_Click(object sender, EventArgs e)
    {
      this.TopMost = !this.TopMost;
      this.XShowWindowState();
    }

    /// <summary>
    /// Button images and tooltips follow IsMaximized and TopMost. ShowInTaskbar is the opposite of
    /// TopMost, so a pinned form stays out of the taskbar.
    /// </summary>
    private void XShowWindowState()
    {
      this.lblMaximized.PELMETRASetImage(this.IsMaximized ? PELMETRAImageNames.DOCKING.Normal : PELMETRAImageNames.DOCKING.Maximized);
      this.toolTip.SetToolTip(this.lblMaximized, this.IsMaximized ? "Verkleinern" : "Maximieren");
      this.lblPinned.PELMETRASetImage(this.TopMost ? PELMETRAImageNames.DOCKING.ThumbOn : PELMETRAImageNames.DOCKING.ThumbOff);
      this.toolTip.SetToolTip(this.lblPinned, this.TopMost ? "In den Hintergrund" : "In den Vordergrund");
      this.lblPinned.PELMETRASetImage(this.TopMost ? PELMETRAImageNames.DOCKING.ThumbOn : PELMETRAImageNames.DOCKING.ThumbOff);
      this.ShowInTaskbar = !this.TopMost;
      this.Invalidate(true);
    }

    private void panelHeader_DoubleClick(object sender, EventArgs e)
    {
      // A double-click on the header toggles between Normal and Maximized, just like the maximize
      // button.
      this.WindowState = this.WindowState == FormWindowState.Normal ? FormWindowState.Maximized : FormWindowState.Normal;
      this.XShowWindowState();
    }

    /// <summary>
    /// Designer layout: the header is docked to the top and hidden at first, the contents panel
    /// fills the rest, and the form starts borderless, TopMost, out of the taskbar and with a
    /// manual start position.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.panelContents = new System.Windows.Forms.Panel();
      this.panelHeader = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
      this.lblCaption = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.lblPinned = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.lblMaximized = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.lblClose = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.panelHeader.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelContents
      // 
      this.panelContents.BackColor = System.Drawing.Color.White;
      this.panelContents.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelContents.Location = new System.Drawing.Point(4, 41);
      this.panelContents.Name = "panelContents";
      this.panelContents.Size = new System.Drawing.Size(286, 217);
      this.panelContents.TabIndex = 0;
      // 
      // panelHeader
      // 
      this.panelHeader.BackColor = System.Drawing.Color.WhiteSmoke;
      this.panelHeader.BorderColor = System.Drawing.Color.Gainsboro;
      this.panelHeader.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
      this.panelHeader.Controls.Add(this.lblCaption);
      this.panelHeader.Controls.Add(this.lblPinned);
      this.panelHeader.Controls.Add(this.lblMaximized);
      this.panelHeader.Controls.Add(this.lblClose);
      this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelHeader.Location = new System.Drawing.Point(4, 4);
      this.panelHeader.Name = "panelHeader";
      this.panelHeader.Padding = new System.Windows.Forms.Padding(1);
      this.panelHeader.Size = new System.Drawing.Size(286, 37);
      this.panelHeader.TabIndex = 1;
      this.panelHeader.Visible = false;
      // 
      // lblCaption
      // 
      this.lblCaption.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblCaption.Location = new System.Drawing.Point(1, 1);
      this.lblCaption.Name = "lblCaption";
      this.lblCaption.Size = new System.Drawing.Size(230, 35);
      this.lblCaption.TabIndex = 0;
      this.lblCaption.Text = "WinCaus.net";
      this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lblPinned
      // 
      this.lblPinned.BackColor = System.Drawing.Color.Transparent;
      this.lblPinned.Dock = System.Windows.Forms.DockStyle.Right;
      this.lblPinned.EnableMouseHighLighting = true;
      this.lblPinned.ImageKeyName = "DOCKING.ThumbOff";
      this.lblPinned.Location = new System.Drawing.Point(231, 1);
      this.lblPinned.Name = "lblPinned";
      this.lblPinned.Size = new System.Drawing.Size(18, 35);
      this.lblPinned.TabIndex = 3;
      // 
      // lblMaximized
      // 
      this.lblMaximized.BackColor = System.Drawing.Color.Transparent;
      this.lblMaximized.Dock = System.Windows.Forms.DockStyle.Right;
      this.lblMaximized.EnableMouseHighLighting = true;
      this.lblMaximized.ImageKeyName = "DOCKING.Maximized";
      this.lblMaximized.Location = new System.Drawing.Point(249, 1);
      this.lblMaximized.Name = "lblMaximized";
      this.lblMaximized.Size = new System.Drawing.Size(18, 35);
      this.lblMaximized.TabIndex = 2;
      // 
      // lblClose
      // 
      this.lblClose.BackColor = System.Drawing.Color.Transparent;
      this.lblClose.Dock = System.Windows.Forms.DockStyle.Right;
      this.lblClose.EnableMouseHighLighting = true;
      this.lblClose.ImageKeyName = "DOCKING.DockClose";
      this.lblClose.Location = new System.Drawing.Point(267, 1);
      this.lblClose.Name = "lblClose";
      this.lblClose.Size = new System.Drawing.Size(18, 35);
      this.lblClose.TabIndex = 1;
      this.toolTip.SetToolTip(this.lblClose, "Schließen");
      // 
      // PELMETRADockingHostForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.BackColor = System.Drawing.Color.LightSteelBlue;
      this.ClientSize = new System.Drawing.Size(294, 262);
      this.Controls.Add(this.panelContents);
      this.Controls.Add(this.panelHeader);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "PELMETRADockingHostForm";
      this.Padding = new System.Windows.Forms.Padding(4);
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "PELMETRADockingHostForm";
      this.TopMost = true;
      this.panelHeader.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion Designer, Constructor etc.
  }
}
