/*
 * Builds string keys for images, grouped by category. Each nested class exposes read-only instance
 * properties whose getters join the prefix from PELMETRAImageNames.GetPrefix, called with a fixed
 * category literal, to a fixed suffix. Nothing is stored here: every read calls GetPrefix again,
 * so a key reflects what that method returns at the moment of access rather than a value captured
 * earlier. The properties are instance members, so a caller needs an object of the nested class
 * before reading them, and the properties can be read in any order.
 */
namespace CALNETEC.Windows.Forms.Images
{
    public static partial class PELMETRAImageNames
    {
        public partial class GlassesImages
        {
            /// <summary>
            /// Within a class, every getter passes the same category literal to GetPrefix, here
            /// "GLASSES". A property given a different literal would produce a key under another
            /// category even though it sits in this class, so new entries should copy the literal
            /// exactly.
            /// </summary>
            public string Standard { get { return PELMETRAImageNames.GetPrefix("GLASSES") + "Standard"; } }
            public string Table { get { return PELMETRAImageNames.GetPrefix("GLASSES") + "Table"; } }
            public string ToDo { get { return PELMETRAImageNames.GetPrefix("GLASSES") + "ToDo"; } }
            public string Unchecked { get { return PELMETRAImageNames.GetPrefix("GLASSES") + "Unchecked"; } }
        }

        /// <summary>
        /// Keys under the "CARDS" category. For example, reading Card calls GetPrefix("CARDS") and
        /// appends "Card" to whatever that returns. The category literal only reaches GetPrefix and
        /// never appears directly in the key text built here.
        /// </summary>
        public class CardsImages
        {
            public string Card { get { return PELMETRAImageNames.GetPrefix("CARDS") + "Card"; } }
            /// <summary>
            /// CardSmall and Card use the same prefix and differ only in their suffixes, so the two
            /// keys stay distinct. CardXML follows the same pattern with its own suffix.
            /// </summary>
            public string CardSmall { get { return PELMETRAImageNames.GetPrefix("CARDS") + "CardSmall"; } }
            public string CardXML { get { return PELMETRAImageNames.GetPrefix("CARDS") + "CardXML"; } }
            public string ContactBlue { get { return PELMETRAImageNames.GetPrefix("CARDS") + "ContactBlue"; } }
            public string ContactGreen { get { return PELMETRAImageNames.GetPrefix("CARDS") + "ContactGreen"; } }
            public string ContactGray { get { return PELMETRAImageNames.GetPrefix("CARDS") + "ContactGray"; } }
            public string ContactOrange { get { return PELMETRAImageNames.GetPrefix("CARDS") + "ContactOrange"; } }
            public string ContactRed { get { return PELMETRAImageNames.GetPrefix("CARDS") + "ContactRed"; } }
            public string Delete { get { return PELMETRAImageNames.GetPrefix("CARDS") + "Delete"; } }
            public string Edit { get { return PELMETRAImageNames.GetPrefix("CARDS") + "Edit"; } }
            public string Eraser { get { return PELMETRAImageNames.GetPrefix("CARDS") + "Eraser"; } }
            public string Export { get { return PELMETRAImageNames.GetPrefix("CARDS") + "Export"; } }
            public string Folder { get { return PELMETRAImageNames.GetPrefix("CARDS") + "Folder"; } }
            public string Import { get { return PELMETRAImageNames.GetPrefix("CARDS") + "Import"; } }
            public string Invalid { get { return PELMETRAImageNames.GetPrefix("CARDS") + "Invalid"; } }
            public string New { get { return PELMETRAImageNames.GetPrefix("CARDS") + "New"; } }
            public string Open { get { return PELMETRAImageNames.GetPrefix("CARDS") + "Open"; } }
            public string Properties { get { return PELMETRAImageNames.GetPrefix("CARDS") + "Properties"; } }
            public string Valid { get { return PELMETRAImageNames.GetPrefix("CARDS") + "Valid"; } }
        }

        /// <summary>
        /// Keys under the "DIAGNOSTICS" category. Colour variants such as CreateNewBlue and
        /// CreateNewRed are separate hard-coded suffixes; nothing derives one from another. Adding
        /// a colour therefore means adding a property with its own literal, and that image must
        /// exist under the matching name wherever the keys are resolved.
        /// </summary>
        public class DiagnosticsImages
        {
            public string Construction { get { return PELMETRAImageNames.GetPrefix("DIAGNOSTICS") + "Construction"; } }
            public string DebugLog { get { return PELMETRAImageNames.GetPrefix("DIAGNOSTICS") + "DebugLog"; } }
            public string DebugLogBlue { get { return PELMETRAImageNames.GetPrefix("DIAGNOSTICS") + "DebugLogBlue"; } }
            public string DebugLogGray { get { return PELMETRAImageNames.GetPrefix("DIAGNOSTICS") + "DebugLogGray"; } }
            /// <summary>
            /// Changing the case or spelling of a suffix changes the key. A colour word must be
            /// written the same way in the property's literal as in the name the image is stored
            /// under.
            /// </summary>
            public string CreateNewBlue { get { return PELMETRAImageNames.GetPrefix("DIAGNOSTICS") + "CreateNewBlue"; } }
            public string CreateNewGreen { get { return PELMETRAImageNames.GetPrefix("DIAGNOSTICS") + "CreateNewGreen"; } }
            public string CreateNewMagenta { get { return PELMETRAImageNames.GetPrefix("DIAGNOSTICS") + "CreateNewMagenta"; } }
            public string CreateNewRed { get { return PELMETRAImageNames.GetPrefix("DIAGNOSTICS") + "CreateNewRed"; } }
            public string CreateNewYellow { get { return PELMETRAImageNames.GetPrefix("DIAGNOSTICS") + "CreateNewYellow"; } }
            public string PotionBlue { get { return PELMETRAImageNames.GetPrefix("DIAGNOSTICS") + "PotionBlue"; } }
            public string PotionGreen { get { return PELMETRAImageNames.GetPrefix("DIAGNOSTICS") + "PotionGreen"; } }
            public string PotionMagenta { get { return PELMETRAImageNames.GetPrefix("DIAGNOSTICS") + "PotionMagenta"; } }
            public string PotionRed { get { return PELMETRAImageNames.GetPrefix("DIAGNOSTICS") + "PotionRed"; } }
            public string PotionYellow { get { return PELMETRAImageNames.GetPrefix("DIAGNOSTICS") + "PotionYellow"; } }
        }

        /// <summary>
        /// Keys under the "ARCHIV" category. As in the other classes, each getter rebuilds the
        /// string on every access, so repeated reads cost one GetPrefix call and one concatenation
        /// each.
        /// </summary>
        public class ArchivImages
        {
            public string Archiv { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "Archiv"; } }
            public string ArchivRight { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "ArchivRight"; } }
            public string EMail { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "EMail"; } }
            public string EMailRight { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "EMailRight"; } }
            /// <summary>
            /// Here the property name and its suffix differ: FileCab yields the prefix followed by
            /// "FileCabLeft", not "FileCab". FileCabRight ends in "FileCabRight", so the two names
            /// form a left/right pair even though only one property name says so.
            /// </summary>
            public string FileCab { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "FileCabLeft"; } }
            public string FileCabRight { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "FileCabRight"; } }
            public string Box3D { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "Box3D"; } }
            public string Pack { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "Pack"; } }
            public string Restore { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "Restore"; } }
            public string Zip { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "Zip"; } }
            public string ZipOpen { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "ZipOpen"; } }
            /// <summary>
            /// ZipIn, ZipOut, ZipMoveIn and ZipMoveOut are four distinct suffixes. No key is built
            /// from another, so each one is looked up on its own.
            /// </summary>
            public string ZipIn { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "ZipIn"; } }
            public string ZipOut { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "ZipOut"; } }
            public string ZipMoveIn { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "ZipMoveIn"; } }
            public string ZipMoveOut { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "ZipMoveOut"; } }
            public string UnZip { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "UnZip"; } }
            public string Zipped { get { return PELMETRAImageNames.GetPrefix("ARCHIV") + "Zipped"; } }
        }

        /// <summary>
        /// Keys under the "UI" category. The entries with "White" in their names are separate keys
        /// from their plain counterparts, for example FormClose and FormCloseWhite. This class only
        /// supplies both names; picking one is up to the caller.
        /// </summary>
        public class UIImages
        {
            public string TinyArrowDown { get { return PELMETRAImageNames.GetPrefix("UI") + "TinyArrowDown"; } }
            public string TinyArrowUp { get { return PELMETRAImageNames.GetPrefix("UI") + "TinyArrowUp"; } }
            public string TinyResize { get { return PELMETRAImageNames.GetPrefix("UI") + "TinyResize"; } }
            public string TinyUnDock { get { return PELMETRAImageNames.GetPrefix("UI") + "TinyUnDock"; } }
            public string FormClose { get { return PELMETRAImageNames.GetPrefix("UI") + "FormClose"; } }
            /// <summary>
            /// FormCloseOver and FormCloseOverWhite are additional keys next to FormClose and
            /// FormCloseWhite. Nothing here switches between them; any code that shows one or the
            /// other has to request each key by its own property.
            /// </summary>
            public string FormCloseOver { get { return PELMETRAImageNames.GetPrefix("UI") + "FormCloseOver"; } }
            public string FormMaximize { get { return PELMETRAImageNames.GetPrefix("UI") + "FormMaximize"; } }
            public string FormMinimize { get { return PELMETRAImageNames.GetPrefix("UI") + "FormMinimize"; } }
            public string FormNormal { get { return PELMETRAImageNames.GetPrefix("UI") + "FormNormal"; } }
            public string FormRibbon { get { return PELMETRAImageNames.GetPrefix("UI") + "FormRibbon"; } }
            public string FormCloseWhite { get { return PELMETRAImageNames.GetPrefix("UI") + "FormCloseWhite"; } }
            public string FormCloseOverWhite { get { return PELMETRAImageNames.GetPrefix("UI") + "FormCloseOverWhite"; } }
            public string FormMaximizeWhite { get { return PELMETRAImageNames.GetPrefix("UI") + "FormMaximizeWhite"; } }
            public string FormMinimizeWhite { get { return PELMETRAImageNames.GetPrefix("UI") + "FormMinimizeWhite"; } }
            public string FormNormalWhite { get { return PELMETRAImageNames.GetPrefix("UI") + "FormNormalWhite"; } }
            public string FormRibbonWhite { get { return PELMETRAImageNames.GetPrefix("UI") + "FormRibbonWhite"; } }
        }

        /// <summary>
        /// Keys under the "BULLETS" category. Some suffixes differ only by a trailing digit, such
        /// as LowersPars and LowersPars2. These are distinct keys, so a maintainer must not merge
        /// or renumber them without changing every place that looks them up.
        /// </summary>
        public class BulletsImages
        {
            /// <summary>
            /// Empty returns the prefix followed by the literal text "Empty". The result is a
            /// normal non-empty key, not an empty string, and it is handled like any other entry.
            /// </summary>
            public string Empty { get { return PELMETRAImageNames.GetPrefix("BULLETS") + "Empty"; } }
            public string Bullets { get { return PELMETRAImageNames.GetPrefix("BULLETS") + "Bullets"; } }
            public string LowersDots { get { return PELMETRAImageNames.GetPrefix("BULLETS") + "LowersDots"; } }
            public string LowersPars { get { return PELMETRAImageNames.GetPrefix("BULLETS") + "LowersPars"; } }
            public string LowersPars2 { get { return PELMETRAImageNames.GetPrefix("BULLETS") + "LowersPars2"; } }
            public string NumbersPars { get { return PELMETRAImageNames.GetPrefix("BULLETS") + "NumbersPars"; } }
            public string NumbersDots { get { return PELMETRAImageNames.GetPrefix("BULLETS") + "NumbersDots"; } }
            public string NumbersPars2 { get { return PELMETRAImageNames.GetPrefix("BULLETS") + "NumbersPars2"; } }
            /// <summary>
            /// RomansUpper and RomansLower put the case word last. The Uppers and Lowers entries
            /// put it first, so keys in this class do not all share one word order.
            /// </summary>
            public string RomansUpper { get { return PELMETRAImageNames.GetPrefix("BULLETS") + "RomansUpper"; } }
            public string RomansLower { get { return PELMETRAImageNames.GetPrefix("BULLETS") + "RomansLower"; } }
            public string UppersDots { get { return PELMETRAImageNames.GetPrefix("BULLETS") + "UppersDots"; } }
            public string UppersPars { get { return PELMETRAImageNames.GetPrefix("BULLETS") + "UppersPars"; } }
            public string UppersPars2 { get { return PELMETRAImageNames.GetPrefix("BULLETS") + "UppersPars2"; } }
        }

        /// <summary>
        /// Keys under the "CURSOR" category. The TabInsertLeft and TabInsertRight entries share
        /// this category with the cursor entries, so their keys carry the same prefix.
        /// </summary>
        public class CursorImages
        {
            /// <summary>
            /// The category literal "CURSOR" and the suffix "Cursor" are separate inputs. The
            /// suffix is appended to whatever GetPrefix returns, so the word may appear twice in
            /// the key, depending on that prefix.
            /// </summary>
            public string Cursor { get { return PELMETRAImageNames.GetPrefix("CURSOR") + "Cursor"; } }
            public string CursorApply { get { return PELMETRAImageNames.GetPrefix("CURSOR") + "CursorApply"; } }
            public string CursorLock { get { return PELMETRAImageNames.GetPrefix("CURSOR") + "CursorLock"; } }
            public string TabInsertLeft { get { return PELMETRAImageNames.GetPrefix("CURSOR") + "TabInsertLeft"; } }
            public string TabInsertRight { get { return PELMETRAImageNames.GetPrefix("CURSOR") + "TabInsertRight"; } }
        }

    }
}
