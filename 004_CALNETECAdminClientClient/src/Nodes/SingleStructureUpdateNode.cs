/*
 * Shows one update as a console node. The constructor takes an UpdateInfo, names the node after
 * its Name, keeps its UpdateId and writes its fields into the node's properties. The id is held in
 * its own field so that ReloadUpdateInfo can fetch a fresh UpdateInfo by id from the update
 * performing management service and replace the cached one. Subclasses reach both values through
 * the virtual UpdateInfo and UpdateId properties.
 */
namespace CALNETEC.AdminClient.Client.Nodes
{
    using System;

    using CALNETEC.Update.Data;

    // Knoten: Einzelnes Update
    public class SingleStructureUpdateNode : AdminConsoleNode
    {
        /// <summary>
        /// Konstruktor für einen einzelnen Update-Knoten.
        /// </summary>
        /// <param name="yClient"></param>
        /// <param name="yUpdateInfo">Das Update</param>
        /// <param name="yCACProvider"></param>
        public SingleStructureUpdateNode(AdministrationClient yClient, UpdateInfo yUpdateInfo, ICurrentCoreAdminConfigProviderNode yCACProvider)
            :            base(yClient, yUpdateInfo.Name, yCACProvider)
        {
            this._updateInfo = yUpdateInfo;
            // The id is copied out right away, so it stays fixed even after ReloadUpdateInfo
            // replaces _updateInfo.
            this._updateId = _updateInfo.UpdateId;

            this.ImageIndex = 13;

            this.DefineInfo();
        }

        /// <summary>
        /// Eigenschaften festlegen
        /// </summary>
        private void DefineInfo()
        {
            // Numeric values are turned into text with ToString, so every property value set here
            // is a string.
            this.Properties["Update Id"].Value = this._updateInfo.UpdateId.ToString();
            this.Properties["Assembly Name"].Value = this._updateInfo.AssemblyName;
            this.Properties["Klassen Name"].Value = this._updateInfo.ClassName;
            this.Properties["Modul Id"].Value = this._updateInfo.ModulId.ToString();
            this.Properties["Folge Nr."].Value = this._updateInfo.FolgeNr.ToString();
            this.Properties["Dafür Notwendig"].Value = CALNETEC.Common.CommaSeparated.GetList(this._updateInfo.Dependencies, "NeededUpdateId");
            this.Properties["Datenbankalias"].Value = this._updateInfo.Alias;
        }

        /// <summary>
        /// Das Update
        /// </summary>
        public virtual UpdateInfo UpdateInfo
        { get { return this._updateInfo; } }

        private UpdateInfo _updateInfo;

        private Guid _updateId = Guid.Empty;

        /// <summary>
        /// Die Update-ID
        /// </summary>
        protected virtual Guid UpdateId
        { get { return this._updateId; } }

        /// <summary>
        /// Lädt die Update-Info
        /// </summary>
        protected virtual void ReloadUpdateInfo()
        {
            // Only the cached info is replaced. The property values written by DefineInfo are not
            // touched by this method.
            this._updateInfo = this.Client.UpdatePerformingManagementService.GetUpdateInfo(this.UpdateId, this.Client.ClientSessionId);
        }
    }
}
