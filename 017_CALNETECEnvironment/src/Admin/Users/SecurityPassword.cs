using System;
using CALNETEC.Common;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.Environment.Admin.Users
{
	/// <summary>
	/// Bildet den Passwort-Hash, wie er in SecurityUser.Password steht: SHA256_5 ist SHA256 fünfmal
	/// über den Hex-Text, Default ist SHA1; beides als Hex in Großbuchstaben.
	/// </summary>
	internal static class SecurityPassword
	{
		public static string PerformHash(string yPassword, SecurityPasswortPersistMode yMode)
		{
			if (yMode == SecurityPasswortPersistMode.SHA256_5)
				return Crypt.CalcSHA256NTimes(5, yPassword);
			return Crypt.EncodePasswort(yPassword);
		}
	}
}
