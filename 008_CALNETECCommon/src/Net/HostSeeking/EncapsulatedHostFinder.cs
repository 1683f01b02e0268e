/*
 * Wraps a HostFinder so callers can start a search on a named EngineThread and block until it
 * reports a result. The HostFinder event handlers store the found services and endpoint, then call
 * Monitor.Pulse on myLockObject to release a thread in WaitForFound, which gives up after 60
 * seconds. GetServerInfos first runs the search with the argument true, then falls back to the
 * search with false if no host was found. HostNotFoundEvent is forwarded only when firstTry is
 * false. FoundServices and FoundEndPoint start a search and wait if nothing has been stored yet.
 */
using System;
using System.Threading;
using System.Xml.Serialization;
using System.Net;
using System.Net.Sockets;

using CALNETEC.Common.Net.HostSeeking.Helpers;

namespace CALNETEC.Common.Net.HostSeeking
{
	public class EncapsulatedHostFinder
	{
		private HostFinder myHostFinder;

		public HostFinderHostWasFoundDelegate HostFoundEvent;
		public HostFinderAtomicEvent HostNotFoundEvent;

		public HostFinderStatusWatcherCallback ShowStatusInitiatingEvent;
		public HostFinderStatusWatcherCallback ShowStatusRetrievingInfosEvent;

		/// <summary>
		/// Written by the search handlers and read by GetServerInfos after each wait to decide
		/// whether to run the second search.
		/// </summary>
		private bool foundHost;
		/// <summary>
		/// Defaults to false, so searches started directly through StartSuche or the properties
		/// forward HostNotFoundEvent. GetServerInfos sets it to true for its first search only.
		/// </summary>
		private bool firstTry;
		private HostFinderKnownServiceCollection foundServices;
		private IPEndPoint foundEndPoint;


		private EngineThread	mySearchingThread;

		/// <summary>
		/// Lazily starts a full search and blocks in WaitForFound when nothing has been stored yet.
		/// If the wait times out or the host is not found, the getter still returns null.
		/// </summary>
		public HostFinderKnownServiceCollection FoundServices
		{
			get
			{
				if(foundServices == null)
				{
					this.StartSuche();
					WaitForFound();
				}
				return this.foundServices;
			}
		}

		public IPEndPoint FoundEndPoint
		{
			get
			{
				if(foundEndPoint == null)
				{
					this.StartSuche();
					WaitForFound();
				}
				return this.foundEndPoint;
			}
		}

		public HostTellerQuestionsAndAnswers HTQAA
		{
			get {return myHostFinder.MyQAA;}
			set {myHostFinder.MyQAA = value;}
		}

		/// <summary>
		/// The monitor shared by WaitForFound and the handlers. Wait and Pulse must both be called
		/// while holding this lock.
		/// </summary>
		object myLockObject = new object();

		public EncapsulatedHostFinder()
		{
			myHostFinder = new HostFinder();

			myHostFinder.HostNotFound += new HostFinderAtomicEvent(this.ReactionStatusHostNotFound);
			myHostFinder.NotAllServicesKnown += new HostFinderStatusChangedDelegate(this.ReactionStatusNotAllServicesKnown);
			myHostFinder.HostFound += new HostFinderHostWasFoundDelegate(this.ReactionStatusHostFound);
			myHostFinder.ClientInitiationStatusWatchEvent += new HostFinderStatusWatcherCallback(this.ReactionStatusShowInitiating);
			myHostFinder.InfoServiceRetrievingStatusWatchEvent += new HostFinderStatusWatcherCallback(this.ReactionStatusShowInfoRetrieving);
			myHostFinder.AllServicesKnown += new HostFinderStatusChangedDelegate(this.ReactionStatusAllServicesKnown);
		}


		/// <summary>
		/// Every call creates and starts a new thread and overwrites mySearchingThread, whose run
		/// resets the stored results before searching.
		/// </summary>
		public void StartSuche()
		{
			mySearchingThread = new EngineThread(new ThreadStart(InternStartSuche));
			mySearchingThread.Name = "HostFinderSearching";
			mySearchingThread.Start();
		}

		public void StartSucheLocal()
		{
			mySearchingThread = new EngineThread(new ThreadStart(InternStartSucheLocal));
			mySearchingThread.Name = "HostFinderSearchingLocal";
			mySearchingThread.Start();
		}

		private void InternStartSuche()
		{
			foundHost = false;
			foundEndPoint = null;
			foundServices = null;
			myHostFinder.SearchForServices(false);
		}

		private void InternStartSucheLocal()
		{
			foundHost = false;
			foundEndPoint = null;
			foundServices = null;
			myHostFinder.SearchForServices(true);
		}


		/// <summary>
		/// Returns when a handler pulses the monitor or after 60000 ms, whichever comes first. It
		/// does not report which of the two happened.
		/// </summary>
		public void WaitForFound()
		{
			lock(myLockObject)
			{
				Monitor.Wait(myLockObject, 60000);
			}
		}

		/// <summary>
		/// Sets firstTry to true before the first search so that a miss there does not raise
		/// HostNotFoundEvent. It is cleared before the fallback search, whose miss does.
		/// </summary>
		public void GetServerInfos()
		{
			foundHost = false;
			firstTry = true;
			StartSucheLocal();
			WaitForFound();
			
			if(foundHost == false)
			{
				firstTry = false;
				StartSuche();
				WaitForFound();
			}
		}

		public string GetServerUrl()
		{
			string result = string.Empty;
			HostFinderKnownServiceCollection services = this.FoundServices;
			if(services == null)
			{
				return result;
			}
			// Every entry is checked, so if several carry the InfoServiceServerUrl name, the last
			// one's trimmed content wins.
			foreach(HostFinderKnownService service in services)
			{
				if(service.Name == HostFinderServiceNames.InfoServiceServerUrl)
				{
					result = service.Content.Trim();
				}
			}
			return result;
		}

		private void ReactionStatusHostFound(IPEndPoint yEP)
		{
			
		}

		/// <summary>
		/// Wakes the waiter and then reuses the not-found path, so a partial service list is
		/// handled like a missing host. The collection passed in is not stored.
		/// </summary>
		private void ReactionStatusNotAllServicesKnown(IPEndPoint yEP, HostFinderKnownServiceCollection myList)
		{
			lock(myLockObject)
			{
				Monitor.Pulse(myLockObject);
			}

			ReactionStatusHostNotFound();
		}


		private void ReactionStatusHostNotFound()
		{
			lock(myLockObject)
			{
				Monitor.Pulse(myLockObject);
			}

			// On the first attempt of GetServerInfos the event is held back, because the fallback
			// search may still succeed.
			if(!firstTry)
			{
				if(this.HostNotFoundEvent != null)
				{
					this.HostNotFoundEvent();
				}
			}
		}
	
		private void ReactionStatusShowInitiating(string yMess, int co, int comax)
		{
			if(ShowStatusInitiatingEvent != null)
			{
				ShowStatusInitiatingEvent(yMess, co, comax);
			}
		}

		private void ReactionStatusShowInfoRetrieving(string yMess, int co, int comax)
		{
			if(ShowStatusRetrievingInfosEvent != null)
			{
				ShowStatusRetrievingInfosEvent(yMess, co, comax);
			}
		}

		/// <summary>
		/// The services and endpoint are stored before the pulse, so a thread woken in WaitForFound
		/// can read them through the properties.
		/// </summary>
		private void ReactionStatusAllServicesKnown(IPEndPoint yEP, HostFinderKnownServiceCollection yList)
		{
			foundServices = yList;
			foundEndPoint = yEP;
			lock(myLockObject)
			{
				Monitor.Pulse(myLockObject);
			}
			foundHost = true;
		}
	}
}
