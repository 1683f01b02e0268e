/*
 * Holds small value carriers exchanged between the rich text box and its toolbar. These are a font
 * info extended with paragraph alignment and event arguments for assigning a text format,
 * announcing a meta text change and requesting a display refresh. Values are fixed at
 * construction, and among the members shown only CloseFormatPopup has a setter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
  [Serializable()]
  public class E2KRTFBoxFontInfo : PELMETRAFontInfo
  {
    private RichTextAlignment _alignment = RichTextAlignment.Left;

    /// <summary>
    /// Returns a new instance on every read, with empty name, size 0, regular style and Left
    /// alignment, so no instance is shared between callers.
    /// </summary>
    public static E2KRTFBoxFontInfo Empty
    {
      get
      {
        return new E2KRTFBoxFontInfo();
      }
    }
    private E2KRTFBoxFontInfo()
      : base("", 0, FontStyle.Regular)
    {
    }
    public E2KRTFBoxFontInfo(Font yFont, RichTextAlignment yAlignment)
      : base(yFont)
    {
      _alignment = yAlignment;
    }

    public RichTextAlignment Alignment
    {
      get { return _alignment; }
    }
    /// <summary>
    /// Appends the alignment to the base text, for example ',Align.Left' for the default.
    /// </summary>
    public override string ToString()
    {
      return base.ToString() + string.Format(",Align.{0}", _alignment);
    }
  }

  public class E2KRTFBoxAssignTextEventArgs : EventArgs
  {
    private E2KRTFBoxTextFormat _textFormat;
    private bool _silent;

    public E2KRTFBoxAssignTextEventArgs(E2KRTFBoxTextFormat yTextFormat, bool ySilent = false)
      : base()
    {
      _textFormat = yTextFormat;
      _silent = ySilent;
    }

    public E2KRTFBoxTextFormat TextFormat
    {
      get { return _textFormat; }
    }
    public bool Silent
    {
      get { return _silent; }
    }
  }

  public class E2KRTFBoxMetaTextChangeEventArgs : EventArgs
  {
    private E2KRTFBoxMetaTextChangeReason _reason;
    private E2KRTFBoxChangeSelectionArgs _changeArgs;
    private bool _closeFormatPopup;

    /// <summary>
    /// Only the TransferFormatChange reason presets CloseFormatPopup to true; other reasons leave
    /// it false until a handler sets it. The two-argument constructor chains here, so the same rule
    /// holds there, and without it ChangeArgs stays null.
    /// </summary>
    public E2KRTFBoxMetaTextChangeEventArgs(E2KRTFBoxMetaTextChangeReason yReason)
      : base()
    {
      _reason = yReason;
      if (yReason == E2KRTFBoxMetaTextChangeReason.TransferFormatChange)
        _closeFormatPopup = true;
    }
    public E2KRTFBoxMetaTextChangeEventArgs(E2KRTFBoxMetaTextChangeReason yReason, E2KRTFBoxChangeSelectionArgs yChangeArgs)
      : this(yReason)
    {
      _changeArgs = yChangeArgs;
    }

    public E2KRTFBoxMetaTextChangeReason Reason
    {
      get { return _reason; }
    }
    public E2KRTFBoxChangeSelectionArgs ChangeArgs
    {
      get { return _changeArgs; }
    }
    public bool CloseFormatPopup
    {
      get { return _closeFormatPopup; }
      set { _closeFormatPopup = value; }
    }
  }

  public class E2KRTFBoxRefreshDisplayRegionEventArgs : EventArgs
  {
    private E2KRTFBoxRefreshDisplayReason _reason;

    public E2KRTFBoxRefreshDisplayRegionEventArgs(E2KRTFBoxRefreshDisplayReason yReason)
      : base()
    {
      _reason = yReason;
    }

    public E2KRTFBoxRefreshDisplayReason Reason
    {
      get { return _reason; }
    }
  }


}
