using System.Runtime.InteropServices;

namespace SHDocVw
{
	/// <summary>
	/// The IWebBrowser2 dispatch interface of the Internet Explorer browser object (shdocvw/ieframe),
	/// declared here in place of the interop assembly; only its identity is needed, to tell whether
	/// the ActiveX instance of a WebBrowser control is that browser.
	/// </summary>
	[ComImport]
	[Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	internal interface WebBrowser
	{
	}

	/// <summary>
	/// Event interface of the browser object; only NewWindow3 (DISPID 273) is declared, the
	/// other events reach the sink as unknown DISPIDs and are ignored.
	/// </summary>
	[ComImport]
	[Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	internal interface DWebBrowserEvents2
	{
		[DispId(273)]
		void NewWindow3([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel, [In] uint dwFlags, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrlContext, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
	}
}
