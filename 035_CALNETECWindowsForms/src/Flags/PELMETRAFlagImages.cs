/*
 * Maps flag values to image keys and builds a selectable list of flags. GetImageKeyPath picks the
 * small or large image name for each flag. GetImageIndex and GetImage pass that key on to
 * ImageListStatifier. GetFlagImageList offers eight entries with German display texts and
 * descriptions: None first, then seven colours in a fixed order. Standard, Rose, LightRose and
 * Gray have keys but are not offered as values in that list. Gray only serves as the icon of the
 * None entry.
 */
using System;
using System.Drawing;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Flags
{
    public static class PELMETRAFlagImages
    {
        /// <summary>
        /// Builds a new list on each call, so callers can change their copy without affecting
        /// others.
        /// </summary>
        public static PELMETRAListDataSource GetFlagImageList(bool yUseSmallIcons)
        {
            PELMETRAListDataSource myFlagImages = new PELMETRAListDataSource();
            // The None entry takes the gray image so the choice for no flag still shows an icon,
            // while GetImageKeyPath(None) itself returns an empty key.
            myFlagImages.AddItem("<Keine>", "Element ist nicht markiert", PELMETRAFlagImage.None, GetImageKeyPath(PELMETRAFlagImage.Gray, yUseSmallIcons));
            myFlagImages.AddItem("Rot", "Element ist rot markiert", PELMETRAFlagImage.Red, GetImageKeyPath(PELMETRAFlagImage.Red, yUseSmallIcons));
            myFlagImages.AddItem("Blau", "Element ist blau markiert", PELMETRAFlagImage.Blue, GetImageKeyPath(PELMETRAFlagImage.Blue, yUseSmallIcons));
            myFlagImages.AddItem("Gelb", "Element ist gelb markiert", PELMETRAFlagImage.Yellow, GetImageKeyPath(PELMETRAFlagImage.Yellow, yUseSmallIcons));
            myFlagImages.AddItem("Grün", "Element ist grün markiert", PELMETRAFlagImage.Green, GetImageKeyPath(PELMETRAFlagImage.Green, yUseSmallIcons));
            myFlagImages.AddItem("Orange", "Element ist orange markiert", PELMETRAFlagImage.Orange, GetImageKeyPath(PELMETRAFlagImage.Orange, yUseSmallIcons));
            // The Magenta value is offered under the display text "Lila".
            myFlagImages.AddItem("Lila", "Element ist lila markiert", PELMETRAFlagImage.Magenta, GetImageKeyPath(PELMETRAFlagImage.Magenta, yUseSmallIcons));
            myFlagImages.AddItem("Weiß", "Element ist weiß markiert", PELMETRAFlagImage.White , GetImageKeyPath(PELMETRAFlagImage.White, yUseSmallIcons));
            return myFlagImages;
        }
        
        /// <summary>
        /// None and any value without a case in the switch return an empty string.
        /// </summary>
        public static String GetImageKeyPath(PELMETRAFlagImage yFlagImage, bool ySmallIcon)
        {
            string myPath = "";
            switch(yFlagImage)
            {
                case PELMETRAFlagImage.None :
                    break;
                case PELMETRAFlagImage.Standard :
                    myPath = ySmallIcon ? PELMETRAImageNames.FLAGS.StandardSmall : PELMETRAImageNames.FLAGS.Standard;
                    break;
                case PELMETRAFlagImage.Red :
                    myPath = ySmallIcon ? PELMETRAImageNames.FLAGS.RedSmall : PELMETRAImageNames.FLAGS.Red;
                    break;
                case PELMETRAFlagImage.Rose :
                    myPath = ySmallIcon ? PELMETRAImageNames.FLAGS.RoseSmall : PELMETRAImageNames.FLAGS.Rose;
                    break;
                case PELMETRAFlagImage.LightRose :
                    myPath = ySmallIcon ? PELMETRAImageNames.FLAGS.LightRoseSmall : PELMETRAImageNames.FLAGS.LightRose;
                    break;
                case PELMETRAFlagImage.Blue :
                    myPath = ySmallIcon ? PELMETRAImageNames.FLAGS.BlueSmall : PELMETRAImageNames.FLAGS.Blue;
                    break;
                case PELMETRAFlagImage.Green :
                    myPath = ySmallIcon ? PELMETRAImageNames.FLAGS.GreenSmall : PELMETRAImageNames.FLAGS.Green;
                    break;
                case PELMETRAFlagImage.Orange :
                    myPath = ySmallIcon ? PELMETRAImageNames.FLAGS.OrangeSmall : PELMETRAImageNames.FLAGS.Orange;
                    break;
                case PELMETRAFlagImage.Yellow :
                    myPath = ySmallIcon ? PELMETRAImageNames.FLAGS.YellowSmall : PELMETRAImageNames.FLAGS.Yellow;
                    break;
                case PELMETRAFlagImage.Magenta :
                    myPath = ySmallIcon ? PELMETRAImageNames.FLAGS.MagentaSmall : PELMETRAImageNames.FLAGS.Magenta;
                    break;
                case PELMETRAFlagImage.Gray :
                    myPath = ySmallIcon ? PELMETRAImageNames.FLAGS.GraySmall : PELMETRAImageNames.FLAGS.Gray;
                    break;
                case PELMETRAFlagImage.White :
                    myPath = ySmallIcon ? PELMETRAImageNames.FLAGS.WhiteSmall : PELMETRAImageNames.FLAGS.White;
                    break;
            }
            return myPath;
        }

        /// <summary>
        /// Both lookups depend only on the key, so a flag and size always map to the same index and
        /// image.
        /// </summary>
        public static int GetImageIndex(PELMETRAFlagImage yFlagImage, bool ySmallIcon)
        {
            return ImageListStatifier.GetEnsuredImageIndex(GetImageKeyPath(yFlagImage, ySmallIcon));
        }

        public static Image GetImage(PELMETRAFlagImage yFlagImage, bool ySmallIcon)
        {
            return ImageListStatifier.GetEnsuredImage(GetImageKeyPath(yFlagImage, ySmallIcon));
        }
    }
}
