/*
 * Exercises how DateDropDown normalizes DateValue. By default the time part is dropped. With
 * HasUhrzeit the seconds are cut to whole minutes unless UseLangesZeitFormat keeps them. With
 * IsBisDatum a date is pushed to the end of its day. DateTime.MinValue acts as the empty date: it
 * passes through every mode unchanged and shows as empty text.
 */
using System;
using CALNETEC.Windows.Forms;
using Xunit;

namespace CALNETEC.Tests.WindowsForms
{
	public class DateDropDownTests
	{
		[Fact]
		public void DateValueDropsTheTimeAndAnEmptyDateShowsNoText()
		{
			using (DateDropDown box = new DateDropDown())
			{
				box.DateValue = new DateTime(2020, 5, 17, 14, 35, 27);
				Assert.Equal(new DateTime(2020, 5, 17), box.DateValue);
				// Text uses the current culture's short date format, so the expected string is
				// built with ToShortDateString rather than written as a literal.
				Assert.Equal(new DateTime(2020, 5, 17).ToShortDateString(), box.Text);

				box.DateValue = DateTime.MinValue;
				Assert.Equal("", box.Text);
				Assert.Equal(DateTime.MinValue, box.DateValue);
			}
		}

		[Fact]
		public void TimeOfDayKeepsMinutesUnlessTheLongFormatIsUsed()
		{
			using (DateDropDown box = new DateDropDown())
			{
				box.HasUhrzeit = true;
				box.DateValue = new DateTime(2020, 5, 17, 14, 35, 27);
				Assert.Equal(new DateTime(2020, 5, 17, 14, 35, 0), box.DateValue);

				box.UseLangesZeitFormat = true;
				box.DateValue = new DateTime(2020, 5, 17, 14, 35, 27);
				Assert.Equal(new DateTime(2020, 5, 17, 14, 35, 27), box.DateValue);
			}
		}

		[Fact]
		public void AnEndDateReachesTheLastSqlMomentOfItsDay()
		{
			using (DateDropDown box = new DateDropDown())
			{
				box.IsBisDatum = true;
				box.DateValue = new DateTime(2020, 5, 17);

				// 23:59:59.997 is the last value a SQL Server datetime can hold in a day, because
				// that type rounds to steps of 1/300 second.
				Assert.Equal(new DateTime(2020, 5, 17, 23, 59, 59, 997), box.DateValue);
				box.DateValue = DateTime.MinValue;
				Assert.Equal(DateTime.MinValue, box.DateValue);
			}
		}

		[Fact]
		public void DisposingRaisesDisposed()
		{
			DateDropDown box = new DateDropDown();
			bool disposedRaised = false;
			box.Disposed += delegate { disposedRaised = true; };

			box.Dispose();

			Assert.True(disposedRaised);
		}
	}
}
