/*
 * Stores a table as an ArrayList of Zeile rows plus a parallel list of column names, with each
 * cell addressed by row and column index or by name. Rows and the name list have to stay the same
 * width: AddSpalte pads every existing row, and AddZeile() and AddZeile(string) pad the new row to
 * the current column count. Name lookups compare with == and return null or false when nothing
 * matches. The table can also be converted to and from a DataTable.
 */
using System;
using System.Collections;
using System.Data;

namespace CALNETEC.Common
{

	#region Liste

	/// <summary>
	/// Klasse für Arrays mit Spalten- und Zeilennamen.
	/// </summary>
	[Serializable]
	public class Liste : ArrayList
	{
		#region Variablen

		/// <summary>
		/// Column headers, indexed like the cells of each Zeile; AnzahlSpalten reports their count.
		/// </summary>
		System.Collections.ArrayList spaltennamen = new System.Collections.ArrayList();

		#endregion

		#region Properties

		public string Name 
		{
			get
			{
				return name; 
			}
			set 
			{
				name = value;
			}
		}

		private string name;

		public int AnzahlSpalten
		{
			get
			{
				return spaltennamen.Count;
			}
		}

		public int AnzahlZeilen
		{
			get
			{
				return this.Count;
			}
		}

		#endregion

		#region Constructors

		public Liste()
		{

		}

		public Liste(string ListenName)
		{
			this.name = ListenName;
		}

		/// <summary>
		/// This constructor adds null column names, so name-based lookups only match after
		/// SetSpaltenName().
		/// </summary>
		public Liste(int AnzahlZeilen, int AnzahlSpalten)
		{
			for (int i = 0; i < AnzahlZeilen; ++i)
			{
				Add(new Zeile(AnzahlSpalten));
			}
			spaltennamen.AddRange(new string[AnzahlSpalten]);
		}

		public Liste(string ListenName,
					 int AnzahlZeilen, 
					 int AnzahlSpalten)
		{
			this.name = ListenName;
			for (int i = 0; i < AnzahlZeilen; ++i)
			{
				Add(new Zeile(AnzahlSpalten));
			}
			spaltennamen.AddRange(new string[AnzahlSpalten]);
		}

		/// <summary>
		/// Columns are added first, so the AddSpalte calls find no rows to pad. Each DataRow's
		/// ItemArray then becomes a new Zeile, which makes every row as wide as the table's column
		/// count. Column names are taken from Caption.
		/// </summary>
		public Liste(DataTable DT)
		{
			this.name = DT.TableName;
			for (int i = 0; i < DT.Columns.Count; ++i)
			{
				this.AddSpalte(DT.Columns[i].Caption);
			}
			for (int j = 0; j < DT.Rows.Count; ++j)
			{
				this.AddZeile(DT.Rows[j].ItemArray);
			}
		}

		#endregion

		#region SetSpaltenNamen

		public void SetSpaltenName(int SpaltenNummer, string SpaltenName)
		{
			spaltennamen[SpaltenNummer] = SpaltenName;
		}

		#endregion

		#region GetSpaltenNamen

		public string GetSpaltenName(int SpaltenNummer)
		{
			return (string)spaltennamen[SpaltenNummer];
		}

		#endregion

		#region GetFeldInhalt

		public object GetFeldInhalt(int ZeilenNr, int SpaltenNr)
		{
			return ((Zeile)this[ZeilenNr])[SpaltenNr];
		}

		/// <summary>
		/// Scans every column name without stopping, so with duplicate names the last match is
		/// returned. An unknown name gives null, while an out-of-range row index throws.
		/// </summary>
		public object GetFeldInhalt(int ZeilenNr, string SpaltenName)
		{
			object obInhalt = null;
			for (int i = 0; i < spaltennamen.Count; ++i)
			{
				if ((string)spaltennamen[i] == SpaltenName)
				{
					obInhalt = ((Zeile)this[ZeilenNr])[i];
				}
			}
			return obInhalt;
		}

		public object GetFeldInhalt(string ZeilenName, int SpaltenNr)
		{
			object obInhalt = null;
			for (int i = 0; i < this.Count; ++i)
			{
				if (((Zeile)this[i]).Name == ZeilenName)
				{
					obInhalt = ((Zeile)this[i])[SpaltenNr];
				}
			}
			return obInhalt;
		}

		/// <summary>
		/// Checks each row named ZeilenName and, within it, each matching column. As in the other
		/// name lookups the last match wins, and null means no row and column pair matched.
		/// </summary>
		public object GetFeldInhalt(string ZeilenName, string SpaltenName)
		{
			object obInhalt = null;

			for (int i = 0; i < this.Count; ++i)
			{
				if (((Zeile)this[i]).Name == ZeilenName)
				{
					for (int j = 0; j < spaltennamen.Count; ++j)
					{
						if ((string)spaltennamen[j] == SpaltenName)
						{
							obInhalt = ((Zeile)this[i])[j];
						}
					}
				}
			}
			return obInhalt;
		}

		#endregion

		#region SetFeldInhalt

		/// <summary>
		/// An out-of-range index that raises ArgumentOutOfRangeException becomes false rather than
		/// an exception.
		/// </summary>
		public bool SetFeldInhalt(int ZeilenNr, int SpaltenNr, object Inhalt)
		{
			try
			{
				((Zeile)this[ZeilenNr])[SpaltenNr] = Inhalt;
				return true;
			}
			catch (System.ArgumentOutOfRangeException)
			{
				return false;
			}
		}

		/// <summary>
		/// Unlike the name-based getter, this stops at the first column with a matching name. It
		/// returns false when there is no such column or the row index is out of range.
		/// </summary>
		public bool SetFeldInhalt(int ZeilenNr, string SpaltenName, object Inhalt)
		{
			try
			{
				for (int i = 0; i < spaltennamen.Count; ++i)
				{	
					if ((string)spaltennamen[i] == SpaltenName)
					{
						((Zeile)this[ZeilenNr])[i] = Inhalt;
						return true;
					}
				}
				return false;
			}
			catch (System.ArgumentOutOfRangeException)
			{
				return false;
			}
		}

		public bool SetFeldInhalt(string ZeilenName, int SpaltenNr, object Inhalt)
		{
			try
			{
				for (int i = 0; i < this.Count; ++i)
				{
					if (((Zeile)this[i]).Name == ZeilenName)
					{
						((Zeile)this[i])[SpaltenNr] = Inhalt;
						return true;
					}
				}
				return false;
			}
			catch (System.ArgumentOutOfRangeException)
			{
				return false;
			}
		}

		/// <summary>
		/// Has no exception handler: it returns false when no row and column pair matches, and
		/// writes only the first matching cell.
		/// </summary>
		public bool SetFeldInhalt(string ZeilenName, string SpaltenName, object Inhalt)
		{
			for (int i = 0; i < this.Count; ++i)
			{
				if (((Zeile)this[i]).Name == ZeilenName)
				{
					for (int j = 0; j < spaltennamen.Count; ++j)
					{
						if ((string)spaltennamen[j] == SpaltenName)
						{
							((Zeile)this[i])[j] = Inhalt;
							return true;
						}
					}
				}
			}
			return false;
		}
		#endregion

		#region GetZeilenName

		public string GetZeilenName(int ZeilenNr)
		{
			// An empty list returns null instead of throwing; with rows present, an out-of-range
			// index still throws.
			if (this.Count == 0)
			{
				return null;
			}
			else
			{
				return ((Zeile)this[ZeilenNr]).Name;
			}
		}

		#endregion

		#region SetZeilenName

		public bool SetZeilenName(int ZeilenNr, string ZeilenName)
		{
			// Returns false only for an empty list; a bad index on a non-empty list still throws.
			if (this.Count == 0)
			{
				return false;
			}
			else
			{
				((Zeile)this[ZeilenNr]).Name = ZeilenName;
				return true;
			}
		}

		#endregion

		#region GetZeile

		public Zeile GetZeile(int ZeilenNr)
		{
			return (Zeile)this[ZeilenNr];
		}

		/// <summary>
		/// Returns the last row with a matching name, or null if none matches.
		/// </summary>
		public Zeile GetZeile(string ZeilenName)
		{
			Zeile RueckGabe = null;

			for (int i = 0; i < this.Count; ++i)
			{
				if (((Zeile)this[i]).Name == ZeilenName)
				{
					RueckGabe = (Zeile)this[i];
				}
			}
			return RueckGabe;
		}

		#endregion

		#region SetZeile

		public void SetZeile(int ZeilenNr, Zeile NeueZeile)
		{
			this[ZeilenNr] = NeueZeile;
		}

		/// <summary>
		/// Replaces every row whose name matches, not just the first.
		/// </summary>
		public void SetZeile(string ZeilenName, Zeile NeueZeile)
		{
			for (int i = 0; i < this.Count; ++i)
			{
				if (((Zeile)this[i]).Name == ZeilenName)
				{
					this[i] = NeueZeile;
				}
			}
		}

		#endregion

		#region AddSpalte

		public int AddSpalte()
		{
			int Position;

			// ArrayList.Add returns the new index, for example 2 when two columns already exist,
			// and that index is the return value.
			Position = spaltennamen.Add(null);
			// Each existing row gets a null cell so that column index Position is valid in every
			// row.
			for (int i = 0; i < this.Count; ++i)
			{
				((Zeile)this[i]).Add(null);
			}
			return Position;
			
		}

		public int AddSpalte(string SpaltenName)
		{
			int Position;

			Position = spaltennamen.Add(SpaltenName);
			for (int i = 0; i < this.Count; ++i)
			{
				((Zeile)this[i]).Add(null);
			}
			return Position;
		}

		#endregion

		#region AddZeile

		public int AddZeile() 
		{
			int Position;

			// Add returns the index of the new empty Zeile, which is then filled with one null per
			// column; with three columns the row holds three nulls.
			Position = Add(new Zeile());
			((Zeile)this[Position]).AddRange(new object[spaltennamen.Count]);
			return Position;
		}

		public int AddZeile(string ZeilenName)
		{
			int Position;

			Position = Add(new Zeile(ZeilenName));
			((Zeile)this[Position]).AddRange(new object[spaltennamen.Count]);
			return Position;
		}

		public int AddZeile(Zeile NeueZeile)
		{
			return Add(NeueZeile);
		}

		/// <summary>
		/// The row takes the array as given, and its length is not checked against AnzahlSpalten.
		/// </summary>
		public int AddZeile(object[] Felder)
		{
			return Add(new Zeile(Felder));
		}

		public int AddZeile(string ZeilenName, object[] Felder)
		{
			return Add(new Zeile(ZeilenName, Felder));
		}

		#endregion
		#region ToDataTable
		/// <summary>
		/// Columns are built from the header list first, then each Zeile is copied as an object
		/// array into a new DataRow in row order.
		/// </summary>
		public DataTable ToDataTable()
		{
			DataTable DT = new DataTable(this.name);
			for (int i = 0; i < this.AnzahlSpalten; ++i)
			{
				DT.Columns.Add(this.GetSpaltenName(i));
			}
			for (int i = 0; i < this.AnzahlZeilen; ++i)
			{
				DT.Rows.Add(this.GetZeile(i).ToArray());
			}
			return DT;
		}
		#endregion
	}

	#endregion

}
