/*
 * Serializable pairing of a licence assignment and its holder, both fixed at construction, with an
 * optional expiry.
 */
using System;

using CALNETEC.Environment.Data.Admin.Licensing;

namespace CALNETEC.AdminClient.Remoting
{
	/// <summary>
	/// Summary description for LizenzFileContent.
	/// </summary>
	[Serializable]
	public class LizenzFileContent
	{
		public LizenzFileContent( LizenzAssignment yAssignment, LizenzHolder yHolder )
		{
			_assignment = yAssignment;
			_holder = yHolder;
		}
		private LizenzAssignment _assignment;
		public LizenzAssignment Assignment
		{
			get { return _assignment; }
		}

		private LizenzHolder _holder;
		public LizenzHolder Holder
		{
			get { return _holder; }
		}


		/// <summary>
		/// Defaults to DateTime.MaxValue, so content whose expiry is never set compares later than
		/// any real date.
		/// </summary>
		private System.DateTime _validUntil = DateTime.MaxValue;
		public DateTime ValidUntil
		{
			get { return _validUntil; }
			set { _validUntil = value; }
		}
	}
}
