/*
 * Builds a request URL by appending name=value pairs as a query string, sends it through
 * WebRequest and buffers the whole response body in memory. PHPRequest creates its Uri, WebRequest
 * and PHPResponse lazily on first access and keeps each one. RequestUrl and Parameters must
 * therefore be set before RequestUri, WebRequest or any result method is first used. Exceptions
 * are recorded in an ExceptionListener instead of reaching the caller; the response records into a
 * sub-listener made from the request's listener, which TechnicalOK asks.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.IO;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Net
{
	[Serializable]
	public class PHPParameter
	{
		private string _name = "";
		private string _value = "";

		public PHPParameter()
		{
		}
		
		public PHPParameter(string yName) : this()
		{
			this._name = yName;
		}
		
		public PHPParameter(string yName, string yValue) : this(yName)
		{
			this._value = yValue;
		}
		
		public string Name
		{
			get { return _name; }
			set { this._name = value; }
		}
		
		public string Value
		{
			get { return _value; }
			set { this._value = value; }
		}
		
		/// <summary>
		/// Name and value are inserted as given, without URL escaping.
		/// </summary>
		public string GetPHPString()
		{
			return string.Format("{0}={1}", Name, Value);
		}
	}
	

	[Serializable]
	public class PHPParameterCollection : System.Collections.CollectionBase
	{
		public void Add(PHPParameter yParameter)
		{
			this.List.Add(yParameter);
		}
		
		public PHPParameter AddNew(string yName)
		{
			PHPParameter d = new PHPParameter(yName);
			this.Add(d);
			return d;
		}

		/// <summary>
		/// Joins parameters with '&amp;' in insertion order, so a=1 and b=2 give "a=1&amp;b=2"; an
		/// empty collection gives an empty string.
		/// </summary>
		public string GetPHPString()
		{
			string ret = "";
			bool isFirst = true;
			foreach(PHPParameter d in List)
			{
				if (!isFirst)
				{
					ret += "&";
				}
				ret += d.GetPHPString();
				
				isFirst = false;
			}
			return ret;
		}
	}
	
	
	public class PHPRequest
	{
		private WebRequest _webRequest;
		private Uri _requestUri;
		private string _requestUrl = string.Empty;
		private PHPParameterCollection _parameters = new PHPParameterCollection();
		private PHPResponse _phpResponse;
		private ExceptionListener _listener = new ExceptionListener("PHPRequest");
		
		public PHPRequest()
		{
		}

		public Uri RequestUri
		{
			get 
			{
				// If building the Uri throws, the exception is recorded and null returned; the
				// field stays null, so the next read tries again.
				if (_requestUri == null)
				{
					try
					{
						string url = RequestUrl;
						string postData = this.Parameters.GetPHPString();
						// A '?' is added only when there are parameters.
						if (postData != string.Empty)
						{
							url += "?"+postData;
						}
						_requestUri = new Uri(url);
					}
					catch(Exception ex)
					{
						this.Listener.AddExceptionInfo(new ExceptionInfo(ex));
					}
				}
				return _requestUri; 
			}
		}

		public string RequestUrl
		{
			get { return _requestUrl; }
			set { _requestUrl = value; }
		}

		public PHPParameterCollection Parameters
		{
			get { return _parameters; }
		}

		public PHPResponse PHPResponse
		{
			get
			{
				// The first read sends the request. Failures in creating the request or getting
				// the response are recorded on the response's listener and leave Response null,
				// which gives an empty body.
				if (_phpResponse == null)
				{
					_phpResponse = new PHPResponse(this.Listener);
					try
					{
						WebResponse response = WebRequest.GetResponse();
						_phpResponse.SetWebResponse(response);
					}
					catch(Exception ex)
					{
						_phpResponse.Listener.AddExceptionInfo(new ExceptionInfo(ex));
					}
				}
				return _phpResponse;
			}
		}
		
		public string GetResultUnicode()
		{
			return GetResult(Encoding.Unicode);
		}
		
		public string GetResultUTF8()
		{
			return GetResult(Encoding.UTF8);
		}
		
		public string GetResult1252()
		{
			return GetResult(StringHelpers.UnserEncoding);
		}
		
		public string GetResultASCII()
		{
			return GetResult(Encoding.ASCII);
		}
		
		/// <summary>
		/// Decodes the buffered bytes; every call reuses the same buffered response.
		/// </summary>
		public string GetResult(Encoding yEncoding)
		{
			byte[] data = this.GetResultBytes();
			return yEncoding.GetString(data);
		}
		
		public byte[] GetResultBytes()
		{
			return this.PHPResponse.GetResultBytes();
		}
		
		public WebRequest WebRequest
		{
			get
			{
				if (_webRequest == null)
				{
					_webRequest = WebRequest.Create(RequestUri);
				}
				return _webRequest;
			}
		}

		public ExceptionListener Listener
		{
			get
			{
				return _listener; 
			}
		}
	}


	public class PHPResponse
	{
		private WebResponse _response;
		private ExceptionListener _listener;
		private MemoryStream _stream;

		public PHPResponse(ExceptionListener yListener)
		{
			this._listener = yListener.NewSubListener("PHPResponse");
		}
		
		internal void SetWebResponse(WebResponse yResponse)
		{
			this._response = yResponse;
		}
		
		public WebResponse Response
		{
			get { return _response; }
		}

		public ExceptionListener Listener
		{
			get { return _listener; }
		}

		public bool TechnicalOK
		{
			get
			{
				return !this.Listener.HasCatchedExceptions;
			}
		}
		
		public byte[] GetResultBytes()
		{
			byte[] data = new byte[0];
			// The buffer is rewound before and after reading, so repeated calls return the same
			// bytes.
			if (Stream.Length > 0)
			{
				StreamHelper.Rewind(this.Stream);
				data = new byte[this.Stream.Length];
				Stream.Read(data, 0, data.Length);
				StreamHelper.Rewind(this.Stream);
			}
			return data;
		}

		public Stream Stream
		{
			get
			{
				// First access copies the whole response stream into memory and closes it. With no
				// response or a copy error, the buffer holds whatever was copied, possibly
				// nothing, and is rewound either way.
				if (_stream == null)
				{
					_stream = new MemoryStream();
					try
					{
						if (_response != null)
						{
							Stream streamR = _response.GetResponseStream();
							StreamHelper.WriteStreamToStream(streamR, this._stream);
							streamR.Close();
						}
					}
					catch(Exception ex)
					{
						this.Listener.AddExceptionInfo(new ExceptionInfo(ex));
					}
					StreamHelper.Rewind(_stream);
				}
				return _stream;
			}
		}
	}
}
