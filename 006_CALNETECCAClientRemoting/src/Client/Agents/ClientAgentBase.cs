#region Using-Direktiven

using System;
using System.ComponentModel;
using CALNETEC.Common;

#endregion

namespace CALNETEC.CAClient.Remoting.Client.Agents
{
	/// <summary>
	/// Base for every agent the controller loads; LoadAgent only accepts instances of this type.
	/// </summary>
	[Serializable]
	public abstract class ClientAgentBase : CALNETEC.Common.MarshalByRefWithLifetimeManagement
	{
		#region Events

		private EventHandlerList _events = new EventHandlerList();

		protected EventHandlerList Events
		{
			get { return _events; }
		}

		#endregion

		#region Constructor

		public ClientAgentBase()
		{
		}

		#endregion

		#region Dispose

		/// <summary>
		/// The event list is disposed before the base lifetime cleanup runs.
		/// </summary>
		protected override void Dispose(bool yInDispose)
		{
			if (_events != null)
			{
				_events.Dispose();
			}
			base.Dispose(yInDispose);
		}

		#endregion
		
		public abstract string AgentDistinguishedName{get;}

		//Ein Agent muss über das Parameterobjekt feststellen können, ob er ihn bearbeiten kann.
		//Nur dann erzeugt der Agent-Controller einen Agent und übergibt ihm anschließend seine
		//Parameter. Den Typ für das Parameterobjekt legt jeder Agent selbst fest.
		public abstract bool IsResponsible(object yParameter);

		//Jeder Agent soll einen Steuerung-Monitor anzeigen können, mit dem der Agent gesteuert werden kann
		//und Statusinformationen angezeigt werden. Der Agent selber erzeugt die GUI, die in dem Monitor angezeigt werden
		//soll.
		public abstract AgentStatusControl CreateStatusControl();
	}
}
