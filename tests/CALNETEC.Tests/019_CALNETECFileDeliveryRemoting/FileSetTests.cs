/*
 * Tests FileSet delivery from a source folder into a target folder. LocalFolderDeliverer serves
 * file dates, lengths and byte chunks; FileSet pulls them and reports progress and completion
 * through callbacks, either synchronously or on its own thread. AnsweringFileSet fixes the
 * decision for target files that already exist. Each test gets fresh uniquely named temp folders
 * from the constructor, and Dispose deletes them afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using CALNETEC.Common.Exceptions;
using CALNETEC.FileDelivery.Remoting;
using Xunit;

namespace CALNETEC.Tests.FileDelivery
{
	/// <summary>Serves the files of a local folder chunk by chunk, as the server side does.</summary>
	[Serializable]
	public class LocalFolderDeliverer : IFileChunkDeliverer
	{
		/// <summary>
		/// Root folder against which every requested FileName is combined, including names
		/// containing "..".
		/// </summary>
		private readonly string _folder;
		/// <summary>
		/// Counts GetFileChunk calls so tests can infer chunk size and check that empty files need
		/// no chunk.
		/// </summary>
		public int ChunkCalls;
		public LocalFolderDeliverer(string yFolder) { _folder = yFolder; }

		public DateTime GetFileLastWriteAccessDateTimeUtc(FileSetFileInfo yFileInfo, ExceptionListener yListener)
		{ return File.GetLastWriteTimeUtc(Path.Combine(_folder, yFileInfo.FileName)); }
		public long GetFileLength(FileSetFileInfo yFileInfo, ExceptionListener yListener)
		{ return new FileInfo(Path.Combine(_folder, yFileInfo.FileName)).Length; }
		public FileChunk GetFileChunk(FileSetFileInfo yFileInfo, long yOffset, int yMaxLength, ExceptionListener yListener)
		{
			ChunkCalls++;
			using (FileStream stream = File.OpenRead(Path.Combine(_folder, yFileInfo.FileName)))
			{
				stream.Seek(yOffset, SeekOrigin.Begin);
				// Reads at most the remaining bytes. For the 40000-byte file at offset 36864 with
				// a 4096-byte maximum, the buffer is 3136 bytes.
				byte[] buffer = new byte[Math.Min(yMaxLength, stream.Length - yOffset)];
				stream.Read(buffer, 0, buffer.Length);
				return new FileChunk(buffer, yOffset);
			}
		}
	}

	/// <summary>A FileSet that answers "file exists" as told, like the client's AssemblyDeliveryFileSet.</summary>
	public class AnsweringFileSet : FileSet
	{
		/// <summary>
		/// The same decision is returned for every existing file, whatever its name or destination.
		/// </summary>
		private readonly FileExistsResult _answer;
		public AnsweringFileSet(IFileChunkDeliverer yDeliverer, FileSetFileInfo[] yInfos, FileExistsResult yAnswer)
			: base(yDeliverer, yInfos) { _answer = yAnswer; }
		protected override FileExistsResult OnFileExists(FileSetFileInfo yFileInfo, string yDestinationPath)
		{ return _answer; }
	}

	public class FileSetTests : IDisposable
	{
		/// <summary>
		/// A new Guid per instance keeps the folders of separate tests and runs apart.
		/// </summary>
		private readonly string _source = Path.Combine(Path.GetTempPath(), "t019src" + Guid.NewGuid().ToString("N"));
		private readonly string _target = Path.Combine(Path.GetTempPath(), "t019dst" + Guid.NewGuid().ToString("N"));

		public FileSetTests()
		{
			Directory.CreateDirectory(_source);
			Directory.CreateDirectory(_target);
		}
		/// <summary>
		/// Deletes both folders recursively, including anything a test delivered into them.
		/// </summary>
		public void Dispose()
		{
			Directory.Delete(_source, true);
			Directory.Delete(_target, true);
		}

		private byte[] WriteSource(string yName, int yLength)
		{
			byte[] bytes = new byte[yLength];
			// Seeding with the length makes the content repeatable, so equal lengths give equal
			// bytes.
			new Random(yLength).NextBytes(bytes);
			File.WriteAllBytes(Path.Combine(_source, yName), bytes);
			return bytes;
		}
		private static FileSetFileInfo[] Infos(params string[] yNames)
		{
			List<FileSetFileInfo> infos = new List<FileSetFileInfo>();
			foreach (string name in yNames) { infos.Add(new FileSetFileInfo { FileName = name }); }
			return infos.ToArray();
		}
		private static FileSetDeliveryProgressArgs Deliver(FileSet ySet, string yTarget, FileSetDeliveryProgressDelegate yProgress = null)
		{
			FileSetDeliveryProgressArgs completed = null;
			// In Synchron mode the completion callback has run by the time StartDeliverFiles
			// returns, so completed is already set here. The 8 is the progress interval in KB
			// referred to by the tests below.
			Assert.True(ySet.StartDeliverFiles(yTarget, yProgress, (s, e) => completed = e,
				FileSetDeliveryMode.Synchron, 8, 60));
			return completed;
		}

		[Fact]
		public void SynchronousDeliveryCopiesEveryFileInChunksWithItsDate()
		{
			byte[] a = WriteSource("a.bin", 40000);
			byte[] b = WriteSource("b.bin", 0);
			DateTime date = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
			// Only a.bin gets this date, so the check below proves the target copy takes over the
			// source's last write time.
			File.SetLastWriteTimeUtc(Path.Combine(_source, "a.bin"), date);
			LocalFolderDeliverer deliverer = new LocalFolderDeliverer(_source);

			FileSetDeliveryProgressArgs completed = Deliver(new FileSet(deliverer, Infos("a.bin", "b.bin")), _target);

			Assert.True(completed.Success);
			Assert.Equal(a, File.ReadAllBytes(Path.Combine(_target, "a.bin")));
			Assert.Equal(b, File.ReadAllBytes(Path.Combine(_target, "b.bin")));
			Assert.Equal(date, File.GetLastWriteTimeUtc(Path.Combine(_target, "a.bin")));
			// 40000 bytes in 4096-byte chunks needs ceil(9.77) = 10 calls, and the empty b.bin
			// adds none.
			Assert.Equal(10, deliverer.ChunkCalls); // 4 KB chunks: half the 8 KB tell interval
			Assert.Equal(2, completed.Progress.FileCount.DeliveredCount);
			Assert.Equal(100.0, completed.Progress.AllFilesBytes.Percentage);
		}

		[Fact]
		public void ProgressIsToldByTheIntervalNotOnEveryChunk()
		{
			WriteSource("a.bin", 64 * 1024);
			LocalFolderDeliverer deliverer = new LocalFolderDeliverer(_source);
			int tells = 0;

			Deliver(new FileSet(deliverer, Infos("a.bin")), _target, (s, e) => tells++);

			// 64 KB in 4 KB chunks is 16 chunk calls.
			Assert.Equal(16, deliverer.ChunkCalls);
			// With an 8 KB interval, 64 KB gives about 8 progress callbacks, far fewer than the 16
			// chunks.
			Assert.InRange(tells, 2, 10);
		}

		[Fact]
		public void ResourceFilesGoToTheirCultureFolderAndPathsMayNotLeaveTheTarget()
		{
			// A name ending in ".resources.dll.de" is delivered into the "de" subfolder without
			// the culture suffix.
			byte[] res = WriteSource("App.resources.dll.de", 100);
			// The unique name keeps the check below from seeing a leftover file in the temp
			// folder.
			string escaping = "evil" + Guid.NewGuid().ToString("N") + ".bin";
			WriteSource(escaping, 10);
			Directory.CreateDirectory(Path.Combine(_source, "sub"));
			FileSet set = new FileSet(new LocalFolderDeliverer(_source), Infos("App.resources.dll.de"));

			Assert.True(Deliver(set, _target).Success);
			Assert.Equal(res, File.ReadAllBytes(Path.Combine(_target, "de", "App.resources.dll")));

			// The deliverer rooted at "sub" reads "..\evil…" from the source folder, but the
			// target path would resolve one level above _target into the temp folder, so the
			// delivery must fail and write nothing.
			set = new FileSet(new LocalFolderDeliverer(Path.Combine(_source, "sub")), Infos(Path.Combine("..", escaping)));
			Assert.False(Deliver(set, _target).Success);
			Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), escaping)));
		}

		[Fact]
		public void ExistingFilesFollowTheAnswerOfOnFileExists()
		{
			WriteSource("a.bin", 50);
			WriteSource("b.bin", 60);
			// A pre-existing target file makes FileSet ask OnFileExists.
			File.WriteAllText(Path.Combine(_target, "a.bin"), "old");
			LocalFolderDeliverer deliverer = new LocalFolderDeliverer(_source);

			// SkipOk leaves the old file in place and counts as success, while SkipNotOk also
			// leaves it but fails the set.
			Assert.True(Deliver(new AnsweringFileSet(deliverer, Infos("a.bin"), FileSet.FileExistsResult.SkipOk), _target).Success);
			Assert.Equal("old", File.ReadAllText(Path.Combine(_target, "a.bin")));
			Assert.False(Deliver(new AnsweringFileSet(deliverer, Infos("a.bin"), FileSet.FileExistsResult.SkipNotOk), _target).Success);

			FileSetDeliveryProgressArgs cancelled = Deliver(
				new AnsweringFileSet(deliverer, Infos("a.bin", "b.bin"), FileSet.FileExistsResult.CancelDelivery), _target);
			Assert.False(cancelled.Success);
			Assert.False(File.Exists(Path.Combine(_target, "b.bin")));

			// Overwrite replaces the three-byte "old" text with the 50 source bytes.
			Assert.True(Deliver(new AnsweringFileSet(deliverer, Infos("a.bin"), FileSet.FileExistsResult.Overwrite), _target).Success);
			Assert.Equal(50, new FileInfo(Path.Combine(_target, "a.bin")).Length);
		}

		[Fact]
		public void AFailingFileFailsTheSetAndStopsTheFilesAfterIt()
		{
			WriteSource("b.bin", 10);

			FileSetDeliveryProgressArgs completed = Deliver(
				new FileSet(new LocalFolderDeliverer(_source), Infos("missing.bin", "b.bin")), _target);

			Assert.False(completed.Success);
			Assert.False(File.Exists(Path.Combine(_target, "b.bin")));
		}

		[Fact]
		public void SingleFileGoesToAStreamByNameIgnoringCase()
		{
			byte[] a = WriteSource("a.bin", 9000);
			FileSet set = new FileSet(new LocalFolderDeliverer(_source), Infos("a.bin"));
			MemoryStream stream = new MemoryStream();

			// The name is matched against the set ignoring case. A name not in the set returns
			// false instead of writing.
			Assert.True(set.DeliverSingleFileToStream(stream, "A.BIN", null, 0, 0));
			Assert.Equal(a, stream.ToArray());
			Assert.False(set.DeliverSingleFileToStream(new MemoryStream(), "other.bin", null, 0, 0));
		}

		[Fact]
		public void AsynchronousDeliveryReportsCompletionFromItsThread()
		{
			byte[] a = WriteSource("a.bin", 5000);
			FileSet set = new FileSet(new LocalFolderDeliverer(_source), Infos("a.bin"));
			ManualResetEvent done = new ManualResetEvent(false);
			bool success = false;

			// The callback runs on the delivery thread, so the event hands the result back.
			// WaitOne bounds the wait at ten seconds.
			Assert.True(set.StartDeliverFiles(_target, null, (s, e) => { success = e.Success; done.Set(); },
				FileSetDeliveryMode.Asynchron, 8, 60));

			Assert.True(done.WaitOne(10000));
			Assert.True(success);
			Assert.Equal(a, File.ReadAllBytes(Path.Combine(_target, "a.bin")));
		}

		[Fact]
		public void AFileSetCrossesTheWireWithItsFilesAndDeliverer()
		{
			byte[] a = WriteSource("a.bin", 3000);
			MemoryStream wire = new MemoryStream();
			// BinaryFormatter needs the deliverer to be [Serializable], because it travels inside
			// the FileSet.
			new BinaryFormatter().Serialize(wire, new FileSet(new LocalFolderDeliverer(_source), Infos("a.bin")));
			wire.Position = 0;

			FileSet received = (FileSet)new BinaryFormatter().Deserialize(wire);

			// The deserialized set still lists its file names and can deliver through the copied
			// deliverer.
			Assert.Equal(new[] { "a.bin" }, received.Names);
			Assert.True(Deliver(received, _target).Success);
			Assert.Equal(a, File.ReadAllBytes(Path.Combine(_target, "a.bin")));
		}

		[Fact]
		public void DeliveryProgressPercentageIsClampedAndFullWhenNothingIsDue()
		{
			// From the 25% case, the arguments are total then delivered: 50 of 200 gives 25. Zero
			// of zero counts as complete, 150 of 100 is clamped to 100, and -5 is clamped to 0.
			Assert.Equal(100.0, new DeliveryProgress(0, 0).Percentage);
			Assert.Equal(25.0, new DeliveryProgress(200, 50).Percentage);
			Assert.Equal(100.0, new DeliveryProgress(100, 150).Percentage);
			Assert.Equal(0.0, new DeliveryProgress(100, -5).Percentage);
		}

		[Fact]
		public void FileInfosAreEqualByNameIgnoringCase()
		{
			// File infos compare by FileName ignoring case, so "A.dll" and "a.DLL" are one file.
			Assert.Equal(new FileSetFileInfo { FileName = "A.dll" }, new FileSetFileInfo { FileName = "a.DLL" });
			Assert.NotEqual(new FileSetFileInfo { FileName = "a.dll" }, new FileSetFileInfo { FileName = "b.dll" });
		}
	}
}
