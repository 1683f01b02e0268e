using System;
#if DOTNETCORE
using System.Reflection.Emit;
#endif
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.CheckBoxes
{
	/// <summary>
	/// Class that parameterizes <see cref="PELMETRACheckBox"/> events.
	/// </summary>
	[Serializable]
	public class PELMETRACheckedEventArgs : CancelEventArgs
	{
		private bool _interactiveChange;
		public PELMETRACheckedEventArgs(bool yInteractiveChange)
		{
			_interactiveChange = yInteractiveChange;
		}
		public bool InteractiveChange { get { return _interactiveChange; } }
	}
}
