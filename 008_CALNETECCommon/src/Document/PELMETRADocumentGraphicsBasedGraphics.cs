/*
 * Draws and measures document text on a GDI+ Graphics object, passing DPI, unit, drawing and
 * measuring calls straight through to it. BeginTransformedContainer and EndTransformedContainer
 * must be called in pairs. The first opens a GDI+ container that moves the origin to a clip
 * rectangle and switches the page unit, and returns a GraphicsContainerState. The second needs
 * that state to close the container and restore the unit. DrawString and DrawRectangle share one
 * cached solid brush, keyed by colour, which is disposed whenever a container ends.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CALNETEC.Common.Document
{
    public class PELMETRADocumentGraphicsBasedGraphics : PELMETRADocumentGraphicsBase
    {
        /// <summary>
        /// All drawing, measuring and container calls go to this one Graphics, which the caller
        /// supplies and keeps ownership of.
        /// </summary>
        private Graphics _graphics;

        public PELMETRADocumentGraphicsBasedGraphics(Graphics yGraphics)
        {
            _graphics = yGraphics;
        }

        public override GraphicsUnit PageUnit
        {
            get { return _graphics.PageUnit; }
        }

        public override float DPIX
        {
            get { return _graphics.DpiX; }
        }

        public override float DPIY
        {
            get { return _graphics.DpiY; }
        }

        /// <summary>
        /// Carries what EndTransformedContainer needs to undo BeginTransformedContainer: the GDI+
        /// container handle, the Graphics it was opened on and the page unit in force before it.
        /// </summary>
        public class GraphicsContainerState
        {
            private GraphicsContainer _container;
            private Graphics _graphics;
            private GraphicsUnit _oldUnitBefore = GraphicsUnit.Millimeter;

            public GraphicsContainerState()
            {
            }

            public GraphicsContainer Container
            {
                get { return _container; }
                set { _container = value; }
            }

            public GraphicsUnit OldUnitBefore
            {
                get { return _oldUnitBefore; }
                set { _oldUnitBefore = value; }
            }

            public Graphics Graphics
            {
                get { return _graphics; }
                set { _graphics = value; }
            }
        }

        /// <summary>
        /// Opens a container whose coordinate space starts at the clip rectangle's top-left corner.
        /// For example, with a clip of (20, 30, 170, 250), drawing at (0, 0) lands at (20, 30). The
        /// returned state must be passed to EndTransformedContainer.
        /// </summary>
        public override void BeginTransformedContainer(RectangleF yClipRect, GraphicsUnit yUnit, out object yState)
        {
            GraphicsContainerState lContainerState = new GraphicsContainerState();
            // The unit is read before the container changes anything, so the outer unit can be
            // restored exactly.
            lContainerState.OldUnitBefore = PageUnit;
            lContainerState.Graphics = _graphics;

            // The source rectangle has the clip's size at the origin, so BeginContainer maps it
            // onto the clip with a 1:1 scale and only shifts the origin.
            RectangleF lCleanRect = new RectangleF(new PointF(0, 0), yClipRect.Size);

            GraphicsContainer lContainer = _graphics.BeginContainer(yClipRect, lCleanRect, yUnit);

            // The page unit is set explicitly as well, so later unit queries and font heights
            // inside the container use the requested unit.
            _graphics.PageUnit = yUnit;

            lContainerState.Container = lContainer;

            yState = lContainerState;
        }

        /// <summary>
        /// Expects the object produced by BeginTransformedContainer on this class. It closes that
        /// container first and then puts back the page unit that was saved before it opened.
        /// </summary>
        public override void EndTransformedContainer(object yState)
        {
            GraphicsContainerState lContainerState = yState as GraphicsContainerState;

            lContainerState.Graphics.EndContainer(lContainerState.Container);
            lContainerState.Graphics.PageUnit = lContainerState.OldUnitBefore;
            
            // The cached brush is thrown away here, so the next DrawString or DrawRectangle builds
            // a new one.
            if (_lastBrush != null)
            {
                _lastBrush.Dispose();
                _lastBrush = null;
            }

            lContainerState.Graphics.Flush(FlushIntention.Flush);
        }

        /// <summary>
        /// Line distance comes from the font height measured against this Graphics, so it is in the
        /// current page unit and DPI.
        /// </summary>
        public override float GetFontLineDistance(Font yFont)
        {
            return yFont.GetHeight(_graphics);
        }

        /// <summary>
        /// Brush cache shared by DrawString and DrawRectangle. A new SolidBrush is created only
        /// when the requested colour differs from the last one or no brush exists, and the old
        /// brush is disposed first.
        /// </summary>
        private Brush _lastBrush;
        private Color _lastColor = Color.Empty;
        public override void DrawString(string yText, Font yFont, Color yColor, RectangleF yRectangle, StringFormat yFormat)
        {
            if (_lastColor != yColor || _lastBrush == null)
            {
                _lastColor = yColor;

                // An empty colour is drawn as black. Because of this, _lastColor then holds black
                // rather than the requested value.
                if (_lastColor == Color.Empty)
                    _lastColor = Color.Black;

                if (_lastBrush != null)
                {
                    _lastBrush.Dispose();
                }

                _lastBrush = new SolidBrush(_lastColor);
            }

            _graphics.DrawString(yText, yFont, _lastBrush, yRectangle, yFormat);
        }

        public override void DrawRectangle(Color yColor, RectangleF yRectangle)
        {
            if (_lastColor != yColor || _lastBrush == null)
            {
                _lastColor = yColor;

                if (_lastColor == Color.Empty)
                    _lastColor = Color.Black;

                if (_lastBrush != null)
                {
                    _lastBrush.Dispose();
                }


                _lastBrush = new SolidBrush(_lastColor);
            }


            // The pen is 0.1 wide in the current page unit, for example 0.1 mm inside a millimetre
            // container. It is built from the cached brush and disposed after the single call.
            using (Pen lPen = new Pen(_lastBrush, 0.1f))
            {
                _graphics.DrawRectangle(lPen, yRectangle.X, yRectangle.Y, yRectangle.Width, yRectangle.Height);
            }
        }

        public override SizeF MeasureString(string yText, Font yFont, SizeF yLayoutSize, StringFormat ySFormat, out int yCharsFilled, out int yLinesFilled)
        {
            return _graphics.MeasureString(yText, yFont, yLayoutSize, ySFormat, out yCharsFilled, out yLinesFilled);
        }

        /// <summary>
        /// Returns the bounding box of the whole text as laid out in the rectangle, or
        /// RectangleF.Empty if GDI+ returns no region.
        /// </summary>
        public override RectangleF GetTextBoundsByMeasurableCharacterRanges(string yText, Font yFont, RectangleF yLayoutRectangle, StringFormat ySFormat)
        {
            CharacterRange[] lRanges = new CharacterRange[] { new CharacterRange(0, yText.Length) };
            // This changes the caller's StringFormat for the duration of the measurement, so one
            // range covering every character yields one region.
            ySFormat.SetMeasurableCharacterRanges(lRanges);

            RectangleF lRect = new RectangleF(yLayoutRectangle.Location, new SizeF(yLayoutRectangle.Width, yLayoutRectangle.Height));
            Region[] lRegions = _graphics.MeasureCharacterRanges(yText, yFont, lRect, ySFormat);

            // Clearing the ranges afterwards keeps this measurement from carrying over into later
            // uses of the same StringFormat.
            ySFormat.SetMeasurableCharacterRanges(new CharacterRange[] { });

            // Only the first region is used. It is the single range set above.
            foreach (Region lRegion in lRegions)
            {
                return lRegion.GetBounds(_graphics);                
            }

            return RectangleF.Empty;
        }
    }
}
