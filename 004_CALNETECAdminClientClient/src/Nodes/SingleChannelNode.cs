using System.Windows.Forms;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.Common.Busy;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.AdminClient.Client.Nodes
{
    /// <summary>
    /// Zeigt einen einzelnen Channel an
    /// </summary>
    public class SingleChannelNode : AdminConsoleNode
    {
        /// <summary>
        /// Die Channel Konfiguration
        /// </summary>
        private RemoteChannelDynamicConfiguration _channelConfig;

        /// <summary>
        /// Der übergeordnete ChannelsNode
        /// </summary>
        private ChannelsNode _channelsNode;

        /// <summary>
        /// Der Index des Channels
        /// </summary>
        private int _index = -1;

        /// <summary>
        /// Zeigt einen einzelnen Channel an
        /// </summary>
        /// <param name="yChannelsNode">Übergeordneter ChannelsNode</param>
        /// <param name="yIndex">Index des Channels</param>
        /// <param name="yChannelConfig">Konfiguration des Channels</param>
        /// <param name="yClient">Client</param>
        /// <param name="yNodeName">Name des Channels</param>
        /// <param name="yCACProvider">Das CAC Provider Interface</param>
        public SingleChannelNode(ChannelsNode yChannelsNode, int yIndex, RemoteChannelDynamicConfiguration yChannelConfig, AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider) :
            base(yClient, yNodeName, yCACProvider)
        {
            DetailNodesAreaCaption = "Informationen für Channel " + yChannelConfig.ChannelName;

            _channelConfig = yChannelConfig;
            // The index addresses this channel inside the parent's list for rename and remove; it
            // is not updated here, so it stays valid only while the parent's list keeps its order.
            _index = yIndex;
            _channelsNode = yChannelsNode;

            ImageIndex = 9;

            DefineActions();

            Properties["Protokoll"].Value = _channelConfig.ChannelProtokoll;
            // The port number is stored as an integer and converted to text only for display in
            // the property grid.
            Properties["Port"].Value = _channelConfig.PortNumber.ToString();
        }

        /// <summary>
        /// Aktionen definieren
        /// </summary>
        private void DefineActions()
        {
            Actions.AddNewAction("Löschen").OnAction += actionDelete_OnAction;
            ConfigConsole.ConfigConsole.ConsoleNodeAction caction = Actions.AddNewAction("Eigenschaften");
            caction.OnAction += actionEigenschaften_OnAction;
            DefaultAction = caction;
        }

        /// <summary>
        /// Umbenennen möglich
        /// </summary>
        public override bool CanRename
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Wird aufgerufen, wenn der Benutzer umbenennen will
        /// </summary>
        /// <param name="yNewName">Der neue Name</param>
        /// <returns>Der neue Ansichtsname</returns>
        public override string OnRename(string yNewName)
        {
            string retval = DisplayName;
            // The displayed name only changes when the parent reports success; otherwise the old
            // DisplayName is returned and the node keeps its label.
            if (_channelsNode.RenameChannelAt(_index, yNewName))
            {
                retval = yNewName;
            }

            return retval;
        }
        /// <summary>
        /// Channel löschen
        /// </summary>
        private void actionDelete_OnAction(object sender, ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
        {
            // Removal needs explicit confirmation; Cancel or closing the box leaves the
            // configuration untouched.
            if (MessageBox.Show("Wollen Sie wirklich den Remote-Channel " + DisplayName + " aus der Konfiguration entfernen?", "Sind sie sich sicher?", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand) == DialogResult.OK)
            {
                // The parent node owns the channel list and performs the removal, so this node
                // does not change the list itself.
                _channelsNode.RemoveChannelAt(_index);
            }
        }
        /// <summary>
        /// Eigenschaften anzeigen
        /// </summary>
        private void actionEigenschaften_OnAction(object sender, ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
        {
            // The dialog edits the same configuration object this node holds, so the values shown
            // by the node and the parent's saved list stay in step.
            using (DialogChannelConfiguration d = new DialogChannelConfiguration(_channelConfig))
            {
                if (d.ShowDialog() == DialogResult.OK)
                {
                    // Saving goes to the server only after OK; if SaveChannels throws, HideForm is
                    // skipped and the busy form stays open.
                    BusyForm.ShowForm("Bitte warten. Die Channel Konfiguration wird gespeichert!");
                    _channelsNode.SaveChannels();
                    BusyForm.HideForm();
                }
            }
        }
    }
}
