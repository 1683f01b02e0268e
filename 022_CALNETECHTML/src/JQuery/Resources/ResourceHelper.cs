/*
 * Returns the bytes of two zip files embedded in this assembly. Each resource is named by this
 * class's namespace plus a file name, and is read by sizing a buffer to the resource stream's
 * length and reading it in one call.
 */
using System;

namespace CALNETEC.HTML.JQuery.Resources
{
	public static class ResourceHelper
	{
		public static byte[] GetPELMETRAThemeZipContent()
		{
			System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			String streamName = typeof(ResourceHelper).Namespace;

			using (System.IO.Stream myStream = myAssembly.GetManifestResourceStream(streamName + ".PELMETRATheme.zip"))
			{
				// The using block disposes the stream once the buffer is filled.
				byte[] buffer = new byte[myStream.Length];
				myStream.Read(buffer, 0, buffer.Length);
				return buffer;
			}
		}


		public static byte[] GetJQueryThemeZipContent()
		{
			System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			String streamName = typeof(ResourceHelper).Namespace;

			using (System.IO.Stream myStream = myAssembly.GetManifestResourceStream(streamName + ".JQueryTheme.zip"))
			{
				byte[] buffer = new byte[myStream.Length];
				myStream.Read(buffer, 0, buffer.Length);
				return buffer;
			}
		}
	}
}
