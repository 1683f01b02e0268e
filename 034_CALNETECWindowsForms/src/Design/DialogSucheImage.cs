/*
 * Searches every partition of an image store for image paths that contain the typed text, ignoring
 * case, and lists the matches with the store's own icons. Store must be set before the form loads,
 * because OnLoad takes the store's native image list for the list view. Two radio buttons switch
 * the results between list view and small-icon view.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Design
{
	public class DialogSucheImage : FormBase
	{
		private System.Windows.Forms.ListView lvErgebnisse;
		private System.Windows.Forms.Label lbSucheText;
		private System.Windows.Forms.TextBox txtSuchetext;
		private System.Windows.Forms.Button btSuche;
		private System.Windows.Forms.RadioButton radListe;
		private System.Windows.Forms.RadioButton radSmall;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		ImageListStore _store;

		public DialogSucheImage()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Detaches the store's image list before disposing, since that list belongs to the
			// store and not to this form.
			if ( lvErgebnisse != null )
			{
				lvErgebnisse.SmallImageList = null;
			}
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lvErgebnisse = new System.Windows.Forms.ListView();
			this.lbSucheText = new System.Windows.Forms.Label();
			this.txtSuchetext = new System.Windows.Forms.TextBox();
			this.btSuche = new System.Windows.Forms.Button();
			this.radListe = new System.Windows.Forms.RadioButton();
			this.radSmall = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// lvErgebnisse
			// 
			this.lvErgebnisse.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvErgebnisse.Location = new System.Drawing.Point(15, 36);
			this.lvErgebnisse.Name = "lvErgebnisse";
			this.lvErgebnisse.Size = new System.Drawing.Size(384, 218);
			this.lvErgebnisse.TabIndex = 0;
			this.lvErgebnisse.UseCompatibleStateImageBehavior = false;
			this.lvErgebnisse.View = System.Windows.Forms.View.SmallIcon;
			// 
			// lbSucheText
			// 
			this.lbSucheText.Location = new System.Drawing.Point(12, 9);
			this.lbSucheText.Name = "lbSucheText";
			this.lbSucheText.Size = new System.Drawing.Size(63, 20);
			this.lbSucheText.TabIndex = 1;
			this.lbSucheText.Text = "Suche:";
			this.lbSucheText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtSuchetext
			// 
			this.txtSuchetext.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtSuchetext.Location = new System.Drawing.Point(58, 10);
			this.txtSuchetext.Name = "txtSuchetext";
			this.txtSuchetext.Size = new System.Drawing.Size(260, 21);
			this.txtSuchetext.TabIndex = 2;
			// 
			// btSuche
			// 
			this.btSuche.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btSuche.Location = new System.Drawing.Point(324, 8);
			this.btSuche.Name = "btSuche";
			this.btSuche.Size = new System.Drawing.Size(75, 23);
			this.btSuche.TabIndex = 3;
			this.btSuche.Text = "Suchen";
			this.btSuche.UseVisualStyleBackColor = true;
			this.btSuche.Click += new System.EventHandler(this.btSuche_Click);
			// 
			// radListe
			// 
			this.radListe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.radListe.AutoSize = true;
			this.radListe.Location = new System.Drawing.Point(15, 260);
			this.radListe.Name = "radListe";
			this.radListe.Size = new System.Drawing.Size(47, 17);
			this.radListe.TabIndex = 4;
			this.radListe.Text = "Liste";
			this.radListe.UseVisualStyleBackColor = true;
			this.radListe.CheckedChanged += new System.EventHandler(this.radListe_CheckedChanged);
			// 
			// radSmall
			// 
			this.radSmall.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.radSmall.AutoSize = true;
			this.radSmall.Checked = true;
			this.radSmall.Location = new System.Drawing.Point(81, 260);
			this.radSmall.Name = "radSmall";
			this.radSmall.Size = new System.Drawing.Size(96, 17);
			this.radSmall.TabIndex = 4;
			this.radSmall.TabStop = true;
			this.radSmall.Text = "Kleine Symbole";
			this.radSmall.UseVisualStyleBackColor = true;
			this.radSmall.CheckedChanged += new System.EventHandler(this.radSmall_CheckedChanged);
			// 
			// DialogSucheImage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(411, 285);
			this.Controls.Add(this.radSmall);
			this.Controls.Add(this.radListe);
			this.Controls.Add(this.btSuche);
			this.Controls.Add(this.txtSuchetext);
			this.Controls.Add(this.lbSucheText);
			this.Controls.Add(this.lvErgebnisse);
			this.MinimumSize = new System.Drawing.Size(419, 319);
			this.Name = "DialogSucheImage";
			this.Text = "DialogSucheImage";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
			// Fails if Store was not set before the form is shown.
			lvErgebnisse.SmallImageList = _store.NativeImageList;
		}

		private void ClearItems()
		{
			lvErgebnisse.Items.Clear();
		}

		private void AddErgebnis( string yStoreKeyPath )
		{
			ListViewItem lvItm;
			lvItm = new ListViewItem( yStoreKeyPath );
			// The item's icon index is taken from the store for that key path.
			lvItm.ImageIndex = _store.GetEnsuredImageIndex( yStoreKeyPath );
			lvErgebnisse.Items.Add( lvItm );
		}

		private void btSuche_Click(object sender, System.EventArgs e)
		{
			ImageListStorePartition part;
			string s;
			ImageListStoreKeyPath[] k;
			string search;

			this.ClearItems();
			// Both the search text and each path are upper-cased for the comparison; an empty
			// search matches every path, because IndexOf of an empty string returns 0.
			search = this.txtSuchetext.Text.Trim().ToUpper();
			foreach( object _part in _store.Partitions )
			{
				part = (ImageListStorePartition)_part;
				k = part.Images.GetAllImagePaths();
				foreach (ImageListStoreKeyPath _s in k)
				{
					s = _s.FullPath;
					if ( s.ToUpper().IndexOf( search ) >= 0 )
					{
						AddErgebnis( s );
					}
				}
			}
		}

		public ImageListStore Store
		{
			get
			{
				return _store;
			}
			set
			{
				_store = value;
			}
		}

		/// <summary>
		/// Small icons are the default view when neither radio button is checked.
		/// </summary>
		private void Relist()
		{
			View _v;
			_v = View.SmallIcon;

			if ( radListe.Checked )
			{
				_v = View.List;
			}
			else if ( radSmall.Checked )
			{
				_v = View.SmallIcon;
			}

			lvErgebnisse.View = _v;
		}

		private void radSmall_CheckedChanged(object sender, System.EventArgs e)
		{
			Relist();
		}

		private void radListe_CheckedChanged(object sender, System.EventArgs e)
		{
			Relist();
		}
	}
}
