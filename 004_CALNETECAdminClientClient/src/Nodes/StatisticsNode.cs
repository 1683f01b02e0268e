using CALNETEC.ConfigConsole.ConfigConsole;


namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// Knoten für diverse Statistiken (Lock-Manager, Subscriptions, Threads).
	/// </summary>
    public class StatisticsNode : AdminConsoleNode
    {
		/// <summary>
		/// Erzeugt eine neue Instanz einer StatisticsNode.
		/// </summary>
		/// <param name="yClient"></param>
		/// <param name="yCACProvider"></param>
		public StatisticsNode(AdministrationClient yClient, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, "Statistik", yCACProvider)
		{
			this.DetailNodesAreaCaption = "Diverse Statistiken";
            this.SubNodes.Add(new LockManagerStatisticsNode(this.Client, this));
			this.SubNodes.Add(new SubscriptionsNode(this.Client, this));
			this.SubNodes.Add(new CoreAdminThreadsNode(this.Client, this));
        }

		/// <summary>
		/// Rechte Seite.
		/// </summary>
        public override ConsoleNodeCollection ContentNodes
        {
            get
            {
                // The child nodes are also listed on the right side.
                return base.SubNodes;
            }
        }
    }
}
