/*
 * Builds an HTML table whose rows are kept, through a row collection, in the tag's own object
 * list, and renders them with optional per-row hooks. When EventsLinked is set, rendering pushes a
 * progress level, fires BeforeRowRender, writes each row into a buffer, lets AfterRowRender
 * handlers see that HTML, and reports progress. Otherwise rows write straight to the output.
 * Column aliases are stored upper-cased in three hashtables, which feed the alias indexer and the
 * header text added to the first row.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace CALNETEC.HTML
{
	[Serializable]
	public class HTMLTable : HTMLTag
	{
		public HTMLTable() : base("table")
		{
			// The collection wraps base.Objects, so rows added through Rows land in the same list
			// that WriteInnerText walks.
			_rows = new HTMLRowCollection(this, base.Objects);
			this.Style["border-collapse"] = "collapse";
			this.Style["empty-cells"] = "show";
			this.Border = 1;
			this.Cellpadding = 2;
			this.Cellspacing = 0;
			this.BorderColor = Color.Black;
			this.BGColor = Color.Transparent;
			this.Width = "95%";
		}

		/// <summary>
		/// Handlers are stored in the shared Events list under a per-instance key object rather
		/// than in a delegate field.
		/// </summary>
		public event HTMLBeforeRowRenderDelegate BeforeRowRender
		{ 
			add  { Events.AddHandler(_eventKeyBeforeRowRender, value); } 
			remove  { Events.RemoveHandler(_eventKeyBeforeRowRender, value); } 
		}

		protected bool IsHookedBeforeRowRender()
		{
			return (Events[this._eventKeyBeforeRowRender] != null);
		}

		protected virtual void OnBeforeRowRender(object ySender, HTMLBeforeRowRenderEventArgs yArgs) 
		{ 
			HTMLBeforeRowRenderDelegate handler1 = Events[_eventKeyBeforeRowRender] as HTMLBeforeRowRenderDelegate; 
			if (handler1 != null) 
			{
				handler1(ySender, yArgs); 
			}
		} 

		public event HTMLAfterRowRenderDelegate AfterRowRender
		{ 
			add  { Events.AddHandler(_eventKeyAfterRowRender, value); } 
			remove  { Events.RemoveHandler(_eventKeyAfterRowRender, value); } 
		}

		protected bool IsHookedAfterRowRender()
		{
			return (Events[this._eventKeyAfterRowRender] != null);
		}

		protected virtual void OnAfterRowRender(object ySender, HTMLAfterRowRenderEventArgs yArgs) 
		{ 
			HTMLAfterRowRenderDelegate handler1 = Events[_eventKeyAfterRowRender] as HTMLAfterRowRenderDelegate; 
			if (handler1 != null) 
			{
				handler1(ySender, yArgs); 
			}
		} 



		private object _eventKeyAfterRowRender = new object();
		private object _eventKeyBeforeRowRender = new object();

		public int Border
		{
			// Convert.ToInt32 turns a missing (null) attribute into 0 and throws FormatException
			// on non-numeric text.
			get { return Convert.ToInt32(this.Attributes[ "border" ]); }
			set { this.Attributes[ "border" ] = value.ToString(); }
		}


		public int Cellpadding
		{
			get { return Convert.ToInt32(this.Attributes[ "cellpadding" ]); }
			set { this.Attributes[ "cellpadding" ] = value.ToString(); }
		}


		public int Cellspacing
		{
			get { return Convert.ToInt32(this.Attributes[ "cellspacing" ]); }
			set { this.Attributes[ "cellspacing" ] = value.ToString(); }
		}


		Color _borderColor = Color.Black;
		public Color BorderColor
		{
			get { return _borderColor; }
			set { _borderColor = value;
				  // Only red, green and blue are written, so alpha is dropped: Color.Black gives
				  // "#000000" and Color.Transparent gives "#FFFFFF".
				  string col = String.Format("#{0:X2}{1:X2}{2:X2}", _borderColor.R, _borderColor.G, _borderColor.B); 

				  this.Attributes[ "bordercolor" ] = col; }
		}

		public string Width
		{
			get { return this.Attributes[ "width" ]; }
			set { this.Attributes[ "width" ] = value; }
		}

		protected override void WriteInnerText(TextWriter yWriter)
		{
			if (EventsLinked)
			{
				Progress.PushProgressAndSetMinMaxPercent(true);
				// The step count is Rows.Count, while the loop walks Objects; non-row objects
				// render without advancing progress.
				Progress.MaxCount = Rows.Count;
				Progress.Count    = 0;
				OnHandleProgress(Progress);
			}

			for (int i=0; i < Objects.Count; i++)
			{
				HTMLObject obj = Objects[i];
				HTMLRow row = obj as HTMLRow;
				if (row != null)
				{
					if (EventsLinked)
					{
						// A level is pushed for each row only, matching the pop after the row.
						Progress.PushProgressAndSetMinMaxPercent(true);
						// The index passed is the position in Objects, so it counts any non-row
						// objects that come before this row.
						OnBeforeRowRender(this, new HTMLBeforeRowRenderEventArgs(row, i));
						StringWriter sw = new StringWriter();
						row.WriteHTMLContent(sw);
						// The row is rendered into a buffer first so handlers can inspect its
						// HTML; whatever RenderedHTML holds after they run is what gets written.
						HTMLAfterRowRenderEventArgs afterArgs = new HTMLAfterRowRenderEventArgs(row, i, sw.ToString());
						OnAfterRowRender(this, afterArgs);
						yWriter.Write(afterArgs.RenderedHTML);
						Progress.PopProgressAndIncrement();
						OnHandleProgress(Progress);
					}
					else
					{
						row.WriteHTMLContent(yWriter);
					}
				}
				else
				{
					obj.WriteHTMLContent(yWriter);
				}
			}

			if (EventsLinked)
			{
				// Pops the level pushed before the loop, keeping the progress stack balanced.
				Progress.PopProgress();
			}
		}

		Hashtable _htColumnNames = new Hashtable();
		Hashtable _htColumnLongNames = new Hashtable();
		Hashtable _htColumnIndizes = new Hashtable();

		public HTMLCell this[int yRow, int yColumn]
		{
			get
			{
				return _rows[yRow].Cells[yColumn];
			}
		}


		public HTMLCell this[int yRow, string yColumnAlias]
		{
			get
			{
				int column = 0;
				// Keys are upper-cased, so the lookup ignores case, and an unknown alias silently
				// falls back to column 0.
				object objTemp = _htColumnNames[yColumnAlias.ToUpper()];
				if (objTemp != null)
				{
					column = (int)objTemp;
				}
				return this[yRow, column];
			}
		}


		public void SetColumnName(int yColumnIndex, string yColumnName)
		{
			SetColumnName(yColumnIndex, yColumnName, yColumnName);
		}
		
		public void SetColumnName(int yColumnIndex, string yColumnAlias, string yColumnName)
		{
			// Re-registering an index under a new alias overwrites only the index-to-alias entry;
			// the old alias still resolves to that index.
			_htColumnNames[yColumnAlias.ToUpper()] = yColumnIndex;
			_htColumnLongNames[yColumnAlias.ToUpper()] = yColumnName;
			_htColumnIndizes[yColumnIndex] = yColumnAlias.ToUpper();
		}


		/// <summary>
		/// Needs at least one row. AddRun appends to each cell. With three cells and index 1
		/// registered under the long name "Identifier", the cells get "Spalte0", "Identifier" and
		/// "Spalte2".
		/// </summary>
		public void AddColumnNamesToFirstRow(bool yBold)
		{
			HTMLRow rowFirst = Rows[0];

			rowFirst.Font.Bold = yBold;

			int lastColumnIndex = rowFirst.Cells.Count - 1;
            // A registered index beyond the existing cells widens the loop so that column still
            // gets a header.
            foreach (int columnIndex in _htColumnIndizes.Keys)
            {
                if (columnIndex > lastColumnIndex)
                {
                    lastColumnIndex = columnIndex;
                }
            }

			for(int i=0; i <= lastColumnIndex; i++)
			{
				string colName = "Spalte" + i;
				string alias = _htColumnIndizes[i] as string;
				if (alias != null)
				{
					colName = _htColumnLongNames[alias] as string;
				}
				rowFirst.Cells[i].AddRun(colName);
			}
		}


		HTMLRowCollection _rows;

		internal override int Level
		{
			get
			{
				return base.Level;
			}
			set
			{
				base.Level = value;
				// Every row is kept exactly one level deeper than the table whenever the table's
				// level changes.
				foreach (HTMLRow row in _rows)
				{
					row.Level = this.Level + 1;
				}
			}
		}
		
		protected override void OnDocumentChanged(object sender, HTMLObjectEventArgs e)
		{
			base.OnDocumentChanged(sender, e);
			// The null check covers calls made before the constructor has assigned _rows.
			if (_rows != null)
			{
				_rows.HandleParentDocumentChanged();
			}
		}


		public HTMLRowCollection Rows
		{
			get { return _rows; }
		}


		public HTMLRow AddRow()
		{
			HTMLRow row = new HTMLRow();
			this.Rows.Add(row);
			return row;
		}

		public override bool IsStyleBreaker
		{
			get { return true; }
		}


		/// <summary>
		/// Each text becomes one cell in a new row appended at the end of the table.
		/// </summary>
		public HTMLRow AddRowWithCellsWithText(params string[] yTexte)
		{
			HTMLRow row = this.AddRow();
			row.AddCellsWithText(yTexte);
			return row;
		}

	}
}
