/*
 * Event arguments carrying two flags, IsOriginator and WasDrop; they are set only by the
 * two-argument constructor, and the parameterless one leaves both false.
 */
using System;

namespace CALNETEC.Windows.Forms.DragDrop
{
    [Serializable]
    public class PELMETRADragDropHighLightDataEventArgs : EventArgs
    {
        bool _isOriginator;
        bool _wasDrop;

        public PELMETRADragDropHighLightDataEventArgs(bool yIsOriginator, bool yWasDrop)
        {
            _isOriginator = yIsOriginator;
            _wasDrop = yWasDrop;
        }

        public PELMETRADragDropHighLightDataEventArgs()
        {
        }

        public bool IsOriginator
        {
            get { return _isOriginator; }
        }

        public bool WasDrop
        {
            get { return _wasDrop; }
        }
    }
}
