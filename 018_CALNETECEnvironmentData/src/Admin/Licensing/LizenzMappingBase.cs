using System;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
#region Class LizenzMappingBase
	/// <summary>
	/// Base for classes that hold the licence assignments of a single holder.
	/// </summary>
	[Serializable] public abstract class LizenzMappingBase
	{
		// Member

		/// <summary>
		/// Die Lizenzen
		/// </summary>
		protected LizenzAssignmentCollection _lizenzAssignments = new LizenzAssignmentCollection();




		/// <summary>
		/// Lädt die Lizenzzuordnungen zum Holder
		/// </summary>
		/// <param name="yLizenzManager"></param>
		/// <param name="yHolderID"></param>
		public void FillFromLizenzManager(ILizenzManager yLizenzManager, Guid yHolderID)
		{
			// The manager may return null when the holder has no assignments. In that case nothing
			// is added and the collection stays as it was.
			LizenzAssignment[] liz = yLizenzManager.GetLizenzAssignments(yHolderID);
			if(liz!=null)
			{
				// Appends without clearing or removing duplicates. Calling this twice for the same
				// holder lists each assignment twice.
				_lizenzAssignments.AddRange(liz);
			}
		}
	}
#endregion
}
