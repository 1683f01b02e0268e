/*
 * A ToolStripSeparator whose only addition is a constructor that sets its Name.
 */
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ToolStrips
{
    public class PELMETRAToolStripSeparator : ToolStripSeparator
    {
        public PELMETRAToolStripSeparator(string yName)
        {
            this.Name = yName;
        }
    }
}
