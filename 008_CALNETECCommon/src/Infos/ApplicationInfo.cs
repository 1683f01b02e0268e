/*
 * Defines a fixed catalogue of known applications and resolves its entries by name, by ID or from
 * XML attributes. Each entry is a record of ID, name, culture code and code string with no public
 * setters. The catalogue array is built once, on first access. The static constructor then indexes
 * it by ID. Name lookups scan the array and hand out copies, while ID lookups return the indexed
 * instance itself. FromName and FromID fall back to the Undefined entry, whose ID is Guid.Empty,
 * when nothing matches. Equality and hashing go by ID alone. IsCultureValid checks a
 * language-culture string against an optional list of allowed country parts.
 */
using System;
using System.Xml;
using System.Collections;

namespace CALNETEC.Common.Infos
{
    /// <summary>
    /// ApplicationInfo Class.
    /// </summary>
    [Serializable()]
    public class ApplicationInfo : ICloneable, IXmlNodeSaveable
    {
        #region Statics
        /// <summary>
        /// Cached catalogue array, filled lazily by ListOfApplications and shared by every lookup
        /// after that.
        /// </summary>
        private static ApplicationInfo[] _listOfApplications = null;
        /// <summary>
        /// Maps each catalogue entry's ID (a Guid key) to that entry, so GetApplicationByID needs
        /// no scan; the static constructor fills it.
        /// </summary>
        private static Hashtable _htApplicationsByID = new Hashtable();

        /// <summary>
        /// UndefinedApplication.
        /// </summary>
        public static ApplicationInfo UndefinedApplication
        {
            // Like every named accessor below, each read runs a name scan and returns a new clone.
            // Two reads are therefore equal by ID but are not the same reference.
            get { return GetApplicationByName("Undefined"); }
        }

        public static ApplicationInfo ErvSendemodul
        {
            get { return GetApplicationByName("ERV Sendemodul"); }
        }

        public static ApplicationInfo WebErvSendemodul
        {
            get { return GetApplicationByName("WebERV Sendemodul"); }
        }

        /// <summary>
        /// WinCausNetApplication.
        /// </summary>
        public static ApplicationInfo WinCausNetApplication
        {
            get { return GetApplicationByName("WinCaus.net"); }
        }

        /// <summary>
        /// WinCausNetLIApplication.
        /// </summary>
        public static ApplicationInfo WinCausNetLIApplication
        {
            get { return GetApplicationByName("WinCaus.net LI"); }
        }

        /// <summary>
        /// WinCausNetDEApplication.
        /// </summary>
        public static ApplicationInfo WinCausNetDEApplication
        {
            get { return GetApplicationByName("WinCaus.net DE"); }
        }

        /// <summary>
        /// WinCausNetCHApplication.
        /// </summary>
        public static ApplicationInfo WinCausNetCHApplication
        {
            get { return GetApplicationByName("WinCaus.net CH"); }
        }

        /// <summary>
        /// WinCausNetErvApplication.
        /// </summary>
        public static ApplicationInfo WinCausNetErvApplication
        {
            get { return GetApplicationByName("WinCaus.net ERV"); }
        }

        /// <summary>
        /// CommonUsedApplication.
        /// </summary>
        public static ApplicationInfo CommonUsedApplication
        {
            get { return GetApplicationByName("CommonUsed"); }
        }

        /// <summary>
        /// WinVetNETApplication.
        /// </summary>
        public static ApplicationInfo WinVetNETApplication
        {
            get { return GetApplicationByName("WinVet.net"); }
        }

        /// <summary>
        /// WinProductNETApplication.
        /// </summary>
        public static ApplicationInfo WinProductNETApplication
        {
            get { return GetApplicationByName("WinProduct.net"); }
        }

        /// <summary>
        /// DatafralApplication.
        /// </summary>
        public static ApplicationInfo DatafralApplication
        {
            get { return GetApplicationByName("Datafral"); }
        }

        /// <summary>
        /// FIBUWinCausNetApplication.
        /// </summary>
        public static ApplicationInfo FIBUWinCausNetApplication
        {
            get { return GetApplicationByName("FIBU für WinCaus.net"); }
        }

        public static ApplicationInfo FIBUWinCausNetLIApplication
        {
            get { return GetApplicationByName("FIBU für WinCaus.net LI"); }
        }

        public static ApplicationInfo TicketsWinCausNetApplication
        {
            get { return GetApplicationByName("Tickets für WinCaus.net"); }
        }

        public static ApplicationInfo BibliothekATApplication
        {
            get { return GetApplicationByName("Bibliothek für WinCaus.net AT"); }
        }

        public static ApplicationInfo BibliothekLIApplication
        {
            get { return GetApplicationByName("Bibliothek für WinCaus.net LI"); }
        }

        public static ApplicationInfo BibliothekDEApplication
        {
            get { return GetApplicationByName("Bibliothek für WinCaus.net DE"); }
        }

        public static ApplicationInfo BibliothekCHApplication
        {
            get { return GetApplicationByName("Bibliothek für WinCaus.net CH"); }
        }

        public static ApplicationInfo WinCausNetInsolvenzApplication
        {
            get { return GetApplicationByName("WinCaus.net Insolvenz"); }
        }

        /// <summary>
        /// Builds a new list on each call, pairing every catalogue name with a display text and a
        /// fresh copy from the matching accessor. Its order differs from ListOfApplications.
        /// </summary>
        public static AnnotatedList GetAnnotatedListOfApplications()
        {
            AnnotatedList list = new AnnotatedList();

            // Each accessor call here clones its entry, so the items never share instances with
            // the catalogue array.
            list.Add(new AnnotatedListItem("Undefined", "Keiner bekannten Application zugeordnet", UndefinedApplication));
            list.Add(new AnnotatedListItem("ERV Sendemodul", "ERV Sendemodul", ErvSendemodul));
            list.Add(new AnnotatedListItem("WebERV Sendemodul", "WebERV Sendemodul", WebErvSendemodul));
            list.Add(new AnnotatedListItem("WinCaus.net", "WinCaus.net", WinCausNetApplication));
            list.Add(new AnnotatedListItem("WinCaus.net LI", "WinCaus.net [LI]", WinCausNetLIApplication));
            list.Add(new AnnotatedListItem("WinCaus.net DE", "WinCaus.net [DE]", WinCausNetDEApplication));
            list.Add(new AnnotatedListItem("WinCaus.net CH", "WinCaus.net [CH]", WinCausNetCHApplication));
            list.Add(new AnnotatedListItem("WinCaus.net ERV", "WinCaus.net ERV", WinCausNetErvApplication));
            list.Add(new AnnotatedListItem("CommonUsed", "Modul, welches von mehrern Anwendungen verwendet wird", CommonUsedApplication));
            list.Add(new AnnotatedListItem("WinVet.net", "WinVet .net", WinVetNETApplication));
            list.Add(new AnnotatedListItem("WinProduct.net", "Warenwirtschaft WinProduct .net", WinProductNETApplication));
            list.Add(new AnnotatedListItem("Datafral", "Branchensoftware Datafral 2000", DatafralApplication));
            list.Add(new AnnotatedListItem("FIBU für WinCaus.net", "FIBU für WinCaus.net", FIBUWinCausNetApplication));
            list.Add(new AnnotatedListItem("FIBU für WinCaus.net LI", "FIBU für WinCaus.net [LI]", FIBUWinCausNetLIApplication));
            list.Add(new AnnotatedListItem("WinCaus.net Insolvenz", "WinCaus.net Insolvenz", WinCausNetInsolvenzApplication));
            list.Add(new AnnotatedListItem("Bibliothek für WinCaus.net AT", "Bibliothek für WinCaus.net [AT]", BibliothekATApplication));
            list.Add(new AnnotatedListItem("Bibliothek für WinCaus.net LI", "Bibliothek für WinCaus.net [LI]", BibliothekLIApplication));
            list.Add(new AnnotatedListItem("Bibliothek für WinCaus.net DE", "Bibliothek für WinCaus.net [DE]", BibliothekDEApplication));
            list.Add(new AnnotatedListItem("Bibliothek für WinCaus.net CH", "Bibliothek für WinCaus.net [CH]", BibliothekCHApplication));
            list.Add(new AnnotatedListItem("Tickets für WinCaus.net", "Tickets für WinCaus.net", TicketsWinCausNetApplication));

            return list;
        }


        /// <summary>
        /// Returns the catalogue as an array built on the first call and reused afterwards. The
        /// same array object comes back each time.
        /// </summary>
        public static ApplicationInfo[] ListOfApplications
        {
            get
            {
                // The static constructor reads this property, so in practice the build happens
                // during type initialisation.
                if (_listOfApplications == null)
                {
                    ArrayList tmpApplications = new ArrayList();
                    ApplicationInfo appInfo;

                    appInfo = new ApplicationInfo();
                    // The entries set only ID, name, culture and code. Their _validCultures stays
                    // the empty default, so IsCultureValid accepts any culture for all of them.
                    appInfo._id = new Guid("{93F89780-DD25-4872-A078-5C72278F28FA}");
                    appInfo._name = "WinCaus.net ERV";
                    appInfo._appCulture = "AT";
                    appInfo._code = "WinCausNetErv";
                    tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{368C0FDC-0F79-4da3-AADF-D1A31BA86C06}");
					appInfo._name = "WinCaus.net";
					appInfo._appCulture = "AT";
					appInfo._code = "WinCausNet";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{970B6B87-FD08-4fe6-A226-3D3CB2B6F0F6}");
					appInfo._name = "WinCaus.net LI";
					appInfo._appCulture = "LI";
					appInfo._code = "WinCausNetLI";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{92AED0A2-DA4B-427f-BC5E-5CD7F3FA69EF}");
					appInfo._name = "WinCaus.net DE";
					appInfo._appCulture = "DE";
					appInfo._code = "WinCausNetDE";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{B3B3BB3A-CA3E-4d0a-95CA-4F6533F26861}");
					appInfo._name = "WinCaus.net CH";
					appInfo._appCulture = "CH";
					appInfo._code = "WinCausNetCH";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{815B1D53-F20C-4d1e-91A5-5AE80D73BADA}");
					appInfo._name = "ERV Sendemodul";
					appInfo._appCulture = "AT";
					appInfo._code = "ErvSendMod";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{50616B05-1779-49eb-8B64-E4F56E9AE857}");
					appInfo._name = "WebERV Sendemodul";
					appInfo._appCulture = "AT";
					appInfo._code = "WebErvSMod";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					// Giving Undefined the empty Guid makes FromID(Guid.Empty) resolve here
					// directly. A record read from XML without an ID attribute also compares equal
					// to it.
					appInfo._id = Guid.Empty;
					appInfo._name = "Undefined";
					appInfo._appCulture = "Undefined";
					appInfo._code = "Undefined";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{5DC6CA68-D58E-411e-A0B3-D0378C668141}");
					appInfo._name = "CommonUsed";
					appInfo._appCulture = "Common";
					appInfo._code = "Common";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{54A6B8EF-BBAC-4d9c-AB86-F20722B130A7}");
					appInfo._name = "WinVet.net";
					appInfo._appCulture = "AT";
					appInfo._code = "WinVetNet";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{46F7005B-2D99-4108-B4BE-C3C0F21B0D8B}");
					appInfo._name = "WinProduct.net";
					appInfo._appCulture = "AT";
					appInfo._code = "WinProductNet";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{AEAA3E06-6527-4682-B518-F2578914ED29}");
					appInfo._name = "Datafral";
					appInfo._appCulture = "AT";
					appInfo._code = "Datafral";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{4C181C56-ED42-4ec0-8F92-BCCC8E67855F}");
					appInfo._name = "FIBU für WinCaus.net";
					appInfo._appCulture = "AT";
					appInfo._code = "FIBUWinCaus.net";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{3D92C5BB-43A7-4ad3-A253-28565AEAD23D}");
					appInfo._name = "FIBU für WinCaus.net LI";
					appInfo._appCulture = "LI";
					appInfo._code = "FIBUWinCaus.netLI";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{16E0EAD5-9B0A-4c9d-B11F-B23089E84D7C}");
					appInfo._name = "WinCaus.net Insolvenz";
					appInfo._appCulture = "AT";
					appInfo._code = "WinCausNetInsolvenz";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{F4360205-E65F-4240-A38C-1C8F1A16DE21}");
					appInfo._name = "Bibliothek für WinCaus.net AT";
					appInfo._appCulture = "AT";
					appInfo._code = "BibliothekWinCausNetAT";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{EEBBD58F-FF03-4e38-8DA3-D2D8371C7F45}");
					appInfo._name = "Bibliothek für WinCaus.net LI";
					appInfo._appCulture = "LI";
					appInfo._code = "BibliothekWinCausNetLI";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{7908DBB1-5477-4a62-B0A4-91A78E4FE15B}");
					appInfo._name = "Bibliothek für WinCaus.net DE";
					appInfo._appCulture = "DE";
					appInfo._code = "BibliothekWinCausNetDE";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{494BDD6B-D3A7-42cc-9826-C17D5A949FF6}");
					appInfo._name = "Bibliothek für WinCaus.net CH";
					appInfo._appCulture = "CH";
					appInfo._code = "BibliothekWinCausNetCH";
					tmpApplications.Add(appInfo);

                    appInfo = new ApplicationInfo();
					appInfo._id = new Guid("{FC7AD0CA-F1D2-463c-BE1C-480F503A256E}");
					appInfo._name = "Tickets für WinCaus.net";
					appInfo._appCulture = "AT";
					appInfo._code = "TicketsWinCausNet";
					tmpApplications.Add(appInfo);

                    // Copies the temporary ArrayList into a typed array, which is then cached in
                    // the static field.
                    _listOfApplications = new ApplicationInfo[tmpApplications.Count];
                    tmpApplications.CopyTo(_listOfApplications);
                }
                return _listOfApplications;
            }
        }
        #endregion

        /// <summary>
        /// Fills the ID index from the catalogue before any static member is used, so
        /// GetApplicationByID works without a separate setup call.
        /// </summary>
        static ApplicationInfo()
        {
            // Clearing the cache forces ListOfApplications to build the array now, inside the
            // static constructor.
            _listOfApplications = null;
            _htApplicationsByID = new Hashtable();
            _htApplicationsByID.Clear();
            foreach (ApplicationInfo appInfo in ListOfApplications)
            {
                // Uses indexer assignment, so a repeated ID would replace the earlier entry
                // instead of throwing; the shown IDs are all distinct.
                _htApplicationsByID[appInfo.ID] = appInfo;
            }
        }

        /// <summary>
        /// Compares names without regard to case and returns a clone of the match, or null when no
        /// name matches.
        /// </summary>
        private static ApplicationInfo GetApplicationByName(string yName)
        {
            ApplicationInfo appInfo = null;
            foreach (ApplicationInfo info in ListOfApplications)
            {
                // Both sides are upper-cased, so "undefined" finds the "Undefined" entry. A null
                // yName throws a NullReferenceException here.
                if (info.Name.ToUpper() == yName.ToUpper())
                {
                    // The loop does not stop at a match, so if two names were equal the last one
                    // would win.
                    appInfo = info;
                }
            }
            if (appInfo != null)
            {
                // Returning a clone keeps callers from holding the cached catalogue instance.
                return (appInfo.Clone()) as ApplicationInfo;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike the name lookup, this hands back the shared instance stored in the index, not a
        /// copy.
        /// </summary>
        private static ApplicationInfo GetApplicationByID(Guid yID)
        {
            ApplicationInfo info;
            // A Hashtable indexer yields null for a missing key, and the `as` cast keeps that null
            // for the caller to handle.
            info = _htApplicationsByID[yID] as ApplicationInfo;
            return info;
        }

        /// <summary>
        /// FromName.
        /// </summary>
        /// <param name="yName"></param>
        /// <returns></returns>
        public static ApplicationInfo FromName(string yName)
        {
            // An unknown name is not an error: the caller gets a copy of the Undefined entry
            // instead.
            ApplicationInfo applicationInfo = GetApplicationByName(yName);
            if (applicationInfo == null)
            {
                applicationInfo = UndefinedApplication;
            }
            return applicationInfo;
        }

        /// <summary>
        /// FromID.
        /// </summary>
        /// <param name="yApplicationID"></param>
        /// <returns></returns>
        public static ApplicationInfo FromID(Guid yApplicationID)
        {
            // An unknown ID also falls back to Undefined. Guid.Empty already maps to Undefined
            // through the index.
            ApplicationInfo applicationInfo = GetApplicationByID(yApplicationID);
            if (applicationInfo == null)
            {
                applicationInfo = UndefinedApplication;
            }
            return applicationInfo;
        }

        /// <summary>
        /// FromXmlNode.
        /// </summary>
        /// <param name="yNode"></param>
        /// <returns></returns>
        public static ApplicationInfo FromXmlNode(XmlNode yNode)
        {
            // Builds a new record from the node's attributes. It is not checked against the
            // catalogue, so it may carry any ID or name.
            return new ApplicationInfo(yNode);
        }

        /// <summary>
        /// GetCultureFromLanguageCulture.
        /// </summary>
        /// <param name="yLanguageCulture"></param>
        /// <returns></returns>
        public static string GetCultureFromLanguageCulture(string yLanguageCulture)
        {
            // Keeps the part after the first hyphen, upper-cased, or the whole input when there is
            // no usable hyphen. For example, "de-at" gives "AT" and "de" gives "DE". A null
            // argument throws.
            string retValue = yLanguageCulture.ToUpper();
            int pos = yLanguageCulture.IndexOf("-");
            // Rejects a hyphen at the end: for "de-", pos is 2 and the length minus one is 2, so
            // the whole string "DE-" is kept.
            if ((pos >= 0) && (pos < yLanguageCulture.Length - 1))
            {
                retValue = yLanguageCulture.Substring(pos + 1).ToUpper();
            }
            // Strips any remaining hyphens. "DE-" becomes "DE", and "de-at-x" becomes "AT-X" and
            // then "ATX".
            retValue = retValue.Replace("-", "");
            return retValue;
        }
        #region private members
        private Guid _id = Guid.Empty;
        private string _name = string.Empty;
        /// <summary>
        /// The private constructor leaves "AT" as the culture, but reading from XML falls back to
        /// an empty string instead.
        /// </summary>
        private string _appCulture = "AT";
        private string _code = string.Empty;
        /// <summary>
        /// An empty list means no culture restriction, as IsCultureValid shows.
        /// </summary>
        private string[] _validCultures = new string[] { };
        #endregion

        #region ctor
        /// <summary>
        /// ApplicationInfo.
        /// </summary>
        /// <param name="yNode"></param>
        private ApplicationInfo(XmlNode yNode)
        {
            // Private, so XML-based construction goes only through FromXmlNode; instances are
            // filled once here.
            InternReadFromXmlNode(yNode);
        }

        /// <summary>
        /// Used by the catalogue build and by Clone, which set the private fields directly
        /// afterwards.
        /// </summary>
        private ApplicationInfo()
        {
        }
        #endregion

        #region public members

        /// <summary>
        /// ID.
        /// </summary>
        public Guid ID
        {
            get { return _id; }
        }

        /// <summary>
        /// Name.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Code.
        /// </summary>
        public string Code
        {
            get { return _code; }
        }

        /// <summary>
        /// ApplicationCulture.
        /// </summary>
        public string ApplicationCulture
        {
            get { return _appCulture; }
        }

        /// <summary>
        /// to string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Gives the name followed by the culture in brackets, for example
            // "CommonUsed[Common]".
            return Name + "[" + ApplicationCulture + "]";
        }
        #endregion

        #region overrides
        /// <summary>
        /// Equals.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Any two records with the same ID are equal, whatever their names or cultures.
            // Non-ApplicationInfo arguments fall back to reference equality.
            if (obj is ApplicationInfo)
            {
                if (((ApplicationInfo)obj).ID == ID)
                    return true;
                else
                    return false;
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// GetHashCode.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashing on ID keeps GetHashCode consistent with the ID-based Equals.
            return ID.GetHashCode();
        }
        #endregion

        #region IXmlNodeSaveable Members

        private void InternReadFromXmlNode(XmlNode yNode)
        {
            // Each missing attribute gets the default passed here: Guid.Empty for the ID and empty
            // strings for the text fields.
            _id = XmlHelper.GetAttributeValue("ID", Guid.Empty, yNode);
            _name = XmlHelper.GetAttributeValue("Name", string.Empty, yNode);
            _appCulture = XmlHelper.GetAttributeValue("AppCulture", string.Empty, yNode);
            _code = XmlHelper.GetAttributeValue("Code", string.Empty, yNode);
            // ValidCultures is stored as one comma-separated attribute and split back into an
            // array here.
            _validCultures = CommaSeparated.ParseList(XmlHelper.GetAttributeValue("ValidCultures", "", yNode));
        }
        /// <summary>
        /// ReadFromXmlNode.
        /// </summary>
        /// <param name="yNode"></param>
        void IXmlNodeSaveable.ReadFromXmlNode(XmlNode yNode)
        {
            // Refilling an existing instance is refused, so a record's data changes only through
            // construction.
            throw new SystemException("Eine bestehende Instanz der ApplicationInfo darf nicht mit anderen Daten befüllt werden!!!");
        }
        /// <summary>
        /// WriteToXmlNode.
        /// </summary>
        /// <param name="yNode"></param>
        /// <param name="yDocument"></param>
        void IXmlNodeSaveable.WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            // Writes the same five attribute names that InternReadFromXmlNode reads, so a written
            // node can be passed to FromXmlNode.
            XmlHelper.SetAttributeValue("ID", _id, yNode, yDocument);
            XmlHelper.SetAttributeValue("Name", _name, yNode, yDocument);
            XmlHelper.SetAttributeValue("AppCulture", _appCulture, yNode, yDocument);
            XmlHelper.SetAttributeValue("Code", _code, yNode, yDocument);
            XmlHelper.SetAttributeValue("ValidCultures", CommaSeparated.GetList(_validCultures), yNode, yDocument);
        }

        #endregion

        /// <summary>
        /// Clone.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Strings are shared, but the culture array is copied. Changing the clone's
            // ValidCultures elements therefore leaves the original untouched.
            return new ApplicationInfo()
            {
                _id = this._id,
                _name = this._name,
                _appCulture = this._appCulture,
                _code = this._code,
                _validCultures = this._validCultures.Clone() as string[]
            };
        }

        /// <summary>
        /// ValidCultures.
        /// </summary>
        public string[] ValidCultures
        {
            // Returns the instance's own array, not a copy.
            get { return _validCultures; }
        }

        /// <summary>
        /// IsCultureValid.
        /// </summary>
        /// <param name="yCultureName"></param>
        /// <returns></returns>
        public bool IsCultureValid(string yCultureName)
        {
            // With no restriction list, every culture name is accepted without normalisation.
            if (_validCultures.Length == 0)
            {
                return true;
            }
            // Normalises the input first. With ValidCultures {"AT","DE"}, "de-DE" becomes "DE" and
            // matches, while "fr-FR" becomes "FR" and fails.
            string culture = ApplicationInfo.GetCultureFromLanguageCulture(yCultureName);
            foreach (string validCulture in _validCultures)
            {
                if (string.Compare(validCulture, culture, true) == 0)
                {
                    return true;
                }
            }
            // Before returning false, writes a debug message naming the rejected culture, this
            // application's code and the allowed list.
            DebugLogW.WriteLine("Die Culture \"{0}\" ist für die Application {1} nicht gültig, gültige Cultures sind:{2}", yCultureName, this.Code, CommaSeparated.GetList(_validCultures));
            return false;
        }
    }
}
