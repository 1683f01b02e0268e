/*
 * Holds two string lists, exposed as Columns and Rows, that start empty and can be edited in
 * place. When asked for its size, the tile reports exactly the content panel size it is given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Drawing;

namespace CALNETEC.Windows.Forms.TileViews
{
    [Serializable()]
    public class PELMETRATileListGridViewItem : PELMETRATileListViewItemBase
    {
        private List<string> _columns = new List<string>();
        private List<string> _rows = new List<string>();

        public PELMETRATileListGridViewItem()
        {
        }
        public List<string> Columns { get { return _columns; } }
        public List<string> Rows { get { return _rows; } }

        protected override Size OnGetSize(Size yContentPanelSize, Graphics yGraphics = null)
        {
            // The requested size is passed back unchanged, so a 300x120 panel yields a 300x120
            // tile, whatever Columns and Rows contain.
            return yContentPanelSize;
        }

        protected override void OnDrawContents(PELMETRADrawingArea yArea)
        {
        }
    }
}
