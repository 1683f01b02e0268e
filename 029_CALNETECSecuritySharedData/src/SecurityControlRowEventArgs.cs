/*
 * Carries a table row and its position, the Index given to the constructor, as the data of an
 * event about a single security control row.
 */
namespace CALNETEC.Security.Shared.Data
{
	using System;
	
	/// <summary>
	/// Arguments for the RowEnteredEvent
	/// </summary>
	[Serializable]
	public class SecurityControlRowEventArgs : EventArgs 
	{
		private SecurityControlRowData _row;
		private int _index=-1;
		public SecurityControlRowEventArgs (int yIndex, SecurityControlRowData yRow) 
		{
			_row=yRow;
			_index=yIndex;
		}
		
		public SecurityControlRowData Row 
		{
			get
			{
				return _row;
			}
		}
		
		public int Index 
		{
			get
			{
				return _index;
			}
		}
	}
	
}
