using System;
using System.Collections;

namespace CALNETEC.HTML
{
	/// <summary>
	/// Represents a HTML &lt;tr&gt; tag.
	/// </summary>
	[Serializable]
	public class HTMLRow : HTMLNewLineTag
	{
		private HTMLCellCollection _cells;

		public HTMLRow() : base("tr")
		{
			_cells = new HTMLCellCollection(this, base.Objects);
		}

		public HTMLCellCollection Cells
		{
			get { return _cells; }
		}

		public HTMLCell AddCell()
		{
			HTMLCell lCell = new HTMLCell();
			_cells.Add(lCell);
			return lCell;
		}

		public HTMLCell AddCell(string yText)
		{
			HTMLCell lCell = new HTMLCell(yText);
			_cells.Add(lCell);
			return lCell;
		}

		/// <summary>
		/// Adds one cell for each text, in order.
		/// </summary>
		public void AddCellsWithText(params string[] yTexte)
		{
			foreach (string lText in yTexte)
			{
				AddCell(lText);
			}
		}

		protected override void OnDocumentChanged(object sender, HTMLObjectEventArgs e)
		{
			base.OnDocumentChanged(sender, e);
			// _cells is still null while the base constructors run.
			if (_cells != null)
			{
				_cells.HandleParentDocumentChanged();
			}
		}
	}

	/// <summary>
	/// A collection of HTML table rows.
	/// </summary>
	[Serializable]
	public class HTMLRowCollection : CollectionBase
	{
		#region Variables
		private HTMLTable _parent;
		private HTMLObjectCollection _baseObjects;
		#endregion

		#region Constructors
		public HTMLRowCollection(HTMLTable yParent, HTMLObjectCollection yBaseObjects)
		{
			_parent = yParent;
			_baseObjects = yBaseObjects;
		}
		#endregion

		#region Adding objects
		public void Add(HTMLRow yRow)
		{
			// Each row is held both here and in the table's general object list, which is what
			// gets written.
			List.Add(yRow);
			_baseObjects.Add(yRow);
			yRow.Level = _parent.Level + 1;
			yRow.Document = _parent.Document;
			yRow.ParentObject = _parent;
		}
		#endregion

		#region Array access method
		/// <summary>
		/// Reading an index past the end pads the table with empty rows, as the cell collection
		/// does with cells, so this[yRow] never throws for a non-negative index.
		/// </summary>
		public HTMLRow this[int yRow]
		{
			get
			{
				int lMissingRowCount = yRow + 1 - this.List.Count;
				for (int i = 0; i < lMissingRowCount; i++)
					this.Add(new HTMLRow());
				return this.List[yRow] as HTMLRow;
			}
		}
		#endregion

		internal void HandleParentDocumentChanged()
		{
			foreach (HTMLRow lRow in this)
			{
				lRow.Document = _parent.Document;
			}
		}
	}
}
