/*
 * Supplies the setting key that marks the type of each file in an update package, and the four
 * type values stored under it. UpdatePackage writes one of these values on every file it adds and
 * compares them case-insensitively when filtering or counting.
 */
namespace CALNETEC.Environment.Data.UpdatePackages
{	
	using System;

	using CALNETEC.Common.Packaging;

	/// <summary>
	/// Namen der spzifischen Dateitypen beim UpdatePackage
	/// </summary>
	public class UpdatePackageFileTypeNames
	{
		private static string _UpdatePackageFileTypeSettingName = "UpdatePackageFileType";
		/// <summary>
		/// UpdatePackage also uses this as the default when a file has no type setting, so an
		/// untyped file counts as a pool file.
		/// </summary>
		private static string _updatePoolFile = "UpdatePoolFile";
		private static string _fixDataFile = "FixDataFile";
		private static string _coreConfigFile = "CoreConfigFile";
		private static string _universalConfigFile = "UniversalConfigFile";

		public static string UpdatePoolFile
		{
			get{return _updatePoolFile;}
		}
		public static string FixDataFile
		{
			get{return _fixDataFile;}
		}
		public static string CoreConfigFile
		{
			get{return _coreConfigFile;}
		}
		public static string UniversalConfigFile
		{
			get{return _universalConfigFile;}
		}

		public static string UpdatePackageFileTypeSettingName
		{
			get{return _UpdatePackageFileTypeSettingName;}
		}
		public UpdatePackageFileTypeNames()
		{
		}
	}
}
