/*
 * Callback contract that receives a JSON array piece by piece: a start call, one HandleArrayValue
 * per element, then an end call.
 */
namespace CALNETEC.Common.BelbeDorJSON
{
	public interface IJSONArraySequentialSink
	{
		bool IsTransparent { get; }

		void StartOfArray () ;
		void HandleArrayValue ( JSONValueBase yValue ) ;
		void EndOfArray () ;
	}
}
