/*
 * Lets the user edit the images of one image-list-store partition in a dialog, working on a cloned
 * copy of the partition's collection. Every add, remove, move and rename changes the clone and
 * then the list view is rebuilt from it by RefreshListView, so the clone is the only source of
 * truth while the dialog is open. Each list item's Tag holds the collection's holder for that
 * image, which lets a rename in the list view write the new key straight into the clone. Only the
 * OK button copies the clone back into the partition; cancelling leaves the partition as it was.
 */
namespace CALNETEC.Windows.Forms.Design
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;

	/// <summary>
	/// Summary description for DialogEditImageListStore.
	/// </summary>
	public class DialogEditImageListStore : System.Windows.Forms.Form
	{
		#region Private Member
		/// <summary>
		/// Counter that is lowered while the list view is rebuilt and raised again afterwards.
		/// </summary>
		private int _disableEvents;
		private ImageListStorePartition _partition;
		private ImageListStoreImageCollection _imagesToEdit;
		#endregion
		#region Control-Variablen
		private System.Windows.Forms.ListView lbImages;
		private System.Windows.Forms.Panel panEdit;
		private System.Windows.Forms.Panel panButtons;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Panel panEditImage;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.Button btAdd;
		private System.Windows.Forms.Button btRemove;
		private System.Windows.Forms.Button btMoveUp;
		private System.Windows.Forms.Button btMoveDown;
		private System.Windows.Forms.OpenFileDialog openImageDialog;
		private System.Windows.Forms.ImageList ilListe;
		#endregion
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.Windows.Forms.ContextMenu cmListView;
		private System.Windows.Forms.MenuItem miRename;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem miLoeschen;
		private bool _labelEditing;



		#region Constructor / Destructor
		public DialogEditImageListStore( ImageListStorePartition yPartition )
		{
			_partition = yPartition;
			// Edits go to this clone; the partition itself is only changed in btOK_Click.
			_imagesToEdit = yPartition.Images.Clone() as ImageListStoreImageCollection;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The title shows the partition's site name, or empty quotes when the partition has no
			// site.
			string partName = "";
			if ( yPartition.Site != null )
			{
				partName = yPartition.Site.Name;
			}
			this.Text = String.Format( "Partition \"{0}\"", partName );
			this.RefreshListView();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion



		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lbImages = new System.Windows.Forms.ListView();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.cmListView = new System.Windows.Forms.ContextMenu();
			this.miRename = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.miLoeschen = new System.Windows.Forms.MenuItem();
			this.ilListe = new System.Windows.Forms.ImageList(this.components);
			this.panEdit = new System.Windows.Forms.Panel();
			this.panEditImage = new System.Windows.Forms.Panel();
			this.btAdd = new System.Windows.Forms.Button();
			this.btRemove = new System.Windows.Forms.Button();
			this.btMoveUp = new System.Windows.Forms.Button();
			this.btMoveDown = new System.Windows.Forms.Button();
			this.panButtons = new System.Windows.Forms.Panel();
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.openImageDialog = new System.Windows.Forms.OpenFileDialog();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.panEdit.SuspendLayout();
			this.panEditImage.SuspendLayout();
			this.panButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// lbImages
			// 
			this.lbImages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName});
			this.lbImages.ContextMenu = this.cmListView;
			this.lbImages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbImages.FullRowSelect = true;
			this.lbImages.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lbImages.HideSelection = false;
			this.lbImages.LabelEdit = true;
			this.lbImages.Location = new System.Drawing.Point(8, 8);
			this.lbImages.Name = "lbImages";
			this.lbImages.Size = new System.Drawing.Size(696, 486);
			this.lbImages.SmallImageList = this.ilListe;
			this.lbImages.TabIndex = 0;
			this.lbImages.UseCompatibleStateImageBehavior = false;
			this.lbImages.View = System.Windows.Forms.View.List;
			this.lbImages.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lbImages_AfterLabelEdit);
			this.lbImages.SelectedIndexChanged += new System.EventHandler(this.lbImages_SelectedIndexChanged);
			// 
			// colName
			// 
			this.colName.Text = "Key";
			this.colName.Width = 150;
			// 
			// cmListView
			// 
			this.cmListView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miRename,
            this.menuItem1,
            this.miLoeschen});
			// 
			// miRename
			// 
			this.miRename.Index = 0;
			this.miRename.Shortcut = System.Windows.Forms.Shortcut.F2;
			this.miRename.Text = "Umbenennen";
			this.miRename.Click += new System.EventHandler(this.miRename_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// miLoeschen
			// 
			this.miLoeschen.Index = 2;
			this.miLoeschen.Shortcut = System.Windows.Forms.Shortcut.CtrlDel;
			this.miLoeschen.Text = "Löschen";
			this.miLoeschen.Click += new System.EventHandler(this.miLoeschen_Click);
			// 
			// ilListe
			// 
			this.ilListe.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.ilListe.ImageSize = new System.Drawing.Size(16, 16);
			this.ilListe.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// panEdit
			// 
			this.panEdit.Controls.Add(this.lbImages);
			this.panEdit.Controls.Add(this.panEditImage);
			this.panEdit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panEdit.Location = new System.Drawing.Point(0, 0);
			this.panEdit.Name = "panEdit";
			this.panEdit.Padding = new System.Windows.Forms.Padding(8);
			this.panEdit.Size = new System.Drawing.Size(800, 502);
			this.panEdit.TabIndex = 1;
			// 
			// panEditImage
			// 
			this.panEditImage.Controls.Add(this.btAdd);
			this.panEditImage.Controls.Add(this.btRemove);
			this.panEditImage.Controls.Add(this.btMoveUp);
			this.panEditImage.Controls.Add(this.btMoveDown);
			this.panEditImage.Dock = System.Windows.Forms.DockStyle.Right;
			this.panEditImage.Location = new System.Drawing.Point(704, 8);
			this.panEditImage.Name = "panEditImage";
			this.panEditImage.Size = new System.Drawing.Size(88, 486);
			this.panEditImage.TabIndex = 1;
			// 
			// btAdd
			// 
			this.btAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btAdd.Location = new System.Drawing.Point(8, 8);
			this.btAdd.Name = "btAdd";
			this.btAdd.Size = new System.Drawing.Size(80, 23);
			this.btAdd.TabIndex = 0;
			this.btAdd.Text = "Hinzufügen";
			this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
			// 
			// btRemove
			// 
			this.btRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btRemove.Location = new System.Drawing.Point(8, 40);
			this.btRemove.Name = "btRemove";
			this.btRemove.Size = new System.Drawing.Size(80, 23);
			this.btRemove.TabIndex = 0;
			this.btRemove.Text = "Entfernen";
			this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
			// 
			// btMoveUp
			// 
			this.btMoveUp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btMoveUp.Location = new System.Drawing.Point(8, 72);
			this.btMoveUp.Name = "btMoveUp";
			this.btMoveUp.Size = new System.Drawing.Size(80, 23);
			this.btMoveUp.TabIndex = 0;
			this.btMoveUp.Text = "Nach oben";
			this.btMoveUp.Click += new System.EventHandler(this.btMoveUp_Click);
			// 
			// btMoveDown
			// 
			this.btMoveDown.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btMoveDown.Location = new System.Drawing.Point(8, 104);
			this.btMoveDown.Name = "btMoveDown";
			this.btMoveDown.Size = new System.Drawing.Size(80, 23);
			this.btMoveDown.TabIndex = 0;
			this.btMoveDown.Text = "Nach unten";
			this.btMoveDown.Click += new System.EventHandler(this.btMoveDown_Click);
			// 
			// panButtons
			// 
			this.panButtons.Controls.Add(this.btOK);
			this.panButtons.Controls.Add(this.btCancel);
			this.panButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panButtons.Location = new System.Drawing.Point(0, 502);
			this.panButtons.Name = "panButtons";
			this.panButtons.Size = new System.Drawing.Size(800, 40);
			this.panButtons.TabIndex = 2;
			// 
			// btOK
			// 
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOK.Location = new System.Drawing.Point(632, 8);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 23);
			this.btOK.TabIndex = 0;
			this.btOK.Text = "OK";
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(720, 8);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.TabIndex = 0;
			this.btCancel.Text = "Abbrechen";
			// 
			// openImageDialog
			// 
			this.openImageDialog.Filter = "Symboldateien|*.ico";
			this.openImageDialog.Multiselect = true;
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// DialogEditImageListStore
			// 
			this.AcceptButton = this.btOK;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(800, 542);
			this.Controls.Add(this.panEdit);
			this.Controls.Add(this.panButtons);
			this.Name = "DialogEditImageListStore";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ImageListStore bearbeiten";
			this.panEdit.ResumeLayout(false);
			this.panEditImage.ResumeLayout(false);
			this.panButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Rebuilds the image list and the items from the clone, keeping image i and item i at the
		/// same index. The first selected index is kept: with index 3 selected and five images,
		/// item 3 is selected again; with nothing selected, item 0 is selected; if the old index is
		/// now past the end, nothing is selected.
		/// </summary>
		private void RefreshListView()
		{
			this._disableEvents--;
			// The finally block restores the counter even when the rebuild throws.
			try
			{
				int selIdx = -1;
				if ( this.lbImages.SelectedIndices.Count > 0 )
				{
					selIdx = this.lbImages.SelectedIndices[0];
				}

				ilListe.Images.Clear();
				lbImages.Items.Clear();
				for ( int i = 0; i < _imagesToEdit.Count; i++ )
				{
					Image img = _imagesToEdit[i];
					ilListe.Images.Add( _imagesToEdit[i], Color.Transparent );
                    ListViewItem lvItem = new ListViewItem( _imagesToEdit.GetKeyAt( i ) );
					lvItem.Tag = _imagesToEdit.GetHolderAt( i );
					lvItem.ImageIndex = i;
					lbImages.Items.Add( lvItem );

					if ( ( selIdx < 0 )
						|| ( selIdx == i ) )
					{
						// Once selIdx is set, only the item whose index matches it is selected in
						// later passes.
						lbImages.SelectedItems.Clear();
						selIdx = i;
						lvItem.Focused = true;
						lvItem.Selected = true;
					}
				}
			}
			finally
			{
				this._disableEvents++;
			}
		}

		/// <summary>
		/// Adds each chosen icon file (several may be picked) as a 16x16 image keyed by its file
		/// name without extension.
		/// </summary>
		private void btAdd_Click(object sender, System.EventArgs e)
		{
			if ( this.openImageDialog.ShowDialog( this ) == DialogResult.OK )
			{
				Icon icon;
				Image img;
                foreach( string fn in this.openImageDialog.FileNames )
				{
					icon = new Icon( fn );
					icon = new Icon( icon, 16, 16 ); 
					// The icon passes through the image list to become an Image, then is removed
					// again so the list still matches the clone's order until the rebuild.
					ilListe.Images.Add( icon );
					img = ilListe.Images[ ilListe.Images.Count-1 ];
					ilListe.Images.RemoveAt( ilListe.Images.Count-1 );
					_imagesToEdit.AddImage( img, Path.GetFileNameWithoutExtension( fn ) );
				}
				this.RefreshListView();
			}
		}

		private void btOK_Click(object sender, System.EventArgs e)
		{
			// Copies the edited clone back into the partition; this is the only place the
			// partition changes.
			_partition.Images.ImportForm( _imagesToEdit );
		}

		/// <summary>
		/// Enables the buttons and menu items to match the current selection.
		/// </summary>
		private void XableControls()
		{
			bool selected;
			bool first;
			bool last;

			selected = this.lbImages.SelectedIndices.Count > 0;
            // With no selection, first and last are both false, so both move buttons are enabled.
            first = selected && ( this.lbImages.SelectedIndices[ 0 ] <= 0 );
            last = selected && ( this.lbImages.SelectedIndices[ this.lbImages.SelectedIndices.Count - 1 ] >= this.lbImages.Items.Count - 1 );
			this.btAdd.Enabled = true;
			this.btRemove.Enabled = selected;
			this.miLoeschen.Enabled = selected;
			this.miRename.Enabled = selected;
			this.btMoveUp.Enabled = !first;
			this.btMoveDown.Enabled = !last;
			this.miRename.Enabled = selected;
		}

		private void lbImages_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			XableControls();
		}

		/// <summary>
		/// Removes the selected images from the highest index down, so earlier removals do not
		/// shift the indices still waiting. After removing 5 and then 2, tmpIdx is 2 and the item
		/// that moved into slot 2 is selected, if one exists.
		/// </summary>
		private void btRemove_Click(object sender, System.EventArgs e)
		{
			ArrayList selIdx;
			int tmpIdx;

			selIdx = new ArrayList();
			foreach ( ListViewItem lvItem in this.lbImages.SelectedItems )
			{
				selIdx.Add( lvItem.Index );
			}
			selIdx.Sort();
			selIdx.Reverse();
			tmpIdx = 0;
			foreach ( int idx in selIdx )
			{
				_imagesToEdit.RemoveImageAt( idx );
				tmpIdx = idx;
			}
			RefreshListView();
			if ( ( tmpIdx >= 0 ) && ( tmpIdx < this.lbImages.Items.Count ) )
			{
				this.lbImages.Items[ tmpIdx ].Focused = true;
				this.lbImages.Items[ tmpIdx ].Selected = true;
			}
		}

		/// <summary>
		/// Moves each selected image one place up in the order SelectedItems gives, with slot 0 as
		/// the floor. MoveImage returns the final index, which is reselected after the rebuild, and
		/// the last one gets the focus.
		/// </summary>
		private void btMoveUp_Click(object sender, System.EventArgs e)
		{
			ArrayList selIdx;
			ArrayList newIdx;
			int idx;
			int tgtIdx;

			selIdx = new ArrayList();
			foreach ( ListViewItem lvItem in this.lbImages.SelectedItems )
			{
				selIdx.Add( lvItem.Index );
			}

			newIdx = new ArrayList();
			foreach ( int i in selIdx )
			{
				idx = i;
				tgtIdx = idx-1;
				if ( tgtIdx < 0 )
				{
					tgtIdx = 0;
				}
				tgtIdx = _imagesToEdit.MoveImage( idx, tgtIdx );
				newIdx.Add( tgtIdx );
			}
			RefreshListView();
			if ( newIdx.Count > 0 )
			{
				this.lbImages.SelectedItems.Clear();
				int lastIdx = -1;
				foreach ( int ix in newIdx )
				{
					this.lbImages.Items[ ix ].Selected = true;
					lastIdx = ix;
				}

				if ( lastIdx >= 0 )
				{
					this.lbImages.Items[ lastIdx ].Focused = true;
				}
			}
		}

		/// <summary>
		/// Moves each selected image one place down, starting with the highest index. With 2 and 3
		/// selected among five images, 3 moves to 4 first and then 2 moves to 3, so the two stay
		/// next to each other.
		/// </summary>
		private void btMoveDown_Click(object sender, System.EventArgs e)
		{
			ArrayList selIdx;
			ArrayList newIdx;
			int idx;
			int tgtIdx;

			selIdx = new ArrayList();
			foreach ( ListViewItem lvItem in this.lbImages.SelectedItems )
			{
				selIdx.Add( lvItem.Index );
			}

			selIdx.Sort();

			newIdx = new ArrayList();
			for ( int i = selIdx.Count-1; i >= 0; i-- )
			{
				idx = (int)selIdx[ i ];
				tgtIdx = idx+1;
				if ( tgtIdx >= this.lbImages.Items.Count )
				{
					tgtIdx = this.lbImages.Items.Count-1;
				}
				tgtIdx = _imagesToEdit.MoveImage( idx, tgtIdx );
				newIdx.Add( tgtIdx );
			}
			RefreshListView();
			if ( newIdx.Count > 0 )
			{
				this.lbImages.SelectedItems.Clear();
				int lastIdx = -1;
				foreach ( int ix in newIdx )
				{
					this.lbImages.Items[ ix ].Selected = true;
					lastIdx = ix;
				}

				if ( lastIdx >= 0 )
				{
					this.lbImages.Items[ lastIdx ].Focused = true;
				}
			}
		}

		/// <summary>
		/// A null label means the edit was cancelled and the key is left alone; otherwise the new
		/// key goes into the holder stored in the item's Tag. Any exception is shown in a message
		/// box.
		/// </summary>
		private void lbImages_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			_labelEditing = false;
			try
			{
			ListViewItem lvi = null;

			if ( ( e.Item >= 0 )
				&& ( e.Item < this.lbImages.Items.Count ) )
			{
				lvi = this.lbImages.Items[ e.Item ];
			}

			if ( ( lvi != null )
				&& ( e.Label != null ) )
			{
				ImageListStoreImageCollection.ImageHolder imh;

                imh = lvi.Tag as ImageListStoreImageCollection.ImageHolder;
                if ( imh != null )
				{
                    imh.Key = e.Label;
				}
			}
			}
			catch (Exception ex)
			{
                MessageBox.Show( ex.ToString() );
			}
		}

		/// <summary>
		/// Starts an in-place rename of the first selected item and records that an edit is in
		/// progress.
		/// </summary>
		private void miRename_Click(object sender, System.EventArgs e)
		{
			if ( this.lbImages.SelectedItems.Count > 0 )
			{
				_labelEditing = true;
				this.lbImages.SelectedItems[ 0 ].BeginEdit();
			}
		}

		/// <summary>
		/// Ctrl+Del is ignored during a rename, so it cannot remove the item whose text is being
		/// edited.
		/// </summary>
		private void miLoeschen_Click(object sender, System.EventArgs e)
		{
			if ( !_labelEditing )
			{
				btRemove.PerformClick();
			}
		}
	}
}
