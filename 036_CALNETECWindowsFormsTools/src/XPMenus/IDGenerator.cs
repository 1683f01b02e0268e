using System;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Makes the IDs of items unique: the next ID counts up the number an ID ends with, or
	/// appends 1 ("Save" gives "Save1", "Save1" gives "Save2", "Item09" gives "Item10").
	/// </summary>
	public class IDGenerator
	{
		private IDGenerator()
		{
		}

		public static string GetNextID(string id)
		{
			if(id == null)
				id = string.Empty;
			int digitsStart = id.Length;
			while(digitsStart > 0 && char.IsDigit(id[digitsStart - 1]))
				digitsStart--;
			if(digitsStart == id.Length)
				return id + "1";
			string digits = id.Substring(digitsStart);
			string next = (decimal.Parse(digits, System.Globalization.CultureInfo.InvariantCulture) + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
			// Leading zeros are kept as long as the number fits in the same width.
			if(next.Length < digits.Length)
				next = next.PadLeft(digits.Length, '0');
			return id.Substring(0, digitsStart) + next;
		}
	}
}
