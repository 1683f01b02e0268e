/*
 * Delivers a named set of files, fetched chunk by chunk from an IFileChunkDeliverer, either into a
 * destination directory or, for a single file, into a caller's stream. StartDeliverFiles builds a
 * DeliveryProgressState and runs WorkerProcessDeliverAllFiles on a new EngineThread or on the
 * caller's thread. The worker first sums all file lengths, then calls the directory DeliverOneFile
 * per file, which resolves and checks the target path, creates the file with retries and hands the
 * open stream to the stream DeliverOneFile. That overload pulls chunks, writes them and raises
 * progress callbacks based on byte and time thresholds kept in the shared state. Cancellation is a
 * DoCancel flag on that state, read between files and between chunks, and set by Close or by the
 * overridable OnFileExists and OnErrorAtFileOverwrite hooks. Errors are mostly collected in
 * ExceptionListener trees and logged rather than thrown.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.FileDelivery.Remoting
{
	using DebugLog = CALNETEC.Common.DebugLog;

	/// <summary>
	/// Signature shared by the progress and completion callbacks; the sender passed is the FileSet.
	/// </summary>
	[Serializable()]
	public delegate void
	FileSetDeliveryProgressDelegate (object sender, FileSetDeliveryProgressArgs e);

	[Serializable()]
	public enum
	FileSetDeliveryMode { Synchron, Asynchron };

	/// <summary>
	/// IFileChunkDeliverer:
	/// Diese Schnittstelle muss von allen Definitionsobjekten implementiert werden, wenn FileSet-
	/// Objekte ausgeliefert werden sollen.
	/// </summary>
	public interface IFileChunkDeliverer
	{
		DateTime GetFileLastWriteAccessDateTimeUtc(FileSetFileInfo yFileInfo, ExceptionListener yListener);
		/// <summary>
		/// Chunks are requested at increasing offsets using the chunk size computed in
		/// DeliverOneFile, and the length of the returned content decides how far the offset
		/// advances.
		/// </summary>
		FileChunk GetFileChunk(FileSetFileInfo yFileInfo, long yOffset, int yMaxLength, ExceptionListener yListener);
		/// <summary>
		/// In DeliverOneFile a negative value or an error on the passed listener stops that file's
		/// delivery, while GetAllFilesByteCount leaves lengths of 0 or less out of the total.
		/// </summary>
		long GetFileLength(FileSetFileInfo yFileInfo, ExceptionListener yListener);
	}
	/// <summary>
	/// FileSet:
	/// Diese Objekt repräsentiert ein "Set" von einzelnen Dateien, die nur als Ganzes angefordert und
	/// geliefert werden können. Der Anforderer reicht ein Objekt-Klasse ein, die das
	/// IFileChunkDeliverer (see above) implementiert.
	/// Anhand der FileSet-Informationen-Strukturen werden nun die zugehörigen Dateien geladen
	/// (die nicht zwingend aus einem Verzeichnis kommen müssen). Nun werden die Dateien bzw. die
	/// einzelnen Bytes mit Hilfe eines Tasks an den Anfordernden ausgeliefert.
	/// </summary>
	[Serializable()]
	[System.Reflection.ObfuscationAttribute(Feature = "renaming", ApplyToMembers = false)]
	public class
	FileSet : ISerializable
	{
		/// <summary>
		/// This is static, so the MaximumChunkSizeBytes property changes it for every FileSet;
		/// StartDeliverFiles copies it into each new state.
		/// </summary>
		private static int _defaultMaximumChunkSizeBytes = 256*1024; // 256 KByte
		/// <summary>
		/// Number of attempts both for creating a target file and for fetching each chunk.
		/// </summary>
		private const int FILE_RETRY_COUNT = 3;

		/// <summary>
		/// Answer of OnFileExists: Overwrite recreates the file, SkipOk and SkipNotOk skip it with
		/// the latter marking the file failed, and CancelDelivery skips it and sets DoCancel.
		/// </summary>
		[Serializable()]
		[System.Reflection.ObfuscationAttribute(Feature = "renaming", ApplyToMembers = false)]
		public
		enum FileExistsResult
		{ Overwrite, SkipOk, SkipNotOk, CancelDelivery }
		/// <summary>
		/// Answer of OnErrorAtFileOverwrite after every attempt to create the file failed: IgnoreOk
		/// keeps the result, IgnoreNotOk marks it failed, and CancelDelivery sets DoCancel.
		/// </summary>
		[Serializable()]
		[System.Reflection.ObfuscationAttribute(Feature = "renaming", ApplyToMembers = false)]
		public
		enum OverwriteErrorResult
		{ IgnoreOk, IgnoreNotOk, CancelDelivery }
		/// <summary>
		/// Mutable state of one delivery run, shared by the worker and both DeliverOneFile
		/// overloads. It holds the running counters, the next byte and time thresholds for progress
		/// callbacks, the callbacks themselves, the root listener and the cancel flag.
		/// </summary>
		[Serializable()]
		[System.Reflection.ObfuscationAttribute( Feature="renaming", ApplyToMembers=false)]
		public class
		DeliveryProgressState
		{
			private int	_filesCompleted = 0;
			private long	_bytesCompleted = 0;
			private long	_totalBytes = 0;
			/// <summary>
			/// BytesCompleted must exceed this value before the next byte-triggered progress
			/// callback; it is moved forward by DeltaBytes after each callback.
			/// </summary>
			private long	_nextBytesProgressTell = 0;
			/// <summary>
			/// Length of the file being delivered, or -1 when it could not be read; the stream
			/// overload sets it.
			/// </summary>
			private long	_currentFileLength = 0;
			private DateTime	_nextTimeProgressTell = DateTime.MinValue;
			/// <summary>
			/// Taken when the state is constructed; every progress duration is measured from this
			/// moment.
			/// </summary>
			private DateTime	_deliveryStartTime = DateTime.Now;
			private string	_destinationPath = String.Empty;
			private int	_deltaBytes = 4*1024; // 4 KB
			private int	_deltaSeconds = 1;
			/// <summary>
			/// Upper limit for the chunk size. StartDeliverFiles replaces it with the class-wide
			/// default, while DeliverSingleFileToStream keeps this value.
			/// </summary>
			private int	_maximumChunkSizeBytes = 512*1024; // 512 KB
	
			private FileSetDeliveryProgressDelegate _callBackProgress;
			private FileSetDeliveryProgressDelegate _callBackCompleted;
			private ExceptionListener _listener;
			private bool _doCancel = false;

			public int
			FilesCompleted { get { return _filesCompleted; } set { _filesCompleted = value; } }
			public long
			BytesCompleted { get { return _bytesCompleted; } set { _bytesCompleted = value; } }
			public long
			TotalBytes { get { return _totalBytes; } set { _totalBytes = value; } }
			public long
			NextBytesProgressTell { get { return _nextBytesProgressTell; } set { _nextBytesProgressTell = value; } }
			public long
			CurrentFileLength { get { return _currentFileLength; } set { _currentFileLength = value; } }
			public DateTime
			NextTimeProgressTell { get { return _nextTimeProgressTell; } set { _nextTimeProgressTell = value; } }
			public DateTime
			DeliveryStartTime { get { return _deliveryStartTime; } }
			public string
			DestinationPath { get { return _destinationPath; } set { _destinationPath = value; } }
			public int
			DeltaBytes { get { return _deltaBytes; } set { _deltaBytes = value; } }
			public int
			DeltaSeconds { get { return _deltaSeconds; } set { _deltaSeconds = value; } }
			public int
			MaximumChunkSizeBytes { get { return _maximumChunkSizeBytes; } set { _maximumChunkSizeBytes = value; } }

			public FileSetDeliveryProgressDelegate
			CB_Progress { get { return _callBackProgress; } set { _callBackProgress = value; } }
			public FileSetDeliveryProgressDelegate
			CB_Completed { get { return _callBackCompleted; } set { _callBackCompleted = value; } }
			public ExceptionListener
			Listener { get { return _listener; } set { _listener = value; } }
			public bool
			DoCancel { get { return _doCancel; } set { _doCancel = value; } }

			public DeliveryProgressState()
			{
			}
		}

		/// <summary>
		/// The order of this array is the delivery order, and it is one of the two values that get
		/// serialized.
		/// </summary>
		protected FileSetFileInfo[] _fileInfos;
		private IFileChunkDeliverer _deliverer;

		/// <summary>
		/// Set only while an asynchronous delivery runs. The worker clears it at the end, which
		/// lets StartDeliverFiles start again.
		/// </summary>
		[NonSerialized]
		private EngineThread _deliveryThread;
		/// <summary>
		/// State handed to the next worker run; it is also the object whose DoCancel Close sets.
		/// </summary>
		[NonSerialized]
		private DeliveryProgressState _nextWorkerThreadDeliveryProgressState;
		[NonSerialized]
		private DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel ("FileDelivery");
		/// <summary>
		/// Guards the handover of the state from StartDeliverFiles to the worker thread.
		/// </summary>
		[NonSerialized]
		private object _lockObjectForDeliveryProgressState = new object();

		public FileSet (IFileChunkDeliverer yFileChunkDeliverer, FileSetFileInfo[] yFileInfos)
		{
			_fileInfos = yFileInfos;
			_deliverer = yFileChunkDeliverer;
		}

		public bool
		StartDeliverFiles (string yDestinationDirectory, 
			FileSetDeliveryProgressDelegate yProgressTellCallBack, FileSetDeliveryProgressDelegate yDeliveryCompletedCallBack,
			FileSetDeliveryMode yMode, int yProgressTellIntervalKiloBytes, int yProgressTellIntervalSeconds)
		{
			// Stays false while a delivery thread is recorded, in which case nothing is started.
			// In asynchronous mode the result is true as soon as the thread starts; in synchronous
			// mode it is true after the whole delivery and the completion callback have run,
			// whatever their outcome.
			bool result = false;

			if (_deliveryThread == null)
			{
				DeliveryProgressState state = new DeliveryProgressState ();
				state.MaximumChunkSizeBytes = _defaultMaximumChunkSizeBytes;
				state.CB_Completed = yDeliveryCompletedCallBack;
				state.CB_Progress = yProgressTellCallBack;
				// For example, an interval of 64 KB gives DeltaBytes 65536, which later yields
				// chunks of 32768 bytes.
				state.DeltaBytes = yProgressTellIntervalKiloBytes * 1024;
				state.DeltaSeconds = yProgressTellIntervalSeconds;
				state.DestinationPath = yDestinationDirectory;
				state.Listener = new ExceptionListener ("DeliveryListener");
				if (yMode == FileSetDeliveryMode.Asynchron)
				{
					// The state is stored inside the lock before the thread starts, so the
					// worker's first read under the same lock sees it.
					lock (_lockObjectForDeliveryProgressState)
					{
						_nextWorkerThreadDeliveryProgressState = state;
						_deliveryThread = new EngineThread (	new ThreadStart(
							WorkerProcessDeliverAllFiles));
						_deliveryThread.Name = "DeliverFiles";
						_deliveryThread.Start ();
					}
					result = true;
				}
				else // synchron
				{
					_nextWorkerThreadDeliveryProgressState = state;
					WorkerProcessDeliverAllFiles ();
					result = true;
				}
			}

			return result;
		}
		public void
		Close ()
		{
			// Asks a running delivery to stop and waits for its thread. The flag is only noticed
			// between files or chunks, so Join lasts at least until the current chunk fetch and
			// write finish.
			if (_nextWorkerThreadDeliveryProgressState != null)
			{ _nextWorkerThreadDeliveryProgressState.DoCancel = true; }
			if (_deliveryThread != null)
			{ _deliveryThread.Join (); }
		}

		#region public properties
		/// <summary>
		/// Reads and writes the static default, so a change affects every FileSet, but only for
		/// deliveries started afterwards.
		/// </summary>
		public int
		MaximumChunkSizeBytes
		{ get { return _defaultMaximumChunkSizeBytes; } set { _defaultMaximumChunkSizeBytes = value; } }
		public int
		Count
		{ get { return _fileInfos.Length; } }
		public string[]
		Names
		{
			// Returns the file names in delivery order; an empty set gives an empty array.
			get
                        {
                                ArrayList list = new ArrayList();

                                foreach (FileSetFileInfo fileInfo in _fileInfos)
                                { list.Add (fileInfo.FileName); }
                                string[] result = new string[] {};
                                if (list.Count > 0)
                                {
                                        result = new string[list.Count];
                                        list.CopyTo (result);
                                }
                                return result;
                        }
                }

                /// <summary>
                /// Legt den Stream auf ein bestimmtes File im FileSet fest.
                /// Dabei wird davon ausgegangen, daß der Stream des Outputs per Ref. zurückgegeben werden kann.
                /// Dies ist z.B. dann der Fall, wenn die Files in .resources dll's liegen, die zunächst
                /// geladen werden müssen.
                /// </summary>
                /// <param name="yOutputStream"></param>
                public bool
                DeliverSingleFileToStream(Stream yOutputStream, string yName, FileSetDeliveryProgressDelegate yProgressTellCallBack, int yProgressTellIntervalKiloBytes, int yProgressTellIntervalSeconds)
                {
                        bool ok = true;
                        FileSetFileInfo foundInfo = null;
                        // The name lookup ignores case and takes the first match.
                        foreach (FileSetFileInfo info in _fileInfos)
                        {
                                if (info.FileName.ToUpper() == yName.ToUpper())
                                {
                                        foundInfo = info;
                                        break;
                                }
                        }
                        if (foundInfo == null)
                        {
                                DebugLog.WriteLine(_logChannel, "Das erwünschte File konnte nicht gefunden werden ({0})!!!", yName);
                                return false;
                        }

                        // State aufbauen: nur 5 Sekunden und 512KB weitergeben.

                        FileSet.DeliveryProgressState state = new FileSet.DeliveryProgressState();
                        // Without a callback these values only shape the chunk size: 512 KB gives
                        // 256 KB chunks, which stays below this state's own 512 KB limit.
                        state.DeltaBytes = 512 * 1024;
                        state.DeltaSeconds = 5;
                        if (yProgressTellCallBack != null)
                        {
                                state.CB_Progress = yProgressTellCallBack;
                                // With a callback, the caller's interval also sets the chunk size,
                                // which is half of DeltaBytes.
                                state.DeltaBytes = yProgressTellIntervalKiloBytes * 1024; 
                                state.DeltaSeconds = yProgressTellIntervalSeconds;
                        }

                        ExceptionListener listener = new ExceptionListener("DeliverToStreamListener");
                        // Calls the stream overload directly, so no target path, overwrite hooks
                        // or file date handling apply, and the caller keeps ownership of the
                        // stream.
                        ok = DeliverOneFile(foundInfo, yOutputStream, state, listener);
                        // Flushed even when delivery failed, so any bytes written so far are
                        // pushed to the stream.
                        yOutputStream.Flush();
                        // Any error recorded on the listener, including ones the deliverer added
                        // during chunk fetches, turns the result false even if DeliverOneFile
                        // returned true.
                        if (listener.HasCatchedExceptions)
                        {
                                DebugLog.WriteLine(_logChannel, "Fehler beim Ausliefern des Files {0}:\r\n{1}", foundInfo.FileName, listener);
                                ok = false;
                        }
                        return ok;
                }
                /// <summary>
                /// Überladbar in abgeleiteten Klassen, ob eine bestimmte Datei bereits vorhanden ist.
                /// </summary>
                /// <param name="yFileInfo"></param>
                /// <param name="yDestinationPath"></param>
                /// <returns></returns>
                protected virtual FileExistsResult
                OnFileExists(FileSetFileInfo yFileInfo, string yDestinationPath)
                { return FileExistsResult.Overwrite; }
                /// <summary>
                /// Überladbar in abgeleiteten Klassen, falls ein Fehler beim Überschreiben auftritt.
                /// </summary>
                /// <param name="yFileInfo"></param>
                /// <param name="yDestinationPath"></param>
                /// <param name="yExceptionGot"></param>
                /// <returns></returns>
                protected virtual OverwriteErrorResult
                OnErrorAtFileOverwrite(FileSetFileInfo yFileInfo, string yDestinationPath, Exception yExceptionGot)
                { return OverwriteErrorResult.IgnoreNotOk; }
                #endregion

                /// <summary>
                /// Die Datei <see cref="yFileInfo"/> wird im Target-Verzeichnis des Zustands <see cref="yState"/> mit
                /// ihrem Änderungsdatum synchronisiert.
                /// </summary>
                /// <param name="yFileInfo"></param>
                /// <param name="yState"></param>
                private void SetFileDatetime(FileSetFileInfo yFileInfo, DeliveryProgressState yState)
                {
                        // Called after the target stream is closed. Errors from the deliverer or
                        // the file system are only logged and never passed on.
                        string filePath = GetDestinationPath(yFileInfo, yState);
                        try
                        {
                                ExceptionListener exceptionListener = new ExceptionListener("getLastWriteDate");
                                DateTime dateTime = _deliverer.GetFileLastWriteAccessDateTimeUtc(yFileInfo, exceptionListener);
                                DebugLog.WriteLine("FileSet: Datei " + yFileInfo.FileName + " hat Datum " +
                                        dateTime.ToShortDateString() + " " + dateTime.ToLongTimeString());
                                // A MinValue date or any listener error counts as no date and
                                // leaves the file's timestamp as it was written.
                                if (!exceptionListener.HasCatchedExceptions && dateTime > DateTime.MinValue)
                                {
                                        try
                                        {
                                                File.SetLastWriteTimeUtc(filePath, dateTime);
                                        }
                                        catch (Exception e2)
                                        {
                                                DebugLog.WriteLine("FileSet: Fehler beim Setzen des Änderungsdatums des File {0}:\r\n{1}",
                                                        filePath, new ExceptionInfo(e2));
                                        }
                                }
                                else
                                {
                                        DebugLog.WriteLine("FileSet: Fehler beim Abrufen des Änderungsdatums des File {0}:\r\n{1}",
                                                filePath, exceptionListener);
                                }
                        }
                        catch (Exception e)
                        {
                                DebugLog.WriteLine("FileSet: Fehler beim Abfragen des Änderungsdatums des File {0}:\r\n{1}",
                                        filePath, new ExceptionInfo(e));
                        }
                }
                /// <summary>
                /// Ermittelt anhand der DeliveryProgressState-Informationen und des Directory-Path den
                /// vollen Pfadnamen des Files [FileName].
                /// Es wird jedoch auf Umwege vorgargbeit. Falls es sich um ein Ressource-DLL-File
                /// handelt (bei der Erweiterung .resources.dll), so wird auf das entspechende Directory
                /// umgelenkt; dabei ist auch erforderlich, die Directories anzulegen.
                /// </summary>
                /// <param name="yFileInfo"></param>
                /// <param name="yState"></param>
                /// <returns></returns>
                private string GetDestinationPath(FileSetFileInfo yFileInfo, DeliveryProgressState yState)
                {
                        // FileName is joined to the destination. If FileName is rooted,
                        // Path.Combine returns it alone, and the containment check below then
                        // rejects it.
                        string result = Path.Combine(yState.DestinationPath, yFileInfo.FileName);

                        // Erkennung eines Resource-Files im FileSet:
                        string upperKey = ".resources.dll.".ToUpper();
                        int pos = result.ToUpper().IndexOf(upperKey);
                        // The marker is matched on the upper-cased full path, so case does not
                        // matter. The result is rebuilt as the directory of neuesZielVerzeichnis,
                        // then unterVerzeichnis, then the file name of neuesZielVerzeichnis plus
                        // .resources.dll.
                        if (pos >= 0) // Resource-Files müssen in UnterVerzeichnis geschrieben werden
                        {
                                string unterVerzeichnis = StringHelpers.Substring(result, pos + upperKey.Length);
                                string neuesZielVerzeichnis = StringHelpers.Left(result, pos);
                                result = Path.Combine(Path.Combine(Path.GetDirectoryName (neuesZielVerzeichnis), unterVerzeichnis),
                                        Path.GetFileName(neuesZielVerzeichnis) + ".resources.dll");
                        }
                        // Checked after the rewrite, so both plain names and resource
                        // subdirectories must stay under the destination; a failure throws, and
                        // the caller reports it as an invalid target.
                        if (!IsInsideDirectory(result, yState.DestinationPath))
                        {
                                throw new ArgumentException(string.Format(
                                        "Der Dateiname {0} verweist außerhalb des Zielverzeichnisses.", yFileInfo.FileName));
                        }
                        return result;
                }
                private static bool IsInsideDirectory(string yPath, string yBaseDirectory)
                {
                        // Compares full paths case-insensitively, and an empty base means the
                        // current directory. The separator appended to the base keeps C:\out2\a
                        // from counting as inside C:\out, and ..\x under C:\out resolves to C:\x
                        // and is rejected.
                        string basePath = Path.GetFullPath(String.IsNullOrEmpty(yBaseDirectory) ? "." : yBaseDirectory);
                        if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                        { basePath += Path.DirectorySeparatorChar; }
                        string fullPath = Path.GetFullPath(yPath);
                        return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
                }
                /// <summary>
                /// Delivers one file into the destination directory. It returns false on SkipNotOk,
                /// a refused overwrite, or any failure during delivery or closing, and a path error
                /// returns false before anything touches the disk.
                /// </summary>
                private bool
                DeliverOneFile (FileSetFileInfo yFileInfo,
                        DeliveryProgressState yDeliveryProgressState, ExceptionListener yListener)
                {
                        bool ok = true;
                        string target;
                        try
                        {
                                target = GetDestinationPath(yFileInfo, yDeliveryProgressState);
                        }
                        catch (Exception e)
                        {
                                DebugLog.WriteLine(_logChannel, "Ungültiger Zielpfad für die Datei {0}:\r\n{1}",
                                        yFileInfo.FileName, new ExceptionInfo(e));
                                yListener.AddExceptionInfo(new ExceptionInfo(e));
                                return false;
                        }
                        string destVerzeichnis = Path.GetDirectoryName(target);
			// Directories are created only when the target's directory string differs from
			// DestinationPath, for example for a resource subdirectory.
			if (destVerzeichnis != yDeliveryProgressState.DestinationPath)
			{
				DirectoryHelper.EnsureDirectoryExists(destVerzeichnis);
			}

			// existiert bereits das File? Abfrage bei der abgeleiteten Klasse nach Overwrite-Erlaubnis
			// MUSS überschrieben werden:
			bool createFile = true;
			// A missing file is always created; an existing one is put to OnFileExists, which
			// answers Overwrite by default.
			if (File.Exists(target))
			{
				switch (OnFileExists(yFileInfo, target))
				{
					case FileExistsResult.SkipOk:
						createFile = false;
						break;
					case FileExistsResult.SkipNotOk:
						createFile = false;
						DebugLog.WriteLine(_logChannel, "Überschreiben des Files {0} wurde nicht gestattet.", yFileInfo.FileName);
						ok = false;
						break;
					case FileExistsResult.CancelDelivery:
						createFile = false;
						yDeliveryProgressState.DoCancel = true;
						break;
					case FileExistsResult.Overwrite:
						createFile = true;
						break;
				}
			}

			// Datei erstellen:
			if (createFile)
			{
				FileStream fileStream = null;
				try
				{
					int tryCount =0;
					// Makes up to FILE_RETRY_COUNT attempts, with tryCount at 1, 2 and 3. The
					// third failure is rethrown to the outer catch, and earlier failures are only
					// recorded on the listener.
					while (fileStream == null && tryCount++ < FILE_RETRY_COUNT)
					{
						try
						{
							DebugLog.WriteLine(_logChannel, "Erstelle der Datei {0}...", target);
							fileStream = File.Create(target);
							DebugLog.WriteLine(_logChannel, "Datei {0} erstellt.", target);
						}
						catch (Exception e)
						{
							fileStream = null;
							DebugLog.WriteLine(_logChannel, "Fehler beim Erstellen der Datei {0} (Versuch {1}):\r\n{2}",
								target, tryCount, new ExceptionInfo(e));
							if (tryCount >= FILE_RETRY_COUNT) { throw; }
							yListener.AddExceptionInfo( new ExceptionInfo(e) );
						}
					}
				}
				catch (Exception e)
				{
					// Fehler beim Überschreiben oder löschen:
					OverwriteErrorResult res = OnErrorAtFileOverwrite(yFileInfo, target, e);
					// IgnoreOk leaves ok unchanged. In every case no stream exists afterwards, so
					// nothing is written and the error is recorded.
					switch (res)
					{
						case OverwriteErrorResult.CancelDelivery:
							yDeliveryProgressState.DoCancel = true;
							break;
						case OverwriteErrorResult.IgnoreNotOk:
							ok = false;
							break;
					}
					fileStream = null;
					yListener.AddExceptionInfo( new ExceptionInfo(e) );
				}

				// Datei downloaden
				if (fileStream != null)
				{
					// The stream overload writes the content; the stream is then closed, and only
					// after that is the file's date set.
					ok = ok && DeliverOneFile (yFileInfo, fileStream, yDeliveryProgressState, yListener);
					try
					{
						if (fileStream != null) 
						{ 
							fileStream.Close();
						
							// Setze Änderungsdatum der Dateien
							SetFileDatetime(yFileInfo, yDeliveryProgressState);
						}
					}
					catch (Exception e)
					{
						DebugLog.WriteLine(_logChannel, "Fehler beim Schließen des Stream:\r\n" + new ExceptionInfo(e));
						yListener.AddExceptionInfo(new ExceptionInfo(e));
						ok = false;
					}
				}
			}
			else
			{
				// A skipped file counts toward BytesCompleted through CurrentFileLength, which
				// this overload does not set itself.
				yDeliveryProgressState.BytesCompleted += yDeliveryProgressState.CurrentFileLength;
			}
			return ok;
		}
		private bool
		DeliverOneFile (FileSetFileInfo yFileInfo, Stream yOutputStream,
				DeliveryProgressState yDeliveryProgressState, ExceptionListener yListener)
		{
			// Writes one file into yOutputStream chunk by chunk and updates BytesCompleted and the
			// progress thresholds in the shared state. The result is false when the length is
			// unknown, a chunk fails its content check, cancellation is seen or an exception
			// escapes the chunk loop; the stream is neither flushed nor closed here.
			bool ok = true;

			// Länge der Datei lesen:
			yDeliveryProgressState.CurrentFileLength = -1;
			try
			{
				ExceptionListener lengthListener = yListener.NewSubListener("GetFileLength");
				yDeliveryProgressState.CurrentFileLength = _deliverer.GetFileLength(yFileInfo, lengthListener);
				if (lengthListener.HasCatchedExceptions) { yDeliveryProgressState.CurrentFileLength = -1; }
			}
			catch (Exception e)
			{
				yListener.AddExceptionInfo( new ExceptionInfo(e) );
				ok = false;
			}

			// BLOCKS der Datei anfordern
			if (yDeliveryProgressState.CurrentFileLength >= 0)
			{
				// Half of DeltaBytes gives roughly two chunks per byte threshold. A value of zero
				// or less, or one above MaximumChunkSizeBytes, falls back to that maximum.
				int defaultChunkLength = yDeliveryProgressState.DeltaBytes/2; // Wir wollen 2 Chunks pro progress Call
				if (defaultChunkLength <= 0 || defaultChunkLength > yDeliveryProgressState.MaximumChunkSizeBytes)
				{ defaultChunkLength = yDeliveryProgressState.MaximumChunkSizeBytes; }
				// Rounds up: a 100000-byte file with 32768-byte chunks gives 3, and the 1696 bytes
				// left over add a fourth chunk. An empty file gives 0 chunks, so only the initial
				// progress callback fires.
				int chunkCount = System.Convert.ToInt32 (yDeliveryProgressState.CurrentFileLength/defaultChunkLength);
				if (System.Convert.ToInt32(yDeliveryProgressState.CurrentFileLength - chunkCount*defaultChunkLength)>0) { chunkCount++; }

				try
				{
					if (yOutputStream != null)
					{
						long offset = 0;
						FileSetDeliveryProgress fileSetDeliveryProgress 
							= new FileSetDeliveryProgress (yFileInfo, yDeliveryProgressState.TotalBytes, _fileInfos.Length,
							yDeliveryProgressState.CurrentFileLength, yDeliveryProgressState.BytesCompleted,
							yDeliveryProgressState.FilesCompleted, offset, yDeliveryProgressState.DeliveryStartTime);
						FileSetDeliveryProgressArgs args 
							= new FileSetDeliveryProgressArgs (ok, fileSetDeliveryProgress, yListener);
						// Initial callback for this file with offset 0, raised before any chunk is
						// fetched.
						if (yDeliveryProgressState.CB_Progress != null) { yDeliveryProgressState.CB_Progress(this, args); }

						for (int i=0; i<chunkCount; i++)
						{
							// abort:
							if (yDeliveryProgressState.DoCancel)
							{ 
								DebugLog.WriteLine (_logChannel, "Abbruch erwünscht.");
								ok = false;
								break;
							}

							int chunkLength = 0;
							FileChunk chunk = null;
							int tryCount2 = 0;
							// Makes up to FILE_RETRY_COUNT fetches per chunk; failures are only
							// logged.
							while (chunk == null && tryCount2 < FILE_RETRY_COUNT)
							{
								tryCount2++;
								try 
								{
									chunk = _deliverer.GetFileChunk(yFileInfo, offset, defaultChunkLength,
										yListener);
								} 
								catch (Exception e) 
								{
									chunk = null;
									DebugLog.WriteLine (_logChannel, "Fehler beim Abholen des Chunks (Offset {0}, Länge {1}) der Datei {2}):\r\n{3}",
										offset, defaultChunkLength, yFileInfo.FileName, new ExceptionInfo (e));
								}
							}
							// Only content that passes the check is written. A failed check
							// records the error with the requested length and leaves chunkLength
							// at 0, so the next iteration asks for the same offset.
							if (chunk.ContentOK)
							{
								chunkLength = chunk.Content.Length;
								if (chunk.Content.Length > 0)
								{
									yOutputStream.Write (chunk.Content, 0, chunk.Content.Length);
								}
							}
							else
							{
								ok = false;
								yListener.AddExceptionInfo 
									(	new ExceptionInfo 
										(	new FileChunkContentInconsistencyException
										(	yFileInfo, offset, defaultChunkLength
										)));
							}

							// The offset advances by the bytes actually received, which may be
							// fewer than requested.
							offset += chunkLength;
							yDeliveryProgressState.BytesCompleted += chunkLength;
							// Progress Tell: ---
							if (yDeliveryProgressState.BytesCompleted 
								> yDeliveryProgressState.NextBytesProgressTell
								|| DateTime.Now > yDeliveryProgressState.NextTimeProgressTell)
							{
								fileSetDeliveryProgress 
									= new FileSetDeliveryProgress (yFileInfo, yDeliveryProgressState.TotalBytes, _fileInfos.Length,
									yDeliveryProgressState.CurrentFileLength, yDeliveryProgressState.BytesCompleted,
									yDeliveryProgressState.FilesCompleted, offset, yDeliveryProgressState.DeliveryStartTime);
								args 
									= new FileSetDeliveryProgressArgs (ok, fileSetDeliveryProgress, yListener);
								if (yDeliveryProgressState.CB_Progress != null) { yDeliveryProgressState.CB_Progress(this, args); }
								yDeliveryProgressState.NextBytesProgressTell += yDeliveryProgressState.DeltaBytes;
								yDeliveryProgressState.NextTimeProgressTell 
									= yDeliveryProgressState.NextTimeProgressTell.AddSeconds(yDeliveryProgressState.DeltaSeconds);
							}
						}
					}
					else // outputStream == null
					{
						// Without a stream nothing is fetched; the whole length is counted as
						// delivered if the length query succeeded.
						if (ok)
						{
							yDeliveryProgressState.BytesCompleted += yDeliveryProgressState.CurrentFileLength;
						}
					}
				}
				catch (Exception e)
				{
					DebugLog.WriteLine (_logChannel, "Fehler beim Downloaden der Datei {0}:\r\n{1}", yFileInfo.FileName, new ExceptionInfo (e));
					yListener.AddExceptionInfo (new ExceptionInfo (e));
					ok = false;
				}
			}
			else
			{
				DebugLog.WriteLine (_logChannel, "Fehler beim Ermitteln der Dateilänge für {0} !!!", yFileInfo.FileName);
				ok = false;
			}

			return ok;
		}
		private void
		WorkerProcessDeliverAllFiles()
		// Task: download all files to destination directory
		{
			// Runs one whole delivery on the state left by StartDeliverFiles, then raises the
			// completion callback and clears _deliveryThread, on whichever thread called it.
			DeliveryProgressState yDeliveryProgressState = null;
			lock (_lockObjectForDeliveryProgressState)
			{ yDeliveryProgressState = _nextWorkerThreadDeliveryProgressState; }

			bool ok = true;
			// Sets the initial thresholds: the first byte callback comes after DeltaBytes, the
			// first time callback DeltaSeconds from now.
			yDeliveryProgressState.NextBytesProgressTell = yDeliveryProgressState.DeltaBytes;
			yDeliveryProgressState.NextTimeProgressTell = DateTime.Now.AddSeconds (yDeliveryProgressState.DeltaSeconds);
			// Queries every file length up front, so the deliverer's length call is made twice for
			// each delivered file.
			yDeliveryProgressState.TotalBytes = GetAllFilesByteCount (yDeliveryProgressState);
			ExceptionListener exceptionListener = yDeliveryProgressState.Listener.NewSubListener ("WorkerProcessDeliverAllFiles");

			try
			{
				foreach (FileSetFileInfo fileInfo in _fileInfos)
				{
					// abort:
					if (yDeliveryProgressState.DoCancel)
					{ 
						DebugLog.WriteLine (_logChannel, "Abbruch erwünscht.");
						ok = false;
						break;
					}

					ExceptionListener listener = exceptionListener.NewSubListener ("DeliveryOfFile" +
						fileInfo);

					// Task: download one file
					ok = ok && DeliverOneFile (fileInfo, yDeliveryProgressState, listener);

					// Progress Tell
					FileSetDeliveryProgress progress 
						= new FileSetDeliveryProgress (fileInfo, yDeliveryProgressState.TotalBytes, _fileInfos.Length,
						yDeliveryProgressState.CurrentFileLength, yDeliveryProgressState.BytesCompleted,
						yDeliveryProgressState.FilesCompleted, yDeliveryProgressState.CurrentFileLength,
						yDeliveryProgressState.DeliveryStartTime);
					FileSetDeliveryProgressArgs progressArgs 
						= new FileSetDeliveryProgressArgs (ok, progress, listener);
					if (listener.HasCatchedExceptions)
					{ 
						DebugLog.WriteLine (_logChannel, "Fehler beim Ausliefern der Datei {0}:\r\n{1}",
							fileInfo.FileName, listener);
					}
					// Call Tell for Progress
					if (yDeliveryProgressState.CB_Progress != null) 
					{ yDeliveryProgressState.CB_Progress (this, progressArgs); }
					// The thresholds also move forward once per file, on top of any moves made
					// inside the chunk loop.
					yDeliveryProgressState.NextBytesProgressTell += yDeliveryProgressState.DeltaBytes;
					yDeliveryProgressState.NextTimeProgressTell = yDeliveryProgressState.NextTimeProgressTell.AddSeconds (yDeliveryProgressState.DeltaSeconds);

					// Next File
					yDeliveryProgressState.FilesCompleted++;
				}
			}
			catch (Exception e)
			{
				// An exception escaping the loop ends the delivery and is recorded, while ok keeps
				// its value.
				exceptionListener.AddExceptionInfo (new ExceptionInfo (e));
				DebugLog.WriteLine (_logChannel, "Fehler beim Ausliefern eines FileSets:\r\n{0}",
					new ExceptionInfo (e));
			}

			// call delivery completed callback
			if (exceptionListener.HasCatchedExceptions)
			{
				DebugLog.WriteLine (_logChannel, "Fehler beim Ausliefern eines FileSets:\r\n{0}",
				exceptionListener);
			}
			// The completion report uses an empty file info and zero current-file values, and its
			// args carry the root Listener rather than the worker's sublistener.
			FileSetDeliveryProgress completedProgress
				= new FileSetDeliveryProgress (new FileSetFileInfo(), yDeliveryProgressState.TotalBytes, _fileInfos.Length,
				0, yDeliveryProgressState.BytesCompleted,
				yDeliveryProgressState.FilesCompleted, 0, yDeliveryProgressState.DeliveryStartTime);
			FileSetDeliveryProgressArgs completedProgressArgs 
				= new FileSetDeliveryProgressArgs (ok, completedProgress, yDeliveryProgressState.Listener);
			if (yDeliveryProgressState.CB_Completed != null)
			{ yDeliveryProgressState.CB_Completed (this, completedProgressArgs); }

			// Cleared last, so a new StartDeliverFiles is refused until the completion callback
			// has returned.
			_deliveryThread = null;
		}
		private long
		GetAllFilesByteCount (DeliveryProgressState yState)
		{
			// Sums only lengths above 0, leaving out failing or non-positive ones, so TotalBytes
			// can be lower than what is later delivered. Errors go to sublisteners of the state's
			// root listener.
			long result = 0;
			foreach (FileSetFileInfo fileInfo in _fileInfos)
			{
				ExceptionListener listener = yState.Listener.NewSubListener ("GetFileLengthOfFile"
					+ fileInfo);
				long length = -1;
				try { length = _deliverer.GetFileLength (fileInfo, listener); }
				catch (Exception e) { listener.AddExceptionInfo (new ExceptionInfo (e)); length = -1; }
				if (length > 0) { result += length; }
			}
			return result;
		}

		#region Serialization
		protected FileSet(SerializationInfo yInfo, StreamingContext context)
		{
			// Picks entries by name and type and ignores any others; if GetObjectData wrote
			// nothing, both fields stay null. Field initializers still run in this constructor, so
			// the log channel and lock object exist after deserialization.
			SerializationInfoEnumerator enumerator = yInfo.GetEnumerator();
			while (enumerator.MoveNext())
			{
				SerializationEntry entry = enumerator.Current;
				if (entry.Name == "MyOwnDeliverer" && entry.Value is IFileChunkDeliverer) 
				{ _deliverer = (IFileChunkDeliverer) entry.Value; }
				if (entry.Name == "FileSetInfos" && entry.Value is FileSetFileInfo[])
				{ _fileInfos = (FileSetFileInfo[]) entry.Value; }
			}
		}
		void
		ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Both values are written only when _fileInfos is set; the thread, state, log channel
			// and lock are never written.
			if (_fileInfos != null) 
			{
				info.AddValue ("FileSetInfos", _fileInfos);
				info.AddValue ("MyOwnDeliverer", _deliverer);
			}
		}
		#endregion
	}
}
