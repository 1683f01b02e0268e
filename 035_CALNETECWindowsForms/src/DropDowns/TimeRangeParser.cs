using System;
using System.Globalization;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DropDowns
{
  /// <summary>
  /// Wie ein Zeittext gelesen wird. Default: Stunden ohne Obergrenze, Minuten und Sekunden unter 60.
  /// </summary>
  public enum TimeParserBehaviour
  {
    Default
  }

  /// <summary>
  /// Liest von Hand eingegebene Zeiten: "h", "hh", "hmm", "hhmm", "hhmmss" oder mit Trennzeichen
  /// ':', '.' oder ',' ("8:30", "8.30", "8:30:15"). Nicht lesbarer oder leerer Text ergibt TimeSpan.Zero.
  /// </summary>
  public class TimeParser
  {
    private TimeParserBehaviour _behaviour = TimeParserBehaviour.Default;

    public TimeParserBehaviour Behaviour
    {
      get { return _behaviour; }
      set { _behaviour = value; }
    }

    public TimeSpan ParseAsTimeSpan(string yText)
    {
      string text = StringHelpers.IfNullEmpty(yText).Trim();
      if (text.Length == 0)
        return TimeSpan.Zero;

      string[] parts;
      if (text.IndexOfAny(new char[] { ':', '.', ',' }) >= 0)
      {
        parts = text.Split(':', '.', ',');
      }
      else
      {
        switch (text.Length)
        {
          case 1: case 2: parts = new[] { text }; break;
          case 3: parts = new[] { text.Substring(0, 1), text.Substring(1, 2) }; break;
          case 4: parts = new[] { text.Substring(0, 2), text.Substring(2, 2) }; break;
          case 5: parts = new[] { text.Substring(0, 1), text.Substring(1, 2), text.Substring(3, 2) }; break;
          case 6: parts = new[] { text.Substring(0, 2), text.Substring(2, 2), text.Substring(4, 2) }; break;
          default: return TimeSpan.Zero;
        }
      }
      if (parts.Length > 3)
        return TimeSpan.Zero;

      int[] values = new int[3];
      for (int i = 0; i < parts.Length; i++)
      {
        string part = parts[i].Trim();
        // An empty part after a separator counts as 0, so "8:" reads as 08:00.
        if (part.Length == 0 && i > 0)
          continue;
        if (!int.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out values[i]))
          return TimeSpan.Zero;
      }
      if (values[1] > 59 || values[2] > 59)
        return TimeSpan.Zero;
      return new TimeSpan(values[0], values[1], values[2]);
    }
  }

  /// <summary>
  /// Hält einen Zeitbereich "[Datum] Von-Bis (Dauer)" und liest ihn aus Text. Bis ergibt sich immer
  /// aus Von plus Dauer (als Tageszeit); jede Änderung meldet TimeRangeValuesChanged.
  /// </summary>
  public class TimeRangeParser
  {
    private DateTime _datum = DateTime.MinValue;
    private TimeSpan _von = TimeSpan.Zero;
    private TimeSpan _dauer = TimeSpan.Zero;
    private bool _useSeconds;

    public event EventHandler TimeRangeValuesChanged;

    public DateTime Datum
    {
      get { return _datum; }
    }

    public TimeSpan Von
    {
      get { return _von; }
    }

    public TimeSpan Dauer
    {
      get { return _dauer; }
    }

    /// <summary>
    /// Tageszeit des Endes, z.B. Von 22:00 mit Dauer 03:00 ergibt 01:00.
    /// </summary>
    public TimeSpan Bis
    {
      get { return TimeSpan.FromTicks((_von + _dauer).Ticks % TimeSpan.TicksPerDay); }
    }

    public bool UseSeconds
    {
      get { return _useSeconds; }
      set { _useSeconds = value; }
    }

    public void SetRange(DateTime yBeginn, TimeSpan yDauer)
    {
      SetValues(yBeginn.Date, yBeginn.TimeOfDay, yDauer);
    }

    public void SetRange(DateTime yBeginn, DateTime yEnde)
    {
      SetValues(yBeginn.Date, yBeginn.TimeOfDay, yEnde - yBeginn);
    }

    public void SetDatum(DateTime yDatum)
    {
      SetValues(yDatum.Date, _von, _dauer);
    }

    public void AddVon(TimeSpan yTS)
    {
      SetValues(_datum, _von + yTS, _dauer);
    }

    public void AddDauer(TimeSpan yTS)
    {
      SetValues(_datum, _von, _dauer + yTS);
    }

    /// <summary>
    /// Von stays within one day and Dauer is never negative.
    /// </summary>
    private void SetValues(DateTime yDatum, TimeSpan yVon, TimeSpan yDauer)
    {
      if (yVon < TimeSpan.Zero) yVon = TimeSpan.Zero;
      if (yVon >= TimeSpan.FromDays(1)) yVon = TimeSpan.FromDays(1) - TimeSpan.FromMinutes(1);
      if (yDauer < TimeSpan.Zero) yDauer = TimeSpan.Zero;

      bool changed = yDatum != _datum || yVon != _von || yDauer != _dauer;
      _datum = yDatum;
      _von = yVon;
      _dauer = yDauer;
      if (changed && TimeRangeValuesChanged != null)
      {
        TimeRangeValuesChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Formats as "dd.MM.yyyy Von-Bis (Dauer)"; the date is left out while it is not set.
    /// </summary>
    public string GetTextFormatted()
    {
      string format = _useSeconds ? @"hh\:mm\:ss" : @"hh\:mm";
      string text = String.Format("{0}-{1} ({2})", _von.ToString(format), Bis.ToString(format), PELMETRATimeDropDown.TimeSpanFormatted(_dauer, _useSeconds));
      if (_datum != DateTime.MinValue)
      {
        text = _datum.ToString("dd.MM.yyyy") + " " + text;
      }
      return text;
    }

    /// <summary>
    /// Reads "[Datum] Von[-Bis] [(Dauer)]" into the range and returns it formatted. Parts left
    /// out keep their current value, an unset date becomes today; an empty text clears the range
    /// and gives "". With Bis before Von the range ends on the next day.
    /// </summary>
    public string ValidateText(string yText)
    {
      string text = StringHelpers.IfNullEmpty(yText).Trim();
      if (text.Length == 0)
      {
        SetValues(DateTime.MinValue, TimeSpan.Zero, TimeSpan.Zero);
        return "";
      }

      string dauerText = "";
      int idx = text.IndexOf('(');
      if (idx >= 0)
      {
        dauerText = text.Substring(idx + 1).TrimEnd(')').Trim();
        text = text.Substring(0, idx).Trim();
      }

      string datumText = "";
      string zeitText = text;
      idx = text.IndexOf(' ');
      if (idx >= 0)
      {
        datumText = text.Substring(0, idx);
        zeitText = text.Substring(idx + 1).Trim();
      }
      else if (text.IndexOf('.') >= 0 && text.IndexOf('-') < 0 && text.IndexOf(':') < 0)
      {
        datumText = text;
        zeitText = "";
      }

      DateTime now = DateTime.Now;
      DateTime datum = _datum;
      if (datumText.Length > 0)
      {
        DateTime parsed = new DateParser().Parse(datumText);
        if (parsed != DateTime.MinValue) datum = parsed.Date;
      }
      if (datum == DateTime.MinValue) datum = now.Date;

      TimeSpan von = _von;
      TimeSpan dauer = _dauer;
      string vonText = zeitText;
      string bisText = "";
      idx = zeitText.IndexOf('-');
      if (idx >= 0)
      {
        vonText = zeitText.Substring(0, idx).Trim();
        bisText = zeitText.Substring(idx + 1).Trim();
      }
      if (vonText.Length > 0)
      {
        von = ExpandTime(now, vonText, TimeParserBehaviour.Default);
      }
      TimeSpan dauerGiven = dauerText.Length > 0 ? new TimeParser().ParseAsTimeSpan(dauerText) : dauer;
      if (bisText.Length > 0)
      {
        dauer = ExpandTime(now, bisText, TimeParserBehaviour.Default) - von;
        if (dauer < TimeSpan.Zero) dauer = dauer.Add(TimeSpan.FromDays(1));
        // A given Dauer that ends at Bis wins, so ranges of a day or more read back unchanged.
        if (dauerText.Length > 0 && (dauerGiven - dauer).Ticks % TimeSpan.TicksPerDay == 0)
        {
          dauer = dauerGiven;
        }
      }
      else
      {
        dauer = dauerGiven;
      }

      SetValues(datum, von, dauer);
      return GetTextFormatted();
    }

    /// <summary>
    /// Like TimeParser, and also "j"/"jetzt" for the time of yReference and "+n"/"-n" for n minutes
    /// after or before it.
    /// </summary>
    public TimeSpan ExpandTime(DateTime yReference, string yText, TimeParserBehaviour yBehaviour)
    {
      string text = StringHelpers.IfNullEmpty(yText).Trim();
      if (text.Equals("j", StringComparison.OrdinalIgnoreCase) || text.Equals("jetzt", StringComparison.OrdinalIgnoreCase))
      {
        return yReference.TimeOfDay;
      }
      int minutes;
      if (text.Length > 1 && (text[0] == '+' || text[0] == '-') &&
          int.TryParse(text.Substring(1).Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out minutes))
      {
        return yReference.TimeOfDay.Add(TimeSpan.FromMinutes(text[0] == '+' ? minutes : -minutes));
      }
      TimeParser parser = new TimeParser();
      parser.Behaviour = yBehaviour;
      return parser.ParseAsTimeSpan(text);
    }

    public static string GetHilfeText()
    {
      return "Eingabe: [Datum] Von-Bis (Dauer)\r\n" +
        "\r\n" +
        "Datum: z.B. 13.12.2024, 1312, h (heute), m (morgen), +n / -n (Tage)\r\n" +
        "Von, Bis: z.B. 8, 830, 0830, 8:30, j (jetzt), +n / -n (Minuten ab jetzt)\r\n" +
        "Dauer: in Klammern, z.B. (1:30); wird nur verwendet, wenn kein Bis angegeben ist.\r\n" +
        "\r\n" +
        "Fehlende Teile bleiben unverändert. Liegt Bis vor Von, endet der Bereich am Folgetag.\r\n" +
        "Pfeil auf/ab: Von um eine Minute, Bild auf/ab: um eine Stunde verschieben; mit Umschalt wird die Dauer geändert.";
    }
  }
}
