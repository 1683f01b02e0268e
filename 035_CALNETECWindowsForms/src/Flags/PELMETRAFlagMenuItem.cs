/*
 * A flag-colour submenu with nine items: a "clear" entry, a "none" entry and seven colours, each
 * tagged with the PELMETRAFlagImage it stands for. An optional prefix text is put in front of the
 * item captions. The static helpers turn a flag value into an item name or an image name, and both
 * map Standard to red. The clear-flag style picks which of the two removal entries is offered each
 * time OnE2KXAbleMenuItems runs.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Flags;
using CALNETEC.Windows.Forms.GUIEvents;

namespace CALNETEC.Windows.Forms.Flags
{
    /// <summary>
    /// Flag colour submenu. Every colour item carries its PELMETRAFlagImage in Tag; callers read the
    /// chosen flag from there, so an item added without a Tag breaks the drop-down's cast.
    /// </summary>
    public class PELMETRAFlagMenuItem : PELMETRAMenuItem 
    {      

        #region "Member"

            /// <summary>
            /// These names are the keys other code uses to find items, through this[...], through
            /// DropDownItems[...] in the tool-strip drop-down and through
            /// PELMETRASetDefaultItemByName in the label.
            /// </summary>
            public const string NAME_CLEARFLAG = "CLEARFLAG";
            public const string NAME_NOFLAG = "NOFLAG";
            public const string NAME_STANDARD = "STANDARD";
            public const string NAME_RED = "RED";
            public const string NAME_ROSE = "ROSE";
            public const string NAME_ROSELIGHT = "ROSELIGHT";
            public const string NAME_BLUE = "BLUE";
            public const string NAME_GREEN = "GREEN";
            public const string NAME_ORANGE = "ORANGE";
            public const string NAME_YELLOW = "YELLOW";
            public const string NAME_MAGENTA = "MAGENTA";
            public const string NAME_GRAY = "GRAY";
            public const string NAME_WHITE = "WHITE";

            /// <summary>
            /// Read on every OnE2KXAbleMenuItems call, so changing ClearFlagStyle after
            /// construction takes effect the next time the items are enabled again.
            /// </summary>
            private PELMETRAFlagMenuStyle _clearFlagStyle = PELMETRAFlagMenuStyle.Clear;
            /// <summary>
            /// Only read while the constructor builds item images, so setting SmallIcons afterwards
            /// leaves the images already assigned unchanged.
            /// </summary>
            private bool _smallIcons = false;

        #endregion

        #region "static"

            /// <summary>
            /// Returns the name of the item to look up for a flag. Standard shares the red item,
            /// and None, like any unlisted value, gives an empty string.
            /// </summary>
            public static string PELMETRAGetMenuItemName(PELMETRAFlagImage yFlag)
            {
                switch (yFlag)
                {
                    case PELMETRAFlagImage.None:
                        return "";
                    case PELMETRAFlagImage.Standard:
                        return NAME_RED;
                    case PELMETRAFlagImage.Red:
                        return NAME_RED;
                    case PELMETRAFlagImage.Rose:
                        return NAME_ROSE;
                    case PELMETRAFlagImage.LightRose:
                        return NAME_ROSELIGHT;
                    case PELMETRAFlagImage.Blue:
                        return NAME_BLUE;
                    case PELMETRAFlagImage.Green:
                        return NAME_GREEN;
                    case PELMETRAFlagImage.Orange:
                        return NAME_ORANGE;
                    case PELMETRAFlagImage.Yellow:
                        return NAME_YELLOW;
                    case PELMETRAFlagImage.Magenta:
                        return NAME_MAGENTA;
                    case PELMETRAFlagImage.White:
                        return NAME_WHITE;
                    case PELMETRAFlagImage.Gray:
                        return NAME_GRAY;
                }

                return ""; 

            }

            /// <summary>
            /// Mirrors PELMETRAGetMenuItemName: Standard uses the red image, None and unknown values
            /// give an empty string.
            /// </summary>
            public static string PELMETRAGetMenuItemImageName(PELMETRAFlagImage yFlag)
            {
                switch (yFlag)
                {
                    case PELMETRAFlagImage.None:
                        return "";
                         
                    case PELMETRAFlagImage.Standard:
                        return PELMETRAImageNames.FLAGS.Red;
                    case PELMETRAFlagImage.Red:
                        return PELMETRAImageNames.FLAGS.Red;
                    case PELMETRAFlagImage.Rose:
                        return PELMETRAImageNames.FLAGS.Rose;
                    case PELMETRAFlagImage.LightRose:
                        return PELMETRAImageNames.FLAGS.LightRose;
                    case PELMETRAFlagImage.Blue:
                        return PELMETRAImageNames.FLAGS.Blue;
                    case PELMETRAFlagImage.Green:
                        return PELMETRAImageNames.FLAGS.Green;
                    case PELMETRAFlagImage.Orange:
                        return PELMETRAImageNames.FLAGS.Orange;
                    case PELMETRAFlagImage.Yellow:
                        return PELMETRAImageNames.FLAGS.Yellow;
                    case PELMETRAFlagImage.Magenta:
                        return PELMETRAImageNames.FLAGS.Magenta;
                    case PELMETRAFlagImage.White:
                        return PELMETRAImageNames.FLAGS.White;
                    case PELMETRAFlagImage.Gray:
                        return PELMETRAImageNames.FLAGS.Gray;
                }

                return "";

            }

        #endregion

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAFlagMenuStyle ClearFlagStyle
        {
            get
            {
                return this._clearFlagStyle;
            }

            set
            {
                this._clearFlagStyle = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SmallIcons
        {
            get
            {
                return this._smallIcons;
            }

            set
            {
                this._smallIcons = value;
            }
        }

        /// <summary>
        /// Builds the items in a fixed order, and most captions depend on the prefix. With an empty
        /// prefix the plain colour word is used, for example "Rot". With the prefix "Status" the
        /// result is "Status rot".
        /// </summary>
        public PELMETRAFlagMenuItem(
            string yItemText, PELMETRAFlagMenuStyle yClearFlagStyle, bool ySmallIcons)
            : base("E2KFLAGS", "Flaggen")
        {

            this._clearFlagStyle = yClearFlagStyle;
            this._smallIcons = ySmallIcons;

            // The clear entry takes the delete image instead of a flag image, and it carries the
            // None tag, so choosing it gives the same flag value as the "Keine" entry.
            PELMETRAMenuItem nMiClearFlag = this.PELMETRAAddItem(NAME_CLEARFLAG, (yItemText == "") ? "Löschen" : yItemText + " löschen", Shortcut.None, PELMETRAImageNames.EDIT.Delete, PELMETRASeparator.No, "");
                nMiClearFlag.Tag = PELMETRAFlagImage.None;

            // The caption "Keine" ignores the prefix, and the entry uses the gray flag image even
            // though its tag is None.
            PELMETRAMenuItem nMi0 = this.PELMETRAAddItem(NAME_NOFLAG, "Keine", Shortcut.None, PELMETRAFlagImages.GetImageKeyPath(PELMETRAFlagImage.Gray, _smallIcons), PELMETRASeparator.No, "");
                nMi0.Tag = PELMETRAFlagImage.None;

            // Red is the only item added with PELMETRASeparator.Yes.
            PELMETRAMenuItem nMi1 = this.PELMETRAAddItem(NAME_RED, (yItemText == "") ? "Rot" : yItemText + " rot", Shortcut.None, PELMETRAFlagImages.GetImageKeyPath(PELMETRAFlagImage.Red, _smallIcons), PELMETRASeparator.Yes, "");
                nMi1.Tag = PELMETRAFlagImage.Red;

            PELMETRAMenuItem nMi2 = this.PELMETRAAddItem(NAME_GREEN, (yItemText == "") ? "Grün" : yItemText + " grün", Shortcut.None, PELMETRAFlagImages.GetImageKeyPath(PELMETRAFlagImage.Green, _smallIcons), PELMETRASeparator.No, "");
                nMi2.Tag = PELMETRAFlagImage.Green;

            PELMETRAMenuItem nMi3 = this.PELMETRAAddItem(NAME_BLUE, (yItemText == "") ? "Blau" : yItemText + " blau", Shortcut.None, PELMETRAFlagImages.GetImageKeyPath(PELMETRAFlagImage.Blue, _smallIcons), PELMETRASeparator.No, "");
                nMi3.Tag = PELMETRAFlagImage.Blue;

            PELMETRAMenuItem nMi4 = this.PELMETRAAddItem(NAME_MAGENTA, (yItemText == "") ? "Lila" : yItemText + " lila", Shortcut.None, PELMETRAFlagImages.GetImageKeyPath(PELMETRAFlagImage.Magenta, _smallIcons), PELMETRASeparator.No, "");
                nMi4.Tag = PELMETRAFlagImage.Magenta;

            PELMETRAMenuItem nMi5 = this.PELMETRAAddItem(NAME_ORANGE, (yItemText == "") ? "Orange" : yItemText + " orange", Shortcut.None, PELMETRAFlagImages.GetImageKeyPath(PELMETRAFlagImage.Orange, _smallIcons), PELMETRASeparator.No, "");
                nMi5.Tag = PELMETRAFlagImage.Orange;

            PELMETRAMenuItem nMi6 = this.PELMETRAAddItem(NAME_YELLOW, (yItemText == "") ? "Gelb" : yItemText + " gelb", Shortcut.None, PELMETRAFlagImages.GetImageKeyPath(PELMETRAFlagImage.Yellow, _smallIcons), PELMETRASeparator.No, "");
                nMi6.Tag = PELMETRAFlagImage.Yellow;

            PELMETRAMenuItem nMi7 = this.PELMETRAAddItem(NAME_WHITE, (yItemText == "") ? "Weiß" : yItemText + " weiß", Shortcut.None, PELMETRAFlagImages.GetImageKeyPath(PELMETRAFlagImage.White, _smallIcons), PELMETRASeparator.No, "");
                nMi7.Tag = PELMETRAFlagImage.White;
        }

        /// <summary>
        /// After the base step, at most one removal entry is possible. Clear style allows only the
        /// clear entry, None style allows only "Keine", and any other style value allows neither.
        /// </summary>
        public override void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e)
        {

            base.OnE2KXAbleMenuItems(e);

            this[NAME_CLEARFLAG].Possible = (_clearFlagStyle == PELMETRAFlagMenuStyle.Clear);
            this[NAME_NOFLAG].Possible = (_clearFlagStyle == PELMETRAFlagMenuStyle.None);

        }




    }
}
