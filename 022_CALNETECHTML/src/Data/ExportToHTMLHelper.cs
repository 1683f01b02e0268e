using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using CALNETEC.Common.Busy;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.HTML.Data
{
	/// <summary>
	/// Writes the rows of a ListView as an HTML table into a file.
	/// </summary>
	public static class ExportToHTMLHelper
	{
		/// <summary>
		/// Writes the export that yArgs describes; false when the user cancels the file dialog. Errors while writing
		/// are recorded in yArgs.Listener, and the call still returns true.
		/// </summary>
		public static bool ExportListViewToHTMLFile(ExportListViewHTMLArgs yArgs)
		{
			if (yArgs.Prompt)
			{
				using (SaveFileDialog dialog = new SaveFileDialog())
				{
					dialog.Filter = "HTML-Dateien (*.html)|*.html|Alle Dateien (*.*)|*.*";
					dialog.FileName = yArgs.FilePath;
					if (dialog.ShowDialog(yArgs.ListView != null ? yArgs.ListView.FindForm() : null) != DialogResult.OK)
						return false;
					yArgs.FilePath = dialog.FileName;
				}
			}
			if (Path.GetExtension(yArgs.FilePath) == string.Empty)
				yArgs.FilePath += ".html";
			try
			{
				if (yArgs.ShowBusy)
					BusyForm.ShowForm("Export nach HTML...");
				HTMLDocument document = new HTMLDocument();
				document.Head.Title = yArgs.Title;
				document.Body.AddH1(yArgs.Title);
				if (yArgs.ShowDateTime)
					document.Body.AddP(DateTime.Now.ToString());
				document.Body.AddObject(HTMLDataTable.FromListView(yArgs.ListView, yArgs.OnlySelectedListViewItems));
				document.Save(yArgs.FilePath);
			}
			catch (Exception ex)
			{
				yArgs.Listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				if (yArgs.ShowBusy)
					BusyForm.HideForm();
			}
			if (yArgs.OpenAfterwardsInShell && !yArgs.Listener.HasCatchedExceptions)
			{
				try
				{
					Process.Start(yArgs.FilePath);
				}
				catch (Exception ex)
				{
					yArgs.Listener.AddExceptionInfo(new ExceptionInfo(ex));
				}
			}
			return true;
		}
	}
}
