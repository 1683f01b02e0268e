using System;

namespace CALNETEC.HTML
{

	/// <summary>
	/// Event Arguments for deligate of event 'AfterRowRenderEvent'.
	/// This event occures after rendering of a row.
	/// </summary>
	[Serializable()]
	public delegate string HTMLAfterRowRenderDelegate(object sender, HTMLAfterRowRenderEventArgs e);

	/// <summary>
	/// The row just written, its index among the table's objects and its HTML; whatever
	/// RenderedHTML holds after the handlers ran is written to the output.
	/// </summary>
	[Serializable()]
	public class HTMLAfterRowRenderEventArgs : EventArgs
	{
		private HTMLRow _row;
		private int _index;
		private string _renderedHTML;

		public HTMLAfterRowRenderEventArgs(HTMLRow yRow, int yIndex, string yRenderedHTML)
		{
			_row = yRow;
			_index = yIndex;
			_renderedHTML = yRenderedHTML;
		}

		public HTMLRow Row
		{
			get { return _row; }
		}

		public int Index
		{
			get { return _index; }
		}

		public string RenderedHTML
		{
			get { return _renderedHTML; }
			set { _renderedHTML = value; }
		}
	}
}
