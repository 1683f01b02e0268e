/*
 * Groups the URLs published under one name for a service, together with the host name and service
 * type name they belong to. ServicePublishing fills instances from directory entries and writes
 * them back. URLs keep their insertion order without duplicates, and the string properties start
 * as empty strings.
 */
using System;
using System.Collections.Generic;

namespace CALNETEC.Common.Net.DirectoryServices
{
	
	[Serializable]
	public class ServicePublishingInfo
	{
		#region Public-API

		/// <summary>
		/// Returns a copy of the list, so changing the array does not change the stored URLs.
		/// </summary>
		public Url[]		Urls
		{
			get
			{
				return _alUrls.ToArray();
			}
		}

		/// <summary>
		/// Fügt die gewünschte URL hinzu
		/// </summary>
		public void AddUrl(Url yUrl)
		{
			if (!_alUrls.Contains(yUrl))
			{
				_alUrls.Add(yUrl);
			}
		}

		public int			UrlCount
		{
			get
			{
				return _alUrls.Count;
			}
		}

		/// <summary>
		/// entfernt alle eingetragenen URLs
		/// </summary>
		public void ClearUrls()
		{
			_alUrls.Clear();
		}

		public string		Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name		= value;
			}
		}

		public string		ServiceTypeName
		{
			get
			{
				return _serviceTypeName;
			}
			set
			{
				_serviceTypeName		= value;
			}
		}

		public string		HostName
		{
			get
			{
				return _hostName;
			}
			set
			{
				_hostName		= value;
			}
		}

		/// <summary>
		/// Setzt die in dieser Instanz liegenden Urls nur auf die Urls welche den Muster-ApplicationName enthielten
		/// </summary>
		public void StripUrlsToApplicationName(string yApplicationName)
		{
			// Keeps only the URLs whose name from ExtractApplicationNameFromURL matches
			// yApplicationName by StringHelpers.EqualsCI. URLs that yield an empty name are
			// dropped, and a blank yApplicationName leaves the list unchanged. The index steps
			// back after each removal so that the shifted element is checked too.
			if (StringHelpers.IsNullOrEmptyTrimmed(yApplicationName))		return;

			for (int i=0;i<_alUrls.Count;i++)
			{
				string		sApplicationName	= ServicePublishing.ExtractApplicationNameFromURL(_alUrls[i]);
				if (   StringHelpers.IsNullOrEmptyTrimmed(sApplicationName)
					|| !StringHelpers.EqualsCI(sApplicationName, yApplicationName))
				{
					_alUrls.RemoveAt(i);
					i--;
				}
			}
		}

		#endregion

		// ------------------------------------------------------------------------

		#region member

		private List<Url>			_alUrls				= new List<Url>();
		private string				_name				= "";
		private string				_serviceTypeName	= "";
		private string				_hostName			= "";

		#endregion
	}
}
