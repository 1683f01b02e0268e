/*
 * Context menu for tile views that is created with one Copy item, bound to Ctrl+C and shown with
 * the copy image, with its separator option set to Yes; NAME_COPY holds the name given to that
 * item.
 */
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TileViews
{
    /// <summary>
    /// TileView的上下文菜单
    /// </summary>
    public class PELMETRATileViewContextMenu :PELMETRAContextMenuStrip
    {
        public const string NAME_COPY = "COPY";
        public PELMETRATileViewContextMenu(System.ComponentModel.IContainer container) : base(container)
        {
            PELMETRAAddItem(NAME_COPY, "Copy", Shortcut.CtrlC, PELMETRAImageNames.EDIT.Copy, PELMETRASeparator.Yes);
        }
    }
}
