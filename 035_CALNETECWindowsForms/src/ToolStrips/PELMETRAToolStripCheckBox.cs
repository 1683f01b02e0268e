/*
 * Wraps a Windows Forms CheckBox as a tool strip item. The base constructor hosts a new check box,
 * and the properties read and write that box directly. Its CheckedChanged is raised again with
 * this item as the sender.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ToolStrips
{
    /// <summary>
    /// A check box on a tool strip (hosts a CheckBox).
    /// </summary>
    public class PELMETRAToolStripCheckBox : ToolStripControlHost
    {
        public PELMETRAToolStripCheckBox()
            : base(new CheckBox())
        {
            // Transparent, so the tool strip's background shows behind the box.
            CheckBoxControl.BackColor = System.Drawing.Color.Transparent;
            // Both constructors subscribe here, because the second one chains through this().
            CheckBoxControl.CheckedChanged += new EventHandler(CheckBoxControl_CheckedChanged);
        }

        public PELMETRAToolStripCheckBox(string yName, string yText, bool yCheckOnClick, ToolStripItemDisplayStyle yDisplayStyle, string yToolTipText)
            : this()
        {
            Name = yName;
            Text = yText;
            CheckOnClick = yCheckOnClick;
            DisplayStyle = yDisplayStyle;
            ToolTipText = yToolTipText;
        }

        [Browsable(false)]
        public CheckBox CheckBoxControl
        {
            // The cast holds because the base constructor is always given a CheckBox.
            get { return (CheckBox)Control; }
        }

        /// <summary>
        /// Whether a click toggles the check (the hosted box's AutoCheck).
        /// </summary>
        [DefaultValue(true)]
        public bool CheckOnClick
        {
            get { return CheckBoxControl.AutoCheck; }
            // With AutoCheck off, a click leaves Checked unchanged; only code can set it.
            set { CheckBoxControl.AutoCheck = value; }
        }

        [DefaultValue(false)]
        public bool Checked
        {
            get { return CheckBoxControl.Checked; }
            set { CheckBoxControl.Checked = value; }
        }

        [DefaultValue(CheckState.Unchecked)]
        public CheckState CheckState
        {
            get { return CheckBoxControl.CheckState; }
            set { CheckBoxControl.CheckState = value; }
        }

        public event EventHandler CheckedChanged;

        private void CheckBoxControl_CheckedChanged(object sender, EventArgs e)
        {
            // Handlers receive this item rather than the hosted CheckBox as the sender.
            CheckedChanged?.Invoke(this, e);
        }
    }
}
