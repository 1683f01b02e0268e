/*
 * Builds the top level of the administration tree: one console node that creates its management
 * child nodes in a fixed order and passes itself to each one as their config provider. The
 * security object classes node is added last, and only when the client holds the object permission
 * license item. The license check runs once, at construction, so a later license change does not
 * add or remove that node here.
 */
using System;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Admin.Licensing;


namespace CALNETEC.AdminClient.Client.Nodes
{
    public class ManagementConsoleNode : AdminConsoleNode
    {
        private LicenseManagementNode _licenseNode;
        private UserRootNode _userRootNode;
        private KnownFixDatasManagementNode _fixDataNode;
        private UpdatePackagesNode _UPDNode;
        private StructureUpdatesNode _structureUpdateNode;
        private SessionsConsoleNode _sessionsNode;

        #region Construct/Destruct



        public ManagementConsoleNode(AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, yNodeName, yCACProvider)
        {
            // The client itself serves as this node's service provider.
            base.Services = yClient;
            base.DetailNodesAreaCaption = "Einstellungs Informationen...";			// Überschrift im rechten Bereich


            _userRootNode = new UserRootNode(Client, this);
            SubNodes.Add(_userRootNode);

            _licenseNode = new LicenseManagementNode(Client, "Lizenzen", this);
            SubNodes.Add(_licenseNode);

            _fixDataNode = new KnownFixDatasManagementNode(Client, "Bekannte FDPs", this);
            SubNodes.Add(_fixDataNode);

            _UPDNode = new UpdatePackagesNode(Client, "Update Packages", this);
            SubNodes.Add(_UPDNode);

            _structureUpdateNode = new StructureUpdatesNode(Client, "Struktur Updates", this);
            SubNodes.Add(_structureUpdateNode);

            _sessionsNode = new SessionsConsoleNode(Client, "Sessions", string.Empty, this);
            SubNodes.Add(_sessionsNode);

            // Guid.Empty is passed as the first argument to HasLizenz, together with the object
            // permission license item ID.
            if (Client.HasLizenz(Guid.Empty, LizenzItems.Objektberechtigungen.ID))
            {
                CALNETEC.Security.Windows.Forms.SecurityObjectClassesNode soclass = CALNETEC.Security.Windows.Forms.SecurityObjectClassesNode.CreateRootNode(Client, 28, 5);
                SubNodes.Add(soclass);
            }
            base.ImageIndex = 0;
            // The node is marked clean only after every child has been added.
            SetClean();
        }




        #endregion


    }
}
