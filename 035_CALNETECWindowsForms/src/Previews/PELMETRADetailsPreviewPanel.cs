/*
 * Hosts a preview area that shows either an idle label or a caller-supplied control, and hands
 * each preview step to a PreviewJobController. PELMETRAStartPreview passes the item and target
 * control to the controller, which calls back four handlers (prepare, load, show, failed) once the
 * window handle exists and the panel is set as its InvokeControl. Each handler wraps the
 * controller's parameters in PELMETRAPreviewItemEventArgs, raises the matching public event and
 * copies the subscriber's Ok back to the controller. The show and failed paths then change which
 * docked-fill child sits in front, marshalling to the UI thread first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Panels;

namespace CALNETEC.Windows.Forms.Previews {
	/// <summary>
	/// Bietet die Möglichkeit eine &quot;Vorschau&quot; über das zu fokussierende Object anzuzeigen.
	/// </summary>
	public class PELMETRADetailsPreviewPanel : PELMETRAPanelWithSplitter {

		/// <summary>
		/// Each event gets its own per-instance key object, under which handlers are stored in the
		/// inherited Events list.
		/// </summary>
		private object _eventKeyPELMETRAShowPreview = new object();
		private object _eventKeyPELMETRAPreviewFailed = new object();
		private object _eventKeyPELMETRAPreparePreview = new object();
		private object _eventKeyPELMETRALoadPreview = new object();

		/// <summary>
		/// Stays null unless CALNETECRunMode.Active was true at construction.
		/// </summary>
		PreviewJobController _previewController;

		private IContainer components;
		private Label lblDetailsIdle;

		/// <summary>
		/// Wird für die Vorsschau aufgerufen.
		/// </summary>
		[Category("PELMETRADetailsPreviewPanel")]
		public event PELMETRAPreviewItemEventHandler PELMETRALoadPreview {
			add { Events.AddHandler(_eventKeyPELMETRALoadPreview, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRALoadPreview, value); }
		}
		/// <summary>
		/// Reports whether at least one handler is attached, so callers can tell a missing
		/// subscriber from one that set Ok to false.
		/// </summary>
		protected bool IsHookedPELMETRALoadPreview() { return Events[_eventKeyPELMETRALoadPreview] != null; }
		private void RaisePELMETRALoadPreview(object ySender, PELMETRAPreviewItemEventArgs yArgs) {
			PELMETRAPreviewItemEventHandler ev = (Events[_eventKeyPELMETRALoadPreview] as PELMETRAPreviewItemEventHandler);
			if (ev != null) {
				ev(ySender, yArgs);
			}
		}

		/// <summary>
		/// Wird für die Vorsschau aufgerufen.
		/// </summary>
		[Category("PELMETRADetailsPreviewPanel")]
		public event PELMETRAPreviewItemEventHandler PELMETRAPreparePreview {
			add { Events.AddHandler(_eventKeyPELMETRAPreparePreview, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAPreparePreview, value); }
		}
		protected bool IsHookedPELMETRAPreparePreview() { return Events[_eventKeyPELMETRAPreparePreview] != null; }
		private void RaisePELMETRAPreparePreview(object ySender, PELMETRAPreviewItemEventArgs yArgs) {
			PELMETRAPreviewItemEventHandler ev = (Events[_eventKeyPELMETRAPreparePreview] as PELMETRAPreviewItemEventHandler);
			if (ev != null) {
				ev(ySender, yArgs);
			}
		}

		/// <summary>
		/// Wird gerufen wenn das ganze fehlschlug.
		/// </summary>
		[Category("PELMETRADetailsPreviewPanel")]
		public event PELMETRAPreviewItemEventHandler PELMETRAPreviewFailed {
			add { Events.AddHandler(_eventKeyPELMETRAPreviewFailed, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAPreviewFailed, value); }
		}
		protected bool IsHookedPELMETRAPreviewFailed() { return Events[_eventKeyPELMETRAPreviewFailed] != null; }
		private void RaisePELMETRAPreviewFailed(object ySender, PELMETRAPreviewItemEventArgs yArgs) {
			PELMETRAPreviewItemEventHandler ev = (Events[_eventKeyPELMETRAPreviewFailed] as PELMETRAPreviewItemEventHandler);
			if (ev != null) {
				ev(ySender, yArgs);
			}
		}

		/// <summary>
		/// Wird für das eigentliche &quot;Show&quot; aufgerufen.
		/// </summary>
		[Category("PELMETRADetailsPreviewPanel")]
		public event PELMETRAPreviewItemEventHandler PELMETRAShowPreview {
			add { Events.AddHandler(_eventKeyPELMETRAShowPreview, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAShowPreview, value); }
		}
		protected bool IsHookedPELMETRAShowPreview() { return Events[_eventKeyPELMETRAShowPreview] != null; }
		private void RaisePELMETRAShowPreview(object ySender, PELMETRAPreviewItemEventArgs yArgs) {
			PELMETRAPreviewItemEventHandler ev = (Events[_eventKeyPELMETRAShowPreview] as PELMETRAPreviewItemEventHandler);
			if (ev != null) {
				ev(ySender, yArgs);
			}
		}

		/// <summary>
		/// Fills the parameter array in a fixed order: index 0 is the item, index 1 stays null and
		/// index 2 is the control. The handlers below read slots 0 and 2.
		/// </summary>
		public void PELMETRAStartPreview(object yItem, Control yPreviewControl) {
			this._previewController.StartShowPreview(new object[] { yItem, null, yPreviewControl });
		}

		/// <summary>
		/// Can be called from a worker thread, because ClearPreviewAndShowIdle marshals itself onto
		/// the UI thread.
		/// </summary>
		public void PELMETRAClearPreview() {
			this.ClearPreviewAndShowIdle();
		}
  
		#region Constructor
		/// <summary>
		/// The job controller exists only when CALNETECRunMode.Active is true, so in the designer
		/// _previewController stays null and PELMETRAStartPreview must not be called there.
		/// </summary>
		public PELMETRADetailsPreviewPanel()
			: base() {
			this.InitializeComponent();

			#region Designermode
			//---JOB-MANAGER---
			if (CALNETECRunMode.Active) {
				// The controller is configured here, before any handle exists; its callbacks are
				// only attached later in OnHandleCreated.
				this._previewController = new PreviewJobController();
				this._previewController.InvokeShow = true;
				this._previewController.InvokePrepare = false;
			}
			#endregion Designermode
		}
		#endregion Constructor

		#region OverridesOrNewCimplementations
	
		protected override void OnHandleCreated(EventArgs e) {
			base.OnHandleCreated(e);
			#region Designermode
			//---JOB-MANAGER---
			if (CALNETECRunMode.Active) {
				// Wiring happens here rather than in the constructor so InvokeControl is set only
				// once the panel has a handle that Invoke can target.
				this._previewController.LoadPreview += new PreviewJobControllerDelegate(this._previewController_LoadPreview);
				this._previewController.PreparePreview += new PreviewJobControllerDelegate(this._previewController_PreparePreview);
				this._previewController.PreviewFailed += new PreviewJobControllerDelegate(this._previewController_PreviewFailed);
				this._previewController.ShowPreview += new PreviewJobControllerDelegate(this._previewController_ShowPreview);
				this._previewController.InvokeControl = this;
			}
			#endregion Designermode
		}
		protected override void OnHandleDestroyed(EventArgs e) {
			#region Designermode
			//---JOB-MANAGER---
			if (CALNETECRunMode.Active) {
				// A fresh delegate unsubscribes correctly, because delegates compare equal when
				// their target and method match. Detaching before base.OnHandleDestroyed stops
				// callbacks to a panel whose handle is going away.
				this._previewController.LoadPreview -= new PreviewJobControllerDelegate(this._previewController_LoadPreview);
				this._previewController.PreparePreview -= new PreviewJobControllerDelegate(this._previewController_PreparePreview);
				this._previewController.PreviewFailed -= new PreviewJobControllerDelegate(this._previewController_PreviewFailed);
				this._previewController.ShowPreview -= new PreviewJobControllerDelegate(this._previewController_ShowPreview);
				this._previewController.InvokeControl = null;
			}
			#endregion Designermode
			base.OnHandleDestroyed(e);
		}

		#endregion OverridesOrNewCimplementations

		#region PreviewJobController
		/// <summary>
		/// With no PELMETRAPreparePreview subscriber, the step reports Ok = true so the job can go
		/// on. With one, Ok starts false and only the subscriber's Ok can turn it true. A null item
		/// or an exception leaves it false; the exception is only logged.
		/// </summary>
		void _previewController_PreparePreview(object sender, PreviewJobControllerArgs yArgs) {
			if (yArgs.Parameters.Length >= 2) {
				if (this.IsHookedPELMETRAPreparePreview()) {
					yArgs.Ok = false;
					try {
						object item = yArgs.Parameters[0];
						Control prc = (yArgs.Parameters[2] as Control);
						PELMETRAPreviewContext ctx = new PELMETRAPreviewContext(yArgs.Context);
						if (item != null) {
							PELMETRAPreviewItemEventArgs pienArgs = new PELMETRAPreviewItemEventArgs(item, prc, ctx);
							this.RaisePELMETRAPreparePreview(this, pienArgs);
							yArgs.Ok = pienArgs.Ok;
						}
					}
					catch (Exception panyEx) {
						DebugLogE.WriteLine("FEHLER:\r\n{0}", new ExceptionInfo(panyEx));
					}
				}
				else {
					yArgs.Ok = true;
				}
			}
		}
		/// <summary>
		/// Unlike prepare, no hook check is made here, so without a PELMETRALoadPreview subscriber
		/// Ok stays false.
		/// </summary>
		void _previewController_LoadPreview(object sender, PreviewJobControllerArgs yArgs) {
			if (yArgs.Parameters.Length >= 2) {
				yArgs.Ok = false;
				try {
					object item = yArgs.Parameters[0];
					Control prc = (yArgs.Parameters[2] as Control);
					PELMETRAPreviewContext ctx = new PELMETRAPreviewContext(yArgs.Context);
					if (item != null) {
						PELMETRAPreviewItemEventArgs pienArgs = new PELMETRAPreviewItemEventArgs(item, prc, ctx);
						this.RaisePELMETRALoadPreview(this, pienArgs);
						yArgs.Ok = pienArgs.Ok;
					}
				}
				catch (Exception panyEx) {
					DebugLogE.WriteLine("FEHLER:\r\n{0}", new ExceptionInfo(panyEx));
				}
			}
		}
		/// <summary>
		/// With no PELMETRAPreviewFailed subscriber, the panel itself falls back to the idle label
		/// and reports Ok = true. Otherwise the subscriber decides through Ok.
		/// </summary>
		void _previewController_PreviewFailed(object sender, PreviewJobControllerArgs yArgs) {
			if (yArgs.Parameters.Length >= 2) {
				if (this.IsHookedPELMETRAPreviewFailed()) {
					yArgs.Ok = false;
					try {
						object item = yArgs.Parameters[0];
						Control prc = (yArgs.Parameters[2] as Control);
						PELMETRAPreviewContext ctx = new PELMETRAPreviewContext(yArgs.Context);
						if (item != null) {
							PELMETRAPreviewItemEventArgs pienArgs = new PELMETRAPreviewItemEventArgs(item, prc, ctx);
							this.RaisePELMETRAPreviewFailed(this, pienArgs);
							yArgs.Ok = pienArgs.Ok;
						}
					}
					catch (Exception panyEx) {
						DebugLogE.WriteLine("FEHLER:\r\n{0}", new ExceptionInfo(panyEx));
					}
				}
				else {
					this.ClearPreviewAndShowIdle();
					yArgs.Ok = true;
				}
			}
		}
		/// <summary>
		/// The target control is brought forward only after a subscriber sets Ok to true. If Ok
		/// stays false, or prc is null, whatever was in front stays visible.
		/// </summary>
		void _previewController_ShowPreview(object sender, PreviewJobControllerArgs yArgs) {
			if (yArgs.Parameters.Length >= 2) {
				yArgs.Ok = false;
				try {
					object item = yArgs.Parameters[0];
					Control prc = (yArgs.Parameters[2] as Control);
					PELMETRAPreviewContext ctx = new PELMETRAPreviewContext(yArgs.Context);
					if (item != null) {
						PELMETRAPreviewItemEventArgs pienArgs = new PELMETRAPreviewItemEventArgs(item, prc, ctx);
						this.RaisePELMETRAShowPreview(this, pienArgs);
						yArgs.Ok = pienArgs.Ok;
						if (yArgs.Ok) {
							this.ShowPreviewDockFillAndBringToFront(prc);
						}
					}
				}
				catch (Exception panyEx) {
					DebugLogE.WriteLine("FEHLER:\r\n{0}", new ExceptionInfo(panyEx));
				}
			}
		}
		#endregion PreviewJobController

		/// <summary>
		/// Lets Invoke call ShowPreviewDockFillAndBringToFront with its single Control argument.
		/// </summary>
		delegate void ControlTellerDelegate(Control c);

		/// <summary>
		/// When called off the UI thread, it re-enters itself through Invoke and returns, so the
		/// label code below only runs on the UI thread.
		/// </summary>
		private void ClearPreviewAndShowIdle() {
			if (this.InvokeRequired) {
				this.Invoke(new MethodInvoker(this.ClearPreviewAndShowIdle));
				return;
			}
			if (this.lblDetailsIdle != null) {
				// Every child is docked fill, so only the front one is visible; BringToFront makes
				// the "no preview" label cover any preview control.
				this.lblDetailsIdle.Dock = DockStyle.Fill;
				this.lblDetailsIdle.BringToFront();
			}
		}

		/// <summary>
		/// Uses the same thread hop as ClearPreviewAndShowIdle; a null control is ignored.
		/// </summary>
		private void ShowPreviewDockFillAndBringToFront(Control c) {
			if (this.InvokeRequired) {
				this.Invoke(new ControlTellerDelegate(this.ShowPreviewDockFillAndBringToFront), c);
				return;
			}
			if (c != null) {
				c.Dock = DockStyle.Fill;
				c.BringToFront();
			}
		}

		/// <summary>
		/// Controls.Add places the new control at the back of the z-order, so the idle label still
		/// covers it until ShowPreview brings it forward.
		/// </summary>
		public void PELMETRAAddPreviewControl(PELMETRAPreviewControlBase yPreviewControl) {
			yPreviewControl.Dock = DockStyle.Fill;
			this.Controls.Add(yPreviewControl);
		}

		/// <summary>
		/// Only direct children that derive from PELMETRAPreviewControlBase receive this panel's
		/// new Dock value; other children and nested controls are skipped.
		/// </summary>
		protected override void OnDockChanged(EventArgs e) {
			base.OnDockChanged(e);
			foreach (Control sc in this.Controls) {
				PELMETRAPreviewControlBase spcb = (sc as PELMETRAPreviewControlBase);
				if (spcb != null) {
					spcb.ParentDock = this.Dock;
				}
			}
		}

		#region Designer
		/// <summary>
		/// InitializeComponent never assigns components, so the null check keeps this from throwing
		/// and the base dispose still runs.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the idle label docked fill with white background and padding 8, then adds it as
		/// the panel's only initial child.
		/// </summary>
		private void InitializeComponent() {
			this.lblDetailsIdle = new Label();
			this.SuspendLayout();
			// 
			// lblDetailsIdle
			// 
			this.lblDetailsIdle.BackColor = Color.White;
			this.lblDetailsIdle.Dock = DockStyle.Fill;
			this.lblDetailsIdle.ForeColor = Color.SteelBlue;
			this.lblDetailsIdle.Location = new Point(3, 0);
			this.lblDetailsIdle.Name = "lblDetailsIdle";
			this.lblDetailsIdle.Padding = new Padding(8);
			this.lblDetailsIdle.Size = new Size(252, 580);
			this.lblDetailsIdle.TabIndex = 1;
			this.lblDetailsIdle.Text = "Keine Vorschau verfügbar!";
			// 
			// PELMETRADetailsPreviewPanel
			// 
			this.Controls.Add(this.lblDetailsIdle);
			this.ResumeLayout(false);
		}
		#endregion Designer

	}
}
