/*
 * Links two watchdogs across a remoting boundary. Each side exposes a MarshalByRefObject, and the
 * server object holds a reference to the other side's client object, which SetEnemy sets. Local
 * code calls the static methods of WatchDogServerReactions, which raise static events. The server
 * object's handlers forward each request to the partner object, whose methods call back into that
 * side's WatchDogServerReactions and raise its events. Requests that return a value fall back to
 * false, or to a WatchDogReturn with "NoReaction" and false, when no handler is attached or no
 * partner is known.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;

using CALNETEC.Common;
using Exceptions = CALNETEC.Common.Exceptions;

namespace CALNETEC.Environment.WatchDog
{
	//-------------------------------------------------------------------------------------------
	/// <summary>
	/// Rückgabewert eines WatchDog-Aufrufs
	/// </summary>
	[Serializable]
	public class WatchDogReturn
	{
		/// <summary>
		/// Being Serializable and not MarshalByRef, a WatchDogReturn reaches the caller as a copy.
		/// The pair "NoReaction"/false is the default used below whenever no answer was obtained.
		/// </summary>
		public string ID="";
		public bool Status=true;

		public WatchDogReturn(string yID,bool yStatus) 
		{
			ID=yID;
			Status=yStatus;
		}
	}
	//-------------------------------------------------------------------------------------------
	/// <summary>
	/// Basisklasse ohne Parameter
	/// </summary>
	public class WatchDogBasicRemoteObject:MarshalByRefObject,IDisposable
	{
		public string MyID 
		{
			get 
			{
				// Reads the static id of this side's WatchDogServerReactions, so all objects in
				// one AppDomain report the same id.
				return WatchDogServerReactions.MyID;
			}
		}

		protected DebugLog.LogChannel _logChannel = 
			DebugLog.LogChannel.GetLogChannel("WatchDogService");

		public WatchDogBasicRemoteObject()
		{

		}

		public void Dispose()
		{

		}
		// gibt um jeden Preis wahr zurück damit eine 
		// Netzwerkverbindung bestätigt werden kann
		public bool CheckConnection() 
		{
			return true;
		}
		// ausgelöst wird diese Fuktion sobald der andere WatchDog 
		// versucht zu prüfen ob dieser WatchDog lebt
		public WatchDogReturn DoWatch(string yID) 
		{
			// Runs on the side hosting this object and raises its WatchDogWatchOccuredEvent;
			// without a handler, the caller receives NoReaction/false.
			return WatchDogServerReactions.WatchDogWatchOccuredReaction(yID);
		}
		//-------------------------------------------------------------
		// hier können weitere RemoteFunktionen hinzugefügt werden
		public bool SpecialFunctionDeliverCoreAdmin(TimeSpan yTimeSpan,string yBinNewPath,string yBinPath,string yBinOldPath) 
		{
			bool bRet = false;
			try 
			{
				DebugLog.WriteLine("SpecialFunctionDeliverCoreAdmin({0},{1},{2},{3})",yTimeSpan,yBinNewPath,yBinPath,yBinOldPath);
				// Hands the request to this side's InitiateCoreAdminDelivery; any exception is
				// logged and reported as false.
				bRet = WatchDogServerReactions.InitiateCoreAdminDelivery(yTimeSpan,yBinNewPath,yBinPath,yBinOldPath);
			}
			catch(Exception ex) 
			{
				DebugLog.WriteLine("Fehler:\r\n{0}",new Exceptions.ExceptionInfo(ex));
			}
			return bRet;
		}
	}
	//-------------------------------------------------------------------------------------------
	/// <summary>
	/// WatchDogServer
	/// </summary>
	public class WatchDogServerRemoteObject:WatchDogBasicRemoteObject
	{
		/// <summary>
		/// The other side's client object stays null until SetEnemy is called, and every forwarding
		/// handler below checks it first.
		/// </summary>
		WatchDogClientRemoteObject _enemy;

		// konstruktor
		public WatchDogServerRemoteObject()
		{
			// Each constructed instance adds its handlers to the static events, and this class
			// never removes them. With several instances, a delegate call that returns a value
			// gets the result of the handler added last.
			WatchDogServerReactions.WatchDogRequestedEvent += new
				WatchDogWatchDelegate(PerformWatchDog);
			WatchDogServerReactions.WatchDogRequestForCheckConnection += new
				WatchDogBoolGetDelegate(WatchDogServerReactions_WatchDogRequestForCheckConnection);
			WatchDogServerReactions.InitiateCoreAdminDeliveryEvent += new 
				WatchDogTimeSpanTellDelegate(WatchDogServerReactions_InitiateCoreAdminDeliveryEvent);
			DebugLog.WriteLine(_logChannel,"Konstruktor des WatchDog-RemoteServices durchlaufen.");
		}
		//-------------------------------------------------------------
		// diese Funktion dient dazu dass der Client dem Server 
		// eine Referenz zur Verfügung stellen kann
		public void SetEnemy(WatchDogClientRemoteObject yClient) 
		{
			// WatchDogClientWasToldEvent handlers run before _enemy is assigned, so during them
			// this object still forwards to the previous partner, or to none.
			WatchDogServerReactions.WatchDogClientWasToldReaction(yClient);
			_enemy=yClient;
		}
		//-------------------------------------------------------------
		// Die nachfolgende Funktion ist fuer die Prüfung von Bedingungen
		// gedacht. Sie liefert Information darüber was geschehen soll.
		// Der WatchDog soll mit einem Return-Wert eine Aktion einleiten
		private WatchDogReturn PerformWatchDog(string yID) 
		{
			// einen Uninitialisierten Wert für die Aktion
			WatchDogReturn ret = new WatchDogReturn("NoReaction",false);
			// ist eine Aktivität beim Client defniert
			if(_enemy!=null) 
			{
				// The other side answers through its own WatchDogWatchOccuredEvent. yID is not
				// passed on; this side's MyID is sent instead. A failed remote call is logged and
				// leaves the NoReaction/false default.
				try 
				{
					// hole die Aktion vom anderen WatchDog
					ret = _enemy.DoWatch(MyID);
				}
				catch(Exception ex) 
				{
					DebugLog.WriteLine(_logChannel,"Fehler beim Aufrufen des anderen WatchDogs:\r\n"+
						new Exceptions.ExceptionInfo(ex).ToString());
				}
			}
			DebugLog.WriteLine(_logChannel,"Anruf beim anderen WatchDog, Ergebnis OK={0}",ret.Status);
			return ret;
		}

		private bool WatchDogServerReactions_WatchDogRequestForCheckConnection()
		{
			bool bRet = false;
			// False when no partner is set or when the remote call fails for any reason, which is
			// how a lost connection shows up to RequestForCheckConnection.
			try 
			{
				if(_enemy!=null) 
				{
					bRet = _enemy.CheckConnection();
				}
			}
			catch {}
			return bRet;
		}
		private bool WatchDogServerReactions_InitiateCoreAdminDeliveryEvent(TimeSpan yTimeSpan,string yBinNewPath,string yBinPath,string yBinOldPath) 
		{
			bool bRet = false;
			DebugLog.WriteLine("Sage nun zu Enemy: SpecialFunctionDeliverCoreAdmin({0},{1},{2},{3})",yTimeSpan,yBinNewPath,yBinPath,yBinOldPath);
			try 
			{
				// Without a partner the request is only logged and reported as false.
				if(_enemy!=null) 
				{
					bRet = _enemy.SpecialFunctionDeliverCoreAdmin(yTimeSpan,yBinNewPath,yBinPath,yBinOldPath);
				}
				else 
				{
					DebugLog.WriteLine("Enemy ist null!!!");
				}
			}
			catch(Exception ex) 
			{
				DebugLog.WriteLine("Fehler:\r\n{0}",new Exceptions.ExceptionInfo(ex));
			}
			return bRet;
		}
	}
	//-------------------------------------------------------------------------------------------
	/// <summary>
	/// WatchDogClient
	/// </summary>
	public class WatchDogClientRemoteObject:WatchDogBasicRemoteObject
	{
		/// <summary>
		/// Adds nothing to the base class; its distinct type marks the object that SetEnemy
		/// accepts.
		/// </summary>
		public WatchDogClientRemoteObject(){}
	}
	//-------------------------------------------------------------------------------------------
	/// <summary>
	/// Die eigentliche Watchdog-Klasse
	/// </summary>
	public class WatchDogServerReactions
	{
		/// <summary>
		/// The events are static, so all objects in one AppDomain share a single set of
		/// subscribers.
		/// </summary>
		static public event WatchDogTimeSpanTellDelegate InitiateCoreAdminDeliveryEvent=null;
		static public event WatchDogWatchDelegate WatchDogWatchOccuredEvent=null;
		static public event WatchDogWatchDelegate WatchDogRequestedEvent=null;
		static public event WatchDogBoolGetDelegate WatchDogRequestForCheckConnection=null;
		static public event WatchDogClientToldDelegate WatchDogClientWasToldEvent=null;
		/// <summary>
		/// Sent with the watch requests this side makes, and returned by MyID on the remote objects
		/// hosted here.
		/// </summary>
		static public string MyID="DefaultID";
		static public EventLog myEventLog=null;
		static public int DebugMode=0;

		public void Dispose()
		{
		}

		public static WatchDogReturn RequestWatchDog() 
		{
			WatchDogReturn ret = new WatchDogReturn("NoReaction",false);
			if(WatchDogRequestedEvent!=null) 
			{
				try 
				{
					// Handler exceptions are swallowed here, so the caller gets the
					// NoReaction/false default.
					ret = WatchDogRequestedEvent(MyID);
				}
				catch {}
			}
			return ret;
		}

		public static bool RequestForCheckConnection() 
		{
			bool bRet = false;
			if(WatchDogRequestForCheckConnection!=null) 
			{
				// Unlike RequestWatchDog, this does not catch exceptions thrown by the handler.
				bRet = WatchDogRequestForCheckConnection();
			}
			return bRet;
		}

		public static WatchDogReturn WatchDogWatchOccuredReaction(string yID) 
		{
			WatchDogReturn ret = new WatchDogReturn("NoReaction",false);
			// Handler exceptions are not caught here and travel back to the remote caller of
			// DoWatch.
			if(WatchDogWatchOccuredEvent!=null) 
			{
				ret = WatchDogWatchOccuredEvent(yID);
			}
			return ret;
		}
		public static void WatchDogClientWasToldReaction(WatchDogClientRemoteObject yEnemyWatchDog) 
		{
			if(WatchDogClientWasToldEvent!=null) 
			{
				// Raised by SetEnemy with the client object it received.
				WatchDogClientWasToldEvent(yEnemyWatchDog);
			}
		}

		public static bool InitiateCoreAdminDelivery(TimeSpan yTimeSpan,string yBinNewPath,string yBinPath,string yBinOldPath) 
		{
			bool bRet = false;
			// Without a subscriber the call is only logged and reported as false, and a
			// subscriber's exception propagates to the caller.
			if(InitiateCoreAdminDeliveryEvent!=null) 
			{
				DebugLog.WriteLine("Werfe Event:InitiateCoreAdminDeliveryEvent({0},{1},{2},{3})",yTimeSpan,yBinNewPath,yBinPath,yBinOldPath);
				bRet = InitiateCoreAdminDeliveryEvent(yTimeSpan,yBinNewPath,yBinPath,yBinOldPath);
			}
			else 
			{
				DebugLog.WriteLine("Event war nicht verknüpft!!!\r\nInitiateCoreAdminDeliveryEvent({0},{1},{2},{3})",yTimeSpan,yBinNewPath,yBinPath,yBinOldPath);
			}
			return bRet;
		}
	}
}
