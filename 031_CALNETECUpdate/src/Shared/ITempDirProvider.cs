/*
 * Declares opening a named temporary directory, yielding a path, and closing it by that path.
 */
namespace CALNETEC.Update.Shared
{
	public interface ITempDirProvider
	{
		string Open(string yName);
		void Close(string yTempDirPath);
	}
}
