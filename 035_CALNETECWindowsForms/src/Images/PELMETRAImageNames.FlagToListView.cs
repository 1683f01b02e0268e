/*
 * Builds string keys for named images, grouped by topic into nested classes such as flags, states,
 * results, menus, ribbons, common, dialog, docking, drawing and list-view images. Each read-only
 * property concatenates the result of GetPrefix for a fixed topic literal with a fixed suffix
 * literal, and recomputes it on every read. No fields are kept, so instances hold no state and the
 * properties can be read in any order. MenuImages and RibbonImages each declare a private
 * GetPrefix that appends a dot to the topic; the other classes use a GetPrefix they do not declare
 * themselves. Nothing here checks that a key names an image that actually exists.
 */
using System;
using System.Collections.Generic;

namespace CALNETEC.Windows.Forms.Images
{
    public static partial class PELMETRAImageNames
    {
        /// <summary>
        /// Groups 22 flag keys: eleven base names (Standard plus ten colours) and an "Small" twin
        /// for each, all built from the topic literal "FLAGS". The class has no fields and no
        /// declared constructor, so the default parameterless constructor is used and every
        /// instance behaves identically; callers need an instance only because the properties are
        /// not static.
        /// </summary>
        public class FlagImages
        {
            public string Standard
            {
                get
                {
                    // The key is the result of GetPrefix("FLAGS") followed directly by "Standard".
                    // The topic literal is repeated in each getter rather than held in a field, so
                    // changing the topic means editing every getter in this class. Renaming the
                    // property alone leaves the key unchanged, because the suffix is a separate
                    // literal.
                    return GetPrefix("FLAGS") + "Standard";
                }
            }

            public string Red
            {
                get
                {
                    return GetPrefix("FLAGS") + "Red";
                }
            }

            public string Rose
            {
                get
                {
                    // Keys that share a tail, such as "Rose" and "LightRose", differ only as whole
                    // strings; any code that compared just the end of a key could not tell them
                    // apart, so whole-string equality is what keeps these two distinct.
                    return GetPrefix("FLAGS") + "Rose";
                }
            }

            public string LightRose
            {
                get
                {
                    // The suffix runs the two words together with no separator, so the key ends in
                    // "LightRose" exactly as written, with the same capitalisation as the property
                    // name.
                    return GetPrefix("FLAGS") + "LightRose";
                }
            }

            public string Blue
            {
                get
                {
                    return GetPrefix("FLAGS") + "Blue";
                }
            }

            public string Green
            {
                get
                {
                    return GetPrefix("FLAGS") + "Green";
                }
            }

            public string Yellow
            {
                get
                {
                    return GetPrefix("FLAGS") + "Yellow";
                }
            }

            public string Magenta
            {
                get
                {
                    return GetPrefix("FLAGS") + "Magenta";
                }
            }

            public string Orange
            {
                get
                {
                    return GetPrefix("FLAGS") + "Orange";
                }
            }

            /// <summary>
            /// Uses the spelling "Gray"; the key is case- and spelling-exact, so a caller building
            /// "Grey" by hand would not get this key.
            /// </summary>
            public string Gray
            {
                get
                {
                    return GetPrefix("FLAGS") + "Gray";
                }
            }

            public string White
            {
                get
                {
                    return GetPrefix("FLAGS") + "White";
                }
            }

            public string StandardSmall
            {
                get
                {
                    // Small variants append "Small" after the colour, so this key is
                    // GetPrefix("FLAGS") plus "StandardSmall". The large and small keys differ
                    // only in that trailing word; when a colour is added, a matching pair of
                    // getters keeps the set complete.
                    return GetPrefix("FLAGS") + "StandardSmall";
                }
            }

            public string RedSmall
            {
                get
                {
                    return GetPrefix("FLAGS") + "RedSmall";
                }
            }

            public string RoseSmall
            {
                get
                {
                    return GetPrefix("FLAGS") + "RoseSmall";
                }
            }

            public string LightRoseSmall
            {
                get
                {
                    // Follows the same pattern as the other small variants: "LightRose" with
                    // "Small" appended gives "LightRoseSmall", which still ends with "RoseSmall"
                    // and is distinct only as a whole string.
                    return GetPrefix("FLAGS") + "LightRoseSmall";
                }
            }

            public string BlueSmall
            {
                get
                {
                    return GetPrefix("FLAGS") + "BlueSmall";
                }
            }

            public string GreenSmall
            {
                get
                {
                    return GetPrefix("FLAGS") + "GreenSmall";
                }
            }

            public string YellowSmall
            {
                get
                {
                    return GetPrefix("FLAGS") + "YellowSmall";
                }
            }

            public string MagentaSmall
            {
                get
                {
                    return GetPrefix("FLAGS") + "MagentaSmall";
                }
            }

            public string OrangeSmall
            {
                get
                {
                    return GetPrefix("FLAGS") + "OrangeSmall";
                }
            }

            public string GraySmall
            {
                get
                {
                    return GetPrefix("FLAGS") + "GraySmall";
                }
            }

            public string WhiteSmall
            {
                get
                {
                    // Last of the eleven small flag keys; its large counterpart is the White
                    // property, which differs only by the missing "Small".
                    return GetPrefix("FLAGS") + "WhiteSmall";
                }
            }
        }

        /// <summary>
        /// Groups state keys, all built from the topic literal "STATES". Most small variants here
        /// put "Small" in front (SmallAdd, SmallDraft, SmallIn), but the Process family puts it
        /// after (ProcessSmall, ProcessSmallBlue, ProcessSmallGray), so the key for a small image
        /// cannot be derived mechanically from the large one across the whole class.
        /// </summary>
        public class StatesImages
        {
            public string Add
            {
                get
                {
                    return GetPrefix("STATES") + "Add";
                }
            }

            public string Applied
            {
                get
                {
                    return GetPrefix("STATES") + "Applied";
                }
            }

            public string ChangeCheckCommit
            {
                get
                {
                    // The suffix is one literal, "ChangeCheckCommit"; it is not assembled from the
                    // Check and Commit keys, so changing either of those leaves this key
                    // unaffected.
                    return GetPrefix("STATES") + "ChangeCheckCommit";
                }
            }

            public string ChangeCheckDraft
            {
                get
                {
                    return GetPrefix("STATES") + "ChangeCheckDraft";
                }
            }

            public string Check
            {
                get
                {
                    // Plain "Check"; the prefixed and compound forms (SmallCheck, ValidateCheck,
                    // ChangeCheckCommit) are separate literals with their own keys.
                    return GetPrefix("STATES") + "Check";
                }
            }

            public string Commit
            {
                get
                {
                    return GetPrefix("STATES") + "Commit";
                }
            }

            public string Draft
            {
                get
                {
                    return GetPrefix("STATES") + "Draft";
                }
            }

            public string DraftBox
            {
                get
                {
                    return GetPrefix("STATES") + "DraftBox";
                }
            }

            public string In
            {
                get
                {
                    // A two-letter suffix: the key is GetPrefix("STATES") plus "In". It is a
                    // leading part of "Invalid", so only whole-string comparison separates the two
                    // keys.
                    return GetPrefix("STATES") + "In";
                }
            }

            public string Invalid
            {
                get
                {
                    return GetPrefix("STATES") + "Invalid";
                }
            }

            public string Out
            {
                get
                {
                    // Counterpart of In. The combined small key SmallInOut is its own literal, not
                    // a join of the In and Out keys.
                    return GetPrefix("STATES") + "Out";
                }
            }

            public string Recycle
            {
                get
                {
                    return GetPrefix("STATES") + "Recycle";
                }
            }

            public string UnRecycle
            {
                get
                {
                    // Uses a capital R inside "UnRecycle"; the key keeps that casing exactly.
                    return GetPrefix("STATES") + "UnRecycle";
                }
            }

            public string PriorityChange
            {
                get
                {
                    // The three priority keys share the word "Priority" followed by Change, High
                    // or Low, each as a single literal.
                    return GetPrefix("STATES") + "PriorityChange";
                }
            }

            public string PriorityHigh
            {
                get
                {
                    return GetPrefix("STATES") + "PriorityHigh";
                }
            }

            public string PriorityLow
            {
                get
                {
                    return GetPrefix("STATES") + "PriorityLow";
                }
            }

            public string Reject
            {
                get
                {
                    return GetPrefix("STATES") + "Reject";
                }
            }

            public string Refresh
            {
                get
                {
                    return GetPrefix("STATES") + "Refresh";
                }
            }

            public string Process
            {
                get
                {
                    return GetPrefix("STATES") + "Process";
                }
            }

            public string ProcessSmall
            {
                get
                {
                    // Here "Small" follows the base word, unlike SmallAdd and the other small
                    // state keys, so "ProcessSmall" and not "SmallProcess" is the key that this
                    // getter yields.
                    return GetPrefix("STATES") + "ProcessSmall";
                }
            }

            public string ProcessSmallBlue
            {
                get
                {
                    // Builds on the ProcessSmall pattern with a colour appended:
                    // GetPrefix("STATES") plus "ProcessSmallBlue". The plain ProcessSmall key is a
                    // leading part of this one.
                    return GetPrefix("STATES") + "ProcessSmallBlue";
                }
            }

            public string ProcessSmallGray
            {
                get
                {
                    return GetPrefix("STATES") + "ProcessSmallGray";
                }
            }

            public string SmallAdd
            {
                get
                {
                    // Small prefix form: the key ends in "SmallAdd", whereas the large key from
                    // Add ends in "Add".
                    return GetPrefix("STATES") + "SmallAdd";
                }
            }

            public string SmallDraft
            {
                get
                {
                    return GetPrefix("STATES") + "SmallDraft";
                }
            }

            public string SmallDraftBox
            {
                get
                {
                    return GetPrefix("STATES") + "SmallDraftBox";
                }
            }

            public string SmallIn
            {
                get
                {
                    return GetPrefix("STATES") + "SmallIn";
                }
            }

            public string SmallInOut
            {
                get
                {
                    // A combined small key with no large counterpart in this class; there is no
                    // "InOut" getter.
                    return GetPrefix("STATES") + "SmallInOut";
                }
            }

            public string SmallInvalid
            {
                get
                {
                    return GetPrefix("STATES") + "SmallInvalid";
                }
            }

            public string SmallOut
            {
                get
                {
                    return GetPrefix("STATES") + "SmallOut";
                }
            }

            public string SmallCheck
            {
                get
                {
                    return GetPrefix("STATES") + "SmallCheck";
                }
            }

            public string SmallCommit
            {
                get
                {
                    return GetPrefix("STATES") + "SmallCommit";
                }
            }

            public string SmallDelete
            {
                get
                {
                    // Another small key with no large twin here: no "Delete" getter is declared in
                    // this class.
                    return GetPrefix("STATES") + "SmallDelete";
                }
            }

            public string SmallUnknown
            {
                get
                {
                    // Small form of the key produced by Unknown further down; the two differ only
                    // by the leading "Small".
                    return GetPrefix("STATES") + "SmallUnknown";
                }
            }

            public string Unknown
            {
                get
                {
                    return GetPrefix("STATES") + "Unknown";
                }
            }

            public string Validate
            {
                get
                {
                    // Base of the validation family; ValidateCheck, ValidateError, ValidateNotOK
                    // and ValidateOK each extend this word with their own literal suffix.
                    return GetPrefix("STATES") + "Validate";
                }
            }

            public string ValidateCheck
            {
                get
                {
                    return GetPrefix("STATES") + "ValidateCheck";
                }
            }

            public string ValidateError
            {
                get
                {
                    return GetPrefix("STATES") + "ValidateError";
                }
            }

            public string ValidateNotOK
            {
                get
                {
                    // "ValidateNotOK" and "ValidateOK" differ only by the inserted "Not"; both end
                    // in "OK", so only a whole-string comparison keeps them apart.
                    return GetPrefix("STATES") + "ValidateNotOK";
                }
            }

            public string ValidateOK
            {
                get
                {
                    return GetPrefix("STATES") + "ValidateOK";
                }
            }
        }

        /// <summary>
        /// Groups result keys, all built from the topic literal "RESULTS". Its SmallError,
        /// SmallInfo and SmallWarning suffixes are identical to those in DialogImages; the two sets
        /// differ only in the topic passed to GetPrefix, so callers must take them from the
        /// intended class.
        /// </summary>
        public class ResultsImages
        {
            public string BigError
            {
                get
                {
                    // Large forms here put "Big" first, as in "BigError", mirroring the "Small"
                    // prefix used by SmallError in the same class.
                    return GetPrefix("RESULTS") + "BigError";
                }
            }

            public string BigInfo
            {
                get
                {
                    return GetPrefix("RESULTS") + "BigInfo";
                }
            }

            public string BigWarning
            {
                get
                {
                    return GetPrefix("RESULTS") + "BigWarning";
                }
            }

            public string SignBigError
            {
                get
                {
                    // Combines two modifiers in a fixed order: "Sign", then the size, then the
                    // kind, giving the suffix "SignBigError"; the Sign keys are not derived from
                    // BigError.
                    return GetPrefix("RESULTS") + "SignBigError";
                }
            }

            public string SignBigWarning
            {
                get
                {
                    return GetPrefix("RESULTS") + "SignBigWarning";
                }
            }

            public string SignSmallError
            {
                get
                {
                    // Same three-part order as SignBigError with "Small" in place of "Big"; there
                    // is no SignSmallInfo or SignBigInfo key in this class.
                    return GetPrefix("RESULTS") + "SignSmallError";
                }
            }

            public string SignSmallWarning
            {
                get
                {
                    return GetPrefix("RESULTS") + "SignSmallWarning";
                }
            }

            public string SmallError
            {
                get
                {
                    return GetPrefix("RESULTS") + "SmallError";
                }
            }

            public string SmallInfo
            {
                get
                {
                    return GetPrefix("RESULTS") + "SmallInfo";
                }
            }

            public string SmallWarning
            {
                get
                {
                    return GetPrefix("RESULTS") + "SmallWarning";
                }
            }

            public string ErrorWarning
            {
                get
                {
                    // "ErrorWarning" and "WarningError" below use the same two words in opposite
                    // order, producing two distinct keys.
                    return GetPrefix("RESULTS") + "ErrorWarning";
                }
            }

            public string WarningError
            {
                get
                {
                    // Reverse of ErrorWarning; swapping the words changes the key, so the two are
                    // not interchangeable.
                    return GetPrefix("RESULTS") + "WarningError";
                }
            }
        }

        /// <summary>
        /// Groups menu keys with topic "MENUS". Calls to GetPrefix inside this class resolve to the
        /// private helper declared at its end, so every key here is "MENUS." followed by the
        /// suffix.
        /// </summary>
        public class MenuImages
        {
            public string ToolStripDropDownArrow
            {
                get
                {
                    // Worked example: GetPrefix("MENUS") returns "MENUS" + "." = "MENUS.", then
                    // "ToolStripDropDownArrow" is appended, giving "MENUS.ToolStripDropDownArrow".
                    return GetPrefix("MENUS") + "ToolStripDropDownArrow";
                }
            }

            public string RibbonDropDownArrow
            {
                get
                {
                    // Yields "MENUS.RibbonDropDownArrow", which is a different key from
                    // RibbonImages.DropDownArrow ("RIBBONS.DropDownArrow") even though both names
                    // mention a ribbon drop-down arrow.
                    return GetPrefix("MENUS") + "RibbonDropDownArrow";
                }
            }

            public string RibbonHotSpotIcon
            {
                get
                {
                    return GetPrefix("MENUS") + "RibbonHotSpotIcon";
                }
            }

            public string ButtonDropDownArrow
            {
                get
                {
                    return GetPrefix("MENUS") + "ButtonDropDownArrow";
                }
            }

            public string SmallLeftArrow
            {
                get
                {
                    // Arrow keys put "Small" first and the direction next, e.g.
                    // "MENUS.SmallLeftArrow"; only the left and right arrows have a White variant.
                    return GetPrefix("MENUS") + "SmallLeftArrow";
                }
            }

            public string SmallLeftArrowWhite
            {
                get
                {
                    // The White variant appends "White" after the full base name, giving
                    // "MENUS.SmallLeftArrowWhite".
                    return GetPrefix("MENUS") + "SmallLeftArrowWhite";
                }
            }

            public string SmallUpArrow
            {
                get
                {
                    // Yields "MENUS.SmallUpArrow"; unlike left and right, up and down have no
                    // White variant in this class.
                    return GetPrefix("MENUS") + "SmallUpArrow";
                }
            }

            public string SmallRightArrow
            {
                get
                {
                    return GetPrefix("MENUS") + "SmallRightArrow";
                }
            }

            public string SmallRightArrowWhite
            {
                get
                {
                    return GetPrefix("MENUS") + "SmallRightArrowWhite";
                }
            }

            public string SmallDownArrow
            {
                get
                {
                    return GetPrefix("MENUS") + "SmallDownArrow";
                }
            }

            public string SmallCollapseArrow
            {
                get
                {
                    // Collapse and expand arrows follow the same Small-first pattern:
                    // "MENUS.SmallCollapseArrow" and "MENUS.SmallExpandArrow".
                    return GetPrefix("MENUS") + "SmallCollapseArrow";
                }
            }

            public string SmallExpandArrow
            {
                get
                {
                    return GetPrefix("MENUS") + "SmallExpandArrow";
                }
            }

            /// <summary>
            /// Appends a single dot to the topic with no checks. By C# string concatenation rules,
            /// a null or empty topic gives just ".". Being private and static, it is reachable only
            /// inside this class, where every getter passes the literal "MENUS", so it always
            /// returns "MENUS.".
            /// </summary>
            private static string GetPrefix(string yTopic)
            {
                return yTopic + ".";
            }
        }

        /// <summary>
        /// Groups ribbon keys with topic "RIBBONS", using its own private GetPrefix in the same way
        /// MenuImages does; the eight HotSpot keys differ only by the colour word appended after
        /// "HotSpot".
        /// </summary>
        public class RibbonImages
        {
            public string DropDownArrow
            {
                get
                {
                    // Worked example: "RIBBONS" + "." + "DropDownArrow" gives
                    // "RIBBONS.DropDownArrow".
                    return GetPrefix("RIBBONS") + "DropDownArrow";
                }
            }

            public string HotSpotGray
            {
                get
                {
                    return GetPrefix("RIBBONS") + "HotSpotGray";
                }
            }

            public string HotSpotBlue
            {
                get
                {
                    return GetPrefix("RIBBONS") + "HotSpotBlue";
                }
            }

            public string HotSpotDarkBlue
            {
                get
                {
                    // "HotSpotDarkBlue" contains "HotSpotBlue"'s colour word only after "Dark", so
                    // the two keys share neither start beyond "HotSpot" nor the whole string.
                    return GetPrefix("RIBBONS") + "HotSpotDarkBlue";
                }
            }

            public string HotSpotGreen
            {
                get
                {
                    return GetPrefix("RIBBONS") + "HotSpotGreen";
                }
            }

            public string HotSpotMagenta
            {
                get
                {
                    return GetPrefix("RIBBONS") + "HotSpotMagenta";
                }
            }

            public string HotSpotOrange
            {
                get
                {
                    return GetPrefix("RIBBONS") + "HotSpotOrange";
                }
            }

            public string HotSpotRed
            {
                get
                {
                    return GetPrefix("RIBBONS") + "HotSpotRed";
                }
            }

            public string HotSpotDimGray
            {
                get
                {
                    // "HotSpotDimGray" ends with "Gray", the same colour word used by HotSpotGray;
                    // whole-string comparison keeps them distinct.
                    return GetPrefix("RIBBONS") + "HotSpotDimGray";
                }
            }

            /// <summary>
            /// Same body as the helper in MenuImages, but a separate method: changing one does not
            /// change the other, and each is private to its class. Every caller in this class
            /// passes "RIBBONS", so it always returns "RIBBONS.".
            /// </summary>
            private static string GetPrefix(string yTopic)
            {
                return yTopic + ".";
            }
        }

        /// <summary>
        /// Groups general-purpose keys under the topic literal "COMMON", the largest set in this
        /// file. Variants are formed by appending a modifier word such as Small, Standard, Big,
        /// Gray or Remove to a base name, so each variant is an independent literal rather than
        /// something computed from its base.
        /// </summary>
        public class CommonImages
        {
            public string ApplyRule
            {
                get
                {
                    // Key is GetPrefix("COMMON") plus "ApplyRule"; like every getter here, the
                    // topic literal is repeated inline.
                    return GetPrefix("COMMON") + "ApplyRule";
                }
            }

            public string Assist
            {
                get
                {
                    return GetPrefix("COMMON") + "Assist";
                }
            }

            public string Audio
            {
                get
                {
                    return GetPrefix("COMMON") + "Audio";
                }
            }

            public string BarCode
            {
                get
                {
                    return GetPrefix("COMMON") + "BarCode";
                }
            }

            public string BarGraph
            {
                get
                {
                    return GetPrefix("COMMON") + "BarGraph";
                }
            }

            public string Calculate
            {
                get
                {
                    return GetPrefix("COMMON") + "Calculate";
                }
            }

            public string Category
            {
                get
                {
                    return GetPrefix("COMMON") + "Category";
                }
            }

            public string Choose
            {
                get
                {
                    return GetPrefix("COMMON") + "Choose";
                }
            }

            public string Clear
            {
                get
                {
                    return GetPrefix("COMMON") + "Clear";
                }
            }

            public string ColorPicker
            {
                get
                {
                    return GetPrefix("COMMON") + "ColorPicker";
                }
            }

            public string Colors
            {
                get
                {
                    return GetPrefix("COMMON") + "Colors";
                }
            }

            public string Comment
            {
                get
                {
                    return GetPrefix("COMMON") + "Comment";
                }
            }
            
            public string Compare
            {
                get
                {
                    return GetPrefix("COMMON") + "Compare";
                }
            }

            public string CrossHair
            {
                get
                {
                    return GetPrefix("COMMON") + "CrossHair";
                }
            }

            public string Designer
            {
                get
                {
                    return GetPrefix("COMMON") + "Designer";
                }
            }

            public string Elipsis
            {
                get
                {
                    // The key uses the spelling "Elipsis" exactly as written; property name and
                    // suffix match, and renaming the property would not alter the key.
                    return GetPrefix("COMMON") + "Elipsis";
                }
            }

            public string ElipsisSmall
            {
                get
                {
                    // Small variant with "Small" appended: the suffix is "ElipsisSmall", the same
                    // order used by EraserSmall and SigmaSmall below.
                    return GetPrefix("COMMON") + "ElipsisSmall";
                }
            }

            public string EMail
            {
                get
                {
                    return GetPrefix("COMMON") + "EMail";
                }
            }

            public string EmptyImage
            {
                get
                {
                    // An ordinary key like the rest; the suffix is the literal "EmptyImage", so
                    // this getter yields a non-empty name even though it refers to an empty image.
                    return GetPrefix("COMMON") + "EmptyImage";
                }
            }

            public string Eraser
            {
                get
                {
                    return GetPrefix("COMMON") + "Eraser";
                }
            }

            public string EraserSmall
            {
                get
                {
                    return GetPrefix("COMMON") + "EraserSmall";
                }
            }

            public string FATF
            {
                get
                {
                    return GetPrefix("COMMON") + "FATF";
                }
            }

            public string FullTextSearch
            {
                get
                {
                    return GetPrefix("COMMON") + "FullTextSearch";
                }
            }

            public string Hand
            {
                get
                {
                    return GetPrefix("COMMON") + "Hand";
                }
            }

            public string HashTag
            {
                get
                {
                    return GetPrefix("COMMON") + "HashTag";
                }
            }

            public string Home
            {
                get
                {
                    return GetPrefix("COMMON") + "Home";
                }
            }

            public string HomeStandard
            {
                get
                {
                    // "Standard" is appended to the base word, giving "HomeStandard", the same
                    // modifier order used by OptionsStandard and PropertiesStandard.
                    return GetPrefix("COMMON") + "HomeStandard";
                }
            }

            public string HomeCancel
            {
                get
                {
                    return GetPrefix("COMMON") + "HomeCancel";
                }
            }

            public string Info
            {
                get
                {
                    // Same suffix as DialogImages.Info, but built with the topic "COMMON" instead
                    // of "DIALOG", so the two properties return different keys.
                    return GetPrefix("COMMON") + "Info";
                }
            }

            public string Language
            {
                get
                {
                    return GetPrefix("COMMON") + "Language";
                }
            }

            public string LastSearch
            {
                get
                {
                    return GetPrefix("COMMON") + "LastSearch";
                }
            }

            public string Link
            {
                get
                {
                    return GetPrefix("COMMON") + "Link";
                }
            }

            public string LinkGray
            {
                get
                {
                    // Colour variant appended after the base, "LinkGray", parallel to LinkSmall
                    // below.
                    return GetPrefix("COMMON") + "LinkGray";
                }
            }

            public string LinkSmall
            {
                get
                {
                    return GetPrefix("COMMON") + "LinkSmall";
                }
            }

            public string List
            {
                get
                {
                    return GetPrefix("COMMON") + "List";
                }
            }

            public string List2Cols
            {
                get
                {
                    // The digit is part of the literal: the suffix is exactly "List2Cols".
                    return GetPrefix("COMMON") + "List2Cols";
                }
            }

            public string Lookup
            {
                get
                {
                    // Same suffix as ListViewImages.Lookup; the keys differ only through the
                    // topics "COMMON" and "LISTVIEW".
                    return GetPrefix("COMMON") + "Lookup";
                }
            }

            public string New
            {
                get
                {
                    return GetPrefix("COMMON") + "New";
                }
            }

            public string NewSearch
            {
                get
                {
                    return GetPrefix("COMMON") + "NewSearch";
                }
            }

            public string Offline
            {
                get
                {
                    return GetPrefix("COMMON") + "Offline";
                }
            }

            public string OK
            {
                get
                {
                    return GetPrefix("COMMON") + "OK";
                }
            }

            public string OKSmall
            {
                get
                {
                    // Here "Small" follows "OK", whereas DialogImages uses "SmallOK"; the two
                    // groups order the modifier differently, so the suffix alone is not portable
                    // between classes.
                    return GetPrefix("COMMON") + "OKSmall";
                }
            }

            public string Options
            {
                get
                {
                    return GetPrefix("COMMON") + "Options";
                }
            }

            public string OptionsStandard
            {
                get
                {
                    return GetPrefix("COMMON") + "OptionsStandard";
                }
            }

            public string Ort
            {
                get
                {
                    return GetPrefix("COMMON") + "Ort";
                }
            }
            
            public string PasswordPreview
            {
                get
                {
                    return GetPrefix("COMMON") + "PasswordPreview";
                }
            }

            public string PieGraph
            {
                get
                {
                    return GetPrefix("COMMON") + "PieGraph";
                }
            }

            public string Properties
            {
                get
                {
                    return GetPrefix("COMMON") + "Properties";
                }
            }

            public string PropertiesStandard
            {
                get
                {
                    return GetPrefix("COMMON") + "PropertiesStandard";
                }
            }

            public string PropertiesSmall
            {
                get
                {
                    return GetPrefix("COMMON") + "PropertiesSmall";
                }
            }

            public string PropertiesSmallStandard
            {
                get
                {
                    // Two modifiers in a fixed order, "Small" then "Standard";
                    // "PropertiesStandardSmall" would be a different, undeclared key.
                    return GetPrefix("COMMON") + "PropertiesSmallStandard";
                }
            }

            public string Public
            {
                get
                {
                    return GetPrefix("COMMON") + "Public";
                }
            }

            public string PublicSmall
            {
                get
                {
                    return GetPrefix("COMMON") + "PublicSmall";
                }
            }

            public string QRCode
            {
                get
                {
                    return GetPrefix("COMMON") + "QRCode";
                }
            }

            public string Range
            {
                get
                {
                    return GetPrefix("COMMON") + "Range";
                }
            }

            public string Region
            {
                get
                {
                    return GetPrefix("COMMON") + "Region";
                }
            }

            public string Rights
            {
                get
                {
                    return GetPrefix("COMMON") + "Rights";
                }
            }

            public string Rss
            {
                get
                {
                    return GetPrefix("COMMON") + "Rss";
                }
            }

            public string Scanner
            {
                get
                {
                    return GetPrefix("COMMON") + "Scanner";
                }
            }

            public string ScreenShot
            {
                get
                {
                    return GetPrefix("COMMON") + "ScreenShot";
                }
            }

            public string Services
            {
                get
                {
                    return GetPrefix("COMMON") + "Services";
                }
            }

            public string SearchOptions
            {
                get
                {
                    return GetPrefix("COMMON") + "SearchOptions";
                }
            }

            public string Shortcut
            {
                get
                {
                    return GetPrefix("COMMON") + "Shortcut";
                }
            }

            public string ShortcutBig
            {
                get
                {
                    return GetPrefix("COMMON") + "ShortcutBig";
                }
            }

            public string ShortcutBigRemove
            {
                get
                {
                    // Modifier order is "Big" then "Remove", giving "ShortcutBigRemove";
                    // ShortcutRemove carries no size word.
                    return GetPrefix("COMMON") + "ShortcutBigRemove";
                }
            }

            public string ShortcutRemove
            {
                get
                {
                    return GetPrefix("COMMON") + "ShortcutRemove";
                }
            }

            public string Sigma
            {
                get
                {
                    return GetPrefix("COMMON") + "Sigma";
                }
            }

            public string SigmaSmall
            {
                get
                {
                    return GetPrefix("COMMON") + "SigmaSmall";
                }
            }

            public string StartPage
            {
                get
                {
                    return GetPrefix("COMMON") + "StartPage";
                }
            }

            public string Time
            {
                get
                {
                    return GetPrefix("COMMON") + "Time";
                }
            }

            public string TimeZone
            {
                get
                {
                    // "TimeZone" begins with the key suffix of Time; only whole-string comparison
                    // separates the two.
                    return GetPrefix("COMMON") + "TimeZone";
                }
            }

            public string Tip
            {
                get
                {
                    return GetPrefix("COMMON") + "Tip";
                }
            }

            public string Unlink
            {
                get
                {
                    return GetPrefix("COMMON") + "Unlink";
                }
            }

            public string User
            {
                get
                {
                    return GetPrefix("COMMON") + "User";
                }
            }

            public string Users
            {
                get
                {
                    return GetPrefix("COMMON") + "Users";
                }
            }

            public string Video
            {
                get
                {
                    return GetPrefix("COMMON") + "Video";
                }
            }

            public string Web
            {
                get
                {
                    return GetPrefix("COMMON") + "Web";
                }
            }

            public string WebLink
            {
                get
                {
                    return GetPrefix("COMMON") + "WebLink";
                }
            }

            public string WebSearch
            {
                get
                {
                    return GetPrefix("COMMON") + "WebSearch";
                }
            }

            public string Wizard
            {
                get
                {
                    return GetPrefix("COMMON") + "Wizard";
                }
            }

            public string XMLValues
            {
                get
                {
                    return GetPrefix("COMMON") + "XMLValues";
                }
            }

            public string PointingArrow
            {
                get
                {
                    // Last key in this class; as with the others, it is GetPrefix("COMMON")
                    // followed by the literal "PointingArrow".
                    return GetPrefix("COMMON") + "PointingArrow";
                }
            }
        }

        /// <summary>
        /// Groups dialog keys with topic "DIALOG". Small variants put "Small" first (SmallError,
        /// SmallInfoRed, SmallOK), and Info, OK, SmallError, SmallInfo and SmallWarning share
        /// suffixes with keys in other classes, differing only by topic.
        /// </summary>
        public class DialogImages
        {
            public string Error
            {
                get
                {
                    return GetPrefix("DIALOG") + "Error";
                }
            }

            public string Help
            {
                get
                {
                    return GetPrefix("DIALOG") + "Help";
                }
            }

            public string HelpHP
            {
                get
                {
                    // Its own literal, "HelpHP"; it is not built from the Help key.
                    return GetPrefix("DIALOG") + "HelpHP";
                }
            }

            public string Info
            {
                get
                {
                    return GetPrefix("DIALOG") + "Info";
                }
            }

            public string InfoRed
            {
                get
                {
                    // Colour word appended to the base, "InfoRed"; its small form is
                    // "SmallInfoRed", with "Small" in front.
                    return GetPrefix("DIALOG") + "InfoRed";
                }
            }

            public string OK
            {
                get
                {
                    // Same suffix as CommonImages.OK, distinguished only by the "DIALOG" topic.
                    return GetPrefix("DIALOG") + "OK";
                }
            }

            public string Question
            {
                get
                {
                    return GetPrefix("DIALOG") + "Question";
                }
            }

            public string Warning
            {
                get
                {
                    return GetPrefix("DIALOG") + "Warning";
                }
            }

            public string SmallError
            {
                get
                {
                    return GetPrefix("DIALOG") + "SmallError";
                }
            }

            public string SmallInfo
            {
                get
                {
                    return GetPrefix("DIALOG") + "SmallInfo";
                }
            }

            public string SmallInfoRed
            {
                get
                {
                    return GetPrefix("DIALOG") + "SmallInfoRed";
                }
            }

            public string SmallOK
            {
                get
                {
                    return GetPrefix("DIALOG") + "SmallOK";
                }
            }

            public string SmallWarning
            {
                get
                {
                    return GetPrefix("DIALOG") + "SmallWarning";
                }
            }
        }

        /// <summary>
        /// Groups docking keys with topic "DOCKING". Many bases have a "White" twin appended after
        /// the full name, but not all: FixBottom and FixTop have one while FixLeft and FixRight do
        /// not, and DockClose has one while UnDock does not.
        /// </summary>
        public class DockingImages
        {
            public string DockBottom
            {
                get
                {
                    // Key is GetPrefix("DOCKING") plus "DockBottom"; its white twin below appends
                    // "White" to give "DockBottomWhite".
                    return GetPrefix("DOCKING") + "DockBottom";
                }
            }

            public string DockBottomWhite
            {
                get
                {
                    return GetPrefix("DOCKING") + "DockBottomWhite";
                }
            }
            public string DockClose
            {
                get
                {
                    return GetPrefix("DOCKING") + "DockClose";
                }
            }

            public string DockCloseWhite
            {
                get
                {
                    return GetPrefix("DOCKING") + "DockCloseWhite";
                }
            }

            public string DockLeft
            {
                get
                {
                    return GetPrefix("DOCKING") + "DockLeft";
                }
            }

            public string DockLeftWhite
            {
                get
                {
                    return GetPrefix("DOCKING") + "DockLeftWhite";
                }
            }

            public string DockRight
            {
                get
                {
                    return GetPrefix("DOCKING") + "DockRight";
                }
            }

            public string DockRightWhite
            {
                get
                {
                    return GetPrefix("DOCKING") + "DockRightWhite";
                }
            }

            public string DockTop
            {
                get
                {
                    return GetPrefix("DOCKING") + "DockTop";
                }
            }

            public string DockTopWhite
            {
                get
                {
                    return GetPrefix("DOCKING") + "DockTopWhite";
                }
            }

            public string DownArrow
            {
                get
                {
                    // "DownArrow" here is built with the "DOCKING" topic and is a different key
                    // from MenuImages.SmallDownArrow.
                    return GetPrefix("DOCKING") + "DownArrow";
                }
            }

            public string DownArrowWhite
            {
                get
                {
                    return GetPrefix("DOCKING") + "DownArrowWhite";
                }
            }

            public string FixBottom
            {
                get
                {
                    return GetPrefix("DOCKING") + "FixBottom";
                }
            }

            public string FixBottomWhite
            {
                get
                {
                    return GetPrefix("DOCKING") + "FixBottomWhite";
                }
            }

            public string FixLeft
            {
                get
                {
                    // No "FixLeftWhite" getter is declared, so a caller needing a white left-fix
                    // key has none in this class.
                    return GetPrefix("DOCKING") + "FixLeft";
                }
            }

            public string FixRight
            {
                get
                {
                    return GetPrefix("DOCKING") + "FixRight";
                }
            }

            public string FixTop
            {
                get
                {
                    return GetPrefix("DOCKING") + "FixTop";
                }
            }

            public string FixTopWhite
            {
                get
                {
                    return GetPrefix("DOCKING") + "FixTopWhite";
                }
            }

            public string Maximized
            {
                get
                {
                    // The window-state keys Maximized, Minimized and Normal are plain single
                    // words, with no White or Small variants.
                    return GetPrefix("DOCKING") + "Maximized";
                }
            }

            public string Minimized
            {
                get
                {
                    return GetPrefix("DOCKING") + "Minimized";
                }
            }

            public string Normal
            {
                get
                {
                    return GetPrefix("DOCKING") + "Normal";
                }
            }

            public string Resize
            {
                get
                {
                    return GetPrefix("DOCKING") + "Resize";
                }
            }

            public string SideBarLeft
            {
                get
                {
                    return GetPrefix("DOCKING") + "SideBarLeft";
                }
            }

            public string SideBarRight
            {
                get
                {
                    return GetPrefix("DOCKING") + "SideBarRight";
                }
            }

            public string Thumb
            {
                get
                {
                    // Base of the thumb family; the Off and On forms extend it, and On has four
                    // colour variants (Orange, Green, Blue, White) while Off has only White.
                    return GetPrefix("DOCKING") + "Thumb";
                }
            }

            public string ThumbOff
            {
                get
                {
                    return GetPrefix("DOCKING") + "ThumbOff";
                }
            }

            public string ThumbOffWhite
            {
                get
                {
                    return GetPrefix("DOCKING") + "ThumbOffWhite";
                }
            }

            public string ThumbOn
            {
                get
                {
                    return GetPrefix("DOCKING") + "ThumbOn";
                }
            }

            public string ThumbOnOrange
            {
                get
                {
                    // Colour word appended after "ThumbOn", giving "ThumbOnOrange"; the plain
                    // ThumbOn key is a leading part of it.
                    return GetPrefix("DOCKING") + "ThumbOnOrange";
                }
            }

            public string ThumbOnGreen
            {
                get
                {
                    return GetPrefix("DOCKING") + "ThumbOnGreen";
                }
            }

            public string ThumbOnBlue
            {
                get
                {
                    return GetPrefix("DOCKING") + "ThumbOnBlue";
                }
            }

            public string ThumbOnWhite
            {
                get
                {
                    return GetPrefix("DOCKING") + "ThumbOnWhite";
                }
            }

            public string UnDock
            {
                get
                {
                    // Uses a capital D inside "UnDock"; the key keeps that casing exactly.
                    return GetPrefix("DOCKING") + "UnDock";
                }
            }

            public string UnDockSmall
            {
                get
                {
                    // Small variant with "Small" appended, "UnDockSmall".
                    return GetPrefix("DOCKING") + "UnDockSmall";
                }
            }
        }

        /// <summary>
        /// Groups six drawing keys built from the topic literal "DRAWING".
        /// </summary>
        public class DrawingImages
        {
            public string PenRed
            {
                get
                {
                    return GetPrefix("DRAWING") + "PenRed";
                }
            }

            public string MarkerYellow
            {
                get
                {
                    return GetPrefix("DRAWING") + "MarkerYellow";
                }
            }

            public string ForeGround
            {
                get
                {
                    // Capital G inside "ForeGround", as in "BackGround" below; the key keeps that
                    // casing exactly.
                    return GetPrefix("DRAWING") + "ForeGround";
                }
            }

            public string BackGround
            {
                get
                {
                    return GetPrefix("DRAWING") + "BackGround";
                }
            }

            public string BringToFront
            {
                get
                {
                    return GetPrefix("DRAWING") + "BringToFront";
                }
            }

            public string SendToBack
            {
                get
                {
                    // Last drawing key; it pairs with BringToFront but each is an independent
                    // literal.
                    return GetPrefix("DRAWING") + "SendToBack";
                }
            }
        }

        // All ListView-Item-Images can be found here
        public partial class ListViewImages
        {
            /// <summary>
            /// Keys in this group use the topic literal "LISTVIEW"; the class is declared partial,
            /// so members in this block are only part of what the class may hold. Worked form:
            /// GetPrefix("LISTVIEW") followed by "AddColumn".
            /// </summary>
            public string AddColumn
            {
                get
                {
                    return GetPrefix("LISTVIEW") + "AddColumn";
                }
            }

            public string AdjustColumn
            {
                get
                {
                    return GetPrefix("LISTVIEW") + "AdjustColumn";
                }
            }

            public string Column
            {
                get
                {
                    return GetPrefix("LISTVIEW") + "Column";
                }
            }

            public string CombineItems
            {
                get
                {
                    return GetPrefix("LISTVIEW") + "CombineItems";
                }
            }

            public string SplitItems
            {
                get
                {
                    return GetPrefix("LISTVIEW") + "SplitItems";
                }
            }

            public string DeleteColumn
            {
                get
                {
                    return GetPrefix("LISTVIEW") + "DeleteColumn";
                }
            }

            public string GroupColumn
            {
                get
                {
                    return GetPrefix("LISTVIEW") + "GroupColumn";
                }
            }

            public string Checked
            {
                get
                {
                    // The three check-state keys Checked, Unchecked and Indeterminate each have a
                    // "Light" twin with that word appended, e.g. "CheckedLight".
                    return GetPrefix("LISTVIEW") + "Checked";
                }
            }

            public string Unchecked
            {
                get
                {
                    return GetPrefix("LISTVIEW") + "Unchecked";
                }
            }

            public string Indeterminate
            {
                get
                {
                    return GetPrefix("LISTVIEW") + "Indeterminate";
                }
            }

            public string CheckedLight
            {
                get
                {
                    return GetPrefix("LISTVIEW") + "CheckedLight";
                }
            }

            public string UncheckedLight
            {
                get
                {
                    return GetPrefix("LISTVIEW") + "UncheckedLight";
                }
            }

            public string IndeterminateLight
            {
                get
                {
                    // "IndeterminateLight" begins with the Indeterminate suffix; whole-string
                    // comparison is what separates the two keys.
                    return GetPrefix("LISTVIEW") + "IndeterminateLight";
                }
            }

            public string ClearList
            {
                get
                {
                    return GetPrefix("LISTVIEW") + "ClearList";
                }
            }

            public string Lookup
            {
                get
                {
                    // Same suffix as CommonImages.Lookup; only the "LISTVIEW" topic makes this key
                    // different.
                    return GetPrefix("LISTVIEW") + "Lookup";
                }
            }

            public string NodeExpanded
            {
                get
                {
                    // NodeExpanded and NodeCollapsed are separate literals; flipping a node's
                    // state means switching between these two keys.
                    return GetPrefix("LISTVIEW") + "NodeExpanded";
                }
            }
            
            public string NodeCollapsed
            {
                get
                {
                    return GetPrefix("LISTVIEW") + "NodeCollapsed";
                }
            }
        }
    }
}
