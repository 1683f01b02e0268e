/*
 * Defines the context menu of the folder tree: nine named items, built in a fixed order with
 * shortcuts, icons and separators. The name constants are the key both for the item properties
 * here and for the click switch in the tree view. That tree view also uses the properties to show,
 * hide, enable or disable the items before each popup.
 */
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Images;


namespace CALNETEC.Windows.Forms.Controls.Folders
{
	public class PELMETRAFolderNodeTreeviewContextMenu : PELMETRAContextMenuStrip
	{
		/// <summary>
		/// Each value must be unique, because items are looked up by these names and clicks are
		/// dispatched by comparing ClickedItem.Name with them.
		/// </summary>
		public const string NAME_NEW_FOLDER = "NEW_FOLDER";
		public const string NAME_OPEN = "OPEN";
		public const string NAME_PROPERTIES = "NAME_PROPERTIES";
		public const string NAME_CUT = "CUT";
		public const string NAME_PASTE = "PASTE";
		public const string NAME_MOVEOUT = "MOVEOUT";
		public const string NAME_MOVEUP = "MOVEUP";
		public const string NAME_MOVEDOWN = "MOVEDOWN";
		public const string NAME_DELETE = "DELETE";

		/// <summary>
		/// Each property looks up the item by its name through the base indexer, so it returns what
		/// PELMETRAAddItem registered under that name.
		/// </summary>
		public PELMETRAMenuItem biNewFolder
		{
			get { return this[NAME_NEW_FOLDER]; }
		}

		public PELMETRAMenuItem biOpen
		{
			get { return this[NAME_OPEN]; }
		}

		public PELMETRAMenuItem biProperties
		{
			get { return this[NAME_PROPERTIES]; }
		}

		public PELMETRAMenuItem biCut
		{
			get { return this[NAME_CUT]; }
		}

		public PELMETRAMenuItem biPaste
		{
			get { return this[NAME_PASTE]; }
		}

		public PELMETRAMenuItem biMoveOut
		{
			get { return this[NAME_MOVEOUT]; }
		}

		public PELMETRAMenuItem biMoveUp
		{
			get { return this[NAME_MOVEUP]; }
		}

		public PELMETRAMenuItem biMoveDown
		{
			get { return this[NAME_MOVEDOWN]; }
		}

		public PELMETRAMenuItem biDelete
		{
			get { return this[NAME_DELETE]; }
		}

		/// <summary>
		/// The order of the calls sets the display order; PELMETRASeparator.Yes puts a separator
		/// with the item, which groups edit, clipboard, move and delete.
		/// </summary>
		public PELMETRAFolderNodeTreeviewContextMenu()
		{
			// New folder is the only item before the first separator.
			PELMETRAAddItem(NAME_NEW_FOLDER, "Neuer Ordner", Shortcut.CtrlN, PELMETRAImageNames.WINDOWS.FolderNew7, PELMETRASeparator.No);
			PELMETRAAddItem(NAME_PROPERTIES, "Eigenschaften", Shortcut.None, PELMETRAImageNames.COMMON.Properties, PELMETRASeparator.Yes, "Eigenschaften+Umbenennen");
			PELMETRAAddItem(NAME_CUT, "Ausschneiden", Shortcut.CtrlX, PELMETRAImageNames.EDIT.Cut, PELMETRASeparator.Yes);
			PELMETRAAddItem(NAME_PASTE, "Einfügen", Shortcut.CtrlV, PELMETRAImageNames.EDIT.Paste, PELMETRASeparator.No);

			// The three move items take Keys combinations with Control and the arrow keys, unlike
			// the Shortcut values used by the other items.
			PELMETRAAddItem(NAME_MOVEOUT, "Nach aussen", Keys.Control | Keys.Left, PELMETRAImageNames.ARROWS.MovePrevious, PELMETRASeparator.Yes);
			PELMETRAAddItem(NAME_MOVEUP, "Nach oben", Keys.Control | Keys.Up, PELMETRAImageNames.ARROWS.MoveUp, PELMETRASeparator.No);
			PELMETRAAddItem(NAME_MOVEDOWN, "Nach unten", Keys.Control | Keys.Down, PELMETRAImageNames.ARROWS.MoveDown, PELMETRASeparator.No);

			PELMETRAAddItem(NAME_DELETE, "Löschen", Shortcut.Del, PELMETRAImageNames.EDIT.Delete, PELMETRASeparator.Yes);
		}
	}
}
