/*
 * Builds image key strings: each property joins the result of GetPrefix for a fixed upper-case
 * topic with its own name, so callers read a property instead of spelling a key by hand. The keys
 * are grouped into nested classes that share no state, and each class uses a single topic, with
 * one exception in WindowsImages. WindowsImages declares its own GetPrefix, which takes precedence
 * inside that class, so its keys have the plain form TOPIC.Name. Every member is an instance
 * property that is computed on each read, so a caller needs an instance of the nested class and
 * gets a newly built string each time.
 */
namespace CALNETEC.Windows.Forms.Images
{
	public static partial class PELMETRAImageNames
	{
		public partial class ActionImages
		{
			/// <summary>
			/// These keys add to ActionImages under the ACTIONS topic. Properties, Release, Search
			/// and ThreeActions also appear in other classes here, and only the topic passed to
			/// GetPrefix keeps those keys apart.
			/// </summary>
			public string Properties => GetPrefix("ACTIONS") + "Properties";
			public string QuickAccess => GetPrefix("ACTIONS") + "QuickAccess";
			public string Release => GetPrefix("ACTIONS") + "Release";
			public string Search => GetPrefix("ACTIONS") + "Search";
			public string ThreeActions => GetPrefix("ACTIONS") + "ThreeActions";
		}


		/// <summary>
		/// The table editing, insertion and export keys all use the TABLE topic, so each value is
		/// whatever GetPrefix("TABLE") returns followed by the member name.
		/// </summary>
		public class TableImages
		{
			/// <summary>
			/// The trailing name is a string literal, not nameof, so renaming a property leaves its
			/// key unchanged, and editing the literal changes the key without touching the property
			/// name. This holds for every entry in the document.
			/// </summary>
			public string AppendEnd => GetPrefix("TABLE") + "AppendEnd";
			public string CalcColumn => GetPrefix("TABLE") + "CalcColumn";
			public string EditCell => GetPrefix("TABLE") + "EditCell";
			public string EditColumn => GetPrefix("TABLE") + "EditColumn";
			public string EditRow => GetPrefix("TABLE") + "EditRow";
			public string DeleteGray => GetPrefix("TABLE") + "DeleteGray";
			public string DeleteCell => GetPrefix("TABLE") + "DeleteCell";
			public string DeleteColumn => GetPrefix("TABLE") + "DeleteColumn";
			public string DeleteRow => GetPrefix("TABLE") + "DeleteRow";
			public string DeleteTable => GetPrefix("TABLE") + "DeleteTable";
			/// <summary>
			/// The literal is spelled exactly like the property, DevideCells. Any table of images
			/// that is looked up by this key has to use the same spelling.
			/// </summary>
			public string DevideCells => GetPrefix("TABLE") + "DevideCells";
			/// <summary>
			/// ExportTXT and ExportXML also exist in ReportImages. There they sit under the REPORTS
			/// topic, so the two sets are distinct keys even though the member names match.
			/// </summary>
			public string ExportPDF => GetPrefix("TABLE") + "ExportPDF";
			public string ExportTXT => GetPrefix("TABLE") + "ExportTXT";
			public string ExportXLS => GetPrefix("TABLE") + "ExportXLS";
			public string ExportXML => GetPrefix("TABLE") + "ExportXML";
			public string FormatTable => GetPrefix("TABLE") + "FormatTable";
			public string InsertBottom => GetPrefix("TABLE") + "InsertBottom";
			public string InsertLeft => GetPrefix("TABLE") + "InsertLeft";
			public string InsertRight => GetPrefix("TABLE") + "InsertRight";
			public string InsertRow => GetPrefix("TABLE") + "InsertRow";
			public string InsertTop => GetPrefix("TABLE") + "InsertTop";
			public string Properties => GetPrefix("TABLE") + "Properties";
			public string Recent => GetPrefix("TABLE") + "Recent";
			public string SelectTable => GetPrefix("TABLE") + "SelectTable";
			public string Table => GetPrefix("TABLE") + "Table";
			public string TableAppend => GetPrefix("TABLE") + "TableAppend";
		}


		/// <summary>
		/// Most names here come in pairs, such as Apply and ApplyOffline. Each half of a pair is a
		/// separate literal, and nothing in this class chooses between them, so the caller picks
		/// the variant that suits the current state.
		/// </summary>
		public class DataBaseImages
		{
			public string Apply => GetPrefix("DATABASE") + "Apply";
			public string ApplyFolder => GetPrefix("DATABASE") + "ApplyFolder";
			public string ApplyFolderOffline => GetPrefix("DATABASE") + "ApplyFolderOffline";
			public string ApplyOffline => GetPrefix("DATABASE") + "ApplyOffline";
			public string BulkRemove => GetPrefix("DATABASE") + "BulkRemove";
			public string Cancel => GetPrefix("DATABASE") + "Cancel";
			public string CancelFolder => GetPrefix("DATABASE") + "CancelFolder";
			public string CancelFolderOffline => GetPrefix("DATABASE") + "CancelFolderOffline";
			public string CancelOffline => GetPrefix("DATABASE") + "CancelOffline";
			public string DataBase => GetPrefix("DATABASE") + "DataBase";
			public string DataBaseOffline => GetPrefix("DATABASE") + "DataBaseOffline";
			public string Export => GetPrefix("DATABASE") + "Export";
			public string ExportFolder => GetPrefix("DATABASE") + "ExportFolder";
			public string ExportFolderOffline => GetPrefix("DATABASE") + "ExportFolderOffline";
			public string ExportOffline => GetPrefix("DATABASE") + "ExportOffline";
			public string ExportTable => GetPrefix("DATABASE") + "ExportTable";
			public string ExportTableOffline => GetPrefix("DATABASE") + "ExportTableOffline";
			public string Import => GetPrefix("DATABASE") + "Import";
			public string ImportFolder => GetPrefix("DATABASE") + "ImportFolder";
			public string ImportFolderOffline => GetPrefix("DATABASE") + "ImportFolderOffline";
			public string ImportOffline => GetPrefix("DATABASE") + "ImportOffline";
			public string ImportTable => GetPrefix("DATABASE") + "ImportTable";
			public string ImportTableOffline => GetPrefix("DATABASE") + "ImportTableOffline";
			public string Standard => GetPrefix("DATABASE") + "Standard";
			/// <summary>
			/// OffOnline and OnOffline differ only in word order. They give two separate keys under
			/// DATABASE, so swapping one for the other selects a different entry rather than
			/// failing.
			/// </summary>
			public string OffOnline => GetPrefix("DATABASE") + "OffOnline";
			public string OK => GetPrefix("DATABASE") + "OK";
			public string OnOffline => GetPrefix("DATABASE") + "OnOffline";
			public string Wizard => GetPrefix("DATABASE") + "Wizard";
			public string WizardOffline => GetPrefix("DATABASE") + "WizardOffline";
		}

		/// <summary>
		/// Name lookup inside a nested class finds this class's own GetPrefix before any in an
		/// enclosing scope. The format of these keys is therefore fixed by the method below,
		/// regardless of what the other classes resolve GetPrefix to.
		/// </summary>
		public class WindowsImages
		{
			/// <summary>
			/// Appends a single dot to the topic. For example, GetPrefix("WINDOWS") gives
			/// "WINDOWS.", so Administration reads "WINDOWS.Administration". A null topic
			/// concatenates as an empty string and yields just ".", and an empty topic gives the
			/// same result.
			/// </summary>
			private string GetPrefix(string yTopic)
			{
				return yTopic + ".";
			}

			public string Administration => GetPrefix("WINDOWS") + "Administration";
			/// <summary>
			/// Names ending in 7 are separate literals, not derived from the base name.
			/// Administration7 yields "WINDOWS.Administration7", a key that is unrelated to
			/// "WINDOWS.Administration" in any lookup.
			/// </summary>
			public string Administration7 => GetPrefix("WINDOWS") + "Administration7";
			public string Cmd => GetPrefix("WINDOWS") + "Cmd";
			public string Computer => GetPrefix("WINDOWS") + "Computer";
			public string Computer7 => GetPrefix("WINDOWS") + "Computer7";
			public string Computers => GetPrefix("WINDOWS") + "Computers";
			public string Computers7 => GetPrefix("WINDOWS") + "Computers7";
			public string Desktop => GetPrefix("WINDOWS") + "Desktop";
			public string Downloads => GetPrefix("WINDOWS") + "Downloads";
			public string DVD => GetPrefix("WINDOWS") + "DVD";
			public string Explorer => GetPrefix("WINDOWS") + "Explorer";
			public string Explorer7 => GetPrefix("WINDOWS") + "Explorer7";
			public string FolderClosed => GetPrefix("WINDOWS") + "FolderClosed";
			public string FolderClosed7 => GetPrefix("WINDOWS") + "FolderClosed7";
			public string FolderNew => GetPrefix("WINDOWS") + "FolderNew";
			public string FolderNew7 => GetPrefix("WINDOWS") + "FolderNew7";
			public string FolderOpen => GetPrefix("WINDOWS") + "FolderOpen";
			public string FolderOpen7 => GetPrefix("WINDOWS") + "FolderOpen7";
			/// <summary>
			/// FolderUnpack stays under the WINDOWS topic. UnpackFolder, further down, sits in the
			/// same class but takes a different topic, so the two similar names produce keys in
			/// different groups.
			/// </summary>
			public string FolderUnpack => GetPrefix("WINDOWS") + "FolderUnpack";
			public string HardDisk => GetPrefix("WINDOWS") + "HardDisk";
			public string HardDisk7 => GetPrefix("WINDOWS") + "HardDisk7";
			public string HardDiskSSD => GetPrefix("WINDOWS") + "HardDiskSSD";
			public string IExplorer => GetPrefix("WINDOWS") + "IExplorer";
			public string Monitors => GetPrefix("WINDOWS") + "Monitors";
			public string Mouse => GetPrefix("WINDOWS") + "Mouse";
			public string Mouse7 => GetPrefix("WINDOWS") + "Mouse7";
			public string MouseBig => GetPrefix("WINDOWS") + "MouseBig";
			public string NAS => GetPrefix("WINDOWS") + "NAS";
			public string NASMedia => GetPrefix("WINDOWS") + "NASMedia";
			public string Network => GetPrefix("WINDOWS") + "Network";
			public string Network7 => GetPrefix("WINDOWS") + "Network7";
			public string NetworkDrive => GetPrefix("WINDOWS") + "NetworkDrive";
			public string Printer => GetPrefix("WINDOWS") + "Printer";
			public string PrinterMulti => GetPrefix("WINDOWS") + "PrinterMulti";
			public string Remote => GetPrefix("WINDOWS") + "Remote";
			public string RemoteSymbol => GetPrefix("WINDOWS") + "RemoteSymbol";
			public string TAPI => GetPrefix("WINDOWS") + "TAPI";
			/// <summary>
			/// Unlike every other entry in this class, this key passes the ARCHIV topic. The local
			/// GetPrefix turns it into "ARCHIV.UnpackFolder", which names an entry in the ARCHIV
			/// group even though the member belongs to WindowsImages.
			/// </summary>
			public string UnpackFolder => GetPrefix("ARCHIV") + "UnpackFolder";
			public string ZertifikatOeffentlich => GetPrefix("WINDOWS") + "ZertifikatOeffentlich";
			public string ZertifikatWithPrivateKey => GetPrefix("WINDOWS") + "ZertifikatWithPrivateKey";
		}

		/// <summary>
		/// Each colour key has a twin with a New prefix, such as Blue and NewBlue. The two give the
		/// NOTES prefix followed by "Blue" and by "NewBlue" respectively. Note and NewNote follow
		/// the same pairing.
		/// </summary>
		public class NotesImages
		{
			public string Blue => GetPrefix("NOTES") + "Blue";
			public string Gray => GetPrefix("NOTES") + "Gray";
			public string Green => GetPrefix("NOTES") + "Green";
			public string Magenta => GetPrefix("NOTES") + "Magenta";
			public string Note => GetPrefix("NOTES") + "Note";
			public string NotePinned => GetPrefix("NOTES") + "NotePinned";
			public string Peach => GetPrefix("NOTES") + "Peach";
			public string Rose => GetPrefix("NOTES") + "Rose";
			public string Steel => GetPrefix("NOTES") + "Steel";
			public string Yellow => GetPrefix("NOTES") + "Yellow";
			public string White => GetPrefix("NOTES") + "White";
			public string NewBlue => GetPrefix("NOTES") + "NewBlue";
			public string NewGray => GetPrefix("NOTES") + "NewGray";
			public string NewGreen => GetPrefix("NOTES") + "NewGreen";
			public string NewMagenta => GetPrefix("NOTES") + "NewMagenta";
			public string NewNote => GetPrefix("NOTES") + "NewNote";
			public string NewPeach => GetPrefix("NOTES") + "NewPeach";
			public string NewRose => GetPrefix("NOTES") + "NewRose";
			public string NewSteel => GetPrefix("NOTES") + "NewSteel";
			public string NewWhite => GetPrefix("NOTES") + "NewWhite";
			public string NewYellow => GetPrefix("NOTES") + "NewYellow";
		}

		/// <summary>
		/// Several names here are reorderings of one another, such as FolderRef and RefFolder,
		/// LinkFilter, FilterRef and RefFilter, or RefSquare and SquareRef. Each one is its own
		/// literal, so choosing the wrong one quietly produces a different key.
		/// </summary>
		public class ReferenceImages
		{
			public string Circle => GetPrefix("REFERENCE") + "Circle";
			public string Down => GetPrefix("REFERENCE") + "Down";
			public string FilterRef => GetPrefix("REFERENCE") + "FilterRef";
			public string Folder => GetPrefix("REFERENCE") + "Folder";
			public string FolderApplied => GetPrefix("REFERENCE") + "FolderApplied";
			public string FolderApply => GetPrefix("REFERENCE") + "FolderApply";
			public string FolderCommit => GetPrefix("REFERENCE") + "FolderCommit";
			public string FolderPinned => GetPrefix("REFERENCE") + "FolderPinned";
			public string FolderRef => GetPrefix("REFERENCE") + "FolderRef";
			public string FolderTree => GetPrefix("REFERENCE") + "FolderTree";
			public string LinkFilter => GetPrefix("REFERENCE") + "LinkFilter";
			public string LinkFolder => GetPrefix("REFERENCE") + "LinkFolder";
			public string MainFolder => GetPrefix("REFERENCE") + "MainFolder";
			public string Reference => GetPrefix("REFERENCE") + "Reference";
			public string RefFilter => GetPrefix("REFERENCE") + "RefFilter";
			public string RefFolder => GetPrefix("REFERENCE") + "RefFolder";
			public string RefSquare => GetPrefix("REFERENCE") + "RefSquare";
			public string Reverse => GetPrefix("REFERENCE") + "Reverse";
			public string SquareRef => GetPrefix("REFERENCE") + "SquareRef";
			public string SubFolder => GetPrefix("REFERENCE") + "SubFolder";
			public string Tree => GetPrefix("REFERENCE") + "Tree";
			public string TreeFolder => GetPrefix("REFERENCE") + "TreeFolder";
			public string Up => GetPrefix("REFERENCE") + "Up";
		}


		/// <summary>
		/// The topic literal is not derived from the class name. This class passes REPORTS,
		/// ControlImages passes CONTROLS and TimerImages passes TIMER, so a new class or member has
		/// to copy the exact topic text used by the images it refers to.
		/// </summary>
		public class ReportImages
		{
			public string Action => GetPrefix("REPORTS") + "Action";
			public string ExportTXT => GetPrefix("REPORTS") + "ExportTXT";
			public string ExportXML => GetPrefix("REPORTS") + "ExportXML";
			public string Journal => GetPrefix("REPORTS") + "Journal";
			public string Link => GetPrefix("REPORTS") + "Link";
			public string New => GetPrefix("REPORTS") + "New";
			public string Release => GetPrefix("REPORTS") + "Release";
			public string Search => GetPrefix("REPORTS") + "Search";
			public string ThreeActions => GetPrefix("REPORTS") + "ThreeActions";
		}

		/// <summary>
		/// The keys combine an action (Close, PinOff or PinOn) with a state (Active or InActive),
		/// and Close alone has an Over form. Each combination is written out as its own literal
		/// rather than assembled from parts.
		/// </summary>
		public class TabbedMDIImages
		{
			public string CloseActive => GetPrefix("TABBEDMDI") + "CloseActive";
			public string CloseInActive => GetPrefix("TABBEDMDI") + "CloseInActive";
			public string CloseOver => GetPrefix("TABBEDMDI") + "CloseOver";
			public string PinOffActive => GetPrefix("TABBEDMDI") + "PinOffActive";
			public string PinOffInActive => GetPrefix("TABBEDMDI") + "PinOffInActive";
			public string PinOnActive => GetPrefix("TABBEDMDI") + "PinOnActive";
			public string PinOnInActive => GetPrefix("TABBEDMDI") + "PinOnInActive";
		}

		/// <summary>
		/// The digits in names such as Exchange2010 are part of the literal. They produce keys like
		/// GetPrefix("MICROSOFT") followed by "Exchange2010" and are not computed from anything.
		/// </summary>
		public class MicrosoftImages
		{
			public string Azure => GetPrefix("MICROSOFT") + "Azure";
			public string Exchange2010 => GetPrefix("MICROSOFT") + "Exchange2010";
			public string Exchange2013 => GetPrefix("MICROSOFT") + "Exchange2013";
			public string Outlook2013 => GetPrefix("MICROSOFT") + "Outlook2013";
			public string OutlookSync => GetPrefix("MICROSOFT") + "OutlookSync";
			public string SharePort => GetPrefix("MICROSOFT") + "SharePort";
		}

		/// <summary>
		/// The keys are named after kinds of input control. Each one resolves to the CONTROLS
		/// prefix followed by the control name, for example GetPrefix("CONTROLS") then "ComboBox".
		/// </summary>
		public class ControlImages
		{
			public string CheckedList => GetPrefix("CONTROLS") + "CheckedList";
			public string ComboBox => GetPrefix("CONTROLS") + "ComboBox";
			public string CurrencyTextBox => GetPrefix("CONTROLS") + "CurrencyTextBox";
			public string DateDropDown => GetPrefix("CONTROLS") + "DateDropDown";
			public string DecimalTextBox => GetPrefix("CONTROLS") + "DecimalTextBox";
			public string DropDown => GetPrefix("CONTROLS") + "DropDown";
			public string DropDownList => GetPrefix("CONTROLS") + "DropDownList";
			public string IntegerTextBox => GetPrefix("CONTROLS") + "IntegerTextBox";
			public string Label => GetPrefix("CONTROLS") + "Label";
			public string MultiLineText => GetPrefix("CONTROLS") + "MultiLineText";
			public string TextBox => GetPrefix("CONTROLS") + "TextBox";
			public string TextField => GetPrefix("CONTROLS") + "TextField";
			public string TimeDropDown => GetPrefix("CONTROLS") + "TimeDropDown";
			public string TreeView => GetPrefix("CONTROLS") + "TreeView";
		}

		/// <summary>
		/// The numbered series StopWatch1 to StopWatch4 and Timer0 to Timer7 have no indexed
		/// accessor in this class. A caller that steps through frames must select the property
		/// itself or build the same string. The bare StopWatch key is distinct from StopWatch1.
		/// </summary>
		public class TimerImages
		{
			public string StopWatch => GetPrefix("TIMER") + "StopWatch";
			public string StopWatch1 => GetPrefix("TIMER") + "StopWatch1";
			public string StopWatch2 => GetPrefix("TIMER") + "StopWatch2";
			public string StopWatch3 => GetPrefix("TIMER") + "StopWatch3";
			public string StopWatch4 => GetPrefix("TIMER") + "StopWatch4";
			public string StopWatchBlue => GetPrefix("TIMER") + "StopWatchBlue";
			public string StopWatchPause => GetPrefix("TIMER") + "StopWatchPause";
			public string StopWatchRed => GetPrefix("TIMER") + "StopWatchRed";
			public string StopWatchRefresh => GetPrefix("TIMER") + "StopWatchRefresh";
			public string StopWatchStart => GetPrefix("TIMER") + "StopWatchStart";
			public string StopWatchStop => GetPrefix("TIMER") + "StopWatchStop";
			public string Timer0 => GetPrefix("TIMER") + "Timer0";
			public string Timer1 => GetPrefix("TIMER") + "Timer1";
			public string Timer2 => GetPrefix("TIMER") + "Timer2";
			public string Timer3 => GetPrefix("TIMER") + "Timer3";
			public string Timer4 => GetPrefix("TIMER") + "Timer4";
			public string Timer5 => GetPrefix("TIMER") + "Timer5";
			public string Timer6 => GetPrefix("TIMER") + "Timer6";
			public string Timer7 => GetPrefix("TIMER") + "Timer7";
			public string TimerStart => GetPrefix("TIMER") + "TimerStart";
			public string TimerStarted => GetPrefix("TIMER") + "TimerStarted";
			public string TimerStopped => GetPrefix("TIMER") + "TimerStopped";
		}

		/// <summary>
		/// The template keys all share the TEMPLATES topic. Properties, Export, Import and New here
		/// are separate from the identically named members in the other classes because only the
		/// topic differs.
		/// </summary>
		public class TemplateImages
		{
			public string Add => GetPrefix("TEMPLATES") + "Add";
			public string Change => GetPrefix("TEMPLATES") + "Change";
			public string Category => GetPrefix("TEMPLATES") + "Category";
			public string Delete => GetPrefix("TEMPLATES") + "Delete";
			public string Document => GetPrefix("TEMPLATES") + "Document";
			public string Draft => GetPrefix("TEMPLATES") + "Draft";
			public string EMail => GetPrefix("TEMPLATES") + "EMail";
			public string Export => GetPrefix("TEMPLATES") + "Export";
			public string FolderAction => GetPrefix("TEMPLATES") + "FolderAction";
			public string FolderERV => GetPrefix("TEMPLATES") + "FolderERV";
			public string FolderText => GetPrefix("TEMPLATES") + "FolderText";
			public string FolderWord => GetPrefix("TEMPLATES") + "FolderWord";
			public string Import => GetPrefix("TEMPLATES") + "Import";
			public string Layout => GetPrefix("TEMPLATES") + "Layout";
			public string List => GetPrefix("TEMPLATES") + "List";
			public string Merge => GetPrefix("TEMPLATES") + "Merge";
			public string New => GetPrefix("TEMPLATES") + "New";
			public string OutBlue => GetPrefix("TEMPLATES") + "OutBlue";
			public string OutOrange => GetPrefix("TEMPLATES") + "OutOrange";
			public string Process => GetPrefix("TEMPLATES") + "Process";
			public string Properties => GetPrefix("TEMPLATES") + "Properties";
			public string Send => GetPrefix("TEMPLATES") + "Send";
			public string Small => GetPrefix("TEMPLATES") + "Small";
			public string Template => GetPrefix("TEMPLATES") + "Template";
			public string TextTemplate => GetPrefix("TEMPLATES") + "TextTemplate";
			public string WordDoc => GetPrefix("TEMPLATES") + "WordDoc";
			public string WordDot => GetPrefix("TEMPLATES") + "WordDot";
			public string WordTbs => GetPrefix("TEMPLATES") + "WordTbs";
		}

		/// <summary>
		/// Every key uses the NOTIFICATIONS topic. Message and Messages, and Commit and CommitAll,
		/// are separate literals that produce separate keys.
		/// </summary>
		public class NotificationImages
		{
			public string Apply => GetPrefix("NOTIFICATIONS") + "Apply";
			public string Assigned => GetPrefix("NOTIFICATIONS") + "Assigned";
			public string Check => GetPrefix("NOTIFICATIONS") + "Check";
			public string Commit => GetPrefix("NOTIFICATIONS") + "Commit";
			public string CommitAll => GetPrefix("NOTIFICATIONS") + "CommitAll";
			/// <summary>
			/// Empty is the literal word Empty appended to the prefix. The value is never an empty
			/// string, so it cannot be used to test for a missing image.
			/// </summary>
			public string Empty => GetPrefix("NOTIFICATIONS") + "Empty";
			public string In => GetPrefix("NOTIFICATIONS") + "In";
			public string Message => GetPrefix("NOTIFICATIONS") + "Message";
			public string Messages => GetPrefix("NOTIFICATIONS") + "Messages";
			public string Out => GetPrefix("NOTIFICATIONS") + "Out";
			public string Properties => GetPrefix("NOTIFICATIONS") + "Properties";
			public string Reminder => GetPrefix("NOTIFICATIONS") + "Reminder";
			public string ReminderBlue => GetPrefix("NOTIFICATIONS") + "ReminderBlue";
			public string StartPage => GetPrefix("NOTIFICATIONS") + "StartPage";
		}

		public partial class GenderingImages
		{
			/// <summary>
			/// These keys extend GenderingImages under the GENDERING topic. List and Properties
			/// repeat names found in TemplateImages and elsewhere, and only the topic keeps the
			/// resulting keys distinct.
			/// </summary>
			public string Gendering => GetPrefix("GENDERING") + "Gendering";
			public string List => GetPrefix("GENDERING") + "List";
			public string Properties => GetPrefix("GENDERING") + "Properties";
		}

	}

}
