using System;

namespace CALNETEC.Mime
{
    /// <summary>
    /// Well-knowntypen in bezug auf Clients, welche spezielle Behandlungsmimetums erfordern
    /// </summary>
    [Serializable]
    public enum MimeTypeWellKnownType
    {
        /// <summary>Generic nicht weiter interessant</summary>
        None = 0,
        /// <summary>PDF-Dokument mimetyp</summary>
        Wellknown_PDF,
        /// <summary>Word-Dokument mimetyp</summary>
        Wellknown_MSWordDOC,
        /// <summary>Word-Dokument mimetyp</summary>
        Wellknown_MSWordDOCX,
        /// <summary>Excel-Dokument mimetyp</summary>
        Wellknown_MSExcelXLS,
        /// <summary>Excel-Dokument mimetyp</summary>
        Wellknown_MSExcelXLSX,
        /// <summary>Outlook/Exchange</summary>
        Wellknown_MSOutlook,
        /// <summary>Video/MP4</summary>
        Video_MP4,
        /// <summary>Audio/MP3/OGG</summary>
        Audio_MP3_OGG,
        /// <summary>Katalog-HTML</summary>
        Wellknown_E2KHTML,
        /// <summary>Katalog-Json</summary>
        Wellknown_E2KJSON
    }
}
