/*
 * Orders licence assignments by the order number that LizenzItems gives their ItemID, as the
 * comparer for sorting an ArrayList of assignments. A null or a non-assignment sorts before any
 * assignment: comparing null with an assignment gives -1, and two non-assignments compare equal.
 */
using System.Collections;
using CALNETEC.Environment.Data.Admin.Licensing;

namespace CALNETEC.Environment.Admin.Licensing
{
	class LizenzAssignmentComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			LizenzAssignment lizenzAssignment = x as LizenzAssignment;
			LizenzAssignment lizenzAssignment2 = y as LizenzAssignment;
			if (lizenzAssignment != null && lizenzAssignment2 != null)
			{
				int num = LizenzItems.GetLizenzItemOrderNr(lizenzAssignment.ItemID);
				int lizenzItemOrderNr = LizenzItems.GetLizenzItemOrderNr(lizenzAssignment2.ItemID);
				if (num < lizenzItemOrderNr)
				{
					return -1;
				}
				if (lizenzItemOrderNr < num)
				{
					return 1;
				}
				return 0;
			}
			if (lizenzAssignment != null)
			{
				return 1;
			}
			if (lizenzAssignment2 != null)
			{
				return -1;
			}
			return 0;
		}
	}
}
