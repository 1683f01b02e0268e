/*
 * Names the embedded WebView2Loader builds for x64 and x86 and the file name the extracted copy
 * gets, and opens those resources.
 */
using System;
using Io = System.IO;
using Reflection = System.Reflection;
using SysDiag = System.Diagnostics;

namespace CALNETEC.WebView.Controls.Native.Resources
{
	internal class ResourceHelper
	{
		public const string ResourceStreamNameWebView2LoaderX64 = "WebView2LoaderX64.dll";
		public const string ResourceStreamNameWebView2LoaderX86 = "WebView2LoaderX86.dll";
		public const string ModuleName = "WebView2Loader.dll";
		////////////////////////////////////////////////////////////////////////////////
		static public Io.Stream
		GetResourceStream(string yName)
		{
			Io.Stream yResultStream = null;
			try
			{
				// The name is scoped by this class's namespace, e.g.
				// CALNETEC.WebView.Controls.Native.Resources.WebView2LoaderX64.dll. A missing
				// resource or an exception gives null.
				yResultStream = Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(ResourceHelper), yName);
			}
			catch (Exception ex)
			{
				SysDiag.Trace.WriteLine(string.Format("Fehler beim Laden von Resource-Stream \"{0}\": {1}", yName, ex.Message));
			}

			return yResultStream;
		}
		////////////////////////////////////////////////////////////////////////////////
	}
}
