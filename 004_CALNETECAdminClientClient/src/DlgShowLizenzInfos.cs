/*
 * Shows the contents of license files in a list grouped by license holder. The constructor stores
 * the array, builds the controls, registers one sorter per column (text for name and type, date
 * for the from and until columns), fills the list and then sorts it by the first column. When a
 * column is sorted, lvLizenzen_HandleSort reorders the items inside each group only, keeps the
 * group order, and restores selection and focus.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System.Windows.Forms;
using CALNETEC.Windows.Forms;
using CALNETEC.AdminClient.Remoting;

namespace CALNETEC.AdminClient.Client
{
	/// <summary>
	/// Zeigt die Information aus .lic-Dateien an.
	/// </summary>
	public class DlgShowLizenzInfos : Form
	{
		private System.ComponentModel.IContainer components;
		private Button btOK;
		private Button btCancel;
		private ListViewEx lvLizenzen;
		private ColumnHeader colName;
		private ColumnHeader colAb;
		private ColumnHeader colBis;
		private ColumnHeader colTyp;
		private CALNETEC.AdminClient.Remoting.LizenzFileContent[] _contents;

		public DlgShowLizenzInfos(
			CALNETEC.AdminClient.Remoting.LizenzFileContent[] yContents)
		{
			// Must be set before LoadContents, which reads this array.
			_contents = yContents;
			InitializeComponent();

			lvLizenzen.Sorters.Add(new ListViewExSorter(0, ListViewExSortType.TextCaseInsensitiveSort));
			lvLizenzen.Sorters.Add(new ListViewExSorter(1, ListViewExSortType.TextCaseInsensitiveSort));
			lvLizenzen.Sorters.Add(new ListViewExSorter(2, ListViewExSortType.DateTimeSort));
			lvLizenzen.Sorters.Add(new ListViewExSorter(3, ListViewExSortType.DateTimeSort));

			LoadContents();
			
		  lvLizenzen.Sort(0, System.Windows.Forms.SortOrder.Ascending);
		}
		
		private void LoadContents()
		{
			lvLizenzen.Groups.Clear();
			lvLizenzen.Items.Clear();

			Hashtable htGroups = new Hashtable();

			foreach (LizenzFileContent c in  _contents)
			{
				// Entries without a holder all share Guid.Empty as their key, so they fall into
				// one "<kein Lizenzholder>" group; holders A, none, A give two groups.
				Guid holderID = Guid.Empty;
				if(c.Holder != null)
				{
					holderID = c.Holder.ID;
				}
				ListViewGroup g = htGroups[holderID] as ListViewGroup;
				if(g == null)
				{
					string sGroupName = "<kein Lizenzholder>";
					if(c.Holder != null)
					{
						sGroupName = c.Holder.Name;
					}
					g = new ListViewGroup(sGroupName,HorizontalAlignment.Left);
					lvLizenzen.Groups.Add(g);
					htGroups[holderID] = g;
				}
				// An entry without an Assignment still creates its holder's group but adds no row,
				// so a group can stay empty.
				if(c.Assignment != null)
				{
					string sItemName = "<unbekannt>";
					string sItemTyp = "<unbekannt>";
					if(c.Assignment.Item != null)
					{
						sItemName = c.Assignment.Item.Name;
						sItemTyp = (c.Assignment.Item.LizenzTyp).ToString();
					}

					ListViewItem lvi = new ListViewItem(sItemName);
					lvi.SubItems.Add(sItemTyp);
					//Use date.
					if(DataHelpers.IsNonNeutralVonDatum(c.Assignment.UsageFrom))
						lvi.SubItems.Add(String.Format("{0:dd.MM.yyyy}",c.Assignment.UsageFrom));
					else
						lvi.SubItems.Add("");
					// An empty text is added when a date is neutral, so every row has four
					// subitems and each column index matches its sorter.
					if(DataHelpers.IsNonNeutralBisDatum(c.Assignment.UsageUntil))
						lvi.SubItems.Add(String.Format("{0:dd.MM.yyyy}",c.Assignment.UsageUntil));
					else
						lvi.SubItems.Add("");
					g.Items.Add(lvi);
					// The row keeps its LizenzFileContent for code that reads the selected rows.
					lvi.Tag = c;
					lvLizenzen.Items.Add(lvi);
				}
			}
		}

		private void lvLizenzen_HandleSort(object sender,ListViewExSortHandledEventArgs yArgs)
		{
			Application.UseWaitCursor = true;
			try
			{
				// The sorter is looked up by the clicked column's index, as registered in the
				// constructor.
				ListViewExSorter sorter = lvLizenzen.Sorters[yArgs.SortColumn];
			  if(sorter != null)
				{
					sorter.SortOrder = yArgs.Sortorder;
					if(sorter.SortBase != null)
					{
						sorter.SortBase.HtPositionsBeforeSort = yArgs.OldPositions;
					}
					lvLizenzen.BeginUpdate();
					try
					{
						// Selection and focus are saved here so they can be restored after the
						// rows are cleared and added again.
						ListViewItem lviOldFocusedItem = lvLizenzen.FocusedItem;
						Hashtable imSelected = new Hashtable();
						foreach(ListViewItem lv in lvLizenzen.SelectedItems)
						{
							imSelected[lv] = null;
						}
						ArrayList groupOrder = new ArrayList();
						Hashtable itemsOrderedByGroup = new Hashtable();

						// Items are sorted within each group, while the groups keep their current
						// order.
						foreach(ListViewGroup g in lvLizenzen.Groups)
						{
							groupOrder.Add(g);
							ArrayList itemsInGroup = new ArrayList();
							itemsOrderedByGroup[g] = itemsInGroup;
							foreach(ListViewItem lv in g.Items)
							{
								itemsInGroup.Add(lv);
							}
							if(sorter.SortBase != null)
							{
								itemsInGroup.Sort(sorter.SortBase);
							}
						}
						// The new order only takes effect by clearing the list and adding the
						// groups and rows again.
						lvLizenzen.Items.Clear();
						lvLizenzen.Groups.Clear();

						foreach(ListViewGroup g in groupOrder)
						{
							lvLizenzen.Groups.Add(g);
							foreach(ListViewItem lv in itemsOrderedByGroup[g] as ArrayList)
							{
								lvLizenzen.Items.Add(lv);
								// Each row is added both to the list and to its group; otherwise
								// it would not appear under its group.
								g.Items.Add(lv);
								if(imSelected.ContainsKey(lv))
								{
									lv.Selected = true;
								}
								if(lv == lviOldFocusedItem)
								{
									lv.Focused = true;
								}
							}
						}

					}
					finally
					{
						lvLizenzen.EndUpdate();
					}
				}
				// This runs even without a sorter, but it is skipped if an exception is thrown
				// above.
				yArgs.Handled = true;
			}
			catch(Exception ex)
			{
				DebugLog.WriteLine("Fehler:\r\n{0}",new ExceptionInfo(ex));
			}
			// This runs after the catch, so the wait cursor is also cleared when sorting fails.
			Application.UseWaitCursor = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(typeof(DlgShowLizenzInfos));
			this.btOK=new System.Windows.Forms.Button();
			this.btCancel=new System.Windows.Forms.Button();
			this.lvLizenzen=new ListViewEx();
			this.colName=new System.Windows.Forms.ColumnHeader();
			this.colTyp=new System.Windows.Forms.ColumnHeader();
			this.colAb=new System.Windows.Forms.ColumnHeader();
			this.colBis=new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			this.btOK.Anchor=System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btOK.DialogResult=System.Windows.Forms.DialogResult.OK;
			this.btOK.Location=new System.Drawing.Point(286,302);
			this.btOK.Name="btOK";
			this.btOK.Size=new System.Drawing.Size(90,23);
			this.btOK.TabIndex=0;
			this.btOK.Text="OK";
			this.btOK.UseVisualStyleBackColor=true;
			this.btCancel.Anchor=System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btCancel.DialogResult=System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location=new System.Drawing.Point(382,302);
			this.btCancel.Name="btCancel";
			this.btCancel.Size=new System.Drawing.Size(90,23);
			this.btCancel.TabIndex=0;
			this.btCancel.Text="Abbrechen";
			this.btCancel.UseVisualStyleBackColor=true;
			this.lvLizenzen.AllowColumnReorder=true;
			this.lvLizenzen.Anchor=((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.lvLizenzen.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colTyp,
            this.colAb,
            this.colBis});
			this.lvLizenzen.FullRowSelect=true;
			this.lvLizenzen.HideSelection=false;
			this.lvLizenzen.Location=new System.Drawing.Point(12,12);
			this.lvLizenzen.Name="lvLizenzen";
			this.lvLizenzen.Size=new System.Drawing.Size(460,284);
			this.lvLizenzen.SortedColumn=0;
			this.lvLizenzen.Sorting=System.Windows.Forms.SortOrder.Ascending;
			this.lvLizenzen.TabIndex=1;
			this.lvLizenzen.UseCompatibleStateImageBehavior=false;
			this.lvLizenzen.View=System.Windows.Forms.View.Details;
			this.lvLizenzen.HandleSort += new ListViewExSortHandledEventHandler(this.lvLizenzen_HandleSort);
			this.colName.Text="Bezeichnung";
			this.colName.Width=250;
			this.colTyp.DisplayIndex=3;
			this.colTyp.Text="Typ";
			this.colTyp.Width=100;
			this.colAb.DisplayIndex=1;
			this.colAb.Text="Gültig ab";
			this.colAb.Width=100;
			this.colBis.DisplayIndex=2;
			this.colBis.Text="Gültig bis";
			this.colBis.Width=100;
			this.AcceptButton=this.btOK;
			this.CancelButton=this.btCancel;
			this.ClientSize=new System.Drawing.Size(484,337);
			this.Controls.Add(this.lvLizenzen);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.Icon=((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name="DlgShowLizenzInfos";
			this.StartPosition=System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text="Lizenzinformationen";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
