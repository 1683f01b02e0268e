/*
 * Shows the event log filtered to entries whose source name is the given core and whose source
 * type is CAEventSourceType.Core; the base receives null as config provider.
 */
#region

using CALNETEC.Environment.Data.Admin.EventLog;

#endregion

namespace CALNETEC.AdminClient.Client.Nodes
{
    public class CoreEventLogNode : EventLogNode
    {
        #region Constructor

        public CoreEventLogNode(AdministrationClient yClient, string yCoreName,
                                ICurrentCoreAdminConfigProviderNode yCACProvider) :
            base(yClient, "Event-Log", null)
        {
            FilterSourceName = yCoreName;
            FilterSourceType = CAEventSourceType.Core;
        }

        #endregion
    }
}
