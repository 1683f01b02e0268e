using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Previews {
	/// <summary>
	/// Diese Event-Argumente werden für Methoden/Events benötigt,
	/// die eine Vorschau auf einem Productfamily-Eintrag erstellung wollen.
	/// </summary>
	[Serializable()]
	public class PELMETRAPreviewItemEventArgs : HandledEventArgs {
		/// <summary>
		/// Any instance crosses the preview steps as one object, so the Ok set by a handler is what
		/// the panel reads back.
		/// </summary>
		private object _item;
		private Control _control;
		/// <summary>
		/// The one-argument constructor keeps this default context; the three-argument one replaces
		/// it with the given context, even if that is null.
		/// </summary>
		private PELMETRAPreviewContext _context = new PELMETRAPreviewContext();
		private bool _isResponsible;
		/// <summary>
		/// Starts false, so a handler that does not set Ok counts as a failed step.
		/// </summary>
		private bool _ok;

		/// <summary>
		/// Kontruktor dem das zu &quot;Vorschauende entitiy als Argument gegeben wird.
		/// </summary>
		public PELMETRAPreviewItemEventArgs(object yItem)
			: base() {
			this._item = yItem;
		}
		/// <summary>
		/// Konstruktor dem das zu &quot;Vorschauende entitiy als Argument gegeben wird.
		/// </summary>
		/// <param name="yContext">Der Context ist not optional.</param>
		public PELMETRAPreviewItemEventArgs(object yItem, Control yControl, PELMETRAPreviewContext yContext) :
			base() {
			this._item = yItem;
			this._control = yControl;
			this._context = yContext;
		}

		/// <summary>
		/// Property für das zu &quot;Vorschauende entitiy.
		/// </summary>
		public object Item { get { return this._item; } }


		/// <summary>
		/// Property für den Kontext der Vorschau.
		/// </summary>
		public PELMETRAPreviewContext Context { get { return this._context; } }

		/// <summary>
		/// Property für das Control auf dem - falls nicht null- der Preview erstellt oder angezeigt werden soll.
		/// </summary>
		public Control Control { get { return this._control; } }


		/// <summary>
		/// Property für die &quot;Verantwortlichkeit&quot;.
		/// </summary>
		public bool IsResponsible { get { return this._isResponsible; } set { this._isResponsible = value; } }

		/// <summary>
		/// Property für die &quot;Verantwortlich&quot;, die besagt ob der jeweilige Preview alles getan hat..
		/// </summary>
		public bool Ok { get { return this._ok; } set { this._ok = value; } }
	}
}
