using System;
using System.Collections.Generic;
using System.IO;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.ListControls
{
    #region Exportwriter-Basisklasse

    /// <summary>
    /// Basis-Klasse für Exportschreiber für PELMETRAList-Alike-Controls (z.B. .CSV-Export, ...).
    /// Neue Schreiber werden beim statischen C'tor dieser Klasse über SpecializedWriters registriert.
    /// </summary>
    public abstract class PELMETRAListControlExportTabelleWriterBase
    {
        #region Parameter-Klasse

        /// <summary>
        /// Parameter (unabhängig vom Ausgabeformat) für die Ausgabe von PELMETRAList-Datenzeilen.
        /// </summary>
        [Serializable]
        public class PELMETRAListControlExportTabelleWriteParameters
        {
            /// <summary>
            /// Empty by default, so a delimited export without a separator set runs the fields
            /// together; the fixed-width and CSV writers pass their own separator and ignore this
            /// one.
            /// </summary>
            private string _separator = "";
            private bool _writeColumnNames;
            /// <summary>
            /// Trenner für die einzelnen Datenfelder
            /// </summary>
            public string Separator
            { 
                get { return _separator; }
                set { _separator = value; }
            }

            /// <summary>
            /// Sollen die Spaltennamen (SpaltenHeader-Texte) geschrieben werden?
            /// </summary>
            public bool WriteColumnNames
            { 
                get { return _writeColumnNames; }
                set { _writeColumnNames = value; }
            }

            /// <summary>
            /// A fresh Progress per parameter object, so callers that never set it can still have
            /// IncrementCount called on it by every writer.
            /// </summary>
            private Progress _progress = new Progress();
            /// <summary>
            /// Progress-Objekt, um dem Aufrufer Fortschritte mitzuteilen.
            /// </summary>
            public Progress Progress
            { 
                get { return _progress; }
                set { _progress = value; }
            }

            /// <summary>
            /// Default-C'tor
            /// </summary>
            public PELMETRAListControlExportTabelleWriteParameters() { }

            /// <summary>
            /// C'tor, der Trenner und WriteColumnNames direkt übernimmt.
            /// </summary>
            public PELMETRAListControlExportTabelleWriteParameters(string ySeparator, bool yWriteColumnNames)
            {
                _separator = ySeparator;
                _writeColumnNames = yWriteColumnNames;
            }
        }

        #endregion
        
        /// <summary>
        /// Keeps registration order for RegisteredWriters, while the table below gives lookup by
        /// internal name; both must always hold the same writers.
        /// </summary>
        private static List<PELMETRAListControlExportTabelleWriterBase> _registeredWriters = new List<PELMETRAListControlExportTabelleWriterBase>();
        private static HashtableEx<string, PELMETRAListControlExportTabelleWriterBase> _htexWritersByInternalName = new HashtableEx<string, PELMETRAListControlExportTabelleWriterBase>();

        /// <summary>
        /// interne, nicht sichtbare Bezeichnung für diesen Writer - MUSS sich unterscheiden von den anderen.
        /// Da die internal-Namen der Writer auch in den INITs gespeichert werden können (der Ausgabeformat-Combo
        /// in den Exportdialogen), sollten die internal-Namen auch über mehrere Minor-Releases hinweg konstant
        /// sein. Also nicht ändern, wenn das Zielformat selbst gleich bleibt.
        /// </summary>
        public abstract string InternalName { get; }

        /// <summary>
        /// Sichtbarer Name des Dateityps, wie in Exportdialogen angezeigt
        /// </summary>
        public abstract string FileTypeName { get; }

        /// <summary>
        /// Endung (ohne Punkt) von Dateien dieses Typs
        /// </summary>
        public abstract string FileTypeExtensionNonDotted { get; }

        /// <summary>
        /// Datenzeilen (und ggf. Spaltennamenbezeichnungszeile) in die Ziel-Datei schreiben.
        /// Alle benötigten Objekte werden als Parameter übergeben.
        /// <paramref name="yParameters"/> spezifiziert verschiedene globale Dinge, die vom Format unabhängig sind.
        /// </summary>
        public abstract void WriteToFile(PELMETRAListControlExportTabelle yTabelle, FileStream yFS, PELMETRAListControlExportTabelleWriteParameters yParameters, ExceptionListener yListener);

        /// <summary>
        /// Neuen Writer registrieren - ein bereits registrierter Writer mit gleichem internen Namen wird ersetzt
        /// </summary>
        public static void RegisterWriter(PELMETRAListControlExportTabelleWriterBase yWriter)
        {
            if (yWriter != null)
            {
                // A missing name is expected to give null here, since the null check below decides
                // between replacing and adding.
                PELMETRAListControlExportTabelleWriterBase w = _htexWritersByInternalName[yWriter.InternalName];
                if (w != null)
                {
                    // The replaced writer leaves the ordered list and the newcomer goes to the
                    // end, so re-registering a name moves it to the last position.
                    _registeredWriters.Remove(w);
                }
                _htexWritersByInternalName[yWriter.InternalName] = yWriter;
                _registeredWriters.Add(yWriter);
            }
        }

        /// <summary>
        /// Writer wieder abmelden
        /// </summary>
        public static void UnRegisterWriter(string yInternalName)
        {
            // Unknown names are ignored: only a found writer is removed from both collections.
            PELMETRAListControlExportTabelleWriterBase w = _htexWritersByInternalName[yInternalName];
            if (w != null)
            {
                _registeredWriters.Remove(w);
                _htexWritersByInternalName.Remove(yInternalName);
            }
        }

        /// <summary>
        /// Registrierte Writer holen
        /// </summary>
        public static IReadOnlyList<PELMETRAListControlExportTabelleWriterBase> RegisteredWriters
        {
            // The live list is handed out, so later Register or UnRegister calls show up in it and
            // a caller enumerating it at that moment will fail.
            get { return _registeredWriters; }
        }

        /// <summary>
        /// Runs before the first static member is used, so RegisteredWriters is filled with the
        /// built-in writers before any caller reads it.
        /// </summary>
        static PELMETRAListControlExportTabelleWriterBase()
        {
            SpecializedWriters.RegisterWriters();
        }
    }

    #endregion
}
