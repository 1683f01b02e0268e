/*
 * Extends the rich text box with right-margin modes, a delayed painter for the area beyond the
 * text width, zoom steps, clipboard-based paste helpers, paragraph formatting through
 * EM_GETPARAFORMAT/EM_SETPARAFORMAT, and the glue for the edit context-menu interfaces. Setting
 * RightMarginStyle stores the mode and clears _rightMarginStyleApplied.
 * InternApplySetRightMarginStyle then turns the mode into RightMargin and WordWrap values once a
 * window handle exists. If that has not happened yet, OnHandleCreated schedules it 10 ms later.
 * Scroll, selection, text, size and zoom changes restart a 200 ms timer whose tick draws a border
 * line or a shaded region past the margin. All three custom events keep their handlers in the
 * inherited Events list under private key objects.
 */
#region Imports...
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Printing;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Common.Document;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.ClipBoard;
using CALNETEC.Windows.Forms.Diagnostics;
using CALNETEC.Windows.Forms.EditForms;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.TextBoxes;
#endregion

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
  /// <summary>
  /// Most interface members are implemented explicitly and forward to the inherited rich text box
  /// members. They are visible only through the interface types, which the edit context menu uses
  /// to drive the box.
  /// </summary>
  public class PELMETRARichTextBox : AdvRichTextBox, IE2KEditTextContextMenuMember, IE2KEditTextContextMenuCapabilitiesProvider, IE2KFormEditBaseTextContextMenuMember
  {
    /// <summary>
    /// Stored Events
    /// </summary>
    #region Stored events..

    private object _eventKeyRightMarginChanged = new object();

    /// <summary>
    /// Handlers are stored in the component's shared Events list under _eventKeyRightMarginChanged
    /// rather than in a delegate field. This event is raised by InternApplySetRightMarginStyle each
    /// time it ends with _rightMarginStyleApplied true.
    /// </summary>
    [Category("Geänderte Eigenschaft")]
    public event EventHandler RightMarginChanged
    {
      add
      {
        base.Events.AddHandler(this._eventKeyRightMarginChanged, value);
      }
      remove
      {
        base.Events.RemoveHandler(this._eventKeyRightMarginChanged, value);
      }
    }

    /// <summary>
    /// Returns a value indicating whether the RightMarginChanged event has subscribers.
    /// </summary>
    /// <returns>true if the event has subscribers; otherwise, false.</returns>
    protected bool IsHookedRightMarginChanged()
    {
      // The Events list holds no entry for a key until a handler is added, so null means no
      // subscribers.
      return this.Events[this._eventKeyRightMarginChanged] != null;
    }

    /// <summary>
    /// Reads the combined delegate stored under the key. The null check covers the case where no
    /// handler was ever added or all handlers were removed.
    /// </summary>
    private void RaiseRightMarginChanged(object ySender, EventArgs yArgs)
    {
      EventHandler localHandler = Events[_eventKeyRightMarginChanged] as EventHandler;
      if (localHandler != null)
      {
        localHandler(ySender, yArgs);
      }
    }

    /// <summary>
    /// Key object for ZoomFactorChanged in the Events list. Its identity is what matters, not its
    /// value.
    /// </summary>
    private object _eventKeyZoomFactorChanged = new object();

    /// <summary>
    /// Raised by the ZoomFactor setter and by OnKeyUp after a Ctrl+mouse-wheel zoom, so one key-up
    /// after a wheel zoom can raise it a second time.
    /// </summary>
    [Category("Geänderte Eigenschaft")]
    public event EventHandler ZoomFactorChanged
    {
      add
      {
        base.Events.AddHandler(this._eventKeyZoomFactorChanged, value);
      }
      remove
      {
        base.Events.RemoveHandler(this._eventKeyZoomFactorChanged, value);
      }
    }

    /// <summary>
    /// Returns a value indicating whether the ZoomFactorChanged event has subscribers.
    /// </summary>
    /// <returns>true if the event has subscribers; otherwise, false.</returns>
    protected bool IsHookedZoomFactorChanged()
    {
      return this.Events[this._eventKeyZoomFactorChanged] != null;
    }

    /// <summary>
    /// Same lookup pattern as RaiseRightMarginChanged. Nothing happens when no handler is
    /// registered.
    /// </summary>
    private void RaiseZoomFactorChanged(object ySender, EventArgs yArgs)
    {
      EventHandler localHandler = Events[_eventKeyZoomFactorChanged] as EventHandler;
      if (localHandler != null)
      {
        localHandler(ySender, yArgs);
      }
    }

    /// <summary>
    /// Key object for PELMETRAWindowMessageNotifyOccurred in the Events list.
    /// </summary>
    private object _eventKeyPELMETRAWindowMessageNotifyOccurred = new object();

    /// <summary>
    /// Raised from WndProc after base processing whenever one particular message number arrives.
    /// </summary>
    public event EventHandler PELMETRAWindowMessageNotifyOccurred
    {
      add
      {
        base.Events.AddHandler(this._eventKeyPELMETRAWindowMessageNotifyOccurred, value);
      }
      remove
      {
        base.Events.RemoveHandler(this._eventKeyPELMETRAWindowMessageNotifyOccurred, value);
      }
    }

    /// <summary>
    /// Returns a value indicating whether the PELMETRAWindowMessageNotifyOccurred event has subscribers.
    /// </summary>
    /// <returns>true if the event has subscribers; otherwise, false.</returns>
    protected bool IsHookedPELMETRAWindowMessageNotifyOccurred()
    {
      return this.Events[this._eventKeyPELMETRAWindowMessageNotifyOccurred] != null;
    }

    /// <summary>
    /// Invoked from WndProc on the thread that pumps this control's messages.
    /// </summary>
    private void RaisePELMETRAWindowMessageNotifyOccurred(object ySender, EventArgs yArgs)
    {
      EventHandler localHandler = Events[_eventKeyPELMETRAWindowMessageNotifyOccurred] as EventHandler;
      if (localHandler != null)
      {
        localHandler(ySender, yArgs);
      }
    }

    #endregion

    /// <summary>
    /// List of RightMarginStyles for selection
    /// </summary>
    public static PELMETRAListDataSource GetListRightMarginStyles()
    {
      // Each row holds a display key, a description and the enum value. LimitToVisibleCore is not
      // in this list, although RightMarginStyle accepts it.
      return new PELMETRAListDataSource(new object[,]
      {
        {"<keiner>", "Kein Rand/Textbreite verwenden", PELMETRARichTextBoxRightMarginStyle.None },
        {"Umbrechen", "An Textbreite nur umbrechen", PELMETRARichTextBoxRightMarginStyle.UseTextWidth },
        {"Rahmenlinie", "Textbreite durch Linie zeigen", PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditBorder },
        {"Schattieren", "Textbreite durch Schattierung zeigen", PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditRegion },
      });
    }

    /// <summary>
    /// Guards the margin mapping in InternApplySetRightMarginStyle. The switch runs only while
    /// Enabled is true, inside a PushPopSection scope that is disposed when the mapping ends.
    /// </summary>
    protected StatusStack _uiEvents = new StatusStack();

    /// <summary>
    /// DefaultUsePrivatePELMETRAContextMenuEditText
    /// </summary>
    protected virtual bool DefaultUsePrivatePELMETRAContextMenuEditText
    {
      // Baseline used by ShouldSerializeUsePrivatePELMETRAContextMenuEditText and
      // ResetUsePrivatePELMETRAContextMenuEditText. A derived class that overrides it changes what
      // the designer treats as the default.
      get { return false; }
    }

    [Browsable(true)]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("PELMETRARichTextBox")]
    public new int RightMargin
    {
      // Hides the base property and makes the setter private, so only the margin-style code in
      // this class can change the margin. The designer shows it read-only.
      get { return base.RightMargin; }
      private set
      {
        base.RightMargin = value;
      }
    }

    /// <summary>
    /// WordWrap
    /// </summary>
    [Browsable(true)]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("PELMETRARichTextBox")]
    public new bool WordWrap
    {
      // Read-only here. All writes go through InternSetWordWrap so that only the margin logic and
      // the constructor change wrapping.
      get { return base.WordWrap; }
    }

    /// <summary>
    /// Writes the base WordWrap directly. It is the only way this class changes wrapping, because
    /// the public WordWrap has no setter.
    /// </summary>
    private void InternSetWordWrap(bool yValue)
    {
      base.WordWrap = yValue;
    }

    /// <summary>
    /// TextDimensions
    /// </summary>
    [Browsable(true)]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("PELMETRARichTextBox")]
    public PELMETRARichTextBoxTextDimensions TextDimensions
    {
      // Goes through the virtual GetTextDimensions, so a derived class can supply dimensions
      // without calling SetTextDimensions.
      get { return GetTextDimensions(); }
    }

    /// <summary>
    /// Gets the text dimensions.
    /// </summary>
    /// <returns></returns>
    protected virtual PELMETRARichTextBoxTextDimensions GetTextDimensions()
    {
      // Returns whatever SetTextDimensions stored last. The margin code and the painter read
      // WidthPx from it.
      return _textDimensions;
    }

    /// <summary>
    /// Sets the text dimensions.
    /// </summary>
    /// <param name="yWidthMM">The width MM.</param>
    /// <param name="yHeightMM">The height MM.</param>
    public virtual void SetTextDimensions(float yWidthMM, float yHeightMM = 0)
    {
      // Only replaces the stored dimensions and does not re-apply the margin. The new width takes
      // effect the next time InternApplySetRightMarginStyle runs, for example after
      // RightMarginStyle is assigned again. Height defaults to 0.
      this._textDimensions = new PELMETRARichTextBoxTextDimensions(yWidthMM, yHeightMM);
    }

    /// <summary>
    /// Gets or sets a value indicating whether [right margin use word wrap].
    /// </summary>
    /// <value>
    /// <c>true</c> if [right margin use word wrap]; otherwise, <c>false</c>.
    /// </value>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool RightMarginUseWordWrap
    {
      // Read only by the LimitToVisibleCore mode. True wraps at the control edge with RightMargin
      // 0; false computes a pixel margin in InternSetRightMarginForLimitToVisibleCore. The initial
      // value comes from the global configuration.
      get { return _rightMarginUseWordWrap; }
      set { this._rightMarginUseWordWrap = value; }
    }


    /// <summary>
    /// Gets or sets a value indicating whether [right margin style applied].
    /// </summary>
    /// <value>
    /// <c>true</c> if [right margin style applied]; otherwise, <c>false</c>.
    /// </value>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool RightMarginStyleApplied
    {
      // The RightMarginStyle setter resets this to false. OnHandleCreated re-applies the style
      // only while it is false, and RightMarginChanged is raised only when it ends up true.
      get { return _rightMarginStyleApplied; }
      set { this._rightMarginStyleApplied = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [right margin check max width].
    /// </summary>
    /// <value>
    /// <c>true</c> if [right margin check max width]; otherwise, <c>false</c>.
    /// </value>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool RightMarginCheckMaxWidth
    {
      // When true, a text-width margin is used only if it is narrower than the control. Otherwise
      // the text-width modes fall back to None.
      get { return _rightMarginCheckMaxWidth; }
      set { this._rightMarginCheckMaxWidth = value; }
    }

    /// <summary>
    /// Sets the type of the right margin.
    /// </summary>
    /// <param name="yRightMargingStyle">The right margin style.</param>
    public void PELMETRASetRightMarginStyle(PELMETRARichTextBoxRightMarginStyle yRightMargingStyle)
    {
      // If InvokeOnlyIfRequired reports that it handled the call through the lambda, this pass
      // returns so that the style is not assigned twice.
      if (this.InvokeOnlyIfRequired(() => PELMETRASetRightMarginStyle(yRightMargingStyle)))
        return;

      this.RightMarginStyle = yRightMargingStyle;
    }

    /// <summary>
    /// Entry point for the delayed callback in OnHandleCreated. Before doing the work, it routes
    /// the call through InvokeOnlyIfRequired in the same way as PELMETRASetRightMarginStyle.
    /// </summary>
    private void InternApplySetRightMarginStyleThreadSafe()
    {
      if (this.InvokeOnlyIfRequired(InternApplySetRightMarginStyleThreadSafe))
        return;

      InternApplySetRightMarginStyle();
    }

    /// <summary>
    /// Maps RightMarginStyle onto WordWrap and RightMargin and sets _rightMarginStyleApplied. It
    /// then raises RightMarginChanged and may start the region-painting timer.
    /// </summary>
    private void InternApplySetRightMarginStyle()
    {
      // Without a handle nothing is applied and the applied flag stays false, so OnHandleCreated
      // picks the style up later.
      if (!IsHandleCreated)
        return;

      try
      {
        // When _uiEvents is disabled the mapping is skipped. The event below can still fire if an
        // earlier pass left the applied flag true.
        if (_uiEvents.Enabled)
        {
          using (_uiEvents.PushPopSection())
          {
            switch (RightMarginStyle)
            {
              // None turns wrapping off and clears the margin, so lines extend without a width
              // limit.
              case PELMETRARichTextBoxRightMarginStyle.None:
                {
                  this.InternSetWordWrap(false);
                  this.RightMargin = 0;
                  this._rightMarginStyleApplied = true;
                  break;
                }

              case PELMETRARichTextBoxRightMarginStyle.UseTextWidth:
              case PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditBorder:
              case PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditRegion:
                {
                  // Example: with WidthPx 500, a control Width of 400 and RightMarginCheckMaxWidth
                  // true, 500 < 400 fails. The flag stays false and the fallback below switches
                  // the style to None.
                  int localMargin = this.TextDimensions.WidthPx;

                  if (localMargin >= 0)
                  {
                    // With the width check off, any non-negative text width is accepted, even one
                    // wider than the control.
                    if (!RightMarginCheckMaxWidth || localMargin < this.Width)
                    {
                      this.InternSetWordWrap(false);
                      this.RightMargin = localMargin;
                      _rightMarginStyleApplied = true;

                      if (this.IsHandleCreated)
                      {
                        // Only the border and region variants need painting. Plain UseTextWidth
                        // just limits the line length.
                        if (this.RightMarginStyle != PELMETRARichTextBoxRightMarginStyle.UseTextWidth)
                        {
                          //Bereich der nicht editierbar ist farblich hinterlegen
                          StartTimerNoneEditRegion();
                        }
                      }
                    }
                  }

                  // Empty oder selber Pixel, dann gilt None
                  if (!_rightMarginStyleApplied)
                  {
                    // The fallback writes the _rightMarginStyle field, not the property, so the
                    // setter is not re-entered. After this the public style reads None.
                    this.InternSetWordWrap(false);
                    this.RightMargin = 0;
                    _rightMarginStyle = PELMETRARichTextBoxRightMarginStyle.None;
                    _rightMarginStyleApplied = true;
                  }
                  break;
                }

              case PELMETRARichTextBoxRightMarginStyle.LimitToVisibleCore:
                {
                  // With word wrap on, RightMargin 0 makes the text wrap at the visible edge of
                  // the control.
                  if (RightMarginUseWordWrap)
                  {
                    this.RightMargin = 0;
                    this.InternSetWordWrap(true);

                  }
                  else
                  {
                    this.InternSetWordWrap(false);
                    // The flag is set only if a usable margin was computed. Otherwise the style
                    // counts as not applied and no RightMarginChanged event is raised.
                    if (this.InternSetRightMarginForLimitToVisibleCore())
                      _rightMarginStyleApplied = true;
                  }
                }
                break;
            }
          }
        }

        if (_rightMarginStyleApplied)
          RaiseRightMarginChanged(this, EventArgs.Empty);
      }
      catch (Exception ex)
      {
        // Failures are logged and not rethrown, so callers such as the RightMarginStyle setter do
        // not see them.
        DebugLogE.WriteLine(new ExceptionInfo(ex));
      }
    }

    /// <summary>
    /// Computes a margin that keeps text inside the visible area and returns whether it was
    /// applied. OnSizeChanged also calls it through BeginInvoke.
    /// </summary>
    private bool InternSetRightMarginForLimitToVisibleCore()
    {
      // Rechecks the mode because the deferred call from OnSizeChanged may run after the style or
      // the wrap setting has changed.
      if (this.RightMarginStyle == PELMETRARichTextBoxRightMarginStyle.LimitToVisibleCore && !RightMarginUseWordWrap)
      {
        this.InternSetWordWrap(false);

        // Example: Width 400, a 17 px scroll bar, the selection margin shown and zoom 1.5 give
        // 383, minus 18 = 365, divided by 1.5 gives about 243.
        int value = (this.Width - SystemInformation.VerticalScrollBarWidth);

        if (this.ShowSelectionMargin)
          value -= Convert.ToInt32(12 * this.ZoomFactor);

        // Dividing by the zoom matches the painter, which multiplies RightMargin by ZoomFactor to
        // get screen pixels.
        value = Convert.ToInt32(value / this.ZoomFactor);

        // A negative result, or one that is not below the control width, leaves RightMargin
        // unchanged and returns false.
        if (value >= 0 && value < this.Width)
        {
          this.RightMargin = value;
          return true;
        }
      }

      return false;
    }


    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("PELMETRARichTextBox")]
    public PELMETRARichTextBoxBulletInfo SelectionBulletInfo
    {
      // Queries the paragraph format of the selection and starts from NoBullet. ReadFromParaFormat
      // then fills in the numbering, style, tab and offset fields the control returned.
      get
      {
        PELMETRARichTextBoxBulletInfo localResult = PELMETRARichTextBoxBulletInfo.NoBullet;

        PARAFORMAT lFormat = new PARAFORMAT();

        // The control reads cbSize to know which PARAFORMAT layout it was given, so it must be set
        // before sending.
        lFormat.cbSize = Marshal.SizeOf(typeof(PARAFORMAT));

        SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref lFormat);

        localResult.ReadFromParaFormat(lFormat.wNumbering, lFormat.wNumberingStyle, lFormat.wNumberingTab, lFormat.dxOffset);

        return localResult;
      }
      set
      {
        PARAFORMAT lFormat = new PARAFORMAT();
        lFormat.cbSize = Marshal.SizeOf(typeof(PARAFORMAT));
        // dwMask tells the control which fields to take from the struct. Fields without a mask bit
        // are left unchanged on the selection.
        lFormat.dwMask = PFM_NUMBERING | PFM_NUMBERINGSTART | PFM_NUMBERINGSTYLE | PFM_NUMBERINGTAB | PFM_OFFSET;
        value.ApplyToParaFormat(ref lFormat.wNumbering, ref lFormat.wNumberingStyle, ref lFormat.wNumberingTab, ref lFormat.dxOffset);
        // The numbering start is always 1, whatever the bullet info holds, so a newly numbered
        // list starts at 1.
        lFormat.wNumberingStart = 1;
        SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref lFormat);
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string TextViaAccessibilityObject
    {
      get
      {
        try
        {
          // Any exception from the accessibility object makes this property return an empty
          // string.
          return this.AccessibilityObject.Value;
        }
        catch { }

        return "";
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string TextLFToCRLF
    {
      get
      {
        string localText = this.Text;

        // Collapses CRLF to LF first so the expansion below cannot produce "\r\r\n". Example:
        // "a\r\nb\nc" becomes "a\nb\nc", then "a\r\nb\r\nc".
        if (localText.Contains("\r\n"))
          localText = localText.Replace("\r\n", "\n");

        return localText.Replace("\n", "\r\n");
      }
    }


    /// <summary>
    /// Static, so it is shared by every instance. It is the pause after the clipboard is cleared in
    /// the two paste helpers; values of 0 or less skip the pause.
    /// </summary>
    private static int _delayAfterClipboardClearMS = 10;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public static int DelayAfterClipboardClearMS
    {
      get { return _delayAfterClipboardClearMS; }
      set { _delayAfterClipboardClearMS = value; }
    }

    /// <summary>
    /// Static pause after new content is put on the clipboard and before Paste runs. Values of 0 or
    /// less skip it.
    /// </summary>
    private static int _delayAfterClipboardSetContentMS = 10;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public static int DelayAfterClipboardSetContentMS
    {
      get { return _delayAfterClipboardSetContentMS; }
      set { _delayAfterClipboardSetContentMS = value; }
    }

    /// <summary>
    /// OnSelectionChanged updates this instance in place. CaretPosition returns the same object, so
    /// a caller holding it sees later updates.
    /// </summary>
    private PELMETRACaretPosition _caretPosition = new PELMETRACaretPosition();

    [Browsable(true)]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("PELMETRARichTextBox")]
    public PELMETRACaretPosition CaretPosition
    {
      get { return this._caretPosition; }
    }

    /// <summary>
    /// Owns the private context menu created in UsePrivatePELMETRAContextMenuEditText. It is
    /// disposed in Dispose when disposing is true.
    /// </summary>
    private IContainer components = new System.ComponentModel.Container();

    /// <summary>
    /// Supplies fonts for PELMETRASetDocument. It is disposed after base.Dispose and then set to
    /// null.
    /// </summary>
    private PELMETRAFontCache _fontCache = new PELMETRAFontCache();

    /// <summary>
    /// Refreshed by WndProc on scroll and mouse-wheel messages and by PELMETRAGetScrollPosition.
    /// </summary>
    private Point _scrollPosition = new Point();

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Point ScrollPosition
    {
      get { return this._scrollPosition; }
    }

    #region Consts...
    /// <summary>
    /// PARAFORMAT dwMask bits. They select which paragraph fields EM_SETPARAFORMAT applies in the
    /// SelectionBulletInfo setter and in ApplyAdvParagraphFormatToSelection.
    /// </summary>
    const uint PFM_OFFSET = 4;
    const uint PFM_NUMBERING = 32;
    const uint PFM_NUMBERINGSTYLE = 8192;
    const uint PFM_NUMBERINGTAB = 16384;
    const uint PFM_NUMBERINGSTART = 32768;

    const uint PFM_STARTINDENT = 0x00000001;
    const uint PFM_RIGHTINDENT = 0x00000002;
    const uint PFM_ALIGNMENT = 0x00000008;
    const uint PFM_TABSTOPS = 0x00000010;
    const uint PFM_OFFSETINDENT = 0x80000000;

    const uint PFM_SPACEBEFORE = 0x00000040;
    const uint PFM_SPACEAFTER = 0x00000080;
    const uint PFM_LINESPACING = 0x00000100;
    const uint PFM_STYLE = 0x00000400;
    const uint PFM_BORDER = 0x00000800;
    const uint PFM_SHADING = 0x00001000;

    const uint PFM_RTLPARA = 0x00010000;
    const uint PFM_KEEP = 0x00020000;
    const uint PFM_KEEPNEXT = 0x00040000;
    const uint PFM_PAGEBREAKBEFORE = 0x00080000;
    const uint PFM_NOLINENUMBER = 0x00100000;
    const uint PFM_NOWIDOWCONTROL = 0x00200000;

    const uint PFM_DONOTHYPHEN = 0x00400000;
    const uint PFM_SIDEBYSIDE = 0x00800000;

    /// <summary>
    /// Messages after which WndProc re-reads the scroll bar positions into _scrollPosition.
    /// </summary>
    const int WM_HSCROLL = 0x0114;
    const int WM_VSCROLL = 0x0115;
    const int WM_MOUSEWHEEL = 0x20A;

    const int WM_USER = 0x0400;
    const int SB_VERT = 1;

    #endregion

    #region DllImports...

    /// <summary>
    /// Returns the thumb position of a scroll bar of the window: bar 0 is horizontal, 1 is
    /// vertical.
    /// </summary>
    [DllImport("User32.dll")]
    private extern static int GetScrollPos(IntPtr hWnd, int nBar);

    #endregion

    #region Properties...
    /// <summary>
    /// Created only in run mode by the constructor. StartTimerNoneEditRegion checks it for null
    /// before starting it.
    /// </summary>
    private System.Windows.Forms.Timer timerReShowEditRegion;
    private bool _attachToEditContextMenu = false;
    private bool _usePrivatePELMETRAContextMenuEditText = false;

    /// <summary>
    /// Set by a Ctrl+mouse-wheel event and read and cleared by the next OnKeyUp.
    /// </summary>
    private bool _zoomChanged = false;

    private bool _rightMarginStyleApplied = false;
    private bool _rightMarginCheckMaxWidth = false;
    /// <summary>
    /// Taken from the global configuration when the instance is created, so later configuration
    /// changes do not reach existing boxes.
    /// </summary>
    private bool _rightMarginUseWordWrap = E2KGUIManager.Configuration.RichTextBox.RightMarginUseWordWrap;
    private PELMETRARichTextBoxTextDimensions _textDimensions;

    private PELMETRARichTextBoxRightMarginStyle _rightMarginStyle = PELMETRARichTextBoxRightMarginStyle.None;

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(PELMETRARichTextBoxRightMarginStyle.None)]
    [Category("PELMETRARichTextBox")]
    [Description("MaxTextLength->RichMargin=0, NonEditRegion->Dimensions, LimitToVisibleCore->Breite")]
    public PELMETRARichTextBoxRightMarginStyle RightMarginStyle
    {
      // The style is stored, then the applied flag is cleared. It is applied at once only in run
      // mode with a handle; otherwise the delayed call in OnHandleCreated applies it.
      get { return this._rightMarginStyle; }
      set
      {
        _rightMarginStyle = value;
        _rightMarginStyleApplied = false;

        if (CALNETECRunMode.Active)
        {
          if (IsHandleCreated)
            InternApplySetRightMarginStyle();
        }
      }
    }

    /// <summary>
    /// Is right margin style use text width?
    /// </summary>
    /// <returns></returns>
    public bool IsRightMarginStyleUseTextWidth()
    {
      // True for the three modes whose margin comes from TextDimensions.WidthPx, the same group
      // handled by one branch in InternApplySetRightMarginStyle.
      return _rightMarginStyle == PELMETRARichTextBoxRightMarginStyle.UseTextWidth ||
             _rightMarginStyle == PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditBorder ||
             _rightMarginStyle == PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditRegion;
    }


    /// <summary>
    /// Color.Empty turns painting off: PaintNoneEditBorderOrRegionBackColor draws nothing while the
    /// color is empty.
    /// </summary>
    private Color _noneEditRegionBackColor = Color.Empty;

    /// <summary>
    /// Wenn hier etwas ausser Color.Empty eingestellt wird, der RichedTextBox einen Rand gesetzt hat und die Eigenschaft TextDimensions kein leerer Wert ist, wird der nicht verfügbare Bereich in dieser Farbe gekennzeichnet
    /// </summary>
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(typeof(Color), "Color.Empty")]
    [Category("PELMETRARichTextBox")]
    [Description("Wenn hier etwas anderes als Color.Empty eingestellt wird und RightMargin != 0 ist, wird der nicht verfügbare Bereich der Edit Region in dieser Farbe dargestellt.")]
    public Color NoneEditRegionBackColor
    {
      get { return this._noneEditRegionBackColor; }
      set
      {
        this._noneEditRegionBackColor = value;

        // Restarts the delayed painter so the new color appears without waiting for a scroll or
        // edit.
        StartTimerNoneEditRegion();
      }
    }

    /// <summary>
    /// AttachToEditContextMenu
    /// </summary>
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(false)]
    [Category("PELMETRARichTextBox")]
    [Description("Soll diese Textbox das EditContextMenu der FormEditBase triggern?")]
    public bool AttachToEditContextMenu
    {
      // Read through IE2KFormEditBaseTextContextMenuMember when the form decides whether to attach
      // its edit menu to this box.
      get { return this._attachToEditContextMenu; }
      set { _attachToEditContextMenu = value; }
    }

    /// <summary>
    /// UsePrivatePELMETRAContextMenuEditText
    /// </summary>
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("PELMETRARichTextBox")]
    [Description("Soll diese Textbox ein Private EditContextMenu erstellen?(Natürlich muss AttachToEditContextMenu false sein)")]
    public bool UsePrivatePELMETRAContextMenuEditText
    {
      get { return this._usePrivatePELMETRAContextMenuEditText; }
      set
      {
        _usePrivatePELMETRAContextMenuEditText = value;
        // A menu is created only if none is assigned yet. Setting the property back to false keeps
        // the menu that was created.
        if (_usePrivatePELMETRAContextMenuEditText && this.ContextMenuStrip == null)
        {
          // The menu joins the components container, so Dispose releases it with the box.
          ContextMenuStrip = new PELMETRAContextMenuEditText(this.components);
          ((PELMETRAContextMenuEditText)ContextMenuStrip).PELMETRASetFocusedControlAndXAble(this);

        }
      }
    }


    /// <summary>
    /// The designer finds ShouldSerialize and Reset methods by name. A value equal to the default
    /// is not written to designer code.
    /// </summary>
    private bool ShouldSerializeUsePrivatePELMETRAContextMenuEditText()
    {
      return (UsePrivatePELMETRAContextMenuEditText != DefaultUsePrivatePELMETRAContextMenuEditText);
    }

    private void ResetUsePrivatePELMETRAContextMenuEditText()
    {
      UsePrivatePELMETRAContextMenuEditText = DefaultUsePrivatePELMETRAContextMenuEditText;
    }

    [Browsable(true)]
    [ReadOnly(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("PELMETRARichTextBox")]
    public new float ZoomFactor
    {
      // The event is raised on every assignment, even when the value is unchanged. The repaint
      // timer is then restarted.
      get { return base.ZoomFactor; }
      set
      {
        base.ZoomFactor = value;
        RaiseZoomFactorChanged(this, EventArgs.Empty);

        StartTimerNoneEditRegion();
      }
    }

    public void IncrementZoomFactor()
    {
      // The bound is checked before stepping, so 3.95 becomes about 4.05. The result can slightly
      // exceed 4.
      if (ZoomFactor < 4)
        ZoomFactor += (float)0.1;
    }

    public void DecrementZoomFactor()
    {
      // 0.3 becomes about 0.2, so the lower bound can be undershot by one step in the same way.
      if (ZoomFactor > 0.25)
        ZoomFactor -= (float)0.1;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool InBeginEndUpdate
    {
      // _updating is the inherited BeginUpdate nesting count. Any value above zero suppresses
      // painting, the SelectionChanged and TextChanged events, and repaint scheduling.
      get { return this._updating > 0; }
    }

    public int PELMETRAGetOverallWidthUsingDocumentDimensions()
    {
      // Example: WidthPx 500 with a 17 px scroll bar gives 500 + 12 + 17 = 529. Without a positive
      // WidthMM the current control width is returned.
      int localResult = this.Width;

      if (this.TextDimensions.WidthMM > 0)
      {
        localResult = this.TextDimensions.WidthPx;

        localResult = localResult + 12 + SystemInformation.VerticalScrollBarWidth;
      }

      return localResult;
    }


    #endregion

    /// <summary>
    /// Default-Ctor
    /// </summary>
    public PELMETRARichTextBox()
    {
      // Outside run mode no timer is created and wrapping keeps the base default, so designer
      // instances never start region painting.
      if (CALNETECRunMode.Active)
      {
        // Box auf nowrap stellen
        InternSetWordWrap(false);

        // Timer für Non-Edit-Regionalstyle zeichnen
        timerReShowEditRegion = new System.Windows.Forms.Timer();
        // The 200 ms delay lets several quick scroll, selection or text changes collapse into one
        // paint.
        timerReShowEditRegion.Interval = 200;
        timerReShowEditRegion.Tick += new System.EventHandler(this.timerReShowEditRegion_Tick);
      }
    }

    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
      // Any error while stopping or unhooking the timer is swallowed, so disposal continues.
      try
      {
        if (this.timerReShowEditRegion != null)
        {
          this.timerReShowEditRegion.Stop();
          this.timerReShowEditRegion.Tick -= new EventHandler(this.timerReShowEditRegion_Tick);
          this.timerReShowEditRegion.Dispose();
          this.timerReShowEditRegion = null;
        }
      }
      catch { }

      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);

      // The font cache is released after base.Dispose, whatever the value of disposing.
      if (this._fontCache != null)
      {
        this._fontCache.Dispose();
        this._fontCache = null;
      }
    }


    #region Overrides...
    /// <summary>
    /// OnEnter
    /// </summary>
    /// <param name="e"></param>
    protected override void OnEnter(EventArgs e)
    {
      base.OnEnter(e);

      // Points the shared edit menu at this box when it gains focus, so menu commands act on the
      // focused box.
      if (this.PELMETRAEditContextMenu != null)
        this.PELMETRAEditContextMenu.PELMETRASetFocusedControlAndXAble(this);
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
    }
    #endregion Overrides


    /// <summary>
    /// Give the character at a given char index
    /// </summary>
    /// <param name="yIndex"></param>
    /// <returns></returns>
    public char GetCharFromCharIndex(int yIndex)
    {
      // Indexes into Text. Any index outside 0 to Length-1 returns '\0' instead of throwing.
      if (yIndex >= 0 && yIndex < this.Text.Length)
        return this.Text[yIndex];

      return '\0';
    }

    /// <summary>
    /// Return the current line content
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string CurrentLine
    {
      get { return GetCurrentLine(); }
    }

    /// <summary>
    /// CurrentLineSelectionStart
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int CurrentLineSelectionStart
    {
      get { return GetCurrentLineSelectionStart(); }
    }

    /// <summary>
    /// GetCurrentLine
    /// </summary>
    /// <returns></returns>
    private string GetCurrentLine()
    {
      // Returns the logical line that holds the caret, or an empty string when there is no text.
      string localResult = "";

      if (this.Text.Length > 0)
      {
        string[] lines = base.Lines;
        if (lines.Length == 1)
          return lines[0];

        int firstIndex = base.GetFirstCharIndexOfCurrentLine();
        // Counts '\n' before the first character of the caret's line to get a logical line index,
        // even when wrapping splits lines on screen. Example: "ab\ncd\nef" with the caret on "ef"
        // has firstIndex 6, "ab\ncd\n" splits into 3 parts, index 2, result "ef".
        int lineNumber = this.Text.Substring(0, Math.Min(Math.Max(firstIndex, 0), this.Text.Length)).Split('\n').Length - 1;
        return lineNumber < lines.Length ? lines[lineNumber] : "";
      }

      return localResult;
    }

    /// <summary>
    /// GetCurrentLineSelectionStart
    /// </summary>
    /// <returns></returns>
    private int GetCurrentLineSelectionStart()
    {
      // The column is the caret offset from the start of the line the control reports as current.
      int firstIndex = base.GetFirstCharIndexOfCurrentLine();
      return base.SelectionStart - firstIndex;
    }


    #region Timer...
    /// <summary>
    /// StartStopTimerNoneEditRegion
    /// </summary>
    /// <param name="yStartStop"></param>
    private void StartStopTimerNoneEditRegion(bool yStartStop)
    {
      // Passes true to StartTimerNoneEditRegion and false to StopTimerNoneEditRegion.
      if (yStartStop)
        StartTimerNoneEditRegion();
      else
        StopTimerNoneEditRegion();
    }

    /// <summary>
    /// StopTimerNoneEditRegion
    /// </summary>
    protected void StopTimerNoneEditRegion()
    {
      if (this.InvokeOnlyIfRequired(() => StopTimerNoneEditRegion()))
        return;

      // Stopping cancels a pending repaint of the border or region.
      this.timerReShowEditRegion.Stop();
    }

    /// <summary>
    /// StartTimerNoneEditRegion
    /// </summary>
    protected void StartTimerNoneEditRegion()
    {
      if (this.InvokeOnlyIfRequired(() => StartTimerNoneEditRegion()))
        return;

      // Starts only for the border style with a positive margin, or for the region style whatever
      // the margin. The painter repeats the same test.
      if (this.timerReShowEditRegion != null && ((this.RightMargin > 0 && this.RightMarginStyle == PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditBorder) || this.RightMarginStyle == PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditRegion))
        this.timerReShowEditRegion.Start();
    }

    /// <summary>
    /// timerReShowEditRegion_Tick
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void timerReShowEditRegion_Tick(object sender, System.EventArgs e)
    {
      if (CALNETECRunMode.Active)
      {
        // The tick stops the timer, so each start leads to at most one paint.
        this.timerReShowEditRegion.Stop();
        if ((this.RightMargin > 0 && this.RightMarginStyle == PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditBorder) || this.RightMarginStyle == PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditRegion)
          PaintNoneEditBorderOrRegionBackColor();
      }
    }
    #endregion


    /// <summary>
    /// PaintNoneEditBorderOrRegionBackColor
    /// </summary>
    private void PaintNoneEditBorderOrRegionBackColor()
    {
      // Drawing is skipped during an update cycle and while a mouse button is held. A later
      // scroll, selection or text change restarts the timer.
      if (InBeginEndUpdate) // Do not paint if in update cycle
        return;

      if (MouseButtons != System.Windows.Forms.MouseButtons.None)
        return;

      if (this.NoneEditRegionBackColor != Color.Empty)
      {
        // Drawing through CreateGraphics is not kept by the control. The next repaint erases it,
        // which is why so many change events restart the timer.
        using (Graphics lGraphics = this.CreateGraphics())
        {
          if (this.RightMargin != 0)
          {
            // _____________________________________
            // | Position von Rand mit zoom berechnen
            // | X = zoom * (RightMargin(Die Position, ab der der Rand beginnt) + 12(Breite des Randes))) + DisplayRectangle.X(X-Position des DisplayRectangle)

            // Wir verwenden quasi den Margin nur, um zu wissen, wo wir mit der schattierung beginnen sollen
            if (this._rightMarginStyle == PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditBorder)
            {
              // Example: RightMargin 300 at zoom 1.5 gives (300 + 12) * 1.5 = 468. A 1 px line is
              // drawn at DisplayRectangle.X + 468.
              int localRightMargin = Convert.ToInt32((this.RightMargin + 12) * this.ZoomFactor);

              // Rectangle für die Linie berechnen (quasi Margin + 12 und 12 ist die Breite des Borders
              Rectangle localRectangle = new Rectangle(this.DisplayRectangle.X + localRightMargin, 0, 1, this.DisplayRectangle.Height);

              // Rectangle füllen
              PELMETRAGraphics.FillRectangle(lGraphics, this.NoneEditRegionBackColor, localRectangle);
            }
            else if (this._rightMarginStyle == PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditRegion)
            {
              // Same start position as the border. Here the fill runs from that x to the right
              // edge of the display rectangle.
              int localRightMargin = Convert.ToInt32((this.RightMargin + 12) * this.ZoomFactor);

              // Rechteck 12 Pixel hinter Rechrand und bis zum Ende der Box mit ausgewählter Rand Color füllen
              Rectangle localRectangle = new Rectangle(this.DisplayRectangle.X + localRightMargin, 0, this.DisplayRectangle.Width - localRightMargin, this.DisplayRectangle.Height);

              // Rectangle füllen
              PELMETRAGraphics.FillRectangle(lGraphics, this.NoneEditRegionBackColor, localRectangle);
            }
          }
        }
      }
    }

    /// <summary>
    /// CanPaste
    /// </summary>
    /// <returns></returns>
    public bool CanPaste()
    {
      // Returns true as soon as one clipboard format can be pasted. A failing format is skipped,
      // and a failure reading the clipboard gives false.
      bool localResult = false;

      try
      {
        IDataObject lData = PELMETRAClipBoard.GetDataObject();
        if (lData != null)
        {
          string[] textFormats = lData.GetFormats();

          foreach (string localTextFormat in textFormats)
          {
            try
            {
              DataFormats.Format lTextFormat = DataFormats.GetFormat(localTextFormat);

              if (this.CanPaste(lTextFormat))
              {
                localResult = true;
                break;
              }
            }
            catch { }
          }
        }
      }
      catch { }

      return localResult;
    }

    /// <summary>
    /// PasteWithTextPasteOrder
    /// </summary>
    /// <param name="yPasteTextOrder"></param>
    public void PasteWithTextPasteOrder(params string[] yPasteTextOrder)
    {
      // Tries the given format names in order and pastes the first that is present and pasteable.
      // Otherwise it pastes the first pasteable format in the clipboard's own order.
      bool localResult = false;

      IDataObject localData = PELMETRAClipBoard.GetDataObject();
      if (localData != null)
      {
        if (yPasteTextOrder != null && yPasteTextOrder.Length > 0)
        {
          foreach (string item in yPasteTextOrder)
          {
            if (localData.PELMETRAGetDataPresent(item))
            {
              DataFormats.Format localFmt = DataFormats.GetFormat(item);
              if (this.CanPaste(localFmt))
              {
                this.Paste(localFmt);
                localResult = true;
                break;
              }
            }
          }
        }

        // Also reached when no preferred order was given. If nothing is pasteable, nothing is
        // pasted and no error is raised.
        if (!localResult)
        {
          string[] textFormats = localData.GetFormats();

          foreach (string localTextFormat in textFormats)
          {
            DataFormats.Format localFormat = DataFormats.GetFormat(localTextFormat);
            if (this.CanPaste(localFormat))
            {
              this.Paste(localFormat);
              return;
            }
          }
        }
      }
    }

    /// <summary>
    /// PELMETRASetDocument
    /// Setzt ein Document in die Box
    /// </summary>
    /// <param name="yDocument"></param>
    public void PELMETRASetDocument(PELMETRADocument yDocument)
    {
      // yDocument must not be null. The document's default font is applied before the content is
      // replaced by the generated RTF.
      this.Font = this._fontCache.GetFont(yDocument.DocumentInfo.DefaultFont);
      this.Rtf = yDocument.ToRTFText();
    }


    #region GotoLine...
    /// <summary>
    /// PELMETRAGotoLine
    /// </summary>
    /// <param name="yLine"></param>
    public bool PELMETRAGotoLine(int yLine, bool ySelect)
    {
      bool localResult = false;

      try
      {
        // BeginUpdate sits inside the try block, so the finally block always balances it with
        // EndUpdate, even when the line lookup throws.
        BeginUpdate();
        int testCharacterNumber = 0;

        string[] lines = this.Lines;  // Der zugrunde liegende Text wird als eine Reihe von Zeichenfolgen behandelt, wobei jede Zeichenfolge einer Zeile im Textfeld entspricht.
        // yLine is 1-based. Example: with lines "ab" and "cde", yLine 2 adds 2 + 1, so the caret
        // goes to offset 3.
        if (yLine <= lines.Length)
        {
          for (int x = 0; x < yLine - 1; ++x)
          {
            testCharacterNumber += (lines[x].Length + 1);
            // +1 wegen des zeilenbegrenzenden Zeichens "\n"
          }

          this.SelectionLength = 0;
          this.SelectionStart = testCharacterNumber;

          if (ySelect)
            this.SelectionLength = lines[yLine - 1].Length;

          this.ScrollToCaret();

          localResult = true;
        }
      }
      finally
      {
        EndUpdate();
      }

      return localResult;
    }

    /// <summary>
    /// PELMETRAGotoIndex
    /// </summary>
    /// <param name="yIndex"></param>
    public bool PELMETRAGotoIndex(int yIndex, bool ySelect)
    {
      bool localResult = false;

      try
      {
        BeginUpdate();
        // yIndex is 1-based. Index 5 places the caret at offset 4, and with ySelect true one
        // character is selected.
        if (yIndex > 0 && yIndex <= this.TextLength)
        {
          this.SelectionLength = 0;
          this.SelectionStart = yIndex - 1;

          if (ySelect)
            this.SelectionLength = 1;

          this.ScrollToCaret();

          localResult = true;
        }
      }
      finally
      {
        this.EndUpdate();
      }

      return localResult;
    }
    #endregion

    /// <summary>
    /// PELMETRAScrollToCaret
    /// </summary>
    public void PELMETRAScrollToCaret()
    {
      try
      {
        // Scrolls only when there is text and the caret is past the start. Errors are logged
        // rather than thrown.
        if (this.TextLength > 0 && this.SelectionStart > 0 && this.SelectionLength >= 0)
          this.ScrollToCaret();
      }
      catch (Exception e)
      {
        DebugLogE.WriteLine(string.Format("Fehler in PELMETRARichTextBox.PELMETRAScrollToCaret:\r\n{0}", new ExceptionInfo(e)));
      }
    }

    /// <summary>
    /// PELMETRAGetScrollPosition
    /// </summary>
    public Point PELMETRAGetScrollPosition()
    {
      int x = GetScrollPos(Handle, 0 /*SB_HORZ*/);
      int y = GetScrollPos(Handle, 1 /*SB_VERT*/);


      // The result is also cached in _scrollPosition, so ScrollPosition reflects this read.
      this._scrollPosition = new Point(x, y);
      return this._scrollPosition;
    }

    /// <summary>
    /// PELMETRASetForeColor
    /// </summary>
    /// <param name="yColor"></param>
    /// <param name="yStart"></param>
    /// <param name="yLength"></param>
    public void PELMETRASetForeColor(Color yColor, int yStart, int yLength)
    {
      // The selection is moved only to color a range. The selection stack section covers that
      // temporary selection change.
      using (PELMETRARichTextSelectionStack.PushPopSection(this))
      {
        this.SelectionStart = yStart;
        this.SelectionLength = yLength;
        this.SelectionColor = yColor;
      }
    }

    /// <summary>
    /// PELMETRASetForeColor
    /// </summary>
    /// <param name="yColor"></param>
    public void PELMETRASetForeColor(Color yColor)
    {
      using (PELMETRARichTextSelectionStack.PushPopSection(this))
      {
        // Selects the whole text so that every character gets the color.
        this.SelectAll();
        this.SelectionColor = yColor;
      }
    }

    /// <summary>
    /// PELMETRASetBackColor
    /// </summary>
    /// <param name="yColor"></param>
    /// <param name="yStart"></param>
    /// <param name="yLength"></param>
    public void PELMETRASetBackColor(Color yColor, int yStart, int yLength)
    {
      using (PELMETRARichTextSelectionStack.PushPopSection(this))
      {
        this.SelectionStart = yStart;
        this.SelectionLength = yLength;
        this.SelectionBackColor = yColor;
      }
    }

    /// <summary>
    /// PELMETRASetBackColor
    /// </summary>
    /// <param name="yColor"></param>
    public void PELMETRASetBackColor(Color yColor)
    {
      using (PELMETRARichTextSelectionStack.PushPopSection(this))
      {
        this.SelectAll();
        this.SelectionBackColor = yColor;
      }
    }

    /// <summary>
    /// PastePlainTextViaClipboard
    /// </summary>
    /// <param name="yText"></param>
    public void PastePlainTextViaClipboard(string yText)
    {
      // An empty string does nothing. Otherwise the clipboard is backed up, cleared, set to the
      // text and pasted, and the backup is put back.
      if (yText != "")
      {
        try
        {
          IDataObject localBackup = PELMETRAClipBoard.GetDataObject();

          PELMETRAClipBoard.Clear();

          if (_delayAfterClipboardClearMS > 0)
            Thread.Sleep(_delayAfterClipboardClearMS);

          PELMETRAClipBoard.SetText(yText);

          if (_delayAfterClipboardSetContentMS > 0)
            Thread.Sleep(_delayAfterClipboardSetContentMS);

          // Only the plain-text format is pasted, so the text arrives without formatting.
          this.Paste(DataFormats.GetFormat(DataFormats.Text));
          PELMETRAClipBoard.SetDataObject(localBackup);
        }
        catch (Exception e)
        {
          DebugLogE.WriteLine("Fehler: PastePlainTextViaClipboard\r\n{0}", new ExceptionInfo(e));
        }
      }
    }

    /// <summary>
    /// PasteRTFTextViaClipboard
    /// </summary>
    /// <param name="yRTFText"></param>
    public void PasteRTFTextViaClipboard(string yRTFText)
    {
      E2KGUIManager.DebugLog.AddIfActive("PELMETRARichTextBox", "PasteRTFTextViaClipboard: _delayAfterClipboardClearMS {0} ms",
        _delayAfterClipboardClearMS);

      try
      {
        // The clipboard content is saved first because the RTF is put on the clipboard to paste
        // it.
        IDataObject localBackup = PELMETRAClipBoard.GetDataObject();

        PELMETRAClipBoard.Clear();

        if (_delayAfterClipboardClearMS > 0)
          Thread.Sleep(_delayAfterClipboardClearMS);

        // Storing the content as the Rtf format lets Paste insert it as formatted rich text.
        PELMETRAClipBoard.SetText(yRTFText, TextDataFormat.Rtf);

        E2KGUIManager.DebugLog.AddIfActive("PELMETRARichTextBox", "PasteRTFTextViaClipboard: _delayAfterClipboardClearMS {0} ms",
          _delayAfterClipboardSetContentMS);

        if (_delayAfterClipboardSetContentMS > 0)
          Thread.Sleep(_delayAfterClipboardSetContentMS);

        this.Paste(DataFormats.GetFormat(DataFormats.Rtf));

        PELMETRAClipBoard.SetDataObject(localBackup);
      }
      catch (Exception e)
      {
        DebugLogE.WriteLine("Fehler: PasteRTFTextViaClipboard\r\n{0}", new ExceptionInfo(e));
      }
    }


    /// <summary>
    /// Used to marshal PELMETRAGetCaretPositionAtCharOffset to the UI thread.
    /// </summary>
    private delegate PELMETRACaretPosition PELMETRAGetCaretPositionAtCharOffsetDelegate(int yOffset);

    public PELMETRACaretPosition PELMETRAGetCaretPositionAtCharOffset(int yOffset)
    {
      if (this.InvokeRequired)
        return (PELMETRACaretPosition)this.Invoke(new PELMETRAGetCaretPositionAtCharOffsetDelegate(this.PELMETRAGetCaretPositionAtCharOffset), yOffset);

      PELMETRACaretPosition localResult = new PELMETRACaretPosition();

      try
      {
        int oldSelectionStart = this.SelectionStart;
        int oldSelectionLength = this.SelectionLength;

        // Selecting one character makes OnSelectionChanged update _caretPosition. Line and column
        // are copied, then the old selection is restored.
        this.SelectionStart = yOffset;
        this.SelectionLength = 1;

        localResult.LineZ = this.CaretPosition.LineZ;
        localResult.ColumnZ = this.CaretPosition.ColumnZ;

        this.SelectionStart = oldSelectionStart;
        this.SelectionLength = oldSelectionLength;
      }
      catch (Exception e)
      {
        DebugLogE.WriteLine(new ExceptionInfo(e));
      }

      return localResult;
    }


    /// <summary>
    /// Holds the caret line recorded by the last TextChanged outside an update cycle.
    /// </summary>
    private int _lastLineChanged = -1;

    #region PELMETRATraceLog...
    /// <summary>
    /// WndProc
    /// </summary>
    /// <param name="m"></param>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
    protected override void WndProc(ref Message m)
    {
      // Base processing runs first, so the event and the scroll read see the state after the
      // message was handled.
      base.WndProc(ref m);

      // Only this one message number raises PELMETRAWindowMessageNotifyOccurred; every other message
      // passes through without an event.
      if (m.Msg == 8270)
      {
        this.RaisePELMETRAWindowMessageNotifyOccurred(this, EventArgs.Empty);
      }

      // Keeps ScrollPosition current for scrolling by scroll bar or mouse wheel.
      if (m.Msg == WM_HSCROLL || m.Msg == WM_VSCROLL || m.Msg == WM_MOUSEWHEEL)
      {
        this._scrollPosition = this.PELMETRAGetScrollPosition();
      }
    }
    #endregion

    /// <summary>
    /// OnPaint
    /// </summary>
    /// <param name="e"></param>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      // Writes the margin style and text width to the trace log on every paint.
      PELMETRATraceLog.AddLine(this, string.Format("OnPaint RightMarging {0} TextWidth{1}", this.RightMarginStyle, this.TextDimensions.WidthPx));
    }


    /// <summary>
    /// OnHandleCreated
    /// </summary>
    /// <param name="e"></param>
    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);

      // Sicherstellen, dass AutoWordSelection verfügbar ist.
      if (!base.AutoWordSelection)
      {
        // When the property reads false, it is set true and then false again, so it ends at its
        // earlier value.
        base.AutoWordSelection = true;

        base.AutoWordSelection = false;
      }

      // Bullet indent in pixels for the rich text control.
      base.BulletIndent = 24;

      if (CALNETECRunMode.Active)
      {
        if (!this._rightMarginStyleApplied)
        {
          // Delayed 10 ms after handle creation. The flag is checked again inside because a
          // RightMarginStyle assignment may have applied the style meanwhile.
          E2KGUIManager.Timers.ExecuteCallBack(10, () =>
            {
              if (!this._rightMarginStyleApplied)
              {
                this.InternApplySetRightMarginStyleThreadSafe();
              }
            });
        }
      }
    }

    /// <summary>
    /// OnGotFocus
    /// </summary>
    /// <param name="e"></param>
    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
    }

    /// <summary>
    /// OnLostFocus
    /// </summary>
    /// <param name="e"></param>
    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);
    }

    /// <summary>
    /// OnMouseUp
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
    }

    /// <summary>
    /// OnVScroll
    /// </summary>
    /// <param name="e"></param>
    protected override void OnVScroll(EventArgs e)
    {
      base.OnVScroll(e);

      // Scrolling moves the painted area, so it is repainted unless an update cycle is running.
      if (!this.InBeginEndUpdate)
      {
        StartTimerNoneEditRegion();
      }
    }

    /// <summary>
    /// OnHScroll
    /// </summary>
    /// <param name="e"></param>
    protected override void OnHScroll(EventArgs e)
    {
      base.OnHScroll(e);

      if (!this.InBeginEndUpdate)
      {
        StartTimerNoneEditRegion();
      }
    }

    /// <summary>
    /// OnSelectionChanged
    /// </summary>
    /// <param name="e"></param>
    protected override void OnSelectionChanged(EventArgs e)
    {
      // The caret is updated before the update check, so it stays current during BeginUpdate.
      // PELMETRAGetCaretPositionAtCharOffset relies on this.
      this._caretPosition.ColumnZ = base.SelectionStart - base.GetFirstCharIndexOfCurrentLine();
      this._caretPosition.LineZ = this.GetLineFromCharIndex(base.GetFirstCharIndexOfCurrentLine());

      if (!InBeginEndUpdate)
      {
        // Subscribers to SelectionChanged are not notified while an update cycle is open.
        base.OnSelectionChanged(e);
        StartTimerNoneEditRegion();
      }
    }

    /// <summary>
    /// OnTextChanged
    /// </summary>
    /// <param name="e"></param>
    protected override void OnTextChanged(EventArgs e)
    {
      // During an update cycle TextChanged is not raised, and neither the caret line nor the
      // repaint is updated.
      if (!InBeginEndUpdate)
      {
        base.OnTextChanged(e);

        this._lastLineChanged = this.CaretPosition.Line;
        StartTimerNoneEditRegion();
      }
    }

    /// <summary>
    /// OnSizeChanged
    /// </summary>
    /// <param name="e"></param>
    protected override void OnSizeChanged(System.EventArgs e)
    {
      base.OnSizeChanged(e);

      if (CALNETECRunMode.Active)
      {
        if (IsHandleCreated)
        {
          // In LimitToVisibleCore without word wrap, a size change recomputes the margin after the
          // resize through BeginInvoke, and the region timer is not started.
          if (RightMarginStyle == PELMETRARichTextBoxRightMarginStyle.LimitToVisibleCore)
          {
            if (!RightMarginUseWordWrap)
            {
              this.BeginInvoke(new BoolGetterDelegate(this.InternSetRightMarginForLimitToVisibleCore));
              return;
            }
          }
          else
          {
            StartTimerNoneEditRegion();
          }
        }
      }
    }

    /// <summary>
    /// OnMouseWheel
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);

      // Only Control alone counts. Ctrl+Shift+wheel does not mark a zoom change.
      if (ModifierKeys == Keys.Control)
      {
        this._zoomChanged = true;
      }
    }

    /// <summary>
    /// OnKeyUp
    /// </summary>
    /// <param name="e"></param>
    protected override void OnKeyUp(KeyEventArgs e)
    {
      base.OnKeyUp(e);

      // Two particular KeyData values, each including Control, step the zoom up or down by 0.1
      // through the ZoomFactor setter, which raises its own event.
      if (e.KeyData == (Keys.LButton | Keys.RButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Control))
      {
        IncrementZoomFactor();
      }
      else if (e.KeyData == (Keys.LButton | Keys.MButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Control))
      {
        DecrementZoomFactor();
      }

      // A zoom made earlier with Ctrl+wheel raises ZoomFactorChanged at the next key release,
      // whatever key it is.
      if (this._zoomChanged)
      {
        RaiseZoomFactorChanged(this, EventArgs.Empty);

        StartTimerNoneEditRegion();
      }
      this._zoomChanged = false;
    }


    #region IE2KEditTextContextMenuMember...
    /// <summary>
    /// This box reports that it cannot open the menu itself, and Open does nothing.
    /// </summary>
    bool IE2KEditTextContextMenuMember.CanOpen
    {
      get { return false; }
    }

    void IE2KEditTextContextMenuMember.Open()
    {
    }
    #endregion

    #region IE2KEditTextContextMenuCapabilitiesProvider...
    /// <summary>
    /// TextBoxCan
    /// </summary>
    /// <param name="yCommandVerb"></param>
    /// <returns></returns>
    bool IE2KEditTextContextMenuCapabilitiesProvider.TextBoxCan(string yCommandVerb)
    {
      // Paste and select-all are answered by this box's own checks. Any other verb is delegated to
      // the shared menu logic.
      if (yCommandVerb == "TEXT_PASTE")
        return this.CanPaste();
      if (yCommandVerb == "TEXT_MARKALL")
        return this.CanSelectAll();
      return PELMETRAContextMenuEditText.TextBoxCan(yCommandVerb, this);
    }

    /// <summary>
    /// CanSelectAll
    /// </summary>
    /// <returns></returns>
    public bool CanSelectAll()
    {
      // Select-all is offered only when there is at least one character.
      return this.TextLength > 0;
    }
    #endregion

    #region IE2KEditTextContextMenuMember...

    bool IE2KEditTextContextMenuMember.CanTrimMultiLine
    {
      get { return true; }
    }

    void IE2KEditTextContextMenuMember.TrimMultiLines()
    {
      // Calls with the defaults, so only the selection is trimmed if one exists, otherwise the
      // whole text.
      this.PELMETRATrimMultiLines();
    }
    #endregion

    /// <summary>
    /// Löschen/Delete
    /// </summary>
    public void Delete()
    {
      // Replaces the selection with nothing. With no selection the text is unchanged.
      this.SelectedText = "";
    }



    #region TrimLines(U.v.a. für Stammdaten / Look und/oder Null-Werte ...
    /// <summary>
    /// PELMETRATrimMultiLines
    /// </summary>
    /// <param name="ySelectionOnly"></param>
    public void PELMETRATrimMultiLines(bool ySelectionOnly = true, bool yStripEmptyLines = false)
    {
      System.Text.StringBuilder localBuilder = new StringBuilder();

      // Selection mode applies only when text is selected and ySelectionOnly is true. Otherwise
      // every line is trimmed and the result is trimmed as a whole.
      if ((this.SelectionLength > 0) & ySelectionOnly)
      {
        int lngPosition = base.SelectionStart;
        string[] localLines = this.SelectedText.E2XSplitToLines();

        for (int i = 0; i < localLines.Length; i++)
        {
          localBuilder.PELMETRAAppendLine(localLines[i].Trim());
        }

        string localText = localBuilder.ToString();
        this.SelectedText = localText;
        // The caret is returned to where the selection began, and the rebuilt text is selected
        // again.
        base.SelectionStart = lngPosition;
        this.SelectionLength = localText.Length;
      }
      else
      {
        string[] localLines = this.Lines;

        for (int i = 0; i < localLines.Length; i++)
        {
          localBuilder.PELMETRAAppendLine(localLines[i].Trim());
        }
        // Example: lines "  a " and " b" become "a" and "b". The final Trim removes the line break
        // after the last line.
        this.Text = localBuilder.ToString().Trim();
      }
    }
    #endregion

    #region IE2KFormEditBaseTextContextMenuMember...

    bool IE2KFormEditBaseTextContextMenuMember.PELMETRAShouldAttachToFormEditBaseTextContextMenu
    {
      get { return this.AttachToEditContextMenu; }
    }

    void IE2KFormEditBaseTextContextMenuMember.PELMETRAAttachToFormEditBaseTextContextMenu(IE2KEditTextContextMenuOwner yParent)
    {
      // Nothing happens unless AttachToEditContextMenu is true. The flag passed tells the menu
      // whether the box has no context menu of its own yet.
      if (this._attachToEditContextMenu)
      {
        if (ContextMenuStrip == null)
          yParent.PELMETRAEditTextContextMenu.PELMETRASetContextMenuStripAndTrapEvents(this, true);
        else
          yParent.PELMETRAEditTextContextMenu.PELMETRASetContextMenuStripAndTrapEvents(this, false);
      }
    }
    #endregion

    /// <summary>
    /// PELMETRAEditContextMenu
    /// </summary>
    private IE2KEditTextContextMenu PELMETRAEditContextMenu
    {
      get
      {
        // Returns null when there is no strip or when the strip does not implement the edit menu
        // interface.
        if (this.ContextMenuStrip != null)
          return this.ContextMenuStrip as IE2KEditTextContextMenu;

        return null;
      }
    }


    #region Modul-Formatierung
    /// <summary>
    /// Paragraph-Informationen nur für den Cursor bzw. die Zeile mit dem Cursor abfragen
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public E2KRTFAdvParagraphFormat GetSelectionAdvParagraphFormat()
    {
      PARAFORMAT lTmpFormat = new PARAFORMAT();
      lTmpFormat.cbSize = Marshal.SizeOf<PARAFORMAT>(lTmpFormat);


      // Without advanced typography no query is sent, and the result is built from a struct with
      // only cbSize set.
      if (ACTIVATE_ADVANCEDTYPOGRAPHY)
      {
        SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref lTmpFormat);
      }

      return new E2KRTFAdvParagraphFormat(lTmpFormat);
    }

    /// <summary>
    /// Gibt die Paragraph-Informationen ausgehend vom aktuellen Cursor an die RTB weiter
    /// SpaceAfter gibt einen Luftraum zum nächsten Paragraph
    /// nach dem gerade eingefügten Paragrafen. Höherer Wert bedeutet größerer Abstand, größere Lücke.
    /// ACHTUNG: Es sollte in die Aufrufkette ein Beginupdate/EndUpdate integriert sein, da
    /// sonst der Text für den sichtbaren Bereich immer neu updatet bzw. der Cursor stark flackert!
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public void ApplyAdvParagraphFormatToSelection(PELMETRARichtTextBoxAdvParagraphFormatFlag yFlags, E2KRTFBoxParagraphFormat p)
    {
      // Only the paragraph fields named in yFlags get a mask bit. The others stay as they are on
      // the selection.
      PARAFORMAT lBoxParaformat = new PARAFORMAT();
      lBoxParaformat.cbSize = Marshal.SizeOf<PARAFORMAT>(lBoxParaformat);

      if (ACTIVATE_ADVANCEDTYPOGRAPHY)
      {
        if (yFlags.HasFlag(PELMETRARichtTextBoxAdvParagraphFormatFlag.SpaceBefore))
        {
          lBoxParaformat.dwMask |= PFM_SPACEBEFORE;
          // PARAFORMAT spacing values are in twips, so the point values are converted first.
          lBoxParaformat.dySpaceBefore = PELMETRAGraphics.E2XPointsToTwips(p.SpaceBeforePts);
        }
        if (yFlags.HasFlag(PELMETRARichtTextBoxAdvParagraphFormatFlag.SpaceAfter))
        {
          lBoxParaformat.dwMask |= PFM_SPACEAFTER;
          lBoxParaformat.dySpaceAfter = PELMETRAGraphics.E2XPointsToTwips(p.SpaceAfterPts);
        }
        if (yFlags.HasFlag(PELMETRARichtTextBoxAdvParagraphFormatFlag.LineSpacing))
        {
          lBoxParaformat.dwMask |= PFM_LINESPACING;
          lBoxParaformat.dyLineSpacing = PELMETRAGraphics.E2XPointsToTwips(p.LineSpacingPts);
          // The rule byte tells the control how to interpret dyLineSpacing.
          lBoxParaformat.bLineSpacingRule = (byte)p.LineSpacingRule;
        }

        SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref lBoxParaformat);
      }
    }
    #endregion

    #region IE2KEditTextContextMenuMember Members

    /// <summary>
    /// Each explicit member below forwards to the matching member of the rich text box.
    /// </summary>
    string IE2KEditTextContextMenuMember.Name
    {
      get { return this.Name; }
      set { this.Name = value; }
    }

    bool IE2KEditTextContextMenuMember.Enabled
    {
      get { return this.Enabled; }
      set { this.Enabled = value; }
    }

    bool IE2KEditTextContextMenuMember.ReadOnly
    {
      get { return this.ReadOnly; }
      set { this.ReadOnly = value; }
    }

    bool IE2KEditTextContextMenuMember.CanUndo
    {
      get { return this.CanUndo; }
    }

    bool IE2KEditTextContextMenuMember.CanRedo
    {
      get { return this.CanRedo; }
    }

    bool IE2KEditTextContextMenuMember.CanSelect
    {
      get { return this.CanSelect; }
    }

    void IE2KEditTextContextMenuMember.Undo()
    {
      this.Undo();
    }

    void IE2KEditTextContextMenuMember.Redo()
    {
      this.Redo();
    }

    void IE2KEditTextContextMenuMember.Copy()
    {
      this.Copy();
    }

    void IE2KEditTextContextMenuMember.Cut()
    {
      this.Cut();
    }

    void IE2KEditTextContextMenuMember.Clear()
    {
      this.Clear();
    }

    void IE2KEditTextContextMenuMember.Paste()
    {
      this.Paste();
    }

    bool IE2KEditTextContextMenuMember.Focus()
    {
      return this.Focus();
    }

    void IE2KEditTextContextMenuMember.Select()
    {
      this.Select();
    }

    void IE2KEditTextContextMenuMember.SelectAll()
    {
      this.SelectAll();
    }
    #endregion

    /// <summary>
    /// Marked serializable so its values can be stored.
    /// </summary>
    [Serializable]
    public enum PELMETRARichTextBoxParagraphReshow
    {
      All = 0,
      LastLineOnly = 1,
    }
  }
}
