/*
 * Gives each test its own temporary pool directory holding copies of three assemblies, and checks
 * PoolAssemblyInfoManager against it. The tests cover resolving the reference closure of requested
 * names, reading updates declared by attributes, and rereading a file once it is reported dirty.
 * xUnit creates a new instance per test, so the constructor and Dispose set up and remove a fresh
 * pool each time.
 */
using System;
using System.IO;
using System.Linq;
using CALNETEC.Update.Data;
using CALNETEC.Update.Pool;
using CALNETEC.Update.Pool.Data;
using Xunit;

namespace CALNETEC.Tests.Update
{
	public class PoolAssemblyInfoManagerTests : IDisposable
	{
		/// <summary>
		/// A GUID in the directory name keeps the pools of separate test instances apart.
		/// </summary>
		private readonly string _pool = Path.Combine(Path.GetTempPath(), "pool031_" + Guid.NewGuid().ToString("N"));

		/// <summary>A pool holding this test assembly, CALNETEC.Update and CALNETEC.Common, but not xunit.</summary>
		public PoolAssemblyInfoManagerTests()
		{
			Directory.CreateDirectory(_pool);
			foreach (Type type in new[] { typeof(TestCountingUpdate), typeof(UpdateInfo), typeof(CALNETEC.Common.DebugLog) })
			{
				string file = type.Assembly.Location;
				// xunit is not copied, so references to it point outside the pool.
				File.Copy(file, Path.Combine(_pool, Path.GetFileName(file)));
			}
		}

		public void Dispose()
		{
			// Errors from deletion are swallowed so cleanup never fails a test.
			try { Directory.Delete(_pool, true); }
			catch { }
		}

		[Fact]
		public void NeededAssembliesAreTheReferenceClosureInsideThePool()
		{
			PoolAssemblyInfoManager manager = new PoolAssemblyInfoManager(_pool);

			// "GibtEsNicht" is not in the pool and is skipped. CALNETEC.Common enters the closure
			// through references, and xunit is left out because it is not in the pool.
			PoolAssemblyInfoCollection needed = manager.GetNeededAssembliesForAssembly("CALNETEC.Tests", "CALNETEC.Update", "GibtEsNicht");

			Assert.Equal(new[] { "CALNETEC.Common", "CALNETEC.Tests", "CALNETEC.Update" }, needed.AssemblyShortNames.OrderBy(n => n).ToArray());
			PoolAssemblyInfo update = needed.Cast<PoolAssemblyInfo>().Single(i => i.AssemblyShortName == "CALNETEC.Update");
			Assert.Equal(Path.Combine(_pool, "CALNETEC.Update.dll"), update.FullPath);
			// The version is read from the pool copy and must match the assembly loaded in the
			// test run, since the copy is the same file.
			Assert.Equal(typeof(UpdateInfo).Assembly.GetName().Version, update.VersionVersion);
			Assert.Equal(update.VersionVersion, manager.GetAssemblyVersionByFileName("CALNETEC.Update.dll"));
			Assert.Null(manager.GetAssemblyVersionByFileName("GibtEsNicht.dll"));
			manager.Close();
		}

		[Fact]
		public void DefinedUpdatesComeFromTheRunUpdateAttributesWithTheirDependencies()
		{
			PoolAssemblyInfoManager manager = new PoolAssemblyInfoManager(_pool);

			// Only classes carrying RunUpdate are listed, so TestNoUpdate, which has none, is
			// absent.
			UpdateInfoCollection updates = manager.GetDefinedUpdatesInAssembly("CALNETEC.Tests");

			UpdateInfo info = updates[new Guid("{0C4F2B8E-1D61-4E55-9C3A-6B0D5B1C7A01}")];
			Assert.NotNull(info);
			Assert.Null(updates.GetAsArray().FirstOrDefault(u => u.ClassName == typeof(TestNoUpdate).FullName));
			// FolgeNr comes from the attribute's third argument (2), and the single dependency
			// comes from RunUpdateDependency.
			Assert.Equal(2, info.FolgeNr);
			Assert.Equal("CALNETEC.Tests", info.AssemblyName);
			Assert.Equal(typeof(TestCountingUpdate).FullName, info.ClassName);
			Assert.Single(info.Dependencies);
			Assert.Equal(new Guid("{0C4F2B8E-1D61-4E55-9C3A-6B0D5B1C7A00}"), info.Dependencies[0].NeededUpdateId);
			manager.Close();
		}

		[Fact]
		public void AFileReportedDirtyIsReadAgain()
		{
			PoolAssemblyInfoManager manager = new PoolAssemblyInfoManager(_pool, false, false);
			Assert.Contains("CALNETEC.Common", manager.GetAssemblyNamesInPool());
			// LastDirtyTime stays at MinValue until a file is reported dirty.
			Assert.Equal(DateTime.MinValue, manager.LastDirtyTime);

			string common = Path.Combine(_pool, "CALNETEC.Common.dll");
			File.Delete(common);
			// CALNETEC.Common.dll is overwritten with the CALNETEC.Update assembly, but the
			// manager keeps its earlier reading and still lists CALNETEC.Common.
			File.Copy(typeof(UpdateInfo).Assembly.Location, common);
			Assert.Contains("CALNETEC.Common", manager.GetAssemblyNamesInPool());

			// After SetFileDirty the file is read again, now under its real assembly name, so
			// CALNETEC.Common disappears from the list.
			manager.SetFileDirty(common);
			Assert.DoesNotContain("CALNETEC.Common", manager.GetAssemblyNamesInPool());
			Assert.NotEqual(DateTime.MinValue, manager.LastDirtyTime);
			manager.Close();
		}
	}
}
