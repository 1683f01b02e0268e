using System;

namespace CALNETEC.Common.Net.HostSeeking.Helpers
{
    /// <summary>
    /// Ports und Texte des UDP-Protokolls zwischen HostFinder (Client) und HostTeller (Server); beide
    /// Seiten müssen dieselben Werte benutzen.
    /// Ablauf: InitiationQuestion per Broadcast, InitiationAnswer vom Teller; dann je Service
    /// Question1 + Name + Question2, Antwort Answer1 + Name + Answer2 + Inhalt; zuletzt
    /// Confirmation1 + Name + Confirmation2 + Inhalt als Bestätigung an den Teller.
    /// </summary>
    [Serializable]
    public class HostTellerQuestionsAndAnswers
    {
        private int _hostFinderDefaultPortNumber = 11001;
        /// <summary>
        /// 11002 ist auch die Voreinstellung des HostTellerPortNumber in der CoreAdmin-Konfiguration.
        /// </summary>
        private int _hostTellerDefaultPortNumber = 11002;

        public HostTellerQuestionsAndAnswers()
        {
        }

        /// <summary>
        /// Port, auf dem der HostFinder die Antworten des Tellers empfängt.
        /// </summary>
        public int HostFinderDefaultPortNumber
        {
            get { return _hostFinderDefaultPortNumber; }
            set { _hostFinderDefaultPortNumber = value; }
        }

        /// <summary>
        /// Port, auf dem der HostTeller die Fragen empfängt.
        /// </summary>
        public int HostTellerDefaultPortNumber
        {
            get { return _hostTellerDefaultPortNumber; }
            set { _hostTellerDefaultPortNumber = value; }
        }

        public string InitiationQuestion
        {
            get { return "HOSTFINDER:WHO-IS-HOSTTELLER?"; }
        }

        public string InitiationAnswer
        {
            get { return "HOSTTELLER:I-AM-HOSTTELLER"; }
        }

        public string Question1
        {
            get { return "HOSTFINDER:WHAT-IS["; }
        }

        public string Question2
        {
            get { return "]?"; }
        }

        public string Answer1
        {
            get { return "HOSTTELLER:VALUE-OF["; }
        }

        public string Answer2
        {
            get { return "]="; }
        }

        public string Confirmation1
        {
            get { return "HOSTFINDER:GOT["; }
        }

        public string Confirmation2
        {
            get { return "]="; }
        }
    }
}
