/*
 * These classes map a system info XML document through XmlSerializer. The root CALNETECFile holds
 * one SystemInfo element, which contains repeated Server, SQLDatabase and Client elements plus a
 * message. Every type is bound to the same XML namespace by its XmlType attribute. Array fields
 * marked XmlElement are written as repeated sibling elements with no container element. Each bool
 * field whose name ends in Specified is excluded by XmlIgnore and acts as a presence flag for the
 * matching value: when it is false the value is not written, and reading sets it to true when the
 * element or attribute is present.
 */
using System;

namespace CALNETEC.Environment.Infos.XML {
    using System.Xml.Serialization;

    /// <summary>
    /// IsNullable=false means the root is never written as a nil element, so serializing requires
    /// an actual instance.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.calnetec.net/schemas/systeminfo")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.calnetec.net/schemas/systeminfo", IsNullable=false)]
    public class CALNETECFile {
        
        public SystemInfoElt SystemInfo;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.calnetec.net/schemas/systeminfo")]
    public class SystemInfoElt {
        
        /// <summary>
        /// Each server appears as its own Server element directly under SystemInfo; an empty or
        /// null array writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Server")]
        public ServerElt[] Server;
        
        [System.Xml.Serialization.XmlElementAttribute("SQLDatabase")]
        public SQLDatabaseElt[] SQLDatabase;
        
        [System.Xml.Serialization.XmlElementAttribute("Client")]
        public ClientElt[] Client;
        
        public string Message;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.calnetec.net/schemas/systeminfo")]
    public class ServerElt {
        
        public string CALNETECRole;
        
        public string MachineName;
        
        /// <summary>
        /// HostName is a typed element that carries a validity flag as well as the name text.
        /// </summary>
        public ServerEltHostName HostName;
        
        /// <summary>
        /// Each service name becomes a separate Service element holding a plain string.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Service")]
        public string[] Service;
        
        public ServerEltOSVersion OSVersion;
        
        public CALNETECLizenzElt CALNETECLizenz;
        
        [System.Xml.Serialization.XmlElementAttribute("NetworkConnection")]
        public ServerEltNetworkConnection[] NetworkConnection;
        
        [System.Xml.Serialization.XmlElementAttribute("Disk")]
        public ServerEltDisk[] Disk;
        
        public string Message;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.calnetec.net/schemas/systeminfo")]
    public class ServerEltDisk {
        
        public string DriveLetter;
        
        /// <summary>
        /// These three long values are written only when their Specified flag is true; otherwise
        /// the element is left out and the value reads back as 0.
        /// </summary>
        public long TotalBytes;

        [System.Xml.Serialization.XmlIgnore()]
        public bool TotalBytesSpecified;

        public long FreeBytes;
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool FreeBytesSpecified;
        
        public long UsedBytes;
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool UsedBytesSpecified;
        
        public string Message;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.calnetec.net/schemas/systeminfo")]
    public class ServerEltNetworkConnectionIPOtherInfo {
        
        public string Name;
        
        public string Value;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.calnetec.net/schemas/systeminfo")]
    public class ServerEltNetworkConnectionIP {
        
        public string Address;
        
        public string SubnetMask;
        
        [System.Xml.Serialization.XmlElementAttribute("Gateway")]
        public string[] Gateway;
        
        [System.Xml.Serialization.XmlElementAttribute("DNSSuffix")]
        public string[] DNSSuffix;
        
        [System.Xml.Serialization.XmlElementAttribute("DNSServer")]
        public string[] DNSServer;
        
        [System.Xml.Serialization.XmlElementAttribute("WINSServer")]
        public string[] WINSServer;
        
        [System.Xml.Serialization.XmlElementAttribute("OtherInfo")]
        public ServerEltNetworkConnectionIPOtherInfo[] OtherInfo;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.calnetec.net/schemas/systeminfo")]
    public class ServerEltNetworkConnection {
        
        public string Name;
        
        /// <summary>
        /// Available has no Specified flag, so it is always written and reads as false when the
        /// element is absent.
        /// </summary>
        public bool Available;
        
        public string ConnectionName;
        
        public ServerEltNetworkConnectionIP IP;
        
        public string Message;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.calnetec.net/schemas/systeminfo")]
    public class ServerEltOSVersion {
        
        /// <summary>
        /// Valid becomes an XML attribute and Value the element's text, as in &lt;OSVersion
        /// Valid="true"&gt;text&lt;/OSVersion&gt;. ValidSpecified decides whether the attribute is
        /// written at all.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Valid;
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool ValidSpecified;
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.calnetec.net/schemas/systeminfo")]
    public class ServerEltHostName {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Valid;
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool ValidSpecified;
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.calnetec.net/schemas/systeminfo")]
    public class CALNETECLizenzElt {
        
        [System.Xml.Serialization.XmlElementAttribute("LizenzHolder")]
        public LizenzHolderElt[] LizenzHolder;
        
        public string Message;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.calnetec.net/schemas/systeminfo")]
    public class LizenzHolderElt {
        
        public string ID;
        
        /// <summary>
        /// DataType "date" writes only the calendar date, so any time of day is lost on a round
        /// trip. There is no Specified flag, so this element is always written.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime DemoAb;
        
        [System.Xml.Serialization.XmlElementAttribute("LizenzItem")]
        public LizenzHolderEltLizenzItem[] LizenzItem;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.calnetec.net/schemas/systeminfo")]
    public class LizenzHolderEltLizenzItem {
        
        public string ID;
        
        public string Typ;
        
        public string ItemID;
        
        /// <summary>
        /// Typed as object, so the serializer does not fix its content type, and what it reads back
        /// depends on the element as written.
        /// </summary>
        public object Bezeichnung;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime GueltigAb;
        
        /// <summary>
        /// GueltigAb and GueltigBis are both date-only and always written, even when left at
        /// DateTime's default value.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime GueltigBis;
        
        /// <summary>
        /// Users has no Specified flag, so it is always written and reads as 0 when missing.
        /// </summary>
        public int Users;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.calnetec.net/schemas/systeminfo")]
    public class ClientElt {
        
        public string HostName;
        
        public string OSVersion;
        
        /// <summary>
        /// Unlike the other date fields, LastInfo has a Specified flag, so it can be left out of
        /// the output.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime LastInfo;

        [System.Xml.Serialization.XmlIgnore()]
        public bool LastInfoSpecified;

        public string Runtime;
        
        public string Login;
        
        public string Message;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.calnetec.net/schemas/systeminfo")]
    public class SQLDatabaseEltLogicalFile {
        
        public string Name;
        
        public string Filegroup;
        
        public string Path;
        
        /// <summary>
        /// Both size fields are written only when their Specified flag is true.
        /// </summary>
        public long MaxSizeBytes;

        [System.Xml.Serialization.XmlIgnore()]
        public bool MaxSizeBytesSpecified;

        public long UsedSizeBytes;
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool UsedSizeBytesSpecified;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.calnetec.net/schemas/systeminfo")]
    public class SQLDatabaseElt {
        
        public string Name;
        
        public string SQLServerVersion;
        
        public string ConnectionString;
        
        /// <summary>
        /// Each logical file is a repeated LogicalFile element under its database.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("LogicalFile")]
        public SQLDatabaseEltLogicalFile[] LogicalFile;
        
        /// <summary>
        /// TotalSize is written only when TotalSizeSpecified is true.
        /// </summary>
        public long TotalSize;

        [System.Xml.Serialization.XmlIgnore()]
        public bool TotalSizeSpecified;

        public string Message;
    }
}
