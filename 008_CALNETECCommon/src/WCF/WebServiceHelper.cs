/*
 * Configures process-wide .NET networking for web service calls. The static constructor reads app
 * settings: one switch that turns protocol management off, one flag per SSL/TLS version, and a
 * connection limit. Each setting is read inside its own try block, so a failing read keeps that
 * value's default. The constructor then raises ServicePointManager.DefaultConnectionLimit when it
 * is lower than the configured limit. EnableAllKnownSSLProtocols later builds
 * ServicePointManager.SecurityProtocol from those flags, taking the Windows version into account.
 * It logs the value before the change (on the first call only) and after it.
 */
using System;
using System.Configuration;
using System.Net;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.WCF
{
    public static class WebServiceHelper
    {
        /// <summary>
        /// All messages of this class go to this one channel.
        /// </summary>
        private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("WebServiceHelper");

        /// <summary>
        /// A configured connection limit is taken only if it is greater than this value.
        /// </summary>
        private const int MIN_TOTAL_WEbSERVICE_CONNECTIONS = 2;

        /// <summary>
        /// Public and read on every EnableAllKnownSSLProtocols call, so changing it at runtime
        /// affects later calls. When it is true, SecurityProtocol is left untouched and only
        /// logged.
        /// </summary>
        public static bool DISABLE_SECURITY_PROTOCOL_MANAGEMENT = false;
        private static bool _enableSSLProtocolSSL3;
        private static bool _enableSSLProtocolTLS10;
        private static bool _enableSSLProtocolTLS11;
        private static bool _enableSSLProtocolTLS12;
        private static bool _enableSSLProtocolTLS13;
        /// <summary>
        /// Stays true until the first call of EnableAllKnownSSLProtocols, which logs the original
        /// protocol setting exactly once.
        /// </summary>
        private static bool _veryFirst = true;
        private static object _lockObject = new object();
        /// <summary>
        /// Used when the setting is missing or not above the minimum.
        /// </summary>
        private static int CALNETECDefaultConnectionLimit = 100;

        /// <summary>
        /// Defaults: TLS 1.1 and TLS 1.2 on, SSL3, TLS 1.0 and TLS 1.3 off, until app settings say
        /// otherwise.
        /// </summary>
        static WebServiceHelper()
        {
            _enableSSLProtocolSSL3 = false;
            _enableSSLProtocolTLS10 = false;
            _enableSSLProtocolTLS11 = true;
            _enableSSLProtocolTLS12 = true;
            _enableSSLProtocolTLS13 = false;

            #region Read AppSettings
            try
            {
                // Every flag follows the same rule. "TRUE", "ENABLED" or "1" in any case gives
                // true, and any other non-empty value gives false, so "yes" turns a flag off. A
                // missing or whitespace-only setting keeps the default.
                string s = ConfigurationManager.AppSettings["DisableWebServiceSecurityProtocolManagement"];
                if(!StringHelpers.IsNullOrEmptyTrimmed(s))
                {
                    if(s.ToUpperInvariant() == "TRUE" || s.ToUpperInvariant() == "ENABLED" || s.ToUpperInvariant() == "1")
                    {
                        DISABLE_SECURITY_PROTOCOL_MANAGEMENT = true;
                    }
                    else
                    {
                        DISABLE_SECURITY_PROTOCOL_MANAGEMENT = false;
                    }
                    DebugLogI.WriteLine(_logChannel, "AppSetting \"DisableWebServiceSecurityProtocolManagement\" vorgefunden, Aktueller Wert={0}", DISABLE_SECURITY_PROTOCOL_MANAGEMENT);
                }
                else
                {
                    DebugLogI.WriteLine(_logChannel, "AppSetting \"DisableWebServiceSecurityProtocolManagement\" nicht gesetzt. Default={0}", DISABLE_SECURITY_PROTOCOL_MANAGEMENT);
                }
            }
            catch
            {
            }

            try
            {
                // SSL3 is added to the protocol set only if this setting turns it on.
                string s = ConfigurationManager.AppSettings["EnableSSLProtocolSSL3"];
                if(!StringHelpers.IsNullOrEmptyTrimmed(s))
                {
                    if(s.ToUpperInvariant() == "TRUE" || s.ToUpperInvariant() == "ENABLED" || s.ToUpperInvariant() == "1")
                    {
                        _enableSSLProtocolSSL3 = true;
                    }
                    else
                    {
                        _enableSSLProtocolSSL3 = false;
                    }
                    DebugLogI.WriteLine(_logChannel, "AppSetting \"EnableSSLProtocolSSL3\" vorgefunden, Aktueller Wert={0}", _enableSSLProtocolSSL3);
                }
                else
                {
                    DebugLogI.WriteLine(_logChannel, "AppSetting \"EnableSSLProtocolSSL3\" nicht gesetzt. Default={0}", _enableSSLProtocolSSL3);
                }
            }
            catch
            {
            }

            try
            {
                string s = ConfigurationManager.AppSettings["EnableSSLProtocolTLS10"];
                if(!StringHelpers.IsNullOrEmptyTrimmed(s))
                {
                    if(s.ToUpperInvariant() == "TRUE" || s.ToUpperInvariant() == "ENABLED" || s.ToUpperInvariant() == "1")
                    {
                        _enableSSLProtocolTLS10 = true;
                    }
                    else
                    {
                        _enableSSLProtocolTLS10 = false;
                    }
                    DebugLogI.WriteLine(_logChannel, "AppSetting \"EnableSSLProtocolTLS10\" vorgefunden, Aktueller Wert={0}", _enableSSLProtocolTLS10);
                }
                else
                {
                    DebugLogI.WriteLine(_logChannel, "AppSetting \"EnableSSLProtocolTLS10\" nicht gesetzt. Default={0}", _enableSSLProtocolTLS10);
                }
            }
            catch
            {
            }

            try
            {
                // Even when true, TLS 1.1 is applied only on Windows 7 or newer; the same holds
                // for TLS 1.2 and 1.3.
                string s = ConfigurationManager.AppSettings["EnableSSLProtocolTLS11"];
                if(!StringHelpers.IsNullOrEmptyTrimmed(s))
                {
                    if(s.ToUpperInvariant() == "TRUE" || s.ToUpperInvariant() == "ENABLED" || s.ToUpperInvariant() == "1")
                    {
                        _enableSSLProtocolTLS11 = true;
                    }
                    else
                    {
                        _enableSSLProtocolTLS11 = false;
                    }
                    DebugLogI.WriteLine(_logChannel, "AppSetting \"EnableSSLProtocolTLS11\" vorgefunden, Aktueller Wert={0}", _enableSSLProtocolTLS11);
                }
                else
                {
                    DebugLogI.WriteLine(_logChannel, "AppSetting \"EnableSSLProtocolTLS11\" nicht gesetzt. Default={0}", _enableSSLProtocolTLS11);
                }
            }
            catch
            {
            }

            try
            {
                string s = ConfigurationManager.AppSettings["EnableSSLProtocolTLS12"];
                if(!StringHelpers.IsNullOrEmptyTrimmed(s))
                {
                    if(s.ToUpperInvariant() == "TRUE" || s.ToUpperInvariant() == "ENABLED" || s.ToUpperInvariant() == "1")
                    {
                        _enableSSLProtocolTLS12 = true;
                    }
                    else
                    {
                        _enableSSLProtocolTLS12 = false;
                    }
                    DebugLogI.WriteLine(_logChannel, "AppSetting \"EnableSSLProtocolTLS12\" vorgefunden, Aktueller Wert={0}", _enableSSLProtocolTLS12);
                }
                else
                {
                    DebugLogI.WriteLine(_logChannel, "AppSetting \"EnableSSLProtocolTLS12\" nicht gesetzt. Default={0}", _enableSSLProtocolTLS12);
                }
            }
            catch
            {
            }

            try
            {
                string s = ConfigurationManager.AppSettings["EnableSSLProtocolTLS13"];
                if(!StringHelpers.IsNullOrEmptyTrimmed(s))
                {
                    if(s.ToUpperInvariant() == "TRUE" || s.ToUpperInvariant() == "ENABLED" || s.ToUpperInvariant() == "1")
                    {
                        _enableSSLProtocolTLS13 = true;
                    }
                    else
                    {
                        _enableSSLProtocolTLS13 = false;
                    }
                    DebugLogI.WriteLine(_logChannel, "AppSetting \"EnableSSLProtocolTLS13\" vorgefunden, Aktueller Wert={0}", _enableSSLProtocolTLS13);
                }
                else
                {
                    DebugLogI.WriteLine(_logChannel, "AppSetting \"EnableSSLProtocolTLS13\" nicht gesetzt. Default={0}", _enableSSLProtocolTLS13);
                }
            }
            catch
            {
            }

            try
            {
                string s = ConfigurationManager.AppSettings["CALNETECDefaultConnectionLimit"];
                if(!StringHelpers.IsNullOrEmptyTrimmed(s))
                {
                    // Only values greater than 2 replace the default. "50" sets the limit to 50,
                    // while "2" or "0" leave 100 in place and still log it.
                    int i = DataHelpers.ConvertToInt(s);
                    if(i > MIN_TOTAL_WEbSERVICE_CONNECTIONS)
                    {
                        CALNETECDefaultConnectionLimit = i;
                    }
                    DebugLogI.WriteLine(_logChannel, "AppSetting \"CALNETECDefaultConnectionLimit\" vorgefunden, Aktueller Wert={0}", CALNETECDefaultConnectionLimit);
                }
                else
                {
                    DebugLogI.WriteLine(_logChannel, "AppSetting \"CALNETECDefaultConnectionLimit\" nicht gesetzt. Default={0}", CALNETECDefaultConnectionLimit);
                }
            }
            catch
            {
            }
            #endregion

            // The limit is only raised, never lowered. A current limit of 200 stays unchanged,
            // while a current limit of 2 becomes 100 with the default setting.
            if(ServicePointManager.DefaultConnectionLimit < CALNETECDefaultConnectionLimit)
            {
                DebugLogI.WriteLine(_logChannel, "ServicePointManager.DefaultConnectionLimit war nur {0}, setze es nun auf {1}...", ServicePointManager.DefaultConnectionLimit, CALNETECDefaultConnectionLimit);
                // If the assignment fails, the next line still logs the limit that is actually in
                // effect.
                try
                {
                    ServicePointManager.DefaultConnectionLimit = CALNETECDefaultConnectionLimit;
                }
                catch
                {
                }
                DebugLogI.WriteLine(_logChannel, "ServicePointManager.DefaultConnectionLimit ist nun {0}.", ServicePointManager.DefaultConnectionLimit);
            }
        }

        /// <summary>
        /// Sets the process-wide TLS protocol set from the flags read at startup. Any error is
        /// logged rather than thrown.
        /// </summary>
        public static void EnableAllKnownSSLProtocols()
        {
            try
            {
                bool isVeryFirst = false;
                // Reading and clearing the flag under the lock means exactly one caller sees true,
                // even with concurrent calls.
                lock(_lockObject)
                {
                    isVeryFirst = _veryFirst;
                    _veryFirst = false;
                }

                if(isVeryFirst)
                {
                    SecurityProtocolType st = ServicePointManager.SecurityProtocol;
                    DebugLogI.WriteLine(_logChannel, "Einstellung ServicePointManager.SecurityProtocol vor Änderung: {0}({1})", st, (int)st);
                }

                if(!DISABLE_SECURITY_PROTOCOL_MANAGEMENT)
                {
                    // SystemDefault is zero, so OR-ing onto it adds only the chosen protocols.
                    // With no flag applied, the value stays SystemDefault and the operating system
                    // chooses. Example: the defaults on Windows 7 or newer give Tls11|Tls12.
                    SecurityProtocolType s = SecurityProtocolType.SystemDefault;
                    if(_enableSSLProtocolSSL3)
                    {
                        s |= SecurityProtocolType.Ssl3;
                    }

                    if(_enableSSLProtocolTLS10)
                    {
                        s |= SecurityProtocolType.Tls;
                    }

                    if(OSHelper.IsWindows7OrGreater)
                    {
                        // TLS1.1 und TLS1.2 sind erst ab .Net Framework 4.5 verfügbar!
                        if(_enableSSLProtocolTLS11)
                        {
                            s |= SecurityProtocolType.Tls11;
                            DebugLogI.WriteLine(_logChannel, "Einstellung ServicePointManager.SecurityProtocol, Windows 7 oder neuer erkannt, hoffe auf zumindest .net Framework 4.5, TLS1.1 wird aktiviert!");
                        }

                        if(_enableSSLProtocolTLS12)
                        {
                            s |= SecurityProtocolType.Tls12;
                            DebugLogI.WriteLine(_logChannel, "Einstellung ServicePointManager.SecurityProtocol, Windows 7 oder neuer erkannt, hoffe auf zumindest .net Framework 4.5, TLS1.2 wird aktiviert!");
                        }

                        if(_enableSSLProtocolTLS13)
                        {
                            s = s | SecurityProtocolType.Tls13;
                            DebugLogI.WriteLine(_logChannel, "Einstellung ServicePointManager.SecurityProtocol, Windows 7 oder neuer erkannt, hoffe auf zumindest .net Framework 4.5, TLS1.3 wird aktiviert!");
                        }
                    }
                    else
                    {
                        // On older systems, the TLS 1.1+ flags are only logged as unavailable.
                        // With the defaults, s therefore stays SystemDefault there.
                        if(_enableSSLProtocolTLS11)
                        {
                            DebugLogI.WriteLine(_logChannel, "Einstellung ServicePointManager.SecurityProtocol, Vista oder älter erkannt, TLS1.1 nicht verfügbar!");
                        }

                        if(_enableSSLProtocolTLS12)
                        {
                            DebugLogI.WriteLine(_logChannel, "Einstellung ServicePointManager.SecurityProtocol, Vista oder älter erkannt, TLS1.2 nicht verfügbar!");
                        }

                        if(_enableSSLProtocolTLS13)
                        {
                            DebugLogI.WriteLine(_logChannel, "Einstellung ServicePointManager.SecurityProtocol, Vista oder älter erkannt, TLS1.3 nicht verfügbar!");
                        }
                    }

                    // This assignment applies to all later connections made through
                    // ServicePointManager in the process.
                    ServicePointManager.SecurityProtocol = s;
                }
                // Logged even when management is disabled, which then shows the unchanged value.
                DebugLogI.WriteLine(_logChannel, "Einstellung ServicePointManager.SecurityProtocol nach Änderung: {0}({1})", ServicePointManager.SecurityProtocol, (int)ServicePointManager.SecurityProtocol);
            }
            catch(Exception ex)
            {
                // An error, for example the runtime rejecting a protocol value, is logged. Unless
                // management is disabled, the code then falls back to SystemDefault, and a second
                // failure there is swallowed.
                DebugLogE.WriteLine("Fehler beim Setzen der zu erwartenden Security Protokolle:\r\n{0}", new ExceptionInfo(ex));
                if(!DISABLE_SECURITY_PROTOCOL_MANAGEMENT)
                {
                    try
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
