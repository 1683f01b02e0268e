using System;
using System.IO;
using CALNETEC.CAClient.Remoting.Delivery;
using CALNETEC.FileDelivery.Remoting;
using Xunit;

namespace CALNETEC.Tests.CAClientRemoting
{
	public class AssemblyDeliveryFileSetTests
	{
		/// <summary>Hands the failed overwrite of a file on to the set's handler, as FileSet does.</summary>
		private class OverwriteFailingSet : AssemblyDeliveryFileSet
		{
			public OverwriteFailingSet(AssemblyDeliveryFileInfo yInfo) : base(null, new[] { yInfo }) { }
			public OverwriteErrorResult Fail(AssemblyDeliveryFileInfo yInfo, string yTarget)
			{ return OnErrorAtFileOverwrite(yInfo, yTarget, new IOException("in use")); }
		}

		[Fact]
		public void AFileThatCannotBeOverwrittenIsJudgedByTheVersionOfTheFileInThePlace()
		{
			string target = Path.Combine(Path.GetTempPath(), "t006_" + Guid.NewGuid().ToString("N") + ".config");
			File.WriteAllText(target, "<configuration />");
			try
			{
				// A data file has no version resource: unversioned it may stay, versioned it is not OK.
				AssemblyDeliveryFileInfo info = new AssemblyDeliveryFileInfo { FileName = Path.GetFileName(target) };
				Assert.Equal(FileSet.OverwriteErrorResult.IgnoreOk, new OverwriteFailingSet(info).Fail(info, target));
				info.Version = new Version(1, 0, 0, 0);
				Assert.Equal(FileSet.OverwriteErrorResult.IgnoreNotOk, new OverwriteFailingSet(info).Fail(info, target));
			}
			finally
			{
				File.Delete(target);
			}
		}
	}
}
