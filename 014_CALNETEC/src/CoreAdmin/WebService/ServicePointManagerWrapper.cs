/*
 * Keeps one shared list of certificate providers and ties one validation callback to the
 * ServicePointManager for as long as the list holds any provider. Registering and unregistering,
 * both under a lock on the list, attach the callback with the first provider and detach it when
 * the last is removed.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace CALNETEC.Common.Net
{
	/// <summary>
	/// Verteilt die Zertifikatsprüfung des ServicePointManagers auf die registrierten Provider: der erste,
	/// der sich für eine Verbindung zuständig erklärt, entscheidet; NotSet oder kein zuständiger Provider
	/// lässt die Standardprüfung (keine SSL-Fehler) gelten.
	/// </summary>
	public static class ServicePointManagerWrapper
	{
		private static readonly List<IServicePointCheckCertificateProvider> _providers = new List<IServicePointCheckCertificateProvider>();
		/// <summary>
		/// The delegate is kept so that the same instance can be removed from
		/// ServerCertificateValidationCallback again.
		/// </summary>
		private static RemoteCertificateValidationCallback _callback;

		public static void RegisterProvider(IServicePointCheckCertificateProvider yProvider)
		{
			lock (_providers)
			{
				if (!_providers.Contains(yProvider))
				{
					_providers.Add(yProvider);
				}
				// Subscribing only while no callback is held keeps the handler attached exactly
				// once, however many providers register.
				if (_callback == null)
				{
					_callback = new RemoteCertificateValidationCallback(CheckCertificate);
					ServicePointManager.ServerCertificateValidationCallback += _callback;
				}
			}
		}

		public static bool IsRegistered(IServicePointCheckCertificateProvider yProvider)
		{
			lock (_providers)
			{
				return _providers.Contains(yProvider);
			}
		}

		public static void UnregisterProvider(IServicePointCheckCertificateProvider yProvider)
		{
			lock (_providers)
			{
				_providers.Remove(yProvider);
				if (_providers.Count == 0 && _callback != null)
				{
					ServicePointManager.ServerCertificateValidationCallback -= _callback;
					_callback = null;
				}
			}
		}

		private static bool CheckCertificate(object ySender, X509Certificate yCertificate, X509Chain yChain, SslPolicyErrors ySSLPolicyErrors)
		{
			IServicePointCheckCertificateProvider[] providers;
			lock (_providers)
			{
				// A copy lets the providers be asked outside the lock.
				providers = _providers.ToArray();
			}
			foreach (IServicePointCheckCertificateProvider provider in providers)
			{
				if (provider.IsResponsible(ySender, yCertificate, yChain, ySSLPolicyErrors))
				{
					XMLBoolean result = provider.CheckCertificate(ySender, yCertificate, yChain, ySSLPolicyErrors);
					if (result != XMLBoolean.NotSet)
					{
						return result == XMLBoolean.True;
					}
					// Only the first responsible provider is asked; its NotSet falls through to
					// the default check instead of asking the next provider.
					break;
				}
			}
			return ySSLPolicyErrors == SslPolicyErrors.None;
		}
	}
}
