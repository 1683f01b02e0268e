using System;

namespace CALNETEC.Environment.Data.UpdatePackages
{
	/// <summary>
	/// Klasse, in der die Daten eines bekannten UPD gehalten werden
	/// </summary>
	[Serializable]
	public class KnownUpdatePackageInfo : UpdatePackageInfo
	{
		private string _filename = string.Empty;

		/// <summary>
		/// Standard-Konstruktor 
		/// </summary>
		public KnownUpdatePackageInfo()
		{
		}
		
		#region Properties
		/// <summary>Der Dateiname des UDF</summary>
		public string FileName
		{
			get{ return _filename; }
			set{ _filename = value; }
		}
		#endregion

		/// <summary>
		/// Stellt das Objekt als besserleserlichen string da
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// For example, FileName "pkg.udp" with version 1.2 gives "pkg.udp(1.2)".
			return string.Format("{0}({1})", FileName, UpdatePackageVersion);
		}


		/// <summary>
		/// Erstellt ein KnownUpdatePackageInfo, welches die Daten aus dem yPackageInfo erhält 
		/// </summary>
		/// <param name="yPackageInfo">Das nUpdatePaket-Info, dessen Daten verwendet werden</param>
		/// <returns>Das passende KnownUpdatePackageInfo</returns>
		public static KnownUpdatePackageInfo FromUpdatePackageInfo(UpdatePackageInfo yPackageInfo, string yFileName)
		{
			KnownUpdatePackageInfo udpInfo = new KnownUpdatePackageInfo();
			// Import copies name, version, file counts and description. FileName is not part of
			// UpdatePackageInfo, so it is set afterwards.
			udpInfo.Import(yPackageInfo);
			udpInfo.FileName = yFileName;
			return udpInfo;
		}
	}
}
