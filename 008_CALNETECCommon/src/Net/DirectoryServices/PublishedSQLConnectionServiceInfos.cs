/*
 * Maps the binding property sets of a published SQL connection service to and from
 * SqlServerConnectionData objects, one object per property set. The getter of ConnectionDatas
 * fills in defaults for missing keys, and the setter writes the fields back as strings. A value
 * written by the setter therefore reads back through the getter. ConnectionData is the
 * single-connection shortcut over the same list.
 */
using System.Collections.Specialized;
using System.Collections;
using CALNETEC.Common.SQL;

namespace CALNETEC.Common.Net.DirectoryServices
{
    public class PublishedSQLConnectionServiceInfos
    :
        PublishedServiceInfoBase
    {
        public PublishedSQLConnectionServiceInfos()
        {
            this.ServiceClassName = "SQL2000ConnectionString";
        }

        public SqlServerConnectionData ConnectionData
        {
            get
            {
                // With no property sets, a new default SqlServerConnectionData is returned instead
                // of null; otherwise the first set wins.
                SqlServerConnectionData ret = new SqlServerConnectionData();
                foreach (SqlServerConnectionData data in this.ConnectionDatas)
                {
                    ret = data;
                    break;
                }
                return ret;
            }
            set
            {
                // Replaces all existing property sets with exactly one.
                this.ConnectionDatas = new SqlServerConnectionData[] {value};
            }
        }

        public SqlServerConnectionData[] ConnectionDatas
        {
            get
            {
                ArrayList ret = new ArrayList();
                foreach (NameValueCollection coll in this.PropertySets)
                {
                    SqlServerConnectionData data = new SqlServerConnectionData();
                    string server = coll["ServerName"];
                    // A missing or empty server name becomes ".", the local server.
                    if ((server == null) || (server == ""))
                        server = ".";
                    string instance = coll["Instance"];
                    if (instance == null)
                        instance = "";
                    string initialCatalog = coll["InitialCatalog"];
                    if (initialCatalog == null)
                        initialCatalog = "";
                    string userName = coll["UserName"];
                    if (userName == null)
                        userName = "";
                    string password = coll["Password"];
                    if (password == null)
                        password = "";
                    string integrated = coll["IntegratedSecurity"];
                    if ((integrated == null) || (integrated == ""))
                        integrated = "false";
                    bool integratedValue = false;
                    try
                    {
                        // bool.Parse accepts "true" or "false" in any case. Any other text throws,
                        // the exception is swallowed, and integrated security stays off.
                        integratedValue = bool.Parse(integrated);
                    }
                    catch
                    { }
                    // Only non-empty optional values are assigned; otherwise
                    // SqlServerConnectionData keeps its own defaults. With integrated security,
                    // the stored user name and password are ignored. Example: ServerName empty,
                    // IntegratedSecurity "True" and UserName "u1" give server ".", integrated
                    // security on, and no user name.
                    data.ServerName = server;
                    if (instance != "")
                        data.InstanceName = instance;
                    if (initialCatalog != "")
                        data.Database = initialCatalog;
                    if (integratedValue)
                        data.IntegratedSecurity = true;
                    else
                    {
                        if (userName != "")
                            data.UserName = userName;
                        if (password != "")
                            data.Password = password;
                    }
                    ret.Add(data);
                }
                return ret.ToArray(typeof(SqlServerConnectionData)) as SqlServerConnectionData[];
            }
            set
            {
                ArrayList ret = new ArrayList();
                foreach (SqlServerConnectionData data in value)
                {
                    NameValueCollection coll = new NameValueCollection();
                    coll["ServerName"] = data.ServerName;
                    if (data.InstanceName != "")
                        coll["Instance"] = data.InstanceName;
                    // Stored through bool.ToString, that is "True" or "False", which the getter's
                    // bool.Parse reads back.
                    coll["IntegratedSecurity"] = data.IntegratedSecurity.ToString();
                    coll["InitialCatalog"] = data.Database;
                    // User name and password are written even with integrated security; the getter
                    // ignores them in that case.
                    coll["UserName"] = data.UserName;
                    coll["Password"] = data.Password;
                    ret.Add(coll);
                    // HostName is filled only while it is empty, so the first connection's server
                    // name is used and an existing host name is kept.
                    if (HostName == "")
                        HostName = data.ServerName;
                }
                this.PropertySets = ret.ToArray(typeof(NameValueCollection)) as NameValueCollection[];
            }
        }

    }
}
