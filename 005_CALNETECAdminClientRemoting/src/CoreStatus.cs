using System;

namespace CALNETEC.AdminClient.Remoting
{
	/// <summary>
	/// Summary description for CoreStatus.
	/// </summary>
	[Serializable]
	public class CoreStatus
	{
		/// <summary>
		/// The only state; it holds the zero value of CoreStatusType until set.
		/// </summary>
		private CoreStatusType _type;
		public CoreStatusType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public CoreStatus()
		{
		}
	}
}
