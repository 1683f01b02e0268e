/*
 * Wraps a Graphics, the Control it paints for and a clip rectangle, so that painting code can draw
 * text and images relative to a movable scope rectangle. The scope starts equal to the clip
 * rectangle. The C2S methods rebuild the scope from the clip, and the S2S methods reshape the
 * current scope; both use the static rectangle helpers at the top. PushScope and PopScope, or the
 * disposable returned by ScopeSection, save and restore the scope around nested drawing. The draw
 * methods offset their points by the scope location, pick colors through TXF.CurrentTextColor from
 * the selected, mouse-over and mouse-down flags, and render through TextRenderer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Drawing; 

public class PELMETRADrawingArea : IDisposable
{
    #region helpers

    /// <summary>
    /// Stacks two sizes vertically: the wider width wins and the heights add, so (10,5) and (8,7)
    /// give (10,12).
    /// </summary>
    public static Size AddHeight(Size s1, Size s2)
    {
        return new Size(Math.Max(s1.Width, s2.Width), s1.Height + s2.Height);
    }

    /// <summary>
    /// Places two sizes side by side: the widths add and the taller height wins, so (10,5) and
    /// (8,7) give (18,7).
    /// </summary>
    public static Size AddWidth(Size s1, Size s2)
    {
        return new Size(s1.Width + s2.Width, Math.Max(s1.Height, s2.Height));
    }

    /// <summary>
    /// Grows the rectangle from its fixed top-left corner. Math.Abs makes the sign irrelevant, so a
    /// size of (-3,4) still adds 3 to the width and 4 to the height.
    /// </summary>
    public static Rectangle Strech(Rectangle r, Size s)
    {
        r = new Rectangle(r.Location,
            new Size(r.Width + Math.Abs(s.Width), r.Height + Math.Abs(s.Height)));
        return r;
    }

    /// <summary>
    /// Takes the absolute size off the width and height and keeps the location. The result is not
    /// clamped: shrinking a 10-wide rectangle by 15 gives width -5.
    /// </summary>
    public static Rectangle Shrink(Rectangle r, Size s)
    {
        r = new Rectangle(r.Location,
            new Size(r.Width - Math.Abs(s.Width), r.Height - Math.Abs(s.Height)));
        return r;
    }

    /// <summary>
    /// Moves the top-left corner by p and reduces the size by the same amounts, so the right and
    /// bottom edges stay put. For example, (10,10,100,50) with p (5,2) becomes (15,12,95,48), and
    /// the right edge stays at 110. p is used with its sign.
    /// </summary>
    public static Rectangle ShiftShrink(Rectangle r, Point p)
    {
        r = new Rectangle(new Point(r.Left + p.X, r.Top + p.Y),
            new Size(r.Width - p.X, r.Height - p.Y));
        return r;
    }

    /// <summary>
    /// Sets the width to |w| whatever the current width is, so this can also widen the rectangle.
    /// The height is kept but made non-negative.
    /// </summary>
    public static Rectangle ReduceWidth(Rectangle r, int w)
    {
        r = new Rectangle(r.Location, new Size(Math.Abs(w), Math.Abs(r.Height)));
        return r;
    }

    public static Rectangle ReduceHeight(Rectangle r, int h)
    {
        r = new Rectangle(r.Location, new Size(Math.Abs(r.Width), Math.Abs(h)));
        return r;
    }

    /// <summary>
    /// Replaces the size with the absolute values of s and keeps the location.
    /// </summary>
    public static Rectangle ReduceTo(Rectangle r, Size s)
    {
        r = new Rectangle(r.Location, new Size(Math.Abs(s.Width), Math.Abs(s.Height)));
        return r;
    }

    /// <summary>
    /// Returns a strip of width |w| with the same height and top as r. The X of the strip is
    /// computed from r.Width alone.
    /// </summary>
    public static Rectangle AlignRight(Rectangle r, int w)
    {
        w = Math.Abs(w);
        r = new Rectangle(new Point(r.Width - w, r.Top), new Size(w, r.Height));
        return r;
    }

    public static Rectangle AlignBottom(Rectangle r, int h)
    {
        h = Math.Abs(h);
        r = new Rectangle(new Point(r.Left, r.Height - h), new Size(r.Width, h));
        return r;
    }

    /// <summary>
    /// Rectangle is a struct, so r is a copy and the caller's value is untouched. Rectangle.Inflate
    /// grows each side, so (10,10,20,20) with (2,3) becomes (8,7,24,26).
    /// </summary>
    public static Rectangle Inflate(Rectangle r, Size s)
    {
        r.Inflate(s);
        return r;
    }

    public static Rectangle Offset(Rectangle r, Point p)
    {
        r.Offset(p);
        return r;
    }

    public static Point Offset(Point p1, Point p2)
    {
        p1.Offset(p2);
        return p1;
    }

    /// <summary>
    /// Clamps each dimension between min and max. The max is applied last, so it wins when min
    /// exceeds max. For example, s (5,50) with min (10,10) and max (40,40) gives (10,40).
    /// </summary>
    public static Size MinMax(Size s, Size min, Size max)
    {
        return new Size(Math.Min(Math.Max(s.Width, min.Width), max.Width),
                        Math.Min(Math.Max(s.Height, min.Height), max.Height));
    }

    public static Size Max(Size s1, Size s2)
    {
        return new Size(Math.Max(s1.Width, s2.Width), Math.Max(s1.Height, s2.Height));
    }

    public static Size Min(Size s1, Size s2)
    {
        return new Size(Math.Min(s1.Width, s2.Width), Math.Min(s1.Height, s2.Height));
    }

    #endregion

    #region kon/destructing + dispose pattern

    /// <summary>
    /// The scope starts as the full clip rectangle. TXF keeps the default instance from the field
    /// initializer.
    /// </summary>
    public PELMETRADrawingArea(       
        Control                 yParent,
        Graphics                yGraphics,
        Rectangle               yClipRectangle
        )
    {
        _parent = yParent;
        _graphics = yGraphics;
        _clipRectangle = yClipRectangle;
        _scopeRectangle = yClipRectangle;
    }
    
    /// <summary>
    /// Also records the interaction flags that select text colors, and replaces the default TXF
    /// with one built for yParent using TextFormatFlags.Default.
    /// </summary>
    public PELMETRADrawingArea(       
        Control                 yParent,
        Graphics                yGraphics,
        Rectangle               yClipRectangle,
        bool                    yIsSelected,
        bool                    yIsMouseOver,
        bool                    yIsMouseDown
        )
    {
        _parent = yParent;
        _graphics = yGraphics;
        _clipRectangle = yClipRectangle;
        _scopeRectangle = yClipRectangle;
        _isSelected = yIsSelected;
        _isMouseOver = yIsMouseOver;
        _isMouseDown = yIsMouseDown; 
        TXF = new PELMETRADrawingTextFormat(yParent, TextFormatFlags.Default);
    }
    
   /// <summary>
   /// The finalizer only runs the same reference clearing as Dispose.
   /// </summary>
   ~PELMETRADrawingArea()
    {
        Dispose();
    }
    
    /// <summary>
    /// Only clears the two references; the Graphics is not disposed here. After this call Parent
    /// and Graphics return null, so no draw method may be called.
    /// </summary>
    public void Dispose()
    {
        _parent = null;
        _graphics = null;
    }
    
    #endregion

    #region ScopeStack
    
    /// <summary>
    /// Saves the current scope on top of the stack and leaves the scope unchanged, so later C2S or
    /// S2S calls can be undone by PopScope.
    /// </summary>
    public void PushScope()
    {
        _scopeStack.Add(_scopeRectangle);
    }
    
    /// <summary>
    /// Restores the most recently pushed scope. On an empty stack the call does nothing and the
    /// current scope stays, so extra pops are ignored.
    /// </summary>
    public void PopScope()
    {
        if (_scopeStack.Count > 0)
        {
            _scopeRectangle = _scopeStack[_scopeStack.Count - 1];
            _scopeStack.RemoveAt(_scopeStack.Count - 1);
        }
    }

    /// <summary>
    /// Pushes at once and pops when the returned object is disposed. Used in a using block, any
    /// scope changes made inside it are reverted on exit.
    /// </summary>
    public IDisposable ScopeSection()
    {
        return new PELMETRAScopeStackPushPopSection(this);
    }
    #endregion

    #region properties

    public bool IsMouseOver
    {
        get => _isMouseOver;
        set => _isMouseOver = value;
    }

    public bool IsMouseDown
    {
        get => _isMouseDown;
        set => _isMouseDown = value;
    }

    public bool IsSelected
    {
        get => _isSelected;
        set => _isSelected = value;
    }

    public PELMETRADrawingTextFormat TXF
    {
        get => _textFormat;
        set => _textFormat = value;
    }

    /// <summary>
    /// Recomputed on every read from TXF and the current values of the three flags.
    /// </summary>
    public PELMETRAColorPair CurrentTextColor => TXF.CurrentTextColor(IsSelected, IsMouseOver, IsMouseDown);

    public Control Parent => _parent;

    public Graphics Graphics => _graphics;

    public Rectangle ClipRectangle => _clipRectangle;

    public Rectangle Scope
    {
        get => _scopeRectangle;
        set => _scopeRectangle = value;
    }

    /// <summary>
    /// Midpoint of the scope's left edge in absolute coordinates. Integer division truncates: scope
    /// (10,20,100,51) gives (10,45).
    /// </summary>
    public Point VMiddleLeft
    {
        get
        {
            Point p = new Point(0, Scope.Height / 2);
            p.Offset(Scope.Location);
            return p;
        }
    }

    public Point VMiddleRight
    {
        get
        {
            Point p = new Point(Scope.Width, Scope.Height / 2);
            p.Offset(Scope.Location);
            return p;
        }
    }

    public Point HMiddleTop
    {
        get
        {
            Point p = new Point(Scope.Width / 2, 0);
            p.Offset(Scope.Location);
            return p;
        }
    }

    /// <summary>
    /// Point at Scope.Bottom, which is Y + Height. For scope (10,20,100,50) this is (60,70).
    /// </summary>
    public Point HMiddleBottom
    {
        get
        {
            Point p = new Point(Scope.Width / 2, Scope.Height);
            p.Offset(Scope.Location);
            return p;
        }
    }

    #endregion

    #region Scope reset 

    /// <summary>
    /// Every C2S method discards the current scope and derives the new one from the clip rectangle,
    /// so the calls do not accumulate.
    /// </summary>
    public void C2SAlignRight(int w)
    {
        _scopeRectangle = AlignRight(_clipRectangle, w);
    }
    
    public void C2SAlignBottom(int h)
    {
        _scopeRectangle = AlignBottom(_clipRectangle, h);
    }

    /// <summary>
    /// AlignRight runs first and AlignBottom works on its result, so the scope ends w wide and h
    /// high.
    /// </summary>
    public void C2SAlignRightBottom(int w, int h)
    {
        _scopeRectangle = AlignRight(_clipRectangle, w);
        _scopeRectangle = AlignBottom(_scopeRectangle, h);
    }

    public void C2SAlignRightBottom(Size s)
    {
        _scopeRectangle = AlignRight(_clipRectangle, s.Width);
        _scopeRectangle = AlignBottom(_scopeRectangle, s.Height);
    }

    /// <summary>
    /// Starting from the clip rectangle, moves the top-left by (x,y) while keeping the clip's right
    /// and bottom edges.
    /// </summary>
    public void C2SShiftShrink(int x, int y)
    {
        _scopeRectangle = ShiftShrink(_clipRectangle, new Point(x, y));
    }

    public void C2SShiftShrink(Point p)
    {
        _scopeRectangle = ShiftShrink(_clipRectangle, p);
    }

    /// <summary>
    /// Moves the whole clip-sized rectangle by (x,y); the size is unchanged.
    /// </summary>
    public void C2SShift(int x, int y)
    {
        _scopeRectangle = Offset(_clipRectangle, new Point(x, y));
    }

    public void C2SShift(Point p)
    {
        _scopeRectangle = Offset(_clipRectangle, p);
    }

    public void C2SStretch(int w, int h)
    {
        _scopeRectangle = Strech(_clipRectangle, new Size(w, h));
    }

    public void C2SStretch(Size s)
    {
        _scopeRectangle = Strech(_clipRectangle, s);
    }

    public void C2SReduceWidthTo(int w)
    {
        _scopeRectangle = ReduceWidth(_clipRectangle, w);
    }

    public void C2SReduceHeightTo(int h)
    {
        _scopeRectangle = ReduceHeight(_clipRectangle, h);
    }

    public void C2SReduceToSize(Size s)
    {
        _scopeRectangle = ReduceTo(_clipRectangle, s);
    }

    public void C2SShrink(int w, int h)
    {
        _scopeRectangle = Shrink(_clipRectangle, new Size(w, h));
    }

    public void C2SShrink(Size s)
    {
        _scopeRectangle = Shrink(_clipRectangle, s);
    }

    public void C2SInflate(int w, int h)
    {
        _scopeRectangle = Inflate(_clipRectangle, new Size(w, h));
    }

    public void C2SInflate(Size s)
    {
        _scopeRectangle = Inflate(_clipRectangle, s);
    }

    #endregion

    #region scope continue

    /// <summary>
    /// Every S2S method reshapes the current scope, so the calls compound. Calling S2SShrink(10,0)
    /// twice reduces the width by 20.
    /// </summary>
    public void S2SAlignRight(int w)
    {
        _scopeRectangle = AlignRight(_scopeRectangle, w);
    }

    public void S2SAlignBottom(int h)
    {
        _scopeRectangle = AlignBottom(_scopeRectangle, h);
    }

    public void S2SAlignRightBottom(int w, int h)
    {
        _scopeRectangle = AlignRight(_scopeRectangle, w);
        _scopeRectangle = AlignBottom(_scopeRectangle, h);
    }

    public void S2SAlignRightBottom(Size s)
    {
        _scopeRectangle = AlignRight(_scopeRectangle, s.Width);
        _scopeRectangle = AlignBottom(_scopeRectangle, s.Height);
    }
    
    /// <summary>
    /// Repeated calls move the top-left inward step by step, with the right and bottom edges fixed.
    /// </summary>
    public void S2SShiftShrink(int x, int y)
    {
        _scopeRectangle = ShiftShrink(_scopeRectangle, new Point(x, y));
    }

    public void S2SShiftShrink(Point p)
    {
        _scopeRectangle = ShiftShrink(_scopeRectangle, p);
    }

    public void S2SShift(int x, int y)
    {
        _scopeRectangle = Offset(_scopeRectangle, new Point(x, y));
    }

    public void S2SShift(Point p)
    {
        _scopeRectangle = Offset(_scopeRectangle, p);
    }

    public void S2SStretch(int w, int h)
    {
        _scopeRectangle = Strech(_scopeRectangle, new Size(w, h));
    }

    public void S2SStretch(Size s)
    {
        _scopeRectangle = Strech(_scopeRectangle, s);
    }

    public void S2SReduceWidthTo(int w)
    {
        _scopeRectangle = ReduceWidth(_scopeRectangle, w);
    }

    public void S2SReduceHeightTo(int h)
    {
        _scopeRectangle = ReduceHeight(_scopeRectangle, h);
    }

    public void S2SReduceToSize(Size s)
    {
        _scopeRectangle = ReduceTo(_scopeRectangle, s);
    }

    public void S2SShrink(int w, int h)
    {
        _scopeRectangle = Shrink(_scopeRectangle, new Size(w, h));
    }

    public void S2SShrink(Size s)
    {
        _scopeRectangle = Shrink(_scopeRectangle, s);
    }

    public void S2SInflate(int w, int h)
    {
        _scopeRectangle = Inflate(_scopeRectangle, new Size(w, h));
    }

    public void S2SInflate(Size s)
    {
        _scopeRectangle = Inflate(_scopeRectangle, s);
    }

    #endregion

    #region Draw           
     /// <summary>
     /// Measures the formatted text within the scope size and then forces the measured height to h.
     /// It builds a band h high at y below the scope top across the full scope width, and lets
     /// CenterInRectangle place the text in it. The text is drawn with the TXF fore color on the
     /// parent's back color, and the created font is disposed by the using block.
     /// </summary>
     public void DrawTextCentered(int y, int h, string yText, params object[] args)
     {
         string user_text = yText.Format(args);
         using (Font font = TXF.CreateFont())
         {
             Size size = TextRenderer.MeasureText(Graphics, user_text, font, Scope.Size);
             size.Height = h;
             var scope = new Rectangle(new Point(Scope.X, Scope.Y + y), new Size(Scope.Width, h));
             scope = PELMETRAGraphics.CenterInRectangle(size, scope);
             TextRenderer.DrawText(Graphics, user_text, font, scope, CurrentTextColor.ForeColor, Parent.BackColor);
         }
     }
    
    /// <summary>
    /// pt is relative to the scope. The large flag selects both the image source and a 32x32
    /// target; otherwise a 16x16 target is used. Both paths draw unscaled.
    /// </summary>
    public void DrawImage(Point pt, string yImageKeyPath, bool yUseLargeImage = false)
    {
        pt.Offset(Scope.Location);
        if (yUseLargeImage)
        {
            Image x = PELMETRAImageListStatifier.GetImage32x32(yImageKeyPath);
            PELMETRAGraphics.DrawImageUnscaled(Graphics, x, new Rectangle(pt, new Size(32, 32)));
        }
        else
        {
            Image x = ImageListStatifier.GetEnsuredImage(yImageKeyPath);
            PELMETRAGraphics.DrawImageUnscaled(Graphics, x, new Rectangle(pt, new Size(16, 16)));            
        }
    }

    /// <summary>
    /// Only an image exactly 32 pixels wide gets the 32x32 target; any other width is drawn into a
    /// 16x16 box.
    /// </summary>
    public void DrawImage(Point pt, Image yImage)
    {
        pt.Offset(Scope.Location);
        if (yImage.Width == 32)
        {
            PELMETRAGraphics.DrawImageUnscaled(Graphics, yImage, new Rectangle(pt, new Size(32, 32)));
        }
        else
        {
            PELMETRAGraphics.DrawImageUnscaled(Graphics, yImage, new Rectangle(pt, new Size(16, 16)));            
        }
    }

    /// <summary>
    /// Every point-based DrawText overload treats the point as relative to the scope and adds
    /// Scope.Location before drawing.
    /// </summary>
    public void DrawText(int x, int y, string yText, params object[] args)
    {
        DrawText(new Point(x,y), yText, args);
    }

    /// <summary>
    /// Uses the parent control's font and the fore color chosen by the current flags, with no back
    /// color.
    /// </summary>
    public void DrawText(Point pt, string yText, params object[] args)
    {
        DrawText(pt, Parent.Font, CurrentTextColor.ForeColor, yText, args);
    }

    /// <summary>
    /// pt is a value copy, so the Offset changes only the local point.
    /// </summary>
    public void DrawText(Point pt, Font f, Color c, string yText, params object[] args)
    {
        pt.Offset(Scope.Location);
        TextRenderer.DrawText(Graphics, yText.Format(args), f, pt, c);
    }

    public void DrawText(Point pt, Font f, PELMETRAColorPair c, string yText, params object[] args)
    {
        pt.Offset(Scope.Location);
        TextRenderer.DrawText(Graphics, yText.Format(args), f, pt, c.ForeColor, c.BackColor);
    }

    public void DrawText(int x, int y, PELMETRADrawingTextFormat tf, string yText, params object[] args)
    {
        DrawText(new Point(x, y), tf, yText, args);
    }

    /// <summary>
    /// Colors come from tf for the current flag state, and the format flags come from tf as well.
    /// The font is created for this call and disposed afterwards.
    /// </summary>
    public void DrawText(Point pt, PELMETRADrawingTextFormat tf, string yText, params object[] args)
    {
        pt.Offset(Scope.Location);
        PELMETRAColorPair cp = tf.CurrentTextColor(IsSelected, IsMouseOver, IsMouseDown);
        using (Font f = TXF.CreateFont())
        {
            TextRenderer.DrawText(Graphics, yText.Format(args), f, pt, cp.ForeColor, cp.BackColor, tf.FormatFlags);
        }
    }

    /// <summary>
    /// The rectangle is the scope reduced by the padding's total width and height, then shifted by
    /// pt. The padding therefore only shrinks the size, and only pt moves the location. For
    /// example, scope (0,0,200,100) with all padding 4 gives (0,0,192,92), and pt (10,20) then
    /// gives (10,20,182,72). The height is then cut to one font line. The method returns that
    /// height so callers can advance y line by line.
    /// </summary>
    public int DrawTextLine(Point pt, PELMETRADrawingTextFormat tf, Padding padding, string yText, params object[] args)
    {
        Rectangle scope = ShiftShrink(Shrink(Scope, padding.Size), pt);
        PELMETRAColorPair cp = tf.CurrentTextColor(IsSelected, IsMouseOver, IsMouseDown);
        using (Font f = TXF.CreateFont())
        {
            // Overrides the remaining height so the background fill covers exactly one line.
            scope.Height = PELMETRAFontInfo.GetIntSize(f.GetHeight());
            PELMETRAGraphics.FillRectangle(Graphics, cp.BackColor, scope);
            TextRenderer.DrawText(Graphics, yText.Format(args), f, scope, cp.ForeColor, cp.BackColor, tf.FormatFlags | TextFormatFlags.VerticalCenter);
        }
        return scope.Height;
    }

    /// <summary>
    /// Same layout as the tf overload, but the color pair is given directly and the format flags
    /// come from TXF.
    /// </summary>
    public int DrawTextLine(Point pt, PELMETRAColorPair c, Padding padding, string yText, params object[] args)
    {
        Rectangle scope = ShiftShrink(Shrink(Scope, padding.Size), pt);
        using (Font f = TXF.CreateFont())
        {
            scope.Height = PELMETRAFontInfo.GetIntSize(f.GetHeight());
            PELMETRAGraphics.FillRectangle(Graphics, c.BackColor, scope);
            TextRenderer.DrawText(Graphics, yText.Format(args), f, scope, c.ForeColor, c.BackColor, TXF.FormatFlags | TextFormatFlags.VerticalCenter);
        }
        return scope.Height;
    }

    /// <summary>
    /// The caller's font is used and not disposed here. WordBreak is added, but the height is still
    /// one font line.
    /// </summary>
    public int DrawTextLine(Point pt, PELMETRAColorPair c, Padding padding, string yText, Font f, params object[] args)
    {
        Rectangle scope = ShiftShrink(Shrink(Scope, padding.Size), pt);
        scope.Height = PELMETRAFontInfo.GetIntSize(f.GetHeight());
        PELMETRAGraphics.FillRectangle(Graphics, c.BackColor, scope);
        TextRenderer.DrawText(Graphics, yText.Format(args), f, scope, c.ForeColor, c.BackColor,
                              TXF.FormatFlags | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        return scope.Height;
    }

    /// <summary>
    /// The height comes from measuring the formatted text with word breaks inside yMaxSize, so
    /// wrapped text gets room for every line. The measured height is returned so the caller can
    /// continue below it.
    /// </summary>
    public int DrawTextLineWithWordBreak(Point pt, PELMETRAColorPair c, Padding padding, string yText, Font f, Size yMaxSize, params object[] args)
    {
        Rectangle scope = ShiftShrink(Shrink(Scope, padding.Size), pt);
        scope.Height = TextRenderer.MeasureText(yText.Format(args), f, yMaxSize, TextFormatFlags.WordBreak).Height;
        PELMETRAGraphics.FillRectangle(Graphics, c.BackColor, scope);
        TextRenderer.DrawText(Graphics, yText.Format(args), f, scope, c.ForeColor, c.BackColor,
                              TXF.FormatFlags | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        return scope.Height;
    }

    /// <summary>
    /// r is used as given, in absolute coordinates, without adding the scope location. It is filled
    /// first so the background covers the whole rectangle, not only the glyphs.
    /// </summary>
    public void DrawTextRectangle(Rectangle r, PELMETRAColorPair c, string yText, params object[] args)
    {
        using (Font font = TXF.CreateFont())
        {
            PELMETRAGraphics.FillRectangle(Graphics, c.BackColor, r);
            TextRenderer.DrawText(Graphics, yText.Format(args), font, r, c.ForeColor, c.BackColor, TXF.FormatFlags | TextFormatFlags.VerticalCenter);
        }
    }

    /// <summary>
    /// Colors and flags come from tf. WordBreak is added without vertical centering, so the text
    /// starts at the top of r.
    /// </summary>
    public void DrawTextRectangle(Rectangle r, PELMETRADrawingTextFormat tf, string yText, params object[] args)
    {
        PELMETRAColorPair cp = tf.CurrentTextColor(IsSelected, IsMouseOver, IsMouseDown);
        using (Font f = TXF.CreateFont())
        {
            PELMETRAGraphics.FillRectangle(Graphics, cp.BackColor, r);
            TextRenderer.DrawText(Graphics, yText.Format(args), f, r, cp.ForeColor, cp.BackColor, tf.FormatFlags | TextFormatFlags.WordBreak);
        }
    }

    /// <summary>
    /// The text wraps inside the area from pt, taken relative to the scope, to the scope's right
    /// and bottom edges. No background is filled.
    /// </summary>
    public void DrawTextWrapped(Point pt, string yText, params object[] args)
    {
        Rectangle scope = ShiftShrink(Scope, pt);
        PELMETRADrawingTextFormat tf = TXF.Clone();
        PELMETRAColorPair cp = tf.CurrentTextColor(IsSelected, IsMouseOver, IsMouseDown);
        using (Font f = TXF.CreateFont())
        {
            TextRenderer.DrawText(Graphics, yText.Format(args), f, scope, cp.ForeColor, cp.BackColor, tf.FormatFlags | TextFormatFlags.WordBreak);
        }
    }

    public void DrawTextWrapped(Point pt, PELMETRAColorPair c, string yText, params object[] args)
    {
      Rectangle scope = ShiftShrink(Scope, pt);
      PELMETRADrawingTextFormat tf = TXF.Clone();
      using (Font f = TXF.CreateFont())
      {
         TextRenderer.DrawText(Graphics, yText.Format(args), f, scope, c.ForeColor, c.BackColor, tf.FormatFlags | TextFormatFlags.WordBreak);
      }
   }

    /// <summary>
    /// The caller's font is used and is not disposed here.
    /// </summary>
    public void DrawTextWrapped(Point pt, PELMETRAColorPair c, string yText, Font f, params object[] args)
    {
       Rectangle scope = ShiftShrink(Scope, pt);
       PELMETRADrawingTextFormat tf = TXF.Clone();
       TextRenderer.DrawText(Graphics, yText.Format(args), f, scope, c.ForeColor, c.BackColor, tf.FormatFlags | TextFormatFlags.WordBreak);
    }

    /// <summary>
    /// yFlags are OR-ed onto the TXF flags, so they can add options but cannot remove ones TXF
    /// already sets.
    /// </summary>
    public void DrawTextWrappedPaddedIntoScope(Padding yPadding, PELMETRAColorPair c, string yText, Font f, TextFormatFlags yFlags, params object[] args)
    {
        PELMETRADrawingTextFormat tf = TXF.Clone();
        InternDrawTextWrappedPaddedIntoScope(yPadding, c, yText, f, tf.FormatFlags | yFlags, args);
    }

    public void DrawTextWrappedPaddedIntoScope(Padding yPadding, PELMETRAColorPair c, string yText, Font f, params object[] args)
    {
        PELMETRADrawingTextFormat tf = TXF.Clone();
        InternDrawTextWrappedPaddedIntoScope(yPadding, c, yText, f, tf.FormatFlags, args);
    }

    /// <summary>
    /// Unlike DrawTextLine, the padding is applied per side. Scope (0,0,200,100) with left 5, top
    /// 5, right 10 and bottom 5 gives (5,5,185,90). The measured size sets the outline passed to
    /// DrawTextRect.
    /// </summary>
    private void InternDrawTextWrappedPaddedIntoScope(Padding yPadding, PELMETRAColorPair c, string yText, Font f, TextFormatFlags yFlags, object[] args)
    {
        Rectangle scope = new Rectangle(Scope.X + yPadding.Left, 
                                        Scope.Y + yPadding.Top, 
                                        Scope.Width - yPadding.Right - yPadding.Left, 
                                        Scope.Height - yPadding.Bottom - yPadding.Top);
        Size size = TextRenderer.MeasureText(Graphics, yText, f, scope.Size, yFlags);
        TextRenderer.DrawText(Graphics, yText.Format(args), f, scope, c.ForeColor, c.BackColor, yFlags);

        Rectangle yIs = new Rectangle(scope.Location, size);
        DrawTextRect(yIs);
    }

    /// <summary>
    /// Outlines the measured text area in red only while the static DrawTextCues flag is true.
    /// </summary>
    private void DrawTextRect(Rectangle yR)
    {
        if (DrawTextCues)
        {
            Graphics.DrawRectangle(Pens.Red, yR);
        }        
    }
    #endregion
    
    #region fields
    /// <summary>
    /// Static, so one value is shared by every drawing area.
    /// </summary>
    private static bool        DrawTextCues = false;
    private Control            _parent;
    private Graphics           _graphics;
    /// <summary>
    /// The rectangle all relative drawing is offset against; it is replaced by C2S and S2S calls
    /// and restored by PopScope.
    /// </summary>
    private Rectangle          _scopeRectangle=Rectangle.Empty;
    private Rectangle          _clipRectangle=Rectangle.Empty;
    private bool               _isMouseOver;
    private bool               _isMouseDown;
    private bool               _isSelected;
    private PELMETRADrawingTextFormat _textFormat=new PELMETRADrawingTextFormat();
    /// <summary>
    /// Used as a stack whose last element is the top.
    /// </summary>
    private List<Rectangle>     _scopeStack = new List<Rectangle>();

    /// <summary>
    /// Pairs a PushScope at construction with a PopScope at disposal. Dispose suppresses
    /// finalization after popping, so a normal dispose pops only once. If the object is never
    /// disposed, the finalizer pops instead.
    /// </summary>
    private class PELMETRAScopeStackPushPopSection :IDisposable
    {
        PELMETRADrawingArea  _area;
        
        public PELMETRAScopeStackPushPopSection( PELMETRADrawingArea yArea )
        {
            _area = yArea;
            _area.PushScope();
        }
        
       ~PELMETRAScopeStackPushPopSection()
        {
            Dispose(false);
        }
        
        /// <summary>
        /// Pops whatever yInDispose is, so the explicit and the finalizer path both restore the
        /// scope.
        /// </summary>
        protected virtual void Dispose(bool yInDispose)
       {
           lock (this)
           {  
               _area.PopScope();
           }
       }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
    #endregion
}
