/*
 * Contract for delivering fix data package files, listing known, needed and applied packages,
 * applying packages to a database named by its unique name, and cleaning up old entries; all six
 * members take a session ID.
 */
namespace CALNETEC.AdminClient.Remoting {
    using System;

    using Common = CALNETEC.Common;
    using FixData = CALNETEC.Environment.Data.FixData;
    using Remoting = CALNETEC.FileDelivery.Remoting;

    public interface IFixDataPackageManagement {

        /// <summary>
        /// The teller is a MarshalByRefObject, so progress callbacks reach the caller's own object.
        /// </summary>
        FixData.KnownFixDataPackInfo DeliverFixDataPackageFile(
            Remoting.FileSet yFileSet,
			ClientDeliveryProgressTeller yTeller, 
            Guid ySessionId 
            );

        FixData.KnownFixDataPackInfoCollection GetKnownFixDataPackages(Guid ySessionId);

        /// <summary>
        /// The collection type is the one that GetKnownFixDataPackages and
        /// GetNeededFixDataPackagesForDB return.
        /// </summary>
        bool ApplyFixDataPackageForDB(string yDBUniqueName, FixData.KnownFixDataPackInfoCollection yPackageInfos, Guid ySessionId);

		/// <summary>
		/// Reports through the sink, the progress object and the listener, as well as through the
		/// returned bool.
		/// </summary>
		bool CleanUpOldFixDataEntries(Guid ySessionID, Common.IProgressSink ySink, Common.Progress yProgress, Common.Exceptions.ExceptionListener yListener);

        #region fixdata needed functionality


        /// <summary>
        /// Narrows the packages by application culture and partition name.
        /// </summary>
        FixData.KnownFixDataPackInfoCollection GetNeededFixDataPackagesForDB(
            string yDBUniqueName,
            string yApplicationCulture, 
            FixData.PunctatedFixDataPartitionName yNeededPartitionName,
            Guid ySessionId);

        FixData.AppliedFixDataPackInfoCollection GetAppliedFDPsForDB(string yDBUniqueName, Guid ySessionId);

        #endregion
    }
}
