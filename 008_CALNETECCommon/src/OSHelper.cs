using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.InteropServices;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common
{
    /// <summary>
    /// Hilfsfunktionen für Betriebssystem- bezogene Aspekte
    /// </summary>
    public static class OSHelper
    {
        #region public

        /// <summary>
        /// Bekannte Windows- Versionen
        /// </summary>
        public enum WellKnownOS
        {
            /// <summary>
            /// Windows XP (ohne Service Packs)
            /// </summary>
            WindowsXP = 1,

            /// <summary>
            /// Windows XP (mit Service Pack 1)
            /// </summary>
            WindowsXPSP1,

            /// <summary>
            /// Windows XP (mit Service Pack 2)
            /// </summary>
            WindowsXPSP2,

            /// <summary>
            /// Windows XP (mit Service Pack 3)
            /// </summary>
            WindowsXPSP3,

            /// <summary>
            /// Windows Vista (ohne Service Packs)
            /// </summary>
            WindowsVista = 5,

            /// <summary>
            /// Windows Vista (mit Service Pack 1)
            /// </summary>
            WindowsVistaSP1,

            /// <summary>
            /// Windows Vista (mit Service Pack 2)
            /// </summary>
            WindowsVistaSP2,

            /// <summary>
            /// Windows 7 (ohne Service Packs)
            /// </summary>
            Windows7 = 8,

            /// <summary>
            /// Windows 7 (mit Service Pack 1)
            /// </summary>
            Windows7SP1,

            /// <summary>
            /// Windows 8 (ohne Service Packs)
            /// </summary>
            Windows8 = 10,

            /// <summary>
            /// Windows 8.1 (ohne Service Packs)
            /// </summary>
            Windows8Point1,

            /// <summary>
            /// Windows 10 (ohne Service Packs)
            /// </summary>
            Windows10,

            /// <summary>
            /// Windows 11 (ohne Service Packs)
            /// </summary>
            Windows11,
        }

        /// <summary>
        /// Prüft, ob überhaupt ein Windows- Betriebssystem vorliegt
        /// </summary>
        /// <returns><c>true</c> bei Windows 95/ 98/ NT/ XP/ Vista/ 7 etc., <c>false</c> bei andeem Betriebssystem.</returns>
        public static bool IsWindows()
        {
            // Only the NT platform counts as Windows here. Any other PlatformID value returns
            // false.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Prüft, ob Windows 2000 oder älter aktiv ist
        /// </summary>
        /// <returns><c>true</c> für Windows 2000 oder älter. Andernsfalls (selbst bei anderem Betriebssystem) <c>false</c></returns>
        public static bool IsWindows2000OrOlder()
        {
            // Versions below 5.1 are 2000 or older. 5.0 is included, and 5.1 is excluded.
            if (IsWindows() &&
               Environment.OSVersion.Version.CompareTo(new Version(5, 1)) < 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Prüft, ob Windows XP (oder glechwertig) oder neuer aktiv ist
        /// </summary>
        /// <returns><c>true</c> für Windows XP oder neuer. Andernsfalls (selbst bei anderem Betriebssystem) <c>false</c></returns>
        public static bool IsXPOrNewer()
        {
            // The threshold is version 5.1, compared with Version.CompareTo. Build and revision of
            // the running system take part in the comparison, but 5.1 itself already satisfies it.
            if (IsWindows() &&
               Environment.OSVersion.Version.CompareTo(new Version(5, 1)) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Prüft, ob Windows Vista (oder glechwertig) oder neuer aktiv ist
        /// </summary>
        /// <returns><c>true</c> für Vista oder neuer. Andernsfalls (selbst bei anderem Betriebssystem) <c>false</c></returns>
        public static bool IsVistaOrNewer()
        {
            if (IsWindows() &&
               Environment.OSVersion.Version.CompareTo(new Version(5, 2)) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Windows 7 (inkl. Service Packs) oder höher? (selbst bei anderem Betriebssystem <c>false</c>)
        /// </summary>
        public static bool IsWindows7OrGreater { get { return IsWindowsVersionOrNewer(WellKnownOS.Windows7); } }

        /// <summary>
        /// Windows 7 mit Service Pack 1 (oder höheren, was nicht vorgesehen ist) ? (selbst bei anderem Betriebssystem <c>false</c>)
        /// </summary>
        public static bool IsWindows7SP1OrGreater { get { return IsWindowsVersionOrNewer(WellKnownOS.Windows7SP1); } }

        /// <summary>
        /// Windows 8 (inkl. Service Packs) oder höher? (selbst bei anderem Betriebssystem <c>false</c>)
        /// </summary>
        public static bool IsWindows8OrGreater { get { return IsWindowsVersionOrNewer(WellKnownOS.Windows8); } }

        /// <summary>
        /// Windows 8.1 (inkl. Service Packs) oder höher? (selbst bei anderem Betriebssystem <c>false</c>)
        /// </summary>
        public static bool IsWindows8Point1OrNewer { get { return IsWindowsVersionOrNewer(WellKnownOS.Windows8Point1); } }

        /// <summary>
        /// Windows 10 (oder höher)? (selbst bei anderem Betriebssystem <c>false</c>)
        /// </summary>
        public static bool IsWindows10OrNewer { get { return IsWindowsVersionOrNewer(WellKnownOS.Windows10); } }

        /// <summary>
        /// Windows 11 (oder höher)? (selbst bei anderem Betriebssystem <c>false</c>)
        /// </summary>
        public static bool IsWindows11OrNewer { get { return IsWindowsVersionOrNewer(WellKnownOS.Windows11); } }

        /// <summary>
        /// Prüft, ob ein Windows- Server aktiv ist
        /// </summary>
        public static bool IsWindowsServer
        {
            get
            {
                // The server check calls into the native API once per process. The result is
                // cached in the nullable field and never refreshed.
                if (!_isWindowsServer.HasValue)
                {
                    _isWindowsServer = NativeMethods.IsWindowsServer();
                }

                return _isWindowsServer.Value;
            }
        }

        /// <summary>
        /// Höchste <see cref="WellKnownOS"/>- Version, auf die man noch zutrifft (wenn mehrere zutreffen müssen)
        /// <para>Bei mehreren (nach der Enum- Definition) höheren Versionen wird die größte verwendet.</para>
        /// </summary>
        public static WellKnownOS MaxWellKnownOS
        {
            get
            {
                // The result is computed once and then cached. It relies on the enum values being
                // in ascending version order, because "item > maxVersion" compares their numeric
                // values.
                if (_maxVersion == null)
                {
                    // WindowsXP is the starting value even when no version check succeeds, so this
                    // property never returns a value below WindowsXP.
                    var maxVersion = WellKnownOS.WindowsXP;
                    foreach (WellKnownOS item in Enum.GetValues(typeof(WellKnownOS)))
                    {
                        if (IsWindowsVersionOrNewer(item))
                        {
                            // Several entries can match at the same time, for example Windows10
                            // and Windows11 on a newer build. The numerically highest matching
                            // enum value wins.
                            if (item > maxVersion)
                            {
                                maxVersion = item;
                            }
                        }
                    }
                    _maxVersion = maxVersion;
                }

                return _maxVersion.Value;
            }
        }

        /// <summary>
        /// Prüft, ob die angegebene (niedrigste) Windows- Version insgesamt/ mindestens (auch ohne Service Pack) vorliegt.
        /// </summary>
        /// <param name="yMajorVersion">Major Version</param>
        /// <param name="yMinorVersion">Minor Version</param>
        /// <returns><c>true</c> bei angegebener oder höheren/neueren Version, ansonsten <c>false</c></returns>
        public static bool IsWindowsVersionOrNewer(int yMajorVersion, int yMinorVersion)
        {
            // Service pack and build are passed as 0. Because the condition is greater-or-equal, 0
            // always matches, so only major and minor take part in the check.
            return IsWindowsVersionOrNewer(yMajorVersion, yMinorVersion,
                0, 0);
        }

        /// <summary>
        /// Prüft, ob die angegebene (niedrigste) Windows- Version insgesamt/ mindestens vorliegt.
        /// </summary>
        /// <param name="yMajorVersion">Major Version</param>
        /// <param name="yMinorVersion">Minor Version</param>
        /// <param name="yServicePackMajorVersion">Service Pack- Version (oder 0 für keines)</param>
        /// <param name="yBuildNumber">Build- Version (0 für egal)</param>
        /// <returns><c>true</c> bei angegebener oder höheren Version, ansonsten <c>false</c></returns>
        public static bool IsWindowsVersionOrNewer(int yMajorVersion, int yMinorVersion,
            int yServicePackMajorVersion, int yBuildNumber)
        {
            // Negative arguments become very large unsigned values after the casts, so the check
            // would then fail on any system.
            return NativeMethods.IsWindowsVersionOrGreater(
                (uint)yMajorVersion, (uint)yMinorVersion,
                (ushort)yServicePackMajorVersion, (uint)yBuildNumber);
        }

        /// <summary>
        /// Prüft, ob die angegebene (niedrigste) Windows- Version insgesamt/ mindestens vorliegt.
        /// </summary>
        /// <param name="os">(Niedrigste) <see cref="WellKnownOS"/>- Version</param>
        /// <returns><c>true</c> bei angegebener oder höheren Version, ansonsten <c>false</c></returns>
        public static bool IsWindowsVersionOrNewer(WellKnownOS os)
        {
            // The lookup table is filled in the static constructor. An enum value without an entry
            // returns false instead of throwing.
            var entry = _htexWKOSEntries[os];
            if (entry != null)
            {
                // Each entry caches its own native result on first use. Later calls for the same
                // OS value do not call VerifyVersionInfo again.
                if (entry.MatchesOrGreater == null)
                {
                    entry.MatchesOrGreater = NativeMethods.IsWindowsVersionOrGreater(entry.MajorVersion,
                        entry.MinorVersion,
                        entry.ServicePackMajor, entry.BuildNumber);
                }

                return entry.MatchesOrGreater.Value;
            }

            return false;
        }

        #region Culture

        /// <summary>
        /// <para><b><i>Culture "de-AT": Stellt die numerischen/ Datums- Formate der aktuellen Culture und der aktuellen UI- Culture richtig.</i></b></para>
        /// <para>Für "de-AT" werden der Punkt als Tausender- Trennzeichen (Zahlen und Währung) und die
        /// Kalenderwochen- Regel <see cref="CalendarWeekRule.FirstFourDayWeek"/> sichergestellt.</para>
        /// <para>Ist eine Culture ReadOnly, wird eine Kopie erzeugt, korrigiert und als aktuelle
        /// (und Default- Thread-) Culture gesetzt.</para>
        /// </summary>
        /// <returns><c>true</c> (falls etwas geändert wurde), <c>false</c> (wenn keine Änderung nötig war, oder falls man keine Änderung vornehmen konnte)</returns>
        public static bool ApplyCorrectStandardsToFrameworkCultures_deAT()
        {
            bool ret = false;

            try
            {
                #region Current Culture

                bool needsNewOne;
                // The current culture is checked first. If it is read-only, a writable clone is
                // corrected and installed instead, because the object in place cannot be changed.
                CultureInfo cu = CultureInfo.CurrentCulture;   // z.B. de-DE / de-AT / de-CH
                ret |= ApplyCorrectStandardsToCulture_deAT(cu, out needsNewOne);
                if (needsNewOne)
                {
                    DebugLogW.WriteLine(_logChannelCulture, "Culture " + cu.Name + " ist ReadOnly, erzeuge daher neue CultureInfo auf Basis der vorhandenen...");
                    // Clone returns a writable copy. The second call therefore applies the changes
                    // that failed on the read-only original.
                    CultureInfo newCu = cu.Clone() as CultureInfo;
                    ret |= ApplyCorrectStandardsToCulture_deAT(newCu, out needsNewOne);
                    // The default thread culture is set as well, so threads created later also get
                    // the corrected culture, not only the current one.
                    CultureInfo.DefaultThreadCurrentCulture = newCu;
                    CultureInfo.CurrentCulture = newCu;
                }

                #region UI Culture

                // The UI culture is a separate object from the formatting culture and is corrected
                // in the same way, independently.
                cu = CultureInfo.CurrentUICulture;   // z.B. de-DE / de-AT / de-CH
                ret |= ApplyCorrectStandardsToCulture_deAT(cu, out needsNewOne);
                if (needsNewOne)
                {
                    DebugLogW.WriteLine(_logChannelCulture, "Culture " + cu.Name + " ist ReadOnly, erzeuge daher neue CultureInfo auf Basis der vorhandenen...");
                    CultureInfo newCu = cu.Clone() as CultureInfo;
                    ret |= ApplyCorrectStandardsToCulture_deAT(newCu, out needsNewOne);
                    CultureInfo.DefaultThreadCurrentUICulture = newCu;
                    CultureInfo.CurrentUICulture = newCu;
                }

                #endregion UI Culture

                #endregion Current Culture
            }
            catch (Exception ex)
            {
                // Any failure is only logged. ret then reports whatever changes were applied
                // before the exception.
                DebugLogE.WriteLine(_logChannelCulture, "Fehler bei ApplyCorrectStandardsToFrameworkCultures_deAT:\r\n{0}",
                    new ExceptionInfo(ex));
            }

            return ret;
        }

        /// <summary>
        /// <para><b><i>CultureInfo "de-AT": Stellt die numerischen/ Datums- Formate richtig.</i></b></para>
        /// <para>Für "de-AT" werden der Punkt als Tausender- Trennzeichen (Zahlen und Währung) und die
        /// Kalenderwochen- Regel <see cref="CalendarWeekRule.FirstFourDayWeek"/> sichergestellt.</para>
        /// </summary>
        /// <param name="yCultureInfo">Zu prüfende CultureInfo</param>
        /// <returns><c>true</c> (falls etwas geändert wurde), <c>false</c> (wenn keine Änderung nötig war, oder falls man keine Änderung vornehmen konnte)</returns>
        public static bool ApplyCorrectStandardsToCulture_deAT(CultureInfo yCultureInfo)
        {
            bool dummy;

            // This overload discards the read-only flag, so the caller cannot tell "nothing to
            // change" apart from "could not change because read-only".
            return ApplyCorrectStandardsToCulture_deAT(yCultureInfo, out dummy);
        }

        /// <summary>
        /// <para><b><i>CultureInfo "de-AT": Stellt die numerischen/ Datums- Formate richtig.</i></b></para>
        /// <para>Für "de-AT" werden der Punkt als Tausender- Trennzeichen (Zahlen und Währung) und die
        /// Kalenderwochen- Regel <see cref="CalendarWeekRule.FirstFourDayWeek"/> sichergestellt.</para>
        /// </summary>
        /// <param name="yCultureInfo">Zu prüfende CultureInfo</param>
        /// <param name="yNeedsNewOne"><c>true</c>, falls eine nötige Änderung wegen Schreibschutz (ReadOnly) nicht möglich war, sonst <c>false</c>.</param>
        /// <returns><c>true</c> (falls etwas geändert wurde), <c>false</c> (wenn keine Änderung nötig war, oder falls man keine Änderung vornehmen konnte)</returns>
        public static bool ApplyCorrectStandardsToCulture_deAT(CultureInfo yCultureInfo, out bool yNeedsNewOne)
        {
            // The out flag is reset first so it reports only this call. It becomes true if at
            // least one of the three corrections was blocked by ReadOnly.
            yNeedsNewOne = false;

            // A null culture returns false and leaves yNeedsNewOne false.
            if (yCultureInfo == null)
            {
                return false;
            }

            bool ret = false;
            // Matching is by exact name. Other cultures, including other German ones such as
            // de-DE, are never changed.
            if (yCultureInfo.Name == "de-AT")
            {
                try
                {
                    // Currency and number group separators are checked separately because
                    // NumberFormatInfo keeps them as independent properties. Either one can differ
                    // on its own.
                    if (yCultureInfo.NumberFormat.CurrencyGroupSeparator != ".")
                    {
                        // Setting a property on a read-only culture throws. This branch only marks
                        // the culture for cloning.
                        if (yCultureInfo.IsReadOnly)
                        {
                            DebugLogI.WriteLine(_logChannelCulture, "Für Culture " + yCultureInfo.Name +
                               " ist keine Änderung des CurrencyGroupSeparator \"" +
                               yCultureInfo.NumberFormat.CurrencyGroupSeparator + "\" möglich, da sie ReadOnly ist!");
                            yNeedsNewOne = true;
                        }
                        else
                        {
                            yCultureInfo.NumberFormat.CurrencyGroupSeparator = ".";
                            DebugLogW.WriteLine(_logChannelCulture, "ApplyCorrectStandardsToCulture_deAT: CurrencyGroupSeparator richtiggestellt auf \"{0}\"!",
                               yCultureInfo.NumberFormat.CurrencyGroupSeparator);
                            ret = true;
                        }
                    }
                    else
                    {
                        DebugLogI.WriteLine(_logChannelCulture, "Für Culture " + yCultureInfo.Name +
                           " keine Änderung des CurrencyGroupSeparator \"" +
                           yCultureInfo.NumberFormat.CurrencyGroupSeparator + "\" notwendig.");
                    }

                    if (yCultureInfo.NumberFormat.NumberGroupSeparator != ".")
                    {
                        if (yCultureInfo.IsReadOnly)
                        {
                            DebugLogI.WriteLine(_logChannelCulture, "Für Culture " + yCultureInfo.Name +
                               " keine Änderung des NumberGroupSeparator \"" +
                               yCultureInfo.NumberFormat.NumberGroupSeparator + "\" möglich, da sie ReadOnly ist!");
                            yNeedsNewOne = true;
                        }
                        else
                        {
                            yCultureInfo.NumberFormat.NumberGroupSeparator = ".";
                            DebugLogW.WriteLine(_logChannelCulture, "ApplyCorrectStandardsToCulture_deAT: NumberGroupSeparator richtiggestellt auf \"{0}\"!",
                               yCultureInfo.NumberFormat.NumberGroupSeparator);
                            ret = true;
                        }
                    }
                    else
                    {
                        DebugLogI.WriteLine(_logChannelCulture, "Für Culture " + yCultureInfo.Name +
                           " keine Änderung des NumberGroupSeparator \"" +
                           yCultureInfo.NumberFormat.NumberGroupSeparator + "\" notwendig.");
                    }
                }
                catch (Exception ex)
                {
                    DebugLogE.WriteLine(_logChannelCulture, "Fehler bei ApplyCorrectStandardsToCulture_deAT:\r\n{0}",
                        new ExceptionInfo(ex));
                }

                // The calendar week rule has its own try block, so a failure in the separator
                // corrections does not stop it from running.
                try
                {
                    // With FirstFourDayWeek, week 1 is the first week that has at least four days
                    // in the new year. For example, if January 1 falls on a Friday, those days
                    // still belong to the last week of the previous year.
                    if (yCultureInfo.DateTimeFormat.CalendarWeekRule !=
                       System.Globalization.CalendarWeekRule.FirstFourDayWeek)
                    {
                        // Erste Woche des Jahres ist die erste Woche mit mindestens 4 Tagen
                        if (yCultureInfo.IsReadOnly)
                        {
                            DebugLogI.WriteLine(_logChannelCulture,
                               string.Format("Für Culture {0} keine Änderung der CalendarWeekRule \"{1}\" möglich, da sie ReadOnly ist!",
                               yCultureInfo.Name, yCultureInfo.DateTimeFormat.CalendarWeekRule));
                            yNeedsNewOne = true;
                        }
                        else
                        {
                            yCultureInfo.DateTimeFormat.CalendarWeekRule =
                               System.Globalization.CalendarWeekRule.FirstFourDayWeek;
                            DebugLogW.WriteLine(_logChannelCulture, "ApplyCorrectStandardsToCulture_deAT: DateTimeFormat.CalendarWeekRule richtiggestellt auf \"{0}\"!",
                               yCultureInfo.DateTimeFormat.CalendarWeekRule);
                            ret = true;
                        }
                    }
                    else
                    {
                        DebugLogI.WriteLine(_logChannelCulture,
                           string.Format("Für Culture {0} keine Änderung der CalendarWeekRule \"{1}\" notwendig ({2}).",
                           yCultureInfo.Name, yCultureInfo.DateTimeFormat.CalendarWeekRule,
                           yCultureInfo));
                    }
                }
                catch (Exception ex)
                {
                    DebugLogE.WriteLine(_logChannelCulture, "Fehler bei ApplyCorrectStandardsToCulture_deAT:\r\n{0}",
                        new ExceptionInfo(ex));
                }
            }
            else
            {
                DebugLogI.WriteLine(_logChannelCulture,
                   string.Format("Für Culture {0} keine Änderung notwendig ({1}).",
                   yCultureInfo.Name, yCultureInfo));
            }

            return ret;
        }

        #endregion Culture

        #endregion public

        #region Private

        private static DebugLog.LogChannel _logChannelCulture = DebugLog.LogChannel.GetLogChannel("Culture");

        /// <summary>
        /// Für WindowsVersionOrNewer- Prüfungen werden alle statischen Versionsprüfungen hierher umgestellt, da die Felder dann nur noch ein mal geladen werden müssen, und nicht in allen Funktionen
        /// </summary>
        private sealed class WellKnownOSEntry
        {
            /// <summary>
            /// The version data of an entry is fixed at construction. Only the cached match result
            /// can change later.
            /// </summary>
            public WellKnownOSEntry(uint majorVersion, uint minorVersion, ushort servicePackMajor, uint buildNumber)
            {
                MajorVersion = majorVersion;
                MinorVersion = minorVersion;
                ServicePackMajor = servicePackMajor;
                BuildNumber = buildNumber;
            }

            public uint MajorVersion { get; private set; }

            public uint MinorVersion { get; private set; }

            public ushort ServicePackMajor { get; private set; }

            public uint BuildNumber { get; private set; }

            /// <summary>
            /// Null means not yet checked. After the first native call, the property holds the true
            /// or false outcome.
            /// </summary>
            public bool? MatchesOrGreater { get; set; }
        }

        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Reviewed. Suppression is OK here.")]
        private static readonly HashtableEx<WellKnownOS, WellKnownOSEntry> _htexWKOSEntries = new HashtableEx<WellKnownOS, WellKnownOSEntry>();

        /// <summary>
        /// Both caches are filled lazily without locking. Concurrent first access can run the
        /// computation twice, and both runs produce the same value.
        /// </summary>
        private static bool? _isWindowsServer = null;
        private static WellKnownOS? _maxVersion = null;

        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Reviewed. Suppression is OK here.")]
        static OSHelper()
        {
            // Versions- Info https://msdn.microsoft.com/de-de/library/windows/desktop/ms724832()_.aspx

            // Windows XP - 5.1
            _htexWKOSEntries.Add(WellKnownOS.WindowsXP, new WellKnownOSEntry(5, 1, 0, 0));
            // Service pack entries differ only in the service pack major number. Under the
            // greater-or-equal condition, an SP2 system also matches the SP1 and base entries.
            _htexWKOSEntries.Add(WellKnownOS.WindowsXPSP1, new WellKnownOSEntry(5, 1, 1, 0));
            _htexWKOSEntries.Add(WellKnownOS.WindowsXPSP2, new WellKnownOSEntry(5, 1, 2, 0));
            _htexWKOSEntries.Add(WellKnownOS.WindowsXPSP3, new WellKnownOSEntry(5, 1, 3, 0));

            // Windows Vista - 6.0
            _htexWKOSEntries.Add(WellKnownOS.WindowsVista, new WellKnownOSEntry(6, 0, 0, 0));
            _htexWKOSEntries.Add(WellKnownOS.WindowsVistaSP1, new WellKnownOSEntry(6, 0, 1, 0));
            _htexWKOSEntries.Add(WellKnownOS.WindowsVistaSP2, new WellKnownOSEntry(6, 0, 2, 0));

            // Windows 7 - 6.1
            _htexWKOSEntries.Add(WellKnownOS.Windows7, new WellKnownOSEntry(6, 1, 0, 0));
            // The build number is left at 0 here, which matches every build under the
            // greater-or-equal condition.
            _htexWKOSEntries.Add(WellKnownOS.Windows7SP1, new WellKnownOSEntry(6, 1, 1, 0));

            // Windows 8 - 6.2
            _htexWKOSEntries.Add(WellKnownOS.Windows8, new WellKnownOSEntry(6, 2, 0, 0));

            // Windows 8.1 - 6.3
            _htexWKOSEntries.Add(WellKnownOS.Windows8Point1, new WellKnownOSEntry(6, 3, 0, 0));

            // Windows 10 - 10.0
            _htexWKOSEntries.Add(WellKnownOS.Windows10, new WellKnownOSEntry(10, 0, 0, 0));

            // Windows 11 - 10.0
            _htexWKOSEntries.Add(WellKnownOS.Windows11, new WellKnownOSEntry(10, 0, 0, 22000));
        }

        /// <summary>
        /// <para>Gemeinsame Funktionen</para>
        /// </summary>
        internal static class NativeMethods
        {
            private const uint VER_MINORVERSION = 0x0000001;
            private const uint VER_MAJORVERSION = 0x0000002;
            private const uint VER_BUILDNUMBER = 0x0000004;
            private const uint VER_SERVICEPACKMAJOR = 0x0000020;
            private const uint VER_PRODUCT_TYPE = 0x0000080;
            private const byte VER_EQUAL = 1;
            private const byte VER_GREATER_EQUAL = 3;
            private const byte VER_NT_WORKSTATION = 1;

            [DllImport("kernel32.dll")]
            private static extern ulong VerSetConditionMask(
                   ulong dwlConditionMask,
                   uint dwTypeBitMask,
                   byte dwConditionMask);

            [DllImport("kernel32.dll")]
            private static extern bool VerifyVersionInfo(
               [In] ref OsVersionInfoEx lpVersionInfo,
               uint dwTypeMask,
               ulong dwlConditionMask);

            private struct OsVersionInfoEx
            {
                public uint OSVersionInfoSize;
                public uint MajorVersion;
                public uint MinorVersion;
                public uint BuildNumber;
                public uint PlatformId;

                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
                public string CSDVersion;

                public ushort ServicePackMajor;
                public ushort ServicePackMinor;
                public ushort SuiteMask;
                public byte ProductType;
                public byte Reserved;
            }

            private static ulong? _versionOrGreaterMask;
            private static uint? _versionOrGreaterTypeMask;

            /// <summary>
            /// Nimmt Windows- Version entgegen und prüft, ob die angegebene (niedrigste) Windows- Version insgesamt/ mindestens vorliegt.
            /// </summary>
            /// <param name="majorVersion"></param>
            /// <param name="minorVersion"></param>
            /// <param name="servicePackMajor">Service Pack- Version (oder 0 für keines)</param>
            /// <param name="buildNumber"></param>
            /// <returns><c>true</c> bei angegebener oder höheren Version, ansonsten <c>false</c></returns>
            public static bool IsWindowsVersionOrGreater(uint majorVersion, uint minorVersion,
                ushort servicePackMajor, uint buildNumber)
            {
                OsVersionInfoEx versionInfo = new OsVersionInfoEx();
                // The structure size must be set before the call. VerifyVersionInfo uses it to
                // recognise the extended structure layout.
                versionInfo.OSVersionInfoSize = (uint)Marshal.SizeOf(versionInfo);
                versionInfo.MajorVersion = majorVersion;
                versionInfo.MinorVersion = minorVersion;
                versionInfo.ServicePackMajor = servicePackMajor;
                versionInfo.BuildNumber = buildNumber;

                if (_versionOrGreaterMask == null)
                {
                    // The condition mask is the same for every call, so it is built once and
                    // cached. Each nested VerSetConditionMask call adds a greater-or-equal
                    // condition for one more field.
                    _versionOrGreaterMask = VerSetConditionMask(
                      VerSetConditionMask(
                          VerSetConditionMask(
                              VerSetConditionMask(
                                  0, VER_MAJORVERSION, VER_GREATER_EQUAL),
                                        VER_MINORVERSION, VER_GREATER_EQUAL),
                                    VER_SERVICEPACKMAJOR, VER_GREATER_EQUAL),
                                    VER_BUILDNUMBER, VER_GREATER_EQUAL);
                }
                if (_versionOrGreaterTypeMask == null)
                {
                    // The type mask names the same four fields as the condition mask. A field
                    // listed in one mask but missing from the other would not be compared as
                    // intended.
                    _versionOrGreaterTypeMask = VER_MAJORVERSION | VER_MINORVERSION | VER_SERVICEPACKMAJOR | VER_BUILDNUMBER;
                }

                // The return value is true only if the running system meets or exceeds all four
                // fields under the conditions set above.
                return VerifyVersionInfo(
                   ref versionInfo,
                   _versionOrGreaterTypeMask.Value, _versionOrGreaterMask.Value);
            }

            public static bool IsWindowsServer()
            {
                OsVersionInfoEx versionInfo = new OsVersionInfoEx();
                versionInfo.OSVersionInfoSize = (uint)Marshal.SizeOf(versionInfo);
                // The check asks whether the product type equals workstation. Any other product
                // type makes VerifyVersionInfo return false, and the negation then reports a
                // server.
                versionInfo.ProductType = VER_NT_WORKSTATION;

                var versionServerMask = VerSetConditionMask(0, VER_PRODUCT_TYPE, VER_EQUAL);
                return !VerifyVersionInfo(
                   ref versionInfo, VER_PRODUCT_TYPE, versionServerMask);
            }
        }

        #endregion Private
    }
}
