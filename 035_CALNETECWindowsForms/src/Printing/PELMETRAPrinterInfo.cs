/*
 * Reads printers from WMI's Win32_Printer class and wraps each one as a PELMETRAPrinterInfo. Every
 * property of the WMI object is copied by name into a PELMETRANameObjectPairCollection.
 * ReadPrinterInfosFromWMIPrinterSettings then derives the name, port, default, local, network and
 * terminal-server flags and a display name from that copy, so later reads never query WMI again.
 * Lookups either list all printers or query one printer by name; query failures are logged through
 * DebugLogE and give an empty array or null instead of an exception. Instances compare by
 * DisplayName so that lists of them can be sorted.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace CALNETEC.Windows.Forms.Printing
{
    [Serializable]
    public class PELMETRAPrinterInfo : IComparable<PELMETRAPrinterInfo>
    {
        /// <summary>
        /// Bit flags as held in the Win32_Printer Attributes value; several combine in one number,
        /// for example 0x44 is DEFAULT | LOCAL and ToString renders it as "DEFAULT, LOCAL".
        /// </summary>
        [Serializable]
        [Flags]
        public enum WMIPrinterAttributes
        {
            None = 0,
            QUEUED = 0x00000001,
            DIRECT = 0x00000002,
            DEFAULT = 0x00000004,
            SHARED = 0x00000008,
            NETWORK = 0x00000010,
            HIDDEN = 0x00000020,
            LOCAL = 0x00000040,
            ENABLEDEVQ = 0x00000080,
            KEEPPRINTEDJOBS = 0x00000100,
            DO_COMPLETE_FIRST = 0x00000200,
            WORK_OFFLINE = 0x00000400,
            ENABLE_BIDI = 0x00000800,
            RAW_ONLY = 0x00001000,
            PUBLISHED = 0x00002000,
            FAX = 0x00004000,
            TS = 0x00008000,
            PUSHED_USER = 0x00020000,
            PUSHED_MACHINE = 0x00040000,
            MACHINE = 0x00080000,
            FRIENDLY_NAME = 0x00100000
        }

        /// <summary>
        /// Derived flags; only ReadPrinterInfosFromWMIPrinterSettings sets them, and they stay
        /// false when no WMI data was read.
        /// </summary>
        private bool _isDefault;
        private bool _isDriverOnly;
        private bool _isLocal;
        private bool _isNetwork;
        private bool _isTerminalServer;
        private WMIPrinterAttributes _attributes;
        /// <summary>
        /// Excluded from serialization, so a deserialized instance has a null settings collection
        /// and WMI_PrinterSettingsCollection returns null, while the derived fields survive.
        /// </summary>
        [NonSerialized]
        private PELMETRANameObjectPairCollection _wmi_printersettings_collection;

        /// <summary>
        /// ruft die verfügbaren Drucker ab, WMI-Dienst muss installiert sein
        /// </summary>
        /// <returns></returns>
        public static PELMETRAPrinterInfo[] GetWMIPrinterInfos()
        {
            List<PELMETRAPrinterInfo> l = new();

            // The list is returned even when enumeration throws, so the result can be empty or
            // hold only the printers read before the failure.
            try
            {
                ManagementObjectSearcher mos = new("SELECT * FROM Win32_Printer");
                foreach (ManagementObject printer in mos.Get())
                {
                    PELMETRAPrinterInfo p = new(printer);
                    l.Add(p);
                }
            }
            catch (System.Exception x)
            {
                DebugLogE.WriteLine(new ExceptionInfo(x));
            }

            return l.ToArray();
        }

        public static PELMETRAPrinterInfo GetWMIPrinterInfo(string yPrinterName)
        {
            PELMETRAPrinterInfo r = null;

            try
            {
                // Returns null both when no printer has that name and when the query or the
                // constructor throws; the exception is only logged.
                ManagementObject printer = GetWMIPrinterManagementObject(yPrinterName);
                if (printer is not null)
                {
                    r = new PELMETRAPrinterInfo(printer);
                }
            }
            catch (System.Exception x)
            {
                DebugLogE.WriteLine(new ExceptionInfo(x));
            }

            return r;
        }

        private static ManagementObject GetWMIPrinterManagementObject(string yPrinterName)
        {
            try
            {
                // The name goes inside a single-quoted WQL literal, so backslashes are doubled and
                // apostrophes escaped; a share name such as \\srv\P becomes \\\\srv\\P in the
                // query.
                string escapedName = yPrinterName?.Replace("\\", "\\\\").Replace("'", "\\'");
                string wql = string.Format("SELECT * FROM Win32_Printer WHERE Name = '{0}'", escapedName);
                ManagementObjectSearcher seaPrinter = new(wql);
                // Only the first match is returned; when the query finds nothing or throws, the
                // method ends with null.
                foreach (ManagementObject printer in seaPrinter.Get())
                {
                    return printer;
                }
            }
            catch (System.Exception x)
            {
                DebugLogE.WriteLine(new ExceptionInfo(x));
            }

            return null;
        }

        /// <summary>
        /// Start as empty strings so that an instance built by name for a printer that WMI does not
        /// find still returns non-null names.
        /// </summary>
        private string _printerName = "";
        private string _displayName = "";
        private string _portName = "";

        /// <summary>
        /// ist der Default-Drucker
        /// </summary>
        public bool IsDefault => _isDefault;

        /// <summary>
        /// hat keinen (ansprechbaren) Port, nur Name und DriverName, skipped bei Auswertungen
        /// </summary>
        public bool IsDriverOnly => _isDriverOnly;

        /// <summary>
        /// ist lokal
        /// </summary>
        public bool IsLocal => _isLocal;

        /// <summary>
        /// ist ein Netzwerk-Drucker
        /// </summary>
        public bool IsNetwork => _isNetwork;

        /// <summary>
        /// ist ein Netzwerk-Drucker für Terminal-Sessions
        /// </summary>
        public bool IsTerminalServer => _isTerminalServer;

        /// <summary>
        /// erstellt ein neues PELMETRAPrinterInfo anhand eines WMI-Printers
        /// </summary>
        private PELMETRAPrinterInfo(ManagementObject yPrinter)
        {
            // Copies the WMI properties the same way ReadFromWMIManagementObject does, then
            // derives the typed fields from the copy.
            _wmi_printersettings_collection = new();
            foreach (PropertyData pd in yPrinter.Properties)
            {
                // Aus Geschwindigkeitsgründen hier dirket auf Collection einhängen
                _wmi_printersettings_collection.AddEntry(pd.Name, pd.Value);
            }
            ReadPrinterInfosFromWMIPrinterSettings();
        }

        public PELMETRAPrinterInfo(string yPrinterName)
        {
            // When no printer matches, the collection stays null, no fields are derived and the
            // instance keeps empty names and false flags.
            ManagementObject printerMO = GetWMIPrinterManagementObject(yPrinterName);
            if (printerMO is not null)
            {
                _wmi_printersettings_collection = new();
                ReadFromWMIManagementObject(printerMO);
                ReadPrinterInfosFromWMIPrinterSettings();
            }
        }

        private void ReadFromWMIManagementObject(ManagementObject yPrinter)
        {
            // Cleared first so that reading another object replaces the earlier values instead of
            // adding to them.
            _wmi_printersettings_collection.Clear();
            foreach (PropertyData pd in yPrinter.Properties)
            {
                // Aus Geschwindigkeitsgründen hier dirket auf Collection einhängen
                _wmi_printersettings_collection.AddEntry(pd.Name, pd.Value);
            }
        }

        private void ReadPrinterInfosFromWMIPrinterSettings()
        {
            if (_wmi_printersettings_collection is not null)
            {
                // Attributes is read as uint and cast to the flags enum; IsTerminalServer below
                // comes from its TS bit (0x8000) rather than from a separate WMI property.
                _attributes = (WMIPrinterAttributes)_wmi_printersettings_collection.GetValue<uint>("Attributes");

                _printerName = _wmi_printersettings_collection.GetValue<string>("Name");
                _portName = _wmi_printersettings_collection.GetValue<string>("PortName");
                _isDefault = _wmi_printersettings_collection.GetValue<bool>("Default");
                // A port name containing a colon marks the printer as driver-only.
                _isDriverOnly = _portName.Contains(":");
                _isLocal = _wmi_printersettings_collection.GetValue<bool>("Local");
                _isNetwork = _wmi_printersettings_collection.GetValue<bool>("Network");
                _isTerminalServer = _attributes.HasFlag(WMIPrinterAttributes.TS);
                // Normalisieren
                _displayName = Normalize(_printerName);
            }
        }

        /// <summary>
        /// Names with a backslash are split at the last backslash. The part before it comes from
        /// PELMETRALeft and the part after it from PELMETRASubstring; all backslashes are removed
        /// from the first part, and the result reads "&lt;printer&gt; an &lt;server&gt;". Names
        /// without a backslash, such as "Drucker1", are returned unchanged.
        /// </summary>
        private string Normalize(string yPrinterName)
        {
            string result = yPrinterName;

            if (yPrinterName.Contains('\\'))
            {
                string server = yPrinterName.PELMETRALeft(yPrinterName.LastIndexOf('\\'));
                string printer = yPrinterName.PELMETRASubstring(yPrinterName.LastIndexOf('\\') + 1);
                result = string.Format("{0} an {1}", printer, server.Replace(@"\", ""));
            }

            return result;
        }

        public string PrinterName => _printerName;

        public string DisplayName => _displayName;

        public string PortName => _portName;

        public WMIPrinterAttributes Attributes => _attributes;

        public PELMETRANameObjectPairCollection WMI_PrinterSettingsCollection => _wmi_printersettings_collection;

        /// <summary>
        /// Used by List.Sort in the printer list control; string.CompareTo compares
        /// culture-sensitively, so "&lt;printer&gt; an &lt;server&gt;" entries sort by printer name
        /// first.
        /// </summary>
        int IComparable<PELMETRAPrinterInfo>.CompareTo(PELMETRAPrinterInfo other) => DisplayName.CompareTo(other.DisplayName);
    }
}
