/*
 * Shows one event log entry at a time in a modeless dialog. The entry is read from the Tag of a
 * console node, and the user can step backward or forward through the node collection or copy the
 * entry to the clipboard as text. ShowSingleInstance reuses one static form, replaces its
 * collection and current node, shows it, and fills the fields through ReShowCurrent. ShowDelta
 * moves to a neighbouring node, keeps the index within the collection, selects that node in the
 * list view and refreshes the fields. Closing the form clears the static reference.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using System.IO;
using System.Resources;

using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.ConfigConsole.ConfigConsole;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	public class FormShowEventLogEntries : FormWithCALNETECIcon
	{
		/// <summary>
		/// Holds the one open dialog until its Closed handler sets it back to null.
		/// </summary>
		private static FormShowEventLogEntries _singleInstance;
		private ConsoleNodeCollection _nodes;
		private ConsoleNodeBase _currentNode;
		private TextBox txtDatum;
		private TextBox txtZeit;
		private TextBox txtSourceType;
		private TextBox txtSourceName;
		private Button btBack;
		private Button btNext;
		private Label label6;
		private Button btOK;
		private Label lbDatum;
		private Label lbZeit;
		private Label lbQuelle;
		private TextBox txtKategorie;
		private Label lbKategorie;
		private TextBox txtEventTyp;
		private Label lbEventTyp;
		private TextBox txtText;
		private TextBox txtUserWorkstation;
		private Label lbUserWorkstation;
		private Button btZwischenablage;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The collection and current node are replaced on every call, including when the form is
		/// already open, so the dialog always reflects the latest selection.
		/// </summary>
		public static void ShowSingleInstance(ConsoleNodeCollection yNodes, ConsoleNodeBase yNode)
		{
			if (_singleInstance == null)
				_singleInstance = new FormShowEventLogEntries();

			_singleInstance._nodes = yNodes;
			_singleInstance._currentNode = yNode;
			_singleInstance.Show();
			_singleInstance.ReShowCurrent();
		}

		public FormShowEventLogEntries()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormShowEventLogEntries));
			this.lbDatum = new System.Windows.Forms.Label();
			this.txtDatum = new System.Windows.Forms.TextBox();
			this.txtZeit = new System.Windows.Forms.TextBox();
			this.lbZeit = new System.Windows.Forms.Label();
			this.lbQuelle = new System.Windows.Forms.Label();
			this.txtSourceType = new System.Windows.Forms.TextBox();
			this.txtSourceName = new System.Windows.Forms.TextBox();
			this.btBack = new System.Windows.Forms.Button();
			this.btNext = new System.Windows.Forms.Button();
			this.txtKategorie = new System.Windows.Forms.TextBox();
			this.lbKategorie = new System.Windows.Forms.Label();
			this.txtEventTyp = new System.Windows.Forms.TextBox();
			this.lbEventTyp = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.btOK = new System.Windows.Forms.Button();
			this.txtText = new System.Windows.Forms.TextBox();
			this.txtUserWorkstation = new System.Windows.Forms.TextBox();
			this.lbUserWorkstation = new System.Windows.Forms.Label();
			this.btZwischenablage = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbDatum
			// 
			this.lbDatum.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDatum.Location = new System.Drawing.Point(8, 8);
			this.lbDatum.Name = "lbDatum";
			this.lbDatum.Size = new System.Drawing.Size(40, 14);
			this.lbDatum.TabIndex = 0;
			this.lbDatum.Text = "Datum:";
			this.lbDatum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtDatum
			// 
			this.txtDatum.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtDatum.Location = new System.Drawing.Point(56, 8);
			this.txtDatum.Name = "txtDatum";
			this.txtDatum.ReadOnly = true;
			this.txtDatum.Size = new System.Drawing.Size(104, 14);
			this.txtDatum.TabIndex = 1;
			this.txtDatum.Text = "";
			// 
			// txtZeit
			// 
			this.txtZeit.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtZeit.Location = new System.Drawing.Point(224, 8);
			this.txtZeit.Name = "txtZeit";
			this.txtZeit.ReadOnly = true;
			this.txtZeit.Size = new System.Drawing.Size(64, 14);
			this.txtZeit.TabIndex = 3;
			this.txtZeit.Text = "";
			// 
			// lbZeit
			// 
			this.lbZeit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbZeit.Location = new System.Drawing.Point(192, 8);
			this.lbZeit.Name = "lbZeit";
			this.lbZeit.Size = new System.Drawing.Size(32, 14);
			this.lbZeit.TabIndex = 2;
			this.lbZeit.Text = "Zeit:";
			this.lbZeit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbQuelle
			// 
			this.lbQuelle.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbQuelle.Location = new System.Drawing.Point(8, 32);
			this.lbQuelle.Name = "lbQuelle";
			this.lbQuelle.Size = new System.Drawing.Size(40, 14);
			this.lbQuelle.TabIndex = 4;
			this.lbQuelle.Text = "Quelle:";
			this.lbQuelle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtSourceType
			// 
			this.txtSourceType.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtSourceType.Location = new System.Drawing.Point(56, 32);
			this.txtSourceType.Name = "txtSourceType";
			this.txtSourceType.ReadOnly = true;
			this.txtSourceType.Size = new System.Drawing.Size(128, 14);
			this.txtSourceType.TabIndex = 5;
			this.txtSourceType.Text = "";
			// 
			// txtSourceName
			// 
			this.txtSourceName.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtSourceName.Location = new System.Drawing.Point(192, 32);
			this.txtSourceName.Name = "txtSourceName";
			this.txtSourceName.ReadOnly = true;
			this.txtSourceName.Size = new System.Drawing.Size(152, 14);
			this.txtSourceName.TabIndex = 6;
			this.txtSourceName.Text = "";
			// 
			// btBack
			// 
			this.btBack.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.btBack.BackColor = System.Drawing.SystemColors.Control;
			this.btBack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btBack.Image = ((System.Drawing.Image)(resources.GetObject("btBack.Image")));
			this.btBack.Location = new System.Drawing.Point(352, 8);
			this.btBack.Name = "btBack";
			this.btBack.Size = new System.Drawing.Size(24, 23);
			this.btBack.TabIndex = 7;
			this.btBack.Click += new System.EventHandler(this.btBack_Click);
			// 
			// btNext
			// 
			this.btNext.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.btNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btNext.Image = ((System.Drawing.Image)(resources.GetObject("btNext.Image")));
			this.btNext.Location = new System.Drawing.Point(352, 40);
			this.btNext.Name = "btNext";
			this.btNext.Size = new System.Drawing.Size(24, 23);
			this.btNext.TabIndex = 8;
			this.btNext.Click += new System.EventHandler(this.btNext_Click);
			// 
			// txtKategorie
			// 
			this.txtKategorie.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtKategorie.Location = new System.Drawing.Point(208, 80);
			this.txtKategorie.Name = "txtKategorie";
			this.txtKategorie.ReadOnly = true;
			this.txtKategorie.Size = new System.Drawing.Size(136, 14);
			this.txtKategorie.TabIndex = 12;
			this.txtKategorie.Text = "";
			// 
			// lbKategorie
			// 
			this.lbKategorie.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbKategorie.Location = new System.Drawing.Point(152, 80);
			this.lbKategorie.Name = "lbKategorie";
			this.lbKategorie.Size = new System.Drawing.Size(56, 14);
			this.lbKategorie.TabIndex = 11;
			this.lbKategorie.Text = "Kategorie:";
			this.lbKategorie.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtEventTyp
			// 
			this.txtEventTyp.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtEventTyp.Location = new System.Drawing.Point(56, 80);
			this.txtEventTyp.Name = "txtEventTyp";
			this.txtEventTyp.ReadOnly = true;
			this.txtEventTyp.Size = new System.Drawing.Size(88, 14);
			this.txtEventTyp.TabIndex = 10;
			this.txtEventTyp.Text = "";
			// 
			// lbEventTyp
			// 
			this.lbEventTyp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbEventTyp.Location = new System.Drawing.Point(8, 80);
			this.lbEventTyp.Name = "lbEventTyp";
			this.lbEventTyp.Size = new System.Drawing.Size(40, 14);
			this.lbEventTyp.TabIndex = 9;
			this.lbEventTyp.Text = "Typ:";
			this.lbEventTyp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label6
			// 
			this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label6.Location = new System.Drawing.Point(8, 101);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(64, 14);
			this.label6.TabIndex = 13;
			this.label6.Text = "Beschreibung:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btOK
			// 
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOK.Location = new System.Drawing.Point(304, 272);
			this.btOK.Name = "btOK";
			this.btOK.TabIndex = 14;
			this.btOK.Text = "Schließen";
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// txtText
			// 
			this.txtText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtText.Location = new System.Drawing.Point(8, 120);
			this.txtText.Multiline = true;
			this.txtText.Name = "txtText";
			this.txtText.ReadOnly = true;
			this.txtText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtText.Size = new System.Drawing.Size(368, 144);
			this.txtText.TabIndex = 15;
			this.txtText.Text = "";
			// 
			// txtUserWorkstation
			// 
			this.txtUserWorkstation.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtUserWorkstation.Location = new System.Drawing.Point(112, 56);
			this.txtUserWorkstation.Name = "txtUserWorkstation";
			this.txtUserWorkstation.ReadOnly = true;
			this.txtUserWorkstation.Size = new System.Drawing.Size(232, 14);
			this.txtUserWorkstation.TabIndex = 17;
			this.txtUserWorkstation.Text = "";
			// 
			// lbUserWorkstation
			// 
			this.lbUserWorkstation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbUserWorkstation.Location = new System.Drawing.Point(8, 56);
			this.lbUserWorkstation.Name = "lbUserWorkstation";
			this.lbUserWorkstation.Size = new System.Drawing.Size(96, 14);
			this.lbUserWorkstation.TabIndex = 16;
			this.lbUserWorkstation.Text = "User/Workstation:";
			this.lbUserWorkstation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btZwischenablage
			// 
			this.btZwischenablage.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.btZwischenablage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btZwischenablage.Image = ((System.Drawing.Image)(resources.GetObject("btZwischenablage.Image")));
			this.btZwischenablage.Location = new System.Drawing.Point(352, 96);
			this.btZwischenablage.Name = "btZwischenablage";
			this.btZwischenablage.Size = new System.Drawing.Size(24, 23);
			this.btZwischenablage.TabIndex = 18;
			this.btZwischenablage.Click += new System.EventHandler(this.btZwischenablage_Click);
			// 
			// FormShowEventLogEntries
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(384, 302);
			this.Controls.Add(this.btZwischenablage);
			this.Controls.Add(this.txtUserWorkstation);
			this.Controls.Add(this.lbUserWorkstation);
			this.Controls.Add(this.txtText);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.txtKategorie);
			this.Controls.Add(this.lbKategorie);
			this.Controls.Add(this.txtEventTyp);
			this.Controls.Add(this.lbEventTyp);
			this.Controls.Add(this.btNext);
			this.Controls.Add(this.btBack);
			this.Controls.Add(this.txtSourceName);
			this.Controls.Add(this.txtSourceType);
			this.Controls.Add(this.lbQuelle);
			this.Controls.Add(this.txtZeit);
			this.Controls.Add(this.lbZeit);
			this.Controls.Add(this.txtDatum);
			this.Controls.Add(this.lbDatum);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(392, 336);
			this.Name = "FormShowEventLogEntries";
			this.Text = "Ereignisprotokoll";
			this.Closed += new System.EventHandler(this.FormShowEventLogEntries_Closed);
			this.ResumeLayout(false);

		}


		public ConsoleNodeCollection Nodes
		{
			get { return _nodes; }
			set { _nodes = value; }
		}

		public ConsoleNodeBase CurrentNode
		{
			get { return _currentNode; } 
			set { _currentNode = value; } 
		}

		/// <summary>
		/// A current node not found in the collection leaves the target at 0, so the first node is
		/// shown. With 5 nodes and the current one at index 4, +1 gives 5, which is clamped to 4,
		/// so the dialog stays on the last entry. -1 from index 0 is likewise clamped to 0.
		/// </summary>
		private void ShowDelta(int yDelta)
		{
			if (_nodes != null && _nodes.Count > 0)
			{
				int aTargetIndex = 0;
				int aSearchIndex = 0;
				foreach (ConsoleNodeBase aSingleNode in _nodes)
				{
					if (aSingleNode == _currentNode)
					{
						aTargetIndex = aSearchIndex + yDelta;
						if (aTargetIndex < 0)
							aTargetIndex = 0;
						if (aTargetIndex >= _nodes.Count)
							aTargetIndex = _nodes.Count -1;
						break;
					}
					aSearchIndex++;
				}

				_currentNode = _nodes[aTargetIndex];

				// Keeps the list view's selection in step with the entry shown here.
				_nodes.SelectInListView(_currentNode);
			}
			// Runs even for a null or empty collection, so the fields still match the current
			// node.
			ReShowCurrent();
		}


		private void ReShowCurrent()
		{
			// With no current node, the fields are filled from this default entry. They are
			// cleared only when the node's Tag is not a CAEventLogEntry.
			CAEventLogEntry aSelectedEntry = new CAEventLogEntry();
			if (_currentNode != null)
			{
				aSelectedEntry = _currentNode.Tag as CAEventLogEntry;
			}

			if (aSelectedEntry != null)
			{
				txtDatum.Text	= aSelectedEntry.DateTime.ToShortDateString();
				txtZeit.Text	= aSelectedEntry.DateTime.ToLongTimeString();

				txtSourceType.Text = aSelectedEntry.Source.Type.ToString();
				txtSourceName.Text = aSelectedEntry.Source.Name;

				txtEventTyp.Text = aSelectedEntry.Type.ToString();

				txtKategorie.Text = aSelectedEntry.Category;

				txtText.Text = aSelectedEntry.Text;

				// Produces "name@workstation  [userID@workstationID]".
				txtUserWorkstation.Text = string.Format("{0}@{1}  [{2}@{3}]",
					aSelectedEntry.UserName, aSelectedEntry.WorkstationName,
					aSelectedEntry.UserID, aSelectedEntry.WorkstationID);
			}
			else
			{
				txtDatum.Text	= "";
				txtZeit.Text	= "";

				txtSourceType.Text	= "";
				txtSourceName.Text	= "";

				txtEventTyp.Text	= "";

				txtKategorie.Text	= "";

				txtText.Text		= "";

				txtUserWorkstation.Text	= "";
			}
		}

		private void btBack_Click(object sender, System.EventArgs e)
		{
			ShowDelta(-1);
		}

		private void btNext_Click(object sender, System.EventArgs e)
		{
			ShowDelta(1);
		}

		private void btOK_Click(object sender, System.EventArgs e)
		{
			this.Close();		
		}

		/// <summary>
		/// Lets the next ShowSingleInstance call build a new form instead of reusing the closed
		/// one.
		/// </summary>
		private void FormShowEventLogEntries_Closed(object sender, System.EventArgs e)
		{
			_singleInstance = null;
		}

		private void btZwischenablage_Click(object sender, System.EventArgs e)
		{
			StringWriter aWriter = new StringWriter();
			CAEventLogEntry aEntry = new CAEventLogEntry();
			// Returns without touching the clipboard when the node's Tag is not an event log
			// entry.
			if (_currentNode != null)
				aEntry = _currentNode.Tag as CAEventLogEntry;
			if (aEntry == null)
				return;
			WriteEventLogEntry(aWriter, aEntry);
			aWriter.Flush();
			Clipboard.SetDataObject(aWriter.ToString());
		}

		/// <summary>
		/// Writes one labelled, tab-separated line per field. The date uses the fixed pattern
		/// dd.MM.yyyy HH:mm:ss, and the description starts on its own line after its label.
		/// </summary>
		internal static void WriteEventLogEntry(TextWriter yWriter, CAEventLogEntry yEntry)
		{
			yWriter.WriteLine("CALNETEC Protokolleintrag");
			yWriter.WriteLine("Datum/Zeit:\t{0:dd.MM.yyyy HH:mm:ss}", yEntry.DateTime);
			yWriter.WriteLine("Ereignistyp:\t{0}", yEntry.Type.ToString());
			yWriter.WriteLine("Quelle:\t{0}, {1}", yEntry.Source.Type, yEntry.Source.Name);
			yWriter.WriteLine("Kategorie:\t{0}", yEntry.Category);
			yWriter.WriteLine("Session-ID:\t{0}", yEntry.SessionID);
			yWriter.WriteLine("User:\t{0} [{1}]", yEntry.UserName, yEntry.UserID);
			yWriter.WriteLine("Workstation:\t{0} [{1}]", yEntry.WorkstationName, yEntry.WorkstationID);
			yWriter.WriteLine("Beschreibung:\r\n{0}", yEntry.Text);
		}
	}
}
