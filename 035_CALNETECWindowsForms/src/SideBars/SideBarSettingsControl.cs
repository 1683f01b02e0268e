/*
 * Provides the settings panel for one side bar, plus a serializable record that keeps a group's
 * name, expanded flag and expanded size as XML attributes. PELMETRASetSideBar binds the panel to a
 * side bar and fills the list with one row per group. Context-menu items, clicks in the "Expanded"
 * column, row selection and the two checkboxes call the side bar first. They then call its write
 * and re-apply methods, and the list is rebuilt or refreshed. Each row keeps a state holder in its
 * Tag, and the holder's definition and states decide the row's icon, caption and checkbox columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Collapsibles;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.GroupControls;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ToolWindows;

namespace CALNETEC.Windows.Forms.SideBars
{
	// ##############################################

	[Serializable]
	public	class	PELMETRASideBarGroupSettings : IXmlNodeSaveable
	{
		/// <summary>
		/// Each initializer also serves as the fallback value when reading from XML, because
		/// ReadFromXmlNode takes its defaults from a fresh instance.
		/// </summary>
		private string	_name						= "";
		private bool	_expanded					= false;
		private int		_expandedHeight				= 200;
		private int		_expandedWidth				= 0;

		public
		PELMETRASideBarGroupSettings()
		{
		}
		public
		PELMETRASideBarGroupSettings( string yName )
		{
			_name = yName;
		}

		// #####################

		public	void
		ReadFromXmlNode( XmlNode yNode )
		{
			// The defaults come from a new instance, not from this one, so a missing attribute
			// gets the initializer value. For example, a node without ExpandedHeight gives 200,
			// whatever the height was before.
			PELMETRASideBarGroupSettings	lDef = new PELMETRASideBarGroupSettings();

			// Name is read as well, so a name passed to the constructor is replaced by the node's
			// value.
			_name = XmlHelper.GetAttributeValue<System.String>( "Name", lDef._name, yNode );
			_expanded = XmlHelper.GetAttributeValue<System.Boolean>( "Expanded", lDef._expanded, yNode );
			_expandedHeight = XmlHelper.GetAttributeValue<System.Int32>( "ExpandedHeight", lDef._expandedHeight, yNode );
			_expandedWidth = XmlHelper.GetAttributeValue<System.Int32>( "ExpandedWidth", lDef._expandedWidth, yNode );
		}

		public	void
		WriteToXmlNode( XmlNode yNode, XmlDocument yDocument )
		{
			// Writes the same four attribute names that ReadFromXmlNode reads, so a written node
			// reads back to the same values.
			XmlHelper.SetAttributeValue( "Name", _name, yNode, yDocument );
			XmlHelper.SetAttributeValue( "Expanded", _expanded, yNode, yDocument );
			XmlHelper.SetAttributeValue( "ExpandedHeight", _expandedHeight, yNode, yDocument );
			XmlHelper.SetAttributeValue( "ExpandedWidth", _expandedWidth, yNode, yDocument );
		}

		// ################
		// properties

		public	string
		Name
		{
			get { return this._name; }
			set { this._name = value; }
		}
		public	bool
		Expanded
		{
			get { return	this._expanded; }
			set { _expanded = value; }
		}
		public	int
		ExpandedHeight
		{
			get { return this._expandedHeight; }
			set { _expandedHeight = value; }
		}
		public	int
		ExpandedWidth
		{
			get { return this._expandedWidth; }
			set { _expandedWidth = value; }
		}
	}

	// ##############################################

	public class PELMETRASideBarSettingsControl : PELMETRADataControl
	{
		/// <summary>
		/// Stays null until PELMETRASetSideBar is called. The event handlers use it without a null
		/// check, so it must be set before the user can interact.
		/// </summary>
		private PELMETRASideBar							_sideBar;
		private System.Windows.Forms.Panel			panelBase;
		private System.Windows.Forms.GroupBox		grpSettings;
		private System.Windows.Forms.CheckBox		chkUseAutoGrouping;
		private System.ComponentModel.IContainer	components;
		private CALNETEC.Windows.Forms.ListControls.PELMETRAListControl	ctlGroupDefinitionList;
		private System.Windows.Forms.CheckBox		chkExpanded;
		private LinkLabel lnkHinweis;


		/// <summary>
		/// Binding triggers PELMETRAReadData straight away, so the caption, checkboxes and list
		/// show this side bar as soon as it is set.
		/// </summary>
		public	void
		PELMETRASetSideBar( PELMETRASideBar ySideBar )
		{
			_sideBar = ySideBar;
			PELMETRAReadData();
		}

		public
		PELMETRASideBarSettingsControl()
		{
			InitializeComponent();

			// The list is configured and the handlers are attached only in run mode, not while the
			// control is only being laid out.
			if ( CALNETECRunMode.Active )
			{
				this.ctlGroupDefinitionList.VirtualMode = false;
				this.ctlGroupDefinitionList.MultiSelect = false;

				this.ctlGroupDefinitionList.PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Simple;
				this.ctlGroupDefinitionList.PELMETRAConfig.SimpleToolstripVisible = true;

				this.ctlGroupDefinitionList.PELMETRAConfig.Details.Possible = false;
				this.ctlGroupDefinitionList.PELMETRAConfig.SingleSelectManipulations.Delete.Warning = false;

				this.ctlGroupDefinitionList.PELMETRASimpleListContextMenu.biAddNew.Possible = true;
				this.ctlGroupDefinitionList.PELMETRASimpleListContextMenu.biAddNew.ImageKeyPath = PELMETRAImageNames.TOOLS.New;
				this.ctlGroupDefinitionList.PELMETRASimpleListContextMenu.biMoveUp.Possible = true;
				this.ctlGroupDefinitionList.PELMETRASimpleListContextMenu.biMoveDown.Possible = true;
				this.ctlGroupDefinitionList.PELMETRASimpleListContextMenu.biDelete.Possible = true;
				this.ctlGroupDefinitionList.PELMETRASimpleListContextMenu.biDelete.ImageKeyPath = PELMETRAImageNames.TOOLS.Remove;

				// Column headers come from a blank row's ApplyColumnHeaders, so the row class
				// alone defines the columns.
				this.ctlGroupDefinitionList.PELMETRAApplyColumnHeadersFrom( new PELMETRASideBarListViewItem(), true );

				this.ctlGroupDefinitionList.PELMETRAListViewMouseClick += this.ctlGroupDefinitionList_PELMETRAListViewMouseClick;
				this.ctlGroupDefinitionList.PELMETRAContextMenuItemClicked += this.ctlGroupDefinitionList_PELMETRAContextMenuItemClicked;
				this.ctlGroupDefinitionList.PELMETRAListViewItemsSelected += this.ctlGroupDefinitionList_PELMETRAListViewItemsSelected;
			}
		}

		// #####################

		private	void
		ctlGroupDefinitionList_PELMETRAContextMenuItemClicked( object sender, PELMETRAContextMenuItemClickedEventArgs e )
		{
			// The selected row is read before branching. "ADDNEW" ignores it, and every other key
			// does nothing when no row is selected.
			PELMETRASideBarListViewItem	lItem = this.ctlGroupDefinitionList.PELMETRAGetFirstSelectedListViewItem<PELMETRASideBarListViewItem>();

			String	lKey = e.ClickedItem.Name;
			if ( lKey == "ADDNEW" )
			{
				OnAddNewDefinition();
				this.ctlGroupDefinitionList.ListView.Focus();
			}
			else if ( lKey == "MOVEDOWN" )
			{
				// The row moves only when the side bar reports that the group moved, which keeps
				// the list order and the side bar order the same.
				if ( ( lItem != null ) && _sideBar.PELMETRAMoveGroupDown( lItem.StateHolder.ClassName ) )
					this.ctlGroupDefinitionList.ListView.PELMETRAMoveSelectedItemDown();
			}
			else if ( lKey == "MOVEUP" )
			{
				if ( ( lItem != null ) && _sideBar.PELMETRAMoveGroupUp( lItem.StateHolder.ClassName ) )
					this.ctlGroupDefinitionList.ListView.PELMETRAMoveSelectedItemUp();
			}
			else if ( lKey == "DELETE" )
			{
				if ( lItem != null )
				{
					// The group is removed from the side bar first and then its row from the list.
					// The delete warning was turned off in the constructor, so no confirmation
					// appears.
					_sideBar.PELMETRARemoveGroup( lItem.StateHolder.ClassName );
					this.ctlGroupDefinitionList.PELMETRARemoveItem( lItem );
				}
			}
		}

		private	void
		ctlGroupDefinitionList_PELMETRAListViewMouseClick( object sender, PELMETRAListViewClickEventArgs e )
		{
			// Manual expanding only works with auto grouping off and only for clicks in the
			// "EXPANDED" column. The row's state is toggled, copied to the panel and redrawn, then
			// saved and re-applied.
			if ( ! _sideBar.UseAutoGrouping && (e.ColumnHeader.Name == "EXPANDED") )
			{
				PELMETRASideBarListViewItem	lItem = e.Item as PELMETRASideBarListViewItem;
				if ( lItem != null )
				{
					PELMETRASideBarGroupPanel	lControl = _sideBar.PELMETRAGetGroup( lItem.StateHolder.ClassName );

					if ( lControl != null )
					{
						lItem.StateHolder.ToggleSideBarGroupState();
						lControl.State = lItem.StateHolder.SideBarGroupState;
						this.ctlGroupDefinitionList.PELMETRARefreshItem( lItem, false, false );
						_sideBar.WriteSideBarGroupSettings( lControl );
						_sideBar.ReApplyGroupSettings();
					}
				}
			}
		}

		private	void
		ctlGroupDefinitionList_PELMETRAListViewItemsSelected( object sender, PELMETRAListViewSelectedItemsEventArgs e )
		{
			// With auto grouping on, selecting a row expands that group. The checkboxes are then
			// set so only the selected row shows as expanded: with three rows and the second
			// selected, rows one and three become Collapsed. With one row, only that row is
			// refreshed.
			if ( _sideBar.UseAutoGrouping )
			{
				PELMETRASideBarListViewItem	lItem = e.PELMETRAFirstSelectedItem as PELMETRASideBarListViewItem;
				if ( lItem != null )
				{
					PELMETRASideBarGroupPanel	lControl = _sideBar.PELMETRAGetGroup( lItem.StateHolder.ClassName );

					if ( lControl != null )
					{
						_sideBar.PELMETRAExpandGroup( lControl );
						_sideBar.WriteAllSideBarGroupSettings();

						if ( this.ctlGroupDefinitionList.PELMETRAItemsCount > 1 )
						{
							foreach ( PELMETRASideBarListViewItem itItem in this.ctlGroupDefinitionList.PELMETRAGetItems<PELMETRASideBarListViewItem>() )
								itItem.StateHolder.SetSideBarGroupState( itItem.StateHolder.ClassName == lItem.StateHolder.ClassName );

							this.ctlGroupDefinitionList.PELMETRARefreshList( "Expanded" );
						}
						else
						{
							lItem.StateHolder.SetSideBarGroupState( true );
							this.ctlGroupDefinitionList.PELMETRARefreshItem( lItem, true, false );
						}
					}
				}
			}
		}

		// #####################
		// aktuelle Einstellungen lesen und aktualisieren

		protected	override void
		OnPELMETRAReadData()
		{
			// Nothing is read until a side bar has been set; PELMETRASetSideBar triggers the read.
			if ( _sideBar != null )
			{
				// The two system side bar names get fixed captions, and any other side bar shows
				// its own name after the prefix.
				if ( _sideBar.Name == "SideBarSystemLeft" )
					grpSettings.Text = "System-Werkzeugleiste: LINKS";
				else if ( _sideBar.Name == "SideBarSystemRight" )
					grpSettings.Text = "System-Werkzeugleiste: RECHTS";
				else
					grpSettings.Text = "Werkzeugleiste: " + _sideBar.Name;

				chkExpanded.Checked = _sideBar.Settings.Expanded;
				chkUseAutoGrouping.Checked = _sideBar.Settings.UseAutoGrouping;

				ReadGroupsListe();
			}
		}

		private	void
		ReadGroupsListe()
		{
			// Rebuilds the list from scratch, with one row per group in side bar order. The
			// expanded state comes from the group panel and the tool-window state comes from the
			// definitions.
			this.ctlGroupDefinitionList.PELMETRAClearList();

			List<PELMETRASideBarListViewItem>	lResultList = new List<PELMETRASideBarListViewItem>();

			foreach ( PELMETRASideBarGroupPanel itGroup in _sideBar.Groups )
			{
				// The group panel's Name is used as the key into GroupDefinitions.
				// EnsureStateHolder makes sure a state entry exists before its State is read.
				PELMETRAToolWindowDefinition			lDef = _sideBar.GroupDefinitions[itGroup.Name];
				PELMETRAToolWindowStateHolder		lToolWindowState = _sideBar.GroupDefinitions.EnsureStateHolder( itGroup.Name );

				PELMETRASideBarListViewItem			lItem = new PELMETRASideBarListViewItem( lDef );
				
				lItem.StateHolder.SideBarGroupState = itGroup.State;
				lItem.StateHolder.ToolWindowState = lToolWindowState.State;

				lResultList.Add( lItem );
			}

			this.ctlGroupDefinitionList.PELMETRABulkAddItems( lResultList.ToArray() );
		}

		private	void
		OnAddNewDefinition()
		{
			PELMETRAListDataSource	lDataSource = new PELMETRAListDataSource();

			// Offers only definitions whose state is InDockingHost and that are not already a
			// group of this side bar, so the same tool cannot be added twice.
			foreach ( PELMETRAToolWindowDefinition itDef in _sideBar.GroupDefinitions.Definitions )
				if ( _sideBar.GroupDefinitions.GetState(itDef.ClassName) == PELMETRAToolWindowState.InDockingHost )
					if ( ! _sideBar.PELMETRAContainsGroup(itDef.ClassName) )
						lDataSource.AddItem( itDef.Caption, itDef.ToolTipText, itDef, itDef.ImageKeyName );

			using ( PELMETRADialogSelectFromListDataSource lDialog = new PELMETRADialogSelectFromListDataSource( "PELMETRADialogSideBarSettings" ) )
			{
				lDialog.NativeListControl.UseIconColumn = false;
				lDialog.SetupDialogMultiSelect( lDataSource, "Werkzeuge auswählen", PELMETRAImageNames.TOOLS.Tools, "Bitte wählen Sie weitere Werkzeuge aus der Liste!", "" );

				if ( lDialog.ShowDialog( this ) == DialogResult.OK )
				{
					// Each chosen item's Tag is the definition that was stored when the data
					// source was filled.
					foreach ( PELMETRAListDataItem itItem in lDialog.SelectedListItems )
					{
						PELMETRAToolWindowDefinition	lDef = itItem.Tag as PELMETRAToolWindowDefinition;
						_sideBar.PELMETRAAddGroupByDefinition( lDef, false );
					}
					// The panel-state update runs once, after all selections have been added.
					_sideBar.HandlePanelStateChanged();		// nicht nach innen ziehen
					_sideBar.WriteSideBarSettings();
					_sideBar.ReApplyGroupSettings();
					// When the dialog is cancelled, nothing in the side bar or the list changes.
					ReadGroupsListe();
				}
			}
		}

		// ################
		// UI Interaction

		private	void
		chkExpanded_Click(object sender, EventArgs e)
		{
			// The checkbox maps to Expanded or Collapsed for the whole side bar, and the choice is
			// saved at once.
			_sideBar.PELMETRAShowPanel( this.chkExpanded.Checked ? PELMETRACollapsibleState.Expanded : PELMETRACollapsibleState.Collapsed );
			_sideBar.WriteSideBarSettings();
		}

		private	void
		chkUseAutoGrouping_Click(object sender, EventArgs e)
		{
			// Switching auto grouping changes what clicks and selection do in the list, so the
			// groups are re-applied and the list is rebuilt.
			_sideBar.UseAutoGrouping = this.chkUseAutoGrouping.Checked;
			_sideBar.WriteSideBarSettings();
			_sideBar.ReApplyGroupSettings();
			ReadGroupsListe();
		}
		
		private	void
		lnkHinweis_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Does the same as the context menu's "ADDNEW" item.
			OnAddNewDefinition();
			this.ctlGroupDefinitionList.ListView.Focus();
		}

		// #####################

		#region Component Designer generated code

		protected
		override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
				components.Dispose();

			base.Dispose( disposing );
		}

		/// <summary>
		/// Lays out a padded base panel that holds a group box with the two checkboxes, the add
		/// link and the anchored group list.
		/// </summary>
		void
		InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELMETRASideBarSettingsControl));
			this.panelBase = new System.Windows.Forms.Panel();
			this.grpSettings = new System.Windows.Forms.GroupBox();
			this.lnkHinweis = new System.Windows.Forms.LinkLabel();
			this.chkExpanded = new System.Windows.Forms.CheckBox();
			this.ctlGroupDefinitionList = new CALNETEC.Windows.Forms.ListControls.PELMETRAListControl();
			this.chkUseAutoGrouping = new System.Windows.Forms.CheckBox();
			this.panelBase.SuspendLayout();
			this.grpSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBase
			// 
			this.panelBase.Controls.Add(this.grpSettings);
			this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBase.Location = new System.Drawing.Point(0, 0);
			this.panelBase.Name = "panelBase";
			this.panelBase.Padding = new System.Windows.Forms.Padding(8);
			this.panelBase.Size = new System.Drawing.Size(422, 494);
			this.panelBase.TabIndex = 1;
			// 
			// grpSettings
			// 
			this.grpSettings.Controls.Add(this.lnkHinweis);
			this.grpSettings.Controls.Add(this.chkExpanded);
			this.grpSettings.Controls.Add(this.ctlGroupDefinitionList);
			this.grpSettings.Controls.Add(this.chkUseAutoGrouping);
			this.grpSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grpSettings.Location = new System.Drawing.Point(8, 8);
			this.grpSettings.Name = "grpSettings";
			this.grpSettings.Size = new System.Drawing.Size(406, 478);
			this.grpSettings.TabIndex = 0;
			this.grpSettings.TabStop = false;
			this.grpSettings.Text = "Werkzeugleiste: ";
			// 
			// lnkHinweis
			// 
			this.lnkHinweis.AutoSize = true;
			this.lnkHinweis.BackColor = System.Drawing.Color.Transparent;
			this.lnkHinweis.ForeColor = System.Drawing.Color.Navy;
			this.lnkHinweis.ImageAlign = System.Drawing.ContentAlignment.TopRight;
			this.lnkHinweis.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkHinweis.Location = new System.Drawing.Point(217, 58);
			this.lnkHinweis.Name = "lnkHinweis";
			this.lnkHinweis.Size = new System.Drawing.Size(73, 13);
			this.lnkHinweis.TabIndex = 5;
			this.lnkHinweis.TabStop = true;
			this.lnkHinweis.Text = "Hinzufügen ...";
			this.toolTip.SetToolTipHeader(this.lnkHinweis, "Werkzeuge");
			this.toolTip.SetToolTipText(this.lnkHinweis, "\r\nFügen Sie hier weitere Werzeuge aus der Liste\r\nder aktuell verfügbaren Werkzeu" +
					"ge hinzu.");
			this.lnkHinweis.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkHinweis_LinkClicked);
			// 
			// chkExpanded
			// 
			this.chkExpanded.AutoSize = true;
			this.chkExpanded.Location = new System.Drawing.Point(13, 30);
			this.chkExpanded.Name = "chkExpanded";
			this.chkExpanded.Size = new System.Drawing.Size(76, 17);
			this.chkExpanded.TabIndex = 4;
			this.chkExpanded.Text = "Expandiert";
			this.toolTip.SetToolTipHeader(this.chkExpanded, "Werkzeugleiste expandiert");
			this.toolTip.SetToolTipText(this.chkExpanded, "\r\nSie können eine Werkzeugliste auch im aufgeklappten Zustand\r\nbetreiben. Vorsch" +
					"lag: Panels automatisch gruppieren anhaken");
			this.chkExpanded.UseVisualStyleBackColor = true;
			this.chkExpanded.Click += new System.EventHandler(this.chkExpanded_Click);
			// 
			// ctlGroupDefinitionList
			// 
			this.ctlGroupDefinitionList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom 
            | System.Windows.Forms.AnchorStyles.Left 
            | System.Windows.Forms.AnchorStyles.Right;
			this.ctlGroupDefinitionList.Location = new System.Drawing.Point(13, 83);
			this.ctlGroupDefinitionList.Name = "ctlGroupDefinitionList";
			this.ctlGroupDefinitionList.Size = new System.Drawing.Size(387, 383);
			this.ctlGroupDefinitionList.TabIndex = 3;
			// 
			// chkUseAutoGrouping
			// 
			this.chkUseAutoGrouping.AutoSize = true;
			this.chkUseAutoGrouping.Location = new System.Drawing.Point(13, 57);
			this.chkUseAutoGrouping.Name = "chkUseAutoGrouping";
			this.chkUseAutoGrouping.Size = new System.Drawing.Size(194, 17);
			this.chkUseAutoGrouping.TabIndex = 0;
			this.chkUseAutoGrouping.Text = "Werkzeuge automatisch gruppieren";
			this.toolTip.SetToolTipHeader(this.chkUseAutoGrouping, "Werkzeuge automatisch gruppieren");
			this.toolTip.SetToolTipText(this.chkUseAutoGrouping, resources.GetString("chkUseAutoGrouping.ToolTipText"));
			this.chkUseAutoGrouping.UseVisualStyleBackColor = true;
			this.chkUseAutoGrouping.Click += new System.EventHandler(this.chkUseAutoGrouping_Click);
			// 
			// PELMETRASideBarSettingsControl
			// 
			this.Controls.Add(this.panelBase);
			this.Name = "PELMETRASideBarSettingsControl";
			this.Size = new System.Drawing.Size(422, 494);
			this.panelBase.ResumeLayout(false);
			this.grpSettings.ResumeLayout(false);
			this.grpSettings.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		// ############################

		[Serializable]
		public	class
		PELMETRASideBarGroupStateHolder
		{
			private PELMETRAGroupControlDefinition	_definition;
			/// <summary>
			/// Stays Collapsed and UnKnown until ReadGroupsListe copies the real states in.
			/// </summary>
			private PELMETRACollapsibleState			_sideBarState = PELMETRACollapsibleState.Collapsed;
			private PELMETRAToolWindowState			_toolWindowState = PELMETRAToolWindowState.UnKnown;

			public
			PELMETRASideBarGroupStateHolder( PELMETRAGroupControlDefinition yDefinition )
			{
				_definition = yDefinition;
			}

			public	PELMETRAGroupControlDefinition
			Definition
			{
				get { return _definition; }
			}
			public	string
			ClassName
			{
				// This is the key used to find, move, remove and compare groups in the side bar.
				get { return _definition.ClassName; }
			}

			public	PELMETRACollapsibleState
			SideBarGroupState
			{
				get { return _sideBarState; }
				set { _sideBarState = value; }
			}

			public	PELMETRAToolWindowState
			ToolWindowState
			{
				get { return _toolWindowState; }
				set { _toolWindowState = value; }
			}

			public	PELMETRACollapsibleState
			ToggleSideBarGroupState()
			{
				// Collapsed becomes Expanded, and any other state becomes Collapsed. The new state
				// is returned.
				_sideBarState = _sideBarState == PELMETRACollapsibleState.Collapsed ? PELMETRACollapsibleState.Expanded : PELMETRACollapsibleState.Collapsed;
				return _sideBarState;
			}

			public	void
			SetSideBarGroupState( bool yExpanded )
			{
				_sideBarState = yExpanded ? PELMETRACollapsibleState.Expanded : PELMETRACollapsibleState.Collapsed;
			}
		}

		public	class
		PELMETRASideBarListViewItem : PELMETRAListViewItem
		{
			/// <summary>
			/// Used only to apply column headers. Tag stays null, so StateHolder returns null for
			/// this instance.
			/// </summary>
			internal
			PELMETRASideBarListViewItem() {}

			public
			PELMETRASideBarListViewItem( PELMETRAGroupControlDefinition yDefinition )
			{
				this.Tag = new PELMETRASideBarGroupStateHolder( yDefinition );
			}

			public	PELMETRASideBarGroupStateHolder
			StateHolder
			{
				// Returns null when Tag is not a state holder, for example on the header-only
				// instance.
				get { return this.Tag as PELMETRASideBarGroupStateHolder; }
			}

			public
			override void
			ApplyColumnHeaders( PELMETRAListControl yLCB )
			{
				// The "EXPANDED" key must match the check in the mouse-click handler. Subitems are
				// added in this column order.
				yLCB.PELMETRAAddColumnHeader( "ICON", "", 30, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0 );
				yLCB.PELMETRAAddColumnHeader( "NAME", "Werkzeuge derzeit", 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 40, 0 );
				yLCB.PELMETRAAddColumnHeader( "EXPANDED", "Expandiert", 70, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 40, 0 ).ColumnTyp = PELMETRAListViewColumnType.CheckBox;
				yLCB.PELMETRAAddColumnHeader( "DOCKED", "Unverankert", 70, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 40, 0 ).ColumnTyp = PELMETRAListViewColumnType.CheckBox;
			}

			public
			override bool
			OnRefreshEffectiveFromTag( object yTag, out bool yClearInternalSubItemsAfterwards )
			{
				// An empty image key falls back to the generic tools image.
				if ( this.StateHolder.Definition.ImageKeyName == "" )
					ImageIndex = ImageListStatifier.GetEnsuredImageIndex( PELMETRAImageNames.TOOLS.Tools );
				else
					ImageIndex = ImageListStatifier.GetEnsuredImageIndex( this.StateHolder.Definition.ImageKeyName );
				// The main text is empty because the first column shows only the icon. The
				// caption, expanded flag and docking-host flag fill the other three columns.
				Text = "";
				Add( this.StateHolder.Definition.Caption );
				AddImageCheckBox( this.StateHolder.SideBarGroupState == PELMETRACollapsibleState.Expanded );
				AddImageCheckBox( this.StateHolder.ToolWindowState == PELMETRAToolWindowState.InDockingHost );
				yClearInternalSubItemsAfterwards = true;
				return true;
			}

		}
	}
}
