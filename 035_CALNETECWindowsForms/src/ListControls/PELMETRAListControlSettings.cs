/*
 * Keeps the per-list-control settings, all registered under string keys in the inherited settings
 * holder. These are Gridlines and ShowZebra booleans seeded from global list defaults, a Preview
 * object for the detail pane layout, and a ColumnHeaders object for column layout. Column state is
 * a name-keyed map of snapshots: SaveSettings fills it from the live columns, the XML methods
 * persist it, and RestoreSettings applies it only after CheckSettings compares it with the
 * control's default headers. When that check fails, the user sees the collected errors, the
 * control's columns are reset to defaults and the map is rebuilt from those defaults. The preview
 * object stores sizes and positions per placement and only notifies the control when saved or
 * restored.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Settings;

namespace CALNETEC.Windows.Forms.ListControls
{
#pragma warning disable IDE1006 // Benennungsstile

	[Serializable]
	public class PELMETRAListControlSettings : PELMETRASettingsHolder
	{
		#region SubClass PELMETRAListViewColumnHeadersSettings

		/// <summary>
		/// Snapshot of a list control's column layout, one entry per column name; a second column
		/// with the same name overwrites the first in the map.
		/// </summary>
		[Serializable]
		public class PELMETRAListViewColumnHeadersSettings : IXmlNodeSaveable, IE2KMonitoredSettingsObject
		{
			#region SubClass ColumnHeaderInfoHolder

			/// <summary>
			/// Persisted state of one column; the parameterless constructor supplies the fallback
			/// values used while reading XML.
			/// </summary>
			[Serializable]
			public class ColumnHeaderInfoHolder : IXmlNodeSaveable
			{
				#region Properties

				private string _name = "";
				public string Name { get { return _name; } set { _name = value; } }

				private int _displayIndex;

				private int _width;

				PELMETRAListAutoSizeType _autoSize;

				int _autoSizePercent;

				/// <summary>
				/// Defaults to true, so a ColumnHeader node without a Visible attribute reads back
				/// as a shown column.
				/// </summary>
				bool _visible = true;
				#endregion

				#region CTOR
				public ColumnHeaderInfoHolder(PELMETRAListViewColumnHeader yHeader) :base()
				{
					Name = yHeader.Name;
					DisplayIndex = yHeader.DisplayIndex;
					Width = yHeader.Width;
					AutoSize = yHeader.AutoSize;
					AutoSizePercent = yHeader.AutoSizePercent;
					Visible = yHeader.Visible;
				}
				public ColumnHeaderInfoHolder() :base()
				{ }
				#endregion

				#region Implementation of IXmlNodeSaveable

				/// <summary>
				/// Each missing attribute takes a fresh holder's value: an empty Name, 0 for
				/// DisplayIndex, Width and AutoSizePercent, the AutoSize member numbered 0, and
				/// true for Visible.
				/// </summary>
				public void ReadFromXmlNode(System.Xml.XmlNode yNode)
				{
					var defaults = new ColumnHeaderInfoHolder();

					Name = XmlHelper.GetAttributeValue("Name", defaults.Name, yNode);
					DisplayIndex = XmlHelper.GetAttributeValue("DisplayIndex", defaults.DisplayIndex, yNode);
					Width = XmlHelper.GetAttributeValue("Width", defaults.Width, yNode);
					AutoSize = (PELMETRAListAutoSizeType)XmlHelper.GetAttributeValue("AutoSize", (int)defaults.AutoSize, yNode);
					AutoSizePercent = XmlHelper.GetAttributeValue("AutoSizePercent", defaults.AutoSizePercent, yNode);
					Visible = XmlHelper.GetAttributeValue("Visible", defaults.Visible, yNode);
				}

				public void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
				{
					XmlHelper.SetAttributeValue("Name", Name, yNode, yDocument);
					XmlHelper.SetAttributeValue("DisplayIndex", DisplayIndex, yNode, yDocument);
					XmlHelper.SetAttributeValue("Width", Width, yNode, yDocument);
					// AutoSize is written as its integer value and cast back on read, so
					// reordering the enum changes the meaning of saved files.
					XmlHelper.SetAttributeValue("AutoSize", (int)AutoSize, yNode, yDocument);
					XmlHelper.SetAttributeValue("AutoSizePercent", AutoSizePercent, yNode, yDocument);
					XmlHelper.SetAttributeValue("Visible", Visible, yNode, yDocument);
				}
				#endregion

				#region Spurious
				public int Width
				{
					get { return _width; }
					set { _width = value; }
				}

				public int DisplayIndex
				{
					get { return _displayIndex; }
					set { _displayIndex = value; }
				}

				public PELMETRAListAutoSizeType AutoSize
				{
					get { return _autoSize; }
					set { _autoSize = value; }
				}
				public int AutoSizePercent
				{
					get { return _autoSizePercent; }
					set { _autoSizePercent = value; }
				}

				public bool Visible
				{
					get { return _visible; }
					set { _visible = value; }
				}
				#endregion
			}
			#endregion

			#region Properties

			private PELMETRAListControlBaseBase _listControl;

			HashtableEx<string, ColumnHeaderInfoHolder> _htColumnHeaders = new HashtableEx<string, ColumnHeaderInfoHolder>();
			public PELMETRAListViewColumnHeadersSettings(PELMETRAListControlBaseBase yListControl)
			{
				_listControl = yListControl;
			}
			#endregion

			#region IXmlNodeSaveable Members

			public void ReadFromXmlNode(System.Xml.XmlNode yNode)
			{
				// Starts from an empty map so nothing from the previous state survives; only child
				// nodes named ColumnHeader are read, and a repeated Name keeps the last node.
				_htColumnHeaders.Clear();
				foreach (System.Xml.XmlNode node in yNode)
				{
					if (node.LocalName == "ColumnHeader")
					{
						ColumnHeaderInfoHolder columnHeader = new ColumnHeaderInfoHolder();
						columnHeader.ReadFromXmlNode(node);
						_htColumnHeaders[columnHeader.Name] = columnHeader;
					}
				}
			}

			public void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
			{
				// Old ColumnHeader children are removed first so repeated saves don't pile up
				// stale column nodes.
				XmlHelper.DeleteSubNodes("ColumnHeader", yNode);

				foreach (ColumnHeaderInfoHolder columnHeader in _htColumnHeaders.Values)
				{
					System.Xml.XmlNode node = XmlHelper.CreateSubNode("ColumnHeader", yNode, yDocument);
					columnHeader.WriteToXmlNode(node, yDocument);
				}
			}
			#endregion

			#region IE2KMonitoredSettingsObject Members

			public void RegisterSettings()
			{
				// Registration takes the current live layout as the first snapshot.
				SaveSettings();
			}

			public void SaveSettings()
			{
				// The map is cleared even when there is no list view, so saving without one leaves
				// an empty column list.
				_htColumnHeaders.Clear();
				if (_listControl != null && _listControl.IListView != null)
				{
					foreach (PELMETRAListViewColumnHeader header in _listControl.PELMETRAColumnHeaders)
					{
						_htColumnHeaders[header.Name] = new ColumnHeaderInfoHolder(header);
					}
				}
			}


			public void RestoreSettings()
			{
				if (_listControl != null && _listControl.IListView != null)
				{
					CheckErrorListener checkErrorListener = new CheckErrorListener();

					// Stored values are applied only after they pass the check. For each column,
					// DisplayIndex is set first, then auto size with the column's own minimum and
					// maximum widths, then Width and Visible.
					if (CheckSettings())
					{
						foreach (ColumnHeaderInfoHolder colSettings in _htColumnHeaders.Values)
						{
							PELMETRAListViewColumnHeader column = _listControl.PELMETRAColumnHeaders[colSettings.Name];
							// A stored name without a matching column is skipped.
							if (column != null)
							{
								E2KGUIManager.DebugLog.AddIfActive("PELMETRAListControls", "Setze ColumnHeader: {0} Dix:{1} Auto:{2} Wid:{3} Vis:{4}", colSettings.Name, colSettings.DisplayIndex, colSettings.AutoSize, column.Width, colSettings.Visible);
								column.DisplayIndex = colSettings.DisplayIndex;
								column.SetAutoSize(colSettings.AutoSize, column.MinimumWidth, column.MaximumWidth, colSettings.AutoSizePercent);
								column.Width = colSettings.Width;
								column.Visible = colSettings.Visible;
							}
						}
					}
					else
					{
						// On a failed check the snapshot is rebuilt from the default headers, so
						// the next write stores those defaults.
						_htColumnHeaders.Clear();
						foreach (PELMETRAListViewColumnHeader header in _listControl.PELMETRAColumnHeaders.PELMETRAGetDefaultHeaders())
						{
							_htColumnHeaders[header.Name] = new ColumnHeaderInfoHolder(header);
						}
					}


					// The control is notified after either branch, whether saved values or
					// defaults were used.
					_listControl.OnLiveApplySettingsChanges("AfterRestoreSettings", null);
					}
			}

			// Prüft, ob die Anzahl der Settings-Holder mit der Anzahl der Spalten in der ListView übereinstimmt - oder nicht!
			bool CheckSettings()
			{
				// Runs three checks in order, each only when the earlier ones found nothing. Every
				// stored name must exist as a column, every default header must have a stored
				// entry, and the display indices must cover 0 to the default count minus one
				// without repeats. The result is true only when the listener reports no error
				// type.
				CheckErrorListener checkErrorListener = new CheckErrorListener();

				if (_listControl != null && _listControl.IListView != null)
				{
					if (checkErrorListener.LastError == null)
					{
						// Prüfe, ob es in den Definitionen einen Header zu allen Spalten gibt - sonst muss / soll abgebrochen werden!
						foreach (ColumnHeaderInfoHolder header in _htColumnHeaders.Values)
						{
							if (_listControl.PELMETRAColumnHeaders[header.Name] == null)
							{
								checkErrorListener.AddError("Gespeicherten ColumnHeader: '{0}' gibts nicht mehr im Listview!", header.Name);
							}
						}
					}

					if (checkErrorListener.LastError == null)
					{
						// Prüfe, ob es alle Spaltenheader in den gespeicherten Daten gibt
						foreach (var column in _listControl.PELMETRAColumnHeaders.PELMETRAGetDefaultHeaders())
						{
							var colSettings = _htColumnHeaders[column.Name];
							if (colSettings == null)
							{
								checkErrorListener.AddError("Neuen ColumnHeader: '{0}' gibts nicht in den Settings!", column.Name);
							}
						}
					}



					if (checkErrorListener.LastError == null)
					{
						// One counter per display position. With 3 default headers and stored
						// indices 0, 2, 2, the counters become 1, 0, 2 and the second column at 2
						// is reported as a duplicate; an index of 3 is reported as greater than 2.
						var tabCount = new System.Collections.Generic.List<int>();
						var defaultCount = _listControl.PELMETRAColumnHeaders.PELMETRAGetDefaultHeaders().Length;
						for (int i = 0; i < defaultCount; i++)
						{
							tabCount.Add(0);
						}

						// Prüfe 2 DisplayIndex
						foreach (ColumnHeaderInfoHolder column in _htColumnHeaders.Values)
						{
							if (column.DisplayIndex < 0)
							{
								checkErrorListener.AddError("ColumnHeader: '{0}' DisplayIndex {1} < 0!", column.Name, column.DisplayIndex);
							}
							else
							if (column.DisplayIndex > (defaultCount -1))
							{
								checkErrorListener.AddError("ColumnHeader: '{0}' DisplayIndex {1} > {2}!", column.Name, column.DisplayIndex, defaultCount -1);
							}
							else
							{
								tabCount[column.DisplayIndex]++;
								if (tabCount[column.DisplayIndex] > 1)
								{
									checkErrorListener.AddError("ColumnHeader: '{0}' DisplayIndex {1} doppelt !", column.Name, column.DisplayIndex);
								}
							}
						}
					}

					if (checkErrorListener.LastError != null)
					{
						// On any error, the message lists the collected errors; then the control
						// resets its columns to defaults and triggers a settings save.
						string msg = "Ein Fehler beim Lesen der benutzerdefinierten Spalteneinstellungen ist aufgetreten. Die Spalteneinstellungen müssen auf die Programm-Defaultwerte rückgesetzt werden!\r\n" + checkErrorListener.ToString();
						_listControl.PELMETRAShowMessage("COLUMNERROR", msg);
						_listControl.PELMETRAResetColumnHeadersToDefault();
						_listControl.PELMETRASettingsManagerSaveSettings();
					}
				}

				return checkErrorListener.ResultTyp == CheckErrorTyp.None;
			}
			#endregion
		}

		#endregion

		#region SubClass PELMETRAPreviewInfoHolder

		/// <summary>
		/// Detail pane layout: the current and previous placement style, plus the sizes and
		/// positions kept for the bottom, right and float placements.
		/// </summary>
		[Serializable]
		public class PELMETRAPreviewInfoHolder : IXmlNodeSaveable, IE2KMonitoredSettingsObject
		{
			PELMETRAListControlDetailsStyle _detailStyle;
			PELMETRAListControlDetailsStyle _lastStyle;

			int _heightWhenBottom;
			int _widthWhenRight;
			int _topWhenFloat;
			int _leftWhenFloat;
			int _HeightWhenFloat;
			int _widthWhenFloat;


			PELMETRAListControlBaseBase _listControl;

			/// <summary>
			/// With null, no defaults are applied and no control is stored; ReadFromXmlNode relies
			/// on this to get zero values and the style numbered 0 as fallbacks.
			/// </summary>
			public PELMETRAPreviewInfoHolder(PELMETRAListControlBaseBase yListControl)
			{
				if (yListControl != null)
				{
					this.EnsureGUIManagerDefaultSettings(yListControl);
				}
			}

			public void EnsureGUIManagerDefaultSettings(PELMETRAListControlBaseBase yListControl)
			{
				if (yListControl != null)
				{
					this._listControl = yListControl;

					// Defaults apply only when the control uses settings storage and its details
					// are possible. The global default style is taken only if the control allows
					// that placement: a global default of Right with RightPossible false leaves
					// the style unchanged.
					if (_listControl.UseSettingsInfoStorage == true &&
						yListControl.PELMETRAConfig.Details.Possible == true)
					{
						if (yListControl.PELMETRAConfig.Details.RightPossible == true &&
							E2KGUIManager.GUISettings.ListControlDefaults.DetailStyle == PELMETRAListControlDetailsStyle.Right)
						{
							_detailStyle = E2KGUIManager.GUISettings.ListControlDefaults.DetailStyle;
						}

						if (yListControl.PELMETRAConfig.Details.BottomPossible == true &&
							E2KGUIManager.GUISettings.ListControlDefaults.DetailStyle == PELMETRAListControlDetailsStyle.Bottom)
						{
							_detailStyle = E2KGUIManager.GUISettings.ListControlDefaults.DetailStyle;
						}

						_heightWhenBottom = yListControl.PELMETRAConfig.Details.BottomInitialHeigt;
						_widthWhenRight = yListControl.PELMETRAConfig.Details.RightInitialWidth;
					}
				}
			}


			public PELMETRAListControlDetailsStyle DetailStyle
			{
				get { return _detailStyle; }
				set 
				{
					// LastStyle changes only on a real change: Right then Bottom leaves LastStyle
					// at Right, and setting Bottom again keeps it at Right.
					if (_detailStyle != value)
					{
						_lastStyle = _detailStyle;
					}
					_detailStyle = value; 
				}
			}
			public PELMETRAListControlDetailsStyle LastStyle
			{
				get { return _lastStyle; }
			}

			public int HeightWhenBottom
			{
				get { return _heightWhenBottom; }
				set { _heightWhenBottom = value; }
			}

			public int WidthWhenRight
			{
				get { return _widthWhenRight; }
				set { _widthWhenRight = value; }
			}

			public int TopWhenFloat
			{
				get { return _topWhenFloat; }
				set { _topWhenFloat = value; }
			}

			public int LeftWhenFloat
			{
				get { return _leftWhenFloat; }
				set { _leftWhenFloat = value; }
			}


			public int HeightWhenFloat
			{
				get { return _HeightWhenFloat; }
				set { _HeightWhenFloat = value; }
			}

			public int WidthWhenFloat
			{
				get { return _widthWhenFloat; }
				set { _widthWhenFloat = value; }
			}
			#region IXmlNodeSaveable Members

			public void ReadFromXmlNode(System.Xml.XmlNode yNode)
			{
				var defaults = new PELMETRAPreviewInfoHolder(null);
				// Reading assigns through the DetailStyle setter, so a stored style that differs
				// from the one held before reading turns the old one into LastStyle.
				DetailStyle	 = (PELMETRAListControlDetailsStyle)XmlHelper.GetAttributeValue("CurrentStyle", (int)defaults.DetailStyle, yNode);
				WidthWhenRight = XmlHelper.GetAttributeValue("WidthWhenRight", defaults.WidthWhenRight, yNode);
				HeightWhenBottom = XmlHelper.GetAttributeValue("HeightWhenBottom", defaults.HeightWhenBottom, yNode);
				TopWhenFloat = XmlHelper.GetAttributeValue("TopWhenFloat", defaults.TopWhenFloat, yNode);
				LeftWhenFloat = XmlHelper.GetAttributeValue("LeftWhenFloat", defaults.LeftWhenFloat, yNode);
				WidthWhenFloat = XmlHelper.GetAttributeValue("WidthWhenFloat", defaults.WidthWhenFloat, yNode);
				HeightWhenFloat = XmlHelper.GetAttributeValue("HeightWhenFloat", defaults.HeightWhenFloat, yNode);
			}

			public void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
			{
				XmlHelper.SetAttributeValue("CurrentStyle", (int)DetailStyle, yNode, yDocument);
				XmlHelper.SetAttributeValue("WidthWhenRight", WidthWhenRight, yNode, yDocument);
				XmlHelper.SetAttributeValue("HeightWhenBottom", HeightWhenBottom, yNode, yDocument);
				XmlHelper.SetAttributeValue("TopWhenFloat", TopWhenFloat, yNode, yDocument);
				XmlHelper.SetAttributeValue("LeftWhenFloat", LeftWhenFloat, yNode, yDocument);
				XmlHelper.SetAttributeValue("WidthWhenFloat", WidthWhenFloat, yNode, yDocument);
				XmlHelper.SetAttributeValue("HeightWhenFloat", HeightWhenFloat, yNode, yDocument);
			}

			#endregion

			#region IE2KMonitoredSettingsObject Members

			public void RegisterSettings()
			{
				this.SaveSettings();
			}

			public void SaveSettings()
			{
				// Nothing is copied from the control here; the control is only notified through
				// OnLiveApplySettingsChanges, with a tag naming the step.
				if(this._listControl != null)
				{
					this._listControl.OnLiveApplySettingsChanges("Preview.SaveSettings", null);
				}
			}

			public void RestoreSettings()
			{
				// Restoring is skipped until the control has a list view.
				if(this._listControl != null &&
					this._listControl.IListView != null)
				{
					this._listControl.OnLiveApplySettingsChanges("Preview.RestoreSettings", null);
				}
			}
			#endregion
		}

		#endregion

		#region Properties

		PELMETRAListControlBaseBase _listControl;
		#endregion

		public PELMETRAListControlSettings(PELMETRAListControlBaseBase yListControl)
		{
			this._listControl = yListControl;

			// Registers defaults taken from the global list settings; the keys Preview and
			// ColumnHeaders must match the ones the properties below read.
			HTSettings.RegisterValue("Gridlines", E2KGUIManager.GUISettings.ListControlDefaults.Gridlines);
			HTSettings.RegisterValue("ShowZebra", E2KGUIManager.GUISettings.ListControlDefaults.ShowZebra);
			RegisterObject("Preview", new PELMETRAPreviewInfoHolder(yListControl));
			RegisterObject("ColumnHeaders", new PELMETRAListViewColumnHeadersSettings(yListControl));
		}
		public override void OnAfterRestoreSettings()
		{
			base.OnAfterRestoreSettings();
		}

		public PELMETRAListViewColumnHeadersSettings ColumnHeaders
		{
			// The as cast yields null when the key holds no object of this type.
			get { return HTSettings["ColumnHeaders"] as PELMETRAListViewColumnHeadersSettings; }
		}

		public PELMETRAPreviewInfoHolder Preview
		{
			get { return HTSettings["Preview"] as PELMETRAPreviewInfoHolder; }
		}



		public bool Gridlines
		{
			get	{return HTSettings.GetBoolean("Gridlines", E2KGUIManager.GUISettings.ListControlDefaults.Gridlines);}
			set	{HTSettings.SetBoolean("Gridlines", value);}
		}

		public bool ShowZebra
		{
			get	{return HTSettings.GetBoolean("ShowZebra", E2KGUIManager.GUISettings.ListControlDefaults.ShowZebra);}
			set	{HTSettings.SetBoolean("ShowZebra", value);}
		}
	}

#pragma warning restore IDE1006 // Benennungsstile
}
