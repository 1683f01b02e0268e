/*
 * Provides a drop-down for entering a date with a time range, shown as date, start, end and
 * duration. A TimeRangeParser holds all the values: properties read from it, and every setter
 * method changes it and then writes its formatted text into the combo. The parser's change
 * notification is passed on as PELMETRATimeRangeChanged, carrying Beginn and Ende. Arrow keys
 * change the value by a minute and PageUp/PageDown by an hour, moving the start, or the duration
 * when Shift is held. The popup form edits start and end and writes them back through SetRange.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Help;


namespace CALNETEC.Windows.Forms.DropDowns
{
  /// <summary>
  /// Dropdown für Datum-Zeitbereich-Eingaben im Format: "[Datum] Von-Bis (Dauer)".
  /// </summary>
  public class PELMETRATimeRangeDropDown : PELMETRADropDownBase, IE2KHelpProvider
  {
    /// <summary>
    /// A key object for each instance, under which the event's handlers are kept in the component's
    /// Events list.
    /// </summary>
    private object  _eventKeyPELMETRATimeRangeChanged = new object();
    private bool    _useSeconds;
    private bool    _showDayOfWeek;
    private System.ComponentModel.IContainer components;
    
    /// <summary>
    /// The only store of date, start and duration; Dispose sets it to null.
    /// </summary>
    private TimeRangeParser _parser = new TimeRangeParser();
    #region Ereignisse

    [Category("PELMETRADropDown")]
    public event PELMETRATimeRangeEventHandler PELMETRATimeRangeChanged
    {
      add    { Events.AddHandler(_eventKeyPELMETRATimeRangeChanged, value); }
      remove { Events.RemoveHandler(_eventKeyPELMETRATimeRangeChanged, value); }
    }

    protected bool IsHookedPELMETRATimeRangeChanged()
    {
      return Events[_eventKeyPELMETRATimeRangeChanged] != null;
    }

    #region RaisePELMETRATimeRangeChanged(ySender, yArgs)
    private void RaisePELMETRATimeRangeChanged(object ySender, PELMETRATimeRangeEventArgs yArgs)
    {
      // The Events list holds the combined delegate, or null when no handler is attached.
      PELMETRATimeRangeEventHandler handler = (PELMETRATimeRangeEventHandler)Events[_eventKeyPELMETRATimeRangeChanged];
      if (handler != null)
      {
        handler(ySender, yArgs);
      }
    }
    #endregion

    #endregion

    #region Construction and Destruction
    public PELMETRATimeRangeDropDown()
      : base()
    {
      // This call is required by the Windows Forms Designer.
      InitializeComponent();
      // Parser changes are forwarded as PELMETRATimeRangeChanged carrying Beginn and Ende. The
      // handler is removed again in Dispose.
      _parser.TimeRangeValuesChanged += new EventHandler(_parser_TimeRangeValuesChanged);
    }
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      if (_parser != null)
      {
        // A new delegate removes the old one because delegates compare equal on target and method.
        _parser.TimeRangeValuesChanged -= new EventHandler(_parser_TimeRangeValuesChanged);
        _parser = null;
      }
      base.Dispose(disposing);
    }
    #endregion // Construction and Destruction

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // PELMETRATimeRangeDropDown
      // 
      this.Name = "PELMETRATimeRangeDropDown";
      this.SelectTextBoxTextOnEnter = true;
      this.Size = new System.Drawing.Size(153, 21);
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    #region Properties

    #region Datum-Informationen
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public TimeSpan Von
    {
      get { return _parser.Von;}
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public TimeSpan Bis
    {
      get { return _parser.Bis;}
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public TimeSpan Dauer
    {
      get { return _parser.Dauer;}
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DateTime Beginn
    {
      // Beginn is the parser date plus the start time: a date at midnight with Von 08:30 gives
      // 08:30 that day.
      get { return _parser.Datum.Add(_parser.Von); }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DateTime Ende
    {
      // Ende adds the duration to Beginn, so it can cross midnight: Von 22:00 with Dauer 3:00 ends
      // at 01:00 the next day.
      get { return _parser.Datum.Add(_parser.Von).Add(_parser.Dauer); }
    }

    [Browsable(true)]
    [Category("PELMETRADropDown.PopupForm")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(false)]
    public bool ShowDayOfWeek
    {
      // Only stored here; the popup form copies it into its date drop-downs when it is built.
      get {return _showDayOfWeek;}
      set {_showDayOfWeek = value;}
    }
    #endregion Datum-Informationen

    #region Format-Informationen
    [Browsable(true)]
    [Category("PELMETRADropDown")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(false)]
    public bool UseSeconds
    {
      get {return _useSeconds;}
      set
      {
        _useSeconds = value;
        // The field keeps the value even when the parser has already been cleared by Dispose.
        if (_parser != null)
        {
          _parser.UseSeconds = value;
          // The text is reformatted at once, so the combo shows or hides seconds without waiting
          // for the next edit.
          string text = _parser.GetTextFormatted();
          this.SetComboBoxText(text);
        }
      }
    }
    #endregion Format-Informationen
    #endregion Properties

    #region Methoden
    public void ClearDateAndRange()
    {
      // Resets the parser to the smallest date with no duration and empties the text directly,
      // instead of formatting the parser state.
      _parser.SetRange(DateTime.MinValue, new TimeSpan(0,0,0));
      string text = "";
      this.SetComboBoxText(text);
    }

    public void AddDauer(TimeSpan yDauer)
    {
      _parser.AddDauer(yDauer);
      string text = _parser.GetTextFormatted();
      this.SetComboBoxText(text);
    }

    public void SetRange(DateTime yBeginn, DateTime yEnde)
    {
      _parser.SetRange(yBeginn, yEnde);
      string text = _parser.GetTextFormatted();
      this.SetComboBoxText(text);
    }
    public void SetRange(DateTime yBeginn, TimeSpan yDauer)
    {
      _parser.SetRange(yBeginn, yDauer);
      string text = _parser.GetTextFormatted();
      this.SetComboBoxText(text);
    }
    public void SetDatumOnly(DateTime yDatum)
    {
      // The time of day of the argument is dropped; only the date goes to the parser.
      _parser.SetDatum(yDatum.Date);
      string text = _parser.GetTextFormatted();
      this.SetComboBoxText(text);
    }
    public void SetDatumAndNowIfNull(DateTime yDatum)
    {
      // A start of zero counts as no start, so a real start at exactly 00:00 is handled the same
      // way.
      if(_parser.Von == TimeSpan.Zero)
      {
        // Keine Von-Zeit: neues Datum plus aktuelle TageZeit setzen
        if (yDatum.TimeOfDay == System.TimeSpan.Zero)
        {
          // A date at midnight gets the current time: when the clock shows 14:05, the start
          // becomes 14:05 on that date, with a zero duration.
          yDatum = yDatum.Add(DateTime.Now.TimeOfDay);
        }
        _parser.SetRange(yDatum, TimeSpan.Zero);
      }
      else
      {
        // Von-Zeit vorhanden: nur Datum neu setzen
        _parser.SetDatum(yDatum.Date);
      }
      string text = _parser.GetTextFormatted();
      this.SetComboBoxText(text);
    }

    #endregion // Methoden

    #region DropDown-Überschreibungen
    protected override void OnDropDownValidateText()
    {
      // The text is taken before the base validation, because the base and external validators may
      // already change it.
      string textBeforeValidation = this.ComboText;
      // Vor der eigenen Validierung erst die Basisklassenvalidierung durchführen...
      // Dabei wird ComboText auch u.U. von externen Validierungen verändert!
      base.OnDropDownValidateText();

      // ...dann eigene Validierung
      string validatedText = _parser.ValidateText(this.ComboText);
      this.SetComboBoxText(validatedText);
      // The change notice is sent only when the final text differs from the text before either
      // validation.
      if (textBeforeValidation != this.ComboText)
      {
        this.OnPELMETRADataChangedNotification(PELMETRANotificationEventType.ControlValidate);
      }
    }

    protected override void OnComboKeyDown(KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
      {
        // Es kommt gelgentlich zu einem Komma (Pieps-Sound): wir unterdrücken das,
        //  somit stellt sich nur der Effekt/Status wie beim Drücken auf den übergeordneten Button ein
        e.SuppressKeyPress = true;
      }
      else if (e.KeyCode == Keys.Down)
      {
        // Alt+Down and Ctrl+Down are not handled here and go on to the base unchanged.
        if(e.Alt == false && e.Control == false)
        {
          // Without Shift the start moves back one minute; with Shift the duration shrinks by one
          // minute.
          this.AddTimeSpan(new TimeSpan(0,-1,0), !e.Shift);
          e.SuppressKeyPress = true;
        }
      }
      else if (e.KeyCode == Keys.Up)
      {
        this.AddTimeSpan(new TimeSpan(0,1,0), !e.Shift);
        e.SuppressKeyPress = true;
      }
      else if (e.KeyCode == Keys.Next)
      {
        // Keys.Next is PageDown, which takes off one hour in the same way.
        this.AddTimeSpan(new TimeSpan(-1,0,0), !e.Shift);
        e.SuppressKeyPress = true;
      }
      else if (e.KeyCode == Keys.Prior)
      {
        this.AddTimeSpan(new TimeSpan(1,0,0), !e.Shift);
        e.SuppressKeyPress = true;
      }
      // The base still gets every key, with SuppressKeyPress already set for the keys handled
      // above.
      base.OnComboKeyDown(e);
    }

    protected override void OnComboKeyUp(KeyEventArgs e)
    {
      base.OnComboKeyUp(e);
      // Return is suppressed on key down, so validation runs here on key up.
      if (e.KeyCode == Keys.Return)
      {
        this.OnDropDownValidateText();
      }
      // Deleting down to empty or blank text validates at once, so the cleared text reaches the
      // parser.
      if (e.KeyCode == Keys.Delete && this.ComboText.IsNullOrEmptyTrimmed())
      {
        this.OnDropDownValidateText();
      }
    }
    #endregion // DropDown-Überschreibungen

    private void AddTimeSpan(TimeSpan yTS, bool yShift)
    {
      // The flag is true when Shift is not pressed, and then the start is moved.
      if (yShift == true)
      {
        _parser.AddVon(yTS);
      }
      else
      {
        _parser.AddDauer(yTS);
      }
      string text = _parser.GetTextFormatted();
      this.SetComboBoxText(text);
    }

    protected override PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm()
    {
      return new PELMETRATimeRangeDropDownPopupForm(this);
    }

    private void _parser_TimeRangeValuesChanged(object sender, EventArgs e)
    {
      // Beginn and Ende are read after the parser has changed, so the handlers get the new range.
      this.RaisePELMETRATimeRangeChanged(this, new PELMETRATimeRangeEventArgs(this.Beginn, this.Ende));
    }

    #region IE2KHelpProvider Members

    Guid IE2KHelpProvider.HelpFormID
    {
      get { return PELMETRAHelpEventResult.CommonHelpFormID; }
    }

    void IE2KHelpProvider.ProvideHelpArgs(PELMETRAHelpRequestEventArgs e)
    {
      // The help text comes from the parser's static method and does not depend on this control's
      // state.
      string helpText = TimeRangeParser.GetHilfeText();
      e.SetHelpPlainText("Hilfe zur Zeitbereichseingabe", helpText);
    }
    #endregion

  }
}
