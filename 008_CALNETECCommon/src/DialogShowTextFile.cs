using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace CALNETEC.Common
{
	/// <summary>
	/// Zeigt einen Text (etwa den Inhalt einer Datei) an; mit ReadOnly = false kann er bearbeitet und mit OK
	/// übernommen werden. Print druckt den Text.
	/// </summary>
	public class DialogShowTextFile : Form
	{
		private TextBox _textBox;
		private Button _btnOK;
		private Button _btnCancel;
		private string _fileName = string.Empty;
		private string[] _printLines;
		private int _printLine;

		public DialogShowTextFile()
		{
			_textBox = new TextBox();
			_textBox.Multiline = true;
			_textBox.ScrollBars = ScrollBars.Both;
			_textBox.ReadOnly = true;
			_textBox.Dock = DockStyle.Fill;
			_btnOK = new Button();
			_btnOK.Text = "OK";
			_btnOK.DialogResult = DialogResult.OK;
			_btnOK.Dock = DockStyle.Right;
			_btnCancel = new Button();
			_btnCancel.Text = "Abbrechen";
			_btnCancel.DialogResult = DialogResult.Cancel;
			_btnCancel.Dock = DockStyle.Right;
			_btnCancel.Visible = false;
			Panel buttons = new Panel();
			buttons.Height = 30;
			buttons.Dock = DockStyle.Bottom;
			buttons.Padding = new Padding(3);
			buttons.Controls.Add(_btnOK);
			buttons.Controls.Add(_btnCancel);
			Controls.Add(_textBox);
			Controls.Add(buttons);
			AcceptButton = _btnOK;
			CancelButton = _btnCancel;
			Size = new Size(700, 500);
			StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>
		/// Der angezeigte Text.
		/// </summary>
		public string ContentText
		{
			get { return _textBox.Text; }
			set { _textBox.Text = value; _textBox.Select(0, 0); }
		}

		/// <summary>
		/// Ob der Text nur angezeigt wird; sonst kann er bearbeitet und mit OK übernommen oder abgebrochen werden.
		/// </summary>
		public bool ReadOnly
		{
			get { return _textBox.ReadOnly; }
			set { _textBox.ReadOnly = value; _btnCancel.Visible = !value; }
		}

		public bool TextWordWrap
		{
			get { return _textBox.WordWrap; }
			set { _textBox.WordWrap = value; }
		}

		public Font TextFont
		{
			get { return _textBox.Font; }
			set { _textBox.Font = value; }
		}

		/// <summary>
		/// Der Name des gezeigten Dokuments; er wird auch Titel und Druckname.
		/// </summary>
		public string FileName
		{
			get { return _fileName; }
			set { _fileName = value; Text = value; }
		}

		/// <summary>
		/// Lädt den Text der Datei yFileName.
		/// </summary>
		public void LoadText(string yFileName)
		{
			ContentText = File.ReadAllText(yFileName);
		}

		/// <summary>
		/// Druckt den Text auf dem Standarddrucker.
		/// </summary>
		public void Print()
		{
			using (PrintDocument document = new PrintDocument())
			{
				document.DocumentName = _fileName != string.Empty ? _fileName : Text;
				_printLines = StringHelpers.SplitToLines(ContentText);
				_printLine = 0;
				document.PrintPage += Document_PrintPage;
				document.Print();
			}
		}

		private void Document_PrintPage(object sender, PrintPageEventArgs e)
		{
			float y = e.MarginBounds.Top;
			float lineHeight = TextFont.GetHeight(e.Graphics);
			while (_printLine < _printLines.Length && y + lineHeight <= e.MarginBounds.Bottom)
			{
				e.Graphics.DrawString(_printLines[_printLine++], TextFont, Brushes.Black, e.MarginBounds.Left, y);
				y += lineHeight;
			}
			e.HasMorePages = _printLine < _printLines.Length;
		}
	}
}
