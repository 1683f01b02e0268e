using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.UIEditors;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
  /// <summary>
  /// Selectable control that draws its own borders and chooses background and border colours from
  /// the disabled, read-only, pressed and highlighted states.
  /// </summary>
  public class PELMETRABorderedSelectableControl : PELMETRAFoundationControl, IE2KBorderedControl, IE2KFocusAbleControl
  {
    #region Felder

    private System.ComponentModel.IContainer components;
    private bool _isActive;
    private bool _buttonFace;
    private Timer timerCheckInactive;

    private PELMETRABorderStyle _borders = PELMETRABorderStyle.All;
    private Padding _borderMargin = new Padding(0);
    private Color _borderColor = Color.DimGray;
    private Padding _borderPadding = new Padding(0);
    private Color _foreColorDisabled = SystemColors.GrayText;
    private Color _backColorReadOnly = SystemColors.Control;
    private Color _backColorDisabled = SystemColors.Control;
    private Color _backColorDisabledDark = Color.FromArgb(204, 204, 204);
    private Color _backColorHighlight = Color.FromArgb(229, 241, 251);
    private Color _backColorPressed = Color.FromArgb(204, 228, 247);
    private Color _borderColorDisabled = Color.FromArgb(204, 204, 204);
    private Color _borderColorHighlight = SystemColors.Highlight;
    private Color _borderColorPressed = SystemColors.Highlight;

    #endregion

    #region Konstruktor

    /// <summary>
    /// Initialisiert ein neues <see cref="PELMETRABorderedSelectableControl"/>
    /// </summary>
    public PELMETRABorderedSelectableControl()
    {
      InitializeComponent();
      // Every mouse move, click and focus change triggers a full repaint, so double buffering
      // keeps that from flickering.
      this.DoubleBuffered = true;
      // Lets the control receive focus through Focus(), which SetFocus relies on.
      this.SetStyle(ControlStyles.Selectable, true);
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      this.SuspendLayout();
      this.Name = "PELMETRABorderedSelectableControl";
      this.ResumeLayout(false);
    }

    #endregion

    #region Allgemeines

    #region OnCheckActive(), IsButtonFace(), IsHighlighted(), IsPressed(), IsMouseOver(), IsMouseDown()

    /// <summary>
    /// Ermittelt, ob das Control activ gesetzt ist
    /// </summary>
    protected virtual bool OnCheckActive()
    {
      // Active means the mouse is over the control or pressed on it. Paint uses this to decide
      // whether to schedule a follow-up repaint.
      return IsMouseOver() || IsMouseDown();
    }

    /// <summary>
    /// Liefert den Wert von <see cref="ButtonFace"/> oder <see langword="false"/>
    /// </summary>
    protected virtual bool IsButtonFace()
    {
      return ButtonFace;
    }

    /// <summary>
    /// Liefert den Wert von <see cref="IsMouseOver"/>
    /// </summary>
    protected virtual bool IsHighlighted()
    {
      return IsMouseOver();
    }

    /// <summary>
    /// Liefert den Wert von <see cref="IsMouseDown"/>
    /// </summary>
    protected virtual bool IsPressed()
    {
      return IsMouseDown();
    }

    /// <summary>
    /// Ermittelt, ob sich der Mauszeiger innerhalb des Controls befindet
    /// </summary>
    /// <returns></returns>
    protected virtual bool IsMouseOver()
    {
      return this.E2XIsMouseOver();
    }

    /// <summary>
    /// Ermittelt, ob sich die Maustaste innerhalb des Controls befindet UND die Maustaste gedrückt ist (dito <see langword="Form"/>: <see langword="IsMouseCaptured"/>)
    /// </summary>
    /// <returns></returns>
    protected virtual bool IsMouseDown()
    {
      return this.E2XIsMouseDown();
    }

    #endregion

    #region OnSetFocus() und OnHasFocus()

    /// <summary>
    /// Setzt den Fokus in das <see langword="Control"/>
    /// </summary>
    protected virtual void OnSetFocus()
    {
      this.Focus();
    }

    /// <summary>
    /// Liefert den Wert von <see cref="Control.ContainsFocus"/>
    /// </summary>
    protected virtual bool OnHasFocus()
    {
      return this.ContainsFocus;
    }

    #endregion

    #region Interface IE2KLabelControl

    /// <summary>
    /// Setzt den Eingabefokus in das Control
    /// </summary>
    public void SetFocus()
    {
      this.OnSetFocus();
    }

    /// <summary>
    /// Liefert <see langword="True"/>, wenn das Control den Eingabefokus hat
    /// </summary>
    public bool HasFocus()
    {
      return this.OnHasFocus();
    }

    #endregion

    #endregion

    #region Properties

    #region Borders, BorderMargin, Color

    /// <summary>
    /// Ermittelt die Default Border (<see cref="PELMETRABorderStyle.All"></see>)
    /// </summary>
    protected virtual PELMETRABorderStyle GetDefaultBorders()
    {
      return PELMETRABorderStyle.All;
    }

    /// <summary>
    /// Ermittelt die Default BorderColor.
    /// </summary>
    protected virtual Color GetDefaultBorderColor()
    {
      return Color.DimGray;
    }

    /// <summary>
    /// Ermittelt die Default BorderMargin (<see langword="empty"/>)
    /// </summary>
    protected virtual Padding GetDefaultBorderMargin()
    {
      return Padding.Empty;
    }

    /// <summary>
    /// Liefert <see cref="BorderColorEffective"/>, setzt <see cref="BorderColor"/>
    /// </summary>
    Color IE2KBorderedControl.BorderColor
    {
      // Renderers read this through the interface, so they get the colour for the current state.
      // Writing it changes only the base BorderColor.
      get { return this.BorderColorEffective; }
      set { this.BorderColor = value; }
    }

    /// <summary>
    /// Berechnet das Padding neu und repaitn das komplette Control neu.
    /// </summary>
    /// <param name="yResetPadding">Wenn <see langword="True"/>, wird das Padding zwingend durch die Bordereinstellungen bestimmt.<br></br>
    /// Andernfalls werden die Einstellungen hierhin übernommen, wenn sie größer sind</param>
    public void PELMETRAApplyPadding(bool yResetPadding)
    {
      this.OnPELMETRAApplyPadding(yResetPadding);
    }

    /// <summary>
    /// <para>Berechnet das Padding neu und repaitn das komplette Control neu.</para>
    /// (Rechnet <see cref="BorderMargin"/> und <see cref="BorderExtraPadding"/> in <see cref="Control.Padding"/> um)
    /// </summary>
    /// <param name="yResetPadding">Wenn <see langword="True"/>, wird das Padding zwingend durch die Bordereinstellungen bestimmt.<br></br>
    /// Andernfalls werden die Einstellungen hierhin übernommen, wenn sie größer sind</param>
    protected virtual void OnPELMETRAApplyPadding(bool yResetPadding)
    {
      // With yResetPadding false, each side of Padding can only grow. For example, a current Left
      // of 10 and a border-derived Left of 4 keeps 10.
      this.Padding = PELMETRABorderedControlRenderer.PELMETRAGetPadding(this, yResetPadding);
      // Padding may be unchanged, so force a repaint to draw the new border settings.
      this.Invalidate();
    }

    /// <summary>
    /// Ermittelt/Setzt interne, auf das Control angeschlagene Erweiterung von Border-/Innenabständen
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Padding BorderExtraPadding
    {
      get { return _borderPadding; }
      // Setting this neither recomputes Padding nor repaints. Call PELMETRAApplyPadding afterwards for
      // the change to show.
      set { _borderPadding = value; }
    }

    /// <summary>
    /// Ermittelt/Setzt die aktuell verwendeten Borders
    /// </summary>
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAUserControl")]
    [Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public PELMETRABorderStyle Borders
    {
      get { return _borders; }
      set
      {
        _borders = value;
        // Passing false keeps any larger Padding already set by the user.
        OnPELMETRAApplyPadding(false);
      }
    }

    /// <summary>
    /// Muss für das Property <see cref="Borders"/> auch Existent sein!
    /// </summary>
    private bool ShouldSerializeBorders()
    {
      //dito code in Reset!!!!
      return !(this.Borders == GetDefaultBorders());
    }

    /// <summary>
    /// Setzt <see cref="Borders"/> auf ein Default zurück (muss für <see cref="Borders"/> auch Existent sein!)
    /// </summary>
    private void ResetBorders()
    {
      //dito code in ShouldSerialize!!!!
      this.Borders = GetDefaultBorders();
    }

    /// <summary>
    /// Ermittelt/Setzt die Ränder des Controls (Visuell, nach Innen).
    /// </summary>
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAUserControl")]
    public Padding BorderMargin
    {
      get { return _borderMargin; }
      set
      {
        _borderMargin = value;
        // Margin feeds the padding calculation, so Padding is recomputed here and can only grow.
        OnPELMETRAApplyPadding(false);
      }
    }

    /// <summary>
    /// Muss für das Property <see cref="BorderMargin"/> auch Existent sein!
    /// </summary>
    private bool ShouldSerializeBorderMargin()
    {
      //dito code in Reset!!!!
      return this.BorderMargin != GetDefaultBorderMargin();
    }

    /// <summary>
    /// Setzt <see cref="BorderMargin"/> auf ein Default zurück (muss für <see cref="BorderMargin"/> auch Existent sein!)
    /// </summary>
    private void ResetBorderMargin()
    {
      //dito code in ShouldSerialize!!!!
      this.BorderMargin = GetDefaultBorderMargin();
    }

    /// <summary>
    /// Ermittelt/Setzt die BorderColor
    /// </summary>
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRAUserControl")]
    public Color BorderColor
    {
      get { return _borderColor; }
      set
      {
        _borderColor = value;
        // Colour does not affect padding, but the call also invalidates, so the new colour is
        // drawn.
        OnPELMETRAApplyPadding(false);
      }
    }

    /// <summary>
    /// Muss für das Property <see cref="BorderColor"/> auch Existent sein!
    /// </summary>
    private bool ShouldSerializeBorderColor()
    {
      //dito code in Reset!!!!
      return this.BorderColor != GetDefaultBorderColor();
    }

    /// <summary>
    /// Setzt <see cref="BorderColor"/> auf ein Default zurück (muss für <see cref="BorderColor"/> auch Existent sein!)
    /// </summary>
    private void ResetBorderColor()
    {
      //dito code in ShouldSerialize!!!!
      this.BorderColor = GetDefaultBorderColor();
    }

    #endregion

    #region IsActive, ButtonFace

    /// <summary>
    /// Ermittelt, ob das Control activ geschaltet ist
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool IsActive
    {
      get { return _isActive; }
    }

    /// <summary>
    /// Ermittelt, ob das Control ButtonFace-gefärbt ist
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ButtonFace
    {
      get { return _buttonFace; }
      set { _buttonFace = value; }
    }

    #endregion

    #region Einzelne Colors, ForeColorEffective, BackColorEffective, BorderColorEffective

    /// <summary>
    /// Ermittelt/Setzt <see cref="BackColorPressed"/>
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color BackColorPressed
    {
      get { return _backColorPressed; }
      set
      {
        _backColorPressed = value;
        // State colours only affect painting, so a repaint is enough and padding is left
        // untouched.
        Invalidate();
      }
    }

    /// <summary>
    /// Ermittelt/Setzt <see cref="BackColorHighlight"/>
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color BackColorHighlight
    {
      get { return _backColorHighlight; }
      set
      {
        _backColorHighlight = value;
        Invalidate();
      }
    }

    /// <summary>
    /// Ermittelt/Setzt <see cref="BackColorReadOnly"/>
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color BackColorReadOnly
    {
      get { return _backColorReadOnly; }
      set
      {
        _backColorReadOnly = value;
        Invalidate();
      }
    }

    /// <summary>
    /// Ermittelt/Setzt <see cref="BorderColorPressed"/>
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color BorderColorPressed
    {
      get { return _borderColorPressed; }
      set
      {
        _borderColorPressed = value;
        Invalidate();
      }
    }

    /// <summary>
    /// Ermittelt/Setzt <see cref="BorderColorHighlight"/>
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color BorderColorHighlight
    {
      get { return _borderColorHighlight; }
      set
      {
        _borderColorHighlight = value;
        Invalidate();
      }
    }

    /// <summary>
    /// Ermittelt/Setzt <see cref="ForeColorDisabled"/>
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color ForeColorDisabled
    {
      get { return _foreColorDisabled; }
      set
      {
        _foreColorDisabled = value;
        Invalidate();
      }
    }

    /// <summary>
    /// Ermittelt/Setzt <see cref="BackColorDisabled"/>
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color BackColorDisabled
    {
      get { return _backColorDisabled; }
      set
      {
        _backColorDisabled = value;
        Invalidate();
      }
    }

    /// <summary>
    /// Ermittelt/Setzt <see cref="BackColorDisabledDark"/>
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color BackColorDisabledDark
    {
      get { return _backColorDisabledDark; }
      set
      {
        _backColorDisabledDark = value;
        Invalidate();
      }
    }

    /// <summary>
    /// Ermittelt/Setzt <see cref="BorderColorDisabled"/>
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color BorderColorDisabled
    {
      get { return _borderColorDisabled; }
      set
      {
        _borderColorDisabled = value;
        Invalidate();
      }
    }

    /// <summary>
    /// Liefert den entsprechend Wert der Eigenschaften <see cref="ForeColor"/> oder
    /// <see cref="ForeColorDisabled"/>
    /// </summary>
    protected Color ForeColorEffective
    {
      get
      {
        // Only the enabled state matters here. Read-only, pressed and hover do not change the text
        // colour.
        if (this.Disabled == true)
          return this.ForeColorDisabled;
        else
          return this.ForeColor;
      }
    }

    /// <summary>
    /// Liefert den entsprechenen Wert aus <see cref="BackColorDisabled"/>,
    /// <see cref="BackColorReadOnly"/>,
    /// <see cref="BackColorPressed"/>,
    /// <see cref="BackColorHighlight"/>,
    /// <see cref="BackColor"/>
    /// </summary>
    protected Color BackColorEffective
    {
      get
      {
        // Precedence is disabled, then read-only, then pressed, then highlighted, then BackColor.
        // A pressed read-only control therefore keeps its read-only colour.
        if (this.Disabled == true)
        {
            if (this.IsButtonFace() == false)
                return this.BackColorDisabled;
            else
                return this.BackColorDisabledDark;
        }
        else if (this.ReadOnly == true)
            return this.BackColorReadOnly;
        else if (this.IsPressed() == true)
            return this.BackColorPressed;
        else if (this.IsHighlighted() == true)
            return this.BackColorHighlight;
        else
            return this.BackColor;
    }
}

    /// <summary>
    /// Liefert den entsprechenen Wert aus <see cref="BorderColorDisabled"/>,
    /// <see cref="BorderColorPressed"/>,
    /// <see cref="BorderColorHighlight"/>,
    /// <see cref="BorderColor"/>
    /// </summary>
    protected Color BorderColorEffective
    {
      get
      {
        // Same order as the background but without a read-only step, so read-only controls still
        // show the hover and pressed border colours.
        if (this.Disabled == true)
          return this.BorderColorDisabled;
        else if (this.IsPressed() == true)
          return this.BorderColorPressed;
        else if (this.IsHighlighted() == true)
          return this.BorderColorHighlight;
        else
          return this.BorderColor;
      }
    }

    #endregion

    #endregion

    #region Ereignisse

    /// <summary>
    /// Overrides the generic Dispose-Clean-up to provider a custom clean-up routine.
    /// </summary>
    /// <param name="disposing">Whether or not the object is being disposed by System.ComponentModel.Component.Dispose().</param>
    protected override void Dispose(bool disposing)
    {
      // Managed children are released only on explicit disposal, not from a finalizer.
      if (disposing == true)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Repaint All bei <see cref="OnMouseMove"/>
    /// Repaint All bei <see cref="OnMouseDown"/>
    /// Repaint All bei <see cref="OnMouseUp"/>
    /// Repaint All bei <see cref="OnEnter"/>
    /// Repaint All bei <see cref="OnLeave"/>
    /// Repaint All bei <see cref="OnGotFocus"/>
    /// Repaint All bei <see cref="OnLostFocus"/>
    /// Repaint All bei <see cref="OnSizeChanged"/>
    /// Repaint All bei <see cref="OnEnabledChanged"/>
    /// Repaint All bei <see cref="OnPELMETRAReadOnlyChanged"/>
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      // State colours depend on the mouse position and buttons, so every mouse event repaints.
      this.Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      this.Invalidate();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      this.Invalidate();
    }

    protected override void OnEnter(System.EventArgs e)
    {
      base.OnEnter(e);
      this.Invalidate();
    }

    protected override void OnLeave(System.EventArgs e)
    {
      base.OnLeave(e);
      this.Invalidate();
    }

    protected override void OnGotFocus(System.EventArgs e)
    {
      base.OnGotFocus(e);
      this.Invalidate();
    }

    protected override void OnLostFocus(System.EventArgs e)
    {
      base.OnLostFocus(e);
      this.Invalidate();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      this.Invalidate();
    }

    /// <summary>
    /// <para>Repaint All</para>
    /// </summary>
    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      this.Invalidate();
    }

    /// <summary>
    /// The background colour depends on ReadOnly, so a change must repaint.
    /// </summary>
    protected override void OnPELMETRAReadOnlyChanged()
    {
      base.OnPELMETRAReadOnlyChanged();
      this.Invalidate();
    }

    #endregion

    #region OnPaintBackground(), Disabled

    /// <summary>
    /// Ermittelt, ob das Control disabled ist
    /// </summary>
    private bool Disabled
    {
      // Inverse of Enabled. It has no separate setter.
      get { return !this.Enabled; }
    }

    ///<summary>Paint the Background and draw the colored borders.</summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
      base.OnPaintBackground(e);

      // Computed before drawing, so IsActive describes the frame being painted.
      this._isActive = OnCheckActive();
      // The background fill is skipped outside run mode, while borders are drawn in both cases.
      if (CALNETECRunMode.Active == true)
        this.OnDrawBackground(e);
      this.OnDrawBorders(e);

      // While hovered or pressed, a repaint is scheduled 250 ms later. This clears the highlight
      // after the mouse leaves even if no further mouse event arrives.
      if (this._isActive)
        StartTimerCheckInactive();
    }

    protected virtual void OnDrawBackground(PaintEventArgs e)
    {
      void _FillRectangle(Graphics g, Color c, Rectangle r)
      {
        if (c != this.BackColor && c != Color.Empty || c != Color.Transparent)
          PELMETRAGraphics.FillRectangle(g, c, r);
      }

      // Only these states get a fill. Otherwise the background painted by base.OnPaintBackground
      // stays.
      if (this.IsButtonFace() || this.Disabled || this.ReadOnly)
        _FillRectangle(e.Graphics, this.BackColorEffective, e.ClipRectangle);
    }

    protected virtual void OnDrawBorders(PaintEventArgs e)
    {
      // Zero means no border flags are set, so there is nothing to draw.
      if (this.Borders != 0)
        PELMETRABorderedControlRenderer.PELMETRADrawBorders(this, e, this.ClientRectangle);
    }

    #endregion

    #region Controls & Routinen (TimerCheckInactive)

    /// <summary>
    /// Ermittelt den <see cref="Timer"/>, welcher nach Ablauf ein Neuzeichnen auslöst, damit der Aktiv-Zustand aktualisiert wird.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    private Timer TimerCheckInactiveJIT
    {
      get
      {
        // Created on first use, so controls that never become active own no timer.
        if (timerCheckInactive == null)
        {
          timerCheckInactive = new Timer(_components);
          timerCheckInactive.Tick += new EventHandler(TimerCheckInactive_Tick);
        }
        return timerCheckInactive;
      }
    }

    private void TimerCheckInactive_Tick(object sender, EventArgs e)
    {
      // One-shot. The repaint restarts the timer through OnPaintBackground only if the control is
      // still active.
      StopTimerCheckInactive();
      this.Invalidate();
    }

    /// <summary>
    /// Startet den <see cref="System.Windows.Forms.Timer"/>, welcher nach 250 ms ein Neuzeichnen auslöst.
    /// </summary>
    protected void StartTimerCheckInactive()
    {
      // A Forms timer must be handled on the UI thread, so calls from other threads are marshalled
      // there synchronously.
      if (this.InvokeRequired)
      {
        this.Invoke(new MethodInvoker(StartTimerCheckInactive));
        return;
      }
      // Stopping first restarts the countdown, so repeated paints push the check further out
      // instead of stacking.
      TimerCheckInactiveJIT.Stop();
      TimerCheckInactiveJIT.Interval = 250;
      TimerCheckInactiveJIT.Start();
    }

    /// <summary>
    /// Stoppt den <see cref="Timer"/>, welcher das Neuzeichnen zur Prüfung des Aktiv-Zustands auslöst
    /// </summary>
    protected void StopTimerCheckInactive()
    {
      if (this.InvokeRequired)
      {
        this.Invoke(new MethodInvoker(StopTimerCheckInactive));
        return;
      }
      TimerCheckInactiveJIT.Stop();
    }

    #endregion
  }
}
