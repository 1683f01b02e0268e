using System.Windows.Forms;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.DataGridViews {
	/// <summary>
	/// PELMETRADataGridViewValidateRowEventArgs stellt ein Ereignisargument für ein 
	/// DataGridView-Ereignis dar, bei welchem eine Zeile validiert werden muss.
	/// </summary>
	public class PELMETRADataGridViewValidateRowEventArgs : DataGridViewRowEventArgs {
		//-- Members -------------------------------------------------------------------------------------------
		private CheckErrorListener _listener;

		//-- Constructor -------------------------------------------------------------------------------------------

		/// <summary>
		/// Konstruktor.
		/// </summary>
		public PELMETRADataGridViewValidateRowEventArgs(DataGridViewRow yRowToValidate, CheckErrorListener yListener)
			: base(yRowToValidate) {
			// The listener is stored as given, and both properties read it later.
			_listener = yListener;
		}

		//-- properties -------------------------------------------------------------------------------------------

		/// <summary>
		/// Liefert true, falls die Zeile bei der Validierung als gültig deklariert wurde.
		/// </summary>
		public bool IsValid {
			// The row counts as valid exactly when the listener holds no last error, so a check
			// that records an error and later succeeds still reads as invalid until the listener's
			// error is cleared.
			get { return _listener.LastError == null; }
		}

		/// <summary>
		/// Liefert das meldende CheckErrorListener-Objekt.
		/// </summary>
		public CheckErrorListener Listener {
			get { return _listener; }
		}

	}
}
