/*
 * Builds the string keys that name images, each in the form TOPIC.Name, so callers can ask for an
 * image through a typed property instead of a hand-written string. A static field per topic holds
 * one instance of a group class. Each property of that class calls GetPrefix with its topic, which
 * is written as a literal in the getter, and appends its own name, producing a fresh string on
 * every read. GetFileExtensionKeyPath forms extension keys in a similar way but takes the name
 * part from its argument. Nothing is cached or looked up here; the members only return text.
 */
namespace CALNETEC.Windows.Forms.Images
{
    public static partial class PELMETRAImageNames
    {
        /// <summary>
        /// Returns the key for an extension-specific image by appending the argument unchanged
        /// after a fixed FILEEXTENSION topic and an EXTENSION_ marker. For example, "pdf" gives
        /// "FILEEXTENSION.EXTENSION_pdf". Case is kept, so "PDF" gives a different key. A leading
        /// dot is not stripped, so ".pdf" yields "FILEEXTENSION.EXTENSION_.pdf". A null argument
        /// concatenates as empty, which gives "FILEEXTENSION.EXTENSION_".
        /// </summary>
        public static string GetFileExtensionKeyPath(string yExtension)
        {
            // The topic and dot are written out here rather than built with GetPrefix, so a change
            // to the separator in GetPrefix would not reach extension keys.
            return "FILEEXTENSION.EXTENSION_" + yExtension;
        }

        /// <summary>
        /// Joins a topic with the dot separator that every group property puts before its image
        /// name. For example, "FILE" becomes "FILE.", and the property then appends "Save" to form
        /// "FILE.Save". Being private, it is reachable only from this class and its nested group
        /// classes, which lets each property call it without a qualifier.
        /// </summary>
        private static string GetPrefix(string yTopic)
        {
            // No trimming or case change is applied, so the topic must already be spelled as the
            // keys expect. A null topic concatenates as empty and yields just ".".
            return (yTopic + ".");
        }

        /// <summary>
        /// One shared instance per topic gives callers dotted access such as
        /// PELMETRAImageNames.EDIT.Copy. The group classes hold no state, so sharing one instance
        /// across all forms and controls has no side effects.
        /// </summary>
        public static PELMETRAImageNames.ActionImages ACTIONS = new PELMETRAImageNames.ActionImages();
        /// <summary>
        /// Static field initializers run in declaration order when the type is initialized, before
        /// any key is read. Reading any single key therefore creates every group instance once,
        /// which costs only those allocations.
        /// </summary>
        public static PELMETRAImageNames.ArchivImages ARCHIV = new PELMETRAImageNames.ArchivImages();
        /// <summary>
        /// The field name and the literal topic inside ArrowImages are both ARROWS, so ARROWS.Up
        /// returns "ARROWS.Up".
        /// </summary>
        public static PELMETRAImageNames.ArrowImages ARROWS = new PELMETRAImageNames.ArrowImages();
        public static PELMETRAImageNames.BubbleImages BUBBLES = new PELMETRAImageNames.BubbleImages();
        public static PELMETRAImageNames.BulletsImages BULLETS = new PELMETRAImageNames.BulletsImages();
        public static PELMETRAImageNames.CalendarImages CALENDAR = new PELMETRAImageNames.CalendarImages();
        public static PELMETRAImageNames.CardsImages CARDS = new PELMETRAImageNames.CardsImages();
        public static PELMETRAImageNames.ChatImages CHAT = new PELMETRAImageNames.ChatImages();
        public static PELMETRAImageNames.CheckBoxImages CHECKBOX = new PELMETRAImageNames.CheckBoxImages();
        public static PELMETRAImageNames.CommonImages COMMON = new PELMETRAImageNames.CommonImages();
        public static PELMETRAImageNames.ContactImages CONTACT = new PELMETRAImageNames.ContactImages();
        public static PELMETRAImageNames.CounterImages COUNTER = new PELMETRAImageNames.CounterImages();
        public static PELMETRAImageNames.ControlImages CONTROLS = new PELMETRAImageNames.ControlImages();
        public static PELMETRAImageNames.CursorImages CURSOR = new PELMETRAImageNames.CursorImages();
        public static PELMETRAImageNames.DataBaseImages DATABASE = new PELMETRAImageNames.DataBaseImages();
        public static PELMETRAImageNames.DataObjectImages DATAOBJECT = new PELMETRAImageNames.DataObjectImages();
        public static PELMETRAImageNames.DialogImages DIALOG = new PELMETRAImageNames.DialogImages();
        public static PELMETRAImageNames.DiagnosticsImages DIAGNOSTICS = new PELMETRAImageNames.DiagnosticsImages();
        public static PELMETRAImageNames.DockingImages DOCKING = new PELMETRAImageNames.DockingImages();
        public static PELMETRAImageNames.DocumentImages DOCUMENT = new PELMETRAImageNames.DocumentImages();
        public static PELMETRAImageNames.DrawingImages DRAWING = new PELMETRAImageNames.DrawingImages();
        public static PELMETRAImageNames.DownloadImages DOWNLOAD = new PELMETRAImageNames.DownloadImages();
        /// <summary>
        /// The field is named EDIT, but its class builds keys under the EDITING topic, so EDIT.Copy
        /// returns "EDITING.Copy", not "EDIT.Copy".
        /// </summary>
        public static PELMETRAImageNames.EditImages EDIT = new PELMETRAImageNames.EditImages();
        /// <summary>
        /// Inside this class the simple name CALNETEC resolves to this field before the namespace
        /// of the same name. Any reference to that namespace from code within this class therefore
        /// needs the global:: qualifier.
        /// </summary>
        public static PELMETRAImageNames.CALNETECImages CALNETEC = new PELMETRAImageNames.CALNETECImages();
        public static PELMETRAImageNames.EMailTrackImages EMAILTRACK = new PELMETRAImageNames.EMailTrackImages();
        public static PELMETRAImageNames.EmojiImages EMOJIS = new PELMETRAImageNames.EmojiImages();
        public static PELMETRAImageNames.FileImages FILE = new PELMETRAImageNames.FileImages();
        public static PELMETRAImageNames.FilterImages FILTER = new PELMETRAImageNames.FilterImages();
        public static PELMETRAImageNames.FlagImages FLAGS = new PELMETRAImageNames.FlagImages();
        public static PELMETRAImageNames.FolderImages FOLDER = new PELMETRAImageNames.FolderImages();
        public static PELMETRAImageNames.FormatImages FORMAT = new PELMETRAImageNames.FormatImages();
        public static PELMETRAImageNames.GenderingImages GENDERING = new PELMETRAImageNames.GenderingImages();
        public static PELMETRAImageNames.GlassesImages GLASSES = new PELMETRAImageNames.GlassesImages();
        public static PELMETRAImageNames.HintImages HINTS = new PELMETRAImageNames.HintImages();
        public static PELMETRAImageNames.IMessageImages IMESSAGE = new PELMETRAImageNames.IMessageImages();
        public static PELMETRAImageNames.JobsImages JOBS = new PELMETRAImageNames.JobsImages();
        public static PELMETRAImageNames.LibraryImages LIBRARY = new PELMETRAImageNames.LibraryImages();
        public static PELMETRAImageNames.ListViewImages LISTVIEW = new PELMETRAImageNames.ListViewImages();
        public static PELMETRAImageNames.LockingImages LOCKING = new PELMETRAImageNames.LockingImages();
        public static PELMETRAImageNames.MacroImages MACROS = new PELMETRAImageNames.MacroImages();
        public static PELMETRAImageNames.MenuImages MENUS = new PELMETRAImageNames.MenuImages();
        public static PELMETRAImageNames.MessageImages MESSAGE = new PELMETRAImageNames.MessageImages();
        public static PELMETRAImageNames.MicrosoftImages MICROSOFT = new PELMETRAImageNames.MicrosoftImages();
        public static PELMETRAImageNames.MiscellaneousImages MISCELLANEOUS = new PELMETRAImageNames.MiscellaneousImages();

        /// <summary>
        /// Keys under the "MISCELLANEOUS" topic.
        /// </summary>
        public class MiscellaneousImages
        {
            /// <summary>
            /// The topic is a literal in the getter, not taken from the field name. Renaming the
            /// MISCELLANEOUS field would leave this key as "MISCELLANEOUS.UDVMessage".
            /// </summary>
            public string UDVMessage { get { return GetPrefix("MISCELLANEOUS") + "UDVMessage"; } }
        }

        /// <summary>
        /// These fields continue after the nested class declaration. A nested type placed among
        /// fields does not affect initialization, which follows only the order of the field
        /// declarations.
        /// </summary>
        public static PELMETRAImageNames.MoneyImages MONEY = new PELMETRAImageNames.MoneyImages();
        public static PELMETRAImageNames.NotesImages NOTES = new PELMETRAImageNames.NotesImages();
        public static PELMETRAImageNames.NumberImages NUMBERS = new PELMETRAImageNames.NumberImages();
        public static PELMETRAImageNames.NotificationImages NOTIFICATIONS = new PELMETRAImageNames.NotificationImages();
        public static PELMETRAImageNames.OfficeImages OFFICE = new PELMETRAImageNames.OfficeImages();
        public static PELMETRAImageNames.PhoneImages PHONE = new PELMETRAImageNames.PhoneImages();
        public static PELMETRAImageNames.PrintImages PRINT = new PELMETRAImageNames.PrintImages();
        public static PELMETRAImageNames.ReportImages REPORTS = new PELMETRAImageNames.ReportImages();
        public static PELMETRAImageNames.ReferenceImages REFERENCE = new PELMETRAImageNames.ReferenceImages();
        public static PELMETRAImageNames.ResultsImages RESULTS = new PELMETRAImageNames.ResultsImages();
        public static PELMETRAImageNames.RibbonImages RIBBONS = new PELMETRAImageNames.RibbonImages();
        public static PELMETRAImageNames.ScopeImages SCOPES = new PELMETRAImageNames.ScopeImages();
        public static PELMETRAImageNames.SpecialCharsImages SPECIALCHARS = new PELMETRAImageNames.SpecialCharsImages();
        public static PELMETRAImageNames.StatesImages STATES = new PELMETRAImageNames.StatesImages();
        public static PELMETRAImageNames.StepImages STEPS = new PELMETRAImageNames.StepImages();
        public static PELMETRAImageNames.TabbedMDIImages TABBEDMDI = new PELMETRAImageNames.TabbedMDIImages();
        public static PELMETRAImageNames.TableImages TABLE = new PELMETRAImageNames.TableImages();
        public static PELMETRAImageNames.TemplateImages TEMPLATES = new PELMETRAImageNames.TemplateImages();
        public static PELMETRAImageNames.TextImages TEXT = new PELMETRAImageNames.TextImages();
        public static PELMETRAImageNames.TicketImages TICKETS = new PELMETRAImageNames.TicketImages();
        public static PELMETRAImageNames.TimeKeepingImages TIMEKEEPING = new PELMETRAImageNames.TimeKeepingImages();
        public static PELMETRAImageNames.TimerImages TIMER = new PELMETRAImageNames.TimerImages();
        public static PELMETRAImageNames.ToolsImages TOOLS = new PELMETRAImageNames.ToolsImages();
        public static PELMETRAImageNames.UsersImages USERS = new PELMETRAImageNames.UsersImages();
        public static PELMETRAImageNames.UIImages UI = new PELMETRAImageNames.UIImages();
        /// <summary>
        /// The VIEW field holds the ViewImages instance, whose literal topic is also VIEW, so
        /// VIEW.Zoom returns "VIEW.Zoom".
        /// </summary>
        public static PELMETRAImageNames.ViewImages VIEW = new PELMETRAImageNames.ViewImages();
        public static PELMETRAImageNames.VersionImages VERSIONS = new PELMETRAImageNames.VersionImages();
        public static PELMETRAImageNames.WindowsImages WINDOWS = new PELMETRAImageNames.WindowsImages();

        /// <summary>
        /// Every property recomputes its key on each access. Two reads return equal strings but not
        /// necessarily the same instance, so compare keys with string equality rather than by
        /// reference.
        /// </summary>
        public class EditImages
        {
            public string Again { get { return GetPrefix("EDITING") + "Again"; } }
            public string Copy { get { return GetPrefix("EDITING") + "Copy"; } }
            public string CopyData { get { return GetPrefix("EDITING") + "CopyData"; } }
            public string CopyImage { get { return GetPrefix("EDITING") + "CopyImage"; } }
            public string CopyLink { get { return GetPrefix("EDITING") + "CopyLink"; } }
            /// <summary>
            /// Size and colour variants such as SmallCopy, DeleteRed and SmallDeleteRed are
            /// separate keys. Nothing here maps one to another, so a caller that wants a smaller or
            /// coloured image must choose the variant property itself.
            /// </summary>
            public string SmallCopy { get { return GetPrefix("EDITING") + "SmallCopy"; } }
            public string Cut { get { return GetPrefix("EDITING") + "Cut"; } }
            public string Paste { get { return GetPrefix("EDITING") + "Paste"; } }
            public string PasteFormatted { get { return GetPrefix("EDITING") + "PasteFormatted"; } }
            public string PasteImage { get { return GetPrefix("EDITING") + "PasteImage"; } }
            public string PasteText { get { return GetPrefix("EDITING") + "PasteText"; } }
            /// <summary>
            /// Delete here gives "EDITING.Delete", while ViewImages.Delete gives "VIEW.Delete". The
            /// topic prefix is what keeps equal names in different groups from colliding.
            /// </summary>
            public string Delete { get { return GetPrefix("EDITING") + "Delete"; } }
            public string DeleteRed { get { return GetPrefix("EDITING") + "DeleteRed"; } }
            public string Duplicate { get { return GetPrefix("EDITING") + "Duplicate"; } }
            public string Move { get { return GetPrefix("EDITING") + "Move"; } }
            public string Undo { get { return GetPrefix("EDITING") + "Undo"; } }
            public string Redo { get { return GetPrefix("EDITING") + "Redo"; } }
            public string Replace { get { return GetPrefix("EDITING") + "Replace"; } }
            public string Search { get { return GetPrefix("EDITING") + "Search"; } }
            public string SmallDelete { get { return GetPrefix("EDITING") + "SmallDelete"; } }
            public string SmallDeleteRed { get { return GetPrefix("EDITING") + "SmallDeleteRed"; } }
            public string Trim { get { return GetPrefix("EDITING") + "Trim"; } }
            public string Proper { get { return GetPrefix("EDITING") + "Proper"; } }
            /// <summary>
            /// ToUpper and ToLower are only property names here. They return the keys
            /// "EDITING.ToUpper" and "EDITING.ToLower" and change the case of nothing.
            /// </summary>
            public string ToUpper { get { return GetPrefix("EDITING") + "ToUpper"; } }
            public string ToLower { get { return GetPrefix("EDITING") + "ToLower"; } }
            public string NewPart { get { return GetPrefix("EDITING") + "NewPart"; } }
            public string WordPart { get { return GetPrefix("EDITING") + "WordPart"; } }
        }
        /// <summary>
        /// Builds keys under the FILE topic, which matches its field name, so FILE.Save returns
        /// "FILE.Save".
        /// </summary>
        public class FileImages
        {
            public string Choose { get { return GetPrefix("FILE") + "Choose"; } }
            public string Close { get { return GetPrefix("FILE") + "Close"; } }
            public string CloseAll { get { return GetPrefix("FILE") + "CloseAll"; } }
            public string CloseBig { get { return GetPrefix("FILE") + "CloseBig"; } }
            public string Connect { get { return GetPrefix("FILE") + "Connect"; } }
            public string CopyTo { get { return GetPrefix("FILE") + "CopyTo"; } }
            public string Download { get { return GetPrefix("FILE") + "Download"; } }
            public string ExportData { get { return GetPrefix("FILE") + "ExportData"; } }
            /// <summary>
            /// Each export format has its own key, for example ExportCSV gives "FILE.ExportCSV". No
            /// property takes a format as input, so a new format needs a new property with its own
            /// suffix.
            /// </summary>
            public string ExportCSV { get { return GetPrefix("FILE") + "ExportCSV"; } }
            public string ExportDocument { get { return GetPrefix("FILE") + "ExportDocument"; } }
            public string ExportPublish { get { return GetPrefix("FILE") + "ExportPublish"; } }
            public string ExportPDF { get { return GetPrefix("FILE") + "ExportPDF"; } }
            public string ExportXML { get { return GetPrefix("FILE") + "ExportXML"; } }
            public string ExportXPS { get { return GetPrefix("FILE") + "ExportXPS"; } }
            public string ImportData { get { return GetPrefix("FILE") + "ImportData"; } }
            public string ImportXML { get { return GetPrefix("FILE") + "ImportXML"; } }
            public string MoveTo { get { return GetPrefix("FILE") + "MoveTo"; } }
            public string Open { get { return GetPrefix("FILE") + "Open"; } }
            public string Publish { get { return GetPrefix("FILE") + "Publish"; } }
            public string Recycler { get { return GetPrefix("FILE") + "Recycler"; } }
            public string Rename { get { return GetPrefix("FILE") + "Rename"; } }
            public string Save { get { return GetPrefix("FILE") + "Save"; } }
            public string SaveAll { get { return GetPrefix("FILE") + "SaveAll"; } }
            public string SaveAndChoose { get { return GetPrefix("FILE") + "SaveAndChoose"; } }
            public string SaveAndExit { get { return GetPrefix("FILE") + "SaveAndExit"; } }
            public string SaveAndNew { get { return GetPrefix("FILE") + "SaveAndNew"; } }
            public string SaveAs { get { return GetPrefix("FILE") + "SaveAs"; } }
            public string SaveAttachment { get { return GetPrefix("FILE") + "SaveAttachment"; } }
            /// <summary>
            /// Saved, SaveBusy, SaveError and SaveOk are four distinct keys. No property here
            /// chooses one by state, so code that shows save progress must pick the matching
            /// property for each state.
            /// </summary>
            public string Saved { get { return GetPrefix("FILE") + "Saved"; } }
            public string SaveBusy { get { return GetPrefix("FILE") + "SaveBusy"; } }
            public string SaveError { get { return GetPrefix("FILE") + "SaveError"; } }
            public string SaveOk { get { return GetPrefix("FILE") + "SaveOk"; } }
            public string Versions { get { return GetPrefix("FILE") + "Versions"; } }
        }
        /// <summary>
        /// Builds keys under the VIEW topic. Names shared with other groups, such as CloseAll and
        /// Delete, still yield distinct keys, for example "VIEW.CloseAll" against "FILE.CloseAll".
        /// </summary>
        public class ViewImages
        {
            public string AddColumn { get { return GetPrefix("VIEW") + "AddColumn"; } }
            public string AlignLeftToRight { get { return GetPrefix("VIEW") + "AlignLeftToRight"; } }
            public string AlignTopDown { get { return GetPrefix("VIEW") + "AlignTopDown"; } }
            public string BottomUp { get { return GetPrefix("VIEW") + "BottomUp"; } }
            public string ChangeView { get { return GetPrefix("VIEW") + "ChangeView"; } }
            public string CloseAll { get { return GetPrefix("VIEW") + "CloseAll"; } }
            public string Delete { get { return GetPrefix("VIEW") + "Delete"; } }
            public string Details { get { return GetPrefix("VIEW") + "Details"; } }
            public string DetailsBottom { get { return GetPrefix("VIEW") + "DetailsBottom"; } }
            public string DetailsOff { get { return GetPrefix("VIEW") + "DetailsOff"; } }
            public string DetailsPreview { get { return GetPrefix("VIEW") + "DetailsPreview"; } }
            public string DetailsRight { get { return GetPrefix("VIEW") + "DetailsRight"; } }
            public string DetailsMinus { get { return GetPrefix("VIEW") + "DetailsMinus"; } }
            public string DetailsPlus { get { return GetPrefix("VIEW") + "DetailsPlus"; } }
            /// <summary>
            /// The name is used as it stands, and the key is exactly "VIEW.PELMETRAFoxIT".
            /// </summary>
            public string PELMETRAFoxIT { get { return GetPrefix("VIEW") + "PELMETRAFoxIT"; } }
            /// <summary>
            /// This property returns the key "VIEW.Empty", not an empty string, so it cannot stand
            /// in for String.Empty in a check for a missing key.
            /// </summary>
            public string Empty { get { return GetPrefix("VIEW") + "Empty"; } }
            public string Fade { get { return GetPrefix("VIEW") + "Fade"; } }
            public string FilterList { get { return GetPrefix("VIEW") + "FilterList"; } }
            public string FilterSelected { get { return GetPrefix("VIEW") + "FilterSelected"; } }
            public string Float { get { return GetPrefix("VIEW") + "Float"; } }
            public string Folders { get { return GetPrefix("VIEW") + "Folders"; } }
            public string Form { get { return GetPrefix("VIEW") + "Form"; } }
            public string FormClose { get { return GetPrefix("VIEW") + "FormClose"; } }
            public string FormOK { get { return GetPrefix("VIEW") + "FormOK"; } }
            public string GroupingOff { get { return GetPrefix("VIEW") + "GroupingOff"; } }
            public string GroupingOn { get { return GetPrefix("VIEW") + "GroupingOn"; } }
            public string Grid { get { return GetPrefix("VIEW") + "Grid"; } }
            public string Horizontal { get { return GetPrefix("VIEW") + "Horizontal"; } }
            public string LeftToRight { get { return GetPrefix("VIEW") + "LeftToRight"; } }
            public string NavigationBar { get { return GetPrefix("VIEW") + "NavigationBar"; } }
            public string NonEditRegion { get { return GetPrefix("VIEW") + "NonEditRegion"; } }
            public string Preview { get { return GetPrefix("VIEW") + "Preview"; } }
            /// <summary>
            /// Each Refresh variant is its own key with its own suffix, for example RefreshTimerOff
            /// gives "VIEW.RefreshTimerOff". On and Off forms are not derived from a base name, so
            /// switching a shown state means switching properties.
            /// </summary>
            public string Refresh { get { return GetPrefix("VIEW") + "Refresh"; } }
            public string RefreshAll { get { return GetPrefix("VIEW") + "RefreshAll"; } }
            public string RefreshBlue { get { return GetPrefix("VIEW") + "RefreshBlue"; } }
            public string RefreshSmall { get { return GetPrefix("VIEW") + "RefreshSmall"; } }
            public string RefreshTextBox { get { return GetPrefix("VIEW") + "RefreshTextBox"; } }
            public string RefreshTextBoxOff { get { return GetPrefix("VIEW") + "RefreshTextBoxOff"; } }
            public string RefreshTextBoxOn { get { return GetPrefix("VIEW") + "RefreshTextBoxOn"; } }
            public string RefreshTimer { get { return GetPrefix("VIEW") + "RefreshTimer"; } }
            public string RefreshTimerOff { get { return GetPrefix("VIEW") + "RefreshTimerOff"; } }
            public string RefreshUsers { get { return GetPrefix("VIEW") + "RefreshUsers"; } }
            public string RefreshUsersOff { get { return GetPrefix("VIEW") + "RefreshUsersOff"; } }
            public string ResetView { get { return GetPrefix("VIEW") + "ResetView"; } }
            public string RightToLeft { get { return GetPrefix("VIEW") + "RightToLeft"; } }
            public string SnapToGrid { get { return GetPrefix("VIEW") + "SnapToGrid"; } }
            public string Sorting { get { return GetPrefix("VIEW") + "Sorting"; } }
            public string Split { get { return GetPrefix("VIEW") + "Split"; } }
            public string StatusStrip { get { return GetPrefix("VIEW") + "StatusStrip"; } }
            public string Sync { get { return GetPrefix("VIEW") + "Sync"; } }
            public string SyncOff { get { return GetPrefix("VIEW") + "SyncOff"; } }
            public string Tabbed { get { return GetPrefix("VIEW") + "Tabbed"; } }
            public string TaskPane { get { return GetPrefix("VIEW") + "TaskPane"; } }
            public string Tiled { get { return GetPrefix("VIEW") + "Tiled"; } }
            public string ToDoList { get { return GetPrefix("VIEW") + "ToDoList"; } }
            public string TopDown { get { return GetPrefix("VIEW") + "TopDown"; } }
            public string UnSync { get { return GetPrefix("VIEW") + "UnSync"; } }
            public string Vertical { get { return GetPrefix("VIEW") + "Vertical"; } }
            public string Zoom { get { return GetPrefix("VIEW") + "Zoom"; } }
            public string ZoomOn { get { return GetPrefix("VIEW") + "ZoomOn"; } }
            public string ZoomOff { get { return GetPrefix("VIEW") + "ZoomOff"; } }
            public string ZoomPause { get { return GetPrefix("VIEW") + "ZoomPause"; } }
            public string ZoomIn { get { return GetPrefix("VIEW") + "ZoomIn"; } }
            public string ZoomOut { get { return GetPrefix("VIEW") + "ZoomOut"; } }
            /// <summary>
            /// ListView and TreeView here are string properties named like the Windows Forms
            /// controls. Inside this class the simple names refer to these properties, so a
            /// reference to the control types from here needs qualification.
            /// </summary>
            public string ListView { get { return GetPrefix("VIEW") + "ListView"; } }
            public string TreeView { get { return GetPrefix("VIEW") + "TreeView"; } }
            public string Visible { get { return GetPrefix("VIEW") + "Visible"; } }
            public string VisibleOn { get { return GetPrefix("VIEW") + "VisibleOn"; } }
            public string VisibleOff { get { return GetPrefix("VIEW") + "VisibleOff"; } }
            /// <summary>
            /// A trailing digit is plain text in the suffix, so the key is "VIEW.VisibleOff2".
            /// Nothing parses or ranges over such numbers.
            /// </summary>
            public string VisibleOff2 { get { return GetPrefix("VIEW") + "VisibleOff2"; } }
            public string Invisible { get { return GetPrefix("VIEW") + "Invisible"; } }
            public string VisibleMono { get { return GetPrefix("VIEW") + "VisibleMono"; } }
            public string InvisibleMono { get { return GetPrefix("VIEW") + "InvisibleMono"; } }
            /// <summary>
            /// HRuler and VRuler form "VIEW.HRuler" and "VIEW.VRuler". The letter prefix is part of
            /// the fixed name and is not built from any orientation value.
            /// </summary>
            public string HRuler { get { return GetPrefix("VIEW") + "HRuler"; } }
            public string VRuler { get { return GetPrefix("VIEW") + "VRuler"; } }
        }
        /// <summary>
        /// Builds keys under the ARROWS topic. Colour variants such as Green, Blue and Magenta, and
        /// numbered forms, are appended to the direction name as one suffix, for example
        /// "ARROWS.MoveUpGreen".
        /// </summary>
        public class ArrowImages
        {
            public string Back { get { return GetPrefix("ARROWS") + "Back"; } }
            public string BackGreen { get { return GetPrefix("ARROWS") + "BackGreen"; } }
            public string ButtonDropDown { get { return GetPrefix("ARROWS") + "ButtonDropDown"; } }
            public string Down { get { return GetPrefix("ARROWS") + "Down"; } }
            public string DownMagenta { get { return GetPrefix("ARROWS") + "DownMagenta"; } }
            public string DownPage { get { return GetPrefix("ARROWS") + "DownPage"; } }
            public string EndPage { get { return GetPrefix("ARROWS") + "EndPage"; } }
            public string FastBackward { get { return GetPrefix("ARROWS") + "FastBackward"; } }
            public string FastForward { get { return GetPrefix("ARROWS") + "FastForward"; } }
            public string Forward { get { return GetPrefix("ARROWS") + "Forward"; } }
            public string ForwardGreen { get { return GetPrefix("ARROWS") + "ForwardGreen"; } }
            public string Left { get { return GetPrefix("ARROWS") + "Left"; } }
            public string LeftGreen { get { return GetPrefix("ARROWS") + "LeftGreen"; } }
            public string LeftMagenta { get { return GetPrefix("ARROWS") + "LeftMagenta"; } }
            public string LeftRight { get { return GetPrefix("ARROWS") + "LeftRight"; } }
            public string LeftRightBlue { get { return GetPrefix("ARROWS") + "LeftRightBlue"; } }
            public string LeftRightGray { get { return GetPrefix("ARROWS") + "LeftRightGray"; } }
            public string MoveBottom { get { return GetPrefix("ARROWS") + "MoveBottom"; } }
            public string MoveDown { get { return GetPrefix("ARROWS") + "MoveDown"; } }
            /// <summary>
            /// MoveDown and MoveDown2 are separate keys that differ only by the digit. Choosing one
            /// does not fall back to the other.
            /// </summary>
            public string MoveDown2 { get { return GetPrefix("ARROWS") + "MoveDown2"; } }
            public string MoveDownBlue { get { return GetPrefix("ARROWS") + "MoveDownBlue"; } }
            public string MoveDownGreen { get { return GetPrefix("ARROWS") + "MoveDownGreen"; } }
            public string MoveNext { get { return GetPrefix("ARROWS") + "MoveNext"; } }
            public string MoveNext2 { get { return GetPrefix("ARROWS") + "MoveNext2"; } }
            public string MovePrevious { get { return GetPrefix("ARROWS") + "MovePrevious"; } }
            public string MovePrevious2 { get { return GetPrefix("ARROWS") + "MovePrevious2"; } }
            public string MoveTop { get { return GetPrefix("ARROWS") + "MoveTop"; } }
            public string MoveUp { get { return GetPrefix("ARROWS") + "MoveUp"; } }
            public string MoveUp2 { get { return GetPrefix("ARROWS") + "MoveUp2"; } }
            public string MoveUpBlue { get { return GetPrefix("ARROWS") + "MoveUpBlue"; } }
            public string MoveUpGreen { get { return GetPrefix("ARROWS") + "MoveUpGreen"; } }
            /// <summary>
            /// The Nav, Popup and Page families each have their own suffixes, for example NavUp
            /// gives "ARROWS.NavUp" and PopupUp gives "ARROWS.PopupUp". A direction is not shared
            /// across families, so each family needs its own property.
            /// </summary>
            public string NavDown { get { return GetPrefix("ARROWS") + "NavDown"; } }
            public string NavEnd { get { return GetPrefix("ARROWS") + "NavEnd"; } }
            public string NavLeft { get { return GetPrefix("ARROWS") + "NavLeft"; } }
            public string NavRight { get { return GetPrefix("ARROWS") + "NavRight"; } }
            public string NavTop { get { return GetPrefix("ARROWS") + "NavTop"; } }
            public string NavUp { get { return GetPrefix("ARROWS") + "NavUp"; } }
            public string NextPage { get { return GetPrefix("ARROWS") + "NextPage"; } }
            public string NextPageMagenta { get { return GetPrefix("ARROWS") + "NextPageMagenta"; } }
            public string NextStop { get { return GetPrefix("ARROWS") + "NextStop"; } }
            public string PopupClose { get { return GetPrefix("ARROWS") + "PopupClose"; } }
            public string PopupDown { get { return GetPrefix("ARROWS") + "PopupDown"; } }
            public string PopupLeft { get { return GetPrefix("ARROWS") + "PopupLeft"; } }
            public string PopupRight { get { return GetPrefix("ARROWS") + "PopupRight"; } }
            public string PopupUp { get { return GetPrefix("ARROWS") + "PopupUp"; } }
            public string PreviousPage { get { return GetPrefix("ARROWS") + "PreviousPage"; } }
            public string PreviousPageMagenta { get { return GetPrefix("ARROWS") + "PreviousPageMagenta"; } }
            public string PreviousStop { get { return GetPrefix("ARROWS") + "PreviousStop"; } }
            public string Right { get { return GetPrefix("ARROWS") + "Right"; } }
            public string RightGreen { get { return GetPrefix("ARROWS") + "RightGreen"; } }
            public string RightMagenta { get { return GetPrefix("ARROWS") + "RightMagenta"; } }
            /// <summary>
            /// The Sort keys end with the same word the property is named after, for example
            /// SortReverse gives "ARROWS.SortReverse". Sort order is not computed here; only the
            /// key text is returned.
            /// </summary>
            public string SortAlpha { get { return GetPrefix("ARROWS") + "SortAlpha"; } }
            public string SortDown { get { return GetPrefix("ARROWS") + "SortDown"; } }
            public string SortUp { get { return GetPrefix("ARROWS") + "SortUp"; } }
            public string SortReverse { get { return GetPrefix("ARROWS") + "SortReverse"; } }
            public string SortUpDown { get { return GetPrefix("ARROWS") + "SortUpDown"; } }
            public string TopPage { get { return GetPrefix("ARROWS") + "TopPage"; } }
            public string Up { get { return GetPrefix("ARROWS") + "Up"; } }
            public string UpMagenta { get { return GetPrefix("ARROWS") + "UpMagenta"; } }
            /// <summary>
            /// UpPage gives "ARROWS.UpPage", which is distinct from PreviousPage and TopPage. Every
            /// page-direction name is spelled out as its own property.
            /// </summary>
            public string UpPage { get { return GetPrefix("ARROWS") + "UpPage"; } }
        }
    }
}
