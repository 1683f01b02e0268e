/*
 * A floating tool window that shows one side-bar group's content next to its side bar.
 * PELMETRAOpen moves the group's content control into panelContent and places the window beside
 * the left or right side bar. It then registers with the host and listens to the host's
 * mouse-activate event. PELMETRAClose reverses this, handing the content back to the group,
 * detaching from host and parent, reactivating the MDI child form and disposing the window.
 * Closing is triggered by clicks on the host outside the window, by Escape and by the close label,
 * unless the content vetoes it. Splitter moves persist the width, and the position menu hands the
 * group to the docking manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Controls.Docking;
using CALNETEC.Windows.Forms.GUILayout;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Splitters;
using CALNETEC.Windows.Forms.TabbedMDI;
using CALNETEC.Windows.Forms.ToolWindows;

namespace CALNETEC.Windows.Forms.SideBars
{
	public class PELMETRASideBarToolWindowGroupHost : PELMETRAToolWindowControl, IE2KSideBarGroupHost
	{
		/// <summary>
		/// The constructor replaces this instance with the group it is given.
		/// </summary>
		private PELMETRASideBarGroupPanel _group =
			new PELMETRASideBarGroupPanel();

		private PELMETRASideBar _sideBar;
		private bool _dockLeft = true;
		private IE2KSideBarGroupHostHost _host;
		/// <summary>
		/// Gaps in pixels around the window: Left or Right is the horizontal gap to the side bar,
		/// and Top plus Bottom are cut from the side bar's height, e.g. 600 - 30 - 2 = 568.
		/// </summary>
		private Padding _offsetFromSideBar = new Padding(2, 30, 2, 2);
		/// <summary>
		/// Window width taken from the content's preferred width, with 200 when that width is zero
		/// or negative.
		/// </summary>
		private int _expandedWidth;
		/// <summary>
		/// True between PELMETRAMinimize and PELMETRARestore, while _orgSize and _orgLocation hold
		/// the values to restore.
		/// </summary>
		private bool _minimized;

		private Size _orgSize = Size.Empty;
		private Point _orgLocation = Point.Empty;

		private PELMETRALabel lblPosition;
		private PELMETRADockingPositionMenu ctxPosition;
		private System.ComponentModel.IContainer components;
		private PELMETRAPanel panelContent;

		/// <summary>
		/// Walks up the parent chain recursively and returns the first control, c itself included,
		/// that is a group host, or null at the top; c itself must not be null.
		/// </summary>
		public static PELMETRASideBarToolWindowGroupHost FindSideBarGroupHost(Control c)
		{
			var host = c as PELMETRASideBarToolWindowGroupHost;
			if (host != null) return host;
			if (c.Parent != null)
			{
				return FindSideBarGroupHost(c.Parent);
			}
			return null;
		}

		protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
		{
			// Calls from another thread are re-sent to the UI thread with a blocking Invoke and
			// re-enter this method there.
			if (InvokeRequired)
			{
				Invoke(
					new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet),
					new object[] {yRefreshType});
			}
			else
			{
				if (PanelHeader != null)
				{
					var cs = E2KGUILayout.CurrentSet.SideBars.WindowHost;
					OnApplyLayoutSet(cs, ContainsFocus);

				}
			}
		}

		protected override void OnApplyLayoutSet(PELMETRAToolWindowLayoutSet cs, bool yFocused)
		{
			base.OnApplyLayoutSet(cs, yFocused);
			if (lblPosition != null)
			{
				// Active colors are used while focus is inside the window; lblPosition exists only
				// in run mode, so the label and splitter colors change only then.
				var os = yFocused
					? cs.ActiveSet
					: cs.InActiveSet;
				this.lblPosition.E2XApplyColorSet(os.Header);
				SplitterColor = cs.SplitterColor;
			}
		}


		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			var cs = E2KGUILayout.CurrentSet.SideBars.WindowHost;
			// Enter and Leave both recompute colors from ContainsFocus, so the header reflects
			// focus changes.
			OnApplyLayoutSet(cs, ContainsFocus);
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			var cs = E2KGUILayout.CurrentSet.SideBars.WindowHost;
			OnApplyLayoutSet(cs, ContainsFocus);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Padding OffsetFromSideBar
		{
			get { return _offsetFromSideBar; }
			set { _offsetFromSideBar = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRASideBar SideBar
		{
			get { return _sideBar; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRASideBarGroupPanel SideBarGroup
		{
			get { return _group; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ContainsMouse
		{
			// Compares the screen mouse position, converted to client coordinates, against the
			// client area; the mouse-activate handler uses it to decide whether to close.
			get { return ClientRectangle.Contains(PointToClient(MousePosition)); }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Caption
		{
			get { return PanelHeader.Caption; }
			set { PanelHeader.PELMETRASetCaption(value); }
		}

		protected override void OnPaddingChanged(EventArgs e)
		{
			base.OnPaddingChanged(e);
		}


		public PELMETRASideBarToolWindowGroupHost(PELMETRASideBar ySideBar, PELMETRASideBarGroupPanel ySideBarGroup)
		{
			InitializeComponent();

			// The splitter docks on the same side as the side bar.
			this.SplitterDock = ySideBar.Dock;
			this.SplitterActive = true;

			this.AllowDrop = true;
			_sideBar = ySideBar;
			_group = ySideBarGroup;
			// For example, a group named Tools gives the name Tools_GroupHost.
			this.Name = string.Format("{0}_GroupHost", ySideBarGroup.Name);
			// The position menu, close button styling and position label are created only in run
			// mode, so ctxPosition and lblPosition stay null otherwise.
			if (CALNETECRunMode.Active)
			{
				ctxPosition = new PELMETRADockingPositionMenu(_components);
				ctxPosition.PELMETRAHandleMenuOperation += ctxPosition_PELMETRAHandleMenuOperation;
				PanelHeader.CloseVisible = true;
				PanelHeader.TopMostVisible = false;
				PanelHeader.LabelClose.UseImageColorStyle = true;
				PanelHeader.LabelClose.ImageKeyName = Images.PELMETRAImageNames.DOCKING.DockClose;
				PanelHeader.LabelClose.ImageKeyNameMouseOver = "";

				this.lblPosition = PanelHeader.PELMETRAAddLabel("POSITION", "", Images.PELMETRAImageNames.DOCKING.DownArrow, "", PELMETRALabelStripAlignment.Right, PELMETRALabelStripDisplayStyle.ImageOnly);
				this.lblPosition.UseImageColorStyle = true;
				this.lblPosition.EnableMouseHighLighting = true;
				this.lblPosition.Click += lblPosition_Click;
				PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
			}
		}

		protected override void OnLabelCloseClicked(CancelEventArgs e)
		{
			// Cancel is set before the base call, and closing goes through PELMETRAClose so the
			// content returns to its group.
			e.Cancel = true;
			base.OnLabelCloseClicked(e);
			this.PELMETRAClose("lblClose_Click");
		}

		private void lblPosition_Click(object sender, EventArgs e)
		{
			// Opens the menu just below the position label with a 2 pixel gap.
			ctxPosition.Show(this.lblPosition, 0, this.lblPosition.Height + 2);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			// Unhooks from the host so its mouse activations no longer reach a disposed window.
			if (_host != null)
			{
				_host.PELMETRAMouseActivate -= yParent_PELMETRAMouseActivate;
				_host = null;
			}

			_sideBar = null;
			_group = null;

			base.Dispose(disposing);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (CALNETECRunMode.Active)
			{
				// The key handler is hooked only when the form previews keys; ParentForm_KeyUp
				// forwards keys only while focus is inside this window.
				if (ParentForm != null && ParentForm.KeyPreview)
				{
					ParentForm.KeyUp += ParentForm_KeyUp;
				}
				this.PanelHeader.PELMETRARefreshCaptionAndImage();
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			if (CALNETECRunMode.Active &&
				ParentForm != null)
			{
				ParentForm.KeyUp -= ParentForm_KeyUp;
			}
		}


		private void ParentForm_KeyUp(object sender, KeyEventArgs e)
		{
			if (ContainsFocus) OnKeyUp(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			// Escape closes the window; the key is also passed to content that implements the
			// tabbed-control interface and holds focus.
			if (e.KeyData == Keys.Escape)
			{
				this.PELMETRAClose("ESC pressed!");
			}
			if (ContentControl != null &&
				ContentControl is IE2KSideBarGroupContentTabbedControl &&
				ContentControl.ContainsFocus)
			{
				(ContentControl as IE2KSideBarGroupContentTabbedControl).HandleKeyUpEvent(e);
			}
		}

		/// <summary>
		/// Returns false when yHost is not a Control or when an exception occurs; exceptions are
		/// collected and logged, not thrown.
		/// </summary>
		public bool PELMETRAOpen(IE2KSideBarGroupHostHost yHost)
		{
			var el = new ExceptionListener("PELMETRASideBarGroupHost.PELMETRAOpen");
			bool result = false;
			try
			{
				var c = yHost as Control;
				if (c != null)
				{
					_host = yHost;

					_group.CurrentlyOpenedInWindow = true;
					if (_sideBar != null &&
						_group != null &&
						_group.ContentControl != null)
					{

						PanelHeader.PELMETRASetCaptionAndImage(
							_group.Caption,
							_group.ImageKeyName,
							_group.CaptionAlignment);

						// Left-docked windows start at the side bar's right edge plus the Left
						// gap; otherwise the right edge sits the Right gap left of the side bar,
						// e.g. x = -2 - 200 = -202 in side-bar coordinates. Both are converted
						// through screen coordinates into the host's client coordinates.
						_dockLeft = _sideBar.Dock == DockStyle.Left;
						_expandedWidth = _group.ContentControl.ToolWindowDefinition.PreferredSize.Width;
						if (_expandedWidth <= 0)
						{
							_expandedWidth = 200;
						}

						if (_dockLeft)
						{
							var p = _sideBar.PointToScreen(
								new Point(
									_sideBar.Width + _offsetFromSideBar.Left,
									_offsetFromSideBar.Top));

							this.Location = c.PointToClient(p);
							this.Width = _expandedWidth;
							this.Height = _sideBar.Height
								- _offsetFromSideBar.Top
								- _offsetFromSideBar.Bottom;
						}
						else
						{
							var p = _sideBar.PointToScreen(
								new Point(
									-_offsetFromSideBar.Right - _expandedWidth,
									_offsetFromSideBar.Top));

							this.Location = c.PointToClient(p);
							this.Width = _expandedWidth;
							this.Height = _sideBar.Height
								- _offsetFromSideBar.Top
								- _offsetFromSideBar.Bottom;
						}

						// Moving the content into panelContent is what makes ContentControl return
						// it.
						panelContent.Controls.Add(_group.ContentControl);
						this.ContentControl.Enter += ContentControl_Enter;
						this.ContentControl.Leave += ContentControl_Leave;
					}

					// The window is registered with the host and subscribed even when the group
					// has no content.
					_host.PELMETRAAddSideBarGroupHost(this);
					_host.PELMETRAMouseActivate += yParent_PELMETRAMouseActivate;
					if (ContentControlAsSideBarGroupHostAware != null)
					{
						ContentControl.Focus();
						ContentControlAsSideBarGroupHostAware.OnPELMETRASideBarGroupHostOpen();
					}
					result = true;
				}
			}
			catch (Exception e)
			{
				el.AddExceptionInfo(new ExceptionInfo(e));
				result = false;
			}
			el.DebugLogIfCatchedExceptions();

			return result;
		}

		private void ContentControl_Leave(object sender, EventArgs e)
		{
			E2KGUIManager.DebugLog.AddIfActive("PELMETRASidebars", "{0}.ContentControl_Leave", Name);
		}

		private void ContentControl_Enter(object sender, EventArgs e)
		{
			E2KGUIManager.DebugLog.AddIfActive("PELMETRASidebars", "{0}.ContentControl_Enter", Name);
		}

		private void yParent_PELMETRAMouseActivate(object sender, EventArgs e)
		{
			try
			{
				if (!IsDisposed && !Disposing)
				{
					// Content that asks to keep the window open blocks the close caused by the
					// host's mouse activation.
					if (ContentControlAsSideBarGroupHostAware != null &&
						ContentControlAsSideBarGroupHostAware.OnPELMETRAPreventGroupHostClose())
					{
						return;
					}
					// A click inside this window keeps it open; a click elsewhere on the host
					// closes it.
					if (!ContainsMouse)
					{
						PELMETRAClose("Parent-MouseActivate");
					}
				}
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine(new ExceptionInfo(ex));
			}
		}

		public void PELMETRAClose(string yReason)
		{
			E2KGUIManager.DebugLog.AddIfActive("PELMETRASidebars", "{0}.PELMETRAClose({1}){2}", Name, yReason, Parent == null ? "->skipped" : "");

			// With no parent the window is already closed or was never opened, so repeated calls
			// do nothing.
			if (Parent != null)
			{
				if (_host != null)
				{
					_host.PELMETRAMouseActivate -= yParent_PELMETRAMouseActivate;
					_host = null;
				}
				var el = new ExceptionListener(
					string.Format(
						"{0}.PELMETRAClose({1})",
						Name,
						yReason));
				try
				{
					// The aware content and the active MDI form are read up front, while the
					// content is still in panelContent and the window still has its parent.
					var aware = ContentControlAsSideBarGroupHostAware;
					Form f = null;
					if (E2KGUIManager.TabbedMDI != null)
					{
						f = E2KGUIManager.TabbedMDI.ActiveMDIChildForm;
					}
					else if (ParentForm != null)
					{
						f = ParentForm.ActiveMdiChild;
					}

					if (aware != null)
					{
						aware.OnPELMETRASideBarGroupHostClose();
					}
					if (_group != null)
					{
						_group.CurrentlyOpenedInWindow = false;
						if (ContentControl != null)
						{
							var c = (Control)ContentControl;
							// Hands the content back to the group and detaches the focus-logging
							// handlers.
							_group.PELMETRAAddContentControl(ContentControl);
							c.Enter -= ContentControl_Enter;
							c.Leave -= ContentControl_Leave;
						}
					}
					if (CALNETECRunMode.Active &&
						ParentForm != null)
					{
						ParentForm.KeyUp -= ParentForm_KeyUp;
					}
					if (Parent.Controls.Contains(this))
					{
						Parent.Controls.Remove(this);
					}

					// The form is activated only from its own thread; if the content exposes a
					// ribbon tab bar, the MDI child then shows its menu and ribbon elements again.
					if (f != null &&
						!f.InvokeRequired)
					{
						E2KGUIManager.DebugLog.AddIfActive("PELMETRASidebars", "{0}.PELMETRAClose({1}) Activate MDI:{2}", Name, yReason, f == null ? "NONE" : f.Name);
						f.Activate();
						if (aware != null &&
							aware.PELMETRAGetExposedRibbonTabBar() != null)
						{
							var mdiChildForm = f as E2KMDIChildForm;
							if (mdiChildForm != null)
							{
								mdiChildForm.PELMETRAShowMenuAndRibbonElements();
							}
						}
					}

					// The window disposes itself on close, so an instance is used for a single
					// open.
					if (!IsDisposed)
					{
						Dispose();
					}
				}
				catch (Exception e)
				{
					el.AddExceptionInfo(new ExceptionInfo(e));
				}
				el.DebugLogIfCatchedExceptions();
			}
		}

		private void ctxPosition_PELMETRAHandleMenuOperation(object sender, Menus.PELMETRAContextMenuHandleOperationEventArgs e)
		{
			switch (e.OperationTyp)
			{
				case Menus.PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.BeforePopup:
					// Before the menu shows, undocking is enabled and the left/right side-bar
					// choices are hidden; any item click then takes the transfer path below.
					ctxPosition.biUnDock.Enabled = true;
					ctxPosition.biSidebarLeft.Available = false;
					ctxPosition.biSidebarRight.Available = false;
					break;
				case Menus.PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick:
					if (SideBar != null &&
						SideBarGroup != null)
					{
						// The side bar and group name are copied to locals first so the removal
						// uses the values from before the transfer.
						var oldSideBar = SideBar;
						var groupName = SideBarGroup.Name;
						var ctrl = SideBar.PELMETRATransferGroupToDockingManager(SideBarGroup);
						E2KGUIManager.Docking.PELMETRAAddAndShowNewDockingForm(ctrl);

						oldSideBar.PELMETRARemoveGroup(groupName);
					}
					break;
			}
		}

		internal PELMETRAToolWindowBaseControl ContentControl
		{
			get
			{
				// The content is the first child of panelContent; the result is null when the
				// panel is empty or that child is another type.
				if (panelContent.Controls.Count > 0)
				{
					return panelContent.Controls[0] as PELMETRAToolWindowBaseControl;
				}
				return null;
			}
		}

		private IE2KSideBarGroupHostAwareControl ContentControlAsSideBarGroupHostAware
		{
			get { return ContentControl as IE2KSideBarGroupHostAwareControl; }
		}

		/// <summary>
		/// Only the first call stores the size and location; repeated calls do nothing until
		/// PELMETRARestore. Right-docked windows shift left edge right by current width minus minimized
		/// width so the outer edge stays put, e.g. 200 - 30 = 170.
		/// </summary>
		public void PELMETRAMinimize(int yMinimizedWidth)
		{
			if (!_minimized)
			{
				_orgSize = this.Size;
				_orgLocation = this.Location;
				if (_dockLeft)
				{
					this.Width = yMinimizedWidth;
				}
				else
				{
					this.Width = yMinimizedWidth;
					this.Left += (_orgSize.Width - yMinimizedWidth);
				}
				_minimized = true;
			}
		}

		public void PELMETRARestore()
		{
			if (_minimized)
			{
				// Restores both size and location saved by PELMETRAMinimize; it does nothing
				// unless the window is minimized.
				this.Size = _orgSize;
				this.Location = _orgLocation;
				_minimized = false;
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (ContentControl != null)
			{
				// Focus given to the window is passed on to its content.
				ContentControl.Focus();
			}
		}

		protected override void OnSplitterMoved(PELMETRASplitterEventArgs e)
		{
			base.OnSplitterMoved(e);
			if (this._sideBar != null &&
				this._group != null)
			{
				// The new width goes to the group and, if the side bar has a setting for the
				// group's name, to that setting, which is then written to the store.
				this._group._lastExpandedWidth = this.Width;
				var set = _sideBar.Settings[_group.Name];
				if (set != null)
				{
					set.ExpandedWidth = this.Width;
					_sideBar.WriteToSettingsStore();
				}
			}
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);
			// Dragging over a minimized window restores it to full size.
			this.PELMETRARestore();
		}

		#region Designer

		private void InitializeComponent()
		{
			this.panelContent = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
			this.SuspendLayout();
			// 
			// panelContent
			// 
			this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelContent.Location = new System.Drawing.Point(0, 19);
			this.panelContent.Name = "panelContent";
			this.panelContent.Size = new System.Drawing.Size(241, 406);
			this.panelContent.TabIndex = 0;
			// 
			// PELMETRASideBarGroupHost
			// 
			this.Controls.Add(this.panelContent);
			this.Name = "PELMETRASideBarGroupHost";
			this.Size = new System.Drawing.Size(241, 425);
			this.Controls.SetChildIndex(this.panelContent, 0);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
