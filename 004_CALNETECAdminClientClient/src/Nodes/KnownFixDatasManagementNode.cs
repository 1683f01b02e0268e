/*
 * Manages the session's known fix data packages: it lists them, uploads a new package file, cleans
 * up old entries and can narrow the list to the newest package per partition. Refresh rebuilds the
 * child nodes from the server's list each time, in full or per-partition mode depending on
 * _onlyNewest, which a checkable action toggles. Uploading, toggling, the F5 action and a
 * FixDataPackagesChanged node message all end in Refresh. Long operations use the shared BusyForm,
 * and outcomes are shown in message boxes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data;
using CALNETEC.Common.Busy;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.FileDelivery.Remoting;

using CALNETEC.Environment.Data.FixData;

namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// Knoten für das Management der bekannten FixDataPackages
	/// </summary>
	public class KnownFixDatasManagementNode : AdminConsoleNode
	{
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="yClient">Referenzierter Client</param>
		/// <param name="yNodeName">Der Name des Netzdirectory-Knotens</param>
		/// <param name="yCACProvider"></param>
		public KnownFixDatasManagementNode(AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider) : base(yClient, yNodeName, yCACProvider)
		{
			this.ImageIndex = 11;
			DefineActions();
		}

		/// <summary>
		/// Action definieren
		/// </summary>
		private void DefineActions()
		{
			ConsoleNodeAction act;

			PerformConsoleNodesActionDelegate actD = new PerformConsoleNodesActionDelegate(actionDeliverFDP_OnAction);
			this.Actions.AddNewAction("Neu").SubActions.AddNewAction("FDP als bekannt einspielen...").OnAction += actD;

			{
				PerformConsoleNodesActionDelegate d1 = new PerformConsoleNodesActionDelegate(actionShowOnlyNew_OnAction);
				// GetChecked lets the toggle appear checked while the only-newest filter is on.
				ConsoleNodesActionGetAbilityDelegate d2 = new ConsoleNodesActionGetAbilityDelegate(actionShowOnlyNew_GetChecked);
				act = this.Actions.AddNewAction("Nur neue anzeigen");
				act.GetChecked += d2;
				act.OnAction += d1;
			}

			PerformConsoleNodesActionDelegate actCleanup = new PerformConsoleNodesActionDelegate(actionCleanupFDP_OnAction);
			this.Actions.AddNewAction("FDPs aufräumen").OnAction += actCleanup;

			act = this.Actions.AddNewAction("Aktualisieren");
			act.ShortCut = Shortcut.F5;
			act.OnAction += new PerformConsoleNodesActionDelegate(actionAktualisierenFDP_OnAction);
		}

		#region Allgemeines Refresh-Layouting
		/// <summary>
		/// Die Knoten nachladen
		/// </summary>
		protected override void Refresh()
		{
			this.BeginUpdate();
			// Filled becomes true on every refresh, and OnMessageReceived checks it before
			// reloading.
			this.Filled = true;

			this.ContentNodes.Clear();
			if (_onlyNewest == false)
			{
				// In full mode every known package gets a node, in the order the server returns
				// them.
				foreach (KnownFixDataPackInfo fdp in this.Client.FixDataPackageManagement.GetKnownFixDataPackages(this.Client.ClientSessionId))
				{
					SingleKFDPNode kfdpNode = new SingleKFDPNode(this.Client, fdp, fdp.PartitionName.Name, this);
					ContentNodes.Add(kfdpNode);
				}
			}
			else
			{
				Hashtable htKnownFixDataPackInfoByPartitionName = new Hashtable();
				foreach (KnownFixDataPackInfo fdp in this.Client.FixDataPackageManagement.GetKnownFixDataPackages(this.Client.ClientSessionId))
				{
					// Partitions are grouped by uppercased name and only the package with the
					// highest Version survives. For example, 'abc' version 1 and 'ABC' version 2
					// collapse into one entry with version 2. With equal versions the strict
					// less-than keeps the first one seen.
					string strPartitionName = fdp.PartitionName.Name.ToUpper();
					KnownFixDataPackInfo highestFdpInfo = htKnownFixDataPackInfoByPartitionName[strPartitionName] as KnownFixDataPackInfo;
					if (highestFdpInfo == null || highestFdpInfo.Version.CompareTo(fdp.Version) < 0) 
					{
						htKnownFixDataPackInfoByPartitionName[strPartitionName] = fdp;
					}
				}
				ArrayList partitionNameKeysSortedList = new ArrayList(htKnownFixDataPackInfoByPartitionName.Keys);
				// Hashtable keys have no defined order, so they are sorted to list partitions
				// alphabetically by uppercased name.
				partitionNameKeysSortedList.Sort();
				foreach (string key in partitionNameKeysSortedList)
				{
					KnownFixDataPackInfo fdp = htKnownFixDataPackInfoByPartitionName[key] as KnownFixDataPackInfo;
					if (fdp != null)
					{
						SingleKFDPNode kfdpNode = new SingleKFDPNode(this.Client, fdp, fdp.PartitionName.Name, this);
						ContentNodes.Add(kfdpNode);
					}
				}
			}
			base.Refresh();
			this.EndUpdate();
		}
		#endregion

		#region [auch] Action-Implementationen (Refresh, Listen, Proceed)

		private void actionAktualisierenFDP_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			Refresh();
		}
		#endregion

		#region  NEW-Operationen
		/// <summary>
		/// Handler für das Anlegen eines fdp-Files
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void actionDeliverFDP_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// When no file set comes back nothing happens; otherwise the busy form stays up during
			// the upload.
			FileSet fileSet = this.Client.GetFileSet("FixDatenPackage", "fdp");
			if (fileSet != null)
			{
				BusyForm.ShowForm("Starte Übertragung des FixdatenPackages...");
				DeliverFixDataPackageProgressTeller deliveryProgress = new DeliverFixDataPackageProgressTeller("");
				// A null result means the file was rejected as not a package or as damaged. The
				// message names the first file of the set and is both logged and shown. The list
				// is refreshed in either case.
				if (this.Client.FixDataPackageManagement.DeliverFixDataPackageFile(fileSet, deliveryProgress, this.Client.ClientSessionId) == null) 
				{
					string message = String.Format("actionDeliverFDP_OnAction: Bei dem angegebenen File handelt es sich um kein FDP File , oder die Datei {0} ist beschädigt!", fileSet.Names[0]);
					DebugLog.WriteLine(message);
					MessageBox.Show(message, "Datei ist kein FixDatenPackage...", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				Refresh();
				BusyForm.HideForm();
			}
		}

		private void deliveryProgress(object sender, FileSetDeliveryProgressArgs e)
		{
			try
			{
				// The status text uses the current file name without extension, e.g. 'Paket.fdp'
				// gives 'Lade FixDataPackage...(Paket)'. Without a current file name, or if
				// reading it throws, only the overall percentage is logged.
				string name = e.Progress.CurrentFileInfo.FileName;

				if (name != null)
				{
					string filename = Path.GetFileNameWithoutExtension(name);
					BusyForm.StatusText = "Lade FixDataPackage...(" + filename + ")";
				}
				else
				{
					DebugLog.WriteLine($"deliveryProgress (FDP): Gesamt-Fortschritt: { e.Progress.AllFilesBytes.Percentage }%");
				}
			}
			catch
			{
				DebugLog.WriteLine($"Fortschritt: { e.Progress.AllFilesBytes.Percentage }%");
			}
			// The bar shows the overall byte percentage across all files, whereas
			// DeliverFixDataPackageProgressTeller reports the current file only.
			BusyForm.SetProgress(e.Progress.AllFilesBytes.Percentage);
		}

		private void deliveryComplete(object sender, FileSetDeliveryProgressArgs e)
		{
			
		}

		/// <summary>
		/// Klasse, um den Auslieferungseinschritt auf dem Bildschirm zu zeigen
		/// </summary>
		public class DeliverFixDataPackageProgressTeller : ClientDeliveryProgressTeller
		{
			private string _fileName = String.Empty;

			public DeliverFixDataPackageProgressTeller(string yFileName)
			{
				_fileName = yFileName;
			}
			public override void TellProgress(object sender, FileSetDeliveryProgressArgs e)
			{
				BusyForm.SetProgress(e.Progress.CurrentFileBytes.Percentage);
			}
		}
		#endregion
		
		#region OnMessageReceved (Messages aus dem ClientObject)
		protected override MessageFlowDirection OnMessageReceived(string yStringParameter, object yParameter, ConsoleNodeBase sender, MessageFlowDirection yOriginalIntendedDirection)
		{
			// Only an already loaded node reloads on this message, so a node never opened is not
			// filled by a notification. The intended direction is returned unchanged.
			if (this.Filled && yStringParameter == NodeMessageNames.FixDataPackagesChanged)
			{
				this.Refresh();
			}
			return yOriginalIntendedDirection;
		}
		#endregion
		
		#region Action-Methoden

		private bool _onlyNewest = false;
		private bool actionShowOnlyNew_GetChecked(object sender, ConsoleNodesActionArgs e)
		{
			return _onlyNewest;
		}

		private void actionShowOnlyNew_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			_onlyNewest = !_onlyNewest;
			this.Refresh();
		}
		#endregion
		
		private void actionCleanupFDP_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// The sink and a Progress object with preset status text go to the cleanup call. The
			// finally block closes the sink and hides the busy form even when the call throws.
			BusyFormProgressSink progressSink = new BusyFormProgressSink();
			
			ExceptionListener listener = new ExceptionListener("CleanUpOldFixDataEntries");
			bool success = false;
			
			try
			{
				CALNETEC.Common.Progress Progress = new CALNETEC.Common.Progress();
                Progress.Status = "Bitte warten, prüfe FixDaten...";

                success = this.Client.FixDataPackageManagement.CleanUpOldFixDataEntries(this.Client.ClientSessionId, progressSink, Progress, listener);
			}
			catch (Exception exp)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exp));
			}
			finally
			{
				progressSink.Close();
				CALNETEC.Common.Busy.BusyForm.HideForm();
			}
			// Cleanup counts as failed if the call returns false or any exception was recorded,
			// whether thrown here or reported through the listener. The error box adds the first
			// exception's message when there is one.
			if (!success || listener.HasCatchedExceptions)
			{
                string msg = String.Empty;
                if (listener.FirstExceptionInfo != null)
                {
                    msg = listener.FirstExceptionInfo.Message;
                }

                MessageBox.Show(this.Client.MainForm, "Fehler beim Aufräumen der FixDaten.\r\n" + msg, "Aufräumen nicht erfolgreich", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
            {
                MessageBox.Show(this.Client.MainForm, "Das Aufräumen der FixDaten wurde erfolgreich abgeschlossen.", "Aufräumen erfolgreich", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
		}
	}
}
