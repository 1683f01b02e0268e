/*
 * Gives schedule dialogs the client session ID, the short assembly names in the update pool and
 * the types in those assemblies that suit a given type. It also supplies the provider of admin
 * managers.
 */
using System;

using CALNETEC.Common.Net;
using static CALNETEC.Common.Net.ManagerProvider;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Infos.Store;
using CALNETEC.Infos.Store.Remoting;

namespace CALNETEC.AdminClient.Client
{
    public interface IScheduleDialogsUIProvider
    {
        Guid ClientSessionId { get; }

        string[] GetShortAssemblyNamesInUpdatePool(Guid ySessionID);

        Type[] GetSuitableTypes(Guid ySessionID, Type yType, params string[] yAssemblyShortNames);

        IManagerProviderProvider AdminManagersProviderProvider { get; }
    }
}
