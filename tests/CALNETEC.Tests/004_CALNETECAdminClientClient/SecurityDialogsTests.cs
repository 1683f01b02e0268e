extern alias AdminClient;

using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AdminClient::CALNETEC.AdminClient.Client.Dialogs;
using AdminClient::CALNETEC.Security.Windows.Forms;
using CALNETEC.Common.Infos;
using Xunit;

namespace CALNETEC.Tests.AdminClient
{
	/// <summary>
	/// The labels of the small input dialogs written in code are as large as their texts, so that Mono draws them.
	/// </summary>
	public class SecurityDialogsTests
	{
		[Fact]
		public void TheLabelsOfTheInputDialogsFitTheirTexts()
		{
			Type inputForm = typeof(SecurityDialogs).GetNestedType("InputForm", BindingFlags.NonPublic);
			Form newUser = (Form)Activator.CreateInstance(inputForm, "Neuer Benutzer");
			foreach (string label in new[] { "Name:", "Voller Name:", "Beschreibung:" })
				inputForm.GetMethod("AddText").Invoke(newUser, new object[] { label, "", false });
			foreach (Form form in new[] { newUser, new DialogEditSqlServerProperties(), new DialogMandantenZuweisen(new MandantenInfo[0], new string[0], null) })
				using (form)
					foreach (Label label in form.Controls.OfType<Label>())
						Assert.True(label.Height >= label.PreferredHeight && label.Width >= label.PreferredWidth, form.Text + ": " + label.Text);
		}
	}
}
