/*
 * A fixed lookup table for common MIME types that ignores case, filled once by the static
 * constructor through Add. For each type, Add stores a display name and a MimeTypeDescriptor
 * holding its extensions and the two groupings worked out by DetermineKnownType and
 * DetermineWellKnownType. It also maps each extension not yet taken back to that type. Add is
 * private and only the constructor calls it, so the three public methods only read the
 * dictionaries. Unknown keys give "", null or "application/octet-stream" rather than an exception.
 */
using System;
using System.Collections.Generic;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Zuordnung von Mimetypen zu Dateierweiterungen, Mediengattung, wellknown Typ und Anzeigenamen
    /// </summary>
    /// <remarks>
    /// Lookups ignore case. An extension belongs to the first mime type that lists it, so the
    /// order of the table decides, e.g. "xml" gives "text/xml".
    /// </remarks>
    public static class MimeTypeMap
    {
        /// <summary>
        /// Keyed by the full MIME type such as "text/html"; the comparer lets "TEXT/HTML" find the
        /// same entry.
        /// </summary>
        private static readonly Dictionary<string, string> _friendlyNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// One descriptor per MIME type; adding the same type again would replace it, since the
        /// indexer is used rather than Dictionary.Add.
        /// </summary>
        private static readonly Dictionary<string, MimeTypeDescriptor> _descriptors = new Dictionary<string, MimeTypeDescriptor>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps an extension without its dot to a MIME type. An extension listed under two types,
        /// such as "rtf", points only to the type that listed it first.
        /// </summary>
        private static readonly Dictionary<string, string> _mimeTypesByExtension = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Static field initializers run before this body, so the three dictionaries exist when Add
        /// is first called. The order of the calls below decides shared extensions: text/rtf is
        /// added before application/rtf and keeps "rtf".
        /// </summary>
        static MimeTypeMap()
        {
            Add("text/plain", "Text File", "txt", "text", "log");
            Add("text/html", "HyperText Markup Language (HTML)", "html", "htm");
            Add("text/css", "Cascading Style Sheets (CSS)", "css");
            Add("text/csv", "Comma-Separated Values", "csv");
            Add("text/xml", "Extensible Markup Language (XML)", "xml");
            Add("text/rtf", "Rich Text Format", "rtf");
            Add("text/calendar", "iCalendar", "ics");
            Add("text/vcard", "vCard", "vcf");
            Add("application/json", "JavaScript Object Notation (JSON)", "json");
            // Still gets a descriptor listing "xml", but GetMimeTypeByExtension("xml") keeps
            // returning "text/xml", which was registered above.
            Add("application/xml", "Extensible Markup Language (XML)", "xml");
            Add("application/javascript", "JavaScript", "js");
            Add("application/rtf", "Rich Text Format", "rtf");
            Add("application/pdf", "Adobe Portable Document Format", "pdf");
            Add("application/msword", "Microsoft Word", "doc", "dot");
            Add("application/vnd.openxmlformats-officedocument.wordprocessingml.document", "Microsoft Office - OOXML - Word Document", "docx");
            Add("application/vnd.ms-excel", "Microsoft Excel", "xls", "xlt");
            Add("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "Microsoft Office - OOXML - Spreadsheet", "xlsx");
            Add("application/vnd.ms-powerpoint", "Microsoft PowerPoint", "ppt");
            Add("application/vnd.openxmlformats-officedocument.presentationml.presentation", "Microsoft Office - OOXML - Presentation", "pptx");
            Add("application/vnd.ms-outlook", "Microsoft Outlook Item", "msg");
            Add("message/rfc822", "Email Message", "eml");
            Add("application/zip", "Zip Archive", "zip");
            Add("application/gzip", "Gzip Archive", "gz", "tgz");
            Add("application/x-tar", "Tar Archive", "tar");
            Add("application/x-7z-compressed", "7-Zip Archive", "7z");
            // This is also the fallback of GetMimeTypeByExtension, so an unknown extension and
            // "bin" give the same answer.
            Add("application/octet-stream", "Binary Data", "bin");
            Add("application/pkcs7-mime", "S/MIME Message", "p7m", "p7c");
            Add("application/pkcs7-signature", "S/MIME Signature", "p7s");
            Add("application/pkcs10", "PKCS #10 Certification Request", "p10");
            Add("application/x-pkcs12", "PKCS #12 Certificate", "p12", "pfx");
            Add("application/x-x509-ca-cert", "X.509 Certificate", "cer", "crt", "der");
            Add("image/jpeg", "JPEG Image", "jpg", "jpeg", "jpe");
            Add("image/png", "Portable Network Graphics (PNG)", "png");
            Add("image/gif", "Graphics Interchange Format (GIF)", "gif");
            Add("image/bmp", "Bitmap Image", "bmp");
            Add("image/tiff", "Tagged Image File Format (TIFF)", "tif", "tiff");
            Add("image/svg+xml", "Scalable Vector Graphics (SVG)", "svg");
            Add("image/x-icon", "Icon Image", "ico");
            Add("audio/mpeg", "MPEG Audio (MP3)", "mp3", "mpga");
            Add("audio/ogg", "Ogg Audio", "ogg", "oga");
            Add("audio/wav", "Waveform Audio", "wav");
            Add("video/mp4", "MPEG-4 Video", "mp4", "m4v");
            Add("video/mpeg", "MPEG Video", "mpg", "mpeg");
            Add("video/x-msvideo", "Audio Video Interleave (AVI)", "avi");
            Add("video/quicktime", "QuickTime Video", "mov");
        }

        /// <summary>
        /// Nimmt einen Mimetyp in die Tabelle auf; the friendly name first, as the descriptor reads
        /// it when it is built.
        /// </summary>
        private static void Add(string yMimeType, string yFriendlyName, params string[] yExtensionsNonDottedLower)
        {
            _friendlyNames[yMimeType] = yFriendlyName;
            _descriptors[yMimeType] = new MimeTypeDescriptor(yMimeType, yExtensionsNonDottedLower,
                                                             DetermineKnownType(yMimeType), DetermineWellKnownType(yMimeType));
            foreach (string extension in yExtensionsNonDottedLower)
            {
                // The first registration wins; with the indexer alone, a later type would silently
                // take the extension over.
                if (!_mimeTypesByExtension.ContainsKey(extension))
                {
                    _mimeTypesByExtension[extension] = yMimeType;
                }
            }
        }

        /// <summary>
        /// Die Mediengattung nach dem Medientyp vor dem '/'
        /// </summary>
        private static MimeMediaKnownType DetermineKnownType(string yMimeType)
        {
            // The part before the first '/' picks the group, e.g. "image/png" gives "image" and so
            // Image. The match is case-sensitive and needs a '/': without one, IndexOf returns -1
            // and Substring throws. Every table entry has one.
            switch (yMimeType.Substring(0, yMimeType.IndexOf('/')))
            {
                case "text":
                    return MimeMediaKnownType.Text;
                case "audio":
                    return MimeMediaKnownType.Audio;
                case "video":
                    return MimeMediaKnownType.Video;
                case "image":
                    return MimeMediaKnownType.Image;
                case "application":
                    return MimeMediaKnownType.Application;
            }
            // Types whose group is not listed, such as "message/rfc822", end here.
            return MimeMediaKnownType.Unknown;
        }

        private static MimeTypeWellKnownType DetermineWellKnownType(string yMimeType)
        {
            // Exact, case-sensitive match on the whole type. MP3 and Ogg audio share one member,
            // and every other table entry gets None.
            switch (yMimeType)
            {
                case "application/pdf":
                    return MimeTypeWellKnownType.Wellknown_PDF;
                case "application/msword":
                    return MimeTypeWellKnownType.Wellknown_MSWordDOC;
                case "application/vnd.openxmlformats-officedocument.wordprocessingml.document":
                    return MimeTypeWellKnownType.Wellknown_MSWordDOCX;
                case "application/vnd.ms-excel":
                    return MimeTypeWellKnownType.Wellknown_MSExcelXLS;
                case "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet":
                    return MimeTypeWellKnownType.Wellknown_MSExcelXLSX;
                case "application/vnd.ms-outlook":
                    return MimeTypeWellKnownType.Wellknown_MSOutlook;
                case "video/mp4":
                    return MimeTypeWellKnownType.Video_MP4;
                case "audio/mpeg":
                case "audio/ogg":
                    return MimeTypeWellKnownType.Audio_MP3_OGG;
            }
            return MimeTypeWellKnownType.None;
        }

        /// <summary>
        /// Der Anzeigename eines Mimetyps, "" für einen unbekannten
        /// </summary>
        public static string GetFriendlyName(string yMimeType)
        {
            string friendlyName;
            // Only surrounding blanks are trimmed, so a value with parameters like "text/plain;
            // charset=utf-8" is not found and gives "". A null argument throws at Trim.
            return _friendlyNames.TryGetValue(yMimeType.Trim(), out friendlyName) ? friendlyName : "";
        }

        /// <summary>
        /// Die Beschreibung eines Mimetyps (ohne Parameter, z.B. "application/pdf"), null für einen unbekannten
        /// </summary>
        public static MimeTypeDescriptor GetDescriptionByMimeType(string yMimeType)
        {
            MimeTypeDescriptor descriptor;
            // The same descriptor object stored by Add is returned on every call for a type.
            return _descriptors.TryGetValue(yMimeType.Trim(), out descriptor) ? descriptor : null;
        }

        /// <summary>
        /// Der Mimetyp zu einer Dateierweiterung in ungedotteter Schreibweise; "application/octet-stream"
        /// für eine unbekannte
        /// </summary>
        public static string GetMimeTypeByExtension(string yExtensionNonDotted)
        {
            string mimeType;
            // The key is neither trimmed nor stripped of a dot, so ".pdf" misses and returns
            // "application/octet-stream", while "PDF" finds "application/pdf". A null key makes
            // TryGetValue throw ArgumentNullException.
            return _mimeTypesByExtension.TryGetValue(yExtensionNonDotted, out mimeType) ? mimeType : "application/octet-stream";
        }
    }
}
