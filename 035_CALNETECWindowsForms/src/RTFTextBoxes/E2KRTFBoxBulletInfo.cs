/*
 * Builds a bullet and numbering picker for a rich text box toolbar, in which a drop-down label
 * opens a popup form holding a panel of bullet-style tiles and an indent spinner. When the popup
 * is created it reads the drop-down's SelectedBulletInfo to mark the matching tile and set the
 * spinner. Clicking a tile or changing the indent produces a bullet info and passes it to
 * ApplySelectedBulletInfo, which stores it and writes it to the rich text box of the enclosing
 * label strip. The tile panel hooks Click on each control added to it, marks only the clicked tile
 * selected and forwards the click as LabelClick with the tile as sender.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
  #region  E2KRTFBoxBulletInfoLabelDropDown class (Implementation)

  public class E2KRTFBoxBulletInfoLabelDropDown : PELMETRALabelWithDropDown
  {
    #region Ereignisse

    public event PELMETRARichTextBoxBulletInfoEventHandler BulletInfoChanged
    {
      add { Events.AddHandler(_eventKeyBulletInfoChanged, value); }
      remove { Events.RemoveHandler(_eventKeyBulletInfoChanged, value); }
    }
    protected bool IsHookedBulletInfoChanged()
    {
      return (Events[_eventKeyBulletInfoChanged] != null);
    }
    /// <summary>
    /// Looks the handler chain up in the component's Events list by the private key and calls it
    /// only when a handler is registered, so raising with no subscribers does nothing.
    /// </summary>
    private void RaiseBulletInfoChanged(object ySender, PELMETRARichTextBoxBulletInfoEventArgs yArgs)
    {
      PELMETRARichTextBoxBulletInfoEventHandler vEventHandler
        = Events[_eventKeyBulletInfoChanged] as PELMETRARichTextBoxBulletInfoEventHandler;
      if (vEventHandler != null) vEventHandler(ySender, yArgs);
    }
    private object _eventKeyBulletInfoChanged = new object();

    #endregion

    /// <summary>
    /// Walks up the parent chain to the nearest E2KRTFBoxLabelStripBase on every access and yields
    /// null while the drop-down is not inside such a strip, which ApplySelectedBulletInfo checks
    /// first.
    /// </summary>
    private PELMETRARichTextBoxExtended RTFBOX
    {
      get
      {
        E2KRTFBoxLabelStripBase vLabelStrip = this.E2XFindParent<E2KRTFBoxLabelStripBase>();
        return (vLabelStrip == null) ? null : vLabelStrip.RTFBOX;
      }
    }

    /// <summary>
    /// Returns the stored object itself, so a caller that changes its properties changes the
    /// selection directly, as the popup's indent handler does before re-applying it.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRARichTextBoxBulletInfo SelectedBulletInfo
    {
      get { return _selectedBulletInfo; }
    }
    /// <summary>
    /// Does nothing at all, not even storing the argument, when no rich text box is reachable.
    /// Otherwise null becomes NoBullet, the info is stored and set as the box's
    /// SelectionBulletInfo, and a meta text change with reason TextSelectionChange is announced on
    /// the box.
    /// </summary>
    public void ApplySelectedBulletInfo(PELMETRARichTextBoxBulletInfo yBulletInfo)
    {
      if (RTFBOX != null)
      {
        if (yBulletInfo == null) yBulletInfo = PELMETRARichTextBoxBulletInfo.NoBullet;

        _selectedBulletInfo = yBulletInfo;
        RTFBOX.SelectionBulletInfo = yBulletInfo;
        RTFBOX.E2KRTFNotifyTextMetaChangeOccurred(new E2KRTFBoxMetaTextChangeEventArgs(E2KRTFBoxMetaTextChangeReason.TextSelectionChange));
      }
    }
    /// <summary>
    /// Stores the argument as given, null included, without touching the rich text box and without
    /// needing one.
    /// </summary>
    public void ReadSelectedBulletInfo(PELMETRARichTextBoxBulletInfo yBulletInfo)
    {
      _selectedBulletInfo = yBulletInfo;
      OnShowSelection();
    }
    private PELMETRARichTextBoxBulletInfo _selectedBulletInfo = PELMETRARichTextBoxBulletInfo.NoBullet;


    public E2KRTFBoxBulletInfoLabelDropDown()
      : base()
    {
      Width = 40;
      Text = "";
      TextAlign = ContentAlignment.MiddleLeft;
      ImageKeyName = PELMETRAImageNames.FORMAT.BulletStyles;
      ImageAlign = ContentAlignment.MiddleLeft;
      Borders = PELMETRABorderStyle.All;
      BorderMargin = new Padding(1);
      EnableMouseHighLighting = true;
      UseBorderHighLighting = true;
      DropDownOnButtonClick = true;
      LabelStripDisplayStyle = PELMETRALabelStripDisplayStyle.ImageOnly;
    }

    private void OnShowSelection()
    {
    }

    /// <summary>
    /// Hands the base a new popup form whenever it asks for one, passing this drop-down so the
    /// popup can read SelectedBulletInfo when built and send choices back through
    /// ApplySelectedBulletInfo.
    /// </summary>
    protected override void OnPELMETRAGetDropDownForm(PELMETRAPopupFormEventArgs e)
    {
      base.OnPELMETRAGetDropDownForm(e);

      e.PopupForm = new E2KRTFBoxBulletInfoPopupForm(this);
    }

    protected virtual void OnBulletInfoChanged(PELMETRARichTextBoxBulletInfoEventArgs e)
    {
      RaiseBulletInfoChanged(this, e);
    }
  }

  [Serializable()]
  public class PELMETRARichTextBoxBulletInfoEventArgs : EventArgs
  {
    private PELMETRARichTextBoxBulletInfo _bulletInfo;

    public PELMETRARichTextBoxBulletInfoEventArgs(PELMETRARichTextBoxBulletInfo yBulletInfo)
      : base()
    {
      _bulletInfo = yBulletInfo;
    }

    public PELMETRARichTextBoxBulletInfo BulletInfo
    {
      set { _bulletInfo = value; }
      get { return _bulletInfo; }
    }
  }

  #endregion

  #region  E2KRTFBoxBulletInfoPopupForm class (Implementation)

  public class E2KRTFBoxBulletInfoPopupForm : PELMETRAPopupFormBase
  {
    private E2KRTFBoxBulletInfoLabelDropDown _sourceDropDown;

    /// <summary>
    /// Only in run mode is the source drop-down stored, its selection loaded and tile clicks
    /// hooked; in the designer _sourceDropDown stays null. SetBulletInfo runs before LabelClick is
    /// hooked, and the spinner's ValueChanged handler is already wired by InitializeComponent and
    /// gated on _uiEvents.Enabled.
    /// </summary>
    public E2KRTFBoxBulletInfoPopupForm(E2KRTFBoxBulletInfoLabelDropDown ySourceDropDown)
      : base()
    {
      InitializeComponent();

      if (CALNETEC.Common.CALNETECRunMode.Active)
      {
        _sourceDropDown = ySourceDropDown;

        SetBulletInfo(_sourceDropDown.SelectedBulletInfo);
        
        flpStyles.LabelClick += new EventHandler(flpStyles_LabelClick);
      }
    }

    /// <summary>
    /// Sets the spinner range to 0..100 first, then shows 6 for no-bullet info or NumberingTabMM
    /// otherwise. A tile is marked only when both BulletType and NumberStyle equal the info's, so
    /// the Bullet tile, which carries NumberStyle Undefined, matches only BulletType Bullet with
    /// NumberStyle Undefined.
    /// </summary>
    private void SetBulletInfo(PELMETRARichTextBoxBulletInfo yBulletInfo)
    {
      using (_uiEvents.PushPopSection())
      {
        spnIndent.Minimum = 0;
        spnIndent.Maximum = 100;

        if (yBulletInfo.IsNoBullet)
        {
          spnIndent.Value = 6;
        }
        else 
          spnIndent.Value = yBulletInfo.NumberingTabMM;

        // flpStyles must hold only PELMETRABulletLabel controls, because the foreach casts every
        // child to that type.
        foreach (PELMETRABulletLabel vLabel in flpStyles.Controls)
          vLabel.Selected 
            = (vLabel.BulletType == yBulletInfo.BulletType)
               && (vLabel.NumberStyle == yBulletInfo.NumberStyle);
      }
    }

    /// <summary>
    /// Builds a new bullet info from the clicked tile plus the current spinner value. For example,
    /// the Number|Period tile with the spinner at 6 gives BulletType Number, NumberStyle
    /// Number|Period and indent 6.
    /// </summary>
    private void flpStyles_LabelClick(object sender, EventArgs e)
    {
      if (_uiEvents.Enabled)
      {
        PELMETRABulletLabel vLabel = sender as PELMETRABulletLabel;
        if (vLabel != null)
        {
          _sourceDropDown.ApplySelectedBulletInfo(new PELMETRARichTextBoxBulletInfo(vLabel.BulletType, vLabel.NumberStyle, spnIndent.Value));
        }
      }
    }

    /// <summary>
    /// Changes the indent of the drop-down's stored info in place and re-applies that same object,
    /// so the selection takes the new indent and keeps its bullet type and number style.
    /// </summary>
    private void spnIndent_ValueChanged(object sender, EventArgs e)
    {
      if (_uiEvents.Enabled)
      {
        _sourceDropDown.SelectedBulletInfo.NumberingTabMM = spnIndent.Value;
        _sourceDropDown.ApplySelectedBulletInfo(_sourceDropDown.SelectedBulletInfo);
      }
    }

    #region Designer generated code

    private System.ComponentModel.IContainer components = null;
    private E2KRTFBoxBulletInfoFlowLayoutPanel flpStyles;
    private PELMETRAPanel panelIndent;
    private PELMETRASpinner spnIndent;
    private Label lblIndent;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// flpStyles is added before panelIndent, and WinForms docks in reverse z-order, so the
    /// bottom-docked indent panel takes its 25 pixels first and the fill-docked tiles get the rest.
    /// </summary>
    private void InitializeComponent()
    {
      this.flpStyles = new CALNETEC.Windows.Forms.RTFTextBoxes.E2KRTFBoxBulletInfoFlowLayoutPanel();
      this.panelIndent = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
      this.spnIndent = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner();
      this.lblIndent = new System.Windows.Forms.Label();
      this.panelIndent.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.spnIndent)).BeginInit();
      this.SuspendLayout();
      // 
      // flpStyles
      // 
      this.flpStyles.BackColor = System.Drawing.SystemColors.Window;
      this.flpStyles.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flpStyles.Location = new System.Drawing.Point(1, 1);
      this.flpStyles.Name = "flpStyles";
      this.flpStyles.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
      this.flpStyles.Size = new System.Drawing.Size(252, 397);
      this.flpStyles.TabIndex = 2;
      // 
      // panelIndent
      // 
      this.panelIndent.BackColor = System.Drawing.SystemColors.Window;
      this.panelIndent.Borders = PELMETRABorderStyle.Top;
      this.panelIndent.Controls.Add(this.spnIndent);
      this.panelIndent.Controls.Add(this.lblIndent);
      this.panelIndent.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panelIndent.Location = new System.Drawing.Point(1, 398);
      this.panelIndent.Name = "panelIndent";
      this.panelIndent.Padding = new System.Windows.Forms.Padding(2);
      this.panelIndent.Size = new System.Drawing.Size(252, 25);
      this.panelIndent.TabIndex = 3;
      // 
      // spnIndent
      // 
      this.spnIndent.Dock = System.Windows.Forms.DockStyle.Left;
      this.spnIndent.Location = new System.Drawing.Point(83, 2);
      this.spnIndent.Name = "spnIndent";
      this.spnIndent.Size = new System.Drawing.Size(56, 21);
      this.spnIndent.TabIndex = 1;
      this.spnIndent.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this.spnIndent.ValueChanged += new System.EventHandler(this.spnIndent_ValueChanged);
      // 
      // lblIndent
      // 
      this.lblIndent.Dock = System.Windows.Forms.DockStyle.Left;
      this.lblIndent.Location = new System.Drawing.Point(2, 2);
      this.lblIndent.Name = "lblIndent";
      this.lblIndent.Size = new System.Drawing.Size(81, 21);
      this.lblIndent.TabIndex = 0;
      this.lblIndent.Text = "Einzug: (mm)";
      this.lblIndent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // E2KRTFBoxBulletInfoPopupForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.BackColor = System.Drawing.SystemColors.ControlDark;
      this.ClientSize = new System.Drawing.Size(254, 424);
      this.Controls.Add(this.flpStyles);
      this.Controls.Add(this.panelIndent);
      this.Name = "E2KRTFBoxBulletInfoPopupForm";
      this.Padding = new System.Windows.Forms.Padding(1);
      this.Text = "PELMETRADocumentNumberStylePopupForm";
      this.panelIndent.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.spnIndent)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion
  }

  #endregion

  #region  E2KRTFBoxBulletInfoFlowLayoutPanel class (Implementation)

  public class E2KRTFBoxBulletInfoFlowLayoutPanel : PELMETRAFlowLayoutPanel
  {
    #region Ereignisse

    public event EventHandler LabelClick
    {
      add { Events.AddHandler(_eventKeyLabelClick, value); }
      remove { Events.RemoveHandler(_eventKeyLabelClick, value); }
    }
    protected bool IsHookedLabelClick()
    {
      return (Events[_eventKeyLabelClick] != null);
    }
    private void RaiseLabelClick(object ySender, EventArgs yArgs)
    {
      EventHandler vEventHandler = Events[_eventKeyLabelClick] as EventHandler;
      if (vEventHandler != null) vEventHandler(ySender, yArgs);
    }
    private object _eventKeyLabelClick = new object();

    #endregion

    /// <summary>
    /// Adds thirteen tiles in fixed order: none, bullet, then numbers, lower and upper letters each
    /// with period, right and double parenthesis, then lower and upper Roman. The flow break keeps
    /// the first two on one row. Each tile takes 76 plus 2 margin, so three fit in the 252-wide
    /// panel (3 × 78 = 234), giving rows of numbers, lower letters, upper letters and Romans.
    /// </summary>
    public E2KRTFBoxBulletInfoFlowLayoutPanel()
      : base()
    {
      AddLabel("Ohne", PELMETRAImageNames.BULLETS.Empty, PELMETRARichTextBoxBulletType.None);

      PELMETRABulletLabel vBulletLabel = AddLabel("Bullet", PELMETRAImageNames.BULLETS.Bullets, PELMETRARichTextBoxBulletType.Bullet);
      SetFlowBreak(vBulletLabel, true);

      AddLabel("NumbersDots", PELMETRAImageNames.BULLETS.NumbersDots, PELMETRARichTextBoxNumberStyle.Number | PELMETRARichTextBoxNumberStyle.Period);
      AddLabel("NumbersPars", PELMETRAImageNames.BULLETS.NumbersPars, PELMETRARichTextBoxNumberStyle.Number | PELMETRARichTextBoxNumberStyle.RightParenthesis);
      AddLabel("NumbersPars2", PELMETRAImageNames.BULLETS.NumbersPars2, PELMETRARichTextBoxNumberStyle.Number | PELMETRARichTextBoxNumberStyle.DoubleParenthesis);

      AddLabel("LowersDots", PELMETRAImageNames.BULLETS.LowersDots, PELMETRARichTextBoxNumberStyle.LowerCaseLetter | PELMETRARichTextBoxNumberStyle.Period);
      AddLabel("LowersPars", PELMETRAImageNames.BULLETS.LowersPars, PELMETRARichTextBoxNumberStyle.LowerCaseLetter | PELMETRARichTextBoxNumberStyle.RightParenthesis);
      AddLabel("LowersPars2", PELMETRAImageNames.BULLETS.LowersPars2, PELMETRARichTextBoxNumberStyle.LowerCaseLetter | PELMETRARichTextBoxNumberStyle.DoubleParenthesis);

      AddLabel("UppersDots", PELMETRAImageNames.BULLETS.UppersDots, PELMETRARichTextBoxNumberStyle.UpperCaseLetter | PELMETRARichTextBoxNumberStyle.Period);
      AddLabel("UppersPars", PELMETRAImageNames.BULLETS.UppersPars, PELMETRARichTextBoxNumberStyle.UpperCaseLetter | PELMETRARichTextBoxNumberStyle.RightParenthesis);
      AddLabel("UppersPars2", PELMETRAImageNames.BULLETS.UppersPars2, PELMETRARichTextBoxNumberStyle.UpperCaseLetter | PELMETRARichTextBoxNumberStyle.DoubleParenthesis);

      AddLabel("RomansLower", PELMETRAImageNames.BULLETS.RomansLower, PELMETRARichTextBoxNumberStyle.LowerCaseRoman | PELMETRARichTextBoxNumberStyle.Period);
      AddLabel("RomansUpper", PELMETRAImageNames.BULLETS.RomansUpper, PELMETRARichTextBoxNumberStyle.UpperCaseRoman | PELMETRARichTextBoxNumberStyle.Period);
    }

    protected override void OnControlAdded(ControlEventArgs e)
    {
      base.OnControlAdded(e);

      e.Control.Click += new EventHandler(Control_Click);
    }
    private void Control_Click(object sender, EventArgs e)
    {
      PELMETRABulletLabel vBulletLabel = sender as PELMETRABulletLabel;
      // Clicks from controls that are not PELMETRABulletLabel are ignored and raise no LabelClick.
      if (vBulletLabel != null)
      {
        foreach (PELMETRABulletLabel vLabel in this.E2XGetControlsArray<PELMETRABulletLabel>())
          vLabel.Selected = (vLabel == vBulletLabel);

        // The tile, not the panel, is the sender, so LabelClick listeners read the chosen
        // BulletType and NumberStyle from it.
        RaiseLabelClick(vBulletLabel, EventArgs.Empty);
      }
    }

    public PELMETRABulletLabel AddLabel(string yName, string yImageKeyName, PELMETRARichTextBoxBulletType yBulletType)
    {
      PELMETRABulletLabel vLabel = new PELMETRABulletLabel(yName, yImageKeyName, yBulletType);
      this.E2XControlAdd(vLabel);
      return vLabel;
    }
    public PELMETRABulletLabel AddLabel(string yName, string yImageKeyName, PELMETRARichTextBoxNumberStyle yNumberStyle)
    {
      PELMETRABulletLabel vLabel = new PELMETRABulletLabel(yName, yImageKeyName, yNumberStyle);
      this.E2XControlAdd(vLabel);
      return vLabel;
    }

  }

  public class PELMETRABulletLabel : PELMETRALabel
  {
    private PELMETRARichTextBoxBulletType _bulletType;
    private PELMETRARichTextBoxNumberStyle _numberStyle;

    public PELMETRARichTextBoxBulletType BulletType
    {
      set { _bulletType = value; }
      get { return _bulletType; }
    }
    public PELMETRARichTextBoxNumberStyle NumberStyle
    {
      set { _numberStyle = value; }
      get { return _numberStyle; }
    }

    public PELMETRABulletLabel(string yName, string yImageKeyName, PELMETRARichTextBoxBulletType yBulletType)
      : this(yName, yImageKeyName, yBulletType, PELMETRARichTextBoxNumberStyle.Undefined)
    {
    }
    public PELMETRABulletLabel(string yName, string yImageKeyName, PELMETRARichTextBoxNumberStyle yNumberStyle)
      : this(yName, yImageKeyName, PELMETRARichTextBoxBulletType.Number, yNumberStyle)
    {
    }
    /// <summary>
    /// Sets up a centered 76 by 76 tile preferring a 64 by 64 image; only a BulletType None tile
    /// gets a text caption set here.
    /// </summary>
    public PELMETRABulletLabel(string yName, string yImageKeyName, PELMETRARichTextBoxBulletType yBulletType, PELMETRARichTextBoxNumberStyle yNumberStyle)
      : base()
    {
      EnableMouseHighLighting = true;

      Margin = new Padding(1);
      Size = new Size(76, 76);
      ImageAlign = ContentAlignment.MiddleCenter;
      TextAlign = ContentAlignment.MiddleCenter;
      Borders = PELMETRABorderStyle.All;
      BorderMargin = new Padding(3);
      Padding = new Padding(4);

      PreferLargeImage = true;
      LargeImageSize = PELMETRAImageStoreLargeImageSize.Size_64x64;

      Name = yName;
      ImageKeyName = yImageKeyName;
      _bulletType = yBulletType;
      _numberStyle = yNumberStyle;

      if (BulletType == PELMETRARichTextBoxBulletType.None)
        Text = "Ohne";
    }
  }

  #endregion
}
