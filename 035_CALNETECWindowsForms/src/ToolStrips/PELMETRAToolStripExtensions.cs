/*
 * Extension helpers that create named separators and move tool strip items out of, or into, the
 * ToolStrip they belong to.
 */
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ToolStrips
{
    public static class PELMETRAToolStripExtensions
    {
        public static ToolStripSeparator CreateSeparator(string yName)
        {
            return new ToolStripSeparator() { Name = yName };
        }

        public static ToolStripSeparator CreateSeparator(this ToolStripItem yItem)
        {
            // For example, an item named "btnSave" gives a separator named "btnSave.Separator".
            return CreateSeparator(yItem.Name + ".Separator");
        }

        public static void RemoveFromParent(this ToolStripItem yItem, bool yDispose = true)
        {
            var _parent = yItem.GetCurrentParent();
            if (_parent != null)
                _parent.Items.Remove(yItem);
            // Disposal happens whether or not a parent was found, so an item outside any ToolStrip
            // is still disposed by default.
            if (yDispose)
                yItem.Dispose();
        }

        /// <summary>
        /// Does nothing when yBeforeItem has no owning ToolStrip; the insert goes into the
        /// ToolStrip that owns yBeforeItem.
        /// </summary>
        public static void InsertToParentBefore(this ToolStripItem yItem, ToolStripItem yBeforeItem)
        {
            var _parent = yBeforeItem.Owner;
            if (_parent != null)
            {
                var _index = _parent.Items.IndexOf(yBeforeItem);
                // yItem takes yBeforeItem's index and pushes it one place right: at index 3, yItem
                // goes to 3 and yBeforeItem moves to 4.
                if (_index >= 0)
                    _parent.Items.Insert(_index, yItem);
            }
        }
    }
}
