/*
 * Tests scheduling plans and core-module action arguments. A daily plan limited to Mondays moves
 * on to the next allowed weekday, and a one-time plan ends after its single run.
 * CoreModuleActionArgs are written into an XML node and read back through
 * ActionArgs.CreateArgsFromXmlNode. An installation-check action on a minimal module succeeds
 * without touching the module's methods.
 */
using System;
using System.Xml;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Admin.Scheduling20;
using CALNETEC.Environment.Data.CACore;
using Xunit;

namespace CALNETEC.Tests.EnvironmentData
{
	public class ScheduleTests
	{
		[Fact]
		public void DailyPlanSkipsWeekdaysThatAreNotAllowed()
		{
			// Gives a Monday of an earlier week at 08:00, because DayOfWeek counts Sunday as 0. On
			// a Wednesday (3) this adds -7-3+1 = -9 days, and on a Sunday (0) it adds -6 days, so
			// the date always lies in the past.
			DateTime monday = System.DateTime.Today.AddDays(-7 - (int)System.DateTime.Today.DayOfWeek + 1).AddHours(8);
			SchedulePlan plan = new SchedulePlan();
			plan.FirstOccurance = monday;
			plan.PeriodeType = SchedulePeriodeType.Days;
			plan.PeriodeCount = 1;
			plan.ActiveDOWs = new DayOfWeek[] { DayOfWeek.Monday };

			// Asking from the day before returns Monday itself. Asking from Monday returns a time
			// after it, so Tuesday to Sunday are skipped as inactive and the result lands exactly
			// seven days later.
			Assert.Equal(monday, plan.GetNextOccurrance(monday.AddDays(-1)).Datum);
			Assert.Equal(monday.AddDays(7), plan.GetNextOccurrance(monday).Datum);
		}

		[Fact]
		public void OncePlanEndsAfterItsOnlyRun()
		{
			DateTime first = new DateTime(2024, 5, 6, 8, 0, 0);
			SchedulePlan plan = new SchedulePlan();
			plan.FirstOccurance = first;
			plan.PeriodeType = SchedulePeriodeType.Once;

			Assert.Equal(first, plan.GetNextOccurrance(first.AddDays(-1)).Datum);
			// After the only run no later time exists, and DateTime.MaxValue stands for "no
			// further run".
			Assert.Equal(DateTime.MaxValue, plan.GetNextOccurrance(first).Datum);
		}

		[Fact]
		public void CoreModuleArgsSurviveTheXmlOfTheSchedule()
		{
			CoreModuleActionArgs args = new CoreModuleActionArgs();
			args.CoreName = "Core1";
			args.CoreModuleName = "Modul1";
			args.MethodName = "DoIt";
			args.MandantID = new Guid("33333333-3333-3333-3333-333333333333");
			args.EnsureCheckedInstallation = true;

			XmlDocument doc = new XmlDocument();
			XmlNode node = doc.AppendChild(doc.CreateElement("Args"));
			args.WriteToXmlNode(node, doc);
			ExceptionListener listener = new ExceptionListener("test");
			CoreModuleActionArgs read = ActionArgs.CreateArgsFromXmlNode(node, listener) as CoreModuleActionArgs;

			Assert.False(listener.HasCatchedExceptions);
			Assert.NotNull(read);
			Assert.Equal("Core1", read.CoreName);
			Assert.Equal("Modul1", read.CoreModuleName);
			Assert.Equal("DoIt", read.MethodName);
			Assert.Equal(args.MandantID, read.MandantID);
			// UserID is never set above, so it must come back as Guid.Empty rather than take
			// another value during the round trip.
			Assert.Equal(Guid.Empty, read.UserID);
			Assert.True(read.EnsureCheckedInstallation);
			// The args read back name CoreModuleActionScheduleAction as their action class, which
			// links the XML back to the action that runs them.
			Assert.Equal(typeof(CoreModuleActionScheduleAction).FullName, read.ActionDefintion.FullClassName);
		}

		/// <summary>
		/// Empty Start and Stop let the base class's action dispatch run without any module
		/// behaviour of its own.
		/// </summary>
		private class TestModule : CoreModuleBase
		{
			public override void Start() { }
			protected override void Stop() { }
		}

		[Fact]
		public void InstallationCheckRunsNoMethodInTheModule()
		{
			TestModule module = new TestModule();
			ExceptionListener listener = new ExceptionListener("test");

			ActionResult result = module.PerformCoreModuleAction(new CoreModuleInstallationCheckActionArgs(), listener);

			Assert.True(result.Success);
			Assert.False(listener.HasCatchedExceptions);
			// Stops the module started by construction so the test leaves nothing running.
			module.DoStop();
		}
	}
}
