using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace CALNETEC.Common.MSI
{
	/// <summary>
	/// MSI-Produkt-Helpers
	/// </summary>
	public static class ProdukteMSI
	{
		#region Klassen

		/// <summary>
		/// Values of the Windows Installer install states. ADVERTISED and REMOVED share the value
		/// 1.
		/// </summary>
		private enum InstallState : int
		{
			INSTALLSTATE_NOTUSED = -7,  // component disabled
			INSTALLSTATE_BADCONFIG = -6,  // configuration data corrupt
			INSTALLSTATE_INCOMPLETE = -5,  // installation suspended or in progress
			INSTALLSTATE_SOURCEABSENT = -4,  // run from source, source is unavailable
			INSTALLSTATE_MOREDATA = -3,  // return buffer overflow
			INSTALLSTATE_INVALIDARG = -2,  // invalid function argument
			INSTALLSTATE_UNKNOWN = -1,  // unrecognized product or feature
			INSTALLSTATE_BROKEN = 0,  // broken
			INSTALLSTATE_ADVERTISED = 1,  // advertised feature
			INSTALLSTATE_REMOVED = 1,  // component being removed (action state, not settable)
			INSTALLSTATE_ABSENT = 2,  // uninstalled (or action state absent but clients remain)
			INSTALLSTATE_LOCAL = 3,  // installed on local drive
			INSTALLSTATE_SOURCE = 4,  // run from source, CD or net
			INSTALLSTATE_DEFAULT = 5,  // use default, local or source
		}
		#endregion



		#region Extern-Methoden

		[DllImportAttribute("msi.dll")]
		private static extern InstallState MsiQueryProductState(string product);
		#endregion



		#region Public-Methoden

		/// <summary>
		/// Ermittelt, welche der angegebenen Produkte installiert sind
		/// </summary>
		public static IEnumerable<Guid> GetInstalledProdukte(IEnumerable<Guid> yProduktCodes)
		{
			// Evaluated lazily, so msi.dll is queried again on each enumeration.
			return yProduktCodes.Where(code => IsProduktInstalled(code));
		}

		public static bool IsAnyProduktInstalled(IEnumerable<Guid> yProductCodes)
		{
			// Stops querying at the first installed product.
			return yProductCodes.Any(code => IsProduktInstalled(code));
		}

		/// <summary>
		/// Prüft, ob ein Produkt auf diesem Rechner installiert ist.
		/// </summary>
		/// <param name="yProductCode">Der zu prüfende Produktschlüssel</param>
		/// <returns>True, wenn das Produkt laut Windows-Registry installiert ist</returns>
		public static bool IsProduktInstalled(Guid yProductCode)
		{
			// Passes the product code in the braced form "{xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}".
			// The doubled braces are literal braces in the format string.
			InstallState		install_state		= MsiQueryProductState(string.Format("{{{0}}}", yProductCode));

			// Only locally installed or default states count. Advertised, run-from-source, absent,
			// broken and unknown products report false.
			if (install_state == InstallState.INSTALLSTATE_LOCAL || install_state == InstallState.INSTALLSTATE_DEFAULT)
			{
				return true;
			}
			return false;
		}
		#endregion

	}
}
