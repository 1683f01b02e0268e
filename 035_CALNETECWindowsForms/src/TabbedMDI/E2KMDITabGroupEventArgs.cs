/*
 * Event data carrying a tab group panel. With the parameterless constructor, `TabGroup` stays null
 * until it is assigned.
 */
using System;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
	[Serializable]
	public class E2KMDITabGroupEventArgs : EventArgs
	{
		#region Private Fields

		private PELMETRATabbedMDIGroupPanel mTabGroup;
		#endregion Private Fields

		#region Public Constructors

		public E2KMDITabGroupEventArgs(PELMETRATabbedMDIGroupPanel yTabGroup)
		{
			this.mTabGroup = yTabGroup;
		}

		public E2KMDITabGroupEventArgs()
		{
		}
		#endregion Public Constructors

		#region Public Properties

		public PELMETRATabbedMDIGroupPanel TabGroup
		{
			get
			{
				return this.mTabGroup;
			}
			set
			{
				this.mTabGroup = value;
			}
		}
		#endregion Public Properties
	}
}
