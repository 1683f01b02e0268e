using System;
using System.Windows.Forms;
using System.Globalization;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.DragDrop;

namespace CALNETEC.Windows.Forms.ListControls
{
	/// <summary>
	/// Die Konfiguration für ein Listcontrol
	/// </summary>
	[Serializable]
	public class PELMETRAListControlConfig : IDisposable
	{
		/// <summary>
		/// Die Teile des Namens, unter dem die Einstellungen des Listcontrols gespeichert werden
		/// </summary>
		[Serializable]
		public class PELMETRASettingsObjectNameParts
		{
			/// <summary>
			/// Der erste Teil des Namens
			/// </summary>
			private string _partParentForm = "";
			/// <summary>
			/// Der zweite Teil des Namens
			/// </summary>
			private string _partListControlName = "";

			/// <summary>
			/// Leerer Konstruktor
			/// </summary>
			public PELMETRASettingsObjectNameParts()
			{
			}

			/// <summary>
			/// Gibt bzw. setzt den ersten Teil des Namens, normalerweise den Namen des Fensters, auf dem das Listcontrol liegt
			/// </summary>
			public string PartParentForm
			{
				set
				{
					_partParentForm = value;
				}
				get { return _partParentForm; }
			}

			/// <summary>
			/// Gibt bzw. setzt den zweiten Teil des Namens
			/// </summary>
			public string PartListControlName
			{
				set
				{
					_partListControlName = value;
				}
				get { return _partListControlName; }
			}
		}

		public class PELMETRANavigationHostConfig
		{
			private string _hostName = "";
			/// <summary>
			/// Until SetupChannel runs, IsChannel(Guid.Empty) is true.
			/// </summary>
			private Guid _channelID = Guid.Empty;
			private bool _sameIndentLevel = false;
			/// <summary>
			/// Used as a set; only the keys are read.
			/// </summary>
			private HashtableEx<Guid, bool> _htNavigationClients = new HashtableEx<Guid, bool>();

			public string HostName
			{
				get { return _hostName; }
				set { _hostName = value; }
			}

			public Guid ChannelID
			{
				get { return _channelID; }
			}

			public bool IsChannel(Guid yChannelID)
			{
				return _channelID == yChannelID;
			}

			/// <summary>
			/// True only when the given channel is the current one and the client was registered
			/// with it.
			/// </summary>
			public bool IsClientConnected(Guid yChannelID, Guid yClientID)
			{
				return _channelID == yChannelID && _htNavigationClients.ContainsKey(yClientID);
			}

			/// <summary>
			/// Replaces the channel but keeps registered clients. Only TerminateChannel clears
			/// them, so a client added before a channel change still counts as connected to the new
			/// channel.
			/// </summary>
			public void SetupChannel(Guid yChannelID)
			{
				_channelID = yChannelID;
			}

			/// <summary>
			/// Resets to Guid.Empty and drops all clients, whatever channel ID is passed.
			/// </summary>
			public void TerminateChannel(Guid yChannelID)
			{
				_channelID = Guid.Empty;
				_htNavigationClients.Clear();
			}

			/// <summary>
			/// Registration is refused, with false, unless the channel matches the current one.
			/// Adding the same client twice leaves one entry.
			/// </summary>
			public bool AddNavigationClient(Guid yChannelID, Guid yClientID)
			{
				if(_channelID == yChannelID)
				{
					_htNavigationClients[yClientID] = true;
					return true;
				}
				return false;
			}

			/// <summary>
			/// Returns true whenever the channel matches, even if the client was not registered.
			/// </summary>
			public bool RemoveNavigationClient(Guid yChannelID, Guid yClientID)
			{
				if(_channelID == yChannelID)
				{
					_htNavigationClients.Remove(yClientID);
					return true;
				}
				return false;
			}

			public bool SameIndentLevel
			{
				get { return _sameIndentLevel; }
				set { _sameIndentLevel = value; }
			}
		}

		public class MultiSelectionManipulationConfig
		{
			private string _elementNameMZ = "Elemente";
			private HashtableEx<string, OperationItem> _htItems = new HashtableEx<string, OperationItem>();

			public string ElementNameMZ
			{
				get { return _elementNameMZ; }
				internal set { _elementNameMZ = value; }
			}
			
			public OperationItem OpenProperties
			{
				get
				{
					return this[PELMETRAListViewItemOperationType.OpenProperties];
				}
			}
			
			public OperationItem Open
			{
				get
				{
					return this[PELMETRAListViewItemOperationType.Open];
				}
			}
			
			public OperationItem Delete
			{
				get
				{
					return this[PELMETRAListViewItemOperationType.Delete];
				}
			}
			
			public OperationItem Change
			{
				get
				{
					return this[PELMETRAListViewItemOperationType.Change];
				}
			}

			public OperationItem Print
			{
				get
				{
					return this[PELMETRAListViewItemOperationType.Print];
				}
			}

			/// <summary>
			/// Items are stored under their display name, not their type. The typed lookup and the
			/// string lookup therefore share one entry, so this["Löschen"] and Delete give the same
			/// object. If a name is first requested through the string indexer, the item is created
			/// with the string constructor and stays unavailable. A later typed lookup finds the
			/// existing entry and does not apply the type defaults.
			/// </summary>
			public OperationItem this[PELMETRAListViewItemOperationType yType]
			{
				get
				{
					string sName = OperationItem.OperationItemName(yType);
					if(sName != "")
					{
						// Only creates the item if the name is missing, so settings made on an
						// existing item are kept.
						if(!_htItems.ContainsKey(sName)) _htItems[sName] = new OperationItem(yType);
						return this[sName];
					}
					return null;
				}
			}

			/// <summary>
			/// Any name that is not yet present creates and stores a new item, so lookups never
			/// return null. A misspelt name silently adds an unavailable item that never warns.
			/// </summary>
			public OperationItem this[string yName]
			{
				get
				{
					if(!_htItems.ContainsKey(yName)) _htItems[yName] = new OperationItem(yName);
					return _htItems[yName];
				}
			}

			public bool ShowMultiSelectManipulationWarning(IWin32Window yParent, int yItemsCount, PELMETRAListViewItemOperationType yType)
			{
				string sOperationItemName = OperationItem.OperationItemName(yType);
				return ShowMultiSelectManipulationWarning(yParent, yItemsCount, sOperationItemName);
			}
			
			/// <summary>
			/// Returns true when the operation may go ahead. That happens either because no
			/// question is needed or because the user answered Yes. Any other dialog result blocks
			/// the operation.
			/// </summary>
			public bool ShowMultiSelectManipulationWarning(IWin32Window yParent, int yItemsCount, string yOperationName)
			{
				OperationItem oii = this[yOperationName];
				if(oii.Avaliable && oii.NeedsWarning(yItemsCount))
				{
					// Argument {2} is not used in this text. Example with WarningCount 1, 3 items
					// and "Löschen": "Sie haben mehr als 1 Elemente ausgewählt. Wollen Sie
					// wirklich alle 3 Elemente löschen?"
					string sMessage = String.Format("Sie haben mehr als {1} {0} ausgewählt.\r\n\r\nWollen Sie wirklich alle {4} {0} {3}?", ElementNameMZ, oii.WarningCount, oii.OperationName, oii.OperationName.ToLower(CultureInfo.InvariantCulture), yItemsCount);
					// The fourth dialog argument is always false here, while the single-selection
					// dialog passes true for more than one item.
					return PELMETRADialogQuestion.Show(yParent, String.Format("Bestätigung für das {0} mehrerer Elemente", oii.OperationName), sMessage, false, oii.DialogIcon) == DialogResult.Yes;
				}
				return true;
			}

			#region Spezielle Klasse OperationItem

			public class OperationItem
			{
				private bool _avaliable = false;
				private string _operationName = "";
				/// <summary>
				/// Default 1 means a warning from two selected items upward once the operation is
				/// available.
				/// </summary>
				private int _warningCount = 1;
				private PELMETRADialogIcon _dialogIcon = PELMETRADialogIcon.Question;

				public OperationItem(string yOperationName)
				{
					_operationName = yOperationName;
				}

				/// <summary>
				/// Internal, so items built with type defaults are only created through the typed
				/// indexer. The public constructor leaves the item unavailable, with the Question
				/// icon.
				/// </summary>
				internal OperationItem(PELMETRAListViewItemOperationType yType)
				{
					_operationName = OperationItemName(yType);
					_avaliable = OperationItemDefaultAvailable(yType);
					_dialogIcon = OperationItemIcon(yType);
				}

				/// <summary>
				/// The returned name is the dictionary key, the dialog title and, lowercased, the
				/// verb in the message. Changing it moves the setting to a new key. Every type not
				/// listed here, and an undefined enum value, maps to "Behandeln", so all such types
				/// share one item.
				/// </summary>
				public static string OperationItemName(PELMETRAListViewItemOperationType yType)
				{
					string sOperationItemName = "Behandeln";
					switch(yType)
					{
						case PELMETRAListViewItemOperationType.OpenProperties:
							sOperationItemName = "Anzeigen";
							break;
						case PELMETRAListViewItemOperationType.Open:
							sOperationItemName = "Öffnen";
							break;
						case PELMETRAListViewItemOperationType.Change:
							sOperationItemName = "Bearbeiten";
							break;
						case PELMETRAListViewItemOperationType.Delete:
							sOperationItemName = "Löschen";
							break;
						case PELMETRAListViewItemOperationType.Print:
							sOperationItemName = "Drucken";
							break;
					}
					return sOperationItemName;
				}

				public static PELMETRADialogIcon OperationItemIcon(PELMETRAListViewItemOperationType yType)
				{
					PELMETRADialogIcon iicIcon = PELMETRADialogIcon.Question;
					switch(yType)
					{
						case PELMETRAListViewItemOperationType.OpenProperties:
						case PELMETRAListViewItemOperationType.Open:
						case PELMETRAListViewItemOperationType.Print:
						case PELMETRAListViewItemOperationType.Change:
							iicIcon = PELMETRADialogIcon.Question;
							break;
						case PELMETRAListViewItemOperationType.Delete:
							iicIcon = PELMETRADialogIcon.Warning;
							break;
					}
					return iicIcon;
				}
				
				/// <summary>
				/// Open, Print and Change ask for confirmation on multi-selection by default.
				/// OpenProperties, Delete and unlisted types do not, until Avaliable is set.
				/// </summary>
				public static bool OperationItemDefaultAvailable(PELMETRAListViewItemOperationType yType)
				{
					bool bAvailable = false;
					switch(yType)
					{
						case PELMETRAListViewItemOperationType.OpenProperties:
						case PELMETRAListViewItemOperationType.Delete:
							break;
						case PELMETRAListViewItemOperationType.Open:
						case PELMETRAListViewItemOperationType.Print:
							bAvailable = true;
							break;
						case PELMETRAListViewItemOperationType.Change:
							bAvailable = true;
							break;
					}
					return bAvailable;
				}

				public string OperationName
				{
					get { return _operationName; }
					private set { _operationName = value; }
				}

				public bool Avaliable
				{
					get { return _avaliable; }
					set { _avaliable = value; }
				}

				public int WarningCount
				{
					get { return _warningCount; }
					set { _warningCount = value; }
				}

				/// <summary>
				/// The threshold is exclusive. With the default WarningCount of 1, selecting 2 or
				/// more items warns and a single item does not. A WarningCount of 0 or less turns
				/// the warning off whatever the count.
				/// </summary>
				public bool NeedsWarning(int yCount)
				{
					return WarningCount > 0 && yCount > WarningCount;
				}
				
				public PELMETRADialogIcon DialogIcon
				{
					get { return _dialogIcon; }
					set { _dialogIcon = value; }
				}
			}

			#endregion
		}

		public class SingleSelectionManipulationConfig
		{
			private string _elementDiesesEZ = "dieses";
			private string _elementNameEZ = "Element";
			private string _elementNameMZ = "Elemente";
			private HashtableEx<string, OperationItem> _htItems = new HashtableEx<string, OperationItem>();

			public string ElementDiesesEZ
			{
				get { return _elementDiesesEZ; }
				internal set { _elementDiesesEZ = value; }
			}
			public string ElementNameEZ
			{
				get { return _elementNameEZ; }
				internal set { _elementNameEZ = value; }
			}
			public string ElementNameMZ
			{
				get { return _elementNameMZ; }
				internal set { _elementNameMZ = value; }
			}

			public OperationItem OpenProperties
			{
				get
				{
					return this[PELMETRAListViewItemOperationType.OpenProperties];
				}
			}
			public OperationItem Open
			{
				get
				{
					return this[PELMETRAListViewItemOperationType.Open];
				}
			}
			public OperationItem Delete
			{
				get
				{
					return this[PELMETRAListViewItemOperationType.Delete];
				}
			}
			public OperationItem Change
			{
				get
				{
					return this[PELMETRAListViewItemOperationType.Change];
				}
			}
			public OperationItem Print
			{
				get
				{
					return this[PELMETRAListViewItemOperationType.Print];
				}
			}

			public OperationItem this[PELMETRAListViewItemOperationType yType]
			{
				get
				{
					string sName = OperationItem.OperationItemName(yType);
					if(sName != "")
					{
						if(!_htItems.ContainsKey(sName)) _htItems[sName] = new OperationItem(yType);
						return this[sName];
					}
					return null;
				}
			}

			public OperationItem this[string yName]
			{
				get
				{
					if(!_htItems.ContainsKey(yName)) _htItems[yName] = new OperationItem(yName);
					return _htItems[yName];
				}
			}

			public bool ShowManipulationWarning(IWin32Window yParent, int yItemsCount, PELMETRAListViewItemOperationType yType)
			{
				string sOperationItemName = this[yType].OperationName;
				PELMETRADialogIcon iicIcon = OperationItem.OperationItemIcon(yType);
				return ShowManipulationWarning(yParent, yItemsCount, sOperationItemName, iicIcon);
			}
			
			/// <summary>
			/// The icon comes from the parameter and not from the item. A caller using the string
			/// overload decides the icon itself.
			/// </summary>
			public bool ShowManipulationWarning(IWin32Window yParent, int yItemsCount, string yOperationName, PELMETRADialogIcon yIcon)
			{
				OperationItem oii = this[yOperationName];
				// Only the item's Warning flag decides here; the item count does not. Unlike the
				// multi-selection check, one item is enough to ask.
				if(oii.Warning)
				{
					string sVar;
					// Counts of 0 and 1 both use the singular text.
					if(yItemsCount > 1)
					{
						sVar = "Wollen Sie wirklich alle {0} {3} {4}?";
					}
					else
					{
						sVar = "Wollen Sie wirklich {1} {2} {4}?";
					}
					// Example for 1 item and "Löschen": "Wollen Sie wirklich dieses Element
					// löschen?". For 4 items: "Wollen Sie wirklich alle 4 Elemente löschen?"
					string sMessage = String.Format(sVar, yItemsCount, ElementDiesesEZ, ElementNameEZ, ElementNameMZ, oii.OperationName.ToLower(CultureInfo.InvariantCulture));
					// The fourth dialog argument is true only when more than one item is affected.
					return PELMETRADialogQuestion.Show(yParent, String.Format("Bestätigung für das {0}", oii.OperationName), sMessage, yItemsCount > 1, yIcon) == DialogResult.Yes;
				}
				return true;
			}

			#region Spezielle Klasse OperationItem

			public class OperationItem
			{
				private bool _warning = false;
				private string _operationName = "";

				public OperationItem(string yOperationName)
				{
					_operationName = yOperationName;
				}

				internal OperationItem(PELMETRAListViewItemOperationType yType)
				{
					_operationName = OperationItemName(yType);
					_warning = OperationItemDefaultWarning(yType);
				}

				public static string OperationItemName(PELMETRAListViewItemOperationType yType)
				{
					string sOperationItemName = "Behandeln";
					switch(yType)
					{
						case PELMETRAListViewItemOperationType.OpenProperties:
							sOperationItemName = "Anzeigen";
							break;
						case PELMETRAListViewItemOperationType.Open:
							sOperationItemName = "Öffnen";
							break;
						case PELMETRAListViewItemOperationType.Change:
							sOperationItemName = "Bearbeiten";
							break;
						case PELMETRAListViewItemOperationType.Delete:
							sOperationItemName = "Löschen";
							break;
						case PELMETRAListViewItemOperationType.Print:
							sOperationItemName = "Drucken";
							break;
					}
					return sOperationItemName;
				}

				public static PELMETRADialogIcon OperationItemIcon(PELMETRAListViewItemOperationType yType)
				{
					PELMETRADialogIcon iicIcon = PELMETRADialogIcon.Question;
					switch(yType)
					{
						case PELMETRAListViewItemOperationType.OpenProperties:
						case PELMETRAListViewItemOperationType.Open:
						case PELMETRAListViewItemOperationType.Print:
						case PELMETRAListViewItemOperationType.Change:
							iicIcon = PELMETRADialogIcon.Question;
							break;
						case PELMETRAListViewItemOperationType.Delete:
							iicIcon = PELMETRADialogIcon.Warning;
							break;
					}
					return iicIcon;
				}
				
				/// <summary>
				/// Out of the box, only Delete asks before acting on a single selection. The item's
				/// name must match OperationItemName to be found again through the string indexer.
				/// </summary>
				public static bool OperationItemDefaultWarning(PELMETRAListViewItemOperationType yType)
				{
					bool bWarning = false;
					switch(yType)
					{
						case PELMETRAListViewItemOperationType.OpenProperties:
						case PELMETRAListViewItemOperationType.Open:
						case PELMETRAListViewItemOperationType.Change:
						case PELMETRAListViewItemOperationType.Print:
							break;
						case PELMETRAListViewItemOperationType.Delete:
							bWarning = true;
							break;
					}
					return bWarning;
				}

				public string OperationName
				{
					get { return _operationName; }
					private set { _operationName = value; }
				}

				public bool Warning
				{
					get { return _warning; }
					set { _warning = value; }
				}
			}

			#endregion
		}

		/// <summary>
		/// Konfiguration für die Einstellungen des Timers
		/// </summary>
		[Serializable]
		public class RefreshTimerConfig
		{
			/// <summary>
			/// Intervallzeit im Millisekunden
			/// </summary>
			private int _intervalMS = 500;

			/// <summary>
			/// Konstruktor
			/// </summary>
			public RefreshTimerConfig() {}

			/// <summary>
			/// Gibt bzw. setzt das Intervall des Aktualisierungstimers in Millisekunden
			/// </summary>
			public int IntervalMS
			{
				get { return _intervalMS; }
				set { _intervalMS = value; }
			}
		}

		/// <summary>
		/// Konfiguration für die Einstellungen der Aktualisierung der Liste
		/// </summary>
		[Serializable]
		public class RefreshListConfig
		{
			private bool _doAutoSelectItem = false;
			private bool _doAutoClearList = false;

			/// <summary>
			/// Konstruktor
			/// </summary>
			public RefreshListConfig() {}

			/// <summary>
			/// Gibt bzw. setzt an, ob beim Aktualisieren automatisch ein Element ausgewählt wird
			/// </summary>
			public bool DoAutoSelectItem
			{
				set { _doAutoSelectItem = value; }
				get { return _doAutoSelectItem; }
			}

			/// <summary>
			/// Gibt bzw. setzt an, ob die Liste beim Aktualisieren automatisch geleert wird
			/// </summary>
			public bool DoAutoClearList
			{
				set { _doAutoClearList = value; }
				get { return _doAutoClearList; }
			}
		}

		/// <summary>
		/// Konfiguration für das Detailsfenster
		/// </summary>
		[Serializable]
		public class DetailsPanelConfig
		{
			private bool _possible = false;
			
			private bool _bottomPossible = true;
			private bool _rightPossible = true;

			private int _bottomMaxHeight = 0;
			private int _bottomMinHeight = 0;
			private int _rightMaxWidth = 0;
			private int _rightMinWidth = 0;
			private int _bottomMaxPercentage = 50;
			private int _rightMaxPercentage = 50;
			private int _bottomMinPercentage = 10;
			private int _rightMinPercentage = 10;
			private int _bottomInitialHeigt = 0;
			private int _rightInitialWidth = 0;
			private bool _settingsDialogAvailable = false;

			/// <summary>
			/// Gibt bzw. setzt an, ob das Detailsfenster grundsätzlich zur Verfügung steht
			/// </summary>
			public bool Possible
			{
				set { _possible = value; }
				get { return _possible; }
			}
			
			/// <summary>
			/// Gibt bzw. setzt an, ob das Detailsfenster unten angezeigt werden kann
			/// </summary>
			public bool BottomPossible
			{
				set { _bottomPossible = value; }
				get { return _bottomPossible; }
			}
			
			/// <summary>
			/// Gibt bzw. setzt an, ob das Detailsfenster rechts angezeigt werden kann
			/// </summary>
			public bool RightPossible
			{
				set { _rightPossible = value; }
				get { return _rightPossible; }
			}
			
			/// <summary>
			/// Der maximale Anteil in Prozent bei der Anzeige unten
			/// </summary>
			public int BottomMaxPercentage
			{
				set { _bottomMaxPercentage = value; }
				get { return _bottomMaxPercentage; }
			}
			
			/// <summary>
			/// Der maximale Anteil in Prozent bei der Anzeige rechts
			/// </summary>
			public int RightMaxPercentage
			{
				set { _rightMaxPercentage = value; }
				get { return _rightMaxPercentage; }
			}
			
			/// <summary>
			/// Der minimale Anteil in Prozent bei der Anzeige unten
			/// </summary>
			public int BottomMinPercentage
			{
				set { _bottomMinPercentage = value; }
				get { return _bottomMinPercentage; }
			}
			
			/// <summary>
			/// Der minimale Anteil in Prozent bei der Anzeige rechts
			/// </summary>
			public int RightMinPercentage
			{
				set { _rightMinPercentage = value; }
				get { return _rightMinPercentage; }
			}
			
			/// <summary>
			/// Die Starthöhe des Detailsfensters bei der Anzeige unten
			/// </summary>
			public int BottomInitialHeigt
			{
				set { _bottomInitialHeigt = value; }
				get { return _bottomInitialHeigt; }
			}
			
			/// <summary>
			/// Die Startbreite des Detailsfensters bei der Anzeige rechts
			/// </summary>
			public int RightInitialWidth
			{
				set { _rightInitialWidth = value; }
				get { return _rightInitialWidth; }
			}

			/// <summary>
			/// Gibt bzw. setzt an, ob der Settings-Dialog für das Detailsfenster angeboten wird
			/// </summary>
			public bool SettingsDialogAvailable
			{
				set { _settingsDialogAvailable = value; }
				get { return _settingsDialogAvailable; }
			}
			
			/// <summary>
			/// Die maximale Höhe des Detailbereiches in Pixel bei der Anzeige unten
			/// </summary>
			public int BottomMaxHeight
			{
				set { _bottomMaxHeight = value; }
				get { return _bottomMaxHeight; }
			}
			
			/// <summary>
			/// Die minimale Höhe des Detailbereiches in Pixel bei der Anzeige unten
			/// </summary>
			public int BottomMinHeight
			{
				set { _bottomMinHeight = value; }
				get { return _bottomMinHeight; }
			}
			
			/// <summary>
			/// Die maximale Breite des Detailbereiches in Pixel bei der Anzeige rechts
			/// </summary>
			public int RightMaxWidth
			{
				set { _rightMaxWidth = value; }
				get { return _rightMaxWidth; }
			}
			
			/// <summary>
			/// Die minimale Breite des Detailbereiches in Pixel bei der Anzeige rechts
			/// </summary>
			public int RightMinWidth
			{
				set { _rightMinWidth = value; }
				get { return _rightMinWidth; }
			}
		}

		/// <summary>
		/// Konfiguration für die Einstellungen der Spaltenoperationen
		/// </summary>
		[Serializable]
		public class ColumnOperationsConfig
		{
			private ThreeState _calculateDialogAvailable;

			/// <summary>
			/// Konstruktor
			/// </summary>
			public ColumnOperationsConfig() {}

			/// <summary>
			/// Stellt den einfachen Wert für CalculateDialogAvailable dar
			/// </summary>
			/// <returns></returns>
			public bool IsCalculateDialogAvailable()
			{
				// Any value other than ThreeState.Yes counts as not available.
				return this.CalculateDialogAvailable == ThreeState.Yes;
			}

			/// <summary>
			/// Gibt bzw. setzt an, ob der Dialog für Berechnungen über Spaltenwerte verfügbar ist
			/// </summary>
			public ThreeState CalculateDialogAvailable
			{
				set { _calculateDialogAvailable = value; }
				get { return _calculateDialogAvailable; }
			}
		}

		/// <summary>
		/// Konfiguration für die Einstellungen der Zwischenablage
		/// </summary>
		[Serializable]
		public class ClipboardConfig
		{
			private bool _handleMenuItemCopy = false;
			private bool _handleMenuItemPaste = false;
			
			/// <summary>
			/// Konstruktor
			/// </summary>
			public ClipboardConfig() {}

			/// <summary>
			/// Gibt bzw. setzt an, ob der Menüpunkt Kopieren behandelt wird
			/// </summary>
			public bool HandleMenuItemCopy
			{
				set { _handleMenuItemCopy = value; }
				get { return _handleMenuItemCopy; }
			}
			
			/// <summary>
			/// Gibt bzw. setzt an, ob der Menüpunkt Einfügen behandelt wird
			/// </summary>
			public bool HandleMenuItemPaste
			{
				set { _handleMenuItemPaste = value; }
				get { return _handleMenuItemPaste; }
			}
		}

		/// <summary>
		/// Konfiguration für die Einstellungen des Fortschrittsbalkens
		/// </summary>
		[Serializable]
		public class ProgressConfig
		{
			private bool _progressBarBottom = false;

			/// <summary>
			/// Konstruktor
			/// </summary>
			public ProgressConfig() {}

			/// <summary>
			/// Gibt bzw. setzt an, ob der Fortschrittsbalken unten angezeigt werden soll
			/// </summary>
			public bool ProgressBarBottom
			{
				get { return _progressBarBottom; }
				set { _progressBarBottom = value; }
			}

		}

		/// <summary>
		/// Konfiguration für die Einstellungen der Spaltenköpfe
		/// </summary>
		[Serializable]
		public class ColumnHeadersConfig
		{
			private bool _useOwnerDraw;

			/// <summary>
			/// Konstruktor
			/// </summary>
			public ColumnHeadersConfig() {}

			/// <summary>
			/// Gibt bzw. setzt an, ob die Spaltenköpfe selbst gezeichnet werden sollen
			/// </summary>
			public bool UseOwnerDraw
			{
				set { _useOwnerDraw = value; }
				get { return _useOwnerDraw; }
			}
		}

		#region Variablen
		private PELMETRAListControlBaseBase _parent;
		private PELMETRAListControlDoubleClickBehaviour _doubleClickBehaviour;
		private int _timerPreviewInterval = 100;
		private bool _useSettingsInfoStorage;
		private bool _usePreviewJobController;
		private bool _usePreviewTimer;
		private bool _useDelayedLoad;

		private PELMETRAListViewDoubleClickExpandBehaviour _expandOnDoubleClick;
		private bool _exportHTMLPossible = true;
		private bool _customizePossible = true;
		private bool _customizeColumnsPossible = true;
		private bool _customizeDialogPossible = true;
		private bool _customizeDetailsPossible = true;
		private bool _gridlinesPossible = true;
		private bool _zebraLinesPossible = true;
		private bool _selectOnCheckboxClick = true;
		
		private bool _simpleToolstripVisible = true;

		private bool _preventDataChanges = false;
		private bool _resortInRefreshList = false;

		private PELMETRAListViewDragDropSupport _dragDropSupport;

		private bool _showColumnToolTips = true;
		private bool _showCheckAllMenuItems = true;
		private bool _showExpandMenuItems = false;

		private PELMETRAListControlMenuStyle _contextMenuStyle = PELMETRAListControlMenuStyle.Standard;

		private PELMETRAListControlMenuMovingBehaviour _movingBehaviour;

		private MultiSelectionManipulationConfig _multiSelectManipulations = new MultiSelectionManipulationConfig();
		private SingleSelectionManipulationConfig _singleSelectManipulations = new SingleSelectionManipulationConfig();
		
		private string _elementDiesesEZ = "dieses";
		private string _elementNameEZ = "Element";
		private string _elementNameMZ = "Elemente";

		private string _defaultSearchColumn = "";

		private bool _logListEvents = true;

		private PELMETRADragDropConfig _dragDropHandler = new PELMETRADragDropConfig();
		private PELMETRAListControlEnterKeyHandling _enterKeyHandling;
		private int _enterKeyTimerDelayMs = 200;

		private PELMETRANavigationHostConfig _navigationHost = new PELMETRANavigationHostConfig();
		private PELMETRASettingsObjectNameParts _settingsObjectName = new PELMETRASettingsObjectNameParts();
		private RefreshTimerConfig _refreshTimer = new RefreshTimerConfig();
		private RefreshListConfig _refreshList = new RefreshListConfig();
		private DetailsPanelConfig _details = new DetailsPanelConfig();
		private ColumnOperationsConfig _columOperations = new ColumnOperationsConfig();
		private ClipboardConfig _clipboard = new ClipboardConfig();
		private ProgressConfig _progress = new ProgressConfig();
		private ColumnHeadersConfig _columHeaders = new ColumnHeadersConfig();
		#endregion

		/// <summary>
		/// Konstruktor
		/// </summary>
		public PELMETRAListControlConfig(PELMETRAListControlBaseBase yListControl)
		{
			_parent = yListControl;
			if(E2KGUIManager.Configuration.ListControls.EnterKeyHandlingInKeyUp)
			{
				// Only the KeyUp flag is assigned here. The UseTimer check below ORs its flag onto
				// this value, so it must stay after this line; in the other order the assignment
				// would erase UseTimer. If neither global setting is on, the field keeps the
				// enum's default value.
				_enterKeyHandling = PELMETRAListControlEnterKeyHandling.KeyUp;
			}
			if(E2KGUIManager.Configuration.ListControls.EnterKeyUseTimer)
			{
				// Combined with |= so that KeyUp and UseTimer can both be set at once.
				_enterKeyHandling |= PELMETRAListControlEnterKeyHandling.UseTimer;
			}
		}

		/// <summary>
		/// Destruktor
		/// </summary>
		~PELMETRAListControlConfig()
		{
			// The finalizer only drops the reference to the control; Dispose has no other work to
			// do.
			Dispose();
		}

		/// <summary>
		/// Das Objekt aufräumen
		/// </summary>
		public void Dispose()
		{
			// Clears only the back reference. The nested configurations stay usable, but the
			// live-apply setters fail from here on.
			_parent = null;
		}
		
		#region Properties
		/// <summary>
		/// Holt die Möglichkeiten für das Detailsfenster
		/// </summary>
		public DetailsPanelConfig Details
		{
			get { return _details; }
		}

		/// <summary>
		/// Gibt bzw. setzt die Unterstützung für Drag & Drop
		/// </summary>
		public PELMETRAListViewDragDropSupport DragDropSupport
		{
			get { return _dragDropSupport; }
			set
			{
				_dragDropSupport = value;
				// Forwards the change to the owning control at once. This and every other setter
				// that calls OnLiveApplyConfigChanges needs _parent to be set. After Dispose, or
				// if the control passed in was null, these setters throw a NullReferenceException.
				_parent.OnLiveApplyConfigChanges("DragDropSupport", value);
			}
		}

		/// <summary>
		/// Holt die Teile des Namens, unter dem die Einstellungen gespeichert werden
		/// </summary>
		public PELMETRASettingsObjectNameParts SettingsObjectName
		{
			get { return _settingsObjectName; }
		}

		/// <summary>
		/// Holt die Drag&Drop-Konfiguration
		/// </summary>
		public PELMETRADragDropConfig DragDropHandler
		{
			get { return _dragDropHandler; }
		}

		/// <summary>
		/// Holt die Konfiguration für die Navigation
		/// </summary>
		public PELMETRANavigationHostConfig NavigationHost
		{
			get { return _navigationHost; }
		}

		/// <summary>
		/// Holt die Möglichkeiten für den Timer
		/// </summary>
		public RefreshTimerConfig RefreshTimer
		{
			get { return _refreshTimer; }
		}

		/// <summary>
		/// Holt die Möglichkeiten für den Aktualisierung der Liste
		/// </summary>
		public RefreshListConfig RefreshList
		{
			get { return _refreshList; }
		}

		/// <summary>
		/// Holt die Einstellung der Spaltenoperationen
		/// </summary>
		public ColumnOperationsConfig ColumOperations
		{
			get { return _columOperations; }
		}
		#endregion

		#region Einstellungen
		/// <summary>
		/// Gibt bzw. setzt an, ob die Infos der Liste gespeichert werden
		/// </summary>
		public bool UseSettingsInfoStorage
		{
			set { _useSettingsInfoStorage = value; }
			get { return _useSettingsInfoStorage; }
		}

		/// <summary>
		/// Gibt bzw. setzt an, ob ein Vorschau-JobController benutzt werden soll
		/// </summary>
		public bool UsePreviewJobController
		{
			set { _usePreviewJobController = value; }
			get { return _usePreviewJobController; }
		}

		/// <summary>
		/// Gibt bzw. setzt an, ob der Vorschau-Timer benutzt werden soll
		/// </summary>
		public bool UsePreviewTimer
		{
			set { _usePreviewTimer = value; }
			get { return _usePreviewTimer; }
		}

		/// <summary>
		/// Gibt bzw. setzt das Intervall des Vorschau-Timers
		/// </summary>
		public int TimerPreviewInterval
		{
			set { _timerPreviewInterval = value; }
			get { return _timerPreviewInterval; }
		}

		/// <summary>
		/// Bestimmt, welche Aktion bei einem Doppelklick auf ein Element der Liste ausgeführt wird
		/// </summary>
		public PELMETRAListControlDoubleClickBehaviour DoubleClickBehaviour
		{
			set
			{
				_doubleClickBehaviour = value;
				_parent.OnLiveApplyConfigChanges("DoubleClickBehaviour", value);
			}
			get { return _doubleClickBehaviour; }
		}

		/// <summary>
		/// Bestimmt, ob ein Doppelklick auf ein Element dieses aufklappt
		/// </summary>
		public PELMETRAListViewDoubleClickExpandBehaviour ExpandOnDoubleClick
		{
			set { _expandOnDoubleClick = value; }
			get { return _expandOnDoubleClick; }
		}
		/// <summary>
		/// Bestimmt, ob ein Klick auf ein Kontrollkästchen das Element auswählt
		/// </summary>
		public bool SelectOnCheckboxClick
		{
			set { _selectOnCheckboxClick = value; }
			get { return _selectOnCheckboxClick; }
		}

		/// <summary>
		/// Gibt bzw. setzt die Art, wie das Popup-Menü für das Listcontrol dargestellt werden soll
		/// </summary>
		public PELMETRAListControlMenuStyle ContextMenuStyle
		{
			get { return _contextMenuStyle; }
			set
			{
				_contextMenuStyle = value;
				_parent.OnLiveApplyConfigChanges("ContextMenuStyle", value);
			}
		}

		/// <summary>
		/// Gibt bzw. setzt an, ob die eigene Werkzeugleiste angezeigt wird
		/// </summary>
		public bool SimpleToolstripVisible
		{
			set
			{
				_simpleToolstripVisible = value;
				_parent.OnLiveApplyConfigChanges("SimpleToolstripVisible", value);
			}
			get { return _simpleToolstripVisible; }
		}

		/// <summary>
		/// Legt fest, ob die Liste als HTML exportiert werden kann
		/// </summary>
		public bool ExportHTMLPossible
		{
			set { _exportHTMLPossible = value; }
			get { return _exportHTMLPossible; }
		}
		/// <summary>
		/// Legt fest, ob die Details im Anpassungsdialog verstellt werden können
		/// </summary>
		public bool CustomizeDetailsPossible
		{
			set { _customizeDetailsPossible = value; }
			get { return _customizeDetailsPossible; }
		}
		/// <summary>
		/// Legt fest, ob im Listview angezeigte Gitterlinien möglich sind
		/// </summary>
		public bool GridlinesPossible
		{
			set { _gridlinesPossible = value; }
			get { return _gridlinesPossible; }
		}
		/// <summary>
		/// Legt fest, ob im Listview Zebra-Linien möglich sind
		/// </summary>
		public bool ZebraLinesPossible
		{
			set { _zebraLinesPossible = value; }
			get { return _zebraLinesPossible; }
		}
		/// <summary>
		/// Legt fest, ob das Listview angepasst werden kann
		/// </summary>
		public bool CustomizePossible
		{
			set { _customizePossible = value; }
			get { return _customizePossible; }
		}
		/// <summary>
		/// Legt fest, ob die Spalten der Liste angepasst werden können
		/// </summary>
		public bool CustomizeColumnsPossible
		{
			set { _customizeColumnsPossible = value; }
			get { return _customizeColumnsPossible; }
		}
		/// <summary>
		/// Legt fest, ob der Anpassungsdialog aufgerufen werden kann
		/// </summary>
		public bool CustomizeDialogPossible
		{
			set { _customizeDialogPossible = value; }
			get { return _customizeDialogPossible; }
		}

		/// <summary>
		/// Gibt bzw. setzt, ob im Listcontrol Datenänderungen verhindert werden
		/// </summary>
		public bool PreventDataChanges
		{
			set
			{
				_preventDataChanges = value;
				_parent.OnLiveApplyConfigChanges("PreventDataChanges", value);
			}
			get { return _preventDataChanges; }
		}
		
		/// <summary>
		/// Gibt bzw. setzt an, ob die Liste beim Aktualisieren neu sortiert werden soll
		/// </summary>
		public bool ResortInRefreshList
		{
			set { _resortInRefreshList = value; }
			get { return _resortInRefreshList; }
		}
		/// <summary>
		/// Holt die Einstellung der Rückfragen, wenn mehrere Objekte geöffnet/geändert/gelöscht werden sollen
		/// </summary>
		public MultiSelectionManipulationConfig MultiSelectManipulations
		{
			get { return _multiSelectManipulations; }
		}
		/// <summary>
		/// Holt die Einstellungen der Rückfragen, wenn ein Objekt geöffnet/geändert/gelöscht werden soll
		/// </summary>
		public SingleSelectionManipulationConfig SingleSelectManipulations
		{
			get { return _singleSelectManipulations; }
		}

		/// <summary>
		/// Gibt bzw. setzt den Elementnamen in der Einzahl, z.B. "Auftrag"
		/// </summary>
		public string ElementNameEZ
		{
			set
			{
				_elementNameEZ = value;
				// The nested setters are internal. From outside, the element names reach the
				// confirmation texts only through these properties, which keep both copies in
				// step. The multi-selection text has no singular form, so only the
				// single-selection copy gets it.
				_singleSelectManipulations.ElementNameEZ = value;
			}
			get { return _elementNameEZ; }
		}
		/// <summary>
		/// Gibt bzw. setzt den Elementnamen in der Mehrzahl, z.B. "Aufträge"
		/// </summary>
		public string ElementNameMZ
		{
			set
			{
				_elementNameMZ = value;
				// The plural appears in both confirmation texts, so both nested copies must be
				// updated.
				_singleSelectManipulations.ElementNameMZ = value;
				_multiSelectManipulations.ElementNameMZ = value;
			}
			get { return _elementNameMZ; }
		}

		/// <summary>
		/// Gibt bzw. setzt das Demonstrativpronomen zum Elementnamen in der Einzahl, z.B. "diesen"
		/// </summary>
		public string ElementDiesesEZ
		{
			set
			{
				_elementDiesesEZ = value;
				// Used only in the single-selection text.
				_singleSelectManipulations.ElementDiesesEZ = value;
			}
			get { return _elementDiesesEZ; }
		}

		/// <summary>
		/// Gibt bzw. setzt an, ob die Daten im Listcontrol verzögert geladen werden sollen
		/// </summary>
		public bool UseDelayedLoad
		{
			set { _useDelayedLoad = value; }
			get { return _useDelayedLoad; }
		}

		/// <summary>
		/// Gibt bzw. setzt an, ob Tooltips für die Spalten angezeigt werden
		/// </summary>
		public bool ShowColumnToolTips
		{
			set
			{
				_showColumnToolTips = value;
				_parent.OnLiveApplyConfigChanges("ShowColumnToolTips", value);
			}
			get { return _showColumnToolTips; }
		}
		/// <summary>
		/// Legt fest, ob Menüpunkte für das Alle/Keine-Auswählen angezeigt werden sollen
		/// </summary>
		public bool ShowCheckAllMenuItems
		{
			set { _showCheckAllMenuItems = value; }
			get { return _showCheckAllMenuItems; }
		}

		/// <summary>
		/// Legt fest, ob Menüpunkte für das Alle/Keine-Aufklappen angezeigt werden sollen
		/// </summary>
		public bool ShowExpandMenuItems
		{
			set { _showExpandMenuItems = value; }
			get { return _showExpandMenuItems; }
		}

		/// <summary>
		/// Gibt bzw. setzt das Verhalten beim Verschieben über das Menü
		/// </summary>
		public PELMETRAListControlMenuMovingBehaviour MovingBehaviour
		{
			set { _movingBehaviour = value; }
			get { return _movingBehaviour; }
		}

		/// <summary>
		/// Gibt bzw. setzt die Spalte, die bei der Suche zu Beginn verwendet werden soll
		/// </summary>
		public string DefaultSearchColumn
		{
			set
			{
				_defaultSearchColumn = value;
				_parent.OnLiveApplyConfigChanges("DefaultSearchColumn", value);
			}
			get { return _defaultSearchColumn; }
		}

		/// <summary>
		/// Gibt bzw. setzt an, ob die Ereignisse der Liste protokolliert werden sollen
		/// </summary>
		public bool LogListEvents
		{
			set { _logListEvents = value; }
			get { return _logListEvents; }
		}

		/// <summary>
		/// Gibt bzw. setzt, wie die Enter-Taste behandelt wird
		/// </summary>
		public PELMETRAListControlEnterKeyHandling EnterKeyHandling
		{
			get { return _enterKeyHandling; }
			set { _enterKeyHandling = value; }
		}

		/// <summary>
		/// Gibt bzw. setzt die Wartezeit für den Timer bei der Behandlung der Enter-Taste
		/// </summary>
		public int EnterKeyTimerDelayMs
		{
			get { return _enterKeyTimerDelayMs; }
			set { _enterKeyTimerDelayMs = value; }
		}

		/// <summary>
		/// Holt die Möglichkeiten für Clipboard
		/// </summary>
		public ClipboardConfig Clipboard
		{
			get { return _clipboard; }
		}

		/// <summary>
		/// Holt die Möglichkeiten für den Fortschrittsbalken
		/// </summary>
		public ProgressConfig Progress
		{
			get { return _progress; }
		}
		
		/// <summary>
		/// Holt die Einstellung der Spaltenköpfe
		/// </summary>
		public ColumnHeadersConfig ColumHeaders
		{
			get { return _columHeaders; }
		}
		#endregion
	}
}
