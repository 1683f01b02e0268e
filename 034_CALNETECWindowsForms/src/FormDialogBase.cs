/*
 * Builds a base dialog for editing one record: InitializeComponent creates a menu bar, a toolbar
 * and a status bar holding OK, Cancel and a checkbox, and derived forms plug in through virtual
 * methods and keyed events. The editing state consists of a changed flag with a change counter, a
 * saveable flag and ReadOnly, and the setters of these call RefreshSaveButtons when the value
 * actually changes, so the save items follow them. Saving runs through PerformSave: a validation
 * event, an optional confirmation, the ChangesSaving event, SaveChanges, then ChangesSaved.
 * Closing runs through OnClosing, which asks to save, discard or cancel when data changed, and
 * OnClosed, which maps _intendedResult onto DialogResult. A subclass can also step through a list
 * of objects with the previous/next items, collect data holders by reflection for a last-change
 * report, and answer IDataObjectViewer calls on the UI thread.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using CALNETEC.Windows.Forms.Tools;
using CALNETEC.Common;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Tools.XPMenus;



namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// FormDialogBase ist eine Form für allgemeine Versionen eines
	/// Dialogs zur Maskenpflege.
	/// </summary>

	public class FormDialogBase : FormWithManagedState, IDataObjectViewer, IReadOnlyControllable, IListNavigatorClient
	{
		/// <summary>
		/// Owns all three bars and every menu item; Dispose detaches it from the form before the
		/// component container is disposed.
		/// </summary>
		protected CALNETEC.Windows.Forms.Tools.XPMenus.MainFrameBarManager mainFrameBarManager;
		private CALNETEC.Windows.Forms.Tools.XPMenus.Bar barToolBar;
		protected CALNETEC.Windows.Forms.Tools.XPMenus.Bar barMainMenu;
		protected CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem pBIFile;
		protected CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem pBIEdit;
		protected CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem pBIView;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bISaveAndExit;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bISave;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bISaveAndNew;
		private System.Windows.Forms.ImageList imlDatei;
		private CALNETEC.Windows.Forms.Tools.StatusBarAdv statusBarKapital;
		/// <summary>
		/// Its visibility is set by the DialogControlStyle setter and then overridden from
		/// OnceAgainAble in OnLoad and in the OnceAgainAble setter.
		/// </summary>
		private System.Windows.Forms.CheckBox chkOnceAgain;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		protected CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem pBIExtras;
		protected CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem pBIHelp;
		private CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem pBINew;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bIClose;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bIPreview;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bIPrint;
		private System.Windows.Forms.ImageList imlEdit;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bICut;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bICopy;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bIPaste;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bIUndo;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bIRedo;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bISearch;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bIMarkAll;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bIDelete;
		private CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem pBISuchen;
		private System.Windows.Forms.ImageList imlView;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bIBefore;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bINext;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bISymbols;
		private CALNETEC.Windows.Forms.Tools.XPMenus.StaticBarItem staticBarItem1;
		private CALNETEC.Windows.Forms.Tools.StatusBarAdvPanel statusBarAdvPanel1;
		private CALNETEC.Windows.Forms.Tools.XPMenus.PopupMenu popStatusbar;
		private CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem pBIStatusbar;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bIOutlook;
		protected CALNETEC.Windows.Forms.Tools.XPMenus.PopupMenusManager popupMenusManager;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bIInfo;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem bIReplace;
		/// <summary>
		/// Toolbar indicator whose visibility tracks _dataChanged through
		/// InternShowIsDataChangedVisible.
		/// </summary>
		private CALNETEC.Windows.Forms.Tools.XPMenus.StaticBarItem sIIsChanged;
		private System.Windows.Forms.ImageList imlChanged;
		protected CALNETEC.Windows.Forms.Tools.XPMenus.BarItem biLastChanged;
		/// <summary>
		/// Empty floating toolbar that derived forms reach through LocalToolBar to add their own
		/// record-specific items.
		/// </summary>
		protected CALNETEC.Windows.Forms.Tools.XPMenus.Bar barLocalToolBar;
		protected CALNETEC.Windows.Forms.Tools.XPMenus.BarItem biBerechtigungen;
		protected CALNETEC.Windows.Forms.Tools.XPMenus.BarItem biGemeinsamerZugriff;
		private CALNETEC.Windows.Forms.Tools.XPMenus.BarItem biDataChangedMonitor;
		private System.ComponentModel.IContainer components;

		public FormDialogBase()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only on an explicit Dispose are managed parts released; the bar manager loses its
			// form reference first, then the container disposes the manager and image lists that
			// were created with it.
			if (disposing)
			{

				if (mainFrameBarManager != null)
				{
					mainFrameBarManager.Form = null;
				}

				if (components != null)
				{
					components.Dispose();
				}

			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDialogBase));
			this.mainFrameBarManager = new CALNETEC.Windows.Forms.Tools.XPMenus.MainFrameBarManager(this.components, this);
			this.barMainMenu = new CALNETEC.Windows.Forms.Tools.XPMenus.Bar(this.mainFrameBarManager, "MainMenu");
			this.pBIFile = new CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem();
			this.pBINew = new CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem();
			this.bISave = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.imlDatei = new System.Windows.Forms.ImageList(this.components);
			this.bISaveAndExit = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.bISaveAndNew = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.bIPreview = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.bIPrint = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.bIClose = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.pBIEdit = new CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem();
			this.bIUndo = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.imlEdit = new System.Windows.Forms.ImageList(this.components);
			this.bIRedo = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.bICut = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.bICopy = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.bIPaste = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.bIDelete = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.bIMarkAll = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.pBISuchen = new CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem();
			this.bISearch = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.bIReplace = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.pBIView = new CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem();
			this.bIBefore = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.imlView = new System.Windows.Forms.ImageList(this.components);
			this.bINext = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.bISymbols = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.bIOutlook = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.pBIExtras = new CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem();
			this.pBIHelp = new CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem();
			this.biLastChanged = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.biGemeinsamerZugriff = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.biBerechtigungen = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.biDataChangedMonitor = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.imlChanged = new System.Windows.Forms.ImageList(this.components);
			this.bIInfo = new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem();
			this.barToolBar = new CALNETEC.Windows.Forms.Tools.XPMenus.Bar(this.mainFrameBarManager, "ToolBar");
			this.sIIsChanged = new CALNETEC.Windows.Forms.Tools.XPMenus.StaticBarItem();
			this.barLocalToolBar = new CALNETEC.Windows.Forms.Tools.XPMenus.Bar(this.mainFrameBarManager, "Dieser Datensatz");
			this.staticBarItem1 = new CALNETEC.Windows.Forms.Tools.XPMenus.StaticBarItem();
			this.pBIStatusbar = new CALNETEC.Windows.Forms.Tools.XPMenus.ParentBarItem();
			this.statusBarKapital = new CALNETEC.Windows.Forms.Tools.StatusBarAdv();
			this.statusBarAdvPanel1 = new CALNETEC.Windows.Forms.Tools.StatusBarAdvPanel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.chkOnceAgain = new System.Windows.Forms.CheckBox();
			this.popStatusbar = new CALNETEC.Windows.Forms.Tools.XPMenus.PopupMenu(this.components);
			this.popupMenusManager = new CALNETEC.Windows.Forms.Tools.XPMenus.PopupMenusManager(this.components);
			((System.ComponentModel.ISupportInitialize)(this.mainFrameBarManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarKapital)).BeginInit();
			this.statusBarKapital.SuspendLayout();
			this.statusBarAdvPanel1.SuspendLayout();
			this.SuspendLayout();
			//
			// mainFrameBarManager
			//
			this.mainFrameBarManager.AutoLoadToolBarPositions = false;
			this.mainFrameBarManager.AutoPersistCustomization = false;
			this.mainFrameBarManager.BarPositionInfo = ((System.IO.MemoryStream)(resources.GetObject("mainFrameBarManager.BarPositionInfo")));
			this.mainFrameBarManager.Bars.Add(this.barMainMenu);
			this.mainFrameBarManager.Bars.Add(this.barToolBar);
			this.mainFrameBarManager.Bars.Add(this.barLocalToolBar);
			this.mainFrameBarManager.Categories.Add("MainMenu");
			this.mainFrameBarManager.Categories.Add("Datei");
			this.mainFrameBarManager.Categories.Add("Bearbeiten");
			this.mainFrameBarManager.Categories.Add("Suchen");
			this.mainFrameBarManager.Categories.Add("Ansicht");
			this.mainFrameBarManager.Categories.Add("Hilfe");
			this.mainFrameBarManager.CurrentBaseFormType = "CALNETEC.Windows.Forms.FormWithManagedState";
			this.mainFrameBarManager.Form = this;
			this.mainFrameBarManager.ImageList = null;
			this.mainFrameBarManager.Items.AddRange(new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem[] {
																										 this.bICut,
																										 this.bICopy,
																										 this.bIPaste,
																										 this.bIUndo,
																										 this.bIRedo,
																										 this.pBIFile,
																										 this.bIDelete,
																										 this.bIMarkAll,
																										 this.pBISuchen,
																										 this.bISearch,
																										 this.pBIEdit,
																										 this.pBIView,
																										 this.bISaveAndExit,
																										 this.bISave,
																										 this.bISaveAndNew,
																										 this.pBIExtras,
																										 this.pBIHelp,
																										 this.pBINew,
																										 this.bIClose,
																										 this.bIPreview,
																										 this.bIPrint,
																										 this.bIBefore,
																										 this.bINext,
																										 this.bISymbols,
																										 this.staticBarItem1,
																										 this.bIOutlook,
																										 this.pBIStatusbar,
																										 this.bIInfo,
																										 this.bIReplace,
																										 this.sIIsChanged,
																										 this.biLastChanged,
																										 this.biBerechtigungen,
																										 this.biGemeinsamerZugriff,
																										 this.biDataChangedMonitor});
			this.mainFrameBarManager.LargeImageList = null;
			this.mainFrameBarManager.ResetCustomization = false;
			this.mainFrameBarManager.Style = CALNETEC.Windows.Forms.VisualStyle.Office2003;
			//
			// barMainMenu
			//
			this.barMainMenu.BarName = "MainMenu";
			this.barMainMenu.BarStyle = ((CALNETEC.Windows.Forms.Tools.XPMenus.BarStyle)(((CALNETEC.Windows.Forms.Tools.XPMenus.BarStyle.Movable
				| CALNETEC.Windows.Forms.Tools.XPMenus.BarStyle.AllowHorizontalDocking)
				| CALNETEC.Windows.Forms.Tools.XPMenus.BarStyle.UseCoolbar)));
			this.barMainMenu.Items.AddRange(new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem[] {
																								 this.pBIFile,
																								 this.pBIEdit,
																								 this.pBIView,
																								 this.pBIExtras,
																								 this.pBIHelp});
			this.barMainMenu.Manager = this.mainFrameBarManager;
			//
			// pBIFile
			//
			this.pBIFile.CategoryIndex = 0;
			this.pBIFile.ID = "Datei";
			this.pBIFile.Items.AddRange(new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem[] {
																						  this.pBINew,
																						  this.bISave,
																						  this.bISaveAndExit,
																						  this.bISaveAndNew,
																						  this.bIPreview,
																						  this.bIPrint,
																						  this.bIClose});
			this.pBIFile.SeparatorIndices.AddRange(new int[] {
															 1,
															 4,
															 6});
			this.pBIFile.Text = "&Datei";
			//
			// pBINew
			//
			this.pBINew.CategoryIndex = 1;
			this.pBINew.Enabled = false;
			this.pBINew.ID = "Neu";
			this.pBINew.Text = "&Neu";
			//
			// bISave
			//
			this.bISave.CategoryIndex = 1;
			this.bISave.ID = "Save";
			this.bISave.ImageIndex = 0;
			this.bISave.ImageList = this.imlDatei;
			this.bISave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.bISave.Text = "&Speichern";
			this.bISave.Click += new System.EventHandler(this.bISave_Click);
			//
			// imlDatei
			//
			this.imlDatei.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlDatei.ImageStream")));
			this.imlDatei.TransparentColor = System.Drawing.Color.Transparent;
			this.imlDatei.Images.SetKeyName(0, "");
			this.imlDatei.Images.SetKeyName(1, "");
			this.imlDatei.Images.SetKeyName(2, "");
			this.imlDatei.Images.SetKeyName(3, "");
			this.imlDatei.Images.SetKeyName(4, "");
			this.imlDatei.Images.SetKeyName(5, "");
			this.imlDatei.Images.SetKeyName(6, "");
			//
			// bISaveAndExit
			//
			this.bISaveAndExit.CategoryIndex = 1;
			this.bISaveAndExit.ID = "SaveAndExit";
			this.bISaveAndExit.ImageIndex = 0;
			this.bISaveAndExit.ImageList = this.imlDatei;
			this.bISaveAndExit.LargeImageList = this.imlDatei;
			this.bISaveAndExit.PaintStyle = CALNETEC.Windows.Forms.Tools.XPMenus.PaintStyle.ImageAndText;
			this.bISaveAndExit.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftS;
			this.bISaveAndExit.Text = "Speichern und s&chließen";
			this.bISaveAndExit.Click += new System.EventHandler(this.bISaveAndExit_Click);
			//
			// bISaveAndNew
			//
			this.bISaveAndNew.CategoryIndex = 1;
			this.bISaveAndNew.ID = "SaveAndNew";
			this.bISaveAndNew.ImageIndex = 3;
			this.bISaveAndNew.ImageList = this.imlDatei;
			this.bISaveAndNew.LargeImageList = this.imlDatei;
			this.bISaveAndNew.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.bISaveAndNew.Text = "Speichern und &neues Element";
			this.bISaveAndNew.Click += new System.EventHandler(this.bISaveAndNew_Click);
			//
			// bIPreview
			//
			this.bIPreview.CategoryIndex = 1;
			this.bIPreview.Enabled = false;
			this.bIPreview.ID = "Seitenansicht";
			this.bIPreview.ImageIndex = 1;
			this.bIPreview.ImageList = this.imlDatei;
			this.bIPreview.Text = "&Seitenansicht";
			this.bIPreview.Click += new System.EventHandler(this.bIPreview_Click);
			//
			// bIPrint
			//
			this.bIPrint.CategoryIndex = 1;
			this.bIPrint.Enabled = false;
			this.bIPrint.ID = "&Drucken";
			this.bIPrint.ImageIndex = 2;
			this.bIPrint.ImageList = this.imlDatei;
			this.bIPrint.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
			this.bIPrint.Text = "&Drucken";
			this.bIPrint.Visible = false;
			this.bIPrint.Click += new System.EventHandler(this.bIPrint_Click);
			//
			// bIClose
			//
			this.bIClose.CategoryIndex = 1;
			this.bIClose.ID = "&Schließen";
			this.bIClose.Shortcut = System.Windows.Forms.Shortcut.AltF4;
			this.bIClose.Text = "S&chließen";
			this.bIClose.Click += new System.EventHandler(this.bIClose_Click);
			//
			// pBIEdit
			//
			this.pBIEdit.CategoryIndex = 0;
			this.pBIEdit.ID = "Bearbeiten";
			this.pBIEdit.Items.AddRange(new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem[] {
																						   this.bIUndo,
																						   this.bIRedo,
																						   this.bICut,
																						   this.bICopy,
																						   this.bIPaste,
																						   this.bIDelete,
																						   this.bIMarkAll,
																						   this.pBISuchen});
			this.pBIEdit.SeparatorIndices.AddRange(new int[] {
																 2,
																 6,
																 7});
			this.pBIEdit.Text = "&Bearbeiten";
			//
			// bIUndo
			//
			this.bIUndo.CategoryIndex = 2;
			this.bIUndo.Enabled = false;
			this.bIUndo.ID = "Rückgängig";
			this.bIUndo.ImageIndex = 0;
			this.bIUndo.ImageList = this.imlEdit;
			this.bIUndo.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
			this.bIUndo.Text = "Rückgängig";
			//
			// imlEdit
			//
			this.imlEdit.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlEdit.ImageStream")));
			this.imlEdit.TransparentColor = System.Drawing.Color.Transparent;
			this.imlEdit.Images.SetKeyName(0, "");
			this.imlEdit.Images.SetKeyName(1, "");
			this.imlEdit.Images.SetKeyName(2, "");
			this.imlEdit.Images.SetKeyName(3, "");
			this.imlEdit.Images.SetKeyName(4, "");
			this.imlEdit.Images.SetKeyName(5, "");
			this.imlEdit.Images.SetKeyName(6, "");
			this.imlEdit.Images.SetKeyName(7, "");
			this.imlEdit.Images.SetKeyName(8, "");
			this.imlEdit.Images.SetKeyName(9, "");
			this.imlEdit.Images.SetKeyName(10, "");
			this.imlEdit.Images.SetKeyName(11, "");
			//
			// bIRedo
			//
			this.bIRedo.CategoryIndex = 2;
			this.bIRedo.Enabled = false;
			this.bIRedo.ID = "Wiederholen";
			this.bIRedo.ImageIndex = 1;
			this.bIRedo.ImageList = this.imlEdit;
			this.bIRedo.Shortcut = System.Windows.Forms.Shortcut.CtrlY;
			this.bIRedo.Text = "Wiederholen";
			//
			// bICut
			//
			this.bICut.CategoryIndex = 2;
			this.bICut.Enabled = false;
			this.bICut.ID = "Ausschneiden";
			this.bICut.ImageIndex = 2;
			this.bICut.ImageList = this.imlEdit;
			this.bICut.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.bICut.Text = "Ausschneiden";
			//
			// bICopy
			//
			this.bICopy.CategoryIndex = 2;
			this.bICopy.Enabled = false;
			this.bICopy.ID = "Kopieren";
			this.bICopy.ImageIndex = 3;
			this.bICopy.ImageList = this.imlEdit;
			this.bICopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.bICopy.Text = "Kopieren";
			//
			// bIPaste
			//
			this.bIPaste.CategoryIndex = 2;
			this.bIPaste.Enabled = false;
			this.bIPaste.ID = "Einfügen";
			this.bIPaste.ImageIndex = 4;
			this.bIPaste.ImageList = this.imlEdit;
			this.bIPaste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.bIPaste.Text = "Einfügen";
			//
			// bIDelete
			//
			this.bIDelete.CategoryIndex = 2;
			this.bIDelete.Enabled = false;
			this.bIDelete.ID = "Löschen";
			this.bIDelete.ImageIndex = 5;
			this.bIDelete.ImageList = this.imlEdit;
			this.bIDelete.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.bIDelete.Text = "Löschen";
			//
			// bIMarkAll
			//
			this.bIMarkAll.CategoryIndex = 2;
			this.bIMarkAll.Enabled = false;
			this.bIMarkAll.ID = "Alle markieren";
			this.bIMarkAll.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.bIMarkAll.Text = "Alle markieren";
			//
			// pBISuchen
			//
			this.pBISuchen.CategoryIndex = 2;
			this.pBISuchen.ID = "Suchen";
			this.pBISuchen.Items.AddRange(new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem[] {
																							this.bISearch,
																							this.bIReplace});
			this.pBISuchen.Text = "&Suchen und Ersetzen";
			//
			// bISearch
			//
			this.bISearch.CategoryIndex = 3;
			this.bISearch.Enabled = false;
			this.bISearch.ID = "Suche";
			this.bISearch.ImageIndex = 6;
			this.bISearch.ImageList = this.imlEdit;
			this.bISearch.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
			this.bISearch.Text = "&Suchen";
			//
			// bIReplace
			//
			this.bIReplace.CategoryIndex = 3;
			this.bIReplace.Enabled = false;
			this.bIReplace.ID = "Ersetzen";
			this.bIReplace.ImageIndex = 7;
			this.bIReplace.ImageList = this.imlEdit;
			this.bIReplace.Shortcut = System.Windows.Forms.Shortcut.CtrlH;
			this.bIReplace.Text = "Ersetzen";
			//
			// pBIView
			//
			this.pBIView.CategoryIndex = 0;
			this.pBIView.ID = "Ansicht";
			this.pBIView.Items.AddRange(new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem[] {
																						  this.bIBefore,
																						  this.bINext,
																						  this.bISymbols,
																						  this.bIOutlook});
			this.pBIView.SeparatorIndices.AddRange(new int[] {
																 2,
																 3});
			this.pBIView.Text = "&Ansicht";
			//
			// bIBefore
			//
			this.bIBefore.CategoryIndex = 4;
			this.bIBefore.Enabled = false;
			this.bIBefore.ID = "Vorheriges";
			this.bIBefore.ImageIndex = 0;
			this.bIBefore.ImageList = this.imlView;
			this.bIBefore.Text = "&Vorheriges Element";
			//
			// imlView
			//
			this.imlView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlView.ImageStream")));
			this.imlView.TransparentColor = System.Drawing.Color.Transparent;
			this.imlView.Images.SetKeyName(0, "");
			this.imlView.Images.SetKeyName(1, "");
			this.imlView.Images.SetKeyName(2, "");
			this.imlView.Images.SetKeyName(3, "");
			//
			// bINext
			//
			this.bINext.CategoryIndex = 4;
			this.bINext.Enabled = false;
			this.bINext.ID = "Nächstes";
			this.bINext.ImageIndex = 1;
			this.bINext.ImageList = this.imlView;
			this.bINext.Text = "&Nächstes Element";
			//
			// bISymbols
			//
			this.bISymbols.CategoryIndex = 4;
			this.bISymbols.Enabled = false;
			this.bISymbols.ID = "Symbolleisten";
			this.bISymbols.Text = "Symbolleisten";
			//
			// bIOutlook
			//
			this.bIOutlook.CategoryIndex = 4;
			this.bIOutlook.Checked = true;
			this.bIOutlook.ID = "Outlook-Stil";
			this.bIOutlook.Text = "Outlook-Stil";
			this.bIOutlook.Click += new System.EventHandler(this.bIOutlook_Click);
			//
			// pBIExtras
			//
			this.pBIExtras.CategoryIndex = 0;
			this.pBIExtras.Enabled = false;
			this.pBIExtras.ID = "Optionen";
			this.pBIExtras.Text = "E&xtras";
			this.pBIExtras.Visible = false;
			//
			// pBIHelp
			//
			this.pBIHelp.CategoryIndex = 0;
			this.pBIHelp.ID = "Hilfe";
			this.pBIHelp.Items.AddRange(new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem[] {
																						  this.biLastChanged,
																						  this.biGemeinsamerZugriff,
																						  this.biBerechtigungen,
																						  this.biDataChangedMonitor,
																						  this.bIInfo});
			this.pBIHelp.SeparatorIndices.AddRange(new int[] {
																 3,
																 4});
			this.pBIHelp.Text = "&Hilfe";
			this.pBIHelp.BeforePopup += new System.ComponentModel.CancelEventHandler(this.pBIHelp_BeforePopup);
			//
			// biLastChanged
			//
			this.biLastChanged.CategoryIndex = 5;
			this.biLastChanged.ID = "Letzte Änderung...";
			this.biLastChanged.ImageIndex = 8;
			this.biLastChanged.ImageList = this.imlEdit;
			this.biLastChanged.Text = "Letzte Änderung...";
			this.biLastChanged.Click += new System.EventHandler(this.biLastChanged_Click);
			//
			// biGemeinsamerZugriff
			//
			this.biGemeinsamerZugriff.CategoryIndex = 5;
			this.biGemeinsamerZugriff.ID = "Gemeinsamer Zugriff";
			this.biGemeinsamerZugriff.ImageIndex = 9;
			this.biGemeinsamerZugriff.ImageList = this.imlEdit;
			this.biGemeinsamerZugriff.LargeImageList = this.imlEdit;
			this.biGemeinsamerZugriff.Text = "Gemeinsamer Zugriff";
			this.biGemeinsamerZugriff.Visible = false;
			this.biGemeinsamerZugriff.Click += new System.EventHandler(this.biGemeinsamerZugriff_Click);
			//
			// biBerechtigungen
			//
			this.biBerechtigungen.CategoryIndex = 5;
			this.biBerechtigungen.ID = "Berechtigungen";
			this.biBerechtigungen.ImageIndex = 10;
			this.biBerechtigungen.ImageList = this.imlEdit;
			this.biBerechtigungen.LargeImageList = this.imlEdit;
			this.biBerechtigungen.Text = "Berechtigungen";
			this.biBerechtigungen.Click += new System.EventHandler(this.biBerechtigungen_Click);
			//
			// biDataChangedMonitor
			//
			this.biDataChangedMonitor.CategoryIndex = 5;
			this.biDataChangedMonitor.ID = "ChangeMonitor";
			this.biDataChangedMonitor.ImageIndex = 0;
			this.biDataChangedMonitor.ImageList = this.imlChanged;
			this.biDataChangedMonitor.Text = "Änderungsüberwachung";
			this.biDataChangedMonitor.Click += new System.EventHandler(this.biDataChangedMonitor_Click);
			//
			// imlChanged
			//
			this.imlChanged.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlChanged.ImageStream")));
			this.imlChanged.TransparentColor = System.Drawing.Color.Transparent;
			this.imlChanged.Images.SetKeyName(0, "");
			//
			// bIInfo
			//
			this.bIInfo.CategoryIndex = 5;
			this.bIInfo.Enabled = false;
			this.bIInfo.ID = "Info";
			this.bIInfo.Text = "Info";
			//
			// barToolBar
			//
			this.barToolBar.BarName = "ToolBar";
			this.barToolBar.BarStyle = ((CALNETEC.Windows.Forms.Tools.XPMenus.BarStyle)(((CALNETEC.Windows.Forms.Tools.XPMenus.BarStyle.AllowBottomDocking | CALNETEC.Windows.Forms.Tools.XPMenus.BarStyle.AllowHorizontalDocking)
				| CALNETEC.Windows.Forms.Tools.XPMenus.BarStyle.UseCoolbar)));
			this.barToolBar.Items.AddRange(new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem[] {
																							 this.bISaveAndExit,
																							 this.bISaveAndNew,
																							 this.sIIsChanged,
																							 this.bICut,
																							 this.bICopy,
																							 this.bIPaste,
																							 this.bIDelete,
																							 this.bIBefore,
																							 this.bINext,
																							 this.bIPrint,
																							 this.biGemeinsamerZugriff});
			this.barToolBar.Manager = this.mainFrameBarManager;
			this.barToolBar.SeparatorIndices.AddRange(new int[] {
																	1,
																	2,
																	3,
																	4,
																	7,
																	8,
																	9,
																	10});
			//
			// sIIsChanged
			//
			this.sIIsChanged.CategoryIndex = 1;
			this.sIIsChanged.ID = "geändert";
			this.sIIsChanged.ImageIndex = 0;
			this.sIIsChanged.ImageList = this.imlChanged;
			this.sIIsChanged.Text = "geändert";
			this.sIIsChanged.Visible = false;
			//
			// barLocalToolBar
			//
			this.barLocalToolBar.BarName = "Dieser Datensatz";
			this.barLocalToolBar.BarStyle = ((CALNETEC.Windows.Forms.Tools.XPMenus.BarStyle)((CALNETEC.Windows.Forms.Tools.XPMenus.BarStyle.AllowBottomDocking | CALNETEC.Windows.Forms.Tools.XPMenus.BarStyle.Floatable)));
			this.barLocalToolBar.Manager = this.mainFrameBarManager;
			//
			// staticBarItem1
			//
			this.staticBarItem1.CategoryIndex = 0;
			this.staticBarItem1.ID = "Dummy";
			//
			// pBIStatusbar
			//
			this.pBIStatusbar.CategoryIndex = -1;
			this.pBIStatusbar.ID = "_1";
			this.pBIStatusbar.Items.AddRange(new CALNETEC.Windows.Forms.Tools.XPMenus.BarItem[] {
																							   this.bIOutlook});
			//
			// statusBarKapital
			//
			this.statusBarKapital.Border3DStyle = System.Windows.Forms.Border3DStyle.Flat;
			this.statusBarKapital.BorderColor = System.Drawing.Color.Black;
			this.statusBarKapital.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.statusBarKapital.Controls.Add(this.statusBarAdvPanel1);
			this.statusBarKapital.CustomLayoutBounds = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.statusBarKapital.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.statusBarKapital.Location = new System.Drawing.Point(0, 209);
			this.statusBarKapital.Name = "statusBarKapital";
			this.statusBarKapital.Padding = new System.Windows.Forms.Padding(3);
			this.statusBarKapital.Size = new System.Drawing.Size(531, 32);
			this.statusBarKapital.Spacing = new System.Drawing.Size(2, 2);
			this.statusBarKapital.TabIndex = 25;
			this.statusBarKapital.ThemesEnabled = true;
			this.popupMenusManager.SetXPContextMenu(this.statusBarKapital, this.popStatusbar);
			//
			// statusBarAdvPanel1
			//
			this.statusBarAdvPanel1.BorderColor = System.Drawing.Color.Black;
			this.statusBarAdvPanel1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.statusBarAdvPanel1.Controls.Add(this.btnCancel);
			this.statusBarAdvPanel1.Controls.Add(this.btnOK);
			this.statusBarAdvPanel1.Controls.Add(this.chkOnceAgain);
			this.statusBarAdvPanel1.HAlign = CALNETEC.Windows.Forms.Tools.HorzFlowAlign.Right;
			this.statusBarAdvPanel1.Location = new System.Drawing.Point(194, 2);
			this.statusBarAdvPanel1.Name = "statusBarAdvPanel1";
			this.statusBarAdvPanel1.Size = new System.Drawing.Size(320, 28);
			this.statusBarAdvPanel1.TabIndex = 0;
			this.statusBarAdvPanel1.Text = null;
			//
			// btnCancel
			//
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(240, 3);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 23;
			this.btnCancel.Text = "A&bbrechen";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// btnOK
			//
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(160, 3);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 22;
			this.btnOK.Text = "&OK";
			this.btnOK.Visible = false;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			// chkOnceAgain
			//
			this.chkOnceAgain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.chkOnceAgain.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkOnceAgain.Location = new System.Drawing.Point(56, 3);
			this.chkOnceAgain.Name = "chkOnceAgain";
			this.chkOnceAgain.Size = new System.Drawing.Size(102, 23);
			this.chkOnceAgain.TabIndex = 24;
			this.chkOnceAgain.TabStop = false;
			this.chkOnceAgain.Text = "weitere erfassen";
			//
			// popStatusbar
			//
			this.popStatusbar.ParentBarItem = this.pBIStatusbar;
			//
			// FormDialogBase
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(531, 241);
			this.Controls.Add(this.statusBarKapital);
			this.Name = "FormDialogBase";
			this.Text = "FormDialogBase";
			((System.ComponentModel.ISupportInitialize)(this.mainFrameBarManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarKapital)).EndInit();
			this.statusBarKapital.ResumeLayout(false);
			this.statusBarAdvPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Designer Porperties

		/// <summary>
		/// Counts PerformSave(true) calls in progress: each adds one and its finally block removes
		/// it, so nested save-while-closing calls keep CloseIntended true until the outermost one
		/// returns.
		/// </summary>
		int _closeIntended;
		/// <summary>
		/// Three-state outcome read by OnClosed: True becomes DialogResult.OK, False becomes
		/// Cancel, and Undefined leaves DialogResult as it is.
		/// </summary>
		XMLBoolean _intendedResult = XMLBoolean.Undefined;

		DialogControlStyle _controlstyle = DialogControlStyle.Outlook;
		bool _isClosable = true;
		bool _isSaveable = true;
		bool _saveVisible = true;
		bool _closeOnEscape = true;

		#endregion

		/// <summary>
		/// The order matters: the style setter first shows or hides the checkbox, and the next line
		/// then overrides it from OnceAgainAble.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{

			base.OnLoad(e);

			OnRegisterViewer();

			// Assigning the property to itself reruns the setter so its bar styles and control
			// visibility take effect now that the form is loading.
			this.DialogControlStyle = DialogControlStyle;
			chkOnceAgain.Visible = OnceAgainAble;
			bISaveAndNew.Visible = OnceAgainAble;
			// Reapplied here because the SaveVisible getter depends on Modal, which is only known
			// once the form is being shown.
			SaveVisible = _saveVisible;
			biBerechtigungen.Visible = CanShowSecurityDialog();
			biGemeinsamerZugriff.Visible = CanShowGemeinsamerZugriff();
			biDataChangedMonitor.Visible = CanShowDataChangedMonitor();
			RefreshSaveButtons();
		}
		/// <summary>
		/// Escape closes the form through the normal Close path, so OnClosing still applies its
		/// closable and unsaved-data checks.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);

			if (CloseOnEscape)
			{
				if (e.KeyCode == Keys.Escape)
				{
					Close();
				}
			}
		}
		/// <summary>
		/// Decides whether a close may proceed; base.OnClosing runs last so Closing handlers
		/// already see any Cancel set here.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{

			// With IsClosable false the close is cancelled unless an override of OnQueryClosable
			// returns true; the default only shows a warning and refuses.
			if (!IsClosable)
			{
				if (!OnQueryClosable())
				{
					e.Cancel = true;
					return;
				}
			}

			// IsDataChanged is false while ReadOnly is set, so a read-only dialog closes without
			// any prompt.
			if (IsDataChanged)
			{
				if (IsSaveable)
				{
					switch (OnQueryCloseForm())
					{
						case DialogResult.Yes:
							// PerformSave(true) offers Cancel in its confirmation and returns true
							// if the user answers No there, so the close can still proceed without
							// saving.
							if (!PerformSave(true))
							{
								e.Cancel = true;
							}
							break;
						case DialogResult.No:
							if (!DiscardChanges())
							{
								e.Cancel = true;
							}
							break;
						case DialogResult.Cancel:
							e.Cancel = true;
							break;
					}
				}
				else
				{
					// Not saveable (missing required input or ReadOnly) leaves only a Yes/No
					// choice between discarding and staying open.
					using (new CALNETEC.Common.AppHangExplainableSection()) {
						string myMessage = "Der Datensatz kann nicht gespeichert werden, da nicht alle notwendigen Felder ausgefüllt sind!" + "\r\n" +
							"Soll das Fenster trotzdem geschlossen und die Änderungen verworfen werden?";

						if (DialogResult.No == MessageBox.Show(this, myMessage, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
						{
							e.Cancel = true;
						}
					}
				}
			}

			base.OnClosing(e);

		}
		/// <summary>
		/// Unregisters first, then turns the intended outcome into DialogResult before the Closed
		/// event is raised by the base.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{

			OnUnregisterViewer();

			switch (_intendedResult)
			{
				case XMLBoolean.True:
					DialogResult = DialogResult.OK;
					break;
				case XMLBoolean.False:
					DialogResult = DialogResult.Cancel;
					break;
			}

			base.OnClosed(e);
		}

		/// <summary>
		/// Its result drives the switch in OnClosing; an override returning any value other than
		/// Yes, No or Cancel lets the close proceed without saving or discarding.
		/// </summary>
		protected virtual DialogResult OnQueryCloseForm()
		{
			using (new AppHangExplainableSection()) {
				string myMessage = "Möchten Sie Änderungen speichern ?".PadRight(80); // Breite ist sehr wichtig, da Microsoft ihren Bug bis heute noch nicht behoben hat !!!!
				return MessageBox.Show(this, myMessage, this.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
			}
		}

		#region Outlook/Toolbar

		/// <summary>
		/// Setzt vor Show fest, ob anstelle der Symbolleiste ein Outlook-Bar vewendet werden soll.
		/// </summary>
		[Category("DialogSettings"), Browsable(true)]
		public DialogControlStyle DialogControlStyle
		{
			get
			{
				return _controlstyle;
			}
			// WinCausAlt strips the coolbar look from both bars, pins the main menu, and shows the
			// status bar with OK, Cancel and checkbox; any other style restores the coolbar flags
			// and hides the status bar. bIOutlook's check mark mirrors the choice.
			set
			{
				_controlstyle = value;

				if (_controlstyle == DialogControlStyle.WinCausAlt)
				{
					this.barToolBar.BarStyle &= ~BarStyle.UseCoolbar;
					this.barMainMenu.BarStyle &= ~(BarStyle.UseCoolbar | BarStyle.Movable);
					btnOK.Visible = true;
					btnCancel.Visible = true;
					chkOnceAgain.Visible = true;
					statusBarKapital.Visible = true;
					bIOutlook.Checked = false;
				}
				else
				{
					this.barMainMenu.BarStyle |= BarStyle.UseCoolbar | BarStyle.Movable;
					this.barToolBar.BarStyle |= BarStyle.UseCoolbar;
					btnOK.Visible = false;
					btnCancel.Visible = false;
					chkOnceAgain.Visible = false;
					statusBarKapital.Visible = false;
					bIOutlook.Checked = true;
				}
			}
		}

		/// <summary>
		/// Besestzt die Möglichkeit OnceAgain anbieten zu können. BESETZT DIE AllowReadOnly UND IsSaveable NICHT!!!!!!!!
		/// </summary>
		[Category("DialogSettings"), Browsable(true)]
		public bool OnceAgainAble
		{
			// ReadOnly always forces false, whatever was stored.
			get
			{
				return (this.ReadOnly == false) && _onceAgainVisible;
			}
			// The setter changes visibility at once without checking ReadOnly; for example,
			// ReadOnly true and OnceAgainAble set to true shows the checkbox until OnLoad hides it
			// again through the getter.
			set
			{
				_onceAgainVisible = value;

				chkOnceAgain.Visible = _onceAgainVisible;

				FileSaveAndNew.Visible = _onceAgainVisible;
			}
		}

		#region Menü-Elemente

		/// <summary>
		/// The accessors from here on hand the designer-created items to derived forms so they can
		/// enable, hide or attach handlers to them; they are hidden from the property grid.
		/// </summary>
		[Browsable(false)]
		public Bar LocalToolBar
		{
			get
			{
				return barLocalToolBar;
			}
		}

		[Browsable(false)]
		public ParentBarItem FileNew
		{
			get
			{
				return pBINew;
			}
		}

		[Browsable(false)]
		public BarItem FilePreview
		{
			get
			{
				return bIPreview;
			}
		}

		[Browsable(false)]
		public BarItem FilePrint
		{
			get
			{
				return bIPrint;
			}
		}

		[Browsable(false)]
		public BarItem FileSave
		{
			get
			{
				return bISave;
			}
		}

		[Browsable(false)]
		public BarItem FileSaveAndExit
		{
			get
			{
				return bISaveAndExit;
			}
		}

		[Browsable(false)]
		public BarItem FileSaveAndNew
		{
			get
			{
				return bISaveAndNew;
			}
		}

		[Browsable(false)]
		public ParentBarItem EditSearchAndReplace
		{
			get
			{
				return pBISuchen;
			}
		}

		[Browsable(false)]
		public BarItem EditSearch
		{
			get
			{
				return bISearch;
			}
		}

		[Browsable(false)]
		public BarItem EditReplace
		{
			get
			{
				return bIReplace;
			}
		}

		[Browsable(false)]
		public BarItem EditUndo
		{
			get
			{
				return bIUndo;
			}
		}

		[Browsable(false)]
		public BarItem EditRedo
		{
			get
			{
				return bIRedo;
			}
		}

		[Browsable(false)]
		public BarItem EditCut
		{
			get
			{
				return bICut;
			}
		}

		[Browsable(false)]
		public BarItem EditCopy
		{
			get
			{
				return bICopy;
			}
		}

		[Browsable(false)]
		public BarItem EditPaste
		{
			get
			{
				return bIPaste;
			}
		}

		[Browsable(false)]
		public BarItem EditMarkAll
		{
			get
			{
				return bIMarkAll;
			}
		}

		[Browsable(false)]
		public BarItem EditDelete
		{
			get
			{
				return bIDelete;
			}
		}

		/// <summary>
		/// ListNavigatorSetList attaches the navigation click handlers to this item and to
		/// ViewBefore.
		/// </summary>
		[Browsable(false)]
		public BarItem ViewNext
		{
			get
			{
				return bINext;
			}
		}

		[Browsable(false)]
		public BarItem ViewBefore
		{
			get
			{
				return bIBefore;
			}
		}

		[Browsable(false)]
		public BarItem ViewOutlookStyle
		{
			get
			{
				return bIOutlook;
			}
		}

		[Browsable(false)]
		public BarItem HilfeGemeinsamerZugriff
		{
			get
			{
				return biGemeinsamerZugriff;
			}
		}

		[Browsable(false)]
		public BarItem HilfeBerechtigungen
		{
			get
			{
				return biBerechtigungen;
			}
		}

		#endregion

		#endregion

		#region EVENTS

		#region Hooking

		/// <summary>
		/// Each event stores its handlers in the form's Events list under its own private key
		/// object.
		/// </summary>
		object _eventkeyValidatingEnteredData = new object();
		public event DialogBaseValidationEventHandler ValidatingEnteredData
		{
			add { Events.AddHandler(_eventkeyValidatingEnteredData, value); }
			remove { Events.RemoveHandler(_eventkeyValidatingEnteredData, value); }
		}

		object _eventKeyIsDataChangedCountChanged = new Object();
		public event EventHandler IsDataChangedCountChanged
		{
			add
			{
				Events.AddHandler(_eventKeyIsDataChangedCountChanged, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyIsDataChangedCountChanged, value);
			}
		}
		/// <summary>
		/// Lets a derived form skip work when no handler is attached.
		/// </summary>
		protected bool IsHookedIsDataChangedCountChanged()
		{
			return this.Events[_eventKeyIsDataChangedCountChanged] != null;
		}
		/// <summary>
		/// Passes the given sender through instead of this.
		/// </summary>
		protected virtual void OnIsDataChangedCountChanged(object ySender, EventArgs yArgs)
		{
			EventHandler eh = this.Events[_eventKeyIsDataChangedCountChanged] as EventHandler;
			if (eh != null)
			{
				eh(ySender, yArgs);
			}
		}

		#endregion

		#region Meine speziellen Events

		#region Validating

		/// <summary>
		/// Handlers may set CancelValidation, Caption and Message on the args; PerformSave reads
		/// all three right after this call.
		/// </summary>
		protected virtual void OnValidatingEnteredData(DialogBaseValidationEventArgs yArgs)
		{
			DialogBaseValidationEventHandler myHandler = this.Events[_eventkeyValidatingEnteredData] as DialogBaseValidationEventHandler;
			if (myHandler != null)
			{
				myHandler(this, yArgs);
			}
		}

		#endregion

		#region IsDataChanged
		object _eventKeyIsDataChangedChanged = new object();
		public event BooleanChangedEventHandler IsDataChangedChanged
		{
			add
			{
				Events.AddHandler(_eventKeyIsDataChangedChanged, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyIsDataChangedChanged, value);
			}
		}
		/// <summary>
		/// Raised by the IsDataChanged setter only when the flag actually flips.
		/// </summary>
		protected virtual void OnIsDataChangedChanged(bool yNewValue)
		{
			BooleanChangedEventHandler eh = this.Events[_eventKeyIsDataChangedChanged] as BooleanChangedEventHandler;

			if (eh != null)
				eh(this, new BooleanChangedEventArgs(yNewValue));
		}
		#endregion

		#region ReadOnly
		object _eventKeyReadOnlyChanged = new object();
		public event BooleanChangedEventHandler ReadOnlyChanged
		{
			add
			{
				Events.AddHandler(_eventKeyReadOnlyChanged, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyReadOnlyChanged, value);
			}
		}
		/// <summary>
		/// Raised after RefreshSaveButtons, so handlers already see the updated save items.
		/// </summary>
		protected virtual void OnReadOnlyChanged(bool yNewValue)
		{
			BooleanChangedEventHandler eh = this.Events[_eventKeyReadOnlyChanged] as BooleanChangedEventHandler;

			if (eh != null)
				eh(this, new BooleanChangedEventArgs(yNewValue));
		}
		#endregion

		#region BeginChanges
		object _eventKeyBeginChangesOccuring = new object();
		public event CancelEventHandler BeginChangesOccuring
		{
			add
			{
				Events.AddHandler(_eventKeyBeginChangesOccuring, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyBeginChangesOccuring, value);
			}
		}
		/// <summary>
		/// Raised when the data first becomes changed; setting Cancel makes the IsDataChanged
		/// setter call DiscardChanges at once.
		/// </summary>
		protected virtual void OnBeginChangesOccuring(CancelEventArgs yArgs)
		{
			CancelEventHandler eh = this.Events[_eventKeyBeginChangesOccuring] as CancelEventHandler;

			if (eh != null)
				eh(this, yArgs);
		}

		object _eventKeyBeginChangesOccured = new object();
		public event EventHandler BeginChangesOccured
		{
			add
			{
				Events.AddHandler(_eventKeyBeginChangesOccured, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyBeginChangesOccured, value);
			}
		}
		/// <summary>
		/// Raised by the default BeginChanges implementation.
		/// </summary>
		protected virtual void OnBeginChangesOccured()
		{
			EventHandler eh = this.Events[_eventKeyBeginChangesOccured] as EventHandler;

			if (eh != null)
				eh(this, EventArgs.Empty);
		}
		#endregion

		#region DiscardChanges
		object _eventKeyDiscardChangesOccured = new object();
		public event EventHandler DiscardChangesOccured
		{
			add
			{
				Events.AddHandler(_eventKeyDiscardChangesOccured, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyDiscardChangesOccured, value);
			}
		}
		/// <summary>
		/// Raised by DiscardChanges after the changed flag has been cleared.
		/// </summary>
		protected virtual void OnDiscardChangesOccured()
		{
			EventHandler eh = this.Events[_eventKeyDiscardChangesOccured] as EventHandler;

			if (eh != null)
				eh(this, EventArgs.Empty);
		}
		#endregion

		#region ChangesSaving

		object _eventKeyChangesSaving = new object();
		public event CancelEventHandler ChangesSaving
		{
			add
			{
				Events.AddHandler(_eventKeyChangesSaving, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyChangesSaving, value);
			}
		}
		/// <summary>
		/// PerformSave passes its validation args here, so the Cancel flag handlers see starts as
		/// false unless validation handlers changed it.
		/// </summary>
		protected virtual void OnChangesSaving(CancelEventArgs yArgs)
		{
			CancelEventHandler eh = this.Events[_eventKeyChangesSaving] as CancelEventHandler;

			if (eh != null)
				eh(this, yArgs);
		}


		object _eventKeyChangesSaved = new object();
		public event EventHandler ChangesSaved
		{
			add
			{
				Events.AddHandler(_eventKeyChangesSaved, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyChangesSaved, value);
			}
		}
		/// <summary>
		/// Raised only after SaveChanges returned true.
		/// </summary>
		protected virtual void OnChangesSaved()
		{
			EventHandler eh = this.Events[_eventKeyChangesSaved] as EventHandler;

			if (eh != null)
				eh(this, EventArgs.Empty);
		}

		#endregion

		#region ResetForNewElement

		object _eventKeyResetForNewElementOccured = new object();
		public event EventHandler ResetForNewElementOccured
		{
			add
			{
				Events.AddHandler(_eventKeyResetForNewElementOccured, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyResetForNewElementOccured, value);
			}
		}
		/// <summary>
		/// Raised by ResetForNewElement after a save-and-new.
		/// </summary>
		protected virtual void OnResetForNewElementOccured()
		{
			EventHandler eh = this.Events[_eventKeyResetForNewElementOccured] as EventHandler;
			if (eh != null)
				eh(this, EventArgs.Empty);
		}
		#endregion

		#region ShowPreview
		object _eventKeyShowPreviewOccured = new object();
		public event EventHandler ShowPreviewOccured
		{
			add
			{
				Events.AddHandler(_eventKeyShowPreviewOccured, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyShowPreviewOccured, value);
			}
		}
		/// <summary>
		/// Raised from the preview menu item, which is disabled by default; derived forms enable it
		/// through FilePreview.
		/// </summary>
		protected virtual void OnShowPreviewOccured()
		{
			EventHandler eh = this.Events[_eventKeyShowPreviewOccured] as EventHandler;
			if (eh != null)
				eh(this, EventArgs.Empty);
		}
		#endregion

		#region Drucken

		object _eventKeyPrintOccured = new object();
		public event EventHandler PrintOccured
		{
			add
			{
				Events.AddHandler(_eventKeyPrintOccured, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyPrintOccured, value);
			}
		}
		/// <summary>
		/// Raised from the print item, which starts disabled and hidden; FilePrint exposes it.
		/// </summary>
		protected virtual void OnPrintOccured()
		{
			EventHandler eh = this.Events[_eventKeyPrintOccured] as EventHandler;
			if (eh != null)
				eh(this, EventArgs.Empty);
		}
		#endregion

		#endregion

		#endregion

		#region Toolbar Bereiche

		#region SAVEVISIBLE

		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Browsable(true)]
		public virtual bool SaveVisible
		{
			// Returns false while the form is shown modally, whatever was stored.
			get
			{
				return _saveVisible && !Modal;
			}
			// The stored value is pushed to bISave at once through the getter, so Modal is taken
			// into account.
			set
			{
				_saveVisible = value;
				InternShowSaveVisible();
			}
		}
		/// <summary>
		/// Marshals to the UI thread with a synchronous Invoke, because the setter may be used from
		/// another thread.
		/// </summary>
		private void InternShowSaveVisible()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(this.InternShowSaveVisible));
				return;
			}

			bISave.Visible = SaveVisible;
		}

		/// <summary>
		/// Designer convention: the value is written to designer code only when it differs from
		/// true, and Reset restores true.
		/// </summary>
		private bool ShouldSerializeSaveVisible()
		{
			return (_saveVisible != true);
		}
		private void ResetSaveVisible()
		{
			_saveVisible = true;
		}

		#endregion

		#region CloseOnEscape

		/// <summary>
		/// Bestimmt ob das FormDialogBase auch ohne Schließen-Button beim drücken der
		/// Escape-Taste geschlossen werden kann.
		/// </summary>
		[Category("Behaviour"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(true), Browsable(true)]
		public virtual bool CloseOnEscape
		{
			get
			{
				return _closeOnEscape;
			}
			set
			{
				_closeOnEscape = value;
			}
		}

		#endregion

		#region ShowSizingGrid

		/// <summary>
		/// Zeigt ein Sizinggrid im Statusbar des Formulars an.
		/// </summary>
		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(true), Browsable(true)]
		public virtual bool ShowSizingGrid
		{
			// Passes through to the status bar, which is only visible in the WinCausAlt style.
			get
			{
				return this.statusBarKapital.SizingGrip;
			}
			set
			{
				this.statusBarKapital.SizingGrip = value;
			}
		}
		#endregion

		#endregion

		#region IsDataChanged

		/// <summary>
		/// Bestimmt, ob die das Fenster schließbar ist. Das AllowClose-Property ist NICHT dazu
		/// ausreichend, da das Property ausschließlich vor der InterActiven Phase des Forms 
		/// gesetzt werden kann.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IsClosable
		{
			// False makes OnClosing consult OnQueryClosable before anything else.
			get
			{
				return _isClosable;
			}
			set
			{
				_isClosable = value;
			}
		}

		/// <summary>
		/// Bestimmt, ob die Eingaben des Users gespeichert werden können. Es müssen vorher alle 
		/// relevanten Validate-Methoden aufgerufen werden, die die Möglichkeit besitzen dieses 
		/// Flag auf false zu setzen. (Sind keine Eingaben gespeichert, kann auch das Form closed
		/// werden.) Änderungen an diesem Flag wirken sich direkt auf den FileSave.Enabled-Property
		/// aus.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IsSaveable
		{
			// ReadOnly always makes this false; the setter refreshes the save items only when the
			// stored value changes.
			get
			{
				return (this.ReadOnly == false && _isSaveable == true);
			}
			set
			{
				if (_isSaveable != value)
				{
					_isSaveable = value;
					RefreshSaveButtons();
				}
			}
		}

		/// <summary>
		/// Default implementation refuses every close; an override returning true lets OnClosing go
		/// on to the changed-data check.
		/// </summary>
		protected virtual bool OnQueryClosable()
		{
			using (new AppHangExplainableSection()) {
				MessageBox.Show(this, "Das Fenster kann derzeit nicht geschlossen werden, da es auf eine andere Anwendung wartet!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual XMLBoolean IntendedResult
		{
			get
			{
				return _intendedResult;
			}
			set
			{
				_intendedResult = value;
			}
		}

		/// <summary>
		/// Besitzt ein EInstellung falls die IsSaveble=True ist, aber die Daten nicht veränder wurden. In diesem
		/// Fall werden die Buttons Save enabled=False
		/// </summary>
		protected virtual bool SaveOnlyIfChanged
		{
			// An override returning true makes PerformSave succeed without validation when nothing
			// changed, and makes RefreshSaveButtons relabel the combined save items.
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Zeigt eine Message für den Benutzer an, wann der letzte Datensatz von welchem User geändert wurde
		/// </summary>
		protected virtual void ShowLastChangedMessage()
		{
			// Builds one text block per data holder found by GetResponsibleDataholders and shows
			// it in a read-only text dialog owned by this form.
			using (System.IO.StringWriter myStringWriter = new System.IO.StringWriter())
			{
				try
				{
					foreach (UniversalDataHolderBase myDataHolder in GetResponsibleDataholders())
					{
						myStringWriter.WriteLine("Datenelement vom Typ \"{0}\":", myDataHolder.GetType().Name);

						myStringWriter.WriteLine("\tInhalt: {0}", myDataHolder.DisplayValue);

						string[] myValue = StringHelpers.FormatInMehrereZeilen(myDataHolder.DisplayValue, 40);
						string myTabbedValue = StringHelpers.ConcatStringArrays(new string[] { " " }, 1, "\t", myValue);
						myStringWriter.WriteLine(myTabbedValue);

						Guid myLastSessionID = Guid.Empty;
						DateTime myLastChanged = DateTime.MinValue;

						// Missing or mistyped LastSession and LastChanged values keep Guid.Empty
						// and DateTime.MinValue, which are then printed as they are.
						object myValue2 = myDataHolder["LastSession"];
						if (myValue2 is Guid)
							myLastSessionID = (Guid)myValue2;

						object myValue3 = myDataHolder["LastChanged"];
						if (myValue3 is DateTime)
							myLastChanged = (DateTime)myValue3;

						WriteSessionInformation(myLastSessionID, myStringWriter);

						myStringWriter.WriteLine("\tLetzte Änderung am: {0}, {1}", myLastChanged.ToShortDateString(), myLastChanged.ToLongTimeString());

						myStringWriter.WriteLine();
					}
				}
				catch (Exception ex)
				{
					// An exception ends the loop but the text gathered so far, plus the error, is
					// still shown below.
					myStringWriter.WriteLine("Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				}

				using (DialogShowTextFile myDialog = new DialogShowTextFile())
				{
					myDialog.Text = "Letzte Änderung";
					myDialog.ContentText = myStringWriter.ToString();
					myDialog.ReadOnly = true;
					myDialog.ShowDialog(this);
				}

			}

		}

		/// <summary>
		/// Schreibt die Information über die letzte Änderung eines Datensatzes auf den StringWriter yWriter.
		/// </summary>
		/// <param name="ySessionID">ID der Session in der der letzte Datensatz geändert wurde.</param>
		/// <param name="yWriter">Writer in den die Ausgabe geschrieben werden soll.</param>
		protected virtual void WriteSessionInformation(Guid ySessionID, System.IO.StringWriter yWriter)
		{
			// Default writes the raw session Guid; overrides can write more readable session
			// details.
			yWriter.WriteLine("\tZuletzt verändert in Session: {0}", ySessionID);
		}

		/// <summary>
		/// Bestimmt ob der Security-Dlg anzeigbar ist.
		/// </summary>
		/// <returns></returns>
		protected virtual bool CanShowSecurityDialog()
		{
			// The three CanShow methods default to false; OnLoad applies them to the Help items,
			// and the security item is checked again each time the Help menu opens.
			return false;
		}

		/// <summary>
		/// Bestimmt ob der Dialog für den gemeinsamen Zugriff anzeigbar ist.
		/// </summary>
		/// <returns></returns>
		protected virtual bool CanShowGemeinsamerZugriff()
		{
			return false;
		}

		protected virtual bool CanShowDataChangedMonitor()
		{
			return false;
		}

		/// <summary>
		/// Zeigt den Securtiy-Dialog an.
		/// </summary>
		protected virtual void ShowSecurityDialog()
		{
		}

		/// <summary>
		/// Zeigt den Dlg für den gemeinsamen Zugriff an.
		/// </summary>
		protected virtual void ShowGemeinsamerZugriffDialog()
		{
		}

		/// <summary>
		/// Sorgt dafür, dass der DataChangedMonitor sichtbar wird.
		/// </summary>
		protected virtual void EnsureVisibleDataChangedMonitor()
		{
			// Default opens the same single monitor window that the Help menu item opens.
			EnsureShowedDataChangedMonitor();
		}

		#region ImageLists

		/// <summary>
		/// Walks every bar and swaps the list on items that use the current imlDatei; imlDatei is
		/// replaced only after the walk, because the walk compares against the old list.
		/// </summary>
		protected void SetImageListDatei(ImageList yImageList)
		{

			foreach (Bar myBar in mainFrameBarManager.Bars)
			{
				foreach (BarItem myBarItem in myBar.Items)
				{
					SetImageListDatei(yImageList, myBarItem);
				}
			}

			imlDatei = yImageList;
			this.Refresh();
		}

		protected void SetImageListDatei(ImageList yImageList, BarItem yBarItem)
		{
			// Parent items carry no image themselves, so only their children are examined,
			// recursively.
			if (yBarItem is ParentBarItem)
			{
				foreach (BarItem myBarItem in (yBarItem as ParentBarItem).Items)
				{
					SetImageListDatei(yImageList, myBarItem);
				}
			}
			else
			{
				if (yBarItem.ImageList == imlDatei)
				{
					yBarItem.ImageList = yImageList;
				}
			}
		}

		#endregion

		#region IsOnceAgain

		/// <summary>
		/// Set true by SaveChangesAndNewElement and false by the two exit paths; btnOK_Click uses
		/// it to pick between them, so the first OK always saves and exits.
		/// </summary>
		bool _onceAgain = false;
		/// <summary>
		/// Stores the raw OnceAgainAble value before the ReadOnly check is applied.
		/// </summary>
		bool _onceAgainVisible = false;

		protected virtual bool IsOnceAgain
		{
			get
			{
				return _onceAgain;
			}
			set
			{
				_onceAgain = value;
			}
		}

		#endregion

		#region IsDataChanged

		/// <summary>
		/// _dataChanged is the flag itself; _dataChangedCount counts true assignments since the
		/// last false.
		/// </summary>
		bool _dataChanged = false;
		int _dataChangedCount = 0;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IsDataChanged
		{
			get
			{
				return (this.ReadOnly == false && _dataChanged);
			}
			set
			{
				// Every true assignment counts, even when already true: three true assignments
				// give a count of 3 but raise IsDataChangedChanged only once; false resets to 0.
				if (value == true)
				{
					_dataChangedCount++;
				}
				else
				{
					_dataChangedCount = 0;
				}

				// Raised on every assignment, not only when the count changes.
				OnIsDataChangedCountChanged(this, EventArgs.Empty);


				if (_dataChanged != value)
				{
					_dataChanged = value;
					if (_dataChanged == true)
					{
						CancelEventArgs myArgs = new CancelEventArgs(false);

						// A cancelled start or BeginChanges returning false calls DiscardChanges,
						// which re-enters this setter with false; the lines below then report the
						// already cleared flag, and _intendedResult becomes False.
						OnBeginChangesOccuring(myArgs);

						if (myArgs.Cancel || !BeginChanges())
						{
							DiscardChanges();
						}
					}

					RefreshSaveButtons();

					OnIsDataChangedChanged(_dataChanged);

				}


				// Runs on every assignment so the toolbar indicator matches the flag even when
				// nothing changed.
				InternShowIsDataChangedVisible();
			}
		}
		private void InternShowIsDataChangedVisible()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(this.InternShowIsDataChangedVisible));
				return;
			}

			this.sIIsChanged.Visible = _dataChanged;
		}

		/// <summary>
		/// Override to prepare for editing; returning false rolls the change back through
		/// DiscardChanges.
		/// </summary>
		protected virtual bool BeginChanges()
		{
			OnBeginChangesOccured();
			return true;
		}

		/// <summary>
		/// Used by the No answer in OnClosing and by the Cancel button; the default always succeeds
		/// and marks the outcome as Cancel.
		/// </summary>
		protected virtual bool DiscardChanges()
		{
			IsDataChanged = false;

			OnDiscardChangesOccured();

			_intendedResult = XMLBoolean.False;
			return true;
		}
		#endregion

		#region Save

		/// <summary>
		/// Overrides persist the data; returning false makes PerformSave return false and skip
		/// ChangesSaved.
		/// </summary>
		protected virtual bool SaveChanges()
		{
			IsDataChanged = false;

			return true;
		}

		/// <summary>
		/// On success PerformSave has already set _intendedResult to True before Close runs; with
		/// the default SaveChanges the flag is cleared, so OnClosing does not prompt again.
		/// </summary>
		public virtual bool SaveChangesAndExit()
		{
			IsOnceAgain = false;

			if (PerformSave(true))
			{
				Close();
				_intendedResult = XMLBoolean.True;
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// yClosing marks a save that precedes closing or a new element; it adds Cancel to the
		/// confirmation and keeps CloseIntended true while the save runs.
		/// </summary>
		public bool PerformSave(bool yClosing)
		{
			if (yClosing)
			{
				this._closeIntended++;
			}

			try
			{
				bool myResult = false;

				// When nothing changed and only changed data may be saved, the call succeeds
				// without validation or events.
				if (SaveOnlyIfChanged && (IsDataChanged == false))
				{
					myResult = true;
				}
				else
				{

					bool myOkToContinue = true;
					// Constructed with false, so validation and ChangesSaving handlers start from
					// an uncancelled state.
					DialogBaseValidationEventArgs myArgs = new DialogBaseValidationEventArgs(false);

					OnValidatingEnteredData(myArgs);

					string myCaption = myArgs.Caption;
					string myMessage = myArgs.Message.ToString();



					// A cancelled validation shows an error, with a default caption and text when
					// handlers left them empty, and the save fails.
					if (myArgs.CancelValidation)
					{
						if (myMessage == "")
						{
							myMessage = "Ihre Eingaben können nicht gespeichert werden.\r\nBitte prüfen Sie die Daten !";
						}

						if (myCaption == "")
						{
							myCaption = "Speichern nicht möglich";
						}

						using (new CALNETEC.Common.AppHangExplainableSection()) {
							MessageBox.Show(this, myMessage, myCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}

						myOkToContinue = false;
					}
					else
					{
						if (myCaption == "")
						{
							myCaption = this.Text;
						}

						// A message without cancellation is a warning: the user must confirm
						// before saving.
						if (myMessage != "")
						{
							myMessage += "\r\nWollen Sie wirklich speichern?";

							System.Windows.Forms.MessageBoxButtons myButtons = MessageBoxButtons.YesNo;

							if (yClosing == true)
							{
								myButtons = MessageBoxButtons.YesNoCancel;
							}



							using (new CALNETEC.Common.AppHangExplainableSection()) {
								DialogResult myResultYesOrNo = MessageBox.Show(this, myMessage, myCaption, myButtons, MessageBoxIcon.Warning);

								myOkToContinue = (myResultYesOrNo == DialogResult.Yes);

								// Worked case with yClosing true: Yes saves; No returns true
								// without saving so the close goes on; Cancel returns false.
								// Without yClosing only Yes gives true.
								if (yClosing)
								{
									myResult = (myResultYesOrNo != DialogResult.Cancel);
								}
								else
								{
									myResult = myOkToContinue;
								}
							}


						}
						else
						{
							// No validation message means the save proceeds without asking.
							myResult = true;
						}

					}

					if (myResult && myOkToContinue)
					{

						// The same args object reaches ChangesSaving, so a handler can still stop
						// the save here.
						OnChangesSaving(myArgs);

						if (!myArgs.Cancel)
						{
							myResult = SaveChanges();
						}
						else
						{
							myResult = false;
						}

						if (myResult == true)
						{
							OnChangesSaved();
							_intendedResult = XMLBoolean.True;
						}
					}
				}

				return myResult;
			}
			finally
			{
				// Runs even when a handler or SaveChanges throws, so the closing counter never
				// stays raised.
				if (yClosing)
				{
					this._closeIntended--;
				}
			}

		}
		/// <summary>
		/// True only while a PerformSave(true) call is running, letting overrides of SaveChanges or
		/// handlers tell a closing save from a plain one.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CloseIntended
		{
			get
			{
				return this._closeIntended > 0;
			}
		}
		/// <summary>
		/// The form stays open, but the save still uses the closing variant; ResetForNewElement
		/// runs only if PerformSave returned true, which includes answering No to a warning.
		/// </summary>
		public virtual bool SaveChangesAndNewElement()
		{

			IsOnceAgain = true;

			return (PerformSave(true) && ResetForNewElement());

		}
		/// <summary>
		/// Resets the outcome to Undefined so that closing the fresh element without saving does
		/// not report OK.
		/// </summary>
		public virtual bool ResetForNewElement()
		{
			OnResetForNewElementOccured();
			_intendedResult = XMLBoolean.Undefined;
			return true;
		}

		/// <summary>
		/// Default DiscardChanges already clears the changed flag, so the following Close passes
		/// OnClosing without a prompt.
		/// </summary>
		public virtual bool DiscardChangesAndExit()
		{
			IsOnceAgain = false;

			if (DiscardChanges())
			{
				Close();
				_intendedResult = XMLBoolean.False;
				return true;
			}
			else
			{
				return false;
			}
		}

		protected virtual void ShowPreview()
		{
			OnShowPreviewOccured();
		}

		protected virtual void Print()
		{
			OnPrintOccured();
		}

		#region Methoden für ListNavigator


		/// <summary>
		/// Starts as an empty list, so ListNavigatorHasList is true until ListNavigatorClearList
		/// sets it to null; _current starts at 0.
		/// </summary>
		ArrayList _list = new ArrayList();
		int _current;


		public bool ListNavigatorHasList
		{
			get
			{
				return (_list != null);
			}
		}

		public void ListNavigatorClearList()
		{
			ListNavigatorSetList(null);
		}

		/// <summary>
		/// Copies the sequence and locates the current object with IndexOf, giving -1 if absent;
		/// with a null current object the previous index is kept. For three items with the current
		/// one at index 2, Before is enabled and Next disabled.
		/// </summary>
		public void ListNavigatorSetList(IEnumerable yList)
		{
			_list = null;

			if (yList != null)
			{
				_list = new ArrayList();

				foreach (object myOb in yList)
				{
					_list.Add(myOb);
				}

				object myCurrObj = ListNavigatorGetCurrentObject();
				if (myCurrObj != null) this._current = _list.IndexOf(myCurrObj);

				// Removing before adding keeps repeated calls from attaching the handlers more
				// than once.
				ViewBefore.Click -= new EventHandler(ViewBefore_Click);
				ViewNext.Click -= new EventHandler(ViewNext_Click);
				ViewBefore.Click += new EventHandler(ViewBefore_Click);
				ViewNext.Click += new EventHandler(ViewNext_Click);

				ViewBefore.Enabled = 0 < _current;
				ViewNext.Enabled = _current < (_list.Count - 1);
			}
			else
			{
				ViewBefore.Enabled = false;
				ViewNext.Enabled = false;
			}
		}

		/// <summary>
		/// The index moves only if ListNavigatorSetObject accepts the object; the default returns
		/// false, so nothing moves until it is overridden.
		/// </summary>
		private void ViewBefore_Click(object sender, EventArgs e)
		{
			if (0 < _current)
			{
				int myIndex = _current - 1;
				if (ListNavigatorSetObject(_list[myIndex]))
				{
					_current = myIndex;
				}
			}

			ViewBefore.Enabled = 0 < _current;
			ViewNext.Enabled = _current < (_list.Count - 1);
		}

		private void ViewNext_Click(object sender, EventArgs e)
		{
			// From index -1 a Next click moves to index 0.
			if (_current < (_list.Count - 1))
			{
				int myIndex = _current + 1;
				if (ListNavigatorSetObject(_list[myIndex]))
				{
					_current = myIndex;
				}
			}

			ViewBefore.Enabled = 0 < _current;
			ViewNext.Enabled = _current < (_list.Count - 1);
		}


		/// <summary>
		/// Both navigator hooks only log and return null or false until a derived form overrides
		/// them.
		/// </summary>
		public virtual object ListNavigatorGetCurrentObject()
		{
			DebugLog.WriteLine("FormDialogBase: ListNavigatorGetCurrentObject() ist nicht überladen !");
			return null;
		}

		public virtual bool ListNavigatorSetObject(object yObject)
		{
			DebugLog.WriteLine("FormDialogBase: ListNavigatorSetObject() ist nicht überladen !");
			return false;
		}
		#endregion

		/// <summary>
		/// Collects data holders by reflection from instance fields, then from readable non-indexed
		/// properties, of the runtime type; Type.GetFields does not return private fields declared
		/// in base classes. Reading a property runs its getter.
		/// </summary>
		public virtual UniversalDataHolderBase[] GetResponsibleDataholders()
		{
			ArrayList myList = new ArrayList();
			System.Type myType = this.GetType();

			try
			{
				System.Type myDataHolderBaseType = typeof(UniversalDataHolderBase);

				foreach (System.Reflection.FieldInfo myField in myType.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.FlattenHierarchy))
				{
					try
					{
						if (myField.FieldType != null
							&& myDataHolderBaseType.IsAssignableFrom(myField.FieldType))
						{
							UniversalDataHolderBase myDataHolder = myField.GetValue(this) as UniversalDataHolderBase;

							// Contains skips a holder already found, for example one held by both
							// a field and a property.
							if (myDataHolder != null
								&& !myList.Contains(myDataHolder))
							{
								myList.Add(myDataHolder);
							}
						}
					}
					catch (Exception ex)
					{
						// A failing member is logged and skipped so the rest are still collected.
						DebugLog.WriteLine("Fehler beim Ermitteln des Werts des Fields \"{0}\" in einem Form des Typs {1}:\r\n{2}", myField.Name, myType.FullName, new ExceptionInfo(ex));
					}
				}

				foreach (System.Reflection.PropertyInfo myProperty in myType.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.FlattenHierarchy))
				{
					try
					{
						if (myProperty.PropertyType != null
							&& myDataHolderBaseType.IsAssignableFrom(myProperty.PropertyType)
							&& myProperty.CanRead
							&& myProperty.GetIndexParameters().Length == 0)
						{
							UniversalDataHolderBase myDataHolder = myProperty.GetValue(this, new object[0]) as UniversalDataHolderBase;

							if (myDataHolder != null
								&& !myList.Contains(myDataHolder))
							{
								myList.Add(myDataHolder);
							}
						}
					}
					catch (Exception ex)
					{
						DebugLog.WriteLine("Fehler beim Ermitteln des Werts der Property \"{0}\" in einem Form des Typs {1}:\r\n{2}", myProperty.Name, myType.FullName, new ExceptionInfo(ex));
					}
				}

			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("Fehler beim heuristischen Herausfinden der DataHolder aus Form des Typs {0}:\r\n{1}", myType.FullName, new ExceptionInfo(ex));
			}

			// Returns an empty array when nothing is found or the outer search failed.
			return myList.ToArray(typeof(UniversalDataHolderBase)) as UniversalDataHolderBase[];
		}

		public int IsDataChangedCount
		{
			get
			{
				return this._dataChangedCount;
			}
		}

		#endregion

		#endregion

		#region Menü-Event-Handler

		private void bISave_Click(object sender, System.EventArgs e)
		{
			// Plain save from the menu: the confirmation has only Yes/No, the form stays open and
			// the result is ignored.
			this.PerformSave(false);
		}

		private void bISaveAndExit_Click(object sender, EventArgs e)
		{
			SaveChangesAndExit();
		}

		private void bISaveAndNew_Click(object sender, EventArgs e)
		{
			SaveChangesAndNewElement();
		}

		private void bIPreview_Click(object sender, EventArgs e)
		{
			this.ShowPreview();
		}

		private void bIPrint_Click(object sender, EventArgs e)
		{
			this.Print();
		}

		private void bIClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		#endregion

		/// <summary>
		/// Rechecks the security item each time the Help menu opens, since the answer may change at
		/// runtime.
		/// </summary>
		private void pBIHelp_BeforePopup(object sender, CancelEventArgs e)
		{
			biBerechtigungen.Visible = CanShowSecurityDialog();
		}

		private void biLastChanged_Click(object sender, EventArgs e)
		{
			ShowLastChangedMessage();
		}

		private void biBerechtigungen_Click(object sender, EventArgs e)
		{
			ShowSecurityDialog();
		}

		private void biGemeinsamerZugriff_Click(object sender, EventArgs e)
		{
			ShowGemeinsamerZugriffDialog();
		}

		/// <summary>
		/// After one save-and-new, every later OK also saves and starts a new element until an exit
		/// path resets IsOnceAgain.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
				if (IsOnceAgain)
				{
					SaveChangesAndNewElement();
				}
				else
				{
					SaveChangesAndExit();
				}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DiscardChangesAndExit();
		}

		/// <summary>
		/// Toggles between the two styles; the setter also updates the item's check mark.
		/// </summary>
		private void bIOutlook_Click(object sender, EventArgs e)
		{
			if (DialogControlStyle == DialogControlStyle.Outlook)
			{
				DialogControlStyle = DialogControlStyle.WinCausAlt;
			}
			else
			{
				DialogControlStyle = DialogControlStyle.Outlook;
			}
		}

		#region IDataObjectViewer Members

		/// <summary>
		/// Delegate signatures used to re-invoke the viewer methods on the UI thread.
		/// </summary>
		delegate bool BoolGetterGuidTellerDelegate(Guid yItemID);
		delegate void DataObjectViewerDelegate(IDataObjectViewer yViewer);


		#region IDataObjectViewer Members

		/// <summary>
		/// Not marshaled: OnIsResponsible runs on the calling thread.
		/// </summary>
		bool IDataObjectViewer.IsResponsible(Guid yItemID)
		{
			return OnIsResponsible(yItemID);
		}

		bool IDataObjectViewer.ActivateItem(Guid yItemID)
		{
			return InternActivateItem(yItemID);
		}
		/// <summary>
		/// Invoke blocks the calling thread until the UI thread has produced the result.
		/// </summary>
		private bool InternActivateItem(Guid yItemID)
		{
			if (this.InvokeRequired)
			{
				return (bool)this.Invoke(new BoolGetterGuidTellerDelegate(this.InternActivateItem), new object[] { yItemID });
			}
			else
			{
				return OnActivateItem(yItemID);
			}
		}

		bool IDataObjectViewer.TerminateViewer(Guid yItemID)
		{
			return InternTerminateViewer(yItemID);
		}
		private bool InternTerminateViewer(Guid yItemID)
		{
			if (this.InvokeRequired)
			{
				return (bool)this.Invoke(new BoolGetterGuidTellerDelegate(this.InternTerminateViewer), new object[] { yItemID });
			}
			else
			{
				return OnTerminateViewer(yItemID);
			}
		}

		void IDataObjectViewer.ViewerRegistered(IDataObjectViewer yViewer)
		{
			InternViewerRegistered(yViewer);
		}
		/// <summary>
		/// BeginInvoke posts without waiting; the try covers only the posting here, while
		/// exceptions from OnViewerRegistered are logged only when it runs directly on the UI
		/// thread.
		/// </summary>
		private void InternViewerRegistered(IDataObjectViewer yViewer)
		{
			try
			{
				if (this.InvokeRequired)
				{
					this.BeginInvoke(new DataObjectViewerDelegate(InternViewerRegistered), new object[] { yViewer });
				}
				else
				{
					OnViewerRegistered(yViewer);
				}
			}
			catch (Exception ex)
			{
				CALNETEC.Common.DebugLogE.WriteLine("Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}

		}

		void IDataObjectViewer.ViewerUnregistered(IDataObjectViewer yViewer)
		{
			InternViewerUnregistered(yViewer);
		}
		private void InternViewerUnregistered(IDataObjectViewer yViewer)
		{
			try
			{
				if (this.InvokeRequired)
				{
					this.BeginInvoke(new DataObjectViewerDelegate(InternViewerUnregistered), new object[] { yViewer });
				}
				else
				{
					OnViewerUnregistered(yViewer);
				}
			}
			catch (Exception ex)
			{
				CALNETEC.Common.DebugLogE.WriteLine("Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
		}

		/// <summary>
		/// Called from OnLoad after base.OnLoad; the counterpart OnUnregisterViewer runs at the
		/// start of OnClosed.
		/// </summary>
		protected virtual void OnRegisterViewer()
		{

		}

		protected virtual void OnUnregisterViewer()
		{

		}

		/// <summary>
		/// The viewer defaults answer false, so a form handles no item until it overrides them.
		/// </summary>
		protected virtual bool OnIsResponsible(Guid yItemID)
		{
			return false;
		}

		protected virtual bool OnActivateItem(Guid yItemID)
		{
			return false;
		}

		protected virtual bool OnTerminateViewer(Guid yItemID)
		{
			return false;
		}

		protected virtual void OnViewerRegistered(IDataObjectViewer yViewer)
		{

		}

		protected virtual void OnViewerUnregistered(IDataObjectViewer yViewer)
		{

		}
		#endregion

		/// <summary>
		/// Changing ReadOnly alters what IsDataChanged, IsSaveable and OnceAgainAble report, so the
		/// save items are refreshed before ReadOnlyChanged is raised.
		/// </summary>
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get
			{
				return _readOnly;
			}
			set
			{
				if (value != _readOnly)
				{
					_readOnly = value;
					RefreshSaveButtons();

					OnReadOnlyChanged(_readOnly);
				}
			}
		}
		bool _readOnly = false;

		/// <summary>
		/// Runs on the UI thread through Invoke; in SaveOnlyIfChanged mode with nothing changed,
		/// Save is disabled while the combined items are relabeled to plain close and new element
		/// and stay enabled if saveable.
		/// </summary>
		private void RefreshSaveButtons()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(this.RefreshSaveButtons));
				return;
			}

			bool myIsSaveable = this.IsSaveable;

			if (SaveOnlyIfChanged)
			{
				bISave.Enabled = (myIsSaveable && IsDataChanged);
				if (IsDataChanged == false)
				{
					bISaveAndExit.Text = "S&chließen";
					bISaveAndExit.ImageIndex = 5;
				}
				else
				{
					bISaveAndExit.Text = "Speichern und s&chließen";
					bISaveAndExit.ImageIndex = 0;
				}
				bISaveAndExit.Enabled = myIsSaveable;

				if (IsDataChanged == false)
				{
					bISaveAndNew.Text = "&Neues Element";
					bISaveAndNew.ImageIndex = 6;
				}
				else
				{
					bISaveAndNew.Text = "Speichern und &neues Element";
					bISaveAndNew.ImageIndex = 3;
				}
				bISaveAndNew.Enabled = myIsSaveable;
			}
			else
			{
				bISave.Enabled = myIsSaveable;
				bISaveAndExit.Enabled = myIsSaveable;
				bISaveAndNew.Enabled = myIsSaveable;
			}

			// OK follows saveability in both modes.
			btnOK.Enabled = myIsSaveable;
		}


		#endregion

		#region DataChanged-Monitor

		/// <summary>
		/// Holds at most one monitor window; its FormClosed handler clears the field so the next
		/// request creates a new one.
		/// </summary>
		FormDataChangedMonitor _dataChangedMonitor = null;

		private void EnsureShowedDataChangedMonitor()
		{
			try
			{
				if (_dataChangedMonitor == null)
				{
					_dataChangedMonitor = new FormDataChangedMonitor(this);
					_dataChangedMonitor.FormClosed += new FormClosedEventHandler(_dataChangedMonitor_FormClosed);
					// Shown as an owned window of this form.
					_dataChangedMonitor.Show(this);
				}
				else
				{
					_dataChangedMonitor.Show();
				}
			}
			catch
			{
				//Kann zur Laufzeit fehlschlagen, wenn alle Optionen gecleart wurden.
			}
		}

		private void _dataChangedMonitor_FormClosed(object sender, FormClosedEventArgs e)
		{
			_dataChangedMonitor = null;
		}

		private void biDataChangedMonitor_Click(object sender, EventArgs e)
		{
			EnsureShowedDataChangedMonitor();
		}
		#endregion

	}
}
