/*
 * XmlSerializer-mapped classes for a CALNETECFile document: a Name plus repeated Retrieval
 * entries, each holding either a Job with a URL or RetrieveSettings with on/off flags. Both kinds
 * inherit a Zeitplan (start, optional end, interval and Wochentage). The *Specified booleans tell
 * the serializer whether an optional value-type element is present.
 */
namespace CALNETEC.CoreAdmin.InfoRetrieval {
    using System.Xml.Serialization;
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.northwind-schemas.example/schemas/infos")]
    [System.Xml.Serialization.XmlRootAttribute("CALNETECFile", Namespace="http://www.northwind-schemas.example/schemas/infos", IsNullable=false)]
    public class CALNETECFileElt {
        
        public string Name;
        
        /// <summary>
        /// Each Retrieval element sits directly under the root with no wrapper element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Retrieval")]
        public CALNETECFileEltRetrieval[] Retrieval;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.northwind-schemas.example/schemas/infos")]
    public class CALNETECFileEltRetrieval {
        
        /// <summary>
        /// The element name decides the runtime type: &lt;Job&gt; becomes JobElt and
        /// &lt;RetrieveSettings&gt; becomes RetrieveSettingsElt. On write, the object's type picks
        /// the element name.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Job", typeof(JobElt))]
        [System.Xml.Serialization.XmlElementAttribute("RetrieveSettings", typeof(RetrieveSettingsElt))]
        public InfoRetrievalElt Item;
        
        public EMailPriority EMailPriority;
        
        /// <summary>
        /// If this is false, the serializer leaves EMailPriority out on write. On read, it is set
        /// to true only when the element is present.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EMailPrioritySpecified;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.northwind-schemas.example/schemas/infos")]
    [System.Xml.Serialization.XmlRootAttribute("Job", Namespace="http://www.northwind-schemas.example/schemas/infos", IsNullable=false)]
    public class JobElt : InfoRetrievalElt {
        
        /// <summary>
        /// The value stays a plain string and is typed as anyURI in the schema.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI")]
        public string URL;
    }
    
    /// <summary>
    /// These includes let the serializer handle the derived types where a field is declared as
    /// InfoRetrievalElt.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.northwind-schemas.example/schemas/infos")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RetrieveSettingsElt))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(JobElt))]
    public class InfoRetrievalElt {
        
        public ZeitplanElt Zeitplan;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.northwind-schemas.example/schemas/infos")]
    public class ZeitplanElt {
        
        public string ID;
        
        /// <summary>
        /// Beginn is a value type with no Specified flag, so it is always written.
        /// </summary>
        public System.DateTime Beginn;
        
        public System.DateTime Ende;
        
        /// <summary>
        /// Ende is written only when this is true.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EndeSpecified;
        
        public ZeitplanIntervallElt Intervall;
        
        /// <summary>
        /// The days appear as repeated Wochentage elements with no wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Wochentage")]
        public WochenTagType[] Wochentage;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.northwind-schemas.example/schemas/infos")]
    public class ZeitplanIntervallElt {
        
        public ZeitplanIntervallTypType Typ;
        
        public int Intervall;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.northwind-schemas.example/schemas/infos")]
    [System.Xml.Serialization.XmlRootAttribute("RetrieveSettings", Namespace="http://www.northwind-schemas.example/schemas/infos", IsNullable=false)]
    public class RetrieveSettingsElt : InfoRetrievalElt {
        
        public bool DriveSpace;
        
        public bool OSInfoMin;
        
        public bool OSInfoDetails;
        
        public bool CALNETECLizenzen;
        
        public bool PELMETRAInfoDetails;
        
        public bool Clients;
        
        public bool Network;
        
        public bool SQL;
    }
}
