/*
 * Describes a chunk whose content failed the delivery check, keeping the file, offset and
 * requested length; FileSet wraps it in an ExceptionInfo and records it on a listener instead of
 * throwing it.
 */
using System;

namespace CALNETEC.FileDelivery.Remoting
{
	public class
	FileChunkContentInconsistencyException: Exception
	{
		private long _offset;
		private int _length;
		private FileSetFileInfo _fileInfo = new FileSetFileInfo();
		public FileChunkContentInconsistencyException (FileSetFileInfo yFileInfo, long yOffset, int yLength)
		{
			_fileInfo = yFileInfo;
			_offset = yOffset;
			_length = yLength;
		}
		/// <summary>
		/// The file name comes from FileSetFileInfo.ToString.
		/// </summary>
		public override string Message { get {
			return string.Format("Der Chunk an Offset {0} mit der Länge {1} der Datei {2} scheint beim Netzwerktransport beschädigt worden zu sein.", 
				_offset, _length, _fileInfo); } }
		public long Offset { get { return _offset; }}
		public int Length { get { return _length; }}
		public FileSetFileInfo FileInfo { get { return _fileInfo; }}
	}
}
