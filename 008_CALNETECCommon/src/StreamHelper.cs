/*
 * Copies data between streams and files, and computes SHA-256, MD5 and CRC32 checksums over
 * seekable streams. WriteStreamToStream picks one of two loops. A bounded copy runs when the
 * source can seek and reports its length. A "nibble" loop reads until empty reads end it.
 * WriteStreamToFile and WriteFileToStream wrap that method around a FileStream.
 * WriteStreamToStreamWithKnownLength copies a given byte count, waiting on a NetworkStream or on
 * empty reads for up to a timeout. Progress is reported by writing Count and MaxCount into an
 * IProgress and passing it, with the source stream, to the callback.
 */
#region Using directives

using System;
using System.IO;
using System.Threading;
using CALNETEC.Common.Zip.Checksums;
using System.Security;
using System.Security.Cryptography;
using System.Net.Sockets;
#endregion

namespace CALNETEC.Common
{
	public class StreamHelper
	{
		/// <summary>
		/// Does nothing on a non-seekable stream, so callers cannot rely on the position
		/// afterwards; Forward behaves the same way.
		/// </summary>
		public static void Rewind(Stream yStream)
		{
			if (yStream.CanSeek)
				yStream.Seek(0, SeekOrigin.Begin);
		}

		public static void Forward(Stream yStream)
		{
			if (yStream.CanSeek)
				yStream.Seek(0, SeekOrigin.End);
		}

		/// <summary>
		/// yOverrideDoNibbleMode forces the nibble loop and also skips the rewind, so the copy
		/// starts at the caller's current position.
		/// </summary>
		public static void WriteStreamToStream(Stream ySourceStream, Stream yDestinationStream,
			ProgressHandlerDelegate yProgressTellCallback = null, IProgress yProgress = null, bool yOverrideDoNibbleMode = false
			, CancellationToken yCancelToken = default)
		{
			// count holds the source length for the bounded loop, or 1 as a placeholder so
			// MaxCount is non-zero until the nibble loop knows the real total.
			bool doNibble = false;
			long count = 0;

			// Position in den Anfang setzen, wenn möglich...
			if (!yOverrideDoNibbleMode)
			{
				// Without the override, a seekable source is always copied from its start, not
				// from its current position.
				if (ySourceStream.CanSeek)
				{
					ySourceStream.Seek(0, SeekOrigin.Begin);
				}
			}

			using (var pool = new PooledBuffer(84992))
			{
				// Length can throw NotSupportedException even on a stream that reports CanSeek;
				// the catch falls back to nibble mode with the same placeholder count.
				try
				{
					if (!yOverrideDoNibbleMode && ySourceStream.CanSeek)
						count = ySourceStream.Length;
					else
					{
						// Lautloses Nibbeln!
						count = 1;
						doNibble = true;
					}
				}
				catch (NotSupportedException)
				{
					doNibble = true;
					count = 1;
				}

				if (yProgress != null)
				{
					// MaxCount is an int, so it is clamped; in nibble mode it is overwritten with
					// the real total once the loop ends.
					yProgress.Count = 0;
					// Sources longer than int.MaxValue, about 2 GB, report int.MaxValue as
					// MaxCount.
					yProgress.MaxCount = (int)Math.Min(count, int.MaxValue);
				}

				if (doNibble)
				{
					int totalBytes = 0;

					// A NetworkStream gets one short wait after an empty read, then is only read
					// again if DataAvailable turns true.
					var mustWaitForDataOnNetworkStream = ySourceStream is NetworkStream;
					// Other types from the System.Net namespace tolerate up to MaxZeroCount
					// consecutive empty reads before the copy stops.
					var isKindOfDotNetStream = ySourceStream.GetType().FullName.StartsWith("System.Net.");

					int zeroCount = 0;

					while (true)
					{
						yCancelToken.ThrowIfCancellationRequested();
						int bytesGelesen = ySourceStream.Read(pool.Buffer, 0, pool.BufferSize);
						yCancelToken.ThrowIfCancellationRequested();

						// Runs for empty reads too; writing zero bytes leaves the destination
						// unchanged.
						yDestinationStream.Write(pool.Buffer, 0, bytesGelesen); yCancelToken.ThrowIfCancellationRequested();

						totalBytes += bytesGelesen;

						// For any source not covered by the two flags, the first empty read ends
						// the copy. Example with MaxZeroCount 5 on a System.Net stream: empty
						// reads one to five each wait, and the sixth breaks out.
						if (bytesGelesen == 0)
						{
							zeroCount++;

							if (mustWaitForDataOnNetworkStream)
							{
								EngineThread.Sleep(100);

								if (((NetworkStream)ySourceStream).DataAvailable)
									continue;
								else
									break;
							}
							else

							if (isKindOfDotNetStream && zeroCount <= MaxZeroCount)
							{
								EngineThread.Sleep(100);
							}
							else
								break;
						}
						else
						{
							// Resetting here means only consecutive empty reads count toward
							// MaxZeroCount.
							zeroCount = 0;
						}


					}

					// The callback is not called during the nibble loop; the only report comes
					// after the flush, with this total as both Count and MaxCount.
					if (yProgress != null)
					{
						yProgress.MaxCount = totalBytes;
					}
				}
				else
				{
					long bytesToRead = count;
					long oldBytesToRead = bytesToRead;

					while (true)
					{
						yCancelToken.ThrowIfCancellationRequested();
						// Reads are capped at the bytes still expected. For example, with 10 bytes
						// left, at most 10 are requested even if the buffer is larger.
						int readCount = pool.BufferSize;
						if (bytesToRead < readCount)
							readCount = Convert.ToInt32(bytesToRead);

						if (readCount <= 0)
							break;

						int bytesGelesen = ySourceStream.Read(pool.Buffer, 0, readCount);
						yCancelToken.ThrowIfCancellationRequested();

						if (bytesGelesen > 0)
							yDestinationStream.Write(pool.Buffer, 0, bytesGelesen);

						yCancelToken.ThrowIfCancellationRequested();
						bytesToRead -= bytesGelesen;

						// An empty read leaves bytesToRead unchanged, which ends the loop, so a
						// source shorter than its reported Length stops the copy instead of
						// spinning.
						if (bytesToRead == oldBytesToRead)
							break;

						oldBytesToRead = bytesToRead;

						// Per-chunk progress is sent only when both the callback and the IProgress
						// are supplied.
						if (yProgressTellCallback != null)
						{
							if (yProgress != null)
							{
								yProgress.Count += bytesGelesen;

								yProgressTellCallback(ySourceStream, yProgress);
							}
						}
					}
				}

				yCancelToken.ThrowIfCancellationRequested();
				yDestinationStream.Flush();

				// The final report sets Count to MaxCount, so a listener always sees completion
				// after the flush.
				if (yProgressTellCallback != null && yProgress != null)
				{
					yProgress.Count = yProgress.MaxCount;
					yProgressTellCallback(ySourceStream, yProgress);
				}

			}
		}

		/// <summary>
		/// This is mutable static state shared by every caller of WriteStreamToStream. It sets how
		/// many consecutive empty reads a System.Net stream may return.
		/// </summary>
		public static int MaxZeroCount = 5;

		/// <summary>
		/// Returns false only when a NetworkStream stays without data past yTimeOut. It returns
		/// true on completion or when yCancelSourceOptional asks to stop. If a bounded copy gets
		/// only empty reads for yTimeOut, it throws TimeoutException.
		/// </summary>
		public static bool WriteStreamToStreamWithKnownLength(Stream ySourceStream, Stream yDestinationStream,
			long yBekannteLaenge, TimeSpan yTimeOut,
			ProgressHandlerDelegate yProgressTellCallback = null, IProgress yProgress = null, ICancelSource yCancelSourceOptional = null,
			CancellationToken yCancelToken = default
			)
		{
			bool result = true;

			bool doNibble = false;
			long count = 0;
			long gelesenInsgesamt = 0;

			// Unlike WriteStreamToStream, doNibble here marks the bounded mode. With a length of
			// zero or less, the copy runs until the first empty read.
			if (yBekannteLaenge > 0)
			{
				doNibble = true;
				count = yBekannteLaenge;
			}

			using (var pool = new PooledBuffer(84992))
			{

				// This is null for any other stream type, and then the DataAvailable wait below is
				// skipped.
				var networkStream = ySourceStream as NetworkStream;
				yCancelToken.ThrowIfCancellationRequested();

				if (yProgressTellCallback != null && yProgress != null && doNibble)
				{
					yProgress.MaxCount = (int)Math.Min(count, int.MaxValue);
					yProgress.Count = 0;

					yProgressTellCallback(ySourceStream, yProgress);
				}

				bool doBreak = false;

				while (!doBreak)
				{
					yCancelToken.ThrowIfCancellationRequested();
					// Polls DataAvailable until data arrives, yTimeOut passes, or the cancel
					// source is set. A cancel request does not end the polling early; it only
					// makes the method return true afterwards.
					if (networkStream != null && !networkStream.DataAvailable)
					{
						// solange warten, bis Daten kommen... 
						DateTime timeOut = DateTime.Now.Add(yTimeOut);
						while (!networkStream.DataAvailable && DateTime.Now
							<= timeOut)
						{
							if (doNibble && count <= 0)
								break;

							yCancelToken.ThrowIfCancellationRequested();
							EngineThread.Sleep(100);
							if (yCancelSourceOptional != null && yCancelSourceOptional.ShouldCancel)
							{
								doBreak = true;
							}
						}

						if (doBreak)
							return result;

						yCancelToken.ThrowIfCancellationRequested();
						// Timing out with no data ends the copy with result false.
						if ((!networkStream.DataAvailable && DateTime.Now > timeOut)
							)
						{
							if (doNibble && count <= 0)
								break;

							result = false;

							// Stream zu..., Timeout, oder ähnl.
							break;
						}


					}

					// In bounded mode the read never asks for more than the bytes still owed, so
					// nothing past the known length is consumed from the source.
					var maxToRead = pool.BufferSize;
					if (doNibble && count < maxToRead)
					{
						maxToRead = Convert.ToInt32(count);
					}

					yCancelToken.ThrowIfCancellationRequested();
					int bytesGelesen = ySourceStream.Read(pool.Buffer, 0, maxToRead);
					yCancelToken.ThrowIfCancellationRequested();

					// In unbounded mode an empty read means the end. In bounded mode the read is
					// retried until yTimeOut. Example: known length 1000 with 600 received, then
					// only empty reads for yTimeOut, throws TimeoutException.
					if (bytesGelesen <= 0)
					{
						if (!doNibble && bytesGelesen <= 0)
							break;

						DateTime timeOut = DateTime.Now.Add(yTimeOut);
						while (DateTime.Now <= timeOut)
						{
							yCancelToken.ThrowIfCancellationRequested();
							bytesGelesen = ySourceStream.Read(pool.Buffer, 0, maxToRead);
							yCancelToken.ThrowIfCancellationRequested();

							if (bytesGelesen > 0)
								break;

							EngineThread.Sleep(100);

							if (yCancelSourceOptional != null && yCancelSourceOptional.ShouldCancel)
							{
								doBreak = true;
							}
						}

						if (doBreak)
							return result;

						if (bytesGelesen <= 0)
						{
							result = false;
							throw new TimeoutException("Aus dem Stream können keine weiteren Daten gelesen werden!");
						}
					}

					if (bytesGelesen > 0)
					{
						yCancelToken.ThrowIfCancellationRequested();
						yDestinationStream.Write(pool.Buffer, 0, bytesGelesen);
						yCancelToken.ThrowIfCancellationRequested();
					}

					if (doNibble)
						count -= bytesGelesen;

					gelesenInsgesamt += bytesGelesen;

					// The chunk that reaches the known length is not reported, because this break
					// comes before the progress call.
					if (doNibble && count <= 0)
						break;

					if (yProgressTellCallback != null && yProgress != null && doNibble)
					{
						// Past int.MaxValue bytes the count stays at int.MaxValue, as MaxCount does
						// above.
						yProgress.Count = (int)Math.Min(gelesenInsgesamt, int.MaxValue);
						yProgressTellCallback(ySourceStream, yProgress);
					}

				}

			}

			return result;
		}


		public static void WriteStreamToFile(Stream ySourceStream, string yFilePath)
		{
			WriteStreamToFile(ySourceStream, yFilePath, null, null);
		}


		public static void WriteStreamToFile(Stream ySourceStream, string yFilePath,
			ProgressHandlerDelegate yProgressTellCallback, IProgress yProgress)
		{
			// OpenOrCreate followed by SetLength(0) truncates an existing file, so a longer old
			// file leaves no trailing bytes. Passing false for the override makes the copy start
			// at the source's beginning when it can seek.
			using (var fs = File.Open(yFilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
			{
				fs.SetLength(0);
				StreamHelper.WriteStreamToStream(ySourceStream, fs, yProgressTellCallback, yProgress,
					false, default
					);
			}
		}


		public static void WriteFileToStream(string yFilePath, Stream yDestinationStream)
		{
			WriteFileToStream(yFilePath, yDestinationStream, null, null);
		}


		public static void WriteFileToStream(string yFilePath, Stream yDestinationStream,
			ProgressHandlerDelegate yProgressTellCallback, IProgress yProgress)
		{
			using (var fs = File.Open(yFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// A seekable destination is rewound and emptied before the copy. A non-seekable
				// one receives the file after whatever it already holds.
				Rewind(yDestinationStream);
				if (yDestinationStream.CanSeek)
					yDestinationStream.SetLength(0);
				StreamHelper.WriteStreamToStream(fs, yDestinationStream, yProgressTellCallback, yProgress,
					false, default
					);
			}
		}

		/// <summary>
		/// Hashes the whole stream from byte 0, whatever the current position. The result is
		/// upper-case hex without separators; for example, hash bytes 0A 1B give "0A1B".
		/// </summary>
		public static string GetSHA256Checksum(Stream yStream)
		{
			if (!yStream.CanSeek)
				throw new InvalidOperationException("Der Stream unterstützt kein Seek, daher kann er nach der Hash-Berechnung nicht auf die vorherige Position gesetzt werden!");
			long pos = yStream.Position;

			try
			{
				Rewind(yStream);
				using (var streamWrapper = new StreamWrapper(yStream, false))
				using (var bufferedStream = new BufferedStream(streamWrapper, 32768))
				using (var SHA256 = new SHA256Managed())
				{
					return BitConverter.ToString(SHA256.ComputeHash(bufferedStream)).Replace("-", string.Empty);
				}
			}
			finally
			{
				// The finally block restores the caller's position even when hashing throws.
				if (yStream.Position != pos)
					yStream.Seek(pos, SeekOrigin.Begin);
			}
		}

		/// <summary>
		/// Works like GetSHA256Checksum, with MD5 as the hash.
		/// </summary>
		public static string GetMD5Checksum(Stream yStream)
		{
			if (!yStream.CanSeek)
				throw new InvalidOperationException("Der Stream unterstützt kein Seek, daher kann er nach der Hash-Berechnung nicht auf die vorherige Position gesetzt werden!");
			long pos = yStream.Position;

			try
			{
				Rewind(yStream);
				using (var streamWrapper = new StreamWrapper(yStream, false))
				using (var bufferedStream = new BufferedStream(streamWrapper, 32768))
				using (var md5 = MD5.Create())
				{
					return BitConverter.ToString(md5.ComputeHash(bufferedStream)).Replace("-", string.Empty);
				}
			}
			finally
			{
				if (yStream.Position != pos)
					yStream.Seek(pos, SeekOrigin.Begin);
			}
		}


		/// <summary>
		/// Reads Length bytes from the start in chunks of up to 8192 and feeds each one to
		/// Crc32.Update. Crc32.Value is returned as a long, and the original position is restored
		/// afterwards.
		/// </summary>
		public static long GetCRC32Checksum(Stream yStream)
		{
			if (!yStream.CanSeek)
				throw new InvalidOperationException("Der Stream unterstützt kein Seek, daher kann er nach der Hash-Berechnung nicht auf die vorherige Position gesetzt werden!");
			long pos = yStream.Position;

			try
			{
				Crc32 crc = new Crc32();
				crc.Reset();
				int bufferSize = 8192;
				byte[] dataBuffer = new byte[bufferSize];

				Rewind(yStream);

				var len = yStream.Length;
				using (var streamWrapper = new StreamWrapper(yStream, false))
				using (var bufferedStream = new BufferedStream(streamWrapper, 32768))
				{
					while (len > 0)
					{
						int nStreamBytesToBeLeft = bufferSize;
						if (len < nStreamBytesToBeLeft)
							nStreamBytesToBeLeft = (int)len;

						var iBytesRead = yStream.Read(dataBuffer, 0, nStreamBytesToBeLeft);
						crc.Update(dataBuffer, 0, iBytesRead);
						len -= iBytesRead;
					}

					return crc.Value;
				}
			}
			finally
			{
				if (yStream.Position != pos)
					yStream.Seek(pos, SeekOrigin.Begin);
			}
		}


		/// <summary>
		/// Copies up to yChunkLength bytes, starting at the current position, into a new or given
		/// TransferStream, then rewinds that stream. The source must support Length and Position.
		/// Example: Length 1000, Position 900, chunk 500 copies 100 bytes. The caller owns the
		/// returned stream and must dispose it.
		/// </summary>
		public static TransferStream ReadChunkToStreamAndDoNotForgetToDispose(Stream yStream, int yChunkLength, TransferStream yDestinationStream = null)
		{
			int streamToBeLeft = yChunkLength;
			if (yStream.Length - yStream.Position < streamToBeLeft)
				streamToBeLeft = (int)(yStream.Length - yStream.Position);

			var dataBuffer = new byte[84992];

			TransferStream resultStream = yDestinationStream ?? TransferStream.CreateInstance();

			while (streamToBeLeft > 0)
			{
				int len = streamToBeLeft;
				if (len > dataBuffer.Length)
					len = dataBuffer.Length;

				var gelesen = yStream.Read(dataBuffer, 0, len);
				// An early empty read stops the copy, so the result can be shorter than the
				// computed byte count.
				if (gelesen <= 0)
					break;

				resultStream.Write(dataBuffer, 0, gelesen);

				streamToBeLeft -= gelesen;
			}

			resultStream.Rewind();

			return resultStream;
		}
	}
}
