using System;
using System.Security.Cryptography;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Text;
using CALNETEC.Common.Exceptions;
using System.Web.Security;
using System.Globalization;

namespace CALNETEC.Common
{
    /// <summary>
    /// Helferklasse, um Verschlx0fcsselung und Unterschrift innerhalb der Anwendung zu ermx0f6glichen.
    /// </summary>
    [Serializable()]
    static public class Crypt
    {
        public static string EncodePasswort(string Passwort)
        {
            // With "sha1" the digest comes back as 40 hex characters. Stored values depend on this
            // exact algorithm name.
            return FormsAuthentication.HashPasswordForStoringInConfigFile(Passwort, "sha1");

        }

        #region symetrische  Verschlx0fcsselung

        /// <summary>
        /// Kodiert den als string angebotenen Text mit Hilfe der Standardschlx00fcsselung in ein byte[].
        /// </summary>
        /// <param name="yText">Der zu kodierende Text.</param>
        /// <param name="yExListener">Der Exceptionlistener.</param>
        /// <param name="yThrow">wenn yThrow = true, werden Exceptions nicht gesammelt sondern "hinaufgereicht".</param>
        /// <returns>derkodierte Text als Base64String.</returns>	
        public static string EncodeTextToBase64String(string yText, ExceptionListener yExListener = null, bool yThrow = false)
        {
            return EncodeTextToBase64String(yText, Crypt._standardKey, yExListener, yThrow);
        }

        /// <summary>
        /// Kodiert den als string angebotenen Text mit Hilfe der Уbergebenen Schlx00fcsselung in ein byte[].
        /// </summary>
        /// <param name="yText">Der zu kodierende Text.</param>
        /// <param name="yKey">Der Schlx00fcsselungsschlx00fcssel.</param>
        /// <param name="yExListener">Der Exceptionlistener.</param>
        /// <param name="yThrow">wenn yThrow = true, werden Exceptions nicht gesammelt sondern "hinaufgereicht".</param>
        /// <returns>derkodierte Text als Base64String.</returns>	
        public static string EncodeTextToBase64String(string yText, SymetricKey yKey, ExceptionListener yExListener = null, bool yThrow = false)
        {
            // Encoding.Unicode uses two bytes per character. Example: "Hi" becomes 4 bytes, 8 hex
            // characters, 16 cipher bytes and a 24-character Base64 string. A null yText fails in
            // GetBytes before EncodeBytes is entered, so that exception reaches the caller
            // whatever yThrow says.
            return System.Convert.ToBase64String(EncodeBytes(Encoding.Unicode.GetBytes(yText), yKey, yExListener, yThrow));
        }

        /// <summary>
        /// Kodiert den als string angebotenen Text mit Hilfe der Standardschlx00fcsselung in ein byte[].
        /// </summary>
        /// <param name="yText">Der zu kodierende Text.</param>
        /// <param name="yExListener">Der Exceptionlistener.</param>
        /// <param name="yThrow">wenn yThrow = true, werden Exceptions nicht gesammelt sondern "hinaufgereicht".</param>
        /// <returns>derkodierte Text als byte[].</returns>	
        public static byte[] EncodeText(string yText, ExceptionListener yExListener = null, bool yThrow = false)
        {
            return EncodeText(yText, Crypt._standardKey, yExListener, yThrow);
        }

        /// <summary>
        /// Kodiert den als string angebotenen Text mit Hilfe der Уbergebenen Schlx00fcsselung in ein byte[].
        /// </summary>
        /// <param name="yText">Der zu kodierende Text.</param>
        /// <param name="yKey">Der Schlx00fcsselungsschlx00fcssel.</param>
        /// <param name="yExListener">Der Exceptionlistener.</param>
        /// <param name="yThrow">wenn yThrow = true, werden Exceptions nicht gesammelt sondern "hinaufgereicht".</param>
        /// <returns>derkodierte Text als byte[].</returns>	
        public static byte[] EncodeText(string yText, SymetricKey yKey, ExceptionListener yExListener = null, bool yThrow = false)
        {
            // A null yText throws in GetBytes to the caller regardless of yThrow.
            return EncodeBytes(Encoding.Unicode.GetBytes(yText), yKey, yExListener, yThrow);
        }

        /// <summary>
        /// Kodiert das byte[] yBytes mit Hilfe der Standardschlx00fcsselung und gibt das Ergebnis als byte[] zurьck.
        /// </summary>
        /// <param name="yBytes">Das zu kodierende Array.</param>
        /// <param name="yExListener">Der Exceptionlistener.</param>
        /// <param name="yThrow">wenn yThrow = true, werden Exceptions nicht gesammelt sondern "hinaufgereicht".</param>
        /// <returns>codiertes byte[].</returns>
        public static byte[] EncodeBytes(byte[] yBytes, ExceptionListener yExListener = null, bool yThrow = false)
        {
            return EncodeBytes(yBytes, Crypt._standardKey, yExListener, yThrow);
        }

        /// <summary>
        /// Kodiert das byte[] yBytesToEncode mit Hilfe der Уbergebenen Schlx00fcsselung und gibt das Ergebnis als byte[] zurьck.
        /// </summary>
        /// <param name="yBytesToEncode">Das zu kodierende Array.</param>
        /// <param name="yKey">Der Schlx00fcsselungsschlx00fcssel.</param>
        /// <param name="yExListener">Der Exceptionlistener.</param>
        /// <param name="yThrow">wenn yThrow = true, werden Exceptions nicht gesammelt sondern "hinaufgereicht".</param>
        /// <returns>codiertes byte[].</returns>
        public static byte[] EncodeBytes(byte[] yBytesToEncode, SymetricKey yKey, ExceptionListener yExListener = null, bool yThrow = false)
        {
            byte[] lEncodedBytes = new byte[0];
            ExceptionListener lExceptionListener = new ExceptionListener("EncodeBytes");

            try
            {
                using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider())
                {
                    using (ICryptoTransform encryptor = tdes.CreateEncryptor(yKey.Key, yKey.IV))
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (CryptoStream encStream = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                            {
                                // Each input byte is first written as two uppercase hex
                                // characters, and only that ASCII text is encrypted, so the
                                // ciphertext covers twice the input length. Example: a 16-byte
                                // Guid becomes 32 ASCII bytes, which the default PKCS7 padding of
                                // TripleDES (8-byte blocks) extends to 40 cipher bytes.
                                // DecodeBytes reverses exactly this layout.
                                StringBuilder lMarshaledByte = new StringBuilder();
                                foreach (byte b in yBytesToEncode)
                                    lMarshaledByte.Append(b.ToString("X2"));

                                byte[] lValuesToCode = Encoding.ASCII.GetBytes(lMarshaledByte.ToString());

                                encStream.Write(lValuesToCode, 0, lValuesToCode.Length);
                                encStream.FlushFinalBlock();

                                // Read only after FlushFinalBlock, which writes the padded last
                                // block. Reading earlier would lose that block.
                                lEncodedBytes = ms.ToArray();
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                if (yThrow)
                    throw;
                // When the error is not rethrown, the caller gets an empty array (never null) and
                // finds the error in yExListener through the finally block.
                lExceptionListener.AddExceptionInfo(new ExceptionInfo(Ex));
            }
            finally
            {
                //Wenn Exceptions im lokalen lListener -> in den endgltigen yListener bertragen
                lExceptionListener.WriteToRemoteSubListenerIfHasExceptions(yExListener, true);
            }

            return lEncodedBytes;
        }

        /// <summary>
        /// Dekodiert ein byte[], indem der Text mit der Standardschlx00fcssel entschlx00fcsselt wird.
        /// </summary>
        /// <param name="yEncodedText">Das zu dekodierbare byte[].</param>
        /// <param name="yExListener">Der Exceptionlistener.</param>
        /// <param name="yThrow">wenn yThrow = true, werden Exceptions nicht gesammelt sondern "hinaufgereicht".</param>
        /// <returns>dekodierter Text.</returns>	
        public static string DecodeText(byte[] yEncodedText, ExceptionListener yExListener = null, bool yThrow = false)
        {
            return DecodeText(yEncodedText, Crypt._standardKey, yExListener, yThrow);
        }

        /// <summary>
        /// Dekodiert ein byte[], indem der Text mit der Уbergebenen  Schlx00fcssel entschlx00fcsselt wird.
        /// </summary>
        /// <param name="yEncodedText">Das zu dekodierbare byte[].</param>
        /// <param name="yKey">Der Schlx00fcsselungsschlx00fcssel.</param>
        /// <param name="yExListener">Der Exceptionlistener.</param>
        /// <param name="yThrow">wenn yThrow = true, werden Exceptions nicht gesammelt sondern "hinaufgereicht".</param>
        /// <returns>dekodierter Text.</returns>	
        public static string DecodeText(byte[] yEncodedText, SymetricKey yKey, ExceptionListener yExListener = null, bool yThrow = false)
        {
            string lDecodedText = String.Empty;
            ExceptionListener lExceptionListener = new ExceptionListener("DecodeText");

            try
            {
                // yThrow is not passed on and lExceptionListener is never null, so DecodeBytes
                // records decryption errors there and returns an empty array instead of throwing.
                // For such input this method returns an empty string even when yThrow is true.
                byte[] lDecBytes = DecodeBytes(yEncodedText, yKey, lExceptionListener);
                // Encoding.Unicode must match the encoding used in EncodeText, or the round trip
                // yields different characters.
                lDecodedText = Encoding.Unicode.GetString(lDecBytes);
            }
            catch (Exception Ex)
            {
                if (yThrow)
                    throw;
                lExceptionListener.AddExceptionInfo(new ExceptionInfo(Ex));
            }
            finally
            {
                //Wenn Exceptions im lokalen lListener -> in den endgltigen yListener bertragen
                lExceptionListener.WriteToRemoteSubListenerIfHasExceptions(yExListener, true);
            }

            return lDecodedText;
        }

        /// <summary>
        /// Dekodiert einen Text, der als Base64 String vorliegt, indem der Text mit der Standardschlx00fcssel entschlx00fcsselt wird.
        /// </summary>
        /// <param name="yEncodedTextBase64">Der zu dekodierende Base64 String.</param>
        /// <param name="yExListener">Der Exceptionlistener.</param>
        /// <param name="yThrow">wenn yThrow = true, werden Exceptions nicht gesammelt sondern "hinaufgereicht".</param>
        /// <returns>dekodierter Text.</returns>	
        public static string DecodeTextFromBase64String(string yEncodedTextBase64, ExceptionListener yExListener = null, bool yThrow = false)
        {
            return DecodeTextFromBase64String(yEncodedTextBase64, Crypt._standardKey, yExListener, yThrow);
        }

        /// <summary>
        /// Dekodiert ein Text, der als Base64 -String vorliegt, indem der Text mit der Уbergebenen  Schlx00fcssel entschlx00fcsselt wird.
        /// </summary>
        /// <param name="yEncodedTextBase64">Der zu dekodierende Base64 String.</param>
        /// <param name="yKey">Der Schlx00fcsselungsschlx00fcssel.</param>
        /// <param name="yExListener">Der Exceptionlistener.</param>
        /// <param name="yThrow">wenn yThrow = true, werden Exceptions nicht gesammelt sondern "hinaufgereicht".</param>
        /// <returns>dekodierter Text.</returns>	
        public static string DecodeTextFromBase64String(string yEncodedTextBase64, SymetricKey yKey, ExceptionListener yExListener = null, bool yThrow = false)
        {
            string lDecodedText = "";
            ExceptionListener lExceptionListener = new ExceptionListener("DecodeTextFromBase64String");

            try
            {
                // Input that IsNullOrEmptyTrimmed accepts returns "" without decoding and without
                // a listener entry.
                if (!yEncodedTextBase64.IsNullOrEmptyTrimmed())
                {
                    // Decryption errors are collected here, not thrown. Only an invalid Base64
                    // string from FromBase64String can reach the yThrow rethrow.
                    byte[] lDecBytes = DecodeBytes(System.Convert.FromBase64String(yEncodedTextBase64), yKey, lExceptionListener);
                    lDecodedText = Encoding.Unicode.GetString(lDecBytes);
                }
            }
            catch (Exception Ex)
            {
                if (yThrow)
                    throw;
                lExceptionListener.AddExceptionInfo(new ExceptionInfo(Ex));
            }
            finally
            {
                //Wenn Exceptions im lokalen lListener -> in den endgltigen yListener bertragen
                lExceptionListener.WriteToRemoteSubListenerIfHasExceptions(yExListener, true);
            }

            return lDecodedText;
        }

        /// <summary>
        /// Dekodiert das yEncodedBytes mit Hilfe der Standardschlx00fcsselung und gibt das Ergebnis als byte[] zurьck.
        /// </summary>
        /// <param name="yEncodedBytes">Das zu dekodierende Array.</param>	
        /// <param name="yExListener">Der Exceptionlistener.</param>
        /// <param name="yThrow">wenn yThrow = true, werden Exceptions nicht gesammelt sondern "hinaufgereicht".</param>
        /// <returns>dekodiertes byte[].</returns>
        public static byte[] DecodeBytes(byte[] yEncodedBytes, ExceptionListener yExListener, bool yThrow = false)
        {
            // Unlike the other overloads, yExListener has no default here, and passing null makes
            // errors propagate as exceptions.
            return DecodeBytes(yEncodedBytes, Crypt._standardKey, yExListener, yThrow);
        }

        /// <summary>
        /// Dekodiert das yEncodedBytes mit Hilfe der Уbergebenen  Schlx00fcsselung und gibt das Ergebnis als byte[] zurьck.
        /// </summary>
        /// <param name="yEncodedBytes">Das zu dekodierende Array.</param>
        /// <param name="yKey">Der Schlx00fcsselungsschlx00fcssel.</param>
        /// <param name="yExListener">Der Exceptionlistener.</param>
        /// <param name="yThrow">wenn yThrow = true, werden Exceptions nicht gesammelt sondern "hinaufgereicht".</param>
        /// <returns>dekodiertes byte[].</returns>
        public static byte[] DecodeBytes(byte[] yEncodedBytes, SymetricKey yKey, ExceptionListener yExListener, bool yThrow = false)
        {
            byte[] lDecodedBytes = new byte[0];

            try
            {
                string lMarshaled;

                using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider())
                {
                    using (ICryptoTransform decryptor = tdes.CreateDecryptor(yKey.Key, yKey.IV))
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (CryptoStream encStream = new CryptoStream(ms, decryptor, CryptoStreamMode.Write))
                            {
                                encStream.Write(yEncodedBytes, 0, yEncodedBytes.Length);
                                // FlushFinalBlock checks and removes the padding. A wrong key or
                                // truncated input normally fails here with a
                                // CryptographicException, which is caught below.
                                encStream.FlushFinalBlock();
                                encStream.Flush();

                                lDecodedBytes = ms.ToArray();
                            }
                        }
                    }
                }

                //der markschalisierten Byteobject in den true - Wert umwandeln
                lMarshaled = Encoding.ASCII.GetString(lDecodedBytes);

                try
                {
                    // Characters are parsed in pairs as hex bytes. The loop stops at Length - 1,
                    // so a trailing odd character is dropped without an error. HexNumber accepts
                    // upper- and lower-case digits and surrounding whitespace.
                    ArrayList lToDeCode = new ArrayList();
                    //Immer 2 Zeichen auf einen Hex- Byte umwandeln in die ArrayList
                    for (int i = 0; i < lMarshaled.Length - 1; i += 2)
                    {
                        byte b = Byte.Parse(lMarshaled.Substring(i, 2), NumberStyles.HexNumber);
                        lToDeCode.Add(b);
                    }

                    //Wenn sich im Ergebnis Bytes befinden -> in das entgьltige bytearray lBytes stecken, ansonsten das lBytes leeren
                    if (lToDeCode.Count > 0)
                    {
                        lDecodedBytes = new byte[lToDeCode.Count];
                        lToDeCode.CopyTo(lDecodedBytes);
                    }
                    else
                        lDecodedBytes = new byte[0];
                }
                catch (Exception Ex)
                {
                    if (yThrow)
                        throw;

                    // When yExListener is null the error is rethrown anyway. The overloads that
                    // pass a local listener therefore get an empty array rather than an exception.
                    if (yExListener != null)
                        yExListener.AddExceptionInfo(new ExceptionInfo(Ex));
                    else
                        throw;
                    // At this point lDecodedBytes still holds the decrypted ASCII hex text. It is
                    // cleared so that a failed hex parse returns an empty array instead of the raw
                    // marshaled bytes.
                    lDecodedBytes = new byte[0];
                }
            }
            catch (Exception Ex)
            {
                if (yThrow)
                    throw;

                if (yExListener != null)
                    yExListener.AddExceptionInfo(new ExceptionInfo(Ex));
                else
                    throw;
                // Same reset as above, so a caller only ever gets the full result or an empty
                // array, never partial output.
                lDecodedBytes = new byte[0];
            }

            return lDecodedBytes;
        }
        #endregion symetrische  Verschlx0fcsselung

        #region Signationsmethoden
        /// <summary>
        /// Signiert die yMessage mit dem uebergebenen Schlx00fcssel und liefert das Ergebnis als Instanz des Typs SignedMessage zurьck.
        /// </summary>
        /// <param name="yMessage">typisierte Nachricht, die kodiert und signiert werden soll.</param>
        /// <param name="ySignationKey">Der Signationsschlx00fcssel und...</param>
        /// <param name="yListener">...der Exceptionlistener.</param>        
        /// <returns>Signierte Nachricht des Typs SignedMessage.</returns>
        public static Crypt.SignedMessage SignMessage(string yMessage, PrivateRSAKey ySignationKey, ExceptionListener yListener = null)
        {
            return SignMessage(yMessage, Crypt._standardKey, ySignationKey, yListener);
        }

        /// <summary>
        /// Signiert die yMessage mit dem uebergebenen Schlx00fcssel und liefert das Ergebnis als Instanz des Typs SignedMessage zurьck.
        /// </summary>
        /// <param name="yMessage">typisierte Nachricht, die kodiert und signiert werden soll.</param>
        /// <param name="yEncodeKey">Der Kodierungsschlx00fcssel.</param>
        /// <param name="ySignationKey">Der Signationsschlx00fcssel und...</param>
        /// <param name="yExListener">...der Exceptionlistener.</param>        
        /// <returns>Signierte Nachricht des Typs SignedMessage.</returns>
        public static Crypt.SignedMessage SignMessage(string yMessage, SymetricKey yEncodeKey, PrivateRSAKey ySignationKey, ExceptionListener yExListener = null)
        {
            // Null is the result for any failure. Errors are never rethrown from this method and
            // only reach yExListener.
            Crypt.SignedMessage lSignedMessage = null;
            ExceptionListener lExceptionListener = new ExceptionListener("SignMessage");

            try
            {
                //#Signieren
                using (RSACryptoServiceProvider SignationProvider = new RSACryptoServiceProvider())
                {
                    // ImportParameters rejects inconsistent or incomplete key parts with an
                    // exception, which leads to a null result.
                    RSAParameters lSignatureParams = ySignationKey.ExportPrivateKey();
                    SignationProvider.ImportParameters(lSignatureParams);

                    //Message signieren
                    byte[] lMessageBytes = Encoding.Unicode.GetBytes(yMessage);
                    // The signature covers the UTF-16 bytes of the plain message, not the
                    // ciphertext. Verification must therefore decrypt first, then hash the same
                    // encoding with the same algorithm.
                    byte[] lSig = SignationProvider.SignData(lMessageBytes, new SHA1CryptoServiceProvider());

                    //#Codieren

                    //Message
                    byte[] lEncMes = Crypt.EncodeText(yMessage, yEncodeKey, lExceptionListener);

                    //Bei Exceptions Exception werfen
                    lExceptionListener.ThrowIfHasCatchedExceptions();

                    //Instanz der signierten Message erzeugen
                    lSignedMessage = new SignedMessage();
                    lSignedMessage.Signation = lSig;
                    lSignedMessage.Message = lEncMes;
                }
            }
            catch (Exception Ex)
            {
                lExceptionListener.AddExceptionInfo(new ExceptionInfo(Ex));
            }
            finally
            {
                lExceptionListener.WriteToRemoteSubListenerIfHasExceptions(yExListener, true);
            }

            return lSignedMessage;
        }

        /// <summary>
        /// Verifiziert die zurьckgelieferte signierte Message, ob die zur Signation verwendete Signierung zur Signationsmethode passt.
        /// </summary>
        /// <param name="ySollMessage">Soll-Wert der Message i.d.R. der Original-Wert.</param>
        /// <param name="ySignedMessage">Instanz der signierten Message.</param>
        /// <param name="ySignationKey">Der zu verwendende Signationsschlx00fcssel.</param>
        /// <param name="yListener">der zu verwendende Exceptionlistener.</param>
        /// <returns>true, wenn das Signieren erfolgreich war.</returns>
        public static bool VerifySignedMessage(string ySollMessage, SignedMessage ySignedMessage, PublicRSAKey ySignationKey, ExceptionListener yListener = null)
        {
            return VerifySignedMessage(ySollMessage, ySignedMessage, Crypt._standardKey, ySignationKey, yListener);
        }

        /// <summary>
        /// Verifiziert die zurьckgelieferte signierte Message, ob die zur Signation verwendete Signierung zur Signationsmethode passt.
        /// </summary>
        /// <param name="ySollMessage">Soll-Wert der Message i.d.R. der Original-Wert.</param>
        /// <param name="ySignedMessage">Instanz der signierten Message.</param>
        /// <param name="yDeCodeKey">Der Kodierungsschlx00fcssel.</param>
        /// <param name="ySignationKey">Der zu verwendende Signationsschlx00fcssel.</param>
        /// <param name="yExListener">der zu verwendende Exceptionlistener.</param>
        /// <returns>true, wenn das Signieren erfolgreich war.</returns>
        public static bool VerifySignedMessage(string ySollMessage, SignedMessage ySignedMessage, SymetricKey yDeCodeKey, PublicRSAKey ySignationKey, ExceptionListener yExListener = null)
        {
            // Every failure, including a null ySignedMessage or key, ends as false here.
            // Exceptions are only reported through yExListener.
            bool lVerify = false;
            ExceptionListener lExceptionListener = new ExceptionListener("VerifySignedMessage");

            try
            {
                // Decryption errors are collected in lExceptionListener rather than thrown by
                // DecodeText, which then returns an empty string.
                string lDeCode = Crypt.DecodeText(ySignedMessage.Message, yDeCodeKey, lExceptionListener);

                //Bei Exceptions Exception werfen
                lExceptionListener.ThrowIfHasCatchedExceptions();

                // The decrypted text must equal ySollMessage exactly (ordinal comparison) before
                // the signature is checked at all. A mismatch returns false with no listener
                // entry.
                if (lDeCode == ySollMessage)
                {
                    byte[] lMessageBytes = Encoding.Unicode.GetBytes(lDeCode);

                    using (RSACryptoServiceProvider SignationProvider = new RSACryptoServiceProvider())
                    {
                        //Test der Signatur
                        SignationProvider.ImportParameters(ySignationKey.ExportPublicKey());
                        // "SHA1" and the UTF-16 bytes above must match what SignMessage used, or
                        // every signature fails.
                        if (SignationProvider.VerifyData(lMessageBytes, "SHA1", ySignedMessage.Signation))
                            lVerify = true;
                    }
                }

            }
            catch (Exception Ex)
            {
                lExceptionListener.AddExceptionInfo(new ExceptionInfo(Ex));
            }
            finally
            {
                lExceptionListener.WriteToRemoteSubListenerIfHasExceptions(yExListener, true);
            }

            return lVerify;

        }
        #endregion Signationsmethoden

        #region RSA -Кхё Кбё
        /// <summary>
        /// Erzeugt einen zufдlligen asymetrischen Schlx00fcssel mit Hilfe der Klasse RSACryptoServiceProvider
        /// </summary>
        /// <returns>Der generierte Schlx00fcssel oder null</returns>
        public static PrivateRSAKey CreateRandomPrivateKey()
        {
            PrivateRSAKey lKey = new PrivateRSAKey();
            try
            {
                // The parameterless RSACryptoServiceProvider generates a new random key pair. Its
                // default 1024-bit size gives the 128-byte modulus that the fixed field sizes of
                // PrivateRSAKey expect.
                RSAParameters lRsaParams = new RSACryptoServiceProvider().ExportParameters(true);
                lKey.ImportFromRsaParameters(lRsaParams);
            }
            catch { }
            // Errors are swallowed and the instance is returned anyway, so this method never
            // returns null.
            return lKey;

        }

        /// <summary>
        /// Erzeugt einen Schlx00fcssel aus einer explizit Уbergebenen  byte[]
        /// </summary>
        /// <param name="yBytes">Die Уbergebene  byte[]</param>
        /// <returns>Der generierte Schlx00fcssel oder null</returns>
        public static PrivateRSAKey CreatePrivateKeyFromBytes(byte[] yBytes)
        {
            PrivateRSAKey lKey = new PrivateRSAKey();
            try
            {
                // ImportFromBytes turns every failure into false. Null here therefore means the
                // bytes could not be decrypted or were shorter than the key layout.
                if (!lKey.ImportFromBytes(yBytes))
                    lKey = null;
            }
            catch { }
            return lKey;
        }

        /// <summary>
        /// Erzeugt einen Schlx00fcssel аus einer explizit Referenzierten Datei
        /// </summary>
        /// <param name="yFileName">Die explizit referenzierte Datei</param>
        /// <returns>Der generierte Schlx00fcssel oder null</returns>
        public static PrivateRSAKey CreatePrivateKeyFromFile(string yFileName)
        {
            PrivateRSAKey lKey = new PrivateRSAKey();
            try
            {
                // A missing file also gives false here and so null.
                if (!lKey.ImportFromFile(yFileName))
                    lKey = null;
            }
            catch { }
            return lKey;
        }

        /// <summary>
        /// Erzeugt einen oeffentlichen Schlx00fcssel aus einer explizit Уbergebenen byte[]
        /// </summary>
        public static PublicRSAKey CreatePublicKeyFromBytes(byte[] yBytes)
        {
            // After decryption the layout is 3 exponent bytes, then 128 modulus bytes, as
            // PublicRSAKey.ExportToBytes writes them for a 1024-bit key. A decryption error stays
            // in lExceptionListener and gives an empty array, so the length check fails and null
            // is returned.
            ExceptionListener lExceptionListener = new ExceptionListener("DEcode");
            byte[] lDecBytes = Crypt.DecodeBytes(yBytes, Crypt._standardKey, lExceptionListener);

            RSAParameters privateRsaKey = new RSAParameters();
            privateRsaKey.Exponent = new byte[3];
            privateRsaKey.Modulus = new byte[128];

            // Example: 3 + 128 = 131 bytes, which EncodeBytes stored as 262 hex characters and 264
            // cipher bytes. Bytes beyond 131 are ignored.
            if (lDecBytes.Length >= privateRsaKey.Exponent.Length + privateRsaKey.Modulus.Length)
            {
                int i = 0;
				Array.Copy(lDecBytes, i, privateRsaKey.Exponent, 0, privateRsaKey.Exponent.Length);
                i += privateRsaKey.Exponent.Length;

				Array.Copy(lDecBytes, i, privateRsaKey.Modulus, 0, privateRsaKey.Modulus.Length);
                i += privateRsaKey.Modulus.Length;

                return PublicRSAKey.ImportFromRsaParameters(privateRsaKey);
            }

            return null;
        }
        #endregion RSA -Кхё Кбё

        /// <summary>
        /// Kodiert eine Guid mit den _standardKey
        /// </summary>
        public static byte[] EncodeGuid(Guid yGuid)
        {
            byte[] lEncodedBytes = null;
            ExceptionListener lExceptionListener = new ExceptionListener("EncodeGuid");

            try
            {
                // EncodeBytes reports into the local listener instead of throwing, so a failure
                // returns an empty array rather than null.
                lEncodedBytes = Crypt.EncodeBytes(yGuid.ToByteArray(), lExceptionListener);
            }
            catch (Exception Ex)
            {
                lExceptionListener.AddExceptionInfo(new ExceptionInfo(Ex));
            }
            lExceptionListener.DebugLogIfCatchedExceptions();
            return lEncodedBytes;
        }

        /// <summary>
        /// Dekodiert ein byte[] in eine Guid
        /// </summary>
        public static Guid DecodeGuid(byte[] yEncodedGuid)
        {
            Guid lGuid = Guid.Empty;
            ExceptionListener lExceptionListener = new ExceptionListener("DecodeGuid");

            try
            {
                // new Guid(byte[]) needs exactly 16 bytes. The empty array from a failed decode
                // throws here, and the result stays Guid.Empty.
                lGuid = new Guid(Crypt.DecodeBytes(yEncodedGuid, lExceptionListener));
            }
            catch (Exception Ex)
            {
                lExceptionListener.AddExceptionInfo(new ExceptionInfo(Ex));
            }
            lExceptionListener.DebugLogIfCatchedExceptions();
            return lGuid;
        }

        /// <summary>
        /// The hash is taken over the bytes produced by yEncoding, so the same text gives different
        /// results under different encodings.
        /// </summary>
        public static string CalcSHA256(string yInput, Encoding yEncoding, int yPacketSize = 4, string ySeparator = "-")
        {
            string lResult = "";
            using (var lSha = SHA256.Create())
            {
                byte[] lInputBytes = yEncoding.GetBytes(yInput);
                lResult = lSha.ComputeHash(lInputBytes).PELMETRAGroupString(yPacketSize, ySeparator);
            }
            return lResult;
        }

        /// <summary>
        /// Berechnet die SHA256-Summe eines STring n-MAL, wobei der Encoding-Typ separat aufgefьhrt werden kann.
        /// </summary>
        public static string CalcSHA256NTimes(int yCount, string yInput, Encoding yEncoding = null)
        {
            // Counts below 1 are rejected, so the input is always hashed at least once.
            if (yCount < 1)
            {
                throw new ArgumentException("Anzahl darf nicht kleiner 1 sein!");
            }
            Encoding lEncoding = yEncoding ?? StringHelpers.UTF8WOBOM;
            string lResult = yInput;
            using (var lSha = SHA256.Create())
            {
                for (int i = 0; i < yCount; i++)
                {
                    byte[] lInputBytes = lEncoding.GetBytes(lResult);
                    // Each round hashes the 64-character uppercase hex string of the previous
                    // digest, not the raw 32 bytes. Example: yCount = 2 gives SHA256 over the hex
                    // text of SHA256(input). The result is always 64 uppercase hex characters.
                    lResult = BitConverter.ToString(lSha.ComputeHash(lInputBytes)).Replace("-", "").ToUpperInvariant();

                }

            }
            return lResult;
        }


        public static string CalcSHA1(string yInput, Encoding yEncoding, int yPacketSize = 4, string ySeparator = "-")
        {
            string lResult = "";
            using (var lSha = SHA1.Create())
            {
                byte[] lInputBytes = yEncoding.GetBytes(yInput);
                lResult = lSha.ComputeHash(lInputBytes).PELMETRAGroupString(yPacketSize, ySeparator);
            }
            return lResult;
        }

        public static string CalcMD5(string yInput, Encoding yEncoding, int yPacketSize = 4, string ySeparator = "-")
        {
            string lResult = "";
            using (var lSha = MD5.Create())
            {
                byte[] lInputBytes = yEncoding.GetBytes(yInput);
                lResult = lSha.ComputeHash(lInputBytes).PELMETRAGroupString(yPacketSize, ySeparator);
            }
            return lResult;
        }

        #region Private Felder
        /// <summary>
        /// Every overload without an explicit key uses this key. So do all key serialisation paths:
        /// ToKeyText, SymetricKey(string), ExportTo/ImportFrom and both RSA key
        /// ExportToBytes/ImportFromBytes methods. Changing it makes everything stored earlier
        /// undecodable. Key and IV are 24 bytes each.
        /// </summary>
        static private Crypt.SymetricKey _standardKey = new Crypt.SymetricKey(new byte[]{1, 2, 3, 4, 5, 6, 7, 8, 
																												   9, 10, 11, 12, 13, 14, 15, 16, 
																												   17, 18, 19, 20, 21, 22, 23, 24},
																				 new byte[]{1, 2, 3, 4, 5, 6, 7, 8, 
																							 9, 10, 11, 12, 13, 14, 15, 16,
																								17, 18, 19, 20, 21, 22, 23, 24});
        #endregion Private Felder

        #region Subklassen

        /// <summary>
        /// Klasse, die einen privaten Asymetrischen Schlx00fcssels kapselt.
        /// </summary>
        [Serializable()]
        public class PrivateRSAKey
        {
            #region Felder
            // d: 128
            private byte[] _d = new byte[128];

            // dp: 64
            private byte[] _dp = new byte[64];

            // dq: 64
            private byte[] _dq = new byte[64];

            // exponent: 3
            private byte[] _exponent = new byte[3];

            // inverseq: 64
            private byte[] _inverseq = new byte[64];

            // modulus: 128
            private byte[] _modulus = new byte[128];

            // p: 64
            private byte[] _p = new byte[64];

            // q: 64
            private byte[] _q = new byte[64];
            #endregion Felder

            /// <summary>
            /// The returned public key shares the exponent and modulus arrays with this instance;
            /// nothing is copied.
            /// </summary>
            public PublicRSAKey ExportPublicKey()
            {
                RSAParameters privateRsaKey = new RSAParameters();
                privateRsaKey.Exponent = this._exponent;
                privateRsaKey.Modulus = this._modulus;

                return Crypt.PublicRSAKey.ImportFromRsaParameters(privateRsaKey);
            }

            /// <summary>
            /// Returns references to the internal arrays, so changing them changes this key.
            /// </summary>
            public RSAParameters ExportPrivateKey()
            {
                RSAParameters rsaKey = new RSAParameters();
                rsaKey.D = this._d;
                rsaKey.DP = this._dp;
                rsaKey.DQ = this._dq;
                rsaKey.Exponent = this._exponent;
                rsaKey.InverseQ = this._inverseq;
                rsaKey.Modulus = this._modulus;
                rsaKey.P = this._p;
                rsaKey.Q = this._q;

                return rsaKey;
            }

            /// <summary>
            /// All eight arrays are adopted by reference. yParameters must include the private
            /// parts, since ExportToBytes and ImportFromBytes read the length of every array.
            /// </summary>
            public void ImportFromRsaParameters(RSAParameters yParameters)
            {
                this._d = yParameters.D;
                this._dp = yParameters.DP;
                this._dq = yParameters.DQ;
                this._exponent = yParameters.Exponent;
                this._inverseq = yParameters.InverseQ;
                this._modulus = yParameters.Modulus;
                this._p = yParameters.P;
                this._q = yParameters.Q;
            }

            public byte[] D
            {
                get { return this._d; }
                set { this._d = value; }
            }

            public byte[] DP
            {
                get { return this._dp; }
                set { this._dp = value; }
            }

            public byte[] Dq
            {
                get { return this._dq; }
                set { this._dq = value; }
            }

            public byte[] Exponent
            {
                get { return this._exponent; }
                set { this._exponent = value; }
            }

            public byte[] Inverseq
            {
                get { return this._inverseq; }
                set { this._inverseq = value; }
            }

            public byte[] Modulus
            {
                get { return this._modulus; }
                set { this._modulus = value; }
            }

            public byte[] P
            {
                get { return this._p; }
                set { this._p = value; }
            }

            public byte[] Q
            {
                get { return this._q; }
                set { this._q = value; }
            }

            /// <summary>
            /// The layout order is d, dp, dq, exponent, inverseq, modulus, p, q, each at the
            /// current array length, and ImportFromBytes must read the same order. For a 1024-bit
            /// key this is 128+64+64+3+64+128+64+64 = 579 bytes, which become 1158 hex characters
            /// and 1160 cipher bytes.
            /// </summary>
            public byte[] ExportToBytes()
            {
                byte[] lKeyBytes = new byte[
                    this._d.Length +
                    this._dp.Length +
                    this._dq.Length +
                    this._exponent.Length +
                    this._inverseq.Length +
                    this._modulus.Length +
                    this._p.Length +
                    this._q.Length];

                int i = 0;
                Array.Copy(this._d, 0, lKeyBytes, i, this._d.Length);
                i += this._d.Length;
                Array.Copy(this._dp, 0, lKeyBytes, i, this._dp.Length);
                i += this._dp.Length;
                Array.Copy(this._dq, 0, lKeyBytes, i, this._dq.Length);
                i += this._dq.Length;
                Array.Copy(this._exponent, 0, lKeyBytes, i, this._exponent.Length);
                i += this._exponent.Length;
                Array.Copy(this._inverseq, 0, lKeyBytes, i, this._inverseq.Length);
                i += this._inverseq.Length;
                Array.Copy(this._modulus, 0, lKeyBytes, i, this._modulus.Length);
                i += this._modulus.Length;
                Array.Copy(this._p, 0, lKeyBytes, i, this._p.Length);
                i += this._p.Length;
                Array.Copy(this._q, 0, lKeyBytes, i, this._q.Length);
                i += this._q.Length;

                ExceptionListener lExceptionListener = new ExceptionListener("Encode");
                return Crypt.EncodeBytes(lKeyBytes, Crypt._standardKey, lExceptionListener);
            }

            public bool ImportFromBytes(byte[] yEncodedFlattenedKey)
            {
                bool lReturnValue = false;

                try
                {
                    ExceptionListener lExceptionListener = new ExceptionListener("Decode");
                    // A decryption error stays in the local listener and yields an empty array,
                    // which then fails the length check.
                    byte[] lKeyBytes = Crypt.DecodeBytes(yEncodedFlattenedKey, lExceptionListener);

                    // The expected length comes from the current arrays. A longer input has its
                    // tail ignored. A shorter input returns false and leaves all fields untouched.
                    if (lKeyBytes.Length >=
                        this._d.Length +
                        this._dp.Length +
                        this._dq.Length +
                        this._exponent.Length +
                        this._inverseq.Length +
                        this._modulus.Length +
                        this._p.Length +
                        this._q.Length)
                    {
                        int i = 0;
                        // Bytes are copied into the existing arrays. Arrays shared through
                        // ImportFromRsaParameters or ExportPrivateKey therefore change as well.
                        Array.Copy(lKeyBytes, i, this._d, 0, this._d.Length);
                        i += this._d.Length;

                        Array.Copy(lKeyBytes, i, this._dp, 0, this._dp.Length);
                        i += this._dp.Length;

                        Array.Copy(lKeyBytes, i, this._dq, 0, this._dq.Length);
                        i += this._dq.Length;

                        Array.Copy(lKeyBytes, i, this._exponent, 0, this._exponent.Length);
                        i += this._exponent.Length;

                        Array.Copy(lKeyBytes, i, this._inverseq, 0, this._inverseq.Length);
                        i += this._inverseq.Length;

                        Array.Copy(lKeyBytes, i, this._modulus, 0, this._modulus.Length);
                        i += this._modulus.Length;

                        Array.Copy(lKeyBytes, i, this._p, 0, this._p.Length);
                        i += this._p.Length;

                        Array.Copy(lKeyBytes, i, this._q, 0, this._q.Length);
                        i += this._q.Length;

                        lReturnValue = true;
                    }
                    else
                        lReturnValue = false;
                }
                catch
                {
                    lReturnValue = false;
                }
                return lReturnValue;
            }

            /// <summary>
            /// Exportiert einen asymetrischen Schl?ssel explizit в Referenzierte Datei
            /// </summary>
            /// <param name="yFileName">asbsoluter Pfad der zu exportierenden Schl?sseldatei</param>
            /// <returns>true, wenn Schl?ssel erfolgreich exportiert wurde</returns>
            public bool ExportToFile(string yFileName)
            {
                bool lReturnValue = false;

                try
                {
                    //#Ausschreiben in eine bin?rdatei
                    FileStream lKeyFile = File.Create(yFileName);
                    // The file holds only the encrypted ExportToBytes output, because
                    // ImportFromFile hands the file bytes straight to ImportFromBytes.
                    byte[] lKeyBytes = ExportToBytes();

                    //#Ausschreiben
                    lKeyFile.Write(lKeyBytes, 0, lKeyBytes.Length);
                    lKeyFile.Close();
                    lReturnValue = true;
                }
                catch
                { }

                return lReturnValue;
            }

            /// <summary>
            /// Importiert einen asymetrischen Schl?ssel explilzit aus einer Referenzierten Datei
            /// </summary>
            /// <param name="yFileName">absoluter Pfad der zu importierenden Schl?sseldatei</param>
            /// <returns>true, wenn Schl?ssel erfolgreich importiert wurde</returns>
            public bool ImportFromFile(string yFileName)
            {
                bool lReturnValue = false;

                try
                {
                    // A missing file returns false without an exception.
                    if (File.Exists(yFileName))
                    {
                        //#Auslesen einer bin?rdatei
                        FileStream lfileStream = File.Open(yFileName, FileMode.Open, FileAccess.Read);
                        byte[] lKeyBytes = new byte[lfileStream.Length];
                        lfileStream.Read(lKeyBytes, 0, lKeyBytes.Length);
                        lfileStream.Close();

                        //#Importieren
                        lReturnValue = ImportFromBytes(lKeyBytes);
                    }
                }
                catch
                { }

                return lReturnValue;
            }
        }

        /// <summary>
        /// Klasse, die symetrische Schlx00fcssel kapselt.
        /// </summary>
        [Serializable()]
        public class SymetricKey
        {
            #region Felder

            /// <summary>
            /// Der als Text eingegebene Schlx00fcssel in einem byte[] codiert.
            /// </summary>
            private byte[] _key = new byte[24];

            /// <summary>
            /// Der als Text eingegebene iv-Vektor in einem byte[] codiert.
            /// </summary>
            private byte[] _iv = new byte[24];
            #endregion Felder

            #region Eigenschaften
            /// <summary>
            /// Der als Text eingegebene Schlx00fcssel in einem byte[] codiert.
            /// </summary>
            public byte[] Key
            {
                get { return _key; }
                // The value is cut or padded to 24 bytes. A 16-byte array gives its 16 bytes
                // followed by 8 zero bytes, a 30-byte array keeps only the first 24, and null
                // counts as empty.
                set { _key = EnsureArrayLength(value, 24); }
            }

            /// <summary>
            /// Der als Text eingegebene iv-Vektor in einem byte[] codiert.
            /// </summary>
            public byte[] IV
            {
                get { return _iv; }
                // Same 24-byte rule as Key.
                set { _iv = EnsureArrayLength(value, 24); }
            }
            #endregion Eigenschaften

            #region Konstruktoren
            /// <summary>
            /// The text must be what ToKeyText produces: Base64 of the encrypted 48 bytes, key
            /// first, IV second. DecodeBytes receives a null listener, so its errors propagate. A
            /// decoded result shorter than 48 bytes fails in Array.Copy.
            /// </summary>
            public SymetricKey(string yKeyText)
            {
                //#Entdecodieren einer Base64String- kodierten Zeichenfolge
                byte[] lDecodedKeyText = Crypt.DecodeBytes(System.Convert.FromBase64String(yKeyText), _standardKey, null);

                //#Key und IV werden nun byteweise aus der codierten Zeichenfolge ausgelesen	
                System.Array.Copy(lDecodedKeyText, 0, _key, 0, 24);
                System.Array.Copy(lDecodedKeyText, 24, _iv, 0, 24);
            }

            public SymetricKey()
            { }

            public SymetricKey(byte[] yKey, byte[] yIV)
            {
                //Die Eigenschaften unter Beachtung der Lдnge setzen
                this.Key = yKey;
                this.IV = yIV;
            }
            #endregion Konstruktoren

            #region Methoden
            /// <summary>
            /// This writes a different format from ToKeyText: key and IV as 96 lowercase hex
            /// characters, encoded as UTF-16 text and then encrypted with the standard key. Only
            /// ImportFrom reads this format. yListener must not be null, since the catch block
            /// reports through it.
            /// </summary>
            public void ExportTo(string yFileName, ExceptionListener yListener)
            {
                try
                {
                    //#Codieren
                    byte[] lToWrite = Crypt.EncodeText(DoMarshal(this.Key) + DoMarshal(this.IV), yListener);

                    //#Ausschreiben in eine Binдrdatei
                    FileStream lKeyFile = File.Create(yFileName);
                    lKeyFile.Write(lToWrite, 0, lToWrite.Length);
                    lKeyFile.Close();
                }
                catch (Exception Ex)
                {
                    yListener.AddExceptionInfo(new ExceptionInfo(Ex));
                }
            }

            /// <summary>
            /// yListener must not be null, since the catch block reports through it.
            /// </summary>
            public void ImportFrom(string yFileName, ExceptionListener yListener)
            {
                try
                {
                    //#Auslesen einer Binдrdatei
                    FileStream lfileStream = File.Open(yFileName, FileMode.Open, FileAccess.Read);
                    byte[] lFromFile = new byte[lfileStream.Length];
                    lfileStream.Read(lFromFile, 0, lFromFile.Length);
                    lfileStream.Close();

                    //#Decodieren
                    string lToDeCodeText = Crypt.DecodeText(lFromFile, yListener);

                    //# Ausgelesenen bytearray in einzelne Bytes zerlegen und in _key und _iv стеберschreiben
                    byte[] lSourceKeyIVBytes = this.DoUnMarshal(lToDeCodeText);
                    // Anything other than exactly 48 bytes leaves key and IV unchanged, with no
                    // listener entry. A DecodeText error ends up here as an empty string and thus
                    // a zero-length array.
                    if (lSourceKeyIVBytes.Length == this.Key.Length + this.IV.Length)
                    {
                        Array.Copy(lSourceKeyIVBytes, 0, this._key, 0, this._key.Length);
                        Array.Copy(lSourceKeyIVBytes, this._key.Length, this._iv, 0, this._iv.Length);
                    }
                }
                catch (Exception Ex)
                {
                    yListener.AddExceptionInfo(new ExceptionInfo(Ex));
                }
            }

            /// <summary>
            /// Fills the existing 24-byte arrays in place, so the lengths stay 24 and arrays
            /// obtained earlier through Key or IV change too.
            /// </summary>
            public void Randomize()
            {
                //#Zufallzahl erzeugen
                using (RandomNumberGenerator lRandom = RandomNumberGenerator.Create())
                {
                    //#Key und IV per Zufall belegung
                    lRandom.GetBytes(this._key);
                    lRandom.GetBytes(this._iv);
                }
            }

            private string DoMarshal(byte[] yBytes)
            {
                StringBuilder lMarshaled = new StringBuilder();

                foreach (byte singleByte in yBytes)
                {
                    lMarshaled.AppendFormat("{0:x2}", singleByte);
                }

                return lMarshaled.ToString();
            }

            private byte[] DoUnMarshal(string yMarshaledBytes)
            {
                ArrayList lToDeCode = new ArrayList();
                //Immer 2 Zeichen auf einen Hex- Byte umwandeln in die ArrayList
                for (int i = 0; i < yMarshaledBytes.Length - 1; i += 2)
                {
                    // AllowHexSpecifier accepts both cases but no whitespace. A trailing odd
                    // character is dropped by the loop bound.
                    byte b = Byte.Parse(yMarshaledBytes.Substring(i, 2), NumberStyles.AllowHexSpecifier);
                    lToDeCode.Add(b);
                }
                if (lToDeCode.Count > 0)
                {
                    byte[] lBytes = new byte[lToDeCode.Count];
                    lToDeCode.CopyTo(lBytes);
                    return lBytes;
                }
                else
                    return new byte[0];

            }

            /// <summary>
            /// Sчhlt die С0bergebene Byte[] auf die Angegebene Lчnge zurecht und gibt das Ergebnis zurьck
            /// </summary>
            private byte[] EnsureArrayLength(byte[] yInput, int yLength)
            {
                if (yInput == null)
                    yInput = new byte[0];

                byte[] lReturnValue = new byte[yLength];

                //to copy Length
                int i = lReturnValue.Length;
                if (yInput.Length < i)
                    i = yInput.Length;

                for (int j = 0; j < i; j++)
                {
                    lReturnValue[j] = yInput[j];
                }

                return lReturnValue;
            }

            /// <summary>
            /// Wandelt den Schlx00fcssel in das Base64-String Format um
            /// </summary>
            public string ToKeyText()
            {
                // Example: 48 bytes become 96 hex characters, padded to 104 cipher bytes and 140
                // Base64 characters.
                byte[] lKeyText = new byte[48];
                Array.Copy(this._key, 0, lKeyText, 0, 24);
                Array.Copy(this._iv, 0, lKeyText, 24, 24);
                return System.Convert.ToBase64String(Crypt.EncodeBytes(lKeyText, Crypt._standardKey));
            }
            #endregion Methoden
        }

        /// <summary>
        /// Beschreibt die signierte Nachricht und stellt entsprechende Funktionalitдt zur Verfьgung.
        /// </summary>
        [Serializable()]
        public class SignedMessage
        {
            #region Felder
            private byte[] _message = new byte[0];
            private byte[] _signation = new byte[0];
            #endregion Felder

            #region Eigenschaften
            public byte[] Message
            {
                get { return this._message; }
                set { this._message = value; }
            }

            public byte[] Signation
            {
                get { return this._signation; }
                set { this._signation = value; }
            }
            #endregion Eigenschaften
        }

        #region RSA - Кхё Кбё

        [Serializable()]
        public class PublicRSAKey
        {
            #region Felder
            // exponent: 3
            private byte[] _exponent = new byte[3];

            // modulus: 128
            private byte[] _modulus = new byte[128];
            #endregion Felder

            #region Konstruktoren
            /// <summary>
            /// The arrays are stored by reference with no length check. CreatePublicKeyFromBytes
            /// reads back exactly 3 exponent and 128 modulus bytes.
            /// </summary>
            public PublicRSAKey(byte[] yExponent, byte[] yModulus)
            {
                this._exponent = yExponent;
                this._modulus = yModulus;
            }
            #endregion Konstruktoren

            #region Methoden
            /// <summary>
            /// Exponent first, then modulus, the order CreatePublicKeyFromBytes reads.
            /// </summary>
            public byte[] ExportToBytes()
            {
                byte[] lKeyBytes = new byte[this._exponent.Length + this._modulus.Length];

                int i = 0;
                Array.Copy(this._exponent, 0, lKeyBytes, i, this._exponent.Length);
                i += this._exponent.Length;
                Array.Copy(this._modulus, 0, lKeyBytes, i, this._modulus.Length);
                i += this._modulus.Length;

                ExceptionListener lExceptionListener = new ExceptionListener("Encode");
                return Crypt.EncodeBytes(lKeyBytes, Crypt._standardKey, lExceptionListener);
            }

            /// <summary>
            /// Returns the internal arrays, not copies.
            /// </summary>
            public RSAParameters ExportPublicKey()
            {
                RSAParameters privateRsaKey = new RSAParameters();
                privateRsaKey.Exponent = this._exponent;
                privateRsaKey.Modulus = this._modulus;

                return privateRsaKey;
            }

            public static PublicRSAKey ImportFromRsaParameters(RSAParameters yParameters)
            {
                PublicRSAKey lNewKey = new PublicRSAKey(yParameters.Exponent, yParameters.Modulus);
                return lNewKey;
            }

            #endregion Methoden

            #region Eigenschaften
            public byte[] Exponent
            {
                get { return this._exponent; }
                set { this._exponent = value; }
            }

            public byte[] Modulus
            {
                get { return this._modulus; }
                set { this._modulus = value; }
            }
            #endregion Eigenschaften
        }
        #endregion RSA -Кхё Кбё
        #endregion Subklassen
    }

    [Serializable()]
    public class Diag
    {
        #region Methoden

        public static void ExceptionEventLogEntry(string yEventLogSource, Exception yEx, Type yType)
        {
            ExceptionEventLogEntry(yEventLogSource, null, yEx, yType);
        }

        public static void ExceptionEventLogEntry(string yEventLogSource, string yEventLogName, Exception yEx, Type yType)
        {
            using (EventLog eventLog = new EventLog())
            {
                eventLog.Source = yEventLogSource;
                // A null name leaves the Log property unset, so the entry goes to the log the
                // source is registered for.
                if (yEventLogName != null)
                    eventLog.Log = yEventLogName;
                Diag.ExceptionEventLogEntry(eventLog, yEx, yType);
                eventLog.Close();
            }
        }

        public static void ExceptionEventLogEntry(EventLog yEventLog, Exception yEx, Type yType)
        {
            string lMessage = "";
            // yType and yEx are dereferenced before the try, so null for either throws to the
            // caller. Only WriteEntry failures are caught.
            lMessage += "Typ: " + yType.FullName +
              "\nMessage: " + yEx.Message +
              "\nStackTrace: " + yEx.StackTrace +
              "\nSource: " + yEx.Source +
              "\nAusnahme: " + yEx.ToString();

            try
            {
                // Failures such as an unregistered source go to DebugLogE and are not rethrown, so
                // a logging failure does not reach the caller.
                yEventLog.WriteEntry(lMessage, EventLogEntryType.Error);
            }
            catch (Exception EventLogEx)
            {
                DebugLogE.WriteLine("Fehler im EventLog:{0}", new ExceptionInfo(EventLogEx));
            }
        }

        public static void DebugEventLogEntry(string yEventLogSource, string yString, Type yType, EventLogEntryType yEventLogType)
        {
            DebugEventLogEntry(yEventLogSource, null, yString, yType, yEventLogType);
        }

        public static void DebugEventLogEntry(string yEventLogSource, string yEventLogName, string yString, Type yType, EventLogEntryType yEventLogType)
        {
            EventLog lEventLog = new EventLog();
            lEventLog.Source = yEventLogSource;
            if (yEventLogName != null)
                lEventLog.Log = yEventLogName;
            DebugEventLogEntry(lEventLog, yString, yType, yEventLogType);
            lEventLog.Close();
        }

        public static void DebugEventLogEntry(EventLog yEventLog, string yString, Type yType, EventLogEntryType yEventLogType)
        {
            string lMessage = "";
            // yType is dereferenced before the try, so a null type throws to the caller.
            lMessage += "Typ: " + yType.FullName +
              "\nMessage: " + yString;

            try
            {
                yEventLog.WriteEntry(lMessage, yEventLogType);
            }
            catch (Exception EventLogEx)
            {
                DebugLogE.WriteLine("Fehler im EventLog:{0}", new ExceptionInfo(EventLogEx));
            }
        }
        #endregion Methoden
    }
}
