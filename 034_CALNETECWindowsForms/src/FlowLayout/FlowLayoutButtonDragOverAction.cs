/*
 * Lists what a flow layout button may do while something is dragged over it; None is zero.
 */
using System;

namespace CALNETEC.Windows.Forms.FlowLayout
{
    [Serializable]
    public enum FlowLayoutButtonDragOverAction
    {
        None = 0,
        HighlightItemOnly = 1,
        PerformSelectItem = 2,
        PerformButtonClick = 3
    }
}
