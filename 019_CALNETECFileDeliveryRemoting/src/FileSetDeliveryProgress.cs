/*
 * Bundles three DeliveryProgress snapshots, covering the bytes of all files, the file count and
 * the bytes of the current file, plus the time elapsed since the delivery start, all fixed at
 * construction. FileSet creates a fresh one for each progress or completion callback.
 */
using System;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.FileDelivery.Remoting
{
	[Serializable()]
	[System.Reflection.ObfuscationAttribute(Feature = "renaming", ApplyToMembers = false)]
	public class
	FileSetDeliveryProgress
	{
		private FileSetFileInfo	_currentFileInfo = new FileSetFileInfo();
		private DeliveryProgress	_currentFileBytes;
		private DeliveryProgress	_fileCount;
		private DeliveryProgress	_allFilesBytes;
		private System.TimeSpan	_durationTillNow = new System.TimeSpan(0);

		public FileSetDeliveryProgress (FileSetFileInfo yCurrentFileInfo,
			long yTotalBytes, int yTotalFiles, long yCurrentFileTotalBytes,
			long yDeliveredBytes, int yDeliveredFiles, long yCurrentFileDeliveredBytes,
			DateTime yStartTime)
		{
			_currentFileInfo = yCurrentFileInfo;
			_allFilesBytes = new DeliveryProgress (yTotalBytes, yDeliveredBytes);
			// For example, 3 of 4 files delivered gives 75 percent. The completion report passes 0
			// as the current-file total, which DeliveryProgress shows as 100 percent.
			_fileCount = new DeliveryProgress (yTotalFiles, yDeliveredFiles);
			_currentFileBytes = new DeliveryProgress (yCurrentFileTotalBytes, yCurrentFileDeliveredBytes);
			_durationTillNow = System.DateTime.Now.Subtract (yStartTime);
		}
		public FileSetFileInfo CurrentFileInfo { get { return _currentFileInfo; } }
		public DeliveryProgress CurrentFileBytes { get { return _currentFileBytes; } }
		public DeliveryProgress FileCount { get { return _fileCount; } }
		public DeliveryProgress AllFilesBytes { get { return _allFilesBytes; } }
		public TimeSpan DurationTillNow { get { return _durationTillNow; } }
	}
}
