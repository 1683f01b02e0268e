using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Net
{
	/// <summary>
	/// Repraesentiert die Daten vom UDPBroadcastListener bei eintreffen von Daten
	/// </summary>
	[System.Serializable()]
	public class UDPDataReceivedEventArgs : EventArgs
	{
		private byte[] _buffer;
		private IPEndPoint _localEndPoint;
		private IPEndPoint _remoteEndPoint;

		/// <summary>
		/// Initialisiert die EventHandlerArgs-Klasse für UDP
		/// </summary>
		/// <param name="yBuffer">Der gesamte Puffer mit eingetroffenen Daten</param>
		/// <param name="yLocalEndPoint">Die lokale Adresse und Port auf dem das Datenpaket angekommen ist ("0.0.0.0" bedeutet, dass es an jeder IP passt)</param>
		/// <param name="yRemoteEndPoint">Die absendende Adresse und Port von der die Daten kommen</param>
		public UDPDataReceivedEventArgs(byte[] yBuffer, IPEndPoint yLocalEndPoint, IPEndPoint yRemoteEndPoint)
		{
			_buffer = yBuffer;
			_localEndPoint = yLocalEndPoint;
			_remoteEndPoint = yRemoteEndPoint;
		}
		
		/// <summary>
		/// Der gesamte Datenpuffer mit den empfangenen Daten
		/// </summary>
		public byte[] Buffer
		{
			get
			{
				return _buffer;
			}
		}

		/// <summary>
		/// Der lokale IPEndPoint auf den die Daten kamen
		/// </summary>
		public IPEndPoint LocalEndPoint
		{
			get
			{
				return _localEndPoint;
			}
		}

		/// <summary>
		/// Der Endpunkt und Port der sendenden Anwendung
		/// </summary>
		public IPEndPoint RemoteEndPoint
		{
			get
			{
				return _remoteEndPoint;
			}
		}
	}

	/// <summary>
	/// Daten, die bei einer Exception im UDPBroadcastListener bei ErrorOccured() mitgesendet werden
	/// </summary>
	[System.Serializable()]
	public class UDPListenerExceptionOccuredEventArgs : EventArgs 
	{
		private Exception _exception;
		/// <summary>
		/// erstellt diesee Instanz
		/// </summary>
		public UDPListenerExceptionOccuredEventArgs(Exception yEx)
		{
			_exception = yEx;
		}

		/// <summary>
		/// Die eingetretene Exception
		/// </summary>
		public Exception Exception
		{
			get{ return _exception; }
		}
	}

	/// <summary>
	/// Empfaengt Daten ueber das UDP-Protokoll
	/// </summary>
	public class UDPBroadcastListener : MarshalByRefObject, IDisposable
	{
		IPAddress _boundTo = null;
		int _portListenTo = 0;
		int _portSendTo = 0;

		EngineThread _threadListening = null;
		bool _shouldListen = false;
		
		ManualResetEvent _mevStarted = null;
		
		UdpClient							_client					= null;	// muss fuer das Senden von Bytes am zum Client gebunden sein
		object								_syncRoot				= new object();
		System.ComponentModel.EventHandlerList	_events					= new System.ComponentModel.EventHandlerList();

		/// <summary>
		/// Separate key objects let a single EventHandlerList hold both events.
		/// </summary>
		object							_eventKeyDataReceived		= new object();
		object							_eventKeyErrorOccured		= new object();
		
		// wird fuer den Startvorgang benoetigt
		ExceptionListener				_startingListener			= null;
		
		/// <summary>
		/// Destructor des Listeners
		/// </summary>
		~UDPBroadcastListener()
		{
			Dispose(false);
		}
       
		/// <summary>
		/// Daten sind vom Port abgeholt und werden jetzt an die dafuer bereitgestellte Funktion uebergeben
		/// </summary>
		public event UDPDataReceivedEventHandler		DataReceived
		{
			add    { _events.AddHandler( _eventKeyDataReceived, value ); }
			remove { _events.RemoveHandler( _eventKeyDataReceived, value ); }
		}

		/// <summary>
		/// wird verwendet wenn ein Fehler eintritt
		/// </summary>
		public event UDPListenerExceptionOccuredEventHandler		ErrorOccured
		{
			add    { _events.AddHandler( _eventKeyErrorOccured, value ); }
			remove { _events.RemoveHandler( _eventKeyErrorOccured, value ); }
		}

		/// <summary>
		/// erstellt diesee Instanz<br />
		/// Die Funktionalität ist an die LogMon- und LogonServer-Dienste angelehnt.
		/// </summary>
		/// <param name="yBoundToAddress">Die lokale IP, an die gebunden werden soll - "127.0.0.1" bzw. "localhost" bedeutet local-only</param>
		/// <param name="yPortListenTo">Der lokale Port vom dem Daten empfangen werden können</param>
		/// <param name="yPortSendTo">Der lokale Port an den jegliche Send-Operation adressiert wird</param>
		public UDPBroadcastListener(IPAddress yBoundToAddress, int yPortListenTo, int yPortSendTo)
		{
			_boundTo = yBoundToAddress;
			_portListenTo = yPortListenTo;
			_portSendTo = yPortSendTo;
		}

		/// <summary>
		/// Die IP-Adresse fuer die das Binding angeschaltet wird<br />
		/// Beispiel: 192.168.180.7 bedeutet dass das Binding nur an der Netzwerkkarten mit der IP 192.168.180.7 hängt
		/// </summary>
		public IPAddress BoundTo
		{
			get { return _boundTo; }
		}

		/// <summary>
		/// der Port an dem auf eintreffende Meldungen gelauscht wird (z.B. 514)
		/// </summary>
		public int PortListenTo
		{
			get { return _portListenTo; }
		}

		/// <summary>
		/// der Port an den hin gesendet wird (normalerweise kommt die Antwort dann am PortListenTo, z.B. 514 wieder an...<br />
		/// (die Funktionalität ist von DHCP abgeleitet)
		/// </summary>
		public int PortSendTo
		{
			get { return _portSendTo; }
		}

		/// <summary>
		/// Zugriffsobjekt fuer den Programmierer falls es notwendig ist einen gesicherten Bereich zu schaffen
		/// </summary>
		public object SyncRoot
		{
			get { return _syncRoot; }
		}

		/// <summary>
		/// wird auf TRUE gesetzt wenn der Listener momentan lauscht
		/// </summary>
		public bool IsListening
		{
			get
			{
				// if the worker-thread is active the listener is "working"
				return _threadListening != null && _shouldListen;
			}
		}

		/// <summary>
		/// startet den Listener zum lauschen am lokalen Port PortListenTo<br />
		/// Kann auch beliebig lang fuer ein neuerliches Starten gelauscht werden
		/// </summary>
		public void StartListening(
			ExceptionListener yListener
			)
		{
			lock (_syncRoot)
			{
				// nur starten wenn noch nicht gelauscht wird
				if (_threadListening != null && _shouldListen)
				{
					// A second start while already running is ignored and records nothing into the
					// new listener.
					return;
				}

				// This unbound client serves only SendData. Receiving uses the separate socket
				// bound in the worker thread, so sends leave from a different port than
				// PortListenTo.
				if (_client != null)
				{
					_client.Close();
				}
				_client            = new UdpClient();
				_shouldListen = true;
				// am ersten Mal muss die Verbindung für Outgoing schon offen sein!

				// ab hier lauscht das Ding...
				_mevStarted   = new ManualResetEvent(false);

				_startingListener = yListener.NewSubListener("StartingDHCP");
				ThreadStart starter = new ThreadStart(WorkerThreadListening);

				_threadListening = new EngineThread(starter);
				_threadListening.IsBackground = true;
				// _boundTo must not be null, since it is read here before the thread starts.
				_threadListening.Name = $"UDPBroadcastListening_{_boundTo.ToString().Replace(".", "_")}_{_portListenTo}_{_portSendTo}";
				_threadListening.Start();

				// This blocks until the worker has bound its socket or recorded the bind error
				// into _startingListener, a sub-listener of yListener, so callers check yListener
				// for start failures. The field is cleared only after the wait because the worker
				// reads it before signalling.
				_mevStarted.WaitOne();
				_startingListener = null;

				_mevStarted.Close();
				_mevStarted = null;
			} // lock
		}

		/// <summary>
		/// stoppt das Lauschen am angegeben Port
		/// </summary>
		public void StopListening()
		{
			lock (_syncRoot)
			{
				if (_client != null)
				{
					_client.Close();	// beendet sofort ein ggf anhaengendes Lauschen
				}
				
				_client = null;

				// beendet das lauschen selbst
				_shouldListen = false;

				// damit man aus dem Warten herausstoeckelt ohne vollständig beenden zu muessen
				if (_threadListening != null)
				{
					// The client is closed first so sending stops. The abort then breaks the
					// worker out of its wait, with up to 100 ms allowed before a second abort.
					_threadListening.Abort();
					if (!_threadListening.Join(100))
					{
						_threadListening.Abort();
					}
				}
				_threadListening = null;
			}// lock
		}

		/// <summary>
		/// Versucht Daten zu senden - "Allgemeine DHCP-Kommunikation"
		/// </summary>
		/// <param name="ySendTo">      die destinierte IP-Adresse - entweder "255.255.255.255" oder eine IPAdresse im Gesamtnetzwerk</param>
		/// <param name="yBuffer">      der gesamte Puffer mit den Daten die gesendet werden - beliebige Anzahl von Bytes</param>
		/// <param name="yOffset">      der (optionale) Anfangsoffset im Buffer - normalerweise kann dieser Parameter "0" betragen</param>
		/// <param name="yCount">       die gewuenschte Anzahl an manipulierten Bytes</param>
		/// <param name="yListener">    falls Fehler auftreten, werden sie hier gespeichert</param>
		/// <returns>ob das Senden erfolgreich war - falls Falsch zurueckkommt kann yListener eine Exception enthalten</returns>
		public bool SendData(
			IPAddress			ySendTo,
			byte[]				yBuffer,
			int					yOffset,
			int					yCount,
			ExceptionListener	yListener
			)
		{
			// Before StartListening or after StopListening nothing is sent, and false is returned
			// without an entry in yListener.
			if (_client != null)
			{
				try
				{
					IPEndPoint destinationEndPoint = new IPEndPoint(ySendTo, this.PortSendTo);
					byte[] sendBuffer = yBuffer;
					if (yOffset != 0)
					{
						// With a nonzero offset the yCount bytes are copied out first. With offset
						// 0 the first yCount bytes of yBuffer are sent directly.
						sendBuffer = new byte[yCount];
						System.Array.Copy(yBuffer, yOffset, sendBuffer, 0, sendBuffer.Length);
					}
					
					_client.Send(sendBuffer, yCount, destinationEndPoint);

					return true;
						
				}
				catch(Exception e)
				{
					yListener.AddExceptionInfo( new ExceptionInfo(e) );
				}
			}
			return false;
        }

		#region Lauschthread
		private void WorkerThreadListening()
		{
			Socket s = null;
			IPEndPoint localEndPoint = null;
			try
			{
				try
				{
					// init im try-Block, weil dort eine Exception auftreten kann!
					localEndPoint = new IPEndPoint(_boundTo, _portListenTo);

					s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
					s.Blocking = true;
					s.Bind(localEndPoint);
				}
				catch(Exception e)
				{
					// The bind error must be recorded before the start event is set, because
					// StartListening drops its reference to the listener right after the wait.
					s = null;

					// eine Exception melden
					_startingListener.AddExceptionInfo(new ExceptionInfo(e));
				}

				// den startenden Thread entlasten
				_mevStarted.Set();

				// falls die Startvorgang nicht erfolgreich war, nicht weitermachen
				if (s != null)
				{
					// 128 KB is larger than any IPv4 UDP payload (at most 65,507 bytes), so a
					// datagram is never cut off.
					using(PooledBuffer recvDataPool = new PooledBuffer(128 * 1024))
					{
						while(_shouldListen)
						{
							int shouldReceive = 0;
							try
							{
								// Polling Available instead of blocking in a receive lets the loop
								// check _shouldListen at least every 100 ms.
								shouldReceive = s.Available;
							}
							catch(SocketException e)
							{
								OnErrorOccured(e);
							}

							if (shouldReceive > 0)
							{
								try
								{
									// Endpunkt der den Datenpuffer geschickt hat
									EndPoint tempRemoteEP = new IPEndPoint(IPAddress.Any, 0);
								
									// Daten empfangen
									int read = s.ReceiveFrom(recvDataPool.Buffer, ref tempRemoteEP);
									// gab es etwas zu lesen?
									if (read > 0)
									{
										// jetzt die Daten an den Puffer des Events zuweisen.
										// verwendet jenen Puffer aus den Daten empfangen werden _und_ der der Event-Handler die Daten auswerten soll
										byte[] recvData = new byte[read];
										// The data is copied into a fresh array because the pooled
										// buffer is overwritten by the next receive, so a handler
										// may keep its array.
										System.Array.Copy(recvDataPool.Buffer, 0, recvData, 0, read);
									

										// Informationen als Event-Parameter senden
										OnDataReceived(
											recvData,
											localEndPoint,
											(tempRemoteEP as IPEndPoint)
											);
									}
								}
								catch (SocketException e)
								{
									// Only SocketExceptions keep the loop running. Any other
									// exception from a DataReceived handler reaches the outer
									// catch and ends listening.
									OnErrorOccured(e);
								}
							}
							// 100 ms warten, bevor erneut nach Daten gesehen wird
							else
							{
								EngineThread.Sleep(100);
							}
						} // aus und vorbei - Dienst wurde angehalten
					}
				}
			}
			catch (ThreadAbortException)
			{
				// An abort from StopListening lands here, and the finally block below still closes
				// the socket.
				EngineThread.ResetAbort();
			}
			catch (Exception e)
			{
				OnErrorOccured(e);
			}
			finally
			{
				// Thread wurde beendet
				try
				{
					if (s != null)
					{
						s.Close();
					}
				}
				catch(Exception e)
				{
					OnErrorOccured(e);
				}
				s = null;
				_shouldListen = false;
			}
		}
        #endregion

		/// <summary>
		/// Event wird bei eintreffen von Broadcast-Nachrichten an. Die Daten sind fuer eventuelle Weiterverarbeitung<br />
		/// vorbereitet
		/// </summary>
		/// <param name="yBuffer">kompletter Buffer mit allen Daten die eingetroffen sind</param>
		/// <param name="yLocalEndPoint">der lokale (empfangende) Endpunkt - IP-Adresse und Port</param>
		/// <param name="yRemoteEndPoint">der Remote-Endpunkt - IP-Adresss und Port des sendenden Teilnehmers</param>
		protected virtual void OnDataReceived(byte[] yBuffer, IPEndPoint yLocalEndPoint, IPEndPoint yRemoteEndPoint)
		{
			// Handlers run on the listener thread, not on the subscribing thread, so UI code must
			// marshal the call itself.
			UDPDataReceivedEventHandler handler = (_events[_eventKeyDataReceived] as UDPDataReceivedEventHandler);
			if (handler != null) 
			{
				handler(this, new UDPDataReceivedEventArgs(yBuffer, yLocalEndPoint, yRemoteEndPoint));
			}
		}

		/// <summary>
		/// Wird gerufen falls eine Exception im Listener-Thread auftritt
		/// </summary>
		/// <param name="yException">die aufgetretene Exception</param>
		protected virtual void OnErrorOccured(Exception yException)
		{
			UDPListenerExceptionOccuredEventHandler handler = (_events[_eventKeyErrorOccured] as UDPListenerExceptionOccuredEventHandler);
			if (handler != null) 
			{
				handler(this, new UDPListenerExceptionOccuredEventArgs(yException));
			}
		}

		/// <summary>
		/// Cleanup aller Ressourcen des Sockets
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// gibt alle Ressourcen frei und beendet das Lauschen
		/// </summary>
		/// <param name="yInDispose">wird aus Dispose() heraus gerufen</param>
		protected virtual void Dispose(bool yInDispose)
		{
			// This is also reached from the finalizer, so the worker and its sockets are stopped
			// even when Dispose is never called.
			StopListening();

			if (_events != null)
			{
				_events.Dispose();
			}
			_events = null;
		} // Cleanup
	} // class UDPBroadcastListener
}
