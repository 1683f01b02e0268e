/*
 * Looks up the MIME mapping for an mp4 file name and discards the result.
 */
using CALNETEC.Common;

namespace CALNETEC.Common.Test
{
	class TestForMimeType
	{
		public static void Main(params string[] yArgs)
		{
			WebHelper.GetMimeMapping("rudi.mp4");
		}
	}
}
