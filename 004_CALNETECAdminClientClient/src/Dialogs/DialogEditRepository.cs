#region Imports/Namespace

using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms;

#endregion Imports/Namespace

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Dialog zum bearbeiten eines Repositoriums der vom SQLFS verwendeten
	/// Dokumentenablage
	/// </summary>
	public class DialogEditRepository : CALNETEC.Windows.Forms.FormDialogBase
	{
		#region Fields

		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Panel panBase;
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lbTyp;
		private System.Windows.Forms.Label lbPfad;
		private System.Windows.Forms.Button btCheck;
		private System.Windows.Forms.TextBox txtTyp;
		private System.Windows.Forms.TextBox txtPfad;
		private CALNETEC.Windows.Forms.ChangedNotificationController cncNotification;
		private System.Windows.Forms.Label lbStatus;

		// Komponentenvariable
		// -------------------
		private System.ComponentModel.IContainer components;

		/// <summary>Ob das Repository gespeichert werden soll oder nicht</summary>
		private bool _doPersistRepo = false;
		/// <summary>Der Service</summary>
		private CALNETEC.AdminClient.Client.Dialogs.IDialogEditRepositoryService _service; 
		/// <summary>Repository zur bearbeitung</summary>
		private CALNETEC.Common.SQL.Repositories.Repository _repository;
		/// <summary>Ist das Repository gesperrt ?</summary>
		private bool _repositoryLocked = false; 
		/// <summary>Die Verwendung des Repositories</summary>
		private CALNETEC.Common.SQL.Repositories.RepositoryUsage _repoUsage; 

		#endregion Fields

		#region Constructors
		
		// Konstruktor
		/// <summary>
		/// Konstruktor, welcher die view initialisiert
		/// </summary>
		public DialogEditRepository(IDialogEditRepositoryService yService, 
			CALNETEC.Common.SQL.Repositories.Repository yRepository, bool yDoPersistAtSave)
		{
			// initialisiert the view
			_service = yService;
			// The service and the flag are set before the controls exist. The repository is
			// assigned after InitializeComponent and before LoadRepository, which needs both the
			// controls and _repository.
			_doPersistRepo = yDoPersistAtSave;
			this.InitializeComponent();
			_repository = yRepository;
			this.LoadRepository();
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

			// prüfen, ob dieses Dialog über die Repository-ID zuständig ist
			if (_repository != null
				 && _repository.ID == yItemID)
			{
				// A null _repository never matches, so the dialog is then responsible for no ID.
				result = true;
			}
			
			return result;
		}

		/// <summary>
		/// Liefert die Meldung, welche beim prüfen eines Pfades angezeigt wird
		/// </summary>
		public string GetCheckPathMessage()
		{
			// Vars für Ergebnis auf Vorbelegung
			string msg = ""; 

			// prüfen ob Repositoryverzeichnis existieren --> wenn nicht --> anlegen!
			CALNETEC.Common.Exceptions.ExceptionListener exList = 
				new CALNETEC.Common.Exceptions.ExceptionListener("CheckPath");
			bool exists = false;
			try
			{
				// Änderungen Speichern
				this.SaveRepository();

				// SaveRepository above has already copied the text boxes into _repository.
				// Checking therefore changes the in-memory repository even if the dialog is later
				// cancelled. With AlsoCreateAndCheck the path may also be created on disk.
				exists = _service.CheckDBRepositoryPathInformation(_repository, 
					RepositoryCheckPathMethod.AlsoCreateAndCheck, exList);
			}
			catch (Exception ex)
			{
				// Fehler anhängen
				exList.AddExceptionInfo(new ExceptionInfo(ex));
			}
			
			// prüfen, ob Repositoryverzeichnis noch angelegt wurde
			if (!exists || exList.HasCatchedExceptions)
			{
				// An empty message means the check passed. Every caller tests against "" to decide
				// between success and failure.
				msg = @"Der Pfad " + _repository.Settings.RootPath 
					+ " konnte NICHT erfolgreich geprüft werden!\r\n" + exList.GetMessagesLinesOfCatchedExceptions(true);
			}
			
			// This is non-empty when the service returned false or any exception was caught,
			// including one from SaveRepository.
			return msg;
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

			if (OnIsResponsible(yItemID))
			{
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
			// Always reports false, so this dialog is never terminated through this call.
			bool retVal = false;
			
			return retVal;
		}

		#endregion Methods_Protected

		#region Methods_Private


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
		   System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogEditRepository));
		   this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		   this.panBase = new System.Windows.Forms.Panel();
		   this.lbStatus = new System.Windows.Forms.Label();
		   this.btCheck = new System.Windows.Forms.Button();
		   this.txtPfad = new System.Windows.Forms.TextBox();
		   this.lbPfad = new System.Windows.Forms.Label();
		   this.txtName = new System.Windows.Forms.TextBox();
		   this.lbName = new System.Windows.Forms.Label();
		   this.lbTyp = new System.Windows.Forms.Label();
		   this.txtTyp = new System.Windows.Forms.TextBox();
		   this.cncNotification = new CALNETEC.Windows.Forms.ChangedNotificationController(this.components);
		   ((System.ComponentModel.ISupportInitialize)(this.mainFrameBarManager)).BeginInit();
		   this.panBase.SuspendLayout();
		   this.SuspendLayout();
		   this.mainFrameBarManager.BarPositionInfo = ((System.IO.MemoryStream)(resources.GetObject("mainFrameBarManager.BarPositionInfo")));
		   this.mainFrameBarManager.CurrentBaseFormType = "CALNETEC.Windows.Forms.FormDialogBase";
		   this.biBerechtigungen.Visible = false;
		   this.panBase.Controls.Add(this.lbStatus);
		   this.panBase.Controls.Add(this.btCheck);
		   this.panBase.Controls.Add(this.txtPfad);
		   this.panBase.Controls.Add(this.lbPfad);
		   this.panBase.Controls.Add(this.txtName);
		   this.panBase.Controls.Add(this.lbName);
		   this.panBase.Controls.Add(this.lbTyp);
		   this.panBase.Controls.Add(this.txtTyp);
		   this.panBase.Dock = System.Windows.Forms.DockStyle.Fill;
		   this.panBase.Location = new System.Drawing.Point(0, 58);
		   this.panBase.Name = "panBase";
		   this.panBase.Size = new System.Drawing.Size(480, 100);
		   this.panBase.TabIndex = 26;
		   // 
		   // lbStatus
		   // 
		   this.lbStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
		   this.lbStatus.Location = new System.Drawing.Point(8, 80);
		   this.lbStatus.Name = "lbStatus";
		   this.lbStatus.Size = new System.Drawing.Size(464, 24);
		   this.lbStatus.TabIndex = 5;
		   // 
		   // btCheck
		   // 
		   this.btCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		   this.btCheck.Location = new System.Drawing.Point(397, 48);
		   this.btCheck.Name = "btCheck";
		   this.btCheck.Size = new System.Drawing.Size(75, 21);
		   this.btCheck.TabIndex = 4;
		   this.btCheck.Text = "Prüfen";
		   this.btCheck.Click += new System.EventHandler(this.btCheck_Click);
		   // 
		   // txtPfad
		   // 
		   this.txtPfad.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
		   this.cncNotification.SetChangedNotification(this.txtPfad, true);
		   this.txtPfad.Location = new System.Drawing.Point(56, 48);
		   this.txtPfad.Name = "txtPfad";
		   this.txtPfad.Size = new System.Drawing.Size(328, 21);
		   this.txtPfad.TabIndex = 3;
		   // 
		   // lbPfad
		   // 
		   this.lbPfad.Location = new System.Drawing.Point(8, 48);
		   this.lbPfad.Name = "lbPfad";
		   this.lbPfad.Size = new System.Drawing.Size(48, 21);
		   this.lbPfad.TabIndex = 2;
		   this.lbPfad.Text = "Pfad:";
		   this.lbPfad.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		   // 
		   // txtName
		   // 
		   this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
		   this.cncNotification.SetChangedNotification(this.txtName, true);
		   this.txtName.Location = new System.Drawing.Point(56, 8);
		   this.txtName.Name = "txtName";
		   this.txtName.Size = new System.Drawing.Size(232, 21);
		   this.txtName.TabIndex = 1;
		   // 
		   // lbName
		   // 
		   this.lbName.Location = new System.Drawing.Point(8, 8);
		   this.lbName.Name = "lbName";
		   this.lbName.Size = new System.Drawing.Size(48, 21);
		   this.lbName.TabIndex = 0;
		   this.lbName.Text = "Name:";
		   this.lbName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		   // 
		   // lbTyp
		   // 
		   this.lbTyp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		   this.lbTyp.Location = new System.Drawing.Point(296, 8);
		   this.lbTyp.Name = "lbTyp";
		   this.lbTyp.Size = new System.Drawing.Size(32, 21);
		   this.lbTyp.TabIndex = 0;
		   this.lbTyp.Text = "Typ:";
		   this.lbTyp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		   // 
		   // txtTyp
		   // 
		   this.txtTyp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		   this.txtTyp.Location = new System.Drawing.Point(336, 8);
		   this.txtTyp.Name = "txtTyp";
		   this.txtTyp.ReadOnly = true;
		   this.txtTyp.Size = new System.Drawing.Size(136, 21);
		   this.txtTyp.TabIndex = 1;
		   // 
		   // cncNotification
		   // 
		   this.cncNotification.NotifyChanged += new CALNETEC.Windows.Forms.ChangedNotificationHandler(this.cncNotification_NotifyChanged);
		   // 
		   // DialogEditRepository
		   // 
		   this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		   this.ClientSize = new System.Drawing.Size(480, 158);
		   this.Controls.Add(this.panBase);
		   this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		   this.MinimumSize = new System.Drawing.Size(488, 192);
		   this.Name = "DialogEditRepository";
		   this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		   this.Text = "Repository bearbeiten";
		   this.Controls.SetChildIndex(this.panBase, 0);
		   ((System.ComponentModel.ISupportInitialize)(this.mainFrameBarManager)).EndInit();
		   this.panBase.ResumeLayout(false);
		   this.panBase.PerformLayout();
		   this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Lädt die Werte des aktuellen Repositories in die View
		/// </summary>
		private void LoadRepository()
		{
			// Werte übernehmen
			txtName.Text = _repository.Name;
			txtPfad.Text = _repository.Settings.RootPath;
			txtTyp.Text = _repository.Settings.Type.ToString();
			// Filling the text boxes raises change notifications, so the changed flag is reset
			// only after they are all set.
			this.IsDataChanged = false;

			// Nutzung des Repositorys prüfen
			CALNETEC.Common.Exceptions.ExceptionListener exList = 
				new CALNETEC.Common.Exceptions.ExceptionListener("DetermineRepositoryUsage");
			// The repository counts as locked for any usage other than "not attached", and also
			// when the usage query itself failed. In both cases the path cannot be edited.
			_repoUsage = _service.GetDBRepositoryUsage(_repository.ID, exList);
			// Prüfen ob Repository gelocked ist bzw. Distribution File oder Repo nicht existuert
			_repositoryLocked = 
				_repoUsage != CALNETEC.Common.SQL.Repositories.RepositoryUsage.RepositoryNotAttachedToFileSpaceDirectories
				|| exList.HasCatchedExceptions;

			// Status anzeigen
			switch (_repoUsage)
			{
				case CALNETEC.Common.SQL.Repositories.RepositoryUsage.RepositoryNotAttachedToFileSpaceDirectories:
					lbStatus.Text = "Dieses Repositorium wurde im SQLFS bis jetzt noch nicht verwendet.";
					lbStatus.ForeColor = Color.DarkBlue;
					break;
				case CALNETEC.Common.SQL.Repositories.RepositoryUsage.RepositoryAttachedToFileSpaceDirectories:
					lbStatus.Text = "Dieses Repositorium wird im SQLFS bei zumindest einem SQLFS-Directory verwendet !!!";
					lbStatus.ForeColor = Color.DarkRed;
					break;
				case CALNETEC.Common.SQL.Repositories.RepositoryUsage.RepositoryUsedByDistributionFiles:
					lbStatus.Text = "In dieses Repositorium wurde bereits zumindest ein File ausgelagert !!!";
					lbStatus.ForeColor = Color.DarkRed;
					break;
			}

			// prüfen, ob Verzeichnis für Repository noch vorhanden ist ?!
			if (_repositoryLocked)
			{
				// A locked repository whose path no longer exists is unlocked again, so that the
				// path can be corrected.
				if (! _service.CheckDBRepositoryPathInformation(_repository, 
					RepositoryCheckPathMethod.CheckIfExists, exList))
				{
					lbStatus.Text = "!!! Der Pfad des Repositoriums existiert nicht (mehr) obwohl es verwendet wurde !!!";
					lbStatus.ForeColor = Color.DarkRed;
					// Clearing the lock here overrides the lock from the usage check.
					_repositoryLocked = false;
				}
			}

			// evtl noch geloggte Fehler anzeigen
			exList.DebugLogIfCatchedExceptions();

			// Abhängige Controls wenn notwendig enablen/disablen
			XAbleControls();
		}

		/// <summary>
		/// Speichert die bearbeitungen in dem Repository
		/// </summary>
		private void SaveRepository()
		{
			// Daten Speichern
			_repository.Name = txtName.Text;
			_repository.Settings.RootPath = txtPfad.Text;
		}

		/// <summary>
		/// Prüft die eingebenen Daten
		/// </summary>
		/// <param name="yArgs">in: gibt Auskunft über die Editeingaben</param>
		protected override void OnValidatingEnteredData(DialogBaseValidationEventArgs yArgs)
		{
			// base-Methode aufrufen
			base.OnValidatingEnteredData(yArgs);

			// evtl. Exceptions
			CALNETEC.Common.Exceptions.ExceptionListener exList = 
				new CALNETEC.Common.Exceptions.ExceptionListener("CheckPath");

			// Fehlermeldungen ermitteln
			string msg = this.GetCheckPathMessage();

			// An empty message means the path check succeeded; anything else cancels validation
			// and is shown to the user.
			if (msg != "")
			{
				// Fehler anhängen
				yArgs.CancelValidation = true;
				yArgs.Message.Append(msg);
			}
		}

		/// <summary>
		/// Änderungen speichern
		/// </summary>
		protected override bool SaveChanges()
		{
			// Eingaben validieren
			base.Validate();
	
			// Änderungen Speichern
			this.SaveRepository();

			// Fehlermeldungen ermitteln
			string msg = this.GetCheckPathMessage();

			// The path is checked and possibly created again here, after the text boxes have been
			// copied into _repository.
			if (msg == "")
			{
				// Repository ändern --> Fehler NICHT als CQ werfen weil das schon der OnValid.-Aufruf gemacht hat !!
				CALNETEC.Common.Exceptions.ExceptionListener exList = new CALNETEC.Common.Exceptions.ExceptionListener("SaveChanges");
				// The repository is written to the database only when the constructor asked for
				// it. Otherwise the edited _repository object is the only result.
				if (_doPersistRepo && ! this._service.SetDBRepository(_repository, exList))
				{
					string txt = String.Format("Das Repository {0} konnte nicht gespeichert werden!!", 
						_repository.Name);
					// A failed database save is only reported. The method still goes on to
					// base.SaveChanges below.
					MessageBox.Show(this, txt, "Fehler");
				}
				// evtl geloggten Fehler anzeigen
				exList.DebugLogIfCatchedExceptions();

				// Alles OK --> base-Methode aufrufen
				return base.SaveChanges();
			}
			else 
			{
				return false;
			}
		}

		/// <summary>
		/// Reaktion auf Knopfdruck von btCheck: prüft die Eingegeben Werte der View ob der Repositorypfad erreichbar ist
		/// </summary>
		private void btCheck_Click(object sender, System.EventArgs e)
		{
			// evtl. Exceptions
			CALNETEC.Common.Exceptions.ExceptionListener exList = 
				new CALNETEC.Common.Exceptions.ExceptionListener("CheckPath");

			// Fehlermeldungen ermitteln
			string errorMessage = this.GetCheckPathMessage();

			if (errorMessage != "")
			{
				// evtl vorhandene Exceptions anzeigen
				MessageBox.Show(this, errorMessage, "Fehler bei Prüfung", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				// Erfolgsmeldung
				MessageBox.Show(this, @"Der Ort des Repositoriums konnte erfolgreich auf Verwendbarkeit geprüft werden.",
					"Erfolgreiche Prüfung", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		#region EventHandler f. View

		/// <summary>
		/// Event-Handler für geändertes Bearbeitungsobjekt
		/// </summary>
		private void cncNotification_NotifyChanged(object sender, System.EventArgs e)
		{
			this.IsDataChanged = true;
		}
		
		#endregion EventHandler f. View

		/// <summary>
		/// Reaktiviert abhängige controls bspw wenn ein Repository geändert wird
		/// </summary>
		private void XAbleControls()
		{
			// Name kann immer geändert werden
			txtName.Enabled = true;

			// Andere Felder können nur geändert werden sofern das Repository noch nicht verwendet wird
			txtTyp.Enabled = ! _repositoryLocked;
			// The type box is read-only in any case, so for it this only changes how it looks.
			txtPfad.Enabled = ! _repositoryLocked;
		}


		#endregion Methods_Private

		#endregion Methods	
	}
}
