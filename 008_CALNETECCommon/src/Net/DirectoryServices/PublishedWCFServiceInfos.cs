/*
 * Interprets a published WCF service entry in the same way as the Remoting variant: each key of a
 * binding property set names a WCF service, and its value holds a URL. WCFServiceNames lists the
 * distinct keys over all sets, and GetUrlsFromWCFServiceName returns one Url for each set that
 * contains the given name.
 */
using System.Collections;
using System.Collections.Specialized;

namespace CALNETEC.Common.Net.DirectoryServices
{
    public class PublishedWCFServiceInfos
    :
        PublishedServiceInfoBase
    {
        public PublishedWCFServiceInfos()
        {
            this.ServiceClassName = ".NET WCF Service";
        }

        public string[] WCFServiceNames
        {
            get
            {
                ArrayList ret = new ArrayList();
                foreach (NameValueCollection coll in this.PropertySets)
                {
                    foreach (string key in coll.AllKeys)
                    {
                        // Keys repeated across sets are listed once, in first-seen order, and
                        // compared case-sensitively.
                        if (!ret.Contains(key))
                            ret.Add(key);
                    }
                }
                return ret.ToArray(typeof(string)) as string[];
            }
        }

        public Url[] GetUrlsFromWCFServiceName(string yWCFServiceName)
        {
            ArrayList ret = new ArrayList();
            foreach (NameValueCollection coll in this.PropertySets)
            {
                foreach (string key in coll.AllKeys)
                {
                    // The service name must match exactly, including case.
                    if (key == yWCFServiceName)
                    {
                        Url url = new Url(coll[key]);
                        ret.Add(url);
                    }
                }
            }
            return ret.ToArray(typeof(Url)) as Url[];
        }

        public override bool ShowsSameServiceConnection(PublishedServiceInfoBase yOther)
        {
            return base.ShowsSameServiceConnection(yOther);
        }
    }
}
