/*
 * A WinForms user control wraps one ComboBox so the user can pick or type either a time of day or
 * a duration, optionally prefixed with a weekday. The selection lives in _selectedTime.
 * SetSelectedTime stores it, SetComboTextAccordingToSelection renders it through OnBuildText and
 * OnFormatTimeSpan, and ParseSelectedTimeFromComboText reads typed text back into it. The
 * drop-down list is rebuilt by FillComboWithTimeValues from the range, step and seconds settings.
 * The combo handlers turn clicks, keys and list picks into selection changes and raise
 * TimeValueChanged and the notification events only while _uiEvents.Enabled holds, whereas
 * programmatic text updates run inside a _uiEvents.PushPopSection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Common.Helpers;

namespace CALNETEC.Windows.Forms.DropDowns
{
  /// <summary>
  /// Bietet Auswahl von Zeitangaben.
  /// Kann einzelne Zeitpunkte oder Zeitbereiche bearbeiten.
  /// Je nach Einstellung können auch Tage mit angegeben werden.
  /// </summary>
  [Designer(typeof(PELMETRATimeDropDownDesigner), typeof(IDesigner))]
  public class PELMETRATimeDropDown : PELMETRAUserControl, IChangedNotifier, IE2KEventNotifier, IReadOnlyControllable
  {

    #region "Designer Events"
    /// <summary>
    /// Each instance gets its own key object, and the handlers for ReadOnlyChanged are stored under
    /// it in the inherited Events list rather than in a delegate field.
    /// </summary>
    private object _eventKeyReadOnlyChanged = new object();
    [Category("PELMETRATimeDropDown")]
    public event EventHandler ReadOnlyChanged
    {
      add { base.Events.AddHandler(_eventKeyReadOnlyChanged, value); }
      remove { base.Events.RemoveHandler(_eventKeyReadOnlyChanged, value); }
    }
    /// <summary>
    /// Lets derived classes check whether anyone subscribed before building event arguments.
    /// </summary>
    protected bool IsHookedReadOnlyChanged()
    {
      return base.Events[_eventKeyReadOnlyChanged] != null;
    }
    private void RaiseReadOnlyChanged(object ySender, EventArgs yArgs)
    {
      // The stored delegate is looked up and cast on every raise; with no subscriber the lookup
      // yields null and nothing is called.
      var action = base.Events[_eventKeyReadOnlyChanged] as EventHandler;
      if (action != null)
      {
        action(ySender, yArgs);
      }
    }

    /// <summary>
    /// Key for TimeValueChanged, which the combo handlers raise with the value read from TimeValue
    /// after a user-driven change.
    /// </summary>
    private object _eventKeyTimeValueChanged = new object();
    [Category("PELMETRATimeDropDown")]
    public event TimeValueEventHandler TimeValueChanged
    {
      add { base.Events.AddHandler(_eventKeyTimeValueChanged, value); }
      remove { base.Events.RemoveHandler(_eventKeyTimeValueChanged, value); }
    }
    protected bool IsHookedTimeValueChanged()
    {
      return base.Events[_eventKeyTimeValueChanged] != null;
    }
    private void RaiseTimeValueChanged(object ySender, TimeValueEventArgs yArgs)
    {
      var action = base.Events[_eventKeyTimeValueChanged] as TimeValueEventHandler;
      if (action != null)
      {
        action(ySender, yArgs);
      }
    }

    /// <summary>
    /// Key for ChangedNotification, raised only from OnPELMETRADataChangedNotification right after
    /// PELMETRAEventOccurred.
    /// </summary>
    private object _eventKeyChangedNotification = new object();
    public event EventHandler ChangedNotification
    {
      add { base.Events.AddHandler(_eventKeyChangedNotification, value); }
      remove { base.Events.RemoveHandler(_eventKeyChangedNotification, value); }
    }
    protected bool IsHookedChangedNotification()
    {
      return base.Events[_eventKeyChangedNotification] != null;
    }
    private void RaiseChangedNotification(object ySender, EventArgs yArgs)
    {
      var action = base.Events[_eventKeyChangedNotification] as EventHandler;
      if (action != null)
      {
        action(ySender, yArgs);
      }
    }

    /// <summary>
    /// Key for PELMETRAEventOccurred, raised from OnPELMETRADataChangedNotification and directly
    /// from combo_Validated.
    /// </summary>
    private object _eventKeyPELMETRAEventOccurred = new object();
    public event PELMETRANotificationEventHandler PELMETRAEventOccurred
    {
      add { base.Events.AddHandler(_eventKeyPELMETRAEventOccurred, value); }
      remove { base.Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value); }
    }
    protected bool IsHookedPELMETRAEventOccurred()
    {
      return base.Events[_eventKeyPELMETRAEventOccurred] != null;
    }
    private void RaisePELMETRAEventOccurred(object ySender, PELMETRANotificationEventArgs yArgs)
    {
      var action = base.Events[_eventKeyPELMETRAEventOccurred] as PELMETRANotificationEventHandler;
      if (action != null)
      {
        action(ySender, yArgs);
      }
    }
    #endregion

    #region "Nested Types"
    /// <summary>
    /// Chooses how text is parsed: TimeOfDay uses TimeParser and wraps values into a single day,
    /// while Duration uses TimeRangeParser and keeps whole days.
    /// </summary>
    public enum TimeSourceType
    {
      TimeOfDay,
      Duration
    }
    #endregion

    private System.Windows.Forms.ComboBox combo;

    /// <summary>
    /// Handles prevention of event recursion
    /// </summary>
    StatusStack _uiEvents = new StatusStack();

    /// <summary>
    /// Current selection. TimeSpan.Zero doubles as "nothing selected" for ClearOnEmpty, the
    /// drop-down preselection and the double-click shortcut.
    /// </summary>
    TimeSpan _selectedTime = TimeSpan.Zero;
    string _emptyString = "";

    #region "Zeitbereichssteuerung"
    /// <summary>
    /// These three values together define the list entries built by GetListTimeValues. Changing any
    /// of them through its property rebuilds the list at once.
    /// </summary>
    int _rangeStartHour = 7;
    int _rangeEndHour = 19;
    int _rangeIncrement = 30;
    /// <summary>
    /// Matches GetDefaultDayOfWeekStartTime, so ShouldSerializeDayOfWeekStartTime reports false for
    /// an untouched control.
    /// </summary>
    TimeSpan _dowStartTime = new TimeSpan(7, 0, 0);
    #endregion

    /// <summary>
    /// Zugriff auf internes Combo-Steuerelement.
    /// </summary>
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRATimeDropDown")]
    public System.Windows.Forms.ComboBox NativeComboBox
    {
      get { return combo; }
    }

    /// <summary>
    /// Ausland der darzustellenden Zeitangaben.
    /// Z.B. wenn 7 : keine Angaben unter 07:00 und wenn
    /// 19 : keine Angaben über 19:00 im DropDown
    /// </summary>
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(7), Category("PELMETRATimeDropDown")]
    public int RangeStartHour
    {
      get { return _rangeStartHour; }
      set
      {
        _rangeStartHour = value;
        // Only the list is rebuilt here; the currently shown text and selection stay unchanged.
        FillComboWithTimeValues();
      }
    }
    /// <summary>
    /// Aufland der darzustellenden Zeitangaben.
    /// Z.B. wenn 7 : keine Angaben unter 07:00 und wenn
    /// 19 : keine Angaben über 19:00 im DropDown
    /// </summary>
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(19), Category("PELMETRATimeDropDown")]
    public int RangeEndHour
    {
      get { return _rangeEndHour; }
      set
      {
        _rangeEndHour = value;
        FillComboWithTimeValues();
      }
    }
    /// <summary>
    /// Schrittweise darzustellender Unterschied zwischen 2 Zeitangaben in der Liste.
    /// Z.B. 30 : Angaben im Drop-Down in 30min-Schritten
    /// </summary>
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(30), Category("PELMETRATimeDropDown")]
    public int RangeIncrement
    {
      get { return _rangeIncrement; }
      set
      {
        _rangeIncrement = value;
        FillComboWithTimeValues();
      }
    }

    bool _readOnly;
    /// <summary>
    /// Handles read-only state. Read-only state inhibits chaning stored data
    /// of the control.
    /// </summary>
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false), Category("PELMETRATimeDropDown")]
    public bool ReadOnly
    {
      get { return _readOnly; }
      set
      {
        _readOnly = value;
        // Every assignment reapplies the state and raises ReadOnlyChanged, even if the value did
        // not change.
        ApplyReadOnlyChanged();
      }
    }
    void ApplyReadOnlyChanged()
    {
      // Setting Enabled on the combo must happen on the thread that owns the control, so calls
      // from other threads are re-run through Invoke.
      if (InvokeRequired)
      {
        Invoke(new MethodInvoker(ApplyReadOnlyChanged));
        return;
      }
      combo.Enabled = !_readOnly;
      OnReadOnlyChanged();
    }
    protected virtual void OnReadOnlyChanged()
    {
      RaiseReadOnlyChanged(this, EventArgs.Empty);
    }

    TimeSourceType _timeSourceTyp;
    /// <summary>
    /// Legt fest, welche Daten dieses Control darstellen kann.
    /// </summary>
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(TimeSourceType.TimeOfDay), Category("PELMETRATimeDropDown")]
    public TimeSourceType TimeSourceTyp
    {
      get { return _timeSourceTyp; }
      set
      {
        // The list is refilled before the text is rebuilt, and the text is then rebuilt twice, the
        // second time with a reason string for the debug log.
        _timeSourceTyp = value;
        FillComboWithTimeValues();
        SetComboTextAccordingToSelection();
        // Force re-applying time source dependent changes e.g. list of values)
        SetComboTextAccordingToSelection("TimeSourceTyp");
      }
    }

    bool _clearOnEmpty;
    /// <summary>
    /// Legt fest, ob bei nicht selektierter Zeitangabe das Control leer bleibt
    /// oder "00:00" anzeigen soll.
    /// Gilt nur wenn das Control nicht den Focus hat.
    /// </summary>
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false), Category("PELMETRATimeDropDown"), Description("Gilt nur für nicht focused!")]
    public bool ClearOnEmpty
    {
      get
      {
        return _clearOnEmpty;
      }
      set
      {
        _clearOnEmpty = value;
        // Only the display changes; the stored selection stays TimeSpan.Zero-based and is not
        // altered.
        SetComboTextAccordingToSelection("ClearOnEmpty");
      }
    }
    /// <summary>
    /// Bei keiner Zeitselektion einzutragender Ersatztext.
    /// Gilt nur wenn das Control nicht den Focus hat und wenn ClearOnEmpty aktiv ist.
    /// </summary>
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(""), Category("PELMETRATimeDropDown"), Description("Gilt nur für nicht focused!")]
    public string EmptyString
    {
      get
      {
        return _emptyString;
      }
      set
      {
        _emptyString = value;
        SetComboTextAccordingToSelection("EmptyString");
      }
    }

    bool _showSeconds;
    /// <summary>
    /// Legt fest, ob Sekundenangaben mit einblenden oder stets auf null belassen.
    /// </summary>
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false), Category("PELMETRATimeDropDown")]
    public bool ShowSeconds
    {
      get
      {
        return _showSeconds;
      }
      set
      {
        _showSeconds = value;
        // The list entries are formatted with or without seconds, so they are regenerated before
        // the current text is redrawn.
        FillComboWithTimeValues();
        SetComboTextAccordingToSelection("ShowSeconds");
      }
    }

    /// <summary>
    /// Liefert Wochentag der aktuiellen Zeitangabe als Kontext.
    /// Legt nichts fest!
    /// </summary>
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(PELMETRADayOfWeek.Undefined), Category("PELMETRATimeDropDown.DOW")]
    public PELMETRADayOfWeek DayOfWeek
    {
      get { return _dow; }
      set
      {
        // The list is not refilled here; only the current text is redrawn with the new weekday
        // prefix.
        _dow = value;
        SetComboTextAccordingToSelection("DayOfWeek");
      }
    }
    PELMETRADayOfWeek _dow;

    /// <summary>
    /// Legt bei Verwendung der DayOfWeek-Funktion fest, ab welcher Tageszeit das Datum der nächste
    /// Tag als Referenz angenommen werden soll.
    /// Ist bei DayOfWeek == none ohne Bedeutung und wird ignoriert.
    /// 
    /// Beispiel: bei DayOfWeek == Monday und DayOfWeekStartTime == 7:00
    ///   Uhrzeit bis 7:00 wird als folgender Tag angenommen
    ///   z.B. 2:00 => Tuesday 2:00, 6:59:59 => Tuesday 06:59:59
    ///        ab 7:00 <= Monday 7:00
    /// </summary>
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), 
      Category("PELMETRATimeDropDown.DOW")]
    public TimeSpan DayOfWeekStartTime
    {
      get { return _dowStartTime; }
      set
      {
        _dowStartTime = value;
        SetComboTextAccordingToSelection("DayOfWeekStartTime");
      }
    }
    /// <summary>
    /// Name-based ShouldSerialize/Reset pair recognised by the WinForms designer, used in place of
    /// a DefaultValue attribute because a TimeSpan default cannot be given as an attribute constant
    /// here.
    /// </summary>
    bool ShouldSerializeDayOfWeekStartTime()
    {
      return DayOfWeekStartTime != GetDefaultDayOfWeekStartTime();
    }
    void ResetDayOfWeekStartTime()
    {
      DayOfWeekStartTime = GetDefaultDayOfWeekStartTime();
    }
    TimeSpan GetDefaultDayOfWeekStartTime()
    {
      return new TimeSpan(7, 0, 0);
    }

    /// <summary>
    /// Legt die ausgewählte Zeit fest.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public TimeSpan TimeValue
    {
      // Reading goes through GetSelectedTime, so callers get the same seconds handling as
      // TimeFormatted.
      get { return GetSelectedTime(); }
      set
      {
        // Runs outside a _uiEvents section, so the resulting combo text change can reach
        // combo_TextChanged with events enabled.
        SetSelectedTime (value, "TimeValue.Set");
      }
    }

    /// <summary>
    /// Liefert Selektierte Zeit als formatierten String
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string TimeFormatted
    {
      // Uses the static TimeSpanFormatted, not OnFormatTimeSpan, so no weekday prefix appears in
      // this string.
      get { return TimeSpanFormatted(GetSelectedTime(), _showSeconds); }
    }
    /// <summary>
    /// Below one day the result is zero-padded hours and minutes, e.g. 7 h 5 min gives "07:05". At
    /// 24 hours and above the floored TotalHours is used, e.g. 25.5 h with seconds gives
    /// "25:30:00", and 100 h gives "100:00" because "#00" does not cap the digits.
    /// </summary>
    public static string TimeSpanFormatted(TimeSpan yTS, bool yShowSeconds)
    {
      string retval = "";
      // Frei Tage, Stunden, Minuten angeben
      if (yTS.TotalHours >= 24)
      {
        // From 24 hours on the total hours are shown instead of wrapping, e.g. 1 day 2 h 5 min gives
        // "26:05".
        retval = String.Format("{0:#00}:{1:00}", Math.Floor(yTS.TotalHours), yTS.Minutes);
      }
      else
      {
        retval = String.Format("{0:00}:{1:00}", yTS.Hours, yTS.Minutes);
      }
      if (yShowSeconds)
      {
        retval += String.Format(":{0:00}", yTS.Seconds);
      }
      return retval;

    }

    bool _pelmetraMouseWheelSelectionOnlyFocused = false;
    /// <summary>
    /// Legt fest, ob Mausradtätigkeit nur bei fokussiertem Control
    /// eine Änderung der Selektion verursacht.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool PELMETRAMouseWheelSelectionOnlyFocused
    {
      get { return _pelmetraMouseWheelSelectionOnlyFocused; }
      set { _pelmetraMouseWheelSelectionOnlyFocused = value; }
    }

    #region "TimeValue Functions"
    /// <summary>
    /// Liefert Selektierte Zeit
    /// </summary>
    /// <returns></returns>
    public TimeSpan GetSelectedTime()
    {
      // Verhindert doppelte TimeSpans (HH:MM:SS und HH:MM:00)
      return PELMETRADateTimeHelpers.StripToHHMM(_selectedTime, _showSeconds);
    }
    /// <summary>
    /// Zeitangabe selektieren
    /// Aktualisiert den sichtbaren Text.
    /// </summary>
    public void ParseSelectedTimeFromComboText()
    {
      // Reads combo.Text, so it must run on the UI thread and is marshalled there when needed.
      if (InvokeRequired)
      {
        Invoke(new MethodInvoker(ParseSelectedTimeFromComboText));
        return;
      }
      // The whole parse, including the text rewrite done by SetSelectedTime, runs inside a section
      // of _uiEvents. Callers therefore raise any value-changed events themselves.
      using (var sec = _uiEvents.PushPopSection())
      {
        // Any weekday prefix is removed first so the parsers only see the time part.
        var comboText = GetComboTextStripped(combo.Text);
        if (_timeSourceTyp == TimeSourceType.Duration)
        {
          var timeRangeParser = new TimeRangeParser();
          SetSelectedTime(timeRangeParser.ExpandTime(DateTime.Now, comboText, TimeParserBehaviour.Default),
            "ParseSelectedTimeFromComboText(TimeRangeParser)");
        }
        else
        {
          var timeParser = new TimeParser();
          timeParser.Behaviour = TimeParserBehaviour.Default;
          SetSelectedTime(timeParser.ParseAsTimeSpan(comboText),
            "ParseSelectedTimeFromComboText(TimeParser)");
        }
      }
    }
    /// <summary>
    /// TimeSpan.TryParse sets the out value to TimeSpan.Zero on failure, so unparsable text, such
    /// as an empty item, yields zero rather than an exception.
    /// </summary>
    TimeSpan ParseTimeSpan(string yText)
    {
      TimeSpan retval = TimeSpan.Zero;
      TimeSpan.TryParse(GetComboTextStripped(yText), out retval);
      return retval;
    }
    /// <summary>
    /// The whole text is upper-cased before matching the day prefixes, so "mo, 08:00" and "Mo,
    /// 08:00" both reduce to "08:00". Without a weekday set, the text is returned unchanged.
    /// </summary>
    string GetComboTextStripped(string yText)
    {
      string retval = yText;
      // Remove leading DOW
      if (DayOfWeek != PELMETRADayOfWeek.Undefined)
      {
        retval = StringHelpers.RemoveLeadingString(retval.ToUpper(),
          new string[] { "MO,", "DI,", "MI,", "DO,", "FR,", "SA,", "SO," }).Trim();
      }
      return retval;
    }

    /// <summary>
    /// The typed text is parsed first, so the step applies to what the user sees and not to a stale
    /// selection. A step that would go negative is dropped: 00:10 minus 15 min gives -5 min and
    /// leaves the value as it is.
    /// </summary>
    void AddTimeSpan(TimeSpan yTS)
    {
      ParseSelectedTimeFromComboText();
      if (_selectedTime.Add(yTS).TotalMinutes >= 0)
      {
        // Punkt einen drüber
        SetSelectedTime(_selectedTime.Add(yTS), "KeyUp/Down");
      }
    }

    /// <summary>
    /// Public entry point. When yFireEvent is false, the update runs inside a _uiEvents section, so
    /// the text change it causes does not count as a user edit.
    /// </summary>
    public void SetSelectedTime(TimeSpan yTS, bool yFireEvent = false, string yReason = "")
    {
      if (yFireEvent)
      {
        SetSelectedTime(yTS, yReason);
      }
      else
      {
        // Do not fire e.g. IsDirty events!
        using (var lck = this._uiEvents.PushPopSection())
        {
          SetSelectedTime(yTS, yReason);
        }
      }
    }

    /// <summary>
    /// Zeitangabe selektieren
    /// Aktualisiert den sichtbaren Text.
    /// </summary>
    /// <param name="yTS"></param>
    void SetSelectedTime(TimeSpan yTS, string yReason = "")
    {
      // Seconds are handled before the day wrap below and again after it, so both paths end with
      // the same precision.
      _selectedTime = PELMETRADateTimeHelpers.StripToHHMM(yTS, _showSeconds);

      // Für Datenbindung IMMER das Datum setzen!
      if (_timeSourceTyp == TimeSourceType.TimeOfDay)
      {
        // Adding to today's date and taking TimeOfDay drops whole days and folds negatives. 26:00
        // becomes 02:00, and -01:00 becomes 23:00 of the previous day. Duration values skip this
        // and may exceed 24 hours.
        _selectedTime = PELMETRADateTimeHelpers.StripToHHMM(DateTime.Today.Add(_selectedTime).TimeOfDay, _showSeconds);
      }
      SetComboTextAccordingToSelection();
      DebugLog.WriteLine(String.Format("SetSelectedTime.{0}: ComboText = '{1}'", yReason, combo.Text));
    }

    /// <summary>
    /// Resets to TimeSpan.Zero, which OnBuildText shows as empty or as EmptyString when
    /// ClearOnEmpty is set. No events are raised here; combo_KeyUp raises them after calling this.
    /// </summary>
    public void ClearSelectedTime()
    {
      _selectedTime = TimeSpan.Zero;
      SetComboTextAccordingToSelection();
      DebugLog.WriteLine(String.Format("ClearSelectedTime {0}", combo.Text));
    }

    protected void SetComboTextAccordingToSelection(string yReason = "")
    {
      if (InvokeRequired)
      {
        // The combo text is set on the UI thread; the reason is passed along so the marshalled
        // call logs the same way.
        Invoke(new StringTellerDelegate(SetComboTextAccordingToSelection), new object[] {yReason});
        return;
      }

      // Setting combo.Text fires TextChanged. The section around it stops combo_TextChanged from
      // reporting this programmatic rewrite as a user edit.
      using (var lck = this._uiEvents.PushPopSection())
      {
        SetComboBoxText(OnBuildText());
      }

      DebugLog.WriteLine(String.Format("SetComboBoxText.{0}: ComboText = '{1}'", yReason, combo.Text));
    }
    private void SetComboBoxText(string yText)
    {
      if (InvokeRequired)
      {
        Invoke(new StringTellerDelegate(SetComboBoxText), new object[] {yText});
        return;
      }

      combo.Text = yText;
    }
    /// <summary>
    /// Overridable hook for the shown text. The default shows the formatted time, and only for a
    /// zero selection with ClearOnEmpty does it switch to an empty string or EmptyString.
    /// </summary>
    protected virtual string OnBuildText()
    {
      string retval = OnFormatTimeSpan(_selectedTime, false);

      // empty string if no time selected
      if (_selectedTime == TimeSpan.Zero && ClearOnEmpty)
      {
        // While the control has focus, the text is left empty so the user can type without first
        // deleting the replacement text.
        if (this.Focused)
        {
          retval = "";
        }
        else
        {
          retval = _emptyString;
        }
      }
      return retval;
    }
    /// <summary>
    /// The yForDataSource flag is passed by callers but not used by this default implementation.
    /// </summary>
    protected virtual string OnFormatTimeSpan(TimeSpan yTimeSpan, bool yForDataSource)
    {
      string retval = PELMETRAFormatHelpers.TimeFormatted(yTimeSpan, false, _showSeconds);
      // Switch to 3-days function
      if (_dow != PELMETRADayOfWeek.Undefined)
      {
        // With a weekday set, times before DayOfWeekStartTime belong to the following day. With
        // Monday and 07:00, 06:30 gets the weekday one step after Monday and 07:00 gets Monday
        // itself.
        var dow = _dow.PELMETRADowShort(false);
        // Compares the raw TimeSpan, so for durations of a day or more the prefix is always the
        // base weekday.
        if (yTimeSpan < this.DayOfWeekStartTime)
        {
          dow = _dow.PELMETRADowAdd(1).PELMETRADowShort(false);
        }
        // Trim removes padding the formatter may add before the day prefix is joined on.
        retval = dow + ", " + retval.Trim();
      }
      return retval;
    }
    #endregion

    #region "CTOR"
    public PELMETRATimeDropDown()
    {
      // The list and initial text are set up before the combo handlers are attached, so these
      // first text changes reach no handler.
      InitializeComponent();

      // Fill the combo with time definitions
      FillComboWithTimeValues();

      SetComboTextAccordingToSelection();

      combo.DropDown += combo_DropDown;
      combo.DropDownClosed += combo_DropDownClosed;
      combo.KeyDown += combo_KeyDown;
      combo.KeyUp += combo_KeyUp;
      combo.SelectionChangeCommitted += combo_SelectionChangeCommitted;
      combo.SelectedValueChanged += combo_SelectedValueChanged;
      combo.Validated += combo_Validated;
      combo.MouseClick += combo_MouseClick;
      combo.TextChanged += combo_TextChanged;
      combo.MouseWheel += Combo_MouseWheel;
    }
    private void InitializeComponent()
    {
      this.combo = new System.Windows.Forms.ComboBox();
      this.SuspendLayout();
      this.combo.Dock = System.Windows.Forms.DockStyle.Top;
      this.combo.Location = new System.Drawing.Point(0, 0);
      this.combo.Name = "combo";
      this.combo.Size = new System.Drawing.Size(150, 21);
      this.combo.TabIndex = 0;
      this.Controls.Add(this.combo);
      this.Name = "PELMETRATimeDropDown";
      this.Size = new System.Drawing.Size(150, 21);
      this.ResumeLayout(false);
    }
    /// <summary>
    /// SuppressNotification never raises anything. ForcedNotification raises even when _uiEvents is
    /// disabled. Other types raise only while enabled, and in all cases only kinds that
    /// IsValueChange accepts produce events, PELMETRAEventOccurred first and then
    /// ChangedNotification.
    /// </summary>
    protected virtual void OnPELMETRADataChangedNotification(PELMETRANotificationEventType yNotification)
    {
      if(yNotification == PELMETRANotificationEventType.SuppressNotification)
        return;
      if (yNotification == PELMETRANotificationEventType.ForcedNotification || _uiEvents.Enabled)
      {
        if (PELMETRANotificationEventArgs.IsValueChange(yNotification))
        {
          RaisePELMETRAEventOccurred(this, new PELMETRANotificationEventArgs(this,yNotification, ""));
          RaiseChangedNotification(this, EventArgs.Empty);
        }
      }
    }

    #region "Combo EventHandlers"
    void combo_SelectionChangeCommitted(object sender, EventArgs e)
    {
      // Only list picks are handled here; while the list is closed, typed text is parsed on
      // validation, Enter or arrow keys instead.
      if (combo.DroppedDown)
      {
        // List items are strings, possibly weekday-prefixed, so they are parsed back through
        // ParseTimeSpan, which strips the prefix.
        SetSelectedTime(ParseTimeSpan((string)combo.SelectedItem), "combo_SelectionChangeCommitted");
        if (_uiEvents.Enabled)
        {
          OnPELMETRATimeValueChanged(new TimeValueEventArgs(TimeValue));
          OnPELMETRADataChangedNotification(PELMETRANotificationEventType.SelectionChangeCommitted);
        }
      }
    }
    void combo_SelectedValueChanged(object sender, EventArgs e)
    {
      // Same handling as combo_SelectionChangeCommitted but reported with the SelectedValueChange
      // notification type.
      if (combo.DroppedDown)
      {
        SetSelectedTime(ParseTimeSpan((string)combo.SelectedItem), "combo_SelectedValueChanged");
        if (_uiEvents.Enabled)
        {
          OnPELMETRATimeValueChanged(new TimeValueEventArgs(TimeValue));
          OnPELMETRADataChangedNotification(PELMETRANotificationEventType.SelectedValueChange);
        }
      }
    }

    /// <summary>
    /// Runs when focus leaves the combo. The old value is captured first so events fire only on an
    /// actual change, e.g. typing "8" that parses to the same 08:00 raises nothing.
    /// </summary>
    void combo_Validated(object sender, EventArgs e)
    {
      // save previous value
      TimeSpan value = TimeValue;

      // re-parse existing text, raw-strings like "00:00" need to be converted
      ParseSelectedTimeFromComboText();
      // Redrawn again after parsing so that, now the control has lost focus, OnBuildText can
      // substitute EmptyString for a zero value.
      SetComboTextAccordingToSelection();

      // trigger value changed notification if value actually changed
      if (value != TimeValue)
      {
        if (_uiEvents.Enabled)
        {
          OnPELMETRATimeValueChanged(new TimeValueEventArgs(TimeValue));
          // Raised directly, so unlike the other user changes no ChangedNotification follows the
          // validation event.
          RaisePELMETRAEventOccurred(this, new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlValidate,""));
        }
      }
    }

    protected virtual void OnPELMETRATimeValueChanged(TimeValueEventArgs e)
    {
      RaiseTimeValueChanged(this, e);
    }

    /// <summary>
    /// Marking a HandledMouseEventArgs as handled stops the ComboBox from scrolling its selection.
    /// This happens only when the option is on, the combo lacks focus and its list is closed.
    /// </summary>
    void Combo_MouseWheel(object sender, MouseEventArgs e)
    {
      if ((this.PELMETRAMouseWheelSelectionOnlyFocused == true) &&
        (combo.Focused == false && combo.DroppedDown == false))
      {
        var de = e as HandledMouseEventArgs;
        if (de != null)
        {
          // conrol should not be focused and the dropdown list must not be active!
          de.Handled = true;
        }
      }
    }
    /// <summary>
    /// Reports typed edits only. Changes while the list is open are covered by the selection
    /// handlers, and programmatic rewrites run with _uiEvents disabled.
    /// </summary>
    void combo_TextChanged(object sender, EventArgs e)
    {
      if (!combo.DroppedDown && _uiEvents.Enabled)
      {
        OnPELMETRADataChangedNotification(PELMETRANotificationEventType.ControlTextChange);
      }
    }
    void combo_DropDownClosed(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Before the list opens, the typed text is parsed and the item to highlight is chosen from it.
    /// With nothing selected, the current clock time is used instead.
    /// </summary>
    void combo_DropDown(object sender, EventArgs e)
    {
      ParseSelectedTimeFromComboText();
      // aktuelle Zeile im combo markieren
      string cboTS = "";
      TimeSpan tsNow;
      // Zero counts as "no selection" here, so a deliberately chosen 00:00 also preselects by the
      // current time.
      if (GetSelectedTime() == TimeSpan.Zero)
      {
        tsNow = DateTime.Now.TimeOfDay;
      }
      else
      {
        tsNow = GetSelectedTime();
      }
      // Items are in ascending order from GetListTimeValues, so the loop keeps the last item not
      // later than the target and stops at the first later one. For 08:10 with items 07:00, 07:30,
      // 08:00, 08:30 it picks "08:00". For a target before the first item, cboTS stays empty.
      for (int i = 0; i < combo.Items.Count; i++)
      {
        // ComboItems sind Strings.
        //   Cast to Datatype, compare TimeSpan
        TimeSpan ts = ParseTimeSpan((string)combo.Items[i]);
        if (tsNow >= ts)
        {
          cboTS = (string)combo.Items[i];
        }
        else
        {
          break;
        }
      }
      // The highlight is only a text change inside a section, so opening the list neither alters
      // _selectedTime nor raises change events.
      using (_uiEvents.PushPopSection())
      {
        combo.Text = cboTS;
      }
    }

    /// <summary>
    /// All keys are handled only while the list is closed; with the list open, the ComboBox
    /// navigates its items normally.
    /// </summary>
    void combo_KeyDown(object sender, KeyEventArgs e)
    {
      #region "Drop Down"
      // Drop-Down nicht sichtbar
      if (!combo.DroppedDown)
      {
        #region "Taste Cr"
        // Enter is swallowed here and the text is parsed in combo_KeyUp instead. The early return
        // also skips the event block below.
        if (e.KeyCode == Keys.Return)
        {
          e.SuppressKeyPress = true;
          return;
        }
        #endregion
        #region "Tasten Down/Up"
        // Alt+Down is left alone so the ComboBox can still open its list. Down subtracts 1 minute,
        // or 15 with Ctrl, and Up adds the same.
        if (e.KeyCode == Keys.Down)
        {
          if (!e.Alt)
          {
            // Zeit verringern
            if (e.Control)
            {
              AddTimeSpan(TimeSpan.FromMinutes(-15));
            }
            else
            {
              AddTimeSpan(TimeSpan.FromMinutes(-1));
            }
            e.SuppressKeyPress = true;
          }
        }
        else if (e.KeyCode == Keys.Up)
        {
          if (!e.Alt)
          {
            // Zeit erhöhen
            if (e.Control)
            {
              AddTimeSpan(TimeSpan.FromMinutes(15));
            }
            else
            {
              AddTimeSpan(TimeSpan.FromMinutes(1));
            }
            e.SuppressKeyPress = true;
          }
        }
        #endregion
        #region "Tasten PageUp/PageDown"
        else if (e.KeyCode == Keys.Next) // PageDown
        {
          // Zeit verringern (-1Std)
          AddTimeSpan(TimeSpan.FromHours(-1));
          e.SuppressKeyPress = true;
        }
        else if (e.KeyCode == Keys.Prior) // PageUp
        {
          // Zeit erhöhen 
          AddTimeSpan(TimeSpan.FromHours(+1));
          e.SuppressKeyPress = true;
        }
        #endregion
        // SuppressKeyPress is set exactly when an arrow or page key changed the time, so it
        // doubles as the "value changed" flag. Note that a step rejected by AddTimeSpan still
        // raises the events.
        if (e.SuppressKeyPress && _uiEvents.Enabled)
        {
          OnPELMETRATimeValueChanged(new TimeValueEventArgs(TimeValue));
          OnPELMETRADataChangedNotification(PELMETRANotificationEventType.ControlValueChange);
        }
      }
      #endregion
    }
    /// <summary>
    /// Enter parses the typed text without raising events. Delete raises them only when it leaves
    /// the combo empty.
    /// </summary>
    void combo_KeyUp(object sender, KeyEventArgs e)
    {
      // Force time-parse on enter
      if (e.KeyCode == Keys.Return)
      {
        this.ParseSelectedTimeFromComboText();
      }
      // DEL pressed and no time selected --> clear time
      if (e.KeyCode == Keys.Delete && StringHelpers.IsNullOrEmptyTrimmed(this.combo.Text))
      {
        // Clearing makes the value TimeSpan.Zero, and the text follows the ClearOnEmpty rules in
        // OnBuildText.
        ClearSelectedTime();
        if (_uiEvents.Enabled)
        {
          OnPELMETRATimeValueChanged(new TimeValueEventArgs(TimeValue));
          OnPELMETRADataChangedNotification(PELMETRANotificationEventType.ControlValueChange);
        }
      }
    }

    private DateTime _lastClickAt = DateTime.MinValue;
    /// <summary>
    /// Emulates a double click on an empty value: a second left click within
    /// SystemInformation.DoubleClickTime milliseconds, e.g. 300 ms apart with a 500 ms setting,
    /// fills in the current time of day.
    /// </summary>
    private void combo_MouseClick(object sender, MouseEventArgs e)
    {
      // Double-Click only makes sense when no time was specified
      if ((e.Button == MouseButtons.Left) && (this.TimeValue == TimeSpan.Zero))
      {
        // Click happened within DoubleClickTime, treat as DblClick
        if (DateTime.Now.Subtract(_lastClickAt).TotalMilliseconds <= SystemInformation.DoubleClickTime)
        {
          SetSelectedTime(DateTime.Now.TimeOfDay, "DoubleClick");
          if (_uiEvents.Enabled)
          {
            OnPELMETRATimeValueChanged(new TimeValueEventArgs(TimeValue));
            OnPELMETRADataChangedNotification(PELMETRANotificationEventType.ControlValueChange);
          }
        }
      }
      // The timestamp is updated after every click of any button, so only two clicks in close
      // succession count.
      _lastClickAt = DateTime.Now;
    }
    #endregion
    #endregion
    #region "Utility ..."
    /// <summary>
    /// The control's height is tied to the combo's height, since the docked combo sets the real
    /// height and any other height would only leave empty space.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      if (combo != null)
        this.Height = combo.Height;
    }
    /// <summary>
    /// Füllt Combobox mit Zeiten (aus Zeit-/Datumsangaben je nach TimeSourceTpy
    /// </summary>
    private void FillComboWithTimeValues()
    {
      // Clearing the items first avoids duplicate entries when several range properties are
      // changed one after another.
      combo.Items.Clear();
      this.combo.Items.AddRange(GetListTimeValues());
    }

    /// <summary>
    /// Builds entries from RangeStartHour to RangeEndHour inclusive in RangeIncrement-minute steps.
    /// The defaults 7, 19 and 30 give 25 entries, 07:00 through 19:00.
    /// </summary>
    private string[] GetListTimeValues()
    {
      List<String> sl = new List<string>();
      // Default Zeit-Bereich
      TimeSpan ts = TimeSpan.FromHours(_rangeStartHour);
      TimeSpan tsInc = new TimeSpan(0, _rangeIncrement, 0);
      // The end bound is inclusive, so the end hour itself appears whenever the start plus whole
      // steps lands on it exactly.
      while (ts <= TimeSpan.FromHours(_rangeEndHour))
      {
        sl.Add(OnFormatTimeSpan(ts, true));
        ts = ts.Add(tsInc);
      }
      return sl.ToArray();
    }
    #endregion
  }
  #region "PELMETRATimeDropDown Event-Args"
  /// <summary>
  /// Immutable carrier for the new time passed with TimeValueChanged. The value is fixed in the
  /// constructor and exposed read-only.
  /// </summary>
  [Serializable()]
  public class TimeValueEventArgs : EventArgs
  {
    private TimeSpan _timeValue = TimeSpan.Zero;
    public TimeValueEventArgs(TimeSpan yTimeValue)
    {
      _timeValue = yTimeValue;
    }
    public TimeSpan TimeValue
    {
      get { return _timeValue; }
    }
  }
  #endregion
}
