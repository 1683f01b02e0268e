/*
 * Draws a round expand/collapse button inside its Bounds, and converts an XPTaskBarItem for
 * design-time code generation. DrawButton hands the drawing to the themed drawer when visual
 * styles are active and neither the olive nor the silver simulation applies. Otherwise it paints a
 * WhiteSmoke circle with a double caret whose direction follows ExpandedState. The converter turns
 * an XPTaskBarItem into an InstanceDescriptor so that the item is rebuilt through its
 * four-argument constructor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <sammary>
	/// An expander button for the XPTaskBarBox.
	/// </sammary>
	public class ExpanderButton
	{
		private Rectangle 	bounds	= Rectangle.Empty;
		private bool expandLAF;

		/// <sammary>
		/// Default constructor.
		/// </sammary>
		public ExpanderButton()
		{
		}

		/// <sammary>
		/// Rectangle defining the control.
		/// </sammary>
		public Rectangle Bounds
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

		/// <sammary>
		/// States of the Box.
		/// </sammary>
		public bool ExpandedState
		{
			get
			{
				return expandLAF;
			}
			set
			{
				expandLAF = value;
			}
		}

		/// <sammary>
		/// Draws an expandedness button.
		/// </sammary>
		internal void DrawButton( Graphics g, ThemedXPTaskBarBoxDrawing themedDrawing, bool themesEnabled )
		{
			// Nothing is drawn when the button lies wholly outside the area being repainted.
			if(!g.ClipBounds.IntersectsWith(bounds)) return;

			bool paintedUsingThemes = false;

			Pen carrotPen = null;

			if (XPThemes.IsThemedOS && XPThemes.IsThemeActive &&
				themesEnabled)
			{
				// With the simulation flag on, the olive and silver themes skip themed drawing and
				// fall through to manual painting with an RGB(86, 102, 45) pen.
				if (XPThemes.IsOliveGreenThemeOn && 
					XPTaskBarBox.SimulateThemedPaintingForNonDefaultThemes)
					carrotPen = new Pen(Color.FromArgb(86, 102, 45), 1);// olive green for olive green theme
				else if (XPThemes.IsSilverThemeOn && XPTaskBarBox.SimulateThemedPaintingForNonDefaultThemes)
					carrotPen = new Pen(Color.FromArgb(86, 102, 45), 1);
				else
				{
					themedDrawing.DrawButton(g, Bounds, ExpandedState);
					paintedUsingThemes = true;
				}
			}

			if (!paintedUsingThemes)
			{
				// The caller's smoothing mode is saved here and restored after drawing, so the
				// shared Graphics is left as it was found.
				SmoothingMode oldSMode = g.SmoothingMode;
				g.SmoothingMode = SmoothingMode.AntiAlias;

				using(Brush b = new SolidBrush(Color.WhiteSmoke))
				{
					g.FillEllipse(b, bounds);
				}

				if (carrotPen == null)
					carrotPen = new Pen(Brushes.Black, 1);

				Point[] carrotPoints = null;

				// Example: bounds (0,0,18,18) collapsed gives (5,10),(9,4),(13,10), a caret
				// pointing up; expanded gives (5,4),(9,10),(13,4), pointing down.
				if (!expandLAF)
				{
					carrotPoints = new Point[] 
						{ new Point(bounds.Left + 5, bounds.Bottom - 8), 
							new Point(bounds.Left + bounds.Width / 2, bounds.Top + 4),
							new Point(bounds.Right - 5, bounds.Bottom - 8)};
				}
				else
				{
					carrotPoints = new Point[] 
						{ new Point(bounds.Left + 5, bounds.Top + 4), 
							new Point(bounds.Left + bounds.Width / 2, bounds.Bottom - 8),
							new Point(bounds.Right - 5, bounds.Top + 4)};
				}

				g.DrawLines(carrotPen, carrotPoints);
				// Point is a struct, so Offset changes the array elements in place; the second
				// caret is drawn 3 pixels lower to form a double chevron.
				carrotPoints[0].Offset(0, 3);
				carrotPoints[1].Offset(0, 3);
				carrotPoints[2].Offset(0, 3);
				g.DrawLines(carrotPen, carrotPoints);

				g.SmoothingMode = oldSMode;
			}
			
			// The themed path leaves the pen null, so only pens created above are disposed.
			if (carrotPen != null)
				carrotPen.Dispose();
		}
	}

	/// <sammary>
	/// Converts the XPTaskBarItem object from design time to run time.
	/// </sammary>
	internal class XPTaskBarItemConverter : CALNETEC.ComponentModel.ByteStreamTypeConverter
	{
		/// <internalonly/>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) 
		{
			if(destinationType == typeof(InstanceDescriptor))
				return true;
			else return base.CanConvertTo(context, destinationType);
		}

		/// <internalonly/>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, 
			object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor) && value is XPTaskBarItem)
			{
				XPTaskBarItem itm = (XPTaskBarItem) value;
				// The descriptor works only if the (string, Color, int, object) constructor
				// exists; otherwise the base converter handles the call.
				ConstructorInfo ci = typeof(XPTaskBarItem).GetConstructor(new System.Type[]{typeof(string), typeof(Color), typeof(int), typeof(object)});
				if(ci != null)
				{
					return new InstanceDescriptor(ci, new object[]{itm.Text, itm.ForeColor, 
											  itm.ImageIndex, itm.Tag});
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
