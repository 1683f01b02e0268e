using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Event arguments für die Methode FillSessionCallContextIfNecessary
	/// </summary>
	public class SessionCallContextFillEventArgs : EventArgs
	{
		/// <summary>
		/// Initialisierung der Eventargs
		/// </summary>
		/// <param name="yContext">context der von diesen Argumenten beschrieben wird.</param>
		internal SessionCallContextFillEventArgs(SessionCallContext yContext)
		{
			// Context is fixed at construction; only Filled can change afterwards.
			_context = yContext;
		}

		/// <summary>
		/// Gibt den Context zurück der von diesen Argumenten beschrieben wird.
		/// </summary>
		public SessionCallContext Context
		{
			get
			{
				return _context;
			}
		}

		/// <summary>
		/// Gibt an ob der Kontext von diesem Ereignis gefüllt wurde.
		/// </summary>
		public bool Filled
		{
			// Starts false. A handler sets it after filling Context; the args carry no other
			// signal of whether filling happened.
			get
			{
				return _filled;
			}
			set
			{
				_filled = value;
			}
		}

		/// <summary>
		/// Context-Objekt
		/// </summary>
		private SessionCallContext _context;
		/// <summary>
		/// Flag: Context gefüllt
		/// </summary>
		private bool _filled;
	}
}
