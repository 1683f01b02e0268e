/*
 * Runs data-definition statements against a caller-supplied SqlConnection and reports the outcome
 * as an Ergebnis. The statement text is built from a quoted name and, for tables, from a Liste
 * whose rows carry Bezeichnung and Typ columns, which is the shape ListeProgrammTabelleFelder
 * produces. A SqlException becomes an Error result whose message list comes from FehlerListe;
 * other exceptions are not caught.
 */
using System;
using System.Data.SqlClient;

namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für SQLServer.
	/// </summary>

	#region SQLServer

	[Serializable]
	public class SQLServer
	{

		#region DatenbankErstellen

		public static Ergebnis DatenbankErstellen(SqlConnection SQLVerbindung, string DatenbankName)
		{
			try
			{
				SqlCommand SQLCMD = new SqlCommand("CREATE DATABASE " + QuoteIdentifier(DatenbankName), SQLVerbindung);
				SQLCMD.E2XExecuteNonQuery();
				return new Ergebnis(ErfolgStatusTyp.OK);
			}
			catch (SqlException e)
			{
				return new Ergebnis(ErfolgStatusTyp.Error, FehlerListe(e));
			}
		}

		#endregion

		#region TabelleErstellen

		public static Ergebnis TabelleErstellen(SqlConnection SQLVerbindung, string DatenbankName, 
			string TabellenName, Liste Felder)
		{
			try
			{
				string Tabellenerstellung;
				// Each Felder row adds its Bezeichnung and Typ text unquoted, with commas between
				// rows but not after the last. For example, two rows give CREATE TABLE "T" (ID INT
				// PRIMARY KEY, Name CHAR(255)). A row with no Bezeichnung or Typ column makes
				// GetFeldInhalt return null and ToString throw.
				Tabellenerstellung = "CREATE TABLE " + QuoteIdentifier(TabellenName) + " (";
				for (int i = 0 ;i < Felder.Count; ++i)
				{
					Tabellenerstellung += Felder.GetFeldInhalt(i, "Bezeichnung").ToString() + 
						" " + Felder.GetFeldInhalt(i, "Typ").ToString();
					if (i != Felder.Count - 1)
					{
						Tabellenerstellung += ", ";
					}
				}
				Tabellenerstellung += ")";
				SqlCommand SQLCMD = new SqlCommand(Tabellenerstellung, SQLVerbindung);
				SQLCMD.E2XExecuteNonQuery();
				return new Ergebnis(ErfolgStatusTyp.OK);
			}
			catch (SqlException e)
			{
				return new Ergebnis(ErfolgStatusTyp.Error, FehlerListe(e));
			}
		}

		#endregion

		private static string QuoteIdentifier(string Name)
		{
			// Wraps the name in double quotes and doubles any embedded ones, so a"b becomes
			// "a""b". A null name becomes an empty quoted name.
			return "\"" + (Name ?? "").Replace("\"", "\"\"") + "\"";
		}

		private static Liste FehlerListe(SqlException e)
		{
			// Sized one row by two columns. The names must be set before the name-based
			// SetFeldInhalt calls below can find the cell.
			Liste ELFehlerListe = new Liste("Fehlerliste", 1, 2);

			ELFehlerListe.SetSpaltenName(0, "Fehlernummer");
			ELFehlerListe.SetSpaltenName(1, "Fehlermeldung");

			ELFehlerListe.SetZeilenName(0, "Fehler");
			ELFehlerListe.SetFeldInhalt("Fehler", "Fehlernummer", e.Number);
			ELFehlerListe.SetFeldInhalt("Fehler", "Fehlermeldung", e.Message);
			return ELFehlerListe;
		}

		#region ListeProgrammTabelleFelder

		public static Liste ListeProgrammTabelleFelder()
		{
			Liste ELListe = new Liste("Listenfelder");
			ELListe.AddSpalte("Bezeichnung");
			ELListe.AddSpalte("Typ");
			ELListe.AddZeile(new object[]{"ID", "INT PRIMARY KEY"});
			ELListe.AddZeile(new object[]{"Name", "CHAR(255)"});
			ELListe.AddZeile(new object[]{"Instanz", "CHAR(20)"});
			ELListe.AddZeile(new object[]{"Command", "CHAR(255)"});
			ELListe.AddZeile(new object[]{"Info", "CHAR(255)"});
			ELListe.AddZeile(new object[]{"Server", "CHAR(255)"});
			ELListe.AddZeile(new object[]{"Portnummer", "INT"});
			return ELListe;
		}

		#endregion
	}

	#endregion
}
