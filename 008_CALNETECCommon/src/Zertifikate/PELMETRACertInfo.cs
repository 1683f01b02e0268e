/*
 * Collects the certificates that have a private key from the personal (My) store of each selected
 * store location. Each one becomes a serializable snapshot of its display name, subject, issuer,
 * validity dates, serial number and key usage. The static finder walks every StoreLocation value
 * and filters locations and certificates with the optional caller predicates or built-in defaults.
 * It builds one instance per accepted certificate through the internal constructor, which copies
 * the data out once. Errors are collected in a local ExceptionListener and handed to the caller's
 * listener in the finally block rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Zertifikate
{

    [Serializable()]
    public class PELMETRACertInfo
    {
        /// <summary>
        /// Raw X509KeyUsageFlags value of the certificate's key usage extension, 0 when it has
        /// none; RoleHex holds the same value as hex text.
        /// </summary>
        private int _roleInt;

        /// <summary>
        /// Gibt ein Array von PELMETRACertInfo-Objekten aller verfügbaren Client-Zertifikate zurück.    
        /// </summary>
        /// <returns></returns>
        public static PELMETRACertInfo[] GetPossibleClientCertificates(Func<StoreLocation, bool> yStoreLocationSelector = null, Func<X509Certificate2, bool> yCertSelector = null, bool yOnlyValid = true, ExceptionListener yListener = null)
        {
            // Certificates are added as soon as they are accepted, so when an exception ends the
            // scan, those found before it are still returned.
            List<PELMETRACertInfo> possible = new List<PELMETRACertInfo>();

            ExceptionListener myListener = new ExceptionListener("GetPossibleCertificates");
            try
            {

                using (ManagedResourceDisposer resources = new ManagedResourceDisposer())
                {
                    // StoreLocation has the values CurrentUser and LocalMachine, so without a
                    // location selector both pass the default check.
                    foreach (var loci in Enum.GetValues(typeof(StoreLocation)) as StoreLocation[])
                    {
                        bool IsValidStoreLocation()
                        {
                            // A caller-supplied selector replaces the default check entirely and
                            // may therefore exclude either default location.
                            if (yStoreLocationSelector != null)
                            {
                                return yStoreLocationSelector(loci);
                            }

                            return (loci.PELMETRAIsAnyOf(StoreLocation.CurrentUser, StoreLocation.LocalMachine));

                        }

                        if (IsValidStoreLocation())
                        {
                            using (var store = new X509Store(StoreName.My, loci))
                            {

                                // Read-only access is enough because the store is only enumerated.
                                store.Open(OpenFlags.ReadOnly);

                                foreach (var cert in store.Certificates)
                                {

                                    bool IsValid()
                                    {
                                        // A certificate selector replaces the date check
                                        // completely, but certificates it accepts are still
                                        // dropped below if they lack a private key.
                                        if (yCertSelector != null)
                                        {
                                            return yCertSelector(cert);
                                        }
                                        else
                                        {
                                            //gültig?
                                            if (DateTime.Today < cert.NotBefore)
                                            {
                                                // DateTime.Today is local midnight and NotBefore is
                                                // local time, so a certificate starting today at
                                                // 09:00 stays excluded all day because 00:00 <
                                                // 09:00.
                                                return false;
                                            }

                                            if (DateTime.Today > cert.NotAfter)
                                            {
                                                // Likewise, a certificate expiring today at 17:00
                                                // still passes until the date changes, because 00:00
                                                // is not after 17:00.
                                                return false;
                                            }


                                            return true;
                                        }
                                    }

                                    // Every enumerated certificate is registered with the
                                    // disposer, whether or not it is kept; the snapshot copies its
                                    // data before the using block ends.
                                    resources.Register(cert);

                                    if (IsValid())
                                    {
                                        // Only certificates with a private key reach the result,
                                        // even when they pass the validity check.
                                        if (cert.HasPrivateKey)
                                        {
                                            possible.Add(new PELMETRACertInfo(cert));
                                        }
                                    }

                                }
                                }

                        }

                    }
                }

            }
            catch (Exception e)
            {
                // An exception from any store, selector or certificate ends the whole scan; it is
                // recorded here rather than rethrown.
                myListener.AddExceptionInfo(new ExceptionInfo(e));
            }
            finally
            {
                // Runs on both success and failure, passing what myListener recorded on to
                // yListener.
                myListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }



            return possible.ToArray();
        }


        /// <summary>
        /// Leaves every field at its default: empty strings, DateTime.MinValue dates, an empty
        /// serial byte array and role 0.
        /// </summary>
        internal PELMETRACertInfo()
        {
        }

        internal PELMETRACertInfo(X509Certificate2 yCert)
        {
            _anzeigeName = yCert.PELMETRAFriendlyName();
            _subject = yCert.Subject;

            // When no name source yields text, the subject distinguished name becomes the display
            // name, so AnzeigeName is only empty if the subject is too.
            if (_anzeigeName.IsNullOrEmptyTrimmed())
            {
                _anzeigeName = _subject;
            }

            _aussteller = yCert.Issuer;
            _gueltigAb = yCert.NotBefore;
            _gueltigBis = yCert.NotAfter;

            _serialNumber = yCert.GetSerialNumberString();
            // GetSerialNumber returns the bytes in little-endian order, the reverse of the hex
            // string above.
            _serialNumberBytes = yCert.GetSerialNumber();

            // Only key usage extensions are read; if several were present the last would win, and
            // with none RoleInt stays 0 and RoleHex stays empty.
            foreach (X509Extension erw in yCert.Extensions)
            {
                var keyErw = erw as X509KeyUsageExtension;
                if (keyErw != null)
                {
                    var en = keyErw.KeyUsages;
                    _roleInt = (int)en;
                    // X2 gives at least two hex digits: DigitalSignature (0x80) plus
                    // KeyEncipherment (0x20) is 0xA0, giving "A0", while DecipherOnly (0x8000)
                    // gives "8000".
                    _roleHex = _roleInt.ToString("X2");
                }
            }
        }

        private string _anzeigeName = "";
        private string _subject = "";
        private string _aussteller = "";
        private DateTime _gueltigAb = DateTime.MinValue;
        private DateTime _gueltigBis = DateTime.MinValue;
        private string _serialNumber = "";
        private byte[] _serialNumberBytes = new byte[] { };
        private string _roleHex = "";


        // properties
        public string AnzeigeName => _anzeigeName;

        public string Subject => _subject;

        public string Aussteller => _aussteller;

        public DateTime GueltigAb => _gueltigAb;

        public DateTime GueltigBis => _gueltigBis;

        public string SerialNumber => _serialNumber;
        public byte[] SerialNumberBytes => _serialNumberBytes;

        public int RoleInt => _roleInt;

        public string RoleHex => _roleHex;
    }
}
