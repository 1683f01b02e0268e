/*
 * Locks licenses for a session, for a mandant or a holder's item; mandant locks are freed by
 * ticket id, item locks by ticket.
 */
using System;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Admin.Locking;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
	public interface ILizenzUsingManager
	{
		LizenzLockResult LockMandantLizenz(Guid ySessionID, Guid yMandantID);
		bool FreeMandantLizenz(Guid yLizenzLockTicketId);

        LizenzLockResult LockLizenzItem(Guid ySessionID, LizenzHolder yHolder, LizenzItem yItem);

		bool FreeLizenzItem(LockTicket yTicket);
	}
}
