/*
 * Tests that a MainFrameBarManager, once initialised around a form, registers itself for that form
 * and adds a ToolStrip that mirrors its bar's items, separators, clicks and enabled state.
 * Clearing its Form removes both the strip and the registration.
 */
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Tools.XPMenus;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsTools
{
	public class MainFrameBarManagerTests
	{
		[Fact]
		public void BarsShowOnTheFormAndFollowTheirItems()
		{
			using(Form form = new Form())
			{
				MainFrameBarManager manager = new MainFrameBarManager(null, form);
				// BeginInit and EndInit bracket the bar setup, and the strip is read only after
				// EndInit.
				manager.BeginInit();
				Bar bar = new Bar(manager, "ToolBar");
				BarItem save = new BarItem("Save");
				StaticBarItem changed = new StaticBarItem();
				changed.Text = "changed";
				bar.Items.AddRange(new BarItem[] { save, changed });
				// Separator index 1 puts a separator before the second item, so the strip holds
				// Save, a separator and changed: three entries, with the separator at position 1.
				bar.SeparatorIndices.Add(1);
				manager.Bars.Add(bar);
				manager.EndInit();

				Assert.Same(manager, BarManager.GetManagerFromForm(form));
				// The bar's strip is taken to be the control added to the form last.
				ToolStrip strip = (ToolStrip)form.Controls[form.Controls.Count - 1];
				Assert.Equal(3, strip.Items.Count);
				Assert.IsType<ToolStripSeparator>(strip.Items[1]);

				int clicks = 0;
				save.Click += delegate { clicks++; };
				strip.Items[0].PerformClick();
				Assert.Equal(1, clicks);
				save.Enabled = false;
				Assert.False(strip.Items[0].Enabled);

				// A hidden item takes the separator of its group with it.
				changed.Visible = false;
				Assert.Equal(2, strip.Items.Count);

				manager.Form = null;
				Assert.False(form.Controls.Contains(strip));
				Assert.Null(BarManager.GetManagerFromForm(form));
			}
		}
	}
}
