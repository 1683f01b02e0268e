/*
 * StatusStack counts disables. Created with false, it starts with one disable, and a
 * PushPopSection holds one more until it is disposed. Popping when no disable is left does not go
 * below zero, which is why the final single push disables it again.
 */
using CALNETEC.Windows.Forms;
using Xunit;

namespace CALNETEC.Tests.WindowsForms
{
	public class StatusStackTests
	{
		[Fact]
		public void EnabledOnlyWhenEveryDisableIsReleased()
		{
			StatusStack stack = new StatusStack(false);
			Assert.False(stack.Enabled);

			using (stack.PushPopSection())
			{
				stack.PopDisable();
				Assert.False(stack.Enabled);
			}
			Assert.True(stack.Enabled);

			stack.PopDisable();
			stack.PushDisable();
			Assert.False(stack.Enabled);
		}
	}
}
