/*
 * Plain data holder for one file package to download: its name, version, source URL and local
 * path. It has no XML persistence. The strings start empty, while Version starts null until it is
 * set.
 */
using System;

namespace CALNETEC.Environment.Data.Internet
{
	/// <summary>
	/// Dateipaket, dass gedownloaded werden soll
	/// </summary>
	[Serializable]
	public class UpdatePackageDownloadInfo
	{
		#region Fields (4)

		private string _packageName = "";
		private Version _version;
		private string _url = "";
		private string _localPath = "";

		#endregion Fields

		#region Properties (4)

		public string PackageName
		{
			get
			{
				return _packageName;
			}
			set
			{
				_packageName = value;
			}
		}

		public Version Version
		{
			get
			{
				return _version;
			}
			set
			{
				_version = value;
			}
		}

		public string Url
		{
			get
			{
				return _url;
			}
			set
			{
				_url = value;
			}
		}

		public string LocalPath
		{
			get
			{
				return _localPath;
			}
			set
			{
				_localPath = value;
			}
		}

		#endregion Properties
	}
}
