/*
 * Writes security-relevant log entries for user logins and logouts under the log name "Login",
 * through one shared instance reached via Line. Each entry point builds its message text inside a
 * delegate and hands it to WriteSuccessEntry or WriteFailEntry, keyed USER_LOGIN or USER_LOGOUT.
 * The specific login-failure methods all pass through LogLoginFailError, adding a fixed reason
 * text and success or severity hints. Client IDs in the main message text go through
 * DetermineMandantName, and logout success and failure share CreateMessageLogout for the same
 * text.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.JLog;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Session;
using System;
using System.Text;

namespace CALNETEC.CoreAdmin.Login
{
    class LoginJLog : SecRelevantJLogLine
    {
        #region CONSTANTS 
        /// <summary>
        /// Entry keys: every login outcome, success or failure, is written under USER_LOGIN, and
        /// every logout outcome under USER_LOGOUT.
        /// </summary>
        private const string USER_LOGIN = "USER_LOGIN";
        private const string USER_LOGOUT = "USER_LOGOUT";
        #endregion

        #region singleton implementierung
        /// <summary>
        /// Created once at type initialization; Line returns this instance, though the public
        /// constructor still allows separate ones.
        /// </summary>
        private static LoginJLog _line = new LoginJLog();
        public static LoginJLog Line
        {
            get
            {
                return _line;
            }
        }
        #endregion

        public LoginJLog() : base("Login")
        {
        }

        internal void LogLoginMandantSuccess(string yUserName, Guid yUserId, string yWindowsSID, Guid yMandantId, Guid ySessionId)
        {
            // The lambda only composes the text; the user and session IDs are passed alongside as
            // separate arguments.
            WriteSuccessEntry(USER_LOGIN, () =>
            {
                string yMId = DetermineMandantName(yMandantId);

                // Without a SID the text leaves out the part naming the SID the user was
                // recognised by.
                if (yWindowsSID.IsNullOrEmptyTrimmed())
                {
                    return $"Der User {yUserName} ID {yUserId} konnte sich beim Mandanten {yMId} erfolgreich anmelden.";
                }

                return $"Der User {yUserName} ID {yUserId} (erkannt über SID {yWindowsSID}) konnte sich beim Mandanten {yMId} erfolgreich anmelden.";

            }, yUserId, ySessionId);
        }

        /// <summary>
        /// Maps a client ID to display text: Guid.Empty gives "&lt;nicht anwendbar&gt;", the system
        /// client's ID gives "System-Mandant", and any other ID gives its default Guid string. The
        /// system check runs second, so its label wins if both checks match.
        /// </summary>
        private static string DetermineMandantName(Guid yMandantId)
        {
            string yMId = $"{yMandantId}";
            if (yMandantId == Guid.Empty)
            {
                yMId = "<nicht anwendbar>";
            }
            if (yMandantId == MandantenInfo.SystemMandant.ID)
            {
                yMId = "System-Mandant";
            }

            return yMId;
        }

        internal void LogLoginFailError(string yUserName, Guid yUserId, string yWindowsSID, Guid yMandantId
            , string yFailHint
            , JLogEntrySeverity? ySeverityHint = null
            , JLogEntrySuccess? ySuccessHint = null)
        {
            // The text is assembled in order: user name, then the user ID or "<unbekannt>" for
            // Guid.Empty, then the SID only if one is present, then the client only if its ID is
            // not Guid.Empty. Example: name "x", empty user ID, no SID and empty client yield only
            // the name and "ID <unbekannt>".
            WriteFailEntry(USER_LOGIN, () =>
            {
                StringBuilder sbCreateMessage = new StringBuilder();
                sbCreateMessage.Append("Anmeldung User \"" + yUserName + "\" ");

                if (yUserId == Guid.Empty)
                {
                    sbCreateMessage.Append($" ID <unbekannt>");
                }
                else
                {
                    sbCreateMessage.Append($" ID {yUserId}");
                }

                if (!yWindowsSID.IsNullOrEmptyTrimmed())
                {
                    sbCreateMessage.Append(" SID " + yWindowsSID);
                }

                if (yMandantId != Guid.Empty)
                {
                    sbCreateMessage.Append(" an Mandant \"" + DetermineMandantName(yMandantId) + "\"");
                }

                return sbCreateMessage.ToString();
            }, null, yFailHint, ySuccessHint: ySuccessHint, ySeverityHint: ySeverityHint);
        }

        /// <summary>
        /// Each wrapper from here on supplies a fixed reason text with the raw client GUID embedded
        /// and marks the entry as Fail, leaving severity unset.
        /// </summary>
        internal void LogLoginMandantFailLicenseTooManyUsers(string yUserName, Guid yUserId, string yWindowsSID, Guid yMandantId)
        {
            LogLoginFailError(yUserName, yUserId, yWindowsSID, yMandantId, $"Zu viele Benutzer, Lizenzen für Mandant {yMandantId} aufgebraucht", ySuccessHint: JLogEntrySuccess.Fail);
        }
        internal void LogLoginMandantFailLicenseExpired(string yUserName, Guid yUserId, string yWindowsSID, Guid yMandantId)
        {
            LogLoginFailError(yUserName, yUserId, yWindowsSID, yMandantId, $"Lizenz für Mandant {yMandantId} abgelaufen", ySuccessHint: JLogEntrySuccess.Fail);
        }
        internal void LogLoginMandantFailLicenseBeyondStart(string yUserName, Guid yUserId, string yWindowsSID, Guid yMandantId)
        {
            LogLoginFailError(yUserName, yUserId, yWindowsSID, yMandantId, $"Lizenz für Mandant {yMandantId} noch nicht gültig", ySuccessHint: JLogEntrySuccess.Fail);
        }
        internal void LogLoginMandantFailNoLicense(string yUserName, Guid yUserId, string yWindowsSID, Guid yMandantId)
        {
            LogLoginFailError(yUserName, yUserId, yWindowsSID, yMandantId, $"Keine Lizenz für Mandant {yMandantId} gefunden", ySuccessHint: JLogEntrySuccess.Fail);
        }
        internal void LogLoginMandantFailLicenseTicketError(string yUserName, Guid yUserId, string yWindowsSID, Guid yMandantId, Guid ySessionId)
        {
            // The session ID appears only in the reason text, because LogLoginFailError takes no
            // session argument.
            LogLoginFailError(yUserName, yUserId, yWindowsSID, yMandantId, $"Unbekannter Fehler bei der Zuordnung des Lizenztickets für Mandant {yMandantId} zur Sitzung {ySessionId}", ySuccessHint: JLogEntrySuccess.Fail);
        }

        internal void LogLoginFailMandantDenied(string yUserName, Guid yUserId, string yWindowsSID, Guid yMandantId)
        {
            // This case additionally raises severity to Warning, as do the two credential-related
            // methods below.
            LogLoginFailError(yUserName, yUserId, yWindowsSID, yMandantId, "Der User darf sich beim Mandanten nicht anmelden!", ySeverityHint: JLogEntrySeverity.Warning, ySuccessHint: JLogEntrySuccess.Fail);
        }

        internal void LogLoginFailWrongUserOrPassword(string yUserName, Guid yMandantId, int yWrongAttemptsSoLong, int yRemainingAttempts)

        {
            // The user ID and SID are unknown at this point, so Guid.Empty and "" are passed
            // below, which gives "ID <unbekannt>" and no SID in the message.
            string yFailHint = "";
            // A positive remaining count is printed as is, while zero or a negative count shows
            // "<unbegrenzt>". For example, 2 gives "verbleibend: 2" and 0 gives "verbleibend:
            // <unbegrenzt>".
            if (yRemainingAttempts > 0)
            {
                yFailHint = yRemainingAttempts.ToString();
            }
            else
            {
                yFailHint = "<unbegrenzt>";
            }
            LogLoginFailError(yUserName, Guid.Empty, "", yMandantId, $"Anmeldenamen oder Passwort falsch (Anmeldeversuche bis jetzt: {yWrongAttemptsSoLong}, verbleibend: {yFailHint})!", ySeverityHint: JLogEntrySeverity.Warning, ySuccessHint: JLogEntrySuccess.Fail);
        }
        internal void LogLoginFailUserDeactivated(string yUserName, Guid yMandantId)
        {
            LogLoginFailError(yUserName, Guid.Empty, "", yMandantId, "Benutzer wurde deaktiviert!", ySeverityHint: JLogEntrySeverity.Warning, ySuccessHint: JLogEntrySuccess.Fail);
        }

        internal void LogLogOutSuccess(Guid ySessionId, ClientSessionData yCSD)
        {
            // The user ID comes through null-conditional access, so it is null when either the
            // session data or its context is null.
            WriteSuccessEntry(USER_LOGOUT, () =>
            {
                return CreateMessageLogout(ySessionId, yCSD);
            }, yCSD?.Context?.UserId, ySessionId);
        }

        private string CreateMessageLogout(Guid ySessionId, ClientSessionData yCSD)
        {
            var sbCreateMessage = new StringBuilder();
            sbCreateMessage.Append($"Logout der Session {ySessionId:D}");

            // Start time, user, workstation and client are appended only when a context exists.
            // Otherwise the text is just the session ID in "D" format (hyphenated, no braces).
            if (yCSD?.Context != null)
            {
                string yMId = DetermineMandantName(yCSD.Context.MandantenId);
                sbCreateMessage.Append($"(gestartet: {yCSD.Started:dd.MM.yyyy HH:mm:ss K} " +
                    $"User: {yCSD.Context.UserName} [{yCSD.Context.UserId:D}] " +
                    $"WS: {yCSD.Context.WorkStationName} [{yCSD.Context.WorkStationName}] " +
                    $"Mandant: {yMId} [{yCSD.Context.MandantenId}])");
            }
            return sbCreateMessage.ToString();
        }

        internal void LogLogOutFailedException(Guid ySessionId, ClientSessionData yCSD, ExceptionInfo yExceptionInfo)
        {
            ExceptionListener yEL = null;
            // The listener stays null when no exception info is given, and WriteFailEntry then
            // receives null. Otherwise one listener named "LogOutSession" carries that single
            // info.
            if (yExceptionInfo != null)
            {
                yEL = new ExceptionListener("LogOutSession");
                yEL.AddExceptionInfo(yExceptionInfo);
            }

            WriteFailEntry(USER_LOGOUT, () =>
            {
                return CreateMessageLogout(ySessionId, yCSD);
            }, yEL);
        }
    }
}
