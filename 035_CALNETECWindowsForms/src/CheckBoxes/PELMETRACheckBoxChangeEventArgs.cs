using System;
#if DOTNETCORE
using System.Reflection.Emit;
#endif
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.CheckBoxes
{
	/// <summary>
	/// Param class for events
	/// </summary>
	public class PELMETRACheckBoxChangeEventArgs : EventArgs
	{
		private bool _threeState;
		public bool ThreeState
		{
			get { return _threeState; }
		}

		private CheckState _checkState = CheckState.Indeterminate;

		public PELMETRACheckBoxChangeEventArgs(bool yChecked)
		{
			this.Checked = yChecked;
		}

		public PELMETRACheckBoxChangeEventArgs(CheckState yCheckState)
		{
			this.CheckState = yCheckState;
		}

        public bool Checked
        {
            get { return _checkState == CheckState.Checked; }
            set
            {
                _checkState = value ? CheckState.Checked : CheckState.Unchecked;
                _threeState = false;
            }
        }


        public CheckState CheckState
        {
            get { return _checkState; }
            set
            {
                _checkState = value;
                _threeState = true;
            }
        }

    }
}
