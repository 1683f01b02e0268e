/*
 * Produces the string names of images, grouped by topic into nested classes for contacts, contact
 * XML, messages, IMessage, tickets, money, steps and actions. Each property builds its name when
 * it is read: it calls GetPrefix with the class's topic string and appends a fixed image name.
 * Within MoneyImages, GetPrefix resolves to that class's own static helper, which appends a dot.
 * The other classes use the GetPrefix reached through the enclosing PELMETRAImageNames. Only two
 * classes keep any state: ContactImages holds an XML sub-group, and IMessageImages has a BlueStyle
 * switch that chooses its topic. No property caches its result, so every read builds a new string
 * from the current state.
 */
namespace CALNETEC.Windows.Forms.Images;

public static partial class PELMETRAImageNames
{
	#region ContactImages

	/// <summary>
	/// Every property here passes the literal topic "CONTACT" to GetPrefix. Renaming that literal
	/// in one place but not the others would split the contact images across two prefixes.
	/// </summary>
	public class ContactImages
	{
		/// <summary>
		/// Expression-bodied, so the concatenation runs on every read instead of once at
		/// construction. Several names here, such as NewBlue, also appear in MoneyImages. The two
		/// differ only in the topic passed to GetPrefix, so the topic string is what keeps them
		/// apart.
		/// </summary>
		public string AddBlue => GetPrefix("CONTACT")  + "AddBlue";

		public string AddGray => GetPrefix("CONTACT") + "AddGray";

		public string AddGreen => GetPrefix("CONTACT") + "AddGreen";

		public string AddOrange => GetPrefix("CONTACT") + "AddOrange";

		public string AddRed => GetPrefix("CONTACT") + "AddRed";

		public string AdressBook => GetPrefix("CONTACT") + "AdressBook";

		public string BlueCertified => GetPrefix("CONTACT") + "BlueCertified";

		public string BlueDoc => GetPrefix("CONTACT") + "BlueDoc";

		public string BlueDocList => GetPrefix("CONTACT") + "BlueDocList";

		public string BlueProtected => GetPrefix("CONTACT") + "BlueProtected";

		public string CancelBlue => GetPrefix("CONTACT") + "CancelBlue";

		public string Category => GetPrefix("CONTACT") + "Category";

		public string CheckNames => GetPrefix("CONTACT") + "CheckNames";

		public string ChooseBlue => GetPrefix("CONTACT") + "ChooseBlue";

		public string CompareBlueBlue => GetPrefix("CONTACT") + "CompareBlueBlue";

		public string CompareBlueGreen => GetPrefix("CONTACT") + "CompareBlueGreen";

		public string Copy => GetPrefix("CONTACT") + "Copy";

		public string CopyBlue => GetPrefix("CONTACT") + "CopyBlue";

		public string CopyBlueOrange => GetPrefix("CONTACT") + "CopyBlueOrange";

		public string Counter => GetPrefix("CONTACT") + "Counter";

		public string DeleteBlue => GetPrefix("CONTACT") + "DeleteBlue";

		public string DeleteGray => GetPrefix("CONTACT") + "DeleteGray";

		public string DraftBlue => GetPrefix("CONTACT") + "DraftBlue";

		public string EMailBlue => GetPrefix("CONTACT") + "EMailBlue";

		public string EMailGray => GetPrefix("CONTACT") + "EMailGray";

		public string EMailGreen => GetPrefix("CONTACT") + "EMailGreen";

		public string EMailOrange => GetPrefix("CONTACT") + "EMailOrange";

		public string EMailGroup => GetPrefix("CONTACT") + "EMailGroup";

		public string Eraser => GetPrefix("CONTACT") + "Eraser";

		public string Favorites => GetPrefix("CONTACT") + "Favorites";

		public string GoProtected => GetPrefix("CONTACT") + "GoProtected";

		public string GoToBlue => GetPrefix("CONTACT") + "GoToBlue";

		public string GoToGray => GetPrefix("CONTACT") + "GoToGray";

		public string GoToGreen => GetPrefix("CONTACT") + "GoToGreen";

		public string GoToOrange => GetPrefix("CONTACT") + "GoToOrange";

		public string GoToRed => GetPrefix("CONTACT") + "GoToRed";

		public string GoToRecent => GetPrefix("CONTACT") + "GoToRecent";

		public string Group => GetPrefix("CONTACT") + "Group";

		public string GroupSmall => GetPrefix("CONTACT") + "GroupSmall";

		public string InFolder => GetPrefix("CONTACT") + "InFolder";

		public string Inherit => GetPrefix("CONTACT") + "Inherit";

		public string LinkBlue => GetPrefix("CONTACT") + "LinkBlue";

		public string LinkToBlue => GetPrefix("CONTACT") + "LinkToBlue";

		public string Lookup => GetPrefix("CONTACT") + "Lookup";

		public string MailFromGreen => GetPrefix("CONTACT") + "MailFromGreen";

		public string MailToBlue => GetPrefix("CONTACT") + "MailToBlue";

		public string MailToOrange => GetPrefix("CONTACT") + "MailToOrange";

		public string MoreBlue => GetPrefix("CONTACT") + "MoreBlue";

		public string MoreGray => GetPrefix("CONTACT") + "MoreGray";

		public string MoreGreen => GetPrefix("CONTACT") + "MoreGreen";

		public string MoreOrange => GetPrefix("CONTACT") + "MoreOrange";

		public string MoreRed => GetPrefix("CONTACT") + "MoreRed";

		public string NewBeate => GetPrefix("CONTACT") + "NewBeate";

		public string NewBlue => GetPrefix("CONTACT") + "NewBlue";

		public string NewGreen => GetPrefix("CONTACT") + "NewGreen";

		public string NewGray => GetPrefix("CONTACT") + "NewGray";

		public string NewRed => GetPrefix("CONTACT") + "NewRed";

		public string OneBlue => GetPrefix("CONTACT") + "OneBlue";

		public string OneGray => GetPrefix("CONTACT") + "OneGray";

		public string OneGreen => GetPrefix("CONTACT") + "OneGreen";

		public string OneOrange => GetPrefix("CONTACT") + "OneOrange";

		public string OneRed => GetPrefix("CONTACT") + "OneRed";

		public string OpenBlue => GetPrefix("CONTACT") + "OpenBlue";

		public string OpenGray => GetPrefix("CONTACT") + "OpenGray";

		public string PasteBlue => GetPrefix("CONTACT") + "PasteBlue";

		public string Properties => GetPrefix("CONTACT") + "Properties";

		public string Process => GetPrefix("CONTACT") + "Process";

		public string Recent => GetPrefix("CONTACT") + "Recent";

		public string RemoveInheritance => GetPrefix("CONTACT") + "RemoveInheritance";

		public string SalesOrange => GetPrefix("CONTACT") + "SalesOrange";

		public string SaveBlue => GetPrefix("CONTACT") + "SaveBlue";

		public string SearchBlue => GetPrefix("CONTACT") + "SearchBlue";

		public string SearchTwo => GetPrefix("CONTACT") + "SearchTwo";

		public string SearchDouble => GetPrefix("CONTACT") + "SearchDouble";

		public string SendMail => GetPrefix("CONTACT") + "SendMail";

		public string SendTo => GetPrefix("CONTACT") + "SendTo";

		public string Settings => GetPrefix("CONTACT") + "Settings";

		public string SmallBlue => GetPrefix("CONTACT") + "SmallBlue";

		public string SmallGray => GetPrefix("CONTACT") + "SmallGray";

		public string SmallGreen => GetPrefix("CONTACT") + "SmallGreen";

		public string SmallOrange => GetPrefix("CONTACT") + "SmallOrange";

		public string SmallRed => GetPrefix("CONTACT") + "SmallRed";

		public string SocialNetwork => GetPrefix("CONTACT") + "SocialNetwork";

		public string Spyglass => GetPrefix("CONTACT") + "Spyglass";

		public string TwoBlue => GetPrefix("CONTACT") + "TwoBlue";

		public string TwoBlueGray => GetPrefix("CONTACT") + "TwoBlueGray";

		public string TwoBlueGreen => GetPrefix("CONTACT") + "TwoBlueGreen";

		public string TwoBlueOrange => GetPrefix("CONTACT") + "TwoBlueOrange";

		public string TwoBlueRed => GetPrefix("CONTACT") + "TwoBlueRed";

		public string TwoGray => GetPrefix("CONTACT") + "TwoGray";

		public string TwoGrayRed => GetPrefix("CONTACT") + "TwoGrayRed";

		public string TwoGreen => GetPrefix("CONTACT") + "TwoGreen";

		public string TwoGreenRed => GetPrefix("CONTACT") + "TwoGreenRed";

		public string TwoRed => GetPrefix("CONTACT") + "TwoRed";

		public string UndoBlue => GetPrefix("CONTACT") + "UndoBlue";

		public string UnDockBlue => GetPrefix("CONTACT") + "UnDockBlue";

		public string VCard => GetPrefix("CONTACT") + "VCard";

		public string VCardDownloadBlue => GetPrefix("CONTACT") + "VCardDownloadBlue";

		public string VCardDownloadGreen => GetPrefix("CONTACT") + "VCardDownloadGreen";

		public string VCardIn => GetPrefix("CONTACT") + "VCardIn";

		public string VCardOut => GetPrefix("CONTACT") + "VCardOut";

		public string VCards => GetPrefix("CONTACT") + "VCards";

		public string VCardsDraft => GetPrefix("CONTACT") + "VCardsDraft";

		public string Wizard => GetPrefix("CONTACT") + "Wizard";

		/// <summary>
		/// Public instance field, so each ContactImages object creates its own ContactXMLImages
		/// when it is constructed. Callers reach the XML names as contact.XML.AddBlueXML. Because
		/// the field is writable, reassigning it to null makes those reads throw
		/// NullReferenceException.
		/// </summary>
		public ContactXMLImages XML = new();
	}

	/// <summary>
	/// Uses the separate topic "CONTACT_XML", and every name ends in "XML". AddBlueXML is therefore
	/// GetPrefix("CONTACT_XML") + "AddBlueXML", distinct from ContactImages.AddBlue in both the
	/// prefix argument and the suffix.
	/// </summary>
	public class ContactXMLImages
	{
		/// <summary>
		/// Only the Add, GoTo and One colour sets have XML counterparts here. The other contact
		/// names have no entry in this class.
		/// </summary>
		public string AddBlueXML => GetPrefix("CONTACT_XML") + "AddBlueXML";

		public string AddGrayXML => GetPrefix("CONTACT_XML")  + "AddGrayXML";

		public string AddGreenXML => GetPrefix("CONTACT_XML")  + "AddGreenXML";

		public string AddOrangeXML => GetPrefix("CONTACT_XML")  + "AddOrangeXML";

		public string AddRedXML => GetPrefix("CONTACT_XML")  + "AddRedXML";

		public string GoToBlueXML => GetPrefix("CONTACT_XML")  + "GoToBlueXML";

		public string GoToGrayXML => GetPrefix("CONTACT_XML")  + "GoToGrayXML";

		public string GoToGreenXML => GetPrefix("CONTACT_XML")  + "GoToGreenXML";

		public string GoToOrangeXML => GetPrefix("CONTACT_XML")  + "GoToOrangeXML";

		public string GoToRedXML => GetPrefix("CONTACT_XML")  + "GoToRedXML";

		public string OneBlueXML => GetPrefix("CONTACT_XML")  + "OneBlueXML";

		public string OneGrayXML => GetPrefix("CONTACT_XML")  + "OneGrayXML";

		public string OneGreenXML => GetPrefix("CONTACT_XML")  + "OneGreenXML";

		public string OneOrangeXML => GetPrefix("CONTACT_XML")  + "OneOrangeXML";

		public string OneRedXML => GetPrefix("CONTACT_XML")  + "OneRedXML";
	}

	#endregion

	#region MessageImages

	/// <summary>
	/// Passes the fixed topic "MESSAGE", with no style switch. This differs from IMessageImages,
	/// even though both classes share names such as Check, Draft and Send.
	/// </summary>
	public class MessageImages
	{
		public string BuildError => GetPrefix("MESSAGE")  + "BuildError";

		public string Check => GetPrefix("MESSAGE") + "Check";

		public string Draft => GetPrefix("MESSAGE") + "Draft";

		public string Document => GetPrefix("MESSAGE") + "Document";

		public string Examine => GetPrefix("MESSAGE") + "Examine";

		public string Hold => GetPrefix("MESSAGE") + "Hold";

		public string Info => GetPrefix("MESSAGE") + "Info";

		public string Message => GetPrefix("MESSAGE") + "Message";

		public string New => GetPrefix("MESSAGE") + "New";

		public string Receive => GetPrefix("MESSAGE") + "Receive";

		public string Refresh => GetPrefix("MESSAGE") + "Refresh";

		public string Send => GetPrefix("MESSAGE") + "Send";

		public string SendAll => GetPrefix("MESSAGE") + "SendAll";

		public string SentNOk => GetPrefix("MESSAGE") + "SentNOk";

		public string SentOK => GetPrefix("MESSAGE") + "SentOK";

		public string Text => GetPrefix("MESSAGE") + "Text";

		public string Todo => GetPrefix("MESSAGE") + "Todo";

		public string Transfer => GetPrefix("MESSAGE") + "Transfer";

		public string TransferBlue => GetPrefix("MESSAGE") + "TransferBlue";

		public string ValidationNOk => GetPrefix("MESSAGE") + "ValidationNOk";

		public string ValidationOK => GetPrefix("MESSAGE") + "ValidationOK";
	}

	#endregion

	#region IMessageImages

	/// <summary>
	/// Unlike the other groups, the topic here is not a literal but comes from IMESSAGE_PATH. That
	/// property depends on the instance's BlueStyle field, so two instances can return different
	/// names for the same property.
	/// </summary>
	public class IMessageImages
	{
		/// <value>The imessage path.</value>
		private string IMESSAGE_PATH
		{
			// Evaluated on every property read. No prefix is stored, so the choice always reflects
			// the current value of BlueStyle.
			get
			{
				// With the default BlueStyle = false this returns "IMESSAGE". Setting BlueStyle to
				// true switches every name in the class to the "IMESSAGEBLUE" topic at once.
				if (!BlueStyle)
				{
					return "IMESSAGE";
				}

				return "IMESSAGEBLUE";
			}
		}

		/// <summary>
		/// Public mutable field, and the only input to IMESSAGE_PATH. Strings read before a change
		/// keep the old topic, since only later reads pick up the new value.
		/// </summary>
		public bool BlueStyle = false;

		/// <summary>
		/// With BlueStyle false this yields GetPrefix("IMESSAGE") + "Admin". After BlueStyle =
		/// true, the same property yields GetPrefix("IMESSAGEBLUE") + "Admin". The image name
		/// suffix is the same in both cases.
		/// </summary>
		public string Admin => GetPrefix(IMESSAGE_PATH) + "Admin";

		public string Check => GetPrefix(IMESSAGE_PATH) + "Check";

		public string Document => GetPrefix(IMESSAGE_PATH) + "Document";

		public string Draft => GetPrefix(IMESSAGE_PATH) + "Draft";

		public string Forward => GetPrefix(IMESSAGE_PATH) + "Forward";

		public string InBox => GetPrefix(IMESSAGE_PATH) + "InBox";

		public string Message => GetPrefix(IMESSAGE_PATH) + "Message";

		public string New => GetPrefix(IMESSAGE_PATH) + "New";

		public string OutBox => GetPrefix(IMESSAGE_PATH) + "OutBox";

		public string Receive => GetPrefix(IMESSAGE_PATH) + "Receive";

		public string QuickSave => GetPrefix(IMESSAGE_PATH) + "QuickSave";

		public string Reply => GetPrefix(IMESSAGE_PATH) + "Reply";

		public string ReplyAll => GetPrefix(IMESSAGE_PATH) + "ReplyAll";

		public string Send => GetPrefix(IMESSAGE_PATH) + "Send";

		public string SendAll => GetPrefix(IMESSAGE_PATH) + "SendAll";

		public string Text => GetPrefix(IMESSAGE_PATH) + "Text";

		public string Todo => GetPrefix(IMESSAGE_PATH) + "Todo";

		public string Transfer => GetPrefix(IMESSAGE_PATH) + "Transfer";

		/// <summary>
		/// TransferBlue is an image name suffix, separate from BlueStyle. With BlueStyle true it
		/// becomes GetPrefix("IMESSAGEBLUE") + "TransferBlue".
		/// </summary>
		public string TransferBlue => GetPrefix(IMESSAGE_PATH) + "TransferBlue";
	}

	#endregion

	#region TicketImages

	/// <summary>
	/// All names use the topic "TICKETS". The LB_ and Step entries are plain suffixes appended
	/// unchanged after that prefix.
	/// </summary>
	public class TicketImages
	{
		public string Assign => GetPrefix("TICKETS") + "Assign";

		public string Copy => GetPrefix("TICKETS") + "Copy";

		public string CustomerIdea => GetPrefix("TICKETS") + "CustomerIdea";

		public string Error => GetPrefix("TICKETS") + "Error";

		public string Improvement => GetPrefix("TICKETS") + "Improvement";

		public string New => GetPrefix("TICKETS") + "New";

		/// <summary>
		/// The underscore is part of the image name itself. GetPrefix receives only "TICKETS", so
		/// the full result is GetPrefix("TICKETS") + "LB_Open".
		/// </summary>
		public string LB_Open => GetPrefix("TICKETS") + "LB_Open";

		public string LB_OpenFor => GetPrefix("TICKETS") + "LB_OpenFor";

		public string LB_OpenFrom => GetPrefix("TICKETS") + "LB_OpenFrom";

		public string LB_Read => GetPrefix("TICKETS") + "LB_Read";

		public string StatusChange => GetPrefix("TICKETS") + "StatusChange";

		public string StepAntwort => GetPrefix("TICKETS") + "StepAntwort";

		public string StepComment => GetPrefix("TICKETS") + "StepComment";

		public string StepDocument => GetPrefix("TICKETS") + "StepDocument";

		public string StepFrage => GetPrefix("TICKETS") + "StepFrage";

		public string StepIdle => GetPrefix("TICKETS") + "StepIdle";

		public string StepJob => GetPrefix("TICKETS") + "StepJob";

		public string StepMail => GetPrefix("TICKETS") + "StepMail";

		public string StepNews => GetPrefix("TICKETS") + "StepNews";

		public string StepPhone => GetPrefix("TICKETS") + "StepPhone";

		public string StepProcess => GetPrefix("TICKETS") + "StepProcess";

		public string StepTest => GetPrefix("TICKETS") + "StepTest";

		public string Ticket => GetPrefix("TICKETS") + "Ticket";

		public string TicketFolder => GetPrefix("TICKETS") + "TicketFolder";

		public string TicketStep => GetPrefix("TICKETS") + "TicketStep";
	}

	#endregion

	#region MoneyImages

	/// <summary>
	/// The only group that declares its own GetPrefix. C# name lookup finds the nearest enclosing
	/// declaration first, so every property in this class calls the private helper below, not an
	/// outer GetPrefix.
	/// </summary>
	public class MoneyImages
	{
		/// <summary>
		/// Traced through the local helper: GetPrefix("MONEY") returns "MONEY.", so this property
		/// yields "MONEY.Bank".
		/// </summary>
		public string Bank => GetPrefix("MONEY") + "Bank";

		public string BankRecent => GetPrefix("MONEY") + "BankRecent";

		public string CashRegister => GetPrefix("MONEY") + "CashRegister";

		public string Contact => GetPrefix("MONEY") + "Contact";

		public string EBankingBlue => GetPrefix("MONEY") + "EBankingBlue";

		public string EBankingGreen => GetPrefix("MONEY") + "EBankingGreen";

		public string HourlyRateBlue => GetPrefix("MONEY") + "HourlyRateBlue";

		public string HourlyRateGreen => GetPrefix("MONEY") + "HourlyRateGreen";

		public string HourlyRateRed => GetPrefix("MONEY") + "HourlyRateRed";

		public string Interest => GetPrefix("MONEY") + "Interest";

		public string MoneyBlue => GetPrefix("MONEY") + "MoneyBlue";

		public string MoneyGray => GetPrefix("MONEY") + "MoneyGray";

		public string MoneyGreen => GetPrefix("MONEY") + "MoneyGreen";

		public string MoneyMagenta => GetPrefix("MONEY") + "MoneyMagenta";

		public string MoneyRed => GetPrefix("MONEY") + "MoneyRed";

		public string NewBank => GetPrefix("MONEY") + "NewBank";

		public string NewBlue => GetPrefix("MONEY") + "NewBlue";

		public string NewBluePeriodic => GetPrefix("MONEY") + "NewBluePeriodic";

		public string NewGray => GetPrefix("MONEY") + "NewGray";

		public string NewGreen => GetPrefix("MONEY") + "NewGreen";

		public string NewMagenta => GetPrefix("MONEY") + "NewMagenta";

		public string NewRed => GetPrefix("MONEY") + "NewRed";

		public string NoteBlue => GetPrefix("MONEY") + "NoteBlue";

		public string NoteGreen => GetPrefix("MONEY") + "NoteGreen";

		public string NoteGray => GetPrefix("MONEY") + "NoteGray";

		public string NoteMagenta => GetPrefix("MONEY") + "NoteMagenta";

		public string NoteRecent => GetPrefix("MONEY") + "NoteRecent";

		public string NoteRed => GetPrefix("MONEY") + "NoteRed";

		public string NotesRed => GetPrefix("MONEY") + "NotesRed";

		public string Payment => GetPrefix("MONEY") + "Payment";

		/// <summary>
		/// Same rule as the other Money names: this yields "MONEY.NoteBlueIn", and
		/// NoteBlueRefreshGreen below yields "MONEY.NoteBlueRefreshGreen".
		/// </summary>
		public string NoteBlueIn => GetPrefix("MONEY") + "NoteBlueIn";

		public string NoteBlueOut => GetPrefix("MONEY") + "NoteBlueOut";

		public string NoteBlueRefresh => GetPrefix("MONEY") + "NoteBlueRefresh";

		public string NoteBlueRefreshGreen => GetPrefix("MONEY") + "NoteBlueRefreshGreen";

		/// <summary>
		/// Private, because no access modifier is given, and static, so it neither needs nor reads
		/// instance state. Its name and single string parameter shadow any GetPrefix of an
		/// enclosing class for callers inside MoneyImages.
		/// </summary>
		static string GetPrefix(string yTopic)
		{
			// Plain concatenation of the topic and one dot, with no check of the input. A null
			// yTopic yields "." because C# string concatenation treats null as empty. An empty
			// topic also yields ".".
			return yTopic + ".";
		}
	}

	#endregion

	#region StepImages

	/// <summary>
	/// Uses the topic "STEPS". Names such as New and Delete also exist in other groups and are told
	/// apart only by the topic argument passed to GetPrefix.
	/// </summary>
	public class StepImages
	{
		public string QuickStepNew => GetPrefix("STEPS") + "QuickStepNew";

		public string QuickSteps => GetPrefix("STEPS") + "QuickSteps";

		public string Step => GetPrefix("STEPS") + "Step";

		public string Apply => GetPrefix("STEPS") + "Apply";

		public string Cancel => GetPrefix("STEPS") + "Cancel";

		public string Delete => GetPrefix("STEPS") + "Delete";

		public string New => GetPrefix("STEPS") + "New";

		public string Profiles => GetPrefix("STEPS") + "Profiles";
	}

	#endregion

	#region ActionImages

	public partial class ActionImages
	{
		/// <summary>
		/// All names here use the topic "ACTIONS". Like the other groups, each property is
		/// recomputed per read, and the class keeps no fields of its own in this declaration.
		/// </summary>
		public string Action => GetPrefix("ACTIONS") + "Action";

		public string Delete => GetPrefix("ACTIONS") + "Delete";

		public string Draft => GetPrefix("ACTIONS") + "Draft";

		public string Expense => GetPrefix("ACTIONS") + "Expense";

		public string Favorites => GetPrefix("ACTIONS") + "Favorites";

		public string Goto => GetPrefix("ACTIONS") + "Goto";

		public string Journal => GetPrefix("ACTIONS") + "Journal";

		public string Link => GetPrefix("ACTIONS") + "Link";

		public string Memo => GetPrefix("ACTIONS") + "Memo";

		public string New => GetPrefix("ACTIONS") + "New";

		public string NewMemo => GetPrefix("ACTIONS") + "NewMemo";

		public string NewExpense => GetPrefix("ACTIONS") + "NewExpense";

		public string NewProfit => GetPrefix("ACTIONS") + "NewProfit";

		public string NewProfitDoc => GetPrefix("ACTIONS") + "NewProfitDoc";

		public string Open => GetPrefix("ACTIONS") + "Open";

		public string Print => GetPrefix("ACTIONS") + "Print";

		public string Profit => GetPrefix("ACTIONS") + "Profit";

		public string ProfitDoc => GetPrefix("ACTIONS") + "ProfitDoc";
	}

	#endregion
}
