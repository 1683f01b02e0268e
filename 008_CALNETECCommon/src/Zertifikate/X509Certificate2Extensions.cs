/*
 * Extension methods that normalize and compare X.500 distinguished names and pick a readable name
 * for a certificate. Each name string is parsed into an X500DistinguishedName and reduced by
 * PELMETRANormalize to its decoded text in reversed order. Equality is an ordinal comparison of
 * those texts. PELMETRAFriendlyName falls back through a fixed chain of name sources and supplies
 * the display name used by PELMETRACertInfo.
 */
using System.Security.Cryptography.X509Certificates;

namespace CALNETEC.Common.Zertifikate
{

    
    public static class X509Certificate2Extensions
    {

        /// <summary>
        /// Normalisiert einen "X500 distinguished name"-String.
        /// </summary>
        /// <param name="yDN"></param>
        /// <returns></returns>
        public static string PELMETRANormalizeX500DistinguishedName(this string yDN)
        {
            // The constructor throws CryptographicException when the string cannot be parsed as a
            // distinguished name.
            var dn = new X500DistinguishedName(yDN);

            return dn.PELMETRANormalize();
        }

        public static bool E2KX500DistinguishedNameEquals(this string yDN1, string yDN2)
        {
            var dn1 = new X500DistinguishedName(yDN1);
            var dn2 = new X500DistinguishedName(yDN2);

            var dn1norm = dn1.PELMETRANormalize();
            var dn2norm = dn2.PELMETRANormalize();

            // Both sides go through the same parse and decode, so formatting differences the
            // decoder rewrites do not count, but the final == stays case- and order-sensitive.
            return (dn1norm == dn2norm);
        }

        public static bool E2KX500DistinguishedNameEquals(this X500DistinguishedName yDN1, string yDN2)
        {
            // Only the string argument needs parsing; the already parsed first name is normalized
            // directly.
            var dn1 = new X500DistinguishedName(yDN2);

            var dn1norm = yDN1.PELMETRANormalize();
            var dn2norm = dn1.PELMETRANormalize();

            return (dn1norm == dn2norm);
        }

        public static bool E2KX500DistinguishedNameEquals(this X500DistinguishedName yDN1, X500DistinguishedName yDN2)
        {
            var dn1norm = yDN1.PELMETRANormalize();
            var dn2norm = yDN2.PELMETRANormalize();

            return (dn1norm == dn2norm);
        }

        public static string PELMETRANormalize(this X500DistinguishedName yDN)
        {
            // The Reversed flag fixes the order of the relative names in the output, so every side
            // of a comparison is decoded in the same order.
            return yDN.Decode(X500DistinguishedNameFlags.Reversed);
        }


        // returns an empty string if unsuccessful
        public static string PELMETRAFriendlyName(this X509Certificate2 yCert)
        {
            string friendlyName = yCert.FriendlyName;

            // The chain stops at the first source with non-blank text: store FriendlyName, then
            // simple name, e-mail, UPN, DNS, DNS from alternative name and finally URL.
            if (friendlyName.IsNullOrEmptyTrimmed())
            {
                // Passing false reads the subject rather than the issuer.
                friendlyName = yCert.GetNameInfo(X509NameType.SimpleName, false);

            }

            if (friendlyName.IsNullOrEmptyTrimmed())
            {
                friendlyName = yCert.GetNameInfo(X509NameType.EmailName, false);

            }

            if (friendlyName.IsNullOrEmptyTrimmed())
            {
                friendlyName = yCert.GetNameInfo(X509NameType.UpnName, false);

            }

            if (friendlyName.IsNullOrEmptyTrimmed())
            {
                friendlyName = yCert.GetNameInfo(X509NameType.DnsName, false);

            }

            if (friendlyName.IsNullOrEmptyTrimmed())
            {
                friendlyName = yCert.GetNameInfo(X509NameType.DnsFromAlternativeName, false);
            }

            if (friendlyName.IsNullOrEmptyTrimmed())
            {
                friendlyName = yCert.GetNameInfo(X509NameType.UrlName, false);
            }

            // The value is returned as its source produced it, without trimming.
            return friendlyName;

        }


    }
}
