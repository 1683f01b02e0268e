using System;
using System.Collections;

namespace CALNETEC.Windows.Forms.Grid
{
	/// <summary>
	/// A named style that cells refer to by GridStyleInfo.BaseStyle.
	/// </summary>
	[Serializable]
	public class GridBaseStyle
	{
		private string _name = "";
		private GridStyleInfo _styleInfo = new GridStyleInfo();

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public GridStyleInfo StyleInfo
		{
			get { return _styleInfo; }
		}
	}

	/// <summary>
	/// The base styles of a grid, found by name.
	/// </summary>
	[Serializable]
	public class GridBaseStylesMap : CollectionBase
	{
		public GridBaseStyle this[string yName]
		{
			get
			{
				foreach (GridBaseStyle style in List)
				{
					if (style.Name == yName)
					{
						return style;
					}
				}
				return null;
			}
		}

		public void AddRange(GridBaseStyle[] yStyles)
		{
			foreach (GridBaseStyle style in yStyles)
			{
				List.Add(style);
			}
		}
	}

	/// <summary>
	/// Widths of the grid columns by grid column index (0 is the row header column); a column not
	/// set keeps its width.
	/// </summary>
	[Serializable]
	public class GridModelRowColSizeIndexer
	{
		private Hashtable _sizes = new Hashtable();

		public int this[int yIndex]
		{
			get { return _sizes.ContainsKey(yIndex) ? (int)_sizes[yIndex] : -1; }
			set { _sizes[yIndex] = value; }
		}

		internal bool Contains(int yIndex)
		{
			return _sizes.ContainsKey(yIndex);
		}
	}
}
