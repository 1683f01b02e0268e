/*
 * Drives a SecRelevantJLogLine subclass against the static JLogLine settings to check what a
 * success entry and three kinds of fail entry write into the daily log file. UseJLogging and the
 * directory are static and shared, so the test switches logging off in finally and deletes its own
 * temporary folder.
 */
using System;
using System.IO;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.JLog;
using CALNETEC.Environment.Data;
using CALNETEC.Security.Shared.Data;
using Xunit;

namespace CALNETEC.Tests.EnvironmentData
{
	public class JLogLineTests
	{
		private class TestLine : SecRelevantJLogLine
		{
			public TestLine() : base("Test") { }

			public void Fail(ExceptionListener yListener, string yHint = null) => WriteFailEntry("ACT", () => "Aktion", yListener, yHint);

			public void Ok() => WriteSuccessEntry("ACT", () => "Aktion", Guid.Empty, null);
		}

		[Fact]
		public void EntriesGoToTheDailyFileOnlyWhileJLoggingIsOn()
		{
			string dir = Path.Combine(Path.GetTempPath(), "jlog018_" + Guid.NewGuid().ToString("N"));
			TestLine line = new TestLine();
			try
			{
				JLogLine.SetDirectory(dir, "T");
				JLogLine.UseJLogging = false;
				line.Ok();
				// With logging off not even the directory is created.
				Assert.False(Directory.Exists(dir));

				JLogLine.UseJLogging = true;
				line.Ok();
				line.Fail(null, "kaputt");
				ExceptionListener security = new ExceptionListener("sec");
				security.AddExceptionInfo(new ExceptionInfo(new SecurityViolationException(SecurityViolationExceptionCodes.UnknownSecurityException)));
				line.Fail(security);
				ExceptionListener other = new ExceptionListener("other");
				other.AddExceptionInfo(new ExceptionInfo(new InvalidOperationException("anders")));
				line.Fail(other);

				// All four entries land in the single file found in the directory.
				string[] lines = File.ReadAllLines(Directory.GetFiles(dir)[0]);
				Assert.Equal(4, lines.Length);
				Assert.Contains("\tInfo\tSuccess\tACT\t", lines[0]);
				Assert.Contains("\tError\tFail\tACT\t", lines[1]);
				Assert.EndsWith("Aktion: kaputt", lines[1]);
				// A fail whose listener holds a SecurityViolationException is written as Info with
				// result None and the text "NICHT durchgeführt" rather than as an error.
				Assert.Contains("\tInfo\tNone\tACT\t", lines[2]);
				Assert.Contains("NICHT durchgeführt", lines[2]);
				Assert.Contains("\tError\tFail\tACT\t", lines[3]);
				Assert.Contains("anders", lines[3]);
			}
			finally
			{
				JLogLine.UseJLogging = false;
				if (Directory.Exists(dir))
					Directory.Delete(dir, true);
			}
		}
	}
}
