/*
 * A list view row that shows either a tag section or a tag descriptor, whichever object is stored
 * in the item's Tag. ApplyColumnHeaders defines eight columns keyed by the CH_ constants.
 * OnRefreshEffectiveFromTag fills the cells in that same column order and picks the row image and
 * content-hint icon. A section row shows only its name, and the rest of its cells are blank. A
 * descriptor row fills every column, shows its section name as a tooltip, and is drawn in maroon
 * when it is not a system tag.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
//
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.Images;
using CALNETEC;
//
namespace CALNETEC.Windows.Forms.DocumentTags
{
	/// <summary>
	/// 
	/// </summary>
	public class PELMETRADocumentTagListViewItem : PELMETRAListViewItem
	{
		#region Constants (8) 

		/// <summary>
		/// 
		/// </summary>
		public const string CH_TYP = "TYP";
		/// <summary>
		/// 
		/// </summary>
		public const string CH_DISPLAYNAME = "DISPLAYNAME";
		/// <summary>
		/// 
		/// </summary>
		public const string CH_TAGNAME = "TAGNAME";
		/// <summary>
		/// 
		/// </summary>
		public const string CH_CATEGORYNAME = "CATEGORYNAME";
		/// <summary>
		/// 
		/// </summary>
		public const string CH_DESCRIPTION = "DESCRIPTION";
		/// <summary>
		/// 
		/// </summary>
		public const string CH_HELPTEXT = "HELPTEXT";
		/// <summary>
		/// 
		/// </summary>
		public const string CH_PATHNAME = "PATHNAME";
		/// <summary>
		/// 
		/// </summary>
		public const string CH_CONTENT_HINT = "CONTENT_HINT";

		#endregion Constants 

		#region Properties (2) 

		/// <summary>
		/// 
		/// </summary>
		public PELMETRADocumentTagSection Section
		{
			get
			{
				// Tag holds a single object, so at most one of Section and Descriptor is non-null
				// at a time.
				return this.Tag as PELMETRADocumentTagSection;
			}
		}
		/// <summary>
		/// 
		/// </summary>
		public PELMETRADocumentTagDescriptor Descriptor
		{
			get
			{
				return this.Tag as PELMETRADocumentTagDescriptor;
			}
		}

		#endregion Properties 

		#region Constructors (3) 

		/// <summary>
		/// 
		/// </summary>
		internal PELMETRADocumentTagListViewItem()
		{
			// Internal and without data; the list control uses it only to add the column headers.
			this.Tag = null;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="ySection"></param>
		public PELMETRADocumentTagListViewItem(PELMETRADocumentTagSection ySection)
		{
			this.Tag = ySection;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="yDescriptor"></param>
		public PELMETRADocumentTagListViewItem(PELMETRADocumentTagDescriptor yDescriptor)
		{
			this.Tag = yDescriptor;
		}

		#endregion Constructors 

		#region Public Methods (2) 

		/// <summary>
		/// 
		/// </summary>
		/// <param name="yLCB"></param>
		public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
		{
			base.ApplyColumnHeaders(yLCB);
			
			// The order of these calls fixes the column order that OnRefreshEffectiveFromTag
			// relies on: type, display name, tag name, content hint, category, description, help
			// text, path.
			yLCB.PELMETRAAddColumnHeader(PELMETRADocumentTagListViewItem.CH_TYP, "Typ", 60, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Typ", "");
			yLCB.PELMETRAAddColumnHeader(PELMETRADocumentTagListViewItem.CH_DISPLAYNAME, "Anzeigename", 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Anzeigename", "");
			yLCB.PELMETRAAddColumnHeader(PELMETRADocumentTagListViewItem.CH_TAGNAME, "Tagname", 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Tagname", "");
			// Marked as an image-key column, which matches the AddImage call made for this
			// position when a descriptor row is filled.
			yLCB.PELMETRAAddColumnHeader(PELMETRADocumentTagListViewItem.CH_CONTENT_HINT, "CH", 30, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Content-Hint", "").ColumnTyp = PELMETRAListViewColumnType.ImageKeyPath;
			yLCB.PELMETRAAddColumnHeader(PELMETRADocumentTagListViewItem.CH_CATEGORYNAME, "Kategorie", 100, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Kategorie", "");
			yLCB.PELMETRAAddColumnHeader(PELMETRADocumentTagListViewItem.CH_DESCRIPTION, "Beschreibung", 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Beschreibung", "");
			yLCB.PELMETRAAddColumnHeader(PELMETRADocumentTagListViewItem.CH_HELPTEXT, "Hilfetext", 100, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Hilfetext", "");
			yLCB.PELMETRAAddColumnHeader(PELMETRADocumentTagListViewItem.CH_PATHNAME, "Path", 100, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Path", "");
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="yTag"></param>
		/// <param name="yClearInternalSubItemsAfterwards"></param>
		/// <returns></returns>
		public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
		{
			// The section is checked first; a descriptor is used only when Tag is not a section.
			if (this.Section != null)
			{
				this.ImageKeyPath = this.Section.ImageKeyName;

				// The first cell holds no text; that column is represented by the ImageKeyPath set
				// just above.
				this.Text = "";
				this.Add(this.Section.Name);

				this.AddBlank();
				this.AddBlank();
				this.AddBlank();
				this.AddBlank();
				this.AddBlank();
				this.AddBlank();
				this.AddBlank();
			}
			else
			if (this.Descriptor != null)
			{
				// An empty image key falls back to the generic Tags image.
				if (this.Descriptor.ImageKeyName != "")
				{
					this.ImageKeyPath = this.Descriptor.ImageKeyName;
				}
				else
				{
					this.ImageKeyPath = PELMETRAImageNames.TEXT.Tags;
				}
				this.Text = "";
				this.Add(this.Descriptor.DisplayName);
				this.Add(this.Descriptor.TagNameHulled);

				// Picks the content-hint icon. Any other hint gets a blank cell, so the cells that
				// follow still line up with their columns.
				switch (this.Descriptor.ContentHint)
				{
					default:
						this.AddBlank();
						break;
					case PELMETRADocumentTagContentType.PELMETRADocDocument:
						this.AddImage(PELMETRAImageNames.TEXT.Tags);
						break;
					case PELMETRADocumentTagContentType.PlainText:
						this.AddImage(PELMETRAImageNames.DOCUMENT.Empty);
						break;
					case PELMETRADocumentTagContentType.RTFText:
						this.AddImage(PELMETRAImageNames.TEMPLATES.WordTbs);
						break;
				}

				this.Add(this.Descriptor.CategoryName);
				this.Add(this.Descriptor.Description);
				this.Add(this.Descriptor.HelpText);
				this.Add(this.Descriptor.Path);

				// The tooltip shows the descriptor's section name.
				this.ToolTipText = this.Descriptor.SectionName;
			}
			// Non-system descriptors are drawn in maroon; sections and system tags keep the
			// default color.
			if (this.Descriptor != null && !this.Descriptor.IsSystem)
				this.ForeColor = Color.Maroon;

			yClearInternalSubItemsAfterwards = true;
			// Always reports success. This includes a Tag that is neither a section nor a
			// descriptor, in which case no cells are added.
			return true;
		}
		#endregion Public Methods 
	}

}
