/*
 * Looks up a message's info holder by culture name and message id, reporting failures through an
 * ExceptionListener.
 */
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Globalization.Remoting.Messages
{
	public interface IMessageManager
	{
		MessageBaseInfoHolder GetMessageBaseInfoHolder(
			string yCultureName, string yMessageId, ExceptionListener yExceptionListener);
	}
}
