/*
 * Shows the items of a list drop-down in a popup list view and writes the user's choice back to
 * the source drop-down. The public constructor first builds the columns from an ALIListViewItem
 * template. It then copies header, checkbox, hover and multi-select settings from the source,
 * fills the list, and finally sizes the columns and the height. The source decides between two
 * modes. In single selection, a click, double click or Return commits the selected row and closes
 * the popup. In checkbox style, check changes, Return, the Ctrl shortcuts and a click on the first
 * column header change the source's checked set, and bulk changes are then read back into the
 * rows.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.DropDowns
{
	public class PELMETRAListDropDownPopupForm : PELMETRADropDownPopupFormBase
	{
		private System.ComponentModel.IContainer components;
		protected CALNETEC.Windows.Forms.ListViews.PELMETRAListView lvwListe;

		#region Props

		/// <summary>
		/// Null when the source passed to the base does not implement IE2KListDropDown; both style
		/// flags below then read false, so neither mode's handlers act.
		/// </summary>
		private IE2KListDropDown SourceDropDown
		{
			get { return _sourceDropDown as IE2KListDropDown; }
		}

		protected bool IsSingleSelectionStyle
		{
			get { return SourceDropDown != null && SourceDropDown.IsSingleSelectionStyle; }
		}

		protected bool IsCheckBoxStyle
		{
			get { return SourceDropDown != null && SourceDropDown.IsCheckBoxStyle; }
		}

		#endregion

		/// <summary>
		/// FillAnnotatedList is private, so this wrapper is the way for derived forms to rebuild
		/// the rows from the source's current data.
		/// </summary>
		protected void PELMETRAFillAnnotatedList()
		{
			FillAnnotatedList();
		}
		/// <summary>
		/// Owned by this form and released in Dispose whether or not disposing is true.
		/// </summary>
		private PELMETRAFontCache _fontCache = new PELMETRAFontCache();

		/// <summary>
		/// Builds only the designer controls; no source is attached, so none of the source-driven
		/// setup below runs.
		/// </summary>
		protected PELMETRAListDropDownPopupForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Order matters here: the column headers must exist before rows are added and before the
		/// user-defined widths are applied by column index.
		/// </summary>
		public PELMETRAListDropDownPopupForm(IE2KDropDownBase ySourceDropDown)
				: base(ySourceDropDown)
		{
			InitializeComponent();

			// columns

			lvwListe.PELMETRAApplyColumnHeadersFrom(new ALIListViewItem(null));
			lvwListe.PELMETRAApplyColumnHeadersToListView();

			// list

			lvwListe.UseImageCache = (SourceDropDown is PELMETRAIconedListDropDown); // may be switched on by data itself

			lvwListe.HeaderStyle = SourceDropDown.ListHeaderStyle;
			lvwListe.CheckBoxes = IsCheckBoxStyle;
			// Hover selection is only allowed in single selection style and only when the source
			// asks for it, overriding the designer default of true.
			lvwListe.HoverSelection = IsSingleSelectionStyle && SourceDropDown.HoverSelection;
			lvwListe.MultiSelect = IsCheckBoxStyle;

			// data

			FillAnnotatedList();

			// copy column settings
			using (_uiEvents.PushPopSection())
			{
				// The width is recalculated from the filled list only when the popup is not
				// limited to the parent's width, so it must come after FillAnnotatedList.
				if (!_sourceDropDown.LimitPopupToParentWidth)
					LVDDRecalcWidth(lvwListe, 0);

				// Widths are applied by position. For example, widths {-1, 120} make column 0
				// auto-size to the list view and fix column 1 at 120 with auto-size off.
				if (SourceDropDown.UserDefinedColumnWidths.Count > 0)
				{
					for (int i = 0; i < SourceDropDown.UserDefinedColumnWidths.Count; i++)
					{
						var hdr = lvwListe.PELMETRAColumnHeaders[i];
						if (hdr != null)
						{
							int w = SourceDropDown.UserDefinedColumnWidths[i];
							if (w == -1) // -1 = take as is for Autowidth
								hdr.SetAutoSize(PELMETRAListAutoSizeType.ListView);
							else
							{
								hdr.SetAutoSize(PELMETRAListAutoSizeType.None);
								hdr.Width = w;
							}
						}
					}
				}
				// The height is recalculated last, after all column widths are settled.
				LVDDRecalcHeight(lvwListe, 0);
			}
		}

		/// <summary>
		/// The components container is released only on the disposing path, while the font cache
		/// and the source reference are dropped on both paths before the base runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			if (_fontCache != null)
			{
				_fontCache.Dispose();
				_fontCache = null;
			}

			_sourceDropDown = null;

			base.Dispose(disposing);
		}

		/// <summary>
		/// After every resize, column index 1, the description column, is adjusted through
		/// ControlHelpers; the null check covers a resize arriving before the list view exists.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			if (lvwListe != null)
				ControlHelpers.ResizeListViewColumn(lvwListe, 1);
		}

		#region Support methods
		/// <summary>
		/// Marshals itself onto the UI thread when called from another thread. It then clears and
		/// rebuilds every row. The list stays empty when the source has no DataSource or is in
		/// neither style.
		/// </summary>
		private void FillAnnotatedList()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(FillAnnotatedList));
				return;
			}

			using (_uiEvents.PushPopSection())
			{
				lvwListe.Items.Clear();

				if (SourceDropDown.DataSource != null)
				{
					if (IsSingleSelectionStyle) // Single Selection
					{
						// The previous selection is matched by Tag equality, so a new
						// AnnotatedListItem with an equal Tag is still reselected and focused.
						AnnotatedListItem oldALI = SourceDropDown.GetSelectedItem();

						foreach (AnnotatedListItem listitem in SourceDropDown.DataSource)
						{
							ALIListViewItem item = new ALIListViewItem(listitem);

							//add img details
							var imgEvent = new PELMETRAGetImageKeyPathEventArgs(listitem.Tag);
							// A handler may supply an image key path; if it marks the event
							// handled, the image cache is switched on even for sources that are
							// not PELMETRAIconedListDropDown.
							SourceDropDown.RaisePELMETRAGetListViewImageKeyPath(this, imgEvent);
							if (imgEvent.Handled)
							{
								if (!lvwListe.UseImageCache)
									lvwListe.UseImageCache = true;
								item.ImageKeyPath = imgEvent.ImageKeyPath;
							}

							lvwListe.PELMETRAAddListViewItem(item);

							if (oldALI != null && listitem.Tag.Equals(oldALI.Tag))
							{
								item.Selected = true;
								item.Focused = true;
							}

							lvwListe.Focus();
						}
					}
					else if (IsCheckBoxStyle) // Checkboxes
					{
						foreach (AnnotatedListItem listitem in SourceDropDown.DataSource)
						{
							ALIListViewItem item = new ALIListViewItem(listitem);
							//add img details
							var imgEvent = new PELMETRAGetImageKeyPathEventArgs(listitem.Tag);
							SourceDropDown.RaisePELMETRAGetListViewImageKeyPath(this, imgEvent);
							if (imgEvent.Handled)
							{
								if (!lvwListe.UseImageCache)
									lvwListe.UseImageCache = true;
								item.ImageKeyPath = imgEvent.ImageKeyPath;
							}

							lvwListe.PELMETRAAddListViewItem(item);

							// Setting Checked here raises the list's check events, whose handlers
							// act only when _uiEvents.Enabled, and the same _uiEvents section
							// wraps this fill.
							if (SourceDropDown.IsTagChecked(listitem.Tag))
								item.Checked = true;
						}
						lvwListe.Focus();
					}
				}
			}
		}

		/// <summary>
		/// Copies the source's checked state into every row after a bulk change in the source; rows
		/// whose Tag is not an AnnotatedListItem keep their state.
		/// </summary>
		private void ReReadCheckedTagStatus()
		{
			using (_uiEvents.PushPopSection())
			{
				foreach (ListViewItem item in lvwListe.Items)
				{
					AnnotatedListItem ali = item.Tag as AnnotatedListItem;
					if (ali != null)
						item.Checked = SourceDropDown.IsTagChecked(ali.Tag);
				}
			}
		}
		#endregion

		/// <summary>
		/// In single selection the popup closes on every click, even when nothing is selected or
		/// events are suppressed; only the commit depends on both.
		/// </summary>
		private void lvwListe_MouseClick(object sender, MouseEventArgs e)
		{
			if (IsSingleSelectionStyle)
			{
				if (_uiEvents.Enabled && lvwListe.SelectedItems.Count > 0)
					SourceDropDown.SetSelectedItem(lvwListe.SelectedItems[0].Tag as AnnotatedListItem);
				CloseDropDown();
			}
		}

		private void lvwListe_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (IsSingleSelectionStyle)
			{
				if (_uiEvents.Enabled && lvwListe.SelectedItems.Count > 0)
					SourceDropDown.SetSelectedItem(lvwListe.SelectedItems[0].Tag as AnnotatedListItem);
				CloseDropDown();
			}
		}

		/// <summary>
		/// Each user check change toggles the item in the source, so the row and the source's
		/// checked set stay in step one toggle at a time.
		/// </summary>
		private void lvwListe_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			if (IsCheckBoxStyle && _uiEvents.Enabled)
				SourceDropDown.ToggleItemChecked(e.Item.Tag as AnnotatedListItem);
		}


		/// <summary>
		/// When the source refuses the item, the new value is reset to the current one, so the box
		/// keeps its state and no toggle reaches the source.
		/// </summary>
		private void lvwListe_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (IsCheckBoxStyle && _uiEvents.Enabled)
			{
				var litem = lvwListe.Items[e.Index];
				if (litem != null && !SourceDropDown.CanCheckItem(litem.Tag as AnnotatedListItem))
				{
					e.NewValue = e.CurrentValue;
				}
			}
		}

		private void lvwListe_KeyUp(object sender, KeyEventArgs e)
		{
			// KeyUp can still arrive while the form is being disposed; nothing is done then.
			if (IsDisposed || Disposing)
				return;

			if (_uiEvents.Enabled)
			{
				if (IsSingleSelectionStyle)
				{
					if (e.KeyCode == Keys.Return)
					{
						if (lvwListe.SelectedItems.Count > 0)
						{
							SourceDropDown.SetSelectedItem(lvwListe.SelectedItems[0].Tag as AnnotatedListItem);
							CloseDropDown();
						}
					}
				}
				// Checkboxes toggle
				// Ctrl-A: alle markieren
				// Ctrl-N: alle auf unchecked
				// Ctrl-T: alle invertieren
				if (IsCheckBoxStyle)
				{
					if (e.KeyCode == Keys.Return)
					{
						// Return toggles only when exactly one row is selected; with several
						// selected rows it does nothing.
						if (lvwListe.SelectedItems.Count == 1)
						{
							AnnotatedListItem ali = lvwListe.SelectedItems[0].Tag as AnnotatedListItem;
							if (ali != null)
							{
								SourceDropDown.ToggleItemChecked(ali);
								ReReadCheckedTagStatus();
							}
						}
					}
					else if (e.Control && e.KeyCode == Keys.A)
					{
						// Each bulk change happens in the source without row events, so the rows
						// are re-read afterwards to show the new state.
						SourceDropDown.CheckAllItems();
						ReReadCheckedTagStatus();
					}
					else if (e.Control && e.KeyCode == Keys.N)
					{
						SourceDropDown.ClearCheckedItems();
						ReReadCheckedTagStatus();
					}
					else if (e.Control && e.KeyCode == Keys.T)
					{
						SourceDropDown.ToggleAllItems();
						ReReadCheckedTagStatus();
					}
				}
			}
		}

		private void lvwListe_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// This only fires if the header is clickable, which depends on the source's
			// ListHeaderStyle set in the constructor.
			if (IsCheckBoxStyle && e.Column == 0)
			{
				// toggle all items
				SourceDropDown.ToggleAllItems();
				ReReadCheckedTagStatus();
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// HeaderStyle and HoverSelection set here are defaults that the public constructor
		/// overwrites from the source.
		/// </summary>
		private void InitializeComponent()
		{
			this.lvwListe = new CALNETEC.Windows.Forms.ListViews.PELMETRAListView();
			this.SuspendLayout();
			// 
			// lvwListe
			// 
			this.lvwListe.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvwListe.FullRowSelect = true;
			this.lvwListe.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvwListe.HideSelection = false;
			this.lvwListe.HoverSelection = true;
			this.lvwListe.Location = new System.Drawing.Point(0, 0);
			this.lvwListe.Name = "lvwListe";
			this.lvwListe.Size = new System.Drawing.Size(284, 262);
			this.lvwListe.TabIndex = 0;
			this.lvwListe.UseCompatibleStateImageBehavior = false;
			this.lvwListe.View = System.Windows.Forms.View.Details;
			this.lvwListe.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvwListe_ColumnClick);
			this.lvwListe.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvwListe_ItemCheck);
			this.lvwListe.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvwListe_ItemChecked);
			this.lvwListe.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lvwListe_MouseClick);
			this.lvwListe.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvwListe_MouseDoubleClick);
			this.lvwListe.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvwListe_KeyUp);
			// 
			// PELMETRAListDropDownPopupForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(284, 262);
			this.Controls.Add(this.lvwListe);
			this.Name = "PELMETRAListDropDownPopupForm";
			this.ResumeLayout(false);

		}
		#endregion

		#region ListViewItem stuff for ANO
		/// <summary>
		/// A row whose Tag is the AnnotatedListItem; the constructor also builds one with null
		/// solely to define the columns.
		/// </summary>
		[Serializable]
		public class ALIListViewItem : PELMETRAListViewItem
		{
			public AnnotatedListItem ALI
			{
				get { return Tag as AnnotatedListItem; }
			}

			public ALIListViewItem(AnnotatedListItem yALI)
			{
				Tag = yALI;
			}

			/// <summary>
			/// A leading marker in Name picks the font style. A Name beginning with a backslash and
			/// b gives bold, and i, s and u give italic, strikeout and underline; only the first
			/// matching marker counts. The shown text is the name with the formatting characters
			/// stripped, and the description becomes the sub item for the second column.
			/// </summary>
			public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
			{
				// set formatting            
				if (ALI.Name.StartsWith("\\b"))
					FontStyle = FontStyle.Bold;
				else if (ALI.Name.StartsWith("\\i"))
					FontStyle = FontStyle.Italic;
				else if (ALI.Name.StartsWith("\\s"))
					FontStyle = FontStyle.Strikeout;
				else if (ALI.Name.StartsWith("\\u"))
					FontStyle = FontStyle.Underline;

				Text = PELMETRAListDropDown.StripFormattingChars(ALI.Name);
				Add(ALI.Description);

				yClearInternalSubItemsAfterwards = true;
				return true;
			}

			/// <summary>
			/// Defines the two columns, NAME and DESC, in the same order as the text and sub item
			/// set in OnRefreshEffectiveFromTag; the constructor's user-defined width indexes 0 and
			/// 1 refer to them.
			/// </summary>
			public override void ApplyColumnHeaders(CALNETEC.Windows.Forms.ListViews.PELMETRAListView yListView)
			{
				yListView.PELMETRAAddColumnHeader(
                    "NAME",
                    "Name",
                    60,
                    HorizontalAlignment.Left,
                    true,
                    CALNETEC.Windows.Forms.ListViews.PELMETRAListAutoSizeType.None,
                    30,
                    0,
                    CALNETEC.Windows.Forms.ListViews.PELMETRAListSortType.None,
                    "",
                    "");
				yListView.PELMETRAAddColumnHeader(
                    "DESC",
                    "Beschreibung",
                    60,
                    HorizontalAlignment.Left,
                    true,
                    CALNETEC.Windows.Forms.ListViews.PELMETRAListAutoSizeType.None,
                    30,
                    0,
                    CALNETEC.Windows.Forms.ListViews.PELMETRAListSortType.None,
                    "",
                    "");
			}
		}
		#endregion
	}
}
