using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
    public delegate void PELMETRADragDropResultEventHandler(object sender, PELMETRADragDropResultEventArgs e);

    /// <summary>
    /// The effect a finished drag and drop operation ended with (None when nothing was dropped).
    /// </summary>
    public class PELMETRADragDropResultEventArgs : EventArgs
    {
        private DragDropEffects _resultEffect;

        public PELMETRADragDropResultEventArgs(DragDropEffects yResultEffect) => this._resultEffect = yResultEffect;

        public DragDropEffects ResultEffect => this._resultEffect;
    }
}
