/*
 * Grid cell model for date text cells. CreateRenderer builds and keeps the renderer, and DateValue
 * reads from it or writes short-date text into the renderer's current cell, so CreateRenderer must
 * run first.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using CALNETEC.Windows.Forms.Grid;

namespace CALNETEC.Windows.Forms
{
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public class GridDateTextBox : GridTextBoxCellModel
    {
        private GridDateTextBoxCellRenderer _renderer;

        public GridDateTextBox(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public GridDateTextBox(GridModel grid) : base(grid)
        {
            AllowFloating = false;
        }

        public DateTime DateValue
        {
            get { return _renderer.DateValue; }
            set
            {
                // DateTime.MinValue clears the cell to empty text. Any other value is written as
                // its date part only, dropping the time.
                if (value != DateTime.MinValue)
                    ApplyText(Grid.Model[_renderer.RowIndex, _renderer.ColIndex], value.Date.ToShortDateString());
                else
                    ApplyText(Grid.Model[_renderer.RowIndex, _renderer.ColIndex], string.Empty);
            }
        }


        /// <summary>
        /// Replaces the stored renderer on each call, so DateValue follows the newest one.
        /// </summary>
        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            _renderer = new GridDateTextBoxCellRenderer(control, this);
            return _renderer;
        }
    }
}
