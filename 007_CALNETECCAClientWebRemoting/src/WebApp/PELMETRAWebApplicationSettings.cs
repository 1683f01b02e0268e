/*
 * Reads four values from the application's AppSettings once, in the constructor, and exposes them
 * through read-only properties. The values are looked up by the keys in
 * PELMETRAWebAppSettingsNames. Missing values fall back to defaults. Any exception is logged
 * instead of thrown, and the fields assigned before it keep their values.
 */
using System;
using System.Configuration;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.CAClient.Web.Remoting.WebApp
{
	#region Class PELMETRAWebApplicationSettings

	/// <summary>
	/// Belinhaltet Ein und Auslesemethoden für die Einstellungsfelder der Webappconfig.
	/// </summary>
	public class PELMETRAWebApplicationSettings
	{
		#region Privates

		private Guid   _mandantID   = Guid.Empty;
		private string _languageCulture = "de-AT";

		private string _singleWorkStation = "WebServer";
		private bool _useSingleWorkStation = true;

		#endregion

		#region Constructors

		public PELMETRAWebApplicationSettings()
		{
			try
			{
				string mandantIDString = ConfigurationManager.AppSettings[PELMETRAWebAppSettingsNames.MandantID];
				if (!string.IsNullOrEmpty(mandantIDString))
				{
					// new Guid throws on a malformed ID. The outer catch then logs the error, and
					// the later settings keep their field initializers ("de-AT", "WebServer",
					// true).
					this._mandantID = new Guid(mandantIDString);
				}

				string languageCulture = System.Configuration.ConfigurationManager.AppSettings[PELMETRAWebAppSettingsNames.LangCulture];
				if (!string.IsNullOrEmpty(languageCulture))
				{
					this._languageCulture = languageCulture;
				}
				else
				{
					this._languageCulture = "de-AT";
				}

				string singleWS = System.Configuration.ConfigurationManager.AppSettings[PELMETRAWebAppSettingsNames.SingleWorkstation];
				if (!string.IsNullOrEmpty(singleWS))
				{
					this._singleWorkStation = singleWS;
				}
				else
				{
					// A missing key gives an empty name here, so the "WebServer" initializer
					// survives only when an earlier step threw.
					this._singleWorkStation = "";
				}

				string useSingleWS = System.Configuration.ConfigurationManager.AppSettings[PELMETRAWebAppSettingsNames.UseSingleWorkstation];
				if (!string.IsNullOrEmpty(useSingleWS))
				{
					try
					{
						// Boolean.Parse accepts only "true" or "false", ignoring case and
						// surrounding whitespace. Any other value, such as "1", results in true.
						this._useSingleWorkStation = Boolean.Parse(useSingleWS);
					}
					catch
					{
						this._useSingleWorkStation = true;
					}
				}
				else
				{
					this._useSingleWorkStation = true;
				}
		   }
			catch (Exception ex)
			{
				DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
		}

		#endregion

		#region Properties

		public Guid MandantID
		{
			get { return _mandantID; }
		}
		public string LanguageCulture
		{
			get { return _languageCulture; }
		}
		public string SingleWorkStation
		{
			get { return _singleWorkStation; }
		}
		public bool UseSingleWorkStation
		{
			get { return _useSingleWorkStation; }
		}

		#endregion
	}

	#endregion
}
