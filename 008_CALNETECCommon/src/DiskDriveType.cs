using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Type of a disk drive.
	/// </summary>
	public enum DiskDriveType : uint
	{
		/// <summary>
		/// The values are fixed uint numbers, so keep them unchanged when adding members.
		/// </summary>
		Unknown = 0,
		NoRootDir = 1,
		Removable = 2,
		Fixed = 3,
		Remote = 4,
		CDROM = 5,
		RAMDisk = 6
	}
}
