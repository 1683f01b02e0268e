/*
 * Shows one log file listed by the core admin configuration service, with its name, size and last
 * change time. The download action fetches the file through that service, writes it into a folder
 * under local application data and opens it with the associated Windows program. Errors from the
 * service and from local file work are gathered in one ExceptionListener and shown together in one
 * dialog at the end.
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
	public class SingleCoreAdminLogFileNode : AdminConsoleNode {

		private AdminLogFileInfo _alfi;



        public SingleCoreAdminLogFileNode(AdministrationClient yClient, AdminLogFileInfo yALFI, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yALFI.Filename, yCACProvider) {

			_alfi = yALFI;

			ConsoleNodeAction ActionDownload = Actions.AddNewAction("Download...");
			// Download becomes the node's default action.
			DefaultAction = ActionDownload;
			ActionDownload.OnAction += ActionDownload_OnAction;
			ReloadInfo();
		}

		private void ActionDownload_OnAction(Object sender, ConsoleNodesPerformActionArgs e) {
			ExceptionListener EL = new ExceptionListener("SingleCoreAdminLogFileNode.ActionDownload_OnAction");
			try {
				TransferStreamHolder TSH = Client.CoreAdminConfigurationService.DownloadLogFile(Client.ClientSessionId, _alfi.Filename, EL);
				// Turns errors the service reported into an exception, so the catch records them
				// and the local write is skipped.
				EL.ThrowIfHasCatchedExceptions();
				if (TSH != null) {
					string destFileNameWithoutPath = _alfi.Filename;
					string destFilePath = Path.Combine(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "CALNETEC"), destFileNameWithoutPath);
					// The path returned by the helper, not the combined path, is the one that gets
					// written.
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
			// Runs after the finally block and shows the dialog only if something was recorded.
			PELMETRADialogError.ShowIfExceptions(Client.MainForm, "Fehler", EL);
		}

		private void ReloadInfo() {
			Properties["Name"].Value = _alfi.Filename;
			Properties["Größe"].DoWith(f => f.Value = DataHelpers.FormatByteSize(_alfi.SizeBytes));
			// Integer division, so 1536 bytes shows as 1 and anything below 1024 bytes as 0. The
			// column sorts as a number.
			Properties["Größe[KB]"].DoWith(f => { f.SortingType = ContentPropertySortingType.NumericSort; f.Value = _alfi.SizeBytes / 1024; });
			Properties["Zuletzt geändert"].DoWith(f => { f.SortingType = ContentPropertySortingType.DateTimeSort; f.Value = _alfi.LastChanged; });


		}

	}

}
