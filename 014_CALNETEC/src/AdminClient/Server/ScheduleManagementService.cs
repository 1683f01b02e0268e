/*
 * Guards schedule storage with per-session access checks. Each schedule call resolves the
 * session's user, builds a class-wide or per-schedule security node, completes it through the
 * security manager, and throws SecurityViolationException when the needed right is missing. Those
 * exceptions, like storage errors, go into the caller's ExceptionListener. The call then returns
 * false or an empty array instead of throwing.
 */
namespace CALNETEC.AdminClient.Server
{

	using System;
	using CALNETEC.Common;
	using CALNETEC.Common.Exceptions;
	using CALNETEC.AdminClient.Remoting;
	using CALNETEC.Environment.Data.Admin.Scheduling20;
	using CALNETEC.Security.Shared;
	using CALNETEC.Security.Shared.Data;

	public class ScheduleManagementService : MarshalByRefObjectEverlasting, IScheduleManagementService, CALNETEC.Common.Net.IRemoteManager
	{

		#region member

		ISecurityManager _secMan;
		IScheduleManager _schedMan;
		#endregion


		#region construction and destruction

		public ScheduleManagementService(IScheduleManager yScheduleManager, ISecurityManager ySecurityManager)
		{
			_secMan = ySecurityManager;
			_schedMan = yScheduleManager;
		}
		#endregion


		#region IScheduleManagementService Members

		bool IScheduleManagementService.SetSchedule(Guid ySessionID, Schedule ySchedule, ExceptionListener yListener)
		{
			try
			{
				CheckRightSchedule(ySessionID, ySchedule.ID, RightsType.Write, 0xf0000502, yListener);

				return _schedMan.SaveSchedule(ySchedule, yListener);
			}
			catch (Exception exc) { yListener.AddExceptionInfo(new ExceptionInfo(exc)); }

			return false;
		}


		/// <summary>
		/// RemoveSchedule returns nothing, so success is read from the fresh sub-listener alone,
		/// not from anything already in yListener.
		/// </summary>
		bool IScheduleManagementService.RemoveSchedule(Guid ySessionID, Guid yScheduleID, ExceptionListener yListener)
		{
			try
			{
				CheckRightSchedule(ySessionID, yScheduleID, RightsType.Delete, 0xf0000504, yListener);

				ExceptionListener exls = yListener.NewSubListener("RemoveSchedule");
				_schedMan.RemoveSchedule(yScheduleID, exls);

				return !exls.HasCatchedExceptions;
			}
			catch (Exception exc) { yListener.AddExceptionInfo(new ExceptionInfo(exc)); }

			return false;
		}


		CALNETEC.Environment.Data.Admin.Scheduling20.Schedule[] IScheduleManagementService.GetAllSchedules(Guid ySessionID, ExceptionListener yListener)
		{
			try
			{
				// Guid.Empty makes GetAccessNode build a class node, so the read right is checked
				// for schedules as a whole rather than for one schedule.
				CheckRightSchedule(ySessionID, Guid.Empty, RightsType.Read, 0xf0000504, yListener);

				return _schedMan.GetAllSchedules(yListener);
			}
			catch (Exception exc) { yListener.AddExceptionInfo(new ExceptionInfo(exc)); }

			return new Schedule[0];
		}


		/// <summary>
		/// Guid.Empty selects the class node, and any other ID selects that schedule's object node.
		/// If completion fails, the error is recorded and the uncompleted node is returned. Callers
		/// must therefore inspect the listener, as CheckRightSchedule does.
		/// </summary>
		SecurityItemAccessNode GetAccessNode(Guid ySessionID, Guid yScheduleID, ExceptionListener yListener)
		{
			SecurityItemAccessNode acc = null;

			if (yScheduleID == Guid.Empty)
			{
				acc = SecurityItemAccessNode.CreateClassNode(SecurityObjectClasses.Schedule);
			}
			else
			{
				acc = SecurityItemAccessNode.CreateObjectNode(new SecurityObject(yScheduleID, SecurityObjectClasses.Schedule));
			}

			try
			{
				Guid userId = _secMan.GetSessionUserID(ySessionID, yListener);
				acc = _secMan.CompleteAccessNodes(acc, userId, yListener);
			}
			catch (Exception exc) { yListener.AddExceptionInfo(new ExceptionInfo(exc)); }

			return acc;
		}


		/// <summary>
		/// Throws when the lookup recorded errors, when the node is null, or when the right is not
		/// effectively granted. The violation code is passed into the exception unchanged, and the
		/// message names the schedule ID.
		/// </summary>
		void CheckRightSchedule(Guid ySessionID, Guid yScheduleID, RightsType yRightsType, uint ySecurityViolationCode, ExceptionListener yListener)
		{
			var exls = yListener.NewSubListener("CheckRightSchedule");
			SecurityItemAccessNode acc = GetAccessNode(ySessionID, yScheduleID, exls);
			exls.ThrowIfHasCatchedExceptions();

			if (acc == null || !acc.IsEffectiveGranted(yRightsType))
			{
				throw new SecurityViolationException(ySecurityViolationCode, "Schedule " + yScheduleID.ToString());
			}
		}

		public bool CheckConnection()
		{
			return true;
		}
		#endregion
	}
}
