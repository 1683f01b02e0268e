/*
 * Event data carrying one MDI child form. `E2KMDIChildForm` returns the same form cast with `as`,
 * so it is null when the form is another `Form` type.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
	[Serializable]
	public class E2KMDIChildFormEventArgs : EventArgs
	{
		#region Private Fields

		private Form mMDIChildForm;
		#endregion Private Fields

		#region Public Constructors

		public E2KMDIChildFormEventArgs(Form yMDIChildForm)
		{
			mMDIChildForm = yMDIChildForm;
		}
		#endregion Public Constructors

		#region Public Properties

		public Form ChildForm
		{
			get
			{
				return mMDIChildForm;
			}
		}

		public E2KMDIChildForm E2KMDIChildForm
		{
			get
			{
				return mMDIChildForm as E2KMDIChildForm;
			}
		}
		#endregion Public Properties
	}
}
