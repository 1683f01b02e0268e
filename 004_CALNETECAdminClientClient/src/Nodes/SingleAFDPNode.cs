/*
 * Shows one applied fix data package. It reuses the base package node and adds the apply time, the
 * applying session and the database unique name as properties. AFDPInfo casts the base FDPInfo
 * back to AppliedFixDataPackInfo, the type this constructor takes.
 */
using CALNETEC.Environment.Data.FixData;
using CALNETEC.ConfigConsole.ConfigConsole;

namespace CALNETEC.AdminClient.Client.Nodes
{
    public class SingleAFDPNode : SingleFDPNode
    {
        public SingleAFDPNode(AdministrationClient yClient, AppliedFixDataPackInfo yKPackageInfo, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, yKPackageInfo, yNodeName, yCACProvider)
        {
            base.DetailNodesAreaCaption = "Applizierte Fix Daten Packages...";			// Überschrift im rechten Bereich
            base.ImageIndex = 11;


            // Actions are defined before the properties are filled.
            DefineActions();
            ReloadContent();

        }

        public AppliedFixDataPackInfo AFDPInfo
        {
            get
            {
                // A direct cast, so it throws if FDPInfo holds another type.
                return (AppliedFixDataPackInfo)FDPInfo;
            }

        }

        #region Actions


        private void DefineActions()
        {
            ConsoleNodeAction cna = Actions.AddNewAction("Neu");
            cna.SubActions.AddNewAction("Fix Daten Package als bekannt einspielen...").OnAction += new CALNETEC.ConfigConsole.ConfigConsole.PerformConsoleNodesActionDelegate(actionAppliziereFDP_OnAction);
        }
        private void actionAppliziereFDP_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
        }


        #endregion


        private void ReloadContent()
        {
            // The "G" format gives the current culture's general date/time pattern (short date
            // plus long time). The column sorts by this text, ignoring case.
            Properties["Applied"].Value = AFDPInfo.Applied.ToString("G");
            Properties["Applied"].SortingType = ContentPropertySortingType.CaseInsensitiveSort;

            // The applying session is shown through its ToString text.
            Properties["Session Applied"].Value = AFDPInfo.AppliingSession.ToString();
            Properties["DBUniqueName"].Value = AFDPInfo.DbUniqueName;
        }
    }
}
