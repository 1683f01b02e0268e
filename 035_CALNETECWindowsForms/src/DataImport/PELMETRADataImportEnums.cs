using System;

namespace CALNETEC.Windows.Forms.DataImport
{
    /// <summary>
    /// Datentyp einer Import-Spalte; wird als Zahl im Xml gespeichert.
    /// </summary>
    [Serializable]
    public enum PELMETRADataImportFieldDataType
    {
        Undefined = 0,
        Boolean = 1,
        String = 2,
        Integer = 3,
        Decimal = 4,
        DateTime = 5,
        Guid = 6,
        LongInteger = 7,
        Double = 8
    }

    /// <summary>
    /// Art des Imports.
    /// </summary>
    [Serializable]
    public enum PELMETRADataImportType
    {
        ImportNew = 0
    }

    /// <summary>
    /// Umgang mit schon vorhandenen Datensätzen.
    /// </summary>
    [Serializable]
    public enum PELMETRADataImportHandleExistingType
    {
        Ignore = 0
    }

    /// <summary>
    /// Herkunft der Rohdaten: Text (Datei oder Zwischenablage) oder Datenbank.
    /// </summary>
    [Serializable]
    public enum PELMETRADataImportSourceType
    {
        TextDataSource = 0,
        DBDataSource = 1
    }

    /// <summary>
    /// Herkunft der Rohdaten einer Text-Quelle.
    /// </summary>
    [Serializable]
    public enum PELMETRADataImportRawTextDataType
    {
        FilePath = 0,
        Clipboard = 1
    }
}
