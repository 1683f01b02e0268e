/*
 * Lays out bar items in several rows that wrap at the available width. GetLineBreaks makes a first
 * pass that picks the renderer starting each row and that row's height.
 * ComputePreferredSizeAndSetBounds then places items row by row from that table, hides and lists
 * items outside the bar bounds, and returns the total size. The table is cached so OnPaint can
 * draw a separator line above group beginnings on later rows.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Design;
using CALNETEC.Windows.Forms.Grid;
using CALNETEC.Drawing;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <exclude/>
	[CALNETEC.Documentation.DocumentationExclude]
	public class MultilineBarRenderer : BarRenderer
	{


		/// <summary>
		/// Vertical gap in pixels added between rows. OnPaint draws its separator 3 pixels above a
		/// row's items, inside this gap.
		/// </summary>
		protected float lineSeparatorAreaY = 6;


		/// <summary>
		/// Maps each renderer that starts a row to that row's height (a float). It is replaced on
		/// each layout and read by OnPaint.
		/// </summary>
		private Hashtable cachedLineBreaks = null;


		/// <summary>
		/// Index at which the second row begins. OnPaint skips items before it because the first
		/// row has no separator above it.
		/// </summary>
		private int		  itemsOnFirstLine = -1;
		


		public MultilineBarRenderer(IBarControl parent) : base(parent)
		{
		}
		


		protected Hashtable GetLineBreaks(float availableWidth, SizeF[] preferredSizes)
		{
			if (this.barItemRenderers.Count == 0) 
				return null;
			
			Hashtable foundLineBreaks = new Hashtable();

			this.itemsOnFirstLine = -1;

			float nextx = BarRenderer.padX;
			float maxh = 0;

			IBarItemRenderer currentGroupBeginning = null;
			IBarItemRenderer currentGroupBasedOn = null;
			// The first renderer always starts a row, so it always ends up as a key. Callers rely
			// on this when they read its height.
			IBarItemRenderer lastLineBreakIIB = this.barItemRenderers[0] as IBarItemRenderer;
			int currentGroupBeginningIndex = -1;
			bool isGroupBeginning = false;

			int i = 0;
			while (i < this.barItemRenderers.Count)
			{
				IBarItemRenderer iic = this.barItemRenderers[i] as IBarItemRenderer;
				
				if (currentGroupBasedOn == null) 
					currentGroupBasedOn = iic;

				bool drawItem = this.ShouldDrawVisible(iic.BarItem, true);

				// The separator gap is added only when a group begins after other items in the
				// current row, not when the group itself starts the row.
				if (this.Bar.IsGroupBeginning(iic.BarItem) && !isGroupBeginning) 
				{
					if (drawItem || iic.BarItem.Manager == null || iic.BarItem.Manager is MainFrameBarManager) 
					{
						isGroupBeginning = true;
						currentGroupBeginning = iic;

						currentGroupBeginningIndex = i;

						if (currentGroupBeginning != currentGroupBasedOn) 
						{
							//update nextx to reflect the new group beginning
							nextx += BarRenderer.separatorAreaX;
						}
					}
				}

				if (drawItem) 
				{
					//we can draw current item
					isGroupBeginning = false;
					nextx += preferredSizes[i].Width;
				}

				// On overflow, i is not advanced, so the item is measured again at the start of
				// the next row. The check that the item is not the row's first keeps an item wider
				// than the whole width from looping forever. For example, with padX 2, width 100
				// and items 40 wide, the third item reaches 122 and wraps, then fits at 42 on the
				// new row.
				if (nextx > availableWidth && currentGroupBasedOn != iic && drawItem)
				{
					//make sure that the previous line is large enough
					if (lastLineBreakIIB != null) 
						foundLineBreaks[lastLineBreakIIB] = maxh;


					if (currentGroupBasedOn != currentGroupBeginning && currentGroupBeginning != null) //the whole group needs to be moved to the next line
					{
						// If a group began partway through the row, the whole group wraps: the
						// loop rewinds to the group's first item and that item starts the next
						// row.
						i = currentGroupBeginningIndex;
						lastLineBreakIIB = currentGroupBeginning;
						foundLineBreaks[currentGroupBeginning] = 1;
					}
					else 
					{
						//current item needs to be moved to next line
						foundLineBreaks[iic] = 1;
						lastLineBreakIIB = iic;
					}

					if (this.itemsOnFirstLine == -1) 
						this.itemsOnFirstLine = i;

					currentGroupBeginning = null;

					currentGroupBasedOn =  null;
					currentGroupBeginningIndex = -1;

					nextx = BarRenderer.padX;
					maxh = 0;
				} 
				else 
				{
					if (drawItem && maxh < preferredSizes[i].Height) 
						maxh = preferredSizes[i].Height;

					i++;
				}
			}

			if (lastLineBreakIIB != null) 
				foundLineBreaks[lastLineBreakIIB] = maxh;

			if (this.itemsOnFirstLine == -1) 
				this.itemsOnFirstLine = barItemRenderers.Count;

			return foundLineBreaks;
		}



		/// <summary>
		/// Returns the size preferred by the bar start at the point specified. The return is
		/// also the Bounds in which to paint.
		/// </summary>
		/// <param name="preferredSize">preferred size based on the horizontal size available in 
		/// Width and vertical size available in Height</param>
		public override void GetPreferredSize(IGraphicsProvider gp, ref SizeF preferredSize)
		{
			// The available width comes in through preferredSize.Width. The result is clamped to
			// at least 10 by 22.
			preferredSize = this.ComputePreferredSizeAndSetBounds(gp, preferredSize.Width, false);
			
			if (preferredSize.Width < 10)
				preferredSize.Width = 10;
			if (preferredSize.Height < 22 )
				preferredSize.Height = 22;
		}



		public virtual SizeF ComputePreferredSizeAndSetBounds(IGraphicsProvider gp, float availableWidth, 
			bool setBounds)
		{
			if (this.barItemRenderers.Count == 0) 
				return SizeF.Empty;

			// A zero width falls back to the widest item's preferred width plus padX.
			if (availableWidth == 0) 
			{
				availableWidth = this.GetMinimumWidth(gp);
				availableWidth += BarRenderer.padX;
			}


			if (setBounds) 
				((ArrayList) InvisibleBarItems).Clear();
			
			// Preferred sizes are measured once and shared by the break pass and the placement
			// pass, so the two passes agree.
			SizeF[] prefBounds = new SizeF[this.barItemRenderers.Count];
			int ii = 0;

			foreach (object o in this.barItemRenderers)
			{
				IBarItemRenderer iic = (IBarItemRenderer) o;
				
				prefBounds[ii++] = iic.GetPreferredSize(gp);
			}

			Hashtable foundLineBreaks = this.GetLineBreaks(availableWidth, prefBounds);
			this.cachedLineBreaks = foundLineBreaks;

			float nexty = this.tdbounds.Y + BarRenderer.padY / 2f;
			// This cast works because the first renderer is always a key in the break table.
			float currheight = (float) foundLineBreaks[this.barItemRenderers[0] as IBarItemRenderer];
			float maxwidth = 0;


			if (this.barItemRenderers.Count > 0) 
			{
				float nextx = BarRenderer.padX;

				int ii2 = -1;

				bool isFirstItem = false;
				foreach (object o in this.barItemRenderers)
				{
					IBarItemRenderer iic = (IBarItemRenderer) o;
					ii2++;

					SizeF itemSize = prefBounds[ii2];

					bool drawItem = this.ShouldDrawVisible(iic.BarItem, true);

					if (this.Bar.IsGroupBeginning(iic.BarItem) && !isFirstItem) 
					{
						if (drawItem || iic.BarItem.Manager == null || iic.BarItem.Manager is MainFrameBarManager) 
						{
							isFirstItem = true;
							nextx += BarRenderer.separatorAreaX;
						}
					}

					// Any table entry after the first item starts a new row: y moves down by the
					// previous row's height plus lineSeparatorAreaY, and the row's width is
					// recorded before x is reset.
					if (ii2 > 0 && foundLineBreaks[iic] != null) 
					{
						if (drawItem) 
							isFirstItem = false;
						//newline
						nexty += currheight + this.lineSeparatorAreaY;

						if (maxwidth < nextx) 
							maxwidth = nextx;
						
						nextx = BarRenderer.padX;
						
						currheight = (float) foundLineBreaks[iic];
					}
				
					if (setBounds) 
					{
						float w = 0,h = 0;


						w = itemSize.Width;
						float x = tdbounds.X + nextx;


						bool addToExtenderItems = false;
			
						// An item that runs past the bar's bounds is hidden and added to the
						// overflow list if it would have been visible. Absolute item edges are
						// compared with the bounds' right and bottom values.
						if (x < tdbounds.Left || nexty < tdbounds.Top || x + w > tdbounds.Right || nexty + currheight > tdbounds.Bottom) 
						{
							// Only items that would otherwise be visible are added to the overflow
							// list. Items hidden for other reasons are listed only if
							// ShouldDrawVisible with false accepts them.
							if (drawItem) addToExtenderItems = true;
							drawItem = false;
						}


						if (addToExtenderItems || (!drawItem && this.ShouldDrawVisible(iic.BarItem, false)))
							((ArrayList) InvisibleBarItems).Add(iic.BarItem);

						h = currheight;
						float y = nexty;

						// Items shorter than their row and flagged for centering are placed at the
						// vertical middle with their own height. Other items take the full row
						// height.
						if (itemSize.Height < currheight && iic.NeedCenterVAlign) 
						{
							y +=  (currheight - itemSize.Height)/2;
							h = itemSize.Height;
						}

						iic.Bounds = new RectangleF(tdbounds.X + nextx, y, w, h);

						iic.Visible = drawItem;
					}
				
					if (drawItem) 
					{
						isFirstItem = false;
						nextx += itemSize.Width;
					}
				}
			
				if (maxwidth < nextx) 
					maxwidth =  nextx;

			}

			// The height spans from the bar's top to the bottom of the last row, plus half of
			// padY. For example, two rows of 22 with a 6-pixel gap and top padding p give p + 22 +
			// 6 + 22 + padY/2.
			return new SizeF(maxwidth, (nexty - tdbounds.Top) + currheight + BarRenderer.padY/2f);
		}

		protected float GetMinimumWidth(IGraphicsProvider gp)
		{
			float maxwidth = 0;
			
			if (this.barItemRenderers.Count > 0) 
			{

				foreach (IBarItemRenderer iic in this.barItemRenderers)
				{
					float firstw = iic.GetPreferredSize(gp).Width;

					if (maxwidth < firstw) 
						maxwidth = firstw;

				}

			}

			return maxwidth;
		}





		public override void ComputeBarItemPositions(IGraphicsProvider gp)
		{
			if (!(this.barItemRenderers.Count > 0)) 
				return;
			
			this.ComputePreferredSizeAndSetBounds(gp, tdbounds.Width, true);
		}



		public override void OnPaint(System.Drawing.Graphics g, System.Drawing.Rectangle clipRect)
		{
			base.OnPaint (g, clipRect);

			//draw MultiLine separator
			if (cachedLineBreaks != null) 
			{
				if (this.Alignment == CommandBarDockState.Left || 
					this.Alignment == CommandBarDockState.Right) 
				{
					// On vertical docking the separators are drawn under a rotated transform. The
					// transform is reset after the loop.
					g.RotateTransform(-270);
				}

				int indx = -1;
				foreach (IBarItemRenderer iic in this.barItemRenderers) 
				{
					indx++;
					if (indx < this.itemsOnFirstLine) 
						continue;

					
					float start = -1;
					// A group that starts a row gets a separator from the bar's left edge. A group
					// starting within a row gets one from its own left edge. Other items get none.
					if(cachedLineBreaks[iic]!=null && this.Bar.IsGroupBeginning(iic.BarItem))
						start = this.tdbounds.Left;
					else if(this.Bar.IsGroupBeginning(iic.BarItem))
						start = iic.Bounds.Left;
					if (start == -1) continue;

					bool drawItem = iic.Visible && this.ShouldDrawVisible(iic.BarItem, false);

					if (drawItem || iic.BarItem.Manager == null || iic.BarItem.Manager is MainFrameBarManager) 
					{
						Pen p = new Pen(SystemColors.ControlDark);
						try 
						{
							g.DrawLine(p, start, iic.Bounds.Top - 3, this.tdbounds.Right - 1, iic.Bounds.Top - 3);
						}
						finally 
						{
							if (p != null)
								p.Dispose();
						}
					}
				}
				g.ResetTransform();
			}
		}
	}
}
