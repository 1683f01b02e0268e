/*
 * Declares a sink for info and error messages tagged with a database unique name.
 */
namespace CALNETEC.Update.Shared
{
	public interface IUpdateEventLogSink
	{
		void WriteInfoEntry(string yDBUniqueName, string yMessage);
		void WriteErrorEntry(string yDBUniqueName, string yMessage);
	}
}
