/*
 * A toolbar split button whose split part opens a popup form for choosing document tags. Its
 * ordinary drop-down holds the protect and merge entries of a PELMETRADocumentTagsMenu. When the
 * popup is built, it asks the button for the available tags through the
 * IE2KDocumentTagDropDownSplitButton interface. The button raises its request event so that
 * handlers can fill the event args, and the popup then loads the returned sections and tags into
 * its tree control. The popup reports its own closing back to the source button. On load, it lines
 * its right edge up with the button's right edge.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
//
using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC;
//
namespace CALNETEC.Windows.Forms.DocumentTags
{
	#region PELMETRADocumentTagDropDownSplitButton

	/*****************************************************************/
	/// <summary>
	/// 
	/// </summary>
	public class PELMETRADocumentTagDropDownSplitButton : PELMETRAToolStripSplitDropDownButton, IE2KDocumentTagDropDownSplitButton
	{
		#region Fields (2) 

		/// <summary>
		/// Each key is a separate object instance used to find this event's handlers in the
		/// inherited Events list, so the two events never share an entry.
		/// </summary>
		private Object _eventKeyPELMETRARequestAvailableDocumentTagList = new Object();
		private Object _eventKeyPELMETRADocumentTagSelected = new Object();

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// 
		/// </summary>
		public PELMETRADocumentTagDropDownSplitButton()
			: base()
		{
			// The popup is tied to the split part of the button, which is the source passed to
			// OnPELMETRADropDownCreatePopupForm.
			this.AvailableDropdownSource = PELMETRAToolStripSplitDropDownSource.SplitButton;

			// The ampersand makes V the mnemonic access key of the button text.
			this.Text = "&Variable";
			// The image and menu items are set up only when CALNETECRunMode.Active is true;
			// otherwise the button has only its text.
			if (CALNETECRunMode.Active)
			{
				this.Image = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.TEXT.Tags);
				PELMETRADocumentTagsMenu biDropDownMenu = new PELMETRADocumentTagsMenu();

				// Adds the items of a freshly built menu, which are the protect and merge entries
				// from its constructor, to this button's drop-down list.
				this.DropDownItems.AddRange(biDropDownMenu.GetItemsArray());
			}
			// With the display style set to Text, the image assigned above is not drawn on the
			// button.
			this.DisplayStyle = ToolStripItemDisplayStyle.Text;
		}

		#endregion Constructors 

		#region Events (2) 

		/// <summary>
		/// 
		/// </summary>
		[Category("PELMETRADocumentTagDropDownSplitButton")]
		public event PELMETRADocumentTagListEventHandler PELMETRARequestAvailableDocumentTagList
		{
			// Handlers are combined under this instance's key in the component's Events list
			// rather than in a delegate field.
			add { this.Events.AddHandler(this._eventKeyPELMETRARequestAvailableDocumentTagList, value); }
			remove { this.Events.RemoveHandler(this._eventKeyPELMETRARequestAvailableDocumentTagList, value); }
		}

		/// <summary>
		/// 
		/// </summary>
		[Category("PELMETRADocumentTagDropDownSplitButton")]
		public event PELMETRADocumentTagSelectedEventHandler PELMETRADocumentTagSelected
		{
			add { this.Events.AddHandler(this._eventKeyPELMETRADocumentTagSelected, value); }
			remove { this.Events.RemoveHandler(this._eventKeyPELMETRADocumentTagSelected, value); }
		}

		#endregion Events 

		#region Event Handling (4) 

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		protected bool IsHookedPELMETRARequestAvailableDocumentTagList()
		{
			// True once at least one handler is attached, because the Events list returns null for
			// a key that has no handlers.
			return (this.Events[this._eventKeyPELMETRARequestAvailableDocumentTagList] != null);
		}

		private void RaisePELMETRARequestAvailableDocumentTagList(object ySender, PELMETRADocumentTagListEventArgs yArgs)
		{
			// The as-cast gives null when nothing is attached, so raising the event with no
			// subscribers does nothing.
			PELMETRADocumentTagListEventHandler eventHandler = this.Events[this._eventKeyPELMETRARequestAvailableDocumentTagList] as PELMETRADocumentTagListEventHandler;
			if (eventHandler != null)
				eventHandler(ySender, yArgs);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		protected bool IsHookedPELMETRADocumentTagSelected()
		{
			return (this.Events[this._eventKeyPELMETRADocumentTagSelected] != null);
		}

		/// <summary>
		/// Same pattern as above, for the tag-selected event.
		/// </summary>
		private void RaisePELMETRADocumentTagSelected(object ySender, PELMETRADocumentTagSelectedEventArgs yArgs)
		{
			PELMETRADocumentTagSelectedEventHandler eventHandler = this.Events[this._eventKeyPELMETRADocumentTagSelected] as PELMETRADocumentTagSelectedEventHandler;
			if (eventHandler != null) 
				eventHandler(ySender, yArgs);
		}

		#endregion Event Handling 

		#region Protected Methods (1) 

		/// <summary>
		/// 
		/// </summary>
		/// <param name="ySource"></param>
		/// <returns></returns>
		protected override PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm(PELMETRAToolStripSplitDropDownSource ySource)
		{
			// The source argument is not used. The popup receives this button as its source and
			// calls back into it through the interface members below.
			return new PELMETRADocumentTagDropDownPopupForm(this);
		}

		#endregion Protected Methods 

		#region IE2KDocumentTagDropDownSplitButton Members (3) 

		/// <summary>
		/// These explicit interface members are reachable only through the interface, which is how
		/// the popup calls them. Each raises the event with this button as the sender, so handlers
		/// see the button rather than the popup.
		/// </summary>
		void IE2KDocumentTagDropDownSplitButton.OnPELMETRAGetAvailableDocumentTagList(PELMETRADocumentTagListEventArgs e)
		{
			this.RaisePELMETRARequestAvailableDocumentTagList(this, e);
		}
		void IE2KDocumentTagDropDownSplitButton.OnPELMETRADocumentTagSelected(PELMETRADocumentTagSelectedEventArgs e)
		{
			this.RaisePELMETRADocumentTagSelected(this, e);
		}
		Rectangle IE2KDocumentTagDropDownSplitButton.GetClientRectangle()
		{
			// Bounds are relative to the owning tool strip, so converting them through Parent
			// gives screen coordinates. The button must be on a strip when this is called, because
			// a null Parent would throw.
			return this.Parent.RectangleToScreen(this.Bounds);
		}
		#endregion IE2KDocumentTagDropDownSplitButton Members 
	}
	#endregion

	#region PELMETRADocumentTagDropDownPopupForm

	/*****************************************************************/
	/// <summary>
	/// 
	/// </summary>
	public class PELMETRADocumentTagDropDownPopupForm : PELMETRADropDownPopupFormBase
	{
		#region Constants (1) 

		/// <summary>
		/// 
		/// </summary>
		public const string NAME_BUTTON_TAGS = "tsbSelection";

		#endregion Constants 

		#region Fields (1) 

		/// <summary>
		/// The designer container that Dispose releases.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#endregion Fields 

		#region Constructors (1) 

		/*****************************************************************/
		/// <summary>
		/// 
		/// </summary>
		/// <param name="ySourceDropDown"></param>
		public PELMETRADocumentTagDropDownPopupForm(IE2KDocumentTagDropDownSplitButton ySourceDropDown)
			: base(ySourceDropDown)
		{
			// InitializeComponent must run first, because the constructor uses ctlTags right after
			// it.
			this.InitializeComponent();
			if (CALNETECRunMode.Active)
			{
				this._closeOnLeave.PushDisable();
				PELMETRADocumentTagListEventArgs evTrig = new PELMETRADocumentTagListEventArgs();
				// The sections and tags that handlers add to the event args fill the tree.
				this.SourceDropDown.OnPELMETRAGetAvailableDocumentTagList(evTrig);
				// If no handler is attached to the button's request event, nothing is added to the
				// args before they are passed to the control.
				this.ctlTags.SetDocumentTaglist(evTrig.SectionList, evTrig.TagList);
			}
		}

		#endregion Constructors 

		#region Properties (1) 

		/// <summary>
		/// 
		/// </summary>
		private IE2KDocumentTagDropDownSplitButton SourceDropDown
		{
			get
			{
				// An as-cast, so this is null if the stored source is of another type. Every
				// caller below uses the result without checking it.
				return (this._sourceDropDown as IE2KDocumentTagDropDownSplitButton);
			}
		}

		#endregion Properties 

		#region Protected Methods (3) 

		/*****************************************************************/
		/// <summary>
		/// 
		/// </summary>
		/// <param name="e"></param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			// KeyData includes the modifier keys, so only a plain Escape closes the popup;
			// Shift+Escape does not match.
			if (e.KeyData == Keys.Escape)
				this.Close();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="e"></param>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// Runs after the base close handling has finished, and tells the source button that
			// this popup is gone.
			this.SourceDropDown.OnHandlePELMETRADropDownFormClosed(new PELMETRADropDownFormEventArgs(this));
		}

		/*****************************************************************/
		/// <summary>
		/// 
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			Rectangle clientRect = this.SourceDropDown.GetClientRectangle();
			// Only the horizontal position is set. For example, if the button's screen rectangle
			// ends at x = 500 and the popup is 400 wide, Left becomes 100.
			this.Left = clientRect.Right - this.Width;
		}

		#endregion Protected Methods 

		#region Event Handlers (1) 

		/*****************************************************************/
		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ctlTags_PELMETRADocumentTagSelected(object sender, PELMETRADocumentTagSelectedEventArgs e)
		{
			// Passes the chosen tag on to the source button, which raises its own
			// PELMETRADocumentTagSelected event with itself as the sender.
			this.SourceDropDown.OnPELMETRADocumentTagSelected(e);
		}

		#endregion Event Handlers 

		#region Windows Form Designer generated code (2) 

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Standard dispose pattern: the designer container is released only on an explicit
			// Dispose, and the base class always runs.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        /// <summary>
        /// The tree-list control that fills the whole form and receives the section and tag lists.
        /// </summary>
        private PELMETRADocumentTagTreeListSelectionControl ctlTags;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.ctlTags = new CALNETEC.Windows.Forms.DocumentTags.PELMETRADocumentTagTreeListSelectionControl();
            this.SuspendLayout();
            // 
            // ctlTags
            // 
            this.ctlTags.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlTags.Location = new System.Drawing.Point(0, 0);
            this.ctlTags.Name = "ctlTags";
            this.ctlTags.Size = new System.Drawing.Size(400, 400);
            this.ctlTags.TabIndex = 0;
            // 
            // PELMETRADocumentTagDropDownPopupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(400, 400);
            this.ControlBox = true;
            this.Controls.Add(this.ctlTags);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "PELMETRADocumentTagDropDownPopupForm";
            this.Text = "Bitte wählen Sie die Dokumentvariablen";
            this.ResumeLayout(false);

		}

		#endregion Windows Form Designer generated code 
	}

	#endregion

	#region PELMETRADocumentTagsMenu

	/*****************************************************************/
	/// <summary>
	/// 
	/// </summary>
	public class PELMETRADocumentTagsMenu : PELMETRAMenuItem
	{
		#region Constants (2) 

		/// <summary>
		/// 
		/// </summary>
		public const string NAME_PROTECT_TAGS = "PROTECT_TAGS";
		/// <summary>
		/// 
		/// </summary>
		public const string NAME_MERGE_TAGS = "MERGE_TAGS";

		#endregion Constants 

		#region Constructors (1) 

		/// <summary>
		/// 
		/// </summary>
		public PELMETRADocumentTagsMenu()
			: base("DOCUMENTTAGS", "&Variablen", Shortcut.None, "", PELMETRASeparator.No, "")
		{
			// Places this menu at the right end of the tool strip that holds it.
			this.Alignment = ToolStripItemAlignment.Right;

			// The name constants are the keys that the biProtectTags and biMergeTags properties
			// later use to look the items up.
			this.PELMETRAAddItem(NAME_PROTECT_TAGS, "Variablen schützen", Shortcut.None, PELMETRAImageNames.TEXT.TagsProtect, PELMETRASeparator.No, "");
			this.PELMETRAAddItem(NAME_MERGE_TAGS, "Alle Variablen umwandeln", Shortcut.None, PELMETRAImageNames.TEXT.TagsMerge, PELMETRASeparator.Yes, "");
		}

		#endregion Constructors 

		#region Properties (2) 

		/// <summary>
		/// 
		/// </summary>
		public PELMETRAMenuItem biProtectTags
		{
			get
			{
				// Looks the item up by the same constant that the constructor used to add it.
				return this[NAME_PROTECT_TAGS];
			}
		}
		/// <summary>
		/// 
		/// </summary>
		public PELMETRAMenuItem biMergeTags
		{
			get
			{
				return this[NAME_MERGE_TAGS];
			}
		}

		#endregion Properties 
	}
	#endregion
}
