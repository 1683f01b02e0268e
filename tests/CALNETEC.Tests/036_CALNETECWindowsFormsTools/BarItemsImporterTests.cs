/*
 * Checks that importing bar items moves items, categories, images and bars from one bar manager
 * into another. CreateManager gives a manager an image list with the given number of blank 16x16
 * images, so image indices can be checked after the import. AddItem creates an item with an ID, a
 * category and an image index and adds it to the manager. The destination already holds the same
 * category in other case, a clashing Save item, a main menu and a Tools bar.
 */
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Tools.XPMenus;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsTools
{
	public class BarItemsImporterTests
	{
		private static BarManager CreateManager(int imageCount)
		{
			BarManager manager = new BarManager(null, null);
			manager.ImageList = new ImageList();
			for(int i = 0; i < imageCount; i++)
				manager.ImageList.Images.Add(new Bitmap(16, 16));
			return manager;
		}

		private static BarItem AddItem(BarManager manager, string id, int category, int imageIndex)
		{
			BarItem item = new BarItem(id);
			item.ID = id;
			item.CategoryIndex = category;
			item.ImageIndex = imageIndex;
			manager.Items.Add(item);
			return item;
		}

		[Fact]
		public void ItemsCategoriesImagesAndBarsMoveIntoTheDestination()
		{
			BarManager source = CreateManager(2);
			source.Categories.Add("Datei");
			source.Categories.Add("Extras");
			// Save uses source image 1, and Options has no image (-1).
			BarItem save = AddItem(source, "Save", 0, 1);
			BarItem options = AddItem(source, "Options", 1, -1);
			Bar sourceMenu = new Bar(source, "Menu");
			sourceMenu.BarStyle = BarStyle.IsMainMenu;
			sourceMenu.Items.Add(save);
			source.Bars.Add(sourceMenu);
			Bar sourceTools = new Bar(source, "Tools");
			sourceTools.Items.Add(options);
			source.Bars.Add(sourceTools);
			Bar extra = new Bar(source, "Extra");
			source.Bars.Add(extra);

			BarManager destination = CreateManager(5);
			destination.Categories.Add("DATEI");
			// This item already uses the ID Save, so the imported Save has to be renamed.
			AddItem(destination, "Save", 0, 0);
			Bar destinationMenu = new Bar(destination, "Main");
			destinationMenu.BarStyle = BarStyle.IsMainMenu;
			destination.Bars.Add(destinationMenu);
			Bar destinationTools = new Bar(destination, "Tools");
			destination.Bars.Add(destinationTools);

			new BarItemsImporter().ImportItems(source, destination);

			// Categories match without case; a new one is appended.
			Assert.Equal(2, destination.Categories.Count);
			Assert.Equal(0, save.CategoryIndex);
			Assert.Equal(1, options.CategoryIndex);
			// A clashing ID is counted up; image indices shift by the destination's 5 images.
			Assert.Equal("Save1", save.ID);
			// Source index 1 plus the 5 destination images gives 6, while -1 stays -1. The
			// destination ends with 7 images, its own 5 and both source images.
			Assert.Equal(6, save.ImageIndex);
			Assert.Equal(-1, options.ImageIndex);
			Assert.Equal(7, destination.ImageList.Images.Count);
			// The imported item's Manager now refers to the destination.
			Assert.Same(destination, save.Manager);
			// The main menu and the bar of the same name are merged, the other bar moves over.
			Assert.True(destinationMenu.Items.Contains(save));
			Assert.True(destinationTools.Items.Contains(options));
			Assert.True(destination.Bars.Contains(extra));
			// Three bars remain, Main, Tools and the moved Extra, and the source keeps none.
			Assert.Equal(3, destination.Bars.Count);
			Assert.Empty(source.Bars);
		}
	}
}
