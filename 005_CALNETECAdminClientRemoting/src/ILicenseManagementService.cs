/*
 * Remote contract for license files, license holders and assignments, mandant data and images, and
 * session rights checks for license import and read.
 */
namespace CALNETEC.AdminClient.Remoting {
    using System;

    using Common = CALNETEC.Common;
    using Net = CALNETEC.Common.Net;

    using Remoting = CALNETEC.FileDelivery.Remoting;

    using CALNETEC.Common.Infos;
    using CALNETEC.Environment.Data.Admin.Licensing;

    public interface ILicenseManagementService : Net.IRemoteManager {

        bool DeliverAndApplyLicenseFile(Guid ySessionId, Remoting.FileSet yFileSet);

        /// <summary>
        /// Unlike DeliverAndApplyLicenseFile, this takes no session ID and returns the analysed
        /// file contents.
        /// </summary>
        LizenzFileContent[] DeliverAndAnalyzeLicenseFile(Remoting.FileSet yFileSet);

        LizenzAssignment[] GetLizenzAssignments(Guid ySessionId, Guid yHolderId);

        LizenzHolder[] GetLizenzHolders(Guid ySessionId);

        LizenzHolder GetLizenzHolder(Guid ySessionId, Guid yLizenzHolderId);

        /// <summary>
        /// Neither mandant lookup takes a session ID.
        /// </summary>
        MandantenInfo[] GetMandanten();

        MandantenInfo GetMandant(Guid yMandantId);

        bool CheckSessionRightsLicenseImport(Guid ySessionId);

        bool CheckSessionRightsLicenseRead(Guid ySessionId);

        bool SetImageForMandant(Guid ySessionID, Guid yMandantID, byte[] yImageBytes);
        
        /// <summary>
        /// Overload that also stores an image URL, which GetImageURLForMandant reads back.
        /// </summary>
        bool SetImageForMandant(Guid ySessionID, Guid yMandantID, byte[] yImageBytes, string yImageURL);
        
        byte[] GetImageForMandant(Guid ySessionID, Guid yMandantID);
        
        string GetImageURLForMandant(Guid ySessionID, Guid yMandantID);

        /// <summary>
        /// Pairs with the deactivation state getter and setter below; all three identify the
        /// assignment by its ID.
        /// </summary>
        bool GetLizenzAssignmentCanDeactivate(Guid ySessionID, Guid yLizenzAssignmentID);

        bool GetLizenzAssignmentDeactivationState(Guid ySessionID, Guid yLizenzAssignmentID);

        void SetLizenzAssignmentDeactivationState(Guid ySessionID, Guid yLizenzAssignmentID, bool yDeactivated);

    }
}
