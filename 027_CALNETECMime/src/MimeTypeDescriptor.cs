using System;
using System.Diagnostics;
using System.Linq;

using CALNETEC.Common;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Beschreibung eines mime-types. Insbesondere der Typ der Medien in der aufgeführt wird.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
    public class MimeTypeDescriptor
    {
        /// <summary>
        /// Set only by the internal constructor; the private parameterless constructor leaves this
        /// and the well-known type at their first enum values.
        /// </summary>
        private MimeMediaKnownType _knownType;
        private MimeTypeWellKnownType _wellKnownType;

        private string    _mimeType       = "";
        /// <summary>
        /// Defaults to an empty array, so a descriptor built through the private constructor still
        /// yields an empty extension list instead of null.
        /// </summary>
        private string[]  _extensions     = new string[] { };
        private string    _friendlyName = "";

        private MimeTypeDescriptor() { }
        /// <summary>
        /// Ctor
        /// </summary>
        internal MimeTypeDescriptor( string    yMimeType, 
                                    string[] yExtensions, 
                                    MimeMediaKnownType yKnownType,
                                    MimeTypeWellKnownType yWellKnownType)
        {
            _mimeType = yMimeType;
            _extensions = yExtensions;
            _knownType = yKnownType;
            _wellKnownType = yWellKnownType;

            // The friendly name is looked up once here, so a later change to the map does not
            // reach existing descriptors.
            _friendlyName = MimeTypeMap.GetFriendlyName(_mimeType);
        }

        /// <summary>
        /// Der reine Mimetype
        /// </summary>
        public string MimeType => _mimeType;
        /// <summary>
        /// Die Dateierweiterunge, welcher von diesem Mimetype blicherweise verwendet werden
        /// In ungedotteter Schreibweise in KLEINSCHREIBUNG
        /// </summary>
        public string[] ExtensionsNonDottedLower
        {
            get => _extensions;
            // Callers that replace the array should keep the documented form: no leading dot,
            // lower case, e.g. "pdf" and not ".PDF".
            internal set => _extensions = value;
        }

        /// <summary>
        /// Zu welcher Mediengattung gehört der mimetyp
        /// </summary>
        public MimeMediaKnownType KnownType => _knownType;

        /// <summary>Zu welchem wellknown Typ gehört der mimetyp.</summary>
        public MimeTypeWellKnownType WellKnownType => _wellKnownType;

        public string FriendlyName => _friendlyName;

        /// <summary>
        /// Gibt an, ob es sich um einen "vendor-specific" Type handelt
        /// </summary>
        public bool IsVendorSpecific => _mimeType.Contains("/vnd.");


        /// <summary>
        /// Linearisierte Darstellung ist im Debugger
        /// </summary>
        /// <returns></returns>
        private string GetDebuggerDisplay()
        {
            // Gives e.g. "application/pdf(PDF)[pdf]" in the debugger.
            return MimeType + "(" + FriendlyName + ")[" + CommaSeparated.GetList(ExtensionsNonDottedLower) + "]";
        }
    }
}
