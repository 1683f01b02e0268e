/*
 * Interprets a published .NET Remoting service entry, where each key in a binding property set is
 * an application name and its value a URL. ApplicationNames lists the distinct keys across all
 * sets, and GetUrlsFromApplicationName collects the URLs stored under one key.
 * PublishedServiceInfoBase creates this type when it finds the service class name set in the
 * constructor.
 */
using System.Collections;
using System.DirectoryServices;
using System.Collections.Specialized;
using System;

namespace CALNETEC.Common.Net.DirectoryServices
{
    public class PublishedRemotingServiceInfos
    :
        PublishedServiceInfoBase
    {
        public PublishedRemotingServiceInfos()
        {
            this.ServiceClassName = ".NET Remoting Service";
        }

        public string[] ApplicationNames
        {
            get
            {
                ArrayList ret = new ArrayList();
                // Keys keep first-seen order. ArrayList.Contains compares case-sensitively, so
                // keys that differ only in case are listed separately.
                foreach (NameValueCollection coll in this.PropertySets)
                {
                    foreach (string key in coll.AllKeys)
                    {
                        if (!ret.Contains(key))
                            ret.Add(key);
                    }
                }
                return ret.ToArray(typeof(string)) as string[];
            }
        }

        public Url[] GetUrlsFromApplicationName(string yName)
        {
            ArrayList ret = new ArrayList();
            foreach (NameValueCollection coll in this.PropertySets)
            {
                foreach (string key in coll.AllKeys)
                {
                    // The match is exact and case-sensitive; one Url is produced for each property
                    // set that contains the name.
                    if (key == yName)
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
