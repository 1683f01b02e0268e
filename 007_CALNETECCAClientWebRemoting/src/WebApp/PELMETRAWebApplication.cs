/*
 * Holds the web application's shared state: a lazily built chain of client objects, a registry of
 * web sessions keyed by session ID, and helpers that turn an HTTP request into login inputs.
 * ClientEnvironment is built from ClientStaticConfig and ClientDirectories, and LoginServiceClient
 * and CAServiceInfoServiceClient are built on top of it. ReloadSettings tears the chain down so
 * that the next property access rebuilds it. A request is mapped to a workstation name, either the
 * configured one or the caller's host name, and the login service turns that name into the
 * workstation ID used in the before-login context and in LoginData. Web sessions are held through
 * weak references, recreated on demand, and closed together by EndApplication.
 */
using System;
using System.IO;
using System.Web;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Common.Infos;
using CALNETEC.Subscriptions;
using CALNETEC.CAClient.Remoting.Client;
using CALNETEC.CAClient.Remoting.Login;

namespace CALNETEC.CAClient.Web.Remoting.WebApp
{
	public class PELMETRAWebApplication : HttpApplication
	{
		#region Privates

		/// <summary>
		/// Maps a session Guid to its SessionHolder, and GetWebSession reads and writes it under
		/// SyncRoot. An entry is added on the first lookup of an ID and is removed only by
		/// EndApplication.
		/// </summary>
		private static System.Collections.Hashtable _htWebSessionHoldersBySessionID = new System.Collections.Hashtable();

		/// <summary>
		/// Keeps a session ID and a weak reference to its PELMETRAWebSession. An unused session can
		/// be garbage collected and is rebuilt under the same ID on the next access.
		/// </summary>
		internal class SessionHolder
		{
			private WeakReference _weakRefSession = null;
			private Guid _sessionID = Guid.Empty;
			private DateTime _created = DateTime.Now;
			private DateTime _lastAccess = DateTime.MinValue;

			public SessionHolder(Guid ySessionID)
			{
				this._sessionID = ySessionID;
			}
			public Guid SessionID
			{
				get
				{
					return _sessionID;
				}
			}
			public DateTime Created
			{
				get
				{
					return _created;
				}
			}
			public DateTime LastAccess
			{
				get
				{
					// _lastAccess starts at MinValue, so before the first access this reports the
					// creation time instead.
					if (_lastAccess < _created)
					{
						return _created;
					}
					return _lastAccess;
				}
			}
			public PELMETRAWebSession WebSession
			{
				get
				{
					return this.GetWebSession(true);
				}
			}
			/// <summary>
			/// Returns the live session if the weak reference still holds one. Otherwise it returns
			/// null, or, when yEnsure is set, a new session bound to this holder. Every call
			/// updates _lastAccess, including a call that returns null.
			/// </summary>
			private PELMETRAWebSession GetWebSession(bool yEnsure)
			{
				PELMETRAWebSession webSession = null;
				try
				{
					if (_weakRefSession != null)
					{
						if (_weakRefSession.IsAlive)
						{
							webSession = _weakRefSession.Target as PELMETRAWebSession;
						}
					}
				}
				catch
				{}
				if (yEnsure && (webSession == null))
				{
					webSession = new PELMETRAWebSession(this.SessionID, this, false);
					_weakRefSession = new WeakReference(webSession);
				}

				_lastAccess = DateTime.Now;

				return webSession;
			}
			/// <summary>
			/// Forwards the event through WebSession, which first recreates the session if it has
			/// been collected.
			/// </summary>
			internal void _subscriptionClient_SubscriptionActivated(object ySender, SubscriptionActivatedEventArgs yArgs)
			{
				this.WebSession.HandleSubscriptionOccured(ySender, yArgs);
			}
			public void Close()
			{
				// Passes false so that closing does not create a session only to close it again.
				PELMETRAWebSession webSession = this.GetWebSession(false);
				if (webSession != null)
				{
					webSession.Close();
				}
				_weakRefSession = null;
			}
		}

		private static PELMETRAWebApplicationSettings _settings = null;
		/// <summary>
		/// Drops the settings, disposes the cached environment and closes the login client, then
		/// clears every cached client object so the next property access rebuilds them from fresh
		/// configuration. Errors are logged. An exception from Dispose or Close skips the
		/// assignments that follow it, so those fields keep their old objects.
		/// </summary>
		public static void ReloadSettings()
		{
			try
			{
				PELMETRAWebApplication._settings = null;
				if (PELMETRAWebApplication._clientEnvironment != null)
				{
					PELMETRAWebApplication._clientEnvironment.Dispose();
				}
				if (PELMETRAWebApplication._loginServiceClient != null)
				{
					PELMETRAWebApplication._loginServiceClient.Close();
				}
				PELMETRAWebApplication._clientStaticConfig = null;
				PELMETRAWebApplication._clientDirectories = null;
				PELMETRAWebApplication._clientEnvironment = null;
				PELMETRAWebApplication._caSISClient = null;
				PELMETRAWebApplication._loginServiceClient = null;
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
		}
		/// <summary>
		/// When UseSingleWorkStation is true, every request maps to the configured
		/// SingleWorkStation name. Otherwise the caller's host name is used unless it is empty.
		/// Example: with the setting false, host "pc01" gives "pc01", and host "" falls back to the
		/// configured name.
		/// </summary>
		public static string GetResponsibleWorkstationName(HttpRequest yRequest)
		{
			string workStationName = PELMETRAWebApplication.Settings.SingleWorkStation;

			if ((PELMETRAWebApplication.Settings.UseSingleWorkStation == false) && (yRequest.UserHostName != ""))
			{
				workStationName = yRequest.UserHostName;
			}
			return workStationName;
		}
		public static ClientBeforeLoginContext CreateClientBeforeLoginContext(HttpRequest yRequest)
		{
			string workStationName = GetResponsibleWorkstationName(yRequest);

			// Makes one login-service call on every invocation, so CreateLoginData and
			// GetCurrentMandantenInfo each trigger it again.
			Guid workstationID = LoginServiceClient.LoginServiceProxy.GetWorkstationId(workStationName);

			ClientBeforeLoginContext cblContext = new ClientBeforeLoginContext(
				new WorkstationInfo 
				{ 
					ID = workstationID, 
					Name = workStationName
				}, 
				Settings.LanguageCulture);
			return cblContext;
		}
		public static LoginData CreateLoginData(string yUserName, string yPassword, HttpRequest yRequest)
		{
			LoginData ld = new LoginData
			{
				MandantId = Settings.MandantID,
				Password = yPassword,
				LangCulture = Settings.LanguageCulture,
				UserName = yUserName
			};
			// The full context is built only to get the workstation ID that the login service
			// returns for this request's workstation name.
			ClientBeforeLoginContext cblContext = PELMETRAWebApplication.CreateClientBeforeLoginContext(yRequest);
			ld.Workstationid = cblContext.WorkstationInfo.ID;
			return ld;
		}
		public static MandantenInfo GetCurrentMandantenInfo(HttpRequest yRequest)
		{
			MandantenInfo mi = null;
			ClientBeforeLoginContext cblContext = PELMETRAWebApplication.CreateClientBeforeLoginContext(yRequest);
			MandantenInfo[] mandanten = LoginServiceClient.LoginServiceProxy.GetAvailableMandanten(cblContext);
			DebugLogP.WriteLine("{0} Mandanten verfügbar.", (mandanten != null) ? mandanten.Length : 0);
			foreach (MandantenInfo test in mandanten)
			{
				DebugLogP.WriteLine("\t{0} [{1}]", test.Name, test.ID);
			}
			// Picks the first mandant whose ID equals the configured MandantID. The result stays
			// null when none matches.
			foreach (MandantenInfo test in mandanten)
			{
				if (test.ID == PELMETRAWebApplication.Settings.MandantID)
				{
					mi = test;
					break;
				}
			}
			return mi;
		}

		/// <summary>
		/// Renders a 474x104 banner, with the configured mandant's logo stretched over the whole
		/// area and three lines of login text on top, and writes it as JPEG to yFilePath. Returns
		/// true once the file has been written. Exceptions from drawing the text or writing the
		/// file propagate to the caller.
		/// </summary>
		public static bool SaveMandantImage(string yFilePath, HttpRequest yRequest)
		{
			bool success = false;

			using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(474, 104, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
			{
				using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
				{
					graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

					byte[] logo = LoginServiceClient.LoginServiceProxy.GetMandantImage(Settings.MandantID);
					if ((logo != null) && (logo.Length > 0))
					{
						using (MemoryStream ms = new MemoryStream())
						{
							ms.Write(logo, 0, logo.Length);
							StreamHelper.Rewind(ms);

							// If the Bitmap constructor cannot decode the logo, the logo is
							// skipped and the banner is produced without it.
							try
							{
								using (System.Drawing.Bitmap logobmp = new System.Drawing.Bitmap(ms))
								{
									graphics.DrawImage(logobmp, new System.Drawing.Rectangle(0, 0, 474, 104));
								}
							}
							catch 
							{ }
						}
					}

					System.Drawing.PointF textpos = new System.Drawing.PointF(10, 40);
					using (System.Drawing.Font font = new System.Drawing.Font("Tahoma", 10, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel))
					{
						using (System.Drawing.StringFormat format = new System.Drawing.StringFormat())
						{
							format.Alignment = System.Drawing.StringAlignment.Near;
							format.FormatFlags = System.Drawing.StringFormatFlags.FitBlackBox | System.Drawing.StringFormatFlags.MeasureTrailingSpaces | System.Drawing.StringFormatFlags.NoWrap;
							format.LineAlignment = System.Drawing.StringAlignment.Near;
							format.Trimming = System.Drawing.StringTrimming.None;

							// The text area runs from the (10, 40) start point to the bitmap edge,
							// so it is 464 by 64 pixels.
							System.Drawing.SizeF measurearea = new System.Drawing.SizeF (474 - textpos.X, 104 - textpos.Y);

							// The text has three lines: a fixed header; the workstation name with
							// the login service's host and port; and the assembly version, the
							// client culture and the running and OS architecture abbreviations.
							string full = "Beispiel Software GmbH\r\n";
							Url serviceUrl = LoginServiceClient.GetServiceUrl();
							string architecture = 
								string.Format("{0}/{1}", 
								ArchitectureHelper.GetArchitectureKurzZeichen(ArchitectureHelper.GetRunningArchitecture()), 
								ArchitectureHelper.GetArchitectureKurzZeichen(ArchitectureHelper.GetOSArchitecture())
								);
							full += string.Format("Login von {0} auf {1}:{2}\r\n", 
								GetResponsibleWorkstationName(yRequest), 
								serviceUrl.Host, 
								serviceUrl.Port);
							full += string.Format("{0} ({1}) [{2}]", 
								System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), 
								LoginServiceClient.ClientEnvironment.ClientConfig.LangCulture, 
								architecture);

							System.Drawing.SizeF sizeMeasured = graphics.MeasureString(full, font, measurearea, format);
							// Draws the text in white at all nine offsets from -1 to 1 pixel
							// around the start point, then in black at the start point itself. The
							// result is black text with a one-pixel white outline that stays
							// readable over any logo.
							for (float i=-1; i<=1; i++)
							{
								for (float j=-1; j<=1; j++)
								{
									graphics.DrawString(full, font, System.Drawing.Brushes.White, new System.Drawing.RectangleF (new System.Drawing.PointF(textpos.X + i, textpos.Y + j), sizeMeasured));
								}
							}
							graphics.DrawString(full, font, System.Drawing.Brushes.Black, new System.Drawing.RectangleF (textpos, sizeMeasured));
						}
					}
				}
				FileInfo fi = new FileInfo (yFilePath);
				// File.Create cannot overwrite a read-only file, so the flag is cleared first.
				if (fi.Exists && ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly))
				{
					fi.Attributes &= ~FileAttributes.ReadOnly;
				}
				using (FileStream writer = File.Create(yFilePath))
				{
					bitmap.Save(writer, System.Drawing.Imaging.ImageFormat.Jpeg);
				}
				success = true;
			}

			return success;
		}
		/// <summary>
		/// Creates a holder for an unknown ID, so every Guid yields a session. The lock stops two
		/// concurrent requests for the same new ID from creating two holders.
		/// </summary>
		public static PELMETRAWebSession GetWebSession(Guid ySessionID)
		{
			lock (_htWebSessionHoldersBySessionID.SyncRoot)
			{
			PELMETRAWebApplication.SessionHolder sessionHolder = _htWebSessionHoldersBySessionID[ySessionID] as PELMETRAWebApplication.SessionHolder;

			if (sessionHolder == null)
			{
				sessionHolder = new SessionHolder(ySessionID);
				_htWebSessionHoldersBySessionID[ySessionID] = sessionHolder;
			}
			return sessionHolder.WebSession;
			}
		}
		public static void EndApplication()
		{
			// Enumerates a copy, because removing entries while enumerating the Hashtable itself
			// would throw. Each holder is removed before its session is closed.
			foreach (System.Collections.DictionaryEntry de in (new System.Collections.ArrayList(_htWebSessionHoldersBySessionID)))
			{
				Guid k = (Guid)de.Key;
				SessionHolder v = (SessionHolder)de.Value;
				_htWebSessionHoldersBySessionID.Remove(k);
				v.Close();
			}

			DebugLog.WriteLine("Application beendet!!");
		}

		private static LoginServiceClient _loginServiceClient = null;
		private static ClientStaticConfiguration _clientStaticConfig = null;
		private static ServiceInfoRemoteServiceClient _caSISClient = null;
		private static ClientEnvironment _clientEnvironment = null;
		private static ClientDirectories _clientDirectories = null;

		/// <summary>
		/// Sets web-app mode and the physical path in KonfigurationFiles before anything reads
		/// them. ClientDirectories later uses that path as its start hint.
		/// </summary>
		static PELMETRAWebApplication()
		{
			KonfigurationFiles.WebAppMode = true;
			KonfigurationFiles.WebAppPhysicalPath = System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath;

			PELMETRAWebApplication.ReloadSettings();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Read from AppSettings on the first access after startup or after ReloadSettings.
		/// </summary>
		public static PELMETRAWebApplicationSettings Settings
		{
			get
			{
				if (PELMETRAWebApplication._settings == null)
				{
					PELMETRAWebApplication._settings = new PELMETRAWebApplicationSettings();
				}
				return PELMETRAWebApplication._settings;
			}
		}
		public static ClientDirectories ClientDirectories
		{
			get
			{
				if (PELMETRAWebApplication._clientDirectories == null)
				{
					PELMETRAWebApplication._clientDirectories = new ClientDirectories();
					// die web app liegt hier
					PELMETRAWebApplication._clientDirectories.StartDirectoryHintPath = KonfigurationFiles.WebAppPhysicalPath;
				}
				return PELMETRAWebApplication._clientDirectories;
			}
		}
		public static LoginServiceClient LoginServiceClient
		{
			get
			{
				if (PELMETRAWebApplication._loginServiceClient == null)
				{
					PELMETRAWebApplication._loginServiceClient = new LoginServiceClient(PELMETRAWebApplication.ClientEnvironment);
				}
				return PELMETRAWebApplication._loginServiceClient;
			}
		}
		public static ClientStaticConfiguration ClientStaticConfig
		{
			get
			{
				if (PELMETRAWebApplication._clientStaticConfig == null)
				{
					PELMETRAWebApplication._clientStaticConfig = new ClientStaticConfiguration();
					// A failed Load is ignored and the object keeps its defaults. Save then writes
					// back whatever state resulted, and a failed Save is only logged.
					try
					{
						PELMETRAWebApplication._clientStaticConfig.Load();
					}
					catch {}
					try
					{
						PELMETRAWebApplication._clientStaticConfig.Save();
					}
					catch (Exception ex)
					{
						DebugLog.WriteLine("Fehler beim Speichern der statischen Config:\r\n{0}", new ExceptionInfo(ex));
					}
				}
				return PELMETRAWebApplication._clientStaticConfig;
			}
		}

		public static ServiceInfoRemoteServiceClient CAServiceInfoServiceClient
		{
			get
			{
				if (PELMETRAWebApplication._caSISClient == null)
				{
					PELMETRAWebApplication._caSISClient = new ServiceInfoRemoteServiceClient(PELMETRAWebApplication.ClientEnvironment);
				}
				return PELMETRAWebApplication._caSISClient;
			}
		}

		public static ClientEnvironment ClientEnvironment
		{
			get
			{
				if (PELMETRAWebApplication._clientEnvironment == null)
				{
					// Building the environment reads ClientStaticConfig and ClientDirectories, so
					// the first access here may load and save the static configuration.
					PELMETRAWebApplication._clientEnvironment  = ClientEnvironment.CreateClientEnvironment(ClientStaticConfig, ClientDirectories);
					PELMETRAWebApplication._clientEnvironment.WebAppMode = true;
				}
				return PELMETRAWebApplication._clientEnvironment;
			}
		}

		#endregion
	}
}
