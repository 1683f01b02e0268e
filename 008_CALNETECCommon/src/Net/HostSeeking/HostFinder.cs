/*
 * Finds a server on the local network over UDP and collects the service entries it announces.
 * SearchForServices runs the whole search synchronously: it listens for replies, broadcasts an
 * initiation question until an answer arrives or the retry limit is reached, then repeatedly asks
 * the answering host for every value of HostFinderServiceNames. Replies are handled in
 * UdpDatagramReceived, which updates the shared fields initiated, myAnsweringServer and
 * knownServices. The polling loops in SendInitiationRequests, AskForServices and WaitForSomething
 * read those fields to decide when to stop. Known entries are confirmed back to the server, and
 * each stage is reported through events.
 */
using System;
using System.Net;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net.HostSeeking.Helpers;

namespace CALNETEC.Common.Net.HostSeeking
{
    /// <summary> 
    /// Soll im LAN SysServer (Telefonbuhlsche und andere zentrale ServerDienste) suchen. 
    /// Pro Client-System soll pro Zeit nur 1 aktiver HostFinder existieren
    /// </summary>
    public class HostFinder {
        DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("HostFinder");
        HostTellerQuestionsAndAnswers myOwnQAA;
        /// <summary>
        /// Set by the first matching initiation answer and never reset here, so a later
        /// SearchForServices on the same instance skips the initiation broadcasts.
        /// </summary>
        bool initiated = false;
        public int MaximumServerSearchCount = 10;
        public int ServerSearchRequestInterval = 1000;
        /// <summary>
        /// Number of request rounds in AskForServices; each round asks for every service name
        /// again.
        /// </summary>
        public int MaximumServiceRequestCount = 10;
        public int ServiceRequestInterval = 1000; // Wartezeit in msec nachdem er seine Suchnachricht geschickt hat

        /// <summary>
        /// Holds at most one entry per service name, because repeated answers overwrite the
        /// existing entry's content; the completeness checks compare its count with the enum's
        /// value count.
        /// </summary>
        HostFinderKnownServiceCollection knownServices = new HostFinderKnownServiceCollection();
        /// <summary>
        /// Endpoint of the host that answered initiation, with its port replaced by
        /// HostTellerDefaultPortNumber; used as the unicast target for service questions and as the
        /// sender filter for their answers.
        /// </summary>
        IPEndPoint myAnsweringServer = null;
        /// <summary>
        /// When true, BroadcastMessage sends to the loopback addresses instead of the IPv4
        /// broadcast and IPv6 multicast addresses.
        /// </summary>
        bool _localHostBroadCast = false;

        public HostTellerQuestionsAndAnswers MyQAA {
            get { return (myOwnQAA); }
            set { myOwnQAA = value; }
        }

        public HostFinder() {
            MyQAA = new HostTellerQuestionsAndAnswers();
        }

        ~HostFinder() {
        }

        // Callback Events

        public event HostFinderHostWasFoundDelegate HostFound;
        /// <summary>
        /// Raised when every initiation attempt has passed without an answer.
        /// </summary>
        public event HostFinderAtomicEvent HostNotFound;
        public event HostFinderStatusChangedDelegate StatusChanged;
        public event HostFinderServiceGotContentDelegate ServiceGotContent;
        /// <summary>
        /// This event and NotAllServicesKnown are raised once, at the end of AskForServices.
        /// </summary>
        public event HostFinderStatusChangedDelegate AllServicesKnown;
        public event HostFinderStatusChangedDelegate NotAllServicesKnown;
        /// <summary>
        /// Receives a status text, the current attempt number and the maximum attempt count.
        /// </summary>
        public event HostFinderStatusWatcherCallback ClientInitiationStatusWatchEvent;
        public event HostFinderStatusWatcherCallback InfoServiceRetrievingStatusWatchEvent;
        public event HostSeekerUdpPacketReceivedEvent UdpPacketReceivedEvent = null;

        // Implementation

        public HostFinderKnownServiceCollection SearchForServices(bool yLocalHostBroadCast) {
            // Replies reach the handler only while this block runs; once SendInitiationRequests
            // returns, the listener is disposed and the returned collection holds what arrived in
            // the meantime.
            using (UdpListener listener = new UdpListener(MyQAA.HostFinderDefaultPortNumber)) {
                listener.StringReceived += new UdpListenerStringCallBack(UdpDatagramReceived);
                // Must be set before any sending, because BroadcastMessage reads it to choose its
                // targets.
                _localHostBroadCast = yLocalHostBroadCast;
                listener.Start();
                SendInitiationRequests();
            }
            return (knownServices);
        }

        void UdpDatagramReceived(IPEndPoint yEP, string sGotMess) {
            DebugLogI.WriteLine(_logChannel, "Datagram Received: EP {0}: '{1}'", yEP, sGotMess);
            if (UdpPacketReceivedEvent != null) {
                UdpPacketReceivedEvent(yEP, sGotMess);
            }
            // Any sender whose message equals the initiation answer becomes the server; a later
            // answer from another host replaces myAnsweringServer, but HostFound fires only for
            // the first one.
            if (sGotMess.Equals(MyQAA.InitiationAnswer)) {
                bool bSucheWarInitiated = initiated;
                initiated = true;
                myAnsweringServer = yEP;
                // This changes the received endpoint object itself, so that later questions go to
                // the teller port rather than to the port the answer came from.
                myAnsweringServer.Port = MyQAA.HostTellerDefaultPortNumber;
                if (HostFound != null) {
                    if (!bSucheWarInitiated) {
                        HostFound(myAnsweringServer);
                    }
                }
                if (StatusChanged != null) {
                    StatusChanged(myAnsweringServer, knownServices);
                }
            } else if (IsFromAnsweringServer(yEP)) {
                HostFinderKnownService wk = null;
                // Bekannte Antworten raussuchen
                foreach (HostFinderServiceNames serviceName in new EnumWalker(typeof(HostFinderServiceNames))) {
                    // The message must be strictly longer than the prefix, so an answer with empty
                    // content is ignored; for a 10-character prefix and a 15-character message,
                    // the last 5 characters become the content.
                    string ask = MyQAA.Answer1 + serviceName.ToString() + MyQAA.Answer2;
                    if (ask.Length < sGotMess.Length &&
                        sGotMess.StartsWith(ask)) {
                        wk = new HostFinderKnownService(serviceName, sGotMess.Substring(ask.Length));
                        bool isUpdate = false;
                        // Replacing the content instead of adding a second entry keeps one entry
                        // per name, which the count comparisons rely on.
                        foreach (HostFinderKnownService alt in knownServices) {
                            HostFinderServiceNames n = alt.Name;
                            if (n.Equals(serviceName)) {
                                alt.Content = wk.Content;
                                isUpdate = true;
                            }
                        }
                        if (!isUpdate) {
                            knownServices.Add(wk);
                        }
                        DebugLogI.WriteLine("HostFinder: Ein Service ist bekannt geworden: {0}", wk);
                        if (ServiceGotContent != null) {
                            ServiceGotContent(myAnsweringServer, wk);
                        }
                        if (StatusChanged != null) {
                            StatusChanged(myAnsweringServer, knownServices);
                        }
                    }
                }
            }
        }

        bool IsFromAnsweringServer(IPEndPoint yEP) {
            IPEndPoint server = myAnsweringServer;
            return server != null && yEP != null && yEP.Address.Equals(server.Address);
        }

        void SendInitiationRequests() {
            int cnt = 0;
            // At most MaximumServerSearchCount broadcasts, each followed by a wait of about
            // ServiceRequestInterval ms that ends early once initiated; the defaults give roughly
            // 10 seconds in the worst case. With a limit of 0, nothing is sent and HostNotFound
            // fires.
            while (!initiated) {
                if (cnt >= MaximumServerSearchCount) {
                    break;
                }
                cnt++;
                if (ClientInitiationStatusWatchEvent != null) {
                    ClientInitiationStatusWatchEvent("Suche Server...", cnt, MaximumServerSearchCount);
                }
                BroadcastMessage(MyQAA.InitiationQuestion, null);
                WaitForSomething(true, false);
            }
            if (initiated) {
                AskForServices();
            } else {
                if (HostNotFound != null) {
                    HostNotFound();
                }
            }
        }

        void AskForServices() {
            string send = "";
            EnumWalker services = new EnumWalker(typeof(HostFinderServiceNames));
            int cnt = 0;
            // Because entries are unique per name, the loop stops once every name has an answer or
            // the round limit is reached; already known names are still asked again in each round.
            while (cnt < MaximumServiceRequestCount && services.Count > knownServices.Count) {
                cnt++;
                foreach (HostFinderServiceNames service in services) {
                    if (InfoServiceRetrievingStatusWatchEvent != null) {
                        InfoServiceRetrievingStatusWatchEvent(service.ToString(), cnt, MaximumServiceRequestCount);
                    }
                    send = MyQAA.Question1 + service.ToString() + MyQAA.Question2;
                    // The server endpoint replaces the default target only for its own address
                    // family; the other family still gets the broadcast or multicast.
                    BroadcastMessage(send, myAnsweringServer);
                }
                WaitForSomething(false, true);
            }
            // Confirmations are sent for whatever is known, even when not every service has
            // answered.
            ConfirmServiceAnswers();
            if (services.Count <= knownServices.Count) {
                DebugLogI.WriteLine("HostFinder: Folgende Services bekanntgeworden: {0}", knownServices);
                if (AllServicesKnown != null) {
                    AllServicesKnown(myAnsweringServer, knownServices);
                }
            } else {
                if (NotAllServicesKnown != null) {
                    NotAllServicesKnown(myAnsweringServer, knownServices);
                }
            }
        }

        /// <summary>
        /// Polls every 10 ms; with the default interval of 1000, limit_i is 100, so the loop sleeps
        /// at most 100 times before i reaches 101 and ends. An interval below 10 gives limit_i 0,
        /// and the loop ends without sleeping.
        /// </summary>
        void WaitForSomething(bool yWaitForInit, bool yWaitForAllServices) {
            EnumWalker services = new EnumWalker(typeof(HostFinderServiceNames));
            int sleep = 10;
            int limit_i = ServiceRequestInterval / sleep;
            int i = 0;
            while (true) {
                i++;
                bool end = false;
                if (yWaitForInit && initiated) {
                    end = true;
                }
                if (yWaitForAllServices && services.Count <= knownServices.Count) {
                    end = true;
                }
                if (i > limit_i) {
                    end = true;
                }
                if (end) {
                    break;
                }
                EngineThread.Sleep(sleep);
            }
        }

        void ConfirmServiceAnswers() {
            foreach (HostFinderKnownService service in knownServices) {
                // Echoes name and content back so that the server can see which values the client
                // accepted.
                string send = MyQAA.Confirmation1 + service.Name.ToString() + MyQAA.Confirmation2 + service.Content;
                BroadcastMessage(send, myAnsweringServer);
            }
        }

        void BroadcastMessage(string yMessage, IPEndPoint yEP) {
            try {
                // ASCII encoding replaces characters outside ASCII with '?', so questions and
                // content are only transferred unchanged when they are pure ASCII.
                byte[] sendBytes = System.Text.Encoding.ASCII.GetBytes(yMessage);
                IPEndPoint epv4 = null;
                IPEndPoint epv6 = null;
                if (yEP != null) {
                    if (yEP.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) {
                        epv4 = yEP;
                    }
                    if (yEP.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6) {
                        epv6 = yEP;
                    }
                }
                if (epv4 == null) {
                    epv4 = new IPEndPoint(IPAddress.Broadcast, MyQAA.HostTellerDefaultPortNumber);
                    if (_localHostBroadCast) {
                        epv4 = new IPEndPoint(IPAddress.Loopback, MyQAA.HostTellerDefaultPortNumber);
                    }
                }
                if (epv6 == null) {
                    // ff02::1 is the IPv6 link-local all-nodes multicast address, the IPv6
                    // counterpart of the IPv4 broadcast used above.
                    epv6 = new IPEndPoint(IPAddress.Parse("ff02::1"), MyQAA.HostTellerDefaultPortNumber);
                    if (_localHostBroadCast) {
                        epv6 = new IPEndPoint(IPAddress.IPv6Loopback, MyQAA.HostTellerDefaultPortNumber);
                    }
                }
                // vom Sender aus broadcasten
                foreach (IPEndPoint localEndPoint in NetworkAdapterInfo.GetAllLocalEndpoints(0)) {
                    try {
                        System.Net.Sockets.UdpClient client = null;
                        if (localEndPoint.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6) {
                            client = new System.Net.Sockets.UdpClient(localEndPoint);
                        } else {
                            client = new System.Net.Sockets.UdpClient(0);
                        }
                        try {
                            IPEndPoint sendEpv = epv4;
                            if (localEndPoint.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6) {
                                sendEpv = epv6;
                            }
                            DebugLogI.WriteLine(_logChannel, "Sende Datagram von EP {0} an EP {1}:'{2}'", localEndPoint, sendEpv, yMessage);
                            client.Send(sendBytes, sendBytes.Length, sendEpv);
                        } finally {
                            client.Close();
                        }
                    } catch (Exception ex) {
                        DebugLogE.WriteLine(_logChannel, "Fehler beim BroadCasten: {0}", ex.Message);
                    }
                }
            } catch (Exception ex) {
                DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(ex));
            }
        }

        /// <summary>
        /// Returns the trimmed content of the CoreAdminInfoServiceServerUrl entry, or an empty
        /// string when that service has not answered.
        /// </summary>
        public string GetCoreAdminInfoServiceServerUrl() {
            string url = string.Empty;
            foreach (HostFinderKnownService service in knownServices) {
                var serviceName = service.Name;
                if (serviceName == HostFinderServiceNames.CoreAdminInfoServiceServerUrl) {
                    url = service.Content.Trim();
                }
            }
            return url;
        }
    }
}
