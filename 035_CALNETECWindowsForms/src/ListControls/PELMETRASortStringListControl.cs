/*
 * Shows a fixed list of strings in a single text column with no icons, for the user to bring into
 * an order. PELMETRASetStringList or PELMETRASetStringListCS loads the entries and selects the
 * first one. Move up and move down reorder the items. PELMETRAGetStringList and
 * PELMETRAGetStringListCS read the texts back in the current order.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WF = System.Windows.Forms;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.ListControls
	{
	/// <summary>
	/// 
	/// + CALNETEC-OA-02
	/// </summary>
	public class PELMETRASortStringListControl : PELMETRAListControl
		{
		/// <summary>
		/// Each string goes into the item text, the only column, with no image. After the bulk add,
		/// the first item is selected.
		/// </summary>
		public void PELMETRASetStringList(params string[] yListe)
			{
			List<PELMETRAListViewItem> lAdds = new List<PELMETRAListViewItem>();
			foreach (string lInhalt in yListe)
				{
				PELMETRAListViewItem lNewItem = new PELMETRAListViewItem(lInhalt);
				lAdds.Add(lNewItem);
				}

			PELMETRABulkAddItems(lAdds);
			PELMETRASelectFirstItem(true);
			}

		/// <summary>
		/// Comma-separated
		/// </summary>
		/// <param name="yCommaSeparatedList"></param>
		public void PELMETRASetStringListCS(string yCommaSeparatedList)
			{
			// Splits the text with CommaSeparated.ParseList and passes the parts on as the string
			// array.
			PELMETRASetStringList(CommaSeparated.ParseList(yCommaSeparatedList));
			}

		/// <summary>
		/// Reads each item's Text in display order, so the result shows the user's reordering. It
		/// is returned as an array.
		/// </summary>
		public IEnumerable<string> PELMETRAGetStringList()
			{
			List<string> lInhalt = new List<string>();
			foreach (PELMETRAListViewItem lItem in ListView.PELMETRAItemsEnumerable)
				{
				lInhalt.Add(lItem.Text);
				}
			return lInhalt.ToArray();
			}

		public string PELMETRAGetStringListCS()
			{
			return CommaSeparated.GetList(PELMETRAGetStringList());
			}

		public PELMETRASortStringListControl()
			{
			InitializeComponent();

			// The column, the menu switches and the list-view settings are applied only when
			// CALNETECRunMode.Active is true.
			if (CALNETECRunMode.Active)
				{
				//---------
				// Design
				//---------
				this.MultiSelect = false;
				this.PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Simple;
				this.PELMETRAConfig.MovingBehaviour = PELMETRAListControlMenuMovingBehaviour.ListViewNativeStyle;
				this.PELMETRAConfig.CustomizePossible = false;
				this.PELMETRAConfig.Details.Possible = false;
				this.PELMETRAConfig.SimpleToolstripVisible = true;
				this.PELMETRAConfig.SingleSelectManipulations.Delete.Warning = false;
				// Add and delete are switched off; the list content comes only from
				// PELMETRASetStringList and can only be reordered.
				this.PELMETRASimpleListContextMenu.biAddNew.Possible = false;
				this.PELMETRASimpleListContextMenu.biDelete.Possible = false;
				this.PELMETRASimpleListContextMenu.biMoveUp.Possible = true;
				this.PELMETRASimpleListContextMenu.biMoveDown.Possible = true;
				// A single text column sized by the list view. Its key is the literal "TEXT",
				// since this class declares no column constants.
				this.PELMETRAAddColumnHeader("TEXT", "Text", 30, System.Windows.Forms.HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.TextCI);
				ListView.GridLines = true;
				// Without an image list the items show no icon, which matches items created
				// without an ImageIndex.
				ListView.SmallImageList = null;
				}
			}

		public override void OnPELMETRAHandleMenuOperation(CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuHandleOperationEventArgs e)
			{
			base.OnPELMETRAHandleMenuOperation(e);

			if (e.OperationTyp == CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick)
				{
				string lMenuItemName = e.ClickedMenuItem.Name;
				}
			}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
			{
			if (disposing)
				{
				if(components != null)
					{
					components.Dispose();
					}
				}
			base.Dispose( disposing );
			}
		
		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
			{
			this.panelContents.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelListe
			// 
			this.panelListe.Size = new System.Drawing.Size(616, 251);
			// 
			// panelDetails
			// 
			this.panelDetails.Size = new System.Drawing.Size(616, 165);
			// 
			// panelHeader
			// 
			this.panelHeader.Size = new System.Drawing.Size(616, 0);
			// 
			// panelContents
			// 
			this.panelContents.Size = new System.Drawing.Size(616, 419);
			// 
			// PELMETRAEditStringList
			// 
			this.Name = "PELMETRAEditStringList";
			this.panelContents.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

			}
		#endregion
		}
	}
