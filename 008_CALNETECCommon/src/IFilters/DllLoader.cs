namespace CALNETEC.Common.API
{
	using System ;
	using System.Runtime.InteropServices ;

	/// <summary>
	/// Holt die Class-Factory einer COM-Klasse direkt aus ihrer DLL (DllGetClassObject), ohne die
	/// Registrierung über CoCreateInstance. Die DLL bleibt danach geladen.
	/// </summary>
	internal static class DllLoader
	{
		private static Guid IID_IClassFactory = new Guid ( "00000001-0000-0000-C000-000000000046" ) ;

		[UnmanagedFunctionPointer ( CallingConvention.StdCall )]
		private delegate int DllGetClassObjectDelegate ( ref Guid rclsid, ref Guid riid, [MarshalAs ( UnmanagedType.Interface )] out object ppv ) ;

		[DllImport ( "kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true )]
		private static extern IntPtr LoadLibrary ( string lpFileName ) ;

		[DllImport ( "kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true )]
		private static extern IntPtr GetProcAddress ( IntPtr hModule, string lpProcName ) ;

		/// <summary>
		/// Liefert null, wenn die DLL nicht geladen werden kann, kein DllGetClassObject exportiert oder
		/// die Klasse nicht kennt.
		/// </summary>
		public static IClassFactory GetClassFactory ( string yDllName, Guid yClassID )
		{
			IntPtr module = LoadLibrary ( yDllName ) ;
			if ( module == IntPtr.Zero )
				return null ;

			IntPtr proc = GetProcAddress ( module, "DllGetClassObject" ) ;
			if ( proc == IntPtr.Zero )
				return null ;

			DllGetClassObjectDelegate dllGetClassObject = (DllGetClassObjectDelegate) Marshal.GetDelegateForFunctionPointer ( proc, typeof ( DllGetClassObjectDelegate ) ) ;
			Guid classID = yClassID ;
			Guid iid = IID_IClassFactory ;
			object factory ;
			if ( dllGetClassObject ( ref classID, ref iid, out factory ) != 0 )
				return null ;
			return factory as IClassFactory ;
		}
	}

	/// <summary>
	/// Die Reihenfolge der Methoden muss der nativen vtable entsprechen.
	/// </summary>
	[ComImport]
	[Guid ( "00000001-0000-0000-C000-000000000046" )]
	[InterfaceType ( ComInterfaceType.InterfaceIsIUnknown )]
	internal interface IClassFactory
	{
		void CreateInstance ( [MarshalAs ( UnmanagedType.Interface )] object pUnkOuter, ref Guid riid, [MarshalAs ( UnmanagedType.Interface )] out object ppvObject ) ;
	}
}
