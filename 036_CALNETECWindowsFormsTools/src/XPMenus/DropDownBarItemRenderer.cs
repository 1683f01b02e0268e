/*
 * Renders a toolbar or menu item that opens a popup, either a child menu grid or a popup control
 * container, with an optional arrow area at its trailing edge. Mouse handlers move the pointer by
 * the width of the arrow area so that the same Bounds test tells a press on the button part from a
 * press on the arrow. Setting ShowingDropDown ties into ShowDropDown and HideDropDown, and the
 * open popup is tracked in popupChild until ChildClosing clears it. Paint overrides change colors,
 * borders and the text rectangle according to the HotTrack, Active, Checked and ShowingDropDown
 * state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Grid;
using CALNETEC.Windows.Forms.Design;
using CALNETEC.Windows.Forms.Design.Fontselection;
using CALNETEC.Windows.Forms.Design.Editors;


namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <exclude/>
	[CALNETEC.Documentation.DocumentationExclude]
	public class DropDownBarItemRenderer : BarItemRenderer, IDropDownItem
	{


		/// <summary>
		/// instance of popup child
		/// </summary>
		protected IPopupChild   popupChild = null;

		/// <summary>
		/// popup parent
		/// </summary>
		protected IPopupParent popupParent = null;

		
		public DropDownBarItemRenderer(IBarRenderer parent) : base(parent)
		{
			// The bar renderer also serves as popup parent, and KeyboardMessage forwards keys to
			// it.
			this.popupParent = parent;
		}
		


		public override bool Active 
		{
			get 
			{
				return base.Active;
			}
			set 
			{
				// The old value is read from _active before the base setter changes it, so the
				// popup is closed only when the item really goes inactive, not on repeated sets.
				if (this._active != value)
				{
					base.Active = value;
					if (!this._active) ShowingDropDown = false;
				}
			}
		}




		/// <summary>
		/// Returns true if drop down area should be drawn
		/// </summary>
		protected bool ShouldDrawDropDown()
		{
			// An arrow area is omitted only for a ParentBarItem on a main menu that is not
			// drop-down style. Every other item reserves the area.
			bool isDropDown = IsItemDropDownStyle(this.BarItem);

			if (this.BarItem is ParentBarItem && !isDropDown && IsParentMainMenu) 
				return false;

			return true; 

		}




		public override bool ShouldDrawText()
		{
			bool isDropDown = IsItemDropDownStyle(this.BarItem);

			// Main-menu parent items without drop-down style always show their caption, whatever
			// the base class decides.
			if (this.BarItem is ParentBarItem && !isDropDown && IsParentMainMenu) 
				return true;

			return base.ShouldDrawText ();
		}



		protected override bool ShouldDrawImage()
		{
			bool isDropDown = IsItemDropDownStyle(this.BarItem);

			// The image is suppressed only when such a main-menu item has text to show, so an item
			// with an empty caption still draws its image.
			if (this.BarItem is ParentBarItem && !isDropDown && IsParentMainMenu &&
				this.BarItem.Text.Length != 0
				) 
				return false;

			return base.ShouldDrawImage();
		}



		/// <summary>
		/// Computes and returns the size preferred by the menu item
		/// </summary>
		/// <returns>SizeF containing the preferred size</returns>
		public override SizeF GetPreferredSize(IGraphicsProvider gp)
		{
			SizeF preferredSize = base.GetPreferredSize(gp);
			
			if (ShouldDrawDropDown())
			{
				// The arrow area is added along the bar's length: to the width on horizontal bars
				// and to the height when the bar is docked Left or Right.
				if (this.parent.Alignment != CommandBarDockState.Left && this.parent.Alignment != CommandBarDockState.Right) 
					preferredSize.Width += GetDropDownAreaWidth();
				else
					preferredSize.Height += GetDropDownAreaWidth();
			}
				
			return preferredSize;
		}



		/// <summary>
		/// Adjusts the point to take into account the drop down area
		/// if BarItem has drop-down style.
		/// </summary>
		private Point OffsetPointByDropDownArea(Point point)
		{
			if (ShouldDrawDropDown())
			{
				// Moves the point away from the arrow area so a press inside that area falls
				// outside Bounds. For example, with Bounds spanning x 0..60 and an arrow width
				// plus PadX of 14, a press at x 50 moves to 64 and counts as an arrow press, while
				// x 40 moves to 54 and stays on the button part. On vertical bars Y is reduced
				// instead, so points within that distance of the top edge leave Bounds.
				if (this.parent.Alignment != CommandBarDockState.Left && this.parent.Alignment != CommandBarDockState.Right) 
					point.X += GetDropDownAreaWidth() + PadX;
				else
					point.Y -= GetDropDownAreaWidth() + PadY;
			}

			return point;
		}



		internal static bool IsItemDropDownStyle(BarItem barItem)
		{
			// True only for items that implement IParentBarItem with ParentStyle DropDown. A plain
			// BarItem or a null reference gives false.
			if (barItem is IParentBarItem && 
				((IParentBarItem) barItem).ParentStyle == ParentBarItemStyle.DropDown
				)
				return true;

			return false;
		}



		public override void OnMouseDown(Point pointMouseDown)
		{
			// Disabled items ignore the mouse except while the bar is being customized.
			if (!this.BarItem.Enabled && !this.parent.Customizing)
				return;

			if (!this.ShowingDropDown) 
			{
				this.Active = true;

				// For drop-down style items outside customizing, only a press on the arrow area
				// opens the popup. A press on the button part just activates the item, and
				// OnMouseUp then turns it into a click.
				if (!parent.Customizing && IsItemDropDownStyle(this.BarItem)) 
				{
					pointMouseDown = OffsetPointByDropDownArea(pointMouseDown);
					if (!this.Bounds.Contains(pointMouseDown)) 
					{
						this.ShowingDropDown = true;
					}
				}
				else 
				{
					this.ShowingDropDown = true;
				}
			}
			else if (this.parent.Customizing) 
			{
				// While customizing, a second press on an open item closes its popup and
				// deactivates it.
				this.ShowingDropDown = false;
				this.Active = false;
			}
		}


		public override void OnMouseUp(Point pointMouseUp)
		{
			if (!this.BarItem.Enabled && !this.parent.Customizing)
				return;

			// Releasing the mouse while the popup is open leaves it open.
			if (this.ShowingDropDown) 
			{
				return;
			}
			else 
			{
				bool dispatchEvent = false;

				// Only drop-down style items can fire a click from here, and only when the release
				// lands on the button part. Releases over the arrow area, or on other item kinds,
				// only deactivate the item.
				if (IsItemDropDownStyle(this.BarItem)) 
				{
					pointMouseUp = OffsetPointByDropDownArea(pointMouseUp);

					if (this.Bounds.Contains(pointMouseUp))
						dispatchEvent = true; 
				}
			
				if (!this.ShowingDropDown) this.Active = false;
			
				if (dispatchEvent)
					this.parent.DelayedPerformClickOnBarItem = this.BarItem; //eventually dispatching Click on BarItem
			}
		}

		public override void OnMouseMove(Point pointMouseMove)
		{
			if (!this.BarItem.Enabled) 
				return;

			if (this.ShowingDropDown) 
				return;

			// Hot tracking for drop-down style items follows only the button part, because of the
			// same point offset used for presses.
			if (IsItemDropDownStyle(this.BarItem))
				pointMouseMove = OffsetPointByDropDownArea(pointMouseMove);

			this.HotTrack = this.Bounds.Contains(pointMouseMove);
		}



		protected override void DrawTextAndImage(System.Drawing.Graphics g, 
			RectangleF rectTextAndImage, Font textFont, Brush textBrush, Color bgColor, 
			DrawItemState state)
		{
			base.DrawTextAndImage (g, rectTextAndImage, textFont, textBrush, bgColor, state);

			// The arrow is drawn after the base text and image, and only when the text area is not
			// empty.
			if (rectTextAndImage.Width <= 0 || rectTextAndImage.Height <= 0) 
				return;

			// With active XP themes outside the main menu, DrawBackground draws the split-button
			// theme parts, so no arrow is drawn here.
			if (XPThemes.IsThemedOS && XPThemes.IsThemeActive && this.ThemesEnabled && !this.IsParentMainMenu && IsItemDropDownStyle(this.BarItem))
					return;

			if (ShouldDrawDropDown())
			{
				// The graphics state is saved because the transform is reset and the smoothing
				// mode is changed. Restoring it keeps these changes from reaching later painting.
				GraphicsState state1 = g.Save();
				g.ResetTransform();
				g.SmoothingMode = SmoothingMode.HighQuality;
				RectangleF rect = BarRenderer.ApplyTransform(g, this.parent.Alignment, this.parent.Bar.BarStyle, this.Bounds, false);

				float arrYOf = rect.Top + rect.Height /2 + (int) (MenuComboButton.GetDropDownArrowHeight()/2) + 1;
				arrYOf = (float) Math.Ceiling(arrYOf);
				RectangleF oldRect = rect;

				// The arrow rectangle is right-aligned inside the transformed bounds, 2 pixels in
				// from the right edge, with the arrow area's width.
				rect.X = rect.Right - GetDropDownAreaWidth() - 2;
				rect.Width  = GetDropDownAreaWidth();

				Point[] bounds = MenuComboButton.GetDropDownBorderBounds(Rectangle.Ceiling(rect));
				GraphicsPath path = new GraphicsPath();
				path.AddLines(bounds);

				Color color = SystemColors.ControlText;
				// Disabled items draw the arrow in GrayText instead of ControlText.
				if ((state & DrawItemState.Disabled) > 0) color = SystemColors.GrayText;
				
				using (Brush b = new SolidBrush(color))
				{
					using (Region r = new Region(path))
					{
						g.FillRegion(b, r);
					}
				}

				g.Restore(state1);
			}
		}





		protected override RectangleF GetDrawingBounds()
		{
			RectangleF bounds = this.Bounds;

			// Hot or active text-only items draw in a rectangle moved down 1 pixel and shortened
			// by 3, so its bottom rises by 2 pixels.
			if ((this.HotTrack || this.Active) && this.IsTextOnly()) 
			{
				bounds.Y += 1;
				bounds.Height -= 3;
			}
			
			return bounds;
		}




		protected override RectangleF GetTextAndImageRect(Graphics g, Rectangle clippingRect)
		{
			RectangleF rectTextAndImage = base.GetTextAndImageRect (g, clippingRect);

			if (ShouldDrawDropDown())
			{
				// Narrows the text and image area by the arrow width so the caption does not run
				// under the arrow.
				rectTextAndImage.Width -= GetDropDownAreaWidth();
			}
				
			return rectTextAndImage;
		}




		protected override Color GetBGColor()
		{
			Color backColor = this.parent.GetBarControl().GetControl().BackColor;

			// The selection colors apply only while the popup is closed. An open item keeps the
			// control's back color, or the checked tint.
			if ((this.HotTrack || this.Active) && !ShowingDropDown) 
			{
				if (this.Style != VisualStyle.Office2003) 
				{
					backColor = MenuColors.SelColor;
					if (this.BarItem.Checked) backColor = MenuColors.CheckedSelColor;
				}
				else 
				{
					backColor = Office2003Colors.SelColor;
					if (this.BarItem.Checked) backColor = Office2003Colors.CheckedSelColor;
				}
			} 
			else 
			{
				if (this.Style != VisualStyle.Office2003) 
				{
					// A checked item that is not hot uses the control's back color at alpha 80.
					// Office2003 uses a darkened checked selection color instead.
					if (this.BarItem.Checked) backColor = Color.FromArgb(80, backColor);
				}
				else 
				{
					if (this.BarItem.Checked) backColor = System.Windows.Forms.ControlPaint.Dark(Office2003Colors.CheckedSelColor);
				}
			}

			return backColor;
		}


		protected override Color GetForeColor(DrawItemState state)
		{
			Color foreColor = this.parent.GetBarControl().UseControlForeColor ? this.parent.GetBarControl().GetControl().ForeColor : MenuColors.MenuTextColor;

			// The disabled color takes precedence over the active text color.
			if ( (state & DrawItemState.Disabled ) > 0) 
			{
				foreColor = MenuColors.DisabledToolbarItemTextColorBase;
			}
			else if (this.HotTrack && this.Active && !ShowingDropDown) 
			{
				foreColor = MenuColors.MenuActiveTextColor;
			}

			return foreColor;
		}



//This is an alternative way to determine which theme state is IsMouseDown in this case
		protected override bool IsMouseDown()
		{
			if (this.HotTrack && this.Active && !ShowingDropDown) 
				return true;
			
			return false;
		}


		/// <summary>
		/// Draws the background of this BarItem.
		/// </summary>
		/// <param name="drawItemInfo">Draw arguments</param>
		/// <param name="useThemes">Specifies whether themes are used</param>
		protected override void DrawBackground(DrawToolbarItemEventArgs drawItemInfo, bool useThemes)
		{
			// In the themed branch, drop-down style items are painted as two theme parts: a button
			// part and an arrow part. The arrow part covers the arrow width plus PadX at the
			// right.
			if (CALNETEC.Windows.Forms.XPThemes.IsThemedOS && CALNETEC.Windows.Forms.XPThemes.IsThemeActive && ThemesEnabled && !IsParentMainMenu) 
			{
				if (!IsItemDropDownStyle(this.BarItem))
					base.DrawBackground(drawItemInfo, useThemes);
				else 
				{
					ThemedToolBarDrawing toolBarDrawing = parent.GetBarControl().ThemedDrawing;
					Rectangle r = drawItemInfo.Bounds;
					Rectangle rButton = r;

					rButton.Width = r.Width - this.GetDropDownAreaWidth() - BarItemRenderer.PadX;

					int state = GetCurrentThemeState(drawItemInfo);

					// While the popup is open, both parts are drawn with fixed state values
					// instead of the state derived from the mouse.
					if (ShowingDropDown) 
						state = 2;

					toolBarDrawing.DrawButton(drawItemInfo.Graphics, 3 /*SPLITBUTTON*/, state, rButton);

					// The arrow part starts where the button part ends and takes the rest of the
					// width, so the two parts cover the item exactly.
					Rectangle rDropDown = new Rectangle(rButton.Right, r.Y, r.Width - rButton.Width, r.Height);

					if (ShowingDropDown) 
						state = 3;

					toolBarDrawing.DrawButton(drawItemInfo.Graphics, 4 /*SPLITBUTTONDROPDOWN*/, state, rDropDown);
				}
			}
			else 
			{
				base.DrawBackground (drawItemInfo, useThemes);

				if (this.HotTrack && this.Active && !ShowingDropDown) 
				{
					//fill in bg color when the Active item is hot tracked and drop down is not showing
					Rectangle r = drawItemInfo.Bounds;
					
					Color c = Color.Empty;
					if (this.Style != VisualStyle.Office2003)
						c = MenuColors.PressedSelColor;
					else
						c = Office2003Colors.PressedSelColor;

					Brush bgBrush = new SolidBrush(c);
					try 
					{
						// For drop-down style items the pressed fill stops short of the arrow
						// area. This uses the same width plus PadX as the divider line in
						// DrawBorders.
						if (IsItemDropDownStyle(this.BarItem))
							r.Width -= GetDropDownAreaWidth() + BarItemRenderer.PadX;

						drawItemInfo.Graphics.FillRectangle(bgBrush, r);
					}
					finally 
					{
						if (bgBrush != null)
							bgBrush.Dispose();
					}
				}
				else if (this.ShowingDropDown) 
				{
					// An open item gets a vertical gradient only in the Office2003 style. Other
					// styles keep the base background.
					if (this.Style == VisualStyle.Office2003) 
					{
						Rectangle r = drawItemInfo.Bounds;
						Brush bgBrush = new LinearGradientBrush(r, Office2003Colors.MenuMarginColorLight, Office2003Colors.MenuMarginColorDark, LinearGradientMode.Vertical);

						try 
						{
							drawItemInfo.Graphics.FillRectangle(bgBrush, r);
						}
						finally 
						{
							if (bgBrush != null)
								bgBrush.Dispose();
						}						
					}
				}
			}
		}



		protected override void DrawBorders(DrawToolbarItemEventArgs drawItemInfo, bool useThemes)
		{
			// Themed parts draw their own edges, so flat borders are skipped when XP themes apply
			// outside the main menu.
			if (XPThemes.IsThemedOS && XPThemes.IsThemeActive && ThemesEnabled && !IsParentMainMenu)
				return;

			Graphics g = drawItemInfo.Graphics;

			// && binds tighter than ||, so a checked item always gets its borders, even while its
			// popup is open.
			if ((this.HotTrack || this.Active) && !ShowingDropDown || this.BarItem.Checked) 
			{
				base.DrawBorders (drawItemInfo, useThemes);

				if (IsItemDropDownStyle(this.BarItem))
				{
					Rectangle  r = drawItemInfo.Bounds;
					
					Color c = Color.Empty;
					if (this.Style != VisualStyle.Office2003)
						c = MenuColors.SelBorderColor;
					else
						c = Office2003Colors.SelBorderColor;

					Pen border = new Pen(c);
					try 
					{
						// A vertical divider separates the button part from the arrow area, at the
						// same x where the pressed fill in DrawBackground ends.
						float x = r.Right - 1 - GetDropDownAreaWidth() - BarItemRenderer.PadX;
						g.DrawLine(border, x, r.Top, x, r.Bottom - 1);
					}
					finally 
					{
						if (border != null)
							border.Dispose();
					}
				}
			}
	
			if (ShowingDropDown) 
			{
				Color c = Color.Empty;
				if (this.Style != VisualStyle.Office2003)
					c = MenuColors.DropDownBorderColor;
				else
					c = Office2003Colors.DropdownBorderColor;
				
				Rectangle r = drawItemInfo.Bounds;
				
				// Width and height are reduced by 1 because DrawRectangle covers one pixel more
				// than the rectangle's size.
				r.Width -= 1;
				r.Height -= 1;

				Pen p = new Pen(c, 1);
				try 
				{
					g.DrawRectangle(p, r);
				}
				finally 
				{
					if (p != null)
						p.Dispose();
				}
			}
		}



		public bool IsShowing()
		{
			// The item counts as showing only while a popup child is held and reports itself as
			// showing.
			if (popupChild != null && this.popupChild.IsShowing()) 
				return true;

			return false;
		}


		protected override bool ShowDropDown()
		{
			// Returns at once if a popup is already open, so repeated calls do not stack popups.
			if (IsShowing()) 
				return true;

			Graphics g = parent.GetBarControl().GetGraphics();
			RectangleF boundsTransf = BarRenderer.ApplyTransform(g, this.parent.Alignment, this.parent.Bar.BarStyle, this.Bounds, false);
			g.Dispose();

			if (this.BarItem is ParentBarItem)
			{
				ParentBarItem pitem = this.BarItem as ParentBarItem;

				// A ToolbarListBarItem does not open its children while the bar is customizing.
				// Other parent items do.
				if (!(pitem is ToolbarListBarItem) || !this.parent.Customizing)
					this.popupChild = ShowChildrenUI(pitem, this.parent);
			}
			else if (this.BarItem is DropDownBarItem)
			{
				if (!this.parent.Customizing)
				{
					DropDownBarItem pitem = this.BarItem as DropDownBarItem;

					PopupControlContainer popupContainer = pitem.PopupControlContainer;

					// popupChild is set before ShowPopup so that IsShowing and HideDropDown can
					// reach the container.
					popupChild = popupContainer;

					popupContainer.PopupParent = this.parent;
					popupContainer.ShowPopup(Point.Empty);
				}
			}

			// The result reflects whether a popup actually opened. It is false, for example, for a
			// DropDownBarItem while customizing.
			return IsShowing();
		}


		public virtual IPopupChild ShowChildrenUI(ParentBarItem item, IPopupParent parentUI)
		{
			// Takes a menu grid from the factory and shows it for the item's children. The `as`
			// cast returns null if the grid is not an IPopupChild.
			MenuGrid ctrl = XPMenuGridFactory.GetMenuGridToDeploy();

			ctrl.Show( item, Point.Empty, parentUI, this.showDefaultSelectionInDropdown);
			return ctrl as IPopupChild;
		}






		public virtual bool KeyboardMessage(ref Message m)
		{
			// Keys go to the popup parent only if it implements INeedKeyboardMessages. Otherwise
			// the message is reported as not handled.
			if (this.popupParent is INeedKeyboardMessages)
			{
				INeedKeyboardMessages inkm = (INeedKeyboardMessages) this.popupParent;
				return inkm.KeyboardMessage(ref m);
			}

			return false;
		}



		public virtual void ChildClosing(IPopupChild  childUI, PopupCloseType popupCloseType)
		{

			// Clearing both values lets IsShowing return false and lets the next press reopen the
			// popup.
			this.popupChild = null;
			this.ShowingDropDown = false;

		}

		
		public virtual void AfterChildClosing()
		{}


		protected override void HideDropDown()
		{
			if (this.popupChild != null)
			{
				// Asks an open popup to close with PopupCloseType.Expected. Nothing happens when
				// no popup is held.
				this.popupChild.HidePopup(PopupCloseType.Expected);
			}
		}


		public virtual Point[] GetBorderOverlapCue(PopupRelativeAlignment rAlign)
		{
			// The item's drawing bounds are transformed for the bar's alignment and converted to
			// screen coordinates before the overlap cue is computed.
			Graphics g = this.parent.GetBarControl().GetGraphics();
			RectangleF boundsTransf = BarRenderer.ApplyTransform(g, this.parent.Alignment, this.parent.Bar.BarStyle, GetDrawingBounds(), false);
			g.Dispose();
			
			Control ctrl = this.parent.GetBarControl().GetControl();
			
			Rectangle controlRect = ctrl.RectangleToScreen(Rectangle.Ceiling(boundsTransf));

			return PopupUtils.ComputeDefaultBorderOverlapCue(rAlign, controlRect);
		}


		public Point   GetLocationForPopupAlignment(PopupRelativeAlignment prevAlign, out PopupRelativeAlignment newAlign)
		{
			Graphics g = this.parent.GetBarControl().GetGraphics();
			RectangleF boundsTransf = BarRenderer.ApplyTransform(g, this.parent.Alignment, this.parent.Bar.BarStyle, this.GetDrawingBounds(), false);
			g.Dispose();
			
			Control ctrl = this.parent.GetBarControl().GetControl();
			
			// The popup location is computed in the bar control's client coordinates from the
			// bar's first alignment preference, with AapRight also passed, and is then converted
			// to screen coordinates.
			Point ploc = PopupUtils.ComputeDefaultPopupAlignment(prevAlign, out newAlign, this.GetFirstAlignPreference(), PopupRelativeAlignment.AapRight, Rectangle.Ceiling(boundsTransf));
			
			ploc = ctrl.PointToScreen(ploc);

			return ploc;
		}

		protected PopupRelativeAlignment GetFirstAlignPreference()
		{
			return this.parent.GetFirstPopupAlignPreference();
		}


		public Control GetPopupParentControl()
		{
			return null;
		}
	}
}
