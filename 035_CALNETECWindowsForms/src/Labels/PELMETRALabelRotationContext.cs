/*
 * Lets a PELMETRALabel show its text and image turned by 90 or 270 degrees while docked to a left
 * or right edge. A new context takes over the label's text, image and image key and empties them
 * on the label, then RenderLabel draws them itself using rotated graphics transforms.
 * ChangeRotationByDockStyle creates, replaces or removes the label's context as its dock style
 * changes and keeps the label's thickness across the switch; removing a context hands text and
 * image back to the label. The static flags are shared by every label.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Images;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Labels
{
    [Serializable()]
    public class PELMETRALabelRotationContext : IDisposable
    {
        /// <summary>
        /// When true, RenderLabel fills the text rectangle white before drawing, which makes the
        /// computed bounds visible.
        /// </summary>
        public static bool UseDebugMode = false;
        /// <summary>
        /// When true, a label that already has a context and moves to Top, Bottom or Fill gets a
        /// new horizontal context instead of having its text and image handed back.
        /// </summary>
        public static bool UseRotationContextForDockHorizontal = false;
        public static bool UseRotationInPaintBackground = false;

        /// <summary>
        /// Only Left/Right and Top/Bottom/Fill are handled; DockStyle.None leaves the label
        /// untouched. With yApplyDockStyle false only the context changes, not Dock or size.
        /// </summary>
        public static void ChangeRotationByDockStyle(PELMETRALabel yLabel, DockStyle yNewDockStyle, int yDefaultHeightOrWidth, bool yApplyDockStyle)
        {
            if (yNewDockStyle == DockStyle.Left || yNewDockStyle == DockStyle.Right)
            {
                // The current thickness carries over: a Top/Bottom label's height becomes the new
                // width, a Left/Right label keeps its width, otherwise yDefaultHeightOrWidth
                // applies. Example: a Top-docked label 30 high switched to Left becomes 30 wide.
                int heightOrWidth = yDefaultHeightOrWidth;
                if (yLabel.E2XIsDockTopOrBottom())
                {
                    heightOrWidth = yLabel.Height;
                }
                else if (yLabel.E2XIsDockLeftOrRight())
                {
                    heightOrWidth = yLabel.Width;
                }
                // A fresh context is always built; if one exists, the constructor copies from it,
                // because the label itself has already been emptied.
                yLabel.RotationContext = new PELMETRALabelRotationContext(yLabel, yNewDockStyle);
                if (yApplyDockStyle)
                {
                    yLabel.Dock = yNewDockStyle;
                    yLabel.Width = heightOrWidth;
                }
            }
            else if (yNewDockStyle == DockStyle.Top || yNewDockStyle == DockStyle.Bottom || yNewDockStyle == DockStyle.Fill)
            {
                int heightOrWidth = yDefaultHeightOrWidth;
                if (yLabel.E2XIsDockTopOrBottom())
                {
                    heightOrWidth = yLabel.Height;
                }
                else if (yLabel.E2XIsDockLeftOrRight())
                {
                    heightOrWidth = yLabel.Width;
                }
                // Without a context the text and image are still on the label, so only dock and
                // size change.
                if (yLabel.RotationContext != null)
                {
                    if (PELMETRALabelRotationContext.UseRotationContextForDockHorizontal)
                    {
                        yLabel.RotationContext = new PELMETRALabelRotationContext(yLabel, yNewDockStyle);
                        if (yApplyDockStyle)
                        {
                            yLabel.Dock = yNewDockStyle;
                            yLabel.Height = heightOrWidth;
                        }
                    }
                    else
                    {
                        if (yApplyDockStyle)
                        {
                            yLabel.Dock = yNewDockStyle;
                            yLabel.Height = heightOrWidth;
                        }
                        // The constructor emptied the label's own Text and Image, so they are
                        // restored here, with the label's current TextAlign, before the context is
                        // dropped; otherwise the label would stay blank.
                        yLabel.PELMETRASetImageAndText(yLabel.RotationContext.Image, yLabel.RotationContext.Text, yLabel.TextAlign);
                        yLabel.RotationContext = null;
                    }
                }
                else if (yApplyDockStyle)
                {
                    yLabel.Dock = yNewDockStyle;
                    yLabel.Height = heightOrWidth;
                }
            }
        }

        /// <summary>
        /// Parent Left gives a Top-docked label reading upward (Vertical270), parent Right a
        /// Top-docked label reading downward (Vertical90), Top/Bottom a Left-docked horizontal
        /// label and Fill a Fill-docked horizontal one; other values resize nothing. Afterwards the
        /// parent's dock style and 21 go to the label's own ChangeRotationByDockStyle.
        /// </summary>
        public static void ChangeRotationByParentDockStyle(PELMETRALabel yLabel , DockStyle yNewParentDockStyle)
        {
            switch (yNewParentDockStyle)
            {
                case DockStyle.Left:
                    SetLabelDockStyleAndWidthOrHeightByRotationTextDirection(DockStyle.Top, PELMETRATextDirection.Vertical270);
                    break;
                case DockStyle.Right:
                    SetLabelDockStyleAndWidthOrHeightByRotationTextDirection(DockStyle.Top, PELMETRATextDirection.Vertical90);
                    break;
                case DockStyle.Top:
                case DockStyle.Bottom:
                    SetLabelDockStyleAndWidthOrHeightByRotationTextDirection(DockStyle.Left, PELMETRATextDirection.Horizontal);
                    break;
                case DockStyle.Fill:
                    SetLabelDockStyleAndWidthOrHeightByRotationTextDirection(DockStyle.Fill, PELMETRATextDirection.Horizontal);
                    break;
            }
            yLabel.ChangeRotationByDockStyle(yNewParentDockStyle, 21);

            // Dock is set before measuring. The length needed for text plus image is then applied
            // as width or height according to the direction; the separate text and image lengths
            // are not used.
            void SetLabelDockStyleAndWidthOrHeightByRotationTextDirection(DockStyle yNewDockStyle, PELMETRATextDirection yDirection)
            {
                yLabel.Dock = yNewDockStyle;
                int width = PELMETRALabel.GetLengthForAutoWidthRespectImage(yLabel, out int textLength, out int imageLength);
                yLabel.SetWidthOrHeightByRotationTextDirection(yDirection, width);
            }
        }

        #region Eigenschaften

        /// <summary>
        /// Holds the trimmed text while the label's own Text is empty.
        /// </summary>
        private string _text = string.Empty;

        /// <summary>
        /// Text, welcher nicht umgedreht, sondern normal ausgeschrieben wird.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// Taken from the label or, in RefreshFrom, loaded by key; Dispose sets it to null.
        /// </summary>
        private Image _image = default(Image);

        /// <summary>
        /// Das Icon muss so gestaltet, dass es mit Drehung adäquat aussieht.
        /// </summary>
        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        private string _imageKeyName = string.Empty;

        public string ImageKeyName
        {
            get { return _imageKeyName; }
            set { _imageKeyName = value; }
        }

        private DockStyle _dock = DockStyle.None;

        public DockStyle Dock
        {
            get { return _dock; }
            set { _dock = value; }
        }

        /// <summary>
        /// Selects the RenderLabel branch: Vertical270, Vertical90, or horizontal for anything
        /// else.
        /// </summary>
        private PELMETRATextDirection _textDirection = PELMETRATextDirection.Horizontal;

        public PELMETRATextDirection TextDirection
        {
            get { return _textDirection; }
            set { _textDirection = value; }
        }

        private ContentAlignment _textAlignment = ContentAlignment.MiddleLeft;

        public ContentAlignment TextAlignment
        {
            get { return _textAlignment; }
            set { _textAlignment = value; }
        }

        private ContentAlignment _imageAlignment = ContentAlignment.MiddleLeft;

        public ContentAlignment ImageAlignment
        {
            get { return _imageAlignment; }
            set { _imageAlignment = value; }
        }

        #endregion

        #region Kontruktor

        private PELMETRALabel _label = null;

        /// <summary>
        /// With no existing context, the label's text (trimmed), image and image key move here and
        /// are cleared on the label. With an existing context its values are imported instead,
        /// since the label is already empty.
        /// </summary>
        public PELMETRALabelRotationContext(PELMETRALabel yLabel , DockStyle yNewDockStyle)
        {
            _dock = yNewDockStyle;

            if (yLabel.RotationContext == null)
            {
                _label = yLabel;
                _text = _label.Text.Trim();
                _image = _label.Image;
                _imageKeyName = _label.ImageKeyName;
                _label.Text = string.Empty;
                _label.ImageKeyName = string.Empty;
                _label.Image = null;
            }
            else
            {
                Import(yLabel.RotationContext);
                _label = yLabel;
            }

            // Direction and alignments follow the new dock style: Left reads upward and Right
            // downward, both top-centred; other styles stay horizontal with the label's current
            // TextAlign and ImageAlign.
            if (yNewDockStyle == DockStyle.Left)
            {
                _textDirection = PELMETRATextDirection.Vertical270;
                _textAlignment = ContentAlignment.TopCenter;
                _imageAlignment = ContentAlignment.TopCenter;
            }
            else if (yNewDockStyle == DockStyle.Right)
            {
                _textDirection = PELMETRATextDirection.Vertical90;
                _textAlignment = ContentAlignment.TopCenter;
                _imageAlignment = ContentAlignment.TopCenter;
            }
            else
            {
                _textDirection = PELMETRATextDirection.Horizontal;
                _textAlignment = _label.TextAlign;
                _imageAlignment = _label.ImageAlign;
            }
        }

        #endregion

        #region Öffentliche Methoden

        /// <summary>
        /// yText must not be null because it is trimmed. The image is reloaded through
        /// ImageListStatifier only when the key differs, so refreshing with the same key keeps the
        /// current Image object.
        /// </summary>
        public void RefreshFrom(string yText , string yImageKeyName)
        {
            if (_text != yText.Trim())
            {
                _text = yText.Trim();
            }
            if (_imageKeyName != yImageKeyName)
            {
                _imageKeyName = yImageKeyName;
                _image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
            }
        }

        /// <summary>
        /// Copies every stored field except the label reference, which the caller sets afterwards.
        /// </summary>
        public void Import(PELMETRALabelRotationContext yOther)
        {
            _text = yOther.Text;
            _image = yOther.Image;
            _imageKeyName = yOther.ImageKeyName;
            _textDirection = yOther.TextDirection;
            _textAlignment = yOther.TextAlignment;
            _imageAlignment = yOther.ImageAlignment;
            _dock = yOther.Dock;
        }

        #endregion

        /// <summary>
        /// The image is drawn unrotated and the text rotated according to TextDirection. The text
        /// rectangle is measured in rotated coordinates, so its length comes from the label's
        /// height in the vertical cases and from its width otherwise. That length is reduced by the
        /// image and by paddingHorizontal, which also reserves the subclass's extra image width,
        /// such as a drop-down arrow.
        /// </summary>
        public virtual void RenderLabel(PELMETRALabel yLabel, PaintEventArgs e)
        {
            Size yImageSize = new Size(0, 0);
            if (Image != null)
            {
                yImageSize = Image.Size;
            }
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // The StringFormat is built for this alignment and direction and is disposed when the
            // using block ends.
            using (var yFormat = PELMETRAGraphics.GetStringFormatByContentAlignmentAndDoNotForgetToDispose(TextAlignment, TextDirection))
            {
                int paddingHorizontal = yLabel.PaddingEffective.Horizontal + yLabel.AdditionalWidthForAutoRespect + yLabel.GetDefaultAdditionalWidthForImage();
                int paddingVertival = yLabel.PaddingEffective.Vertical;
                if (TextDirection == PELMETRATextDirection.Vertical270)
                {
                    if (Image != null)
                    {
                        e.Graphics.DrawImage(Image, ((yLabel.Width - yImageSize.Width) / 2), yLabel.Padding.Left, yImageSize.Width, yImageSize.Height);
                    }
                    // Moving the origin to the bottom-left and rotating 270° makes rotated x run
                    // up the label and rotated y run across it, so text reads bottom to top.
                    // Example: Width 24, Height 120, a 16×16 image and paddingHorizontal 10 give a
                    // rectangle 94 long, leaving the top for the image.
                    e.Graphics.TranslateTransform(0, yLabel.Height);
                    e.Graphics.RotateTransform(270);
                    Rectangle yRectangle = new Rectangle(yLabel.PaddingEffective.Left, yLabel.PaddingEffective.Top, yLabel.Height - yImageSize.Height - paddingHorizontal, yLabel.Width - paddingVertival);

                    if (UseDebugMode)
                    {
                        PELMETRAGraphics.FillRectangle(e.Graphics, Color.White, yRectangle);
                    }
                    PELMETRAGraphics.DrawString(e.Graphics, Text.Trim(), yLabel.Font, yLabel.ForeColor, yRectangle, yFormat);
                }
                else if (TextDirection == PELMETRATextDirection.Vertical90)
                {
                    if (Image != null)
                    {
                        e.Graphics.DrawImage(Image, ((yLabel.Width - yImageSize.Width) / 2), yLabel.Padding.Left, yImageSize.Width, yImageSize.Height);
                    }
                    // With the origin at the top-right and a 90° rotation, rotated x runs down the
                    // label, so text reads top to bottom. The rectangle starts at
                    // yImageSize.Height so text begins below the image drawn at the top.
                    e.Graphics.TranslateTransform(yLabel.Width, 0);
                    e.Graphics.RotateTransform(90);
                    Rectangle yRectangle = new Rectangle(yImageSize.Height + yLabel.PaddingEffective.Left, yLabel.PaddingEffective.Top, yLabel.Height - yImageSize.Height - paddingHorizontal, yLabel.Width - paddingVertival);
                    if (UseDebugMode)
                    {
                        PELMETRAGraphics.FillRectangle(e.Graphics, Color.White, yRectangle);
                    }
                    PELMETRAGraphics.DrawString(e.Graphics, Text.Trim(), yLabel.Font, yLabel.ForeColor, yRectangle, yFormat);
                }
                else
                {
                    // The image sits at the left padding edge, centred vertically, and the text
                    // rectangle starts after its width.
                    if (Image != null)
                    {
                        e.Graphics.DrawImage(Image, yLabel.Padding.Left, ((yLabel.Height - yImageSize.Height) / 2), yImageSize.Width, yImageSize.Height);
                    }
                    Rectangle yRectangle = new Rectangle(yImageSize.Width + yLabel.PaddingEffective.Left, yLabel.PaddingEffective.Top, yLabel.Width - yImageSize.Width - paddingHorizontal, yLabel.Height - paddingVertival);

                    if (UseDebugMode)
                    {
                        PELMETRAGraphics.FillRectangle(e.Graphics, Color.White, yRectangle);
                    }
                    PELMETRAGraphics.DrawString(e.Graphics, Text.Trim(), yLabel.Font, yLabel.ForeColor, yRectangle, yFormat);
                }
            }
        }

        /// <summary>
        /// Only drops the reference; the Image object itself is not disposed here.
        /// </summary>
        public void Dispose()
        {
            this.Image = null;
        }
    }
}
