/*
 * Shows the tiles of one desktop folder in a WinForms panel and lets the user arrange, select,
 * cut, paste, delete, open and drag them. A manager control, set through
 * PELMETRASetDesktopNodeManagerControl, supplies the current folder, the drag-drop handler and the
 * folder operations, and most actions return early or do less without it.
 * PELMETRARefreshFromParentManagerControl rebuilds the tiles from the folder's nodes through
 * PELMETRAAddTileItem, which wires each tile's mouse, move, drag and menu events back to this
 * panel. Tile positions are kept per node ID in _htxPositons: tile moves and the row and column
 * layouts write them, and the free layout reads them back. Layouts, snapping and group moves run
 * inside _uiEvents push/pop sections, and tile_Move checks _uiEvents.Enabled before it moves the
 * other selected tiles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ClipBoard;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.DragDrop;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
	/// <summary>
	/// Tile panel for one desktop folder. Child controls are only PELMETRADesktopTileItem instances, and
	/// several loops cast every control to that type, so adding any other control type breaks them.
	/// </summary>
	public class PELMETRADesktopTileItemLayoutPanel : PELMETRADataControl, IE2KDesktopTileItemViewer
	{
		private bool _showGrid;
		private bool _showFolders;
		/// <summary>
		/// Style that RefreshLayout and both refresh methods apply again; only ShowAndSetLayout
		/// changes it, so until then it holds the enum's zero value.
		/// </summary>
		private PELMETRATileLayoutStyle _layoutSyle;
		private PELMETRADesktopTileItemContextMenu _contextMenuStrip;
		/// <summary>
		/// Null until PELMETRASetDesktopNodeManagerControl is called; the methods that need the
		/// current folder or the drag-drop handler check it first and then return or skip that
		/// step.
		/// </summary>
		private PELMETRADesktopNodeManagerControl _managerControl;

		#region IE2KDesktopTileItemViewer Members

		private PELMETRADesktopTileItemViewerControl ParentViewer
		{
			// Null when the panel sits in any other kind of parent; the TILEVIEW and LISTVIEW menu
			// cases use it unchecked, so they need a viewer parent.
			get { return this.Parent as PELMETRADesktopTileItemViewerControl; }
		}

		public void PELMETRASetDesktopNodeManagerControl(PELMETRADesktopNodeManagerControl yMC)
		{
			_managerControl = yMC;
		}
		#endregion
		#region Properties
		#region Browsable
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public PELMETRADesktopTileItemContextMenu PELMETRAContextMenuStrip
		{
			// Stays null when the constructor ran outside CALNETECRunMode.Active.
			get { return _contextMenuStrip; }
		}
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool SnapToGrid
		{
			set
			{
				// Turning snapping on moves every tile to the grid at once; turning it off leaves
				// tiles where they are and only stops tile_MouseUp from snapping a dropped tile.
				_snapToGrid = value;
				if (_snapToGrid)
				{
					SnapItemsToGrid();
				}
			}
			get { return _snapToGrid; }
		}
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool ShowGrid
		{
			set
			{
				_showGrid = value;
				// The grid is drawn in OnPaintBackground, so the panel must repaint for the change
				// to show.
				this.Invalidate();
			}
			get { return _showGrid; }
		}
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool ShowFolders
		{
			set { _showFolders = value; }
			get { return _showFolders; }
		}
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public PELMETRATileLayoutStyle LayoutSyle
		{
			get { return _layoutSyle; }
		}
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool AutoFocusOnTileMouseDown
		{
			set { _autoFocusOnTileMouseDown = value; }
			get { return _autoFocusOnTileMouseDown; }
		}
		public Size TileItemSize
		{
			set
			{
				// Every tile is resized and the current layout applied again, so a size change
				// takes effect at once.
				_tileItemSize = value;
				PELMETRARefreshGridAndTileItems();
			}
			get { return _tileItemSize; }
		}
		public Padding TileItemGridMargin
		{
			set
			{
				_tileItemGridMargin = value;
				PELMETRARefreshGridAndTileItems();
			}
			get { return _tileItemGridMargin; }
		}
		public Point LastRightMousePosition
		{
			// Client coordinates of the mouse when the panel's own context menu last opened;
			// Point.Empty until then.
			get { return _lastRightMousePosition; }
		}

		#endregion
		#endregion
		/// <summary>
		/// Without a manager control only the base clear runs and the tiles stay. Otherwise each
		/// tile is disposed and its saved position dropped, and folder tiles are first removed from
		/// the drag-drop handler that PELMETRAAddTileItem registered them with.
		/// </summary>
		protected override void OnPELMETRAClearData()
		{
			base.OnPELMETRAClearData();
			if (_managerControl == null)
				return;
			foreach (var tileItem in this.Items)
			{
				if (tileItem.IsFolder)
				{
					_managerControl.PELMETRADragDropHandler.PELMETRARemoveControl(tileItem);
				}
				_htxPositons.Remove(tileItem.ID);
				tileItem.Dispose();
			}
			this.Controls.Clear();
		}

		/// <summary>
		/// When true, a tile dropped by a plain left-button drag is snapped in tile_MouseUp.
		/// </summary>
		private bool _snapToGrid = true;
		private bool _autoFocusOnTileMouseDown = true;
		/// <summary>
		/// Last known location per tile ID; written by tile_Move and by the row and column layouts,
		/// read back by the free layout and used by tile_Move to compute how far a tile moved.
		/// </summary>
		private HashtableEx<Guid, Point> _htxPositons = new HashtableEx<Guid, Point>();
		private Point _lastRightMousePosition = Point.Empty;
		/// <summary>
		/// Moves 16 pixels down and right for each tile added in free layout whose ID has no saved
		/// position, and is reset to the top-left margin before each rebuild.
		/// </summary>
		private Point _startPosition = Point.Empty;
		private Size _tileItemSize = new Size(250, 100);
		private Padding _tileItemGridMargin = new Padding(3, 3, 3, 3);
		/// <summary>
		/// Point.Empty means no panel press is tracked, so a press at exactly (0,0) reads the same
		/// as none.
		/// </summary>
		private Point _mouseDownAt = Point.Empty;
		/// <summary>
		/// Rubber-band rectangle in client coordinates; Rectangle.Empty while no band is drawn.
		/// </summary>
		private Rectangle _selectArea = Rectangle.Empty;
		/// <summary>
		/// Tiles that tile_Move collected for the current drag; tile_DragDrop removes them from the
		/// panel after a drop on a folder.
		/// </summary>
		private List<PELMETRADesktopTileItem> _itemsDragged = new List<PELMETRADesktopTileItem>();

		/// <summary>
		/// Outside CALNETECRunMode.Active the constructor stops here, leaving the panel with no
		/// drop support and no context menu.
		/// </summary>
		public PELMETRADesktopTileItemLayoutPanel()
		{
			if (!CALNETECRunMode.Active)
				return;
            this.AllowDrop = true;

            _contextMenuStrip = new PELMETRADesktopTileItemContextMenu(this._components);
            _contextMenuStrip.PELMETRABeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(_contextMenuStrip_PELMETRABeforePopup);
            _contextMenuStrip.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(_contextMenuStrip_PELMETRAMenuItemClicked);
            this.ContextMenuStrip = _contextMenuStrip;
		}

		/// <summary>
		/// Marshals to the UI thread first. Each tile is resized to TileItemSize and refreshed from
		/// its node, then the stored layout is applied with false because layout is already
		/// suspended here.
		/// </summary>
		public void PELMETRARefreshGridAndTileItems()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(PELMETRARefreshGridAndTileItems));
				return;
			}
			try
			{
                this.SuspendLayout();
				foreach (var tileItem in this.E2XGetControlsArray<PELMETRADesktopTileItem>())
				{
					PELMETRARefreshTileItem(tileItem);
				}
				ShowLayout(_layoutSyle, false);
				this.Focus();
			}
			finally
			{
				this.ResumeLayout();
			}
		}

		/// <summary>
		/// Rebuilds the panel from the manager's current folder: the old tiles are cleared and
		/// disposed, a new tile is created for each node, and the stored layout style is applied.
		/// Nothing happens without a manager control.
		/// </summary>
		public void PELMETRARefreshFromParentManagerControl()
		{
			if (_managerControl == null)
				return;
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(PELMETRARefreshFromParentManagerControl));
				return;
			}
			// The cascade start goes back to the top-left margin, e.g. (3,3) with the default
			// margin, before tiles are added again.
			_startPosition = new Point(this.TileItemGridMargin.Left, this.TileItemGridMargin.Top);
			try
			{
                this.SuspendLayout();
				// Clearing also empties _htxPositons for the old IDs, so free layout has no saved
				// places for the new tiles.
				this.PELMETRAClearData();
				List<PELMETRADesktopTileItem> tileItems = new List<PELMETRADesktopTileItem>();
				foreach (PELMETRADesktopNodeBase node in _managerControl.CurrentFolder.Nodes)
				{
					tileItems.Add(node.PELMETRACreateTileItem());
				}
				foreach (var tileItem in tileItems)
				{
					this.PELMETRAAddTileItem(tileItem);
				}
				ShowLayout(_layoutSyle, false);
				this.Focus();
			}
			finally
			{
				this.ResumeLayout();
			}
		}
		/// <summary>
		/// The tile's layout is suspended while both size and content change, so it lays out once.
		/// </summary>
		private void PELMETRARefreshTileItem(PELMETRADesktopTileItem yTileItem)
		{
			using (yTileItem.PELMETRASuspendResumeLayoutSection())
			{
				yTileItem.Size = this.TileItemSize;
				yTileItem.RefreshFromDesktopNode();
			}
		}
		/// <summary>
		/// Looks the tile up by node ID with a linear scan of Controls; an ID with no tile on this
		/// panel is ignored. The lambda re-enters the method with the same argument, and a true
		/// result ends this pass.
		/// </summary>
		public void PELMETRARefreshNode(PELMETRADesktopNodeBase yNode)
		{
			if (this.InvokeOnlyIfRequired(() => PELMETRARefreshNode(yNode)))
				return;
			var tileItem = this[yNode.ID];
			if (tileItem != null)
			{
				yNode.PELMETRARefreshTileItem(tileItem);
			}
		}
		/// <summary>
		/// Same pattern as PELMETRARefreshNode; only the one tile's Selected flag changes, the
		/// others keep theirs.
		/// </summary>
		public void PELMETRASelectNodeByID(Guid yNodeID, bool ySelected = true)
		{
			if (this.InvokeOnlyIfRequired(() => PELMETRASelectNodeByID(yNodeID, ySelected)))
				return;
			var tileItem = this[yNodeID];
			if (tileItem != null)
			{
				tileItem.Selected = ySelected;
			}
		}

		public void PELMETRASelectNode(PELMETRADesktopNodeBase yNode, bool ySelected = true)
		{
			PELMETRASelectNodeByID(yNode.ID, ySelected);
		}

		/// <summary>
		/// Adds one tile for a node and subscribes this panel to its events. The free-layout
		/// cascade step happens before the ShowFolders check, so skipped folders still move
		/// _startPosition.
		/// </summary>
		public void PELMETRAAddTileItem(PELMETRADesktopTileItem yTileItem)
		{
			if (_layoutSyle == PELMETRATileLayoutStyle.None && !_htxPositons.ContainsKey(yTileItem.ID))
			{
				_startPosition += new Size(16, 16);
			}
			// Hidden folders are neither added nor registered as drop targets.
			if (!this.ShowFolders && yTileItem.IsFolder)
				return;
            using (yTileItem.PELMETRASuspendResumeLayoutSection())
            {
                yTileItem.Size = this.TileItemSize;
                // Add puts the tile at the end of Controls and SetChildIndex moves it to the
                // front, so Controls runs newest first; Items and SelectedItems reverse this to
                // give the order of adding.
                this.Controls.Add(yTileItem);
                this.Controls.SetChildIndex(yTileItem, 0);
                // Tooltip header is the tile's caption, body its text.
                this.toolTip.SetToolTipHeaderAndText(yTileItem, yTileItem.Caption, yTileItem.Text);
                yTileItem.MouseClick += new MouseEventHandler(tile_MouseClick);
                yTileItem.MouseDoubleClick += new MouseEventHandler(tile_MouseDoubleClick);

                yTileItem.MouseDown += new MouseEventHandler(tile_MouseDown);
                yTileItem.MouseUp += new MouseEventHandler(tile_MouseUp);

                yTileItem.PELMETRAContextMenuBeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(tile_PELMETRATileMenuBeforePopup);
                yTileItem.PELMETRAContextMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(tile_PELMETRATileMenuItemClicked);

                // Move fires for user drags and for layout moves alike; tile_Move tells them apart
                // by the left mouse button and the _uiEvents state.
                yTileItem.Move += this.tile_Move;


                yTileItem.DragDrop += this.tile_DragDrop;
                yTileItem.DragOver += this.tile_DragOver;
                yTileItem.DragLeave += this.tile_DragLeave;
                // Only folders register as drop targets with the manager's drag-drop handler.
                // OnPELMETRAClearData unregisters exactly these.
                if (_managerControl != null && yTileItem.IsFolder)
                {
                    _managerControl.PELMETRADragDropHandler.PELMETRAAddControl(yTileItem, new PELMETRADragDropConfig(true, true));
                }
            }
		}

		/// <summary>
		/// Drops onto a non-folder tile are ignored. Each dragged tile's Tag is taken as its node,
		/// and the whole set moves into the folder in one call.
		/// </summary>
		private void OnItemDragDrop(PELMETRATileItemDragEventArgs e)
		{
			if (e.ItemOver.Node.IsFolder)
			{
				var overFolder = e.ItemOver.Node.AsFolder;
				var nodesDragged = new List<PELMETRADesktopNodeBase>();
				foreach (var yItem in e.ItemsDragged)
				{
					nodesDragged.Add(yItem.Tag as PELMETRADesktopNodeBase);
				}
				overFolder.PELMETRAMoveNodesIntoFolder(nodesDragged.ToArray());
			}
		}

		/// <summary>
		/// For a folder target the effect becomes whatever of Copy and Move the source allows;
		/// tile_DragOver may overwrite this afterwards unless the args are cancelled.
		/// </summary>
		private void OnItemDragOver(PELMETRATileItemDragEventArgs e)
		{
			if (e.ItemOver.Node.IsFolder)
			{
				e.DragEventArgs.Effect = e.DragEventArgs.AllowedEffect &
				                                (DragDropEffects.Copy | DragDropEffects.Move);
			}
		}

		private void OnItemMouseClick(PELMETRATileItemEventArgs e)
		{
		}

		/// <summary>
		/// A folder opens by becoming the manager's current folder; any other node runs the tile's
		/// own OPEN menu item.
		/// </summary>
		private void OnItemMouseDoubleClick(PELMETRATileItemEventArgs e)
		{
			if (_managerControl == null)
				return;

			if (e.Item.Node.IsFolder)
			{
				_managerControl.PELMETRASetCurrentFolder(e.Item.Node.AsFolder);
			}
			else
				e.Item.PELMETRAPerformMenuItemClick("OPEN");
		}

		private void _contextMenuStrip_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
		{
			// Saved before the menu shows, so a later action can use where the right click
			// happened in panel coordinates.
			_lastRightMousePosition = this.PointToClient(MousePosition);
			var canPaste = false;
			if (_managerControl != null)
			{
				canPaste = _managerControl.PELMETRADragDropHandler.PELMETRACanClipboardPaste(this);
			}
			// Paste is offered when either the drag-drop handler accepts the clipboard or a cut
			// node array is waiting in the PELMETRA clipboard.
			_contextMenuStrip.biPaste.Enabled = canPaste || PELMETRAClipBoard.ContainsData(typeof (PELMETRADesktopNodeBase[]).ToString());
			// The align items only act on the free layout, so they are greyed out in every other
			// style.
			_contextMenuStrip.biAlignLeftToRight.Enabled = LayoutSyle == PELMETRATileLayoutStyle.None;
			_contextMenuStrip.biAlignTopDown.Enabled = LayoutSyle == PELMETRATileLayoutStyle.None;
		    _contextMenuStrip.biSnapToGrid.Checked = SnapToGrid;
		    _contextMenuStrip.biShowGrid.Checked = ShowGrid;
		    // The panel always reports tile view as current; switching to list view goes through
		    // the parent viewer.
		    _contextMenuStrip.biTileView.Checked = true;
		    _contextMenuStrip.biListView.Checked = false;
		}

	    /// <summary>
	    /// Handles the panel's background menu by item name; unknown names fall through and do
	    /// nothing.
	    /// </summary>
	    private void _contextMenuStrip_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
	    {
	        switch (e.ClickedItem.Name)
	        {
	            case "TILEVIEW":
	                // Each view switch tells the parent viewer to change style and then to rebuild
	                // from the manager.
	                this.ParentViewer.SetViewerStyle(PELMETRADesktopTileItemViewerStyle.TiledView);
	                this.ParentViewer.PELMETRARefreshFromParentManagerControl();
	                break;
	            case "LISTVIEW":
	                this.ParentViewer.SetViewerStyle(PELMETRADesktopTileItemViewerStyle.ListView);
	                this.ParentViewer.PELMETRARefreshFromParentManagerControl();
	                break;
	            case "SNAP_TO_GRID":
	                SnapToGrid = !SnapToGrid;
	                break;
	            case "SHOW_GRID":
	                ShowGrid = !ShowGrid;
	                break;
	            case "ALIGN_TOP_DOWN":
	                // ShowLayout without ShowAndSetLayout arranges once and leaves _layoutSyle
	                // unchanged, so a later refresh goes back to the stored style.
	                ShowLayout(PELMETRATileLayoutStyle.TopDown);
	                break;
	            case "ALIGN_LEFT_TO_RIGHT":
	                ShowLayout(PELMETRATileLayoutStyle.LeftToRight);
	                break;
	            case "NEW_FOLDER":
	                if (_managerControl != null)
	                    _managerControl.PELMETRACreateNewFolder(_managerControl.CurrentFolder);
	                break;
	            // A cut node array in the PELMETRA clipboard wins over external clipboard data.
	            // The nodes move into the current folder and the clipboard is cleared even when
	            // the array is empty, so a cut can be pasted only once.
	            case "PASTE":
	                if (_managerControl != null)
	                {
	                    if (PELMETRAClipBoard.ContainsData(typeof (PELMETRADesktopNodeBase[]).ToString()))
	                    {
	                        var nodes = PELMETRAClipBoard.GetData(typeof (PELMETRADesktopNodeBase[]).ToString()) as PELMETRADesktopNodeBase[];
	                        if (nodes.Length > 0)
	                        {
	                            _managerControl.CurrentFolder.PELMETRAMoveNodesIntoFolder(nodes);
	                            _managerControl.PELMETRARefreshCurrentFolder();
	                        }
	                        PELMETRAClipBoard.Clear();
	                    }
	                    else if (_managerControl.PELMETRADragDropHandler.PELMETRACanClipboardPaste(this))
	                    {
	                        _managerControl.PELMETRADragDropHandler.PELMETRADoClipboardPaste(this);
	                    }
	                }
	                break;
	        }
	    }

		/// <summary>
		/// Without a manager the tile menu is left as built. Folder tiles get Paste by the same
		/// rule as the panel menu and Open enabled; Paste is always off for other tiles.
		/// </summary>
		private void tile_PELMETRATileMenuBeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
		{
			if (this._managerControl == null)
				return;
			var tileItem = sender as PELMETRADesktopTileItem;
			if (tileItem.Tag is PELMETRADesktopFolderNode)
			{
				var canPaste = this._managerControl.PELMETRADragDropHandler.PELMETRACanClipboardPaste(tileItem);
				e.ContextMenu["PASTE"].Enabled = canPaste || PELMETRAClipBoard.ContainsData(typeof(PELMETRADesktopNodeBase[]).ToString());
				e.ContextMenu["OPEN"].Enabled = true;
			}
			else e.ContextMenu["PASTE"].Enabled = false;
		}

		/// <summary>
		/// Handles a tile's context menu; sender is the tile the menu was opened on.
		/// </summary>
		private void tile_PELMETRATileMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
		{
			var tileItem = sender as PELMETRADesktopTileItem;
			switch (e.ClickedItem.Name)
			{
				case "SNAP_TO_GRID":
					// With a selection all selected tiles snap; otherwise only the tile under the
					// menu.
					if (SelectedItemsCount > 0)
						SnapSelectedItemsToGrid();
					else
						this.SnapItemsToGrid(new[] {sender as PELMETRADesktopTileItem});
					break;
				case "ALIGN_TOP_DOWN":
					ShowLayout(PELMETRATileLayoutStyle.TopDown);
					break;
				case "ALIGN_LEFT_TO_RIGHT":
					ShowLayout(PELMETRATileLayoutStyle.LeftToRight);
					break;
				case "NAME_PROPERTIES":
					if (_managerControl != null)
					{
						// After a successful edit only folder tiles refresh their display here.
						if (_managerControl.PELMETRAEditFolder(tileItem.Node) == DialogResult.OK)
						{
							if (tileItem.IsFolder)
								tileItem.RefreshFromDesktopNode();
						}
					}
					break;
				// Cut works as a move: the selected nodes, or just this tile's node when none is
				// selected, go into the PELMETRA clipboard and are removed from the current folder
				// at once, and the panel rebuilds. A later PASTE on the panel or on a folder tile
				// puts them back.
				case "CUT":
					if (_managerControl != null)
					{
						var cutNodes = new List<PELMETRADesktopNodeBase>(this.SelectedNodes);
						if (cutNodes.Count == 0)
							cutNodes.Add(tileItem.Node);
						PELMETRAClipBoard.SetData(typeof (PELMETRADesktopNodeBase[]).ToString(), cutNodes.ToArray());
						_managerControl.CurrentFolder.PELMETRARemoveNodes(cutNodes.ToArray());
						_managerControl.PELMETRARefreshCurrentFolder();
					}
					break;
				case "PASTE":
					if (_managerControl != null)
					{
						// Pasting onto a tile only works for folder tiles; the nodes go into that
						// folder, not the current one, and the panel is not rebuilt here.
						if (tileItem.Node is PELMETRADesktopFolderNode)
						{
							if (PELMETRAClipBoard.ContainsData(typeof(PELMETRADesktopNodeBase[]).ToString()))
							{
                                var nodes = PELMETRAClipBoard.GetData(typeof(PELMETRADesktopNodeBase[]).ToString()) as PELMETRADesktopNodeBase[];
                                if (nodes.Length > 0)
                                {
                                    tileItem.Node.AsFolder.PELMETRAMoveNodesIntoFolder(nodes);
                                }
                                PELMETRAClipBoard.Clear();
                            }
							else if (_managerControl.PELMETRADragDropHandler.PELMETRACanClipboardPaste(tileItem))
							{
								_managerControl.PELMETRADragDropHandler.PELMETRADoClipboardPaste(tileItem);
							}
						}
					}
					break;
				case "OPEN":
					if (_managerControl != null && tileItem.Node is PELMETRADesktopFolderNode)
					{
						this._managerControl.PELMETRASetCurrentFolder(tileItem.Node.AsFolder);
					}
					break;
				case "DELETE":
					if (_managerControl != null)
					{
						// Deleting only runs while the panel or one of its tiles holds focus.
						if (this.ContainsFocus)
						{
							PELMETRARemoveSelectedNodes(tileItem);
						}
					}
					break;
			}
		}
		/// <summary>
		/// Deletes only the selection; with nothing selected nothing happens.
		/// </summary>
		public void PELMETRARemoveSelectedNodes()
		{
			PELMETRARemoveSelectedNodes(null);
		}
		/// <summary>
		/// Asks for confirmation and then removes the nodes from the current folder and rebuilds.
		/// The selection wins; the tile under the pointer is used only when nothing is selected.
		/// </summary>
		public void PELMETRARemoveSelectedNodes(PELMETRADesktopTileItem yOverItem)
		{
			if (_managerControl == null)
				return;
			var selNodes = new List<PELMETRADesktopNodeBase>(this.SelectedNodes);
			if (selNodes.Count == 0 && yOverItem != null)
			{
				selNodes.Add(yOverItem.Node);
			}
			if (selNodes.Count > 0)
			{
				var message = "";
				// More than one node gets a message with the count and the folder's caption; a
				// single node gets one with its own caption.
				if (selNodes.Count > 1)
				{
					message = string.Format("Wollen sie die {0} ausgewählten Verknüpfungen" +
					                        "\r\nwirklich aus dem Ordner: '{1}' entfernen?" +
					                        "\r\n\r\nAchtung - diese Aktion kann nicht rückgängig gemacht werden!",
											selNodes.Count, _managerControl.CurrentFolder.Caption);
				}
				else
				{
					message = string.Format("Wollen sie den ausgewählte Verknüpfung zu: '{0}'" +
					                        "\r\nwirklich vom Arbeitsplatz löschen?" +
					                        "\r\n\r\nAchtung - diese Aktion kann nicht rückgängig gemacht werden!",
					                        selNodes[0].Caption, _managerControl.CurrentFolder.Caption);
				}
				// Only an explicit Yes removes the nodes; any other answer leaves the folder
				// unchanged.
				if (PELMETRADialogQuestion.ShowAndLog(this, "Arbeitsplatz-Verknüpfung entfernen", message, false, PELMETRADialogIcon.Warning) ==
				    DialogResult.Yes)
				{
					_managerControl.CurrentFolder.PELMETRARemoveNodes(selNodes.ToArray());
					_managerControl.PELMETRARefreshCurrentFolder();
				}
			}
		}
		public bool PELMETRACanClipboardPaste()
		{
			if (_managerControl == null)
				return false;
			return _managerControl.PELMETRADragDropHandler.PELMETRACanClipboardPaste(this);
		}
		/// <summary>
		/// Checks the handler again before pasting, so calling this with nothing to paste does
		/// nothing.
		/// </summary>
		public void PELMETRADoClipboardPaste()
		{
			if (_managerControl == null)
				return;
			if (!_managerControl.PELMETRADragDropHandler.PELMETRACanClipboardPaste(this))
				return;
			_managerControl.PELMETRADragDropHandler.PELMETRADoClipboardPaste(this);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			// Clicking the background gives the panel focus, which the DELETE action needs.
			this.Focus();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Anchor of a possible rubber-band selection; the band starts with zero size at the
			// press point.
			_mouseDownAt = new Point(e.X, e.Y);
			_selectArea = new Rectangle(e.X, e.Y, 0, 0);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// The selection is cleared after a plain click (release where it was pressed), when no
			// press was tracked, or after a group move of selected tiles.
			if (_mouseDownAt == new Point(e.X, e.Y) || _mouseDownAt == Point.Empty || _multipleMove)
			{
				SingleSelect(null);
			}
			_multipleMove = false;
			_selectArea = Rectangle.Empty;
			this.Invalidate();
		}

		private void tile_MouseDown(object sender, MouseEventArgs e)
		{
			// Gives the panel focus when a tile is pressed and neither it nor the panel already
			// has focus.
			if (this.AutoFocusOnTileMouseDown && !(sender as PELMETRADesktopTileItem).Focused && !this.Focused)
			{
				this.Focus();
			}
		}

		/// <summary>
		/// A tile release after a group move only ends that move; a single-tile drag snaps that
		/// tile when SnapToGrid is on.
		/// </summary>
		private void tile_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (_multipleMove)
				{
					_multipleMove = false;
					_selectArea = Rectangle.Empty;
					this.Invalidate();
				}
				else if (this.SnapToGrid)
				{
					var snapItem = sender as PELMETRADesktopTileItem;
					this.SnapItemsToGrid(new[] {snapItem});
				}
			}
			// Clearing the anchor stops OnMouseMove from growing a band with a press that belonged
			// to a tile.
			_mouseDownAt = Point.Empty;
		}

		/// <summary>
		/// Grows the rubber band from the anchor while the left button is down. E.g. press at
		/// (100,100) and move to (60,130): X is left of the anchor, so Width = Right 100 − 60 = 40
		/// and X = 60; Y is below, so Height = 30.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_mouseDownAt != Point.Empty && e.Button == MouseButtons.Left)
			{
				if (e.X > _mouseDownAt.X)
				{
					_selectArea.Width = (e.X - _selectArea.X);
				}
				else if (e.X < _mouseDownAt.X)
				{
					_selectArea.Width = (_selectArea.Right - e.X);
					_selectArea.X = e.X;
				}
				if (e.Y > _mouseDownAt.Y)
				{
					_selectArea.Height = (e.Y - _selectArea.Y);
				}
				else if (e.Y < _mouseDownAt.Y)
				{
					_selectArea.Height = (_selectArea.Bottom - e.Y);
					_selectArea.Y = e.Y;
				}
				foreach (PELMETRADesktopTileItem item in this.Controls)
				{
					// Selection only grows while dragging: tiles the band touched once stay
					// selected even if the band shrinks away from them.
					item.Selected |= _selectArea.IntersectsWith(item.Bounds);
				}
				this.Invalidate();
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			// The grid is hidden while any mouse button is held, so it never shows during drags.
			if (this.ShowGrid && MouseButtons == MouseButtons.None)
			{
				DrawGrid(e);
			}
			if (_selectArea != Rectangle.Empty)
			{
				PELMETRAGraphics.DrawRectangle(e.Graphics, Color.PeachPuff, _selectArea);
			}
		}

		/// <summary>
		/// Grid cells are the tile size plus the margins less one pixel each way: 250×100 with
		/// margin 3 gives cells of 255×105, the same step SnapItemsToGrid uses, starting at the
		/// panel's top and left padding.
		/// </summary>
		private void DrawGrid(PaintEventArgs e)
		{
			var gridSize = this.TileItemSize +
			                      new Size(this.TileItemGridMargin.Horizontal - 1, this.TileItemGridMargin.Vertical - 1);
			var yPos = this.Padding.Top;
			do
			{
				e.Graphics.DrawLine(Pens.Gainsboro, 0, yPos, this.Right, yPos);
				yPos += gridSize.Height;
			} while (yPos < this.Right);
				var xPos = this.Padding.Left;
			do
			{
				e.Graphics.DrawLine(Pens.Gainsboro, xPos, 0, xPos, this.Height);
				xPos += gridSize.Width;
			} while (xPos < this.Right);
		}

		/// <summary>
		/// Drops the highlight set on the tile while something hovered over it.
		/// </summary>
		private void tile_DragLeave(object sender, EventArgs e)
		{
			(sender as PELMETRADesktopTileItem).Selected = false;
		}

		/// <summary>
		/// Tile arrays mark a drag started from this panel; anything else is external data.
		/// </summary>
		private void tile_DragOver(object sender, DragEventArgs e)
		{
			var itemOver = sender as PELMETRADesktopTileItem;
			if (e.Data.PELMETRAGetDataPresent(typeof (PELMETRADesktopTileItem[])))
			{
				var lItemsDragged = new List<PELMETRADesktopTileItem>(e.Data.GetData(typeof (PELMETRADesktopTileItem[])) as PELMETRADesktopTileItem[]);
			    // A tile cannot take a drop of a set it belongs to.
			    if (lItemsDragged.Contains(itemOver))
			    {
			        e.Effect = DragDropEffects.None;
			        return;
			    }
				itemOver.Selected = true;

				HideItems(lItemsDragged.ToArray());
			    var dragArgs = new PELMETRATileItemDragEventArgs(itemOver, lItemsDragged.ToArray(), e);
				OnItemDragOver(dragArgs);
				// Tile drags may only move, and only onto a folder; external data may only copy.
				if (!dragArgs.Cancel)
					e.Effect = itemOver.IsFolder ? e.AllowedEffect & DragDropEffects.Move : DragDropEffects.None;
			}
			else
			{
				// External data highlights any tile and may only be copied onto it.
				itemOver.Selected = true;
                var dragArgs = new PELMETRATileItemDragEventArgs(itemOver, new PELMETRADesktopTileItem[] {}, e);
				OnItemDragOver(dragArgs);
				if (!dragArgs.Cancel)
					e.Effect = e.AllowedEffect & DragDropEffects.Copy;
			}
		}

		/// <summary>
		/// Only drags of tile arrays are handled. After a drop onto a folder that is not cancelled,
		/// the tiles in _itemsDragged (this panel's drag set, not the dropped data) are taken off
		/// the panel, and the target loses its highlight.
		/// </summary>
		private void tile_DragDrop(object sender, DragEventArgs e)
		{
			var itemOver = sender as PELMETRADesktopTileItem;
			itemOver.Selected = true;
			if (e.Data.PELMETRAGetDataPresent(typeof (PELMETRADesktopTileItem[])))
			{
				var lItemsDragged = new List<PELMETRADesktopTileItem>(e.Data.GetData(typeof (PELMETRADesktopTileItem[])) as PELMETRADesktopTileItem[]);
			    var dragArgs = new PELMETRATileItemDragEventArgs(itemOver, lItemsDragged.ToArray(), e);
				OnItemDragDrop(dragArgs);
				if (!dragArgs.Cancel && itemOver.IsFolder)
				{
					RemoveItems(_itemsDragged.ToArray());
					_itemsDragged.Clear();
				}
				itemOver.Selected = false;
			}
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
		}

		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);
			this.ShowItems(_itemsDragged.ToArray());
		}

		/// <summary>
		/// A single tile dragged over the background gets no drop effect and is shown again; errors
		/// here are logged, not thrown.
		/// </summary>
		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			if (e.Data == null) return;
			try
			{
				if (e.Data.PELMETRAGetDataPresent(typeof (PELMETRADesktopTileItem)))
				{
					var item = e.Data.GetData(typeof (PELMETRADesktopTileItem)) as PELMETRADesktopTileItem;
					e.Effect = DragDropEffects.None;
					item.Show();
				}
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine(new Common.Exceptions.ExceptionInfo(ex));
			}
		}
		/// <summary>
		/// Every end of a drag is logged; a cancelled drag shows the dragged tiles again.
		/// </summary>
		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
		{
			base.OnQueryContinueDrag(e);
			if (e.Action != DragAction.Continue)
				DebugLog.WriteLine("OnQueryContinueDrag {0} {1}", e.Action, MousePosition);
			if (e.Action == DragAction.Cancel)
			{
				ShowItems(_itemsDragged.ToArray());
			}
		}
		#region Properties
		private PELMETRADesktopTileItem this[Guid yID]
		{
			get { return GetItem(yID); }
		}

		/// <summary>
		/// Linear scan by ID; returns null when no tile matches.
		/// </summary>
		private PELMETRADesktopTileItem GetItem(Guid yID)
		{
			foreach (PELMETRADesktopTileItem tileItem in this.Controls)
			{
				if (tileItem.ID == yID)
					return tileItem;
			}
			return null;
		}

		/// <summary>
		/// Removes the first tile with this ID without disposing it and keeps its saved position.
		/// </summary>
		public void RemoveItem(Guid yID)
		{
			foreach (PELMETRADesktopTileItem item in this.Controls)
			{
				if (item.ID == yID)
				{
					this.Controls.Remove(item);
					return;
				}
			}
		}

		public void RemoveItem(PELMETRADesktopTileItem yItem)
		{
			this.Controls.Remove(yItem);
		}

		/// <summary>
		/// Unlike the single-item overloads, this also forgets each tile's saved position.
		/// </summary>
		public void RemoveItems(IEnumerable<PELMETRADesktopTileItem> yItems)
		{
			foreach (var item in yItems)
			{
				this.Controls.Remove(item);
				_htxPositons.Remove(item.ID);
			}
		}

		public void ShowItems(IEnumerable<PELMETRADesktopTileItem> yItems)
		{
		}
		public void HideItems(IEnumerable<PELMETRADesktopTileItem> yItems)
		{
		}

		/// <summary>
		/// True when the point lies inside an unselected tile. Selected tiles are skipped because
		/// they are the ones being rearranged.
		/// </summary>
		private bool IsGridPositionUsed(Point yPosition)
		{
			foreach (var item in this.Items)
			{
				if (item.Selected) continue;
				if (item.Bounds.Contains(yPosition))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns a fresh array in the order tiles were added; changing it does not affect the
		/// panel.
		/// </summary>
		public IEnumerable<PELMETRADesktopTileItem> Items
		{
			get
			{
				var items = new List<PELMETRADesktopTileItem>();
				foreach (PELMETRADesktopTileItem tileItem in this.Controls)
				{
					items.Add(tileItem);
				}
				items.Reverse();
				return items.ToArray();
			}
		}

		/// <summary>
		/// Sorted by Y, then X: row by row, left to right, the order the left-to-right layout
		/// walks.
		/// </summary>
		public IEnumerable<PELMETRADesktopTileItem> ItemsByPositionX
		{
			get
			{
				var items = new List<PELMETRADesktopTileItem>();
				foreach (PELMETRADesktopTileItem tileItem in this.Controls)
				{
					items.Add(tileItem);
				}
				items.Sort(CompareItemsByPositionX);
				return items.ToArray();
			}
		}

		/// <summary>
		/// Sorted by X, then Y: column by column, top to bottom, the order the top-down layout and
		/// MultiSelect walk.
		/// </summary>
		public IEnumerable<PELMETRADesktopTileItem> ItemsByPositionY
		{
			get
			{
				var items = new List<PELMETRADesktopTileItem>();
				foreach (PELMETRADesktopTileItem tileItem in this.Controls)
				{
					items.Add(tileItem);
				}
				items.Sort(CompareItemsByPositionY);
				return items.ToArray();
			}
		}

		private static int CompareItemsByPositionX(PELMETRADesktopTileItem x, PELMETRADesktopTileItem y)
		{
			var compareResult = 0;
			compareResult = x.Location.Y.CompareTo(y.Location.Y);
			if (compareResult == 0)
			{
				compareResult = x.Location.X.CompareTo(y.Location.X);
			}
			return compareResult;
		}

		private static int CompareItemsByPositionY(PELMETRADesktopTileItem x, PELMETRADesktopTileItem y)
		{
			var compareResult = 0;
			compareResult = x.Location.X.CompareTo(y.Location.X);
			if (compareResult == 0)
			{
				compareResult = x.Location.Y.CompareTo(y.Location.Y);
			}
			return compareResult;
		}

		private IEnumerable<PELMETRADesktopTileItem> SelectedItemsByPositionX
		{
			get
			{
				var items = new List<PELMETRADesktopTileItem>();
				foreach (PELMETRADesktopTileItem tileItem in this.Controls)
				{
					if (tileItem.Selected)
						items.Add(tileItem);
				}
				items.Sort(CompareItemsByPositionX);
				return items.ToArray();
			}
		}

		private IEnumerable<PELMETRADesktopTileItem> SelectedItemsByPositionY
		{
			get
			{
				var items = new List<PELMETRADesktopTileItem>();
				foreach (PELMETRADesktopTileItem tileItem in this.Controls)
				{
					if (tileItem.Selected)
						items.Add(tileItem);
				}
				items.Sort(CompareItemsByPositionY);
				return items.ToArray();
			}
		}

		/// <summary>
		/// Only tiles whose Tag is a desktop node count, so the result can be shorter than
		/// SelectedItems.
		/// </summary>
		public PELMETRADesktopNodeBase[] SelectedNodes
		{
			get
			{
				var selectedNodes = new List<PELMETRADesktopNodeBase>();
				foreach (var selectedItem in this.SelectedItems)
				{
				    if (selectedItem.Tag is PELMETRADesktopNodeBase)
				        selectedNodes.Add(selectedItem.Tag as PELMETRADesktopNodeBase);
				}
			    return selectedNodes.ToArray();
			}
		}

		public PELMETRADesktopTileItem[] SelectedItems
		{
			get
			{
				var items = new List<PELMETRADesktopTileItem>();
				foreach (PELMETRADesktopTileItem tileItem in this.Controls)
				{
					if (tileItem.Selected)
						items.Add(tileItem);
				}
				items.Reverse();
				return items.ToArray();
			}
		}

		public int SelectedItemsCount
		{
			get
			{
				var count = 0;
				foreach (PELMETRADesktopTileItem tileItem in this.Controls)
				{
					if (tileItem.Selected)
						count += 1;
				}
				return count;
			}
		}
		#endregion

		public void SelectAllItems()
		{
			foreach (PELMETRADesktopTileItem tileItem in this.Controls)
			{
				tileItem.Selected = true;
			}
		}

		/// <summary>
		/// Null clears every selection; otherwise only the tile with the same ID stays selected.
		/// </summary>
		private void SingleSelect(PELMETRADesktopTileItem yItem)
		{
			foreach (PELMETRADesktopTileItem tileItem in this.Controls)
			{
                if (yItem == null)
                {
                    tileItem.Selected = false;
                }
                else
                {
                    tileItem.Selected = (tileItem.ID == yItem.ID);
                }
			}
		}

		/// <summary>
		/// Shift-click range select in column order: the first selected tile in ItemsByPositionY
		/// starts the range and the clicked tile ends it. E.g. with A, B, C, D in that order and B
		/// selected, clicking D selects B, C and D. The clicked tile is selected first, so when no
		/// other selected tile comes before it the range is just that tile.
		/// </summary>
		private void MultiSelect(PELMETRADesktopTileItem yItem)
		{
			var foundSelected = false;
			yItem.Selected = true;
			foreach (
				PELMETRADesktopTileItem tileItem in ItemsByPositionY)
			{
				DebugLog.WriteLine(tileItem.Caption);
				if (tileItem.Selected)
				{
					foundSelected = true;
				}
				if (foundSelected)
				{
					if (tileItem.ID != yItem.ID)
					{
						tileItem.Selected = true;
						continue;
					}
					break;
				}
			}
		}

		/// <summary>
		/// Clicks are ignored right after a group move. Ctrl toggles the clicked tile, Shift
		/// extends a range, and a plain click leaves the selection as it is.
		/// </summary>
		private void tile_MouseClick(object sender, MouseEventArgs e)
		{
			if (_multipleMove == false)
			{
				PELMETRADesktopTileItem clickItem = sender as PELMETRADesktopTileItem;
				if (clickItem != null)
				{
					if (Control.ModifierKeys == Keys.Control)
					{
						clickItem.Selected = !clickItem.Selected;
					}
					else if (Control.ModifierKeys == Keys.Shift)
					{
						MultiSelect(clickItem);
					}
					this.OnItemMouseClick(new PELMETRATileItemEventArgs(sender as PELMETRADesktopTileItem));
				}
			}
		}

		private void tile_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			this.OnItemMouseDoubleClick(new PELMETRATileItemEventArgs(sender as PELMETRADesktopTileItem));
		}

		/// <summary>
		/// Nodes of the tiles collected for the current drag; empty when no drag was started.
		/// </summary>
		public PELMETRADesktopNodeBase[] GetNodesToDrag()
		{
			return GetNodes(_itemsDragged);
		}
		public PELMETRADesktopNodeBase[] GetNodes(IEnumerable<PELMETRADesktopTileItem> yItems)
		{
			var nodesDragged = new List<PELMETRADesktopNodeBase>();
			foreach (var yItem in yItems)
			{
				nodesDragged.Add(yItem.Node);
			}
			return nodesDragged.ToArray();
		}

		/// <summary>
		/// Set while a tile drag moves other selected tiles with it; it makes the next release end
		/// the group move instead of snapping or single-selecting.
		/// </summary>
		bool _multipleMove = false;
		/// <summary>
		/// With the left button down and the pointer outside the panel or Shift held, a tile move
		/// starts a drag: the selection, or else the moved tile when it is under the pointer,
		/// becomes the drag set and the manager's handler starts dragging. Otherwise the move is
		/// tracked: the shift from the saved position is stored and, while _uiEvents is enabled,
		/// applied to every other selected tile.
		/// </summary>
		private void tile_Move(object sender, EventArgs e)
		{
			var tileItem = sender as PELMETRADesktopTileItem;
			Point mousePos = this.PointToClient(MousePosition);
			if (MouseButtons == MouseButtons.Left)
			{
				if (!this.ClientRectangle.Contains(mousePos) || Control.ModifierKeys == Keys.Shift)
				{
					_itemsDragged.Clear();
					if (SelectedItemsCount > 0)
					{
						_itemsDragged.AddRange(this.SelectedItems);
					}
					else if (tileItem.Bounds.Contains(mousePos))
					{
						_itemsDragged.Add(tileItem);
					}
					if (_itemsDragged.Count > 0)
					{
						if (Control.ModifierKeys == Keys.Shift)
							HideItems(_itemsDragged);
						else ShowItems(_itemsDragged);
						if (_managerControl != null)
							_managerControl.PELMETRADragDropHandler.PELMETRAStartDragging(this);
					}

					return;
				}
			}
			_itemsDragged.Clear();
			if (tileItem.ID != Guid.Empty)
			{
				Size diffPos = Size.Empty;
			    var pos = tileItem.GetLocation(this);
				// E.g. saved (100,100) and now (120,90) gives diffPos (−20,10), and the other
				// selected tiles move by Location − diffPos, i.e. 20 right and 10 up. A tile with
				// no saved position moves nothing else.
				if (_htxPositons.ContainsKey(tileItem.ID))
					diffPos = new Size((_htxPositons[tileItem.ID]).X - pos.X, (_htxPositons[tileItem.ID]).Y - pos.Y);
				_htxPositons[tileItem.ID] = pos;
				if (this._uiEvents.Enabled)
				{
					// The section is entered before the other tiles move, the same section
					// ShowLayout and SnapItemsToGrid enter around their own moves.
					using (this._uiEvents.PushPopSection())
					{
						if (diffPos != Size.Empty)
						{
							E2KGUIManager.DebugLog.AddIfActive("PELMETRADesktop", "tile_move: {0} {1} {2} {3}", tileItem.Caption, pos, diffPos,
							                                   this.AutoScrollPosition);
							foreach (var item in this.SelectedItems)
							{
								if (item.ID == tileItem.ID)
									continue;
								item.Location = item.Location - diffPos;
							    this._multipleMove = true;
							}
						}
					}
				}
			}
		}

		public void RefreshLayout()
		{
			ShowLayout(this._layoutSyle);
		}
		/// <summary>
		/// Applies a layout and stores it as the one refreshes use again.
		/// </summary>
		public void ShowAndSetLayout(PELMETRATileLayoutStyle yLayoutStyle)
		{
			ShowLayout(yLayoutStyle, true);
			_layoutSyle = yLayoutStyle;
		}

		public void ShowLayout(PELMETRATileLayoutStyle yLayoutStyle)
		{
			ShowLayout(yLayoutStyle, true);
		}
		/// <summary>
		/// Scrolling is switched off and reset to the origin so locations are set in unscrolled
		/// coordinates; AutoScroll is turned back on in finally even if arranging throws.
		/// ySuspendLayout is false when the caller has already suspended layout.
		/// </summary>
		public void ShowLayout(PELMETRATileLayoutStyle yLayoutStyle, bool ySuspendLayout)
		{
			using (_uiEvents.PushPopSection())
			{
				try
				{
					this.AutoScroll = false;
					this.AutoScrollPosition = new Point(0, 0);
					if (ySuspendLayout)
						this.SuspendLayout();
					switch (yLayoutStyle)
					{
						// Free layout: each tile with a saved position goes back to it; tiles
						// without one stay put.
						case PELMETRATileLayoutStyle.None:
							{
								foreach (var tileItem in this.Items)
								{
									if (tileItem.ID != Guid.Empty && _htxPositons.ContainsKey(tileItem.ID))
										tileItem.Location = _htxPositons[tileItem.ID];
								}
							}
							break;
						// Cascade layout: each tile goes 16 pixels right and down from the one
						// before; when the next tile would leave the client area the cascade
						// restarts 40 right and 12 down from its previous start.
						case PELMETRATileLayoutStyle.Tiled:
							{
								var startPoint = new Point(0, 0);
								var itemPos = new Point(0, 0);
								var stdMargin = new Size(16, 16);
								var lineMargin = new Size(40, 12);
								if (this.SelectedItemsCount > 0)
								{
									// The first selected tile in reading order stays put and sets
									// the start; each later one is placed at the current cascade
									// point.
									foreach (var tileItem in this.SelectedItemsByPositionX)
									{
										if (itemPos == Point.Empty)
										{
											startPoint = tileItem.Location;
											itemPos = tileItem.Location;
										}
										else
										{
											tileItem.Location = itemPos;
											itemPos = itemPos + stdMargin;
											if (!this.ClientRectangle.Contains(itemPos + tileItem.Size))
											{
												startPoint = startPoint + lineMargin;
												itemPos = startPoint;
											}
										}
									}
								}
								else
								{
									foreach (var tileItem in this.Items)
									{
										if (itemPos == Point.Empty)
										{
											itemPos = new Point(TileItemGridMargin.Left, TileItemGridMargin.Top);
										}
										tileItem.Location = itemPos;
										itemPos = itemPos + stdMargin;
										if (!this.ClientRectangle.Contains(itemPos + tileItem.Size))
										{
											startPoint = startPoint + lineMargin;
											itemPos = startPoint;
										}
									}
								}
							}
							break;
						// Row layout. With a selection the first selected tile in reading order
						// stays put and the others follow it in rows, then the selection is
						// cleared unless Ctrl is held. Without one every tile is placed from the
						// top-left margin.
						case PELMETRATileLayoutStyle.LeftToRight:
							{
								if (this.SelectedItemsCount > 0)
								{
									var currentPos = Point.Empty;
									var lineStart = Point.Empty;
									foreach (var tileItem in this.SelectedItemsByPositionX)
									{
										if (currentPos == Point.Empty)
										{
											lineStart = tileItem.Location;
											currentPos = tileItem.Location;
										}
										else
										{
											currentPos = currentPos + new Size(tileItem.Width + this.TileItemGridMargin.Right, 0);
											var checkPos = new Point(currentPos.X + tileItem.Width + this.TileItemGridMargin.Left,
											                         currentPos.Y);
											// A selected tile wraps to the next row when the panel
											// is too narrow or the spot lies inside an unselected
											// tile.
											if (this.Width < checkPos.X + SystemInformation.VerticalScrollBarWidth ||
											    IsGridPositionUsed(currentPos))
											{
												currentPos = new Point(lineStart.X, currentPos.Y + tileItem.Height + this.TileItemGridMargin.Top);
											}

											tileItem.Location = currentPos;
										}
										_htxPositons[tileItem.ID] = tileItem.Location;
									}
									if (Control.ModifierKeys != Keys.Control)
										SingleSelect(null);
								}
								else
								{
									// E.g. width 800, tiles 250 wide, margin 3, scroll bar 17:
									// tiles go to X 3, 256 and 509; the next X of 762 gives a
									// check of 762 + 250 + 3 = 1015, past 800 − 17, so the fourth
									// wraps to (3, 106).
									var currentPos = Point.Empty;
									foreach (var tileItem in this.Items)
									{
										if (currentPos == Point.Empty)
										{
											currentPos = new Point(TileItemGridMargin.Left, TileItemGridMargin.Top);
										}
										tileItem.Location = currentPos;
										currentPos = currentPos + new Size(tileItem.Width + this.TileItemGridMargin.Right, 0);
										var checkPos = new Point(currentPos.X + tileItem.Width + this.TileItemGridMargin.Left,
										                         currentPos.Y);
										if (this.Width < checkPos.X + SystemInformation.VerticalScrollBarWidth)
										{
											currentPos = new Point(TileItemGridMargin.Left, currentPos.Y + tileItem.Height + TileItemGridMargin.Top);
										}
										// Saving each placed location lets a later free layout
										// restore this arrangement.
										_htxPositons[tileItem.ID] = tileItem.Location;
									}
								}
							}
							break;
						// Column layout, the top-down counterpart of the row layout; a full column
						// continues at the next X.
						case PELMETRATileLayoutStyle.TopDown:
							{
								if (this.SelectedItemsCount > 0)
								{
									var currentPos = Point.Empty;
									var lineStart = Point.Empty;
									foreach (var tileItem in this.SelectedItemsByPositionY)
									{
										if (currentPos == Point.Empty)
										{
											lineStart = tileItem.Location;
											currentPos = tileItem.Location;
										}
										else
										{
											currentPos = currentPos + new Size(0, tileItem.Height + this.TileItemGridMargin.Bottom);
											var checkPos = new Point(currentPos.X,
											                         currentPos.Y + tileItem.Height + this.TileItemGridMargin.Bottom);
											if (this.Height < checkPos.Y + SystemInformation.HorizontalScrollBarHeight)
											{
												currentPos = new Point(this.TileItemGridMargin.Left + currentPos.X + tileItem.Width, lineStart.Y);
											}

											tileItem.Location = currentPos;
										}
										_htxPositons[tileItem.ID] = tileItem.Location;
										if (Control.ModifierKeys != Keys.Control)
											SingleSelect(null);
									}
								}
								else
								{
									// E.g. height 400, tiles 100 high, margin 3: tiles go to Y 3,
									// 106 and 209; the next check is 312 + 103 = 415, past 400 −
									// the scroll bar height, so the fourth starts a new column at
									// X 3 + 3 + 250 = 256, Y 3.
									var currentPos = Point.Empty;
									foreach (var tileItem in this.Items)
									{
										if (currentPos == Point.Empty)
										{
											currentPos = new Point(TileItemGridMargin.Left, TileItemGridMargin.Top);
										}
										tileItem.Location = currentPos;
										currentPos = currentPos + new Size(0, tileItem.Height + this.TileItemGridMargin.Bottom);
										var checkPos = new Point(currentPos.X, currentPos.Y + tileItem.Height + this.TileItemGridMargin.Bottom);
										if (this.Height < checkPos.Y + SystemInformation.HorizontalScrollBarHeight)
										{
											currentPos = new Point(TileItemGridMargin.Left + currentPos.X + tileItem.Width, TileItemGridMargin.Top);
										}
										_htxPositons[tileItem.ID] = tileItem.Location;
									}
								}
							}
							break;
					}
				}
				finally
				{
					if (ySuspendLayout)
						this.ResumeLayout();
					this.AutoScroll = true;
				}
			}
		}

		public void SnapItemsToGrid()
		{
			SnapItemsToGrid(Items);
		}

		public void SnapSelectedItemsToGrid()
		{
			SnapItemsToGrid(SelectedItems);
		}

		/// <summary>
		/// Rounds each tile to the nearest grid cell, measured from the panel padding, then adds
		/// the top-left margin.
		/// </summary>
		private void SnapItemsToGrid(IEnumerable<PELMETRADesktopTileItem> yItems)
		{
			using (_uiEvents.PushPopSection())
			{
				// Cell step is tile size plus margins less one, e.g. 255×105 for 250×100 with
				// margin 3.
				var revGridSize = this.TileItemSize + new Size(this.TileItemGridMargin.Horizontal - 1,
				                                               this.TileItemGridMargin.Vertical - 1);
				var usedPoints = new HashtableEx<Point, int>();
				foreach (var tileItem in yItems)
				{
					var scrollPos = new Size(this.Padding.Left, this.Padding.Top);
					var pos = tileItem.Location - scrollPos;
					// Half a cell or more rounds up. E.g. X 400: 400 % 255 = 145 ≥ 127, so X
					// becomes 510, then 513 after the margin; X 300 gives 45 < 127, so 255, then
					// 258. Snapping 258 again gives 258, so repeated snaps keep tiles in place.
					if (pos.X % revGridSize.Width < revGridSize.Width/2)
					{
						pos.X = pos.X - (pos.X)%revGridSize.Width;
					}
					else
					{
						pos.X = pos.X + (revGridSize.Width - (pos.X)%revGridSize.Width);
					}
					if (pos.Y % revGridSize.Height < revGridSize.Height/2)
					{
						pos.Y = pos.Y - (pos.Y)%revGridSize.Height;
					}
					else
					{
						pos.Y = pos.Y + (revGridSize.Height - (pos.Y)%revGridSize.Height);
					}
					tileItem.Location = pos + scrollPos + new Size((TileItemGridMargin.Left), (TileItemGridMargin.Top));
					// Counts tiles snapped to the same spot in this call; the second and later
					// ones are pushed 8, 16, … pixels right and down so they stay visible.
					usedPoints[tileItem.Location] = usedPoints[tileItem.Location, 0] + 1;
					if (usedPoints[tileItem.Location] > 1)
					{
						// postion already used
						var offset = 8*(usedPoints[tileItem.Location] - 1);
						tileItem.Location = tileItem.Location + new Size(offset, offset);
					}
				}
			}
		}
	}
}
