/*
 * Keep-alive calls per session id, one fire-and-forget and one returning a bool, on a remote
 * manager that also provides URL infos.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;

namespace CALNETEC.CAClient.Remoting.Login
{
    public interface IKeepAliveService : CALNETEC.Common.Net.IRemoteManager, IUrlInfos
    {
        void DoKeepAlive(Guid ySessionId);
        bool DoKeepAliveSync(Guid ySessionId);
    }
}
