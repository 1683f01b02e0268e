/*
 * Certificate check pair that takes the same sender, certificate, chain and SslPolicyErrors
 * arguments. One method says whether this provider applies, and the other returns an XMLBoolean
 * verdict.
 */
namespace CALNETEC.Common.Net
{
	using System.Net.Security;
	using System.Security.Cryptography.X509Certificates;

 	public interface IServicePointCheckCertificateProvider
	{
		bool IsResponsible ( object ySender, X509Certificate yCertificate, X509Chain yChain, SslPolicyErrors ySSLPolicyErrors ) ;

		XMLBoolean CheckCertificate ( object ySender, X509Certificate yCertificate, X509Chain yChain, SslPolicyErrors ySSLPolicyErrors ) ;
  	}
}
