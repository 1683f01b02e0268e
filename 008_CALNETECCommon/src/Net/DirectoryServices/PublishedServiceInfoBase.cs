/*
 * Holds one published service connection point from the directory: its class name, service name,
 * host, and a list of key/value sets taken from the serviceBindingInformation attribute.
 * CreateFromDirectoryEntry picks a subclass by the serviceClassName text. It then parses each
 * binding string of the form key=value;key="value"; into a NameValueCollection. FillDirectoryEntry
 * writes an instance back in the same format. Errors in both directions go to an ExceptionListener
 * instead of being thrown. Subclasses only interpret PropertySets, while whether two objects
 * describe the same connection is decided here by host, class and name.
 */
using System.Collections;
using System.Collections.Specialized;
using System.DirectoryServices;
using System.Text.RegularExpressions;
using CALNETEC.Common.Exceptions;
using System;

namespace CALNETEC.Common.Net.DirectoryServices
{
    [Serializable()]
    public class PublishedServiceInfoBase
    {
        /// <summary>
        /// Returns null when the class name is missing or is not one of the known subclasses. If
        /// reading the remaining attributes fails, the error is recorded and the partly filled
        /// instance is still returned.
        /// </summary>
        public static PublishedServiceInfoBase CreateFromDirectoryEntry(DirectoryEntry yEntry, ExceptionListener yListener)
        {
            string serviceClassName = yEntry.Properties["serviceClassName"].Value as string;
            PublishedServiceInfoBase ret = null;
            if (serviceClassName != null)
                ret = CreateNewFromServiceClassName(serviceClassName);
            if (ret != null)
            {
                try
                {
                    ret.ServiceClassName = serviceClassName;
                    ret.ServiceName = yEntry.Properties["name"].Value as string;
                    if (ret.ServiceName == null)
                        ret.ServiceName = "";
                    // Without serviceDNSName, the host falls back to the parent entry's Name,
                    // which includes its naming prefix such as CN=. With no parent it falls back
                    // to an empty string.
                    ret.HostName = yEntry.Properties["serviceDNSName"].Value as string;
                    if (ret.HostName == null)
                    {
                        if (yEntry.Parent != null)
                            ret.HostName = yEntry.Parent.Name;
                        else
                            ret.HostName = "";
                    }
                    PropertyValueCollection vals = yEntry.Properties["serviceBindingInformation"];
                    ArrayList propertySets = new ArrayList();
                    // Non-string values are skipped, as are strings that yield no key/value pair.
                    foreach (object o in vals)
                    {
                        string s = o as string;
                        if (s != null)
                        {
                            NameValueCollection coll = new NameValueCollection();
                            ParseProperties(s, coll);
                            if (coll.Count > 0)
                                propertySets.Add(coll);
                        }
                    }
                    ret.PropertySets = propertySets.ToArray(typeof(NameValueCollection)) as NameValueCollection[];
                }
                catch (Exception ex)
                {
                    yListener.AddExceptionInfo(new ExceptionInfo(ex));
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns true only when every step ran without an exception. With yAdditive false the
        /// existing binding strings are removed first; with true the new strings are appended to
        /// the ones already stored.
        /// </summary>
        public static bool FillDirectoryEntry(PublishedServiceInfoBase yServiceInfos, DirectoryEntry yEntry, bool yAdditive, ExceptionListener yListener)
        {
            bool ret = false;
            try
            {
                // An empty ServiceName leaves the entry's name as it is. Otherwise the entry is
                // renamed to CN=<ServiceName> and the rename is committed before any property
                // changes.
                if ((yServiceInfos.ServiceName != "") && ("CN=" + yServiceInfos.ServiceName) != yEntry.Name)
                {
                    yEntry.Rename("CN=" + yServiceInfos.ServiceName);
                    yEntry.CommitChanges();
                }
                yEntry.UsePropertyCache = true;
                yEntry.Properties["serviceClassName"].Value = yServiceInfos.ServiceClassName;
                yEntry.CommitChanges();
                yEntry.Properties["serviceDNSName"].Value = yServiceInfos.HostName;
                yEntry.CommitChanges();
                ArrayList l = new ArrayList();
                foreach (NameValueCollection coll in yServiceInfos.PropertySets)
                {
                    string s = "";
                    foreach (string key in coll.AllKeys)
                    {
                        s += string.Format("{0}=\"{1}\";", key, coll[key]);
                    }
                    l.Add(s);
                }
                PropertyValueCollection vals;
                vals = yEntry.Properties["serviceBindingInformation"];
                if (!yAdditive)
                {
                    // Clearing the value and committing empties the attribute. The collection is
                    // then fetched again so that later additions start from the stored, empty
                    // state.
                    vals.Value = null;
                    yEntry.CommitChanges();
                    vals = yEntry.Properties["serviceBindingInformation"];
                }
                foreach (string s in l)
                {
                    // The first value is assigned through Value while the attribute is empty, and
                    // later ones are added. Each value is committed right away.
                    if (vals.Value == null)
                    {
                        vals.Value = s;
                        yEntry.CommitChanges();
                    }
                    else
                    {
                        vals.Add(s);
                        yEntry.CommitChanges();
                    }
                }
                yEntry.CommitChanges();
                ret = true;
            }
            catch(Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return ret;
        }

        /// <summary>
        /// Created on first use by InitRegex and then shared by all instances.
        /// </summary>
        private static Regex _regexZuweisung;
        private static void InitRegex()
        {
            if (_regexZuweisung != null)
                return;
            // Matches one name=value pair that starts at the beginning of the string or right
            // after a semicolon, and ends before a semicolon or at the end. A double-quoted value
            // may itself contain semicolons: for example, A="x;y";B=z gives A=x;y and B=z.
            _regexZuweisung = new Regex(@"(^|(?<=\;))\w+\=((\""[^\""]*\"")|([^\;]+))($|(?=\;))", RegexOptions.Singleline | RegexOptions.Compiled);
        }

        private static void ParseProperties(string yPropertyString, NameValueCollection yCollectionToFill)
        {
            InitRegex();
            foreach (Match m in _regexZuweisung.Matches(yPropertyString))
            {
                string zuw = m.Value;
                int pos = zuw.IndexOf("=");
                string name = "";
                string val = "";
                // A match always has a word before the first '=', so pos is positive. The value is
                // everything after that first '=', so any further '=' signs stay in the value.
                if (pos > 0)
                {
                    name = zuw.Substring(0, pos);
                }
                if (pos < (zuw.Length - 1))
                {
                    val = zuw.Substring(pos + 1);
                }
                if (name != "")
                {
                    val = val.Trim();
                    // Surrounding quotes are removed once; a value of just two quotes becomes
                    // empty.
                    if (val.StartsWith("\"") && (val.EndsWith("\"")))
                    {
                        if (val.Length > 2)
                        {
                            val = val.Substring(1, val.Length - 2);
                        }
                        else
                        {
                            val = "";
                        }
                    }
                    // Assigning through the indexer replaces an earlier value, so a repeated key
                    // keeps its last value.
                    yCollectionToFill[name.Trim()] = val;
                }
            }
        }

        /// <summary>
        /// Compares exactly, including case, with the class names the subclass constructors set;
        /// any other name gives null.
        /// </summary>
        private static PublishedServiceInfoBase CreateNewFromServiceClassName(string yServiceClassName)
        {
            if (yServiceClassName == ".NET Remoting Service")
                return new PublishedRemotingServiceInfos();
            else if (yServiceClassName == ".NET WCF Service")
                return new PublishedWCFServiceInfos();
            else if (yServiceClassName == "SQL2000ConnectionString")
                return new PublishedSQLConnectionServiceInfos();
            else
                return null;
        }

        private string _hostName = "";

        private string _serviceClassName = "";
        private string _serviceName = "";
        private NameValueCollection[] _propertySets = new NameValueCollection[] { };

        public PublishedServiceInfoBase()
        {
        }

        public NameValueCollection[] PropertySets
        {
            get { return _propertySets; }
            set { _propertySets = value; }
        }

        public string HostName
        {
            get { return _hostName; }
            set { _hostName = value; }
        }

        public string ServiceClassName
        {
            get { return _serviceClassName; }
            set { _serviceClassName = value; }
        }

        public string ServiceName
        {
            get { return _serviceName; }
            set { _serviceName = value; }
        }

        /// <summary>
        /// PropertySets play no part here: two entries with the same host, class and name count as
        /// the same connection even if their bindings differ. All three comparisons are
        /// case-sensitive.
        /// </summary>
        public virtual bool ShowsSameServiceConnection(PublishedServiceInfoBase yOther)
        {
            if (yOther == null)
                return false;
            if (yOther.HostName != HostName)
                return false;
            if (yOther.ServiceClassName != ServiceClassName)
                return false;
            if (yOther.ServiceName != ServiceName)
                return false;
            return true;
        }
    }
}
