using System;
using System.ComponentModel;
using System.Threading;
using System.Collections;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common
{
	/// <summary>
	/// Diese Klasse wird benutzt, um mehrere ausgehende Datenströme nacheinander korrekt
	/// an einen empfangenden Datenstrom zu verteilen, wenn dieser nur einer liefern kann,
	/// die ausgehenden jedoch parallel arbeiten.
	/// Dabei muss die Reihenfolge gewahrt sein und Daten dürfen nicht oder doppelt
	/// übertragen werden.
	/// Einer der Ausgehenden sollte ein Mittler sein, der zu neuen Daten benachrichtigt wird,
	/// done etc.
	/// Die Empfänger dürfen derweil nicht blockiert werden.
	/// </summary>
	[Serializable]
	public class ChannelSorter : MarshalByRefWithLifetimeManagement, IDisposable
	{
		#region Events

		/// <summary>
		/// Dieses Event wird versandt, wenn neue Daten für die Abholung bereitstehen.
		/// </summary>
		public event ChannelSorterDataSortedEventHandler SortedDataReady
		{
			add
			{
				this.Events.AddHandler( this._eventKeyDataSorted, value );
			}
			remove
			{
				this.Events.RemoveHandler( this._eventKeyDataSorted, value );
			}
		}

		protected bool IsHookedSortedDataReady()
		{
			return ( this.Events[ this._eventKeyDataSorted ] != null );
		}

		/// <summary>
		/// Dieses Event wird versandt, wenn neue Daten für die Abholung bereitstehen.
		/// </summary>
		private void RaiseSortedDataReady( object ySender, ChannelSorterDataSortedEventArgs yArgs )
		{
			ChannelSorterDataSortedEventHandler oEvents = this.Events[ this._eventKeyDataSorted ] as ChannelSorterDataSortedEventHandler;
			if( oEvents != null )
				oEvents( ySender, yArgs );
		}

		/// <summary>
		/// Dieses Event wird versandt, wenn neue Daten für die Abholung bereitstehen.
		/// </summary>
		protected virtual void OnSortedDataReady( ChannelSorterDataSortedEventArgs yArgs )
		{
			this.RaiseSortedDataReady( this, yArgs );
		}





		/// <summary>
		/// Dieses Event wird versandt, wenn entschieden werden muss, aus welchem Kanal der nächste Stream-Kanal
		/// erfolgen soll. Eigentlich sollte hier schon Sorted-Data bedient werden.
		/// 
		/// Eigentlich sollte dieses Event anders gelöst werden. Ein IENumberable verschiedener Werte wäre richtig.
		/// Direkt im Stream (am besten so, dass _ein_ Event einen kleinsten Wert ermittelt)
		/// 
		/// Zur Zeit wird das_ein_ Event für einen kleinsten Wert mehrfach aufgerufen. Schlecht.
		/// 
		/// </summary>
		public event ChannelSorterDetermineNextDataEventHandler DetermineNextData
		{
			add
			{
				this.Events.AddHandler( this._eventKeyDetermineNextData, value );
			}
			remove
			{
				this.Events.RemoveHandler( this._eventKeyDetermineNextData, value );
			}
		}

		protected bool IsHookedDetermineNextData()
		{
			return ( this.Events[ this._eventKeyDetermineNextData ] != null );
		}

		/// <summary>
		/// Dieses Event wird versandt, wenn entschieden werden muss, aus welchem Kanal der nächste Stream-Kanal
		/// erfolgen soll. Eigentlich sollte hier schon Sorted-Data bedient werden.
		/// </summary>
		private void RaiseDetermineNextData( object ySender, ChannelSorterDetermineNextDataEventArgs yArgs )
		{
			ChannelSorterDetermineNextDataEventHandler oEvents = this.Events[ this._eventKeyDetermineNextData ] as ChannelSorterDetermineNextDataEventHandler;
			if( oEvents != null )
				oEvents( ySender, yArgs );
		}

		/// <summary>
		/// Dieses Event wird versandt, wenn entschieden werden muss, aus welchem Kanal der nächste Stream-Kanal
		/// erfolgen soll. Eigentlich sollte hier schon Sorted-Data bedient werden.
		/// </summary>
		protected virtual void OnDetermineNextData( ChannelSorterDetermineNextDataEventArgs yArgs )
		{
			this.RaiseDetermineNextData( this, yArgs );
		}

		/// <summary>
		/// Die gehaltenen EventHandlers.
		/// </summary>
		protected EventHandlerList Events
		{
			get
			{
				return this._events;
			}
		}
		#endregion

		#region member
		// Objekt, welches kurz vorher (letztes Mal) abgeholt wurde:
		private IIDTaintedObject _lastTakenObject = null;

		/// <summary>
		/// Die gehaltenen EventHandlers:
		/// </summary>
		private EventHandlerList _events;

		/// <summary>
		/// Der eindeutige Schlüssel für das Senden des Events: ChannelSorterDetermineNextDataEventArgs
		/// </summary>
		private object _eventKeyDetermineNextData = new object();

		/// <summary>
		/// Der eindeutige Schlüssel für das Senden des Events: SorterDataSortedEventArgs
		/// </summary>
		private object _eventKeyDataSorted = new object();



		/// <summary>
		/// Hier sind die einzelnen Teilstücke der Daten einsortiert, die im richtigen Pseudo-Strom sind.
		/// </summary>
		private ArrayList _alSortedData = new ArrayList();

		/// <summary>
		/// Hier sind die Daten abgelegt und einsortiert, die noch nicht abgeholt wurden.
		/// </summary>
		private HashtableEx<object, ArrayList> _htexBufferedData = new HashtableEx<object, ArrayList>();

		/// <summary>
		/// Das von Monitor benutzte Objekt, um die Daten zu sichern.
		/// </summary>
		private object _lockObjectBufferedData = new object();




		/// <summary>
		/// Die Channel, die aktuell dabei sind, zu senden.
		/// </summary>
		private HashtableEx<object, bool> _htexChannelStarted = new HashtableEx<object, bool>();

		/// <summary>
		/// Das von Monitor benutzte Objekt, um die ChannelStatus zu sichern.
		/// </summary>
		private object _lockObjectChannelStarted = new object();




		/// <summary>
		/// Die von Monitor benutzte Sperre, um Probleme (z. B. Endlosschleifen bei zeitgleichen Aufrufen von
		/// gesperrten Objekten) zu verhindern.
		/// </summary>
		private object _lockObjectHandleNextSortedData = new object();

		/// <summary>
		/// Die ID des letzten weggegebenen Objektes
		/// </summary>
		private Guid _lastTakenID = Guid.Empty;

		/// <summary>
		/// Das Flag, welches gesetzt wird, um eine Sortierung der noch anstehenden Daten abzubrechen.
		/// 
		/// Für dieses Flag muss keine Sperre implementiert werden.
		/// Ziel des Flags ist die Beendigung der Sortierung, das anhalten in einzelnen Etappen.
		/// Ein nachträgliche Änderung würde im schlimmsten Fall eine Verzögerung bis zur nächsten Sortierung
		/// verursachen.
		/// </summary>
		private bool _abortSort;

		#endregion

		#region c'tor

		public ChannelSorter()
		{
			// immer neue Eventliste ..
			this._events = new EventHandlerList();
		}
		#endregion

		#region methods (output)

		/// <summary>
		/// Diese Methode markiert einen Channel (dessen Merkmalträger aus hashCode, Type und Referenz besteht)
		/// als gestartet, sollte aber nur von Monitor im geeigneten Kontext aufgerufen werden.
		/// </summary>
		public void SetChannelStarted( object yChannelKey )
		{
			lock( this._lockObjectChannelStarted )
			{
				// The channel is registered in the started map before its buffer exists. A
				// concurrent scan may then meet a key with no buffer and stop, which only delays
				// the sort.
				this._htexChannelStarted[ yChannelKey ] = true;
			}
			lock( this._lockObjectBufferedData )
			{
				if( !this._htexBufferedData.ContainsKey( yChannelKey ) )
					this._htexBufferedData[ yChannelKey ] = new ArrayList();
			}
			this.HandleNextSortedData();
		}

		/// <summary>
		/// Dieser Aufruf liefert ein IDisposable, welches in OwnChannelStarter versetzt werden kann.
		/// Beim Dispose des IDisposable wird ChannelEnded automatisch aufgerufen, wobei Parameter und
		/// Logic komplett verborgen bleiben.
		/// </summary>
		public IDisposable GetChannelStarter( object yChannelKey )
		{
			return new MyOwnChannelStarter( this, yChannelKey );
		}


		/// <summary>
		/// Dieser Aufruf liefert Daten für einen bestimmten Channel, sollte aber nur von Monitor im
		/// geeigneten Kontext aufgerufen werden.
		/// </summary>
		public void AddChannelData( object yChannelKey, object yData )
		{
			ArrayList alData = null;
			lock( this._lockObjectBufferedData )
			{
				// Data for a key that was never started, or was already removed, has no buffer and
				// is dropped silently.
				alData = this._htexBufferedData[ yChannelKey ];
			}
			if( alData != null )
			{
				lock( alData.SyncRoot )
				{
					alData.Add( yData );
				}
			}
			this.HandleNextSortedData();
		}

		/// <summary>
		/// Diese Methode markiert einen Channel (dessen Merkmalträger aus hashCode, Type und Referenz besteht)
		/// als beendet (nicht mehr gestartet), sollte aber nur von Monitor im geeigneten Kontext aufgerufen werden.
		/// </summary>
		public void SetChannelEnded( object yChannelKey )
		{
			lock( this._lockObjectChannelStarted )
			{
				this._htexChannelStarted[ yChannelKey ] = false;
			}
			this.HandleNextSortedData();
		}

		#endregion

		#region methods (input)

		/// <summary>
		/// Diese Methode liest aus, ob ein Channel (dessen Merkmalträger aus hashCode, Type und Referenz besteht)
		/// noch gestartet ist, sollte aber nur von Monitor im geeigneten Kontext aufgerufen werden.
		/// </summary>
		public bool GetChannelEnded( object yChannelKey )
		{
			lock( this._lockObjectChannelStarted )
			{
				// An unknown key counts as ended, because the lookup falls back to false for
				// "started".
				return ( !this._htexChannelStarted[ yChannelKey, false ] );
			}
		}

		/// <summary>
		/// Dieser Aufruf liefert aktuell einsortierte Daten.
		/// </summary>
		public object[] GetSortedData( Type yArrayType )
		{
			object [] ayReturn = new object[ 0 ];
			lock( this._alSortedData.SyncRoot )
			{
				// Reading and clearing under one lock ensures that no item is delivered twice or
				// lost between the two steps.
				ayReturn = this._alSortedData.ToArray( yArrayType ) as object[];
				// und alle Daten löschen:
				this._alSortedData.Clear();
			}
			return ayReturn;
		}

		/// <summary>
		/// Dieser Aufruf liefert aktuell einsortierte Daten.
		/// </summary>
		public object[] GetSortedData()
		{
			object [] ayReturn = new object[ 0 ];
			lock( this._alSortedData.SyncRoot )
			{
				ayReturn = this._alSortedData.ToArray();
				// und alle Daten löschen:
				this._alSortedData.Clear();
			}
			return ayReturn;
		}
		#endregion

		#region methods (intern)

		/// <summary>
		/// Dieser Aufruf bricht die noch anhaltende Sortierung der anstehenden Daten ab.
		/// Der Aufruf kehrt sofort zurück.
		/// Bei diesem Aufruf ist es nicht erlaubt, Events zu unterdrücken, weil der Empfänger seine Daten
		/// sonst möglicherweise nicht bekommt.
		/// </summary>
		public void AbortSort()
		{
			this._abortSort = true;
		}

		/// <summary>
		/// Merges buffered channel items into _alSortedData one at a time. The outer lock
		/// serialises the loop, so a call from another thread waits and then scans again with the
		/// current state. A set _abortSort stops the scan at the next round without raising more
		/// events.
		/// </summary>
		private void HandleNextSortedData()
		{
			// im Falle eines Abbruchs, einfach beenden:
			if( this._abortSort )
				return;
			bool bOK = true;
			while( bOK )
			{
				lock( this._lockObjectHandleNextSortedData )
				{
					// Als nächstes bestimmen, welches Objekt wir zuerst holen:
					// auf die Kanäle mit der höchsten Priorität achten..
					Hashtable htTupel = new Hashtable();
					// Channels are walked in the order of the key copy. The first started channel
					// with an empty buffer ends the whole round, because a later item may not
					// overtake data that channel has yet to deliver.
					foreach( object yChannelKey in this.GetChannelKeys() )
					{
						ArrayList alData = null;
						lock( this._lockObjectBufferedData )
						{
							alData = this._htexBufferedData[ yChannelKey ];
						}
						if( alData != null )
						{
							lock( alData.SyncRoot )
							{
								if( alData.Count > 0 )
								{
									// Only the head of each buffer is offered, so items of one
									// channel always leave in the order they were added.
									htTupel[ yChannelKey ] = alData[ 0 ];
									continue;
								}
								else
								{
									// An empty buffer on an ended channel is removed at once so it
									// no longer holds up the others. Its key never comes back
									// unless SetChannelStarted is called again.
									if( this.GetChannelEnded( yChannelKey ) )
									{
										// Kanal hat nichts mehr zu senden..
										lock( this._lockObjectChannelStarted )
										{
											// Checked again under the lock that SetChannelStarted takes, so a channel
											// started again meanwhile keeps its entry and its buffer.
											if( !this._htexChannelStarted[ yChannelKey, false ] )
											{
												this._htexChannelStarted.Remove( yChannelKey );
												lock( this._lockObjectBufferedData )
												{
													this._htexBufferedData.Remove( yChannelKey );
												}
											}
										}
										continue;
									}
									else
									{
										// der Kanal sendet noch, d. h. er ist noch von größerem Interesse..
										bOK = false;
									}
								}
							}
						}
						// Es ist noch nicht abzusehen, wie es weitergeht, also bleibt die Kiste vorerst
						// hängen.
						// Dann tun wir mal nix mehr.
						bOK = false;
						// This point is only reached by a started, empty channel or a key without
						// a buffer. Either case stops the round until the next Add, Started or
						// Ended call.
						break; // foreach
					}	//.. enumerable ChannelKeys

					if( bOK )
					{
						// das erlaubt jetzt das Extrahieren der Daten:
						if( htTupel.Count > 0 )
						{
							// jetzt können wir uns einen grünen Zweig suchen:
							ChannelSorterDetermineNextDataEventArgs oArgs = new ChannelSorterDetermineNextDataEventArgs( this, htTupel );
							// With a single candidate there is nothing to choose, so the handler
							// is skipped. With several candidates and no handler hooked,
							// NextDataChannelKey stays null and nothing is moved.
							if( htTupel.Count <= 1 )
							{
								foreach( DictionaryEntry oTupel in htTupel )
								{
									oArgs.SetNextSortedData( oTupel.Key, oTupel.Value );
									break;
								}
							}
							else
								this.OnDetermineNextData( oArgs );

							if( oArgs.NextDataChannelKey != null )
							{
								// Schritt 1: Daten aus dem Speicher entfernen:
								ArrayList alData = null;
								lock( this._lockObjectBufferedData )
								{
									alData = this._htexBufferedData[ oArgs.NextDataChannelKey ];
								}
								if( alData != null )
								{
									lock( alData.SyncRoot )
									{
										if( alData.Count > 0 )
										{
											// Prüfen, ob wir die korrekten ID-Regeln einhalten:
											IIDTaintedObject yTestObject = alData[ 0 ] as IIDTaintedObject;
											if( yTestObject != null )
											{
												// Only the head element is removed, whatever the
												// handler named as NextData. A mismatch is logged,
												// but it still removes the head and stores NextData.
												if(yTestObject != oArgs.NextData )
													DebugLogE.WriteLine( "HE!!! Würde anderes Objekt löschen!!!" );

												// This compares against the previous taken ID only,
												// so a repeat is detected only when the two items
												// come directly one after another.
												if( this._lastTakenID == yTestObject.ID )
												{
													if( (object)this._lastTakenObject == (object)yTestObject )
														DebugLogI.WriteLine( "Doppelte ID eingetragen!! Ist auch selbes Objekt!!" );
													else
														DebugLogW.WriteLine( "Doppelte ID eingetragen, jedoch anderes Objekt!!" );
												}
												this._lastTakenID = yTestObject.ID;
												this._lastTakenObject = yTestObject;
											}
											// The item is removed before it is published in step
											// 2, so a nested call from a handler cannot take the
											// same item twice.
											alData.RemoveAt( 0 );
										}
									}
								}

								// Schritt 2: Daten zum einsortiert zum Aufsammeln bereitstellen:
								lock( this._alSortedData.SyncRoot )
								{
									this._alSortedData.Add( oArgs.NextData );
								}

								// Schritt 3: Daten zum Aufsammeln bereitstellen:
								this.OnSortedDataReady( new ChannelSorterDataSortedEventArgs( this ) );

								// nach einem Datum neu Aufsetzen, so sind altert. Zweig nicht mehr von Belang.
								if( !this._abortSort )
									continue;
							}
						}
						// The loop is left when there are no candidates, when no channel was
						// chosen, or when the sort was aborted.
						break;
					}
				}	//.. 1. Lock
			}		//.. While OK
		}

		#endregion

		/// <summary>
		/// Diese Methode liefert eine Kopie der Schlüssel aller aktuell bekannten Kanäle.
		/// </summary>
		private IEnumerable GetChannelKeys()
		{
			ArrayList alChannelKeys = new ArrayList();
			lock( this._lockObjectChannelStarted )
			{
				alChannelKeys.AddRange( this._htexChannelStarted.KeysToArray() );
			}
			return alChannelKeys;
		}

		/// <summary>
		/// Implementierung zum Freigeben von Ressourcen.
		/// </summary>
		protected override void Dispose( bool yInDispose )
		{
			try
			{
				// Remaining data is merged first, so receivers can still collect it. Errors in
				// this step are swallowed so that cleanup still runs.
				try
				{
					// erstmal alles abarbeiten:
					this.HandleNextSortedData();
				}
				catch { }
				// ... dann die Events- Liste freigeben, falls eine vorhanden ist
				if( this._events != null )
					this._events.Dispose();

				// die Listen aufräumen
				foreach( System.Collections.Generic.KeyValuePair<object, ArrayList> yPair in this._htexBufferedData )
					yPair.Value.Clear();
				this._htexBufferedData.Clear();
				this._htexChannelStarted.Clear();
				base.Dispose( yInDispose );
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine( "Fehler im ChannelSorter:\r\n{0}", new ExceptionInfo(ex) );
			}
		}

		/// <summary>
		/// Dieses Hilfsobjekt wird verwendet, sobald ein Kanal zu senden beginnt, damit er am Ende automatisch gemeldet wird.
		/// Er wird nur mit SetChannelStarted/SetChannelEnded versorgt.
		/// </summary>
		private class MyOwnChannelStarter : IDisposable
		{
			#region member
			private ChannelSorter _parent;
			private object _channelKey;
			#endregion

			#region c'tor
			public MyOwnChannelStarter( ChannelSorter yParent, object yChannelKey )
			{
				this._channelKey = yChannelKey;
				this._parent = yParent;
				this._parent.SetChannelStarted( this._channelKey );
			}

			/// <summary>
			/// The finalizer also reports the channel as ended if Dispose was never called. Without
			/// it the channel would stay started and block the sort.
			/// </summary>
			~MyOwnChannelStarter()
			{
				this.Dispose( true );
			}
			
			#endregion

			private void Dispose( bool yInDispose )
			{
				try
				{
					// The fields are cleared after the first run, so a second Dispose or a later
					// finalizer call does nothing.
					if( ( this._parent != null ) && ( this._channelKey != null ) )
						this._parent.SetChannelEnded( this._channelKey );
					this._parent = null;
					this._channelKey = null;
				}
				catch( Exception ex )
				{
					DebugLogE.WriteLine( "Fehler:\r\n{0}", new ExceptionInfo( ex ) );
				}
			}

			#region IDisposable Members

			public void Dispose()
			{
				this.Dispose( true );
			}

			#endregion
		}
	}
}
