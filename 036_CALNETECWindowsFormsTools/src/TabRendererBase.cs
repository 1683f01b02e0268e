using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Design;
using CALNETEC.Drawing;
namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// This class represents the base renderer for each of the tabs in the tab control. This is a default
	/// implementation that can be inherited from for users of this control.
	/// </summary>
	public abstract class TabRendererBase : ITabRenderer
	{
		#region Private Variables
		private ITabData				tabData = null;
		private DrawItemCallback		drawItemCallback = null;
		private ITabControl				parent = null;
		private bool					hotTrack = false;
		protected ITabPanelRenderer		panelRenderer = null;
		private RectangleF				bounds;
		private RectangleF				lastDrawnBounds = RectangleF.Empty;
		private SizeF					cachedTextPrefSize = SizeF.Empty;
		private bool					isTextShrunk = false;
		private TabAlignment			tabAlignment;
		private bool					visible = true;
		#endregion

		#region Static Variables
		public static int				ImageTextPadding = 2;
		#endregion

		#region Abstract Methods
		protected abstract void DrawBackground(DrawTabEventArgs drawItemInfo);
		protected abstract void DrawBorders(DrawTabEventArgs drawItemInfo);
		protected abstract void DrawInterior(DrawTabEventArgs drawItemInfo);
		#endregion
		#region Public Properties
		/// <summary>
		/// Gets or sets the data of the tab being rendered.
		/// </summary>
		public virtual ITabData TabData
		{
			get
			{
				return tabData as ITabData;
			}
			set
			{
				tabData = (ITabData)value;
			}
		}

		public virtual bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to hot track this tab or not.
		/// </summary>
		public bool HotTrack
		{
			get
			{
				return hotTrack;
			}
			set
			{
				if (hotTrack != value)
				{
					hotTrack = value;
				}
				return;
			}
		}

		/// <summary>
		/// Gets or sets the function to call when drawing the tab.
		/// </summary>
		public DrawItemCallback DrawItemCallback
		{
			get
			{
				return drawItemCallback;
			}
			set
			{
				drawItemCallback = value;
			}
		}

		/// <summary>
		/// Returns the tab control that is rendering this tab.
		/// </summary>
		public ITabControl TabControl
		{
			get
			{
				return parent;
			}
		}
		#endregion

		#region Constructor
		public TabRendererBase(ITabControl parent, ITabPanelRenderer panelRenderer)
		{
			this.parent = parent;
			this.panelRenderer = panelRenderer;
		}
		#endregion

		/// <summary>
		/// This function is called when the Tab property is set.
		/// This lets a renderer extender respond to property changes.
		/// </summary>
		public virtual void TabPropertyChanged()
		{
		}

		/// <summary>
		/// This function is used to let the paint function know whether the text
		/// was being changed to fit the bounding box or not.
		/// </summary>
		/// <returns>Whether the text for this tab is being shrunk for the paint runs.</returns>
		public virtual bool IsTextShrunk()
		{
			return isTextShrunk;
		}

		/// <summary>
		/// This function gets the preferred size of this renderer.
		/// </summary>
		/// <param name="g">Graphics being drawn on.</param>
		/// <returns>The preferred size of this tab.</returns>
		public virtual SizeF GetPreferredSize(Graphics g)
		{
			// Resolved once per call from the tab style, so the default fonts below follow the
			// panel's current style.
			ITabDefaultProperties defaultRenderer = TabRendererFactory.GetRegisteredExtender(panelRenderer.TabPanelData.TabStyle);
			SizeF maxSize = SizeF.Empty;
			ITabPanelData tpData = panelRenderer.TabPanelData;

			// With empty text the text size stays zero and the cached text size keeps whatever an
			// earlier call stored.
			if (tabData.Text != "")
			{
				// Get the proper font.
				Font g_tabFont = tabData.Font;
				// Set by the default-font provider when it hands back a new Font this method then
				// owns and must dispose.
				bool disposeTabFont = false;
				if (g_tabFont == null)
					g_tabFont = defaultRenderer.DefaultInactiveTabFont(panelRenderer.TabPanelData, parent, out disposeTabFont);

				// Get the preferred size for the inactive font.
				SizeF g_tabSize = g.MeasureString(tabData.Text, g_tabFont);

				// If we did have to create a new font, then dispose it now.
				if (disposeTabFont && g_tabFont != null)
					g_tabFont.Dispose();

				// Round up to the nearest size.
				g_tabSize = Size.Ceiling(g_tabSize);

				// Get the active font.
				Font g_at_tabFont = panelRenderer.TabPanelData.ActiveTabFont;
				// Same ownership rule as for the inactive font: dispose only when the provider
				// says it created the font.
				bool disposeActTabFont = false;
				if (g_at_tabFont == null)
					g_at_tabFont = defaultRenderer.DefaultActiveTabFont(panelRenderer.TabPanelData, parent, out disposeActTabFont);

				// Get the preferred size for the active font.
				SizeF g_actTabSize = g.MeasureString(tabData.Text, g_at_tabFont);

				// If we did have to create a new font, then dispose it now.
				if (disposeActTabFont && g_at_tabFont != null)
					g_at_tabFont.Dispose();

				// Round up to the nearest size.
				g_actTabSize = Size.Ceiling(g_actTabSize);

				// Set the maximum size for the text.
				maxSize.Width += (g_tabSize.Width >  g_actTabSize.Width ? g_tabSize.Width  : g_actTabSize.Width );
				// Both fonts are measured and the larger of each dimension is kept, so the tab is
				// sized for whichever font it ends up drawn in. For example, 40x13 inactive and
				// 44x14 active give 44x14.
				maxSize.Height += (g_tabSize.Height > g_actTabSize.Height ? g_tabSize.Height : g_actTabSize.Height);

				// Cache the preferred size of the text
				cachedTextPrefSize = maxSize;
			}

			// Get the image size.
			Size imageSize = Size.Empty;
			
			// Obtain the max image size 
			if (panelRenderer.TabPanelData.ImageList != null)
				imageSize = panelRenderer.TabPanelData.ImageList.ImageSize;
			// Switch it if necessary.
			if (tabAlignment == TabAlignment.Left || tabAlignment == TabAlignment.Right)
			{
				// Left and right tabs are laid out in rotated coordinates, so the image list's
				// width and height trade places.
				imageSize = new Size(imageSize.Height, imageSize.Width);
				// Text dimensions are swapped only when vertical text is rotated; otherwise the
				// horizontal text size is kept as measured.
				if (panelRenderer.TabPanelData.RotateTextWhenVertical == true)
					maxSize = new SizeF(maxSize.Height, maxSize.Width);
			}

			// Determine how much we need to add based on the relative image option.
			if (imageSize.Width > 0 || imageSize.Height > 0)
			{
				// Beside the text, width grows only when this tab has an image, but height always
				// makes room for the image list's image size, so tabs with and without images
				// share one height.
				if (tpData.ImageAlignmentR == RelativeImageAlignment.LeftOfText ||
					tpData.ImageAlignmentR == RelativeImageAlignment.RightOfText)
				{
					// ImageIndex -1 means no image for this tab.
					if (tabData.ImageIndex != -1)
					{
						// Example: 44 wide text and a 16 wide image give 44 + 2 + 16 = 62 before
						// padding.
						maxSize.Width += ImageTextPadding;
						maxSize.Width += imageSize.Width;
					}
					maxSize.Height = (maxSize.Height < imageSize.Height) ? imageSize.Height : maxSize.Height;
				}
				else if (tpData.ImageAlignmentR == RelativeImageAlignment.AboveText ||
						 tpData.ImageAlignmentR == RelativeImageAlignment.BelowText)
				{
					// Above or below the text, the image height and padding are always added,
					// whether or not this tab has an image.
					maxSize.Height += ImageTextPadding;
					maxSize.Height += imageSize.Height;
					if (tabData.ImageIndex != -1)
						maxSize.Width = (maxSize.Width < imageSize.Width) ? imageSize.Width : maxSize.Width;
				}
				else if (tpData.ImageAlignmentR == RelativeImageAlignment.Overlap)
				{
					// Overlapping image and text share one area, so each dimension is the larger
					// of the two.
					maxSize.Height = (maxSize.Height < imageSize.Height) ? imageSize.Height : maxSize.Height;
					if (tabData.ImageIndex != -1)
						maxSize.Width = (maxSize.Width < imageSize.Width) ? imageSize.Width : maxSize.Width;
				}
			}

			// Add in the padding.
			maxSize.Width += tpData.Padding.X * 2;
			// Padding applies on both sides. Example: Padding (4,3) adds 8 to width and 6 to
			// height.
			maxSize.Height += tpData.Padding.Y * 2;

			// Add some height for the highlight border.
			maxSize.Height += 1;

			// Add in a border buffer with a small padding since tab sizes are
			// specified in the tab panels so this would cause us to go over
			// by 1 unit if we don't do this
			maxSize += new SizeF(2, 2);

			// Return the max size found for the text and maximum size for the image and padding.
			return maxSize;
		}

		/// <summary>
		/// This function returns the rectangle containing the text's position.
		/// </summary>
		/// <param name="g">Graphics that is being drawn on.</param>
		/// <param name="text">Text being drawn.</param>
		/// <param name="font">Font that text is drawn with.</param>
		/// <param name="rectLayout">Layout rectangle that clips the text.</param>
		/// <param name="stringformat">Format type of the text.</param>
		/// <returns>The rectangle containing the text's position.</returns>
		public virtual RectangleF GetTextPosition(Graphics g, string text, Font font, RectangleF rectLayout, StringFormat stringformat)
		{
			// The text is measured with the graphics transform reset on every side except the top.
			SizeF tSize;

			// Measure the text itself.
			if (tabAlignment == TabAlignment.Top)
				tSize = g.MeasureString(text, font);
			else
			{
				// Save the Graphics state.
				GraphicsState gState = g.Save();

				// Reset the transform.
				g.ResetTransform();

				// Measure the text itself.
				tSize = g.MeasureString(text, font);

				// Switch the width and height if need be.
				if (tabAlignment != TabAlignment.Bottom && panelRenderer.TabPanelData.RotateTextWhenVertical == true)
					tSize = new SizeF(tSize.Height, tSize.Width);

				// Restore the Graphics state
				g.Restore(gState);
			}

			// Round up to the nearest size.
			tSize = Size.Ceiling(tSize);

			// Create the text's location.
			RectangleF textRect = new RectangleF(0, 0, tSize.Width, tSize.Height);

			// Align the text horizontally.
			switch (stringformat.Alignment)
			{
				// Near places the text at the layout's left edge.
				case StringAlignment.Near:
					textRect.Offset(rectLayout.X, 0);
					break;
				case StringAlignment.Far:
					// Far places the text flush with the layout's right edge.
					textRect.Offset(rectLayout.X + rectLayout.Width - textRect.Width, 0);
					break;
				case StringAlignment.Center:
					// Centring rounds the offset up. Example: a layout 50 wide and text 31 wide
					// give an offset of ceil(9.5) = 10.
					textRect.Offset(rectLayout.X + (float)Math.Ceiling((rectLayout.Width - textRect.Width) / 2), 0);
					break;
			}

			// Align the text vertically.
			switch (stringformat.LineAlignment)
			{
				case StringAlignment.Near:
					textRect.Offset(0, rectLayout.Y);
					break;
				case StringAlignment.Far:
					textRect.Offset(0, rectLayout.Y + rectLayout.Height - textRect.Height);
					break;
				case StringAlignment.Center:
					// Vertical centring rounds up the same way, so text may sit one unit low.
					textRect.Offset(0, rectLayout.Y + (float)Math.Ceiling((rectLayout.Height - textRect.Height) / 2));
					break;
			}

			// Return the position.
			return textRect;
		}

		/// <summary>
		/// Draws the specified focus rectangle.
		/// </summary>
		/// <param name="g">Graphics to draw on.</param>
		/// <param name="focusRect">Focus rectangle.</param>
		/// <param name="fore">ForeColor of the tab.</param>
		/// <param name="back">BackColor of the tab.</param>
		/// <remarks>Note that this method does not require the Graphics to be disposed off.</remarks>
		protected virtual void DrawFocusRect(Graphics g, RectangleF focusRect, Color fore, Color back)
		{
			ControlPaint.DrawFocusRectangle(g, Rectangle.Round(focusRect), fore, back);
		}

		/// <summary>
		/// Draws the text and the image onto the tab.
		/// </summary>
		/// <param name="g">Graphics to draw on.</param>
		/// <param name="rectTextAndImage">Rectangle containing the text and image.</param>
		/// <param name="e">Draw ItemEventArgs.</param>
		protected virtual void DrawTextAndImage(Graphics g, RectangleF rectTextAndImage, DrawTabEventArgs e)
		{
			// Dont draw if there is nothing to draw.
			if (rectTextAndImage.Width < 0f || rectTextAndImage.Height < 0f)
				return;

			// Get the format type of the text.
#region textPosition
			RectangleF textPosition, imagePosition;
			// The image is drawn normally only when the Disabled flag is absent from the state.
			bool imageIsEnabled = ((e.State & System.Windows.Forms.DrawItemState.Disabled) <= 0);
			using (StringFormat stringFormat = new StringFormat())
			{
				stringFormat.Alignment = panelRenderer.TabPanelData.TextAlignment;
				stringFormat.LineAlignment = panelRenderer.TabPanelData.TextLineAlignment;
				// Shows the underline of an ampersand hotkey, and the measured size takes it into
				// account.
				stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;

				// Get the text's position.
				textPosition = GetTextPosition(g, tabData.Text, e.Font, rectTextAndImage, stringFormat);
			}
#endregion

#region image stuff
			// Get the image.
			Image image = null;
			// The image list bound check keeps an index past the end of the list from being looked
			// up; such a tab is laid out as text only.
			if (tabData.ImageIndex != -1 && panelRenderer.TabPanelData.ImageList != null &&
				panelRenderer.TabPanelData.ImageList.Images.Count > tabData.ImageIndex)
				image = panelRenderer.TabPanelData.ImageList.Images[tabData.ImageIndex];

			// Get image dimensions
			Size imageSize = Size.Empty;

			// Obtain the max image size 
			if (panelRenderer.TabPanelData.ImageList != null)
				imageSize = panelRenderer.TabPanelData.ImageList.ImageSize;
			// Switch it if necessary.
			if (tabAlignment == TabAlignment.Left || tabAlignment == TabAlignment.Right)
				imageSize = new Size(imageSize.Height, imageSize.Width);

			// If the image is not null, do some magic.
			if (image != null)
			{
				// Get the image size.
				imagePosition = new RectangleF(new PointF(0, 0), imageSize);

				// Based on the alignment.
				switch (panelRenderer.TabPanelData.ImageAlignmentR)
				{
					case RelativeImageAlignment.AboveText:
					case RelativeImageAlignment.BelowText:
						// For images above or below the text, the text's vertical alignment
						// decides which of the two is moved to make room.
						if (panelRenderer.TabPanelData.TextLineAlignment == StringAlignment.Near)
						{
							if (panelRenderer.TabPanelData.ImageAlignmentR == RelativeImageAlignment.AboveText)
							{
								// Near: the text is pushed down by the image height plus padding,
								// and the image starts at the top of the area.
								textPosition.Offset(0, imagePosition.Height + ImageTextPadding);
								imagePosition.Offset(0, rectTextAndImage.Top);
							}
							else
								imagePosition.Offset(0, textPosition.Bottom + ImageTextPadding);
						}
						else if (panelRenderer.TabPanelData.TextLineAlignment == StringAlignment.Far)
						{
							// Far: the image goes above the bottom-aligned text, or the text moves
							// up and the image sits at the bottom.
							if (panelRenderer.TabPanelData.ImageAlignmentR == RelativeImageAlignment.AboveText)
								imagePosition.Offset(0, textPosition.Top - imagePosition.Height - ImageTextPadding);
							else
							{
								// Move the text up.
								textPosition.Offset(0, -(imagePosition.Height - ImageTextPadding));

								// Put the image under the text.
								imagePosition.Offset(0, rectTextAndImage.Bottom - imagePosition.Height);
							}
						}
						else
						{
							// Centred: the text moves half the image-plus-padding height, so the
							// pair is centred together.
							if (panelRenderer.TabPanelData.ImageAlignmentR == RelativeImageAlignment.AboveText)
							{
								textPosition.Offset(0, (imagePosition.Height + ImageTextPadding) / 2.0f);
								imagePosition.Offset(0, textPosition.Top - imagePosition.Height - ImageTextPadding);
							}
							else
							{
								textPosition.Offset(0, -((imagePosition.Height + ImageTextPadding) / 2.0f));
								imagePosition.Offset(0, textPosition.Bottom + ImageTextPadding);
							}
						}

						// Handle the horizontal alignment.
						if (panelRenderer.TabPanelData.TextAlignment == StringAlignment.Center)
							imagePosition.Offset(textPosition.Left + (textPosition.Width - imagePosition.Width) / 2f, 0);
						else if (panelRenderer.TabPanelData.TextAlignment == StringAlignment.Near)
							imagePosition.Offset(rectTextAndImage.Left, 0);
						else
							imagePosition.Offset(rectTextAndImage.Right - imageSize.Width, 0);

						break;

					// The same scheme as above, applied horizontally for images beside the text.
					case RelativeImageAlignment.LeftOfText:
					case RelativeImageAlignment.RightOfText:
						if (panelRenderer.TabPanelData.TextAlignment == StringAlignment.Near)
						{
							if (panelRenderer.TabPanelData.ImageAlignmentR == RelativeImageAlignment.LeftOfText)
							{
								textPosition.Offset(imagePosition.Width + ImageTextPadding, 0);
								imagePosition.Offset(rectTextAndImage.Left, 0);
							}
							else
								imagePosition.Offset(textPosition.Right + ImageTextPadding, 0);
						}
						else if (panelRenderer.TabPanelData.TextAlignment == StringAlignment.Far)
						{
							if (panelRenderer.TabPanelData.ImageAlignmentR == RelativeImageAlignment.LeftOfText)
								imagePosition.Offset(textPosition.Left - imagePosition.Width - ImageTextPadding, 0);
							else
							{
								// Move the text left.
								textPosition.Offset(-(imagePosition.Width - ImageTextPadding), 0);

								// Put the image right of the text.
								imagePosition.Offset(rectTextAndImage.Right - imagePosition.Width, 0);
							}
						}
						else
						{
							if (panelRenderer.TabPanelData.ImageAlignmentR == RelativeImageAlignment.LeftOfText)
							{
								textPosition.Offset((imagePosition.Width + ImageTextPadding) / 2.0f, 0);
								imagePosition.Offset(textPosition.Left - imagePosition.Width - ImageTextPadding, 0);
							}
							else
							{
								textPosition.Offset(-((imagePosition.Width + ImageTextPadding) / 2.0f), 0);
								imagePosition.Offset(textPosition.Right + ImageTextPadding, 0);
							}
						}

						// Handle the vertical alignment.
						if (panelRenderer.TabPanelData.TextLineAlignment == StringAlignment.Center)
							imagePosition.Offset(0, textPosition.Top + (textPosition.Height - imagePosition.Height) / 2f);
						else if (panelRenderer.TabPanelData.TextLineAlignment == StringAlignment.Near)
							imagePosition.Offset(0, rectTextAndImage.Top);
						else
							imagePosition.Offset(0, rectTextAndImage.Bottom - imageSize.Height);
						break;
					// Overlap centres the image in the area, rounding up, and only when the area
					// is larger than the image in that dimension.
					case RelativeImageAlignment.Overlap:
						imagePosition.Offset(rectTextAndImage.Left, rectTextAndImage.Top);
						if (rectTextAndImage.Width > imagePosition.Width)
							imagePosition.Offset((float)Math.Ceiling((rectTextAndImage.Width - imagePosition.Width) / 2),0);
						if (rectTextAndImage.Height > imagePosition.Height)
							imagePosition.Offset(0,(float)Math.Ceiling((rectTextAndImage.Height - imagePosition.Height) / 2));
						break;
				}

				// Ensure that the image will fit inside the area.
				if (rectTextAndImage.Contains(RectangleF.Union(imagePosition, textPosition)) == false)
				{
					// When the pair overflows the area, image and text are moved together so the
					// image comes back inside, one axis at a time.
					if (panelRenderer.TabPanelData.ImageAlignmentR == RelativeImageAlignment.AboveText ||
						panelRenderer.TabPanelData.ImageAlignmentR == RelativeImageAlignment.LeftOfText)
					{
						// First, check the y coord.
						if (rectTextAndImage.Top > imagePosition.Top)
						{
							float diff = rectTextAndImage.Top - imagePosition.Top;
							imagePosition.Offset(0, diff);
							textPosition.Offset(0, diff);
						}
						else if (imagePosition.Bottom > rectTextAndImage.Bottom)
						{
							float diff = imagePosition.Bottom - rectTextAndImage.Bottom;
							imagePosition.Offset(0, -diff);
							textPosition.Offset(0, -diff);
						}

						// Next, check the x coord.
						if (rectTextAndImage.Left > imagePosition.Left)
						{
							float diff = rectTextAndImage.Left - imagePosition.Left;
							imagePosition.Offset(diff, 0);
							textPosition.Offset(diff, 0);
						}
						else if (imagePosition.Right > rectTextAndImage.Right)
						{
							float diff = imagePosition.Right - rectTextAndImage.Right;
							imagePosition.Offset(-diff, 0);
							textPosition.Offset(-diff, 0);
						}

					}
					else if (panelRenderer.TabPanelData.ImageAlignmentR == RelativeImageAlignment.BelowText)
					{
						// For images below or right of the text, only the image is moved, onto the
						// area's left or top edge.
						float diff = rectTextAndImage.Left - imagePosition.Left;
						imagePosition.Offset(diff, 0);
					}
					else if (panelRenderer.TabPanelData.ImageAlignmentR == RelativeImageAlignment.RightOfText)
					{
						float diff = rectTextAndImage.Top - imagePosition.Top;
						imagePosition.Offset(0, diff);
					}
				}

				// Finally, draw the image.
				if (rectTextAndImage.Contains(RectangleF.Union(imagePosition, rectTextAndImage)))
				{
					// The image is rotated in place to match the tab side, so the rotation has to
					// be undone after drawing, or later paints would see it already turned.
					if (tabAlignment == TabAlignment.Bottom)
						image.RotateFlip(RotateFlipType.Rotate180FlipX);
					else if (tabAlignment == TabAlignment.Left)
						image.RotateFlip(RotateFlipType.Rotate90FlipX);
					else if (tabAlignment == TabAlignment.Right)
						image.RotateFlip(RotateFlipType.Rotate270FlipNone);

					// Enabled images are drawn through the image list with the transform reset, so
					// the region is mapped into device space first.
					if (imageIsEnabled)
					{
						// Reset the graphics transform so that the image region
						// can be transformed according to the current tab alignment.
						GraphicsState gState = g.Save();
						g.ResetTransform();

						// Transfrom the image region to where it should be being drawn.
						RectangleF imgDrawRegion = TabUtils.ApplyTransform(g, panelRenderer.TabPanelData.Alignment, imagePosition, false);

						// Create the aligned rectangle with integer precision.
						Rectangle imgAlignedRectangle = Rectangle.Ceiling(imgDrawRegion);

						// Always make sure that the rectangle being drawn 
						// is no larger than what the given ImageList says that it should be.
						if (imgAlignedRectangle.Width > panelRenderer.TabPanelData.ImageList.ImageSize.Width)
						{
							// The drawn rectangle is clamped to the image list's size, so rounding
							// up the transformed region never stretches the image.
							imgAlignedRectangle.Width = panelRenderer.TabPanelData.ImageList.ImageSize.Width;
						}
						if (imgAlignedRectangle.Height > panelRenderer.TabPanelData.ImageList.ImageSize.Height)
						{
							imgAlignedRectangle.Height= panelRenderer.TabPanelData.ImageList.ImageSize.Height;
						}

						DrawingUtils.DrawImageViaImageList(g, panelRenderer.TabPanelData.ImageList, tabData.ImageIndex, imgAlignedRectangle);

						// Reset the Graphics transform.
						g.Restore(gState);
					}
					else
						ControlPaint.DrawImageDisabled(g, image, (int)imagePosition.Left, (int)imagePosition.Top, e.BackColor);

					// Undo the image rotation.
					if (tabAlignment == TabAlignment.Right)
						image.RotateFlip(RotateFlipType.Rotate90FlipNone);
					else
						image.RotateFlip(RotateFlipType.RotateNoneFlipNone);
				}
			}
#endregion

			// Position the text region to be within the specified bounds.
			if (RectangleF.Union(textPosition, rectTextAndImage) != rectTextAndImage)
			{
				// The text is pulled back inside the area only when nothing was placed before it;
				// with the image above or left of the text, the text keeps its position.
				if (image == null || panelRenderer.TabPanelData.ImageAlignmentR ==  RelativeImageAlignment.RightOfText
					|| panelRenderer.TabPanelData.ImageAlignmentR == RelativeImageAlignment.BelowText)
				{
					if (textPosition.X < rectTextAndImage.X)
						textPosition.Offset(rectTextAndImage.X - textPosition.X, 0);
					if (textPosition.Y < rectTextAndImage.Y)
						textPosition.Offset(0, rectTextAndImage.Y - textPosition.Y);
				}
			}

			// Draw the text.
			using (StringFormat textFormat = new StringFormat())
			{
				// The text is trimmed with an ellipsis when it is clipped to the area below.
				textFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
				textFormat.Trimming = StringTrimming.EllipsisCharacter;

				// Determine if we are trying to draw within the graphics bounds.
				textPosition = RectangleF.Intersect(textPosition, rectTextAndImage);

				// Rotate around if the tab alignment is well left or right
				// and we need to rotate vertical text.
				GraphicsState tState = null;
				// Rotated vertical text is drawn in untransformed coordinates, and it is always
				// centred there.
				if ((panelRenderer.TabPanelData.Alignment == TabAlignment.Left ||
					  panelRenderer.TabPanelData.Alignment == TabAlignment.Right) && panelRenderer.TabPanelData.RotateTextWhenVertical)
				{
					// Save the Graphics state.
					tState = g.Save();

					// Reset the transform.
					g.ResetTransform();

					// Tranform the layout rectangle.
					textPosition = TabUtils.ApplyTransform(g, panelRenderer.TabPanelData.Alignment, textPosition, false);

					// Force the text to center align when it is rotated.
					textFormat.Alignment = StringAlignment.Center;
				}

				// Default isTextShrunk to false for now 
				// and re-determine its value when painting.
				isTextShrunk = false; 

				// Try and draw the region, if it has width and height greater than zero.
				if (textPosition.Width > 0 && textPosition.Height > 0)
					DrawText(g, textPosition, tabData.Text, textFormat, e);
				else
					isTextShrunk = true;

				// Restore the Graphics object's state.
				if (tState != null)
					g.Restore(tState);
			}
		}

		/// <summary>
		/// Draws the specified text.
		/// </summary>
		/// <param name="g">Graphics to draw on.</param>
		/// <param name="rectText">Layout rectangle of the text.</param>
		/// <param name="text">Text to draw.</param>
		/// <param name="format">Format of the text.</param>
		/// <param name="e">Draw ItemEventArgs.</param>
		protected virtual void DrawText(Graphics g, RectangleF rectText, string text, StringFormat format, DrawTabEventArgs e)
		{
			// Get the font.
			Font tabFont = e.Font;

			// Create the brush to use.
			Brush brush = null;
			// A brush given by the event arguments belongs to the caller; only a brush made here
			// is kept in brush and disposed at the end.
			Brush textBrush = e.TextBrush;
			if (textBrush == null)
			{
				textBrush = new SolidBrush(e.ForeColor);
				brush = textBrush;
			}

			// Set the magic variable.
			bool paintText = ((e.State & System.Windows.Forms.DrawItemState.Disabled) <= 0);

			// Check if the cached pref size is greater than
			// the current one. If so, then we're shrinking text.
			if (cachedTextPrefSize.Width > rectText.Width)
				isTextShrunk = true;

			// Different tabs alignments require the text to be rotated.
			if (tabAlignment == TabAlignment.Right || tabAlignment == TabAlignment.Top)
			{
				// Right and top tabs draw with the current transform as it is.
				if (paintText)
					g.DrawString(text, tabFont, textBrush, rectText, format);
				else
					ControlPaint.DrawStringDisabled(g, text, tabFont, System.Drawing.SystemColors.Control, rectText, format);
			}
			else
			{
				// For the left and bottom orientation, we rotate the text.
				System.Drawing.Drawing2D.GraphicsState gState = g.Save();
				// Bottom tabs and left tabs without rotated text get a layout rectangle mapped to
				// undo the flip, so the string does not appear mirrored.
				RectangleF r = RectangleF.Empty;
				if (tabAlignment == TabAlignment.Bottom)
				{
					// Reset the graphics transform.
					g.ResetTransform();

					// Transform the rectangle.
					r = TabUtils.ApplyTransform(g, tabAlignment, rectText, false);
				}
				else if (tabAlignment == TabAlignment.Left)
				{
					// Apply the transform without adjustment if rotate ain't on.
					if (panelRenderer.TabPanelData.RotateTextWhenVertical == false)
					{
						// Scale the X axis to flip the string.
						g.ScaleTransform(-1, 1);

						// Transform the layout rectangle so that the text is in the correct spot.
						r = new RectangleF(-(rectText.Right - 1), rectText.Top, rectText.Width, rectText.Height);

						// Rotate 180 degrees around if need be.
						if (panelRenderer.TabPanelData.RotateText180WhenLeftAligned)
						{
							// With the extra half turn, the layout rectangle is moved to match the
							// rotated axes; the -1 offsets line it up with the flipped edge.
							g.RotateTransform(180);
							r = new RectangleF(rectText.Left, -rectText.Top - 1 - rectText.Height, rectText.Width, rectText.Height);
						}
					}
					else
						r = rectText;
				}

				// Draw the string.
				if (paintText)
					g.DrawString(text, tabFont, textBrush, r, format);
				else
					ControlPaint.DrawStringDisabled(g, text, tabFont, System.Drawing.SystemColors.Control, r, format);

				// Reset the graphics transform.
				g.Restore(gState);
			}

#region randombrush
			// Dispose the Brush object.
			if (brush != null)
				brush.Dispose();
#endregion
		}

		/// <summary>
		/// Gets or sets the current bounds of the tab.
		/// </summary>
		public virtual RectangleF Bounds
		{
			get
			{
				return bounds;
			}
			set
			{
				bounds = value;
			}
		}

		/// <summary>
		/// Gets or sets the tab alignment to draw the tab in.
		/// </summary>
		public TabAlignment TabAlignment
		{
			get
			{
				return tabAlignment;
			}
			set
			{
				tabAlignment = value;
			}
		}

		/// <summary>
		/// Paints the tab unless it lies outside the clipping rectangle. Order matters: bounds are
		/// adjusted and recorded before they are transformed for drawing.
		/// </summary>
		public virtual void OnPaint(Graphics g, Rectangle clippingRect)
		{
			ITabDefaultProperties defaultRenderer = TabRendererFactory.GetRegisteredExtender(panelRenderer.TabPanelData.TabStyle);

			// Transform the graphics so that the specified clipping rectangle is now within the bounds
			// of the tab alignment.
			RectangleF adjustedClippingRectangle = TabUtils.ApplyTransform(g, TabAlignment, clippingRect, true);

			// Ensure that the tab intersects with the clipping region.
			if (GetCurrentBounds().IntersectsWith(adjustedClippingRectangle) == false)
				return;

			// Get a default renderer.
			ITabDefaultProperties dRenderer = TabRendererFactory.GetRegisteredExtender(panelRenderer.TabPanelData.TabStyle);

			// Determine if the tab is active or not.
			bool tabIsActive = panelRenderer.TabPanelData.SelectedIndex != -1
				&& panelRenderer.TabPanelData.TabsData[panelRenderer.TabPanelData.SelectedIndex] == tabData;

			// Get the current bounds of the tab and the tab's bounds, which can be influenced by the gap required between tabs.
			RectangleF currentBounds = GetCurrentBounds();
			// Interior bounds are taken from the full bounds before inactive tabs are shortened
			// below.
			RectangleF g_interiorBounds = GetInteriorBounds(currentBounds, tabIsActive);
			if (tabIsActive == false)
			{
				// Inactive tabs are shortened by 1 on the left and top sides and by 2 on the
				// others, leaving room for the active tab's highlight.
				if (tabAlignment == TabAlignment.Left || tabAlignment == TabAlignment.Top)
					currentBounds.Height -= 1;
				else
					currentBounds.Height -= 2;
			}

			// Record the last drawn position.
			lastDrawnBounds = currentBounds;

			// Create the current bounds according to the current align modification.
			currentBounds = TabUtils.ApplyTransform(g, tabAlignment, currentBounds, false);
			g_interiorBounds = TabUtils.ApplyTransform(g, tabAlignment, g_interiorBounds, false);

			// Determine the color to draw this tab in.
			Color drawColor = tabData.BackColor;
			// The tab's own colour wins, then the panel colour for the state, then the style
			// default.
			if (drawColor == Color.Empty)
			{
				if (tabIsActive)
				{
					drawColor = panelRenderer.TabPanelData.ActiveTabColor;
					if (drawColor == Color.Empty)
						drawColor = dRenderer.DefaultActiveTabColor(panelRenderer.TabPanelData, parent);
				}
				else
				{
					drawColor = panelRenderer.TabPanelData.InactiveTabColor;
					if (drawColor == Color.Empty)
						drawColor = dRenderer.DefaultInactiveTabColor(panelRenderer.TabPanelData, parent);
				}
			}

			// Determine the fore color to draw the tab and it's contents in.
			Color foreColor = GetForeColor();

			// Determine the font to use.
			bool disposeFont = false;
			Font g_tabFont = tabData.Font;
			if (g_tabFont == null)
			{
				if (tabIsActive)
				{
					g_tabFont = panelRenderer.TabPanelData.ActiveTabFont;
					if (g_tabFont == null)
						g_tabFont = dRenderer.DefaultActiveTabFont(panelRenderer.TabPanelData, parent, out disposeFont);
				}
				else
				{
					// Inactive tabs use no panel font and fall straight to the style default.
					if (g_tabFont == null)
						g_tabFont = dRenderer.DefaultInactiveTabFont(panelRenderer.TabPanelData, parent, out disposeFont);
				}
			}

			// Create the DrawItemState and set the appropriate options.
			System.Windows.Forms.DrawItemState itemState = System.Windows.Forms.DrawItemState.None;

			// Hot tracking?
			if (hotTrack)
				itemState |= System.Windows.Forms.DrawItemState.HotLight;

			// Disabled tab?
			if (tabData.Enabled == false)
				itemState |= System.Windows.Forms.DrawItemState.Disabled;

			// Handle the selected and focused state.
			if (tabIsActive)
			{
				// An active tab is always selected.
				itemState |= System.Windows.Forms.DrawItemState.Selected;

				// Check for focus if the owner is focused.
				if (parent.GetControl().Focused)
					itemState |= System.Windows.Forms.DrawItemState.Focus;
			}

			// Create the DrawItem arguments object.
			DrawTabEventArgs drawItemInfo = new DrawTabEventArgs(g,
				g_tabFont,
				Rectangle.Round(currentBounds),
				panelRenderer.TabPanelData.TabsData.IndexOf(tabData),
				itemState,
				foreColor,
				drawColor,
				Rectangle.Round(g_interiorBounds),
				new DrawTabEventArgs.DrawDefaultBackground(DrawBackground),
				new DrawTabEventArgs.DrawDefaultBorders(DrawBorders),
				new DrawTabEventArgs.DrawDefaultInterior(DrawInterior)
			);

			// Allow the user redraw this tab, if they want.
			if (drawItemCallback == null || drawItemCallback(drawItemInfo) == false)
			{
				// Otherwise, if the user didn't want to do this, then
				// call the default rendering methods.
				DrawBackground(drawItemInfo);

				DrawBorders(drawItemInfo);

				DrawInterior(drawItemInfo);
			}

			// Dispose of the font as we no longer need it, if we created it.
			if (disposeFont && g_tabFont != null)
				g_tabFont.Dispose();
		}

		/// <summary>
		/// Gets the interior bounds for this tab.
		/// </summary>
		/// <param name="currentBounds">The current bounds of this tab.</param>
		/// <param name="selectedTab">Determines if the tab is selected.</param>
		/// <returns>The interior bounds of this tab.</returns>
		protected virtual RectangleF GetInteriorBounds(RectangleF currentBounds, bool selectedTab)
		{
			// Padding shrinks each side. Example: 80x24 with Padding (4,3) gives 72x18.
			RectangleF r = currentBounds;

			// Reduce it the amount of padding they want.
			r = RectangleF.Inflate(r, -panelRenderer.TabPanelData.Padding.X, -panelRenderer.TabPanelData.Padding.Y);

			// If the tab is active, reduce the interior by the overlap size.
			if (selectedTab)
			{
				// Get the overlap size.
				SizeF overlapSize = GetOverlapSize(panelRenderer.TabPanelData.TabSize);
				// The active tab also loses half the overlap on each side, rounded toward zero
				// since the value is negative.
				r = RectangleF.Inflate(r, (float)Math.Ceiling(-overlapSize.Width / 2), (float)Math.Ceiling(-overlapSize.Height / 2));
			}
			return r;
		}

		/// <summary>
		/// Transforms the Graphics object based upon the enabled align style.
		/// </summary>
		/// <param name="g">Graphics to transform.</param>
		protected virtual void ApplyTransform(Graphics g)
		{
			// Maps the graphics to the tab side: left mirrors then rotates, right rotates, and
			// bottom flips vertically.
			switch (TabAlignment)
			{
				case TabAlignment.Top:
					// Don't need to transform the bounds in this case.
					break;
				case TabAlignment.Left:
					// Transform the bounds appropriately.
					g.ScaleTransform(-1, 1);
					g.RotateTransform(-90, System.Drawing.Drawing2D.MatrixOrder.Append);
					break;
				case TabAlignment.Right:
					g.RotateTransform(-270);
					break;
				case TabAlignment.Bottom:
					g.ScaleTransform(1, -1);
					break;
			}
		}

		/// <summary>
		/// Returns the bounds of this tab including all special parts.
		/// </summary>
		public virtual RectangleF GetRedrawBounds()
		{
			RectangleF curBounds = GetCurrentBounds();
			// Joins the current bounds and the last painted bounds so a tab that changed size or
			// selection is fully repainted.
			return RectangleF.Union(curBounds, lastDrawnBounds);
		}

		/// <summary>
		/// Retrieves the fore color of the tab.
		/// </summary>
		protected virtual Color GetForeColor()
		{
			// Get the fore color of the tab.
			Color foreColor = tabData.ForeColor;

			if (foreColor == Color.Empty)
			{
				// Determine the text color of the tab and tab's contents.
				ITabDefaultProperties dRenderer = TabRendererFactory.GetRegisteredExtender(panelRenderer.TabPanelData.TabStyle);
				foreColor = dRenderer.DefaultTabForeColor(panelRenderer.TabPanelData, parent);
			}

			// If the tab is hot tracked, then use the hot track color, regardless of the color specified above.
			if (hotTrack)
				foreColor = SystemColors.HotTrack;
			return foreColor;
		}

		/// <summary>
		/// Returns the current bounds of the tab, not regardless of whether we're drawing all tabs or just one tab.
		/// </summary>
		/// <returns>The current bounds of the tab, disregarding any extra width/height needed because of the highlight gap.</returns>
		public virtual RectangleF GetCurrentBounds()
		{
			// If this tab is the current tab, and we modify the width and height of the tab so that it stands out, do that here.
			// Otherwise, return the bounds that the user specified.
			if (panelRenderer.TabPanelData.SelectedIndex == -1 ||
				panelRenderer.TabPanelData.TabsData[panelRenderer.TabPanelData.SelectedIndex]!= tabData ||
				Visible == false)
			{
				// Tabs that are hidden or not selected use the bounds as set.
				return bounds;
			}
			else
			{
				// First, accomodate enough space to draw the image horizontally and vertically larger than normal.
				SizeF gapSizeNeeded = GetOverlapSize(panelRenderer.TabPanelData.TabSize);
				RectangleF newBounds = bounds;
				// The selected tab grows by the overlap. Example: with an overlap of (4,3) it
				// widens by 2 on each side, moves up 3 and grows 3 taller. With this class's zero
				// overlap the bounds stay as they are.
				newBounds.Inflate((float)Math.Ceiling(gapSizeNeeded.Width / 2), 0);
				newBounds.Offset(0, -gapSizeNeeded.Height);
				newBounds.Height += gapSizeNeeded.Height;
				return newBounds;
			}
		}

		/// <summary>
		/// Returns the size of the overlap that the selected tab will contain.
		/// </summary>
		/// <param name="tabSize">The tab's original size, from the CustomTabPanel class.</param>
		/// <returns>The size of the enlarged tab.</returns>
		public virtual SizeF GetOverlapSize(SizeF tabSize)
		{
			// No overlap here; styles that enlarge the selected tab override this.
			return new SizeF(0f, 0f);
		}

		/// <summary>
		/// Determines whether a given position in client coordinates (ie origin is control's upper left) hits this tab or not.
		/// </summary>
		/// <param name="mousePosition">The position of the mouse in client coordinates.</param>
		/// <returns>Whether the position of the mouse was with this tab's bounds.</returns>
		public virtual bool HitTest(PointF mousePosition)
		{
			// Tests against the current bounds, so a selected tab's enlarged area also counts as a
			// hit.
			if (GetCurrentBounds().Contains(mousePosition) == true)
				return true;
			return false;
		}
	}

}
