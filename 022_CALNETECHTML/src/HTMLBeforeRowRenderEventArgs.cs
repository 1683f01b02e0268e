using System;

namespace CALNETEC.HTML
{
	/// <summary>
	/// Event Arguments for deligate of event 'BeforeRowRenderEvent'.
	/// This event occures before rendering of a row.
	/// </summary>
	[Serializable()]
	public delegate string HTMLBeforeRowRenderDelegate(object sender, HTMLBeforeRowRenderEventArgs e);

	/// <summary>
	/// The row about to be written and its index among the table's objects.
	/// </summary>
	[Serializable()]
	public class HTMLBeforeRowRenderEventArgs : EventArgs
	{
		private HTMLRow _row;
		private int _index;

		public HTMLBeforeRowRenderEventArgs(HTMLRow yRow, int yIndex)
		{
			_row = yRow;
			_index = yIndex;
		}

		public HTMLRow Row
		{
			get { return _row; }
		}

		public int Index
		{
			get { return _index; }
		}
	}
}
