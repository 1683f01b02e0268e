namespace CALNETEC.HTML.Data
{
	/// <summary>
	/// Called for each list view item (or column) to convert it into HTML table data.
	/// </summary>
	public delegate void ListViewItemToConverterDelegate(object ySender, ListViewItemToHTMLConverterArgs yArgs);
}
