/*
 * Paints label text itself within configurable margins and, when AutoHeight is on, changes its own
 * height to fit the wrapped text. CreateStringFormat turns TextAlign, RightToLeft and Trimming
 * into a GDI+ StringFormat plus matching TextRenderer flags, and every caller disposes the format.
 * PerformResizeAndReturnTextSize measures through MeasureTextSize, sets new Bounds when the height
 * must change, and returns the text size. Layout, visibility, size and text changes call it to
 * resize; OnPaint calls it too and then places the measured text inside the margin area.
 * UseCompatibleTextRendering picks GDI+ or TextRenderer for both measuring and drawing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Permissions;

namespace CALNETEC.Windows.Forms
{
	public class AutoSizeLabel : Label
	{
		/// <summary>
		/// Defaults to true, so a new label fits its height to its text unless it is anchored top
		/// and bottom.
		/// </summary>
		private bool _autoHeight = true;
		private StringTrimming _trimming;
		/// <summary>
		/// Margins are in pixels; they shrink the area text is measured and drawn in and are added
		/// to the computed height.
		/// </summary>
		private int _leftMargin = 0;
		private int _bottomMargin = 0;
		private int _rightMargin = 0;
		private int _topMargin = 0;

		/// <summary>
		/// UserPaint with all painting in WM_PAINT hands drawing to OnPaint, double buffering
		/// avoids flicker, and ResizeRedraw repaints the whole control on every size change because
		/// text placement depends on the size.
		/// </summary>
		public AutoSizeLabel()
		{
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
		}

		#region Overrides
		/// <summary>
		/// Measures with yAlwaysMeasureString set, so sizeText is filled even when AutoHeight is
		/// off or blocked by anchoring; this call may also resize the label before drawing.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			TextFormatFlags flags;
            using(StringFormat sf = this.CreateStringFormat(out flags))
            {
                SizeF sizeText = PerformResizeAndReturnTextSize(e.Graphics, sf, flags, true);
                //zeichnungsfläche innerhalb der margin
                RectangleF drawArea = new RectangleF(new PointF(this.LeftMargin, this.TopMargin), new System.Drawing.SizeF(1f * (this.Width - this.LeftMargin - this.RightMargin), 1f * (this.Height - this.TopMargin - this.BottomMargin)));

                //draw text near to occupy the complete space available
                RectangleF textRect = drawArea;
                // Vertical placement: top keeps the whole margin area, while middle and bottom
                // shrink the rectangle to the text size. Example: Height 50, TopMargin and
                // BottomMargin 5, text height 20 give a 40-high area; bottom puts the text at 40 -
                // 20 + 5 = 25, middle at (40 - 20) / 2 + 5 = 15.
                switch (this.TextAlign)
                {
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomRight:
                        textRect = new RectangleF(new PointF(textRect.Left, 1f * (drawArea.Height - sizeText.Height + this.TopMargin)), sizeText);
                        break;
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleRight:
                        textRect = new RectangleF(new PointF(textRect.Left, (drawArea.Height - sizeText.Height) * 1f / 2f + TopMargin * 1f), sizeText);
                        break;
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopRight:    
                        break;
                }
                // Horizontal placement works the same way on width and LeftMargin; left keeps the
                // x from the previous step, so TopLeft text gets the full margin area rather than
                // its measured size.
                switch (this.TextAlign)
                {
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        textRect = new RectangleF(new PointF(1f * (drawArea.Width - sizeText.Width + this.LeftMargin), textRect.Top), sizeText);
                        break;
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.TopCenter:
                        textRect = new RectangleF(new PointF((drawArea.Width - sizeText.Width) * 1f / 2f + this.LeftMargin * 1f, textRect.Top), sizeText);
                        break;
                }
                // The GDI+ path uses the StringFormat; TextRenderer needs an integer rectangle and
                // uses the flags built alongside the format.
                if (this.UseCompatibleTextRendering)
                {
                    using (Brush b = new SolidBrush(ForeColor))
                    {
                        e.Graphics.DrawString(this.Text, Font, b, textRect, sf);
                    }
                }
                else
                {
                    Rectangle r = Rectangle.Round(textRect);
                    TextRenderer.DrawText(e.Graphics, this.Text, this.Font, r, this.ForeColor, flags);
                }

            }
		}
		/// <summary>
		/// Resizes before the base layout runs; like the handlers below, it creates its own
		/// Graphics and disposes it.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			if (this.AutoHeight)
			{
                TextFormatFlags flags;
                using (StringFormat sf = this.CreateStringFormat(out flags))
                {
                    using (Graphics g = this.CreateGraphics())
                    {
                        this.PerformResizeAndReturnTextSize(g, sf, flags, false);                        
                    } 
                } 
			}
			
			
			
			base.OnLayout(levent);
		}

		/// <summary>
		/// Remeasures only when the label turns visible and AutoHeight is on.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			if (this.AutoHeight && this.Visible)
			{
                TextFormatFlags flags;
                using (StringFormat sf = this.CreateStringFormat(out flags))
                {
                    using (Graphics g = this.CreateGraphics())
                    {
                        this.PerformResizeAndReturnTextSize(g, sf, flags, false);
                    }
                } 
			}
		}

		/// <summary>
		/// A width change can change how text wraps, so the height is recomputed; the resize this
		/// causes raises OnSizeChanged again, which normally finds the bounds already correct and
		/// stops.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			if (this.AutoHeight)
			{
				TextFormatFlags flags;
                using (StringFormat sf = this.CreateStringFormat(out flags))
                {
                    using (Graphics g = this.CreateGraphics())
                    {
                        this.PerformResizeAndReturnTextSize(g, sf, flags, false);
                    }
                } 
			}

		}

		#endregion

		#region Private
		/// <summary>
		/// Returns SizeF.Empty when no resize happens and yAlwaysMeasureString is false, so only
		/// OnPaint uses the result.
		/// </summary>
		private SizeF PerformResizeAndReturnTextSize(Graphics yGraphics, StringFormat ySF, TextFormatFlags yFFlags, bool yAlwaysMeasureString)
		{
			//Resize Me with AutoHeight
			bool resizeWithAutoHeight = this.AutoHeight;
			// When anchored to both top and bottom, the container decides the height, so automatic
			// height is skipped.
			if (resizeWithAutoHeight &&  (this.Anchor & AnchorStyles.Top) == AnchorStyles.Top && (this.Anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom)
			{
                resizeWithAutoHeight = false;
			}
			
			SizeF s = SizeF.Empty;
			if (resizeWithAutoHeight || yAlwaysMeasureString)
			{
				// In resize mode only the width is limited, so the result is the full height the
				// wrapped text needs.
				s = this.MeasureTextSize(resizeWithAutoHeight, yGraphics, ySF, yFFlags);
			}
			
			// Height is text height plus 0.5 plus both margins, rounded. Example: 17.2 with
			// margins 2 and 2 gives 21.7, which Convert.ToInt32 rounds to 22; the result is never
			// below 1.
			if (resizeWithAutoHeight)
			{
                //+0.5f because ceiling would be better
				int nh = Convert.ToInt32((s.Height + 0.5f + this.TopMargin + this.BottomMargin));
				if (nh < 1)
				{
					nh = 1;
					
				}
				//Auch wieder von unten in den Anchor einberechnen
				int t = Top;
				// Bottom anchoring and bottom docking keep the bottom edge fixed and move Top
				// instead, so the label grows upward.
				if ((this.Anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom)
				{
					t = Bottom - nh;
				}
				
                Rectangle r;
				if (this.Dock == DockStyle.Bottom)
				{
					r = new Rectangle(Left, Bottom - nh, Width, nh);
				}
				else
				{
					r = new Rectangle(Left, t, Width, nh);
				}

                // Bounds are set only on change, which ends the cycle through OnSizeChanged; after
                // a resize the text is measured again within the new height so the returned size
                // fits the box.
                if (r != Bounds)
                {
                    Bounds = r;
                    s = MeasureTextSize(false, yGraphics, ySF, yFFlags);
                }
			}

			
			
			return s;
		}
		/// <summary>
		/// With yForAutoHeight only the width is limited to Width minus the side margins, and
		/// TextRenderer gets 8192 as its height limit; otherwise both width and height are limited
		/// by the margin area.
		/// </summary>
		private SizeF MeasureTextSize(bool yForAutoHeight, Graphics yGraphics, StringFormat ySF, TextFormatFlags yFFlags)
		{
			SizeF sf;
			if (yForAutoHeight)
			{
			   if (this.UseCompatibleTextRendering)
               {
                    sf = yGraphics.MeasureString(this.Text, Font, Width - LeftMargin - RightMargin, ySF);
               }
               else
               {
                    sf = TextRenderer.MeasureText(yGraphics, this.Text, this.Font, new System.Drawing.Size(this.Width - LeftMargin - RightMargin, 8192), yFFlags);
               }
			}
			else
			{
               if (this.UseCompatibleTextRendering)
               {
                    sf = yGraphics.MeasureString(this.Text, Font, new System.Drawing.SizeF(1f * (Width - LeftMargin - RightMargin), 1f * (Height - TopMargin - BottomMargin)), ySF);
               }
               else
               {
                    sf = TextRenderer.MeasureText(yGraphics, this.Text, this.Font, new System.Drawing.Size(this.Width - LeftMargin - RightMargin, this.Height - TopMargin - BottomMargin), yFFlags);
               }
			}
			
			return sf;
		}
		// 
		//Erstellt StringFormat obwohl TextAlign-Eigenschaft DrawString-Methode einstellt, um Trimming festzulegen
		// 
		private StringFormat CreateStringFormat(out TextFormatFlags yFlags)
		{
			// The caller owns the returned StringFormat and must dispose it; yFlags is always
			// assigned.
			StringFormat sf = new StringFormat();
            
            yFlags = TextFormatFlags.Default;

			// Only the horizontal part of TextAlign goes into the format and flags, since OnPaint
			// does vertical placement itself. With RightToLeft set, left and right swap between
			// Near and Far.
			switch (this.TextAlign)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					sf.Alignment = RightToLeft == RightToLeft.Yes ? StringAlignment.Far : StringAlignment.Near;
					yFlags = TextFormatFlags.Default;
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					sf.Alignment = RightToLeft == RightToLeft.Yes ? StringAlignment.Near : StringAlignment.Far;
					yFlags = TextFormatFlags.Right;
					break;
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					sf.Alignment = StringAlignment.Center;
					yFlags = TextFormatFlags.HorizontalCenter;
					break;
			}

			// FitBlackBox lets glyphs overhang the layout box and LineLimit shows only whole
			// lines; NoClipping keeps TextRenderer from clipping.
			sf.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.LineLimit;
			yFlags = yFlags |= TextFormatFlags.NoClipping | TextFormatFlags.Default;

			if (RightToLeft == RightToLeft.Yes)
			{
				sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				yFlags = yFlags |= TextFormatFlags.RightToLeft;
			}

			sf.Trimming = this._trimming;
			// Character, Word and None, the default, all wrap at words; the ellipsis modes map to
			// their TextRenderer counterparts.
			switch (_trimming)
			{
				case StringTrimming.Character:
				case StringTrimming.Word:
					yFlags = yFlags |= TextFormatFlags.WordBreak;
					break;
				case StringTrimming.EllipsisCharacter:
					yFlags = yFlags |= TextFormatFlags.EndEllipsis;
					break;
				case StringTrimming.EllipsisPath:
					yFlags = yFlags |= TextFormatFlags.PathEllipsis;
					break;
				case StringTrimming.EllipsisWord:
					yFlags = yFlags |= TextFormatFlags.WordEllipsis;
					break;
				default:
					yFlags = yFlags |= TextFormatFlags.WordBreak;
					break;
			}
			return sf;
		}
		#endregion

		#region New Properties
		[System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Dies legt das Trimming-Verhalten fest."), System.ComponentModel.DefaultValue(StringTrimming.None), System.ComponentModel.Browsable(true), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		public StringTrimming Trimming
		{
			get
			{
				return _trimming;
			}
			// Refresh repaints at once because the format is rebuilt from this value on each
			// paint.
			set
			{
				if (value != _trimming)
				{
					_trimming = value;
					this.Refresh();
				}
			}
		}

		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible), System.ComponentModel.Browsable(true), System.ComponentModel.Description("Gibt die Textzeilen an.")]
		public string[] Lines
		{
			// CRLF and lone LF both become CR before splitting, so mixed line endings give the
			// same result; for example "a\r\nb\nc" yields a, b and c. Empty text yields one empty
			// line.
			get
			{
				return Text.Replace("\r\n", "\r").Replace("\n", "\r").Split('\r');
			}
			// Joins elements with CRLF between them; an empty array sets empty text.
			set
			{
				string txt = "";
				bool first = true;
				foreach(string t in value)
				{
					if (!first)
					{
						txt += "\r\n";
					}
					txt += t;
					first = false;
				}
				Text = txt;
			}
		}

		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible), System.ComponentModel.Browsable(true), System.ComponentModel.DefaultValue(true), System.ComponentModel.Description("Gibt an, ob die H\u00F6he automatisch ver\u00E4ndert werden soll in Abh\u00E4ngigkeit des Texts.")]
		public bool AutoHeight
		{
			get
			{
				return _autoHeight;
			}
			// Only invalidates; the next paint runs PerformResizeAndReturnTextSize, which applies
			// the new setting.
			set
			{
				if (_autoHeight != value)
				{
					_autoHeight = value;
					this.Invalidate();
				}
			}
		}

		[System.ComponentModel.Browsable(true), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible), System.ComponentModel.Category("Appearance"), System.ComponentModel.DefaultValue(0)]
		public int LeftMargin
		{
			get
			{
				return _leftMargin;
			}
			// Invalidate leads to a paint, which measures and resizes again with the new margin;
			// the other margins behave the same.
			set
			{
				if (_leftMargin != value)
				{
					_leftMargin = value;
					Invalidate();
				}
			}
		}

		[System.ComponentModel.Browsable(true), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible), System.ComponentModel.Category("Appearance"), System.ComponentModel.DefaultValue(0)]
		public int RightMargin
		{
			get
			{
				return _rightMargin;
			}
			set
			{
				if (_rightMargin != value)
				{
					_rightMargin = value;
					Invalidate();
				}
			}
		}

		[System.ComponentModel.Browsable(true), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible), System.ComponentModel.Category("Appearance"), System.ComponentModel.DefaultValue(0)]
		public int TopMargin
		{
			get
			{
				return _topMargin;
			}
			set
			{
				if (_topMargin != value)
				{
					_topMargin = value;
					Invalidate();
				}
			}
		}

		[System.ComponentModel.Browsable(true), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible), System.ComponentModel.Category("Appearance"), System.ComponentModel.DefaultValue(0)]
		public int BottomMargin
		{
			get
			{
				return _bottomMargin;
			}
			set
			{
				if (_bottomMargin != value)
				{
					_bottomMargin = value;
					Invalidate();
				}
			}
		}


		/// <summary>
		/// Resizes right after the base text changes, without waiting for layout or paint; any
		/// exception from creating the Graphics or resizing is ignored, so the new text stays set.
		/// </summary>
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				if (value != base.Text)
				{
					base.Text = value;

					try
					{
                        TextFormatFlags flags;
                        using (Graphics g = CreateGraphics())
                        {
                            using (StringFormat sf = this.CreateStringFormat(out flags ))
                            {
                                this.PerformResizeAndReturnTextSize(g, sf, flags, false);
                            } 
                        }
					}
					catch
					{

					}
				}
			}
		}

        #endregion
	}
}
