/*
 * Contract for delivering update package files, listing all, unprocessed or processed packages,
 * and processing one package; every member takes a session ID.
 */
namespace CALNETEC.AdminClient.Remoting {
    using System;
    using System.IO;

    using Common = CALNETEC.Common;
    using Remoting = CALNETEC.FileDelivery.Remoting;
    using UpdDat = CALNETEC.Environment.Data.UpdatePackages;

    public interface IUpdatePackageManagement {

        /// <summary>
        /// Kept for callers that still pass a FileSet with a MarshalByRef teller; the Stream
        /// overload takes the file name separately and reports progress through IProgressSinkEx.
        /// </summary>
        [Obsolete("Bitte Überladung mit Stream verwenden!!")]
        UpdDat.KnownUpdatePackageInfo AnalyzeAndDeliverUpdatePackage(
            Remoting.FileSet yFileSet,
			ClientDeliveryProgressTeller yTeller,
            Guid ySessionId 
            );

        UpdDat.KnownUpdatePackageInfo AnalyzeAndDeliverUpdatePackage(
            Stream yStream,
            string yFileName,
            Common.IProgressSinkEx yTeller,
            Guid ySessionId
            );

        UpdDat.KnownUpdatePackageInfoCollection GetAllUpdatePackages(Guid ySessionId);

        UpdDat.KnownUpdatePackageInfoCollection GetNotYetProcessedUpdatePackages(Guid ySessionId);

        UpdDat.KnownUpdatePackageInfoCollection GetProcessedUpdatePackages(Guid ySessionId);

        /// <summary>
        /// Takes a KnownUpdatePackageInfo, the type that both delivery overloads return.
        /// </summary>
        ProcessUpdatePackageResult ProcessUpdatePackage(UpdDat.KnownUpdatePackageInfo yKnownUpdatePackageInfo, Guid ySessionId);
    }
}
