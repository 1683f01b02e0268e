/*
 * Checks how the time range drop-down derives start, end, duration and display text from a set
 * range, from typed text and from a new date. Each test uses its own box and disposes it.
 */
using System;
using CALNETEC.Windows.Forms.DropDowns;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class TimeRangeDropDownTests
	{
		/// <summary>Validates typed text as the box does when it is left.</summary>
		private class TypedTimeRange : PELMETRATimeRangeDropDown
		{
			public void Type(string yText)
			{
				ComboText = yText;
				OnDropDownValidateText();
			}
		}

		[Fact]
		public void ARangeEndingBeforeItsStartRunsIntoTheNextDay()
		{
			using (PELMETRATimeRangeDropDown box = new PELMETRATimeRangeDropDown())
			{
				// 22:00 to 01:00 on the next day gives a duration of 3 hours. Bis holds only the
				// time of day, 1 hour, while Ende keeps the full date.
				box.SetRange(new DateTime(2024, 3, 5, 22, 0, 0), new DateTime(2024, 3, 6, 1, 0, 0));

				Assert.Equal(TimeSpan.FromHours(3), box.Dauer);
				Assert.Equal(TimeSpan.FromHours(1), box.Bis);
				Assert.Equal(new DateTime(2024, 3, 6, 1, 0, 0), box.Ende);
				// The text shows the date and start, the end time, and the duration in brackets.
				Assert.Equal("05.03.2024 22:00-01:00 (03:00)", box.ComboText);
			}
		}

		[Fact]
		public void TypedTextGivesDateStartAndEndOrDuration()
		{
			using (TypedTimeRange box = new TypedTimeRange())
			{
				// "1000" without a colon is read as 10:00, so 8:30 to 10:00 gives 90 minutes, and
				// the text is rewritten in its full form.
				box.Type("05.03.2024 8:30-1000");
				Assert.Equal(new DateTime(2024, 3, 5, 8, 30, 0), box.Beginn);
				Assert.Equal(TimeSpan.FromMinutes(90), box.Dauer);
				Assert.Equal("05.03.2024 08:30-10:00 (01:30)", box.ComboText);

				// Without an end the duration in brackets counts, and the date stays.
				box.Type("9 (25:00)");
				// Typing only the hour 9 keeps the earlier date, and the bracketed 25:00 puts the
				// end at 10:00 on the following day.
				Assert.Equal(new DateTime(2024, 3, 5, 9, 0, 0), box.Beginn);
				Assert.Equal(new DateTime(2024, 3, 6, 10, 0, 0), box.Ende);
				// Typing the rewritten text again keeps the duration of 25 hours.
				box.Type(box.ComboText);
				Assert.Equal(TimeSpan.FromHours(25), box.Dauer);

				// Empty text clears the display and sets the duration to zero.
				box.Type("");
				Assert.Equal("", box.ComboText);
				Assert.Equal(TimeSpan.Zero, box.Dauer);
			}
		}

		[Fact]
		public void ANewDateKeepsAStartTimeButWithoutOneTheDateGivesTheStart()
		{
			using (PELMETRATimeRangeDropDown box = new PELMETRATimeRangeDropDown())
			{
				box.ClearDateAndRange();
				// With no start set, the given date and its time of day become the start.
				box.SetDatumAndNowIfNull(new DateTime(2024, 3, 5, 10, 15, 0));
				Assert.Equal(new DateTime(2024, 3, 5, 10, 15, 0), box.Beginn);

				box.AddDauer(TimeSpan.FromMinutes(45));
				// Once a start exists, a new date keeps the start time of 10:15 and the duration
				// of 45 minutes.
				box.SetDatumAndNowIfNull(new DateTime(2024, 4, 1));
				Assert.Equal(new DateTime(2024, 4, 1, 10, 15, 0), box.Beginn);
				Assert.Equal(TimeSpan.FromMinutes(45), box.Dauer);
			}
		}
	}
}
