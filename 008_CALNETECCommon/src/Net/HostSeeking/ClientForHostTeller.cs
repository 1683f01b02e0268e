/*
 * Looks up the info service server URL through a HostFinder and can show progress in the shared
 * Busy form while it searches. SucheServiceInfoService subscribes the private handlers to a new
 * HostFinder and runs a short search with the argument true. If the AllServicesKnown handler has
 * not set _hostFound by then, it runs a longer search with the argument false. It then reads the
 * InfoServiceServerUrl entry from the returned collection. The UseGraphic flag, read by every
 * handler except AllServicesKnown, decides whether the Busy form is touched at all.
 */
using System;
using CALNETEC.Common.Net.HostSeeking.Helpers;
namespace CALNETEC.Common.Net.HostSeeking
{
    public class ClientForHostTeller
    {
        /// <summary>
        /// Set to true only by _hostFinder_AllServicesKnown, and reset before each search, so the
        /// retry check reads a fresh result.
        /// </summary>
        private bool _hostFound = false;
        private bool _firstTry = true;
        private bool _useGraphic = true;

        public ClientForHostTeller()
        {
        }

        public string SucheServiceInfoService()
        {
            string result = string.Empty;
            bool alreadyVisible = false;

            if (_useGraphic == true)
            {
                // Remembers whether the form was already showing, so that the end of the method
                // hides it only if this call opened it, leaving an outer caller's busy display in
                // place.
                alreadyVisible = Busy.BusyForm.Visible;
                Busy.BusyForm.ShowForm("Suche nach dem Haupt-Server...");
            }
            HostFinder _hostFinder = new HostFinder();
            _hostFinder.HostFound += new HostFinderHostWasFoundDelegate(_hostFinder_HostFound);
            _hostFinder.ClientInitiationStatusWatchEvent += new HostFinderStatusWatcherCallback(_hostFinder_ClientInitiationStatusWatchEvent);
            _hostFinder.InfoServiceRetrievingStatusWatchEvent += new HostFinderStatusWatcherCallback(_hostFinder_InfoServiceRetrievingStatusWatchEvent);
            _hostFinder.AllServicesKnown += new HostFinderStatusChangedDelegate(_hostFinder_AllServicesKnown);

            _hostFound = false;
            _firstTry = true;

            // The first pass allows 2 server searches and 2 service requests; the fallback below
            // raises both to 10.
            _hostFinder.MaximumServerSearchCount = 2;
            _hostFinder.MaximumServiceRequestCount = 2;
            HostFinderKnownServiceCollection knownServices = _hostFinder.SearchForServices(true);

            // This check depends on AllServicesKnown having been raised before SearchForServices
            // returned, since that handler is the only place _hostFound becomes true.
            if(_hostFound == false)
            {
                if(_firstTry == true)
                {
                    _firstTry = false;
                }
                _hostFinder.MaximumServerSearchCount = 10;
                _hostFinder.MaximumServiceRequestCount = 10;
                knownServices = _hostFinder.SearchForServices(false);
            }

            // If the collection has no InfoServiceServerUrl entry, the result stays the empty
            // string.
            if(knownServices[HostFinderServiceNames.InfoServiceServerUrl] != null)
            {
                result = knownServices[HostFinderServiceNames.InfoServiceServerUrl].Content;
            }

            if (_useGraphic == true && alreadyVisible == false)
            {
                Busy.BusyForm.HideForm();
            }

            return result;
        }

        private void _hostFinder_ClientInitiationStatusWatchEvent(string yMessage, int yCounter, int ymaxCount)
        {
            if (_useGraphic == false)
            {
                return;
            }
            Busy.BusyForm.StatusText = "Suche nach dem Haupt-Server...";
            // The counter is converted to double so the division is not integer division. For
            // example, 3 of 10 gives 0.3 * 100 = 30 percent, whereas 3 / 10 in int arithmetic
            // would be 0.
            Busy.BusyForm.SetProgress(Convert.ToDouble(yCounter) / ymaxCount * 100);
        }

        private void _hostFinder_HostFound(System.Net.IPEndPoint yEP)
        {
            if (_useGraphic == false)
            {
                return;
            }
            Busy.BusyForm.HideProgress();
            // Replaces the progress bar with a status line that names the found endpoint's address
            // and port.
            Busy.BusyForm.StatusText = "Server wurde auf " + yEP.Address.ToString() + ":" + yEP.Port.ToString() + " gefunden.";
        }

        private void _hostFinder_InfoServiceRetrievingStatusWatchEvent(string yMessage, int yCounter, int ymaxCount)
        {
            if (_useGraphic == false)
            {
                return;
            }
            Busy.BusyForm.HideProgress();
            Busy.BusyForm.StatusText = "Rufe Serverinformationen ab...";
        }

        public bool UseGraphic
        {
            get { return _useGraphic; }
            set { _useGraphic = value; }
        }

        private void _hostFinder_AllServicesKnown(System.Net.IPEndPoint yEP, HostFinderKnownServiceCollection yKnownServices)
        {
            _hostFound = true;
        }
    }
}
