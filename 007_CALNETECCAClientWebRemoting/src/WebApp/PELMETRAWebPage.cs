/*
 * Base page that finds the caller's web session. The session ID comes from a cookie, or, if there
 * is none, from the authenticated user name parsed as a Guid, and is then resolved through
 * PELMETRAWebApplication.GetWebSession. Static helpers write, read and remove that cookie, whose
 * value is the hex form of the bytes Crypt produces for the Guid.
 */
using System;
using System.Web;
using System.Web.UI;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.CAClient.Web.Remoting.WebApp
{
	public class PELMETRAWebPage : System.Web.UI.Page
	{
		public static Guid GetCookiedSessionIDFromPage(System.Web.UI.Page yPage)
		{
			Guid gSessionID = Guid.Empty;

			try
			{
				HttpCookie hfcSessionIDCookie = yPage.Request.Cookies["CALNETECClientSessionID"];
				if (hfcSessionIDCookie != null)
				{
					// Decoding failures are logged and the empty Guid is returned, which
					// WebSession treats as no session.
					gSessionID = Crypt.DecodeGuid(StringHelpers.GetHexBytes(hfcSessionIDCookie.Value));
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Fehler beim Extrahieren des Session-Cookies:\r\n{0}", new ExceptionInfo(ex));
			}
			return gSessionID;
		}
		public static void SetCookiedSessionIDFromPage(Guid ySessionID, System.Web.UI.Page yPage)
		{
			try
			{
				HttpCookie hfcSessionIDCookie = new System.Web.HttpCookie("CALNETECClientSessionID");
				// The cookie expires ten minutes after it is set, and each call issues a new one.
				hfcSessionIDCookie.Expires = DateTime.Now.AddMinutes(10);
				byte[] arrFirstTestSessionID = Crypt.EncodeGuid(ySessionID);
				hfcSessionIDCookie.Value =  StringHelpers.GetHexString(arrFirstTestSessionID, 0, arrFirstTestSessionID.Length);
 
				yPage.Response.Cookies.Add(hfcSessionIDCookie);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Fehler beim Setzen des Session-Cookies:\r\n{0}", new ExceptionInfo(ex));
			}
		}
		/// <summary>
		/// Removes the cookie from the response collection only when its decoded value matches
		/// ySessionID. Decoding errors are logged.
		/// </summary>
		public static void RemoveSessionIDCookieFromPage(Guid ySessionID, System.Web.UI.Page yPage)
		{
			try
			{
				HttpCookie hfcSessionIDCookie = yPage.Response.Cookies["CALNETECClientSessionID"];
				if (hfcSessionIDCookie != null)
				{
					Guid gCookieSessionID = Crypt.DecodeGuid(StringHelpers.GetHexBytes(hfcSessionIDCookie.Value));
					if (gCookieSessionID == ySessionID)
					{
						yPage.Response.Cookies.Remove(hfcSessionIDCookie.Name);
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Fehler beim Setzen des Session-Cookies:\r\n{0}", new ExceptionInfo(ex));
			}
		}

		public PELMETRAWebPage()
		{
		}

		public PELMETRAWebSession WebSession
		{
			get
			{
				PELMETRAWebSession webSession = null;

				// Skips the lookup when there is no ID, because GetWebSession would otherwise
				// create a holder for the empty Guid.
				if (this.WebSessionID != Guid.Empty)
				{
					webSession = PELMETRAWebApplication.GetWebSession(this.WebSessionID);
				}

				return webSession;
			}
		}
		public Guid WebSessionID
		{
			get
			{
				Guid webSessionID = GetCookiedSessionIDFromPage(this);

				// If the user name is not a Guid, the parse throws, the error is logged, and the
				// empty Guid is returned.
				if (webSessionID == Guid.Empty)
				{
					try
					{
						string userName = this.User.Identity.Name;
						webSessionID = new Guid(userName);
					}
					catch (Exception ex)
					{
						DebugLog.WriteLine("Fehler beim Extrahieren der SessionID über den Benutzernamen:\r\n{0}", new ExceptionInfo(ex));
					}
				}
				return webSessionID;
			}
		}
	}
}
