#region Using Directives

using CALNETEC.Common;
using System;
using System.Net;
using System.Security.Authentication;
using CALNETEC.Environment.Data.Admin.Authentication;
using CALNETEC.Common.Exceptions;
using System.IO.Compression;
using System.Data.SqlTypes;
using CALNETEC.Environment.Data.Session;
using System.Linq;
using System.IdentityModel.Tokens;
using System.IdentityModel.Metadata;
using System.IdentityModel.Protocols.WSTrust;


#endregion // Using Directives

namespace CALNETEC.Environment.Data.Admin.WebApps
{
	#region Browser Session Info
	/// <summary>
	/// PELMETRAWebApps support special cookies e.g. to store authentication information or other session relation informations in a web browser
	/// </summary>
	[Serializable()]
	public class BrowserSessionInfo
	{
		#region Static

		/// <summary>
		/// The PELMETRA Browser session Cookie Name.
		/// </summary>
		public const string PELMETRA_BROWSER_SESSION_COOKIE_NAME = ".E2KBROWSERSESSION";
		/// <summary>
		/// Age of PELMETRA Browser session Cookie in Minutes. 8 Hours durations
		/// </summary>
		public const int PELMETRA_BROWSER_SESSION_COOKIE_AGE_MINUTES = 480;

		/// <summary>
		/// Get the PELMETRA BrowserSession Guid/ID from the .E2KBROWSERSESSION Cookie.
		/// </summary>
		/// <param name="yCtx">The current Http Context</param>
		/// <returns>Guid.Empty on error.</returns>
		public static Guid GetBrowserSessionID(HttpListenerContext yCtx)
		{
			// Guid.Empty is the result for a missing, malformed or unreadable cookie.
			Guid ReturnValue = Guid.Empty;
			try
			{
				// Retrieve Cookie and Extract Information
				Cookie SessionCookie = yCtx.Request.Cookies[BrowserSessionInfo.PELMETRA_BROWSER_SESSION_COOKIE_NAME];

				if (SessionCookie != null)
				{
					try
					{
						// The cookie value must be Base64 of exactly 16 bytes. Anything else makes
						// the Guid constructor or the decoder throw, and the catch leaves
						// Guid.Empty.
						byte[] ReadSessionBytes = Convert.FromBase64String(SessionCookie.Value);
						ReturnValue = new Guid(ReadSessionBytes);
					}
					catch
					{
						// Error in Extraxction, but never expose exceptions outside of a core e.g. to user
					}
				}
			}
			catch // Any Exception in e.g. build Cookie
			{
				// Error in Extraxction, but never expose exceptions outside of a core e.g. to user
			}

			return ReturnValue;
		}

		/// <summary>
		/// Set the .E2KBROWSERSESSION Browser session Cookie. Use 8 Hours durations
		/// </summary>
		/// <param name="yCtx">The current Http Context.</param>
		/// <param name="yBrowserSessionID">The new Cookie </param>
		public void SetBrowserSessionIDCookie(HttpListenerContext yCtx, Guid yBrowserSessionID)
		{
            // Always Set Cookie anew, including after ReAuthentification
            if (yBrowserSessionID != Guid.Empty)
			{
                // ToByteArray gives 16 bytes, which encode to a 24-character Base64 string ending
                // in "==". GetBrowserSessionID reverses exactly this encoding.
                string yB64 = Convert.ToBase64String(yBrowserSessionID.ToByteArray());
                // An existing response cookie of the same name is reused, so calling this twice in
                // one request does not add a second cookie.
                Cookie BrowserSessionCookie = yCtx.Response.Cookies[BrowserSessionInfo.PELMETRA_BROWSER_SESSION_COOKIE_NAME];
                if (BrowserSessionCookie == null)
                {
					BrowserSessionCookie = new Cookie(BrowserSessionInfo.PELMETRA_BROWSER_SESSION_COOKIE_NAME, yB64);
				    yCtx.Response.Cookies.Add(BrowserSessionCookie);
                }

                BrowserSessionCookie.Version = 1;
				// Path "/" makes the browser send the cookie for every path on the host.
				BrowserSessionCookie.Path = "/";
                BrowserSessionCookie.Value = yB64;
				BrowserSessionCookie.Discard = false; // Always Store
				BrowserSessionCookie.Expired = false; // Always Store
				// Expiry is local time plus 480 minutes (8 hours). Each call slides the expiry
				// forward. Calls with Guid.Empty change nothing.
				BrowserSessionCookie.Expires = DateTime.Now.AddMinutes(BrowserSessionInfo.PELMETRA_BROWSER_SESSION_COOKIE_AGE_MINUTES);
			}

		}
		#endregion // Static

		#region Fields and Properties

		private BrowserSessionAuthStateTyp _authState;

		/// <summary>
		/// Every new instance gets its own fresh session ID unless one is assigned.
		/// </summary>
		private Guid _browserSessionID = Guid.NewGuid();
		/// <summary>
		/// Browser session Id is Id of this web server sessions stored at the client side
		/// </summary>
		public Guid BrowserSessionID
		{
			get { return _browserSessionID; }
			set { _browserSessionID = value; }
		}

		/// <summary>
		/// Authentication State of the Browser session
		/// </summary>
		public BrowserSessionAuthStateTyp AuthState
		{
			get { return _authState; }
			set { _authState = value; }
		}

		/// <summary>
		/// Session Id of inner ClientSessionData remote object
		/// </summary>
		public Guid ClientSessionID
		{
			get
			{
				// Guid.Empty when no ClientSessionData is attached.
				if (_clientSessionData != null)
				{
					return _clientSessionData.SessionId;
				}
				else
				{
					return Guid.Empty;
				}

			}
		}

		/// <summary>
		/// Pelmetra user ID of .E2KBROWSERSESSION Browser cookie
		/// </summary>
		private Guid _userID = Guid.Empty;
		/// <summary>
		/// Pelmetra user ID of .E2KBROWSERSESSION Browser cookie
		/// </summary>
		public Guid UserID
		{
			get { return _userID; }
			set { _userID = value; }
		}

		/// <summary>
		/// Pelmetra user name of .E2KBROWSERSESSION Browser cookie
		/// </summary>
		private string _userName = "";
		/// <summary>
		/// Pelmetra user name of .E2KBROWSERSESSION Browser cookie
		/// </summary>
		public string UserName
		{
			get { return _userName; }
			set { _userName = value; }
		}

		/// <summary>
		/// Pelmetra WsName of .E2KBROWSERSESSION Browser cookie or for (implicitly) unauthenticated WS 
		/// </summary>
		private string _wsName = "";
		/// <summary>
		/// Pelmetra WsName of .E2KBROWSERSESSION Browser cookie or for (implicitly) unauthenticated WS
		/// </summary>
		public string WSName
		{
			get { return _wsName; }
			set { _wsName = value; }
		}

		/// <summary>
		/// Pelmetra Ws ID (not full qualified workspace name as WsName) of .E2KBROWSERSESSION Browser cookie
		/// </summary>
		private Guid _wsID = Guid.Empty;
		/// <summary>
		/// Pelmetra Ws ID (not full qualified workspace name as WsName) of .E2KBROWSERSESSION Browser cookie
		/// </summary>
		public Guid WSID
		{
			get { return _wsID; }
			set { _wsID = value; }
		}

		/// <summary>
		/// for expiration we need a last call time stamp
		/// </summary>
        public DateTime LastCall
        {
            get
            {
                return _lastCall;
            }
        }
		/// <summary>
		/// Starts at construction time. Only RefreshLastCall advances it.
		/// </summary>
		private DateTime _lastCall = DateTime.Now;

		/// <summary>
        /// Client session data belonging to User.  Make sure to dispose class when invalidating the session.
        /// </summary>
		public ClientSessionData ClientSessionData
		{
			get { return this._clientSessionData; }
			set { this._clientSessionData = value; }
		}
		private ClientSessionData _clientSessionData;
		#endregion

		#region Methods

		/// <summary>
		/// Update Last Call date used for expiration handling
		/// </summary>
		public void RefreshLastCall()
		{
            // Call on each use of the session, otherwise expiration is measured from the previous
            // call or from creation.
            _lastCall = DateTime.Now;
		}
		#endregion
    }
	#endregion // Browser Session Info
}
