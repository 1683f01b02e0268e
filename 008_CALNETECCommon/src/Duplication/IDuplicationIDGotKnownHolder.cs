/*
 * Exposes two events, typed DuplicationIDWaitDelegate and DuplicationIDWaitExDelegate, for
 * subscribers to attach to.
 */
namespace CALNETEC.Common.Duplication
{
 	public interface IDuplicationIDGotKnownHolder
 	{
 		event DuplicationIDWaitDelegate IDBekannt ;
 		event DuplicationIDWaitExDelegate IDBekanntEx ;
 	}
}
