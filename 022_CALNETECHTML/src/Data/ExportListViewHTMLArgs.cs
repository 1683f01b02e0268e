using System;
using System.Windows.Forms;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.HTML.Data
{
	/// <summary>
	/// Settings of one export of a ListView into an HTML file; the export's errors go into Listener.
	/// </summary>
	public class ExportListViewHTMLArgs
	{
		private ListView _listView;
		private string _filePath = string.Empty;
		private string _title = string.Empty;
		private bool _showDateTime = false;
		private bool _onlySelectedListViewItems = false;
		private bool _prompt = false;
		private bool _openAfterwardsInShell = false;
		private bool _showBusy = true;
		private ExceptionListener _listener = new ExceptionListener("ExportListViewHTML");

		public ExportListViewHTMLArgs(ListView yListView)
		{
			_listView = yListView;
		}

		public ListView ListView
		{
			get { return _listView; }
		}

		/// <summary>
		/// The target file; with Prompt only the proposal of the file dialog.
		/// </summary>
		public string FilePath
		{
			get { return _filePath; }
			set { _filePath = value; }
		}

		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}

		/// <summary>
		/// Writes the time of the export under the title.
		/// </summary>
		public bool ShowDateTime
		{
			get { return _showDateTime; }
			set { _showDateTime = value; }
		}

		public bool OnlySelectedListViewItems
		{
			get { return _onlySelectedListViewItems; }
			set { _onlySelectedListViewItems = value; }
		}

		/// <summary>
		/// Asks for the file with a save dialog first.
		/// </summary>
		public bool Prompt
		{
			get { return _prompt; }
			set { _prompt = value; }
		}

		/// <summary>
		/// Opens the written file in the program that the shell assigns to it.
		/// </summary>
		public bool OpenAfterwardsInShell
		{
			get { return _openAfterwardsInShell; }
			set { _openAfterwardsInShell = value; }
		}

		/// <summary>
		/// Shows the busy form while the file is written.
		/// </summary>
		public bool ShowBusy
		{
			get { return _showBusy; }
			set { _showBusy = value; }
		}

		public ExceptionListener Listener
		{
			get { return _listener; }
		}
	}
}
