/*
 * Splits a URL string into protocol, host, port and path by searching for "://", then the first
 * ":" and the first "/" after it. ToString rebuilds the string from those parts. Equals and
 * GetHashCode both work on that rebuilt string, so two instances compare equal whenever their
 * parts print the same.
 */
using System;

namespace CALNETEC.Common.Net
{
	/// <summary>
	/// URL container for the URL's components.
	/// </summary>
	[Serializable]
	public class Url
	{
		private string _host = string.Empty;
		private string _protocol = string.Empty;
		private string _port = string.Empty;
		private string _path = string.Empty;

		/// <summary>
		/// CTOR
		/// </summary>
		public Url()
		{
		}
		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="yUrl"></param>
		public Url( string yUrl)
		{
			Parse( yUrl );
		}

		/// <summary>
		/// Parse URL to container
		/// </summary>
		/// <param name="yUrl"></param>
		public void Parse( string yUrl)
		{
			// Only the protocol is cleared here. If the input ends at or before the scheme
			// separator, host, port and path keep the values from an earlier parse.
			_protocol = string.Empty;

			int start = 0;
			int hostStart = yUrl.IndexOf("://", 0);

			if (hostStart >= 0)
			{
				if (hostStart > 0)
				{
					_protocol = yUrl.Substring(0, hostStart);
				}
				else
				{
					_protocol = string.Empty;
				}
				// Skips the three characters of "://"; without it, start stays 0 and the whole
				// text is read as host, port and path.
				start = hostStart + 3;
			}

			if ( start < yUrl.Length)
			{
				int portStart = yUrl.IndexOf(":", start);
				int pathStart = yUrl.IndexOf("/", start);

				// A colon counts as the port separator only when it comes before the first slash,
				// so "srv/a:b" keeps "a:b" in the path.
				if (portStart >= 0 && (pathStart < 0 || pathStart > portStart))
				{
					if (portStart - start > 0)
					{
						_host = yUrl.Substring(start, portStart - start);
					}
					else
					{
						_host = string.Empty;
					}

					start = portStart + 1;

					if (pathStart < 0)
					{
						if (pathStart < yUrl.Length - 1)
						{
							_port = yUrl.Substring(start);
						}
						else
						{
							_port = string.Empty;
						}
						_path = string.Empty;
					}
					else
					{
						if (pathStart-start > 0)
						{
							_port = yUrl.Substring(start, pathStart - portStart - 1);
						}
						else
						{
							_port = string.Empty;
						}

						start = pathStart + 1;

						if (start < yUrl.Length)
						{
							_path = yUrl.Substring(start);
						}
						else
						{
							_path = string.Empty;
						}
					}
				}
				else
				{
					// With no port, the field is set to null rather than empty; ToString treats
					// both the same.
					_port = null;
					if (pathStart >= 0)
					{
						if (pathStart - start > 0)
						{
							_host = yUrl.Substring(start, pathStart - start);
						}
						else
						{
							_host = string.Empty;
						}

						if (pathStart < yUrl.Length - 1)
						{
							_path = yUrl.Substring(pathStart + 1, yUrl.Length - pathStart - 1);
						}
						else
						{
							_path = string.Empty;
						}
					}
					else
					{
						// With neither a slash nor a colon, as in "srv", the whole remainder
						// becomes the host.
						_host = yUrl.Substring(start);
						_path = string.Empty;
					}
				}
			}
		}

		/// <summary>
		/// builds the URL string from its components
		/// </summary>
		/// <returns>concatenated strings</returns>
		public override string ToString()
		{
			string retVal = string.Empty;
			if (_protocol != null && _protocol != string.Empty)
			{
				retVal += _protocol + "://";
			}

			if (_host != null)
			{
				if (_host != string.Empty)
				{
					retVal += _host;
				}
				else
				{
					// An empty host prints as "." so the rebuilt string still has a host part
					// before any port or path.
					retVal += ".";
				}
			}

			if (_port != null && _port != string.Empty)
			{
				retVal += ":" + _port;
			}

			if (_path != null && _path != string.Empty)
			{
				retVal += "/" + _path;
			}
			return retVal;
		}

		/// <summary>
		/// Host (eg. server name)
		/// </summary>
		public string Host
		{
			get
			{
				return _host;
			}

			set
			{
				_host = value;
			}
		}

		/// <summary>
		/// Protocol (eg. HTTP or HTTPS)
		/// </summary>
		public string Protocol
		{
			get
			{
				return _protocol;
			}

			set
			{
				_protocol = value;
			}
		}

		/// <summary>
		/// Port number (e.g 8080)
		/// </summary>
		public string Port
		{
			get
			{
				return _port;
			}

			set
			{
				_port = value;
			}
		}

		/// <summary>
		/// Path value (e.g. wiki/Wiki.jsp?page=TextEditor)
		/// </summary>
		public string Path
		{
			get
			{
				return _path;
			}

			set
			{
				_path = value;
			}
		}

		/// <summary>
		/// Equals method
		/// </summary>
		/// <param name="obj"></param>
		/// <returns>equality</returns>
		public override bool Equals(object obj) 
		{
			Url u = obj as Url;
			return u != null && ToString() == u.ToString();
		}

		/// <summary>
		/// HashCode method
		/// </summary>
		/// <returns>hash code</returns>
		public override int GetHashCode() 
		{
			return ToString().GetHashCode();
		}		
	}
}
