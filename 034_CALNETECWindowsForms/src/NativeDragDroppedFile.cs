/*
 * Represents one dropped file item. The item is either persisted (on disk, with a path) or still
 * held by the drag source and fetched on demand through the parent NativeDragDropDataObjectWrapper
 * by index and clipboard format. Internal setters fill it, and each query branches on the
 * persisted flag: disk items use file APIs, others are streamed from the parent. On top of this it
 * detects msg storage content and builds MSGMessage or MSGRecipient objects from it.
 */
using CALNETEC.Common;
using CALNETEC.Common.WindowsStorage;
using System;
using System.IO;
using Comtypes = System.Runtime.InteropServices.ComTypes;
using APIsStructs = CALNETEC.Windows.Forms.APIsStructs;
using CALNETEC.Common.Exceptions;
using System.Windows.Forms;
using CALNETEC.Common.IO;

namespace CALNETEC.Windows.Forms
{
	public class NativeDragDroppedFile: MarshalByRefObject
	{
		private string _fileName = "";
		private bool _persisted = false;
		private bool _persistedIsDirectory = false;
		private string _filePath = "";
		/// <summary>
		/// Position of this item among the parent's contents; -1 until SetJustInTimeFileName sets
		/// it.
		/// </summary>
		private int _index = -1;
		/// <summary>
		/// -1 means the size is unknown.
		/// </summary>
		private long _fileSize = -1;
		private NativeDragDropDataObjectWrapper _parent;
		private uint _fileAttributes;
		private string _contentFormatName;
		private bool _isDirectObject;
		private NativeDragDropDataObjectStats _stats;

		internal NativeDragDroppedFile(NativeDragDropDataObjectWrapper yParent)
		{
			_parent = yParent;
		}

		public string FileName
		{
			get { return _fileName; }
		}
		public bool Persisted
		{
			get { return _persisted; }
		}
		public string FilePath
		{
			get { return _filePath; }
		}
		/// <summary>
		/// Prefers the extension of the path and falls back to the name when the path is empty or
		/// yields no extension.
		/// </summary>
		public string Extension
		{
			get 
			{ 
				string ret = "";
				if(_filePath != "")
				{
					ret = FileHelper.EnsureNonDottedLowerExtension(Path.GetExtension(_filePath)).Trim();
				}
                if(ret=="" && _fileName != "")
                {
					ret = FileHelper.EnsureNonDottedLowerExtension(Path.GetExtension(_fileName)).Trim();
				}
				return ret; 
			}
		}
		/// <summary>
		/// Persisted items use the directory check made in SetPersistedFilePath. Others test the
		/// 0x10 bit of the attributes supplied by the source.
		/// </summary>
		public bool IsDirectory
		{
			get
			{
				if(_persisted)
				{
					return _persistedIsDirectory;
				}
				return ((_fileAttributes & 0x10) == 0x10);
			}
		}
		public bool IsDirectObject
		{
			get { return _isDirectObject; }
		}

		/// <summary>
		/// A name whose extension is not msg returns false at once. No name, or a failing extension
		/// check, falls through to the content checks. Persisted files are inspected on disk.
		/// Otherwise the parent is asked whether the content is an IStorage. Only when that gives
		/// no answer is the content copied into memory and tested.
		/// </summary>
		public bool IsMSGStorage
		{
			get
			{
				string yFileName = this.FilePath;
				if (StringHelpers.IsNullOrEmptyTrimmed(yFileName))
				{
					yFileName = this.FileName;
				}

				if (!StringHelpers.IsNullOrEmptyTrimmed(yFileName))
				{
					try
					{
						string yExt = FileHelper.EnsureNonDottedLowerExtension(System.IO.Path.GetExtension(yFileName));
						if (yExt != "msg") return false;
					}
					catch 
					{
					}
				}

				if (this.Persisted)
				{
					return MSGStorage.FileExistsAndIsMSGStorageFile(this.FilePath);
				}

				bool yIsIStorage;
				if (this.DetermineIfIsIStorage(out yIsIStorage))
				{
					return yIsIStorage;
				}

				using (MemoryStream yMem = new MemoryStream())
				{
					// With yThrowOnError false, a failed fetch returns false here instead of
					// throwing.
					if (this.SaveToStream(yMem, false))
					{
						return MSGStorage.StreamIsMSGStorageFileStream(yMem);
					}
				}
				return false;
			}
		}
		public bool IsMSGRecipient
		{
			get
			{
				if (this.IsDirectObject && StringHelpers.EqualsCI(_contentFormatName, "msoffice 8.0 recipient"))
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Any failure, including a failed parse, yields null instead of an exception.
		/// </summary>
		public MSGMessage GetMSGMessageContent()
		{
			MSGMessage yRet = null;
			try
			{
				if (this.Persisted)
				{
					if (this.IsMSGStorage)
					{
						yRet = new MSGMessage(this.FilePath);
					}
				}
				else
				{
					MemoryStream yMem = new MemoryStream();
					try
					{
						if (this.SaveToStream(yMem, false))
						{
							StreamHelper.Rewind(yMem);
							yRet = new MSGMessage(yMem);
						}
					}
					finally
					{
						yMem.Close();
					}
				}
			}
			catch { }
			return yRet;

		}

		/// <summary>
		/// Unlike GetMSGMessageContent, this uses the throwing overload, so fetch and parse errors
		/// reach the caller. Non-direct objects return null.
		/// </summary>
		public MSGRecipient GetMSGRecipient()
		{
			MSGRecipient yRet = null;
			if (this.IsDirectObject)
			{
				using (MemoryStream yMem = new MemoryStream())
				{
					if (this.SaveToStream(yMem))
					{
						StreamHelper.Rewind(yMem);
						yRet = new MSGRecipient(yMem);
					}
				}
				
			}
			return yRet;
		}

		/// <summary>
		/// Puts the item into the non-persisted state and clears any earlier path, so later queries
		/// go to the parent by index and format.
		/// </summary>
		internal void SetJustInTimeFileName(string yFileName, int yIndex, long yFileSize, uint yFileAtts, 
			string yContentFormatName, bool yIsDirectObject)
		{
			_filePath = "";
			_fileName = yFileName;
			_persisted = false;
			_index = yIndex;
			_fileSize = yFileSize;
			_fileAttributes = yFileAtts;
			_contentFormatName = yContentFormatName;
			_isDirectObject = yIsDirectObject;
		}

		/// <summary>
		/// Only the three timestamps are taken from the descriptor, and Size is not set. Once this
		/// has run, GetStats returns a copy of these stats instead of asking disk or parent.
		/// </summary>
		internal void SetFromFileDescriptor(APIsStructs.FILEDESCRIPTOR yFDESC)
		{
			_stats = new NativeDragDropDataObjectStats();
			_stats.Created = NativeDragDropDataObjectWrapper.FILETIMEToDateTime(yFDESC.ftCreationTime);
			_stats.LastAccess = NativeDragDropDataObjectWrapper.FILETIMEToDateTime(yFDESC.ftLastAccessTime);
			_stats.Modified = NativeDragDropDataObjectWrapper.FILETIMEToDateTime(yFDESC.ftLastWriteTime);
		}

		/// <summary>
		/// A failing directory check is ignored and leaves the flag false. The name comes from the
		/// path, so "a\b.txt" gives "b.txt".
		/// </summary>
		internal void SetPersistedFilePath(string yFilePath)
		{
			_filePath = yFilePath;
			_persistedIsDirectory = false;
			try
			{
				if(Directory.Exists(yFilePath)) _persistedIsDirectory = true;
			}
			catch {}
			_fileName = Path.GetFileName(_filePath);
			_persisted = true;
		}
		
		internal int Index
		{
			get
			{
				return _index;
			}
		}

		/// <summary>
		/// The return value says whether an answer was found; the answer itself goes in the out
		/// value. Persisted items and errors return false, meaning unknown. Directories return true
		/// with false as the answer. For other items the return equals the answer, so a
		/// non-IStorage item also reads as unknown.
		/// </summary>
		public bool DetermineIfIsIStorage(out bool yIsIStorage)
		{
			yIsIStorage = false;
			try
			{
				if (this.Persisted)
				{
					return false;
				}

				if (this.IsDirectory)
				{
					yIsIStorage = false;
					return true;
				}


				yIsIStorage = _parent.GetIsDataContentTYMED(DataFormats.GetFormat("FileContents"), this.Index, Comtypes.TYMED.TYMED_ISTORAGE);
				return yIsIStorage;

			}
			catch
			{
				return false;
			}
		}

		public bool SaveToStream(Stream yStream)
		{
			return SaveToStream(yStream, true);
		}
		/// <summary>
		/// For a persisted file, a TransferStream is switched to that file instead of receiving a
		/// copy, while other streams get the bytes copied. A non-persisted directory throws. With
		/// yThrowOnError false, every error becomes a false result.
		/// </summary>
		public bool SaveToStream(Stream yStream, bool yThrowOnError)
		{
			bool yRet = false;
			try
			{
				if(Persisted)
				{
					if (yStream is TransferStream)
					{
						((TransferStream)yStream).SwitchToExistentFileMode(this.FilePath);
						yRet = true;
					}
					else
					{
						StreamHelper.WriteFileToStream(this.FilePath, yStream);
						yRet = true;
					}
					
				}
				else
				{
					if(this.IsDirectory)
					{
						throw new SystemException("Es handelt sich hierbei um ein Directory!");
					}

					// An empty format name falls back to FileContents, the format
					// DetermineIfIsIStorage also queries.
					string yCFN = _contentFormatName;
					if(StringHelpers.IsNullOrEmpty(yCFN)) yCFN = "FileContents";
					yRet = this._parent.SaveContentToStream(DataFormats.GetFormat(yCFN), this.Index, yStream);
				}
			}
			catch
			{
				if(yThrowOnError) throw;
			}
			return yRet;
		}

		/// <summary>
		/// Order of sources: descriptor stats (returned as a serialized copy, not the stored
		/// instance), then the file system for persisted items, then the parent. Without a parent,
		/// or on a swallowed error, a fresh empty stats object is returned.
		/// </summary>
		public NativeDragDropDataObjectStats GetStats(bool yThrowOnError)
		{
			NativeDragDropDataObjectStats yStats = new NativeDragDropDataObjectStats();
			try
			{
				if(_stats != null)
				{
					yStats = DeepCloner.CloneWithSerialize<NativeDragDropDataObjectStats>(_stats);
				}
				else if(Persisted)
				{
					FileInfo yInfo = new FileInfo(this.FilePath);
					yStats.Size = yInfo.Length;
					yStats.Created = yInfo.CreationTime;
					yStats.Modified = yInfo.LastWriteTime;
					yStats.LastAccess = yInfo.LastAccessTime;
				}
				else
				{
					if(this.IsDirectory)
					{
						throw new SystemException("Es handelt sich hierbei um ein Directory!");
					}

					string yCFN = _contentFormatName;
					if(StringHelpers.IsNullOrEmpty(yCFN)) yCFN = "FileContents";
					if (_parent != null)
					{
						yStats = this._parent.GetStats(DataFormats.GetFormat(yCFN), this.Index);
					}
				}
			}
			catch
			{
				if(yThrowOnError) throw;
			}
			return yStats;
		}
		
		/// <summary>
		/// Persisted items read the current length from disk and give -1 when no file exists at the
		/// path, which includes directories. Others return the size given by the source, -1 if
		/// never set.
		/// </summary>
		public long FileSize
		{
			get
			{
				if(_persisted)
				{
					if(File.Exists(_filePath))
					{
						FileInfo yFI = new System.IO.FileInfo(_filePath);
						return yFI.Length;
					}
					return -1;
				}
				else
				{
					return _fileSize;
				}
			}
		}
	}

}
