/*
 * Carries the data for one licence lock attempt and the outcome of that attempt. LizenzLockRequest
 * bundles a session id, the holder and the item, all fixed at construction and exposed read-only.
 * LizenzLockResult pairs a ResultType with the item name and an optional LockTicket. Its ToString
 * turns that outcome into a German message for the user.
 */
using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Admin.Locking;


namespace CALNETEC.Environment.Data.Admin.Licensing
{

#region Class LizenzLockRequest

	/// <summary>
	///	Beschreibt einen Sperr-Vorgang für ILizenzManager.LockLizenz.
	/// </summary>
	[Serializable] public class LizenzLockRequest
	{

		// Attribute
		//
		private LizenzHolder		_holder;
		private LizenzItem		_item;
		/// <summary>
		/// The only constructor overwrites this value, so Guid.Empty appears here only when the
		/// caller passes it in.
		/// </summary>
		private Guid _sessionID = Guid.Empty;


		// Konstruktoren
		//

		public LizenzLockRequest(Guid ySessionID, LizenzHolder yHolder, LizenzItem yItem)
		{
			_sessionID = ySessionID;
			_holder    = yHolder;
			_item      = yItem;
		}
		//
		// Properties
		//
		/// <summary>
		///		MandantID, SessionID oder User/ArbeitsplatzID, unterscheidet
		///			sich je nach Lizenz-Modul
		/// </summary>
		public Guid SessionID
		{
			get { return _sessionID; }
		}
		/// <summary>
		///		Mandant, User oder Arbeitsplatz, unterscheidet
		///			sich je nach Lizenz-Modul
		/// </summary>
		public LizenzHolder Holder
		{
			get { return _holder; }
		}
		/// <summary>
		///		LizenzItem, das benutzt werden soll
		/// </summary>
		public LizenzItem Item
		{
			get { return _item; }
		}
	}

	[Serializable] public class LizenzLockResult
	{
		/// <summary>
		/// ToString has a dedicated message for every value except IsDeactivated.
		/// </summary>
		public enum ResultType
		{
			Accepted,
			NotAssigned,
			IsDeactivated,
			BeyondStart,
			DateExpired,
			TooManyUsers,
			LockError
		}

		/// <summary>
		/// Short form for results without a ticket; it passes null on, so Ticket returns null.
		/// </summary>
		public LizenzLockResult(ResultType yResult, string yItemName) : this(yResult, yItemName, null)
		{
		}

		/// <summary>
		/// The constructor always overwrites this default, and the argument it uses may itself be
		/// null.
		/// </summary>
		private string _itemname = "";
		public LizenzLockResult(ResultType yResult, string yItemName, LockTicket yTicket)
		{
			_result = yResult;
			_itemname = yItemName;
			_ticket = yTicket;
		}
		
		
		ResultType _result;
		LockTicket _ticket;

		public ResultType Result { get { return _result; } }
		public LockTicket Ticket { get { return _ticket; } }
		
		public override string ToString()
		{
			switch(_result)
			{
				case ResultType.Accepted: return string.Format("Sie benutzen das Modul: {0}!", _itemname);
				case ResultType.NotAssigned: return string.Format("Sie haben das Modul: '{0}' nicht lizensiert!", _itemname);
				case ResultType.BeyondStart: return string.Format("Sie dürfen das Modul: '{0}' noch nicht benutzen!", _itemname);
				case ResultType.DateExpired: return string.Format("Ihre Lizenz für das Modul: '{0}' ist abgelaufen!", _itemname);
				case ResultType.TooManyUsers: return string.Format("Die maximale Anzahl von Benutzern für das Modul: '{0}' ist erreicht!", _itemname);
				case ResultType.LockError: return string.Format("Fehler beim Sperren des Moduls: '{0}'!", _itemname);
				// IsDeactivated lands here because it has no case above. Example: IsDeactivated
				// for item A yields the undefined-result message naming both IsDeactivated and A.
				default: return string.Format("Das LizenzLockResult '{0}' ist nicht definiert für das Modul: '{1}'!", _result.ToString(), _itemname);
			}
		}
	}
#endregion

}
