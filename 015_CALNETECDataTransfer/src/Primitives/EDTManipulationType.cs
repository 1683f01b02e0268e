using System;

namespace CALNETEC.DataTransfer.Primitives {
	#region enum DB_METHOD
	//Class:			EDTManipulationType
	//Base Classes:		-
	//Purpose:			defines the operation type which has be done on the database
	[Serializable]
	public enum EDTManipulationType : int {	//signed 32-bit (int) inregral type
		/// <summary>
		/// Rows carry their own operation; this is also used when a context has no type attribute.
		/// </summary>
		Undefined					=0,	// Manipulation in den einzelnen Zeilen
		UpdateOrInsert				=1, // Wenn Vorhanden Update, ansonsten Insert einer Zeile
		UpdateOnlyIfExistent		=2,	// Wenn Vorhanden Update, ansonsten ignorieren
		DoNotUpdateIfExistent		=3,	// Wenn Nicht Vorhanden Insert, ansonsten ignorieren
		ActionDelete				=4,	// Wenn vorhanden Löschen, ansonsten ignorieren
		UpdateOrInsertBulk			=5,
		UnboundedInsert				=6	// Insert jeder Zeile, ohne auf vorhandene Zeilen zu prüfen (Fixdaten)
	}
	#endregion
}
