/*
 * Adds the row that was replaced to the event data, so a handler gets the index, the new row and
 * the old row in one object.
 */
namespace CALNETEC.Security.Shared.Data
{
	using System;
	
	/// <summary>
	/// Summary description for SecurityControlRowReplaceEventArgs.
	/// </summary>
	[Serializable]
	public class SecurityControlRowReplacedEventArgs : SecurityControlRowEventArgs
	{
		SecurityControlRowData _replacedRow;

		public SecurityControlRowReplacedEventArgs(int yIndex,SecurityControlRowData yRow, SecurityControlRowData yReplacedRow):base(yIndex, yRow)
		{
			_replacedRow=yReplacedRow;
		}

		public SecurityControlRowData ReplacedRow
		{
			get
			{
				return _replacedRow;
			}
		}
	}
}
