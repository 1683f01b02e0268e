/*
 * Sends a KickOut subscription to every client session that the scheduler environment reports.
 * KickOutAllUsersScheduleActionArgs keeps the delay and the message in its string dictionary. Its
 * constructor records this assembly and the action's full class name in ActionDefintion.
 * PerformAction casts Parameters to that args type and builds one KickOutSubscriptionArgs per
 * session. It turns each into SubscriptionActivationArgs and activates it through
 * SchedEnvironment, reporting errors in the ActionResult and the listener.
 */
using System;
using System.ComponentModel;
using CALNETEC.Environment.Data;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Subscriptions;
using CALNETEC.Environment.Data.Admin.Scheduling20;
using CALNETEC.Environment.Data.Session;

namespace CALNETEC.Environment.Data.Session
{
	/// <summary>
	/// Beschreibt die Parameter für die Schedule-Aktion
	/// </summary>
	[Category("KickOutAllUsers")]
	[Description("Diese Aktion kann allen Usern eine KickOut-Subscription schicken.")]
	[Serializable]
	public class KickOutAllUsersScheduleActionArgs : ScheduleActionArgs
	{
		public KickOutAllUsersScheduleActionArgs() 
		{
			// vordefinierte Properties setzen:
			Type T = typeof(KickOutAllUsersScheduleAction);
			// The assembly name and full class name of KickOutAllUsersScheduleAction are stored so
			// that the action definition points at the class that reads these args; the thread
			// culture and priority are fixed here too.
			this.ActionDefintion.AssemblyName = T.Assembly.GetName().Name; 
			this.ActionDefintion.FullClassName = T.FullName; 
			this.ActionDefintion.ThreadCulture = "de-AT"; 
			this.ActionDefintion.ThreadPriority = System.Threading.ThreadPriority.Normal; 
		}


		#region Properties als Zugriff auf das Dictionary
		
		public int DelayMinutes
        {
            // Stored as a string under the key KickOutDelayMinutes; GetInt32 yields 0 when no
            // value is set, and 0 keeps the subscription's own default delay.
            get { return GetInt32("KickOutDelayMinutes", 0); }
            set { this["KickOutDelayMinutes"] = value.ToString(); }
        }


		/// <summary>
		/// Die Message, die den Usern beim KickOut angezeigt wird.
		/// </summary>
		public string Message
		{
			get { return this["Message", ""]; }
			set { this["Message"] = value; }
		}
		#endregion

		
		// UseTypeSafeControl auf false schalten....
		public override bool UseTypeSafeControl
		{
			get
			{
				return false;
			}
		}
	}


	/// <summary>
	/// Schickt allen angemeldeten Usern eine KickOut-Subscription
	/// </summary>
	public class KickOutAllUsersScheduleAction : ScheduleActionBase
	{
       private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("KickOutAllUsersScheduleAction");
		public KickOutAllUsersScheduleAction()
		{
		}

		public override ActionResult PerformAction(CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			ActionResult Result = new ActionResult();
			try
			{
				// Success is set before the type check, so null or wrongly typed Parameters are
				// only logged and still report success; only an exception sets it false.
				Result.Success = true;

				var kickOutAllParameters = Parameters as KickOutAllUsersScheduleActionArgs;
				if (kickOutAllParameters != null)
				{
					var clientSessions = SchedEnvironment.SessionManager_GetAllClientSessions();
               foreach (var clientSession in clientSessions)
               {
                  DebugLog.WriteLine(_logChannel, "Session {0}, User {1}, Workstation {2}, angemeldet seit {3:dd.MM.yyyy HH:mm:ss} an Mandant {4}...sende nun KickOut Subscription...",
                         clientSession.SessionId, clientSession.Context.UserName, clientSession.Context.WorkStationName, clientSession.Started, clientSession.Context.MandantenId);

                  var args = new SubscriptionActivationArgs("");

                  var kickOutParameters = new KickOutSubscriptionArgs();
                  // Only a positive value replaces the one-minute default of
                  // KickOutSubscriptionArgs, so DelayMinutes 5 gives 5 minutes, later written as
                  // DelaySeconds 300, while 0 or a negative value keeps 60 seconds.
                  if (kickOutAllParameters.DelayMinutes > 0)
                     kickOutParameters.Delay = TimeSpan.FromMinutes(kickOutAllParameters.DelayMinutes);
                  kickOutParameters.SessionID = clientSession.SessionId;
                  kickOutParameters.MandantID = clientSession.Context.MandantenId;
                  // A configured message that StringHelpers.IsNullOrEmptyTrimmed treats as empty
                  // is replaced by a fixed default text.
                  kickOutParameters.Message = StringHelpers.IsNullOrEmptyTrimmed(kickOutAllParameters.Message)
                     ? "Vom Systemadministrator geplantes automatisches KickOut."
                     : kickOutAllParameters.Message;

                  // Produces args named KickOut that carry SessionID, MandantID, Message and
                  // DelaySeconds as parameters.
                  args = KickOutSubscriptionArgs.WriteToSubscriptionArgs(kickOutParameters);

                  SchedEnvironment.SubscriptionManager_ActivateSubscription(args);

                  DebugLog.WriteLine(_logChannel, "Session {0}: KickOut gesendet.", kickOutParameters.SessionID);

               }
            }
				else
				{
					if (this.Parameters == null)
						DebugLog.WriteLine(_logChannel, "Technisches Scheduling-Problem: Die übergebenen Args waren null."); 
					else
						DebugLog.WriteLine(_logChannel, "Technisches Scheduling-Problem: Die übergebenen Args waren nicht vom Typ {0}.",typeof(KickOutAllUsersScheduleActionArgs).FullName); 
				}
			}
			catch (Exception ex)
			{
				// An exception in any session ends the loop, and sessions handled before it have
				// already been sent their KickOut.
				Result.Message += string.Format("Allgemeiner Fehler beim Durchführen der KickOut-Aktion:\r\n{0}\r\n",ex.Message); 
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				Result.Success = false;
			}
			return Result;
		}
	}
}
