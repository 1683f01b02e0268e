/*
 * Event arguments carrying one flag image value, fixed at construction and read through Flag.
 */
using System;

namespace CALNETEC.Windows.Forms.Flags
{
    [Serializable]
    public class PELMETRAFlagImageEventArgs : EventArgs
    {
        PELMETRAFlagImage _flag;

        public PELMETRAFlagImageEventArgs(PELMETRAFlagImage yFlag)
        {
            _flag = yFlag;
        }

        public PELMETRAFlagImage Flag
        {
            get { return _flag; }
        }
    }
}
