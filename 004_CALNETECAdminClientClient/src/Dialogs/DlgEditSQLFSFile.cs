/*
 * Shows a stored SQLFS file's name, timestamps and size read-only, and lets the user ask for its
 * content to be moved to another repository, or to the one its folder uses, when the dialog saves.
 * ReadFromFile loads the repository list from the service and fills the controls from _file and
 * three pending-reposition fields. WriteToFile copies the checkbox and drop-down state back into
 * those fields. Both checkbox handlers run WriteToFile and then ReadFromFile, so the controls
 * follow the fields. SaveChanges is the only place that calls the service's PerformRepositionFile,
 * and it does so only when repositioning was requested.
 */
using System;
using System.Windows.Forms;
using System.IO;

using CALNETEC.Common;
using CALNETEC.Common.Net;
using static CALNETEC.Common.Net.ManagerProvider;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.Infos.Store;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Windows.Forms;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	public class DlgEditSQLFSFile : FormDialogBase
	{
		#region Felder

		private IDlgEditSQLFSFileService _service;
		/// <summary>
		/// Gates the control event handlers; ReadFromFile sets control values inside a section
		/// opened on it.
		/// </summary>
		private StatusStack _uiEvents = new StatusStack();

		private SqlFSFile _file;

		/// <summary>
		/// Pending save instruction: whether to reposition, the target repository ID, and whether
		/// to use the folder's repository instead; Guid.Empty with the flag set means take the
		/// folder's repository.
		/// </summary>
		private bool _performRepositionFile;
		private Guid _newRepositoryIDToChangeTo = Guid.Empty;
		private bool _newRepositoryIDToChangeToUseDirectoryRepo;

		/// <summary>
		/// Repository list from the last ReadFromFile, searched by ShowRepository for the selected
		/// ID.
		/// </summary>
		private Repository[] _repositories;

		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Panel panBase;

		#endregion

		#region Designer

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.TextBox txtName;
		private CALNETEC.Windows.Forms.ChangedNotificationController cncNotification;
		private System.Windows.Forms.TextBox txtRepoStatus;
		private CALNETEC.Windows.Forms.ListViewDropDown lddRepository;
		private System.Windows.Forms.Label lbPfad;
		private System.Windows.Forms.CheckBox chkFromAbove;
		private System.Windows.Forms.CheckBox chkPerformRepositionFile;
		private System.Windows.Forms.GroupBox grpRepositionierung;
		private System.Windows.Forms.TextBox txtLastAccess;
		private System.Windows.Forms.Label lbLastAccess;
		private System.Windows.Forms.TextBox txtModified;
		private System.Windows.Forms.Label lbModified;
		private System.Windows.Forms.TextBox txtErstellt;
		private System.Windows.Forms.Label lbErstellt;
		private System.Windows.Forms.TextBox txtFileSizeShort;
		private System.Windows.Forms.Label lbFileSize;
		private System.Windows.Forms.TextBox txtFileSizeBytes;
		private System.Windows.Forms.Label lbByteSize;
		private System.Windows.Forms.LinkLabel llDownloadFile;
		#endregion

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yFile">ein Datei</param>
		/// <param name="yService">Schnittstelle zu dessen Daten</param>
		public DlgEditSQLFSFile(SqlFSFile yFile, IDlgEditSQLFSFileService yService)
			: base()
		{
			_service = yService;
			_file = yFile;

			// Must run before ReadFromFile, which writes into the controls created here.
			InitializeComponent();

			ReadFromFile();
		}

		#region Designer

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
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
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CALNETEC.AdminClient.Client.Dialogs.DlgEditSQLFSFile));
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.panBase = new System.Windows.Forms.Panel();
			this.llDownloadFile = new System.Windows.Forms.LinkLabel();
			this.txtFileSizeShort = new System.Windows.Forms.TextBox();
			this.lbFileSize = new System.Windows.Forms.Label();
			this.txtFileSizeBytes = new System.Windows.Forms.TextBox();
			this.lbByteSize = new System.Windows.Forms.Label();
			this.txtLastAccess = new System.Windows.Forms.TextBox();
			this.lbLastAccess = new System.Windows.Forms.Label();
			this.txtModified = new System.Windows.Forms.TextBox();
			this.lbModified = new System.Windows.Forms.Label();
			this.txtErstellt = new System.Windows.Forms.TextBox();
			this.lbErstellt = new System.Windows.Forms.Label();
			this.chkPerformRepositionFile = new System.Windows.Forms.CheckBox();
			this.grpRepositionierung = new System.Windows.Forms.GroupBox();
			this.chkFromAbove = new System.Windows.Forms.CheckBox();
			this.txtRepoStatus = new System.Windows.Forms.TextBox();
			this.lddRepository = new CALNETEC.Windows.Forms.ListViewDropDown();
			this.lbPfad = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lbName = new System.Windows.Forms.Label();
			this.cncNotification = new CALNETEC.Windows.Forms.ChangedNotificationController(this.components);
			((System.ComponentModel.ISupportInitialize)(this.mainFrameBarManager)).BeginInit();
			this.panBase.SuspendLayout();
			this.grpRepositionierung.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.lddRepository)).BeginInit();
			this.SuspendLayout();
			// 
			// mainFrameBarManager
			// 
			this.mainFrameBarManager.BarPositionInfo = ((System.IO.MemoryStream)(resources.GetObject("mainFrameBarManager.BarPositionInfo")));
			this.mainFrameBarManager.CurrentBaseFormType = "CALNETEC.Windows.Forms.FormDialogBase";
			// 
			// biBerechtigungen
			// 
			this.biBerechtigungen.Visible = false;
			// 
			// panBase
			// 
			this.panBase.Controls.Add(this.llDownloadFile);
			this.panBase.Controls.Add(this.txtFileSizeShort);
			this.panBase.Controls.Add(this.lbFileSize);
			this.panBase.Controls.Add(this.txtFileSizeBytes);
			this.panBase.Controls.Add(this.lbByteSize);
			this.panBase.Controls.Add(this.txtLastAccess);
			this.panBase.Controls.Add(this.lbLastAccess);
			this.panBase.Controls.Add(this.txtModified);
			this.panBase.Controls.Add(this.lbModified);
			this.panBase.Controls.Add(this.txtErstellt);
			this.panBase.Controls.Add(this.lbErstellt);
			this.panBase.Controls.Add(this.chkPerformRepositionFile);
			this.panBase.Controls.Add(this.grpRepositionierung);
			this.panBase.Controls.Add(this.txtName);
			this.panBase.Controls.Add(this.lbName);
			this.panBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panBase.Location = new System.Drawing.Point(0, 58);
			this.panBase.Name = "panBase";
			this.panBase.Size = new System.Drawing.Size(426, 348);
			this.panBase.TabIndex = 26;
			// 
			// llDownloadFile
			// 
			this.llDownloadFile.AutoSize = true;
			this.llDownloadFile.Location = new System.Drawing.Point(8, 167);
			this.llDownloadFile.Name = "llDownloadFile";
			this.llDownloadFile.Size = new System.Drawing.Size(135, 13);
			this.llDownloadFile.TabIndex = 21;
			this.llDownloadFile.TabStop = true;
			this.llDownloadFile.Text = "Datei-Inhalt herunterladen";
			// 
			// txtFileSizeShort
			// 
			this.txtFileSizeShort.Location = new System.Drawing.Point(93, 143);
			this.txtFileSizeShort.Name = "txtFileSizeShort";
			this.txtFileSizeShort.ReadOnly = true;
			this.txtFileSizeShort.Size = new System.Drawing.Size(287, 21);
			this.txtFileSizeShort.TabIndex = 20;
			// 
			// lbFileSize
			// 
			this.lbFileSize.AutoSize = true;
			this.lbFileSize.Location = new System.Drawing.Point(8, 146);
			this.lbFileSize.Name = "lbFileSize";
			this.lbFileSize.Size = new System.Drawing.Size(40, 13);
			this.lbFileSize.TabIndex = 19;
			this.lbFileSize.Text = "Größe:";
			// 
			// txtFileSizeBytes
			// 
			this.txtFileSizeBytes.Location = new System.Drawing.Point(93, 116);
			this.txtFileSizeBytes.Name = "txtFileSizeBytes";
			this.txtFileSizeBytes.ReadOnly = true;
			this.txtFileSizeBytes.Size = new System.Drawing.Size(287, 21);
			this.txtFileSizeBytes.TabIndex = 18;
			// 
			// lbByteSize
			// 
			this.lbByteSize.AutoSize = true;
			this.lbByteSize.Location = new System.Drawing.Point(8, 119);
			this.lbByteSize.Name = "lbByteSize";
			this.lbByteSize.Size = new System.Drawing.Size(78, 13);
			this.lbByteSize.TabIndex = 17;
			this.lbByteSize.Text = "Größe [Bytes]:";
			// 
			// txtLastAccess
			// 
			this.txtLastAccess.Location = new System.Drawing.Point(93, 62);
			this.txtLastAccess.Name = "txtLastAccess";
			this.txtLastAccess.ReadOnly = true;
			this.txtLastAccess.Size = new System.Drawing.Size(287, 21);
			this.txtLastAccess.TabIndex = 16;
			// 
			// lbLastAccess
			// 
			this.lbLastAccess.AutoSize = true;
			this.lbLastAccess.Location = new System.Drawing.Point(8, 65);
			this.lbLastAccess.Name = "lbLastAccess";
			this.lbLastAccess.Size = new System.Drawing.Size(80, 13);
			this.lbLastAccess.TabIndex = 15;
			this.lbLastAccess.Text = "Letzter Zugriff:";
			// 
			// txtModified
			// 
			this.txtModified.Location = new System.Drawing.Point(93, 35);
			this.txtModified.Name = "txtModified";
			this.txtModified.ReadOnly = true;
			this.txtModified.Size = new System.Drawing.Size(287, 21);
			this.txtModified.TabIndex = 14;
			// 
			// lbModified
			// 
			this.lbModified.AutoSize = true;
			this.lbModified.Location = new System.Drawing.Point(8, 38);
			this.lbModified.Name = "lbModified";
			this.lbModified.Size = new System.Drawing.Size(56, 13);
			this.lbModified.TabIndex = 13;
			this.lbModified.Text = "Geändert:";
			// 
			// txtErstellt
			// 
			this.txtErstellt.Location = new System.Drawing.Point(93, 89);
			this.txtErstellt.Name = "txtErstellt";
			this.txtErstellt.ReadOnly = true;
			this.txtErstellt.Size = new System.Drawing.Size(287, 21);
			this.txtErstellt.TabIndex = 12;
			// 
			// lbErstellt
			// 
			this.lbErstellt.AutoSize = true;
			this.lbErstellt.Location = new System.Drawing.Point(8, 92);
			this.lbErstellt.Name = "lbErstellt";
			this.lbErstellt.Size = new System.Drawing.Size(44, 13);
			this.lbErstellt.TabIndex = 11;
			this.lbErstellt.Text = "Erstellt:";
			// 
			// chkPerformRepositionFile
			// 
			this.chkPerformRepositionFile.AutoSize = true;
			this.chkPerformRepositionFile.Location = new System.Drawing.Point(11, 198);
			this.chkPerformRepositionFile.Name = "chkPerformRepositionFile";
			this.chkPerformRepositionFile.Size = new System.Drawing.Size(200, 17);
			this.chkPerformRepositionFile.TabIndex = 10;
			this.chkPerformRepositionFile.Text = "Datei beim Speichern repositionieren";
			this.chkPerformRepositionFile.UseVisualStyleBackColor = true;
			this.chkPerformRepositionFile.CheckedChanged += new System.EventHandler(this.chkPerformRepositionFile_CheckedChanged);
			// 
			// grpRepositionierung
			// 
			this.grpRepositionierung.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grpRepositionierung.Controls.Add(this.chkFromAbove);
			this.grpRepositionierung.Controls.Add(this.txtRepoStatus);
			this.grpRepositionierung.Controls.Add(this.lddRepository);
			this.grpRepositionierung.Controls.Add(this.lbPfad);
			this.grpRepositionierung.Location = new System.Drawing.Point(11, 221);
			this.grpRepositionierung.Name = "grpRepositionierung";
			this.grpRepositionierung.Size = new System.Drawing.Size(403, 115);
			this.grpRepositionierung.TabIndex = 9;
			this.grpRepositionierung.TabStop = false;
			this.grpRepositionierung.Text = "Repositionieren";
			// 
			// chkFromAbove
			// 
			this.chkFromAbove.AutoSize = true;
			this.chkFromAbove.Location = new System.Drawing.Point(6, 20);
			this.chkFromAbove.Name = "chkFromAbove";
			this.chkFromAbove.Size = new System.Drawing.Size(285, 17);
			this.chkFromAbove.TabIndex = 8;
			this.chkFromAbove.Text = "Repositorium aus übergordnetem Ordner übernehmen";
			this.chkFromAbove.UseVisualStyleBackColor = true;
			this.chkFromAbove.CheckedChanged += new System.EventHandler(this.chkFromAbove_CheckedChanged);
			// 
			// txtRepoStatus
			// 
			this.txtRepoStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtRepoStatus.Location = new System.Drawing.Point(82, 71);
			this.txtRepoStatus.Multiline = true;
			this.txtRepoStatus.Name = "txtRepoStatus";
			this.txtRepoStatus.ReadOnly = true;
			this.txtRepoStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtRepoStatus.Size = new System.Drawing.Size(315, 38);
			this.txtRepoStatus.TabIndex = 7;
			// 
			// lddRepository
			// 
			this.lddRepository.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cncNotification.SetChangedNotification(this.lddRepository, true);
			this.lddRepository.FlatStyle = CALNETEC.Windows.Forms.Tools.ComboFlatStyle.Standard;
			this.lddRepository.Location = new System.Drawing.Point(82, 43);
			this.lddRepository.Name = "lddRepository";
			this.lddRepository.NothingSelectedItemVisible = true;
			this.lddRepository.NothingSelectedText = "<Kein>";
			this.lddRepository.Size = new System.Drawing.Size(315, 22);
			this.lddRepository.TabIndex = 6;
			this.lddRepository.SelectionChangeCommitted += new System.EventHandler(this.lddRepository_SelectionChangeCommitted);
			// 
			// lbPfad
			// 
			this.lbPfad.AutoSize = true;
			this.lbPfad.Location = new System.Drawing.Point(3, 47);
			this.lbPfad.Name = "lbPfad";
			this.lbPfad.Size = new System.Drawing.Size(73, 13);
			this.lbPfad.TabIndex = 5;
			this.lbPfad.Text = "Repositorium:";
			// 
			// txtName
			// 
			this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtName.Location = new System.Drawing.Point(93, 8);
			this.txtName.Name = "txtName";
			this.txtName.ReadOnly = true;
			this.txtName.Size = new System.Drawing.Size(321, 21);
			this.txtName.TabIndex = 1;
			// 
			// lbName
			// 
			this.lbName.AutoSize = true;
			this.lbName.Location = new System.Drawing.Point(8, 11);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(38, 13);
			this.lbName.TabIndex = 0;
			this.lbName.Text = "Name:";
			// 
			// cncNotification
			// 
			this.cncNotification.NotifyChanged += new CALNETEC.Windows.Forms.ChangedNotificationHandler(this.cncNotification_NotifyChanged);
			// 
			// DlgEditSQLFSFile
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(426, 406);
			this.Controls.Add(this.panBase);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(432, 434);
			this.Name = "DlgEditSQLFSFile";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "SQLFS-File Information";
			this.Controls.SetChildIndex(this.panBase, 0);
			((System.ComponentModel.ISupportInitialize)(this.mainFrameBarManager)).EndInit();
			this.panBase.ResumeLayout(false);
			this.panBase.PerformLayout();
			this.grpRepositionierung.ResumeLayout(false);
			this.grpRepositionierung.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.lddRepository)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		#region Daten einlesen

		/// <summary>
		/// Reloads the repository list on every call, then fills all controls from _file and the
		/// pending fields. While repositioning is pending, the drop-down shows the chosen target;
		/// otherwise it shows the file's current repository and chkFromAbove is cleared.
		/// </summary>
		private void ReadFromFile()
		{
			// Setting the checkboxes here raises CheckedChanged, whose handlers call ReadFromFile
			// again; those handlers act only while _uiEvents.Enabled.
			using (_uiEvents.PushPopSection())
			{
				ExceptionListener VCListener = new ExceptionListener("LoadRepositories");
				_repositories = _service.GetAllRepositories(VCListener);
				VCListener.DebugLogIfCatchedExceptions();

				txtName.Text = _file.Name;
				txtModified.Text = String.Format("{0:d.MMMM yyyy, HH:mm:ss}", _file.ModifiedDate);
				txtLastAccess.Text = String.Format("{0:d.MMMM yyyy, HH:mm:ss}", _file.LastAccessDate);
				txtErstellt.Text = String.Format("{0:d.MMMM yyyy, HH:mm:ss}", _file.CreateDate);
				txtFileSizeShort.Text = DataHelpers.FormatByteSize(_file.FileSize);
				// A size of 1234567 shows as 1,234,567 under a culture that groups with commas;
				// the final 0 makes a size of 0 show as 0.
				txtFileSizeBytes.Text = String.Format("{0:###,###,###,###,###,###,##0}", _file.FileSize);

				lddRepository.DataSource = Repository.GetRepositoryListTaggedByID(_repositories);

				chkPerformRepositionFile.Checked = _performRepositionFile;
				if (_performRepositionFile)
				{
					lddRepository.SetSelectedTag(_newRepositoryIDToChangeTo);
					chkFromAbove.Checked = _newRepositoryIDToChangeToUseDirectoryRepo;
				}
				else
				{
					lddRepository.SetSelectedTag(_file.RepositoryID);
					chkFromAbove.Checked = false;
				}
				ShowRepository();
			}
			// Runs after chkFromAbove is set so the drop-down's enabled state matches it;
			// IsDataChanged is cleared last so that loading does not count as an edit.
			XAbleControls();
			IsDataChanged = false;
		}

		#endregion

		#region Daten schreiben

		/// <summary>
		/// With chkFromAbove checked, the target becomes Guid.Empty and the flag is set. Otherwise
		/// it takes the selected drop-down tag, with Guid.Empty as fallback, and clears the flag.
		/// </summary>
		private void WriteToFile()
		{
			_performRepositionFile = chkPerformRepositionFile.Checked;
			if (chkFromAbove.Checked)
			{
				_newRepositoryIDToChangeTo = Guid.Empty;
				_newRepositoryIDToChangeToUseDirectoryRepo = true;
			}
			else
			{
				_newRepositoryIDToChangeTo = (Guid)lddRepository.GetSelectedTag(Guid.Empty);
				_newRepositoryIDToChangeToUseDirectoryRepo = false;
			}
		}

		#endregion

		#region Steuerelemente anpassen

		private void XAbleControls()
		{
			lddRepository.Enabled = !chkFromAbove.Checked;
		}

		/// <summary>
		/// When no repositioning is requested, nothing is sent and the result is true. Otherwise
		/// the save succeeds only when the service returns true and its listener caught no
		/// exception.
		/// </summary>
		protected override bool SaveChanges()
		{			
			base.Validate();

			WriteToFile();

			bool VCSaveSuccess = true;
			if (_performRepositionFile)
			{
				ExceptionListener VCListener = new ExceptionListener("PerformRepositionFile");
				VCSaveSuccess = _service.PerformRepositionFile(_file.ID, _newRepositoryIDToChangeTo, _newRepositoryIDToChangeToUseDirectoryRepo, VCListener);
				VCSaveSuccess &= !VCListener.HasCatchedExceptions;
			}

			return VCSaveSuccess;
		}

		#endregion

		/// <summary>
		/// Looks up the selected ID in _repositories and writes that repository's type and root
		/// path on two lines. Guid.Empty, an ID not in the list, or an exception while reading the
		/// tag or searching all lead to the no-repository text.
		/// </summary>
		private void ShowRepository()
		{
			Guid VCRepoID = Guid.Empty;
			try
			{
				VCRepoID = (Guid)lddRepository.GetSelectedTag(Guid.Empty);
			}
			catch { }
			Repository VCActSelectedRepo = null;
			if (VCRepoID != Guid.Empty)
			{
				try
				{
					foreach (Repository VCRepo in _repositories)
					{
						if (VCRepo.ID == VCRepoID)
						{
							VCActSelectedRepo = VCRepo;
							break;
						}
					}
				}
				catch { }
			}

			string VCRepoStatus = "";
			if (VCActSelectedRepo != null)
			{
				VCRepoStatus += String.Format("Typ:\t{0}\r\n", VCActSelectedRepo.Settings.Type);
				VCRepoStatus += String.Format("Ort:\t{0}", VCActSelectedRepo.Settings.RootPath);
			}
			else
			{
				VCRepoStatus = "Es wurde kein oder ein unbekanntes Repositorium ausgewählt.";
			}
			txtRepoStatus.Text = VCRepoStatus;
		}

		/// <summary>
		/// True only when a file is held and its ID equals yItemID.
		/// </summary>
		protected override bool OnIsResponsible(Guid yItemID)
		{
			bool VCResult = false;

			if (_file != null)
			{
				if (_file.ID == yItemID)
				{
					VCResult = true;
				}
			}

			return VCResult;
		}

		protected override bool OnActivateItem(Guid yItemID)
		{
			bool VCResult = false;

			if (OnIsResponsible(yItemID))
			{
				// A minimized window is restored first so that BringToFront and Activate make it
				// visible.
				if (this.WindowState == FormWindowState.Minimized)
				{
					this.WindowState = FormWindowState.Normal;
				}
				this.BringToFront();
				this.Activate();

				VCResult = true;
			}

			return VCResult;
		}

		protected override bool OnTerminateViewer(Guid yItemID)
		{
			// Returns false for every ID.
			return false;
		}

		private void cncNotification_NotifyChanged(object sender, EventArgs e)
		{
			IsDataChanged = true;
		}

		private void lddRepository_SelectionChangeCommitted(System.Object sender, System.EventArgs e)
		{
			// Refreshes only the status text; the pending fields change only through WriteToFile.
			if (_uiEvents.Enabled)
			{
				ShowRepository();
			}
		}

		private void chkFromAbove_CheckedChanged(object sender, EventArgs e)
		{
			if (_uiEvents.Enabled)
			{
				// Copies the new state into the pending fields, then rebuilds the controls from
				// them; IsDataChanged is set afterwards because ReadFromFile clears it.
				WriteToFile();
				ReadFromFile();
				IsDataChanged = true;
			}
		}

		private void chkPerformRepositionFile_CheckedChanged(object sender, EventArgs e)
		{
			if (_uiEvents.Enabled)
			{
				// Same round trip as chkFromAbove; unchecking makes ReadFromFile show the file's
				// current repository again.
				WriteToFile();
				ReadFromFile();
				IsDataChanged = true;
			}
		}
	}
}
