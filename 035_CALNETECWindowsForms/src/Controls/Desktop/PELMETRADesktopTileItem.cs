/*
 * A desktop tile control that draws an icon, a bold caption and wrapped text during background
 * painting, with the desktop node it shows kept in Tag. Layout sets restyle it through
 * OnPELMETRAApplyGUILayoutSet. Its context menu's BeforePopup and item-click events pass through
 * virtual On methods and are raised again as tile events, with the tile as sender and the handlers
 * stored in the component's Events list. Images and the bold font are loaded on first use and
 * cached in fields that Dispose releases. Moving the tile within the parent's client area writes
 * the new location back to the node.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Drawing;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.ToolTips;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
	public class PELMETRADesktopTileItem : PELMETRAPanelSelectable, IIDTaintedObject, IE2KJITToolTipProvider, IE2KGUILayoutSetAwareControl
	{
		/// <summary>
		/// Applies the current desktop layout set's item settings to this tile. Hot spot colors are
		/// applied only when the _hotSpots field is already set.
		/// </summary>
		protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
		{
			E2KGUILayoutSet.PELMETRADesktopLayoutSet layoutSet = E2KGUILayout.CurrentSet.Desktop;

			layoutSet.DesktopItem.ApplyToDesktopItem(this);

			if (_hotSpots != null)
				this.HotSpots.PELMETRAApplyColorSet(layoutSet.DesktopItem.LabelHotSpot);
		}

		/// <summary>
		/// Created on the first call and then kept, so every section pushes onto and pops from this
		/// one stack.
		/// </summary>
		private PELMETRALayoutStack _layoutStack;

		/// <summary>
		/// Suspends the layout of this tile until the returned section is disposed; nested sections
		/// resume only when the outermost one ends.
		/// </summary>
		public IDisposable PELMETRASuspendResumeLayoutSection()
		{
			if (_layoutStack == null)
				_layoutStack = new PELMETRALayoutStack(this);
			return _layoutStack.PushPopSection();
		}

		#region Custom Events - AfterPaintBackground

		/// <summary>
		/// Each event uses its own object instance as its key in Events. Add, remove and raise only
		/// match while they all use this same instance.
		/// </summary>
		private object _eventKeyAfterPaintBackground = new object();

		[Category("PELMETRATileItem")]
		public event PaintEventHandler AfterPaintBackground
		{
			add { this.Events.AddHandler(_eventKeyAfterPaintBackground, value); }
			remove { this.Events.RemoveHandler(_eventKeyAfterPaintBackground, value); }
		}

		/// <summary>
		/// True when at least one handler is attached.
		/// </summary>
		protected bool IsHookedAfterPaintBackground()
		{
			return (this.Events[_eventKeyAfterPaintBackground] != null);
		}

		/// <summary>
		/// Looks up the combined delegate by its key. With no handlers the cast gives null, and
		/// nothing is called.
		/// </summary>
		private void RaiseAfterPaintBackground(object ySender, PaintEventArgs yArgs)
		{
			PaintEventHandler handler = this.Events[_eventKeyAfterPaintBackground] as PaintEventHandler;

			if (handler != null)
				handler(ySender, yArgs);
		}

		#endregion

		#region Custom Events - PELMETRAContextMenuItemClicked

		private object _eventKeyPELMETRAContextMenuItemClicked = new object();

		[Category("PELMETRATileItem")]
		public event PELMETRAContextMenuItemClickedEventHandler PELMETRAContextMenuItemClicked
		{
			add { this.Events.AddHandler(_eventKeyPELMETRAContextMenuItemClicked, value); }
			remove { this.Events.RemoveHandler(_eventKeyPELMETRAContextMenuItemClicked, value); }
		}

		protected bool IsHookedPELMETRAContextMenuItemClicked()
		{
			return (this.Events[_eventKeyPELMETRAContextMenuItemClicked] != null);
		}

		private void RaisePELMETRAContextMenuItemClicked(object ySender, PELMETRAContextMenuItemClickedEventArgs yArgs)
		{
			PELMETRAContextMenuItemClickedEventHandler handler = this.Events[_eventKeyPELMETRAContextMenuItemClicked] as PELMETRAContextMenuItemClickedEventHandler;

			if (handler != null)
				handler(ySender, yArgs);
		}

		#endregion

		#region Custom Events - PELMETRAContextMenuBeforePopup

		private object _eventKeyPELMETRAContextMenuBeforePopup = new object();

		[Category("PELMETRATileItem")]
		public event PELMETRAContextMenuBeforePopupEventHandler PELMETRAContextMenuBeforePopup
		{
			add { this.Events.AddHandler(_eventKeyPELMETRAContextMenuBeforePopup, value); }
			remove { this.Events.RemoveHandler(_eventKeyPELMETRAContextMenuBeforePopup, value); }
		}

		protected bool IsHookedPELMETRAContextMenuBeforePopup()
		{
			return (this.Events[_eventKeyPELMETRAContextMenuBeforePopup] != null);
		}

		private void RaisePELMETRAContextMenuBeforePopup(object ySender, PELMETRAContextMenuBeforePopupEventArgs yArgs)
		{
			PELMETRAContextMenuBeforePopupEventHandler handler = this.Events[_eventKeyPELMETRAContextMenuBeforePopup] as PELMETRAContextMenuBeforePopupEventHandler;

			if (handler != null)
				handler(ySender, yArgs);
		}

		#endregion

		#region IE2KJITToolTipProvider Members

		/// <summary>
		/// Always true, so the tool tip is built when it is shown: the body is Text and the header
		/// is Caption.
		/// </summary>
		bool IE2KJITToolTipProvider.UseJITToolTipText
		{
			get { return true; }
		}

		string IE2KJITToolTipProvider.GetJITToolTipText()
		{
			return this.Text;
		}

		string IE2KJITToolTipProvider.GetJITToolTipHeader()
		{
			return this.Caption;
		}

		#endregion

		#region HotSpot-handling

		/// <summary>
		/// The 18x18 spot sits 1 pixel from the top and right edges, based on the width at the time
		/// of the call. For example, width 250 gives x = 231, covering columns 231 to 248.
		/// </summary>
		public PELMETRADrawingHotSpot AddHotSpotStandard(string yName, string yImageKeyName, string yImageKeyNameOver)
		{
			PELMETRADrawingHotSpot hsStandard = new PELMETRADrawingHotSpot(yName,
				new Rectangle(this.Width - 19, 1, 18, 18),
				yImageKeyName, yImageKeyNameOver);

			return this.HotSpots.AddHotSpot(hsStandard);
		}

		#endregion

		/// <summary>
		/// While Caption is non-empty, the paint code uses the two-block layout: caption above
		/// text.
		/// </summary>
		private string _caption = "VERGESSEN!";
		private string _imageKeyName = "FOLDER.ClosedBlue";
		/// <summary>
		/// While true, the refresh icon is drawn in place of the node image.
		/// </summary>
		private bool _refreshNeeded = true;

		/// <summary>
		/// The default menu is installed through PELMETRASetTileItemContextMenu, so its events are
		/// hooked the same way as a menu set later.
		/// </summary>
		public PELMETRADesktopTileItem()
		{
			this.Size = new Size(250, 100);
			this.Margin = new Padding(1);

			this.Borders = PELMETRABorderStyle.All;

			this.PELMETRASetTileItemContextMenu(new PELMETRATileItemContextMenu());
		}

		#region Own Methods and Properties
		/// <summary>
		/// These three defaults turn on mouse highlighting, dragging and bring-to-front on mouse
		/// down for every tile.
		/// </summary>
		protected override bool GetDefaultEnableMouseHighLighting()
		{
			return true;
		}

		protected override bool GetDefaultEnableMouseMoving()
		{
			return true;
		}

		protected override bool GetDefaultEnableBringToFrontOnMouseDown()
		{
			return true;
		}

		/// <summary>
		/// Owned resources are released only when disposing is true. The menu is disposed here
		/// as well as by the base when it is still assigned as ContextMenuStrip.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_contextMenuStrip != null)
					_contextMenuStrip.Dispose();
				// Each field is set to null after disposal, so a second Dispose call skips it.
				_contextMenuStrip = null;

				if (_bold != null)
					_bold.Dispose();
				_bold = null;

				if (_image != null)
					_image.Dispose();
				_image = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Taken from Tag when Tag carries an ID. Otherwise, for example when Tag is null, it is
		/// Guid.Empty.
		/// </summary>
		public Guid ID
		{
			get
			{
				if (this.Tag is IIDTaintedObject)
					return (this.Tag as IIDTaintedObject).ID;
				else
					return Guid.Empty;
			}
		}

		/// <summary>
		/// False when Tag holds no desktop node.
		/// </summary>
		public bool IsFolder
		{
			get
			{
				if (this.Node == null)
					return false;
				else
					return this.Node.IsFolder;
			}
		}

		public PELMETRADesktopNodeBase Node
		{
			get { return this.Tag as PELMETRADesktopNodeBase; }
		}

		/// <summary>
		/// Gives the position in the scrolled content. AutoScrollPosition is negative when
		/// scrolled: Location (10,20) with AutoScrollPosition (0,-100) gives (10,120).
		/// </summary>
		public Point GetLocation(ScrollableControl yParent)
		{
			return this.Location - new Size(yParent.AutoScrollPosition);
		}

		#region Context menu related methods/properties
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRATileItemContextMenu PELMETRATileItemMenu
		{
			get { return _contextMenuStrip; }
		}

		/// <summary>
		/// The tile owns its menu. The old menu is detached, unhooked and disposed before the new
		/// one is hooked and assigned. The argument must not be null, because subscribing to it
		/// would throw.
		/// </summary>
		public void PELMETRASetTileItemContextMenu(PELMETRATileItemContextMenu yContextMenu)
		{
			if (_contextMenuStrip != null)
			{
				// Detached first so the control holds no reference to the menu that is disposed
				// below.
				this.ContextMenuStrip = null;
				// Removing with new delegate instances works because delegates compare equal by
				// target and method.
				_contextMenuStrip.PELMETRABeforePopup -= new PELMETRAContextMenuBeforePopupEventHandler(_contextMenuStrip_PELMETRAContextMenuBeforePopup);
				_contextMenuStrip.PELMETRAMenuItemClicked -= new PELMETRAContextMenuItemClickedEventHandler(_contextMenuStrip_PELMETRAContextMenuItemClicked);

				_contextMenuStrip.Dispose();
			}

			_contextMenuStrip = yContextMenu;
			_contextMenuStrip.PELMETRABeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(_contextMenuStrip_PELMETRAContextMenuBeforePopup);
			_contextMenuStrip.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(_contextMenuStrip_PELMETRAContextMenuItemClicked);
			this.ContextMenuStrip = _contextMenuStrip;
		}

		/// <summary>
		/// Both menu handlers forward to the virtual On methods, which raise the tile events with
		/// the tile as sender.
		/// </summary>
		private void _contextMenuStrip_PELMETRAContextMenuBeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
		{
			OnPELMETRAContextMenuBeforePopup(e);
		}

		private void _contextMenuStrip_PELMETRAContextMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
		{
			OnPELMETRAContextMenuItemClicked(e);
		}

		/// <summary>
		/// An override that does not call the base method stops the tile event from being raised.
		/// </summary>
		public virtual void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
		{
			RaisePELMETRAContextMenuBeforePopup(this, e);
		}

		public virtual void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
		{
			RaisePELMETRAContextMenuItemClicked(this, e);
		}

		/// <summary>
		/// Builds left-button click arguments for the named item and calls the menu's click handler
		/// directly. A name with no item is ignored.
		/// </summary>
		public void PELMETRAPerformMenuItemClick(string yName)
		{
			if (this.PELMETRATileItemMenu[yName] != null)
			{
				PELMETRAMenuItemClickedEventArgs eArgs =
					new PELMETRAMenuItemClickedEventArgs(this.PELMETRATileItemMenu[yName], this.PELMETRATileItemMenu, MouseButtons.Left, null);
				this.PELMETRATileItemMenu.OnPELMETRAMenuItemClicked(eArgs);
			}
		}
		#endregion

		#region Caption property
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Caption
		{
			get { return _caption; }
			set
			{
				_caption = value;
				// Repaints so the new caption is drawn on the next paint.
				Invalidate();
			}
		}
		#endregion

		#region Text property
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
				Invalidate();
			}
		}
		#endregion

		#region ImageKeyName property
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ImageKeyName
		{
			get { return _imageKeyName; }
			set
			{
				// Drops the cached image so that the Image getter loads the new key on the next
				// paint.
				_imageKeyName = value;

				if (_image != null)
					_image.Dispose();
				_image = null;

				Invalidate();
			}
		}

		/// <summary>
		/// On first use, tries the 32x32 image list for the key, then falls back to
		/// GetEnsuredImage. An empty key keeps the image null, so no icon is drawn.
		/// </summary>
		private Image Image
		{
			get
			{
				if (_image == null && _imageKeyName != "")
				{
					_image = PELMETRAImageListStatifier.GetImage32x32(_imageKeyName);

					if (_image == null)
						_image = ImageListStatifier.GetEnsuredImage(_imageKeyName);
				}
				return _image;
			}
		}
		#endregion

		#region ShowLinkIcon property
		/// <summary>
		/// Loaded once and reused for every paint.
		/// </summary>
		private Image LinkIconImage
		{
			get
			{
				if (_linkIconImage == null)
					_linkIconImage = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.COMMON.ShortcutBig);

				return _linkIconImage;
			}
		}

		private Image _linkIconImage = null;
		private bool _showLinkIcon = false;

		/// <summary>
		/// Read only during background paint. The overlay appears only when the node image is
		/// drawn, not when the refresh icon is.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowLinkIcon
		{
			get { return _showLinkIcon; }
			set { _showLinkIcon = value; }
		}
		#endregion

		#region RefreshNeeded property
		private Image RefreshIconImage
		{
			get
			{
				if (_refreshIconImage == null)
					_refreshIconImage = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.HINTS.Refresh);

				return _refreshIconImage;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool RefreshNeeded
		{
			get { return _refreshNeeded; }
			set
			{
				_refreshNeeded = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Requires a PELMETRADesktopNodeBase in Tag. With any other Tag, Node is null and this
		/// throws.
		/// </summary>
		public void RefreshFromDesktopNode()
		{
			// The node fills this tile's properties itself. The repaint then shows them.
			this.Node.PELMETRARefreshTileItem(this);
			this.Invalidate();
		}

		private Image _refreshIconImage;
		#endregion

		Image _image;
		Font _bold;
		PELMETRATileItemContextMenu _contextMenuStrip;

		#region Rendering handling
		/// <summary>
		/// Built from Font on first use and cached until Dispose.
		/// </summary>
		private Font CaptionFont
		{
			get
			{
				if (_bold == null)
					_bold = new Font(this.Font, FontStyle.Bold);

				return _bold;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
		}

		/// <summary>
		/// All content is painted here: a 32-pixel icon column on the left and text to its right.
		/// With width 250 and height 100, the caption box is (32,2,216,14) and the text box is
		/// (32,16,216,82). Without a caption, the text box is (32,2,216,96).
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			Rectangle clipRect = PELMETRAGraphics.Shrink(ClientRectangle, 1, 1);

			if (RefreshNeeded)
			{
				clipRect = new Rectangle(2, 2, 32, Height);
				// DrawImageUnscaled uses only the rectangle's location and draws the image at its
				// own size, so the rectangle's width and height do not clip it.
				e.Graphics.DrawImageUnscaled(RefreshIconImage, clipRect);
			}
			else if (Image != null)
			{
				clipRect = new Rectangle(2, 2, 32, Height);
				e.Graphics.DrawImageUnscaled(Image, clipRect);

				if (ShowLinkIcon)
				{
					// The 16x16 link overlay covers the lower part of the icon, starting at
					// (2,24).
					clipRect = new Rectangle(2, 24, 16, 16);
					e.Graphics.DrawImageUnscaled(LinkIconImage, clipRect);
				}
			}

			if (_caption != "")
			{
				clipRect = new Rectangle(32, 2, Width - 32 - 2, 14);
				// NoPrefix keeps an ampersand literal instead of underlining the next character.
				// WordBreak wraps long text inside the box.
				TextRenderer.DrawText(e.Graphics, this.Caption, this.CaptionFont, clipRect, ForeColor, BackColor, TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak);

				clipRect = new Rectangle(32, 16, Width - 32 - 2, Height - 14 - 4);
				TextRenderer.DrawText(e.Graphics, this.Text, this.Font, clipRect, ForeColor, BackColor, TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak);
			}
			else
			{
				clipRect = new Rectangle(32, 2, Width - 32 - 2, Height - 4);
				TextRenderer.DrawText(e.Graphics, this.Text, this.Font, clipRect, ForeColor, BackColor, TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak);
			}

			// Runs after the icon and text are drawn, so base hooks and tile handlers paint on top
			// of them. The handlers get new arguments that share the same Graphics.
			base.OnAfterPaintBackground(e);
			RaiseAfterPaintBackground(this, new PaintEventArgs(e.Graphics, e.ClipRectangle));
		}
		#endregion

		#region Missing EventHandlers
		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);

			// The location is stored on the node only when the top-left point lies inside the
			// parent's client rectangle. For example, a drag to (-5,10) is not stored. When it is
			// stored, Tag must hold a node.
			if (this.Parent != null)
			{
				if (this.Parent.ClientRectangle.Contains(this.Location))
				{
					this.Node.TileItemLocation = this.Location;
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
		}
		#endregion

		/// <summary>
		/// Centers the tile on the cursor in parent coordinates. With the mouse at (400,300), a
		/// 250x100 tile moves to left 275, top 250. Parent must be set.
		/// </summary>
		public void CenterMousePosition()
		{
			System.Drawing.Point p = this.Parent.PointToClient(MousePosition);

			this.Left = p.X - this.Width / 2;
			this.Top = p.Y - this.Height / 2;
		}
		#endregion
	}

	/// <summary>
	/// A menu with eight items in a fixed order. The item names are the keys used by the indexer
	/// and by the bi properties.
	/// </summary>
	public class PELMETRATileItemContextMenu : PELMETRAContextMenuStrip
	{
		public PELMETRATileItemContextMenu()
		{
			PELMETRAAddItem(NAME_OPEN, "Öffnen", Shortcut.None, "", PELMETRASeparator.Yes, "");
			PELMETRAAddItem(NAME_PROPERTIES, "Eigenschaften", Shortcut.None, PELMETRAImageNames.COMMON.Properties, PELMETRASeparator.Yes, "");
			PELMETRAAddItem(NAME_CUT, "Ausschneiden", Shortcut.CtrlX, PELMETRAImageNames.EDIT.Cut, PELMETRASeparator.Yes, "");
			PELMETRAAddItem(NAME_PASTE, "Einfügen", Shortcut.CtrlV, PELMETRAImageNames.EDIT.Paste, PELMETRASeparator.No, "");
			PELMETRAAddItem(NAME_SNAP_TO_GRID, "Am Raster ausrichten", Shortcut.None, "", PELMETRASeparator.Yes, "");
			PELMETRAAddItem(NAME_ALIGN_TOP_DOWN, "Von oben nach unten", Shortcut.None, PELMETRAImageNames.VIEW.TopDown, PELMETRASeparator.Yes, "");
			PELMETRAAddItem(NAME_ALIGN_LEFT_TO_RIGHT, "Von links nach rechts", Shortcut.None, PELMETRAImageNames.VIEW.LeftToRight, PELMETRASeparator.No, "");
			PELMETRAAddItem(NAME_DELETE, "Löschen", Shortcut.None, PELMETRAImageNames.VIEW.Delete, PELMETRASeparator.Yes, "");

			// The Open item is shown in bold using a font taken from the shared cache, not one
			// created and owned here.
			biOpen.Font = E2KGUIManager.FontCache.GetFont(this.Font, FontStyle.Bold);
		}

		public const string NAME_OPEN = "OPEN";
		public const string NAME_PROPERTIES = "NAME_PROPERTIES";
		public const string NAME_CUT = "CUT";
		public const string NAME_PASTE = "PASTE";
		public const string NAME_SNAP_TO_GRID = "SNAP_TO_GRID";
		public const string NAME_ALIGN_TOP_DOWN = "ALIGN_TOP_DOWN";
		public const string NAME_ALIGN_LEFT_TO_RIGHT = "ALIGN_LEFT_TO_RIGHT";
		public const string NAME_DELETE = "DELETE";

		/// <summary>
		/// Each property looks the item up by name on every call and returns whatever the indexer
		/// gives for that name.
		/// </summary>
		public PELMETRAMenuItem biOpen { get { return this[NAME_OPEN]; } }
		public PELMETRAMenuItem biProperties { get { return this[NAME_PROPERTIES]; } }
		public PELMETRAMenuItem biCut { get { return this[NAME_CUT]; } }
		public PELMETRAMenuItem biPaste { get { return this[NAME_PASTE]; } }
		public PELMETRAMenuItem biDelete { get { return this[NAME_DELETE]; } }
		public PELMETRAMenuItem biSnapToGrid { get { return this[NAME_SNAP_TO_GRID]; } }
		public PELMETRAMenuItem biAlignTopDown { get { return this[NAME_ALIGN_TOP_DOWN]; } }
		public PELMETRAMenuItem biAlignLeftToRight { get { return this[NAME_ALIGN_LEFT_TO_RIGHT]; } }
	}
}
