/*
 * Shows a flat button for each registered form, keeps the button selected when its form becomes
 * active, and removes it when the form closes. RegisterForm creates a GUID item ID per form,
 * stores it in _htxOpenItemIDsByForms and puts the form into the item's Tag; the form's Activated
 * and FormClosed handlers look that ID up again. Clicking a button, or the context menu's switch
 * command, restores and activates the tagged form, while the close commands close tagged forms and
 * leave removing the buttons to FormClosed. The context menu remembers the item under the mouse
 * when it opens and applies its command to that item.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

using CALNETEC.Windows.Forms.XPPopupMenus;
using CALNETEC.Windows.Forms.Tools.XPMenus;

namespace CALNETEC.Windows.Forms.FlowLayout
{
	/// <summary>
	/// Spezialisierung auf das Layout Control 
	/// </summary>
	public class OpenFormsFlowLayoutControl : FlowLayoutPanelControl
	{
		delegate void OnActivateFormHandler(FlowLayoutItem yItem);
		private XPPopupMenus.XPPopupMenuController popupMenuHandler;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Mapping form to itemids
		/// </summary>
		private CALNETEC.Common.HashtableEx<Form, string> _htxOpenItemIDsByForms = new CALNETEC.Common.HashtableEx<Form,string>();

		//Kontextmenü
		private OpenFormsFlowLayoutControlMenu _popupMenu = new OpenFormsFlowLayoutControlMenu();

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public OpenFormsFlowLayoutControl()
		{
			InitializeComponent();
			popupMenuHandler.SetPopupMenu(_popupMenu);
			popupMenuHandler.AssignContexMenu(this);

		}

		// Aktuell geöffnete Forms registrieren
		public void RegisterForm(Form yForm, string yCaption)
		{
			// A form already present is ignored, so repeated calls neither add a second button nor
			// attach its handlers twice.
			if (!_htxOpenItemIDsByForms.ContainsKey(yForm))
			{
				string yWorkID = System.Guid.NewGuid().ToString();
				// Null if the icon could not be converted; the item is then created with that null
				// image.
				Image img = this.CreateImageFromIcon(yForm.Icon);
				FlowLayoutItem yItem;
				yItem = new FlowLayoutItem(FlowLayoutItemTyp.FlatButton, yWorkID,yCaption,yCaption,img,true,true);
				yForm.FormClosed +=new FormClosedEventHandler(yForm_FormClosed );
				yForm.Activated+=new EventHandler(yForm_Activated );
				this._htxOpenItemIDsByForms[yForm] = yWorkID;
				yItem.Tag = yForm;
				this.AddItem(yItem);
			}
		}

		private void yForm_Activated(object sender, EventArgs e)
		{
			// Selects the button of the form that just became active, found by comparing each
			// registered key with sender.
			foreach (Form yForm in this._htxOpenItemIDsByForms.Keys)
			{
				if (yForm == sender)
				{
					string yWorkID = this._htxOpenItemIDsByForms[yForm,""];
					this.SelectItemByID(yWorkID);
				}
			}
		}

		private void yForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Formular nicht mehr berücksichtigen
			foreach (Form yForm in this._htxOpenItemIDsByForms.Keys)
			{
				if (yForm == sender)
				{
					// Handlers, map entry and button are all removed, so this control no longer
					// refers to the closed form.
					yForm.FormClosed -=new FormClosedEventHandler(yForm_FormClosed );
					yForm.Activated-=new EventHandler(yForm_Activated );
					string yWorkID = this._htxOpenItemIDsByForms[yForm,""];
					this._htxOpenItemIDsByForms.Remove(yForm);
					this.RemoveItemByID(yWorkID);
				}
			}
		}

		private Image CreateImageFromIcon(Icon yIcon)
		{
			try
			{
				// Requests a 16x16 version of the form icon and converts its handle to a bitmap,
				// disposing the temporary icon afterwards; any exception is logged and null is
				// returned.
				Icon yWorkIcon = new Icon(yIcon, new Size(16,16));
				Image img = Bitmap.FromHicon(yWorkIcon.Handle);
				yWorkIcon.Dispose();
				return img;
			}
			catch (Exception ex)
			{
				CALNETEC.Common.DebugLogE.WriteLine(new ExceptionInfo(ex));
			}
			return null;
		}

		protected override void OnItemClick(FlowLayoutItemEventArgs e)
		{
			base.OnItemClick (e);
			// BeginInvoke defers activating the form until the current click has been processed,
			// instead of switching windows from inside the click handling.
			this.BeginInvoke(new OnActivateFormHandler(OnActivateForm), new object[]{e.Item});
		}

		private void OnActivateForm(FlowLayoutItem yItem)
		{
			Form yForm = yItem.Tag as Form;
			if (yForm != null)
			{
				// A minimized form is restored first, since bringing it to front alone would leave
				// it minimized.
				if (yForm.WindowState == FormWindowState.Minimized)
				{
					yForm.WindowState  = FormWindowState.Normal;
				}
				yForm.BringToFront();
				yForm.Activate();
			}
		}

		/// <summary>
		/// Operationen des PopupMenu-Handlers ausführen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void popupMenuHandler_HandleMenuOperation(object sender, XPPopupMenuOperationArgs e)
		{
			switch (e.OperationTyp)
			{
				case XPPopupMenuOperationTyp.BeforePopupMenu:
					// On opening, the commands are enabled only for an item under the mouse or
					// when any item exists, and that item is stored because the command click is
					// handled later and uses the stored item.
					_popupMenu.biActivate	.Enabled = this.MouseOverItem != null;
					_popupMenu.biClose		.Enabled = this.MouseOverItem != null;
					_popupMenu.biCloseAll	.Enabled = this.Items.Length > 0;
					this._lastMouseOverItem = this.MouseOverItem;
					break;
				case XPPopupMenuOperationTyp.BarItemClicked:
					switch (e.ItemID)
					{
						case "ACTIVATE":
							if (this._lastMouseOverItem != null)
							{
								OnActivateForm(_lastMouseOverItem);
							}
							break;
						case "CLOSE":
							if (this._lastMouseOverItem != null)
							{
								OnCloseForm(_lastMouseOverItem);
							}
							break;
						case "CLOSEALL":
							OnCloseAllForms();
							break;
					}
					// Cleared after every click so a later menu never acts on an item from an
					// earlier opening.
					this._lastMouseOverItem = null;
					break;
			}
		}

		private void OnCloseForm(FlowLayoutItem yItem)
		{
			Form yForm = yItem.Tag as Form;
			if (yForm != null)
			{
				yForm.Close();
			}
		}

		private void OnCloseAllForms()
		{
			// The forms are copied into a list first because each Close raises FormClosed, whose
			// handler removes the item from Items while they would otherwise still be enumerated.
			List<Form> ylst = new List<Form>();
			foreach (FlowLayoutItem yItem in this.Items)
			{
				ylst.Add(yItem.Tag as Form);
			}
			foreach (Form yForm in ylst)
			{
				yForm.Close();
			}
		}



		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Item under the mouse when the context menu opened; set on BeforePopupMenu, read and
		/// reset on BarItemClicked.
		/// </summary>
		private FlowLayoutItem _lastMouseOverItem;

		#region Code-Generiertes Komponentendesign

		#region InitializeComponent
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.popupMenuHandler = new CALNETEC.Windows.Forms.XPPopupMenus.XPPopupMenuController(this.components);
			this.SuspendLayout();
			this.popupMenuHandler.HandleMenuOperation += new CALNETEC.Windows.Forms.XPPopupMenus.XPPopupMenuOperationHandler(this.popupMenuHandler_HandleMenuOperation);
			this.ResumeLayout(false);
		}
		#endregion

		#endregion

		/// <summary>
		/// Zugehöriges Kontextmenü zu den OpenFormsFlowLayoutControl.
		/// </summary>
		public class OpenFormsFlowLayoutControlMenu: XPPopupMenu
		{/// <summary>
			 /// Standardkonstruktor
			 /// </summary>
			public OpenFormsFlowLayoutControlMenu()
			{
				// These IDs are the keys the bi properties index by and the strings matched in the
				// BarItemClicked switch.
				this.AddBarItem("ACTIVATE",	"Wechseln zu"	, Shortcut.None	, ""	, BISeparator.No);
				this.AddBarItem("CLOSE"			, "Schließen"	, Shortcut.None	, ""	, BISeparator.Yes	);
				this.AddBarItem("CLOSEALL"	, "Alle Schließen", Shortcut.None	, ""	, BISeparator.Yes	);
			}

			public BarItem biActivate
			{
				get{return this["ACTIVATE"];}
			}

			public BarItem biClose
			{
				get{return this["CLOSE"];}
			}

			public BarItem biCloseAll
			{
				get{return this["CLOSEALL"];}
			}
		}
	}
}
