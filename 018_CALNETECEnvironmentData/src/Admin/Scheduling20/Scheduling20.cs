using System;
using System.Xml.Serialization;
using System.ComponentModel;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.CACore;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Subscriptions;

namespace CALNETEC.Environment.Data.Admin.Scheduling20
{
	#region SchedulePeriodeType

	/// <summary>
	/// Period type of a scheduled job.
	/// </summary>
	[Serializable]
	public enum SchedulePeriodeType
	{
		/// <summary>
		/// Run scheduled job once.
		/// </summary>
		Once,
		/// <summary>
		/// Run scheduled job ever xx minutes.
		/// </summary>
		Minutes,
		/// <summary>
		/// Run scheduled job ever xx hours.
		/// </summary>
		Hours,
		/// <summary>
		/// Run scheduled job ever xx days.
		/// </summary>
		Days,
		/// <summary>
		/// Run scheduled job ever xx weaks.
		/// </summary>
		Weeks,
		/// <summary>
		/// Run scheduled job ever xx month.
		/// </summary>
		Months,
		/// <summary>
		/// Run scheduled job ever xx years.
		/// </summary>
		Years
	}

	#endregion SchedulePeriodeType

	/// <summary>
	/// Interface for returning the schedule actionargs to an user interface.
	/// </summary>
	public interface IScheduleActionArgsHolder : IEditableObject, IXmlNodeSaveable
	{
		/// <summary>
		/// The arguments of the schedule action, which a user interface edits through
		/// IEditableObject.
		/// </summary>
		ScheduleActionArgs Parameters { get; set; }
	}

	/// <summary>
	/// Gives scheduled actions access to their environment.
	/// </summary>
	public interface IScheduleActionEnvironmentProvider
	{
		IScheduleActionEnvironment SchedEnvironment { get; }
	}

	/// <summary>
	/// Interface for the whole scheduler 2.0.
	/// </summary>
	public interface IScheduleManager
	{
		/// <summary>
		/// Starts running the stored schedules; StopScheduling stops it.
		/// </summary>
		void StartScheduling();

		void StopScheduling();

		Schedule[] GetAllSchedules(ExceptionListener yListener);

		/// <summary>
		/// Looks up a schedule by its name rather than its ID.
		/// </summary>
		Schedule FindSchedule(string yScheduleName, ExceptionListener yListener);

		bool SaveSchedule(Schedule ySchedule, ExceptionListener yListener);

		void RemoveSchedule(Guid yID, ExceptionListener yListener);

		/// <summary>
		/// The last-occurrence and last-success times are kept per schedule ID, each with its own
		/// setter, getter and remover.
		/// </summary>
		bool SetLastOccuranceDateTime(Guid yScheduleID, DateTime yLastOccurence, ExceptionListener yListener);

		DateTime GetLastOccuranceDateTime(Guid yScheduleID, ExceptionListener yListener);

		void RemoveLastOccuranceDateTime(Guid yScheduleID);

		bool SetLastSuccessDateTime(Guid yScheduleID, DateTime yLastSuccess, ExceptionListener yListener);

		DateTime GetLastSuccessDateTime(Guid yScheduleID, ExceptionListener yListener);

		void RemoveLastSuccessDateTime(Guid yScheduleID);
	}

	/// <summary>
	/// Limits scheduled actions to these few calls; each name shows which manager handles the call.
	/// </summary>
	public interface IScheduleActionEnvironment
	{
		/// <summary>
		/// Starts the named core for the mandant and waits up to yTimeOutAfterStart for its mount
		/// point.
		/// </summary>
		ICoreMountPoint CoreMountPointManager_StartCoreAndWaitForMountPoint(string yCoreName, Guid yMandantID, TimeSpan yTimeOutAfterStart, bool yEnsureCheckedInstallation);
		
		ClientSessionData[] SessionManager_GetAllClientSessions();

		SqlServerConnectionData DbConnectionmanager_GetDBConnectionData(string yDBUniqueName);

		void SubscriptionManager_ActivateSubscription(SubscriptionActivationArgs activationArgs);
	}

}
