using System;
using System.Runtime.InteropServices;
using System.Collections;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common
{
    /// <summary>
    /// Verbindung zur Datenfernübertragung. Hauptsächlich Wählverbindung
    /// </summary>
    [Serializable]
    public class DFUEConnectionHolder
    {
        #region private
        /// <summary>
        /// ID bestehender Verbindung im Netzwerkverbindungsmanager,
        /// die durch diese Instanz verwaltet wird
        /// </summary>
        uint _connectionID = 0;

        string _connectionName = string.Empty;
        /// <summary>
        /// All bits set marks "no dial attempt made or attempt failed", so Succeeded stays false
        /// until a result of 0 is stored.
        /// </summary>
        uint _result = 0xFFFFFFFF;
        #endregion private

        #region internal
        /// <summary>
        /// Nur durch NetHelpers zu instanzieren
        /// </summary>
        /// <param name="yConnectionName">Name bestehender Verbindung im Netzwerkverbindungsmanager, die verwaltet wird. <para>Bsp.: INTERNET</para></param>
        /// <param name="yResult"></param>
        /// <param name="yConnectionID"></param>
        internal DFUEConnectionHolder(string yConnectionName, uint yResult, uint yConnectionID)
        {
            _connectionName = yConnectionName;
            _result = yResult;
            _connectionID = yConnectionID;
        }
        #endregion internal

        #region public
        /// <summary>
        /// Name bestehender Verbindung im Netzwerkverbindungsmanager, die verwaltet wird
        /// </summary>
        public string ConnectionName
        {
            get
            {
                return _connectionName;
            }
        }

        /// <summary>
        /// false, falls das Öffnen fehlgeschlagen ist
        /// </summary>
        public bool Succeeded
        {
            get
            {
                // Only a result of exactly 0 counts as success. Any other value, including the
                // all-bits-set default, is a failure code.
                return _result == 0;
            }
        }

        /// <summary>
        /// Ergebnis des Verbindungsversuchs
        /// </summary>
        public uint Result
        {
            get
            {
                return _result;
            }
        }

        /// <summary>
        /// ConnectionID bestehender Verbindung im Netzwerkverbindungsmanager, die verwaltet wird
        /// </summary>
        public uint ConnectionID
        {
            get
            {
                return _connectionID;
            }
        }

        /// <summary>
        /// Letzter Fehler im String- Format
        /// </summary>
        public string ErrorString
        {
            get
            {
                // The message is looked up on every access from the stored result code, so it
                // describes the last open attempt of this instance.
                return NativeMethods.GetDFUEErrorMessage(_result);
            }
        }
        #endregion public
    }

    /// <summary>
    /// Funktionen für RFÜ, VFÜ, etc.
    /// </summary>
    public class NetHelpers
    {
        private const int ERROR_SUCCESS = 0;
        private const int ERROR_BUFFER_TOO_SMALL = 603;
        private const uint INTERNET_DIAL_UNATTENDED = 0x8000;
        private const int RAS_MaxEntryName = 256;
        private const int MAX_PATH = 260;

        /// <summary>
        /// Zeigt alle verfügbaren Entry- Namen für RFÜ und VFÜ an
        /// </summary>
        /// <returns>String- Array der verfügbaren Entry- Namen</returns>
        public static string[] GetDFUEEntryNames()
        {
            string[] ret = new string[0];
            ArrayList lstEntries = new ArrayList();
            // The size of one managed RASENTRYNAME is used both as the initial buffer size and as
            // the dwSize version stamp that RasEnumEntries checks.
            int structSize = Marshal.SizeOf(
               typeof(RASENTRYNAME));
            int structReSize = structSize;
            int entryNameLength = 0;
            bool resizeTried = true;
            // Prüfen ob die Auflösung der Entries fehlschlägt
            int result = 0;
            using (HGlobalMemory block = new HGlobalMemory(structReSize))
            {
                try
                {
                    while (resizeTried)
                    {
                        // dwSize must be written into the first entry before every call, because
                        // the buffer is reallocated on retry and the new memory does not carry the
                        // value over.
                        Marshal.WriteInt32(block.MemoryPointer,
                           structSize);
                        result = NativeMethods.RasEnumEntries(
                           IntPtr.Zero, IntPtr.Zero, block.MemoryPointer,
                           ref structReSize, out entryNameLength);
                        // On ERROR_BUFFER_TOO_SMALL, the API has written the required byte count
                        // into structReSize. The loop grows the block to that size and calls again
                        // until a different result comes back.
                        resizeTried = (result == ERROR_BUFFER_TOO_SMALL);
                        if (resizeTried)
                        {
                            block.ResizeMemory(structReSize);
                        }
                    }

                    if (result == ERROR_SUCCESS)
                    {
                        IntPtr nIter = block.MemoryPointer;
                        // entryNameLength holds the number of entries returned. Entries sit back
                        // to back, each structSize bytes apart.
                        for (int i = 0; i < entryNameLength; i++)
                        {
                            RASENTRYNAME entryName = (RASENTRYNAME)
                               Marshal.PtrToStructure(nIter, typeof(RASENTRYNAME));
                            // Entries with an empty name are skipped so the result lists only
                            // usable connection names.
                            if (entryName.szEntryName != string.Empty)
                            {
                                lstEntries.Add(entryName.szEntryName);
                            }
                            // The pointer is advanced through ToInt64 so the address arithmetic
                            // does not overflow on 64-bit processes.
                            nIter = new IntPtr(nIter.ToInt64() + structSize);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugLogE.WriteLine(new ExceptionInfo(ex));
                    // Any exception discards the entries collected so far, so the caller gets
                    // either a complete list or an empty one.
                    lstEntries.Clear();
                }
            }
            // An empty or failed enumeration returns an empty array, never null.
            if (lstEntries.Count > 0)
            {
                // Alphabetisch sortieren
                lstEntries.Sort();
                ret = (string[])lstEntries.ToArray(typeof(string));
            }
            else
            {
                ret = new string[0];
            }
            return ret;
        }

        /// <summary>
        /// Öffnet eine vorhandene Verbindung im Netzwerkverbindungsmanager, sofern nicht bereits offen.
        /// <para>Ev. DFUEConnectionHolder.Succeeded beachten.</para>
        /// </summary>
        /// <param name="yConnectionName">Name einer vorhandenen Verbindung im Netzwerkverbindungsmanager (z.B. INTERNET)</param>
        /// <param name="yListener">ExceptionListener zum Abspeichern einer evtl. Exception (fachtechnischer Fehler, nicht Result).</param>
        /// <returns>DFUEHolder mit dem Verbindungsstatus abhängigen Werten.</returns>
        public static DFUEConnectionHolder OpenDFUEConnection(string yConnectionName, ExceptionListener yListener)
        {
            uint connectionID = 0;
            uint result = 0xFFFFFFFF;
            ExceptionListener lsnr = yListener.NewSubListener
               ("OpenDFUEConnection");
            // For a null or empty name no dial attempt is made. The holder then carries connection
            // ID 0 and the failure result, so Succeeded is false.
            if (yConnectionName != null && yConnectionName != string.Empty)
            {
                try
                {
                    // The unattended flag dials without showing a dialog. A non-zero return is
                    // kept in the holder as the error result, and no exception is raised for it.
                    result = NativeMethods.InternetDial(
                       IntPtr.Zero, yConnectionName,
                       INTERNET_DIAL_UNATTENDED, out connectionID, 0);
                }
                catch (Exception ex)
                {
                    lsnr.AddExceptionInfo(new ExceptionInfo(ex));
                    connectionID = 0;
                    // An exception is recorded on the sub-listener and is mapped to the same
                    // failure values used when no dial was attempted.
                    result = 0xFFFFFFFF;
                }
            }

            return new DFUEConnectionHolder(yConnectionName, result, connectionID);
        }

        /// <summary>
        /// Schließt eine vorhandene Verbindung im Netzwerkverbindungsmanager.
        /// </summary>
        /// <param name="yConnectionID">Erhalten bei OpenDFUEConnection</param>
        /// <param name="yListener">ExceptionListener zum Abspeichern einer evtl. Exception (fachtechnischer Fehler, nicht Result).</param>
        /// <returns>Erfolg (true) bzw. Mißerfolg (<c>false</c>)</returns>
        public static bool CloseDFUEConnection(uint yConnectionID, ExceptionListener yListener)
        {
            bool ok = true;
            ExceptionListener lsnr = yListener.NewSubListener
               ("CloseDFUEConnection");
            try
            {
                // A return value of 0 means the hang-up succeeded. Any other return value, or an
                // exception, yields false.
                ok = NativeMethods.InternetHangUp(yConnectionID, 0) == 0;
            }
            catch (Exception ex)
            {
                lsnr.AddExceptionInfo(new ExceptionInfo(ex));
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// CharSet.Auto together with ByValTStr sizes the inline strings in platform characters.
        /// The +1 reserves room for the terminating null, as the native layout expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct RASENTRYNAME
        {
            public int dwSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxEntryName + 1)]
            public string szEntryName;
            public int dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH + 1)]
            public string szPhonebook;
        }
    }
}
