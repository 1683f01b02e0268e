/*
 * A top-most popup form that hosts one color selection panel and forwards picks to an
 * IE2KColorSelectionControl. The constructor that takes a parent preloads the panel: a
 * PELMETRAColorSelectionLabel parent puts it in single-color mode with its color, and a
 * PELMETRAColorPairSelectionDropDown parent puts it in pair mode with its pair. Fore-color picks
 * go to the parent's fore or back color, depending on the chosen part. Back-color picks reach the
 * parent only when the part is Both. With AutoCloseOnSelect set, the form closes after any pick
 * that reached the parent.
 */
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Forms;

namespace CALNETEC.Windows.Forms.Colors;
public class PELMETRAColorSelectionPopupForm : PELMETRAPopupFormBase
{
    private IE2KColorSelectionControl _parent;

    private PELMETRAColorSelectionPart _part;

    private System.ComponentModel.IContainer components;

    private PELMETRAColorSelectionPanelControl ctlSelectionPanel;
    private bool _autoCloseOnSelect = true;

    public bool AutoCloseOnSelect
    {
        get { return _autoCloseOnSelect; }
        set
        {
            _autoCloseOnSelect = value;
        }
    }

    /// <summary>
    /// Chains to the parameterless constructor first, so the panel exists and its events are hooked
    /// before it is preloaded.
    /// </summary>
    public PELMETRAColorSelectionPopupForm(IE2KColorSelectionControl yParent, PELMETRAColorSelectionPart ySelectPart, bool yAutoCloseOnSelect = true)
        : this()
    {
        _parent = yParent;
        _part = ySelectPart;
        _autoCloseOnSelect = yAutoCloseOnSelect;
        if (_parent is PELMETRAColorSelectionLabel colorLabel)
        {
            ctlSelectionPanel.SetColor(colorLabel.SelectedKnownColor);
        }
        else if (_parent is PELMETRAColorPairSelectionDropDown colorPairSelectionDropDown)
        {
            ctlSelectionPanel.SetColorPair(colorPairSelectionDropDown.SelectedColorPair);
        }

    }
    public PELMETRAColorSelectionPopupForm()
    {
        InitializeComponent();
        // Handlers are hooked only when CALNETECRunMode.Active is true; otherwise picks are not
        // forwarded.
        if (CALNETECRunMode.Active)
        {
            ctlSelectionPanel.ForeColorSelected += new PELMETRAColorSelectedEventHandler(ctlSelectionPanel_ForeColorSelected);
            ctlSelectionPanel.BackColorSelected += new PELMETRAColorSelectedEventHandler(ctlSelectionPanel_BackColorSelected);
        }
    }

    /// <summary>
    /// Example: with part Both and a pair drop-down parent, a right click on a swatch sets the
    /// parent's back color. With a single-color label parent, the panel never raises this event.
    /// </summary>
    private void ctlSelectionPanel_BackColorSelected(object sender, PELMETRAColorSelectedEventArgs e)
    {
        if (_parent != null && _part == PELMETRAColorSelectionPart.Both)
        {
            _parent.SetBackColor(e.Color);
            if (_autoCloseOnSelect)
            {
                Close();
            }
        }
    }

    /// <summary>
    /// A left click sets the parent's back color when the part is BackColor, and its fore color for
    /// any other part. With no parent, nothing happens and the form stays open.
    /// </summary>
    private void ctlSelectionPanel_ForeColorSelected(object sender, PELMETRAColorSelectedEventArgs e)
    {
        if (_parent != null)
        {
            if (_part == PELMETRAColorSelectionPart.BackColor)
            {
                _parent.SetBackColor(e.Color);
            }
            else
            {
                _parent.SetForeColor(e.Color);
            }
            if (_autoCloseOnSelect)
            {
                Close();
            }
        }
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
        this.ctlSelectionPanel = new CALNETEC.Windows.Forms.Colors.PELMETRAColorSelectionPanelControl();
        this.SuspendLayout();
        // 
        // ctlSelectionPanel
        // 
        this.ctlSelectionPanel.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
        this.ctlSelectionPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.ctlSelectionPanel.Location = new System.Drawing.Point(1, 1);
        this.ctlSelectionPanel.Name = "ctlSelectionPanel";
        this.ctlSelectionPanel.Padding = new System.Windows.Forms.Padding(1);
        this.ctlSelectionPanel.SelectionFlags = CALNETEC.Windows.Forms.Colors.PELMETRAColorSelectionFlags.All;
        this.ctlSelectionPanel.Size = new System.Drawing.Size(526, 537);
        this.ctlSelectionPanel.TabIndex = 1;
        // 
        // PELMETRAColorSelectionPopupForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
        this.ClientSize = new System.Drawing.Size(528, 539);
        this.Controls.Add(this.ctlSelectionPanel);
        this.Name = "PELMETRAColorSelectionPopupForm";
        this.Text = "Farbe auswählen...";
        this.TopMost = true;
        this.ResumeLayout(false);

    }
}
