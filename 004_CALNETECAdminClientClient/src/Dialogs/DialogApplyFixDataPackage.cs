/*
 * Shows a dialog listing the KnownFixDataPackInfo entries passed to the constructor, one row per
 * entry, from which the user can select several. The constructor fills the list once through
 * InitForm, which keeps each info object in its row's Tag. After the dialog closes,
 * SelectedKnownFixDataPackages builds a collection from the Tags of the selected rows. OK and
 * Cancel only close the form, and the result comes from each button's DialogResult.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Environment.Data.FixData;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	public class DialogApplyFixDataPackage : FormWithCALNETECIcon
	{
		#region private fields

		private System.Windows.Forms.ListView lstKnownFixDataPackages;
		private System.Windows.Forms.GroupBox grpKnownFixDataPackages;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		KnownFixDataPackInfoCollection _fdpic;
		private System.Windows.Forms.ColumnHeader ColName;
		private System.Windows.Forms.ColumnHeader colPartitionname;
		private System.Windows.Forms.ColumnHeader colVersion;
		private System.Windows.Forms.ColumnHeader colAppCulture;
		private System.Windows.Forms.ColumnHeader colFileName;
		private System.ComponentModel.Container components = null;

		#endregion

		#region construction and destruction

		/// <param name="yFixDataPackageInfoCollection"></param>
		public DialogApplyFixDataPackage(KnownFixDataPackInfoCollection yFixDataPackageInfoCollection)
		{
			InitializeComponent();
			_fdpic = yFixDataPackageInfoCollection;
			InitForm();
		}
		#endregion

		#region properties

		public KnownFixDataPackInfoCollection SelectedKnownFixDataPackages
		{
			get
			{
				// Builds a new collection on each read, so it reflects the current selection. The
				// cast relies on InitForm having stored a KnownFixDataPackInfo in every row's Tag.
				KnownFixDataPackInfoCollection selectedKnownFixDataPackages = new KnownFixDataPackInfoCollection();

				foreach(ListViewItem knownFixDataPackageListViewItem in lstKnownFixDataPackages.SelectedItems)
				{
					selectedKnownFixDataPackages.Add((KnownFixDataPackInfo)knownFixDataPackageListViewItem.Tag);
				}

				return selectedKnownFixDataPackages;
			}
		}
		#endregion
		
		#region protected members

		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) components.Dispose();
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			this.lstKnownFixDataPackages = new System.Windows.Forms.ListView();
			this.ColName = new System.Windows.Forms.ColumnHeader();
			this.colPartitionname = new System.Windows.Forms.ColumnHeader();
			this.colVersion = new System.Windows.Forms.ColumnHeader();
			this.colAppCulture = new System.Windows.Forms.ColumnHeader();
			this.colFileName = new System.Windows.Forms.ColumnHeader();
			this.grpKnownFixDataPackages = new System.Windows.Forms.GroupBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpKnownFixDataPackages.SuspendLayout();
			this.SuspendLayout();
			// 
			// lstKnownFixDataPackages
			// 
			this.lstKnownFixDataPackages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstKnownFixDataPackages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																									  this.ColName,
																									  this.colPartitionname,
																									  this.colVersion,
																									  this.colAppCulture,
																									  this.colFileName});
			this.lstKnownFixDataPackages.Location = new System.Drawing.Point(12, 20);
			this.lstKnownFixDataPackages.Name = "lstKnownFixDataPackages";
			this.lstKnownFixDataPackages.Size = new System.Drawing.Size(534, 267);
			this.lstKnownFixDataPackages.TabIndex = 0;
			this.lstKnownFixDataPackages.View = System.Windows.Forms.View.Details;
			// 
			// ColName
			// 
			this.ColName.Text = "Name";
			this.ColName.Width = 109;
			// 
			// colPartitionname
			// 
			this.colPartitionname.Text = "PartitionName";
			this.colPartitionname.Width = 115;
			// 
			// colVersion
			// 
			this.colVersion.Text = "Version";
			this.colVersion.Width = 117;
			// 
			// colAppCulture
			// 
			this.colAppCulture.Text = "ApplicationCulture";
			this.colAppCulture.Width = 102;
			// 
			// colFileName
			// 
			this.colFileName.Text = "FileName";
			// 
			// grpKnownFixDataPackages
			// 
			this.grpKnownFixDataPackages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grpKnownFixDataPackages.Controls.Add(this.lstKnownFixDataPackages);
			this.grpKnownFixDataPackages.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpKnownFixDataPackages.Location = new System.Drawing.Point(4, 4);
			this.grpKnownFixDataPackages.Name = "grpKnownFixDataPackages";
			this.grpKnownFixDataPackages.Size = new System.Drawing.Size(554, 295);
			this.grpKnownFixDataPackages.TabIndex = 1;
			this.grpKnownFixDataPackages.TabStop = false;
			this.grpKnownFixDataPackages.Text = "Bekannte Fixdaten-Packages:";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(8, 307);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(482, 307);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Abbrechen";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// DialogApplyFixDataPackage
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(562, 336);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.grpKnownFixDataPackages);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "DialogApplyFixDataPackage";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FixDaten-Packages Applizieren";
			this.grpKnownFixDataPackages.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		

		#region private functions
		
		private void InitForm()
		{
			foreach (KnownFixDataPackInfo knownFixDataPackInfo in _fdpic)
			{
				System.Windows.Forms.ListViewItem _lvItem = new System.Windows.Forms.ListViewItem();
				_lvItem.Tag  = knownFixDataPackInfo;
				// The first column also shows the partition name, so the Name and PartitionName
				// columns hold the same text.
				_lvItem.Text = knownFixDataPackInfo.PartitionName.Name;
				_lvItem.SubItems.Add(knownFixDataPackInfo.PartitionName.Name);
				_lvItem.SubItems.Add(knownFixDataPackInfo.Version.ToString());
				_lvItem.SubItems.Add(knownFixDataPackInfo.ApplicationCulture);
				_lvItem.SubItems.Add(knownFixDataPackInfo.PackageFileName);
				lstKnownFixDataPackages.Items.Add(_lvItem);
			}
		}

		/// <summary>
		/// ShowDialog returns the button's DialogResult of OK; Close only ends the dialog.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		#endregion
	}
}
