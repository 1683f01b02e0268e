using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.IO
{
	/// <summary>
	/// Checkt Aktivitäten in einem oder mehreren Verzeichnissen, inkl. Unterverzeichnisse, rekursiv (mit einem configurierbaren Pattern) aus.
	/// </summary>
	public class DirectoriesWatcher: MarshalByRefWithLifetimeManagement
	{
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("WatchedDirectoryHolder");
		#region Private Felder

		/// <summary>
		/// _enabled is read by the fire thread without the lock; the loop ends once StopWatching
		/// clears it.
		/// </summary>
		private bool _enabled;
		private ManualResetEvent _mevSomethingHasHappened;
		private EngineThread _fireThread;

		//Datei-Events nach TimeStamp zum Verarbeiten designated sortiert zu halten.
		private HashtableEx<DateTime,FileSystemEventArgs> _htexFilesSystemEventArgsByTimeStamp = new HashtableEx<DateTime,FileSystemEventArgs>();//TimeStamp -> FileSystemEventsArgs
		//Für ein bestimmtes Datei-Event das zugehörige Holder-Objekt (für Datei-Event-Routing)
		private HashtableEx<FileSystemEventArgs,WatchedDirectoryHolder> _htexHolderByFileSystemEventArgs = new HashtableEx<FileSystemEventArgs,WatchedDirectoryHolder>();// FileSystemEventsArgs -> Holder
		/// <summary>
		/// Holder to null. This set only records which holders have this watcher's handlers
		/// attached.
		/// </summary>
		private HashtableEx<WatchedDirectoryHolder,object> _htexLinkedHolders = new HashtableEx<WatchedDirectoryHolder,object>();//Holder -> 0, für kontrolliertes Verlinken, notwendig um manuelles Ent-/Verlinken zu implementieren
		private WatchedDirectoryCollection _watchedDirectories = new WatchedDirectoryCollection();
		/// <summary>
		/// Holder-Klasse als Client für konfigurierte Directories, aus denen Änderungen verarbeitet werden sollen.
		/// </summary>
		private Hashtable _htHolderByWatchedDirs = new Hashtable();//WatchedDirectory -> Holder
		/// <summary>
		/// Default 1 Sekunde.
		/// </summary>
		private TimeSpan _delay = TimeSpan.FromMilliseconds(1000);
		/// <summary>
		/// Zum Syncronisieren des Zugriff von unterschiedlichen Threads auf interne Strukturen des Watchers.
		/// </summary>
		private object _syncRoot = new object();

		#endregion

		#region Construction/Destruction...

		/// <summary>
		/// Hookt die Events und Initialisiert die Instanz
		/// </summary>
		public DirectoriesWatcher()
		{
			_watchedDirectories.WatchedDirectoryAdded += new WatchedDirectoryEventHandler(_watchedDirectories_WatchedDirectoryAdded);
			_watchedDirectories.WatchedDirectoryRemoved += new WatchedDirectoryEventHandler(_watchedDirectories_WatchedDirectoryRemoved);
		}

		/// <summary>
		/// Diese Stelle wird im Lebenszyklus einer Instanz garantiert/genau einmal aufgerufen, sofern Sie keine 
		/// Ausnahme wirft
		/// Die Implementierung ist erbend zu überschreiben, NICHT die Ereignis-Verarbeitung!!!
		/// </summary>
		/// <param name="yInDispose">Wird die Instanz-Methode via Dispose() verarbeitet. </param>
		protected override void Dispose( bool yInDispose )
		{
			// Aufruf im Vorgänger
			base.Dispose (yInDispose);
			StopWatching();
			// Holders are unhooked from a copy of the keys, because EntlinkeHolder removes entries
			// from the same table.
			if(_htexLinkedHolders != null) 
			{
				foreach(WatchedDirectoryHolder wdholder in _htexLinkedHolders.KeysToArray())
				{
					EntlinkeHolder(wdholder);
					wdholder.Dispose();
				}
			}
			_htexLinkedHolders = null;
			if(_watchedDirectories != null)
			{
				try
				{
					_watchedDirectories.WatchedDirectoryAdded -= new WatchedDirectoryEventHandler(_watchedDirectories_WatchedDirectoryAdded);
					_watchedDirectories.WatchedDirectoryRemoved -= new WatchedDirectoryEventHandler(_watchedDirectories_WatchedDirectoryRemoved);
				} 
				catch {}
			}
			_watchedDirectories = null;
			_htexHolderByFileSystemEventArgs.Clear();
			_htHolderByWatchedDirs.Clear();
			if(_events != null) _events.Dispose();
			_events = null;
		}

		#endregion

		#region Events...

		private object _eventKeyFileEventOccured = new object();
		/// <summary>
		/// Tritt beim Auftreten einer Datei-Systemveränderung der FileEventArgs.FileSystemEventArgs ein.
		/// </summary>
		public event WatchedDirectoryFileEventHandler FileEventOccured
		{
			add { Events.AddHandler(_eventKeyFileEventOccured, value); }
			remove 
			{ 
				// After Dispose, _events is null; the check keeps a late unsubscribe from making a
				// new list through the Events getter.
				if(_events != null) Events.RemoveHandler(_eventKeyFileEventOccured, value); 
			}
		}
		protected bool IsHookedFileEventOccured()
		{
			return Events[_eventKeyFileEventOccured] != null;
		}
		private void RaiseFileEventOccured(object ySender, WatchedDirectoryFileEventArgs yArgs)
		{
			WatchedDirectoryFileEventHandler aEvent = Events[_eventKeyFileEventOccured] as WatchedDirectoryFileEventHandler;
			if (aEvent != null) aEvent(ySender,yArgs);//inkl. Hook-Test
		}

		private object _eventKeyDirectoryWatcherRestarted = new object();
		/// <summary>
		/// Wird der Watcher von alleine restarted, tritt dieses Event ein
		/// </summary>
		public event WatchedDirectoryEventHandler DirectoryWatcherRestarted
		{
			add { Events.AddHandler(_eventKeyDirectoryWatcherRestarted, value); }
			remove
			{
				if(_events != null) Events.RemoveHandler(_eventKeyDirectoryWatcherRestarted, value);
			}
		}
		protected bool IsHookedDirectoryWatcherRestarted() 
		{
			return Events[_eventKeyDirectoryWatcherRestarted] != null;
		}
		/// <summary>
		/// Wird das Event DirectoryWatcherRestarted ausgelöst, wird diese Instanz-Methode im Vorgänger aufgerufen
		/// </summary>
		/// <param name="ySender"></param>
		/// <param name="yArgs"></param>
		protected virtual void OnDirectoryWatcherRestarted(object ySender, WatchedDirectoryEventArgs yArgs)
		{
			WatchedDirectoryEventHandler aEvent = Events[_eventKeyDirectoryWatcherRestarted] as WatchedDirectoryEventHandler;
			if (aEvent != null) aEvent(ySender,yArgs);//inkl. Hook-Test
		}

		private EventHandlerList _events = new EventHandlerList();
		private EventHandlerList Events
		{
			get
			{
				// Made again on demand, so add and raise still work after Dispose has set the
				// field to null.
				if (_events == null) _events = new EventHandlerList();
				return _events;
			}
		}
		#endregion
		
		#region Properties...

		private Guid _id = Guid.NewGuid();
		/// <summary>
		/// Eine Guid, die die Instanz identifiziert
		/// </summary>
		public Guid ID
		{
			get{ return _id; }
		}

		/// <summary>
		/// Liste aller Verzeichnisse, deren Änderungen ausgewertet werden.
		/// </summary>
		public WatchedDirectoryCollection WatchedDirectories
		{
			get	{ return _watchedDirectories; }
		}

		/// <summary>
		/// Gibt an oder stellt ein, ob die Instanz Änderungen serviciert (enabled).
		/// </summary>
		public bool Enabled 
		{
			get { lock(_syncRoot) return _enabled; }
			set 
			{
				lock(_syncRoot)
				{
					if (_enabled != value) 
					{
						// The start and stop methods take _syncRoot again; this works because
						// Monitor locks are reentrant on the same thread.
						if (value == true) StartWatching(); 
						else StopWatching();
					}
				}
			}
		}

		public object SyncRoot
		{
			get { return _syncRoot; }
		}

		/// <summary>
		/// Zeit, die eine Änderung aufgeschoben werden kann, bis diese gefeuert wird.
		/// Wird eine Änderung innerhalb einer Datei während dieser Zeit nochmals verändert, wird
		/// diese Änderung einfach verworfen und nicht gefeuert.
		/// </summary>
		public TimeSpan Delay
		{
			get { return _delay; }
			set	{ _delay = value; }
		}
		#endregion

		#region Public-Methoden

		/// <summary>
		/// Startet (aktiviert) das Auswerten der FileSystemEvents in allen Verzeichnissen
		/// </summary>
		public void StartWatching()
		{
			lock(_syncRoot)
			{
				// A second start is ignored, so only one fire thread runs per instance.
				if (_enabled) return;
				//Holden und enablen
				foreach(WatchedDirectoryHolder dirHolder in _htHolderByWatchedDirs.Values)
				{
					dirHolder.StartWatcher();
				}
				_enabled = true;
				//Fire-Thread launchen
				_mevSomethingHasHappened = new ManualResetEvent(false);
				ThreadStart tsFireEvents = new ThreadStart(WorkerThreadFireEvents);
				_fireThread = new EngineThread(tsFireEvents);
				// The name carries this instance's Guid, so several watchers get distinct thread
				// names.
				_fireThread.Name = @"DirectoriesWatcherFireThread_" + _id.ToString("N");//muss eindeutig sein!
				_fireThread.IsBackground = true;
				_fireThread.Start();
			}
		}

		/// <summary>
		/// Beendet das (passive) Warten auf Dateiereignisse in allen Verzeichnissen, Erneuter Aufruf von StartWatching() ist möglich.
		/// </summary>
		public void StopWatching()
		{
			lock(_syncRoot)
			{
				if (!_enabled) return;

				//Hold ausschalten...
				foreach(WatchedDirectoryHolder dirHolder in _htHolderByWatchedDirs.Values)
				{
					dirHolder.CloseWatcher();
				}
				_enabled = false;
				//FireThread stophen
				_mevSomethingHasHappened.Set();
				if (_fireThread != null && !_fireThread.Join(1000))
				{
					if (_fireThread != null) _fireThread.Abort();
					_fireThread = null;
				}
				// The fire thread may still use the event after an abort; closing it here only
				// after the join or abort keeps it valid while the thread runs.
				_mevSomethingHasHappened.Close();
				_mevSomethingHasHappened = null;
			}
		}
		/// <summary>
		/// Beendet das (passive) Warten auf Dateiereignisse.
		/// </summary>
		public void Close()
		{
			StopWatching();
		}
		/// <summary>
		/// Wird ein Ereignis fertig verarbeitet (gefeuert), wird dieser Hook aufgerufen.
		/// </summary>
		/// <param name="yArgs">FileEventArgs zum Ereignis.</param>
		protected virtual void OnFileEventOccured(WatchedDirectoryFileEventArgs yArgs)
		{
			DebugLogI.WriteLine(_logChannel,"OnFileEventOccured: WDir={0}, {1}: {2}", yArgs.WDir.FullPath, yArgs.FileSystemEventArgs.ChangeType.ToString(), yArgs.FileSystemEventArgs.FullPath);
			RaiseFileEventOccured(this, yArgs);
		}

		#endregion

		#region Private-Methoden

		private void VerlinkeHolder(WatchedDirectoryHolder yWH)
		{
			lock(_syncRoot)
			{
				if (!_htexLinkedHolders.ContainsKey(yWH)) 
				{
					// Only the key matters; the table records which holders carry this watcher's
					// handlers, so linking twice never subscribes twice.
					_htexLinkedHolders[yWH] = null;//dummy
					yWH.FileEvent += new FileSystemEventHandler(yWH_FileEvent);
					yWH.WatcherRestarted += new EventHandler(yWH_WatcherRestarted);
				}
			}
		}
		private void EntlinkeHolder(WatchedDirectoryHolder yWH)
		{
			lock(_syncRoot)
			{
				if (_htexLinkedHolders.ContainsKey(yWH))
				{
					_htexLinkedHolders.Remove(yWH);
					yWH.FileEvent -= new FileSystemEventHandler(yWH_FileEvent);
					yWH.WatcherRestarted -= new EventHandler(yWH_WatcherRestarted);
				}
			}
		}

		/// <summary>
		/// Hängt die übergebenen Event-Argument zum Auswerten in die Warteschlange
		/// </summary>
		/// <param name="yHolder">Holder-Objekt zum Verwalten von NT-Directories</param>
		/// <param name="yArgs">Ereignis-Informationen eines FileSystemEvents</param>
		private void QueueFileEvent(WatchedDirectoryHolder yHolder, FileSystemEventArgs yArgs) 
		{
			//Zeitstempel ist nicht unbedingt eindeutig → Drift in die Zukunft
			DateTime aTimeStamp = DateTime.Now.Add(_delay);
			lock(_syncRoot)
			{
				// Timestamps are the queue keys, so two events landing on the same instant would
				// overwrite each other; each collision pushes the key 6 ms later until it is free.
				// A burst of events can therefore fire slightly later than Delay.
				while (_htexFilesSystemEventArgsByTimeStamp.ContainsKey(aTimeStamp))
				{
					aTimeStamp = aTimeStamp.AddMilliseconds(6);
				}
				_htexFilesSystemEventArgsByTimeStamp[aTimeStamp] = yArgs;
				_htexHolderByFileSystemEventArgs[yArgs] = yHolder;
				// The event is null while watching is stopped; queued entries then wait until the next
				// start.
				if(_mevSomethingHasHappened!= null) _mevSomethingHasHappened.Set();
			}
		}

		/// <summary>
		/// Generiert eine Liste aller aktuellen FileSystemEvents, die ausgewertet (gefeuert) werden können
		/// </summary>
		/// <param name="yTimeToWait">Zeit, die bis zum nächsten auszuwertenden Event noch gewartet werden muss (TimeSpan.Zero, falls keines ansteht)</param>
		/// <returns>Liste aller aktuellen FileEventArgs zum relevanten AUswerten (zum Feuren)</returns>
		private WatchedDirectoryFileEventArgs[] PopFSEventsToFire(out TimeSpan yTimeToWait)
		{
			lock(_syncRoot)
			{
				yTimeToWait = TimeSpan.Zero;
				//Pfade, zu denen noch nicht fällige Events anstehen
				System.Collections.Hashtable htablePathAlerted = new System.Collections.Hashtable();
				//Für die zu feuernden FEs das assoziierte TimeStamp
				HashtableEx<FileSystemEventArgs,DateTime> htexTimeStampByFileSystemEventArgs = new HashtableEx<FileSystemEventArgs, DateTime>();
				//FEs, die verarbeitet werden sollen.
				ArrayList alFileEventArgsToFire = new ArrayList();
				DateTime dTimeStampNow = DateTime.Now;
				DateTime dTimeStampNext = DateTime.MaxValue;
				// An event is due once its timestamp lies before now. A path that still has any
				// pending event is marked in htablePathAlerted, and its due events stay queued, so
				// one file keeps being held back while it keeps changing.
				foreach(DateTime dTimeStamp in _htexFilesSystemEventArgsByTimeStamp.Keys)
				{
					//die Zeiten der FileEventArgs
					FileSystemEventArgs aFSEventArgs = _htexFilesSystemEventArgsByTimeStamp[dTimeStamp];
					//Mappingkeys bilden
					string mappingKey = WatchedDirectoryCollection.UnifyFullPath(aFSEventArgs.FullPath);
					//Timestamp < dTimeStampNext und alles kleiner als dTimeStampNow
					if (dTimeStamp < dTimeStampNext || dTimeStamp<dTimeStampNow) {
						// Due events are only taken when their path was not yet marked as pending.
						// The hashtable has no order, so a path may be marked after its due event
						// was already taken; the second loop filters such paths again.
						if (dTimeStamp<dTimeStampNow) 
						{//...nur die fälligen FEs übernehmen
							if (!htablePathAlerted.ContainsKey(mappingKey)) 
							{
								alFileEventArgsToFire.Add(aFSEventArgs);
								//das assoziieret Zeitdatum zwischensichern
								htexTimeStampByFileSystemEventArgs[aFSEventArgs] = dTimeStamp;
							}
						} 								
						else
						{// den nächsten auszuwertenden Zeitstempel errechnen
							// dTimeStampNext ends as the earliest pending timestamp, or MaxValue
							// when nothing is pending, in which case yTimeToWait stays zero.
							if (dTimeStamp<dTimeStampNext) dTimeStampNext = dTimeStamp;
							//Pfad als noch ausstehend markieren
							htablePathAlerted[mappingKey] = null;
						}
					}
				}
				//TimeSpan zum Warten bis zur nächsten Auswertung, nur falls noch ein Event aussteht
				if (dTimeStampNext < DateTime.MaxValue)
					yTimeToWait = dTimeStampNext.Subtract(dTimeStampNow);
				//Hashtable für die alle FSEventArgs auf dessen FullPath, zu der jeweils **alle eingetretenen ChangeTypen(Created, Changed, Deleted...)** zusammengefasst werden
				HashtableEx<string, System.IO.WatcherChangeTypes> htablePathsWithChangeTypes = new HashtableEx<string, System.IO.WatcherChangeTypes>();
				//Hashtable zum Mappen des vereinheitlichten Pfades auf den originalen Pfad
				HashtableEx<string, string> htableRootedPaths = new HashtableEx<string, string>();
				//Hashtable zum Mappen des "RootedPaths" zu entsprechendem Holder-Objekt
				HashtableEx<string, WatchedDirectoryHolder> htHolderByRootedPath = new HashtableEx<string, WatchedDirectoryHolder>();
				// All due events of one path merge into one result whose ChangeType is the bitwise
				// OR of their types. For example, Created then Changed on one file within Delay
				// gives one event with Created | Changed. The last event seen for the path picks
				// the holder and the spelling of the path.
				for(int i=0;i<alFileEventArgsToFire.Count;i++)
				{
					FileSystemEventArgs aFSArgs = (FileSystemEventArgs)alFileEventArgsToFire[i];
					string mappingKey = WatchedDirectoryCollection.UnifyFullPath(aFSArgs.FullPath);
					// The unified key is upper case, so the original FullPath is kept here to
					// build the outgoing event with the path as it was reported.
					htableRootedPaths[mappingKey] = aFSArgs.FullPath;
					//nur Pfade, zu denen keine noch nicht fälligen Events anstehen
					if (!htablePathAlerted.ContainsKey(mappingKey)) 
					{
						if (!htablePathsWithChangeTypes.ContainsKey(mappingKey)) 
							htablePathsWithChangeTypes[mappingKey] = aFSArgs.ChangeType;
						else 
							htablePathsWithChangeTypes[mappingKey] = htablePathsWithChangeTypes[mappingKey, default(WatcherChangeTypes)] | aFSArgs.ChangeType;
						// Each merged event leaves both queue maps here. Events of a path that is
						// still pending stay queued for a later pass.
						htHolderByRootedPath[mappingKey] = _htexHolderByFileSystemEventArgs[aFSArgs];
						DateTime dTimeStamp = htexTimeStampByFileSystemEventArgs[aFSArgs, DateTime.MinValue];
						//1. Aus Liste der Files, die zu Verarbeiten sind entfernen
						_htexFilesSystemEventArgsByTimeStamp.Remove(dTimeStamp);
						//.. und aus Verlinkung zu den Holder-Objekten entkoppeln
						_htexHolderByFileSystemEventArgs.Remove(aFSArgs);
					}
				}
				//2. Rücklieferungs-Liste aufbauen...
				List<WatchedDirectoryFileEventArgs> alFireEvents = new List<WatchedDirectoryFileEventArgs>();
				//alle zurückzugebenden FileEventArguments kreieren
				foreach(string mapKey in htablePathsWithChangeTypes.Keys)
				{
					string fullPath = htableRootedPaths[mapKey];
					string fileName = System.IO.Path.GetFileName(fullPath);
					string dirName = System.IO.Path.GetDirectoryName(fullPath);
					System.IO.WatcherChangeTypes changeType = htablePathsWithChangeTypes[mapKey];
					WatchedDirectoryHolder wdHolder = htHolderByRootedPath[mapKey];
					WatchedDirectory wDir = wdHolder.WDir;
					if (wDir == null) continue;
					// A RenamedEventArgs is rebuilt as a plain FileSystemEventArgs, so listeners
					// never see the old name of a renamed file.
					FileSystemEventArgs fsArgs = new FileSystemEventArgs(changeType, dirName, fileName);
					//Kreiere die EventArgs
					WatchedDirectoryFileEventArgs eventargs = new WatchedDirectoryFileEventArgs(wDir, fsArgs);
					alFireEvents.Add(eventargs);
				}
				return alFireEvents.ToArray(); // Ergebnis zurückliefern
			}
		}

		/// <summary>
		/// Feuert die FileEventArgs, solange der Watcher aktiv ist.
		/// </summary>
		private void WorkerThreadFireEvents()
		{
			try 
			{
				while(_enabled)
				{
					//Auswertbare FEs ermitteln und feuern
					TimeSpan delay = TimeSpan.Zero;
					try
					{
						WatchedDirectoryFileEventArgs[] fireEvents = PopFSEventsToFire(out delay);
						if (fireEvents.Length>0) 
						{
							//alle Feuern
							foreach(WatchedDirectoryFileEventArgs yArgs in fireEvents)
								OnFileEventOccured(yArgs);
						}
					}
					catch(Exception exc)
					{
						DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(exc));
					}
					//Wartezeit bis zum nächsten Durchlauf, höchstens 2 Sekunden
					if (delay==TimeSpan.Zero || delay > TimeSpan.FromSeconds(2)) 
					{
						delay = TimeSpan.FromSeconds(2);
					}
					// QueueFileEvent sets this event, so a new change wakes the thread early and
					// the wait is recomputed. Reset after waking lets the next wait block again.
					_mevSomethingHasHappened.WaitOne(delay, true);
					_mevSomethingHasHappened.Reset();
				}
			}
			catch(ThreadAbortException)
			{
			}
			catch(Exception) 
			{
			}
			finally 
			{
				// When the thread ends on its own, the field is cleared, so StopWatching does not
				// join or abort a thread that has already ended.
				_fireThread = null;
			}
		}
		#endregion

		#region Private-Eventhandling zum Directories-Array

		private void _watchedDirectories_WatchedDirectoryAdded(object sender, WatchedDirectoryEventArgs yArgs)
		{
			// A directory that already has a holder is skipped, so adding the same object twice
			// never makes a second FileSystemWatcher.
			if (!_htHolderByWatchedDirs.ContainsKey(yArgs.WDir))
			{
				//ein neues Entity anlegen, verlinken, ggf Watcher verarbeiten lassen
				WatchedDirectoryHolder aHolder = new WatchedDirectoryHolder(yArgs.WDir, this);
				_htHolderByWatchedDirs[yArgs.WDir] = aHolder;
				VerlinkeHolder(aHolder);
				// When the watcher is stopped, the holder is only made; StartWatching starts it
				// later.
				if (_enabled) aHolder.StartWatcher();
			}
		}

		private void _watchedDirectories_WatchedDirectoryRemoved(object sender, WatchedDirectoryEventArgs yArgs)
		{
			//Das entsprechende Watched-Directory-Held-Objekt finden
			WatchedDirectoryHolder aHolder = _htHolderByWatchedDirs[yArgs.WDir] as WatchedDirectoryHolder;
			if (aHolder != null) 
			{
				// The holder's watcher is stopped and unhooked before disposal, so no more events
				// reach the queue for this directory. Events already queued for it are dropped.
				aHolder.CloseWatcher();
				EntlinkeHolder(aHolder);
				aHolder.Dispose();
				_htHolderByWatchedDirs.Remove(yArgs.WDir);
			}
		}

		#endregion

		#region Private-Eventhandling zum FileWartcherHolder-Array

		/// <summary>
		/// Auf die Datei-Events der Verzeichnisse horchen und FSEArgs in die Queue contenten
		/// </summary>
		private void yWH_FileEvent(object sender, FileSystemEventArgs e)
		{
			QueueFileEvent(sender as WatchedDirectoryHolder, e);
		}
		/// <summary>
		/// Der Watcher eines Holders wurde neu gestartet, das Event DirectoryWatcherRestarted auslösen.
		/// </summary>
		/// <param name="sender">Objekt, das das Event fired.</param>
		/// <param name="e">Event-Parameter, nichts.</param>
		private void yWH_WatcherRestarted(object sender, EventArgs e)
		{
			// The directory is read from the sender, so only holders may raise this event.
			WatchedDirectory wd = (sender as WatchedDirectoryHolder).WDir;
			WatchedDirectoryEventArgs args = new WatchedDirectoryEventArgs(wd);
			OnDirectoryWatcherRestarted(this, args);
		}

	
		#endregion

		/// <summary>
		/// Die Klasse zum Registrieren der einzelnen WatchedDirectories, aus denen das Längerer Dienst bekommt, wenn sich Dateien verändern
		/// </summary>
		private class WatchedDirectoryHolder: MarshalByRefWithLifetimeManagement
		{
			private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("WatchedDirectoryHolder");
			#region Construction/Destruction...

			public WatchedDirectoryHolder(WatchedDirectory yWDir, DirectoriesWatcher yParent)
			{
				_parent = yParent;
				_wDir = yWDir;
				_wDir.PropertyChanged += new PropertyChangedEventHandler(_wDir_PropertyChanged);
			}
			/// <summary>
			/// Diese Stelle wird im Lebenszyklus einer Instanz garantiert/genau einmal aufgerufen, sofern Sie keine 
			/// Ausnahme wirft
			/// Die Implementierung ist erbend zu überschreiben, NICHT die Ereignis-Verarbeitung!!!
			/// </summary>
			/// <param name="yInDispose">Wird die Instanz-Methode via Dispose() verarbeitet. </param>
			protected override void Dispose( bool yInDispose )
			{
				// Aufruf im Vorgänger
				base.Dispose (yInDispose);
				CloseWatcher();
				try 
				{
					if (_wDir != null)
						_wDir.PropertyChanged -= new PropertyChangedEventHandler(_wDir_PropertyChanged);
				}
				catch
				{
				}
				_wDir = null;
				if (_events != null) _events.Dispose();
				_events = null;
			}

			#endregion

			#region Events...

			private object _eventKeyWatcherRestarted = new object();
			/// <summary>
			/// Watcher auf diesem Verzeichnis wird Restarted, da ein Fehler auftrat oder er neuinitialisiert werden musste.
			/// </summary>
			public event EventHandler WatcherRestarted
			{
				add { Events.AddHandler(_eventKeyWatcherRestarted, value); }
				remove { if (_events != null) Events.RemoveHandler(_eventKeyWatcherRestarted, value); }
			}
			protected bool IsHookedWatcherRestarted()
			{
				return Events[_eventKeyWatcherRestarted] != null;
			}
			protected virtual void OnWatcherRestarted()
			{
				EventHandler aEvent = Events[_eventKeyWatcherRestarted] as EventHandler;
				if (aEvent != null) aEvent(this, EventArgs.Empty);				
			}

			private object _eventKeyFileEvent = new object();
			/// <summary>
			/// FileSystemEvent wird bei einer Änderung am entsprechenden WatchedDirectory gefeuert.
			/// </summary>
			public event FileSystemEventHandler FileEvent
			{
				add { Events.AddHandler(_eventKeyFileEvent, value); }
				remove
				{
					if (_events != null) Events.RemoveHandler(_eventKeyFileEvent, value);
				}
			}
			protected bool IsHookedFileEvent()
			{
				return Events[_eventKeyFileEvent] != null;
			}
			private void RaiseFileEvent(object ySender, System.IO.FileSystemEventArgs yArgs)
			{
				FileSystemEventHandler aEvent = Events[_eventKeyFileEvent] as FileSystemEventHandler;
				if (aEvent != null) aEvent(ySender,yArgs);
				//inkl. Hook-Test
			}

			private EventHandlerList Events
			{
				get
				{
					if (_events == null) _events = new EventHandlerList();
					return _events;
				}
			}
			#endregion

			#region Properties...
			private object _syncRoot = new object();
			private EventHandlerList _events = new EventHandlerList();
			private FileSystemWatcher _fsWatcher = null;
			private DirectoriesWatcher _parent;

			private WatchedDirectory _wDir;
			
			/// <summary>
			/// Referenz auf das Verzeichnis-Element in der Liste der zu verarbeitenden Verzeichnisse des DirectoriesWatchers
			/// </summary>
			public WatchedDirectory WDir
			{
				get { return _wDir; } 
			}
			#endregion

			#region Public-Methoden...

			/// <summary>
			/// Initialisiert den Watcher neu, falls das Verzeichnis nicht existiert, wird es angelegt.
			/// </summary>
			private bool ReInitializeWatcher()
			{
				bool result = false;
				try
				{
					// The holder keeps its own lock, separate from the parent's, so restarts in
					// one directory do not block the whole watcher.
					lock(_syncRoot)
					{
						if (_fsWatcher == null) 
						{
							_fsWatcher = new FileSystemWatcher();
							_fsWatcher.IncludeSubdirectories = true;
							_fsWatcher.Changed+=new FileSystemEventHandler(_fsWatcher_Changed);
							_fsWatcher.Created+=new FileSystemEventHandler(_fsWatcher_Created);
							_fsWatcher.Renamed+=new RenamedEventHandler(_fsWatcher_Renamed);
							_fsWatcher.Deleted+=new FileSystemEventHandler(_fsWatcher_Deleted);
							_fsWatcher.Error+=new ErrorEventHandler(_fsWatcher_Error);
						}
						// Path and filter can only change while the watcher is not raising events,
						// so the current state is saved and brought back after the change.
						bool enabled = _fsWatcher.EnableRaisingEvents;
						if (_fsWatcher.Path != _wDir.FullPath || _fsWatcher.Filter != _wDir.Filter)
						{
							_fsWatcher.EnableRaisingEvents = false;
							// The directory is created first, because setting Path to a folder
							// that does not exist throws.
							DirectoryHelper.EnsureDirectoryExists(_wDir.FullPath);
							_fsWatcher.Path = _wDir.FullPath;
							_fsWatcher.Filter = _wDir.Filter;
						}
						_fsWatcher.EnableRaisingEvents = enabled;
					}
					result = true;
				}
				catch (Exception e)
				{
					// Errors are only logged; the method reports failure through its return value.
					DebugLogE.WriteLine(_logChannel, "Fehler bei neuerlichen Initialisieren des Watchers:\r\n{0}",new ExceptionInfo(e));
				}
				return result;

			}
			/// <summary>
			/// Startet den Watcher, falls das Verzeichnis nicht existiert, wird es angelegt.
			/// </summary>
			public void StartWatcher()
			{
				try
				{
					lock(_syncRoot)
					{
						// Only a missing or paused watcher is set up again; calling this while it
						// runs does nothing.
						if (_fsWatcher==null || !_fsWatcher.EnableRaisingEvents) 
						{
							ReInitializeWatcher();
							// If ReInitializeWatcher failed before creating the watcher, this line
							// throws; the catch below only logs it.
							_fsWatcher.EnableRaisingEvents = true;
						}
					}
				}
				catch(Exception exc)
				{
					DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}",new ExceptionInfo(exc));
				}
			}
			/// <summary>
			/// Killt den Watcher
			/// </summary>
			public void CloseWatcher()
			{
				lock(_syncRoot)
				{
					//beenden + auflösen
					if(_fsWatcher!= null)
					{
						// Events are turned off before the handlers are removed and the watcher is
						// disposed, so a late callback does not reach this holder once it is
						// closed.
						_fsWatcher.EnableRaisingEvents = false;
						_fsWatcher.Changed -= new FileSystemEventHandler(_fsWatcher_Changed);
						_fsWatcher.Created -= new FileSystemEventHandler(_fsWatcher_Created);
						_fsWatcher.Renamed -= new RenamedEventHandler(_fsWatcher_Renamed);
						_fsWatcher.Deleted -= new FileSystemEventHandler(_fsWatcher_Deleted);
						_fsWatcher.Error -= new ErrorEventHandler(_fsWatcher_Error);
						_fsWatcher.Dispose();
						_fsWatcher = null;
					}
				}
			}

			#endregion

			#region Private-Methoden...
			/// <summary>
			/// Eine Datei wurde verändert.
			/// </summary>
			/// <param name="yArgs"></param>
			private void OnFileEvent(FileSystemEventArgs yArgs)
			{
				RaiseFileEvent(this,yArgs);
			}
			#endregion

			#region Private-Eventhandling zu eigenem WatchedDirectory

			/// <summary>
			/// A change to path or filter of the directory rebuilds the watcher in place and keeps
			/// its running state.
			/// </summary>
			private void _wDir_PropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				//Neuinitialisieren des Watchers, Eigenschaft des Directories haben sich verändert.
				ReInitializeWatcher();
			}
			#endregion

			#region Private-Eventhandling zur WatchedDirectory

			private void _fsWatcher_Changed(object sender, System.IO.FileSystemEventArgs e)
			{
				DebugLogI.WriteLine(_logChannel,"_fsWatcher_Changed: {0}: {1}",e.ChangeType.ToString(),e.FullPath);
				//auf FileEvents der Directories hören
				OnFileEvent(e); 
			}

			private void _fsWatcher_Created(object sender, System.IO.FileSystemEventArgs e)
			{
				DebugLogI.WriteLine(_logChannel,"_fsWatcher_Created: {0}: {1}",e.ChangeType.ToString(),e.FullPath);
				//auf FileEvents der Directories hören
				OnFileEvent(e); 
			}

			private void _fsWatcher_Renamed(object sender, System.IO.RenamedEventArgs e)
			{
				DebugLogI.WriteLine(_logChannel,"_fsWatcher_Renamed: {0}: {1}",e.ChangeType.ToString(),e.FullPath);
				//auf FileEvents der Directories hören
				OnFileEvent(e); 
			}

			private void _fsWatcher_Deleted(object sender, System.IO.FileSystemEventArgs e)
			{
				DebugLogI.WriteLine(_logChannel,"_fsWatcher_Deleted: {0}: {1}",e.ChangeType.ToString(),e.FullPath);
				//auf FileEvents der Directories hören
				OnFileEvent(e); 
			}

			private void _fsWatcher_Error(object sender, System.IO.ErrorEventArgs e)
			{
				try 
				{
					System.Exception exc = e.GetException();
					string strInfo = string.Empty;
					if (exc != null)
						strInfo = new ExceptionInfo(exc).ToString();
					DebugLogE.WriteLine(_logChannel,"_fsWatcher_Error: {0}",strInfo);
					//Watcher neustarten
					CloseWatcher();


					StartWatcher();
					//Event-Auslösen (Für Kommunikation mit dem GAL)
					OnWatcherRestarted();
				} 
				catch(Exception exc) 
				{					
					DebugLogE.WriteLine(_logChannel,"Fehler bei der Fehlerbehandlung:\r\n{0}",new ExceptionInfo(exc));
				}
			}

			#endregion
		}
	}

	/// <summary>
	/// Listenklasse, Liste aller Verzeichnisse, deren Änderungen ausgewertet werden. Custom hängt an den Einträgen der WatchedDirectory.
	/// Attribut-Daten der Strings anhängen...
	/// </summary>
	[Serializable]
	public class WatchedDirectoryCollection:System.Collections.CollectionBase
	{
		public WatchedDirectoryCollection():base()
		{
		}

		#region Events...

		/// <summary>
		/// Wird ein Watched-Directory hinzugefügt, ist dieses Eventhandling im DirectoriesWatcher angesprochen...
		/// </summary>
		public event WatchedDirectoryEventHandler WatchedDirectoryAdded;
		/// <summary>
		/// Wird ein Watched-Directory gelöscht, ist dieses Eventhandling im DirectoriesWatcher angesprochen...
		/// </summary>
		public event WatchedDirectoryEventHandler WatchedDirectoryRemoved;

		#endregion

		#region public Methoden
		/// <summary>
		/// Fügt ein WatchedDirectory hinzu.
		/// </summary>
		/// <param name="yWDir">Ein WatchedDirectory</param>
		public void Add(WatchedDirectory yWDir)
		{
			List.Add(yWDir);
		}
		/// <summary>
		/// Fügt ein Verzeichnis als WatchedDirectory hinzu
		/// </summary>
		/// <param name="yDirectory">Name eines Verzeichnisses als String</param>
		public void Add(string yDirectory)
		{
			WatchedDirectory wDir = new WatchedDirectory();
			wDir.FullPath = yDirectory;
			Add(wDir);
		}
		/// <summary>
		/// Löscht ein WatchedDirectory
		/// </summary>
		/// <param name="yWDir">Ein WatchedDirectory</param>
		public void Remove(WatchedDirectory yWDir)
		{
			WatchedDirectory o = this[yWDir.FullPath];
			if(o!=null)
				List.Remove(o);
		}
		/// <summary>
		/// Löscht ein Verzeichnis
		/// </summary>
		/// <param name="yFullPath">Vollständiger Name eines Verzeichnisses als String</param>
		public void Remove(string yFullPath)
		{
			WatchedDirectory o = this[yFullPath];
			if(o!=null)
				List.Remove(o);
		}

		/// <summary>
		/// Indiziererzugriff auf einen Verzeichnisnamen als WatchedDirectory
		/// </summary>
		public WatchedDirectory this[string yFullPath]
		{
			get{ return (_htDirectoriesByFullPath[UnifyFullPath(yFullPath)] as WatchedDirectory); }
		}

		#endregion
		#region Private Hilf-Methoden...
		/// <summary>
		/// Linkt ein WatchedDirectory für das PropertyChanged-Event
		/// </summary>
		/// <param name="yWDir"></param>
		private void VerlinkeDirectory(WatchedDirectory yWDir)
		{
			lock(List.SyncRoot)
			{
				if(!_htLinkedDirectories.ContainsKey(yWDir)){
					yWDir.PropertyChanged += new PropertyChangedEventHandler(yWDir_PropertyChanged);
					_htLinkedDirectories[yWDir] = null;
				}
			}
		}
		/// <summary>
		/// Entlinkt ein WatchedDirectory für das PropertyChanged-Event
		/// </summary>
		/// <param name="yWDir"></param>
		private void EntlinkeDirectory(WatchedDirectory yWDir)
		{
			lock(List.SyncRoot)
			{
				if (_htLinkedDirectories.ContainsKey(yWDir))
				{
					_htLinkedDirectories.Remove(yWDir);
					yWDir.PropertyChanged -= new PropertyChangedEventHandler(yWDir_PropertyChanged);
				}
			}
		}
		/// <summary>
		/// Löst das WatchedDirectoryAdded-Event aus
		/// </summary>
		/// <param name="yWDir"></param>
		protected virtual void OnWatchedDirectoryAdded(WatchedDirectory yWDir)
		{
			if(WatchedDirectoryAdded!=null)
				WatchedDirectoryAdded(this, new WatchedDirectoryEventArgs(yWDir));
		}
		/// <summary>
		/// Löst das WatchedDirectoryRemoved-Event aus
		/// </summary>
		/// <param name="yWDir"></param>
		protected virtual void OnWatchedDirectoryRemoved(WatchedDirectory yWDir)
		{
			if(WatchedDirectoryRemoved!=null)
				WatchedDirectoryRemoved(this, new WatchedDirectoryEventArgs(yWDir));
		}
		/// <summary>
		/// Cached ein Verzeichnis mit dessen Namen als Key
		/// </summary>
		/// <param name="yWDir"></param>
		private void RefreshCache(WatchedDirectory yWDir)
		{
			string aFullPath = UnifyFullPath(yWDir.FullPath);
			_htDirectoriesByFullPath[aFullPath] = yWDir;
			_htFullPathsByWDirectory[yWDir] = aFullPath;
		}

		#endregion

		#region Implementation of Collection Base Class
		/// <summary>
		/// Verarbeitet Hinzufügen eines WatchedDirectories zur Liste
		/// </summary>
		/// <param name="yValue"></param>
		private void HandleAdd(object yValue)
		{
			WatchedDirectory wDir= yValue as WatchedDirectory;
			if (wDir != null) 
			{
				//ein bereits vorhandenes Verzeichnis mit gleichem Pfad wird ersetzt
				string aFullPath = UnifyFullPath(wDir.FullPath);
				// A directory with the same unified path is replaced. Removing it also fires
				// WatchedDirectoryRemoved, so its holder is closed before the new one is made.
				if (_htDirectoriesByFullPath.ContainsKey(aFullPath)) Remove(wDir.FullPath);
				RefreshCache(wDir);
				VerlinkeDirectory(wDir);
				OnWatchedDirectoryAdded(wDir);
			}
		}
		/// <summary>
		/// Verarbeitet Entfernen eines WatchedDirectories
		/// </summary>
		/// <param name="yValue"></param>
		private void HandleRemove(object yValue)
		{
			WatchedDirectory wDir = yValue as WatchedDirectory;
			if (wDir!=null) 
			{
				string unifiedFullPath =UnifyFullPath(wDir.FullPath);
				WatchedDirectory wd = this[wDir.FullPath];
				if(wd!=null)
					_htDirectoriesByFullPath.Remove(unifiedFullPath);
				// wd may be null here when the path is no longer cached; Hashtable.ContainsKey
				// then throws ArgumentNullException.
				if(_htFullPathsByWDirectory.ContainsKey(wd))
					_htFullPathsByWDirectory.Remove(wd);
				EntlinkeDirectory(wDir);
				OnWatchedDirectoryRemoved(wDir);
			}
		}
		/// <summary>
		/// Verarbeitet das Event nach der Collection gelöscht worden ist
		/// </summary>
		protected override void OnClearComplete()
		{
			base.OnClearComplete ();
			_htDirectoriesByFullPath.Clear();
			_htFullPathsByWDirectory.Clear();
			//Entlinken aller im Speicher vorhandenen Objekte
			ArrayList list = new ArrayList(_htLinkedDirectories.Keys);
			foreach(WatchedDirectory wDir in list)
			{
				EntlinkeDirectory(wDir);
				OnWatchedDirectoryRemoved(wDir);
			}
		}
		/// <summary>
		/// Verarbeitet das Hinzufügen eines WatchedDirectories zur Liste
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete (index, value);
			HandleAdd(value);
		}
		/// <summary>
		/// Verarbeitet das Entfernen eines WatchedDirectories aus der Liste
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete (index, value);
			HandleRemove(value);
		}
		/// <summary>
		/// Verarbeitet Änderungen des WatchedDirectories
		/// </summary>
		/// <param name="index"></param>
		/// <param name="oldValue"></param>
		/// <param name="newValue"></param>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete (index, oldValue, newValue);
			// Replacing an entry is handled as a removal and then an add, so the watcher swaps the
			// holder.
			HandleRemove(oldValue);
			HandleAdd(newValue);
		}
		#endregion
		
		#region Event und EventHandling
		private System.Collections.Hashtable _htLinkedDirectories = new System.Collections.Hashtable();
		/// <summary>
		/// Ordnet den vereinheitlichten Verzeichnisnamen die WatchedDirectories zu.
		/// </summary>
		private System.Collections.Hashtable _htDirectoriesByFullPath = new System.Collections.Hashtable();
		private System.Collections.Hashtable _htFullPathsByWDirectory = new System.Collections.Hashtable();
		/// <summary>
		/// Passt den Cache an, wenn sich der Pfad eines WatchedDirectories ändert.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void yWDir_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			WatchedDirectory wDir = sender as WatchedDirectory;
			if (wDir != null) 
			{
				//Name eines WatchedDirectories
				string yFullPath = UnifyFullPath(wDir.FullPath);
				//Es sind Änderungen am registrierten Verzeichnis-Objekt...(Strukturen anpassen)!
				if (_htDirectoriesByFullPath[yFullPath] != wDir
					|| _htFullPathsByWDirectory[wDir] as string != yFullPath) 
				{
					//... DirictoriesByFullPath-Hash wird falsch, wenn sich der Directory-Name ändert!
					string origFullPath = _htFullPathsByWDirectory[wDir] as string;
					if (origFullPath != null) 
					{
						_htDirectoriesByFullPath.Remove(origFullPath);
						_htFullPathsByWDirectory.Remove(wDir);
						RefreshCache(wDir);	
					}
				}
			}
		}
		#endregion
		#region Hilfs-Methoden

		internal static string UnifyFullPath(string yFullPath)
		{
			// Keys are upper case with one kind of separator, so paths that differ only in case or
			// slash style map to one key. A relative path is made absolute against the current
			// directory.
			string path = yFullPath.ToUpper();

			path = path.Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar);
			if (!System.IO.Path.IsPathRooted(path)) {
				path = System.IO.Path.GetFullPath(path);
			}

			return path;
		}
		#endregion
	}

	/// <summary>
	/// Event-Argumente für das WatchedDirectory-EventHandling
	/// </summary>
	[Serializable]
	public class WatchedDirectoryEventArgs
	{
		private WatchedDirectory _wDir;

		public WatchedDirectoryEventArgs(WatchedDirectory yWDir)
		{
			_wDir = yWDir;
		}

		public WatchedDirectory WDir
		{
			get{ return _wDir; }
		}
	}

	/// <summary>
	/// Erweiterung des WatchedDirectoryEventArgs für das FileEvent
	/// </summary>
	[Serializable]
	public class WatchedDirectoryFileEventArgs:WatchedDirectoryEventArgs
	{
		private System.IO.FileSystemEventArgs _fsArgs;
		public WatchedDirectoryFileEventArgs(WatchedDirectory yWDir, System.IO.FileSystemEventArgs yFSArgs):base(yWDir)
		{
			_fsArgs = yFSArgs;
		}
		public System.IO.FileSystemEventArgs FileSystemEventArgs
		{
			get{ return _fsArgs; }
		}
	}
}
