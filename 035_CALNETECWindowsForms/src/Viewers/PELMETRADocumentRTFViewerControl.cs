/*
 * A read-only rich-text viewer that loads content from strings, RTF, PELMETRADocument objects,
 * files or streams, and announces each load through PELMETRADocumentSetTextOccurred together with
 * the content's format. Each WM variant first sets the text width in millimetres and the
 * right-margin style, then delegates to its plain counterpart, so event handlers already see the
 * new layout. File loading dispatches on extension: RTF files go to LoadFile, and everything else
 * is opened and passed to PELMETRASetStream, which shows CSV, XML or other content as plain text.
 * PELMETRASetFile, PELMETRASetFileWM and PELMETRASetStream catch exceptions, log them and return
 * false. In run mode the control makes itself read-only when its handle is created.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Xml;
using System.IO;

using CALNETEC.Windows.Forms.RTFTextBoxes;
using CALNETEC.Common.Document;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.Viewers
{

  /// <summary>
  /// Read-only viewer. Every PELMETRASet* method except the NoEvent variants raises
  /// PELMETRADocumentSetTextOccurred after the content has been replaced.
  /// </summary>
  public class PELMETRADocumentRTFViewerControl : PELMETRARichTextBox, IE2KRTFTextViewerControl, IE2KControlBase
  {
    [Category("PELMETRADocumentViewerControl")]
    public event PELMETRADocumentTextEventHandler PELMETRADocumentSetTextOccurred
    {
      // Handlers are stored in the control's Events list under a private key rather than in a
      // delegate field.
      add { this.Events.AddHandler(_eventKeyPELMETRADocumentSetTextOccurred, value); }
      remove { this.Events.RemoveHandler(_eventKeyPELMETRADocumentSetTextOccurred, value); }
    }

    /// <summary>
    /// Returns whether or not the event <see cref="PELMETRADocumentSetTextOccurred"/> is
    /// hooked up to any event listeners.
    /// </summary>
    protected bool IsHookedPELMETRADocumentSetTextOccurred()
    {
      // The indexer yields null both when no handler was ever added and after the last one has
      // been removed.
      return this.Events[_eventKeyPELMETRADocumentSetTextOccurred] != null;
    }

    //the key for accessing the EventhandlerList property.
    private object _eventKeyPELMETRADocumentSetTextOccurred = new object();

    /// <summary>
    /// Raises the <see cref="PELMETRADocumentSetTextOccurred"/> event.
    /// </summary>
    private void RaisePELMETRADocumentSetTextOccurred(object ySender, PELMETRADocumentTextEventArgs yArgs)
    {

      // Call any hooked up event handlers.

      PELMETRADocumentTextEventHandler eventDelegate =
        this.Events[_eventKeyPELMETRADocumentSetTextOccurred] as PELMETRADocumentTextEventHandler;

      // The delegate is copied into a local first, so the null check and the call use the same
      // value; handlers run synchronously on the calling thread.
      if (null != eventDelegate)
      {
        eventDelegate(ySender, yArgs);
      }
    }

    /// <summary>
    /// Virtual, so derived viewers can change the default; the constructor,
    /// ShouldSerializeBackColor and ResetBackColor all read it.
    /// </summary>
    virtual protected Color GetDefaultBackColor()
    {
      return SystemColors.Window;
    }

    /// <summary>
    /// Applied to UsePrivatePELMETRAContextMenuEditText only in run mode, from OnHandleCreated.
    /// </summary>
    protected bool GetDefaultUsePrivatePELMETRAContextMenuEditText()
    {
      return true;
    }

    #region Eigenschaften

    private IContainer components = new System.ComponentModel.Container();

    /// <summary>
    /// Spacing in pixels between the tab stops used for indented XML; with the default 20 the stops
    /// fall at 0, 20, 40 … 180. The value is read only while XML is loading, so changing it does
    /// not reformat text that is already shown.
    /// </summary>
    [Category("PELMETRADocumentViewerControl"), Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    DefaultValue(20), Description("Dies gibt XMLTabsWidth(px) zurück oder legt sie fest.")]
    public int XMLTabsWidth
    {
      get { return _xmlTabsWidth; }
      set { _xmlTabsWidth = value; }
    }
    private int _xmlTabsWidth = 20;
    #endregion

    #region Overrides
    /// <summary>
    /// The getter returns the stored field rather than the base value, and the setter keeps both in
    /// step.
    /// </summary>
    [Category("PELMETRADocumentViewerControl"), Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public new Color BackColor
    {
      get { return this._backColor; }
      set
      {
        this._backColor = value;
        base.BackColor = value;
      }
    }

    /// <summary>
    /// Replaced by GetDefaultBackColor in the constructor, so Color.Empty is never visible to
    /// callers.
    /// </summary>
    private Color _backColor = Color.Empty;

    /// <summary>
    /// ShouldSerializeBackColor and ResetBackColor follow the designer's naming pattern: the
    /// designer writes BackColor only when it differs from the default.
    /// </summary>
    private bool ShouldSerializeBackColor()
    {
      return this.BackColor != this.GetDefaultBackColor();
    }

    public override void ResetBackColor()
    {
      this.BackColor = this.GetDefaultBackColor();
    }

    public PELMETRADocumentRTFViewerControl()
    {
      this.Name = "PELMETRADocumentRTFViewerControl";
      // Only the field is set here; the base control receives the color later, when
      // OnHandleCreated reassigns BackColor.
      this._backColor = this.GetDefaultBackColor();
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);

      if (CALNETECRunMode.Active)
      {
        this.ReadOnly = true;
        // The self-assignment pushes the stored color into the base control after ReadOnly is set,
        // so the viewer keeps its own background instead of the base control's.
        this.BackColor = this.BackColor;
        this.UsePrivatePELMETRAContextMenuEditText = GetDefaultUsePrivatePELMETRAContextMenuEditText();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Eigenschaften

    /// <summary>
    /// Text is hidden here without a setter, so callers must use the PELMETRASet* methods, which
    /// raise the event.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    new public string Text
    {
      get
      {
        return base.Text;
      }
    }

    /// <summary>
    /// The Rtf setter is hidden for the same reason as Text's, so RTF content has to go through the
    /// PELMETRASet* methods.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    new public string Rtf
    {
      // The cast reaches the base property; reading this.Rtf here would call this getter again and
      // recurse without end.
      get { return ((RichTextBox)this).Rtf; }
    }
    #endregion

    #region IE2KRTFTextViewerControl Members

    /// <summary>
    /// Clear does not go through any PELMETRASet* method, so no PELMETRADocumentSetTextOccurred is
    /// raised.
    /// </summary>
    void IE2KRTFTextViewerControl.PELMETRAClearText()
    {
      this.Clear();
    }

    /// <summary>
    /// The interface returns void, so the bool result is dropped; a failed load is only logged.
    /// </summary>
    void IE2KRTFTextViewerControl.PELMETRASetTextFile(string yFileName, Encoding yEncoding)
    {
      this.PELMETRASetFile(yFileName, yEncoding);
    }

    #endregion

    #region EventsRaise
    protected virtual void OnPELMETRADocumentSetTextOccurred(PELMETRADocumentTextEventArgs e)
    {
      RaisePELMETRADocumentSetTextOccurred(this, e);
    }
    #endregion

    #region PELMETRADocumentRTF

    /// <summary>
    /// Sets the content without raising PELMETRADocumentSetTextOccurred.
    /// </summary>
    new public void PELMETRASetTextNoEvent(string yText)
    {
      base.Text = yText;
    }

    new public void PELMETRASetRTFNoEvent(string yRTFText)
    {
      ((RichTextBox)this).Rtf = yRTFText;
    }

    /// <summary>
    /// Plain-text setters report PlainText as the format, RTF setters report RichText.
    /// </summary>
    public void PELMETRASetPlainText(string yText)
    {
      base.Text = yText;
      OnPELMETRADocumentSetTextOccurred(new PELMETRADocumentTextEventArgs(PELMETRADocumentTextFormat.PlainText));
    }

    public void PELMETRASetPlainTextWM(string yText)
    {
      // 170 mm and LimitToVisibleCore are the defaults shared by every WM overload.
      PELMETRASetPlainTextWM(yText, 170, PELMETRARichTextBoxRightMarginStyle.LimitToVisibleCore);
    }

    public void PELMETRASetPlainTextWM(string yText, int yWidthMM, PELMETRARichTextBoxRightMarginStyle yMarginStyle)
    {
      // The dimensions and margin style are set before the text is replaced, so handlers of the
      // event observe the final layout.
      this.SetTextDimensions(yWidthMM, 0);
      this.RightMarginStyle = yMarginStyle;
      this.PELMETRASetPlainText(yText);
    }

    public void PELMETRASetRTFText(string yRTFText)
    {
      ((RichTextBox)this).Rtf = yRTFText;
      OnPELMETRADocumentSetTextOccurred(new PELMETRADocumentTextEventArgs(PELMETRADocumentTextFormat.RichText));
    }

    public void PELMETRASetRTFTextWM(string yRTFText)
    {
      PELMETRASetRTFTextWM(yRTFText, 170, PELMETRARichTextBoxRightMarginStyle.LimitToVisibleCore);
    }

    public void PELMETRASetRTFTextWM(string yRTFText, int yWidthMM, PELMETRARichTextBoxRightMarginStyle yMarginStyle)
    {
      this.SetTextDimensions(yWidthMM, 0);
      this.RightMarginStyle = yMarginStyle;
      this.PELMETRASetRTFText(yRTFText);
    }

    /// <summary>
    /// PELMETRASetPELMETRADocument ist die empfohlene Methode, wegen event-navigation.
    /// </summary>
    public void PELMETRASetPELMETRADocument(PELMETRADocument yDocument)
    {
      // A null document throws here, and nothing in this method catches it; width and margin come
      // from the document's own info.
      this.SetTextDimensions(yDocument.DocumentInfo.TextWidthMM, 0);
      this.RightMarginStyle = PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditBorder;
      ((RichTextBox)this).Rtf = yDocument.ToRTFText();
      OnPELMETRADocumentSetTextOccurred(new PELMETRADocumentTextEventArgs(PELMETRADocumentTextFormat.PELMETRADocument));
    }
    #endregion

    #region PELMETRASetFILE

    public bool PELMETRASetFile(string yFileName)
    {
      // Encoding.Default serves as the marker for "no encoding given", which PELMETRASetStream
      // replaces with a per-format choice.
      return this.PELMETRASetFile(yFileName, Encoding.Default);
    }

    public bool PELMETRASetFile(string yFileName, Encoding yEncoding)
    {
      bool retContinue = false;

      try
      {
        // Only a final "rtf" extension is loaded natively; other extensions are passed to
        // PELMETRASetStream without the dot, for example "Data.CSV" becomes "csv".
        string extension = FileHelper.EnsureNonDottedLowerExtension(Path.GetExtension(yFileName).ToLower());

        if (extension == "rtf")
        {
          // If LoadFile throws, for example because the file is not valid RTF, the catch below
          // logs the exception and returns false.
          this.LoadFile(yFileName, RichTextBoxStreamType.RichText);
          OnPELMETRADocumentSetTextOccurred(new PELMETRADocumentTextEventArgs(PELMETRADocumentTextFormat.RichText));
          retContinue = true;
        }
        else
        {
          // The stream is closed when this block ends; PELMETRASetStream's reader also disposes it,
          // which is harmless.
          using (FileStream fs = File.OpenRead(yFileName))
          {
            retContinue = this.PELMETRASetStream(fs, extension, yEncoding);
          }
        }

      }
      catch (Exception ex)
      {
        // A null file name also ends up here, because Path.GetExtension returns null and ToLower
        // then throws.
        retContinue = false;
        DebugLogE.WriteLine(new ExceptionInfo(ex));
      }
      return retContinue;
    }

    public bool PELMETRASetFileWM(string yFileName, Encoding yEncoding)
    {
      return PELMETRASetFileWM(yFileName, yEncoding, 170, PELMETRARichTextBoxRightMarginStyle.LimitToVisibleCore);
    }

    public bool PELMETRASetFileWM(string yFileName, Encoding yEncoding, int yWidthMM, PELMETRARichTextBoxRightMarginStyle yMarginStyle)
    {
      bool retContinue = false;
      try
      {
        // The width and margin style stay changed even when the load that follows fails.
        this.SetTextDimensions(yWidthMM, 0);
        this.RightMarginStyle = yMarginStyle;
        retContinue = PELMETRASetFile(yFileName, yEncoding);
      }
      catch (Exception ex)
      {
        retContinue = false;
        DebugLogE.WriteLine(new ExceptionInfo(ex));
      }
      return retContinue;
    }
    #endregion

    #region PELMETRASetStream

    public bool PELMETRASetStream(Stream yStream)
    {
      // An empty extension falls through to the generic branch and reads the stream with
      // Encoding.Default.
      return this.PELMETRASetStream(yStream, "", Encoding.Default);
    }

    public bool PELMETRASetStream(Stream yStream, string yExtension, Encoding yEncoding)
    {
      try
      {
        // The extension is compared case-sensitively and without a dot; callers other than
        // PELMETRASetFile must pass it lowercase.
        if (yExtension == "csv")
        {
          Encoding encoding = Encoding.GetEncoding(1252);
          // Encoding has no == overload, so this compares references: only the Encoding.Default
          // instance itself selects code page 1252.
          if (yEncoding != Encoding.Default)
          {
            encoding = yEncoding;
          }
          // Disposing the reader also closes yStream, so a caller's stream cannot be reused after
          // this call; a byte-order mark, if present, overrides the chosen encoding.
          using (TextReader reader = new StreamReader(yStream, encoding))
          {
            this.PELMETRASetPlainText(reader.ReadToEnd());
          }
        }
        else if (yExtension == "xml")
        {
          Encoding encoding = Encoding.UTF8;
          if (yEncoding != Encoding.Default)
          {
            encoding = yEncoding;
          }
          using (TextReader reader = new StreamReader(yStream, encoding))
          {
            // If the XML fails to parse, ReadFromXMLReader returns an empty string, so the viewer
            // is cleared, the event is still raised and the method still returns true.
            this.PELMETRASetPlainText(this.ReadFromXMLReader(reader));

            // Selecting all text makes SelectionTabs apply to every line; the selection is left in
            // place afterwards.
            this.SelectAll();
            List<int> tabs = new List<int>();
            for (int j = 0; j < 10; j++)
            {
              tabs.Add(j * this._xmlTabsWidth);
            }
            this.SelectionTabs = tabs.ToArray();
          }
        }
        else
        {
          // Any other extension is shown unchanged as plain text in the encoding the caller
          // passed.
          using (TextReader reader = new StreamReader(yStream, yEncoding))
          {
            this.PELMETRASetPlainText(reader.ReadToEnd());
          }
        }
        return true;
      }
      catch (Exception exp)
      {
        DebugLogE.WriteLine(new ExceptionInfo(exp));
        return false;
      }
    }

    /// <summary>
    /// Unlike PELMETRASetFileWM, this method has no try block, so an exception from
    /// SetTextDimensions or RightMarginStyle reaches the caller.
    /// </summary>
    public bool PELMETRASetStreamWM(Stream yStream, string yExtension, Encoding yEncoding, int yWidthMM, PELMETRARichTextBoxRightMarginStyle yMarginStyle)
    {
      this.SetTextDimensions(yWidthMM, 0);
      this.RightMarginStyle = yMarginStyle;
      return PELMETRASetStream(yStream, yExtension, yEncoding);
    }

    /// <summary>
    /// Re-indents XML with one tab per nesting level so that it lines up with the tab stops set by
    /// PELMETRASetStream; on any failure it returns an empty string.
    /// </summary>
    private string ReadFromXMLReader(TextReader yReader)
    {
      string result = "";
      ExceptionListener listener = new ExceptionListener("ReadFromXMLReader");
      try
      {
        XmlDocument document = new XmlDocument();
        // With a null resolver, external DTDs and entities are not fetched while loading.
        document.XmlResolver = null;
        document.Load(yReader);
        StringWriter writer = new StringWriter(new StringBuilder());
        try
        {
          XmlTextWriter xmlWriter = new XmlTextWriter(writer);
          xmlWriter.Formatting = Formatting.Indented;
          xmlWriter.Indentation = 1;
          xmlWriter.IndentChar = '\t';
          document.WriteTo(xmlWriter);
          xmlWriter.Flush();
          result = writer.ToString();
        }
        finally
        {
          // The text is read out before Close, since the result has to be copied from the writer
          // first.
          writer.Close();
        }
      }
      catch (Exception exception)
      {
        result = "";
        listener.AddExceptionInfo(new ExceptionInfo(exception));
      }
      // Exceptions are collected by the listener and written to the log only after the try block,
      // in a single call.
      listener.DebugLogIfCatchedExceptions();
      return result;
    }

    #endregion

    #region IE2KControlBase Members

    /// <summary>
    /// The IE2KControlBase members forward directly to the inherited Control members.
    /// </summary>
    bool IE2KControlBase.ContainsFocus
    {
      get { return base.ContainsFocus; }
    }

    ControlCollection IE2KControlBase.Controls
    {
      get { return base.Controls; }
    }

    bool IE2KControlBase.Enabled
    {
      get
      {
        return base.Enabled;
      }
      set
      {
        base.Enabled = value;
      }
    }

    bool IE2KControlBase.IsHandleCreated
    {
      get { return base.IsHandleCreated; }
    }

    Point IE2KControlBase.Location
    {
      get
      {
        return base.Location;
      }
      set
      {
        base.Location = value;
      }
    }

    string IE2KControlBase.Name
    {
      get
      {
        return base.Name;
      }
      set
      {
        base.Name = value;
      }
    }

    Control IE2KControlBase.Parent
    {
      get
      {
        return base.Parent;
      }
      set
      {
        base.Parent = value;
      }
    }

    Size IE2KControlBase.Size
    {
      get
      {
        return base.Size;
      }
      set
      {
        base.Size = value;
      }
    }

    int IE2KControlBase.TabIndex
    {
      get
      {
        return base.TabIndex;
      }
      set
      {
        base.TabIndex = value;
      }
    }

    bool IE2KControlBase.Visible
    {
      get
      {
        return base.Visible;
      }
      set
      {
        base.Visible = value;
      }
    }

    void IE2KControlBase.BringToFront()
    {
      base.BringToFront();
    }

    void IE2KControlBase.SendToBack()
    {
      base.SendToBack();
    }

    #endregion
  }
}
