using System;
using System.Diagnostics;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Base class for controllers that represent a dock state.
	/// The dock state is tracked in a DockInfo and follows the changes
	/// reported by the controller currently driving it.
	/// </summary>
	[DocumentationExclude]
	public abstract class DockStateControllerBase: DockControllerBase
	{
		protected DockInfo dockInfoNew = DockInfo.NullInfo;
		protected DockInfo dockInfoPrevious = DockInfo.NullInfo;
		public bool bInAutoHide = false;
		public bool bAutoHideSizing = false;

		protected DockStateControllerBase( DockingManager mgr) : base(mgr) {
		}
		public abstract void EnterAutoHideMode();
		public abstract void ExitAutoHideMode(bool bcloseonexit);

		public virtual DockInfo DINew {
			get {return dockInfoNew; }
			set { dockInfoNew = value; }
		}

		public virtual DockInfo DIPrevious {
			get { return dockInfoPrevious;}
			set { dockInfoPrevious = value;}
		}

		public virtual bool AutoHideMode {
			get {return bInAutoHide; }
			set {bInAutoHide = value; }
		}


		/// <summary>
		/// In response to an event from a dock controller child, update the dockinfo reference.
		/// </summary>
		/// <param name="sender">object sending the change event.</param>
		/// <param name="e">event data holding the new dock info.</param>
		public virtual void TransientControllerChanged(object sender, ControllerChangedEventArgs e) {
			// The sender must be the controller the transient info currently follows; any other
			// sender means a stale subscription, so the event is ignored.
			if(!sender.Equals(dockInfoTransient.dController)) {
				Debug.Assert(false, "Error: Event subscriptions out of sync.\n");
				return;
			}

			// Unsubscribe from the old driver before possibly subscribing to a new one, so only
			// one controller's changes are followed at a time.
			if(dockInfoTransient.dController != null)
				dockInfoTransient.dController.ControllerChanged -= new ControllerChangedEH(TransientControllerChanged);

			// get new dock info from controller...
			DockInfo diInfo = e.NewDockInfo;
			// Only the dock index is kept from the old transient info; controller, style,
			// priority, position and area come from the new info.
			if(diInfo.dController != null) {	// new info is a valid dock state...
				// build new 'placeholder' dock info object...
				dockInfoTransient = new DockInfo(diInfo.dController, diInfo.dStyle, diInfo.nPriority,
									dockInfoTransient.nDockIndex, diInfo.DP,
									diInfo.rcDockArea);
				// Subscribe to the new driver so its later changes keep updating this transient
				// info.
				diInfo.dController.ControllerChanged += new ControllerChangedEH(TransientControllerChanged);
			}
			else {  // Another controller is not driving dockinfo anymore...
				// With no driver left, the last area is kept only when it has a positive width and
				// height.
				dockInfoTransient.dController = null;
				// Size of dock area was sent, so we'll try and hold onto this
				// for some reasonable prediction of where we might dock.
				if(diInfo.rcDockArea.Width > 0 && diInfo.rcDockArea.Height > 0)
					dockInfoTransient.rcDockArea = diInfo.rcDockArea;
			}
		}
	}
}
