/*
 * Combines the fix data and update package contracts with IRemoteManager and adds session checks
 * for package import and read rights.
 */
namespace CALNETEC.AdminClient.Remoting {
    using System;

    using Net = CALNETEC.Common.Net;

    public interface IUpdatePackageManagementService : 
        IFixDataPackageManagement ,
        IUpdatePackageManagement ,
        Net.IRemoteManager
    {

        bool CheckSessionRightsPackageImport(Guid ySessionId);
        bool CheckSessionRightsPackageRead(Guid ySessionId);

    }
}
