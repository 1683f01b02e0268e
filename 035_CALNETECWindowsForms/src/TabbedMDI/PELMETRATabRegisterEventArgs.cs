using System;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
	/// <summary>
	/// Event data of a tab register event: the name of the tab, and the name of the register the
	/// tab belongs to (for a dropped tab: the register it was dragged from).
	/// </summary>
	public class PELMETRATabRegisterEventArgs : EventArgs
	{
		private string _registerName;
		private string _tabName;

		public PELMETRATabRegisterEventArgs(string yRegisterName, string yTabName)
		{
			_registerName = yRegisterName;
			_tabName = yTabName;
		}

		public string RegisterName
		{
			get { return _registerName; }
		}

		public string TabName
		{
			get { return _tabName; }
		}
	}
}
