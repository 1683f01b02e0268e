using System;

using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Viewers {
/// <summary>
/// Panel zur Anzeige der Zeilennummern zum PELMETRATextViewer
/// </summary>
public class PELMETRATextViewerLineNumberPanel : Panel
{
	private IContainer components = null;
	private Timer timerLineNumbers;
	private TextBoxBase _textBox;

	[Browsable(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Category("PELMETRATextViewerLineNumberPanel")]
	[DefaultValue(100)]
	public int TimerIntervall
	{
		get { return timerLineNumbers.Interval; }
		set { timerLineNumbers.Interval = value; }
	}
	private PELMETRATextVScrollInformation _vscroll = new PELMETRATextVScrollInformation();
	
	public PELMETRATextViewerLineNumberPanel()
	{
		// Auslagern aller Initialisierungen mit der InitializeComponent-Methode.
		this.InitializeComponent();
		timerLineNumbers.Interval = 100;
	}

	#region Component Designer generierter Code

	/// <summary>
	/// Designer-Unterstützung - Ändern Sie diese Methode nicht.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.timerLineNumbers = new System.Windows.Forms.Timer(this.components);
		this.SuspendLayout();
		// 
		// timerLineNumbers
		// 
		this.timerLineNumbers.Tick += new System.EventHandler(this.timerLineNumbers_Tick);
		this.ResumeLayout(false);

	}

	#endregion

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		// The text box reference is dropped even when finalizing, so a late tick or call draws
		// nothing.
		_textBox = null;
		base.Dispose(disposing);
	}

	private void timerLineNumbers_Tick(object sender, EventArgs e)
	{
		// One-shot: the timer is stopped before drawing so it only fires again after the next
		// start call.
		timerLineNumbers.Stop();
		ShowLineNumbersIntern();
	}

	public void PELMETRAShowLineNumbersNow(TextBoxBase yTextBox)
	{
		_textBox = yTextBox;
		ShowLineNumbersIntern();
	}

	/// <summary>
	/// Restarting the timer debounces repeated calls, so a burst of scroll or text events draws
	/// once after the interval.
	/// </summary>
	public void PELMETRAStartShowLineNumbers(TextBoxBase yTextBox)
	{
		_textBox = yTextBox;
		timerLineNumbers.Stop();
		timerLineNumbers.Start();
	}

	private void ShowLineNumbersIntern()
	{
		if (_textBox != null)
		{
			_vscroll.ReadFromTextBox(_textBox);
			using (Graphics gr = this.CreateGraphics())
			{
				// IndexFirstLine is the zero-based index of the first line that starts below the
				// top edge; with offset 0 (top line flush) the first row drawn is the line before
				// it. The drawn label is one-based, so each row is numbered from its index plus one.
				int index = _vscroll.IndexFirstLine;
				if (_vscroll.OffsetFirstLine == 0) index--;
				int lines = _vscroll.Lines;
				int lineHeight = _vscroll.LineHeight;
				int y0Line = _vscroll.OffsetFirstLine;

				int y = 0;
				gr.Clear(this.BackColor);
				// At most 201 rows are drawn per pass, whatever the panel height.
				for (int row = 0; row <= 200; row++)
				{
					// Each label is vertically centred on the middle of its row, one pixel below
					// the first line's offset; with offset 3 and line height 16, row 2 centres at
					// y = 1 + 3 + 8 + 32 = 44.
					y = 1 + y0Line + lineHeight / 2 + row * lineHeight;
					// Labels stop at the last line count or where the horizontal scroll bar would
					// cover them.
					if ((index >= lines) || (y >= this.Height - SystemInformation.HorizontalScrollBarHeight)) break;
					TextRenderer.DrawText(gr, (index + 1).ToString(), this.Font, new Point(0, y), SystemColors.ControlDark, TextFormatFlags.VerticalCenter);
					index++;
				}
			}
		}
    }
}


}
