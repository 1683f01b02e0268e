using System.Drawing;
using CALNETEC.Common;

namespace CALNETEC.Login
{
	/// <summary>
	/// Fenster des Logins mit dem CALNETEC-Symbol.
	/// </summary>
	public class FormWithIcon : PELMETRAFormBase
	{
		/// <summary>
		/// Das Symbol aller Login-Fenster; StartProgramm.TryReplaceCALNETECIcon kann es ersetzen.
		/// </summary>
		public static Icon CALNETECIcon = CALNETEC.Login.Properties.Resources.CALNETEC;

		public FormWithIcon()
		{
			Icon = CALNETECIcon;
		}
	}
}
