/*
 * Puts a multi-line text box under a horizontal ruler and beside a line-number strip. At run time,
 * EndInit moves the box assigned to ManagedTextBox into this panel, docks it to fill, and adds a
 * horizontal ruler linked to it. The two Show flags only change the panel's Padding and the
 * ruler's visibility. The line numbers are painted by the panel itself in OnPaint, and the box's
 * events trigger a repaint. Dispose unhooks those events.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Panels;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TextBoxes
{
  /// <summary>
  /// Hosts the managed text box filling the panel, with a horizontal ruler above it and line
  /// numbers to its left, each shown on request. The box is taken over in EndInit at run time.
  /// </summary>
  public class PELMETRAMultiLineTextRulerPanel : PELMETRAPanel, ISupportInitialize
  {
    /// <summary>
    /// Used both for the ruler's height and for the top padding, so the ruler fits the gap above
    /// the docked box exactly.
    /// </summary>
    private const int HORIZONTAL_RULER_HEIGHT = 20;
    /// <summary>
    /// Left padding for the line numbers; the background is painted 2 pixels narrower and the
    /// numbers 4 pixels narrower, which leaves a gap before the box.
    /// </summary>
    private const int VERTICAL_RULER_WIDTH = 36;

    private PELMETRAMultiLineTextBox _managedTextBox;
    private PELMETRAHorizontalRulerPanel _horizontalRuler;
    private bool _showHorizontalRuler;
    private bool _showVerticalRuler;

    public PELMETRAMultiLineTextRulerPanel()
    {
      // OnPaint draws the line numbers itself; ResizeRedraw repaints them when the panel and its
      // docked box change size.
      SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public PELMETRAMultiLineTextBox ManagedTextBox
    {
      get { return _managedTextBox; }
      // Setting this after EndInit only stores the reference; the box is not added, docked or
      // hooked.
      set { _managedTextBox = value; }
    }

    [DefaultValue(false)]
    public bool ShowHorizontalRuler
    {
      get { return _showHorizontalRuler; }
      set
      {
        _showHorizontalRuler = value;
        // Before EndInit the ruler does not exist yet, so this only sets the padding.
        XShowRulers();
      }
    }

    [DefaultValue(false)]
    public bool ShowVerticalRuler
    {
      get { return _showVerticalRuler; }
      set
      {
        _showVerticalRuler = value;
        XShowRulers();
      }
    }

    void ISupportInitialize.BeginInit()
    {
    }

    void ISupportInitialize.EndInit()
    {
      // Only at run time and with a box assigned; in the designer the box stays where it was
      // placed.
      if (CALNETECRunMode.Active && _managedTextBox != null)
      {
        this.Controls.Add(_managedTextBox);
        _managedTextBox.Dock = DockStyle.Fill;
        // Each of these events can change which lines are visible or where they sit, so each one
        // may lead to a repaint of the numbers.
        _managedTextBox.TextChanged += _managedTextBox_Changed;
        _managedTextBox.SizeChanged += _managedTextBox_Changed;
        _managedTextBox.FontChanged += _managedTextBox_Changed;
        _managedTextBox.KeyUp += _managedTextBox_Changed;
        _managedTextBox.MouseUp += _managedTextBox_Changed;
        _managedTextBox.MouseWheel += _managedTextBox_Changed;

        _horizontalRuler = new PELMETRAHorizontalRulerPanel();
        _horizontalRuler.Height = HORIZONTAL_RULER_HEIGHT;
        this.Controls.Add(_horizontalRuler);
        // Applies the current Show flags to the new ruler, which was created visible.
        XShowRulers();
        _horizontalRuler.PELMETRALinkManagedPELMETRATextBox(_managedTextBox);
      }
    }

    /// <summary>
    /// The rulers live in the panel's padding, so the docked box always fills the rest.
    /// </summary>
    private void XShowRulers()
    {
      this.Padding = new Padding(_showVerticalRuler ? VERTICAL_RULER_WIDTH : 0, _showHorizontalRuler ? HORIZONTAL_RULER_HEIGHT : 0, 0, 0);
      if (_horizontalRuler != null)
      {
        _horizontalRuler.Visible = _showHorizontalRuler;
      }
      this.Invalidate();
    }

    private void _managedTextBox_Changed(object sender, EventArgs e)
    {
      // Only the line-number strip depends on the box's scroll position, so without it there is
      // nothing to repaint.
      if (_showVerticalRuler)
      {
        this.Invalidate();
      }
    }

    /// <summary>
    /// Line numbers (1-based) of the lines visible in the box, each beside its line.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // Parent == this confirms that EndInit took the box over, so its Top and Height are in this
      // panel's coordinates.
      if (_showVerticalRuler && _managedTextBox != null && _managedTextBox.Parent == this)
      {
        Rectangle rulerRect = new Rectangle(0, _managedTextBox.Top, VERTICAL_RULER_WIDTH - 2, _managedTextBox.Height);
        e.Graphics.FillRectangle(Brushes.WhiteSmoke, rulerRect);

        int lineCount = _managedTextBox.GetLineFromCharIndex(_managedTextBox.TextLength) + 1;
        // The first visible line is the one holding the character at the box's top-left corner.
        int line = _managedTextBox.GetLineFromCharIndex(_managedTextBox.GetCharIndexFromPosition(new Point(1, 1)));
        for (; line < lineCount; line++)
        {
          int charIndex = _managedTextBox.GetFirstCharIndexFromLine(line);
          if (charIndex < 0)
            break;
          int y = _managedTextBox.Top + _managedTextBox.GetPositionFromCharIndex(charIndex).Y;
          // Stops at the first line that starts below the box.
          if (y > _managedTextBox.Bottom)
            break;
          Rectangle numberRect = new Rectangle(0, y, VERTICAL_RULER_WIDTH - 4, _managedTextBox.Font.Height);
          TextRenderer.DrawText(e.Graphics, (line + 1).ToString(), _managedTextBox.Font, numberRect, Color.Gray, TextFormatFlags.Right | TextFormatFlags.Top);
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (_managedTextBox != null)
      {
        _managedTextBox.TextChanged -= _managedTextBox_Changed;
        _managedTextBox.SizeChanged -= _managedTextBox_Changed;
        _managedTextBox.FontChanged -= _managedTextBox_Changed;
        _managedTextBox.KeyUp -= _managedTextBox_Changed;
        _managedTextBox.MouseUp -= _managedTextBox_Changed;
        _managedTextBox.MouseWheel -= _managedTextBox_Changed;
      }
      // Unhooks the handlers before the base disposal, so the box no longer calls into this panel.
      base.Dispose(disposing);
    }
  }
}
