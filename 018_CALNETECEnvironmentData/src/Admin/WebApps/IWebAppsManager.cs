using System;

using CALNETEC.Common;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.Environment.Data.Admin.WebApps
{
	/// <summary>
	/// Enumeration for the result of the authentication method.
	/// </summary>
	[Serializable]
	public enum BrowserSessionAuthStateTyp
	{
		/// <summary>
		/// Undefined Browsersession auth state.
		/// </summary>
		Undefined,
		/// <summary>
		/// Authentication succeeded.
		/// </summary>
		AuthenticationOK,
		/// <summary>
		/// Session was expired.
		/// </summary>
		SessionExpired
	}

	/// <summary>
	/// Internal contract for browser sessions of web applications and their authentication.
	/// </summary>
	internal interface IWebAppsManager
	{
		/// <summary>
		/// Liefert die gesamte BrowserSessionInfo zu einer vorhandenen Session.
		/// </summary>
		/// <param name="yBrowserSessionID">Die BrowserSessionID aus dem BrowserCookie.</param>
		/// <returns>Die gesamte BrowserSessionInfo.</returns>
		BrowserSessionInfo GetBrowserSessionInfo(Guid yBrowserSessionID);
		/// <summary>
		/// Liefert die neue BrowserSessionInfo (neue BrowserSessionID wird vergeben). Meist wird es dieser Methoden-Aufruf sein, wenn kein Session-Cookie vorgefunden wird.
		/// </summary>
		/// <returns>Die erzeugte neue BrowserSessionInfo.</returns>
		BrowserSessionInfo GetNewBrowserSessionInfo();
		/// <summary>
		/// Diese Methode wird beim Anlegen der Web-Site für jede Session einmal aufgerufen. Mit der Rückgabe ist sichergestellt, dass die WebApp dann auch evtl. neue Sessions startet.
		/// </summary>
		/// <param name="yOldBrowserSessionID">Die evtl. im Browser bereits vorhandene Session. Ist definitiv gültig.</param>
		/// <returns>Die WICHTIGE neue BrowserSessionInfo mit einer neuen Session, die die WebApp einsatzbereit macht. Danach muss diese Session angemeldet werden.</returns>
		BrowserSessionInfo ChangeBrowserSessionID(Guid yOldBrowserSessionID);
		/// <summary>
		/// This method is called for authentcation. It takes the parameters and returns the <see cref="BrowserSessionInfo"/> off the browser session with the matching BrowserSessionID.
		/// </summary>
		/// <param name="yBrowserSessionID">The BrowserSessionID of the browser session to authenticate.</param>
		/// <param name="yUserName">The username.</param>
		/// <param name="yPasswordString">The password.</param>
		/// <param name="yPWTransport">The information about SecurityPasswortTransport certificate,</param>
		/// <param name="yMandantID">The mandant ID.</param>
		/// <returns>The new <see cref="BrowserSessionInfo"/> with authstate on the browser session with ID BrowserSessionID.</returns>
		BrowserSessionInfo HandleAuthentication(Guid yBrowserSessionID, string yUserName, string yPasswordString, SecurityPasswortTransport yPWTransport, Guid yMandantID);
	}
}
