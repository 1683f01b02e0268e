/*
 * Base control for side bar group content that puts an optional ribbon tab bar on the shared
 * ribbon band while the content is active. The tab bar comes from the virtual
 * PELMETRAGetExposedRibbonTabBar. It is added when a group host opens, or when focus enters
 * content in an expanded side bar that has no group host, unless the band already has a tab head
 * with that name. Closing the group host, or leaving focus when there is no group host, removes it
 * and selects the last tab bar. Layout-set refreshes for handle creation and layout changes are
 * passed on to layout-set-aware child controls.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Ribbons;
using CALNETEC.Windows.Forms.ToolWindows;

namespace CALNETEC.Windows.Forms.SideBars {
	public class PELMETRASideBarGroupContentBaseControl : PELMETRAToolWindowBaseControl, IE2KSideBarGroupHostAwareControl, ISupportInitialize, IE2KSideBarGroupContentControl {

		#region (int)Designer
		private IContainer components;
		#endregion

		#region IE2KSideBarGroupHostAwareControl Members
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		protected PELMETRASideBarToolWindowGroupHost SideBarGroupHost {
			get {
				return PELMETRASideBarToolWindowGroupHost.FindSideBarGroupHost( this );
			}
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		protected PELMETRASideBar SideBar {
			get {
				if ( SideBarGroupHost != null ) return SideBarGroupHost.SideBar;
				return PELMETRASideBar.FindSideBar( this );
			}
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool IsParentCollapsed {
			get {
				if ( SideBarGroupHost != null ) return false;
				if ( SideBar == null ) return true;
				return ( SideBar.IsCollapsed || SideBar.IsClosed );
			}
		}

		/// <summary>
		/// These explicit members forward to the protected virtual methods below, so subclasses
		/// override those instead.
		/// </summary>
		PELMETRARibbonTabBar IE2KSideBarGroupHostAwareControl.PELMETRAGetExposedRibbonTabBar() {
			return PELMETRAGetExposedRibbonTabBar();
		}

		void IE2KSideBarGroupHostAwareControl.OnPELMETRASideBarGroupHostOpen() {
			OnPELMETRASideBarGroupHostOpen();
		}

		void IE2KSideBarGroupHostAwareControl.OnPELMETRASideBarGroupHostClose() {
			OnPELMETRASideBarGroupHostClose();
		}

		bool IE2KSideBarGroupHostAwareControl.OnPELMETRAPreventGroupHostClose() {
			return OnPELMETRAPreventGroupHostClose();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Width passed to PELMETRAMinimize when a list view drag leaves the group host's bounds.
		/// </summary>
		protected virtual int PELMETRAGetMinimizedWidthOnDragging() {
			return 30;
		}

		/// <summary>
		/// Null by default, meaning no tab bar, so every ribbon step in this class is skipped.
		/// </summary>
		protected virtual PELMETRARibbonTabBar PELMETRAGetExposedRibbonTabBar() {
			return null;
		}

		protected virtual void OnPELMETRASideBarGroupHostOpen() {
			string groupHostName = ( SideBarGroupHost != null ) ? ( " SideBarGroupHost: " + SideBarGroupHost.Name ) : "";
			string sideBarName = ( SideBar != null ) ? ( " SideBar: " + SideBar.Name ) : "";
			E2KGUIManager.DebugLog.AddIfActive( "PELMETRASidebars", "OnPELMETRASideBarGroupHostOpen: " + Name + groupHostName + sideBarName );
			PELMETRARibbonTabBar rtb = PELMETRAGetExposedRibbonTabBar();
			// The tab head lookup by name keeps a tab bar that is already on the band from being
			// added twice.
			if ( rtb != null && E2KGUIManager.Ribbons.Band != null && E2KGUIManager.Ribbons.Band.PELMETRAGetTabHead( rtb.Name ) == null ) {
				AddTabBarToRibbonBand( rtb );
			}
		}

		/// <summary>
		/// Turns the tab bar toward the side bar's edge: right-docked uses right-to-left and
		/// left-docked uses left-to-right. Group order is reversed only when the direction actually
		/// changes, so repeated calls do not flip it back. Other dock styles leave the tab bar
		/// unchanged.
		/// </summary>
		private void AddTabBarToRibbonBand( PELMETRARibbonTabBar rtb ) {
			if ( SideBar.Dock == DockStyle.Right && rtb.FlowDirection != FlowDirection.RightToLeft ) {
				rtb.FlowDirection = FlowDirection.RightToLeft;
				RevertControls( rtb );
			}
			else if ( SideBar.Dock == DockStyle.Left && rtb.FlowDirection != FlowDirection.LeftToRight ) {
				rtb.FlowDirection = FlowDirection.LeftToRight;
				RevertControls( rtb );
			}
			E2KGUIManager.Ribbons.Band.PELMETRAAddRibbonTabBar( this, rtb, true );
		}

		/// <summary>
		/// Gives the tab groups child indices from the top down in enumeration order. With three
		/// groups and three controls, the first gets index 2, the second 1 and the third 0, which
		/// reverses them.
		/// </summary>
		private void RevertControls( PELMETRARibbonTabBar rtb ) {
			int i = rtb.Controls.Count-1;
			foreach ( Control tabGroup in rtb.PELMETRAGetTabGroups() ) {
				rtb.Controls.SetChildIndex( tabGroup, i-- );
			}
		}

		protected virtual void OnPELMETRASideBarGroupHostClose() {
			string groupHostName = ( SideBarGroupHost != null ) ? ( " SideBarGroupHost: " + SideBarGroupHost.Name ) : "";
			string sideBarName = ( SideBar != null ) ? ( " SideBar: " + SideBar.Name ) : "";
			E2KGUIManager.DebugLog.AddIfActive( "PELMETRASidebars", "OnPELMETRASideBarGroupHostClose: " + Name + groupHostName + sideBarName );
			PELMETRARibbonTabBar rtb = PELMETRAGetExposedRibbonTabBar();
			if ( rtb != null && E2KGUIManager.Ribbons.Band != null ) {
				E2KGUIManager.Ribbons.Band.PELMETRARemoveRibbonTabBar( rtb, false );
				E2KGUIManager.Ribbons.Band.PELMETRASelectLastRibbonTabBar();
			}
		}

		/// <summary>
		/// Returning true prevents the close while the mouse is over the exposed tab bar. It
		/// returns false when there is no tab bar.
		/// </summary>
		protected virtual bool OnPELMETRAPreventGroupHostClose() {
			PELMETRARibbonTabBar rtb = PELMETRAGetExposedRibbonTabBar();
			return ( rtb != null ) ? rtb.ContainsMouse() : false;
		}

		protected virtual void OnPELMETRAHandleListViewQueryContinueDrag( QueryContinueDragEventArgs e ) {
			if ( SideBarGroupHost != null ) {
				// An ended or cancelled drag, or Escape, restores the host. While the drag
				// continues, a cursor outside the host's bounds minimizes it to the dragging
				// width.
				if ( e.Action != DragAction.Continue || e.EscapePressed ) {
					E2KGUIManager.DebugLog.AddIfActive( "PELMETRASidebars", "OnPELMETRAHandleListViewQueryContinueDrag" );
					SideBarGroupHost.PELMETRARestore();
				}
				else {
					Rectangle rect = SideBarGroupHost.Bounds;
					Point screenPoint = new Point( Control.MousePosition.X, Control.MousePosition.Y );
					if ( !rect.Contains( screenPoint ) ) {
						SideBarGroupHost.PELMETRAMinimize( PELMETRAGetMinimizedWidthOnDragging() );
					}
				}
			}
		}

		protected override void OnPELMETRAApplyGUILayoutSet( E2KGUILayoutSetAwareType yRefreshType ) {
			base.OnPELMETRAApplyGUILayoutSet( yRefreshType );
			// Only these two refresh types are pushed down to child controls. Other types stop at
			// the base handling.
			if ( yRefreshType == E2KGUILayoutSetAwareType.OnHandleCreated || yRefreshType == E2KGUILayoutSetAwareType.LayoutChangedEvent ) {
				foreach ( IE2KGUILayoutSetAwareControl ctrl in this.E2XGetControlsArray<IE2KGUILayoutSetAwareControl>() ) {
					ctrl.PELMETRAApplyGUILayoutSet( yRefreshType );
				}
			}
		}

		[SuppressMessage( "Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength" )]
		protected override void OnHandleCreated( EventArgs e ) {
			base.OnHandleCreated( e );
			// Runs after the base call, once the handle exists, with the OnHandleCreated refresh
			// type so children get it too.
			PELMETRAApplyGUILayoutSet( E2KGUILayoutSetAwareType.OnHandleCreated );
		}
		#endregion

		#region ISupportInitialize Members
		[SuppressMessage( "Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0", Justification = "We are implementing an interface that allows definition, but where we are not using the variable." )]
		public virtual void BeginInit() {
		}

		[SuppressMessage( "Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0", Justification = "We are implementing an interface that allows definition, but where we are not using the variable." )]
		public virtual void EndInit() {
		}
		#endregion

		#region Constructors
		public PELMETRASideBarGroupContentBaseControl() : base() {
			InitializeComponent();
		}
		#endregion

		protected override void OnEnter( EventArgs e ) {
			if ( E2KGUIManager.MainForm != null ) {
				string groupHostName = ( SideBarGroupHost != null ) ? ( " SideBarGroupHost: " + SideBarGroupHost.Name ) : "";
				string sideBarName = ( SideBar != null ) ? ( " SideBar: " + SideBar.Name ) : "";
				E2KGUIManager.DebugLog.AddIfActive( "PELMETRASidebars", "OnEnter: " + Name + groupHostName + sideBarName );
				PELMETRARibbonTabBar rtb = PELMETRAGetExposedRibbonTabBar();
				// Only content outside a group host, in an expanded side bar, adds its tab bar
				// here. Hosted content does this in OnPELMETRASideBarGroupHostOpen.
				if ( rtb != null && E2KGUIManager.Ribbons.Band != null && SideBarGroupHost == null && SideBar != null && SideBar.IsExpanded && E2KGUIManager.Ribbons.Band.PELMETRAGetTabHead( rtb.Name ) == null ) {
					AddTabBarToRibbonBand( rtb );
				}
			}
			base.OnEnter( e );
		}

		protected override void OnLeave( EventArgs e ) {
			if ( E2KGUIManager.MainForm != null ) {
				string groupHostName = ( SideBarGroupHost != null ) ? ( " SideBarGroupHost: " + SideBarGroupHost.Name ) : "";
				string sideBarName = ( SideBar != null ) ? ( " SideBar: " + SideBar.Name ) : "";
				E2KGUIManager.DebugLog.AddIfActive( "PELMETRASidebars", "OnLeave: " + Name + groupHostName + sideBarName );
				PELMETRARibbonTabBar rtb = PELMETRAGetExposedRibbonTabBar();
				// Hosted content keeps its tab bar on leave. It is removed by name only for
				// unhosted content, and group host close removes it otherwise.
				if ( rtb != null && E2KGUIManager.Ribbons.Band != null && SideBarGroupHost == null ) {
					E2KGUIManager.Ribbons.Band.PELMETRARemoveRibbonTabBar( rtb.Name, false );
					E2KGUIManager.Ribbons.Band.PELMETRASelectLastRibbonTabBar();
				}
			}
			base.OnLeave( e );
		}

		#region (int)Dispose & Designer
		protected override void Dispose( bool disposing ) {
			if ( disposing ) {
				if ( components != null ) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
