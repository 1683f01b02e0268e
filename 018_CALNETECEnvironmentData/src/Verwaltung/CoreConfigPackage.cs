/*
 * A FilePackage that stores a core name in its Settings under the key "CoreName".
 */
namespace CALNETEC.Environment.Data.Verwaltung
{	
	using System;

	using CALNETEC.Common.Packaging;
	
	/// <summary>
	/// Im UpdatePackage beschrieben.
	/// </summary>
	public class CoreConfigPackage : FilePackage
	{
		public CoreConfigPackage()
		{
		}
		
		public string CoreName
		{
			get
			{
				// Yields an empty string when the setting is missing.
				return (string)Settings["CoreName", ""];
			}
			set
			{
				Settings["CoreName"] = value;
			}
		}
	}
}
