/*
 * Three independent checks, each building its own objects: a LoginData survives a BinaryFormatter
 * round trip with every field set, a denied-password result words its reason from the attempt
 * count and the attempts left, and the update watcher loads its background image.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.CAClient.Remoting.Login.Result;
using CALNETEC.Environment.Data.Session;
using Xunit;

namespace CALNETEC.Tests.CAClientRemoting
{
	public class LoginDataAndResultTests
	{
		[Fact]
		public void LoginDataCrossesTheWireWithEveryField()
		{
			LoginData data = new LoginData();
			data.UserName = "Müller";
			data.Password = "geheim 12345";
			data.MandantId = Guid.NewGuid();
			data.Workstationid = Guid.NewGuid();
			data.LangCulture = "de-DE";
			data.SessionType = ClientSessionType.WebService;

			BinaryFormatter formatter = new BinaryFormatter();
			MemoryStream stream = new MemoryStream();
			formatter.Serialize(stream, data);
			// Rewinds the stream, which Serialize left at its end, so Deserialize reads from the
			// first byte.
			stream.Position = 0;
			LoginData got = (LoginData)formatter.Deserialize(stream);

			Assert.Equal(data.UserName, got.UserName);
			Assert.Equal(data.Password, got.Password);
			Assert.Equal(data.MandantId, got.MandantId);
			Assert.Equal(data.Workstationid, got.Workstationid);
			Assert.Equal("de-DE", got.LangCulture);
			Assert.Equal(ClientSessionType.WebService, got.SessionType);
		}

		[Fact]
		public void AWrongPasswordTellsTheRemainingAttemptsBeforeTheCount()
		{
			// The first argument shows up as the count (zum 3. Mal) and the second as the attempts
			// left; with 2 left only the remaining attempts are named, and with 0 left only the
			// count is.
			LoginResult remaining = new LoginResultLoginDeniedSecurity(3, 2);
			LoginResult count = new LoginResultLoginDeniedSecurity(3, 0);

			Assert.Equal(LoginResultType.LoginDeniedSecurityPassword, remaining.ResultType);
			Assert.Contains("noch 2 Anmeldeversuche", remaining.Reason);
			Assert.DoesNotContain("zum 3. Mal", remaining.Reason);
			Assert.Contains("zum 3. Mal", count.Reason);
			Assert.DoesNotContain("\r\n", new LoginResultLoginDeniedSecurity(1, 0).Reason);
		}

		[Fact]
		public void TheUpdateWatcherOpensWithItsBackgroundImage()
		{
			using (CoreAdminWatcher watcher = new CoreAdminWatcher())
			{
				Assert.NotNull(watcher.BackgroundImage);
			}
		}
	}
}
