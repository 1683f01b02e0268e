/*
 * Shows the folder tree held by a manager control, keeps the tree's selection and expand state in
 * step with the folder nodes, and runs the folder context menu. The manager owns RootNode and
 * CurrentFolder; PELMETRARefreshFromParent rebuilds every tree node from RootNode and reselects
 * the node tagged with CurrentFolder. User selections go back to the manager through
 * OnAfterSelect, but only while _uiEvents is enabled. Menu commands change the folder model
 * directly, then ask the manager to refresh and raise its structure-changed notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.TreeViews;
using CALNETEC.Windows.Forms.ClipBoard;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.Controls.Folders
{
	/// <summary>
	/// Tree view over the folder hierarchy of a folder manager control;
	/// PELMETRASetFolderNodeManagerControl must be called before any selection, refresh or menu
	/// action, since they all go through that manager without a null check.
	/// </summary>
	public class PELMETRAFolderNodeTreeView : PELMETRATreeView
	{
		/// <summary>
		/// Stays null unless run mode is active, and only then are the popup and click handlers
		/// wired.
		/// </summary>
		private PELMETRAFolderNodeTreeviewContextMenu _contextMenuStrip = null;

		[Category("PELMETRAFolderNodes"),]
		public event PELMETRAFolderNodeEventHandler PELMETRASelectNodeChanged
		{
			add { this.Events.AddHandler(this._eventKeyPELMETRASelectNodeChanged, value); }
			remove { this.Events.RemoveHandler(this._eventKeyPELMETRASelectNodeChanged, value); }
		}
		/// <summary>
		/// Each instance gets its own key object, so handlers are stored per control in the
		/// component's Events list.
		/// </summary>
		private object _eventKeyPELMETRASelectNodeChanged = new object();
		protected bool IsHookedPELMETRASelectNodeChanged() { return Events[_eventKeyPELMETRASelectNodeChanged] != null; }
		private void RaisePELMETRASelectNodeChanged(object ySender, PELMETRAFolderNodeEventArgs yArgs)
		{
			// The lookup yields null when nobody subscribed, so raising the event without
			// listeners does nothing.
			PELMETRAFolderNodeEventHandler EH = Events[_eventKeyPELMETRASelectNodeChanged] as PELMETRAFolderNodeEventHandler;
			if (EH != null)
				EH(ySender, yArgs);
		}

		/// <summary>
		/// Replaces any earlier manager; later calls always use the one set last.
		/// </summary>
		public void PELMETRASetFolderNodeManagerControl(IE2KFolderNodeManagerControl yMC)
		{
			this._mc = yMC;
		}

		private IE2KFolderNodeManagerControl _mc;

		#region Initializations

		/// <summary>
		/// OnAfterSelect forwards to the manager only while this reports Enabled;
		/// PELMETRARefreshFromParent pushes a section on it around its own selection.
		/// </summary>
		private StatusStack _uiEvents = new StatusStack();

		public PELMETRAFolderNodeTreeView()
		{
			// Menu and drop setup happen only when CALNETECRunMode.Active is set, so with it unset
			// the control has no context menu.
			if (CALNETECRunMode.Active)
			{
				// Child nodes are indented 12 pixels per level.
				Indent = 12;

				this.AllowDrop = true;
				{
					this._contextMenuStrip = new PELMETRAFolderNodeTreeviewContextMenu();
					this._contextMenuStrip.PELMETRABeforePopup += _contextMenuStrip_PELMETRABeforePopup;
					this._contextMenuStrip.PELMETRAMenuItemClicked += _contextMenuStrip_PELMETRAMenuItemClicked;
				}
				this.ContextMenuStrip = this._contextMenuStrip;
			}
		}

		#endregion

		#region PELMETRA-Methods

		public void PELMETRASelectURL(string yURL)
		{
			// The search starts at the manager's root; an unknown URL changes nothing and raises
			// no event.
			PELMETRAFolderNode N = PELMETRAFolderNode.PELMETRAFindFolderByURL(_mc.RootNode, yURL);
			if (N != null)
				PELMETRASelectNode(N);
		}


		public void PELMETRASelectID(Guid yNodeID)
		{
			// Same as PELMETRASelectURL, but the search is by ID.
			PELMETRAFolderNode N = PELMETRAFolderNode.PELMETRAFindFolderByID(_mc.RootNode, yNodeID);
			if (N != null)
				PELMETRASelectNode(N);
		}


		/// <summary>
		/// A null folder is ignored and raises no event; otherwise the manager changes the current
		/// folder first and PELMETRASelectNodeChanged is raised afterwards.
		/// </summary>
		public void PELMETRASelectNode(PELMETRAFolderNode yFolder, bool yRebuildTreeNodes = false)
		{
			if (yFolder != null)
			{
				_mc.PELMETRASetCurrentFolder(yFolder, yRebuildTreeNodes, false);
				RaisePELMETRASelectNodeChanged(this, new PELMETRAFolderNodeEventArgs(yFolder));
			}
		}

		/// <summary>
		/// Throws away all tree nodes and rebuilds them from the manager's root, using yExpand for
		/// expand state.
		/// </summary>
		public void PELMETRARefreshFromParent(PELMETRAFolderNodeStateOperation yExpand)
		{
			try
			{
				// The update and layout calls are undone in finally, so the control repaints again
				// even if building the nodes throws.
				this.BeginUpdate();
				this.SuspendLayout();
				this.Nodes.Clear();
				PELMETRATreeNode N = PELMETRAFolderNode.PELMETRACreateTreeNode(_mc.RootNode, yExpand);
				{
					this.PELMETRAAddNode(N);
					// Node states are shown only after the whole tree is added.
					this.PELMETRAShowNodeStateRecursive();
				}
				// The selection below happens inside this section, which is the case where
				// OnAfterSelect checks _uiEvents.Enabled before calling the manager.
				using (_uiEvents.PushPopSection())
				{
					// The node is matched by its Tag; if the current folder has no node, nothing
					// is selected.
					TreeNode N1 = PELMETRAFindNodeByTagRecursive(this, _mc.CurrentFolder);
					if (N1 != null)
					{
						N1.EnsureVisible();
						this.SelectedNode = N1;
					}
				}
			}
			finally
			{
				this.ResumeLayout();
				this.EndUpdate();
			}
		}

		#endregion

		#region Overrides


		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			// Only user-driven selections reach here with events enabled; the folder is taken from
			// the node's Tag.
			if (_uiEvents.Enabled)
			{
				PELMETRAFolderNode FN = e.Node.Tag as PELMETRAFolderNode;
				_mc.PELMETRASetCurrentFolder(FN, false, false);
			}
		}

		protected override void OnAfterExpand(TreeViewEventArgs e)
		{
			base.OnAfterExpand(e);
			// The folder node's IsExpanded is kept in step with the tree, so the model holds the
			// state the user chose.
			PELMETRAFolderNode FN = e.Node.Tag as PELMETRAFolderNode;
			if (FN != null)
				FN.IsExpanded = e.Node.IsExpanded;
		}

		protected override void OnAfterCollapse(TreeViewEventArgs e)
		{
			base.OnAfterCollapse(e);
			PELMETRAFolderNode FN = e.Node.Tag as PELMETRAFolderNode;
			if (FN != null)
				FN.IsExpanded = e.Node.IsExpanded;
		}

		#endregion

		#region ContectMenu

		private void _contextMenuStrip_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
		{
			// Menu state is recomputed on every popup from the current selection. A root node has
			// no Parent, so Cut, Delete and MoveOut are off for it; MoveOut also needs a
			// grandparent. With three siblings at indexes 0 to 2, MoveUp is off at 0 and MoveDown
			// is off at 2.
			this._contextMenuStrip.biProperties.Visible = (this.SelectedNode != null);
			this._contextMenuStrip.biPaste.Enabled = (this.SelectedNode != null && PELMETRAClipBoard.ContainsData(typeof(PELMETRAFolderNode[]).ToString()));
			// Cut stays off while the clipboard already holds a folder array, so a pending cut is
			// not replaced.
			this._contextMenuStrip.biCut.Enabled = (this.SelectedNode != null && this.SelectedNode.Parent != null && !PELMETRAClipBoard.ContainsData(typeof(PELMETRAFolderNode[]).ToString()));
			this._contextMenuStrip.biDelete.Enabled = (this.SelectedNode != null && this.SelectedNode.Parent != null);
			this._contextMenuStrip.biMoveOut.Enabled = (this.SelectedNode != null && this.SelectedNode.Parent != null && this.SelectedNode.Parent.Parent != null);
			this._contextMenuStrip.biMoveUp.Enabled = (this.SelectedNode != null && this.SelectedNode.Index > 0);
			this._contextMenuStrip.biMoveDown.Enabled = (this.SelectedNode != null && this.SelectedNode.Parent != null && this.SelectedNode.Index < this.SelectedNode.Parent.LastNode.Index);
		}

		private void _contextMenuStrip_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
		{
			// Every command acts on the folder in the selected node's Tag; if the Tag is not a
			// folder node, the click does nothing.
			PELMETRAFolderNode FN = (this.SelectedNode as PELMETRATreeNode).Tag  as PELMETRAFolderNode;
			if (FN != null)
			{
				switch (e.ClickedItem.Name)
				{
					case PELMETRAFolderNodeTreeviewContextMenu.NAME_NEW_FOLDER:
						{
							// The structure change is only reported when the new-folder dialog
							// returns OK.
							if (_mc.PELMETRACreateNewFolder(FN) == DialogResult.OK)
								_mc.OnPELMETRAFolderStructureChanged();
						}
						break;

					case PELMETRAFolderNodeTreeviewContextMenu.NAME_OPEN:
						_mc.PELMETRASetCurrentFolder(FN);
						break;

					case PELMETRAFolderNodeTreeviewContextMenu.NAME_CUT:
						// The folder goes to the clipboard as a one-element array under the array
						// type's name. It is removed from its parent right away, so until pasted
						// it exists only in the clipboard.
						List<PELMETRAFolderNode> FNL = new List<PELMETRAFolderNode>();
						FNL.Add(FN);
						PELMETRAClipBoard.SetData(typeof(PELMETRAFolderNode[]).ToString(), FNL.ToArray());
						FN.Parent.PELMETRARemoveNodes(FNL.ToArray());
						_mc.PELMETRARefreshCurrentFolder();
						_mc.OnPELMETRAFolderStructureChanged();
						break;

					case PELMETRAFolderNodeTreeviewContextMenu.NAME_PASTE:
						if (PELMETRAClipBoard.ContainsData(typeof(PELMETRAFolderNode[]).ToString()))
						{
							// Pasted folders are moved into the selected folder, which is expanded
							// and made current with a rebuild. The clipboard is cleared
							// afterwards, even when the array is empty.
							PELMETRAFolderNode[] FNA = PELMETRAClipBoard.GetData(typeof(PELMETRAFolderNode[]).ToString()) as PELMETRAFolderNode[];
							if (FNA.Length > 0)
							{
								FN.PELMETRAMoveNodesIntoFolder(FNA);
								FN.IsExpanded = true;
								_mc.PELMETRASetCurrentFolder(FN, true, true);
								_mc.OnPELMETRAFolderStructureChanged();
							}
							PELMETRAClipBoard.Clear();
						}
						break;

					case PELMETRAFolderNodeTreeviewContextMenu.NAME_PROPERTIES:
						if (_mc.PELMETRAEditFolder(FN) == DialogResult.OK)
						{
							_mc.PELMETRARefreshCurrentFolder();
							_mc.OnPELMETRAFolderStructureChanged();
						}
						break;

					case PELMETRAFolderNodeTreeviewContextMenu.NAME_MOVEOUT:
						// Moves the folder into its grandparent, one level outward, and repeats
						// the menu's grandparent check before it does.
						if (FN.Parent != null && FN.Parent.Parent != null)
						{
							FN.Parent.Parent.PELMETRAMoveNodesIntoFolder(new PELMETRAFolderNode[] { FN });
							_mc.PELMETRARefreshCurrentFolder();
							_mc.OnPELMETRAFolderStructureChanged();
						}
						break;

					case PELMETRAFolderNodeTreeviewContextMenu.NAME_MOVEUP:
						// Swaps the folder with its neighbour among the siblings, then refreshes
						// the view.
						FN.PELMETRAMoveFolderNodeUp();
						_mc.PELMETRARefreshCurrentFolder();
						_mc.OnPELMETRAFolderStructureChanged();
						break;

					case PELMETRAFolderNodeTreeviewContextMenu.NAME_MOVEDOWN:
						FN.PELMETRAMoveFolderNodeDown();
						_mc.PELMETRARefreshCurrentFolder();
						_mc.OnPELMETRAFolderStructureChanged();
						break;

					case PELMETRAFolderNodeTreeviewContextMenu.NAME_DELETE:
						{
							if (FN.IsRoot)
								PELMETRADialogInfo.Show(this, "Der Hauptordner(Root) kann nicht gelöscht werden!");
							else
							{
								// With subfolders the question gets a warning prefix; for 3
								// subfolders the text starts with "Achtung: Dieser Ordner enthält
								// 3 Unterordner!" and then asks for confirmation.
								string S = "";
								if (FN.Folders.Count > 0)
								{
									S = string.Format("Achtung: Dieser Ordner enthält {0} Unterordner!\r\n\r\n", FN.Folders.Count);
								}

								S += "Wollen Sie diesen Ordner wirklich löschen?";
								if (PELMETRADialogQuestion.Show(this, "Ordner löschen", S, false) == DialogResult.Yes)
								{
									FNL = new List<PELMETRAFolderNode>();
									FNL.Add(FN);
									// Darf der Unterordner gelöscht werden ?
									if (_mc.OnPELMETRABeforeDeleteFolder(FN))
									{
										FN.Parent.PELMETRARemoveNodes(FNL.ToArray());
										// The deleted folder may have been current, so the root
										// becomes current with a rebuild.
										_mc.PELMETRASetCurrentFolder(_mc.RootNode, true);
										_mc.OnPELMETRAFolderStructureChanged();
									}
								}
							}
						}
						break;
				}
			}
		}

		#endregion
	}
}
