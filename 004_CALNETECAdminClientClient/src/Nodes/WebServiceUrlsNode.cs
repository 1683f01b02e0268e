/*
 * Manages the list of web service definitions held by a provider node. It shows one child node per
 * definition and lets the user add, duplicate, edit or remove entries, export the login service
 * WSDL, show a configuration QR code and, when enabled, reload the certificate page certificates.
 * Every change follows the same sequence: reload the provider's config, copy its definitions into
 * _listeInfos, change the list, write the array back, save, and rebuild the child nodes. Child
 * nodes are addressed by their position in the list, and that index is what the edit methods
 * receive.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common.Busy;
using System.Collections.Generic;
using System.IO;
using CALNETEC.AdminClient.Client.Dialogs;

namespace CALNETEC.AdminClient.Client.Nodes
{
    public class WebServiceUrlsNode : AdminConsoleNode
    {
        /// <summary>
        /// Source and sink of the definitions; every read and write of the list goes through it.
        /// </summary>
        private IWebServiceURlsProviderNode _providerNode;
        /// <summary>
        /// Working copy of the provider's definitions, refilled from the provider before each
        /// change. Its order defines the indices handed to the child nodes.
        /// </summary>
        List<WebServiceInfo> _listeInfos = new List<WebServiceInfo>();

        #region Construct/Destruct
        public WebServiceUrlsNode(IWebServiceURlsProviderNode yProviderNode, AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, yNodeName, yCACProvider)
        {
            base.DetailNodesAreaCaption = "Auflistung aller definierten Channels...";			// Überschrift im rechten Bereich
            base.ImageIndex = 29;

            _providerNode = yProviderNode;

            DefineActions();
            ReloadWebServiceInfos();
            base.SetClean();
        }


        #endregion


        #region Actions


        private void DefineActions()
        {
            Actions.AddNewAction("Neu").SubActions.AddNewAction("WebService Definition").OnAction += new ConfigConsole.ConfigConsole.PerformConsoleNodesActionDelegate(actionNeueWebServiceInfo_OnAction);
            // The certificate action exists only if this setting was on when the actions were
            // defined.
            if (CurrentCoreAdminConfig.CertificateWebPageEnabled)
            {
                Actions.AddSeparator();
                Actions.AddNewAction("Zertifikate neu ermitteln").OnAction += new ConfigConsole.ConfigConsole.PerformConsoleNodesActionDelegate(actionReloadCertPageCertificates_OnAction);
            }

            Actions.AddSeparator();
            Actions.AddNewAction("WSDL exportieren...").OnAction += new ConfigConsole.ConfigConsole.PerformConsoleNodesActionDelegate(actionExportWSDL_OnAction);

            Actions.AddSeparator();
            Actions.AddNewAction("QR-Code für App-Config...").OnAction += new ConfigConsole.ConfigConsole.PerformConsoleNodesActionDelegate(ActionShowConfigQRCode_OnAction);

            Actions.AddSeparator();

            ConsoleNodeAction cna = Actions.AddNewAction("Aktualisieren");
            // F5 triggers the same rebuild as the menu entry.
            cna.ShortCut = Shortcut.F5;
            cna.OnAction += new PerformConsoleNodesActionDelegate(actionRefresh_OnAction);
        }
        /// <summary>
        /// The QR code dialog is shown without blocking. Failures while creating or showing it go
        /// only to the debug log.
        /// </summary>
        private void ActionShowConfigQRCode_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            try
            {
                Dialogs.FormShowConfigQRCode dlg = new FormShowConfigQRCode(base.Client, _providerNode);
                dlg.Show(base.Client.MainForm);
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(@"Fehler:
{0}", new ExceptionInfo(ex));
            }
        }
        private void actionReloadCertPageCertificates_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            try
            {
                // Failures of the reload go only to the debug log; the user gets no message.
                base.Client.CoreAdminConfigurationService.ReloadCertPageCertificates();
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(@"Fehler:
{0}", new ExceptionInfo(ex));
            }
        }


        /// <summary>
        /// Lets the user pick a target file, then asks the server to export the login web service
        /// metadata, writing through a file sink that the server calls back. Any recorded
        /// exception, or a false result from the export, ends in one error box listing the
        /// collected exception messages.
        /// </summary>
        private void actionExportWSDL_OnAction(object sender, CALNETEC.ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
        {
            bool bolOK = false;
            ExceptionListener xpl = new ExceptionListener("actionExportWSDL_OnAction");
            try
            {
                using (SaveFileDialog dlg = new SaveFileDialog())
                {
                    dlg.Filter = "WSDL-Dateien|*.wsdl";
                    dlg.FilterIndex = 1;
                    dlg.DefaultExt = "wsdl";


                    if (dlg.ShowDialog(Client.MainForm) == DialogResult.OK)
                    {
                        MyOwnAdminClientFileSink yMyOwn = new MyOwnAdminClientFileSink(dlg.FileName);
                        // The sink is handed to the sponsor before the remote call, and the
                        // sponsor is disposed right after the call returns. This ties the
                        // sponsorship to the export call.
                        using (ExternalSponsor yExternalSponsor = new ExternalSponsor())
                        {
                            yExternalSponsor.ApplyToInstance(yMyOwn);

                            bolOK = base.Client.CoreAdminConfigurationService.ExportLoginWebServiceMetaData(yMyOwn, dlg.FileName, xpl);

                            // Exceptions the server recorded in the listener are thrown here, so
                            // control jumps to the catch, which adds them to the same listener.
                            xpl.ThrowIfHasCatchedExceptions();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                xpl.AddExceptionInfo(new ExceptionInfo(ex));
            }
            if (xpl.HasCatchedExceptions || !bolOK)
            {
                MessageBox.Show(base.Client.MainForm, string.Format("{0}", xpl.GetMessagesLinesOfCatchedExceptions(true))
                    , "Fehler beim Exportieren des WSDL-Files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }


        /// <summary>
        /// Derives from MarshalByRefObject, so the server works through a proxy and the files are
        /// created on this client. Each requested file is created in the folder of the chosen path,
        /// under the name the server passes. File.Create overwrites an existing file.
        /// </summary>
        class MyOwnAdminClientFileSink : MarshalByRefObject, CALNETEC.AdminClient.Remoting.IAdminClientFileSink
        {
            private string _baseFilePath;
            public MyOwnAdminClientFileSink(string yBaseFilePath)
            {
                _baseFilePath = yBaseFilePath;
            }
            #region IAdminClientFileSink Members

            public Stream CreateFile(string yFileName)
            {
                return File.Create(Path.Combine(Path.GetDirectoryName(this._baseFilePath), yFileName));
            }

            #endregion
        }


        #endregion

        /// <summary>
        /// Rebuilds the child nodes from the provider's current definitions without calling
        /// ReloadConfig; the refresh action uses the same path. A null Url is shown as "&lt;keine
        /// URL&gt;". Each child gets its list index i and the provider's visible type name, and
        /// subnodes are marked dirty afterwards.
        /// </summary>
        public void ReloadWebServiceInfos()
        {
            base.BeginUpdate();
            ContentNodes.Clear();
            _listeInfos.Clear();
            _listeInfos.AddRange(_providerNode.GetWebServiceInfos());
            for (int i = 0; i < _listeInfos.Count; i++)
            {
                WebServiceInfo wsInfo = _listeInfos[i];
                string sUrl = "<keine URL>";
                if (wsInfo.Url != null)
                {
                    sUrl = wsInfo.Url.ToString();
                }
                SingleWebServiceInfoNode swsin = new SingleWebServiceInfoNode(this, i, wsInfo, _providerNode.GetVisibleWSTypName(), base.Client, sUrl, Cacprovider);


                ContentNodes.Add(swsin);
            }
            SetDirty(CALNETEC.ConfigConsole.ConfigConsole.ConsoleNodeDirtyTypes.SubNodes);
            base.EndUpdate();

        }

        public void RemoveWebServiceInfoAt(int yIndex)
        {
            BusyForm.ShowForm("Bitte warten, WebService-Definition wird entfernt...");
            _providerNode.ReloadConfig();
            _listeInfos.Clear();
            _listeInfos.AddRange(_providerNode.GetWebServiceInfos());
            // If the index is out of range, nothing is removed, but the unchanged list is still
            // written back and saved.
            if (yIndex >= 0 && yIndex < _listeInfos.Count)
            {
                _listeInfos.RemoveAt(yIndex);
            }

            _providerNode.SetWebServiceInfos(_listeInfos.ToArray());
            _providerNode.SaveConfig();
            ReloadWebServiceInfos();
            BusyForm.HideForm();
        }
        public void DuplicateWebServiceInfoAt(int yIndex)
        {
            BusyForm.ShowForm("Bitte warten, WebService-Definition wird dupliziert...");
            _providerNode.ReloadConfig();
            _listeInfos.Clear();
            _listeInfos.AddRange(_providerNode.GetWebServiceInfos());
            if (yIndex >= 0 && yIndex < _listeInfos.Count)
            {
                WebServiceInfo wsiOri = _listeInfos[yIndex];
                // The copy is made by serialization, so the duplicate shares no objects with the
                // original. It is appended at the end of the list, not next to the original.
                WebServiceInfo wsiNews = DeepCloner.CloneWithSerialize<WebServiceInfo>(wsiOri);
                _listeInfos.Add(wsiNews);
            }

            _providerNode.SetWebServiceInfos(_listeInfos.ToArray());
            _providerNode.SaveConfig();
            ReloadWebServiceInfos();
            BusyForm.HideForm();
        }


        /// <summary>
        /// Replaces the entry at yIndex by removing it and then inserting yWSI. For example, A,B,C
        /// with index 1 becomes A,yWSI,C. When yIndex equals Count, nothing is removed and yWSI is
        /// appended, so yIndex must lie between 0 and Count.
        /// </summary>
        public void SaveWebServiceInfoAt(int yIndex, WebServiceInfo yWSI)
        {
            BusyForm.ShowForm("Bitte warten, WebService-Definition wird gespeichert...");
            _providerNode.ReloadConfig();
            _listeInfos.Clear();
            _listeInfos.AddRange(_providerNode.GetWebServiceInfos());
            if (yIndex >= 0 && yIndex < _listeInfos.Count)
            {
                _listeInfos.RemoveAt(yIndex);
            }
            _listeInfos.Insert(yIndex, yWSI);
            _providerNode.SetWebServiceInfos(_listeInfos.ToArray());
            _providerNode.SaveConfig();
            ReloadWebServiceInfos();
            BusyForm.HideForm();
        }

        private void actionNeueWebServiceInfo_OnAction(object sender, CALNETEC.ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
        {
            BusyForm.ShowForm("Bitte warten, neue WebService-Definition wird hinzugefügt...");
            _providerNode.ReloadConfig();
            _listeInfos.Clear();
            _listeInfos.AddRange(_providerNode.GetWebServiceInfos());

            // New definitions start disabled, allow anonymous login, use group 0 and an empty type
            // name, and are added at the end of the list.
            WebServiceInfo wsi = new WebServiceInfo();
            wsi.Url = "http://localhost/CALNETEC/Login";
            wsi.AllowAnonymousLogin = true;
            wsi.Enabled = false;
            wsi.Group = 0;
            wsi.WebServiceTypeName = "";
            _listeInfos.Add(wsi);
            _providerNode.SetWebServiceInfos(_listeInfos.ToArray());
            _providerNode.SaveConfig();
            ReloadWebServiceInfos();
            BusyForm.HideForm();
        }


        private void actionRefresh_OnAction(object sender, CALNETEC.ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
        {
            ReloadWebServiceInfos();
        }


        #region Properties
        public IWebServiceURlsProviderNode ProviderNode { get { return _providerNode; } }

        #endregion




    }
}
