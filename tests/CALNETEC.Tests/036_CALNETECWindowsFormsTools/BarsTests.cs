/*
 * Checks the rules the Bars collection enforces when bars are added: unique bar names, at most one
 * main menu and one tool box, and the style a themed main frame manager gives its bars.
 */
using System;
using CALNETEC.Windows.Forms.Tools.XPMenus;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsTools
{
	public class BarsTests
	{
		[Fact]
		public void BarNamesStayUniqueOnAddAndRename()
		{
			Bars bars = new Bars();
			Bar menu = new Bar(null, "Menu");
			Bar tools = new Bar(null, "Tools");
			bars.Add(menu);
			bars.Add(tools);

			// A duplicate name throws on add and the collection keeps its two bars; renaming a bar
			// to a taken name throws as well.
			Assert.Throws<Exception>(() => bars.Add(new Bar(null, "Menu")));
			Assert.Equal(2, bars.Count);
			Assert.Throws<Exception>(() => tools.BarName = "Menu");
			// Adding a value that is not a Bar, here a string, throws ArrayTypeMismatchException.
			Assert.Throws<ArrayTypeMismatchException>(() => bars.Add("Menu"));
		}

		[Fact]
		public void OnlyOneMainMenuAndOneToolBoxAndMainMenuWinsOverToolBox()
		{
			Bars bars = new Bars();
			Bar both = new Bar(null, "A");
			both.BarStyle = BarStyle.IsMainMenu | BarStyle.IsToolBox;
			bars.Add(both);
			// A bar marked as both main menu and tool box keeps only the main menu flag.
			Assert.Equal(BarStyle.IsMainMenu, both.BarStyle);

			Bar secondMenu = new Bar(null, "B");
			secondMenu.BarStyle = BarStyle.IsMainMenu | BarStyle.Visible;
			bars.Add(secondMenu);
			// A second main menu loses that flag but keeps its other flags, such as Visible.
			Assert.Equal(BarStyle.Visible, secondMenu.BarStyle);

			Bar toolBox = new Bar(null, "C");
			toolBox.BarStyle = BarStyle.IsToolBox;
			bars.Add(toolBox);
			Bar secondToolBox = new Bar(null, "D");
			secondToolBox.BarStyle = BarStyle.IsToolBox;
			bars.Add(secondToolBox);
			Assert.Equal(BarStyle.IsToolBox, toolBox.BarStyle);
			// A second tool box likewise loses its flag, which leaves None.
			Assert.Equal(BarStyle.None, secondToolBox.BarStyle);
		}

		[Fact]
		public void ThemedMainFrameManagerMakesItsBarsRotateWhenVertical()
		{
			MainFrameBarManager manager = new MainFrameBarManager(null, null);
			manager.ThemesEnabled = true;
			Bar bar = new Bar(null, "Tools");
			manager.Bars.Add(bar);

			Assert.Same(manager, bar.Manager);
			// Adding the bar to a themed MainFrameBarManager sets the bar's Manager and gives it
			// the style RotateWhenVertical.
			Assert.Equal(BarStyle.RotateWhenVertical, bar.BarStyle);
		}
	}
}
