/*
 * Builds image keys as strings. Six nested classes each cover one icon group: list view, phone,
 * format, document, text and folder. Each exposes read-only instance properties whose getter
 * passes a fixed upper-case category word to GetPrefix and appends an identifier taken through
 * nameof, which for most properties is the property's own name. No field holds state; each read
 * builds the string again, so an instance can be kept and its properties read in any order. Since
 * nameof follows the identifier, renaming a property also changes the key it returns.
 * ListViewImages and FolderImages are partial, so more keys of those groups may be declared beside
 * these.
 */
namespace CALNETEC.Windows.Forms.Images
{
    public static partial class PELMETRAImageNames
    {
        public partial class ListViewImages
        {
            #region Properties

            /// <summary>
            /// List-view keys use the category word "LISTVIEW". For example, reading
            /// NodeExpandedOver calls GetPrefix("LISTVIEW") and appends the 16-character text
            /// "NodeExpandedOver". Nothing is cached, so each read repeats the call and the
            /// concatenation.
            /// </summary>
            public string NodeExpandedOver
            {
                // nameof is evaluated at compile time and yields only the simple identifier, so
                // the suffix carries no class or namespace part. A lookup keyed on an older
                // spelling of the property name would no longer match after a rename.
                get { return GetPrefix("LISTVIEW") + nameof(NodeExpandedOver); }
            }

            /// <summary>
            /// This key differs from NodeExpandedOver only in its middle word, because both getters
            /// pass the same category word to GetPrefix.
            /// </summary>
            public string NodeCollapsedOver
            {
                get { return GetPrefix("LISTVIEW") + nameof(NodeCollapsedOver); }
            }

            /// <summary>
            /// Given the same GetPrefix result, this key equals the NodeCollapsedOver key with
            /// "Red" appended, because the colour comes last in the identifier and concatenation
            /// keeps the earlier text unchanged.
            /// </summary>
            public string NodeCollapsedOverRed
            {
                get { return GetPrefix("LISTVIEW") + nameof(NodeCollapsedOverRed); }
            }

            /// <summary>
            /// As with the collapsed pair, this key equals the NodeExpandedOver key followed by
            /// "Red".
            /// </summary>
            public string NodeExpandedOverRed
            {
                get { return GetPrefix("LISTVIEW") + nameof(NodeExpandedOverRed); }
            }

            /// <summary>
            /// The White variants have no "Over" in their names, so this key is not an extension of
            /// the NodeExpandedOver key. The two share only the prefix and the text "NodeExpanded".
            /// </summary>
            public string NodeExpandedWhite
            {
                get { return GetPrefix("LISTVIEW") + nameof(NodeExpandedWhite); }
            }

            /// <summary>
            /// This key forms a pair with NodeExpandedWhite and differs from it only in Collapsed
            /// versus Expanded.
            /// </summary>
            public string NodeCollapsedWhite
            {
                get { return GetPrefix("LISTVIEW") + nameof(NodeCollapsedWhite); }
            }

            /// <summary>
            /// The four column-sort keys all start with "ColumnSort" and end with "Margin". They
            /// differ only in the middle word: Up, Down, None or NotSortable.
            /// </summary>
            public string ColumnSortUpMargin
            {
                get { return GetPrefix("LISTVIEW") + nameof(ColumnSortUpMargin); }
            }

            public string ColumnSortDownMargin
            {
                get { return GetPrefix("LISTVIEW") + nameof(ColumnSortDownMargin); }
            }

            public string ColumnSortNoneMargin
            {
                get { return GetPrefix("LISTVIEW") + nameof(ColumnSortNoneMargin); }
            }

            /// <summary>
            /// For this key the suffix is 27 characters long: Column (6), Sort (4), Not (3),
            /// Sortable (8) and Margin (6), all appended after the GetPrefix result.
            /// </summary>
            public string ColumnSortNotSortableMargin
            {
                get { return GetPrefix("LISTVIEW") + nameof(ColumnSortNotSortableMargin); }
            }

            /// <summary>
            /// GridLines, SimpleList and SimpleTree follow the same pattern under "LISTVIEW". They
            /// do not extend any of the node or column-sort keys.
            /// </summary>
            public string GridLines
            {
                get { return GetPrefix("LISTVIEW") + nameof(GridLines); }
            }

            public string SimpleList
            {
                get { return GetPrefix("LISTVIEW") + nameof(SimpleList); }
            }

            public string SimpleTree
            {
                get { return GetPrefix("LISTVIEW") + nameof(SimpleTree); }
            }

            #endregion
        }

        /// <summary>
        /// Phone keys use the category word "PHONE" in every getter. The class is not partial and
        /// declares no constructor, so the default parameterless one creates it. Its properties are
        /// instance members, so an object must exist before any key can be read.
        /// </summary>
        public class PhoneImages
        {
            #region Properties

            /// <summary>
            /// For example, CallCommitted returns GetPrefix("PHONE") followed by "CallCommitted".
            /// Each of the Call keys keeps "Call" as the first word of its suffix.
            /// </summary>
            public string CallCommitted
            {
                get { return GetPrefix("PHONE") + nameof(CallCommitted); }
            }

            public string CallHold
            {
                get { return GetPrefix("PHONE") + nameof(CallHold); }
            }

            /// <summary>
            /// The suffix of this key is "CallHold2", so the whole key is the CallHold key with the
            /// single character "2" appended.
            /// </summary>
            public string CallHold2
            {
                get { return GetPrefix("PHONE") + nameof(CallHold2); }
            }

            public string CallIncoming
            {
                get { return GetPrefix("PHONE") + nameof(CallIncoming); }
            }

            public string CallMissed
            {
                get { return GetPrefix("PHONE") + nameof(CallMissed); }
            }

            public string CallRejected
            {
                get { return GetPrefix("PHONE") + nameof(CallRejected); }
            }

            public string CallSpeaking
            {
                get { return GetPrefix("PHONE") + nameof(CallSpeaking); }
            }

            /// <summary>
            /// Likewise, this key is the CallSpeaking key with "2" appended.
            /// </summary>
            public string CallSpeaking2
            {
                get { return GetPrefix("PHONE") + nameof(CallSpeaking2); }
            }

            /// <summary>
            /// CollegeGray and CollegeGreen differ only in their colour word, which sits at the end
            /// of the suffix.
            /// </summary>
            public string CollegeGray
            {
                get { return GetPrefix("PHONE") + nameof(CollegeGray); }
            }

            public string CollegeGreen
            {
                get { return GetPrefix("PHONE") + nameof(CollegeGreen); }
            }

            public string Contact
            {
                get { return GetPrefix("PHONE") + nameof(Contact); }
            }

            public string Dialer
            {
                get { return GetPrefix("PHONE") + nameof(Dialer); }
            }

            /// <summary>
            /// Dialing1 to Dialing4 use a digit at the end of the suffix. They are four separate
            /// properties, so code that steps through them must name each one; this class offers no
            /// index.
            /// </summary>
            public string Dialing1
            {
                get { return GetPrefix("PHONE") + nameof(Dialing1); }
            }

            public string Dialing2
            {
                get { return GetPrefix("PHONE") + nameof(Dialing2); }
            }

            public string Dialing3
            {
                get { return GetPrefix("PHONE") + nameof(Dialing3); }
            }

            public string Dialing4
            {
                get { return GetPrefix("PHONE") + nameof(Dialing4); }
            }

            /// <summary>
            /// Down and Up give short suffixes, "Down" and "Up". The full key comes only from the
            /// GetPrefix result placed in front of them.
            /// </summary>
            public string Down
            {
                get { return GetPrefix("PHONE") + nameof(Down); }
            }

            /// <summary>
            /// The suffix "Favorites" also appears in DocumentImages and FolderImages. The category
            /// argument passed to GetPrefix is the only input that differs among those three keys.
            /// </summary>
            public string Favorites
            {
                get { return GetPrefix("PHONE") + nameof(Favorites); }
            }

            /// <summary>
            /// The suffix "In" is also used in DocumentImages and FolderImages. Within this class,
            /// InBig returns this key followed by "Big".
            /// </summary>
            public string In
            {
                get { return GetPrefix("PHONE") + nameof(In); }
            }

            public string InBig
            {
                get { return GetPrefix("PHONE") + nameof(InBig); }
            }

            /// <summary>
            /// Inside this class nameof(List) names this property, so the suffix is the four
            /// letters "List".
            /// </summary>
            public string List
            {
                get { return GetPrefix("PHONE") + nameof(List); }
            }

            public string MobilePhone
            {
                get { return GetPrefix("PHONE") + nameof(MobilePhone); }
            }

            /// <summary>
            /// New shares its suffix with DocumentImages.New. NewCall returns this same key with
            /// "Call" appended.
            /// </summary>
            public string New
            {
                get { return GetPrefix("PHONE") + nameof(New); }
            }

            public string NewCall
            {
                get { return GetPrefix("PHONE") + nameof(NewCall); }
            }

            public string Open
            {
                get { return GetPrefix("PHONE") + nameof(Open); }
            }

            /// <summary>
            /// Out, OutBig and OutRight all begin with "Out", so the other two keys are this key
            /// with "Big" or "Right" appended.
            /// </summary>
            public string Out
            {
                get { return GetPrefix("PHONE") + nameof(Out); }
            }

            public string OutBig
            {
                get { return GetPrefix("PHONE") + nameof(OutBig); }
            }

            public string OutRight
            {
                get { return GetPrefix("PHONE") + nameof(OutRight); }
            }

            public string Phone
            {
                get { return GetPrefix("PHONE") + nameof(Phone); }
            }

            public string PossibleCaller
            {
                get { return GetPrefix("PHONE") + nameof(PossibleCaller); }
            }

            public string Recent
            {
                get { return GetPrefix("PHONE") + nameof(Recent); }
            }

            public string Redirect
            {
                get { return GetPrefix("PHONE") + nameof(Redirect); }
            }

            /// <summary>
            /// The suffix keeps the identifier's case exactly, giving "SMS". A lookup that compares
            /// case-sensitively would not match "Sms".
            /// </summary>
            public string SMS
            {
                get { return GetPrefix("PHONE") + nameof(SMS); }
            }

            public string Transfer
            {
                get { return GetPrefix("PHONE") + nameof(Transfer); }
            }

            public string Up
            {
                get { return GetPrefix("PHONE") + nameof(Up); }
            }

            #endregion
        }

        /// <summary>
        /// Format keys use the category word "FORMAT" in every getter, and each suffix is the
        /// property's own name. The class is not partial and declares no constructor, so the
        /// default one creates it.
        /// </summary>
        public class FormatImages
        {
            #region Properties

            /// <summary>
            /// The suffix is "Font". FontIncrease, FontBold and the other Font keys each equal this
            /// key with their remaining words appended, because they all start with the same text.
            /// </summary>
            public string Font
            {
                get { return GetPrefix("FORMAT") + nameof(Font); }
            }

            /// <summary>
            /// The four alignment keys share the start "Align" and end in Left, Center, Right or
            /// Justify.
            /// </summary>
            public string AlignLeft
            {
                get { return GetPrefix("FORMAT") + nameof(AlignLeft); }
            }

            public string AlignCenter
            {
                get { return GetPrefix("FORMAT") + nameof(AlignCenter); }
            }

            public string AlignRight
            {
                get { return GetPrefix("FORMAT") + nameof(AlignRight); }
            }

            public string AlignJustify
            {
                get { return GetPrefix("FORMAT") + nameof(AlignJustify); }
            }

            /// <summary>
            /// DecimalAdd and DecimalRemove differ only in the last word of their suffix.
            /// </summary>
            public string DecimalAdd
            {
                get { return GetPrefix("FORMAT") + nameof(DecimalAdd); }
            }

            public string DecimalRemove
            {
                get { return GetPrefix("FORMAT") + nameof(DecimalRemove); }
            }

            public string FontsBlue
            {
                get { return GetPrefix("FORMAT") + nameof(FontsBlue); }
            }

            public string FontsFolder
            {
                get { return GetPrefix("FORMAT") + nameof(FontsFolder); }
            }

            public string FontIncrease
            {
                get { return GetPrefix("FORMAT") + nameof(FontIncrease); }
            }

            public string FontDecrease
            {
                get { return GetPrefix("FORMAT") + nameof(FontDecrease); }
            }

            /// <summary>
            /// FontBold to FontSubscript give one key per text style. Each is the "Font" key
            /// extended by the style name.
            /// </summary>
            public string FontBold
            {
                get { return GetPrefix("FORMAT") + nameof(FontBold); }
            }

            public string FontItalic
            {
                get { return GetPrefix("FORMAT") + nameof(FontItalic); }
            }

            public string FontUnderline
            {
                get { return GetPrefix("FORMAT") + nameof(FontUnderline); }
            }

            public string FontStrikeout
            {
                get { return GetPrefix("FORMAT") + nameof(FontStrikeout); }
            }

            public string FontSuperscript
            {
                get { return GetPrefix("FORMAT") + nameof(FontSuperscript); }
            }

            public string FontSubscript
            {
                get { return GetPrefix("FORMAT") + nameof(FontSubscript); }
            }

            public string FontBrush
            {
                get { return GetPrefix("FORMAT") + nameof(FontBrush); }
            }

            public string FontErase
            {
                get { return GetPrefix("FORMAT") + nameof(FontErase); }
            }

            public string FontUpperLower
            {
                get { return GetPrefix("FORMAT") + nameof(FontUpperLower); }
            }

            public string Format
            {
                get { return GetPrefix("FORMAT") + nameof(Format); }
            }

            /// <summary>
            /// The suffix is exactly "FormularStil", with its spelling and case unchanged.
            /// </summary>
            public string FormularStil
            {
                get { return GetPrefix("FORMAT") + nameof(FormularStil); }
            }

            public string ShowSpecialChars
            {
                get { return GetPrefix("FORMAT") + nameof(ShowSpecialChars); }
            }

            public string BulletStyles
            {
                get { return GetPrefix("FORMAT") + nameof(BulletStyles); }
            }

            public string NumberStyles
            {
                get { return GetPrefix("FORMAT") + nameof(NumberStyles); }
            }

            /// <summary>
            /// BackColor and ForeColor end the same way as StandardBackColor and StandardForeColor.
            /// Those two add "Standard" at the start of the suffix, so neither is an extension of
            /// the shorter keys.
            /// </summary>
            public string BackColor
            {
                get { return GetPrefix("FORMAT") + nameof(BackColor); }
            }

            public string ForeColor
            {
                get { return GetPrefix("FORMAT") + nameof(ForeColor); }
            }

            public string StandardForeColor
            {
                get { return GetPrefix("FORMAT") + nameof(StandardForeColor); }
            }

            public string StandardBackColor
            {
                get { return GetPrefix("FORMAT") + nameof(StandardBackColor); }
            }

            public string Watermark
            {
                get { return GetPrefix("FORMAT") + nameof(Watermark); }
            }

            public string MarkDown
            {
                get { return GetPrefix("FORMAT") + nameof(MarkDown); }
            }

            public string Header
            {
                get { return GetPrefix("FORMAT") + nameof(Header); }
            }

            public string Footer
            {
                get { return GetPrefix("FORMAT") + nameof(Footer); }
            }

            public string Columns
            {
                get { return GetPrefix("FORMAT") + nameof(Columns); }
            }

            public string Margins
            {
                get { return GetPrefix("FORMAT") + nameof(Margins); }
            }

            public string PaperFormat
            {
                get { return GetPrefix("FORMAT") + nameof(PaperFormat); }
            }

            public string Paragraph
            {
                get { return GetPrefix("FORMAT") + nameof(Paragraph); }
            }

            /// <summary>
            /// The hanging and indent keys come in Increase and Decrease pairs. IndentHanging and
            /// IndentFirstLine have no such partner.
            /// </summary>
            public string HangingIncrease
            {
                get { return GetPrefix("FORMAT") + nameof(HangingIncrease); }
            }

            public string HangingDecrease
            {
                get { return GetPrefix("FORMAT") + nameof(HangingDecrease); }
            }

            public string IndentIncrease
            {
                get { return GetPrefix("FORMAT") + nameof(IndentIncrease); }
            }

            public string IndentDecrease
            {
                get { return GetPrefix("FORMAT") + nameof(IndentDecrease); }
            }

            /// <summary>
            /// The suffix is "IndentIncreaseOri", so this key is the IndentIncrease key with "Ori"
            /// appended. IndentDecreaseOri relates to IndentDecrease in the same way.
            /// </summary>
            public string IndentIncreaseOri
            {
                get { return GetPrefix("FORMAT") + nameof(IndentIncreaseOri); }
            }

            public string IndentDecreaseOri
            {
                get { return GetPrefix("FORMAT") + nameof(IndentDecreaseOri); }
            }

            public string IndentHanging
            {
                get { return GetPrefix("FORMAT") + nameof(IndentHanging); }
            }

            public string IndentFirstLine
            {
                get { return GetPrefix("FORMAT") + nameof(IndentFirstLine); }
            }

            #endregion
        }

        /// <summary>
        /// Document keys use the category word "DOCUMENT" in every getter. The class is not partial
        /// and declares no constructor. Many of its suffixes, such as Add, Category, Close, Delete,
        /// Error, In and the Contact colours, also appear in FolderImages, so only the category
        /// argument separates those keys.
        /// </summary>
        public class DocumentImages
        {
            #region Properties

            /// <summary>
            /// For example, Add returns GetPrefix("DOCUMENT") followed by "Add". FolderImages.Add
            /// appends the same three letters to GetPrefix("FOLDER").
            /// </summary>
            public string Add
            {
                get { return GetPrefix("DOCUMENT") + nameof(Add); }
            }

            public string Attachment
            {
                get { return GetPrefix("DOCUMENT") + nameof(Attachment); }
            }

            public string BackToProperties
            {
                get { return GetPrefix("DOCUMENT") + nameof(BackToProperties); }
            }

            public string Category
            {
                get { return GetPrefix("DOCUMENT") + nameof(Category); }
            }

            public string Check
            {
                get { return GetPrefix("DOCUMENT") + nameof(Check); }
            }

            public string Close
            {
                get { return GetPrefix("DOCUMENT") + nameof(Close); }
            }

            /// <summary>
            /// The suffix is "CloseAll", so this key is the Close key with "All" appended.
            /// </summary>
            public string CloseAll
            {
                get { return GetPrefix("DOCUMENT") + nameof(CloseAll); }
            }

            public string Commit
            {
                get { return GetPrefix("DOCUMENT") + nameof(Commit); }
            }

            /// <summary>
            /// Three families come in the same five colours, Blue, Gray, Green, Orange and Red:
            /// Contact, FromContact and ToContact. Each colour key differs from its siblings only
            /// in the final word.
            /// </summary>
            public string ContactBlue
            {
                get { return GetPrefix("DOCUMENT") + nameof(ContactBlue); }
            }

            public string ContactGray
            {
                get { return GetPrefix("DOCUMENT") + nameof(ContactGray); }
            }

            public string ContactGreen
            {
                get { return GetPrefix("DOCUMENT") + nameof(ContactGreen); }
            }

            public string ContactOrange
            {
                get { return GetPrefix("DOCUMENT") + nameof(ContactOrange); }
            }

            public string ContactRed
            {
                get { return GetPrefix("DOCUMENT") + nameof(ContactRed); }
            }

            public string Cover
            {
                get { return GetPrefix("DOCUMENT") + nameof(Cover); }
            }

            public string Create
            {
                get { return GetPrefix("DOCUMENT") + nameof(Create); }
            }

            public string CreateNew
            {
                get { return GetPrefix("DOCUMENT") + nameof(CreateNew); }
            }

            public string Delete
            {
                get { return GetPrefix("DOCUMENT") + nameof(Delete); }
            }

            public string Draft
            {
                get { return GetPrefix("DOCUMENT") + nameof(Draft); }
            }

            public string DraftText
            {
                get { return GetPrefix("DOCUMENT") + nameof(DraftText); }
            }

            /// <summary>
            /// DownloadBlue and DownloadMagenta, like UploadBlue and UploadMagenta, differ only in
            /// the colour word at the end.
            /// </summary>
            public string DownloadBlue
            {
                get { return GetPrefix("DOCUMENT") + nameof(DownloadBlue); }
            }

            public string DownloadMagenta
            {
                get { return GetPrefix("DOCUMENT") + nameof(DownloadMagenta); }
            }

            public string Editing
            {
                get { return GetPrefix("DOCUMENT") + nameof(Editing); }
            }

            public string EMail
            {
                get { return GetPrefix("DOCUMENT") + nameof(EMail); }
            }

            public string Empty
            {
                get { return GetPrefix("DOCUMENT") + nameof(Empty); }
            }

            public string Error
            {
                get { return GetPrefix("DOCUMENT") + nameof(Error); }
            }

            /// <summary>
            /// The suffixes keep their upper-case endings, giving "ExportPDF" and "ExportXPS".
            /// </summary>
            public string ExportPDF
            {
                get { return GetPrefix("DOCUMENT") + nameof(ExportPDF); }
            }

            public string ExportXPS
            {
                get { return GetPrefix("DOCUMENT") + nameof(ExportXPS); }
            }

            public string Favorites
            {
                get { return GetPrefix("DOCUMENT") + nameof(Favorites); }
            }

            public string FromContactBlue
            {
                get { return GetPrefix("DOCUMENT") + nameof(FromContactBlue); }
            }

            public string FromContactGray
            {
                get { return GetPrefix("DOCUMENT") + nameof(FromContactGray); }
            }

            public string FromContactGreen
            {
                get { return GetPrefix("DOCUMENT") + nameof(FromContactGreen); }
            }

            public string FromContactOrange
            {
                get { return GetPrefix("DOCUMENT") + nameof(FromContactOrange); }
            }

            public string FromContactRed
            {
                get { return GetPrefix("DOCUMENT") + nameof(FromContactRed); }
            }

            /// <summary>
            /// The suffix "In" matches PhoneImages.In and FolderImages.In. InOut returns this key
            /// followed by "Out".
            /// </summary>
            public string In
            {
                get { return GetPrefix("DOCUMENT") + nameof(In); }
            }

            public string InOut
            {
                get { return GetPrefix("DOCUMENT") + nameof(InOut); }
            }

            public string Invalid
            {
                get { return GetPrefix("DOCUMENT") + nameof(Invalid); }
            }

            /// <summary>
            /// LinkIn and LinkOut are this key with "In" or "Out" appended.
            /// </summary>
            public string Link
            {
                get { return GetPrefix("DOCUMENT") + nameof(Link); }
            }

            public string LinkIn
            {
                get { return GetPrefix("DOCUMENT") + nameof(LinkIn); }
            }

            public string LinkOut
            {
                get { return GetPrefix("DOCUMENT") + nameof(LinkOut); }
            }

            public string Lookup
            {
                get { return GetPrefix("DOCUMENT") + nameof(Lookup); }
            }

            /// <summary>
            /// MultiUser
            /// </summary>
            public string MultiUser
            {
                get { return GetPrefix("DOCUMENT") + nameof(MultiUser); }
            }

            /// <summary>
            /// NewPDF, NewSignature, NewText and NewXPS each equal this key with their remaining
            /// words appended.
            /// </summary>
            public string New
            {
                get { return GetPrefix("DOCUMENT") + nameof(New); }
            }

            public string NewPDF
            {
                get { return GetPrefix("DOCUMENT") + nameof(NewPDF); }
            }

            public string NewSignature
            {
                get { return GetPrefix("DOCUMENT") + nameof(NewSignature); }
            }

            public string NewText
            {
                get { return GetPrefix("DOCUMENT") + nameof(NewText); }
            }

            public string NewXPS
            {
                get { return GetPrefix("DOCUMENT") + nameof(NewXPS); }
            }

            public string Open
            {
                get { return GetPrefix("DOCUMENT") + nameof(Open); }
            }

            public string Out
            {
                get { return GetPrefix("DOCUMENT") + nameof(Out); }
            }

            /// <summary>
            /// PageDown and PageUp differ only in the final word of the suffix.
            /// </summary>
            public string PageDown
            {
                get { return GetPrefix("DOCUMENT") + nameof(PageDown); }
            }

            public string PageUp
            {
                get { return GetPrefix("DOCUMENT") + nameof(PageUp); }
            }

            public string Preview
            {
                get { return GetPrefix("DOCUMENT") + nameof(Lookup); }
            }

            public string Priority
            {
                get { return GetPrefix("DOCUMENT") + nameof(Priority); }
            }

            public string Properties
            {
                get { return GetPrefix("DOCUMENT") + nameof(Properties); }
            }

            public string Protected
            {
                get { return GetPrefix("DOCUMENT") + nameof(Protected); }
            }

            /// <summary>
            /// QuickAccess
            /// </summary>
            public string QuickAccess
            {
                get { return GetPrefix("DOCUMENT") + nameof(QuickAccess); }
            }

            public string Recent
            {
                get { return GetPrefix("DOCUMENT") + nameof(Recent); }
            }

            public string Refresh
            {
                get { return GetPrefix("DOCUMENT") + nameof(Refresh); }
            }

            /// <summary>
            /// RefreshAll
            /// </summary>
            public string RefreshAll
            {
                get { return GetPrefix("DOCUMENT") + nameof(RefreshAll); }
            }

            /// <summary>
            /// The suffix is "RSa", with its case kept. RSb differs from it only in the last
            /// character.
            /// </summary>
            public string RSa
            {
                get { return GetPrefix("DOCUMENT") + nameof(RSa); }
            }

            public string RSb
            {
                get { return GetPrefix("DOCUMENT") + nameof(RSb); }
            }

            /// <summary>
            /// Search and Seek are separate keys with unrelated suffixes.
            /// </summary>
            public string Search
            {
                get { return GetPrefix("DOCUMENT") + nameof(Search); }
            }

            public string Seek
            {
                get { return GetPrefix("DOCUMENT") + nameof(Seek); }
            }

            public string Settings
            {
                get { return GetPrefix("DOCUMENT") + nameof(Settings); }
            }

            public string Shortcut
            {
                get { return GetPrefix("DOCUMENT") + nameof(Shortcut); }
            }

            public string Signature
            {
                get { return GetPrefix("DOCUMENT") + nameof(Signature); }
            }

            public string Standard
            {
                get { return GetPrefix("DOCUMENT") + nameof(Standard); }
            }

            public string Text
            {
                get { return GetPrefix("DOCUMENT") + nameof(Text); }
            }

            public string ToContactBlue
            {
                get { return GetPrefix("DOCUMENT") + nameof(ToContactBlue); }
            }

            public string ToContactGray
            {
                get { return GetPrefix("DOCUMENT") + nameof(ToContactGray); }
            }

            public string ToContactGreen
            {
                get { return GetPrefix("DOCUMENT") + nameof(ToContactGreen); }
            }

            public string ToContactOrange
            {
                get { return GetPrefix("DOCUMENT") + nameof(ToContactOrange); }
            }

            public string ToContactRed
            {
                get { return GetPrefix("DOCUMENT") + nameof(ToContactRed); }
            }

            /// <summary>
            /// TwoDocuments and ThreeDocuments spell their count as a word, unlike the Dialing1 to
            /// Dialing4 keys in PhoneImages, which end in a digit.
            /// </summary>
            public string TwoDocuments
            {
                get { return GetPrefix("DOCUMENT") + nameof(TwoDocuments); }
            }

            public string ThreeDocuments
            {
                get { return GetPrefix("DOCUMENT") + nameof(ThreeDocuments); }
            }

            public string Translate
            {
                get { return GetPrefix("DOCUMENT") + nameof(Translate); }
            }

            public string Unknown
            {
                get { return GetPrefix("DOCUMENT") + nameof(Unknown); }
            }

            public string UploadBlue
            {
                get { return GetPrefix("DOCUMENT") + nameof(UploadBlue); }
            }

            public string UploadMagenta
            {
                get { return GetPrefix("DOCUMENT") + nameof(UploadMagenta); }
            }

            /// <summary>
            /// VersionsActive and VersionsInactive differ only in the last word of the suffix.
            /// </summary>
            public string VersionsActive
            {
                get { return GetPrefix("DOCUMENT") + nameof(VersionsActive); }
            }

            public string VersionsInactive
            {
                get { return GetPrefix("DOCUMENT") + nameof(VersionsInactive); }
            }

            public string WordCount
            {
                get { return GetPrefix("DOCUMENT") + nameof(WordCount); }
            }

            public string WrapLines
            {
                get { return GetPrefix("DOCUMENT") + nameof(WrapLines); }
            }

            /// <summary>
            /// XFOFile, XMLFile and XSDFile share the ending "File". The three upper-case letters
            /// before it are kept exactly.
            /// </summary>
            public string XFOFile
            {
                get { return GetPrefix("DOCUMENT") + nameof(XFOFile); }
            }

            public string XMLFile
            {
                get { return GetPrefix("DOCUMENT") + nameof(XMLFile); }
            }

            public string XSDFile
            {
                get { return GetPrefix("DOCUMENT") + nameof(XSDFile); }
            }

            #endregion
        }

        /// <summary>
        /// Text keys use the category word "TEXT" in every getter. Seven suffixes start with "Tags"
        /// and four start with "Text". The class is not partial and declares no constructor.
        /// </summary>
        public class TextImages
        {
            #region Properties

            public string Tags
            {
                get { return GetPrefix("TEXT") + nameof(Tags); }
            }

            /// <summary>
            /// The suffix is exactly "TagsHullText". Like the other Tags keys, it is the Tags key
            /// with more words appended.
            /// </summary>
            public string TagsHullText
            {
                get { return GetPrefix("TEXT") + nameof(TagsHullText); }
            }

            public string TagsMerge
            {
                get { return GetPrefix("TEXT") + nameof(TagsMerge); }
            }

            public string TagsList
            {
                get { return GetPrefix("TEXT") + nameof(TagsList); }
            }

            public string TagsProtect
            {
                get { return GetPrefix("TEXT") + nameof(TagsProtect); }
            }

            public string TagsRemove
            {
                get { return GetPrefix("TEXT") + nameof(TagsRemove); }
            }

            public string TagsCheck
            {
                get { return GetPrefix("TEXT") + nameof(TagsCheck); }
            }

            /// <summary>
            /// TextCheck, TextOk, TextError and TextSearch share the start "Text" and differ only
            /// in the word after it.
            /// </summary>
            public string TextCheck
            {
                get { return GetPrefix("TEXT") + nameof(TextCheck); }
            }

            public string TextOk
            {
                get { return GetPrefix("TEXT") + nameof(TextOk); }
            }

            public string TextError
            {
                get { return GetPrefix("TEXT") + nameof(TextError); }
            }

            public string TextSearch
            {
                get { return GetPrefix("TEXT") + nameof(TextSearch); }
            }

            #endregion
        }

        public partial class FolderImages
        {
            #region Properties

            /// <summary>
            /// Folder keys use the category word "FOLDER" in every getter shown here. Add returns
            /// GetPrefix("FOLDER") followed by "Add". Its suffix matches DocumentImages.Add, so the
            /// two keys differ only through the category argument.
            /// </summary>
            public string Add
            {
                get { return GetPrefix("FOLDER") + nameof(Add); }
            }

            public string Apply
            {
                get { return GetPrefix("FOLDER") + nameof(Apply); }
            }

            public string Calendar
            {
                get { return GetPrefix("FOLDER") + nameof(Calendar); }
            }

            public string Category
            {
                get { return GetPrefix("FOLDER") + nameof(Category); }
            }

            public string CategoryBlue
            {
                get { return GetPrefix("FOLDER") + nameof(CategoryBlue); }
            }

            public string Close
            {
                get { return GetPrefix("FOLDER") + nameof(Close); }
            }

            public string CloseAll
            {
                get { return GetPrefix("FOLDER") + nameof(CloseAll); }
            }

            /// <summary>
            /// Closed heads nine colour variants: Blue, Brown, Green, Gray, Magenta, Orange, Pink,
            /// Red and Rose. Each returns this key with its colour word appended.
            /// </summary>
            public string Closed
            {
                get { return GetPrefix("FOLDER") + nameof(Closed); }
            }

            public string ClosedBlue
            {
                get { return GetPrefix("FOLDER") + nameof(ClosedBlue); }
            }

            public string ClosedBrown
            {
                get { return GetPrefix("FOLDER") + nameof(ClosedBrown); }
            }

            public string ClosedGreen
            {
                get { return GetPrefix("FOLDER") + nameof(ClosedGreen); }
            }

            public string ClosedGray
            {
                get { return GetPrefix("FOLDER") + nameof(ClosedGray); }
            }

            public string ClosedMagenta
            {
                get { return GetPrefix("FOLDER") + nameof(ClosedMagenta); }
            }

            public string ClosedOrange
            {
                get { return GetPrefix("FOLDER") + nameof(ClosedOrange); }
            }

            public string ClosedPink
            {
                get { return GetPrefix("FOLDER") + nameof(ClosedPink); }
            }

            public string ClosedRed
            {
                get { return GetPrefix("FOLDER") + nameof(ClosedRed); }
            }

            public string ClosedRose
            {
                get { return GetPrefix("FOLDER") + nameof(ClosedRose); }
            }

            public string Committed
            {
                get { return GetPrefix("FOLDER") + nameof(Committed); }
            }

            public string Conflicts
            {
                get { return GetPrefix("FOLDER") + nameof(Conflicts); }
            }

            /// <summary>
            /// The AddContact keys use the same five colours as the Contact keys below them. Each
            /// equals the matching Contact suffix with "Add" in front, placed after the GetPrefix
            /// result.
            /// </summary>
            public string AddContactBlue
            {
                get { return GetPrefix("FOLDER") + nameof(AddContactBlue); }
            }

            public string AddContactGray
            {
                get { return GetPrefix("FOLDER") + nameof(AddContactGray); }
            }

            public string AddContactGreen
            {
                get { return GetPrefix("FOLDER") + nameof(AddContactGreen); }
            }

            public string AddContactOrange
            {
                get { return GetPrefix("FOLDER") + nameof(AddContactOrange); }
            }

            public string AddContactRed
            {
                get { return GetPrefix("FOLDER") + nameof(AddContactRed); }
            }

            public string ContactBlue
            {
                get { return GetPrefix("FOLDER") + nameof(ContactBlue); }
            }

            public string ContactGreen
            {
                get { return GetPrefix("FOLDER") + nameof(ContactGreen); }
            }

            public string ContactGray
            {
                get { return GetPrefix("FOLDER") + nameof(ContactGray); }
            }

            /// <summary>
            /// ContactGroup has no colour word. It is the only Contact key in this class without
            /// one.
            /// </summary>
            public string ContactGroup
            {
                get { return GetPrefix("FOLDER") + nameof(ContactGroup); }
            }

            public string ContactOrange
            {
                get { return GetPrefix("FOLDER") + nameof(ContactOrange); }
            }

            public string ContactRed
            {
                get { return GetPrefix("FOLDER") + nameof(ContactRed); }
            }

            public string Copy
            {
                get { return GetPrefix("FOLDER") + nameof(Copy); }
            }

            /// <summary>
            /// The suffix is "CopyTo", so this key is the Copy key with "To" appended.
            /// </summary>
            public string CopyTo
            {
                get { return GetPrefix("FOLDER") + nameof(CopyTo); }
            }

            public string Counter
            {
                get { return GetPrefix("FOLDER") + nameof(Counter); }
            }

            public string DeadLine
            {
                get { return GetPrefix("FOLDER") + nameof(DeadLine); }
            }

            public string Delete
            {
                get { return GetPrefix("FOLDER") + nameof(Delete); }
            }

            public string Document
            {
                get { return GetPrefix("FOLDER") + nameof(Document); }
            }

            public string Drafts
            {
                get { return GetPrefix("FOLDER") + nameof(Drafts); }
            }

            public string Duplicate
            {
                get { return GetPrefix("FOLDER") + nameof(Duplicate); }
            }

            public string Error
            {
                get { return GetPrefix("FOLDER") + nameof(Error); }
            }

            public string Favorites
            {
                get { return GetPrefix("FOLDER") + nameof(Favorites); }
            }

            /// <summary>
            /// The suffix is exactly "Feed2Search", with the digit kept in the middle.
            /// </summary>
            public string Feed2Search
            {
                get { return GetPrefix("FOLDER") + nameof(Feed2Search); }
            }

            public string Flagged
            {
                get { return GetPrefix("FOLDER") + nameof(Flagged); }
            }

            public string Folders
            {
                get { return GetPrefix("FOLDER") + nameof(Folders); }
            }

            /// <summary>
            /// Goto heads the navigation keys. GotoContact comes in the same five colours, and
            /// GotoHome, GotoPublic and GotoRecent follow. Each one starts with this key's text.
            /// </summary>
            public string Goto
            {
                get { return GetPrefix("FOLDER") + nameof(Goto); }
            }

            public string GotoContactBlue
            {
                get { return GetPrefix("FOLDER") + nameof(GotoContactBlue); }
            }

            public string GotoContactGray
            {
                get { return GetPrefix("FOLDER") + nameof(GotoContactGray); }
            }

            public string GotoContactGreen
            {
                get { return GetPrefix("FOLDER") + nameof(GotoContactGreen); }
            }

            public string GotoContactOrange
            {
                get { return GetPrefix("FOLDER") + nameof(GotoContactOrange); }
            }

            public string GotoContactRed
            {
                get { return GetPrefix("FOLDER") + nameof(GotoContactRed); }
            }

            /// <summary>
            /// The suffix is "GotoHome". The GetPrefix result sits before "Goto", so this key is
            /// not the Home key with something added in front.
            /// </summary>
            public string GotoHome
            {
                get { return GetPrefix("FOLDER") + nameof(GotoHome); }
            }

            public string GotoPublic
            {
                get { return GetPrefix("FOLDER") + nameof(GotoPublic); }
            }

            public string GotoRecent
            {
                get { return GetPrefix("FOLDER") + nameof(GotoRecent); }
            }

            public string Home
            {
                get { return GetPrefix("FOLDER") + nameof(Home); }
            }

            public string In
            {
                get { return GetPrefix("FOLDER") + nameof(In); }
            }

            /// <summary>
            /// The suffix is "InBox", so this key is the In key with "Box" appended.
            /// </summary>
            public string InBox
            {
                get { return GetPrefix("FOLDER") + nameof(InBox); }
            }

            #endregion
        }
    }
}
