/*
 * Lets a label show several images, looked up by ImageListStatifier keys and placed at its left or
 * right edge, and pushes the text clear of them with space characters. AddImage stores an entry
 * and then calls PELMETRARefreshImagesAndText, which adds up the image widths on each side and
 * pads Text on the side it is aligned to. OnPaintBackground draws the images side by side, working
 * inward from the control padding. The text padding and the drawn images only match while the
 * image list and font are unchanged since the last refresh.
 */
using CALNETEC.Windows.Forms.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Labels
{
    public class PELMETRAMultiImageLabel : PELMETRALabel
    {
        /// <summary>
        /// Entries keep only a key path. The image is looked up again on every refresh and every
        /// paint, and entries whose lookup returns null are skipped both times.
        /// </summary>
        private PELMETRAImageInfoCollection _images = new PELMETRAImageInfoCollection();

        #region construction

        public PELMETRAMultiImageLabel() : base()
        {

        }
        #endregion


        #region public interface

        /// <summary>
        /// Adding through Images.AddImage or Innerlist skips this text refresh, so call
        /// PELMETRARefreshImagesAndText after such changes.
        /// </summary>
        public PELMETRAImageInfo AddImage(string yName, string yImageKeyPath, ContentAlignment yAlign = ContentAlignment.MiddleLeft)
        {
            PELMETRAImageInfo tmp = _images.AddImage(yName, yImageKeyPath, yAlign);
            this.PELMETRARefreshImagesAndText();
            return tmp;
        }

        public PELMETRAImageInfoCollection Images
        {
            get { return _images; }
        }

        public void PELMETRARefreshImagesAndText() 
        {
            // The width of 100 spaces divided by 100 gives the width of one space in this font;
            // integer division drops the remainder. For example, 400 px / 100 = 4.
            int iPaddingformula = TextRenderer.MeasureText("".PadRight(100), this.Font).Width / 100; //write 100 times the "white-space" char!
            int iPaddingLeft = 0; int iPaddingRight = 0;
            // Only left and right alignments are counted here. Top-, middle- and bottom-center
            // images add to neither side.
            foreach (PELMETRAImageInfo imgInfo in _images.Innerlist)
            {
                Image im = ImageListStatifier.GetEnsuredImage(imgInfo.ImageKeyPath);
                if (im != null)
                {
                    int imgWidth = im.Size.Width;
                    int height = im.Size.Height;
                    switch (imgInfo.Align)
                    {
                        case ContentAlignment.TopLeft: case ContentAlignment.MiddleLeft: case ContentAlignment.BottomLeft:
                            iPaddingLeft += imgWidth;
                            break;
                        case ContentAlignment.TopRight: case ContentAlignment.MiddleRight: case ContentAlignment.BottomRight:
                            iPaddingRight += imgWidth;
                            break;
                    }
                }
            }
            // Centered text gets no padding. Left-aligned text is padded only for left images, and
            // right-aligned text only for right images.
            switch (this.TextAlign)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    // Enough spaces to cover the left images, rounded up. With a 4 px space, two
                    // 16 px images give ceiling(32/4) = 8 spaces, and 18 px gives ceiling(4.5) =
                    // 5.
                    int PadCount = Convert.ToInt32(Math.Ceiling(1.0 * iPaddingLeft / iPaddingformula));
                    // Trimming first removes the padding from an earlier call, so a repeated
                    // refresh replaces it instead of adding more. Leading spaces that were part of
                    // the caller's own text are removed as well.
                    string tmp = this.Text.TrimStart();
                    this.Text = tmp.PadLeft(tmp.Length + PadCount);
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    // Same rule on the right side: trailing spaces are trimmed, then spaces are
                    // appended to cover the summed width of the right images.
                    PadCount = Convert.ToInt32(Math.Ceiling(1.0 * iPaddingRight / iPaddingformula));
                    tmp = this.Text.TrimEnd();
                    this.Text = tmp.PadRight(tmp.Length + PadCount);
                    break;
            }
        }
        #endregion

        #region nested classes

        [Serializable]
        public class PELMETRAImageInfo
        {
            public PELMETRAImageInfo()
            {

            }

            public PELMETRAImageInfo(string yName, string yImageKeyPath, ContentAlignment yAlign = ContentAlignment.MiddleLeft)
            {
                _name = yName;
                _imageKeyPath = yImageKeyPath;
                _align = yAlign;
            }
            private string _name = "";
            private string _imageKeyPath = "";
            private ContentAlignment _align = ContentAlignment.MiddleLeft;

            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            public string ImageKeyPath
            {
                get { return _imageKeyPath; }
                set { _imageKeyPath = value; }
            }

            public ContentAlignment Align
            {
                get { return _align; }
                set { _align = value; }
            }
        }

        [Serializable]
        public class PELMETRAImageInfoCollection
        {
            public PELMETRAImageInfoCollection()
            {

            }

            public PELMETRAImageInfo this[string yName]
            {
                // Returns the first entry with that name, or null. Names need not be unique, so
                // later entries with the same name are never found here.
                get { return _images.FirstOrDefault(x => x.Name == yName); }
            }

            public PELMETRAImageInfo AddImage(string yName, string yImageKeyPath, ContentAlignment yAlign = ContentAlignment.MiddleLeft)
            {
                PELMETRAImageInfo tmp = new PELMETRAImageInfo(yName, yImageKeyPath, yAlign);

                _images.Add(tmp);

                return tmp;
            }

            /// <summary>
            /// Exposes the live list. Changes made through it show up at the next paint but do not
            /// update the text padding.
            /// </summary>
            public List<PELMETRAImageInfo> Innerlist { get { return _images; } }

            private List<PELMETRAImageInfo> _images = new List<PELMETRAImageInfo>();
        }
        #endregion

       
        #region Paint

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            //after we have an capability to display multiple images! we need to hack the padding ...

            int iPaddingLeft = this.Padding.Left; int iPaddingRight = this.Padding.Right;

            foreach (PELMETRAImageInfo imgInfo in _images.Innerlist)
            {
                Image img = ImageListStatifier.GetEnsuredImage(imgInfo.ImageKeyPath);
                if (img != null)
                {
                    int imgWidth = img.Size.Width;
                    int imgHeight = img.Size.Height;
                    // Right images are placed from the right edge: X = Width - image width -
                    // offset. Example: with Width 100, Padding.Right 2 and two 16 px images, the
                    // first is drawn at X 82 and the second at X 66.
                    int imgTopLeftX = this.Width - imgWidth;
                    int imgTopRightY = (this.Width - imgWidth) / 2;
                    int imgMiddle = (this.Height - imgHeight) / 2;
                    Point point;
                    switch (imgInfo.Align)
                    {
                        case ContentAlignment.TopLeft: case ContentAlignment.MiddleLeft: case ContentAlignment.BottomLeft:
                            switch (imgInfo.Align)
                            {
                                case ContentAlignment.TopLeft:
                                    point = new Point(iPaddingLeft, 0);
                                    break;
                                case ContentAlignment.MiddleLeft:
                                    // Vertical placement is 0 for top, (Height - image height)/2
                                    // for middle and Height - image height for bottom. An image
                                    // taller than the label gets a negative Y.
                                    point = new Point(iPaddingLeft, (this.Height - imgHeight) / 2);
                                    break;
                                case ContentAlignment.BottomLeft:
                                    point = new Point(iPaddingLeft, this.Height - imgHeight);
                                    break;
                                default:
                                    point = new Point(iPaddingLeft, 0);
                                    break;
                            }
                            iPaddingLeft += imgWidth; 
                            break;
                        case ContentAlignment.TopRight: case ContentAlignment.MiddleRight: case ContentAlignment.BottomRight:
                            switch (imgInfo.Align)
                            {
                                case ContentAlignment.TopRight:
                                    point = new Point(imgTopLeftX - iPaddingRight, 0);
                                    break;
                                case ContentAlignment.MiddleRight:
                                    point = new Point(imgTopLeftX - iPaddingRight, imgMiddle);
                                    break;
                                case ContentAlignment.BottomRight:
                                    point = new Point(imgTopLeftX - iPaddingRight, this.Height - imgHeight);
                                    break;
                                default:
                                    point = new Point(imgTopRightY - iPaddingRight, 0);
                                    break;
                            }
                            iPaddingRight += imgWidth; 
                            break;
                        default:
                            // Center alignments land here. They are drawn at the top of the left
                            // run and advance it just like left images.
                            point = new Point(iPaddingLeft, 0);
                            iPaddingLeft += imgWidth;
                            break;
                    }
                    e.Graphics.DrawImage(img, point);
                }
            }
        }

        #endregion
    }
}
