/*
 * Shows a dialog that searches the running client instances reachable over remoting, keeps those
 * whose service says it can handle the given JSON file, lists them with their icons, and passes
 * the file to the one the user picks. The constructor stores the path, builds the controls, loads
 * the static configuration and registers the IPC channels before any search can run. Each search
 * runs on a thread-pool thread, and every control update is marshalled back to the UI thread with
 * Invoke. The _searching flag turns the buttons off and blocks closing while a search runs. The
 * lazily opened FileProxy is shared by the capability checks and the final hand-over, and Dispose
 * releases it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Remoting.Channels.Ipc;
using System.Reflection;
using System.Threading.Tasks;
using System.Threading;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Common.Busy;
using CALNETEC.Common.BelbeDorJSON;
using Config=CALNETEC.CAClient.Remoting.Client.ClientStaticConfiguration;
using CALNETEC.CAClient.Remoting.Client;
 
namespace CALNETEC.Login
{
    public class FrmHandleFileOpen : PELMETRAFormBase
    {
        /// <summary>
        /// When false, CheckCanHandleFile rejects every instance, so a search always ends with an
        /// empty list.
        /// </summary>
        private bool _isJsonFile;
        private string _filePathToOpen="";
        /// <summary>
        /// Created on first access through FileProxy and released in Dispose.
        /// </summary>
        private JSONFileProxy _fileProxy;
        /// <summary>
        /// Cleared at the start of each search and filled from parallel worker threads under a lock
        /// on the list itself; RefreshListView reads it on the UI thread.
        /// </summary>
        private List<ClientZugangHolder> _listHolders=new List<ClientZugangHolder>();
        /// <summary>
        /// True while SearchOtherLogins runs; XAbleControls disables all buttons and OnClosing
        /// cancels any close while it is set.
        /// </summary>
        private bool _searching;
        private List<System.Runtime.Remoting.Channels.Tcp.TcpChannel> _tcpChannels=new List<System.Runtime.Remoting.Channels.Tcp.TcpChannel>();
        /// <summary>
        /// Holds every channel registered in LoadStaticConfigAndInitRemoting.
        /// </summary>
        private List<System.Runtime.Remoting.Channels.Ipc.IpcChannel> _ipcChannels=new List<System.Runtime.Remoting.Channels.Ipc.IpcChannel>();
        private ClientStaticConfiguration _staticConfig;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lbInfo;
        private System.Windows.Forms.Panel panButtons;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btRefresh;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ListView lvLogins;
        private System.Windows.Forms.Panel panMain;
        private System.Windows.Forms.Label lbNotFound;
        private System.Windows.Forms.ImageList imageListForLogins;
 
        /// <summary>
        /// Path and flag are stored before the remoting setup, and the remoting setup runs before
        /// OnShown starts the first search.
        /// </summary>
        public FrmHandleFileOpen(string yFilePathToOpen, bool yIsJsonFile)
        {
            _filePathToOpen=yFilePathToOpen;
            _isJsonFile=yIsJsonFile;
            InitializeComponent();
            LoadStaticConfigAndInitRemoting();
        }
 
 
        /// <summary>
        /// Loads the client configuration, applies its logging switch and registers the IPC
        /// channels; any exception is collected in a local listener and only forwarded to
        /// yListener, so the constructor never sees it thrown.
        /// </summary>
        private void LoadStaticConfigAndInitRemoting(ExceptionListener yListener=null)
        {
            ExceptionListener localListener=new ExceptionListener("LoadStaticConfigAndInitRemoting");
            try
            {
                this._staticConfig=new ClientStaticConfiguration();
                _staticConfig.Load();
                CALNETEC.Common.DebugLog.DoLogging=_staticConfig.EnableLogging;
                // A configured count of zero or less still registers one channel.
                int count=_staticConfig.IpcChannelCount;
                if(count<1)
                {
                    count=1;
                }
                // Each channel gets its own counter range. Example: MinIpcCounterNumber 10 and two
                // channels gives a first range starting at 11; if that registration used up to 11,
                // the second starts at 12, both capped by MaxIpcCounterNumber.
                int min=_staticConfig.MinIpcCounterNumber+1;
                for(int i=0;i<count;i++)
                {
                    //Für mehrere Channels gibt es auch mehrer Counterbereiche
                    System.Runtime.Remoting.Channels.Ipc.IpcChannel ch=RemotingUtilities.RegisterBiDirectionalBinaryIpcChannel(min,_staticConfig.MaxIpcCounterNumber);
                    _ipcChannels.Add(ch);
                    min=RemotingUtilities.MaxUsedCounterNr+1;
                }
            }
            catch(Exception ex)
            {
                localListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                localListener.WriteToRemoteSubListenerIfHasExceptions(yListener);
            }
        }
 
 
         
        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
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
            // The proxy is released after base.Dispose, through its lifetime-managed base type,
            // and the field is cleared so a later access would load it again.
            if(this._fileProxy!=null)
            {
                ((MarshalByRefWithLifetimeManagement)this._fileProxy).Dispose();
            }
            this._fileProxy=null;
        }
 
 
        #region Accessoren
        /// <summary>
        /// Double-checked lazy creation, because the first access may come from several
        /// Parallel.ForEach workers at once. If LoadFileProxy fails it returns null, so the next
        /// access tries again.
        /// </summary>
        private JSONFileProxy FileProxy
        {
            get
            {
                if(this._fileProxy==null)
                {
                    lock(this)
                    {
                        if(this._fileProxy==null)
                        {
                            this._fileProxy=this.LoadFileProxy();
                        }
                    }
                }
                return this._fileProxy;
            }
        }
 
 
        /// <summary>
        /// Read from worker threads, for example in the finally block of SearchOtherLogins, so it
        /// switches to the UI thread before touching the ListView.
        /// </summary>
        private ClientZugangHolder SelectedClientInfos
        {
            get
            {
                if(base.InvokeRequired)
                {
                    return (ClientZugangHolder)base.Invoke(new Func<ClientZugangHolder>(()=>
                        {
                            return this.InternGetSelectedClientInfosHolder();
                        }));
                }
                else
                {
                    return this.InternGetSelectedClientInfosHolder();
                }
            }
        }
        #endregion
 
        
        #region Datei laden
        /// <summary>
        /// Opens the file with FileShare.None requested; errors go to the listener only, and the
        /// method then returns null.
        /// </summary>
        private JSONFileProxy LoadFileProxy(ExceptionListener yListener=null)
        {
            JSONFileProxy proxy=null;
            ExceptionListener localListener=new ExceptionListener("NameExceptionListener");
            try
            {
                proxy=JSONFileProxy.FromFile(_filePathToOpen,FileShare.None);
            }
            catch(System.Exception ex)
            {
                localListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                localListener.WriteToRemoteSubListenerIfHasExceptions(yListener);
            }
            return proxy;
        }
        #endregion
        
        
        #region Suche nach logins
        /// <summary>
        /// Returns the holder of the first selected item whose Tag is a holder, or null when
        /// nothing is selected.
        /// </summary>
        private ClientZugangHolder InternGetSelectedClientInfosHolder()
        {
            foreach(ListViewItem item in this.lvLogins.SelectedItems)
            {
                ClientZugangHolder holder=item.Tag as ClientZugangHolder;
                if(holder!=null)
                {
                    return holder;
                }
            }
            return null;
        }
 
 
        /// <summary>
        /// Queues the search on the thread pool, keeping the busy form and the dialog responsive;
        /// yInitial is true only for the search started from OnShown.
        /// </summary>
        private void StartSearchOtherLogins(bool yInitial)
        {
            ThreadPool.QueueUserWorkItem((state)=>
            {
                this.SearchOtherLogins(yInitial);
            });
        }
 
 
        /// <summary>
        /// Clears the list, finds the running instances, checks each one in parallel and rebuilds
        /// the view. The finally block always resets _searching, re-enables the controls and hides
        /// the busy form, even after an error.
        /// </summary>
        private void SearchOtherLogins(bool yInitial,ExceptionListener yListener=null)
        {
            _searching=true;
            this.XAbleControls();
            ExceptionListener localListener=new ExceptionListener("SearchOtherLogins");
            try
            {
                BusyForm.ShowForm("Bitte warten, angemeldete EDV 2000 Login-Instanzen werden gesucht...");
                _listHolders.Clear();
                CoreClientRemotingInfos[] infoArray=CoreClientRunningFile.DetermineRunningClientRemotingInfos(localListener);
                // Errors reported while finding the instances abort the search here and end up in
                // the catch block.
                localListener.ThrowIfHasCatchedExceptions();
                // Instances are contacted concurrently, so the order of _listHolders follows
                // completion order and can differ between searches.
                Parallel.ForEach(infoArray,(info)=>
                    {
                        ClientZugangHolder holder=new ClientZugangHolder(info);
                        if(this.CheckCanHandleFile(holder))
                        {
                            lock(_listHolders)
                            {
                                _listHolders.Add(holder);
                            }
                        }
                    });
                this.RefreshListView();
            }
            catch(System.Exception ex)
            {
                localListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                localListener.WriteToRemoteSubListenerIfHasExceptions(yListener);
                _searching=false;
                this.XAbleControls();
                BusyForm.HideForm();
                // Opens the file without a click only on the first search with exactly one match.
                // Example: one instance found, RefreshListView selects it, and
                // HandlePerformAuswahl passes the file and closes the form; this works because
                // _searching was already reset, so OnClosing does not cancel.
                if(yInitial==true && this._listHolders.Count==1 && this.SelectedClientInfos!=null)
                {
                    this.HandlePerformAuswahl();
                }
            }
        }
            
            
        /// <summary>
        /// Accepts an instance only if its service connects, the file is JSON and the service
        /// accepts both JSON in general and this proxy. Any exception means false, so an
        /// unreachable instance is left out of the list.
        /// </summary>
        private bool CheckCanHandleFile(ClientZugangHolder yHolder,ExceptionListener yListener=null)
        {
            bool res=false;
            ExceptionListener localListener=new ExceptionListener("CheckCanHandleFile");
            try
            {
                CoreClientRemotingInfos infos=yHolder.Infos;
                IE2KDEService service=infos.ConnectToService<IE2KDEService>(null);
                if(service!=null && this._isJsonFile && service.CanHandleJSONFiles() && service.CanHandleJSONFile(this.FileProxy))
                {
                    string furhter=service.GetFurtherDescription();
                    if(StringHelpers.IsNullOrEmptyTrimmed(furhter)==false)
                    {
                        // Changes the shared infos object. Example: "Client A" with description
                        // "Mandant 1" becomes "Client A, Mandant 1", and RefreshListView later
                        // compares selections by this changed name.
                        infos.DisplayName=StringHelpers.Append(infos.DisplayName,furhter,", ");
                    }
                   
                    // An unreadable icon is ignored, and the instance is still accepted without an
                    // image.
                    try
                    {
                        byte[] icon=service.GetMainFormIcon();
                        if(icon!=null)
                        {
                            using (MemoryStream ms = new MemoryStream(icon))
                            {
                                // Requested at 16x16, the image size of imageListForLogins.
                                System.Drawing.Icon icon2 = new System.Drawing.Icon(ms, new Size(16,16));
                                yHolder.Icon=icon2;
                            }
                        }
                    }
                    catch
                    {
                    }
                    res=true;
                }
            }
            catch(System.Exception ex)
             {
                localListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                localListener.WriteToRemoteSubListenerIfHasExceptions(yListener);
            }
            return res;
        }
        #endregion
        
        #region Datei öffnen
        /// <summary>
        /// Passes the same proxy used for the checks to the selected instance. Returns true only if
        /// the call completes without an exception, and false when nothing is selected.
        /// </summary>
        private bool HandlePushOpenFile(ExceptionListener yListener=null)
        {
            bool res=false;
            ExceptionListener localListener=new ExceptionListener("HandlePushOpenFile");
            try
            {
                if(SelectedClientInfos!=null)
                {
                    this.SelectedClientInfos.Infos.ConnectToService<IE2KDEService>(localListener).StartHandleJSONFile(this.FileProxy);
                    res=true;
                }
            }
            catch(System.Exception ex)
            {
                localListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                localListener.WriteToRemoteSubListenerIfHasExceptions(yListener);
            }
            return res;
        }
        #endregion
        
        #region Hilfsmethoden GUI
 
        /// <summary>
        /// OK needs a selection and no running search; Refresh and Cancel need only the latter.
        /// </summary>
        private void XAbleControls()
        {
            if(this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.XAbleControls));
            }
            else
            {
                this.btOK.Enabled=this._searching==false && this.SelectedClientInfos!=null;
                this.btRefresh.Enabled=this._searching==false;
                this.btCancel.Enabled=this._searching==false;
            }
        }
        
        
        /// <summary>
        /// Rebuilds all items from _listHolders. It then selects the item whose display name
        /// matches the previous selection, or the first item otherwise, so a refresh keeps the
        /// user's choice.
        /// </summary>
        private void RefreshListView()
        {
            if(this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.RefreshListView));
            }
            else
            {
                string selectedDisplayName="";
                if(SelectedClientInfos!=null)
                {
                    selectedDisplayName=SelectedClientInfos.Infos.DisplayName;
                }
                ListViewItem firstRefreshedItem=null;
                lvLogins.Items.Clear();
                // Images are cleared with the items, because AddIconImage adds every icon again
                // under a new key.
                imageListForLogins.Images.Clear();
                foreach(ClientZugangHolder holder in this._listHolders)
                {
                    CoreClientRemotingInfos infos=holder.Infos;
                    ListViewItem item=new ListViewItem(infos.DisplayName);
                    item.Tag=holder;
                    string iconKey=this.AddIconImage(holder.Icon);
                    if(StringHelpers.IsNullOrEmptyTrimmed(iconKey)==false)
                    {
                        item.ImageKey=iconKey;
                    }
                   
                    if(firstRefreshedItem==null)
                    {
                        firstRefreshedItem=item;
                    }
                    // With duplicate display names, the last matching item is the one selected.
                    if(infos.DisplayName==selectedDisplayName)
                    {
                        firstRefreshedItem=item;
                    }
                    lvLogins.Items.Add(item);
                }
                if(firstRefreshedItem!=null)
                {
                    firstRefreshedItem.EnsureVisible();
                    firstRefreshedItem.Selected=true;
                    firstRefreshedItem.Focused=true;
                }
                // The not-found label appears only when the list is empty.
                lbNotFound.Visible=(this.lvLogins.Items.Count<=0);
                this.XAbleControls();
            }
        }
 
        /// <summary>
        /// Adds the icon under a new GUID key in "N" format and returns that key. It returns an
        /// empty string for a null icon or a failed add, and the caller then sets no ImageKey.
        /// </summary>
        private string AddIconImage(Icon yIcon)
        {
            string key="";
            try
            {
                if(yIcon!=null)
                {
                    Guid guid=Guid.NewGuid();
                    string skey=guid.ToString("N");
                    imageListForLogins.Images.Add(skey,yIcon);
                    key=skey;
                }
            }
            catch
            {
            }    
            return key;
        }
 
        #endregion
 
 
         
        #region Using des FileProxy wenn Auswahl ausgeführt wird
        /// <summary>
        /// Runs on the UI thread, because the message box and Close need it. On failure the dialog
        /// stays open so the user can choose another instance or refresh.
        /// </summary>
        private void HandlePerformAuswahl()
        {
            if(this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.HandlePerformAuswahl));
            }
            else
            {
                if(this.SelectedClientInfos!=null)
                {
                    ExceptionListener listener=new ExceptionListener("HandleOpenFile");
                    if(this.HandlePushOpenFile(listener))
                    {
                        this.Close();
                    }
                    else
                    {
                        // Shows the collected exception messages of the failed hand-over under the
                        // file path.
                        MessageBox.Show(this,"Die Datei \""+this._filePathToOpen+"\" konnte nicht geöffnet werden!\r\n"+listener.GetMessagesLinesOfCatchedExceptions(true),
                            "Fehle beim Öffnen der Datei",MessageBoxButtons.OK,MessageBoxIcon.Error);
                    }
                }
            }
        }
        #endregion
        
        #region EventHandler
 
        /// <summary>
        /// Starts the first search only once the form is visible, so the busy form appears over it.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown (e);
            this.StartSearchOtherLogins(true);
        }
 
 
        /// <summary>
        /// Refuses to close while a search runs; this also covers Cancel and the Escape key.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing (e);
            if(_searching==true)
            {
                e.Cancel=true;
            }
        }
 
 
        /// <summary>
        /// Selection changes decide whether OK can be enabled.
        /// </summary>
        private void lvLogins_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.XAbleControls();
        }


        private void btRefresh_Click(object sender, EventArgs e)
        {
            this.StartSearchOtherLogins(false);
        }
 
 
        private void btOK_Click(object sender, EventArgs e)
        {
            this.HandlePerformAuswahl();
        }


        private void btCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
 
 
        private void lvLogins_DoubleClick(object sender, EventArgs e)
        {
            this.HandlePerformAuswahl();
        }
 
 
        #endregion
        
        
        #region Hilfsklasse für die Holder der ClientInfos
        /// <summary>
        /// Pairs an instance's remoting information with its optional 16x16 icon; it is stored in
        /// each ListViewItem's Tag and read back by InternGetSelectedClientInfosHolder.
        /// </summary>
        private class ClientZugangHolder
        {
            private CoreClientRemotingInfos _infos;
            private System.Drawing.Icon _icon;
            public ClientZugangHolder(CoreClientRemotingInfos infos)
            {
                this._infos=infos;
            }
            
            public CoreClientRemotingInfos Infos
            {
                get
                {
                    return this._infos;
                }
            }
           
            public Icon Icon
            {
                get
                {
                    return this._icon;
                }
                set
                {
                    this._icon=value;
                }
            }
        }
        #endregion
        
        #region Vom Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmHandleFileOpen));
            this.lbInfo = new System.Windows.Forms.Label();
            this.panButtons = new System.Windows.Forms.Panel();
            this.btCancel = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.btRefresh = new System.Windows.Forms.Button();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.lvLogins = new System.Windows.Forms.ListView();
            this.panMain = new System.Windows.Forms.Panel();
            this.lbNotFound = new System.Windows.Forms.Label();
            this.imageListForLogins = new System.Windows.Forms.ImageList(this.components);
            this.panButtons.SuspendLayout();
            this.panMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbInfo
            // 
            this.lbInfo.AutoSize = true;
            this.lbInfo.Location = new System.Drawing.Point(7, 4);
            this.lbInfo.Name = "lbInfo";
            this.lbInfo.Size = new System.Drawing.Size(395, 13);
            this.lbInfo.TabIndex = 0;
            this.lbInfo.Text = "Bitte wählen Sie die EDV 2000-Anwendung, mit der die Datei geöffnet werden soll!";
            // 
            // panButtons
            // 
            this.panButtons.Controls.Add(this.btCancel);
            this.panButtons.Controls.Add(this.btOK);
            this.panButtons.Controls.Add(this.btRefresh);
            this.panButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panButtons.Location = new System.Drawing.Point(4, 188);
            this.panButtons.Name = "panButtons";
            this.panButtons.Size = new System.Drawing.Size(409, 27);
            this.panButtons.TabIndex = 1;
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(308, 3);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(98, 24);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "Abbrechen";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Enabled = false;
            this.btOK.Location = new System.Drawing.Point(202, 3);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(100, 24);
            this.btOK.TabIndex = 0;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btRefresh
            // 
            this.btRefresh.ImageKey = "Refresh.ico";
            this.btRefresh.ImageList = this.imageList;
            this.btRefresh.Location = new System.Drawing.Point(3, 3);
            this.btRefresh.Name = "btRefresh";
            this.btRefresh.Size = new System.Drawing.Size(109, 24);
            this.btRefresh.TabIndex = 2;
            this.btRefresh.Text = "Aktualisieren";
            this.btRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btRefresh.UseVisualStyleBackColor = true;
            this.btRefresh.Click += new System.EventHandler(this.btRefresh_Click);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "Refresh.ico");
            // 
            // lvLogins
            // 
            this.lvLogins.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvLogins.HideSelection = false;
            this.lvLogins.Location = new System.Drawing.Point(3, 20);
            this.lvLogins.Name = "lvLogins";
            this.lvLogins.Size = new System.Drawing.Size(403, 158);
            this.lvLogins.SmallImageList = this.imageListForLogins;
            this.lvLogins.TabIndex = 1;
            this.lvLogins.UseCompatibleStateImageBehavior = false;
            this.lvLogins.View = System.Windows.Forms.View.List;
            this.lvLogins.SelectedIndexChanged += new System.EventHandler(this.lvLogins_SelectedIndexChanged);
            this.lvLogins.DoubleClick += new System.EventHandler(this.lvLogins_DoubleClick);
            // 
            // panMain
            // 
            this.panMain.Controls.Add(this.lbNotFound);
            this.panMain.Controls.Add(this.lvLogins);
            this.panMain.Controls.Add(this.lbInfo);
            this.panMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panMain.Location = new System.Drawing.Point(4, 4);
            this.panMain.Name = "panMain";
            this.panMain.Size = new System.Drawing.Size(409, 184);
            this.panMain.TabIndex = 0;
            // 
            // lbNotFound
            // 
            this.lbNotFound.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbNotFound.BackColor = System.Drawing.Color.Transparent;
            this.lbNotFound.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbNotFound.Location = new System.Drawing.Point(11, 31);
            this.lbNotFound.Name = "lbNotFound";
            this.lbNotFound.Size = new System.Drawing.Size(391, 43);
            this.lbNotFound.TabIndex = 2;
            this.lbNotFound.Text = "Es konnten keine passenden, angemeldeten EDV 2000-Logins gefunden werden!";
            this.lbNotFound.Visible = false;
            // 
            // imageListForLogins
            // 
            this.imageListForLogins.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageListForLogins.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListForLogins.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // FrmHandleFileOpen
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(417, 219);
            this.Controls.Add(this.panMain);
            this.Controls.Add(this.panButtons);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(433, 258);
            this.Name = "FrmHandleFileOpen";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "EDV 2000 Login - Öffnen einer Datei";
            this.panButtons.ResumeLayout(false);
            this.panMain.ResumeLayout(false);
            this.panMain.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
 
 
    }
}
