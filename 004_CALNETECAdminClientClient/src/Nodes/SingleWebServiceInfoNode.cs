/*
 * Shows one web service entry from a list held by a WebServiceUrlsNode, which addresses the entry
 * by its index. The node's properties show status, anonymous login, group, metric and, when
 * requested, the service type name. Delete, duplicate and save are all handed to the list node
 * together with the index. After any edit attempt the list node reloads its entries.
 */
using System.Windows.Forms;

using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.Common.Busy;

namespace CALNETEC.AdminClient.Client.Nodes
{
    /// <summary>
    /// Für die Bearbeitung von einzelnen WebServices.
    /// </summary>
    public class SingleWebServiceInfoNode : AdminConsoleNode
    {
        private WebServiceInfo _webServiceInfo;
        private WebServiceUrlsNode _infosNode;
        /// <summary>
        /// Position of the entry in the list node. Delete, duplicate and save pass this index
        /// rather than the entry object.
        /// </summary>
        private int _index = -1;
        private bool _wsTypNameVisible;

        /// <summary>
        /// Erzeugt eine neue Instanz der <see cref="SingleWebServiceInfoNode"/> Klasse.
        /// </summary>
        /// <param name="yWebServiceInfosNode"></param>
        /// <param name="yIndex"></param>
        /// <param name="yWebServiceInfo"></param>
        /// <param name="yWSTypNameVisible"></param>
        /// <param name="yClient"></param>
        /// <param name="yNodeName"></param>
        /// <param name="yCACProvider"></param>
        public SingleWebServiceInfoNode(WebServiceUrlsNode yWebServiceInfosNode, int yIndex, WebServiceInfo yWebServiceInfo, bool yWSTypNameVisible, AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base (yClient, yNodeName, yCACProvider)
        {
            this.DetailNodesAreaCaption = "Informationen für WebService an " + yWebServiceInfo.Url.ToString();
            this._webServiceInfo = yWebServiceInfo;
            this._wsTypNameVisible = yWSTypNameVisible;
            this._index = yIndex;
            this._infosNode = yWebServiceInfosNode;
            
            this.ImageIndex = 29;

            this.DefineActions();

            // The type column is filled only when the flag is set; otherwise the property is not
            // set here at all.
            if (this._wsTypNameVisible) this.Properties["WS-Typ"].Value = yWebServiceInfo.WebServiceTypeName;
            this.Properties["Status"].Value = yWebServiceInfo.Enabled ? "Aktiviert" : "Nicht aktiv";
            this.Properties["Anonym"].Value = yWebServiceInfo.AllowAnonymousLogin ? "Ja" : "Nein"; 
            this.Properties["Gruppe"].Value = yWebServiceInfo.Group;
            this.Properties["Metrik"].Value = yWebServiceInfo.Metrik.ToString();
        }
 
        private void DefineActions()
        {
            this.Actions.AddNewAction("Löschen").OnAction += new PerformConsoleNodesActionDelegate(actionDelete_OnAction);

			ConsoleNodeAction laProp = this.Actions.AddNewAction("Eigenschaften");
			laProp.OnAction += new PerformConsoleNodesActionDelegate(actionEigenschaften_OnAction);
			this.DefaultAction = laProp;

			this.Actions.AddNewAction("Duplizieren").OnAction += new PerformConsoleNodesActionDelegate(actionDuplicate_OnAction);
        }
     
		/// <summary>
		/// false
		/// </summary>
		public override bool CanRename
		{
			get
			{
				return false;
			}
		}	
       
        private void actionDelete_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // The entry is removed only on OK; Cancel leaves the list untouched.
            if (MessageBox.Show("Wollen Sie wirklich die WebService-Definition " + this.DisplayName + " aus der Konfiguration entfernen?",
                "Sind sie sich sicher?", MessageBoxButtons.OKCancel, MessageBoxIcon.Stop) == DialogResult.OK)
            {
                this._infosNode.RemoveWebServiceInfoAt(this._index);
            }
        }
        private void actionDuplicate_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            this._infosNode.DuplicateWebServiceInfoAt(this._index);
        }
        private void actionEigenschaften_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // After OK, the same object that was handed to the dialog is saved at this node's
            // index.
            using (DialogEditWebServiceInfo dlg = new DialogEditWebServiceInfo(this._webServiceInfo, this._infosNode.ProviderNode))
            {
                if (dlg.ShowDialog(this.Client.MainForm) == DialogResult.OK)
                {
                    BusyForm.ShowForm("Bitte warten. Die WebService Konfiguration wird gespeichert!");
                    this._infosNode.SaveWebServiceInfoAt(this._index, this._webServiceInfo);
					BusyForm.HideForm();
				}
            }
            // The reload runs after OK and after Cancel alike, so the list node rebuilds its
            // entries from the stored configuration either way.
            this._infosNode.ReloadWebServiceInfos();
        }
   }
}
