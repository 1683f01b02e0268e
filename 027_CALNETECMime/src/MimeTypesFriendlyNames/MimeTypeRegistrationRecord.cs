/*
 * Binds one JSON record of a MIME type registry to properties through Newtonsoft.Json: each
 * JsonProperty attribute maps a JSON key such as "content-type" to its property, and the nested
 * "friendly" object is read into MimeTypeFriendlyName.
 */
using System.Text;

using Newtonsoft.Json;

namespace CALNETEC.Mime.MimeTypesFriendlyNames
{
    class MimeTypeRegistrationRecord
    {
        [JsonProperty("content-type")]
        public string ContentType
        {
            get;
            set;
        }

        [JsonProperty("friendly")]
        public MimeTypeFriendlyName FriendlyName
        {
            get;
            set;
        }

        [JsonProperty("encoding")]
        public string Encoding
        {
            get;
            set;
        }

        [JsonProperty("extensions")]
        public string[] Extensions
        {
            get;
            set;
        }

        [JsonProperty("references")]
        public string[] References
        {
            get;
            set;
        }

        [JsonProperty("registered")]
        public bool Registered
        {
            get;
            set;
        }
    }

    /// <summary>
    /// A class of its own because "friendly" arrives as a JSON object rather than a string; only
    /// the "en" entry is read.
    /// </summary>
    class MimeTypeFriendlyName
    {
        [JsonProperty("en")]
        public string En
        {
            get;
            set;
        }
    }

}
