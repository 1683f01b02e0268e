/*
 * Shows a top-most dialog that lists CoreAdmin service URLs and lets the user pick one as
 * SelectedUrl. The URLs come from a host-teller query and, where possible, from Active Directory.
 * The list is filled synchronously in the constructor behind a busy form. Once the window handle
 * exists, a background run walks a snapshot of the rows and starts one asynchronous remoting query
 * per row to fetch its version. Each result is marshalled back to the UI thread, which sets the
 * row's icon and version column, and closing sets a cancel flag and waits for the run's lock while
 * still pumping messages.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;

using CALNETEC.CAClient.Remoting.ServiceInfo;
using CALNETEC.Common.Busy;
using CALNETEC.Common.Net;
using CALNETEC.Common.Net.DirectoryServices;
using CALNETEC.Common.Net.HostSeeking.Helpers;
using CALNETEC.Common.Net.HostSeeking;
using CALNETEC.Common.Threading;

using static CALNETEC.Common.DebugLog;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Login
{
	/// <summary>
	/// Auswahl einer CoreAdmin-Services für die Anmeldung
	/// </summary>
	public class DlgSelectCoreAdmin : FormWithIcon
	{
	//---------------------------------------------------------------------------------[Constants/Variables]
		private LogChannel _logChannel = LogChannel.GetLogChannel("SelectCoreAdmin");

		/// <summary>
		/// Set only when the form closes and never reset. Worker threads check it before each query
		/// start and again before each remote call, so work that is still pending after closing is
		/// skipped.
		/// </summary>
		private bool _cancelRecomplete = false;
		private delegate void DoAddVersionInfoDelegate(string yVersionInfo, ListViewItem yItem);
		/// <summary>
		/// Held by InternRecompleteList while it starts queries. Its TryEnter keeps a second run
		/// from overlapping, and the Closing handler waits on this lock.
		/// </summary>
		private Object _lockObjectRecompleteVersion = new Object();


	//---------------------------------------------------------------------------------[Designer Controls]
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.ColumnHeader colServerName;
		private System.Windows.Forms.ListView _lvCoreAdmins;
		private Url	_selectedUrl = null;
		private System.Windows.Forms.ColumnHeader colURL;
		private System.Windows.Forms.ColumnHeader colSource;
		private System.Windows.Forms.ColumnHeader ColName;
		private System.Windows.Forms.ColumnHeader colVersion;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem miRefresh;
		private ThreadController _threadController = new ThreadController();

		private System.ComponentModel.IContainer components;
        

	//---------------------------------------------------------------------------------[Contructor/Destructor]

		/// <summary>
		/// Default-Konstruktor
		/// </summary>
		public DlgSelectCoreAdmin()
		{
		#region Windows Form Designer generated code
			InitializeComponent();
		#endregion
			_lvCoreAdmins.SmallImageList = imageList;
			// The version scan delivers its results to the list through Invoke, which needs a
			// window handle, so it is started from HandleCreated rather than here.
			this.HandleCreated += new EventHandler(frmSelectCoreAdmin_HandleCreated);
			// Runs synchronously, so construction blocks until both searches have finished or
			// failed.
			FillCoreAdminList();
		}


	//---------------------------------------------------------------------------------[Properties]

		/// <summary>
		/// Liefert die ausgewählte URL, oder null
		/// </summary>
		public Url SelectedUrl
		{
			get {return _selectedUrl;}
		}


	//---------------------------------------------------------------------------------[Destructor]

		/// <summary>
		/// Destruktor
		/// </summary>
		/// <param name="disposing">Aufrufkontext</param>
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
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgSelectCoreAdmin));
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this._lvCoreAdmins = new System.Windows.Forms.ListView();
			this.colServerName = new System.Windows.Forms.ColumnHeader();
			this.ColName = new System.Windows.Forms.ColumnHeader();
			this.colURL = new System.Windows.Forms.ColumnHeader();
			this.colSource = new System.Windows.Forms.ColumnHeader();
			this.colVersion = new System.Windows.Forms.ColumnHeader();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.miRefresh = new System.Windows.Forms.MenuItem();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// btOK
			// 
			resources.ApplyResources(this.btOK, "btOK");
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.Name = "btOK";
			// 
			// btCancel
			// 
			resources.ApplyResources(this.btCancel, "btCancel");
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Name = "btCancel";
			// 
			// _lvCoreAdmins
			// 
			resources.ApplyResources(this._lvCoreAdmins, "_lvCoreAdmins");
			this._lvCoreAdmins.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.colServerName,
																							this.ColName,
																							this.colURL,
																							this.colSource,
																							this.colVersion});
			this._lvCoreAdmins.ContextMenu = this.contextMenu1;
			this._lvCoreAdmins.FullRowSelect = true;
			this._lvCoreAdmins.Name = "_lvCoreAdmins";
			this._lvCoreAdmins.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this._lvCoreAdmins.UseCompatibleStateImageBehavior = false;
			this._lvCoreAdmins.View = System.Windows.Forms.View.Details;
			this._lvCoreAdmins.SelectedIndexChanged += new System.EventHandler(this._lvCoreAdmins_SelectedIndexChanged);
			this._lvCoreAdmins.DoubleClick += new System.EventHandler(this._lvCoreAdmins_DoubleClick);
			// 
			// colServerName
			// 
			resources.ApplyResources(this.colServerName, "colServerName");
			// 
			// ColName
			// 
			resources.ApplyResources(this.ColName, "ColName");
			// 
			// colURL
			// 
			resources.ApplyResources(this.colURL, "colURL");
			// 
			// colSource
			// 
			resources.ApplyResources(this.colSource, "colSource");
			// 
			// colVersion
			// 
			resources.ApplyResources(this.colVersion, "colVersion");
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.miRefresh});
			this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
			// 
			// miRefresh
			// 
			this.miRefresh.Index = 0;
			resources.ApplyResources(this.miRefresh, "miRefresh");
			this.miRefresh.Click += new System.EventHandler(this.miRefresh_Click);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			// 
			// DlgSelectCoreAdmin
			// 
			this.AcceptButton = this.btOK;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.SystemColors.ControlLight;
			this.CancelButton = this.btCancel;
			this.Controls.Add(this._lvCoreAdmins);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.Name = "DlgSelectCoreAdmin";
			this.TopMost = true;
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmSelectCoreAdmin_Paint);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmSelectCoreAdmin_Closing);
			this.ResumeLayout(false);
		}
		#endregion

	//---------------------------------------------------------------------------------[Event-Handler]

		/// <summary>
		/// GraDi-Routine
		/// </summary>
		private void frmSelectCoreAdmin_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Rectangle R = this.ClientRectangle;
			GraphicsPath Path = new GraphicsPath();
			// The ellipse is twice the client size and anchored at the top-left, so its centre,
			// where LightGray sits, falls on the bottom-right corner. For a 400x300 client area
			// the ellipse is 800x600 and centred at (400,300), and the colour fades to BackColor
			// toward the top-left.
			Path.AddEllipse(R.Left, R.Top, R.Width * 2, R.Height * 2);
			PathGradientBrush aBrush = new PathGradientBrush(Path);
			aBrush.CenterColor = Color.LightGray;
			aBrush.SurroundColors = new Color[] { this.BackColor };
			e.Graphics.FillRectangle(aBrush, R);
		}


		/// <summary>
		/// Füllt die Liste der verfügbaren Services
		/// </summary>
		private void FillCoreAdminList()
		{
			BusyForm.ShowForm("Bitte warten, verfügbare CoreAdmin-Services werden gesucht...");

			HostTellerQuestionsAndAnswers Params = new HostTellerQuestionsAndAnswers();
			HostTellerSiClient HT = new HostTellerSiClient(Params.HostTellerDefaultPortNumber + 1, Params.HostFinderDefaultPortNumber + 20);
			_lvCoreAdmins.Items.Clear();
			// Placeholder row; its Tag is a Url like every other row's, so selecting it also sets
			// SelectedUrl. Every row gets four sub-items after its text, which makes the version
			// column SubItems[4].
			ListViewItem I = new ListViewItem("<neu suchen>");
			I.SubItems.Add("");
			I.SubItems.Add("");
			I.SubItems.Add("");
			I.SubItems.Add("");
			I.Tag = new Url(string.Empty);
			_lvCoreAdmins.Items.Add(I);
			// Collects the URLs added from both sources so duplicates are dropped. Host-teller
			// results are added first, so a URL that both sources report keeps "Hostfinder" as its
			// source.
			ArrayList CoreAdmins = new ArrayList();

			try
			{
				foreach (Url LUrl in HT.GetHostTellerSiUrls())
				{
					if (!AlreadyInList(LUrl, CoreAdmins))
					{
						I = new ListViewItem(LUrl.Host);
						I.SubItems.Add("-");
						I.SubItems.Add(LUrl.ToString());
						I.SubItems.Add("Hostfinder");
						I.SubItems.Add("");
						I.Tag = LUrl;
						_lvCoreAdmins.Items.Add(I);
						CoreAdmins.Add(LUrl);
					}
				}
			}
			catch (Exception exc)
			{
				DebugLog.WriteLine(_logChannel, @"FrmSelectCoreAdmin: Fehler beim Enumerieren der CoreAdmins:" + "\r\n" + new ExceptionInfo(exc).ToString());
			}

			try
			{
				if (ActiveDirectoryHelper.ActiveDirectoryPossible)
				{
					foreach (ServicePublishingInfo Services in ServicePublishing.GetServiceEntryUrls(@"CALNETEC.CoreAdmin.ServiceInfoService", new ExceptionListener("")))
					{
						foreach (Url LUrl in Services.Urls)
						{
							if (!AlreadyInList(LUrl, CoreAdmins))
							{
								I = new ListViewItem(LUrl.Host);
								I.SubItems.Add(Services.Name);
								I.SubItems.Add(LUrl.ToString());
								I.SubItems.Add("Active Directory");
								I.SubItems.Add("");
								I.Tag = LUrl;
								_lvCoreAdmins.Items.Add(I);
								CoreAdmins.Add(LUrl);
							}
						}
					}
				}
			}
			catch {}
			// Reached after both searches, because each search has its own catch.
			BusyForm.HideForm();
		}


		/// <summary>
		/// Prüfung, ob die Adresse in der Liste ist
		/// </summary>
		/// <param name="yUrl">Komplette Url</param>
		/// <param name="yCollection">Collection mit InfoUrls</param>
		/// <returns>true, wenn drin</returns>
		private bool AlreadyInList(Url yUrl, ICollection yCollection)
		{
			//Wichtig wegen AddrInUse durch eigenen Rechnernamen
			string LSearch = yUrl.ToString();
			// Compares by ToString text rather than by identity, so two Url instances with equal
			// text count as the same.
			bool LResult = false;

			foreach (object LObject in yCollection)
			{
				if (((Url) LObject).ToString() == LSearch)
				{
					LResult = true;
					break;
				}
			}
			
			return LResult;
		}
		

		/// <summary>
		/// Übertragung der Auswahlwerte
		/// </summary>
		private void _lvCoreAdmins_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Reset first, so a cleared selection leaves SelectedUrl null. With several rows
			// selected, the first one that carries a Url Tag wins.
			_selectedUrl = null;

			if (_lvCoreAdmins.SelectedItems.Count > 0)
			{
				foreach (ListViewItem LItem in _lvCoreAdmins.SelectedItems)
				{
					if (LItem.Tag is Url)
					{
						_selectedUrl = (Url) LItem.Tag;
						return;
					}
				}
			}
		}

		private delegate IEnumerable GetLVItemsDelegate();
		// Liste kann noch während des Füllens verändert werden, deshalb hier Kopie erstellen.
		private IEnumerable GetLVItems()
		{
			if (InvokeRequired)
			{
				// Called from the worker thread. Invoke runs the copy on the UI thread and blocks
				// until it returns, so the snapshot never races with UI changes to Items.
				return (IEnumerable) Invoke(new GetLVItemsDelegate(GetLVItems));
			}
			else
			{
				return new ArrayList(_lvCoreAdmins.Items);
			}
		}
		
		/// <summary>
		/// über alle Items der ListView
		/// </summary>
		private void InternRecompleteList()
		{
			// Non-blocking: if another run already holds the lock, this call does nothing.
			if (Monitor.TryEnter(_lockObjectRecompleteVersion))
			{
				try
				{
					foreach (ListViewItem item in this.GetLVItems())
					{
						StartRecompleteListViewItem(item);
						// Checked only after each start, so the row started last may still be
						// queried. Queries that have already started keep running after the lock
						// is released.
						if (_cancelRecomplete) {return;}
					}
				}
				finally
				{
					Monitor.Exit(_lockObjectRecompleteVersion);
				}
			}
		}
		
		private void StartRecompleteListViewItem(ListViewItem yItem)
		{
			// starten
			RecompleteListViewItemDelegate D = new RecompleteListViewItemDelegate(RecompleteListViewItem);
			// BeginInvoke queues RecompleteListViewItem on the thread pool. The delegate itself is
			// passed as state so the callback can call EndInvoke on it.
			D.BeginInvoke(yItem, new AsyncCallback(EndRecompleteListViewItem), D);
		}
		private void EndRecompleteListViewItem(IAsyncResult yResult)
		{
			// beenden
			RecompleteListViewItemDelegate d = yResult.AsyncState as RecompleteListViewItemDelegate;
			// RecompleteListViewItem catches its own exceptions, so EndInvoke has nothing to
			// rethrow.
			if (d != null) {d.EndInvoke(yResult);}
		}
		private delegate void RecompleteListViewItemDelegate(ListViewItem yItem);
		private void RecompleteListViewItem(ListViewItem yItem)
		{
			if (_cancelRecomplete) {return;}
			
			try
			{
				Url u = yItem.Tag as Url;
				if (u != null)
				{
					// Blocking remote call on the pool thread; its result, including the offline
					// marker, goes to DoAddVersionInfo.
					string versionInfo = GetCoreAdminVersion(u.ToString());
					DoAddVersionInfo(versionInfo,yItem);
				}
			}
			catch {}
		}
		
		/// <summary>
		/// holt die Versionsnummer eines CoreAdmins
		/// </summary>
		/// <param name="yUrl">Adresse des Services</param>
		/// <returns>Versionsinfo, oder Offline-Kennung</returns>
		private string GetCoreAdminVersion(string yUrl)
		{
			// wenn kein CoreAdmin, dann kein IServiceInfoService
			if (yUrl == String.Empty || yUrl == ".") {return "...";}

			string resString = "!!! Offline";

			try
			{
				IServiceInfoService ServiceInfoService;
				// Activator.GetObject only builds a .NET Remoting proxy. The first network traffic
				// is CheckConnection, and any exception from it leaves the offline marker in
				// place.
				ServiceInfoService = Activator.GetObject(typeof(IServiceInfoService),yUrl) as IServiceInfoService;
				// If CheckConnection returns false, the result also stays "!!! Offline"; otherwise
				// the service's own version text is returned.
				if(ServiceInfoService.CheckConnection())
				{
					resString = "Online";
					resString = ServiceInfoService.GetCoreAdminVersionInfo();
				}
			}
			catch {}
			return resString;
		}

		/// <summary>
		/// nächstes ListViewItem ohne Versionsinfo holen
		/// </summary>
		/// <returns>Item, oder null</returns>
		private ListViewItem GetNextItemForRecomplete()
		{
			ListViewItem resItem = null;

			foreach (ListViewItem item in _lvCoreAdmins.Items)
			{
				// Index 4 is the fifth column, colVersion; an empty text there means no query has
				// filled it yet.
				if (item.SubItems[4].Text == String.Empty)
				{
					resItem = item;
					break;
				}
			}
			return resItem;
		}

		/// <summary>
		/// schließt das Form
		/// </summary>
		private void frmSelectCoreAdmin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			_cancelRecomplete = true;
			// DoEvents keeps the UI thread handling messages during the wait. GetLVItems and
			// DoAddVersionInfo both reach the UI thread through Invoke and would block for good if
			// it stopped pumping. Each round waits up to 50 ms for the lock, then sleeps 50 ms.
			while (!Monitor.TryEnter(_lockObjectRecompleteVersion, 50))
			{
				// um zu verhindern, dass das Form noch nicht geschlossen wird
				Application.DoEvents();
				// Threads abwarten
				System.Threading.Thread.Sleep(50);
			}
			// Released at once: acquiring it only proves that InternRecompleteList has left its
			// loop.
			Monitor.Exit(_lockObjectRecompleteVersion);
		}


		/// <summary>
		/// Form ist fertig mit laden, jetzt gehts los mit der Arbeit
		/// </summary>
		private void frmSelectCoreAdmin_HandleCreated(object sender, System.EventArgs e)
		{
			_threadController.InvokeControl = this;
			// The worker method is passed by name as a string, so this argument must follow any
			// rename of InternRecompleteList.
			_threadController.StartThreadedSimple(this, "InternRecompleteList");
		}

		
		/// <summary>
		/// trägt die zusätzliche Information in die Liste ein
		/// </summary>
		/// <param name="yVersionInfo">zusätzl. Info</param>
		/// <param name="yItem">Zugehöriges Item</param>
		private void DoAddVersionInfo(string yVersionInfo, ListViewItem yItem)
		{
			if (_lvCoreAdmins.InvokeRequired)
			{
				// Re-enters this method on the UI thread with the same arguments, and blocks the
				// pool thread until the update is done.
				_lvCoreAdmins.Invoke(new DoAddVersionInfoDelegate(DoAddVersionInfo), new object[]{yVersionInfo, yItem});
			}
			else
			{
				// Only the exact offline text from GetCoreAdminVersion selects image 0; any other
				// text, including "...", shows image 1.
				if (yVersionInfo == "!!! Offline")
				{
					yItem.ImageIndex = 0;
				}
				else
				{
					yItem.ImageIndex = 1;
				}
				try
				{
					yItem.SubItems[4].Text = yVersionInfo;
				}
				catch {}
			}
		}

		/// <summary>
		/// einen CoreAdmin wählen
		/// </summary>
		private void _lvCoreAdmins_DoubleClick(object sender, System.EventArgs e)
		{
			// SelectedIndexChanged has already run for the clicked row, so _selectedUrl is
			// current. Close then raises Closing, which stops the version scan.
			if (_selectedUrl != null)
			{
				DialogResult = DialogResult.OK;
			}
			else
			{
				DialogResult = DialogResult.Cancel;
			}
			Close();
		}

		/// <summary>
		/// markierte ListViewItems neu aktualisieren
		/// </summary>
		private void miRefresh_Click(object sender, System.EventArgs e)
		{
			// Copying the selection keeps the loop independent of later selection changes. These
			// queries bypass the lock, so the Closing handler does not wait for them.
			foreach(ListViewItem li in new ArrayList(_lvCoreAdmins.SelectedItems))
			{
				StartRecompleteListViewItem(li);
			}
		}

		/// <summary>
		/// wenn ListView markiert ist, dann Menüitem aktiv
		/// </summary>
		private void contextMenu1_Popup(object sender, System.EventArgs e)
		{
			// Refresh acts on the selected rows only, so it is enabled only when at least one row
			// is selected.
			miRefresh.Enabled = _lvCoreAdmins.SelectedItems.Count > 0;
		}

    }
}
