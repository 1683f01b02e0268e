/*
 * Builds ready-configured labels of several PELMETRALabel types. Most methods run the same
 * sequence: construct, turn on mouse highlighting and AutoWidthRespectImage, set name and tooltip,
 * run the optional customize delegate, then reapply alignment, display style, image and text.
 * Because of that order, whatever the delegate sets for the reapplied properties is overwritten by
 * the method's own arguments. CreateCheckedLabel and CreateStateLabel vary the sequence: they set
 * their state-specific members and Checked at different points, and the state label routes its
 * tooltip through LocalToolTipText instead.
 */
using CALNETEC.Windows.Forms.Images;
using System;
using System.Drawing;
using System.Windows.Forms;
namespace CALNETEC.Windows.Forms.Labels
{
    /// <summary>
    /// Ensures that all mandatory fields of PELMETRALabel are set by using a factory pattern.
    /// !!!WARNING !!! Do not use in ControlDesigner time !!!
    /// </summary>
    public static class PELMETRALabelFactory
    {
        /// <summary>
        /// Creates a label of type PELMETRALabel or any of its children.
        /// </summary>
        /// <typeparam name="T">PELMETRALabel or any of its children PELMETRACheckedLabel, PELMETRAStateLabel, etc.</typeparam>
        /// <param name="yName"></param>
        /// <param name="yText"></param>
        /// <param name="yImageKeyName"></param>
        /// <param name="yToolTipText"></param>
        /// <param name="yToolTipHeader"></param>
        /// <param name="yEnableMouseHighLighting"></param>
        /// <param name="yAlign"></param>
        /// <param name="yDisplay"></param>
        /// <param name="yCustomizeDelegate"></param>
        /// <returns></returns>
        public static T CreateLabelTyped<T>(
            string yName,
            string yText,
            string yImageKeyName,
            string yToolTipText,
            string yToolTipHeader,
            bool yEnableMouseHighLighting = true,
            PELMETRALabelStripAlignment yAlign = PELMETRALabelStripAlignment.Left,
            PELMETRALabelStripDisplayStyle yDisplay = PELMETRALabelStripDisplayStyle.ImageAndText,
            Action<PELMETRALabel> yCustomizeDelegate = null)
            where T : PELMETRALabel
        {
            // Activator.CreateInstance needs a public parameterless constructor on T; a subtype
            // without one fails here at run time rather than at compile time.
            T myLabel = (T)Activator.CreateInstance(typeof(T));
            myLabel.EnableMouseHighLighting = yEnableMouseHighLighting;

            // Set before any text or image is assigned, so the later PELMETRASetImageAndText call
            // runs with this setting already in place.
            myLabel.AutoWidthRespectImage = true;

            //initialize
            myLabel.Name = yName;
            // Falls back to the label text only for an exactly empty string. Example: ("Save", "")
            // gives tooltip "Save", while a null tooltip argument is not equal to "" and is stored
            // as null.
            myLabel.JITToolTipText = yToolTipText != "" ? yToolTipText : yText;
            myLabel.JITToolTipHeader = yToolTipHeader;

            //apply user settings
            if (yCustomizeDelegate != null)
            {
                // Runs after name and tooltips are set, so the delegate can read or replace them.
                // Alignment, display style, image and text are assigned after it and override
                // anything it sets for them.
                yCustomizeDelegate.Invoke(myLabel);
            }

            //apply resets
            myLabel.LabelStripAlignment = yAlign;
            // Reapplied after the delegate so the arguments, or their defaults Left and
            // ImageAndText, always take effect.
            myLabel.LabelStripDisplayStyle = yDisplay;
            // Image and text are placed with a fixed MiddleLeft alignment; there is no parameter
            // to change it.
            myLabel.PELMETRASetImageAndText(yImageKeyName, yText, ContentAlignment.MiddleLeft);

            return myLabel;
        }

        /// <summary>
        /// Create an PELMETRALabel.
        /// </summary>
        /// <param name="yName"></param>
        /// <param name="yText"></param>
        /// <param name="yImageKeyName"></param>
        /// <param name="yToolTipText"></param>
        /// <param name="yToolTipHeader"></param>
        /// <param name="yEnableMouseHighLighting"></param>
        /// <param name="yAlign"></param>
        /// <param name="yDisplay"></param>
        /// <param name="yCustomizeDelegate"></param>
        /// <returns></returns>
        public static PELMETRALabel CreateLabel(string yName,
                                                     string yText,
                                                     string yImageKeyName,
                                                     string yToolTipText,
                                                     string yToolTipHeader,
                                                     bool yEnableMouseHighLighting = true,
                                                     PELMETRALabelStripAlignment yAlign = PELMETRALabelStripAlignment.Left,
                                                     PELMETRALabelStripDisplayStyle yDisplay = PELMETRALabelStripDisplayStyle.ImageAndText,
                                                     Action<PELMETRALabel> yCustomizeDelegate = null)
        {
            // Same sequence as CreateLabelTyped, fixed to the base PELMETRALabel type.
            PELMETRALabel myLabel = new PELMETRALabel();
            myLabel.EnableMouseHighLighting = yEnableMouseHighLighting;

            myLabel.AutoWidthRespectImage = true;
            //initialize
            myLabel.Name = yName;
            myLabel.JITToolTipText = yToolTipText != "" ? yToolTipText : yText;
            myLabel.JITToolTipHeader = yToolTipHeader;

            //apply user settings
            if (yCustomizeDelegate != null)
            {
                yCustomizeDelegate.Invoke(myLabel);
            }

            //apply resets
            myLabel.LabelStripAlignment = yAlign;
            myLabel.LabelStripDisplayStyle = yDisplay;
            myLabel.PELMETRASetImageAndText(yImageKeyName, yText, ContentAlignment.MiddleLeft);

            return myLabel;
        }

        /// <summary>
        /// Follows the same order as CreateLabel; the delegate receives the label typed as the base
        /// PELMETRALabel.
        /// </summary>
        public static PELMETRALabelWithMenu CreateLabelWithMenu(string yName,
                                                     string yText,
                                                     string yImageKeyName,
                                                     string yToolTipText,
                                                     string yToolTipHeader,
                                                     bool yEnableMouseHighLighting = true,
                                                     PELMETRALabelStripAlignment yAlign = PELMETRALabelStripAlignment.Left,
                                                     PELMETRALabelStripDisplayStyle yDisplay = PELMETRALabelStripDisplayStyle.ImageAndText,
                                                     Action<PELMETRALabel> yCustomizeDelegate = null)
        {
            // Same sequence as CreateLabel; the returned label keeps its PELMETRALabelWithMenu
            // type even though the delegate only sees the base type.
            PELMETRALabelWithMenu myLabel = new PELMETRALabelWithMenu();
            myLabel.EnableMouseHighLighting = yEnableMouseHighLighting;

            myLabel.AutoWidthRespectImage = true;
            //initialize
            myLabel.Name = yName;
            myLabel.JITToolTipText = yToolTipText != "" ? yToolTipText : yText;
            myLabel.JITToolTipHeader = yToolTipHeader;

            //apply user settings
            if (yCustomizeDelegate != null)
            {
                yCustomizeDelegate.Invoke(myLabel);
            }

            //apply resets
            myLabel.LabelStripAlignment = yAlign;
            myLabel.LabelStripDisplayStyle = yDisplay;
            myLabel.PELMETRASetImageAndText(yImageKeyName, yText, ContentAlignment.MiddleLeft);

            return myLabel;
        }

        /// <summary>
        /// Creates an PELMETRACheckedLabel
        /// </summary>
        /// <param name="yName"></param>
        /// <param name="yText"></param>
        /// <param name="yChecked"></param>
        /// <param name="yToolTipText"></param>
        /// <param name="yToolTipHeader"></param>
        /// <param name="yEnableMouseHighLighting"></param>
        /// <param name="yAlign"></param>
        /// <param name="yCustomizeDelegate"></param>
        /// <returns></returns> 
        public static PELMETRACheckedLabel CreateCheckedLabel(string yName,
                                                         string yText,
                                                         bool yChecked,
                                                         string yToolTipText,
                                                         string yToolTipHeader,
                                                         bool yEnableMouseHighLighting = true,
                                                         PELMETRALabelStripAlignment yAlign = PELMETRALabelStripAlignment.Left,
                                                         Action<PELMETRALabel> yCustomizeDelegate = null)
        {
            // Differs from the other methods: there is no image key and no display-style
            // parameter, and the text is assigned before the delegate instead of after it.
            PELMETRACheckedLabel myLabel = new PELMETRACheckedLabel();
            myLabel.EnableMouseHighLighting = yEnableMouseHighLighting;

            myLabel.AutoWidthRespectImage = true;
            //initialize
            myLabel.Name = yName;
            // Text is set directly, not through PELMETRASetImageAndText, so a delegate that
            // changes Text keeps its value.
            myLabel.Text = yText;
            myLabel.JITToolTipText = yToolTipText != "" ? yToolTipText : yText;
            myLabel.JITToolTipHeader = yToolTipHeader;

            //apply user settings
            if (yCustomizeDelegate != null)
            {
                yCustomizeDelegate.Invoke(myLabel);
            }

            //apply resets
            myLabel.LabelStripAlignment = yAlign;
            // Display style is forced to ImageAndText whatever the delegate set.
            myLabel.LabelStripDisplayStyle = PELMETRALabelStripDisplayStyle.ImageAndText;
            // Checked is assigned last, after the delegate, so the yChecked argument always wins
            // over a Checked value set inside the delegate.
            myLabel.Checked = yChecked;

            return myLabel;
        }

        /// <summary>
        /// Creates an PELMETRAStateLabel
        /// </summary>
        /// <param name="yName"></param>
        /// <param name="yTextUnchecked"></param>
        /// <param name="yTextChecked"></param>
        /// <param name="yChecked"></param>
        /// <param name="yImageNameUnchecked"></param>
        /// <param name="yImageNameChecked"></param>
        /// <param name="yToolTipText"></param>
        /// <param name="yToolTipHeader"></param>
        /// <param name="yEnableMouseHighLighting"></param>
        /// <param name="yAlign"></param>
        /// <param name="yDisplay"></param>
        /// <param name="yCustomizeDelegate"></param>
        /// <returns></returns>
        public static PELMETRAStateLabel CreateStateLabel(string yName,
                                                     string yTextUnchecked,
                                                     string yTextChecked,
                                                     bool yChecked,
                                                     string yImageNameUnchecked,
                                                     string yImageNameChecked,
                                                     string yToolTipText,
                                                     string yToolTipHeader,
                                                     bool yEnableMouseHighLighting = true,
                                                     PELMETRALabelStripAlignment yAlign = PELMETRALabelStripAlignment.Left,
                                                     PELMETRALabelStripDisplayStyle yDisplay = PELMETRALabelStripDisplayStyle.ImageAndText,
                                                     Action<PELMETRALabel> yCustomizeDelegate = null)
        {
            // The state label receives separate texts and image keys for both states instead of a
            // single pair, and never calls PELMETRASetImageAndText.
            PELMETRAStateLabel myLabel = new PELMETRAStateLabel();
            myLabel.EnableMouseHighLighting = yEnableMouseHighLighting;
            myLabel.AutoWidthRespectImage = true;

            //initialize
            myLabel.Name = yName;
            myLabel.TextUnchecked = yTextUnchecked;
            myLabel.TextChecked = yTextChecked;
            myLabel.ImageKeyNameChecked = yImageNameChecked;
            myLabel.ImageKeyNameUnchecked = yImageNameUnchecked;
            // Both alignments are fixed to MiddleLeft before the delegate runs, so the delegate
            // may still change them.
            myLabel.ImageAlign = ContentAlignment.MiddleLeft;
            myLabel.TextAlign = ContentAlignment.MiddleLeft;

            // Set before the tooltip fallback below, so GetStatedText is called on the label with
            // its final checked state already applied.
            myLabel.Checked = yChecked;
            // Unlike the other factory methods, the tooltip text goes to LocalToolTipText and
            // JITToolTipText is left untouched; only the header uses the JIT property.
            if (yToolTipText != "")
            {
                myLabel.LocalToolTipText = yToolTipText;
            }
            else
            {
                myLabel.LocalToolTipText = myLabel.GetStatedText();
            }

            myLabel.JITToolTipHeader = yToolTipHeader;

            //apply user settings
            if (yCustomizeDelegate != null)
            {
                // Runs after texts, images, Checked and tooltip are set, so all of these can be
                // changed by the delegate. Only alignment and display style are reapplied
                // afterwards.
                yCustomizeDelegate.Invoke(myLabel);
            }

            //apply resets
            myLabel.LabelStripAlignment = yAlign;
            myLabel.LabelStripDisplayStyle = yDisplay;

            return myLabel;
        }

        /// <summary>
        /// create Blink Label
        /// </summary>
        /// <param name="yName"></param>
        /// <param name="yText"></param>
        /// <param name="yImageKeyName"></param>
        /// <param name="yToolTipText"></param>
        /// <param name="yToolTipHeader"></param>
        /// <param name="yEnableMouseHighLighting"></param>
        /// <param name="yAlign"></param>
        /// <param name="yDisplay"></param>
        /// <param name="yCustomizeDelegate"></param>
        /// <returns></returns>
        public static PELMETRABlinkLabel CreateBlinkLabel(string yName,
                                                     string yText,
                                                     string yImageKeyName,
                                                     string yToolTipText,
                                                     string yToolTipHeader,
                                                     bool yEnableMouseHighLighting = true,
                                                     PELMETRALabelStripAlignment yAlign = PELMETRALabelStripAlignment.Left,
                                                     PELMETRALabelStripDisplayStyle yDisplay = PELMETRALabelStripDisplayStyle.ImageAndText,
                                                     Action<PELMETRALabel> yCustomizeDelegate = null)
        {
            // Follows the same sequence as CreateLabel for a blinking label.
            PELMETRABlinkLabel myLabel = new PELMETRABlinkLabel();
            myLabel.EnableMouseHighLighting = yEnableMouseHighLighting;

            myLabel.AutoWidthRespectImage = true;
            //initialize
            myLabel.Name = yName;
            myLabel.JITToolTipText = yToolTipText != "" ? yToolTipText : yText;
            myLabel.JITToolTipHeader = yToolTipHeader;

            //apply user settings
            if (yCustomizeDelegate != null)
            {
                yCustomizeDelegate.Invoke(myLabel);
            }

            //apply resets
            myLabel.LabelStripAlignment = yAlign;
            myLabel.LabelStripDisplayStyle = yDisplay;
            myLabel.PELMETRASetImageAndText(yImageKeyName, yText, ContentAlignment.MiddleLeft);

            return myLabel;
        }

        /// <summary>
        /// Creates an PELMETRALinkLabel
        /// </summary>
        /// <param name="yName"></param>
        /// <param name="yText"></param>
        /// <param name="yImageKeyName"></param>
        /// <param name="yToolTipText"></param>
        /// <param name="yToolTipHeader"></param>
        /// <param name="yEnableMouseHighLighting"></param>
        /// <param name="yAlign"></param>
        /// <param name="yDisplay"></param>
        /// <param name="yCustomizeDelegate"></param>
        /// <returns></returns>
        public static PELMETRALinkLabel CreateLinkLabel(string yName,
                                                     string yText,
                                                     string yImageKeyName,
                                                     string yToolTipText,
                                                     string yToolTipHeader,
                                                     bool yEnableMouseHighLighting = true,
                                                     PELMETRALabelStripAlignment yAlign = PELMETRALabelStripAlignment.Left,
                                                     PELMETRALabelStripDisplayStyle yDisplay = PELMETRALabelStripDisplayStyle.ImageAndText,
                                                     Action<PELMETRALabel> yCustomizeDelegate = null)
        {
            // Follows the same sequence as CreateLabel for a link label.
            PELMETRALinkLabel myLabel = new PELMETRALinkLabel();
            myLabel.EnableMouseHighLighting = yEnableMouseHighLighting;

            myLabel.AutoWidthRespectImage = true;

            //initialize
            myLabel.Name = yName;
            myLabel.JITToolTipText = yToolTipText != "" ? yToolTipText : yText;
            myLabel.JITToolTipHeader = yToolTipHeader;

            //apply user settings
            if (yCustomizeDelegate != null)
            {
                yCustomizeDelegate.Invoke(myLabel);
            }

            //apply resets
            myLabel.LabelStripAlignment = yAlign;
            myLabel.LabelStripDisplayStyle = yDisplay;
            myLabel.PELMETRASetImageAndText(yImageKeyName, yText, ContentAlignment.MiddleLeft);

            return myLabel;
        }
    }
}
