using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.ServiceProcess;
using System.Reflection;
using System.Configuration.Install;
using System.Windows.Forms;
using System.Collections;
using CALNETEC.Common.Net.DirectoryServices;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.WindowsService
{
	/// <summary>
	/// Stellt ein Log aller installierten Services dar
	/// </summary>
	public class ServiceInstallationLog
	{
		/// <summary>
		/// Root element of the log file. Documents whose root has another name load as empty.
		/// </summary>
		private const string										cServiceInstallationLogTag = "InstalledServiceLog";
		/// <summary>
		/// Child of the root that holds the published-service entries. It is written after the
		/// installed-service entries.
		/// </summary>
		private const string										cPublishedServicePublishingInfos = "PublishedServicePublishingInfos";

		private string												_fileName = string.Empty;
		private ServiceInstallationLogEntryCollection				_services = new ServiceInstallationLogEntryCollection();

		private ServicePublishingLogEntryCollection					_publishedServices = new ServicePublishingLogEntryCollection();


		/// <summary>
		/// Erzeugt ein neues Log
		/// </summary>
		/// <param name="yFilePath">Pfad in dem das Log abgelegt werden soll 
		/// (Dateiname für das Log ist festgelegt. Ist yFilePath leer so wird der Pfad der ausführenden Assembly verwendet</param>		
		public ServiceInstallationLog( string yFilePath )
		{
			// With no path given, the file goes next to this library's assembly, not necessarily
			// the entry executable. The file name is fixed: e.g. C:\Svc gives
			// C:\Svc\InstalledServices.xml.list.
			string strPath = yFilePath;
			if ( StringHelpers.IsNullOrEmpty(strPath) )
				strPath = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );

			_fileName = Path.Combine(strPath, "InstalledServices.xml.list");

			DebugLogP.WriteLine("ServiceInstallationLog schreibt in Datei {0}.", _fileName);
		}

		#region Verwaltung von veröffentlichten Services

		/// <summary>
		/// Meldet einen bereits veröffentlichten Service als "zu veröffentlichenden Service"
		/// an. Dieser Service wird später ausgetragen wenn
		/// DoReallyUnpublishAllRegisteredPublishedServices() aufgerufen wird.
		/// </summary>
		/// <param name="yHostName"></param>
		/// <param name="yServiceName"></param>
		public void RegisterPublishedService( string yHostName, string yServiceName )
		{
			// Removing before adding keeps one entry per host, name and class name, compared
			// case-insensitively. Registering again moves the entry to the end.
			ServicePublishingLogEntry entry = new ServicePublishingLogEntry();
			entry.HostName = yHostName;
			entry.ServiceName = yServiceName;

            // erst raus falls schon drin
            _publishedServices.Remove(entry);
			_publishedServices.Add( entry );
		}

		/// <summary>
		/// Entfernt einen bereits veröffentlichten Service aus der Liste der zu "zu
		/// veröffentlichenden Services".
		/// </summary>
		/// <param name="yHostName"></param>
		/// <param name="yServiceName"></param>
		public void RemoveRegisteredPublishedService( string yHostName, string yServiceName )
		{
			// The entry is built with an empty class name, so only stored entries with an empty
			// class name match.
			ServicePublishingLogEntry entry = new ServicePublishingLogEntry();
			entry.HostName = yHostName;
			entry.ServiceName = yServiceName;

			_publishedServices.Remove( entry );
		}

		/// <summary>
		/// Entfernt die veröffentlichten ServiceInformationen im Verzeichnisdienst, welche
		/// vorher per RegisterPublishedService() angemeldetet wurden.
		/// </summary>
		public void DoReallyUnpublishAllRegisteredPublishedServices()
		{
			// Schlage ServiceInstallationLog laut "hoffentlich vorhandener" Datei nach
			Stream stream = Load();

			// The file stays open without sharing from Load until Save, so other users of the same
			// log wait in their own Load retries. Per-entry errors are collected in the listener
			// and only traced.
			try
			{
				ExceptionListener listener = new ExceptionListener("DoReallyUnpublishAllRegisteredPublishedServices");
				foreach (ServicePublishingLogEntry entry in this._publishedServices)
				{
					ServicePublishing.RemovePublishedServiceInfos(
						new PublishedServiceInfoBase()
						{
							ServiceName = entry.ServiceName,
							ServiceClassName = entry.ServiceClassName,
							HostName = entry.HostName
						}, 
						listener);
				}
				if ( listener.HasCatchedExceptions )
				{
					DebugLogE.WriteLine("Fehler: {0}", listener);
				}
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine("ServiceInstallationLog: Fehler:\r\n{0}", new ExceptionInfo(ex));
			}

			Save( stream );
		}

		#endregion

		#region Verwaltung von Services

		/// <summary>
		/// Meldet einen Service als installiert an. Der Service wird später wieder automatisch
		/// deinstalliert wenn DoReallyDeinstallAllRegisteredServices() aufgerufen wird.
		/// </summary>
		/// <param name="yServiceName"></param>
		/// <param name="yMachineName"></param>
		public void RegisterInstalledService( string yServiceName, string yMachineName )
		{
			// Load, change, Save: the file is held exclusively across the change so concurrent
			// writers cannot interleave. Adding an existing name and machine pair keeps the stored
			// entry.
			Stream stream = this.Load();

			_services.Add( yServiceName, yMachineName );

			Save( stream );
		}

		/// <summary>
		/// Entfernt einen Service aus der Liste der registrierten Services
		/// </summary>
		/// <param name="yServiceName"></param>
		/// <param name="yMachineName"></param>
		public void RemoveRegisteredService( string yServiceName, string yMachineName )
		{
			Stream stream = this.Load();

			_services.Remove( yServiceName, yMachineName );

			Save( stream );
		}

		public void DoReallyDeinstallAllRegisteredServices()
		{
			DoReallyDeinstallAllRegisteredServices(null);			
		}

		/// <summary>
		/// Deinstalliert alle in diesem Log als registriert gemeldeten Services
		/// </summary>
		public void DoReallyDeinstallAllRegisteredServices( EventLog yEventLog )
		{
			bool eventOKTypeReported = false;

			// Schlage ServiceInstallationLog laut "hoffentlich vorhandener" Datei nach
			Stream stream = Load();

			// All progress and error text is collected here and written as a single event log
			// entry.
			string deinstReason = string.Format("(Log in {0}, Services geladen aus {1})\r\n", DebugLog.LogFileName, _fileName);

			// Nun sollen alle als zu deinstallieren
			// gemeldet werden ...
			ArrayList entriesAllwaysRegistered = new ArrayList();

			try
			{
				// Set once the loop starts. Any failed service resets it to false, which turns the
				// event log entry into an Error.
				eventOKTypeReported = true;
				foreach ( ServiceInstallationLogEntry entry in this._services )
				{
					// Each service has its own try, so one failure does not stop the rest.
					try
					{
						deinstReason += string.Format("Versuche Service {0} auf \"{1}\" zu deinstallieren...\r\n", entry.ServiceName, entry.MachineName);

						ExceptionListener listener = new ExceptionListener("Deinstall");
						if ( WindowsServiceUninstaller.DeinstallService(
							entry.ServiceName, 
							entry.MachineName,
							listener) && !listener.HasCatchedExceptions )
						{
							deinstReason += string.Format("Service {0} auf \"{1}\" erfolgreich deinstalliert.\r\n", entry.ServiceName, entry.MachineName);
							// Only services removed successfully are collected, and they are
							// dropped from the log after the loop. Failed ones stay registered for
							// a later attempt. Removing inside the foreach would change the
							// collection while it is being enumerated.
							entriesAllwaysRegistered.Add( entry );
						}
						else
						{
							deinstReason += string.Format("Fehler beim Deinstallieren von Service {0} auf \"{1}\":\r\n{2}\r\n", 
                                entry.ServiceName, entry.MachineName, listener);
							eventOKTypeReported = false;
						}
					}
					catch(Exception ex)
					{
						deinstReason += string.Format("ServiceInstallationLog: Fehler beim Deinstallieren des registrierten Service {0} auf \"{1}\" :\r\n{2}\r\n", 
                            entry.ServiceName, entry.MachineName, new ExceptionInfo(ex));
						eventOKTypeReported = false;
					}
				}
			}
			catch(Exception ex)
			{
				deinstReason += string.Format("ServiceInstallationLog: Fehler beim Deinstallieren der registrierten Services:\r\n{0}\r\n", new ExceptionInfo(ex));
				eventOKTypeReported = false;
			}
			
			// Nun aus den registrierten "Gelöschten" raus rechnen
			foreach ( ServiceInstallationLogEntry entry in entriesAllwaysRegistered )
			{
				_services.Remove( entry.ServiceName, entry.MachineName );
			}

			// Saved before writing the event, so the file reflects the removals even if writing
			// the event fails.
			Save( stream );

			if ( yEventLog != null )
			{
				EventLogEntryType eventType = EventLogEntryType.Information;
				if ( !eventOKTypeReported )
				{
					// Error
					eventType = EventLogEntryType.Error;
				}
				
				try
				{
					yEventLog.WriteEntry(deinstReason, eventType);
				}
				catch (Exception ex)
				{
					DebugLogE.WriteLine("Fehler im EventLog:{0}", new ExceptionInfo(ex));
				}
			}

		}

		#endregion

		/// <summary>
		/// Opens the log with exclusive access and keeps the stream open for Save. It makes up to
		/// 1000 attempts 100 ms apart, about 100 seconds in all, while another process holds the
		/// file. OpenOrCreate creates the file on first use. A read error is only traced, and the
		/// open stream is still returned. After the last failed attempt the result is null, and
		/// Save then only traces the error.
		/// </summary>
		private Stream Load()
		{
			Stream sbOut = null;

			_services.Clear();

			int iRetryCount = 1000;

			while ( iRetryCount > 0 )
			{
				try
				{
					sbOut = File.Open(_fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
					try
					{
						LoadFromStream( sbOut );
					}
					catch(Exception ex)
					{
						DebugLogE.WriteLine("ServiceInstallationLog: Die Datei " + _fileName + " konnte zwar geöffnet werden, jedoch trat dann beim Lesen folgender Fehler auf:\r\n" + new ExceptionInfo(ex));
					}
					break;
				}
				catch(Exception ex)
				{
					iRetryCount--;
					string strUntilRetry = ":";
					if ( iRetryCount > 0 )
						strUntilRetry = ", es wird jedoch nochmal probiert:";

					DebugLogE.WriteLine("ServiceInstallationLog: Fehler beim Öffnen der Datei " + _fileName + " " + strUntilRetry + "\r\n"
						+ new ExceptionInfo(ex));
						
					EngineThread.Sleep(100);
				}
			}

			return sbOut;
		}

		private void Save( Stream yStream )
		{
			try
			{
				SaveToStream( yStream );
			}
			catch( Exception ex )
			{
				DebugLogE.WriteLine("ServiceInstallationLog: Fehler beim Speichern der Datei " + _fileName + ":\r\n"  + new ExceptionInfo(ex));
			}
			
			// Auch nach einem Fehler beim Speichern schließen
			try
			{
				// Closing releases the exclusive lock taken in Load. It runs even when writing
				// failed.
				yStream.Close();
			}
			catch
			{}
		}

		#region Streamund XML Nodes Load/Save


		private void LoadFromStream(Stream yStream)
		{
			// Lade die XML Datei
			// Von ganz vorne
			yStream.Seek(0, SeekOrigin.Begin);
			// A newly created file is zero bytes, and XmlDocument.Load would throw on it, so
			// loading is skipped.
			if ( yStream.Length > 0 )
			{
				XmlDocument document = new XmlDocument();
			
				document.Load( yStream );

				LoadFromXmlDocument( document );
			}
		}

		private void SaveToStream( Stream yStream )
		{	
			// Schreibe in den Stream
			// Von ganz vorne
			yStream.Seek(0, SeekOrigin.Begin);
				
			SaveToXmlDocument().Save( yStream );

			// Ganz zum Schluss diesen Stream in diese Länge "abschneiden/ozerschreiben" !!!
			yStream.Flush();
			// Truncates leftover bytes when the new XML is shorter than the old. For example, 300
			// bytes written over 500 would otherwise leave 200 stale bytes and invalid XML.
			yStream.SetLength( yStream.Position );
		}


		private void LoadFromXmlDocument(XmlDocument yDocument)
		{
			// Only the first root element with the expected tag is read. Published entries are
			// looked for only inside it.
			foreach ( XmlNode nodeInstalledServicesLog in yDocument.ChildNodes )
			{
				if( nodeInstalledServicesLog.LocalName == cServiceInstallationLogTag )
				{
					this._services.LoadFromXmlNode( nodeInstalledServicesLog, yDocument );

					foreach( XmlNode nodePublishedServicesLog in nodeInstalledServicesLog.ChildNodes )
					{
						if ( nodePublishedServicesLog.LocalName == cPublishedServicePublishingInfos )
						{
							this._publishedServices.ReadFromXmlNode( nodePublishedServicesLog );
							break;
						}
					}
					break;
				}
			}
		
		}

		private XmlDocument SaveToXmlDocument()
		{
			XmlDocument document = new XmlDocument();

			XmlNode node = document.CreateElement(cServiceInstallationLogTag);
			document.AppendChild( node );

			this._services.WriteToXmlNode( node, document );

			XmlNode publishedServiceNode = document.CreateElement( cPublishedServicePublishingInfos );
			node.AppendChild( publishedServiceNode );
			_publishedServices.WriteToXmlNode( publishedServiceNode, document );

			return document;
		}

		#endregion

	}
}
