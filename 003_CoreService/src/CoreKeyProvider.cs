using System;
using System.Configuration;
using System.IO;
using CALNETEC.Common;
using CALNETEC.Environment.Data.Admin.Authentication;
using CALNETEC.Environment.Data.CACore;

namespace CoreService
{
	/// <summary>
	/// KeyProvider des Cores, in der .exe.config mit KeyProviderAssemblyName=CoreService und
	/// KeyProviderClassName=CoreService.CoreKeyProvider benannt. Der private Schlüssel steht in der
	/// Schlüsseldatei (Crypt.PrivateRSAKey.ExportToFile) aus dem AppSetting "CoreKeyFile", relativ
	/// zum Programmverzeichnis; der CoreAdmin hält dessen PublicKey in der dynamischen Core-Config
	/// (CorePublicKey). Die Credentials tragen den CoreName aus den AppSettings.
	/// </summary>
	public class CoreKeyProvider : KeyProviderBase
	{
		/// <summary>
		/// null, wenn kein CoreKeyFile konfiguriert ist oder die Datei nicht gelesen werden kann.
		/// </summary>
		public override Crypt.PrivateRSAKey GetPrivateKey()
		{
			string lKeyFile = ConfigurationManager.AppSettings["CoreKeyFile"];
			if (string.IsNullOrEmpty(lKeyFile))
			{
				DebugLog.WriteLine("CoreKeyProvider: Kein CoreKeyFile in den AppSettings.");
				return null;
			}
			return Crypt.CreatePrivateKeyFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, lKeyFile));
		}

		public override CoreCredentials GetCredentials()
		{
			CoreCredentials lCredentials = new CoreCredentials();
			lCredentials.CoreName = ConfigurationManager.AppSettings["CoreName"] ?? string.Empty;
			return lCredentials;
		}
	}
}
