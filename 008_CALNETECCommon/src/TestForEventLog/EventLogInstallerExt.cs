/*
 * Registers an event log source and, where needed, its log, records in the installer state what it
 * created, and undoes that on rollback or uninstall. Install looks for an existing log by the
 * first eight characters of the configured name and creates the source there or under the
 * configured name. It writes flag/name pairs under keys prefixed by StateUniqueKey, which Rollback
 * reads back so it deletes only what Install created. Uninstall does not consult the saved state;
 * it deletes the source and, if empty, the log the source points to. A nested EventLogInstaller is
 * created only when the source already exists under a different log, and Commit and Rollback
 * forward to it only then.
 */
using System;
using System.Diagnostics;
using System.Configuration.Install;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.IO.Compression;

using System.Xml.XPath;
using System.Xml.Xsl;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace TestForEventLog
{
	/// <summary>
	/// EventLogInstallerExt ist die erweiterte Abarbeitung der EventLog-Informationen beim Installieren, Deinstallieren
	/// von Diensten mit dem WindowsInstaller.
	/// 
	/// Das Problem besteht darin, dass die Standkomponente Version 1.1 von .NET keine Resourcenfreigabe zustande bringt.
	/// Um das zu erreichen, wurde der EventLog-Installer entliehen. Dieser erzeugt noch die Ereignisprotokoll 
	/// (nur mittels EventLog.Create) wenn diese noch nicht vorhanden sind.
	/// Wenn diese aber beim Deinstallieren entfernt werden, dann "meckert" er 2 mal herum, da er den Eventlogsource.DeleteX vergisst.
	/// Das ist mit dem "EventLogInstaller" jetzt erledigt.
	/// </summary>
	public class EventLogInstallerExt:Installer
	{
		/// <summary>
		/// Intern verwendeter EventLogInstaller
		/// </summary>
		private EventLogInstaller _eventLogInstaller;

		/// <summary>
		/// EventLogName
		/// </summary>
		private string _eventLogName=string.Empty;

		/// <summary>
		/// EventLogName
		/// </summary>
		public string EventLogName
		{
			get{return _eventLogName;}
			set{_eventLogName=value;}
		}


		/// <summary>
		/// EventLogSource
		/// </summary>
		private string _eventLogSource=string.Empty;

		/// <summary>
		/// EventLogSource
		/// </summary>
		public string EventLogSource
		{
			get{return _eventLogSource;}
			set{_eventLogSource=value;}
		}


		/// <summary>
		/// Standardkonstruktor.
		/// </summary>
		public EventLogInstallerExt():base()
		{
		}


		/// <summary>
		/// Konstruktor mit Übergabe aller Eigenschaften.
		/// </summary>
		/// <param name="yEventLogName">yEventLogName</param>
		/// <param name="yEventLogSource">yEventLogSource</param>
		public EventLogInstallerExt(string yEventLogName,string yEventLogSource):base()
		{
			_eventLogName=yEventLogName;
			_eventLogSource=yEventLogSource;
		}


		/// <summary>
		/// Überschriebene Installationsmethode.
		/// </summary>
		/// <param name="stateSaver">Saveliste</param>
		public override void Install (IDictionary stateSaver)
		{
			Context.LogMessage(string.Format("EventLogInstallerExt: Starte Installvorgang für {0}@{1}",_eventLogSource,_eventLogName));
			// All six state entries are first written with "nothing created" defaults. Rollback
			// and its helpers therefore find a bool or a string under each key, whichever branch
			// Install takes. Later steps overwrite only the entries that apply.
			stateSaver[StateUniqueKey+"EventLogInstallerExt.EventLogAlreadyExists"]=false;
			stateSaver[StateUniqueKey+"EventLogInstallerExt.EventLogAlreadyExistingName"]=string.Empty;
			stateSaver[StateUniqueKey+"EventLogInstallerExt.EventLogCreated"]=false;
			stateSaver[StateUniqueKey+"EventLogInstallerExt.EventLogCreatedName"]=string.Empty;
			stateSaver[StateUniqueKey+"EventLogInstallerExt.EventLogSourceCreated"]=false;
			stateSaver[StateUniqueKey+"EventLogInstallerExt.EventLogSourceCreatedName"]=string.Empty;

			EventLog[] EventLogs=EventLog.GetEventLogs();
			string RightEventLogName=null;
			// Only the first eight characters of the configured name are compared,
			// case-insensitively, with the names of the existing logs. For example, "MyServiceLog"
			// becomes "MyServic" and would also match an existing "MyServiceLog2". When several
			// logs match, the last one in the list wins, and its real name replaces the configured
			// one.
			string EventLogNameBeschnitten=_eventLogName;
			if (EventLogNameBeschnitten.Length>8)
			{
				EventLogNameBeschnitten=EventLogNameBeschnitten.Substring(0,8);
			}
			bool FoundEventLog=false;
			foreach(EventLog curEventLog in EventLogs)
			{
				if (curEventLog.Log.ToUpper().StartsWith(EventLogNameBeschnitten.ToUpper())==true)
				{
					FoundEventLog=true;
					RightEventLogName=curEventLog.Log;
					stateSaver[StateUniqueKey+"EventLogInstallerExt.EventLogAlreadyExists"]=true;
					stateSaver[StateUniqueKey+"EventLogInstallerExt.EventLogAlreadyExistingName"]=RightEventLogName;
				}
			}
			if (FoundEventLog==true)
			{
				Context.LogMessage(string.Format("EventLogInstallerExt: EventLog {0} existiert unter dem Namen {1}.",_eventLogName,RightEventLogName));
			}
			else
			{
				// EventLog definieren, wir kennen die Bezeichnung selber
				RightEventLogName=_eventLogName;

				Context.LogMessage(string.Format("EventLogInstallerExt: EventLog {0} muss mit dem Namen {1} neu angelegt werden, weil es nicht existiert.",_eventLogName,RightEventLogName));
			}

			bool RemainingCodeMustBeExecuted=false;
			// Three cases follow. If the source is already on the chosen log, nothing is created
			// or recorded. If it is on another log, the nested EventLogInstaller is run for the
			// chosen log. If there is no source yet, CreateEventSource registers it, which also
			// creates the log if it is missing.
			if (EventLog.SourceExists(_eventLogSource)==true)
			{
				Context.LogMessage(string.Format("EventLogInstallerExt: EventSource {0} existiert bereits.",_eventLogSource));

				// The existing source's log is looked up on the local machine (".") and compared
				// case-insensitively with the chosen log name.
				string ActualEventLogName=EventLog.LogNameFromSourceName(_eventLogSource,".");
				if (ActualEventLogName.ToUpper()==RightEventLogName.ToUpper())
				{
					RemainingCodeMustBeExecuted=false;
					Context.LogMessage(string.Format("EventLogInstallerExt: Die bereits existierende EventSource {0} ist beim richtigen Log {1} registriert.",_eventLogSource,RightEventLogName));
				}
				else
				{
					// 09.12.2010 ja bei XP-Rechner kommt das tatsächlich vor, dass die EventSource existiert aber auf das falsche EventLog zeigt, daher
					// hier prüfen, ob das falsche Log angehängt an die EventSource ist und falls ja wiederholen wir den EventLogInstaller nur ohne den
					// EventSource.Create(...) sondern versuchen das Log zu installieren und hoffen, dass er es dann als richtig erkennt und installiert....

					Context.LogMessage(string.Format("EventLogInstallerExt: Die bereits existierende EventSource {0} ist jedoch nicht beim richtigen Log {1} registriert.",_eventLogSource,RightEventLogName));

					// Create an instance of the EventLogInstaller.
					this._eventLogInstaller = new EventLogInstaller();

					// Associate the installer with the event log to create.
					this._eventLogInstaller.Log=RightEventLogName;

					// Set the source.
					this._eventLogInstaller.Source = _eventLogSource;

					// Publish any context information provided.
					this._eventLogInstaller.Context = this.Context;

					// The nested installer receives the same stateSaver, so its own entries sit
					// beside this class's keys. It is kept in _eventLogInstaller so that Commit
					// and Rollback can forward to it.
					this._eventLogInstaller.Install(stateSaver);

					RemainingCodeMustBeExecuted=true;
					Context.LogMessage(string.Format("EventLogInstallerExt: Aus sicher irgendjemanden bekannten Grund hat es der EventLogInstaller anscheinend geschafft, die bereits existierende EventSource {0} welche jedoch nicht beim richtigen Log {1} registriert ist, als richtig registriert zu installieren. Wir werden sehen....",_eventLogSource,RightEventLogName));
				}
			}
			else
			{
				EventLog.CreateEventSource(_eventLogSource,RightEventLogName);
				RemainingCodeMustBeExecuted=true;

				string dafuer=string.Format("Dafür wurde das Log {0} erzeugt.",RightEventLogName);
				// When an existing log was matched, the remark that a log was created is dropped
				// from the message.
				if (FoundEventLog==true)
				{
					dafuer=string.Empty;
				}

				Context.LogMessage(string.Format("EventLogInstallerExt: Es wurde nun die EventSource {0} beim Log {1} registriert. "+dafuer,_eventLogSource,RightEventLogName));
			}


			// This branch is reached only after a source was created or re-registered. The log
			// counts as created only when no matching log existed beforehand. The source flag and
			// name are always recorded here, and RemoveEventSourceIfCreated later reads them.
			if (RemainingCodeMustBeExecuted==true)
			{
				if (FoundEventLog==false)
				{
					stateSaver[StateUniqueKey+"EventLogInstallerExt.EventLogCreated"]=true;
					stateSaver[StateUniqueKey+"EventLogInstallerExt.EventLogCreatedName"]=RightEventLogName;
				}

				stateSaver[StateUniqueKey+"EventLogInstallerExt.EventLogSourceCreated"]=true;
				stateSaver[StateUniqueKey+"EventLogInstallerExt.EventLogSourceCreatedName"]=_eventLogSource;

			}
		}

		/// <summary>
		/// Überschriebene Commitmethode.
		/// </summary>
		/// <param name="savedState">gespeicherter Zustand</param>
		public override void Commit (IDictionary savedState)
		{
			// Forwarding happens only when Install took the re-registration branch; otherwise no
			// nested installer exists.
			if (this._eventLogInstaller!=null)
			{
				this._eventLogInstaller.Commit(savedState);
			}
		}

		/// <summary>
		/// Überschriebene Rollbackmethode.
		/// </summary>
		/// <param name="savedState">gespeicherter Zustand</param>
		public override void Rollback (IDictionary savedState)
		{
			if (this._eventLogInstaller!=null)
			{
				// Errors from the nested rollback are swallowed so that the source and log removal
				// below still runs.
				try
				{
					this._eventLogInstaller.Rollback(savedState);
				}
				catch
				{
				}
			}
			// The source is removed before the log. Each helper acts only on entries that Install
			// set to true.
			this.RemoveEventSourceIfCreated(savedState);
			this.RemoveEventLogIfCreated(savedState);
		}

		/// <summary>
		/// Überschriebene Uninstallmethode.
		/// </summary>
		/// <param name="savedState">gespeicherter Zustand</param>
		public override void Uninstall (IDictionary savedState)
		{
			// Instead of savedState, this checks whether the source currently exists, and it does
			// nothing when the source is absent.
			if (EventLog.SourceExists(_eventLogSource)==true)
			{
				// The log name is read while the source still exists, because once the source is
				// deleted it can no longer be resolved to its log.
				string ActualEventLogName=EventLog.LogNameFromSourceName(_eventLogSource,".");
				try
				{
					EventLog.DeleteEventSource(_eventLogSource);
					Context.LogMessage(string.Format("EventLogInstallerExt: Die EventSource "+_eventLogSource+" wurde entfernt .\r\n"));
				}
				catch(Exception exp)
				{
					Context.LogMessage(string.Format("EventLogInstallerExt: Die EventSource "+_eventLogSource+" konnte aufgrund folgendes Umstandes nicht entfernt werden:\r\n"+new ExceptionInfo(exp).ToString()));
				}

				// This uses the same eight-character prefix rule as Install. Among the matching
				// logs, only the one whose name equals the source's log exactly (case-sensitive
				// here) is considered. That log is deleted only if it holds no entries, so logs
				// that still contain events are kept.
				string EventLogNameBeschnitten=_eventLogName;
				if (EventLogNameBeschnitten.Length>8)
				{
					EventLogNameBeschnitten=EventLogNameBeschnitten.Substring(0,8);
				}
				EventLog[] EventLogs=EventLog.GetEventLogs();
				foreach(EventLog curEventLog in EventLogs)
				{
					if (curEventLog.Log.ToUpper().StartsWith(EventLogNameBeschnitten.ToUpper())==true)
					{
						if (curEventLog.Log==ActualEventLogName)
						{
							if (curEventLog.Entries.Count>0)
							{
								Context.LogMessage(string.Format("EventLogInstallerExt: Das EventLog "+ActualEventLogName+" wurde nicht entfernt, weil sich noch {0} Ereignisse darin befinden.\r\n",curEventLog.Entries.Count));
							}
							else
							{
								try
								{
									EventLog.Delete(ActualEventLogName);
									Context.LogMessage(string.Format("EventLogInstallerExt: Das EventLog "+ActualEventLogName+" wurde entfernt .\r\n"));
								}
								catch(Exception exp)
								{
									Context.LogMessage(string.Format("EventLogInstallerExt: Das EventLog "+ActualEventLogName+" konnte aufgrund folgendes Umstandes nicht entfernt werden:\r\n"+new ExceptionInfo(exp).ToString()));
								}
							}
						}
						else
						{
							Context.LogMessage(string.Format("EventLogInstallerExt: Das EventLog "+curEventLog.Log+" wurde nicht entfernt, weil es nicht {0} heißt.",ActualEventLogName));
						}
					}
				}
			}
		}


		/// <summary>
		/// Prefix for every state key, built from the trimmed log name and source joined by an
		/// underscore. Log " MyLog " and source "MySrc" give "MyLog_MySrc", so the flag key becomes
		/// "MyLog_MySrcEventLogInstallerExt.EventLogCreated". Several instances with different name
		/// pairs can therefore share one state dictionary.
		/// </summary>
		private string StateUniqueKey
		{
			get{return _eventLogName.Trim()+"_"+_eventLogSource.Trim();}
		}

		/// <summary>
		/// Deletes the log named in the state only if the flag is a bool set to true and the name
		/// is a string. A null dictionary, a missing or wrongly typed entry, or a false flag all
		/// end in the same "not created" log message. A failed delete is logged rather than thrown,
		/// so rollback continues.
		/// </summary>
		private void RemoveEventLogIfCreated(IDictionary savedState)
		{
			if (savedState!=null)
			{
				if (savedState[StateUniqueKey+"EventLogInstallerExt.EventLogCreated"] is bool)
				{
					if ((bool) savedState[StateUniqueKey+"EventLogInstallerExt.EventLogCreated"]==true)
					{
						if (savedState[StateUniqueKey+"EventLogInstallerExt.EventLogCreatedName"] is string)
						{
							string EventLogName=(string) savedState[StateUniqueKey+"EventLogInstallerExt.EventLogCreatedName"];
							Context.LogMessage(string.Format("EventLogInstallerExt: EventLog "+EventLogName+" wurde beim Installieren erzeugt und wird daher versucht zu entfernen."));
							if (EventLog.Exists(EventLogName)==true)
							{
								try
								{
									System.Diagnostics.EventLog.Delete(EventLogName);
									Context.LogMessage(string.Format("EventLogInstallerExt: Das EventLog "+EventLogName+" wurde entfernt."));
								}
								catch(Exception exp)
								{
									Context.LogMessage(string.Format("EventLogInstallerExt: Das EventLog "+EventLogName+" konnte aufgrund folgendes Umstandes nicht entfernt werden:\r\n"+new ExceptionInfo(exp).ToString()));
								}
							}
							else
							{
								Context.LogMessage(string.Format("EventLogInstallerExt: Obwohl das EventLog "+EventLogName+" beim Installieren allem Anschein nach erzeugt wurde, ist es jetzt nicht da und kann daher nicht entfernt werden."));
							}
						}
						else
						{
							Context.LogMessage(string.Format("EventLogInstallerExt: EventLog wurde beim Installieren nicht erzeugt und wird daher jetzt nicht entfernt."));
						}
					}
					else
					{
						Context.LogMessage(string.Format("EventLogInstallerExt: EventLog wurde beim Installieren nicht erzeugt und wird daher jetzt nicht entfernt."));
					}
				}
				else
				{
					Context.LogMessage(string.Format("EventLogInstallerExt: EventLog wurde beim Installieren nicht erzeugt und wird daher jetzt nicht entfernt."));
				}
			}
			else
			{
				Context.LogMessage(string.Format("EventLogInstallerExt: EventLog wurde beim Installieren nicht erzeugt und wird daher jetzt nicht entfernt."));
			}
		}
		/// <summary>
		/// Applies the same checks as RemoveEventLogIfCreated to the source flag and name. The
		/// source is deleted only if it still exists, and a failure is logged instead of thrown.
		/// </summary>
		private void RemoveEventSourceIfCreated(IDictionary savedState)
		{
			if (savedState!=null)
			{
				if (savedState[StateUniqueKey+"EventLogInstallerExt.EventLogSourceCreated"] is bool)
				{
					if ((bool) savedState[StateUniqueKey+"EventLogInstallerExt.EventLogSourceCreated"]==true)
					{
						if (savedState[StateUniqueKey+"EventLogInstallerExt.EventLogSourceCreatedName"] is string)
						{
							string EventLogSourceName=(string) savedState[StateUniqueKey+"EventLogInstallerExt.EventLogSourceCreatedName"];
							Context.LogMessage(string.Format("EventLogInstallerExt: EventSource "+EventLogSourceName+" wurde beim Installieren erzeugt und es wird daher versucht sie zu entfernen."));
							if (EventLog.SourceExists(EventLogSourceName)==true)
							{
								try
								{
									System.Diagnostics.EventLog.DeleteEventSource(EventLogSourceName);
									Context.LogMessage(string.Format("EventLogInstallerExt: Die EventSource "+EventLogSourceName+" wurde entfernt."));
								}
								catch(Exception exp)
								{
									Context.LogMessage(string.Format("EventLogInstallerExt: Die EventSource "+EventLogSourceName+" konnte aufgrund folgendes Umstandes nicht entfernt werden:\r\n"+new ExceptionInfo(exp).ToString()));
								}
							}
							else
							{
								Context.LogMessage(string.Format("EventLogInstallerExt: Obwohl die EventSource "+EventLogSourceName+" beim Installieren anscheinend erzeugt wurde, ist sie jetzt nicht da und kann daher nicht entfernt werden."));
							}
						}
						else
						{
							Context.LogMessage(string.Format("EventLogInstallerExt: Die EventSource wurde beim Installieren nicht erzeugt und wird daher jetzt nicht entfernt."));
						}
					}
					else
					{
						Context.LogMessage(string.Format("EventLogInstallerExt: Die EventSource wurde beim Installieren nicht erzeugt und wird daher jetzt nicht entfernt."));
					}
				}
				else
				{
					Context.LogMessage(string.Format("EventLogInstallerExt: Die EventSource wurde beim Installieren nicht erzeugt und wird daher jetzt nicht entfernt."));
				}
			}
			else
			{
				Context.LogMessage(string.Format("EventLogInstallerExt: Die EventSource wurde beim Installieren nicht erzeugt und wird daher jetzt nicht entfernt."));
			}
		}

	}
}
