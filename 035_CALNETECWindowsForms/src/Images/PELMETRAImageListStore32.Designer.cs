namespace CALNETEC.Windows.Forms.Images
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections.Generic;

    public class PELMETRAImageListStore32 : PELMETRAImageListStoreBase
    {
        #region Container Component

        private ImageList FILE;
        private ImageList WINCAUS;
        private ImageList CALENDAR;
        private ImageList EDIT;
        private ImageList CONTACT;
        private ImageList FOLDER;
        private ImageList DOCUMENT;
        private ImageList OFFICE;
        private ImageList COMMON;
        private ImageList PHONE;
        private ImageList VIEW;
        private ImageList FLAGS;
        private ImageList FILTER;
        private ImageList STATES;
        private ImageList TICKETS;
        private ImageList ARROWS;
        private ImageList ACTIONS;
        private ImageList STEPS;
        private ImageList TABLE;
        private ImageList DATABASE;
        private ImageList NOTES;
        private ImageList DIALOG;
        private ImageList REPORTS;
        private ImageList FILEEXTENSION;
        private ImageList MICROSOFT;
        private ImageList WINDOWS;
        private ImageList MONEY;
        private ImageList PRINT;
        private ImageList LIBRARY;
        private ImageList CALNETEC;
        private ImageList LOCKING;
        private ImageList DOCKING;
        private ImageList TIMEKEEPING;
        private ImageList DOWNLOAD;
        private ImageList BUBBLES;
        private ImageList VERSIONS;
        private ImageList RESULTS;
        private ImageList CHECKBOX;
        private ImageList USERS;
        private ImageList EMAILTRACK;
        private ImageList TEMPLATES;
        private ImageList MESSAGE;
        private ImageList DIAGNOSTICS;
        private ImageList CARDS;
        private ImageList ARCHIV;
        private ImageList DRAWING;
        private ImageList NOTIFICATIONS;
        private ImageList IMESSAGE;
        private ImageList IMESSAGEBLUE;
        private ImageList FORMAT;
        private ImageList GLASSES;
        private ImageList Neu;
        private System.ComponentModel.IContainer components;

        #endregion Container Component

        #region Protected

        protected override void RegisterInherentImageLists()
        {
            this.RegisterImageList32("ACTIONS", this.ACTIONS);
            this.RegisterImageList32("ARCHIV", this.ARCHIV);
            this.RegisterImageList32("ARROWS", this.ARROWS);
            this.RegisterImageList32("BUBBLES", this.BUBBLES);
            this.RegisterImageList32("CHECKBOX", this.CHECKBOX);
            this.RegisterImageList32("CARDS", this.CARDS);
            this.RegisterImageList32("COMMON", this.COMMON);
            this.RegisterImageList32("DATABASE", this.DATABASE);
            this.RegisterImageList32("DIAGNOSTICS", this.DIAGNOSTICS);
            this.RegisterImageList32("DIALOG", this.DIALOG);
            this.RegisterImageList32("DRAWING", this.DRAWING);
            this.RegisterImageList32("EDITING", this.EDIT);
            this.RegisterImageList32("CALNETEC", this.CALNETEC);
            this.RegisterImageList32("EMAILTRACK", this.EMAILTRACK);
            this.RegisterImageList32("FILE", this.FILE);
            this.RegisterImageList32("FOLDER", this.FOLDER);
            this.RegisterImageList32("FORMAT", this.FORMAT);
            this.RegisterImageList32("GLASSES", this.GLASSES);
            this.RegisterImageList32("CALENDAR", this.CALENDAR);
            this.RegisterImageList32("CONTACT", this.CONTACT);
            this.RegisterImageList32("DOCKING", this.DOCKING);
            this.RegisterImageList32("DOCUMENT", this.DOCUMENT);
            this.RegisterImageList32("DOWNLOAD", this.DOWNLOAD);
            this.RegisterImageList32("FLAGS", this.FLAGS);
            this.RegisterImageList32("FILTER", this.FILTER);
            this.RegisterImageList32("IMESSAGE", this.IMESSAGE);
            this.RegisterImageList32("IMESSAGEBLUE", this.IMESSAGEBLUE);
            this.RegisterImageList32("LIBRARY", this.LIBRARY);
            this.RegisterImageList32("LOCKING", this.LOCKING);
            this.RegisterImageList32("MESSAGE", this.MESSAGE);
            this.RegisterImageList32("MICROSOFT", this.MICROSOFT);
            this.RegisterImageList32("MONEY", this.MONEY);
            this.RegisterImageList32("NOTES", this.NOTES);
            this.RegisterImageList32("NOTIFICATIONS", this.NOTIFICATIONS);
            this.RegisterImageList32("OFFICE", this.OFFICE);
            this.RegisterImageList32("PHONE", this.PHONE);
            this.RegisterImageList32("PRINT", this.PRINT);
            this.RegisterImageList32("REPORTS", this.REPORTS);
            this.RegisterImageList32("RESULTS", this.RESULTS);
            this.RegisterImageList32("STATES", this.STATES);
            this.RegisterImageList32("STEPS", this.STEPS);
            this.RegisterImageList32("TABLE", this.TABLE);
            this.RegisterImageList32("TEMPLATES", this.TEMPLATES);
            this.RegisterImageList32("TICKETS", this.TICKETS);
            this.RegisterImageList32("TIMEKEEPING", this.TIMEKEEPING);
            this.RegisterImageList32("USERS", this.USERS);
            this.RegisterImageList32("VERSIONS", this.VERSIONS);
            this.RegisterImageList32("VIEW", this.VIEW);
            this.RegisterImageList32("WINCAUS", this.WINCAUS);
            this.RegisterImageList32("WINDOWS", this.WINDOWS);
            this.RegisterImageList32("FILEEXTENSION", this.FILEEXTENSION);
        }

        #endregion

        #region Construction

        public PELMETRAImageListStore32()
        {
            this.InitializeComponent();
        }

        public PELMETRAImageListStore32(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELMETRAImageListStore32));
            this.FILE = new System.Windows.Forms.ImageList(this.components);
            this.Neu = new System.Windows.Forms.ImageList(this.components);
            this.WINCAUS = new System.Windows.Forms.ImageList(this.components);
            this.CALENDAR = new System.Windows.Forms.ImageList(this.components);
            this.EDIT = new System.Windows.Forms.ImageList(this.components);
            this.CONTACT = new System.Windows.Forms.ImageList(this.components);
            this.FOLDER = new System.Windows.Forms.ImageList(this.components);
            this.DOCUMENT = new System.Windows.Forms.ImageList(this.components);
            this.OFFICE = new System.Windows.Forms.ImageList(this.components);
            this.COMMON = new System.Windows.Forms.ImageList(this.components);
            this.PHONE = new System.Windows.Forms.ImageList(this.components);
            this.VIEW = new System.Windows.Forms.ImageList(this.components);
            this.FLAGS = new System.Windows.Forms.ImageList(this.components);
            this.FILTER = new System.Windows.Forms.ImageList(this.components);
            this.STATES = new System.Windows.Forms.ImageList(this.components);
            this.TICKETS = new System.Windows.Forms.ImageList(this.components);
            this.ARROWS = new System.Windows.Forms.ImageList(this.components);
            this.ACTIONS = new System.Windows.Forms.ImageList(this.components);
            this.STEPS = new System.Windows.Forms.ImageList(this.components);
            this.TABLE = new System.Windows.Forms.ImageList(this.components);
            this.DATABASE = new System.Windows.Forms.ImageList(this.components);
            this.NOTES = new System.Windows.Forms.ImageList(this.components);
            this.DIALOG = new System.Windows.Forms.ImageList(this.components);
            this.REPORTS = new System.Windows.Forms.ImageList(this.components);
            this.FILEEXTENSION = new System.Windows.Forms.ImageList(this.components);
            this.MICROSOFT = new System.Windows.Forms.ImageList(this.components);
            this.WINDOWS = new System.Windows.Forms.ImageList(this.components);
            this.MONEY = new System.Windows.Forms.ImageList(this.components);
            this.PRINT = new System.Windows.Forms.ImageList(this.components);
            this.LIBRARY = new System.Windows.Forms.ImageList(this.components);
            this.CALNETEC = new System.Windows.Forms.ImageList(this.components);
            this.LOCKING = new System.Windows.Forms.ImageList(this.components);
            this.DOCKING = new System.Windows.Forms.ImageList(this.components);
            this.TIMEKEEPING = new System.Windows.Forms.ImageList(this.components);
            this.DOWNLOAD = new System.Windows.Forms.ImageList(this.components);
            this.BUBBLES = new System.Windows.Forms.ImageList(this.components);
            this.VERSIONS = new System.Windows.Forms.ImageList(this.components);
            this.RESULTS = new System.Windows.Forms.ImageList(this.components);
            this.CHECKBOX = new System.Windows.Forms.ImageList(this.components);
            this.USERS = new System.Windows.Forms.ImageList(this.components);
            this.EMAILTRACK = new System.Windows.Forms.ImageList(this.components);
            this.TEMPLATES = new System.Windows.Forms.ImageList(this.components);
            this.MESSAGE = new System.Windows.Forms.ImageList(this.components);
            this.DIAGNOSTICS = new System.Windows.Forms.ImageList(this.components);
            this.CARDS = new System.Windows.Forms.ImageList(this.components);
            this.ARCHIV = new System.Windows.Forms.ImageList(this.components);
            this.DRAWING = new System.Windows.Forms.ImageList(this.components);
            this.NOTIFICATIONS = new System.Windows.Forms.ImageList(this.components);
            this.IMESSAGE = new System.Windows.Forms.ImageList(this.components);
            this.IMESSAGEBLUE = new System.Windows.Forms.ImageList(this.components);
            this.FORMAT = new System.Windows.Forms.ImageList(this.components);
            this.GLASSES = new System.Windows.Forms.ImageList(this.components);

            // 
            // FILE
            // 
            this.FILE.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("FILE.ImageStream")));
            this.FILE.TransparentColor = System.Drawing.Color.Transparent;
            this.FILE.Images.SetKeyName(0, "Close");
            this.FILE.Images.SetKeyName(1, "CloseBig");
            this.FILE.Images.SetKeyName(2, "Connect");
            this.FILE.Images.SetKeyName(3, "Download");
            this.FILE.Images.SetKeyName(4, "ExportData");
            this.FILE.Images.SetKeyName(5, "ExportXML");
            this.FILE.Images.SetKeyName(6, "ImportData");
            this.FILE.Images.SetKeyName(7, "MoveTo");
            this.FILE.Images.SetKeyName(8, "Publish");
            this.FILE.Images.SetKeyName(9, "Recycler");
            this.FILE.Images.SetKeyName(10, "Rename");
            this.FILE.Images.SetKeyName(11, "Save");
            this.FILE.Images.SetKeyName(12, "SaveAll");
            this.FILE.Images.SetKeyName(13, "SaveAndChoose");
            this.FILE.Images.SetKeyName(14, "SaveAndExit");
            this.FILE.Images.SetKeyName(15, "SaveAs");
            this.FILE.Images.SetKeyName(16, "Versions");

            // 
            // Neu
            // 
            this.Neu.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.Neu.ImageSize = new System.Drawing.Size(32, 32);
            this.Neu.TransparentColor = System.Drawing.Color.Transparent;

            // 
            // WINCAUS
            // 
            this.WINCAUS.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("WINCAUS.ImageStream")));
            this.WINCAUS.TransparentColor = System.Drawing.Color.Transparent;
            this.WINCAUS.Images.SetKeyName(0, "Akten");
            this.WINCAUS.Images.SetKeyName(1, "Dokumente");
            this.WINCAUS.Images.SetKeyName(2, "DokumentIndex");
            this.WINCAUS.Images.SetKeyName(3, "Personen");
            this.WINCAUS.Images.SetKeyName(4, "Kalender");
            this.WINCAUS.Images.SetKeyName(5, "Aktionen");
            this.WINCAUS.Images.SetKeyName(6, "Bibliothek");
            this.WINCAUS.Images.SetKeyName(7, "Evidenz");

            // 
            // CALENDAR
            // 
            this.CALENDAR.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("CALENDAR.ImageStream")));
            this.CALENDAR.TransparentColor = System.Drawing.Color.Transparent;
            this.CALENDAR.Images.SetKeyName(0, "Calendar");
            this.CALENDAR.Images.SetKeyName(1, "CallBack");
            this.CALENDAR.Images.SetKeyName(2, "Confirm");
            this.CALENDAR.Images.SetKeyName(3, "DateRange");
            this.CALENDAR.Images.SetKeyName(4, "DateTime");
            this.CALENDAR.Images.SetKeyName(5, "DeadlineCalc");
            this.CALENDAR.Images.SetKeyName(6, "DeadlineYellow");
            this.CALENDAR.Images.SetKeyName(7, "DeadlineBlue");
            this.CALENDAR.Images.SetKeyName(8, "DeadlineGray");
            this.CALENDAR.Images.SetKeyName(9, "DeadlineGreen");
            this.CALENDAR.Images.SetKeyName(10, "DeadlineRed");
            this.CALENDAR.Images.SetKeyName(11, "Import");
            this.CALENDAR.Images.SetKeyName(12, "GoTo");
            this.CALENDAR.Images.SetKeyName(13, "Items");
            this.CALENDAR.Images.SetKeyName(14, "LookupToDo");
            this.CALENDAR.Images.SetKeyName(15, "MoveNext");
            this.CALENDAR.Images.SetKeyName(16, "NewItem");
            this.CALENDAR.Images.SetKeyName(17, "NewToDo");
            this.CALENDAR.Images.SetKeyName(18, "NextSeven");
            this.CALENDAR.Images.SetKeyName(19, "Open");
            this.CALENDAR.Images.SetKeyName(20, "Publish");
            this.CALENDAR.Images.SetKeyName(21, "Reminder");
            this.CALENDAR.Images.SetKeyName(22, "ReminderActive");
            this.CALENDAR.Images.SetKeyName(23, "ReminderIdle");
            this.CALENDAR.Images.SetKeyName(24, "ReminderStopped");
            this.CALENDAR.Images.SetKeyName(25, "ReminderProperties");
            this.CALENDAR.Images.SetKeyName(26, "SortDown");
            this.CALENDAR.Images.SetKeyName(27, "SortUp");
            this.CALENDAR.Images.SetKeyName(28, "TaskReminder");
            this.CALENDAR.Images.SetKeyName(29, "Today");
            this.CALENDAR.Images.SetKeyName(30, "Todo");
            this.CALENDAR.Images.SetKeyName(31, "TodoAssign");
            this.CALENDAR.Images.SetKeyName(32, "TodoEmpty");
            this.CALENDAR.Images.SetKeyName(33, "TodoFor");
            this.CALENDAR.Images.SetKeyName(34, "TodoReminder");
            this.CALENDAR.Images.SetKeyName(35, "TodoRemove");
            this.CALENDAR.Images.SetKeyName(36, "ViewDay");
            this.CALENDAR.Images.SetKeyName(37, "ViewMonth");
            this.CALENDAR.Images.SetKeyName(38, "ViewWeek");
            this.CALENDAR.Images.SetKeyName(39, "ViewWork");

            // 
            // EDIT
            // 
            this.EDIT.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("EDIT.ImageStream")));
            this.EDIT.TransparentColor = System.Drawing.Color.Transparent;
            this.EDIT.Images.SetKeyName(0, "Copy");
            this.EDIT.Images.SetKeyName(1, "Cut");
            this.EDIT.Images.SetKeyName(2, "Delete");
            this.EDIT.Images.SetKeyName(3, "DeleteRed");
            this.EDIT.Images.SetKeyName(4, "Paste");
            this.EDIT.Images.SetKeyName(5, "SmallDeleteRed");

            // 
            // CONTACT
            // 
            this.CONTACT.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("CONTACT.ImageStream")));
            this.CONTACT.TransparentColor = System.Drawing.Color.Transparent;
            this.CONTACT.Images.SetKeyName(0, "AddBlue");
            this.CONTACT.Images.SetKeyName(1, "AdressBook");
            this.CONTACT.Images.SetKeyName(2, "Counter");
            this.CONTACT.Images.SetKeyName(3, "DeleteBlue");
            this.CONTACT.Images.SetKeyName(4, "DraftBlue");
            this.CONTACT.Images.SetKeyName(5, "Favorites");
            this.CONTACT.Images.SetKeyName(6, "GoToBlue");
            this.CONTACT.Images.SetKeyName(7, "GoToRecent");
            this.CONTACT.Images.SetKeyName(8, "Group");
            this.CONTACT.Images.SetKeyName(9, "LinkToBlue");
            this.CONTACT.Images.SetKeyName(10, "NewBlue");
            this.CONTACT.Images.SetKeyName(11, "OneBlue");
            this.CONTACT.Images.SetKeyName(12, "OpenBlue");
            this.CONTACT.Images.SetKeyName(13, "OpenGray");
            this.CONTACT.Images.SetKeyName(14, "Process");
            this.CONTACT.Images.SetKeyName(15, "Properties");
            this.CONTACT.Images.SetKeyName(16, "Recent");
            this.CONTACT.Images.SetKeyName(17, "SalesOrange");
            this.CONTACT.Images.SetKeyName(18, "SearchBlue");
            this.CONTACT.Images.SetKeyName(19, "SearchTwo");
            this.CONTACT.Images.SetKeyName(20, "Spyglass");
            this.CONTACT.Images.SetKeyName(21, "VCard");
            this.CONTACT.Images.SetKeyName(22, "VCardDownloadBlue");
            this.CONTACT.Images.SetKeyName(23, "VCardDownloadGreen");
            this.CONTACT.Images.SetKeyName(24, "VCardIn");
            this.CONTACT.Images.SetKeyName(25, "VCardOut");
            this.CONTACT.Images.SetKeyName(26, "VCards");
            this.CONTACT.Images.SetKeyName(27, "VCardsDraft");
            this.CONTACT.Images.SetKeyName(28, "Wizard");
            this.CONTACT.Images.SetKeyName(29, "Settings");

            // 
            // FOLDER
            // 
            this.FOLDER.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("FOLDER.ImageStream")));
            this.FOLDER.TransparentColor = System.Drawing.Color.Transparent;
            this.FOLDER.Images.SetKeyName(0, "Add");
            this.FOLDER.Images.SetKeyName(1, "Apply");
            this.FOLDER.Images.SetKeyName(2, "Close");
            this.FOLDER.Images.SetKeyName(3, "Closed");
            this.FOLDER.Images.SetKeyName(4, "ClosedBlue");
            this.FOLDER.Images.SetKeyName(5, "ClosedBrown");
            this.FOLDER.Images.SetKeyName(6, "ClosedGray");
            this.FOLDER.Images.SetKeyName(7, "ClosedGreen");
            this.FOLDER.Images.SetKeyName(8, "ClosedMagenta");
            this.FOLDER.Images.SetKeyName(9, "ClosedOrange");
            this.FOLDER.Images.SetKeyName(10, "ClosedPink");
            this.FOLDER.Images.SetKeyName(11, "ClosedRed");
            this.FOLDER.Images.SetKeyName(12, "ClosedRose");
            this.FOLDER.Images.SetKeyName(13, "Committed");
            this.FOLDER.Images.SetKeyName(14, "ContactGray");
            this.FOLDER.Images.SetKeyName(15, "CopyTo");
            this.FOLDER.Images.SetKeyName(16, "Counter");
            this.FOLDER.Images.SetKeyName(17, "DeadLine");
            this.FOLDER.Images.SetKeyName(18, "Delete");
            this.FOLDER.Images.SetKeyName(19, "Document");
            this.FOLDER.Images.SetKeyName(20, "Duplicate");
            this.FOLDER.Images.SetKeyName(21, "Error");
            this.FOLDER.Images.SetKeyName(22, "Favorites");
            this.FOLDER.Images.SetKeyName(23, "Folders");
            this.FOLDER.Images.SetKeyName(24, "Goto");
            this.FOLDER.Images.SetKeyName(25, "GotoContactGray");
            this.FOLDER.Images.SetKeyName(26, "GotoContactGreen");
            this.FOLDER.Images.SetKeyName(27, "GotoHome");
            this.FOLDER.Images.SetKeyName(28, "GotoPublic");
            this.FOLDER.Images.SetKeyName(29, "GotoRecent");
            this.FOLDER.Images.SetKeyName(30, "Home");
            this.FOLDER.Images.SetKeyName(31, "In");
            this.FOLDER.Images.SetKeyName(32, "InBox");
            this.FOLDER.Images.SetKeyName(33, "Link");
            this.FOLDER.Images.SetKeyName(34, "LinkTo");
            this.FOLDER.Images.SetKeyName(35, "New");
            this.FOLDER.Images.SetKeyName(36, "Move");
            this.FOLDER.Images.SetKeyName(37, "MoveInto");
            this.FOLDER.Images.SetKeyName(38, "Open");
            this.FOLDER.Images.SetKeyName(39, "OpenFolder");
            this.FOLDER.Images.SetKeyName(40, "Out");
            this.FOLDER.Images.SetKeyName(41, "OutBox");
            this.FOLDER.Images.SetKeyName(42, "Properties");
            this.FOLDER.Images.SetKeyName(43, "QuickAccess");
            this.FOLDER.Images.SetKeyName(44, "Spyglass");
            this.FOLDER.Images.SetKeyName(45, "Recent");
            this.FOLDER.Images.SetKeyName(46, "RecentNew");
            this.FOLDER.Images.SetKeyName(47, "RecentOpen");
            this.FOLDER.Images.SetKeyName(48, "Refresh");
            this.FOLDER.Images.SetKeyName(49, "Rename");
            this.FOLDER.Images.SetKeyName(50, "Search");
            this.FOLDER.Images.SetKeyName(51, "Statistik");
            this.FOLDER.Images.SetKeyName(52, "ValidationNOK");
            this.FOLDER.Images.SetKeyName(53, "ValidationOK");
            this.FOLDER.Images.SetKeyName(54, "Warning");
            this.FOLDER.Images.SetKeyName(55, "WatchedFolder");
            this.FOLDER.Images.SetKeyName(56, "Wizard");

            // 
            // DOCUMENT
            // 
            this.DOCUMENT.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("DOCUMENT.ImageStream")));
            this.DOCUMENT.TransparentColor = System.Drawing.Color.Transparent;
            this.DOCUMENT.Images.SetKeyName(0, "Check");
            this.DOCUMENT.Images.SetKeyName(1, "Commit");
            this.DOCUMENT.Images.SetKeyName(2, "ContactBlue");
            this.DOCUMENT.Images.SetKeyName(3, "ContactGray");
            this.DOCUMENT.Images.SetKeyName(4, "ContactGreen");
            this.DOCUMENT.Images.SetKeyName(5, "ContactOrange");
            this.DOCUMENT.Images.SetKeyName(6, "ContactRed");
            this.DOCUMENT.Images.SetKeyName(7, "Cover");
            this.DOCUMENT.Images.SetKeyName(8, "Create");
            this.DOCUMENT.Images.SetKeyName(9, "CreateNew");
            this.DOCUMENT.Images.SetKeyName(10, "Delete");
            this.DOCUMENT.Images.SetKeyName(11, "DownloadBlue");
            this.DOCUMENT.Images.SetKeyName(12, "DownloadMagenta");
            this.DOCUMENT.Images.SetKeyName(13, "Draft");
            this.DOCUMENT.Images.SetKeyName(14, "EMail");
            this.DOCUMENT.Images.SetKeyName(15, "Editing");
            this.DOCUMENT.Images.SetKeyName(16, "Empty");
            this.DOCUMENT.Images.SetKeyName(17, "ExportPDF");
            this.DOCUMENT.Images.SetKeyName(18, "ExportXPS");
            this.DOCUMENT.Images.SetKeyName(19, "Favorites");
            this.DOCUMENT.Images.SetKeyName(20, "FromContactBlue");
            this.DOCUMENT.Images.SetKeyName(21, "FromContactGray");
            this.DOCUMENT.Images.SetKeyName(22, "FromContactGreen");
            this.DOCUMENT.Images.SetKeyName(23, "FromContactOrange");
            this.DOCUMENT.Images.SetKeyName(24, "FromContactRed");
            this.DOCUMENT.Images.SetKeyName(25, "In");
            this.DOCUMENT.Images.SetKeyName(26, "Invalid");
            this.DOCUMENT.Images.SetKeyName(27, "Lookup");
            this.DOCUMENT.Images.SetKeyName(28, "New");
            this.DOCUMENT.Images.SetKeyName(29, "NewPDF");
            this.DOCUMENT.Images.SetKeyName(30, "NewText");
            this.DOCUMENT.Images.SetKeyName(31, "NewXPS");
            this.DOCUMENT.Images.SetKeyName(32, "Open");
            this.DOCUMENT.Images.SetKeyName(33, "Out");
            this.DOCUMENT.Images.SetKeyName(34, "Priority");
            this.DOCUMENT.Images.SetKeyName(35, "Properties");
            this.DOCUMENT.Images.SetKeyName(36, "QuickAccess");
            this.DOCUMENT.Images.SetKeyName(37, "Recent");
            this.DOCUMENT.Images.SetKeyName(38, "Refresh");
            this.DOCUMENT.Images.SetKeyName(39, "RefreshAll");
            this.DOCUMENT.Images.SetKeyName(40, "Search");
            this.DOCUMENT.Images.SetKeyName(41, "Signature");
            this.DOCUMENT.Images.SetKeyName(42, "Settings");
            this.DOCUMENT.Images.SetKeyName(43, "Shortcut");
            this.DOCUMENT.Images.SetKeyName(44, "Text");
            this.DOCUMENT.Images.SetKeyName(45, "ThreeDocuments");
            this.DOCUMENT.Images.SetKeyName(46, "TwoDocuments");
            this.DOCUMENT.Images.SetKeyName(47, "ToContactBlue");
            this.DOCUMENT.Images.SetKeyName(48, "ToContactGray");
            this.DOCUMENT.Images.SetKeyName(49, "ToContactGreen");
            this.DOCUMENT.Images.SetKeyName(50, "ToContactOrange");
            this.DOCUMENT.Images.SetKeyName(51, "ToContactRed");
            this.DOCUMENT.Images.SetKeyName(52, "Unknown");
            this.DOCUMENT.Images.SetKeyName(53, "UploadBlue");
            this.DOCUMENT.Images.SetKeyName(54, "UploadMagenta");

            // 
            // OFFICE
            // 
            this.OFFICE.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("OFFICE.ImageStream")));
            this.OFFICE.TransparentColor = System.Drawing.Color.Transparent;
            this.OFFICE.Images.SetKeyName(0, "AddAttachment");
            this.OFFICE.Images.SetKeyName(1, "Attachment");
            this.OFFICE.Images.SetKeyName(2, "Bcc");
            this.OFFICE.Images.SetKeyName(3, "Comment");
            this.OFFICE.Images.SetKeyName(4, "Contact");
            this.OFFICE.Images.SetKeyName(5, "CreateEMail");
            this.OFFICE.Images.SetKeyName(6, "EMail");
            this.OFFICE.Images.SetKeyName(7, "EMailAttachment");
            this.OFFICE.Images.SetKeyName(8, "EMailFolder");
            this.OFFICE.Images.SetKeyName(9, "EMailFolderIn");
            this.OFFICE.Images.SetKeyName(10, "EMailFolderOut");
            this.OFFICE.Images.SetKeyName(11, "EMailIn");
            this.OFFICE.Images.SetKeyName(12, "EMailsIn");
            this.OFFICE.Images.SetKeyName(13, "EMailOut");
            this.OFFICE.Images.SetKeyName(14, "EMailSettings");
            this.OFFICE.Images.SetKeyName(15, "Memo");
            this.OFFICE.Images.SetKeyName(16, "NewAttachment");
            this.OFFICE.Images.SetKeyName(17, "NewComment");
            this.OFFICE.Images.SetKeyName(18, "NewComment");
            this.OFFICE.Images.SetKeyName(19, "NewEMail");
            this.OFFICE.Images.SetKeyName(20, "NewMemo");
            this.OFFICE.Images.SetKeyName(21, "Outlook2013");
            this.OFFICE.Images.SetKeyName(22, "OutlookCreate");
            this.OFFICE.Images.SetKeyName(23, "Send");
            this.OFFICE.Images.SetKeyName(24, "SendAll");
            this.OFFICE.Images.SetKeyName(25, "Signature");
            this.OFFICE.Images.SetKeyName(26, "Word2003");
            this.OFFICE.Images.SetKeyName(27, "Word2013");
            this.OFFICE.Images.SetKeyName(28, "XPS");

            // 
            // COMMON
            // 
            this.COMMON.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("COMMON.ImageStream")));
            this.COMMON.TransparentColor = System.Drawing.Color.Transparent;
            this.COMMON.Images.SetKeyName(0, "ApplyRule");
            this.COMMON.Images.SetKeyName(1, "Assist");
            this.COMMON.Images.SetKeyName(2, "Attachment");
            this.COMMON.Images.SetKeyName(3, "BarGraph");
            this.COMMON.Images.SetKeyName(4, "Calculate");
            this.COMMON.Images.SetKeyName(5, "Category");
            this.COMMON.Images.SetKeyName(6, "CrossHair");
            this.COMMON.Images.SetKeyName(7, "CheckOut");
            this.COMMON.Images.SetKeyName(8, "CheckOutGreen");
            this.COMMON.Images.SetKeyName(9, "CheckOutUndo");
            this.COMMON.Images.SetKeyName(10, "CheckOutUndoGray");
            this.COMMON.Images.SetKeyName(11, "CheckOutUndoGreen");
            this.COMMON.Images.SetKeyName(12, "Designer");
            this.COMMON.Images.SetKeyName(13, "Document");
            this.COMMON.Images.SetKeyName(14, "Elipsis");
            this.COMMON.Images.SetKeyName(15, "Eraser");
            this.COMMON.Images.SetKeyName(16, "HashTag");
            this.COMMON.Images.SetKeyName(17, "Info");
            this.COMMON.Images.SetKeyName(18, "Lookup");
            this.COMMON.Images.SetKeyName(19, "LastSearch");
            this.COMMON.Images.SetKeyName(20, "New");
            this.COMMON.Images.SetKeyName(21, "NewSearch");
            this.COMMON.Images.SetKeyName(22, "Ok");
            this.COMMON.Images.SetKeyName(23, "Options");
            this.COMMON.Images.SetKeyName(24, "PieGraph");
            this.COMMON.Images.SetKeyName(25, "Properties");
            this.COMMON.Images.SetKeyName(26, "Rights");
            this.COMMON.Images.SetKeyName(27, "Rss");
            this.COMMON.Images.SetKeyName(28, "Scanner");
            this.COMMON.Images.SetKeyName(29, "ScreenShot");
            this.COMMON.Images.SetKeyName(30, "Service");
            this.COMMON.Images.SetKeyName(31, "Sigma");
            this.COMMON.Images.SetKeyName(32, "SigmaSmall");
            this.COMMON.Images.SetKeyName(33, "StartPage");
            this.COMMON.Images.SetKeyName(34, "Time");
            this.COMMON.Images.SetKeyName(35, "Translate");
            this.COMMON.Images.SetKeyName(36, "Web");
            this.COMMON.Images.SetKeyName(37, "WebLink");
            this.COMMON.Images.SetKeyName(38, "Wizard");

            // 
            // PHONE
            // 
            this.PHONE.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("PHONE.ImageStream")));
            this.PHONE.TransparentColor = System.Drawing.Color.Transparent;
            this.PHONE.Images.SetKeyName(0, "Contact");
            this.PHONE.Images.SetKeyName(1, "Dialer");
            this.PHONE.Images.SetKeyName(2, "In");
            this.PHONE.Images.SetKeyName(3, "New");
            this.PHONE.Images.SetKeyName(4, "NewCall");
            this.PHONE.Images.SetKeyName(5, "Open");
            this.PHONE.Images.SetKeyName(6, "Out");
            this.PHONE.Images.SetKeyName(7, "OutRight");
            this.PHONE.Images.SetKeyName(8, "Phone");
            this.PHONE.Images.SetKeyName(9, "Recent");
            this.PHONE.Images.SetKeyName(10, "Redirect");
            this.PHONE.Images.SetKeyName(11, "Transfer");

            // 
            // VIEW
            // 
            this.VIEW.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("VIEW.ImageStream")));
            this.VIEW.TransparentColor = System.Drawing.Color.Transparent;
            this.VIEW.Images.SetKeyName(0, "ChangeView");
            this.VIEW.Images.SetKeyName(1, "Details");
            this.VIEW.Images.SetKeyName(2, "DetailsPreview");
            this.VIEW.Images.SetKeyName(3, "DetailsPlus");
            this.VIEW.Images.SetKeyName(4, "DetailsMinus");
            this.VIEW.Images.SetKeyName(5, "Folders");
            this.VIEW.Images.SetKeyName(6, "GroupingOff");
            this.VIEW.Images.SetKeyName(7, "GroupingOn");
            this.VIEW.Images.SetKeyName(8, "Preview");
            this.VIEW.Images.SetKeyName(9, "Refresh");
            this.VIEW.Images.SetKeyName(10, "RefreshAll");
            this.VIEW.Images.SetKeyName(11, "RefreshBlue");
            this.VIEW.Images.SetKeyName(12, "ResetView");
            this.VIEW.Images.SetKeyName(13, "TaskPane");
            this.VIEW.Images.SetKeyName(14, "ZoomIn");
            this.VIEW.Images.SetKeyName(15, "ZoomOut");
            this.VIEW.Images.SetKeyName(16, "BottomUp");
            this.VIEW.Images.SetKeyName(17, "LeftToRight");
            this.VIEW.Images.SetKeyName(18, "RightToLeft");
            this.VIEW.Images.SetKeyName(19, "TopDown");
            this.VIEW.Images.SetKeyName(20, "Float");
            this.VIEW.Images.SetKeyName(21, "Sorting");
            this.VIEW.Images.SetKeyName(22, "Tiled");
            this.VIEW.Images.SetKeyName(23, "ToDoList");
            this.VIEW.Images.SetKeyName(24, "ListView");
            this.VIEW.Images.SetKeyName(25, "TreeView");
            this.VIEW.Images.SetKeyName(26, "Sync");
            this.VIEW.Images.SetKeyName(27, "Grid");
            this.VIEW.Images.SetKeyName(28, "SnapToGrid");

            // 
            // FLAGS
            // 
            this.FLAGS.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("FLAGS.ImageStream")));
            this.FLAGS.TransparentColor = System.Drawing.Color.Transparent;
            this.FLAGS.Images.SetKeyName(0, "Blue");
            this.FLAGS.Images.SetKeyName(1, "Red");

            // 
            // FILTER
            // 
            this.FILTER.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("FILTER.ImageStream")));
            this.FILTER.TransparentColor = System.Drawing.Color.Transparent;
            this.FILTER.Images.SetKeyName(0, "Filter");

            // 
            // STATES
            // 
            this.STATES.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("STATES.ImageStream")));
            this.STATES.TransparentColor = System.Drawing.Color.Transparent;
            this.STATES.Images.SetKeyName(0, "ChangeCheckCommit");
            this.STATES.Images.SetKeyName(1, "ChangeCheckDraft");
            this.STATES.Images.SetKeyName(2, "Check");
            this.STATES.Images.SetKeyName(3, "Commit");
            this.STATES.Images.SetKeyName(4, "In");
            this.STATES.Images.SetKeyName(5, "Invalid");
            this.STATES.Images.SetKeyName(6, "Out");
            this.STATES.Images.SetKeyName(7, "Recycle");
            this.STATES.Images.SetKeyName(8, "Draft");
            this.STATES.Images.SetKeyName(9, "PriorityHigh");
            this.STATES.Images.SetKeyName(10, "Process");
            this.STATES.Images.SetKeyName(11, "ProcessSmallBlue");
            this.STATES.Images.SetKeyName(12, "Reject");
            this.STATES.Images.SetKeyName(13, "SmallUnknown");
            this.STATES.Images.SetKeyName(14, "Unknown");
            this.STATES.Images.SetKeyName(15, "Validate");

            // 
            // TICKETS
            // 
            this.TICKETS.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TICKETS.ImageStream")));
            this.TICKETS.TransparentColor = System.Drawing.Color.Transparent;
            this.TICKETS.Images.SetKeyName(0, "Assign");
            this.TICKETS.Images.SetKeyName(1, "Copy");
            this.TICKETS.Images.SetKeyName(2, "CustomerIdea");
            this.TICKETS.Images.SetKeyName(3, "Error");
            this.TICKETS.Images.SetKeyName(4, "Improvement");
            this.TICKETS.Images.SetKeyName(5, "New");
            this.TICKETS.Images.SetKeyName(6, "Ticket");
            this.TICKETS.Images.SetKeyName(7, "StatusChange");
            this.TICKETS.Images.SetKeyName(8, "StepAntwort");
            this.TICKETS.Images.SetKeyName(9, "StepComment");
            this.TICKETS.Images.SetKeyName(10, "StepDocument");
            this.TICKETS.Images.SetKeyName(11, "StepFrage");
            this.TICKETS.Images.SetKeyName(12, "StepJob");
            this.TICKETS.Images.SetKeyName(13, "StepMail");
            this.TICKETS.Images.SetKeyName(14, "StepNews");
            this.TICKETS.Images.SetKeyName(15, "StepPhone");
            this.TICKETS.Images.SetKeyName(16, "StepProcess");
            this.TICKETS.Images.SetKeyName(17, "StepTest");
            this.TICKETS.Images.SetKeyName(18, "LB_Open");
            this.TICKETS.Images.SetKeyName(19, "LB_OpenFor");
            this.TICKETS.Images.SetKeyName(20, "LB_OpenFrom");
            this.TICKETS.Images.SetKeyName(21, "LB_Read");

            // 
            // ARROWS
            // 
            this.ARROWS.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ARROWS.ImageStream")));
            this.ARROWS.TransparentColor = System.Drawing.Color.Transparent;
            this.ARROWS.Images.SetKeyName(0, "Down");
            this.ARROWS.Images.SetKeyName(1, "DownMagenta");
            this.ARROWS.Images.SetKeyName(2, "DownPage");
            this.ARROWS.Images.SetKeyName(3, "EndPage");
            this.ARROWS.Images.SetKeyName(4, "NextPage");
            this.ARROWS.Images.SetKeyName(5, "PreviousPage");
            this.ARROWS.Images.SetKeyName(6, "TopPage");
            this.ARROWS.Images.SetKeyName(7, "Left");
            this.ARROWS.Images.SetKeyName(8, "LeftGreen");
            this.ARROWS.Images.SetKeyName(9, "LeftMagenta");
            this.ARROWS.Images.SetKeyName(10, "LeftRight");
            this.ARROWS.Images.SetKeyName(11, "Right");
            this.ARROWS.Images.SetKeyName(12, "RightGreen");
            this.ARROWS.Images.SetKeyName(13, "RightMagenta");
            this.ARROWS.Images.SetKeyName(14, "SortDown");
            this.ARROWS.Images.SetKeyName(15, "SortUp");
            this.ARROWS.Images.SetKeyName(16, "SortUpDown");
            this.ARROWS.Images.SetKeyName(17, "Up");
            this.ARROWS.Images.SetKeyName(18, "UpMagenta");
            this.ARROWS.Images.SetKeyName(19, "UpPage");

            // 
            // ACTIONS
            // 
            this.ACTIONS.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ACTIONS.ImageStream")));
            this.ACTIONS.TransparentColor = System.Drawing.Color.Transparent;
            this.ACTIONS.Images.SetKeyName(0, "Action");
            this.ACTIONS.Images.SetKeyName(1, "Draft");
            this.ACTIONS.Images.SetKeyName(2, "Favorites");
            this.ACTIONS.Images.SetKeyName(3, "Journal");
            this.ACTIONS.Images.SetKeyName(4, "Link");
            this.ACTIONS.Images.SetKeyName(5, "New");
            this.ACTIONS.Images.SetKeyName(6, "NewProfit");
            this.ACTIONS.Images.SetKeyName(7, "NewProfitDoc");
            this.ACTIONS.Images.SetKeyName(8, "Open");
            this.ACTIONS.Images.SetKeyName(9, "Profit");
            this.ACTIONS.Images.SetKeyName(10, "ProfitDoc");
            this.ACTIONS.Images.SetKeyName(11, "Properties");
            this.ACTIONS.Images.SetKeyName(12, "Release");
            this.ACTIONS.Images.SetKeyName(13, "Search");

            // 
            // STEPS
            // 
            this.STEPS.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("STEPS.ImageStream")));
            this.STEPS.TransparentColor = System.Drawing.Color.Transparent;
            this.STEPS.Images.SetKeyName(0, "Profiles");
            this.STEPS.Images.SetKeyName(1, "QuickSteps");
            this.STEPS.Images.SetKeyName(2, "Step");
            this.STEPS.Images.SetKeyName(3, "Apply");

            // 
            // TABLE
            // 
            this.TABLE.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TABLE.ImageStream")));
            this.TABLE.TransparentColor = System.Drawing.Color.Transparent;
            this.TABLE.Images.SetKeyName(0, "Table");
            this.TABLE.Images.SetKeyName(1, "DeleteGray");
            this.TABLE.Images.SetKeyName(2, "DeleteTable");
            this.TABLE.Images.SetKeyName(3, "ExportPDF");
            this.TABLE.Images.SetKeyName(4, "ExportTXT");
            this.TABLE.Images.SetKeyName(5, "ExportXLS");
            this.TABLE.Images.SetKeyName(6, "ExportXML");

            // 
            // DATABASE
            // 
            this.DATABASE.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("DATABASE.ImageStream")));
            this.DATABASE.TransparentColor = System.Drawing.Color.Transparent;
            this.DATABASE.Images.SetKeyName(0, "Apply");
            this.DATABASE.Images.SetKeyName(1, "ApplyFolder");
            this.DATABASE.Images.SetKeyName(2, "ApplyFolderOffline");
            this.DATABASE.Images.SetKeyName(3, "ApplyOffline");
            this.DATABASE.Images.SetKeyName(4, "BulkRemove");
            this.DATABASE.Images.SetKeyName(5, "Cancel");
            this.DATABASE.Images.SetKeyName(6, "CancelFolder");
            this.DATABASE.Images.SetKeyName(7, "CancelFolderOffline");
            this.DATABASE.Images.SetKeyName(8, "CancelOffline");
            this.DATABASE.Images.SetKeyName(9, "DataBase");
            this.DATABASE.Images.SetKeyName(10, "DataBaseOffline");
            this.DATABASE.Images.SetKeyName(11, "ExportFolder");
            this.DATABASE.Images.SetKeyName(12, "ExportFolderOffline");
            this.DATABASE.Images.SetKeyName(13, "ExportTable");
            this.DATABASE.Images.SetKeyName(14, "ExportTableOffline");
            this.DATABASE.Images.SetKeyName(15, "ImportFolder");
            this.DATABASE.Images.SetKeyName(16, "ImportFolderOffline");
            this.DATABASE.Images.SetKeyName(17, "ImportTable");
            this.DATABASE.Images.SetKeyName(18, "ImportTableOffline");
            this.DATABASE.Images.SetKeyName(19, "OffOnline");
            this.DATABASE.Images.SetKeyName(20, "OnOffline");
            this.DATABASE.Images.SetKeyName(21, "Wizard");
            this.DATABASE.Images.SetKeyName(22, "WizardOffline");

            // 
            // NOTES
            // 
            this.NOTES.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("NOTES.ImageStream")));
            this.NOTES.TransparentColor = System.Drawing.Color.Transparent;
            this.NOTES.Images.SetKeyName(0, "NewNote");
            this.NOTES.Images.SetKeyName(1, "Note");
            this.NOTES.Images.SetKeyName(2, "NotePinned");
            this.NOTES.Images.SetKeyName(3, "Blue");
            this.NOTES.Images.SetKeyName(4, "Gray");
            this.NOTES.Images.SetKeyName(5, "Green");
            this.NOTES.Images.SetKeyName(6, "Magenta");
            this.NOTES.Images.SetKeyName(7, "Peach");
            this.NOTES.Images.SetKeyName(8, "Rose");
            this.NOTES.Images.SetKeyName(9, "Steel");
            this.NOTES.Images.SetKeyName(10, "White");
            this.NOTES.Images.SetKeyName(11, "Yellow");

            // 
            // DIALOG
            // 
            this.DIALOG.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("DIALOG.ImageStream")));
            this.DIALOG.TransparentColor = System.Drawing.Color.Transparent;
            this.DIALOG.Images.SetKeyName(0, "Help");
            this.DIALOG.Images.SetKeyName(1, "Warning");
            this.DIALOG.Images.SetKeyName(2, "Info");
            this.DIALOG.Images.SetKeyName(3, "Error");
            this.DIALOG.Images.SetKeyName(4, "HelpHP");
            this.DIALOG.Images.SetKeyName(5, "OK");

            // 
            // REPORTS
            // 
            this.REPORTS.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("REPORTS.ImageStream")));
            this.REPORTS.TransparentColor = System.Drawing.Color.Transparent;
            this.REPORTS.Images.SetKeyName(0, "Action");
            this.REPORTS.Images.SetKeyName(1, "ExportTXT");
            this.REPORTS.Images.SetKeyName(2, "Journal");
            this.REPORTS.Images.SetKeyName(3, "Link");
            this.REPORTS.Images.SetKeyName(4, "New");
            this.REPORTS.Images.SetKeyName(5, "Release");
            this.REPORTS.Images.SetKeyName(6, "Search");

            // 
            // FILEEXTENSION
            // 
            this.FILEEXTENSION.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.FILEEXTENSION.ImageSize = new System.Drawing.Size(32, 32);
            this.FILEEXTENSION.TransparentColor = System.Drawing.Color.Transparent;

            // 
            // MICROSOFT
            // 
            this.MICROSOFT.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("MICROSOFT.ImageStream")));
            this.MICROSOFT.TransparentColor = System.Drawing.Color.Transparent;
            this.MICROSOFT.Images.SetKeyName(0, "Azure");
            this.MICROSOFT.Images.SetKeyName(1, "Exchange2013");
            this.MICROSOFT.Images.SetKeyName(2, "Outlook2013");
            this.MICROSOFT.Images.SetKeyName(3, "OutlookSync");
            this.MICROSOFT.Images.SetKeyName(4, "SharePort");

            // 
            // WINDOWS
            // 
            this.WINDOWS.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("WINDOWS.ImageStream")));
            this.WINDOWS.TransparentColor = System.Drawing.Color.Transparent;
            this.WINDOWS.Images.SetKeyName(0, "Administration");
            this.WINDOWS.Images.SetKeyName(1, "Administration7");
            this.WINDOWS.Images.SetKeyName(2, "Cmd");
            this.WINDOWS.Images.SetKeyName(3, "Computer");
            this.WINDOWS.Images.SetKeyName(4, "Computer7");
            this.WINDOWS.Images.SetKeyName(5, "Computers");
            this.WINDOWS.Images.SetKeyName(6, "Computers7");
            this.WINDOWS.Images.SetKeyName(7, "DVD");
            this.WINDOWS.Images.SetKeyName(8, "Explorer");
            this.WINDOWS.Images.SetKeyName(9, "Explorer7");
            this.WINDOWS.Images.SetKeyName(10, "FolderClosed");
            this.WINDOWS.Images.SetKeyName(11, "FolderClosed7");
            this.WINDOWS.Images.SetKeyName(12, "FolderNew");
            this.WINDOWS.Images.SetKeyName(13, "FolderNew7");
            this.WINDOWS.Images.SetKeyName(14, "FolderOpen");
            this.WINDOWS.Images.SetKeyName(15, "FolderOpen7");
            this.WINDOWS.Images.SetKeyName(16, "FolderUnpack");
            this.WINDOWS.Images.SetKeyName(17, "HardDisk");
            this.WINDOWS.Images.SetKeyName(18, "HardDiskSSD");
            this.WINDOWS.Images.SetKeyName(19, "Monitors");
            this.WINDOWS.Images.SetKeyName(20, "Mouse");
            this.WINDOWS.Images.SetKeyName(21, "Mouse7");
            this.WINDOWS.Images.SetKeyName(22, "NAS");
            this.WINDOWS.Images.SetKeyName(23, "NASMedia");
            this.WINDOWS.Images.SetKeyName(24, "Network");
            this.WINDOWS.Images.SetKeyName(25, "Network7");
            this.WINDOWS.Images.SetKeyName(26, "NetworkDrive");
            this.WINDOWS.Images.SetKeyName(27, "Options");
            this.WINDOWS.Images.SetKeyName(28, "Printer");
            this.WINDOWS.Images.SetKeyName(29, "PrinterMulti");
            this.WINDOWS.Images.SetKeyName(30, "Remote");
            this.WINDOWS.Images.SetKeyName(31, "TAPI");
            this.WINDOWS.Images.SetKeyName(32, "ZertifikatOeffentlich");
            this.WINDOWS.Images.SetKeyName(33, "ZertifikatWithPrivateKey");

            // 
            // MONEY
            // 
            this.MONEY.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("MONEY.ImageStream")));
            this.MONEY.TransparentColor = System.Drawing.Color.Transparent;
            this.MONEY.Images.SetKeyName(0, "CashRegister");
            this.MONEY.Images.SetKeyName(1, "ExportSEPA");
            this.MONEY.Images.SetKeyName(2, "ImportSEPA");
            this.MONEY.Images.SetKeyName(3, "MoneyBlue");
            this.MONEY.Images.SetKeyName(4, "MoneyGray");
            this.MONEY.Images.SetKeyName(5, "MoneyGreen");
            this.MONEY.Images.SetKeyName(6, "MoneyMagenta");
            this.MONEY.Images.SetKeyName(7, "MoneyRed");
            this.MONEY.Images.SetKeyName(8, "NewBlue");
            this.MONEY.Images.SetKeyName(9, "NewBluePeriodic");
            this.MONEY.Images.SetKeyName(10, "NewGray");
            this.MONEY.Images.SetKeyName(11, "NewGreen");
            this.MONEY.Images.SetKeyName(12, "NewMagenta");
            this.MONEY.Images.SetKeyName(13, "NewRed");
            this.MONEY.Images.SetKeyName(14, "NoteBlue");
            this.MONEY.Images.SetKeyName(15, "NoteGray");
            this.MONEY.Images.SetKeyName(16, "NoteGreen");
            this.MONEY.Images.SetKeyName(17, "NoteMagenta");
            this.MONEY.Images.SetKeyName(18, "NoteRed");
            this.MONEY.Images.SetKeyName(19, "NotesRed");
            this.MONEY.Images.SetKeyName(20, "Interest");

            // 
            // PRINT
            // 
            this.PRINT.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("PRINT.ImageStream")));
            this.PRINT.TransparentColor = System.Drawing.Color.Transparent;
            this.PRINT.Images.SetKeyName(0, "Etiketten");
            this.PRINT.Images.SetKeyName(1, "EtikettenSend");
            this.PRINT.Images.SetKeyName(2, "EtikettenSheet");
            this.PRINT.Images.SetKeyName(3, "Options");
            this.PRINT.Images.SetKeyName(4, "PagePreview");
            this.PRINT.Images.SetKeyName(5, "Print");
            this.PRINT.Images.SetKeyName(6, "PrintQuick");
            this.PRINT.Images.SetKeyName(7, "Orientation");
            this.PRINT.Images.SetKeyName(8, "Portrait");
            this.PRINT.Images.SetKeyName(9, "Landscape");
            this.PRINT.Images.SetKeyName(10, "ChangeOrientation");

            // 
            // LIBRARY
            // 
            this.LIBRARY.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("LIBRARY.ImageStream")));
            this.LIBRARY.TransparentColor = System.Drawing.Color.Transparent;
            this.LIBRARY.Images.SetKeyName(0, "BookBlue");
            this.LIBRARY.Images.SetKeyName(1, "Books");
            this.LIBRARY.Images.SetKeyName(2, "BookSearch");

            // 
            // CALNETEC
            // 
            this.CALNETEC.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("CALNETEC.ImageStream")));
            this.CALNETEC.TransparentColor = System.Drawing.Color.Transparent;
            this.CALNETEC.Images.SetKeyName(0, "CALNETEC");
            this.CALNETEC.Images.SetKeyName(1, "WinCausNet");
            this.CALNETEC.Images.SetKeyName(2, "WinCausLinks");
            this.CALNETEC.Images.SetKeyName(3, "WinCausNews");

            // 
            // LOCKING
            // 
            this.LOCKING.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("LOCKING.ImageStream")));
            this.LOCKING.TransparentColor = System.Drawing.Color.Transparent;
            this.LOCKING.Images.SetKeyName(0, "License");
            this.LOCKING.Images.SetKeyName(1, "Lock");
            this.LOCKING.Images.SetKeyName(2, "LockKey");
            this.LOCKING.Images.SetKeyName(3, "UnLock");
            this.LOCKING.Images.SetKeyName(4, "PasswordNew");
            this.LOCKING.Images.SetKeyName(5, "Password");
            this.LOCKING.Images.SetKeyName(6, "PasswordRight");

            // 
            // DOCKING
            // 
            this.DOCKING.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("DOCKING.ImageStream")));
            this.DOCKING.TransparentColor = System.Drawing.Color.Transparent;
            this.DOCKING.Images.SetKeyName(0, "Thumb");
            this.DOCKING.Images.SetKeyName(1, "ThumbOff");
            this.DOCKING.Images.SetKeyName(2, "ThumbOn");

            // 
            // TIMEKEEPING
            // 
            this.TIMEKEEPING.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TIMEKEEPING.ImageStream")));
            this.TIMEKEEPING.TransparentColor = System.Drawing.Color.Transparent;
            this.TIMEKEEPING.Images.SetKeyName(0, "Admin");
            this.TIMEKEEPING.Images.SetKeyName(1, "Bag");
            this.TIMEKEEPING.Images.SetKeyName(2, "Clock");
            this.TIMEKEEPING.Images.SetKeyName(3, "ClockOld");
            this.TIMEKEEPING.Images.SetKeyName(4, "ClockStart");
            this.TIMEKEEPING.Images.SetKeyName(5, "ClockStop");
            this.TIMEKEEPING.Images.SetKeyName(6, "Coffee");
            this.TIMEKEEPING.Images.SetKeyName(7, "Cup");
            this.TIMEKEEPING.Images.SetKeyName(8, "Cutlery");
            this.TIMEKEEPING.Images.SetKeyName(9, "Doctor");
            this.TIMEKEEPING.Images.SetKeyName(10, "Palmtree");
            this.TIMEKEEPING.Images.SetKeyName(11, "Refresh");
            this.TIMEKEEPING.Images.SetKeyName(12, "RefreshOff");

            // 
            // DOWNLOAD
            // 
            this.DOWNLOAD.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("DOWNLOAD.ImageStream")));
            this.DOWNLOAD.TransparentColor = System.Drawing.Color.Transparent;
            this.DOWNLOAD.Images.SetKeyName(0, "Document");
            this.DOWNLOAD.Images.SetKeyName(1, "Error");
            this.DOWNLOAD.Images.SetKeyName(2, "List");
            this.DOWNLOAD.Images.SetKeyName(3, "New");
            this.DOWNLOAD.Images.SetKeyName(4, "Ok");
            this.DOWNLOAD.Images.SetKeyName(5, "Properties");
            this.DOWNLOAD.Images.SetKeyName(6, "Recent");
            this.DOWNLOAD.Images.SetKeyName(7, "Save");
            this.DOWNLOAD.Images.SetKeyName(8, "ToDo");
            this.DOWNLOAD.Images.SetKeyName(9, "Web");

            // 
            // BUBBLES
            // 
            this.BUBBLES.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("BUBBLES.ImageStream")));
            this.BUBBLES.TransparentColor = System.Drawing.Color.Transparent;
            this.BUBBLES.Images.SetKeyName(0, "Bubble");
            this.BUBBLES.Images.SetKeyName(1, "Delete");
            this.BUBBLES.Images.SetKeyName(2, "Edit");
            this.BUBBLES.Images.SetKeyName(3, "Next");
            this.BUBBLES.Images.SetKeyName(4, "Previous");
            this.BUBBLES.Images.SetKeyName(5, "ContactOrange");

            // 
            // VERSIONS
            // 
            this.VERSIONS.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("VERSIONS.ImageStream")));
            this.VERSIONS.TransparentColor = System.Drawing.Color.Transparent;
            this.VERSIONS.Images.SetKeyName(0, "CheckIn");
            this.VERSIONS.Images.SetKeyName(1, "CheckInGray");
            this.VERSIONS.Images.SetKeyName(2, "CheckInGreen");
            this.VERSIONS.Images.SetKeyName(3, "CheckOut");
            this.VERSIONS.Images.SetKeyName(4, "CheckOutGray");
            this.VERSIONS.Images.SetKeyName(5, "CheckOutGreen");
            this.VERSIONS.Images.SetKeyName(6, "CheckOutUndo");
            this.VERSIONS.Images.SetKeyName(7, "CheckOutUndoGray");
            this.VERSIONS.Images.SetKeyName(8, "CheckOutUndoGreen");

            // 
            // RESULTS
            // 
            this.RESULTS.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("RESULTS.ImageStream")));
            this.RESULTS.TransparentColor = System.Drawing.Color.Transparent;
            this.RESULTS.Images.SetKeyName(0, "SmallError");

            // 
            // CHECKBOX
            // 
            this.CHECKBOX.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("CHECKBOX.ImageStream")));
            this.CHECKBOX.TransparentColor = System.Drawing.Color.Transparent;
            this.CHECKBOX.Images.SetKeyName(0, "ToggleOff");
            this.CHECKBOX.Images.SetKeyName(1, "ToggleOnBlue");
            this.CHECKBOX.Images.SetKeyName(2, "ToggleOnWhite");

            // 
            // USERS
            // 
            this.USERS.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("USERS.ImageStream")));
            this.USERS.TransparentColor = System.Drawing.Color.Transparent;
            this.USERS.Images.SetKeyName(0, "User");
            this.USERS.Images.SetKeyName(1, "UserTieBlue");
            this.USERS.Images.SetKeyName(2, "UserTieGreen");
            this.USERS.Images.SetKeyName(3, "UserTieOrange");
            this.USERS.Images.SetKeyName(4, "UserTieRed");
            this.USERS.Images.SetKeyName(5, "Connected");
            this.USERS.Images.SetKeyName(6, "Disconnected");

            // 
            // EMAILTRACK
            // 
            this.EMAILTRACK.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("EMAILTRACK.ImageStream")));
            this.EMAILTRACK.TransparentColor = System.Drawing.Color.Transparent;
            this.EMAILTRACK.Images.SetKeyName(0, "Track1");
            this.EMAILTRACK.Images.SetKeyName(1, "Track2");
            this.EMAILTRACK.Images.SetKeyName(2, "Track3");
            this.EMAILTRACK.Images.SetKeyName(3, "Track4");
            this.EMAILTRACK.Images.SetKeyName(4, "Track5");
            this.EMAILTRACK.Images.SetKeyName(5, "Track6");
            this.EMAILTRACK.Images.SetKeyName(6, "Track7");
            this.EMAILTRACK.Images.SetKeyName(7, "Track8");

            // 
            // TEMPLATES
            // 
            this.TEMPLATES.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TEMPLATES.ImageStream")));
            this.TEMPLATES.TransparentColor = System.Drawing.Color.Transparent;
            this.TEMPLATES.Images.SetKeyName(0, "Document");
            this.TEMPLATES.Images.SetKeyName(1, "Draft");
            this.TEMPLATES.Images.SetKeyName(2, "OutBlue");
            this.TEMPLATES.Images.SetKeyName(3, "OutOrange");
            this.TEMPLATES.Images.SetKeyName(4, "Process");
            this.TEMPLATES.Images.SetKeyName(5, "Template");
            this.TEMPLATES.Images.SetKeyName(6, "TextTemplate");
            this.TEMPLATES.Images.SetKeyName(7, "WordDoc");

            // 
            // MESSAGE
            // 
            this.MESSAGE.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("MESSAGE.ImageStream")));
            this.MESSAGE.TransparentColor = System.Drawing.Color.Transparent;
            this.MESSAGE.Images.SetKeyName(0, "Check");
            this.MESSAGE.Images.SetKeyName(1, "Document");
            this.MESSAGE.Images.SetKeyName(2, "Draft");
            this.MESSAGE.Images.SetKeyName(3, "Message");
            this.MESSAGE.Images.SetKeyName(4, "New");
            this.MESSAGE.Images.SetKeyName(5, "Receive");
            this.MESSAGE.Images.SetKeyName(6, "Send");
            this.MESSAGE.Images.SetKeyName(7, "SendAll");
            this.MESSAGE.Images.SetKeyName(8, "Text");
            this.MESSAGE.Images.SetKeyName(9, "ToDo");
            this.MESSAGE.Images.SetKeyName(10, "Transfer");
            this.MESSAGE.Images.SetKeyName(11, "TransferBlue");

            // 
            // DIAGNOSTICS
            // 
            this.DIAGNOSTICS.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("DIAGNOSTICS.ImageStream")));
            this.DIAGNOSTICS.TransparentColor = System.Drawing.Color.Transparent;
            this.DIAGNOSTICS.Images.SetKeyName(0, "Construction");

            // 
            // CARDS
            // 
            this.CARDS.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("CARDS.ImageStream")));
            this.CARDS.TransparentColor = System.Drawing.Color.Transparent;
            this.CARDS.Images.SetKeyName(0, "Export");
            this.CARDS.Images.SetKeyName(1, "Import");

            // 
            // ARCHIV
            // 
            this.ARCHIV.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ARCHIV.ImageStream")));
            this.ARCHIV.TransparentColor = System.Drawing.Color.Transparent;
            this.ARCHIV.Images.SetKeyName(0, "Archiv");
            this.ARCHIV.Images.SetKeyName(1, "ArchivRight");
            this.ARCHIV.Images.SetKeyName(2, "EMail");
            this.ARCHIV.Images.SetKeyName(3, "EMailRight");
            this.ARCHIV.Images.SetKeyName(4, "FileCab");
            this.ARCHIV.Images.SetKeyName(5, "FileCabRight");
            this.ARCHIV.Images.SetKeyName(6, "Box3D");
            this.ARCHIV.Images.SetKeyName(7, "Pack");
            this.ARCHIV.Images.SetKeyName(8, "Restore");
            this.ARCHIV.Images.SetKeyName(9, "UnZip");
            this.ARCHIV.Images.SetKeyName(10, "Zip");
            this.ARCHIV.Images.SetKeyName(11, "ZipIn");
            this.ARCHIV.Images.SetKeyName(12, "ZipMoveIn");
            this.ARCHIV.Images.SetKeyName(13, "ZipMoveOut");
            this.ARCHIV.Images.SetKeyName(14, "ZipOpen");
            this.ARCHIV.Images.SetKeyName(15, "ZipOut");
            this.ARCHIV.Images.SetKeyName(16, "Zipped");

            // 
            // DRAWING
            // 
            this.DRAWING.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("DRAWING.ImageStream")));
            this.DRAWING.TransparentColor = System.Drawing.Color.Transparent;
            this.DRAWING.Images.SetKeyName(0, "ForeGround");
            this.DRAWING.Images.SetKeyName(1, "BackGround");
            this.DRAWING.Images.SetKeyName(2, "BringToFront");
            this.DRAWING.Images.SetKeyName(3, "SendToBack");

            // 
            // NOTIFICATIONS
            // 
            this.NOTIFICATIONS.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("NOTIFICATIONS.ImageStream")));
            this.NOTIFICATIONS.TransparentColor = System.Drawing.Color.Transparent;
            this.NOTIFICATIONS.Images.SetKeyName(0, "Apply");
            this.NOTIFICATIONS.Images.SetKeyName(1, "Assigned");
            this.NOTIFICATIONS.Images.SetKeyName(2, "Check");
            this.NOTIFICATIONS.Images.SetKeyName(3, "ComittAll");
            this.NOTIFICATIONS.Images.SetKeyName(4, "Commit");
            this.NOTIFICATIONS.Images.SetKeyName(5, "Empty");
            this.NOTIFICATIONS.Images.SetKeyName(6, "In");
            this.NOTIFICATIONS.Images.SetKeyName(7, "Message");
            this.NOTIFICATIONS.Images.SetKeyName(8, "Messages");
            this.NOTIFICATIONS.Images.SetKeyName(9, "Out");
            this.NOTIFICATIONS.Images.SetKeyName(10, "Properties");
            this.NOTIFICATIONS.Images.SetKeyName(11, "Reminder");
            this.NOTIFICATIONS.Images.SetKeyName(12, "ReminderBlue");
            this.NOTIFICATIONS.Images.SetKeyName(13, "StartPage");

            // 
            // IMESSAGE
            // 
            this.IMESSAGE.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("IMESSAGE.ImageStream")));
            this.IMESSAGE.TransparentColor = System.Drawing.Color.Transparent;
            this.IMESSAGE.Images.SetKeyName(0, "Admin");
            this.IMESSAGE.Images.SetKeyName(1, "Check");
            this.IMESSAGE.Images.SetKeyName(2, "Document");
            this.IMESSAGE.Images.SetKeyName(3, "Draft");
            this.IMESSAGE.Images.SetKeyName(4, "Forward");
            this.IMESSAGE.Images.SetKeyName(5, "InBox");
            this.IMESSAGE.Images.SetKeyName(6, "Message");
            this.IMESSAGE.Images.SetKeyName(7, "New");
            this.IMESSAGE.Images.SetKeyName(8, "OutBox");
            this.IMESSAGE.Images.SetKeyName(9, "QuickSave");
            this.IMESSAGE.Images.SetKeyName(10, "Receive");
            this.IMESSAGE.Images.SetKeyName(11, "Reply");
            this.IMESSAGE.Images.SetKeyName(12, "ReplyAll");
            this.IMESSAGE.Images.SetKeyName(13, "Send");
            this.IMESSAGE.Images.SetKeyName(14, "SendAll");
            this.IMESSAGE.Images.SetKeyName(15, "Text");
            this.IMESSAGE.Images.SetKeyName(16, "ToDo");
            this.IMESSAGE.Images.SetKeyName(17, "Transfer");
            this.IMESSAGE.Images.SetKeyName(18, "TransferBlue");

            // 
            // IMESSAGEBLUE
            // 
            this.IMESSAGEBLUE.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("IMESSAGEBLUE.ImageStream")));
            this.IMESSAGEBLUE.TransparentColor = System.Drawing.Color.Transparent;
            this.IMESSAGEBLUE.Images.SetKeyName(0, "Admin");
            this.IMESSAGEBLUE.Images.SetKeyName(1, "Check");
            this.IMESSAGEBLUE.Images.SetKeyName(2, "Document");
            this.IMESSAGEBLUE.Images.SetKeyName(3, "Draft");
            this.IMESSAGEBLUE.Images.SetKeyName(4, "Forward");
            this.IMESSAGEBLUE.Images.SetKeyName(5, "InBox");
            this.IMESSAGEBLUE.Images.SetKeyName(6, "Message");
            this.IMESSAGEBLUE.Images.SetKeyName(7, "New");
            this.IMESSAGEBLUE.Images.SetKeyName(8, "OutBox");
            this.IMESSAGEBLUE.Images.SetKeyName(9, "QuickSave");
            this.IMESSAGEBLUE.Images.SetKeyName(10, "Receive");
            this.IMESSAGEBLUE.Images.SetKeyName(11, "Reply");
            this.IMESSAGEBLUE.Images.SetKeyName(12, "ReplyAll");
            this.IMESSAGEBLUE.Images.SetKeyName(13, "Send");
            this.IMESSAGEBLUE.Images.SetKeyName(14, "SendAll");
            this.IMESSAGEBLUE.Images.SetKeyName(15, "Text");
            this.IMESSAGEBLUE.Images.SetKeyName(16, "ToDo");
            this.IMESSAGEBLUE.Images.SetKeyName(17, "Transfer");
            this.IMESSAGEBLUE.Images.SetKeyName(18, "TransferBlue");

            // 
            // FORMAT
            // 
            this.FORMAT.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("FORMAT.ImageStream")));
            this.FORMAT.TransparentColor = System.Drawing.Color.Transparent;
            this.FORMAT.Images.SetKeyName(0, "MarkDown");
            this.FORMAT.Images.SetKeyName(1, "Columns");
            this.FORMAT.Images.SetKeyName(2, "Margins");
            this.FORMAT.Images.SetKeyName(3, "PaperFormat");

            // 
            // GLASSES
            // 
            this.GLASSES.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("GLASSES.ImageStream")));
            this.GLASSES.TransparentColor = System.Drawing.Color.Transparent;
            this.GLASSES.Images.SetKeyName(0, "Form");
        }
        #endregion Component Designer generated code
    }
}
