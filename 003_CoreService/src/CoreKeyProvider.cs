using System;
using System.Configuration;
using System.IO;
using CALNETEC.Common;
using CALNETEC.Environment.Data.Admin.Authentication;
using CALNETEC.Environment.Data.CACore;
using CALNETEC.Environment.Data.Configuration.Static;

namespace CoreService
{
	/// <summary>
	/// KeyProvider des Cores, in der .exe.config mit KeyProviderAssemblyName=CoreService und
	/// KeyProviderClassName=CoreService.CoreKeyProvider benannt. Der private Schlüssel steht in der
	/// Schlüsseldatei (Crypt.PrivateRSAKey.ExportToFile) aus dem AppSetting "CoreKeyFile" (ohne es
	/// CoreService.pk, so im CoreAdmin), relativ zum Programmverzeichnis; der CoreAdmin hält dessen
	/// PublicKey in der dynamischen Core-Config (CorePublicKey). Die Credentials tragen den CoreName
	/// aus den AppSettings.
	/// </summary>
	public class CoreKeyProvider : KeyProviderBase
	{
		/// <summary>
		/// null, wenn die Datei nicht gelesen werden kann.
		/// </summary>
		public override Crypt.PrivateRSAKey GetPrivateKey()
		{
			return Crypt.CreatePrivateKeyFromFile(KeyFilePath);
		}

		private static string KeyFilePath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["CoreKeyFile"] ?? "CoreService.pk"); }
		}

		/// <summary>
		/// Vom CoreAdmin in seinem Prozess in die Config des ausgelieferten Cores geschrieben: der Core liest
		/// dieselbe Schlüsseldatei, deren PublicKey der CoreAdmin hält.
		/// </summary>
		public override void AddSpecialConfigEntries(CoreConfigEditManager yCoreConfigEditManager)
		{
			base.AddSpecialConfigEntries(yCoreConfigEditManager);
			yCoreConfigEditManager.SetAddKeyNode("CoreKeyFile", KeyFilePath);
		}

		public override CoreCredentials GetCredentials()
		{
			CoreCredentials lCredentials = new CoreCredentials();
			lCredentials.CoreName = ConfigurationManager.AppSettings["CoreName"] ?? string.Empty;
			return lCredentials;
		}
	}
}
