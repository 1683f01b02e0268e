/*
 * Holds the bars of a bar manager and copies bar items between repositories. Bars is a Bar-only
 * list. An add may swap the bar for a designer-created copy, then hands each bar the collection's
 * manager. It also normalizes style flags so bar names stay unique, and it clears IsMainMenu or
 * IsToolBox from a bar when another bar in the list already has that flag. BarItemsImporter moves
 * items, images and bars from a source repository into a destination. It remaps categories, IDs
 * and image indices, and merges source bars into the destination's main menu or into a bar with
 * the same name.
 */
using System;
using System.Collections;
using CALNETEC.Collections;
using CALNETEC.ComponentModel;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
    /// <summary>
    /// A collection to store Bars.
    /// </summary>
    public class Bars : ArrayListExt
    {
        /// <summary>
        /// Set from outside this class; while it is null, Add skips the designer copy, AddHandlers
        /// leaves Manager alone and the theme rule in ValidateBarStyles is not applied.
        /// </summary>
        internal BarManager manager;

        /// <summary>
        /// Flag to determine if the styles are being validated.
        /// </summary>
        private bool validating = false;

        /// <summary>
        /// Initializes the element's collection with items of type Bar.
        /// </summary>
        public Bars() : base()
        {}

        /// <summary>
        /// Indexer to return a Bar from an index.
        /// </summary>
        public new Bar this[int index]
        {
            get
            {
                return (Bar)base[index];
            }

            set
            {
                base[index] = value;
            }
        }

        /// <summary>
        /// Adds a Bar to the collection.
        /// </summary>
        /// <param name="value">The Bar to add.</param>
        /// <returns>The index of the inserted node.</returns>
        public override int Add(object value)
        {
            // At design time, a bar that the designer host has no designer for is replaced by a
            // component created by the host, copying manager, name, style, items and separator
            // indices, so the list stores the host's instance instead of the one passed in.
            if(manager != null && manager.Designer != null && manager.Designer.DesignerHost.GetDesigner(value as System.ComponentModel.IComponent) == null)
            {
                Bar oldBar = (Bar)value;
                Bar bar = (Bar)manager.Designer.DesignerHost.CreateComponent(typeof(Bar));
                bar.Manager = oldBar.Manager;
                bar.BarName = oldBar.BarName;
                bar.BarStyle = oldBar.BarStyle;
                foreach(BarItem o in oldBar.Items)
                    bar.Items.Add(o);
                foreach(int indice in oldBar.SeparatorIndices)
                    bar.SeparatorIndices.Add(indice);
                value = bar;
            }
            return base.Add(value);
        }

        /// <summary>
        /// Adds all necessary event handlers to a node.
        /// </summary>
        /// <param name="item">The BarItem to which handlers will be added.</param>
        protected override void AddHandlers(object item)
        {
            // Only Bar instances are accepted; styles are checked before the manager is assigned,
            // so a duplicate name throws before the bar gets this collection's manager.
            if(!(item is Bar))
                throw new ArrayTypeMismatchException();
            Bar bar = item as Bar;
            ValidateBarStyles(bar);

            if(manager != null && bar.Manager != manager)
                bar.Manager = manager;
            base.AddHandlers(item);
        }

        protected override void OnItemPropertyChanged(object sender, CALNETECPropertyChangedEventArgs e)
        {
            // Re-applies the style and name rules whenever a contained bar reports a property
            // change, before the base class handles the event.
            ValidateBarStyles((Bar)sender);
            base.OnItemPropertyChanged(sender, e);
        }

        private void ValidateBarStyles(Bar newBar)
        {
            // Makes nested calls return at once, for example if a BarStyle change made below leads
            // back here through OnItemPropertyChanged.
            if(validating)
                return;

            // With a MainFrameBarManager that has themes enabled, every validated bar gets
            // RotateWhenVertical added.
            if(manager != null && manager is MainFrameBarManager && ((MainFrameBarManager)manager).ThemesEnabled)
                if((newBar.BarStyle & BarStyle.RotateWhenVertical) == 0)
                    newBar.BarStyle |= BarStyle.RotateWhenVertical;

            validating = true;
            bool isMainMenu = (newBar.BarStyle & BarStyle.IsMainMenu) > 0;
            bool isToolBox =  (newBar.BarStyle & BarStyle.IsToolBox) > 0;

            // Main menu wins over toolbox, so a style of IsMainMenu | IsToolBox becomes IsMainMenu
            // alone.
            if(isToolBox && isMainMenu)
            {
                newBar.BarStyle &= ~BarStyle.IsToolBox;
                isToolBox = false;
            }

            foreach(Bar bar in this)
            {
                if(bar != newBar)
                {
                    // Equal names throw, except when the name is empty and the new bar is in
                    // design mode; the flag is reset first so later validations are not skipped.
                    if(bar.BarName == newBar.BarName && (newBar.BarName != string.Empty || !newBar.DesignMode))
                    {
                        validating = false;
                        throw new Exception("Bar name " + newBar.BarName + " is not unique.");
                    }
                    // A bar that asked for both flags while another bar is already the main menu
                    // ends with neither: IsToolBox was dropped above and IsMainMenu is dropped
                    // here.
                    if(isMainMenu && (bar.BarStyle & BarStyle.IsMainMenu) > 0)
                        newBar.BarStyle &= ~BarStyle.IsMainMenu;
                    if(isToolBox && (bar.BarStyle & BarStyle.IsToolBox) > 0)
                        newBar.BarStyle &= ~BarStyle.IsToolBox;
                }
            }
            validating = false;
        }
    }

    /// <summary>
    /// Summary description for BarItemsImporter.
    /// </summary>
    public class BarItemsImporter
    {
        protected string miscCategoryRootName = SR.GetString("ShortMiscelaneousText");

        public BarItemsImporter()
        {}

        public virtual void ImportItems(IBarItemsRepository source, IBarItemsRepository destination)
        {
            // Create a hashtable of BarItems indexed by category.
            Hashtable categories = new Hashtable();
            foreach(object o in source.Items)
            {
                BarItem item = (BarItem)o;
                // Items are grouped by category text, not by index; Hashtable key order is
                // unspecified, so new destination categories may be appended in any order.
                string category = (string)source.Categories[item.CategoryIndex];
                ArrayList itemsOfCategory = categories[category] as ArrayList;
                if(itemsOfCategory == null)
                {
                    itemsOfCategory = new ArrayList();
                    categories[category] = itemsOfCategory;
                }
                itemsOfCategory.Add(item);
            }

            // The offset is the destination's normal image count before import, so with 5 existing
            // images a source index of 2 becomes 7.
            int firstIndex = 0; // index of the first image added from the source
            if(destination.ImageList != null)
                firstIndex = destination.ImageList.Images.Count;
            // Set when either image list was copied; item image indices are shifted only then.
            bool imagesImported = false;

            // Import the normal images.
            if(source.ImageList != null && destination.ImageList != null)
            {
                foreach(System.Drawing.Image image in source.ImageList.Images)
                    destination.ImageList.Images.Add(image, source.ImageList.TransparentColor);
                imagesImported = true;
            }

            // Import the large images.
            if(source.LargeImageList != null && destination.LargeImageList != null)
            {
                foreach(System.Drawing.Image image in source.LargeImageList.Images)
                    destination.LargeImageList.Images.Add(image, source.LargeImageList.TransparentColor);
                imagesImported = true;
            }

            // Import the items category by category.
            foreach(string category in categories.Keys)
            {
                int destinationCategoryIndex = GetDestinationCategoryIndex(destination, category);
                ArrayList itemsOfCategory = categories[category] as ArrayList;
                foreach(object o in itemsOfCategory)
                {
                    BarItem item = (BarItem)o;
                    string id = item.ID;
                    // Keeps deriving IDs with IDGenerator until the destination accepts one, so a
                    // clashing ID is renamed rather than rejected.
                    while(!destination.Items.IsValidItemID(null, id))
                        id = IDGenerator.GetNextID(id);

                    // Detaches the item from its old manager and gives it the destination category
                    // index and the chosen ID before it is added.
                    item.Manager = null;
                    item.CategoryIndex = destinationCategoryIndex;
                    item.ID = id;

                    // -1 marks an item with no image and is left unchanged.
                    if(item.ImageIndex != -1 && imagesImported)
                        item.ImageIndex += firstIndex;

                    destination.Items.Add(item);
                }
            }

            // Load the bars.
            bool loadedMainMenu = false;
            foreach(Bar bar in source.Bars)
            {
                // Only the first main-menu bar of the source merges into the destination's main
                // menu; later ones, or the first when the destination has none, fall through to
                // matching by name.
                if(!loadedMainMenu && (bar.BarStyle & BarStyle.IsMainMenu) > 0)
                {
                    loadedMainMenu = true;
                    Bar mainMenu = GetMainMenu(destination);
                    if(mainMenu != null)
                    {
                        mainMenu.MergeItems(bar);
                        continue;
                    }
                }

                Bar otherBar = GetBarFromName(bar.BarName, destination);
                if(otherBar != null)
                {
                    otherBar.MergeItems(bar);
                }
                else
                {
                    destination.Bars.Add(bar);
                }
            }
            // Bars that were added or merged are no longer listed in the source.
            source.Bars.Clear();
        }

        protected virtual Bar GetBarFromName(string barName, IBarItemsRepository repository)
        {
            foreach(Bar bar in repository.Bars)
                if(bar.BarName == barName)
                    return bar;
            return null;
        }

        protected virtual Bar GetMainMenu(IBarItemsRepository repository)
        {
            foreach(Bar bar in repository.Bars)
                if((bar.BarStyle & BarStyle.IsMainMenu) > 0)
                    return bar;
            return null;
        }

        /// <summary>
        /// Compares names through ToLower and returns the first match's position, else appends the
        /// category: with File and Edit present, "edit" gives 1 and "View" is added and gives 2.
        /// </summary>
        protected virtual int GetDestinationCategoryIndex(IBarItemsRepository destination, string category)
        {
            int i = -1;
            string lowerCase = category.ToLower();

            foreach(string s in destination.Categories)
            {
                i++;
                string categoryLower = s.ToLower();
                if(lowerCase == categoryLower)
                    return i;
            }
            destination.Categories.Add(category);
            return destination.Categories.Count - 1;
        }
    }
}
