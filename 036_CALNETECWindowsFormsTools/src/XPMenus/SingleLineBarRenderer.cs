/*
 * Lays out bar items in one row from left to right. Items that pass the bar's right edge are
 * hidden and collected in InvisibleBarItems. GetPreferredSize sums the widths of visible items and
 * group separators and caches the result in lastKnownPreferredSize. ComputeBarItemPositions reads
 * that cache to size and vertically center items, and OnBoundsAffected clears it so the next
 * layout measures again.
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
	public class SingleLineBarRenderer : BarRenderer
	{

		/// <summary>
		/// last preferred size as computed in GetPreferredSize
		/// </summary>
		protected SizeF   lastKnownPreferredSize = SizeF.Empty;


		public SingleLineBarRenderer(IBarControl parent) : base(parent)
		{
		}




		protected override void OnBoundsAffected()
		{
			lastKnownPreferredSize = SizeF.Empty;
			base.OnBoundsAffected ();
		}



		/// <summary>
		/// Computes the positions of the bar items and collects the items that don't fit.
		/// </summary>
		public override void ComputeBarItemPositions(IGraphicsProvider gp)
		{
			if (!(this.barItemRenderers.Count > 0)) 
				return;

			((ArrayList) InvisibleBarItems).Clear();

			float maxHeight = 0;


			// A cleared cache is refilled with the current bounds as the available size, because
			// GetPreferredSize fills the cache only for a non-empty input.
			if (this.lastKnownPreferredSize == (SizeF) Size.Empty) 
			{
				SizeF available = this.tdbounds.Size;
				this.GetPreferredSize(gp, ref available);
			}

			maxHeight = this.lastKnownPreferredSize.Height - BarRenderer.padY;

			float nextx = this.tdbounds.X + BarRenderer.padX;
			nextx = (float) Math.Round(nextx);
			float nexty = this.tdbounds.Y + BarRenderer.padY / 2f;

			bool isFirstItem = false;
			bool beginGroup  = false;
			bool reachedEndOfBar  = false;
		

			foreach (IBarItemRenderer iib in this.barItemRenderers) 
			{
				bool drawItem = this.ShouldDrawVisible(iib.BarItem, true);

				// beginGroup becomes true only after a visible item has been placed, so no
				// separator is added before the first visible group.
				if (this.Bar.IsGroupBeginning(iib.BarItem) && !isFirstItem && beginGroup) 
				{
					if (drawItem || iib.BarItem.Manager == null || iib.BarItem.Manager is MainFrameBarManager) 
					{
						isFirstItem = true;
						nextx += BarRenderer.separatorAreaX;
					}
				}

				SizeF itemSize = new SizeF(0,0);

				itemSize = iib.GetPreferredSize(gp);

				float itemHeight = itemSize.Height;
				float y = nexty;
	
				if (itemHeight < maxHeight && iib.NeedCenterVAlign) 
				{
					// Centering uses the cached row height less padY.
					y += (maxHeight - itemHeight) / 2;
					// Centering is dropped when it would push the item past the bar's bottom, so
					// the item keeps the top position.
					if (y + itemHeight > tdbounds.Bottom) y = nexty;
				}

				iib.Bounds = new RectangleF(nextx, y, itemSize.Width - 0, itemHeight);

				bool addToExtenderItems = false;
			
				// An item that does not fully fit is hidden, and nextx does not advance past it.
				if (nextx + itemSize.Width > tdbounds.Right) 
				{
					if (drawItem) addToExtenderItems = true;
					drawItem = false;
					reachedEndOfBar = true;
				}

				// Once the row has overflowed, items that would still fit stay hidden unless the
				// bar allows reordering on shrink. In that case a later, narrower item can take
				// the remaining space.
				if (reachedEndOfBar && !this.Bar.AllowItemsReorderOnShrunk) 
				{
					if (drawItem) addToExtenderItems = true;
					drawItem = false;
				}


				if (addToExtenderItems || (!drawItem && this.ShouldDrawVisible(iib.BarItem, false)))
					((ArrayList) InvisibleBarItems).Add(iib.BarItem);

				if (drawItem) 
				{
					beginGroup  = true;
					isFirstItem = false;

					iib.Visible = true;
					nextx += itemSize.Width;
				} 
				else 
				{
					iib.Visible = false;
				}
			}


		}


		protected SizeF GetPreferredSize(IGraphicsProvider gp)
		{
			SizeF ret = SizeF.Empty;

			this.GetPreferredSize(gp, ref ret);
	
			return ret;
		}
	
		/// <summary>
		/// Returns the size preferred by the bar.
		/// </summary>
		/// <param name="preferredSize">preferred size based on the horizontal size available in Width and vertical size available in Height</param>
		public override void GetPreferredSize(IGraphicsProvider gp, ref SizeF preferredSize)
		{
			// An empty input returns only padding plus the first item's size, as a minimal size,
			// and leaves the cache unchanged.
			if (preferredSize == SizeF.Empty)
			{
				preferredSize = new SizeF(BarRenderer.padX, BarRenderer.padY) ;
				if (this.barItemRenderers.Count > 0)
					preferredSize += ((IBarItemRenderer) this.barItemRenderers[0]).GetPreferredSize(gp);
			}
			else
			{
				int groupBeginnings = 0;
				bool lastItemGroupBeginning = false;
				preferredSize = new SizeF(BarRenderer.padX, BarRenderer.padY);
				// MultiLine bars skip the sum, so their width stays at padX before the clamp to
				// 10.
				if ((this.Bar.BarStyle & BarStyle.MultiLine) == 0 && this.barItemRenderers.Count > 0) 
				{
					foreach (IBarItemRenderer iic in this.barItemRenderers)
					{
						bool lastItemWasGroupBeginning = false;
						// A separator is counted for a group beginning only after a visible item.
						// It is counted back if that item is hidden and belongs to a manager other
						// than MainFrameBarManager.
						if (lastItemGroupBeginning && this.Bar.IsGroupBeginning(iic.BarItem))
						{
							groupBeginnings++;
							lastItemWasGroupBeginning = true;
						}
						if (this.ShouldDrawVisible(iic.BarItem, true))
						{
							lastItemGroupBeginning = true;
							SizeF candidate = iic.GetPreferredSize(gp);
							preferredSize.Width += candidate.Width;
							if (preferredSize.Height < candidate.Height + BarRenderer.padY)
								preferredSize.Height = candidate.Height + BarRenderer.padY;
						}
						else
						{
							if (lastItemWasGroupBeginning && iic.BarItem.Manager != null && !(iic.BarItem.Manager is MainFrameBarManager)) groupBeginnings--;
						}
					}

					preferredSize.Width += ((float)groupBeginnings) * BarRenderer.separatorAreaX;
				}

				if (preferredSize.Width < 10)
					preferredSize.Width = 10;
				// Only this branch updates the cache that ComputeBarItemPositions uses.
				lastKnownPreferredSize = preferredSize;
			}

			if (preferredSize.Width < 10)
				preferredSize.Width = 10;
			if (preferredSize.Height < 22)
				preferredSize.Height = 22;
		}
	}
}
