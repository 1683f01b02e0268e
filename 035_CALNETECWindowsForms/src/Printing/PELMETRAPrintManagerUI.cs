using System;
using System.Runtime.InteropServices;

namespace CALNETEC.Windows.Forms.Printing
{
    public sealed class PELMETRAPrintManagerUI : IDisposable
    {
        /// <summary>
        /// Funktion um Drucker via Winspool zu setzen. Kann sein, dass hier Admin-Rechte fehlen!
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SetDefaultPrinter(string yName);

        /// <summary>
        /// Passes the technical PrinterName, not DisplayName. Returns false when the call fails;
        /// Marshal.GetLastWin32Error then gives the cause.
        /// </summary>
        public bool SetDefaultPrinter(PELMETRAPrinterInfo yPI)
        {
            return SetDefaultPrinter(yPI.PrinterName);
        }

        /// <summary>
        /// ruft die verfügbaren Drucker ab, WMI-Dienst muss installiert sein
        /// </summary>
        /// <returns></returns>
        public PELMETRAPrinterInfo[] GetWMIPrinterInfos()
        {
            return PELMETRAPrinterInfo.GetWMIPrinterInfos();
        }

        public PELMETRAPrinterInfo GetWMIPrinterInfo(string yPrinterName)
        {
            return PELMETRAPrinterInfo.GetWMIPrinterInfo(yPrinterName);
        }

        #region IDisposable Members
        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
            // Hier ist nichts
        }
        #endregion
    }
}
