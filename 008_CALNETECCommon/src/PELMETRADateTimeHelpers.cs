/*
 * Static date and time helpers that work only on DateTime arithmetic and the current culture's
 * calendar. They cover the end of a day, cutting times down to minutes, mapping weekdays to German
 * names, week numbers, the week's Monday, and the first and last day of a month.
 */
using System;
using System.Globalization;

namespace CALNETEC.Common
{
	public static class PELMETRADateTimeHelpers
	{
		public static DateTime GetBisDatum(DateTime yDateTime)
		{
			if (yDateTime != DateTime.MinValue && yDateTime.Date != DateTime.MaxValue.Date)
			{
				DateTime lHelp	= DateTime.MinValue;
				
				// One day after MinValue minus one tick is 23:59:59.9999999 of the first day;
				// adding the input date's ticks moves that time onto the input's day. A date at
				// 10:00 therefore returns the same date at 23:59:59.9999999.
				lHelp = lHelp.AddDays(1).AddTicks(-1);

				return lHelp.AddTicks(yDateTime.Date.Ticks);
			}
			else
			{
				// MinValue, or any time on the MaxValue date, maps to MaxValue.
				return DateTime.MaxValue;
			}
		}
		/// <summary>
		/// Days, hours and minutes are kept; seconds are kept only on request, and milliseconds are
		/// always dropped.
		/// </summary>
		public static TimeSpan StripToHHMM(TimeSpan yTS, bool ySeconds = false)
		{
			return new TimeSpan(yTS.Days, yTS.Hours, yTS.Minutes, ySeconds ? yTS.Seconds : 0);
		}
		public static DateTime StripToHHMM(DateTime yDateTime, bool ySeconds = false)
		{
			DateTime lDT = yDateTime.Date;
			TimeSpan lTS = new TimeSpan(yDateTime.TimeOfDay.Hours, yDateTime.TimeOfDay.Minutes, ySeconds ? yDateTime.TimeOfDay.Seconds : 0);

			return lDT + lTS;
		}
		public static PELMETRADayOfWeek GetDayOfWeek(DateTime yDate)
		{
			// Only the exact MinValue and MaxValue instants count as undefined; other times on
			// those dates are still mapped.
			if (yDate == DateTime.MinValue || yDate == DateTime.MaxValue)
				return PELMETRADayOfWeek.Undefined;

			switch (yDate.DayOfWeek)
			{
				case DayOfWeek.Monday:		return PELMETRADayOfWeek.Montag;
				case DayOfWeek.Tuesday:		return PELMETRADayOfWeek.Dienstag;
				case DayOfWeek.Wednesday:	return PELMETRADayOfWeek.Mittwoch;
				case DayOfWeek.Thursday:	return PELMETRADayOfWeek.Donnerstag;
				case DayOfWeek.Friday:		return PELMETRADayOfWeek.Freitag;
				case DayOfWeek.Saturday:	return PELMETRADayOfWeek.Samstag;
				case DayOfWeek.Sunday:		return PELMETRADayOfWeek.Sonntag;
			}
			
			return PELMETRADayOfWeek.Undefined;
		}
		public static int GetWeekOfYear(DateTime yDate, CalendarWeekRule yWeekRule = CalendarWeekRule.FirstFourDayWeek, DayOfWeek yDayofWeek = DayOfWeek.Monday)
		{
			CultureInfo	lCI = CultureInfo.CurrentCulture;

			return lCI.Calendar.GetWeekOfYear(yDate, yWeekRule, yDayofWeek);
		}
		public static DateTime GetMondayOfWeek(int yWeek, int yYear = 0)
		{
			// A week of zero or less becomes week 1, and a year of zero or less becomes the
			// current year.
			if (yWeek <= 0)	yWeek = 1;
			if (yYear <= 0) yYear = DateTime.Now.Year;

			// Erster Montag kann im Vorjahr liegen
			DateTime	lFirstOfYear = new DateTime(yYear, 1, 1);

			lFirstOfYear = GetMondayOfWeek(lFirstOfYear);

			// If 1 January is a Thursday, week 1 starts three days earlier, and week 3 is that
			// Monday plus 14 days.
			return lFirstOfYear.AddDays((yWeek - 1) * 7);
		}
		public static DateTime GetMondayOfWeek(DateTime yDate)
		{
			DateTime	lRet = yDate.Date;

			if (lRet.DayOfWeek == DayOfWeek.Monday)
				return lRet;

			// Walks back at most six days; the time of day was already cut off at the start.
			while (lRet.DayOfWeek != DayOfWeek.Monday)
				lRet = lRet.AddDays(-1);

			return lRet;
		}
		public static DateTime GetSundayOfWeek(DateTime yDate)
		{
			// Monday plus seven days gives the following week's Monday at 00:00.
			return GetMondayOfWeek(yDate).AddDays(7);// Statt AddDays(6) > 21.6.2018
		}
		public static DateTime GetFirstDayOfMonth(DateTime yDate)
		{
			return new DateTime(yDate.Year, yDate.Month, 1);
		}
		public static DateTime GetLastDayOfMonth(DateTime yDate)
		{
			// The first of the month plus one month minus one day gives the last day at midnight.
			// For December this rolls into January of the next year and back to 31 December; for
			// February in a leap year it gives the 29th.
			return new DateTime(yDate.Year, yDate.Month, 1).AddMonths(1).AddDays(-1);
		}
	}
}
