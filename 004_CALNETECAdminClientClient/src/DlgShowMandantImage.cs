/*
 * A fixed dialog edits a picture and a URL for a Mandant on two tabs. The picture tab draws the
 * current picture scaled into a panel and offers buttons to clear it or to load one from a file. A
 * loaded picture is re-encoded through an in-memory TIFF and, if it is larger than 474×104, shrunk
 * to fit that size with its aspect ratio kept. The URL is copied from the text box into ImageURL
 * only when OK is clicked, but picture changes take effect at once.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.AdminClient.Client
{
	/// <summary>
	/// Anzeige des Bildes eines Mandanten
	/// </summary>
	public class DlgShowMandantImage : FormWithCALNETECIcon
	{
		private System.Windows.Forms.Panel panelImage;
		private System.Windows.Forms.Button btSelectImage;
		private System.Windows.Forms.Button btNoImage;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.TabControl tcMain;
		private System.Windows.Forms.TabPage tpImage;
		private System.Windows.Forms.TabPage tpURL;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label lbURL;
		private System.Windows.Forms.TextBox txtURL;

		/// <summary>
		/// Once a file is loaded, the dialog owns this picture, and loading another one disposes
		/// it.
		/// </summary>
		private Image			_imageToShow;
		private string			_imageURL = "";

		/// <summary>
		/// Constructor
		/// </summary>
		public DlgShowMandantImage()
		{
			InitializeComponent();
		}

		// Räumt die verwendeten Ressourcen auf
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

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelImage = new System.Windows.Forms.Panel();
			this.btSelectImage = new System.Windows.Forms.Button();
			this.btNoImage = new System.Windows.Forms.Button();
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.tcMain = new System.Windows.Forms.TabControl();
			this.tpImage = new System.Windows.Forms.TabPage();
			this.tpURL = new System.Windows.Forms.TabPage();
			this.panel2 = new System.Windows.Forms.Panel();
			this.txtURL = new System.Windows.Forms.TextBox();
			this.lbURL = new System.Windows.Forms.Label();
			this.tcMain.SuspendLayout();
			this.tpImage.SuspendLayout();
			this.tpURL.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelImage
			// 
			this.panelImage.Location = new System.Drawing.Point(8, 8);
			this.panelImage.Name = "panelImage";
			this.panelImage.Size = new System.Drawing.Size(474, 104);
			this.panelImage.TabIndex = 0;
			this.panelImage.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
			// 
			// btSelectImage
			// 
			this.btSelectImage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btSelectImage.Location = new System.Drawing.Point(88, 120);
			this.btSelectImage.Name = "btSelectImage";
			this.btSelectImage.Size = new System.Drawing.Size(136, 23);
			this.btSelectImage.TabIndex = 1;
			this.btSelectImage.Text = "Bild auswählen ...";
			this.btSelectImage.Click += new System.EventHandler(this.btSelectImage_Click);
			// 
			// btNoImage
			// 
			this.btNoImage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btNoImage.Location = new System.Drawing.Point(8, 120);
			this.btNoImage.Name = "btNoImage";
			this.btNoImage.Size = new System.Drawing.Size(75, 23);
			this.btNoImage.TabIndex = 2;
			this.btNoImage.Text = "Kein Bild";
			this.btNoImage.Click += new System.EventHandler(this.btNoImage_Click);
			// 
			// btOK
			// 
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOK.Location = new System.Drawing.Point(319, 3);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 23);
			this.btOK.TabIndex = 3;
			this.btOK.Text = "OK";
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(407, 3);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.TabIndex = 4;
			this.btCancel.Text = "Abbrechen";
			// 
			// openFileDialog
			// 
			this.openFileDialog.RestoreDirectory = true;
			this.openFileDialog.Title = "Bitte wählen Sie die Bilddatei ...";
			// 
			// tcMain
			// 
			this.tcMain.Controls.Add(this.tpImage);
			this.tcMain.Controls.Add(this.tpURL);
			this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tcMain.Location = new System.Drawing.Point(0, 0);
			this.tcMain.Name = "tcMain";
			this.tcMain.SelectedIndex = 0;
			this.tcMain.Size = new System.Drawing.Size(488, 178);
			this.tcMain.TabIndex = 5;
			// 
			// tpImage
			// 
			this.tpImage.Controls.Add(this.btNoImage);
			this.tpImage.Controls.Add(this.btSelectImage);
			this.tpImage.Controls.Add(this.panelImage);
			this.tpImage.Location = new System.Drawing.Point(4, 22);
			this.tpImage.Name = "tpImage";
			this.tpImage.Padding = new System.Windows.Forms.Padding(3);
			this.tpImage.Size = new System.Drawing.Size(480, 152);
			this.tpImage.TabIndex = 0;
			this.tpImage.Text = "Anmeldebild";
			this.tpImage.UseVisualStyleBackColor = true;
			// 
			// tpURL
			// 
			this.tpURL.Controls.Add(this.lbURL);
			this.tpURL.Controls.Add(this.txtURL);
			this.tpURL.Location = new System.Drawing.Point(4, 22);
			this.tpURL.Name = "tpURL";
			this.tpURL.Padding = new System.Windows.Forms.Padding(3);
			this.tpURL.Size = new System.Drawing.Size(480, 152);
			this.tpURL.TabIndex = 1;
			this.tpURL.Text = "URL";
			this.tpURL.UseVisualStyleBackColor = true;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.btCancel);
			this.panel2.Controls.Add(this.btOK);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 178);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(488, 34);
			this.panel2.TabIndex = 6;
			// 
			// txtURL
			// 
			this.txtURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.None | System.Windows.Forms.AnchorStyles.Top) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtURL.Location = new System.Drawing.Point(51, 10);
			this.txtURL.Name = "txtURL";
			this.txtURL.Size = new System.Drawing.Size(427, 21);
			this.txtURL.TabIndex = 0;
			// 
			// lbURL
			// 
			this.lbURL.AutoSize = true;
			this.lbURL.Location = new System.Drawing.Point(6, 13);
			this.lbURL.Name = "lbURL";
			this.lbURL.Size = new System.Drawing.Size(30, 13);
			this.lbURL.TabIndex = 1;
			this.lbURL.Text = "URL:";
			// 
			// DlgShowMandantImage
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(488, 212);
			this.ControlBox = false;
			this.Controls.Add(this.tcMain);
			this.Controls.Add(this.panel2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "DlgShowMandantImage";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Bild für Mandant";
			this.tcMain.ResumeLayout(false);
			this.tpImage.ResumeLayout(false);
			this.tpURL.ResumeLayout(false);
			this.tpURL.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Setzt oder ruft das Bild ab, das in dem Fenster angezeigt werden soll.
		/// </summary>
		public Image ImageToShow
		{
			set
			{
				_imageToShow = value;
			}
			get
			{
				return _imageToShow;
			}
		}

		/// <summary>
		/// Setzt oder ruft die URL zum Bild ab, das in dem Fenster angezeigt werden soll.
		/// </summary>
		public string ImageURL
		{
			set
			{
				// The text box is filled as well, so the dialog opens showing the URL that was
				// passed in.
				_imageURL = value;
				this.txtURL.Text = _imageURL;
			}
			get
			{
				return _imageURL;
			}
		}

		private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Rectangle	rect	= this.panelImage.ClientRectangle;

			if (this._imageToShow != null)
			{
				// The picture fills the panel height unless that makes it too wide. For example,
				// in a 474×104 panel, a 200×100 picture becomes 208×104 drawn at x=266, and a
				// 1000×100 picture is capped at 474×47.4. The drawn picture is right-aligned at
				// the top.
				float	imageRatio	= (float)_imageToShow.Width / (float)_imageToShow.Height;
				float	resHeight	= rect.Height;
				float	resWidth	= resHeight * imageRatio;

				if (resWidth > (float)rect.Width)
				{
					resWidth	= (float)rect.Width;
					resHeight	= resWidth / imageRatio;
				}
				RectangleF	resRect		= new RectangleF(
					(float) rect.Left + (float) rect.Width - resWidth,
					(float) rect.Top,
					resWidth,
					resHeight);

				e.Graphics.DrawImage(_imageToShow,resRect);
			}
		}

		private void btNoImage_Click(object sender, System.EventArgs e)
		{
			// The reference is only dropped, not disposed, and Invalidate repaints the panel
			// empty.
			ImageToShow = null;
			panelImage.Invalidate();
		}

		private void btSelectImage_Click(object sender, System.EventArgs e)
		{
			if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				bool	ok = false;
				try
				{
					// Image.FromFile keeps the file open until it is disposed, so the picture is
					// copied into a memory stream that the new image reads from once the using
					// block releases the file.
					using (Image bitmap = Image.FromFile(openFileDialog.FileName))
					{
						if (bitmap != null)
						{

							System.IO.MemoryStream	stream = new System.IO.MemoryStream();
							bitmap.Save(stream,System.Drawing.Imaging.ImageFormat.Tiff);
							CALNETEC.Common.StreamHelper.Rewind(stream);
							Image resImage = Image.FromStream(stream);

							// For example, 500×300 gives ratio 0.6 and width 474, height 284;
							// since that is over 104, the height becomes 104 and the width 173.
							if (resImage.Width > 474 || resImage.Height > 104)
							{
								float	ratio		= (float)resImage.Height / (float)resImage.Width;
								int		resWidth	= 474;
							
								int		resHeight	= Convert.ToInt32(resWidth * ratio);

								if (resHeight > 104)
								{
									resHeight	= 104;
									resWidth	= Convert.ToInt32(resHeight / ratio);
								}

								// The scaled bitmap uses a 32 bit ARGB pixel format.
								Bitmap	resBitmap	= new Bitmap(resWidth,resHeight,System.Drawing.Imaging.PixelFormat.Format32bppArgb);
								System.Drawing.Graphics.FromImage(resBitmap).DrawImage(resImage,new Rectangle(0,0,resWidth,resHeight));
								resImage.Dispose();
								resImage		= resBitmap;
							}

							if (_imageToShow != null)
							{
								_imageToShow.Dispose();
								_imageToShow	= null;
							}
							_imageToShow	= resImage;

							panelImage.Invalidate();
							ok				= true;
						}
					}
				}
				catch (Exception ex)
				{
					CALNETEC.Common.DebugLog.WriteLine("Fehler:\r\n{0}",new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				}
				// The error message appears whenever loading or scaling threw.
				if (!ok)
				{
					MessageBox.Show(this,"Das Bild konnte nicht geladen werden!","",MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
			}
		}

		private void btOK_Click(object sender, System.EventArgs e)
		{
			// btOK has DialogResult OK, so the dialog closes right after this copy.
			ImageURL	= txtURL.Text;
		}
	}
}
