/*
 * Edits which default repository an SQLFS directory uses: either the one inherited from the parent
 * folder (checkbox checked) or one of its own picked from a drop-down of all repositories. The
 * constructor stores the service and directory, builds the controls, then LoadDirectory fills the
 * view from the directory and shows the type and root path of the selected repository. Ticking the
 * checkbox writes the choice into the directory and reloads the view from it. On save,
 * SaveDirectory copies the choice into the directory and into _newRepositoryIDToChangeTo, which is
 * passed to the service's ChangeDirectoryDefaultRepository.
 */
#region Imports/Namespace

using System;
using System.Windows.Forms;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms;
using CALNETEC.Common;

#endregion Imports/Namespace

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Dialog zum bearbeiten des Standard-Repositurums eines SQLFS-Verzeichnisses
	/// </summary>
	public class DlgEditSQLFSDirectory : CALNETEC.Windows.Forms.FormDialogBase
	{
		#region Fields

		// Komponentenvariable
		// -------------------
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Panel panBase;
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lbPfad;
		private CALNETEC.Windows.Forms.ChangedNotificationController cncNotification;
		private CALNETEC.Windows.Forms.ListViewDropDown lddRepository;
		private System.Windows.Forms.TextBox txtRepoStatus;
		private System.Windows.Forms.CheckBox chkFromAbove;

		// Komponentenvariable
		// -------------------
		private System.ComponentModel.IContainer components;

		/// <summary>Events, die von der GUI ausgelöst wurden</summary>
		private CALNETEC.Windows.Forms.StatusStack _uiEvents = new CALNETEC.Windows.Forms.StatusStack();

		/// <summary>Service zum kommunizieren</summary>
		private IDlgEditSQLFSDirectoryService _service;

		/// <summary>Zu bearbeitendes Verzeichnis</summary>
		private CALNETEC.Common.SQL.FileSpace.SqlFSDirectory _directory;
		/// <summary>Verfügbare Repositories</summary>
		private Repository[] _repositories;

		/// <summary>Dient zur Übergabe welches Repo zugewiesen werden soll</summary>
		private Guid _newRepositoryIDToChangeTo = Guid.Empty;

		#endregion Fields

		#region Constructors
		
		// Konstruktor
		/// <summary>
		/// Konstruktor, welcher die view initialisiert
		/// </summary>
		public DlgEditSQLFSDirectory(CALNETEC.Common.SQL.FileSpace.SqlFSDirectory yDirectory, 
			IDlgEditSQLFSDirectoryService yService)
		{
			// initialisiert the view
			_service = yService;
			_directory = yDirectory;
			this.InitializeComponent();
			this.LoadDirectory();
		}

		#endregion Constructors

		#region Methods

		#region Methods_Public

		// ----------------- PUBLIKUMSMETHODEN ---------------------
				
		/// <summary>
		/// Gibt Auskunft über die Zuständigkeit des Formulars
		/// </summary>
		/// <param name="yItemID">in: ID eines CQ</param>
		/// <returns>out: True wenn dieses FOrmular für den CQ zuständig ist</returns>
		protected override bool OnIsResponsible(Guid yItemID)
		{
			// Ergebnis auf false vorbelegen
			bool result = false;

			// prüfen, ob dieses Dialog über die Dir-ID zuständig ist
			if (_directory != null 
				&& _directory.ID == yItemID)
			{
				result = true;
			}
			
			return result;
		}

		#endregion Methods_Public

		#region Methods_Protected

		/// <summary>
		/// Aktiviert einen bereits geöffneten Dialog
		/// </summary>
		/// <param name="yItemID">in: DirID</param>
		protected override bool OnActivateItem(Guid yItemID)
		{
			bool result = false;

			// Responsibility is decided only by the directory ID; for any other ID the window is
			// left untouched and false is returned.
			if (OnIsResponsible(yItemID))
			{
				// A minimized window is restored first so that bringing it to front makes it
				// visible.
				if (WindowState == FormWindowState.Minimized)
				{
					WindowState = FormWindowState.Normal;
				}
				this.BringToFront();
				this.Activate();

				result = true;
			}

			return result;
		}

		/// <summary>
		/// Beendet einen bereits geöffneten Dialog
		/// </summary>
		/// <param name="yItemID">in: DirID</param>
		protected override bool OnTerminateViewer(Guid yItemID)
		{
			bool result = false;
			//nothing to do here -> kann nicht zerstört werden
			return result;
		}

		/// <summary>
		/// Änderungen speichern
		/// </summary>
		protected override bool SaveChanges()
		{
			// Eingaben validieren
			base.Validate();

			// Verzeichnis Speichern
			this.SaveDirectory();

			// The listener collects service errors; success needs both a true return and no caught
			// exceptions.
			CALNETEC.Common.Exceptions.ExceptionListener exList = 
				new CALNETEC.Common.Exceptions.ExceptionListener("ChangeDirectoryRepositoryID");
			// When the repository is inherited, Guid.Empty is sent as the new ID, because
			// SaveDirectory set it so just before.
			if (this._service.ChangeDirectoryDefaultRepository(_directory.ID, 
				_newRepositoryIDToChangeTo, exList))
			{
				if (! exList.HasCatchedExceptions)
					// Alles OK
					return true;
				else
					return false;
			}
			else
			{
				return false;
			}
		}

		#endregion Methods_Protected

		#region Methods_Private

		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The component container (tooltip, notification controller) is released only on
			// explicit disposal.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		   this.components = new System.ComponentModel.Container();
		   System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgEditSQLFSDirectory));
		   this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		   this.panBase = new System.Windows.Forms.Panel();
		   this.chkFromAbove = new System.Windows.Forms.CheckBox();
		   this.txtRepoStatus = new System.Windows.Forms.TextBox();
		   this.lddRepository = new CALNETEC.Windows.Forms.ListViewDropDown();
		   this.lbPfad = new System.Windows.Forms.Label();
		   this.txtName = new System.Windows.Forms.TextBox();
		   this.lbName = new System.Windows.Forms.Label();
		   this.cncNotification = new CALNETEC.Windows.Forms.ChangedNotificationController(this.components);
		   ((System.ComponentModel.ISupportInitialize)(this.mainFrameBarManager)).BeginInit();
		   this.panBase.SuspendLayout();
		   ((System.ComponentModel.ISupportInitialize)(this.lddRepository)).BeginInit();
		   this.SuspendLayout();
		   this.mainFrameBarManager.BarPositionInfo = ((System.IO.MemoryStream)(resources.GetObject("mainFrameBarManager.BarPositionInfo")));
		   this.mainFrameBarManager.CurrentBaseFormType = "CALNETEC.Windows.Forms.FormDialogBase";
		   this.biBerechtigungen.Visible = false;
		   this.panBase.Controls.Add(this.chkFromAbove);
		   this.panBase.Controls.Add(this.txtRepoStatus);
		   this.panBase.Controls.Add(this.lddRepository);
		   this.panBase.Controls.Add(this.lbPfad);
		   this.panBase.Controls.Add(this.txtName);
		   this.panBase.Controls.Add(this.lbName);
		   this.panBase.Dock = System.Windows.Forms.DockStyle.Fill;
		   this.panBase.Location = new System.Drawing.Point(0, 58);
		   this.panBase.Name = "panBase";
		   this.panBase.Size = new System.Drawing.Size(426, 205);
		   this.panBase.TabIndex = 26;
		   // 
		   // chkFromAbove
		   // 
		   this.chkFromAbove.AutoSize = true;
		   this.chkFromAbove.Location = new System.Drawing.Point(11, 37);
		   this.chkFromAbove.Name = "chkFromAbove";
		   this.chkFromAbove.Size = new System.Drawing.Size(285, 17);
		   this.chkFromAbove.TabIndex = 5;
		   this.chkFromAbove.Text = "Repositorium aus übergordnetem Ordner übernehmen";
		   this.chkFromAbove.UseVisualStyleBackColor = true;
		   this.chkFromAbove.CheckedChanged += new System.EventHandler(this.chkFromAbove_CheckedChanged);
		   // 
		   // txtRepoStatus
		   // 
		   this.txtRepoStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		   this.txtRepoStatus.Location = new System.Drawing.Point(88, 88);
		   this.txtRepoStatus.Multiline = true;
		   this.txtRepoStatus.Name = "txtRepoStatus";
		   this.txtRepoStatus.ReadOnly = true;
		   this.txtRepoStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
		   this.txtRepoStatus.Size = new System.Drawing.Size(328, 105);
		   this.txtRepoStatus.TabIndex = 4;
		   // 
		   // lddRepository
		   // 
		   this.lddRepository.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		   this.cncNotification.SetChangedNotification(this.lddRepository, true);
		   this.lddRepository.FlatStyle = CALNETEC.Windows.Forms.Tools.ComboFlatStyle.System;
		   this.lddRepository.Location = new System.Drawing.Point(88, 60);
		   this.lddRepository.Name = "lddRepository";
		   this.lddRepository.NothingSelectedItemVisible = true;
		   this.lddRepository.NothingSelectedText = "<Kein>";
		   this.lddRepository.Size = new System.Drawing.Size(328, 22);
		   this.lddRepository.TabIndex = 3;
		   this.lddRepository.SelectionChangeCommitted += new System.EventHandler(this.lddRepository_SelectionChangeCommitted);
		   // 
		   // lbPfad
		   // 
		   this.lbPfad.AutoSize = true;
		   this.lbPfad.Location = new System.Drawing.Point(8, 64);
		   this.lbPfad.Name = "lbPfad";
		   this.lbPfad.Size = new System.Drawing.Size(73, 13);
		   this.lbPfad.TabIndex = 2;
		   this.lbPfad.Text = "Repositorium:";
		   // 
		   // txtName
		   // 
		   this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		   this.txtName.Location = new System.Drawing.Point(88, 8);
		   this.txtName.Name = "txtName";
		   this.txtName.ReadOnly = true;
		   this.txtName.Size = new System.Drawing.Size(330, 21);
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
		   // DlgEditSQLFSDirectory
		   // 
		   this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		   this.ClientSize = new System.Drawing.Size(426, 263);
		   this.Controls.Add(this.panBase);
		   this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		   this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		   this.MaximizeBox = false;
		   this.MinimizeBox = false;
		   this.MinimumSize = new System.Drawing.Size(432, 214);
		   this.Name = "DlgEditSQLFSDirectory";
		   this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		   this.Text = "Dokumentunterverzeichnis bearbeiten";
		   this.Controls.SetChildIndex(this.panBase, 0);
		   ((System.ComponentModel.ISupportInitialize)(this.mainFrameBarManager)).EndInit();
		   this.panBase.ResumeLayout(false);
		   this.panBase.PerformLayout();
		   ((System.ComponentModel.ISupportInitialize)(this.lddRepository)).EndInit();
		   this.ResumeLayout(false);

		}
		#endregion
	
		/// <summary>
		/// Lädt die Daten des Verzeichnises in die View
		/// </summary>
		private void LoadDirectory()
		{
			using (_uiEvents.PushPopSection()) 
			{
				// Repositories holen
				CALNETEC.Common.Exceptions.ExceptionListener exList = 
					new CALNETEC.Common.Exceptions.ExceptionListener("LoadRepositories");
				// Load errors are only debug-logged; the dialog still opens.
				_repositories= this._service.GetAllRepositories(exList);
				exList.DebugLogIfCatchedExceptions();

				// Home-Directory laden
				this.txtName.Text = _directory.Name;
				// Checked means the directory has no default repository of its own and inherits
				// its parent's.
				this.chkFromAbove.Checked = ! _directory.HasOwnDefaultRepositoryID;
			
				// Repositories laden
				this.lddRepository.DataSource = Repository.GetRepositoryListTaggedByID(_repositories);
				// The list is tagged by repository ID, so the entry whose tag equals the
				// directory's DefaultRepositoryID gets selected.
				this.lddRepository.SetSelectedTag(this._directory.DefaultRepositoryID);

				// und anzeigen
				this.ShowRepository();
			}

			// abhängige Controls enablen/disblen
			this.XAbleControls();
			// Cleared last so the values just loaded do not count as user edits.
			this.IsDataChanged = false;
		}

		/// <summary>
		/// Speichert die bearbeitungen in dem Verzeichnis
		/// </summary>
		private void SaveDirectory()
		{
			// The checkbox decides which branch writes the directory and the ID later sent to the
			// service.
			if (this.chkFromAbove.Checked)
			{
				// Standard-(von oben geerbtes-)Repo. --> Default-ID 
				_directory.HasOwnDefaultRepositoryID = false;
				this._newRepositoryIDToChangeTo = Guid.Empty;
			}
			else
			{
				// Eigenes Standard-Repositorium --> aus Liste auswählen
				_directory.HasOwnDefaultRepositoryID = true;
				// Guid.Empty is the fallback passed when the selection has no Guid tag.
				Guid selectedID = (Guid)this.lddRepository.GetSelectedTag(Guid.Empty);
				_directory.DefaultRepositoryID = selectedID;
				this._newRepositoryIDToChangeTo = selectedID;
			}
		}

		/// <summary>
		/// Reaktiviert abhängige controls bspw wenn ein Repository geändert wird
		/// </summary>
		private void XAbleControls()
		{
			// Repository-DropDown-Box: sichtbar, enablen/disablen wenn notwendig
			this.lddRepository.Enabled = ! this.chkFromAbove.Checked;
		}

		/// <summary>
		/// Zeigt Status des ausgewählten Repositorys an
		/// </summary>
		private void ShowRepository()
		{
			// ausgewähltes Repostory ermitteln
			Guid repID = Guid.Empty;
			try
			{
				// If reading or casting the tag throws, repID stays Guid.Empty and the "no or
				// unknown repository" text is shown.
				repID = (Guid)this.lddRepository.GetSelectedTag(Guid.Empty);
			}
			catch 
			{
				;
			}
			Repository selectedRepo = null;
			// Linear search by ID over the loaded array; an ID not in the array, or an exception
			// during the search, leaves selectedRepo null.
			if (repID != Guid.Empty)
			{
				try
				{
					foreach (Repository repo in _repositories)
					{
						if (repo.ID == repID)
						{
							selectedRepo = repo;
							break;
						}
					}
				}
				catch 
				{
					;
				}
			}

			// Status anzeigen
			string status = "";
			// Example: a selected repository yields two tab-separated lines, "Typ:" with its type
			// and "Ort:" with its root path.
			if (selectedRepo != null)
			{
				status += string.Format("Typ:\t{0}\r\n", selectedRepo.Settings.Type.ToString());
				status += string.Format("Ort:\t{0}", selectedRepo.Settings.RootPath);
			}
			else
			{
				status = "Es wurde kein oder ein unbekanntes Repositorium ausgewählt.";
			}
			this.txtRepoStatus.Text = status;
		}

		#region EventHandler f. View

		/// <summary>
		/// Event-Handler für geändertes Bearbeitungsobjekt
		/// </summary>
		private void cncNotification_NotifyChanged(object sender, System.EventArgs e)
		{
			// Any change in the drop-down, which is registered with the notification controller,
			// marks the dialog as having unsaved data.
			this.IsDataChanged = true;
		}

		/// <summary>
		/// Wird ein neuer Eintrag in der DropDown-Box ausgewählt
		/// </summary>
		private void lddRepository_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			// The status box is refreshed only for selections the user commits while UI events are
			// enabled.
			if (_uiEvents.Enabled)
			{
				// Status anzeigen
				this.ShowRepository();
			}
		}

		/// <summary>
		/// Repositorium aus übergeordnetem Ordner übernehmen oder eigenes verwenden
		/// </summary>
		private void chkFromAbove_CheckedChanged(object sender, System.EventArgs e)
		{
			// SaveDirectory must run before LoadDirectory: the reload re-derives the checkbox and
			// drop-down from _directory, so without it the checkbox would snap back to its old
			// state; the reload also enables or disables the drop-down.
			if (_uiEvents.Enabled)
			{
				// übernommene Änderungen machen
				this.SaveDirectory();

				// Werte erneut laden (für von außen kommendes Verzeichnis-Repo.)
				this.LoadDirectory();
			}
		}
		

		#endregion EventHandler f. View

		#endregion Methods_Private
		
		#endregion Methods
	}
}
