using System;
using Microsoft.Win32;
using System.Security.Permissions;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.CAClient.Remoting.Login
{
	/// <summary>
	/// Login / LoginDaten enthält die statischen Funktionen, um Einstellungen vom und in die Registry zu setzen
	/// </summary>
	public class Login
	{
		/// <summary>
		/// GetRegistryOption liest eine Option aus der Registry aus.
		/// </summary>
		/// <param name="Schlüssel">Schlüsselname unter HKCU, ausgehend vonSoftware, z.B. Software\CALNETEC</param>
		/// <param name="Wert">Name des Wertes, der gelesen werden soll, z.B. Deutsch</param>
		/// <param name="ValueDefault">Wert, der zurückgegeben wird, falls der Wert nicht existiert oder dessen Inhalt Leer ist. Z.B. "Ja" falls der Deutsch-Schalter nicht existiert, aber deutsch ein sinnvoller Default ist</param>
		/// <returns>Wert der Registryoption, falls Semantisch Leer oder nonexistent ValueDefault</returns>
		public static string GetRegistryOption(string Schlüssel,
			string Wert,
			string ValueDefault)
		{
			RegistryPermission tempPerm =
				new RegistryPermission(RegistryPermissionAccess.AllAccess, Schlüssel);
			RegistryKey HKCU2 = Registry.CurrentUser;
			try
			{
				HKCU2 = HKCU2.OpenSubKey(Schlüssel);
				if (HKCU2!=null)
				{
					String tempSuche = (String)HKCU2.GetValue(Wert);	//wenn nicht vorhanden, ist Ergebnis Null
					HKCU2.Close();
					if (tempSuche!=null && tempSuche.Trim()!="")
					{
						return tempSuche;
					}
					else
					{
						return ValueDefault;
					}
				}
				else
				{
					return ValueDefault;
				}
			}
			catch
			{
				return ValueDefault;
			}
		}

		/// <summary>
		/// SetRegistryOption schreibt eine Option in die Registry
		/// </summary>
		/// <param name="Schlüssel">Schlüsselname unter HKCU, ausgehend vonSoftware, z.B. Software\CALNETEC</param>
		/// <param name="Wert">Name des Wertes, der gelesen werden soll, z.B. Deutsch</param>
		/// <param name="WertValue">Wert der geschrieben werden soll</param>
		/// <returns>true bei Erfolg, sonst false</returns>
		public static bool SetRegistryOption(String Schlüssel,
			String Wert,
			String WertValue)
		{
			RegistryPermission tempPerm =
				new RegistryPermission(RegistryPermissionAccess.AllAccess, Schlüssel);
			RegistryKey HKCU3 = Registry.CurrentUser;
			try
			{
				HKCU3 = HKCU3.CreateSubKey(Schlüssel);
				HKCU3.SetValue(Wert, WertValue);
				HKCU3.Close();
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// GetLoginDaten holt die Login / Standard und Passwort aus der Registry
		/// </summary>
		/// <param name="yAllowRegistryPW">erlaube Speichern des Passwortes in der Registry (ja/nein)</param>
		/// <returns>die Letzten gespeicherten Loginwerte</returns>
		public static LoginDaten GetLoginDaten(bool yAllowRegistryPW)
		{
			LoginDaten myLogin;
			myLogin = new LoginDaten();

			// Int32.Parse is outside the guarded reader, so a non-numeric AutoLogin value throws
			// here; a missing or blank value yields "0", i.e. false.
			if (Int32.Parse(GetRegistryOption("Software\\CALNETEC\\CALNETEC.NET", "AutoLogin", "0")) == 0)
			{
				myLogin.AutoLogin = false;
			}
			else
			{
				myLogin.AutoLogin = true;
			}

			if (Int32.Parse(GetRegistryOption("Software\\CALNETEC\\CALNETEC.NET", "UseWindowsLogin", "0")) == 0)
			{
				myLogin.UseWindowsLogin = false;
			}
			else
			{
				myLogin.UseWindowsLogin = true;
			}

			// Reads "Username" while SetLoginDaten writes "UserName"; Windows registry value names
			// are case-insensitive, so both reach the same value.
			myLogin.UserName = GetRegistryOption("Software\\CALNETEC\\CALNETEC.NET", "Username", "");
			myLogin.Passwort = "";

			if (yAllowRegistryPW)
			{
				// The password is stored as decimal byte values separated by spaces, e.g. "12 200
				// 7" becomes the bytes 12, 200, 7.
				string[] tempPW = GetRegistryOption("Software\\CALNETEC\\CALNETEC.NET", "Passwort", "").Split(' ');
				System.Collections.ArrayList coll = new System.Collections.ArrayList();
				try 
				{
					foreach(String s in tempPW)
					{
						if (s!=String.Empty)
						{
							// Byte.Parse throws on a token outside 0..255 or non-numeric; the
							// empty catch then keeps only the bytes parsed before it, so a partly
							// damaged value decodes a truncated array.
							coll.Add(Byte.Parse(s));
						}
					}					
				}
				catch {}

				// With no parsable bytes the password stays empty rather than decoding an empty
				// array.
				if (coll.Count>0)
				{
					byte[] EncodedPassword = new byte[coll.Count];
					coll.CopyTo(EncodedPassword);
					ExceptionListener myEx = new ExceptionListener("Decode");
					myLogin.Passwort = Common.Crypt.DecodeText(EncodedPassword, myEx, false);
				}
			}

			// Natürlich könnte auch der Mandantenname gespeichert werden, aber das wäre kaum besser
			String tempStr = GetRegistryOption("Software\\CALNETEC\\CALNETEC.NET", "Mandant", "");
			try
			{
				// A malformed GUID string is caught and resets the tenant to Guid.Empty; an empty
				// value leaves MandantId at whatever LoginDaten initialises it to.
				if (tempStr!="") {myLogin.MandantId = new Guid(tempStr);}
			}
			catch
			{
				myLogin.MandantId = Guid.Empty;
			}

			// Defaults to 30 when absent; like AutoLogin, a non-numeric value throws instead of
			// falling back.
			myLogin.ShowLoginForm = Int32.Parse(GetRegistryOption("Software\\CALNETEC\\CALNETEC.NET", "ShowLoginForm", "30"));

			return myLogin;
		}

		/// <summary>
		/// Writes every login setting; return values of SetRegistryOption are ignored, so a failed
		/// write is silent. myLogin.UserName must not be null, because Trim is called on it.
		/// </summary>
		public static void SetLoginDaten(LoginDaten myLogin, bool yAllowRegistryPW)
		{
			if (myLogin.AutoLogin)
			{
				SetRegistryOption("Software\\CALNETEC\\CALNETEC.NET", "AutoLogin", "1");
			}
			else
			{
				SetRegistryOption("Software\\CALNETEC\\CALNETEC.NET", "AutoLogin", "0");
			}

			if (myLogin.UseWindowsLogin)
			{
				SetRegistryOption("Software\\CALNETEC\\CALNETEC.NET", "UseWindowsLogin", "1");
			}
			else
			{
				SetRegistryOption("Software\\CALNETEC\\CALNETEC.NET", "UseWindowsLogin", "0");
			}

			SetRegistryOption("Software\\CALNETEC\\CALNETEC.NET", "UserName", myLogin.UserName.Trim());
			if(yAllowRegistryPW)
			{
				string tempBytes = "";
				ExceptionListener myEx = new ExceptionListener("Decode");
				byte[] EncodedPassword = Common.Crypt.EncodeText(myLogin.Passwort, myEx, false);
				foreach(byte b in EncodedPassword)
				{
					// Builds a leading space that Trim removes before writing, giving the format
					// GetLoginDaten splits on ' '.
					tempBytes = tempBytes + " " + b.ToString();
				}
				SetRegistryOption("Software\\CALNETEC\\CALNETEC.NET", "Passwort", tempBytes.Trim());
			}
			else
			{
				// Clearing the value when storing is not allowed removes any earlier saved
				// password.
				SetRegistryOption("Software\\CALNETEC\\CALNETEC.NET", "Passwort", "");
			}

			// Guid.Empty is written as the all-zero GUID string, which reads back as Guid.Empty.
			SetRegistryOption("Software\\CALNETEC\\CALNETEC.NET", "Mandant", myLogin.MandantId.ToString().Trim());
			SetRegistryOption("Software\\CALNETEC\\CALNETEC.NET", "ShowLoginForm", myLogin.ShowLoginForm.ToString());
		}
	}
}
