/*
 * Carries an operation's outcome as an ErfolgStatusTyp together with a Liste of messages. Every
 * constructor except the SqlException one chains to the parameterless one, so ELMeldungen starts
 * as an empty Liste unless a list is passed in. The SqlException constructor instead builds a
 * one-row, two-column error table.
 */
using System;
using System.Data.SqlClient;

namespace CALNETEC.Common 
{
	/// <summary>
	/// Diese Klasse ist dafür da, Ergebnisse Zurückzugeben und
	/// Eventuell beim Auftauchen von Fehlern mit einer ErrorListe zu versehen.
	///</summary>

	#region Ergebnis

	[Serializable]
	public class Ergebnis
	{
		#region Variablen

		private Liste elmeldungen;
		private ErfolgStatusTyp erfolgstatus;

		#endregion

		#region Properties

		public Liste ELMeldungen
		{
			get 
			{ 
				return elmeldungen; 
			}
			set 
			{ 
				elmeldungen = value; 
			}
		}

		public ErfolgStatusTyp ErfolgsStatus
		{
			get 
			{ 
				return erfolgstatus; 
			} 
			set 
			{ 
				erfolgstatus = value; 
			}
		}

		#endregion

		#region Constructors

		public Ergebnis()
		{
			// Gives callers that pass only a status a non-null message list.
			ELMeldungen = new Liste();
		}

		public Ergebnis(ErfolgStatusTyp myStatus) : this()
		{
			this.erfolgstatus = myStatus;
		}

		public Ergebnis(Liste MeldungsListe) : this()
		{
			this.elmeldungen = MeldungsListe;
		}

		public Ergebnis(ErfolgStatusTyp myStatus, Liste myMeldungsListe) : this()
		{
			this.erfolgstatus = myStatus;
			this.elmeldungen = myMeldungsListe;
		}

		public Ergebnis(SqlException e)
		{
			// Row and column names are assigned before SetFeldInhalt because the sized Liste
			// constructor leaves them null. Without them the name-based setter would find no cell
			// and just return false.
			Liste MBListe = new Liste("Error", 1, 2);
			MBListe.SetZeilenName(0, "Fehler");
			MBListe.SetSpaltenName(0, "Fehlernummer");
			MBListe.SetSpaltenName(1, "Fehlermeldung");
			MBListe.SetFeldInhalt("Fehler", "Fehlernummer", e.Number);
			MBListe.SetFeldInhalt("Fehler", "Fehlermeldung", e.Message);
			this.elmeldungen = MBListe;
			this.erfolgstatus = ErfolgStatusTyp.Error;
		}

		#endregion
	}
}

#endregion
