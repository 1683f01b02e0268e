/*
 * Remote contract to list, store and remove Scheduling20 schedules; each call takes a session ID
 * and an ExceptionListener, and removal identifies the schedule by Guid.
 */
using System;

namespace CALNETEC.AdminClient.Remoting {

    using Common = CALNETEC.Common;
    using Exceptions = CALNETEC.Common.Exceptions;

    using Net = CALNETEC.Common.Net;
    using Schedules20 = CALNETEC.Environment.Data.Admin.Scheduling20;

    public interface IScheduleManagementService : Net.IRemoteManager {

        Schedules20.Schedule[] GetAllSchedules(Guid ySessionID, Exceptions.ExceptionListener yListener);

        bool SetSchedule(Guid ySessionID, Schedules20.Schedule ySchedule, Exceptions.ExceptionListener yListener);

        bool RemoveSchedule(Guid ySessionID, Guid ySchedule, Exceptions.ExceptionListener yListener);

    }
}
