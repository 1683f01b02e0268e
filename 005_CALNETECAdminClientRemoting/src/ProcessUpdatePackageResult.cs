/*
 * Serializable result of processing an update package: an overall success flag and a flag for
 * replacing the central admin service.
 */
using System;

namespace CALNETEC.AdminClient.Remoting
{
	/// <summary>
	/// Summary description for ProcessUpdatePackageResult.
	/// </summary>
	[Serializable]
	public class ProcessUpdatePackageResult
	{
		/// <summary>
		/// Both flags are set here but stay writable through their properties afterwards.
		/// </summary>
		public ProcessUpdatePackageResult( bool yOK, bool yCoreAdminNeedsReplace )
		{
			_ok = yOK;
			_caNeedsReplace = yCoreAdminNeedsReplace;
		}

		private bool _ok;
		public bool Ok
		{
			get { return _ok; }
			set { _ok = value; }
		}

		private bool _caNeedsReplace;
		public bool CaNeedsReplace
		{
			get { return _caNeedsReplace; }
			set { _caNeedsReplace = value; }
		}
	}
}
