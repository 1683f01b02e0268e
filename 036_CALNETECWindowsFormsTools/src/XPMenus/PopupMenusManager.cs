namespace CALNETEC.Windows.Forms.Tools.XPMenus {
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Diagnostics;
	using System.ComponentModel.Design;
	using System.Security.Permissions;
	using CALNETEC.Documentation;
	using CALNETEC.Windows.Forms.Tools.Design;
	
	/// <summary>
	/// Extender that adds an XPContextMenu property to every Control and shows the attached
	/// PopupMenu through a ContextMenuPlaceHolder installed as the control's ContextMenu.
	/// </summary>
	[ToolboxBitmap(typeof(TabControlAdv), "ToolboxIcons.PopupMenusManager.bmp"), ProvideProperty("XPContextMenu", typeof(Control))]
	public class PopupMenusManager : System.ComponentModel.Component, IExtenderProvider {
		private Hashtable contextMenus;
		private Hashtable cmPlaceHoldersByControl;
		private bool disposed = false;

		/// <summary>
		/// Initializes a new instance of the PopupMenusManager class.
		/// </summary>
		public PopupMenusManager() {
			contextMenus		= new Hashtable();
			cmPlaceHoldersByControl	= new Hashtable();
		}

		/// <summary>
		/// Initializes a new instance of the PopupMenusManager class.
		/// </summary>
		/// <param name="container">Intialisieren des PopupMenusManager in eine container</param>
		public PopupMenusManager(IContainer container) : this() {
			if ( container!= null )
				container.Add(this);
		}

		/// <summary>
		/// Gibt die von der Komponente verwendeten Ressourcen frei.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (contextMenus!=null) {
					// The keys are copied first because DetachContextMenu removes entries from
					// contextMenus, and changing a Hashtable while enumerating it throws.
					ArrayList l = new ArrayList();
					foreach (Control cntrl in contextMenus.Keys)
						l.Add(cntrl);
					foreach (Control cntrl in l) 
						DetachContextMenu(cntrl);
				}
				// The field is cleared and disposed is set only after the loop, because
				// DetachContextMenu returns at once when disposed is true and would then release
				// no placeholders.
				contextMenus	= null;
				disposed		= true;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Überprüft, ob eine XPContextMenu Eigenschaft auf eine control erweitert werden kann oder Anlegen kann 
		/// </summary>
		bool IExtenderProvider.CanExtend(object target) {
			//Only Controls can be extended wit this property
			if (target is Control) return true; else return false;
		}

		/// <summary>
		/// Anlegen eine XPContextMenu für das angegebene Steuerelement 
		/// <example>
		///	<code lang="CS">
		///		/// Manager.SetXPContextMenu(button1,contextMenu1);
		///		//it is same as
		///		/// button1.XPContextMenu = contextMenu1	
		///	</code>
		/// </example>
		/// </summary>
		/// <param name="control">Festlegen das control für contextMenu1 </param>
		/// <param name="contextMenu">das PopupMenu für control</param>
		public void SetXPContextMenu(Control control, PopupMenu contextMenu) {
			// Detaches when the control gets a different menu or the menu is set to null. Setting
			// the same menu again keeps the existing placeholder.
			if (contextMenus[control]!=null && contextMenus[control]!=contextMenu
				|| contextMenu==null)
				DetachContextMenu(control);
			if (control!=null && contextMenu!=null)
				AttachContextMenu(control, contextMenu);
		}

		/// <summary>
		/// Auf die KlickBegebenheit vom Kontextmenu reagieren als popupMenu
		/// </summary>
		/// <param name="control">Verbreiten der Kontextmenu für control</param>
		/// <param name="popupMenu">Das Navi PopupMenu</param>
		internal bool OnContextMenu(Control control, Point pt, PopupMenu popupMenu) {
			// Returns false without showing anything once the manager is disposed.
			if (disposed || popupMenu == null) {
				Trace.WriteLine("PopupMenusManager: Ist bereits Disposed oder popupMenu ist null...");
				return false;
			}
			popupMenu.Show(control, new Point(pt.X, pt.Y));
			return true;
		}

		/// <summary>
		/// Auf die KlickBegenheit vom Kontextmenu reagieren als Standard
		/// </summary>
		/// <param name="control">Verbreiten der Kontextmenu für control</param>
		internal bool OnContextMenu(Control control, Point pt) {
			if (disposed) {
				Trace.WriteLine("PopupMenusManager: Ist bereits Disposed...");
			    return false;
			}
			PopupMenu popupMenu = contextMenus[control] as PopupMenu;
			// Returns false when no PopupMenu is registered for the control.
			if (popupMenu!=null) {
				return OnContextMenu(control, pt, popupMenu);
			}
			else Trace.WriteLine("popupMenu ist null !");
			return false;
		}

		/// <summary>
		/// Gibt der zurückgebene XPContextMenu eine control 
		/// </summary>
		/// <param name="control">gibt eine control wert</param>
		/// <returns>der XpContextMenu für eine control</returns>
		[DefaultValue(null),
		 Category("XP Menus")]
		public PopupMenu GetXPContextMenu(System.Windows.Forms.Control control) {
			return contextMenus[control] as PopupMenu;
		}

		[DocumentationExclude]
		protected virtual void AttachContextMenu(Control control, PopupMenu contextMenu) {
			if (disposed)
				return;
			Trace.Assert(contextMenu!=null && control!=null);

			// The placeholder is installed only on first attachment, and giving an attached
			// control another menu only replaces the table entry. In design mode the control's
			// ContextMenu is left untouched.
			if (!contextMenus.Contains(control)) {
				if (!DesignMode) {
					//handle the case when the control itself
					//has a context menu
					ContextMenu cm = control.ContextMenu;
					ContextMenuPlaceHolder cmPlaceHolder = null;
					// An existing placeholder on the control is reused, so the manager, a form and
					// a TabbedMDIManager share one per control. Any other ContextMenu on the
					// control is replaced.
					if (cm!=null && cm is ContextMenuPlaceHolder)
						cmPlaceHolder = cm as ContextMenuPlaceHolder;
					else 
						cmPlaceHolder = new ContextMenuPlaceHolder();

					cmPlaceHolder.InitContextMenuSettings(this, control);
					cmPlaceHoldersByControl[control] = cmPlaceHolder;
				}
			}
			contextMenus[control]=contextMenu;
		}

		[DocumentationExclude]
		protected virtual void DetachContextMenu(Control control) {
			if (disposed)
				return;
			contextMenus.Remove(control);

			if (cmPlaceHoldersByControl.Contains(control)) {
				ContextMenuPlaceHolder cmPlaceHolder = cmPlaceHoldersByControl[control] as
					ContextMenuPlaceHolder;
				cmPlaceHolder.ReleaseContextMenuSettings();
				cmPlaceHoldersByControl.Remove(control);
			}
		}
	} //PopupMenusManager

	/// <summary>
	/// Kontextmenu Platzhalter Class Typ
	/// </summary>
    internal class ContextMenuPlaceHolder : System.Windows.Forms.ContextMenu, CALNETEC.Windows.Forms.Tools.Design.ICallWndProcListener {
		/// <summary>
		/// ContextMenu set on a control so its context menu request reaches this class, which shows
		/// the attached PopupMenu and forwards shortcut keys.
		/// </summary>
		private PopupMenusManager manager;
		private Control control;
		private Form form;
		private TabbedMDIManager tabbedMDIManager;
		private static bool IsNT4=false;

		#region Static Constructer isNT4 Platform and Os Version

		static ContextMenuPlaceHolder() {
			// True only on the NT platform with major version 4 or lower. OnPopup then shows the
			// menu directly instead of through the hook.
			IsNT4 = (	Environment.OSVersion.Platform == PlatformID.Win32NT
					&&	Environment.OSVersion.Version.Major <= 4);
		}

		#endregion

		public ContextMenuPlaceHolder() : base() {
		}

		/// <summary>
		/// Kontextmenu Einstellungen intailisieren
		/// </summary>
		/// <param name="manager">PopupMenu Manager</param>
		/// <param name="control">spezifische Kontrolle</param>
		public void InitContextMenuSettings(PopupMenusManager manager, Control control) {
			this.manager	= manager;
			this.control	= control;
			this.control.ContextMenu = this;
		}

		/// <summary>
		/// Lösen Einstellungen im Kontext Menü
		/// </summary>
		public void ReleaseContextMenuSettings() {
			manager = null;
			// Dropping the manager disposes the placeholder only when no form and no
			// TabbedMDIManager still hold it.
			if (IsFreeOfReferences())
				base.Dispose();
		}

		/// <summary>
		/// Festlegen Wesen oder Abwesen Wert von Mainmenu mit einen form 
		/// </summary>
		public Form MainMenuForm { 
			get {
				return form;
			}
			set {
				if (!object.ReferenceEquals(form, value)) {
					// One placeholder serves one form, so switching straight to another form
					// throws. Setting null first and then a new form is allowed.
					if (form!=null && value!=null)
						throw new ArgumentException("Reusing ContextMenuPlaceHolder for different Forms. Improper usage, please contact vendor.");
					form = value;
					if (form!=null) {
						//Note: form inherit from control
						control = form;
						control.ContextMenu = this;
					}
					else if (IsFreeOfReferences())
						base.Dispose();
				}
			}
		}

		/// <summary> 
		/// TabbedMDIManager Einstellung der einem ContextMenuPlaceHolder zuordnen
		/// </summary>
		public TabbedMDIManager TabbedMDIManager { 
			get {
				return tabbedMDIManager;
			}
			set {
				if (!object.ReferenceEquals(tabbedMDIManager, value)) {
					// Same rule as MainMenuForm: one TabbedMDIManager per placeholder, installed
					// on its MdiParent.
					if (tabbedMDIManager!=null && value!=null)
						throw new ArgumentException("Reusing ContextMenuPlaceHolder for different TabbedMDIManager. Improper usage, please contact vendor.");
					tabbedMDIManager = value;
					if (tabbedMDIManager!=null) {
						control = tabbedMDIManager.MdiParent;
						control.ContextMenu = this;
					}
					else if (IsFreeOfReferences())
						base.Dispose();
				}
			}
		}

		/// <summary>
		/// Gibt trifft die Aufsuche zu wenn der wert MainMenuForm gleich NULL ist und TabbedMDIManager ist gleich NULL
		/// </summary>
		/// <returns>Gibt die Aufsuche zurück</returns>
		private bool IsFreeOfReferences() {
			// A placeholder can have up to three owners at once: the manager, a main menu form and
			// a TabbedMDIManager. It disposes itself only when the last one lets go.
			return MainMenuForm==null && manager==null && TabbedMDIManager==null;
		}

		/// <summary>
		/// Gibt die von der Komponente verwendeten Ressourcen frei.
		/// Soll immer die method base.Dispose(disposing) aufrufen, um BasisClass disposing aufzurufen
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				// Removing the listener here keeps a pending hook callback from showing the menu
				// after disposal.
				DesignerHooks.RemoveCallWndProcListener(this);
				// The control's ContextMenu is cleared only while it is still this placeholder, so
				// a menu assigned to the control later is left in place.
				if (control.ContextMenu==this)
					control.ContextMenu = null;
				control = null;
				if ( _timer!=null ){
					_timer.Dispose();
					_timer=null;
				}
			}
			base.Dispose(disposing);
		}

		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData) {
			// Shortcuts go first to the popup menu attached to the control, then to the form's
			// BarManager, then to the TabbedMDIManager. The first one that handles the key ends
			// the chain.
			bool ret=false;
			if ( manager!=null && manager.GetXPContextMenu(control)!=null ){
				ret=manager.GetXPContextMenu(control).ProcessShortcut(keyData,control);
			}
			if ( !ret && MainMenuForm!=null ){
				BarManager barManager = BarManager.GetManagerFromForm(MainMenuForm);
				if (barManager!=null)
					ret = barManager.ProcessCmdKey(ref msg, keyData);
			}

			if ( !ret && this.TabbedMDIManager!=null ){
				ret=this.TabbedMDIManager.ProcessCmdKey(ref msg, keyData);
			}
			return ret;
		}

		/// <summary>
		/// Aufrufe gezeigtes Event vom Kontext Menü
		/// </summary>
		/// <param name="e">e vom Typ EventArgs</param>
		protected override void OnPopup(System.EventArgs e) {
			// If we are using a RichTextBox or we are running under NT 4.0 Plattform we do show our Menu synchronous.
			// A CBT Hook will crash during Tooltip calls.
			if ( control is RichTextBox || IsNT4){
				if (manager != null){
					PopupMenu popup = manager.GetXPContextMenu(control);
					// SynchronousPopup is turned off only for this call and restored afterwards,
					// so the menu keeps its own setting.
					bool onePoupOld=popup.SynchronousPopup;
					popup.SynchronousPopup=false;
					this.Timer_Tick(null, System.EventArgs.Empty);
					popup.SynchronousPopup=onePoupOld;
				}
				else
					Trace.WriteLine("manager ist null!!");
			}
			else
				// For other controls we use a CBT hook to filter the WM_CONTEXMENU event and do show our Menu asynchronous.
				DesignerHooks.AddCallWndProcListener(this);
		}


		// this is where we get the CallWindowProc call, so we can examine the
		// handle value that was passed into the method
		void CALNETEC.Windows.Forms.Tools.Design.ICallWndProcListener.CallWndProc(int ncode, System.IntPtr wparam, System.IntPtr lparam) {
			CALNETEC.Runtime.InteropServices.NativeMethods.CWPSTRUCT msg = 
				(CALNETEC.Runtime.InteropServices.NativeMethods.CWPSTRUCT)System.Runtime.InteropServices.Marshal.PtrToStructure(lparam, typeof(CALNETEC.Runtime.InteropServices.NativeMethods.CWPSTRUCT));

			// A negative hook code means the message must be passed on without being examined.
			if (ncode>=0) {
				if (msg.message==293) {
					if (msg.hwnd==SourceControl.Handle) {
						// The listener is removed before the menu is shown, so one popup request
						// shows the menu only once even if message 293 comes again.
						DesignerHooks.RemoveCallWndProcListener(this);
						// Do not use timers delay to prevent unexpected behaviours
						this.Timer_Tick(null, System.EventArgs.Empty);
					}
				}
			}
		}
		private System.Windows.Forms.Timer _timer=null;
		private System.Drawing.Point cachedMousePoisiton=System.Drawing.Point.Empty;

		/// <summary>
		/// Ein Zeitgeber Timer Klick Controller
		/// </summary>
		private void Timer_Tick(object sender, System.EventArgs e) {
			// Any pending timer is stopped and disposed so it cannot fire a second popup.
			if ( _timer!=null ){
				_timer.Stop();
				_timer.Dispose();
				_timer=null;
			}

			// SourceControl is the control that showed this ContextMenu. When it differs from the
			// control the placeholder sits on, the menu registered for that control is shown,
			// placed relative to SourceControl.
			if (manager!=null) {
				if (SourceControl==null)
					manager.OnContextMenu(control, GetLocation(control));
				else if (control==SourceControl)
					manager.OnContextMenu(SourceControl, GetLocation(SourceControl)); 
				else {
					manager.OnContextMenu(SourceControl, GetLocation(SourceControl),manager.GetXPContextMenu(control));
				}
			} 
			else
				Trace.WriteLine("manager ist null!!");
		}

		/// <summary>
		/// The strategy to locate the ContextMenu is as follows:
		///
		///	  if the menu is invoked by keyboard and the control implements the interface IProvideCustomContextMenuPositionalInformation  
		///		get the position from the control
		/// 
		///	  else, get the position from the current mouse position
		///     if the position is outside the control's client area, set the position to the center of the control.
		/// </summary>
		/// <param name="control">The control</param>
		/// <returns>Return position of context menu</returns>
		private Point GetLocation( Control control ){
			// See what caused the menu popup
			//Win95/98 will always returns negative since high order bit is used to indicate if key is up/down
			bool invokeByKeyboard = (CALNETEC.Runtime.InteropServices.NativeMethods.GetKeyState(16) < 0);
			// To check wether the context menu is invoked in a standard windows manner (Shift+F10) we also check the F10 key.
			invokeByKeyboard &= (CALNETEC.Runtime.InteropServices.NativeMethods.GetKeyState(121) < 0);

			// Keyboard invocation counts only when both key states are negative, that is when both
			// keys are held down.
			if (invokeByKeyboard) {
				if (control is IProvideCustomContextMenuPositionalInformation) {
					return ((IProvideCustomContextMenuPositionalInformation)control).GetMenuPositionForKeyboardInvoke();
				}
				if ( control is TreeView) {
					TreeView tv=(control as TreeView);
					if ( tv.SelectedNode!=null ){
						// The menu opens at the node's left edge, halfway down, so a node with Y
						// 40 and height 16 gives a point at y 48.
						Point nodePosition=new Point(tv.SelectedNode.Bounds.X, tv.SelectedNode.Bounds.Y+(tv.SelectedNode.Bounds.Height)/2);
						return nodePosition;
					}
				}
			}
			

			// The mouse position is converted to client coordinates. When it lies outside the
			// client area the centre is used, so a 200 by 100 client area gives 100, 50.
			Point cachedMousePoisiton=control.PointToClient(Control.MousePosition);
			if (!control.ClientRectangle.Contains(cachedMousePoisiton)) {
				//======================= DO NOT USE CACHED MOUSE POSITION FOR MENU LOCATION ================
				//======================= ALWAYS REPORT AT THE CENTRE OF THE CONTROL         ================
				cachedMousePoisiton = new Point(control.ClientRectangle.Width/2, control.ClientRectangle.Height/2);
			}
			return cachedMousePoisiton;
		}
	} //ContextMenuPlaceHolder
}
