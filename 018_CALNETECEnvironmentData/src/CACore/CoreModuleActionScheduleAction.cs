/*
 * Runs a scheduled action inside a core module by starting the named core for the given MandantID
 * and handing the action to that core's mount point. Parameters must be CoreModuleActionArgs.
 * Every failure is reported to the listener instead of being thrown, and in those cases the result
 * is a freshly constructed ActionResult.
 */
namespace CALNETEC.Environment.Data.CACore
{
    using System;
    using CALNETEC.Environment.Data;
    using CALNETEC.Common.Exceptions;

    ///<summary>
    /// Triggert eine Aktion im angegebenen CoreModul.
    ///</summary>
    public class CoreModuleActionScheduleAction : CALNETEC.Environment.Data.Admin.Scheduling20.ScheduleActionBase
    {
        public CoreModuleActionScheduleAction()
        {
        }

        public CoreModuleActionArgs CoreModuleActionParameters
        {
            // Yields null when Parameters is null or of another type, so callers must check before
            // use.
            get { return this.Parameters as CoreModuleActionArgs; }
        }

        /// <summary>
        /// Static and writable, so changing it affects every instance; it defaults to five minutes.
        /// </summary>
        public static TimeSpan WaitForMountPointAfterCoreStartTimeOut = new TimeSpan(0, 5, 0);

        public override CALNETEC.Environment.Data.Admin.Scheduling20.ActionResult PerformAction(ExceptionListener yListener)
        {
            CALNETEC.Environment.Data.Admin.Scheduling20.ActionResult yRetVal = new CALNETEC.Environment.Data.Admin.Scheduling20.ActionResult();
            try
            {
                CoreModuleActionArgs yParams = this.Parameters as CoreModuleActionArgs;
                if (yParams != null)
                {
                    // The using block disposes the mount point once the action returns or throws.
                    using (ICoreMountPoint yMountPoint = SchedEnvironment.CoreMountPointManager_StartCoreAndWaitForMountPoint(CoreModuleActionParameters.CoreName, CoreModuleActionParameters.MandantID, CoreModuleActionScheduleAction.WaitForMountPointAfterCoreStartTimeOut, yParams.EnsureCheckedInstallation))
                    {
                        if (yMountPoint != null)
                        {
                            // The result comes from the mount point, which selects the module by
                            // CoreModuleName.
                            yRetVal = yMountPoint.PerformAction(this.CoreModuleActionParameters.CoreModuleName, this.CoreModuleActionParameters, yListener);
                        }
                        else
                        {
                            yListener.AddExceptionInfo(new ExceptionInfo(new SystemException(String.Format("Der CoreMountPoint des Cores {0} konnte nicht ermittelt werden.", this.CoreModuleActionParameters.CoreName))));
                        }
                    }
                }
                else
                {
                    // Separates a missing value from a wrong type so the reported message can name
                    // the actual type.
                    if (this.Parameters == null)
                        yListener.AddExceptionInfo(new ExceptionInfo(new SystemException(String.Format("Die Parameters waren null oder nicht vom Typ {0}.", typeof(CoreModuleActionArgs).FullName))));
                    else
                        yListener.AddExceptionInfo(new ExceptionInfo(new SystemException(String.Format("Die Parameters waren nicht vom Typ {0} sondern vom Typ {1}.", typeof(CoreModuleActionArgs).FullName, this.Parameters.GetType().FullName))));
                }
            }
            catch (Exception ex)
            {
                // Catches errors from starting the core, the action and disposal alike, so the
                // caller still gets yRetVal.
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            return yRetVal;
        }
   }
}
