/*
 * Lets a form step through the items of a list hosted elsewhere by exchanging events on one
 * channel ID through E2KGUIManager.Events. QueryPositionInList, SelectItemInList and
 * TerminateConnection raise an operation and remember it. The host's feedback arrives in the GUI
 * event handler, which stores it and raises ItemPositionChanged or SetObjectByID. Navigate and
 * CanNavigate read the stored feedback, so SetupChannel has to run before any feedback can match.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.GUIEvents;

namespace CALNETEC.Windows.Forms.ListNavigation
{
	public class PELMETRAListNavigator : IE2KListNavigator, IDisposable
	{
		
		#region Properties and Fields
		
		private string _clientName = "";
		private string _hostName = "";
		private Guid _channelID = Guid.Empty;
		private Guid _clientID = Guid.Empty;
		
		public string ClientName
		{
			get { return _clientName; }
			set { _clientName = value; }
		}
		public string HostName
		{
			get { return _hostName; }
			set { _hostName = value; }
		}
		public Guid ChannelID
		{
			get { return _channelID; }
			set { _channelID = value; }
		}
		public Guid ClientID
		{
			get { return _clientID; }
			set { _clientID = value; }
		}
		#endregion
		
		#region Events
		public event EventHandler ItemPositionChanged;
		
		public event PELMETRANavigationSetObjectByIdHandler SetObjectByID;
		
		#endregion
		
		#region Methods
		/// <summary>Einrichten der ID fuer den Informationsaustausch.
		/// </summary>
		/// <param name="yClientName">Name des Clients.</param>
		/// <param name="yHostName">Name des Hosts.</param>
		/// <param name="yChannelID">ID des Informationskanals.</param>
		/// <param name="yClientID">ID des Senders/Empfaengers.</param>
		public void SetupChannel(string yClientName, string yHostName, Guid yChannelID, Guid yClientID)
		{
			this.ClientName = yClientName;
			this.HostName = yHostName;
			this.ChannelID = yChannelID;
			ClientID = yClientID;
		}
		#endregion
		
		public void Dispose()
		{
			E2KGUIManager.Events.GUIEventOccurred -= E2KGUIEventsManager_GUIEventOccurred;
		}
		
		/// <summary>
		/// Subscribing here keeps this object reachable from E2KGUIManager.Events until Dispose
		/// removes the handler.
		/// </summary>
		public PELMETRAListNavigator() : 
				base()
		{
			E2KGUIManager.Events.GUIEventOccurred += E2KGUIEventsManager_GUIEventOccurred;
		}
		
		/// <summary>
		/// Holds the last request sent and the last feedback received on this channel. CanNavigate
		/// only trusts feedback whose selected item equals the item last requested.
		/// </summary>
		private E2KGUIEventItemNavigationOperationArgs _lastOperation;
		private E2KGUIEventItemNavigationFeedbackArgs _lastFeedback;
		
		void E2KGUIEventsManager_GUIEventOccurred(E2KGUIEventArgs e)
		{
			if (E2KGUIManager.GUIIsClosing)
				return;
			
			// check if target client or event is interessting for this client
			if (e is E2KGUIEventItemNavigationFeedbackArgs && ChannelID == e.ChannelID)
			{
				_lastFeedback = e as E2KGUIEventItemNavigationFeedbackArgs;
				if (_lastOperation != null && _lastFeedback != null)
				{
					// After a QueryPosition request this fires for any feedback on the channel,
					// without comparing item IDs.
					if (_lastOperation.Operation == E2KGUIEventItemNavigationOperation.QueryPosition && this.ItemPositionChanged != null)
					{
						ItemPositionChanged(this, EventArgs.Empty);
					}
					//make sure result is targeted to us
					if (_lastOperation.ItemID == _lastFeedback.SelectedItemID && _lastOperation.Operation == E2KGUIEventItemNavigationOperation.SelectItem && SetObjectByID != null)
					{
						E2KGUIManager.DebugLog.AddIfActive("PELMETRAListNavigator", "E2KGUIEventItemNavigationFeedback: SetObjectByID {0}", new object[] { _lastFeedback.SelectedItemID });
						SetObjectByID(_lastFeedback.SelectedItemID);
					}
				}
			}
		}
		/// <summary>
		/// Replacing the last operation means later feedback no longer passes the select or query
		/// checks.
		/// </summary>
		public void TerminateConnection()
		{
			// kill client requests that are in progress
			_lastOperation = new E2KGUIEventItemNavigationOperationArgs(ClientName, HostName, ChannelID, ClientID, E2KGUIEventItemNavigationOperation.TerminateConnection, new Guid());
			E2KGUIManager.Events.RaiseGUIEvent(_lastOperation);
		}
		
		public void QueryPositionInList(Guid yItemID)
		{
			// An empty ID sends nothing and leaves the previous operation in place.
			if (yItemID != Guid.Empty)
			{
				// when we query the position, the host will fire an event back that contains some calculated information
				_lastOperation = new E2KGUIEventItemNavigationOperationArgs(ClientName, HostName, ChannelID, ClientID, E2KGUIEventItemNavigationOperation.QueryPosition, yItemID);
				E2KGUIManager.Events.RaiseGUIEvent(_lastOperation);
			}
		}
		public void SelectItemInList(Guid yItemID)
		{
			if (yItemID != Guid.Empty)
			{
				_lastOperation = new E2KGUIEventItemNavigationOperationArgs(ClientName, HostName, ChannelID, ClientID, E2KGUIEventItemNavigationOperation.SelectItem, yItemID);
				E2KGUIManager.DebugLog.AddIfActive("PELMETRAListNavigator", "SelectItemInList: {0}", new object[] { yItemID });
				E2KGUIManager.Events.RaiseGUIEvent(_lastOperation);
			}
		}
		
		/// <summary>
		/// Returns true only when a non-empty neighbour ID was found and its selection was
		/// requested. For example, Next with an empty NextItemID fails CanNavigate, so the current
		/// item is selected again and false is returned. Without any feedback yet, nothing is sent.
		/// </summary>
		public bool Navigate(PELMETRANavigationDirection yDirection)
		{
			Guid itemID = Guid.Empty;
			if (_lastFeedback != null)
			{
				// check if items can be altered
				if (CanNavigate(yDirection))
				{
					switch (yDirection)
					{
						case PELMETRANavigationDirection.Top:
							itemID = _lastFeedback.TopItemID;
							break;
						case PELMETRANavigationDirection.Previous:
							itemID = _lastFeedback.PreviousItemID;
							break;
						case PELMETRANavigationDirection.Next:
							itemID = _lastFeedback.NextItemID;
							break;
						case PELMETRANavigationDirection.End:
							itemID = _lastFeedback.BottomItemID;
							break;
					}
					if (itemID != Guid.Empty)
					{
						SelectItemInList(itemID);
					}
				}
				else
				{
					// Re-select the last selected item so the list and the form get back in sync.
					SelectItemInList(_lastFeedback.SelectedItemID);
				}
			}
			
			return (itemID != Guid.Empty);
		}
		
		public bool CanNavigate(PELMETRANavigationDirection yDirection)
		{
			// Needs feedback on the same channel as the last request, for the item that request
			// named. Otherwise, and for any direction value not listed, the result is false.
			if (_lastOperation != null && _lastFeedback != null &&
				_lastFeedback.ChannelID == _lastOperation.ChannelID &&
				_lastOperation.ItemID == _lastFeedback.SelectedItemID)
				switch (yDirection)
				{
					case PELMETRANavigationDirection.Top:
						return _lastFeedback.TopItemID != Guid.Empty;
					case PELMETRANavigationDirection.Previous:
						return _lastFeedback.PreviousItemID != Guid.Empty;
					case PELMETRANavigationDirection.Next:
						return _lastFeedback.NextItemID != Guid.Empty;
					case PELMETRANavigationDirection.End:
						return _lastFeedback.BottomItemID != Guid.Empty;
				}
			
			return false;
		}
	}
}
