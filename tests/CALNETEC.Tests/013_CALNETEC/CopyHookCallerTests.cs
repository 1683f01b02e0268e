/*
 * Covers the static CopyHookCaller. It reads the restart arguments the copy tool passes back, and
 * writes the clean-start confirmation file at the path those arguments name. It also refuses to
 * start when the tool's executable is missing. The state is static, so each parse replaces all
 * values from the previous one.
 */
using System;
using System.IO;
using CALNETEC.Common.Exceptions;
using CALNETEC.CopyHook;
using Xunit;

namespace CALNETEC.Tests.CopyHookRunning
{
	public class CopyHookCallerTests
	{
		[Fact]
		public void RestartArgumentsAreReadBackAndTheConfirmationIsWrittenWhereTheyPoint()
		{
			// A unique temp name keeps this file apart from others; the finally block deletes it.
			string confirmation = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".CLEANSTART");
			try
			{
				CopyHookCaller.InterpreteParameters(new[] { "CleanStartConfirmationFile=" + confirmation, "batchfile=run.xml", "noautologin" });
				Assert.True(CopyHookCaller.CopyHookhasAlreadyTriedToDeliver);
				Assert.Equal("run.xml", CopyHookCaller.BatchFileName);
				Assert.True(CopyHookCaller.NoAutoLogin);

				CopyHookCaller.WriteCleanStartConfigFile();
				Assert.True(File.Exists(confirmation));

				// Parsing an empty list clears every value the previous call set.
				CopyHookCaller.InterpreteParameters(new string[0]);
				Assert.False(CopyHookCaller.CopyHookhasAlreadyTriedToDeliver);
				Assert.Equal("", CopyHookCaller.BatchFileName);
				Assert.False(CopyHookCaller.NoAutoLogin);
			}
			finally
			{
				File.Delete(confirmation);
			}
		}

		[Fact]
		public void WithoutTheToolNothingIsStartedAndTheCallFails()
		{
			string tool = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".exe");
			ExceptionListener listener = new ExceptionListener("CopyHookStart");

			// The tool path is a random name, so the start fails. No config is written beside it,
			// and no exception is recorded.
			Assert.False(CopyHookCaller.StartCopyHook(tool, new[] { "A.dll" }, Path.GetTempPath(), listener));
			Assert.False(File.Exists(tool + ".config"));
			Assert.False(listener.HasCatchedVeryAnyExceptions);
		}
	}
}
