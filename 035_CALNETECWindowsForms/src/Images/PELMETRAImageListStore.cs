/*
 * Builds an image store out of named partitions, each filled with a resource string looked up as
 * "<Name>.ImagesContent". InitializeComponent creates every partition in the shared components
 * container, then sets its content and name and adds it to Partitions. EmptyPartition and
 * FILEEXTENSION get empty content instead. FILEEXTENSION is filled later, one image at a time, by
 * FILEEXTENSION_KeyNotFound when a requested key begins with an extension prefix.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Windows.Forms;

namespace CALNETEC.Windows.Forms.Images
{
	public class PELMETRAImageListStore : ImageListStore
	{

		private ImageListStorePartition EmptyPartition;
		private ImageListStorePartition COMMON;
		private ImageListStorePartition CHECKBOXES;
		private ImageListStorePartition CALNETEC;
		private ImageListStorePartition LISTVIEW;
		private ImageListStorePartition STATUS;
		private ImageListStorePartition ARROWS;
		private ImageListStorePartition WINDOW;
		private ImageListStorePartition OFFICE;
		private ImageListStorePartition EDITING;
		private ImageListStorePartition FILE;
		private ImageListStorePartition VIEW;
		private ImageListStorePartition MENUS;
		private ImageListStorePartition DOCKING;
		private ImageListStorePartition FLAGS;
		private ImageListStorePartition STATES;
		private ImageListStorePartition PHONE;
		private ImageListStorePartition RESULTS;
		private ImageListStorePartition FORMAT;
		private ImageListStorePartition DOCUMENT;
		private ImageListStorePartition FOLDER;
		private ImageListStorePartition LOCKING;
		private ImageListStorePartition FILTER;
		/// <summary>
		/// Starts with no images; entries appear only as FILEEXTENSION_KeyNotFound supplies them.
		/// </summary>
		private ImageListStorePartition FILEEXTENSION;
		
		
		private ImageListStorePartition TEXT;
		private ImageListStorePartition CALENDAR;
		private ImageListStorePartition CONTACT;
		private ImageListStorePartition MESSAGE;
		private ImageListStorePartition TICKETS;
		private ImageListStorePartition MONEY;
		private ImageListStorePartition STEPS;
		private ImageListStorePartition ACTIONS;
		
		
		private ImageListStorePartition TABLE;
		private ImageListStorePartition DATABASE;
		private ImageListStorePartition NOTES;
		private ImageListStorePartition REFERENCE;
		private ImageListStorePartition DIALOG;
		private ImageListStorePartition REPORTS;
		
		private ImageListStorePartition TABBEDMDI;
		private ImageListStorePartition MICROSOFT;
		private ImageListStorePartition CONTROLS;
		private ImageListStorePartition WINDOWS;		
		private ImageListStorePartition TIMER;
		private ImageListStorePartition TEMPLATES;
		private ImageListStorePartition NOTIFICATIONS;
		
		
		private ImageListStorePartition USERS;
		private ImageListStorePartition GENDERING;
		private ImageListStorePartition SCOPES;
		private ImageListStorePartition TOOLS;
		private ImageListStorePartition PRINT;
		private ImageListStorePartition HINTS;
		private ImageListStorePartition LIBRARY;
		private ImageListStorePartition CHAT;
		private ImageListStorePartition MACROS;
		private ImageListStorePartition TIMEKEEPING;
		private ImageListStorePartition DOWNLOAD;
		private ImageListStorePartition BUBBLES;
		private ImageListStorePartition VERSIONS;
		private ImageListStorePartition DRAWING;
		private ImageListStorePartition CHECKBOX;
		private ImageListStorePartition DATAOBJECT;
		private ImageListStorePartition EMOJIS;
		private ImageListStorePartition SPECIALCHARS;
		private ImageListStorePartition NUMBERS;
		private ImageListStorePartition RIBBONS;
		private ImageListStorePartition COUNTER;
		private ImageListStorePartition JOBS;
		private ImageListStorePartition GLASSES;
		private ImageListStorePartition CARDS;
		private ImageListStorePartition DIAGNOSTICS;
		private ImageListStorePartition CONTACT_XML;

		private ImageListStorePartition ARCHIV;
		private ImageListStorePartition UI;
		private ImageListStorePartition IMESSAGE;
		private ImageListStorePartition IMESSAGEBLUE;
		private ImageListStorePartition CURSOR;

        /// <summary>
        /// Holds every partition created in InitializeComponent, so it must exist before any of
        /// them is constructed.
        /// </summary>
        private System.ComponentModel.IContainer components;
		
		public PELMETRAImageListStore()
		{
			
			InitializeComponent();
		}

		/// <summary>
		/// Adds the store to the caller's container before building partitions; a null container
		/// throws here.
		/// </summary>
		public PELMETRAImageListStore(System.ComponentModel.IContainer yContainer)
		{
			yContainer.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Partitions are added in the order of the Add calls, with COMMON first and EmptyPartition
		/// second, not in field or construction order. Renaming a partition means renaming its
		/// resource key too, because each key is the partition name plus ".ImagesContent".
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();			
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELMETRAImageListStore));
			
			
			this.COMMON = new ImageListStorePartition(this.components);
			this.EmptyPartition = new ImageListStorePartition(this.components);
			this.CHECKBOXES = new ImageListStorePartition(this.components);
			this.CALNETEC = new ImageListStorePartition(this.components);
			this.LISTVIEW = new ImageListStorePartition(this.components);
			this.STATUS = new ImageListStorePartition(this.components);
			this.ARROWS = new ImageListStorePartition(this.components);
			this.WINDOW = new ImageListStorePartition(this.components);
			this.OFFICE = new ImageListStorePartition(this.components);
			this.EDITING = new ImageListStorePartition(this.components);
			this.FILE = new ImageListStorePartition(this.components);
			this.VIEW = new ImageListStorePartition(this.components);
			this.MENUS = new ImageListStorePartition(this.components);
			this.DOCKING = new ImageListStorePartition(this.components);
			this.FLAGS = new ImageListStorePartition(this.components);
			this.STATES = new ImageListStorePartition(this.components);
			this.PHONE = new ImageListStorePartition(this.components);
			this.RESULTS = new ImageListStorePartition(this.components);
			this.FORMAT = new ImageListStorePartition(this.components);
			this.DOCUMENT = new ImageListStorePartition(this.components);
			this.FOLDER = new ImageListStorePartition(this.components);
			this.LOCKING = new ImageListStorePartition(this.components);
			this.FILTER = new ImageListStorePartition(this.components);
			this.FILEEXTENSION = new ImageListStorePartition(this.components);
			this.TEXT = new ImageListStorePartition(this.components);
			this.CALENDAR = new ImageListStorePartition(this.components);
			this.CONTACT = new ImageListStorePartition(this.components);
			this.MESSAGE = new ImageListStorePartition(this.components);
			this.TICKETS = new ImageListStorePartition(this.components);
			this.MONEY = new ImageListStorePartition(this.components);
			this.STEPS = new ImageListStorePartition(this.components);
			this.ACTIONS = new ImageListStorePartition(this.components);
			this.TABLE = new ImageListStorePartition(this.components);
			this.DATABASE = new ImageListStorePartition(this.components);
			this.NOTES = new ImageListStorePartition(this.components);
			this.REFERENCE = new ImageListStorePartition(this.components);
			this.DIALOG = new ImageListStorePartition(this.components);
			this.REPORTS = new ImageListStorePartition(this.components);
			this.TABBEDMDI = new ImageListStorePartition(this.components);
			this.MICROSOFT = new ImageListStorePartition(this.components);
			this.CONTROLS = new ImageListStorePartition(this.components);
			this.WINDOWS = new ImageListStorePartition(this.components);
			this.TIMER = new ImageListStorePartition(this.components);
			this.TEMPLATES = new ImageListStorePartition(this.components);
			this.NOTIFICATIONS = new ImageListStorePartition(this.components);
			this.USERS = new ImageListStorePartition(this.components);
			this.GENDERING = new ImageListStorePartition(this.components);
			this.SCOPES = new ImageListStorePartition(this.components);
			this.TOOLS = new ImageListStorePartition(this.components);
			this.PRINT = new ImageListStorePartition(this.components);
			this.HINTS = new ImageListStorePartition(this.components);
			this.LIBRARY = new ImageListStorePartition(this.components);
			this.CHAT = new ImageListStorePartition(this.components);
			this.MACROS = new ImageListStorePartition(this.components);
			this.TIMEKEEPING = new ImageListStorePartition(this.components);
			this.DOWNLOAD = new ImageListStorePartition(this.components);
			this.BUBBLES = new ImageListStorePartition(this.components);
			this.VERSIONS = new ImageListStorePartition(this.components);
			this.DRAWING = new ImageListStorePartition(this.components);
			this.CHECKBOX = new ImageListStorePartition(this.components);
			this.DATAOBJECT = new ImageListStorePartition(this.components);
			this.EMOJIS = new ImageListStorePartition(this.components);
			this.SPECIALCHARS = new ImageListStorePartition(this.components);
			this.NUMBERS = new ImageListStorePartition(this.components);
			this.RIBBONS = new ImageListStorePartition(this.components);
			this.COUNTER = new ImageListStorePartition(this.components);
			this.JOBS = new ImageListStorePartition(this.components);
			this.GLASSES = new ImageListStorePartition(this.components);
			this.CARDS = new ImageListStorePartition(this.components);
			this.DIAGNOSTICS = new ImageListStorePartition(this.components);
			this.CONTACT_XML = new ImageListStorePartition(this.components);
			this.ARCHIV = new ImageListStorePartition(this.components);
			this.UI = new ImageListStorePartition(this.components);
			this.IMESSAGE = new ImageListStorePartition(this.components);
			this.IMESSAGEBLUE = new ImageListStorePartition(this.components);
			this.CURSOR = new ImageListStorePartition(this.components);
			

			this.COMMON.ImagesContent = resources.GetString("COMMON.ImagesContent");
			this.COMMON.Name = "COMMON";
			this.Partitions.Add(this.COMMON);
			this.EmptyPartition.ImagesContent = "";
			this.EmptyPartition.Name = "EmptyPartition";
			this.Partitions.Add(this.EmptyPartition);
			this.CHECKBOXES.ImagesContent = resources.GetString("CHECKBOXES.ImagesContent");
			this.CHECKBOXES.Name = "CHECKBOXES";
			this.Partitions.Add(this.CHECKBOXES);
			this.CALNETEC.ImagesContent = resources.GetString("CALNETEC.ImagesContent");
			this.CALNETEC.Name = "CALNETEC";
			this.Partitions.Add(this.CALNETEC);
			this.LISTVIEW.ImagesContent = resources.GetString("LISTVIEW.ImagesContent");
			this.LISTVIEW.Name = "LISTVIEW";
			this.Partitions.Add(this.LISTVIEW);
			this.STATUS.ImagesContent = resources.GetString("STATUS.ImagesContent");
			this.STATUS.Name = "STATUS";
			this.Partitions.Add(this.STATUS);
			this.ARROWS.ImagesContent = resources.GetString("ARROWS.ImagesContent");
			this.ARROWS.Name = "ARROWS";
			this.Partitions.Add(this.ARROWS);
			this.WINDOW.ImagesContent = resources.GetString("WINDOW.ImagesContent");
			this.WINDOW.Name = "WINDOW";
			this.Partitions.Add(this.WINDOW);
			this.OFFICE.ImagesContent = resources.GetString("OFFICE.ImagesContent");
			this.OFFICE.Name = "OFFICE";
			this.Partitions.Add(this.OFFICE);
			this.EDITING.ImagesContent = resources.GetString("EDITING.ImagesContent");
			this.EDITING.Name = "EDITING";
			this.Partitions.Add(this.EDITING);
			this.FILE.ImagesContent = resources.GetString("FILE.ImagesContent");
			this.FILE.Name = "FILE";
			this.Partitions.Add(this.FILE);
			this.VIEW.ImagesContent = resources.GetString("VIEW.ImagesContent");
			this.VIEW.Name = "VIEW";
			this.Partitions.Add(this.VIEW);
			this.MENUS.ImagesContent = resources.GetString("MENUS.ImagesContent");
			this.MENUS.Name = "MENUS";
			this.Partitions.Add(this.MENUS);
			this.DOCKING.ImagesContent = resources.GetString("DOCKING.ImagesContent");
			this.DOCKING.Name = "DOCKING";
			this.Partitions.Add(this.DOCKING);
			this.FLAGS.ImagesContent = resources.GetString("FLAGS.ImagesContent");
			this.FLAGS.Name = "FLAGS";
			this.Partitions.Add(this.FLAGS);
			this.STATES.ImagesContent = resources.GetString("STATES.ImagesContent");
			this.STATES.Name = "STATES";
			this.Partitions.Add(this.STATES);
			this.PHONE.ImagesContent = resources.GetString("PHONE.ImagesContent");
			this.PHONE.Name = "PHONE";
			this.Partitions.Add(this.PHONE);
			this.RESULTS.ImagesContent = resources.GetString("RESULTS.ImagesContent");
			this.RESULTS.Name = "RESULTS";
			this.Partitions.Add(this.RESULTS);
			this.FORMAT.ImagesContent = resources.GetString("FORMAT.ImagesContent");
			this.FORMAT.Name = "FORMAT";
			this.Partitions.Add(this.FORMAT);
			this.DOCUMENT.ImagesContent = resources.GetString("DOCUMENT.ImagesContent");
			this.DOCUMENT.Name = "DOCUMENT";
			this.Partitions.Add(this.DOCUMENT);
			this.FOLDER.ImagesContent = resources.GetString("FOLDER.ImagesContent");
			this.FOLDER.Name = "FOLDER";
			this.Partitions.Add(this.FOLDER);
			this.LOCKING.ImagesContent = resources.GetString("LOCKING.ImagesContent");
			this.LOCKING.Name = "LOCKING";
			this.Partitions.Add(this.LOCKING);
			this.FILTER.ImagesContent = resources.GetString("FILTER.ImagesContent");
			this.FILTER.Name = "FILTER";
			this.Partitions.Add(this.FILTER);
			this.FILEEXTENSION.ImagesContent = "";
			this.FILEEXTENSION.Name = "FILEEXTENSION";
			this.FILEEXTENSION.KeyNotFound += new ImageListStoreImageKeyNotFoundEventHandler(this.FILEEXTENSION_KeyNotFound);
			this.Partitions.Add(this.FILEEXTENSION);
			this.TEXT.ImagesContent = resources.GetString("TEXT.ImagesContent");
			this.TEXT.Name = "TEXT";
			this.Partitions.Add(this.TEXT);
			this.CALENDAR.ImagesContent = resources.GetString("CALENDAR.ImagesContent");
			this.CALENDAR.Name = "CALENDAR";
			this.Partitions.Add(this.CALENDAR);
			this.CONTACT.ImagesContent = resources.GetString("CONTACT.ImagesContent");
			this.CONTACT.Name = "CONTACT";
			this.Partitions.Add(this.CONTACT);
			this.MESSAGE.ImagesContent = resources.GetString("MESSAGE.ImagesContent");
			this.MESSAGE.Name = "MESSAGE";
			this.Partitions.Add(this.MESSAGE);
			this.TICKETS.ImagesContent = resources.GetString("TICKETS.ImagesContent");
			this.TICKETS.Name = "TICKETS";
			this.Partitions.Add(this.TICKETS);
			this.MONEY.ImagesContent = resources.GetString("MONEY.ImagesContent");
			this.MONEY.Name = "MONEY";
			this.Partitions.Add(this.MONEY);
			this.STEPS.ImagesContent = resources.GetString("STEPS.ImagesContent");
			this.STEPS.Name = "STEPS";
			this.Partitions.Add(this.STEPS);
			this.ACTIONS.ImagesContent = resources.GetString("ACTIONS.ImagesContent");
			this.ACTIONS.Name = "ACTIONS";
			this.Partitions.Add(this.ACTIONS);
			this.TABLE.ImagesContent = resources.GetString("TABLE.ImagesContent");
			this.TABLE.Name = "TABLE";
			this.Partitions.Add(this.TABLE);
			this.DATABASE.ImagesContent = resources.GetString("DATABASE.ImagesContent");
			this.DATABASE.Name = "DATABASE";
			this.Partitions.Add(this.DATABASE);
			this.NOTES.ImagesContent = resources.GetString("NOTES.ImagesContent");
			this.NOTES.Name = "NOTES";
			this.Partitions.Add(this.NOTES);
			this.REFERENCE.ImagesContent = resources.GetString("REFERENCE.ImagesContent");
			this.REFERENCE.Name = "REFERENCE";
			this.Partitions.Add(this.REFERENCE);
			this.DIALOG.ImagesContent = resources.GetString("DIALOG.ImagesContent");
			this.DIALOG.Name = "DIALOG";
			this.Partitions.Add(this.DIALOG);
			this.REPORTS.ImagesContent = resources.GetString("REPORTS.ImagesContent");
			this.REPORTS.Name = "REPORTS";
			this.Partitions.Add(this.REPORTS);
			this.TABBEDMDI.ImagesContent = resources.GetString("TABBEDMDI.ImagesContent");
			this.TABBEDMDI.Name = "TABBEDMDI";
			this.Partitions.Add(this.TABBEDMDI);
			this.MICROSOFT.ImagesContent = resources.GetString("MICROSOFT.ImagesContent");
			this.MICROSOFT.Name = "MICROSOFT";
			this.Partitions.Add(this.MICROSOFT);
			this.CONTROLS.ImagesContent = resources.GetString("CONTROLS.ImagesContent");
			this.CONTROLS.Name = "CONTROLS";
			this.Partitions.Add(this.CONTROLS);
			this.WINDOWS.ImagesContent = resources.GetString("WINDOWS.ImagesContent");
			this.WINDOWS.Name = "WINDOWS";
			this.Partitions.Add(this.WINDOWS);
			this.TIMER.ImagesContent = resources.GetString("TIMER.ImagesContent");
			this.TIMER.Name = "TIMER";
			this.Partitions.Add(this.TIMER);
			this.TEMPLATES.ImagesContent = resources.GetString("TEMPLATES.ImagesContent");
			this.TEMPLATES.Name = "TEMPLATES";
			this.Partitions.Add(this.TEMPLATES);
			this.NOTIFICATIONS.ImagesContent = resources.GetString("NOTIFICATIONS.ImagesContent");
			this.NOTIFICATIONS.Name = "NOTIFICATIONS";
			this.Partitions.Add(this.NOTIFICATIONS);
			this.USERS.ImagesContent = resources.GetString("USERS.ImagesContent");
			this.USERS.Name = "USERS";
			this.Partitions.Add(this.USERS);
			this.GENDERING.ImagesContent = resources.GetString("GENDERING.ImagesContent");
			this.GENDERING.Name = "GENDERING";
			this.Partitions.Add(this.GENDERING);
			this.SCOPES.ImagesContent = resources.GetString("SCOPES.ImagesContent");
			this.SCOPES.Name = "SCOPES";
			this.Partitions.Add(this.SCOPES);
			this.TOOLS.ImagesContent = resources.GetString("TOOLS.ImagesContent");
			this.TOOLS.Name = "TOOLS";
			this.Partitions.Add(this.TOOLS);
			this.PRINT.ImagesContent = resources.GetString("PRINT.ImagesContent");
			this.PRINT.Name = "PRINT";
			this.Partitions.Add(this.PRINT);
			this.HINTS.ImagesContent = resources.GetString("HINTS.ImagesContent");
			this.HINTS.Name = "HINTS";
			this.Partitions.Add(this.HINTS);
			this.LIBRARY.ImagesContent = resources.GetString("LIBRARY.ImagesContent");
			this.LIBRARY.Name = "LIBRARY";
			this.Partitions.Add(this.LIBRARY);
			this.CHAT.ImagesContent = resources.GetString("CHAT.ImagesContent");
			this.CHAT.Name = "CHAT";
			this.Partitions.Add(this.CHAT);
			this.MACROS.ImagesContent = resources.GetString("MACROS.ImagesContent");
			this.MACROS.Name = "MACROS";
			this.Partitions.Add(this.MACROS);
			this.TIMEKEEPING.ImagesContent = resources.GetString("TIMEKEEPING.ImagesContent");
			this.TIMEKEEPING.Name = "TIMEKEEPING";
			this.Partitions.Add(this.TIMEKEEPING);
			this.DOWNLOAD.ImagesContent = resources.GetString("DOWNLOAD.ImagesContent");
			this.DOWNLOAD.Name = "DOWNLOAD";
			this.Partitions.Add(this.DOWNLOAD);
			this.BUBBLES.ImagesContent = resources.GetString("BUBBLES.ImagesContent");
			this.BUBBLES.Name = "BUBBLES";
			this.Partitions.Add(this.BUBBLES);
			this.VERSIONS.ImagesContent = resources.GetString("VERSIONS.ImagesContent");
			this.VERSIONS.Name = "VERSIONS";
			this.Partitions.Add(this.VERSIONS);
			this.DRAWING.ImagesContent = resources.GetString("DRAWING.ImagesContent");
			this.DRAWING.Name = "DRAWING";
			this.Partitions.Add(this.DRAWING);
			this.CHECKBOX.ImagesContent = resources.GetString("CHECKBOX.ImagesContent");
			this.CHECKBOX.Name = "CHECKBOX";
			this.Partitions.Add(this.CHECKBOX);
			this.DATAOBJECT.ImagesContent = resources.GetString("DATAOBJECT.ImagesContent");
			this.DATAOBJECT.Name = "DATAOBJECT";
			this.Partitions.Add(this.DATAOBJECT);
			this.EMOJIS.ImagesContent = resources.GetString("EMOJIS.ImagesContent");
			this.EMOJIS.Name = "EMOJIS";
			this.Partitions.Add(this.EMOJIS);
			this.SPECIALCHARS.ImagesContent = resources.GetString("SPECIALCHARS.ImagesContent");
			this.SPECIALCHARS.Name = "SPECIALCHARS";
			this.Partitions.Add(this.SPECIALCHARS);
			this.NUMBERS.ImagesContent = resources.GetString("NUMBERS.ImagesContent");
			this.NUMBERS.Name = "NUMBERS";
			this.Partitions.Add(this.NUMBERS);
			this.RIBBONS.ImagesContent = resources.GetString("RIBBONS.ImagesContent");
			this.RIBBONS.Name = "RIBBONS";
			this.Partitions.Add(this.RIBBONS);
			this.COUNTER.ImagesContent = resources.GetString("COUNTER.ImagesContent");
			this.COUNTER.Name = "COUNTER";
			this.Partitions.Add(this.COUNTER);
			this.JOBS.ImagesContent = resources.GetString("JOBS.ImagesContent");
			this.JOBS.Name = "JOBS";
			this.Partitions.Add(this.JOBS);
			this.GLASSES.ImagesContent = resources.GetString("GLASSES.ImagesContent");
			this.GLASSES.Name = "GLASSES";
			this.Partitions.Add(this.GLASSES);
			this.CARDS.ImagesContent = resources.GetString("CARDS.ImagesContent");
			this.CARDS.Name = "CARDS";
			this.Partitions.Add(this.CARDS);
			this.DIAGNOSTICS.ImagesContent = resources.GetString("DIAGNOSTICS.ImagesContent");
			this.DIAGNOSTICS.Name = "DIAGNOSTICS";
			this.Partitions.Add(this.DIAGNOSTICS);
			this.CONTACT_XML.ImagesContent = resources.GetString("CONTACT_XML.ImagesContent");
			this.CONTACT_XML.Name = "CONTACT_XML";
			this.Partitions.Add(this.CONTACT_XML);
			this.ARCHIV.ImagesContent = resources.GetString("ARCHIV.ImagesContent");
			this.ARCHIV.Name = "ARCHIV";
			this.Partitions.Add(this.ARCHIV);
			this.UI.ImagesContent = resources.GetString("UI.ImagesContent");
			this.UI.Name = "UI";
			this.Partitions.Add(this.UI);
			this.IMESSAGE.ImagesContent = resources.GetString("IMESSAGE.ImagesContent");
			this.IMESSAGE.Name = "IMESSAGE";
			this.Partitions.Add(this.IMESSAGE);
			this.IMESSAGEBLUE.ImagesContent = resources.GetString("IMESSAGEBLUE.ImagesContent");
			this.IMESSAGEBLUE.Name = "IMESSAGEBLUE";
			this.Partitions.Add(this.IMESSAGEBLUE);
			this.CURSOR.ImagesContent = resources.GetString("CURSOR.ImagesContent");
			this.CURSOR.Name = "CURSOR";
			this.Partitions.Add(this.CURSOR);
	
		}

		/// <summary>
		/// Handles a missing key only if it starts with "EXTENSION_", compared in upper case. For
		/// example, "extension_pdf" passes the check and yields "pdf", which is cut from the
		/// original key, so its case is kept. A key of exactly "EXTENSION_" yields "" and is left
		/// unhandled.
		/// </summary>
		private void FILEEXTENSION_KeyNotFound(
			object ySender, 
			ImageListStoreImageKeyNotFoundEventArgs yArgs)
		{
			string iPrefix = "EXTENSION_";
			if (yArgs.KeyPath.Key.ToUpper().StartsWith(iPrefix))
			{
				string iExtension = "";
				if (yArgs.KeyPath.Key.Length > iPrefix.Length)
				{
					iExtension = yArgs.KeyPath.Key.Substring(iPrefix.Length);
				}
				if (iExtension != "")
				{
					#region fileextension bilden aus dem key
					// The cross-thread check is turned off around the icon lookup and the image
					// adds, then set back to its earlier value.
					bool iStatus = System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls;
					System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;
					Image iImage = PELMETRAControlHelpers.GetSmallImageByIcon(iExtension);
					if (iImage != null)
					{
						// The image is added both to the native list and to the event's images
						// under the requested key.
						this.NativeImageList.Images.Add(iImage);
						yArgs.Images.AddImage(iImage, yArgs.KeyPath.Key);
					}
					System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = iStatus;
					#endregion
					// Set whenever an extension was present, even if no icon image was returned.
					yArgs.Handled = true;
				}
			}
		}


	}
}
