/*
 * Shows one log file of a named core Windows service, with its name, size and last change time.
 * Its download action calls the core Windows service management service with both the core name
 * and the file name. It writes the stream into a folder under local application data and opens the
 * file with the associated program. Failures are collected in an ExceptionListener and reported in
 * one error dialog after the attempt.
 */
using System;
using System.IO;

using CALNETEC;

using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.AdminClient.Client.Nodes;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Windows.Forms.Dialogs;

namespace CALNETEC.AdminClient.Client.Nodes {
	public class SingleCoreServiceLogFileNode : AdminConsoleNode {

		private String _coreName;
		private AdminLogFileInfo _alfi;



        public SingleCoreServiceLogFileNode(AdministrationClient yClient, String yCoreName, AdminLogFileInfo yALFI, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yALFI.Filename, yCACProvider) {

			// The core name is needed together with the file name because the download call takes
			// both.
			_coreName = yCoreName;
			_alfi = yALFI;

			ConsoleNodeAction ActionDownload = Actions.AddNewAction("Download...");
			DefaultAction = ActionDownload;
			ActionDownload.OnAction += ActionDownload_OnAction;
			ReloadInfo();
		}

		private void ActionDownload_OnAction(Object sender, ConsoleNodesPerformActionArgs e) {
			ExceptionListener EL = new ExceptionListener("SingleCoreServiceLogFileNode.ActionDownload_OnAction");
			try {
				TransferStreamHolder TSH = Client.CoreWindowsServiceManagementService.DownloadLogFile(Client.ClientSessionId, _coreName, _alfi.Filename, EL);
				// Errors the service reports become an exception here, so nothing is written when
				// the download failed.
				EL.ThrowIfHasCatchedExceptions();
				if (TSH != null) {
					string destFileNameWithoutPath = _alfi.Filename;
					// Files go to the CALNETEC folder under local application data, named as on
					// the server.
					string destFilePath = Path.Combine(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "CALNETEC"), destFileNameWithoutPath);
					// The helper may give back a different path from the one passed in, and the
					// stream is written to that returned path.
					destFilePath = FileHelper.EnsureNonExistingFilePathWithPreDelete(destFilePath, true, true, null, null);
					TSH.TransferStream.WriteTo(destFilePath);

					// nach Möglichkeit in Windows verbundende Applikation öffnen
					Client.OpenFileWithWindows(destFilePath, EL);
					EL.ThrowIfHasCatchedExceptions();
				}
			} catch (Exception ex) {
				EL.AddExceptionInfo(new ExceptionInfo(ex));
			} finally {
				EL.DebugLogIfCatchedExceptions();
			}
			// The error dialog appears only when the listener holds exceptions, whether they came
			// from the service or from local file handling.
			PELMETRADialogError.ShowIfExceptions(Client.MainForm, "Fehler", EL);
		}

		private void ReloadInfo() {
			Properties["Name"].Value = _alfi.Filename;
			Properties["Größe"].DoWith(f => f.Value = DataHelpers.FormatByteSize(_alfi.SizeBytes));
			// Shows whole kilobytes by integer division, for example 2047 bytes shows as 1.
			Properties["Größe[KB]"].DoWith(f => { f.SortingType = ContentPropertySortingType.NumericSort; f.Value = _alfi.SizeBytes / 1024; });
			Properties["Zuletzt geändert"].DoWith(f => { f.SortingType = ContentPropertySortingType.DateTimeSort; f.Value = _alfi.LastChanged; });


		}

	}

}
