/*
 * Supplies name strings sorted into nested classes, one class per upper-case group word, where
 * every property getter returns what GetPrefix gives for that class's group word, joined to a
 * fixed suffix. In every property here the suffix literal is spelled exactly like the property
 * name, so a caller picks a key by naming the member it needs, such as the Smile property of an
 * EmojiImages object. The nested classes hold no fields and share no state with one another; only
 * the word passed to GetPrefix differs between groups. Getters can be read in any order and build
 * their string again on each read, since nothing is cached.
 */
namespace CALNETEC.Windows.Forms.Images
{
    public static partial class PELMETRAImageNames
    {
        #region GenderingImages

        public partial class GenderingImages
        {
            #region Public properties

            /// <summary>
            /// GenderingImages passes "GENDERING" to GetPrefix in all eleven of its getters. The
            /// properties are instance members, so a caller reads them through an object of this
            /// nested class; that object can be created even though the enclosing class is static,
            /// because the nested class itself is not.
            /// </summary>
            public string Public
            {
                get
                {
                    // The suffix "Public" also occurs under the scope and chat groups, so the
                    // three keys share their ending and only the part from GetPrefix can tell them
                    // apart. A lookup that matched on the suffix alone would find three
                    // candidates.
                    return GetPrefix("GENDERING") + "Public";
                }
            }

            /// <summary>
            /// "Published" is used again under "SCOPES". The key's length here is the length of the
            /// prefix plus 9, the letters of the suffix.
            /// </summary>
            public string Published
            {
                get
                {
                    return GetPrefix("GENDERING") + "Published";
                }
            }

            /// <summary>
            /// "Web" is one of the shortest suffixes and also occurs under "SCOPES" and "DOWNLOAD",
            /// so this key differs from those two only in its prefix.
            /// </summary>
            public string Web
            {
                get
                {
                    return GetPrefix("GENDERING") + "Web";
                }
            }

            /// <summary>
            /// Renaming this property does not change the key, because the suffix is a separate
            /// string literal; the name and the literal have to be kept in step by hand. With its
            /// 14 letters, the suffix makes the key 14 characters longer than the prefix.
            /// </summary>
            public string RoleDefinition
            {
                get
                {
                    return GetPrefix("GENDERING") + "RoleDefinition";
                }
            }

            /// <summary>
            /// The group word and the suffix are two separate arguments to the concatenation, so
            /// "Role" here is not a sub-group: the prefix comes only from "GENDERING".
            /// </summary>
            public string RoleEmpty
            {
                get
                {
                    return GetPrefix("GENDERING") + "RoleEmpty";
                }
            }

            public string TermAdjective
            {
                get
                {
                    // A typo in either literal still compiles and simply yields a different key,
                    // since the compiler checks neither the group word nor the suffix against
                    // anything.
                    return GetPrefix("GENDERING") + "TermAdjective";
                }
            }

            /// <summary>
            /// The six Term properties share the first four letters of their suffix, but each is
            /// its own complete literal; none is built from a shared "Term" part.
            /// </summary>
            public string TermNoun
            {
                get
                {
                    return GetPrefix("GENDERING") + "TermNoun";
                }
            }

            public string TermPronoun
            {
                get
                {
                    // Worked length: "TermPronoun" has 11 letters, so the key is 11 characters
                    // longer than whatever GetPrefix returns for "GENDERING".
                    return GetPrefix("GENDERING") + "TermPronoun";
                }
            }

            public string TermRole
            {
                get
                {
                    return GetPrefix("GENDERING") + "TermRole";
                }
            }

            public string TermSubject
            {
                get
                {
                    // If GetPrefix returned null, C# string concatenation would treat it as empty
                    // and the result would be just the suffix.
                    return GetPrefix("GENDERING") + "TermSubject";
                }
            }

            public string TermVerb
            {
                get
                {
                    return GetPrefix("GENDERING") + "TermVerb";
                }
            }

            #endregion
        }

        #endregion

        #region ScopeImages

        /// <summary>
        /// ScopeImages sends "SCOPES" to GetPrefix in each of its nine getters. It is a separate
        /// class from GenderingImages, so an object of one type cannot be used to read the other's
        /// Public, Published or Web properties.
        /// </summary>
        public class ScopeImages
        {
            #region Public properties

            public string Inherited
            {
                get
                {
                    return GetPrefix("SCOPES") + "Inherited";
                }
            }

            public string Local
            {
                get
                {
                    return GetPrefix("SCOPES") + "Local";
                }
            }

            public string Public
            {
                get
                {
                    return GetPrefix("SCOPES") + "Public";
                }
            }

            public string Published
            {
                get
                {
                    return GetPrefix("SCOPES") + "Published";
                }
            }

            /// <summary>
            /// "Recent" appears again under "HINTS" and "DOWNLOAD"; the three keys share this
            /// ending.
            /// </summary>
            public string Recent
            {
                get
                {
                    return GetPrefix("SCOPES") + "Recent";
                }
            }

            /// <summary>
            /// "User" is also the start of the "UserWorkstation" suffix, but each key is compared
            /// as a whole string built by its own getter.
            /// </summary>
            public string User
            {
                get
                {
                    return GetPrefix("SCOPES") + "User";
                }
            }

            /// <summary>
            /// This is one 15-letter literal, not a join of the User and Workstation keys, so the
            /// result carries one prefix followed by "UserWorkstation" rather than two prefixes.
            /// </summary>
            public string UserWorkstation
            {
                get
                {
                    return GetPrefix("SCOPES") + "UserWorkstation";
                }
            }

            public string Web
            {
                get
                {
                    return GetPrefix("SCOPES") + "Web";
                }
            }

            /// <summary>
            /// The 11-letter suffix ends the longer UserWorkstation suffix as well; the two keys
            /// still differ in the "User" part between prefix and ending.
            /// </summary>
            public string Workstation
            {
                get
                {
                    return GetPrefix("SCOPES") + "Workstation";
                }
            }

            #endregion
        }

        #endregion

        #region EmojiImages

        /// <summary>
        /// EmojiImages uses "EMOJIS" as its group word for all eleven getters. The members are not
        /// in alphabetical order (Surprised comes before SunGlasses), and nothing here depends on
        /// member order.
        /// </summary>
        public class EmojiImages
        {
            #region Public properties

            public string Angry
            {
                get
                {
                    return GetPrefix("EMOJIS") + "Angry";
                }
            }

            public string Crying
            {
                get
                {
                    return GetPrefix("EMOJIS") + "Crying";
                }
            }

            public string Heart
            {
                get
                {
                    return GetPrefix("EMOJIS") + "Heart";
                }
            }

            public string Laugh
            {
                get
                {
                    return GetPrefix("EMOJIS") + "Laugh";
                }
            }

            public string Like
            {
                get
                {
                    return GetPrefix("EMOJIS") + "Like";
                }
            }

            /// <summary>
            /// The suffix keeps the lower-case "m" exactly as the property name does; changing the
            /// spelling in only one of the two places would make name and key diverge.
            /// </summary>
            public string Openmouth
            {
                get
                {
                    return GetPrefix("EMOJIS") + "Openmouth";
                }
            }

            public string Sad
            {
                get
                {
                    return GetPrefix("EMOJIS") + "Sad";
                }
            }

            public string Smile
            {
                get
                {
                    return GetPrefix("EMOJIS") + "Smile";
                }
            }

            public string Surprised
            {
                get
                {
                    return GetPrefix("EMOJIS") + "Surprised";
                }
            }

            /// <summary>
            /// The 10-letter suffix "SunGlasses" makes this key 10 characters longer than the
            /// prefix for "EMOJIS".
            /// </summary>
            public string SunGlasses
            {
                get
                {
                    return GetPrefix("EMOJIS") + "SunGlasses";
                }
            }

            public string Twinkle
            {
                get
                {
                    return GetPrefix("EMOJIS") + "Twinkle";
                }
            }

            #endregion
        }

        #endregion

        #region PrintImages

        /// <summary>
        /// PrintImages passes "PRINT" in all sixteen getters. Its Print property and the Print
        /// property of HintImages share the suffix but go through different group words, so their
        /// keys can differ only in the prefix.
        /// </summary>
        public class PrintImages
        {
            #region Public properties

            public string Attachment
            {
                get
                {
                    return GetPrefix("PRINT") + "Attachment";
                }
            }

            public string Empty
            {
                get
                {
                    return GetPrefix("PRINT") + "Empty";
                }
            }

            public string Etiketten
            {
                get
                {
                    return GetPrefix("PRINT") + "Etiketten";
                }
            }

            /// <summary>
            /// Three suffixes begin with "Etiketten", yet each getter writes its own full literal;
            /// the plain Etiketten key is not a base the other two are made from.
            /// </summary>
            public string EtikettenSend
            {
                get
                {
                    return GetPrefix("PRINT") + "EtikettenSend";
                }
            }

            public string EtikettenSheet
            {
                get
                {
                    // "EtikettenSheet" has 14 letters, giving a key 14 characters longer than the
                    // prefix.
                    return GetPrefix("PRINT") + "EtikettenSheet";
                }
            }

            public string FoxIt
            {
                get
                {
                    return GetPrefix("PRINT") + "FoxIt";
                }
            }

            public string List
            {
                get
                {
                    return GetPrefix("PRINT") + "List";
                }
            }

            public string Options
            {
                get
                {
                    return GetPrefix("PRINT") + "Options";
                }
            }

            public string PagePreview
            {
                get
                {
                    return GetPrefix("PRINT") + "PagePreview";
                }
            }

            public string PageSetup
            {
                get
                {
                    return GetPrefix("PRINT") + "PageSetup";
                }
            }

            /// <summary>
            /// The suffix and the group word hold the same letters in different case; the group
            /// word only reaches GetPrefix, while the suffix is appended exactly as written.
            /// </summary>
            public string Print
            {
                get
                {
                    return GetPrefix("PRINT") + "Print";
                }
            }

            public string PrintQuick
            {
                get
                {
                    return GetPrefix("PRINT") + "PrintQuick";
                }
            }

            /// <summary>
            /// Orientation, Portrait, Landscape and ChangeOrientation are four independent keys; no
            /// getter chooses between them from a setting, so the caller decides which to read.
            /// </summary>
            public string Orientation
            {
                get
                {
                    return GetPrefix("PRINT") + "Orientation";
                }
            }

            public string Portrait
            {
                get
                {
                    return GetPrefix("PRINT") + "Portrait";
                }
            }

            public string Landscape
            {
                get
                {
                    return GetPrefix("PRINT") + "Landscape";
                }
            }

            /// <summary>
            /// With 17 letters, "ChangeOrientation" gives the longest suffix in the print group.
            /// </summary>
            public string ChangeOrientation
            {
                get
                {
                    return GetPrefix("PRINT") + "ChangeOrientation";
                }
            }

            #endregion
        }

        #endregion

        #region HintImages

        /// <summary>
        /// HintImages is the largest group, with 32 getters, each calling GetPrefix with "HINTS".
        /// Many of its suffixes (Delete, New, Print, Process, Recent, Refresh, Save, Standard,
        /// Invalid) also occur in other groups, so the prefix is what separates them.
        /// </summary>
        public class HintImages
        {
            #region Public properties

            public string Add
            {
                get
                {
                    return GetPrefix("HINTS") + "Add";
                }
            }

            public string Apply
            {
                get
                {
                    return GetPrefix("HINTS") + "Apply";
                }
            }

            public string Attach
            {
                get
                {
                    return GetPrefix("HINTS") + "Attach";
                }
            }

            public string Asterisk
            {
                get
                {
                    return GetPrefix("HINTS") + "Asterisk";
                }
            }

            public string Cancel
            {
                get
                {
                    return GetPrefix("HINTS") + "Cancel";
                }
            }

            /// <summary>
            /// Check, Checked, CheckedGreen, CheckedIn, CheckedOut and Unchecked are six separate
            /// literals; none is derived from another, so editing one leaves the others as they
            /// are.
            /// </summary>
            public string Check
            {
                get
                {
                    return GetPrefix("HINTS") + "Check";
                }
            }

            public string Checked
            {
                get
                {
                    return GetPrefix("HINTS") + "Checked";
                }
            }

            /// <summary>
            /// Worked length: "CheckedGreen" is 7 plus 5 letters, so 12 characters follow the
            /// prefix.
            /// </summary>
            public string CheckedGreen
            {
                get
                {
                    return GetPrefix("HINTS") + "CheckedGreen";
                }
            }

            public string Crossed
            {
                get
                {
                    return GetPrefix("HINTS") + "Crossed";
                }
            }

            public string CrossedGray
            {
                get
                {
                    return GetPrefix("HINTS") + "CrossedGray";
                }
            }

            public string CrossedRed
            {
                get
                {
                    return GetPrefix("HINTS") + "CrossedRed";
                }
            }

            /// <summary>
            /// "Indeterminate" adds 13 characters after the prefix for "HINTS".
            /// </summary>
            public string Indeterminate
            {
                get
                {
                    return GetPrefix("HINTS") + "Indeterminate";
                }
            }

            public string Unchecked
            {
                get
                {
                    return GetPrefix("HINTS") + "Unchecked";
                }
            }

            public string CheckedIn
            {
                get
                {
                    return GetPrefix("HINTS") + "CheckedIn";
                }
            }

            public string CheckedOut
            {
                get
                {
                    return GetPrefix("HINTS") + "CheckedOut";
                }
            }

            public string Commit
            {
                get
                {
                    return GetPrefix("HINTS") + "Commit";
                }
            }

            public string Delete
            {
                get
                {
                    return GetPrefix("HINTS") + "Delete";
                }
            }

            public string Export
            {
                get
                {
                    return GetPrefix("HINTS") + "Export";
                }
            }

            public string Import
            {
                get
                {
                    return GetPrefix("HINTS") + "Import";
                }
            }

            /// <summary>
            /// "In" is the shortest suffix in this group at two letters; it is also the start of
            /// "Invalid", "Indeterminate" and "Import", which remain whole keys of their own.
            /// </summary>
            public string In
            {
                get
                {
                    return GetPrefix("HINTS") + "In";
                }
            }

            public string Invalid
            {
                get
                {
                    return GetPrefix("HINTS") + "Invalid";
                }
            }

            public string Locked
            {
                get
                {
                    return GetPrefix("HINTS") + "Locked";
                }
            }

            public string New
            {
                get
                {
                    return GetPrefix("HINTS") + "New";
                }
            }

            /// <summary>
            /// "Out" (3 letters) is also the ending of the CheckedOut suffix, but the two getters
            /// build their strings independently.
            /// </summary>
            public string Out
            {
                get
                {
                    return GetPrefix("HINTS") + "Out";
                }
            }

            public string Print
            {
                get
                {
                    return GetPrefix("HINTS") + "Print";
                }
            }

            public string Process
            {
                get
                {
                    return GetPrefix("HINTS") + "Process";
                }
            }

            public string Recent
            {
                get
                {
                    return GetPrefix("HINTS") + "Recent";
                }
            }

            public string Refresh
            {
                get
                {
                    return GetPrefix("HINTS") + "Refresh";
                }
            }

            public string Save
            {
                get
                {
                    return GetPrefix("HINTS") + "Save";
                }
            }

            public string Selected
            {
                get
                {
                    return GetPrefix("HINTS") + "Selected";
                }
            }

            public string Standard
            {
                get
                {
                    return GetPrefix("HINTS") + "Standard";
                }
            }

            /// <summary>
            /// The suffix is written in capitals, just like the property name, and is appended in
            /// that case.
            /// </summary>
            public string TEST
            {
                get
                {
                    return GetPrefix("HINTS") + "TEST";
                }
            }

            #endregion
        }

        #endregion

        #region ToolsImages

        /// <summary>
        /// ToolsImages has five getters using "TOOLS". Its New and Properties suffixes appear again
        /// in other groups, such as New under "HINTS", "DOWNLOAD" and "COUNTER".
        /// </summary>
        public class ToolsImages
        {
            #region Public properties

            public string New
            {
                get
                {
                    return GetPrefix("TOOLS") + "New";
                }
            }

            public string Properties
            {
                get
                {
                    return GetPrefix("TOOLS") + "Properties";
                }
            }

            /// <summary>
            /// "PropertiesWhite" is 10 plus 5 letters, so 15 characters follow the prefix; it is
            /// not formed from the Properties key.
            /// </summary>
            public string PropertiesWhite
            {
                get
                {
                    return GetPrefix("TOOLS") + "PropertiesWhite";
                }
            }

            public string Remove
            {
                get
                {
                    return GetPrefix("TOOLS") + "Remove";
                }
            }

            public string Tools
            {
                get
                {
                    return GetPrefix("TOOLS") + "Tools";
                }
            }

            #endregion
        }

        #endregion

        #region LibraryImages

        /// <summary>
        /// LibraryImages has three getters, each passing "LIBRARY" to GetPrefix.
        /// </summary>
        public class LibraryImages
        {
            #region Public properties

            public string BookBlue
            {
                get
                {
                    return GetPrefix("LIBRARY") + "BookBlue";
                }
            }

            public string Books
            {
                get
                {
                    return GetPrefix("LIBRARY") + "Books";
                }
            }

            /// <summary>
            /// The 10-letter suffix makes this key 10 characters longer than the prefix for
            /// "LIBRARY".
            /// </summary>
            public string BookSearch
            {
                get
                {
                    return GetPrefix("LIBRARY") + "BookSearch";
                }
            }

            #endregion
        }

        #endregion

        #region CALNETECImages

        /// <summary>
        /// Both the group argument and the first name here are "CALNETEC". That key is the prefix
        /// for "CALNETEC" followed by the same word again.
        /// </summary>
        public class CALNETECImages
        {
            #region Public properties

            /// <summary>
            /// The suffix has 8 letters, so this key is the prefix plus 8 characters; the remaining
            /// three properties of the class use the same group word with their own suffixes.
            /// </summary>
            public string CALNETEC
            {
                get
                {
                    return GetPrefix("CALNETEC") + "CALNETEC";
                }
            }

            public string WinCausNet
            {
                get
                {
                    return GetPrefix("CALNETEC") + "WinCausNet";
                }
            }

            public string WinCausNews
            {
                get
                {
                    return GetPrefix("CALNETEC") + "WinCausNews";
                }
            }

            /// <summary>
            /// The three suffixes starting with "WinCaus" are separate literals; "WinCausLinks" has
            /// 12 letters, so the key is 12 characters longer than the prefix.
            /// </summary>
            public string WinCausLinks
            {
                get
                {
                    return GetPrefix("CALNETEC") + "WinCausLinks";
                }
            }

            #endregion
        }

        #endregion

        #region ChatImages

        /// <summary>
        /// ChatImages holds seventeen getters, each calling GetPrefix with "CHAT". Private and
        /// Public sit side by side here, and Public again shares its suffix with the gendering and
        /// scope groups.
        /// </summary>
        public class ChatImages
        {
            #region Public properties

            public string Chat
            {
                get
                {
                    return GetPrefix("CHAT") + "Chat";
                }
            }

            public string ChatRoom
            {
                get
                {
                    return GetPrefix("CHAT") + "ChatRoom";
                }
            }

            /// <summary>
            /// "Close" and "Confirm" have no counterpart elsewhere in this file, so their suffixes
            /// are unique here even before the prefix is taken into account.
            /// </summary>
            public string Close
            {
                get
                {
                    return GetPrefix("CHAT") + "Close";
                }
            }

            public string Confirm
            {
                get
                {
                    return GetPrefix("CHAT") + "Confirm";
                }
            }

            public string Info
            {
                get
                {
                    return GetPrefix("CHAT") + "Info";
                }
            }

            public string LiveChat
            {
                get
                {
                    return GetPrefix("CHAT") + "LiveChat";
                }
            }

            public string OfflineChat
            {
                get
                {
                    return GetPrefix("CHAT") + "OfflineChat";
                }
            }

            public string Private
            {
                get
                {
                    return GetPrefix("CHAT") + "Private";
                }
            }

            public string Public
            {
                get
                {
                    return GetPrefix("CHAT") + "Public";
                }
            }

            public string Send
            {
                get
                {
                    return GetPrefix("CHAT") + "Send";
                }
            }

            /// <summary>
            /// The seven State properties are independent keys; no getter maps a status value to a
            /// key, so the caller has to pick the matching property itself.
            /// </summary>
            public string StateBusy
            {
                get
                {
                    return GetPrefix("CHAT") + "StateBusy";
                }
            }

            public string StateOffline
            {
                get
                {
                    return GetPrefix("CHAT") + "StateOffline";
                }
            }

            public string StateOnline
            {
                get
                {
                    return GetPrefix("CHAT") + "StateOnline";
                }
            }

            public string StateAbsent
            {
                get
                {
                    return GetPrefix("CHAT") + "StateAbsent";
                }
            }

            public string StateSoon
            {
                get
                {
                    return GetPrefix("CHAT") + "StateSoon";
                }
            }

            /// <summary>
            /// Worked length: "StateNoDisturb" is 5 plus 2 plus 7 letters, so 14 characters follow
            /// the prefix.
            /// </summary>
            public string StateNoDisturb
            {
                get
                {
                    return GetPrefix("CHAT") + "StateNoDisturb";
                }
            }

            public string StateExceeded
            {
                get
                {
                    // "StateExceeded" has 13 letters, one fewer than the StateNoDisturb suffix.
                    return GetPrefix("CHAT") + "StateExceeded";
                }
            }

            #endregion
        }

        #endregion

        #region MacroImages

        /// <summary>
        /// MacroImages has eight getters using "MACROS". Macro and Macros differ by a final "s" in
        /// both property name and suffix, so a slip between them yields the other valid key rather
        /// than an obviously wrong one.
        /// </summary>
        public class MacroImages
        {
            #region Public properties

            public string Finish
            {
                get
                {
                    return GetPrefix("MACROS") + "Finish";
                }
            }

            public string Macro
            {
                get
                {
                    return GetPrefix("MACROS") + "Macro";
                }
            }

            public string Macros
            {
                get
                {
                    return GetPrefix("MACROS") + "Macros";
                }
            }

            public string Pause
            {
                get
                {
                    return GetPrefix("MACROS") + "Pause";
                }
            }

            public string Record
            {
                get
                {
                    return GetPrefix("MACROS") + "Record";
                }
            }

            public string Start
            {
                get
                {
                    return GetPrefix("MACROS") + "Start";
                }
            }

            public string Stop
            {
                get
                {
                    return GetPrefix("MACROS") + "Stop";
                }
            }

            public string VisualBasic
            {
                get
                {
                    // The 11-letter suffix makes this key 11 characters longer than the prefix.
                    return GetPrefix("MACROS") + "VisualBasic";
                }
            }

            #endregion
        }

        #endregion

        #region TimeKeepingImages

        /// <summary>
        /// TimeKeepingImages has fifteen getters passing "TIMEKEEPING". Clock, ClockStart,
        /// ClockStop and NoClock are four separate literals, so no key is made by adding to
        /// another.
        /// </summary>
        public class TimeKeepingImages
        {
            #region Public properties

            public string Admin
            {
                get
                {
                    return GetPrefix("TIMEKEEPING") + "Admin";
                }
            }

            public string AddRemote
            {
                get
                {
                    return GetPrefix("TIMEKEEPING") + "AddRemote";
                }
            }

            public string Bag
            {
                get
                {
                    return GetPrefix("TIMEKEEPING") + "Bag";
                }
            }

            public string Clock
            {
                get
                {
                    return GetPrefix("TIMEKEEPING") + "Clock";
                }
            }

            public string ClockStart
            {
                get
                {
                    return GetPrefix("TIMEKEEPING") + "ClockStart";
                }
            }

            public string ClockStop
            {
                get
                {
                    return GetPrefix("TIMEKEEPING") + "ClockStop";
                }
            }

            public string Coffee
            {
                get
                {
                    return GetPrefix("TIMEKEEPING") + "Coffee";
                }
            }

            public string Cup
            {
                get
                {
                    return GetPrefix("TIMEKEEPING") + "Cup";
                }
            }

            /// <summary>
            /// "Cup" and "CupGreen" are distinct keys; a green variant is chosen by reading the
            /// other property, not by a parameter.
            /// </summary>
            public string CupGreen
            {
                get
                {
                    return GetPrefix("TIMEKEEPING") + "CupGreen";
                }
            }

            public string Cutlery
            {
                get
                {
                    return GetPrefix("TIMEKEEPING") + "Cutlery";
                }
            }

            public string Doctor
            {
                get
                {
                    return GetPrefix("TIMEKEEPING") + "Doctor";
                }
            }

            public string Palmtree
            {
                get
                {
                    return GetPrefix("TIMEKEEPING") + "Palmtree";
                }
            }

            public string NoClock
            {
                get
                {
                    return GetPrefix("TIMEKEEPING") + "NoClock";
                }
            }

            public string Refresh
            {
                get
                {
                    return GetPrefix("TIMEKEEPING") + "Refresh";
                }
            }

            public string RefreshOff
            {
                get
                {
                    // "RefreshOff" has 10 letters; the plain Refresh suffix also exists under
                    // "HINTS", where it has a different group word.
                    return GetPrefix("TIMEKEEPING") + "RefreshOff";
                }
            }

            #endregion
        }

        #endregion

        #region DownloadImages

        /// <summary>
        /// DownloadImages has twelve getters, each passing "DOWNLOAD" to GetPrefix.
        /// </summary>
        public class DownloadImages
        {
            #region Public properties

            public string Arrow
            {
                get
                {
                    return GetPrefix("DOWNLOAD") + "Arrow";
                }
            }

            public string ArrowBig
            {
                get
                {
                    // "ArrowBig" adds 8 characters after the prefix and is a complete literal of
                    // its own, not the Arrow key plus a size.
                    return GetPrefix("DOWNLOAD") + "ArrowBig";
                }
            }

            public string Document
            {
                get
                {
                    return GetPrefix("DOWNLOAD") + "Document";
                }
            }

            public string Error
            {
                get
                {
                    return GetPrefix("DOWNLOAD") + "Error";
                }
            }

            public string List
            {
                get
                {
                    return GetPrefix("DOWNLOAD") + "List";
                }
            }

            public string New
            {
                get
                {
                    return GetPrefix("DOWNLOAD") + "New";
                }
            }

            public string Ok
            {
                get
                {
                    // The suffix here is written "Ok", while the data-object group uses "OK", so
                    // the two suffix strings differ in case.
                    return GetPrefix("DOWNLOAD") + "Ok";
                }
            }

            public string Properties
            {
                get
                {
                    return GetPrefix("DOWNLOAD") + "Properties";
                }
            }

            public string Recent
            {
                get
                {
                    return GetPrefix("DOWNLOAD") + "Recent";
                }
            }

            public string Save
            {
                get
                {
                    return GetPrefix("DOWNLOAD") + "Save";
                }
            }

            public string ToDo
            {
                get
                {
                    return GetPrefix("DOWNLOAD") + "ToDo";
                }
            }

            public string Web
            {
                get
                {
                    return GetPrefix("DOWNLOAD") + "Web";
                }
            }

            #endregion
        }

        #endregion

        #region BubbleImages

        /// <summary>
        /// BubbleImages has seven getters with the group word "BUBBLES". Previous and Next are
        /// separate keys; no getter steps from one to the other.
        /// </summary>
        public class BubbleImages
        {
            #region Public properties

            public string Bubble
            {
                get
                {
                    return GetPrefix("BUBBLES") + "Bubble";
                }
            }

            public string Delete
            {
                get
                {
                    return GetPrefix("BUBBLES") + "Delete";
                }
            }

            public string Edit
            {
                get
                {
                    return GetPrefix("BUBBLES") + "Edit";
                }
            }

            public string Invalid
            {
                get
                {
                    return GetPrefix("BUBBLES") + "Invalid";
                }
            }

            public string Previous
            {
                get
                {
                    return GetPrefix("BUBBLES") + "Previous";
                }
            }

            public string Next
            {
                get
                {
                    return GetPrefix("BUBBLES") + "Next";
                }
            }

            public string ContactOrange
            {
                get
                {
                    // "ContactOrange" is 7 plus 6 letters, so 13 characters follow the prefix.
                    return GetPrefix("BUBBLES") + "ContactOrange";
                }
            }

            #endregion
        }

        #endregion

        #region VersionImages

        /// <summary>
        /// VersionImages has twelve getters using "VERSIONS": three base suffixes (CheckIn,
        /// CheckOut, CheckOutUndo), each in a plain form and in Gray, Green and Red forms, 3 times
        /// 4 keys.
        /// </summary>
        public class VersionImages
        {
            #region Public properties

            public string CheckIn
            {
                get
                {
                    // "CheckIn" here is spelled differently from "CheckedIn" under "HINTS", so the
                    // two suffixes differ in more than the prefix.
                    return GetPrefix("VERSIONS") + "CheckIn";
                }
            }

            public string CheckInGray
            {
                get
                {
                    return GetPrefix("VERSIONS") + "CheckInGray";
                }
            }

            public string CheckInGreen
            {
                get
                {
                    return GetPrefix("VERSIONS") + "CheckInGreen";
                }
            }

            public string CheckInRed
            {
                get
                {
                    return GetPrefix("VERSIONS") + "CheckInRed";
                }
            }

            public string CheckOut
            {
                get
                {
                    return GetPrefix("VERSIONS") + "CheckOut";
                }
            }

            public string CheckOutGray
            {
                get
                {
                    return GetPrefix("VERSIONS") + "CheckOutGray";
                }
            }

            public string CheckOutGreen
            {
                get
                {
                    return GetPrefix("VERSIONS") + "CheckOutGreen";
                }
            }

            public string CheckOutRed
            {
                get
                {
                    return GetPrefix("VERSIONS") + "CheckOutRed";
                }
            }

            public string CheckOutUndo
            {
                get
                {
                    return GetPrefix("VERSIONS") + "CheckOutUndo";
                }
            }

            public string CheckOutUndoGray
            {
                get
                {
                    return GetPrefix("VERSIONS") + "CheckOutUndoGray";
                }
            }

            public string CheckOutUndoGreen
            {
                get
                {
                    // Worked length: "CheckOutUndoGreen" is 5, 3, 4 and 5 letters, 17 characters
                    // in total after the prefix.
                    return GetPrefix("VERSIONS") + "CheckOutUndoGreen";
                }
            }

            public string CheckOutUndoRed
            {
                get
                {
                    return GetPrefix("VERSIONS") + "CheckOutUndoRed";
                }
            }

            #endregion
        }

        #endregion

        #region DataObjectImages

        /// <summary>
        /// DataObjectImages has nine getters, each calling GetPrefix with "DATAOBJECT".
        /// </summary>
        public class DataObjectImages
        {
            #region Public properties

            public string Closed
            {
                get
                {
                    return GetPrefix("DATAOBJECT") + "Closed";
                }
            }

            public string Closing
            {
                get
                {
                    return GetPrefix("DATAOBJECT") + "Closing";
                }
            }

            public string DataObject
            {
                get
                {
                    // The suffix repeats the group word in mixed case; the upper-case form only
                    // reaches GetPrefix, while this one is appended as written.
                    return GetPrefix("DATAOBJECT") + "DataObject";
                }
            }

            public string Folder
            {
                get
                {
                    return GetPrefix("DATAOBJECT") + "Folder";
                }
            }

            public string OK
            {
                get
                {
                    // The suffix is "OK" in capitals, while the download group spells its suffix
                    // "Ok".
                    return GetPrefix("DATAOBJECT") + "OK";
                }
            }

            public string Open
            {
                get
                {
                    return GetPrefix("DATAOBJECT") + "Open";
                }
            }

            public string Opening
            {
                get
                {
                    return GetPrefix("DATAOBJECT") + "Opening";
                }
            }

            public string Registered
            {
                get
                {
                    // "Registered" has 10 letters, so this key is 10 characters longer than the
                    // prefix.
                    return GetPrefix("DATAOBJECT") + "Registered";
                }
            }

            public string Unknown
            {
                get
                {
                    return GetPrefix("DATAOBJECT") + "Unknown";
                }
            }

            #endregion
        }

        #endregion

        #region EMailTrackImages

        /// <summary>
        /// EMailTrackImages has eight getters, Track1 to Track8, each with the digit written into
        /// its literal. No getter takes a number, so a caller wanting a given track must choose the
        /// matching property, and a ninth track would need a new property.
        /// </summary>
        public class EMailTrackImages
        {
            #region Public properties

            public string Track1
            {
                get
                {
                    return GetPrefix("EMAILTRACK") + "Track1";
                }
            }

            public string Track2
            {
                get
                {
                    return GetPrefix("EMAILTRACK") + "Track2";
                }
            }

            public string Track3
            {
                get
                {
                    return GetPrefix("EMAILTRACK") + "Track3";
                }
            }

            public string Track4
            {
                get
                {
                    return GetPrefix("EMAILTRACK") + "Track4";
                }
            }

            public string Track5
            {
                get
                {
                    return GetPrefix("EMAILTRACK") + "Track5";
                }
            }

            public string Track6
            {
                get
                {
                    return GetPrefix("EMAILTRACK") + "Track6";
                }
            }

            public string Track7
            {
                get
                {
                    return GetPrefix("EMAILTRACK") + "Track7";
                }
            }

            public string Track8
            {
                get
                {
                    // "Track8" is the last track key in this class; its suffix has 6 characters.
                    return GetPrefix("EMAILTRACK") + "Track8";
                }
            }

            #endregion
        }

        #endregion

        #region SpecialCharsImages

        /// <summary>
        /// SpecialCharsImages has thirteen getters, each passing "SPECIALCHARS" to GetPrefix. Each
        /// suffix is the spelled-out name, not the character it names.
        /// </summary>
        public class SpecialCharsImages
        {
            #region Public properties

            public string Bell
            {
                get
                {
                    return GetPrefix("SPECIALCHARS") + "Bell";
                }
            }

            public string Blank
            {
                get
                {
                    return GetPrefix("SPECIALCHARS") + "Blank";
                }
            }

            public string Comma
            {
                get
                {
                    // The suffix is the word "Comma", not a comma character, so the key holds only
                    // letters after the prefix.
                    return GetPrefix("SPECIALCHARS") + "Comma";
                }
            }

            public string Paragraph
            {
                get
                {
                    return GetPrefix("SPECIALCHARS") + "Paragraph";
                }
            }

            public string Hash
            {
                get
                {
                    return GetPrefix("SPECIALCHARS") + "Hash";
                }
            }

            public string Hyphen
            {
                get
                {
                    return GetPrefix("SPECIALCHARS") + "Hyphen";
                }
            }

            public string NewLine
            {
                get
                {
                    // "NewLine" is appended as seven letters; no line-break character enters the
                    // key.
                    return GetPrefix("SPECIALCHARS") + "NewLine";
                }
            }

            public string Semicolon
            {
                get
                {
                    // Worked length: "Semicolon" adds 9 characters after the prefix.
                    return GetPrefix("SPECIALCHARS") + "Semicolon";
                }
            }

            public string Symbol
            {
                get
                {
                    return GetPrefix("SPECIALCHARS") + "Symbol";
                }
            }

            public string Tab
            {
                get
                {
                    return GetPrefix("SPECIALCHARS") + "Tab";
                }
            }

            /// <summary>
            /// "Tab" and "TabStop" are separate literals; the second is not built from the first.
            /// </summary>
            public string TabStop
            {
                get
                {
                    return GetPrefix("SPECIALCHARS") + "TabStop";
                }
            }

            public string CR
            {
                get
                {
                    // The suffix is the two letters C and R, not a carriage-return character, so
                    // the key is exactly 2 characters longer than the prefix.
                    return GetPrefix("SPECIALCHARS") + "CR";
                }
            }

            public string LF
            {
                get
                {
                    // Likewise the two letters L and F, not a line-feed character; CR and LF are
                    // two separate keys and no getter joins them.
                    return GetPrefix("SPECIALCHARS") + "LF";
                }
            }

            #endregion
        }

        #endregion

        #region NumberImages

        /// <summary>
        /// NumberImages has 28 getters using "NUMBERS": Number1 to Number5, three coloured Number
        /// variants, and five keys each for Bisque, Green, Red and Blue. Every digit is part of a
        /// literal, so no key is computed from a number.
        /// </summary>
        public class NumberImages
        {
            #region Public properties

            public string Number1
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Number1";
                }
            }

            public string Number2
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Number2";
                }
            }

            public string Number3
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Number3";
                }
            }

            public string Number4
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Number4";
                }
            }

            public string Number5
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Number5";
                }
            }

            public string Number2Green
            {
                get
                {
                    // "Number2Green" and "Green2" are different literals, so they give different
                    // keys even though both name the same digit and colour.
                    return GetPrefix("NUMBERS") + "Number2Green";
                }
            }

            public string Number3Blue
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Number3Blue";
                }
            }

            public string Number4Bisque
            {
                get
                {
                    // Worked length: "Number4Bisque" is 6, 1 and 6 characters, 13 in total after
                    // the prefix.
                    return GetPrefix("NUMBERS") + "Number4Bisque";
                }
            }

            public string Bisque1
            {
                get
                {
                    // The colour comes first and the digit last in these suffixes, the reverse of
                    // the three Number variants above.
                    return GetPrefix("NUMBERS") + "Bisque1";
                }
            }

            public string Bisque2
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Bisque2";
                }
            }

            public string Bisque3
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Bisque3";
                }
            }

            public string Bisque4
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Bisque4";
                }
            }

            public string Bisque5
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Bisque5";
                }
            }

            public string Green1
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Green1";
                }
            }

            public string Green2
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Green2";
                }
            }

            public string Green3
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Green3";
                }
            }

            public string Green4
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Green4";
                }
            }

            public string Green5
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Green5";
                }
            }

            public string Red1
            {
                get
                {
                    // The Red keys, like the other colour runs, stop at 5; a sixth needs a new
                    // property.
                    return GetPrefix("NUMBERS") + "Red1";
                }
            }

            public string Red2
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Red2";
                }
            }

            public string Red3
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Red3";
                }
            }

            public string Red4
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Red4";
                }
            }

            public string Red5
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Red5";
                }
            }

            public string Blue1
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Blue1";
                }
            }

            public string Blue2
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Blue2";
                }
            }

            public string Blue3
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Blue3";
                }
            }

            public string Blue4
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Blue4";
                }
            }

            public string Blue5
            {
                get
                {
                    return GetPrefix("NUMBERS") + "Blue5";
                }
            }

            #endregion
        }

        #endregion

        #region CounterImages

        /// <summary>
        /// CounterImages has ten getters passing "COUNTER". Delete, New, Process, Properties and
        /// Standard also appear as suffixes in other groups.
        /// </summary>
        public class CounterImages
        {
            #region Public properties

            public string Counter
            {
                get
                {
                    return GetPrefix("COUNTER") + "Counter";
                }
            }

            public string Delete
            {
                get
                {
                    return GetPrefix("COUNTER") + "Delete";
                }
            }

            public string Minus
            {
                get
                {
                    return GetPrefix("COUNTER") + "Minus";
                }
            }

            public string New
            {
                get
                {
                    return GetPrefix("COUNTER") + "New";
                }
            }

            public string Plus
            {
                get
                {
                    return GetPrefix("COUNTER") + "Plus";
                }
            }

            public string Process
            {
                get
                {
                    return GetPrefix("COUNTER") + "Process";
                }
            }

            public string Properties
            {
                get
                {
                    return GetPrefix("COUNTER") + "Properties";
                }
            }

            public string Protect
            {
                get
                {
                    return GetPrefix("COUNTER") + "Protect";
                }
            }

            public string Renumber
            {
                get
                {
                    // "Renumber" adds 8 characters after the prefix.
                    return GetPrefix("COUNTER") + "Renumber";
                }
            }

            public string Standard
            {
                get
                {
                    return GetPrefix("COUNTER") + "Standard";
                }
            }

            #endregion
        }

        #endregion

        #region JobsImages

        /// <summary>
        /// JobsImages has nine getters using "JOBS". Job, JobOK and JobNOK, and the Series forms,
        /// are separate literals rather than one base plus a status.
        /// </summary>
        public class JobsImages
        {
            #region Public properties

            public string Job
            {
                get
                {
                    return GetPrefix("JOBS") + "Job";
                }
            }

            public string JobNOK
            {
                get
                {
                    // "JobNOK" and "JobOK" differ by one letter, so a slip between them yields the
                    // other valid key.
                    return GetPrefix("JOBS") + "JobNOK";
                }
            }

            public string JobOK
            {
                get
                {
                    return GetPrefix("JOBS") + "JobOK";
                }
            }

            public string Series
            {
                get
                {
                    return GetPrefix("JOBS") + "Series";
                }
            }

            public string SeriesCommit
            {
                get
                {
                    return GetPrefix("JOBS") + "SeriesCommit";
                }
            }

            public string SeriesComplete
            {
                get
                {
                    // Worked length: "SeriesComplete" is 6 plus 8 letters, so 14 characters follow
                    // the prefix.
                    return GetPrefix("JOBS") + "SeriesComplete";
                }
            }

            public string SeriesNOK
            {
                get
                {
                    return GetPrefix("JOBS") + "SeriesNOK";
                }
            }

            public string SeriesOK
            {
                get
                {
                    return GetPrefix("JOBS") + "SeriesOK";
                }
            }

            public string Single
            {
                get
                {
                    return GetPrefix("JOBS") + "Single";
                }
            }

            #endregion
        }

        #endregion

        #region GlassesImages

        public partial class GlassesImages
        {
            #region Public properties

            /// <summary>
            /// GlassesImages has six getters, each passing "GLASSES" to GetPrefix. Its Checked
            /// suffix also occurs under "HINTS", so those two keys differ only in the prefix.
            /// </summary>
            public string Checked
            {
                get
                {
                    return GetPrefix("GLASSES") + "Checked";
                }
            }

            public string Comment
            {
                get
                {
                    return GetPrefix("GLASSES") + "Comment";
                }
            }

            public string DataBase
            {
                get
                {
                    return GetPrefix("GLASSES") + "DataBase";
                }
            }

            public string DataBaseGray
            {
                get
                {
                    // "DataBaseGray" is 4, 4 and 4 letters, so 12 characters follow the prefix; it
                    // is not the DataBase key with a suffix added.
                    return GetPrefix("GLASSES") + "DataBaseGray";
                }
            }

            public string Form
            {
                get
                {
                    return GetPrefix("GLASSES") + "Form";
                }
            }

            public string Glasses
            {
                get
                {
                    // The suffix is the group word in mixed case; only the upper-case form is
                    // passed to GetPrefix, and this one is appended as written.
                    return GetPrefix("GLASSES") + "Glasses";
                }
            }

            #endregion
        }

        #endregion
    }
}
