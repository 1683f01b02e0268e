using System;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
    /// <summary>
    /// A serializable record describing one web site: an ID, title, description, owning tenant ID,
    /// core name and port. Each new instance starts with a freshly generated ID, Guid.Empty as its
    /// tenant and empty strings, until the setters replace them.
    /// </summary>
    [System.Serializable()]
	public class WebSiteInfo
	{
		int _portNummer;
        Guid _id = Guid.NewGuid();
        string _titel = "";
        string _beschreibung = "";
        Guid _mandantID = Guid.Empty;
        string _coreName = "";

        public WebSiteInfo()
		{
		}

        public Guid ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Titel
        {
            get { return _titel; }
            set { _titel = value; }
        }

        public string Beschreibung
        {
            get { return _beschreibung; }
            set { _beschreibung = value; }
        }

        public Guid MandantID
        {
            get { return _mandantID; }
            set { _mandantID = value; }
        }

        public string CoreName
        {
            get { return _coreName; }
            set { _coreName = value; }
        }

        public int PortNummer
		{
			get {return _portNummer;}
			set {_portNummer = value;}
		}
	}
}
