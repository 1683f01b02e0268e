/*
 * Hands out PathTellers and InfoNamespaces over one IInfoStore. Each specific PathTeller gets the
 * matching default teller (configuration, settings or globalization) through SetDefaultPathTeller.
 * The overloads without a specific part return that shared default itself. InfoNamespaces built
 * here stay in a table keyed by their ID until ReleaseInfoNamespace drops them, and every access
 * to that table is locked.
 */
using System;
using System.Collections;
using CALNETEC.Common.Infos;
using CALNETEC.Infos.Store.Remoting;

namespace CALNETEC.Infos
{
	/// <summary>
	/// Liefert die PathTeller und InfoNamespaces auf einem InfoStore und hält die ausgegebenen
	/// InfoNamespaces, bis sie geschlossen werden.
	/// </summary>
	public class InfoManager
	{
		private IInfoStore _konfigurationInfo;
		/// <summary>
		/// Maps an InfoNamespace ID to the namespace handed out by GetInfoNamespace; both writers
		/// lock its SyncRoot.
		/// </summary>
		private Hashtable _infoNamespaces = new Hashtable();

		/// <summary>
		/// Standard-PathTeller je Art; sie werden den spezifischen PathTellern als Standard gesetzt.
		/// </summary>
		private ConfigurationPathTeller _configurationPathTeller = new ConfigurationPathTeller();
		private SettingsPathTeller _settingsPathTeller = new SettingsPathTeller();
		private GlobalizationPathTeller _globalizationPathTeller = new GlobalizationPathTeller();

		#region *** Construction ***
		public InfoManager(IInfoStore yKonfigurationInfo)
		{
			_konfigurationInfo = yKonfigurationInfo;
		}
		#endregion *** Construction ***

		#region *** Public Properties  ***
		public IInfoStore KonfigurationInfo
		{
			get { return _konfigurationInfo; }
		}
		#endregion *** Public Properties  ***

		#region *** InfoNamespaces ***
		public InfoNamespace GetInfoNamespace(PathTeller yPathTeller)
		{
			// A new namespace is built on each call, so two calls with the same PathTeller give
			// two separate entries.
			InfoNamespace infoNamespace = new InfoNamespace(this, yPathTeller);
			lock (_infoNamespaces.SyncRoot)
			{
				_infoNamespaces[infoNamespace.ID] = infoNamespace;
			}
			return infoNamespace;
		}

		internal void ReleaseInfoNamespace(Guid yId)
		{
			// Removing an ID that is not in the table does nothing, so releasing twice does not
			// throw.
			lock (_infoNamespaces.SyncRoot)
			{
				_infoNamespaces.Remove(yId);
			}
		}
		#endregion *** InfoNamespaces ***

		#region *** ConfigurationPathTeller ***
		public ConfigurationPathTeller GetConfigurationPathTeller(Guid ySessionId)
		{
			// The session id is not read here; every call returns the same default instance
			// created with the manager.
			return _configurationPathTeller;
		}

		public ConfigurationPathTeller GetConfigurationPathTeller(Guid ySessionId, Guid yOrganizationalUnitId)
		{
			// Unlike the other specific overloads, this teller is built from the unit id alone,
			// without the store or the session id.
			ConfigurationPathTeller teller = new ConfigurationPathTeller(yOrganizationalUnitId);
			teller.SetDefaultPathTeller(_configurationPathTeller);
			return teller;
		}

		public ConfigurationPathTeller GetConfigurationPathTeller(Guid ySessionId, ApplicationInfo yApplicationInfo)
		{
			// The constructor reads the directory name from the store and may throw a
			// CouldNotExamine…Exception; the default is set only after it succeeds.
			ConfigurationPathTeller teller = new ConfigurationPathTeller(_konfigurationInfo, ySessionId, yApplicationInfo);
			teller.SetDefaultPathTeller(_configurationPathTeller);
			return teller;
		}

		public ConfigurationPathTeller GetConfigurationPathTeller(Guid ySessionId, MandantenInfo yMandant)
		{
			ConfigurationPathTeller teller = new ConfigurationPathTeller(_konfigurationInfo, ySessionId, yMandant);
			teller.SetDefaultPathTeller(_configurationPathTeller);
			return teller;
		}

		public ConfigurationPathTeller GetConfigurationPathTeller(Guid ySessionId, WorkstationInfo yWorkstation)
		{
			ConfigurationPathTeller teller = new ConfigurationPathTeller(_konfigurationInfo, ySessionId, yWorkstation);
			teller.SetDefaultPathTeller(_configurationPathTeller);
			return teller;
		}

		public ConfigurationPathTeller GetConfigurationPathTeller(Guid ySessionId, MandantenInfo yMandant, WorkstationInfo yWorkstation)
		{
			ConfigurationPathTeller teller = new ConfigurationPathTeller(_konfigurationInfo, ySessionId, yMandant, yWorkstation);
			teller.SetDefaultPathTeller(_configurationPathTeller);
			return teller;
		}
		#endregion *** ConfigurationPathTeller ***

		#region *** SettingsPathTeller ***
		public SettingsPathTeller GetSettingsPathTeller(Guid ySessionId)
		{
			return _settingsPathTeller;
		}

		public SettingsPathTeller GetSettingsPathTeller(Guid ySessionId, UserData yUser)
		{
			SettingsPathTeller teller = new SettingsPathTeller(_konfigurationInfo, ySessionId, yUser);
			teller.SetDefaultPathTeller(_settingsPathTeller);
			return teller;
		}

		public SettingsPathTeller GetSettingsPathTeller(Guid ySessionId, UserData yUser, WorkstationInfo yWorkstation)
		{
			SettingsPathTeller teller = new SettingsPathTeller(_konfigurationInfo, ySessionId, yUser, yWorkstation);
			teller.SetDefaultPathTeller(_settingsPathTeller);
			return teller;
		}
		#endregion *** SettingsPathTeller ***

		#region *** GlobalizationPathTeller ***
		/// <summary>
		/// PathTeller eines Landes (bzw. einer Sprache ohne Land), z.B. "AT".
		/// </summary>
		public GlobalizationPathTeller GetGlobalizationPathTeller(string yCulture)
		{
			// The single name is passed as the country, so "AT" gives \\Globalization\AT; a full
			// culture name such as "de-AT" belongs in GetGlobalizationPathTellerByCultureName.
			return GetGlobalizationPathTeller(yCulture, null);
		}

		public GlobalizationPathTeller GetGlobalizationPathTeller(string yCountry, string yLanguage)
		{
			GlobalizationPathTeller teller = new GlobalizationPathTeller(yCountry, yLanguage);
			teller.SetDefaultPathTeller(_globalizationPathTeller);
			return teller;
		}

		/// <summary>
		/// Splits the culture name at the last '-' into language and country, so "de-AT" gives the
		/// same PathTeller as GetGlobalizationPathTeller("AT", "de"); a name without '-' is a language.
		/// </summary>
		public GlobalizationPathTeller GetGlobalizationPathTellerByCultureName(string yCultureName)
		{
			// For "zh-Hant-TW" the last '-' is at index 7, giving country "TW" and language
			// "zh-Hant"; a null name throws here.
			int i = yCultureName.LastIndexOf('-');
			if (i < 0)
			{
				return GetGlobalizationPathTeller(null, yCultureName.Trim());
			}
			// A trailing '-' as in "de-" gives an empty country, which the GlobalizationPathTeller
			// path leaves out, so the result matches "de".
			return GetGlobalizationPathTeller(yCultureName.Substring(i + 1).Trim(), yCultureName.Substring(0, i).Trim());
		}
		#endregion *** GlobalizationPathTeller ***
	}
}
