using System;
using System.Globalization;

namespace CALNETEC.Common.Helpers
{
    /// <summary>
    /// A set of extension methods to work with dates in a more convenient way.
    /// </summary>
    public static class PELMETRADateExtensions
    {
        /// <summary>
        /// Converts a given DateTime object to a short date string format.
        /// </summary>
        /// <param name="d">The DateTime object to convert.</param>
        /// <param name="yDayOfWeek">Boolean value indicating whether the day of week should be included.</param>
        /// <param name="yEmptyValue">The string that should be returned if the value of d is equal to default value.</param>
        /// <returns>A short date string representation of the DateTime object.</returns>
        public static string E2XToShort(this DateTime d, bool yDayOfWeek = false, string yEmptyValue = "")
        {
            return PELMETRAFormatHelpers.DateFormattedZ(d, yDayOfWeek, yEmptyValue);
        }

        /// <summary>
        /// Returns True if the DateTime object is empty; otherwise, it returns False.
        /// </summary>
        /// <param name="d">The DateTime object to check.</param>
        /// <returns>Returns True if the DateTime object is empty; otherwise, it returns False.</returns>
        public static bool IsEmpty(this DateTime d)
        {
            return d == DateTime.MinValue;
        }



        /// <summary>
        /// Gibt den Wochentag als PELMETRADayOfWeek-Wert zurück, basierend auf dem Datum des angegebenen DateTime-Objekts.
        /// </summary>
        /// <param name="d">Das DateTime-Objekt, dessen Wochentag ermittelt werden soll.</param>
        /// <returns>Der Wochentag als PELMETRADayOfWeek-Wert, der dem Datum des angegebenen DateTime-Objekts entspricht.</returns>
        /// <remarks>
        /// Wenn das DateTime-Objekt das minimale oder das maximale Datum darstellt, wird PELMETRADayOfWeek.Undefined zurückgegeben.
        /// </remarks>
        public static PELMETRADayOfWeek PELMETRADow(this DateTime d)
        {
            return PELMETRADateTimeHelpers.GetDayOfWeek(d);
        }

        /// <summary>
        /// Rückgabe des Wochentags als Ganzzahl, basierend auf der Datumseinformation in der DateTime-Struktur.
        /// </summary>
        /// <param name="d">Das DateTime-Objekt, das die Datumsinformationen enthält.</param>
        /// <returns>Der Wochentag als Ganzzahl, wobei der Montag 0, der Dienstag 1, der Mittwoch 2, der Donnerstag 3, der Freitag 4, der Samstag 5 und der Sonntag 6 dargestellt wird.</returns>
        /// <remarks>
        /// Wenn das DateTime-Objekt keinen gültigen Wochentag enthält, wird -1 zurückgegeben.
        /// </remarks>
        public static int PELMETRADowInt(this DateTime d)
        {
            return PELMETRADateTimeHelpers.GetDayOfWeekInt(d);
        }


        /// <summary>
        ///  Gibt den Tag der Woche als ganze Zahl zurück.
        /// </summary>
        /// <param name="yPELMETRADayOfWeek">Der Tag der Woche, für den die ganze Zahl zurückgegeben werden soll.</param>
        /// <returns>Die ganze Zahl für den angegebenen Tag der Woche.</returns>
        public static int PELMETRADowInt(this PELMETRADayOfWeek yPELMETRADayOfWeek)
        {
            return PELMETRADateTimeHelpers.GetDayOfWeekInt(yPELMETRADayOfWeek);
        }

        /// <summary>
        /// Gibt den Wochentag eines Datums als Ganzzahl zurück.
        /// </summary>
        /// <param name="yDayOfWeek">Der Wochentag, dessen ganze Zahl zurückgegeben werden soll.</param>
        /// <returns>Die ganze Zahl des Wochentags.</returns>
        public static int PELMETRADowInt(this DayOfWeek yDayOfWeek)
        {
            return PELMETRADateTimeHelpers.GetDayOfWeekInt(yDayOfWeek);
        }



        /// <summary>
        /// Gibt den Wochentag in der Kurzform als String zurück.
        /// </summary>
        /// <param name="yPELMETRADayOfWeek">Der Wochentag, für den der String zurückgegeben werden soll.</param>
        /// <param name="yToUpper">Gibt an, ob der String in Großbuchstaben zurückgegeben werden soll.</param>
        /// <returns>Der Wochentag in der Kurzform als String.</returns>
        public static string PELMETRADowShort(this PELMETRADayOfWeek yPELMETRADayOfWeek, bool yToUpper = false)
        {
            return PELMETRADateTimeHelpers.GetDayOfWeekShort(yPELMETRADayOfWeek, yToUpper);
        }

        /// <summary>
        /// Gibt den Wochentag in der langen Form als String zurück.
        /// </summary>
        /// <param name="yPELMETRADayOfWeek">Der Wochentag, dessen Name zurückgegeben werden soll.</param>
        /// <param name="yToUpper">Gibt an, ob der Name in Großbuchstaben zurückgegeben werden soll.</param>
        /// <returns>Der lange Name des Wochentags als String.</returns>
        public static string PELMETRADowLong(this PELMETRADayOfWeek yPELMETRADayOfWeek, bool yToUpper = false)
        {
            return PELMETRADateTimeHelpers.GetDayOfWeekLong(yPELMETRADayOfWeek, yToUpper);
        }


        /// <summary>
        ///  Fügt eine bestimmte Anzahl von Tagen zu einem gegebenen Wochentag hinzu und gibt den resultierenden Wochentag zurück.
        /// </summary>
        /// <param name="yPELMETRADayOfWeek">Der Wochentag, zu dem die Tage hinzugefügt werden sollen.</param>
        /// <param name="yDays">Die Anzahl der Tage, die hinzugefügt werden sollen.</param>
        /// <returns>Der resultierende Wochentag nach dem Hinzufügen der Tage zum gegebenen Wochentag.</returns>
        public static PELMETRADayOfWeek PELMETRADowAdd(this PELMETRADayOfWeek yPELMETRADayOfWeek, int yDays)
        {
            return PELMETRADateTimeHelpers.AddDayOfWeek(yPELMETRADayOfWeek, yDays);
        }
    }


    /// <summary>
    /// Eine Klasse mit statischen Methoden, die das Bearbeiten von DateTime Werten erleichtern.
    /// </summary>
    public static class PELMETRADateTimeHelpers
    {
        /// <summary>
        /// Gibt das Ende (letzter Tick) des Tages der angegebenen DateTime-Struktur zurück.
        /// </summary>
        /// <param name="yDateTime">Eine DateTime-Struktur, deren Tagesende zurückgegeben werden soll.</param>
        /// <returns>Eine DateTime-Struktur mit dem letzten Tick des Tages der angegebenen DateTime-Struktur.</returns>
        /// <remarks>
        /// Wenn die angegebene DateTime-Struktur "DateTime.MinValue" ist oder auf den Tag von "DateTime.MaxValue" fällt, wird "DateTime.MaxValue" zurückgegeben.
        /// Die Uhrzeit der angegebenen DateTime-Struktur wird nicht berücksichtigt.
        /// </remarks>
        public static DateTime GetBisDatum(DateTime yDateTime)
        {
            // MinValue counts as "no date" and means open-ended. On the MaxValue day, adding one
            // day to midnight would overflow, so MaxValue is returned instead.
            if (yDateTime == DateTime.MinValue || yDateTime.Date == DateTime.MaxValue.Date)
                return DateTime.MaxValue;

            // The offset is built from MinValue (ticks 0): one day minus one tick is
            // 23:59:59.9999999. Adding the midnight ticks of the date gives the last tick of that
            // day, e.g. 2020-03-05 becomes 2020-03-05 23:59:59.9999999.
            DateTime vResult = DateTime.MinValue;
            vResult = vResult.AddDays(1).AddTicks(-1);
            return vResult.AddTicks(yDateTime.Date.Ticks);
        }

        /// <summary>
        /// Liefert ein TimeSpan-Objekt, das nur die Tage, Stunden und Minuten enthält.
        /// </summary>
        /// <param name="yTS">TimeSpan-Wert mit den Daten.</param>
        /// <param name="ySeconds">true = auch die Sekunden übernehmen.</param>
        public static TimeSpan StripToHHMM(TimeSpan yTS, bool ySeconds = false)
        {
            // The Days component is kept, so spans of 24 hours or more survive. Milliseconds are
            // always dropped, and seconds are dropped too unless requested.
            return new TimeSpan(yTS.Days, yTS.Hours, yTS.Minutes, ySeconds ? yTS.Seconds : 0);
        }

        /// <summary>
        /// Liefert ein Datum, dessen Uhrzeit nur Stunden und Minuten enthält.
        /// </summary>
        /// <param name="yDateTime">DateTime-Wert mit den Daten.</param>
        /// <param name="ySeconds">true = auch Sekunden übernehmen.</param>
        public static DateTime StripToHHMM(DateTime yDateTime, bool ySeconds = false)
        {
            var vResult = yDateTime.Date;
            vResult = vResult.Add(new TimeSpan(yDateTime.TimeOfDay.Hours, yDateTime.TimeOfDay.Minutes, ySeconds ? yDateTime.TimeOfDay.Seconds : 0));
            return vResult;
        }

        /// <summary>
        /// Entfernt die Millisekunden aus einem Datum.
        /// </summary>
        /// <param name="yDateTime">Der DateTime-Wert mit Millisekunden.</param>
        public static DateTime StripMilliseconds(DateTime yDateTime)
        {
            // Also resets Kind to Unspecified, because this constructor takes no Kind.
            return new DateTime(yDateTime.Year, yDateTime.Month, yDateTime.Day, yDateTime.Hour, yDateTime.Minute, yDateTime.Second);
        }

        /// <summary>
        /// Entfernt die Millisekunden aus einem zeitwert
        /// </summary>
        /// <param name="yTimeSpan">Zeitwert mit Millisekunden</param>
        public static TimeSpan StripMilliseconds(TimeSpan yTimeSpan)
        {
            var vDate = DateTime.MinValue;
            // Anchors the span at MinValue to reuse the DateTime overload. The result is
            // TimeOfDay, so whole days are lost and a span of 1.02:03:04.5 gives 02:03:04. A
            // negative span throws.
            vDate = StripMilliseconds(vDate.Add(yTimeSpan));
            return vDate.TimeOfDay;
        }







        /// <summary>
        /// Gibt den Wochentag als PELMETRADayOfWeek-Wert zurück, basierend auf dem Datum des angegebenen DateTime-Objekts.
        /// </summary>
        /// <param name="yDate">Das DateTime-Objekt, dessen Wochentag ermittelt werden soll.</param>
        /// <returns>Der Wochentag als PELMETRADayOfWeek-Wert, der dem Datum des angegebenen DateTime-Objekts entspricht.</returns>
        /// <remarks>
        /// Wenn das DateTime-Objekt das minimale oder das maximale Datum darstellt, wird PELMETRADayOfWeek.Undefined zurückgegeben.
        /// </remarks>
        public static PELMETRADayOfWeek GetDayOfWeek(DateTime yDate)
        {
            // MinValue and MaxValue are treated as "no date" and give Undefined, even though they
            // fall on real weekdays.
            if (yDate == DateTime.MinValue || yDate == DateTime.MaxValue)
                return PELMETRADayOfWeek.Undefined;

            switch (yDate.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    return PELMETRADayOfWeek.Montag;
                case DayOfWeek.Tuesday:
                    return PELMETRADayOfWeek.Dienstag;
                case DayOfWeek.Wednesday:
                    return PELMETRADayOfWeek.Mittwoch;
                case DayOfWeek.Thursday:
                    return PELMETRADayOfWeek.Donnerstag;
                case DayOfWeek.Friday:
                    return PELMETRADayOfWeek.Freitag;
                case DayOfWeek.Saturday:
                    return PELMETRADayOfWeek.Samstag;
                case DayOfWeek.Sunday:
                    return PELMETRADayOfWeek.Sonntag;
                default:
                    return PELMETRADayOfWeek.Undefined;
            }
        }

        public static string GetDayOfWeekShort(PELMETRADayOfWeek yPELMETRADayOfWeek, bool yToUpper = false)
        {
            string vResult = "";
            // Undefined and unknown values leave the empty string, so callers get "" instead of an
            // exception.
            switch (yPELMETRADayOfWeek)
            {
                case PELMETRADayOfWeek.Montag:
                    vResult = "Mo";
                    break;
                case PELMETRADayOfWeek.Dienstag:
                    vResult = "Di";
                    break;
                case PELMETRADayOfWeek.Mittwoch:
                    vResult = "Mi";
                    break;
                case PELMETRADayOfWeek.Donnerstag:
                    vResult = "Do";
                    break;
                case PELMETRADayOfWeek.Freitag:
                    vResult = "Fr";
                    break;
                case PELMETRADayOfWeek.Samstag:
                    vResult = "Sa";
                    break;
                case PELMETRADayOfWeek.Sonntag:
                    vResult = "So";
                    break;
            }

            if (yToUpper)
                return vResult.ToUpperInvariant();

            return vResult;
        }

        public static string GetDayOfWeekLong(PELMETRADayOfWeek yPELMETRADayOfWeek, bool yToUpper = false)
        {
            string vResult = "";
            // Undefined and unknown values give an empty string.
            switch (yPELMETRADayOfWeek)
            {
                case PELMETRADayOfWeek.Montag:
                    vResult = "Montag";
                    break;
                case PELMETRADayOfWeek.Dienstag:
                    vResult = "Dienstag";
                    break;
                case PELMETRADayOfWeek.Mittwoch:
                    vResult = "Mittwoch";
                    break;
                case PELMETRADayOfWeek.Donnerstag:
                    vResult = "Donnerstag";
                    break;
                case PELMETRADayOfWeek.Freitag:
                    vResult = "Freitag";
                    break;
                case PELMETRADayOfWeek.Samstag:
                    vResult = "Samstag";
                    break;
                case PELMETRADayOfWeek.Sonntag:
                    vResult = "Sonntag";
                    break;
            }

            if (yToUpper)
                return vResult.ToUpperInvariant();

            return vResult;
        }

        public static PELMETRADayOfWeek AddDayOfWeek(PELMETRADayOfWeek yPELMETRADayOfWeek, int yDays)
        {
            var vInt = yPELMETRADayOfWeek.PELMETRADowInt();
            // Relies on the modulo in GetDayOfWeek(int), so Sonntag (6) + 1 gives 7 % 7 = 0, which
            // is Montag. An Undefined input (-1) with a non-negative offset is treated as one day
            // before Montag.
            // The offset is first brought into 0..6, so going back one day from Montag gives Sonntag.
            return GetDayOfWeek(vInt + (yDays % 7 + 7) % 7);
        }

        /// <summary>
        /// Gibt den Wochentag basierend auf der angegebenen Zahl zurück.
        /// </summary>
        /// <param name="yDay">Die Zahl des Wochentags, der ermittelt werden soll.</param>
        /// <returns>Der Wochentag als PELMETRADayOfWeek-Wert, der der angegebenen Zahl entspricht.</returns>
        public static PELMETRADayOfWeek GetDayOfWeek(int yDay)
        {
            // C# % keeps the sign, so negative totals such as -3 give -3 and fall through to
            // Undefined instead of wrapping backwards.
            switch (yDay % 7)
            {
                case 0:
                    return PELMETRADayOfWeek.Montag;
                case 1:
                    return PELMETRADayOfWeek.Dienstag;
                case 2:
                    return PELMETRADayOfWeek.Mittwoch;
                case 3:
                    return PELMETRADayOfWeek.Donnerstag;
                case 4:
                    return PELMETRADayOfWeek.Freitag;
                case 5:
                    return PELMETRADayOfWeek.Samstag;
                case 6:
                    return PELMETRADayOfWeek.Sonntag;
            }
            return PELMETRADayOfWeek.Undefined;
        }

        /// <summary>
        /// Rückgabe des Wochentags als Ganzzahl, basierend auf der Wochentag-Enumeration des PELMETRA-Systems.
        /// </summary>
        /// <param name="yPELMETRADayOfWeek">Die Wochentag-Enumeration des PELMETRA-Systems.</param>
        /// <returns>Der Wochentag als Ganzzahl, wobei der Montag 0, der Dienstag 1, der Mittwoch 2, der Donnerstag 3, der Freitag 4, der Samstag 5 und der Sonntag 6 dargestellt wird.</returns>
        /// <remarks>
        /// Wenn der Wochentag nicht gültig ist, wird -1 zurückgegeben.
        /// </remarks>
        public static int GetDayOfWeekInt(PELMETRADayOfWeek yPELMETRADayOfWeek)
        {
            // Numbers the days 0 to 6 from Montag, unlike DayOfWeek, which starts with Sunday as
            // 0. These numbers are the inverse of GetDayOfWeek(int).
            switch (yPELMETRADayOfWeek)
            {
                case PELMETRADayOfWeek.Montag:
                    return 0;
                case PELMETRADayOfWeek.Dienstag:
                    return 1;
                case PELMETRADayOfWeek.Mittwoch:
                    return 2;
                case PELMETRADayOfWeek.Donnerstag:
                    return 3;
                case PELMETRADayOfWeek.Freitag:
                    return 4;
                case PELMETRADayOfWeek.Samstag:
                    return 5;
                case PELMETRADayOfWeek.Sonntag:
                    return 6;
                default:
                    return -1;
            }
        }

        public static int GetDayOfWeekInt(DayOfWeek yDayOfWeek)
        {
            // Maps DayOfWeek, where Sunday is 0, onto the Monday-first numbering, so Sunday
            // becomes 6.
            switch (yDayOfWeek)
            {
                case DayOfWeek.Monday:
                    return 0;
                case DayOfWeek.Tuesday:
                    return 1;
                case DayOfWeek.Wednesday:
                    return 2;
                case DayOfWeek.Thursday:
                    return 3;
                case DayOfWeek.Friday:
                    return 4;
                case DayOfWeek.Saturday:
                    return 5;
                case DayOfWeek.Sunday:
                    return 6;
                default:
                    return -1;
            }
        }

        public static int GetDayOfWeekInt(DateTime yDate)
        {
            // As in GetDayOfWeek(DateTime), the boundary values count as "no date" and give -1.
            if (yDate == DateTime.MinValue || yDate == DateTime.MaxValue)
                return -1;

            switch (yDate.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    return 0;
                case DayOfWeek.Tuesday:
                    return 1;
                case DayOfWeek.Wednesday:
                    return 2;
                case DayOfWeek.Thursday:
                    return 3;
                case DayOfWeek.Friday:
                    return 4;
                case DayOfWeek.Saturday:
                    return 5;
                case DayOfWeek.Sunday:
                    return 6;
            }

            return -1;
        }

        public static int GetWeekOfYear(DateTime yDate, CalendarWeekRule yWeekRule = CalendarWeekRule.FirstFourDayWeek, DayOfWeek yDayofWeek = DayOfWeek.Monday)
        {
            // The defaults give weeks that start on Monday, where week 1 is the first week with at
            // least four days in the new year. The result uses the current culture's calendar. The
            // .NET rule can return 53 where ISO 8601 gives week 1 for late-December days.
            CultureInfo ci = CultureInfo.CurrentCulture;
            return ci.Calendar.GetWeekOfYear(yDate, yWeekRule, yDayofWeek);
        }


        /// <summary>
        /// Gibt den Montag der angegebenen Woche eines Jahres zurück.
        /// </summary>
        /// <param name="yWeek">Nummer der Woche, gezählt ab dem Montag der Woche mit dem 1. Januar; Werte kleiner 1 ergeben 1.</param>
        /// <param name="yYear">Jahr; Werte kleiner oder gleich 0 ergeben das aktuelle Jahr.</param>
        /// <returns>Der Montag der angegebenen Woche.</returns>
        public static DateTime GetMondayOfWeek(int yWeek, int yYear = 0)
        {
            // A week of 0 or less is clamped to 1 rather than counting backwards.
            if (yWeek <= 0)
                yWeek = 1;

            if (yYear <= 0)
                yYear = DateTime.Now.Year;

            // Week 1 starts on the Monday on or before 1 January, which may fall in the previous
            // year. For example, when 1 January is a Thursday, week 1 starts on the Monday three
            // days earlier, in December. This differs from GetWeekOfYear's FirstFourDayWeek
            // numbering.
            DateTime vFirstDay = new DateTime(yYear, 1, 1);
            vFirstDay = GetMondayOfWeek(vFirstDay);
            return vFirstDay.AddDays((yWeek - 1) * 7);
        }

        /// <summary>
        /// Gibt den letzten Montag zurück, der sich auf ein gegebenes Datum bezieht.
        /// </summary>
        /// <param name="yDate">Das Datum, von dem aus der letzte Montag gesucht werden soll.</param>
        /// <returns>Der letzte Montag, der sich auf das gegebene Datum bezieht.</returns>
        public static DateTime GetMondayOfWeek(DateTime yDate)
        {
            // Drops the time of day. The loop steps back at most six days, because a Monday always
            // comes within a week. A date in the first days of 0001-01-01's week would underflow
            // and throw, since no earlier Monday exists.
            DateTime vResult = yDate.Date;
            if (vResult.DayOfWeek == DayOfWeek.Monday)
                return vResult;

            while (true)
            {
                vResult = vResult.AddDays(-1);
                if (vResult.DayOfWeek == DayOfWeek.Monday)
                    return vResult;
            }
        }

        /// <summary>
        /// Berechnet den Sonntag einer gegebenen Woche basierend auf einem Datum.
        /// </summary>
        /// <param name="yDate">Das Datum, dessen Woche berechnet werden soll.</param>
        /// <returns>Der Sonntag der gegebenen Woche.</returns>
        public static DateTime GetSundayOfWeek(DateTime yDate)
        {
            // The week runs from Monday to Sunday, so Sunday is always on or after the given date.
            // The time of day is dropped.
            return GetMondayOfWeek(yDate).AddDays(6);
        }

        /// <summary>
        /// Rückgabe des ersten Tags des Monats
        /// </summary>
        /// <param name="yDate">Gültiges Datum im gesuchten Monat</param>
        /// <returns>DateTime-Struktur mit dem ersten Tag des Monats yDate</returns>
        public static DateTime GetFirstDayOfMonth(DateTime yDate)
        {
            return new DateTime(yDate.Year, yDate.Month, 1);
        }

        /// <summary>
        /// Rückgabe des letzten Tags des Monats
        /// </summary>
        /// <param name="yDate">Gültiges Datum im gesuchten Monat</param>
        public static DateTime GetLastDayOfMonth(DateTime yDate)
        {
            // Goes to the 1st of the next month and back one day, so month lengths and leap years
            // take care of themselves (2024-02-10 gives 2024-02-29). In December 9999 the
            // AddMonths step overflows and throws.
            var vDate = new DateTime(yDate.Year, yDate.Month, 1);
            vDate = vDate.AddMonths(1);
            return vDate.AddDays(-1);
        }
    }
}
