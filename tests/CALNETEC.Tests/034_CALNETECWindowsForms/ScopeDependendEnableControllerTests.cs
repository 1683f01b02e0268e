/*
 * Tests ScopeDependendEnableController. A control marked with SetHandleScope is enabled only when
 * CurrentScope is among its valid scopes. A control with valid scopes but no SetHandleScope keeps
 * its Enabled state. A ControlEnabledStateChanging handler can overwrite the state the controller
 * computed.
 */
using System.Windows.Forms;
using CALNETEC.Common.Settings;
using CALNETEC.Windows.Forms;
using Xunit;

namespace CALNETEC.Tests.WindowsForms
{
	public class ScopeDependendEnableControllerTests
	{
		[Fact]
		public void HandledControlsAreEnabledOnlyInTheirValidScopes()
		{
			using (ScopeDependendEnableController controller = new ScopeDependendEnableController())
			using (TextBox userOnly = new TextBox())
			using (TextBox notHandled = new TextBox())
			{
				controller.SetValidScopes(userOnly, SettingInheritageValidScope.User | SettingInheritageValidScope.UserWorkstation);
				controller.SetHandleScope(userOnly, true);
				// notHandled gets valid scopes but no SetHandleScope, so switching scopes leaves
				// it enabled.
				controller.SetValidScopes(notHandled, SettingInheritageValidScope.Common);

				controller.CurrentScope = SettingInheritageScope.Mandant;
				Assert.False(userOnly.Enabled);
				Assert.True(notHandled.Enabled);

				controller.CurrentScope = SettingInheritageScope.UserWorkstation;
				Assert.True(userOnly.Enabled);
			}
		}

		[Fact]
		public void AHandlerCanOverrideTheEnabledState()
		{
			using (ScopeDependendEnableController controller = new ScopeDependendEnableController())
			using (TextBox box = new TextBox())
			{
				controller.SetValidScopes(box, SettingInheritageValidScope.Common);
				controller.SetHandleScope(box, true);
				controller.ControlEnabledStateChanging += delegate(object sender, SettingInheritageScopeDependendEnabledStateChangingEventArgs e)
				{
					// Whatever the controller computed for scope User, the value the handler
					// writes into the event args is what ends up in Enabled.
					e.ControlEnabledState = true;
				};

				controller.CurrentScope = SettingInheritageScope.User;
				Assert.True(box.Enabled);
			}
		}
	}
}
