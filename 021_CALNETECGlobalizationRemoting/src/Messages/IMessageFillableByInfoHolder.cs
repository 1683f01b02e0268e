/*
 * Lets a message, identified by MessageId, export and import its contents through a
 * MessageBaseInfoHolder.
 */
namespace CALNETEC.Globalization.Remoting.Messages
{
	public interface IMessageFillableByInfoHolder
	{
		string MessageId
		{
			get;
		}
		MessageBaseInfoHolder ExportToInfoHolder();
		void ImportFromInfoHolder(MessageBaseInfoHolder yInfoHolder);
	}
}
