using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ToolStrips
{
    /// <summary>
    /// Tool strip panel that places strips by row or beside a strip already on the panel.
    /// </summary>
    public class PELMETRAToolStripPanel : ToolStripPanel
    {
        /// <summary>
        /// Puts the strip at the end of the given row; a row that does not exist yet is created.
        /// </summary>
        public void PELMETRAAddToHostPanelAppend(ToolStrip yToolStrip, int yRow)
        {
            if (yRow < this.Rows.Length && this.Rows[yRow].Controls.Length > 0)
            {
                Control[] rowControls = this.Rows[yRow].Controls;
                Control last = rowControls[rowControls.Length - 1];
                this.Join(yToolStrip, last.Right, last.Top);
            }
            else
            {
                this.Join(yToolStrip, yRow);
            }
        }

        /// <summary>
        /// Puts the strip right after yAfter in yAfter's row; without yAfter on this panel the
        /// strip goes to the end of the first row.
        /// </summary>
        public void PELMETRAAddToHostPanelAfter(ToolStrip yToolStrip, ToolStrip yAfter)
        {
            if (yAfter != null && yAfter.Parent == this)
            {
                this.Join(yToolStrip, yAfter.Right, yAfter.Top);
            }
            else
            {
                PELMETRAAddToHostPanelAppend(yToolStrip, 0);
            }
        }
    }
}
