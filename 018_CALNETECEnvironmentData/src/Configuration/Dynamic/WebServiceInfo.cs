/*
 * A serializable record for one web service endpoint, holding its URL, type name, enabled and
 * anonymous-login flags, server group and a metric used for ordering. Static helpers list the
 * known type names, filter a sequence by type name and return the matches sorted, and join debug
 * lines. Instances can be saved as one '|'-separated string and read back. Sorting is by ascending
 * Metrik and then by Url.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CALNETEC.Common;
using System.IO;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
    [Serializable()]
    public class WebServiceInfo: IComparable,IComparable<WebServiceInfo>{

        public const string WebServicetypeName_WinCausNetTimeBookingWebServiceAktuell = "WinCaus.net TimeBooking";
        public const string WebServicetypeName_WinCausNetTimeBookingWebServiceAlt = "WinCaus.net TimeBooking (Debug-Alt)";
        public const string WebServicetypeName_LoginWebService = "CALNETEC Engine Login Portal";
        public const string WebServicetypeName_ScannerConnectivityAutostore = "WinCaus.net Scan Connectivity (Autostore)";
        public const string WebServicetypeName_DokBereitstellung = "WinCaus.net Dokument Bereitstellung";

        /// <summary>
        /// Returns a new array of the five type name constants on every call.
        /// </summary>
        public static string[] GetAllWebServiceTypeNames()
        {
            return new string[] { 
                WebServicetypeName_WinCausNetTimeBookingWebServiceAktuell,
                WebServicetypeName_WinCausNetTimeBookingWebServiceAlt,
                WebServicetypeName_LoginWebService,
                WebServicetypeName_ScannerConnectivityAutostore,
                WebServicetypeName_DokBereitstellung
            };
        }

        public static WebServiceInfo[] FilterWebServiceInfosByTypeName(IEnumerable<WebServiceInfo> yWSIs, string yWebServiceTypeName)
        {
            List<WebServiceInfo> result = new List<WebServiceInfo>();
            // Matching is exact and case-sensitive. The result is sorted by CompareTo, so lower
            // metrics come first.
            foreach (WebServiceInfo wsi in yWSIs)
            {
                if (wsi.WebServiceTypeName == yWebServiceTypeName)
                {
                    result.Add(wsi);
                }
            }
            result.Sort();
            return result.ToArray();
        }

        public static string DebugStringWSIs(IEnumerable<WebServiceInfo> yWSIs)
        {
            // A null sequence yields an empty string. Otherwise the result has one line per
            // element.
            if (yWSIs == null) { return ""; }

            StringWriter sw = new StringWriter();

            foreach (WebServiceInfo wsi in yWSIs)
            {
                sw.WriteLine(wsi.GetDebugString());
            }

            return sw.ToString();
        }

        private string _webServiceTypeName = "";

        public WebServiceInfo() { }

		string _url;
		public string Url
		{
			get{return _url;}
			set{_url = value;}
		}

        public Uri GetExpandedUrlUri()
        {
            return CoreAdminDynamicConfiguration.ConvertUriString(this.Url);
        }

        public string WebServiceTypeName
        {
            get { return _webServiceTypeName; }
            set { _webServiceTypeName = value; }
		}

		bool _enabled;
		public bool Enabled
		{
			get{return _enabled;}
			set{_enabled = value;}
		}

        /// <summary>
        /// true, bereitet fußweg für "Integriertes Login".
        /// </summary>
		bool _allowAnonymousLogin;
		public bool AllowAnonymousLogin
		{
			get{return _allowAnonymousLogin;}
			set{_allowAnonymousLogin = value;}
		}

        /// <summary>
        /// Gruppennummer des Servers
        /// </summary>
        int _group;
        public int Group
        {
            get { return _group; }
            set { _group = value; }
        }

        int _metrik;
        public int Metrik
        {
            get { return _metrik; }
            set { _metrik = value; }
        }

        public string GetDebugString()
        {
            // Formats the group and the expanded URL, for example "WSI[2]: " followed by the URI
            // text.
            return string.Format("WSI[{0}]: {1}", Group, this.GetExpandedUrlUri().ToString());
        }

        /// <summary>
        /// Fields are written in the fixed order url, type, enabled, anonymous, group, metric, each
        /// followed by '|'. For example, url " a ", type "T", enabled, not anonymous, group 2 and
        /// metric 5 give "a|T|1|0|2|5|". A null url becomes an empty first field. The format relies
        /// on no field containing '|'.
        /// </summary>
        public string EncodeToString()
        {
            StringBuilder sb = new StringBuilder(); ;
            if (_url != null)
            {
                sb.AppendFormat("{0}|", _url.Trim());
            }
            else
            {
                sb.Append("|");
            }
            sb.AppendFormat("{0}|", _webServiceTypeName);
            sb.AppendFormat("{0}|", _enabled ? 1 : 0);
            sb.AppendFormat("{0}|", this._allowAnonymousLogin ? 1 : 0);
            sb.AppendFormat("{0}|", this._group);
            sb.AppendFormat("{0}|", this._metrik);
            return sb.ToString();
        }

        /// <summary>
        /// Fields are taken by position, and any that are missing keep their current values. The
        /// trailing '|' from EncodeToString produces a seventh, empty piece, which is ignored. A
        /// null url that was saved comes back as an empty string.
        /// </summary>
        public void DecodeFromString(string yText)
        {
            string[] Stuecke = yText.Split('|');
            if (Stuecke.Length > 0) { _url = Stuecke[0]; }
            if (Stuecke.Length > 1) { _webServiceTypeName = Stuecke[1]; }
            if (Stuecke.Length > 2)
            {
                // Only the exact text "1" sets the flag, and any other text clears it.
                if (Stuecke[2] == "1")
                {
                    _enabled = true;
                }
                else
                {
                    _enabled = false;
                }
            }
            if (Stuecke.Length > 3)
            {
                if (Stuecke[3] == "1")
                {
                    _allowAnonymousLogin = true;
                }
                else
                {
                    _allowAnonymousLogin = false;
                }
            }
            if (Stuecke.Length > 4)
            {
                // Group and metric are parsed through DataHelpers.ConvertToInt, with 0 passed as
                // the fallback.
                _group = DataHelpers.ConvertToInt(Stuecke[4], 0);
            }
            if (Stuecke.Length > 5)
            {
                _metrik = DataHelpers.ConvertToInt(Stuecke[5], 0);
            }
        }

        #region IComparable<WebServiceInfo> Member

        /// <summary>
        /// A null other sorts before this instance. Otherwise metric decides, so 1 comes before 2.
        /// Equal metrics fall back to string.Compare on the urls, so "a" comes before "b".
        /// </summary>
        public int CompareTo(WebServiceInfo other)
        {
            if (other == null) { return 1; }
            int Vergleich = _metrik.CompareTo(other._metrik);

            if (Vergleich == 0)
            {
                Vergleich = string.Compare(_url, other._url);
            }
            return Vergleich;
        }

        #endregion

        #region IComparable Member

        int IComparable.CompareTo(object obj)
        {
            // An object that is not a WebServiceInfo becomes null through "as", so it compares as
            // lower and the method returns 1.
            return CompareTo(obj as WebServiceInfo);
        }

        #endregion
    }
}
