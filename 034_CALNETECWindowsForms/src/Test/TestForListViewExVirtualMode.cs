/*
 * Loads every row of a chosen SQL Server table into a ListViewEx running in virtual mode. Choosing
 * connection data checks the connection and fills the table combo box, and choosing a table reads
 * its column names into _listColumnNames and rebuilds the list headers. The load button starts
 * WorkerThreadLoadData on an EngineThread, which builds a SELECT over those columns and adds one
 * item per row until _doAbort is set. _threadLoading and _doAbort are the state shared between the
 * UI thread and the worker, and XAbleControls derives the button states from them. Each row gets a
 * random icon, and later columns get one of the installed fonts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Threading;
using System.IO;

using CALNETEC.Common;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Windows.Forms;
using CALNETEC.Common.Exceptions;
using System.Drawing.Text;

namespace CALNETEC.Windows.Forms.Test
{
	public partial class TestForListViewExVirtualMode : Form
	{
		#region Fields

		/// <summary>
		/// Guards cbTableName_SelectedIndexChanged, which acts only when Enabled is true; the
		/// refills in CheckConnectionData and LoadAndShowTableNames run between PushDisable and
		/// PopDisable.
		/// </summary>
		private StatusStack _uiEvents = new StatusStack(true);

		/// <summary>
		/// Set by CheckConnectionData; together with a non-empty _tableName it is the condition for
		/// enabling the load button.
		/// </summary>
		private bool _dbOK = false;
		/// <summary>
		/// Polled by the worker before each row; the stop button sets it, and btLoadData_Click sets
		/// it while waiting for an earlier load and then clears it.
		/// </summary>
		private bool _doAbort = false;
		/// <summary>
		/// Non-null while a load runs; the worker sets it back to null when it finishes, and
		/// XAbleControls reads it to lock the inputs.
		/// </summary>
		private EngineThread _threadLoading = null;

		private SqlServerConnectionData _connectionData = null;
		private string _tableName = "";
		/// <summary>
		/// Exclusive upper bound for the random image index in RefreshListViewItem.
		/// </summary>
		private int _imageCount;
		/// <summary>
		/// Column names of _tableName in schema order; they define both the list headers and the
		/// SELECT list.
		/// </summary>
		private List<string> _listColumnNames = new List<string>();
		private System.Random _rand = new Random();
		// [0009] lfd nr: 5.3, 6.2, 6.3, 7.2 FS auf verschiedene Fonts ändern
		private List<Font> _listeFonts = new List<Font>();

		#endregion Fields

		#region Constructor + Destructor

		public TestForListViewExVirtualMode()
		{
			InitializeComponent();

			// Read after InitializeComponent has filled imageList1 from the resources.
			_imageCount = this.imageList1.Images.Count;
			_connectionData = new SqlServerConnectionData("dbserver.example", "sa", "<password>", "WincausNetV2_2");
			// Validates the initial connection data and, if it connects, fills the table list.
			CheckConnectionData();
			// [0009] lfd nr: 5.3, 6.2, 6.3, 7.2 FS auf verschiedene Fonts ändern
			using (InstalledFontCollection installedFontCollection = new InstalledFontCollection())
			{
				// Keeps each installed family whose name contains one of the listed substrings, at
				// the list view's font size; a family matching two substrings is added twice.
				foreach (FontFamily fontFamily in installedFontCollection.Families)
				{
					string[] fontNames = { "Times", "Arial", "Tahoma", "Universe", "Calibri", "Verdana" };
					foreach (string fontName in fontNames)
					{
						if (fontFamily.Name.IndexOf(fontName) >= 0)
						{
							Font font = new Font(fontFamily, this.lvData.Font.Size);
							_listeFonts.Add(font);
						}
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// The fonts are created by this form rather than held in components, so they are
			// disposed here separately after the base cleanup.
			base.Dispose(disposing);
			// [0009] lfd nr: 5.3, 6.2, 6.3, 7.2 FS auf verschiedene Fonts ändern
			foreach (Font font in _listeFonts)
			{
				font.Dispose();
			}
			_listeFonts.Clear();
		}


		#endregion Constructor + Destructor

		#region WinForm-Events

		[STAThread]
		public static void Main()
		{
			// XP GUI aktivieren
			Application.EnableVisualStyles();
			// Bugfix bei Vista und VS2010-Debugger-Path, ohne DoEvents fehlt Bild!
			Application.DoEvents();
			// Main Form anzeigen
			Application.Run(new TestForListViewExVirtualMode());
		}


		private void btSelect_Click(object sender, EventArgs e)
		{
			using (SqlServerConnectionDataForm form = new SqlServerConnectionDataForm())
			{
				if (_connectionData != null)
                    form.ConnectionData = DeepCloner.CloneWithSerialize(_connectionData);

				// _connectionData is replaced and rechecked only when the dialog returns OK.
				if (form.ShowDialog(this) == DialogResult.OK)
				{ // das Dialog hat eine Änderung zurück gegeben, also bearbeiten
					_connectionData = form.ConnectionData;
					CheckConnectionData();
				}
			}
		}

		private void btLoadData_Click(object sender, EventArgs e)
		{
			// With a load still running, this locks the inputs during the wait below.
			XAbleControls();

			// Signals any running load to stop, then polls Join every 50 ms while pumping
			// messages, so a worker waiting in Invoke on the UI thread can still finish.
			_doAbort = true;
			while (_threadLoading != null)
			{
				if (_threadLoading.Join(50))
				{ // Thread hat sich beendet
					break;
				}
				Application.DoEvents();
			}
			// Cleared before the new thread starts; otherwise it would stop at its first row.
			_doAbort = false;

			_threadLoading = new EngineThread(new ThreadStart(WorkerThreadLoadData));
			_threadLoading.Name = "WorkerThreadLoadData";
			_threadLoading.Start();

			// _threadLoading is now set, so of the buttons only Stop is enabled.
			XAbleControls();
		}

		private void btStopLoad_Click(object sender, EventArgs e)
		{
			_doAbort = true;
		}

		private void cbTableName_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_uiEvents.Enabled == true)
			{
				_tableName = this.cbTableName.Text;
				CheckConnectionData();
			}
		}

		#endregion WinForm-Events

		#region Private Methods

		/// <summary>
		/// Derives control states from _threadLoading, _dbOK and _tableName, marshalling to the UI
		/// thread when called from the worker and doing nothing once the form is being disposed.
		/// </summary>
		private void XAbleControls()
		{
			if (this.InvokeRequired)
			{
				if (!this.IsDisposed && !this.Disposing)
				{
					this.Invoke(new MethodInvoker(XAbleControls));
				}
			}
			else
			{
				bool isThreadLoading = (_threadLoading != null);
				bool isDBAndTableOK = _dbOK && _tableName != "";

				// Example: connected, table chosen and no load running gives Load on and Stop off;
				// during a load Load, Select and the combo are off and Stop is on.
				btLoadData.Enabled = (!isThreadLoading) && isDBAndTableOK;
				btStopLoad.Enabled = isThreadLoading;

				btSelect.Enabled = isThreadLoading == false;
				cbTableName.Enabled = isThreadLoading == false;
			}
		}

		/// <summary>
		/// Refills the table combo from the database schema and restores the previous selection
		/// text; errors go to a local ExceptionListener and can leave the combo partly filled.
		/// </summary>
		private void LoadAndShowTableNames()
		{
			if (_dbOK == false) return;

			if (this.InvokeRequired)
			{
				if (!this.IsDisposed && !this.Disposing)
				{
					this.Invoke(new MethodInvoker(LoadAndShowTableNames));
				}
			}
			else
			{
				ExceptionListener exceptions = new ExceptionListener("LoadTableNames");

				_uiEvents.PushDisable();
				try
				{
					SQLDatabaseInfo serverInfo = new SQLDatabaseInfo(_connectionData);

					string oldSelection = this.cbTableName.Text;
					this.cbTableName.Items.Clear();
					// Tabellennamen holen
					foreach (string tableName in serverInfo.Tables.Names)
					{
						this.cbTableName.Items.Add(tableName);
					}
					// Setting Text back keeps the chosen table selected, and it happens inside the
					// PushDisable/PopDisable bracket.
					this.cbTableName.Text = oldSelection;
				}
				catch (Exception ex)
				{
					exceptions.AddExceptionInfo(new ExceptionInfo(ex));
				}
				_uiEvents.PopDisable();
			}
		}

		private void ShowConnectionString()
		{
			if (this.InvokeRequired)
			{
				if (!this.IsDisposed && !this.Disposing)
				{
					this.Invoke(new MethodInvoker(ShowConnectionString));
				}
			}
			else
			{
				if (_connectionData != null)
					this.txtConnectionString.Text = _connectionData.ToString();
				else
					this.txtConnectionString.Text = "";
			}
		}

		/// <summary>
		/// Runs on the calling thread; the UI-touching steps it calls marshal themselves.
		/// </summary>
		private void CheckConnectionData()
		{
			ExceptionListener exceptions = new ExceptionListener("CheckConnectionData");
			_uiEvents.PushDisable();
			try
			{
				ShowConnectionString();

				// Reset first, so a null or failing connection leaves the load button disabled.
				_dbOK = false;
				if (_connectionData != null)
				{
					_dbOK = _connectionData.CheckConnection(exceptions);
					if (_dbOK)
					{
						// Order matters: table names first, then the columns of the current
						// _tableName, then the headers built from them.
						LoadAndShowTableNames();
						LoadColumnNames();
						ShowColumnNames();
					}
				}
			}
			catch (Exception ex)
			{
				exceptions.AddExceptionInfo(new ExceptionInfo(ex));
			}
			exceptions.DebugLogIfCatchedExceptions();

			_uiEvents.PopDisable();
			// Called after PopDisable so the buttons reflect the new _dbOK.
			XAbleControls();
		}

		/// <summary>
		/// Rebuilds _listColumnNames for _tableName; an empty name or an unknown table leaves the
		/// list empty, and errors are handed to DebugLogIfCatchedExceptions.
		/// </summary>
		private void LoadColumnNames()
		{
			ExceptionListener exceptions = new ExceptionListener("LoadColumnNames");
			try
			{
				_listColumnNames.Clear();
				if (_tableName != "")
				{
					SQLDatabaseInfo serverInfo = new SQLDatabaseInfo(_connectionData);
					SQLRowSetInfo row = serverInfo.Tables[_tableName];

					if (row != null)
					{
						foreach (SQLColumnInfo colInfo in row.Columns)
						{
							_listColumnNames.Add(colInfo.ColumnName);
						}
					}
				}
			}
			catch (Exception ex)
			{
				exceptions.AddExceptionInfo(new ExceptionInfo(ex));
			}
			exceptions.DebugLogIfCatchedExceptions();
		}

		/// <summary>
		/// Replaces all items and columns with one header per entry in _listColumnNames, each sized
		/// to its header text, inside BeginUpdate/EndUpdate so the list redraws once.
		/// </summary>
		private void ShowColumnNames()
		{
			if (this.InvokeRequired)
			{
				if (!this.IsDisposed && !this.Disposing)
				{
					this.Invoke(new MethodInvoker(ShowColumnNames));
				}
			}
			else
			{
				this.lvData.BeginUpdate();
				try
				{
					// alle Einträge weg
					this.lvData.Items.Clear();
					// Spalten entfernen
					this.lvData.Columns.Clear();

					// Spalten einfügen
					foreach (string columnName in _listColumnNames)
					{
						ColumnHeader columnHeader = new ColumnHeader();
						columnHeader.Text = columnName;
						this.lvData.Columns.Add(columnHeader);
					}

					// Spalten anpassen
					foreach (ColumnHeader column in this.lvData.Columns)
					{
						column.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
					}
				}
				finally
				{
					this.lvData.EndUpdate();
				}
			}
		}

		private void AddListViewItem(object[] yDaten)
		{
			ListViewItem lvi = new ListViewItem();
			RefreshListViewItem(lvi, yDaten);
			this.lvData.Items.Add(lvi);
		}

		/// <summary>
		/// Writes one row into an item, reusing existing subitems and trimming extras, so it serves
		/// new and recycled items alike.
		/// </summary>
		private void RefreshListViewItem(ListViewItem yLVI, object[] yDaten)
		{
			// Next excludes its upper bound, giving 0 to _imageCount-1; with _imageCount 0, Next
			// returns 0, the first clamp makes it -1 and the second restores 0.
			int imageIndex = _rand.Next(0, _imageCount);
			if (imageIndex >= _imageCount)
				imageIndex = _imageCount - 1;
			if (imageIndex < 0)
				imageIndex = 0;
			yLVI.ImageIndex = imageIndex;

			// Needed so the per-subitem fonts set below are drawn instead of the item's own style.
			yLVI.UseItemStyleForSubItems = false;
			yLVI.Tag = yDaten;
			for (int subIndex = 0; subIndex < yDaten.Length; subIndex++)
			{
				ListViewItem.ListViewSubItem subItem;
				if (subIndex < yLVI.SubItems.Count)
				{
					subItem = yLVI.SubItems[subIndex];
				}
				else
				{
					subItem = new ListViewItem.ListViewSubItem();
					yLVI.SubItems.Add(subItem);
				}
				object value = yDaten[subIndex];
				if (value != null)
					subItem.Text = value.ToString();
				else
					subItem.Text = "";

				// Only columns at or past the font count get a font, cycling through the list;
				// with 4 fonts, column 5 uses font 1, while column 2 keeps the default style
				// through ResetStyle.
				Font font = null;
				int fontIndex = subIndex;
				if (fontIndex >= _listeFonts.Count)
				{
					fontIndex %= _listeFonts.Count;
					if (fontIndex >= 0 && fontIndex < _listeFonts.Count)
					{
						font = _listeFonts[fontIndex];
					}
				}

				if (font != null)
				{
					subItem.Font = font;
				}
				else
				{
					subItem.ResetStyle();
				}
			}
			// überzählige SubItems entfernen
			while (yLVI.SubItems.Count > yDaten.Length)
				yLVI.SubItems.RemoveAt(yLVI.SubItems.Count - 1);
		}

		private void ResizeColumnsToContent()
		{
			if (this.InvokeRequired)
			{
				if (!this.IsDisposed && !this.Disposing)
				{
					this.Invoke(new MethodInvoker(ResizeColumnsToContent));
				}
			}
			else
			{
				this.lvData.BeginUpdate();
				try
				{
				}
				finally
				{
					this.lvData.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Outside virtual mode the whole load is re-run on the UI thread through Invoke, and the
		/// worker returns once it completes; in virtual mode it continues on the worker thread.
		/// </summary>
		private void WorkerThreadLoadData()
		{
			if (this.lvData.VirtualMode == false)
			{
				if (this.lvData.InvokeRequired)
				{
					this.lvData.Invoke(new MethodInvoker(WorkerThreadLoadData));
					return;
				}
			}

			// Nothing to select, so the running flag is cleared and the controls restored without
			// querying.
			if (_listColumnNames.Count <= 0 || _tableName == "")
			{
				_threadLoading = null;
				XAbleControls();
				return;
			}

			// Begin: Nochmal aktuelle Spaltennamen holen
			LoadColumnNames();
			ShowColumnNames();
			// Ende: Nochmal aktuelle Spaltennamen holen

			if (this.lvData.VirtualMode == false) this.lvData.BeginUpdate();
			SqlCommand sqlCommand = null;

			ExceptionListener exceptions = new ExceptionListener("WorkerThreadLoadData");
			try
			{
				using (SqlConnection connection = new SqlConnection(_connectionData.ConnectionString))
				{
					connection.Open();
					try
					{
						sqlCommand = new SqlCommand();
						sqlCommand.Connection = connection;

						StringBuilder fields = new StringBuilder();
						fields.Append("SELECT ");
						bool first = true;
						foreach (string columnName in _listColumnNames)
						{
							if (first == false)
							{
								fields.Append(", ");
							}
							else
							{
								first = false;
							}
							// Identifiers are bracket-quoted with any ] doubled, so a column a]b
							// becomes [a]]b] and the query reads like SELECT [Id], [a]]b] FROM
							// [T].
							fields.AppendFormat("[{0}]", columnName.Replace("]", "]]"));
						}
						fields.AppendFormat(" FROM [{0}]", _tableName.Replace("]", "]]"));

						sqlCommand.CommandText = fields.ToString();

						// The list is emptied and its virtual count synced before any row is read.
						this.lvData.Items.Clear();
						this.lvData.VirtualItems.SyncVirtualCount();
						using (SqlDataReader reader = sqlCommand.ExecuteReader())
						{
							// One buffer sized to the column count is filled by GetValues for each
							// row and handed to AddListViewItem.
							object[] values = new object[reader.FieldCount];
							while (reader.Read())
							{
								// Checked per row, so a stop takes effect at the next row, and
								// rows already added stay in the list.
								if (_doAbort)
								{ // Abbruch
									break;
								}
								reader.GetValues(values);
								AddListViewItem(values);
							}
						}
					}
					finally
					{
						connection.Close();
					}
				}

				// Columns are resized only after a load that was not stopped.
				if (_doAbort == false)
				{ // nicht abgebrochen
					ResizeColumnsToContent();
				}
			}
			catch (Exception ex)
			{
				// The command is passed with the exception, so its text is available to the
				// listener.
				exceptions.AddExceptionInfo(new ExceptionInfo(ex, sqlCommand));
			}
			exceptions.DebugLogIfCatchedExceptions();
			if (this.lvData.VirtualMode == false) this.lvData.EndUpdate();
			
			// Cleared last so XAbleControls re-enables loading and table selection.
			_threadLoading = null;
			XAbleControls();
		}

		#endregion Private Methods

        /// <summary>
        /// Fires every 500 ms, so the label tracks the item count while a load runs.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            this.lbInfo.Text = String.Format("Anzahl Rows: {0}", this.lvData.Items.Count);
        }

        /// <summary>
        /// Puts both SelectedItems.Count and the number of those items reporting Selected into the
        /// menu text; with nothing selected the text stays unchanged.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            if (this.lvData.SelectedItems.Count > 0)
            {
                int count = 0;
                foreach (Object item in this.lvData.SelectedItems)
                {
                    if (((ListViewItem)item).Selected == true)
                    {
                        count++;
                    }
                }
                this.anzahlErmittelnToolStripMenuItem.Text = $"Anzahl ist {this.lvData.SelectedItems.Count} selected Anzahl ist {count}";
            }
        }

        /// <summary>
        /// Writes a debug line each time the selection changes.
        /// </summary>
        private void lvData_SelectedIndexChanged(object sender, EventArgs e)
        {
            CALNETEC.Common.DebugLog.WriteLine("Selected Index Changed kam!!");
        }
    }
}
