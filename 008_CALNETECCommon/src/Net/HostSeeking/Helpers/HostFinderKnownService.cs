using System;

namespace CALNETEC.Common.Net.HostSeeking.Helpers
{
    /// <summary>
    /// Ein Service, zu dem der HostTeller dem HostFinder eine Information (z.B. eine Url) geliefert hat.
    /// </summary>
    [Serializable]
    public class HostFinderKnownService
    {
        private HostFinderServiceNames _name;
        private string _content;

        public HostFinderKnownService(HostFinderServiceNames yName, string yContent)
        {
            _name = yName;
            _content = yContent;
        }

        public HostFinderServiceNames Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Die gelieferte Information; eine neuere Antwort zum selben Service ersetzt sie.
        /// </summary>
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        public override string ToString()
        {
            return _name.ToString() + "=" + _content;
        }
    }
}
