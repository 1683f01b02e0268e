using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Previews {
	/// <summary>
  /// Stellt eine Möglichkeit bereit eigene Vorschau-Controls anzuzeigen.
  /// </summary>
  public class PELMETRAPreviewMultiTabListControl : PELMETRAPreviewControlBase, IE2KGUILayoutSetAwareControl {
		#region Fields
		/// <summary>
    /// Die Implementierung des Interfaces zum Zugriff auf die Köpfe *.
		/// </summary>
		PELMETRAPreviewMultiTabHeadCollection _tabHeads;

		private IContainer components;
		private PELMETRALabelStrip lsTop;
		private PELMETRAPanel panelContents;
		private PELMETRAPanel panelTop;
		private PELMETRALabel lblConfig;
		#endregion Fields

		/// <summary>
		/// Implementierung für die Köpfe.
		/// </summary>
		class PELMETRAPreviewMultiTabHeadLabel : PELMETRALabel, IE2KPreviewMultiTabHead {
			Control _previewControl;

			public PELMETRAPreviewMultiTabHeadLabel() {
			}

			#region Properties
			string IE2KPreviewMultiTabHead.Text {
				get { return this.Text; }
				set { this.PELMETRASetImageAndText(this.ImageKeyName, value, this.TextAlign); }
			}
			string IE2KPreviewMultiTabHead.ImageKeyName {
				get { return this.ImageKeyName; }
				set { this.PELMETRASetImageAndText(value, this.Text, this.TextAlign); }
			}
			string IE2KPreviewMultiTabHead.Name {
				get { return this.Name; }
			}
			public Control PreviewControl { get { return this._previewControl; } set { this._previewControl = value; } }
			#endregion Properties
		}

		[Category("PELMETRAPreviewControl")]
		public event EventHandler PELMETRAShowSettings {
			add { base.Events.AddHandler(this._eventKeyPELMETRAShowSettings, value); }
			remove { base.Events.RemoveHandler(this._eventKeyPELMETRAShowSettings, value); }
		}
		protected bool IsHookedPELMETRAShowSettings() { return base.Events[this._eventKeyPELMETRAShowSettings] != null; }
		private void RaisePELMETRAShowSettings(object ySender, EventArgs yArgs) {
			EventHandler ev = (base.Events[this._eventKeyPELMETRAShowSettings] as EventHandler);
			if (ev != null) {
				ev(ySender, yArgs);
			}
		}

		/// <summary>
		/// Key object for the settings event in the inherited Events list.
		/// </summary>
		object _eventKeyPELMETRAShowSettings = new object();

		/// <summary>
		/// Wird beim Anwenden des DisplayLayoutSet gerufen.
		/// </summary>
		/// <param name="yRefreshType">Art des Aktualisierens.</param>
		protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType) {
			if (this.InvokeRequired) {
				this.Invoke(new PELMETRAApplyGUILayoutSetDelegate(this.OnPELMETRAApplyGUILayoutSet), yRefreshType);
				return;
			}
			base.OnPELMETRAApplyGUILayoutSet(yRefreshType);
			//Background color Preview head;
			this.BackColor = E2KGUILayout.CurrentSet.CommonColors.PreviewCaptionColor.BackColor;
		}
		/// <summary>
		/// Gibt die zugehörige Label der Vorschau-Settings zurück. Da Property mit System.Design bedienbar.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRALabel NativeLabelConfig { get { return this.lblConfig; } }

		/// <summary>
		/// Liefert das Interface der Tabs,, zuständig für den Zugriff auf die Köpfe.
		/// </summary>
		public PELMETRAPreviewMultiTabHeadCollection TabHeads { get { return this._tabHeads; } }

		#region Constructor
		/// <summary>
    /// Stanardkonstruktor,
    /// </summary>
		public PELMETRAPreviewMultiTabListControl() {
			this.InitializeComponent();
			// Tab heads exist only in run mode; in the designer TabHeads is null and every method
			// that uses it fails.
			if (CALNETECRunMode.Active) {
				this._tabHeads = new PELMETRAPreviewMultiTabHeadCollection(this);
			}
		}
		#endregion Constructor

		private void lblConfig_Click(object sender, EventArgs e) {
			this.OnPELMETRAShowSettings();
		}

		#region OverridesOrNewCimplementations
		protected virtual void OnPELMETRAHandleOpenItem(PELMETRAPreviewOperationItemEventArgs e) {
			//Nothing to do;
		}
		protected virtual void OnPELMETRAShowSettings() {
			this.RaisePELMETRAShowSettings(this, EventArgs.Empty);
		}
		protected override void OnPELMETRAClearPreview() {
			base.OnPELMETRAClearPreview();
			foreach (PELMETRAPreviewControlBase pcb in this.PELMETRAGetAllPreviewControls()) {
				pcb.PELMETRAClearPreview();
			}
		}
		/// <summary>
		/// Responsible as soon as one child is; the base class is asked only when none is.
		/// </summary>
		protected override bool OnPELMETRAIsResponsible(PELMETRAListViewItemBase yItem) {
			foreach (PELMETRAPreviewControlBase pcb in this.PELMETRAGetAllPreviewControls()) {
				if (pcb.PELMETRAIsResponsible(yItem)) {
					return true;
				}
			}
			return base.OnPELMETRAIsResponsible(yItem);
		}
		/// <summary>
		/// The steps are sent to every child, with no early stop; the result is true as soon as any
		/// child succeeds. Only when all fail does the base implementation decide.
		/// </summary>
		protected override bool OnPELMETRAPreparePreview(PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext) {
			bool overallOk = false;
			foreach (PELMETRAPreviewControlBase pcb in this.PELMETRAGetAllPreviewControls()) {
				bool ok = pcb.PELMETRAPreparePreview(yItem, yContext);
				overallOk |= ok;
			}
			if (overallOk) return overallOk;
			return base.OnPELMETRAPreparePreview(yItem, yContext);
		}
		protected override bool OnPELMETRALoadPreview(PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext) {
			bool overallOk = false;
			foreach (PELMETRAPreviewControlBase pcb in this.PELMETRAGetAllPreviewControls()) {
				bool ok = pcb.PELMETRALoadPreview(yItem, yContext);
				overallOk |= ok;
			}
			if (overallOk) return overallOk;
			return base.OnPELMETRALoadPreview(yItem, yContext);
		}
		protected override bool OnPELMETRAShowPreview(PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext) {
			bool overallOk = false;
			foreach (PELMETRAPreviewControlBase pcb in this.PELMETRAGetAllPreviewControls()) {
				bool ok = pcb.PELMETRAShowPreview(yItem, yContext);
				overallOk |= ok;
			}
			if (overallOk) return overallOk;
			return base.OnPELMETRAShowPreview(yItem, yContext);
		}
		/// <summary>
		/// Children register their objects before the base does.
		/// </summary>
		protected override void OnPELMETRARegisterObjectsBeforeRestoreSettings() {
			foreach (PELMETRAPreviewControlBase pcb in this.PELMETRAGetAllPreviewControls()) {
				pcb.PELMETRARegisterObjectsBeforeRestoreSettings();
			}
			base.OnPELMETRARegisterObjectsBeforeRestoreSettings();
		}

		protected override void OnPELMETRAParentDockChanged(DockStyle yNewDock) {
			base.OnPELMETRAParentDockChanged(yNewDock);
			foreach (PELMETRAPreviewControlBase pcb in this.PELMETRAGetAllPreviewControls()) {
				pcb.PELMETRAParentDockChanged(yNewDock);
			}
		}
		#endregion OverridesOrNewCimplementations

		#region PublicMethods
		/// <summary>
    /// Zum Anzeigen, hinzufügen eines Custom-Vorschau-Cotrols.
    /// </summary>
    ///  <param name="yPreviewControl">Das darzustellende Control.</param>
    ///  <param name="yName">
    ///  Name des Previewcontrol.
    ///  </param>
    ///  <param name="yText">
    ///  Text im Head des Controls.
    ///  </param>
    ///  <param name="yImageKeyPath">
    ///  ImageKey des Controls.
    ///  </param>
    ///  <param name="yToolTipText">
    ///  Text des ToolTips.
    ///  </param>
    ///  <param name="yAvailable">
    ///  Ist das Control im Moment verfügbar?
    ///  </param>
		public Control PELMETRAAddPreviewControl(Control yPreviewControl, string yName, string yText, string yImageKeyPath, string yToolTipText, bool yAvailable) {
			// The head label carries the preview control, so a click or an availability change can
			// reach it.
			PELMETRAPreviewMultiTabHeadLabel l = this.lsTop.PELMETRAAddLabel<PELMETRAPreviewMultiTabHeadLabel>(yName, yText, yImageKeyPath, yToolTipText, "", true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
			l.PreviewControl = yPreviewControl;
			l.Available = yAvailable;
			l.Click += new EventHandler(this.label_Click);
			l.AvailableChanged += new PELMETRABoolSelectedEventHandler(this.label_AvailableChanged);
			// A newly available tab is selected only if no other available tab exists, so the
			// first available tab becomes the default selection.
			if (yAvailable) { l.Selected = (this.TabHeads.GetTabHeads(true).Length == 1); }
			// The control takes the tab name so that PELMETRAGetPreviewControl can find it by name
			// in panelContents.
			yPreviewControl.Name = yName;
			yPreviewControl.Dock = DockStyle.Fill;
			yPreviewControl.Visible = yAvailable;
			PELMETRAPreviewControlBase pcb = (yPreviewControl as PELMETRAPreviewControlBase);
			if (pcb != null) {
				// Child previews do not keep their own info storage and take their settings from
				// this control.
				pcb.UseInfoStorage = false;
				pcb.PELMETRAInheritSetttingsFrom(this);
				pcb.PELMETRABeforeLoadPreview += new ControlEventHandler(this.pcb_PELMETRABeforeLoadPreview);
				pcb.PELMETRAAfterLoadPreview += new ControlEventHandler(this.pcb_PELMETRAAfterLoadPreview);
				PELMETRAPreviewTiledListControl ptl = (yPreviewControl as PELMETRAPreviewTiledListControl);
				if (ptl != null) {
					ptl.PELMETRAHandleOpenItem += new PELMETRAPreviewOperationItemEventHandler(this.tlc_PELMETRAHandleOpenItem);
				}
			}
			// Only controls in panelContents are seen by PELMETRAGetAllPreviewControls and so take
			// part in the forwarded steps.
			this.panelContents.Controls.Add(yPreviewControl);
			return yPreviewControl;
		}
		private void label_Click(object sender, EventArgs e) {
			IE2KPreviewMultiTabHead lbl = (sender as IE2KPreviewMultiTabHead);
			if (lbl != null) {
				this.TabHeads.Select(lbl);
			}
		}
		/// <summary>
		/// Visibility follows availability; this does not change which tab is selected.
		/// </summary>
		private void label_AvailableChanged(object sender, PELMETRABoolSelectedEventArgs e) {
			IE2KPreviewMultiTabHead lbl = (sender as IE2KPreviewMultiTabHead);
			if (lbl != null) {
				lbl.PreviewControl.Visible = lbl.Available;
			}
		}
		private void tlc_PELMETRAHandleOpenItem(object sender, PELMETRAPreviewOperationItemEventArgs e) {
			this.OnPELMETRAHandleOpenItem(e);
		}
		private void pcb_PELMETRABeforeLoadPreview(object sender, ControlEventArgs e) {
			this.OnPELMETRABeforeLoadPreview(e);
		}
		private void pcb_PELMETRAAfterLoadPreview(object sender, ControlEventArgs e) {
			this.OnPELMETRAAfterLoadPreview(e);
		}

		/// <summary>
		/// Stellt die verfügbaren Tabs entsprechend der der sichtbaren ControlI in den PreviewControls ein. 
		/// Obsolet durch IE2KPreviewMultiTabHead in Kombination mit TabHeads.
		/// </summary>
		public void SyncAvailableVersusVisibility() {

		}
		/// <summary>
		/// Gibt das angeforderte Control zurück.
		/// </summary>
		/// <param name="yName">Der Name.</param>
		public PELMETRAPreviewControlBase PELMETRAGetPreviewControl(string yName) { return (this.panelContents.Controls[yName] as PELMETRAPreviewControlBase); }
		/// <summary>
    /// Liefert eine Liste aller angemeldeten PreviewControls.
		/// </summary>
		public PELMETRAPreviewControlBase[] PELMETRAGetAllPreviewControls() {
			// Only direct children of panelContents that derive from PELMETRAPreviewControlBase are
			// returned; plain controls added as tabs get no preview steps.
			var l = new List<PELMETRAPreviewControlBase>();
			foreach (Control c in this.panelContents.Controls) {
				if (c is PELMETRAPreviewControlBase) {
					l.Add(c as PELMETRAPreviewControlBase);
				}
			}
			return l.ToArray();
		}
		/// <summary>
    /// Liefert das angeforderte Control.
		/// Deprecated!
		/// </summary>
		public Control GetPreviewControlControl(string yName) { return this.panelContents.Controls[yName]; }
		#endregion PublicMethods

		#region Designer
		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.lsTop = new PELMETRALabelStrip();
			this.panelContents = new PELMETRAPanel();
			this.panelTop = new PELMETRAPanel();
			this.lblConfig = new PELMETRALabel();
			this.panelTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// lsTop
			// 
			this.lsTop.Dock = DockStyle.Top;
			this.lsTop.Location = new Point(0, 0);
			this.lsTop.Name = "lsTop";
			this.lsTop.Size = new Size(330, 24);
			this.lsTop.TabIndex = 0;
			// 
			// panelContents
			// 
			this.panelContents.Dock = DockStyle.Fill;
			this.panelContents.Location = new Point(0, 24);
			this.panelContents.Name = "panelContents";
			this.panelContents.Size = new Size(354, 275);
			this.panelContents.TabIndex = 1;
			// 
			// panelTop
			// 
			this.panelTop.AutoSize = true;
			this.panelTop.Controls.Add(this.lsTop);
			this.panelTop.Controls.Add(this.lblConfig);
			this.panelTop.Dock = DockStyle.Top;
			this.panelTop.Location = new Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new Size(354, 24);
			this.panelTop.TabIndex = 2;
			// 
			// lblConfig
			// 
			this.lblConfig.Dock = DockStyle.Right;
			this.lblConfig.EnableMouseHighLighting = true;
			this.lblConfig.ImageKeyName = "COMMON.Elipsis";
			this.lblConfig.Location = new Point(330, 0);
			this.lblConfig.Name = "lblConfig";
			this.lblConfig.Size = new Size(24, 24);
			this.lblConfig.TabIndex = 0;
			this.lblConfig.Click += new EventHandler(this.lblConfig_Click);
			// 
			// PELMETRAPreviewMultiTabListControl
			// 
			this.Controls.Add(this.panelContents);
			this.Controls.Add(this.panelTop);
			this.Name = "PELMETRAPreviewMultiTabListControl";
			this.Size = new Size(354, 299);
			this.panelTop.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion Designer

		/// <summary>
		/// Stellt das TabHeadCollection-Interface zur Verfügung.
		/// 
		/// </summary>
		public class PELMETRAPreviewMultiTabHeadCollection {
			PELMETRAPreviewMultiTabListControl _parent;
			public PELMETRALabelStrip NativeLabelStrip {
				get { return this._parent.lsTop; }
			}
			/// <summary>
			/// Der interne Typ zur Zurgriff auf die TabHeader.
			/// </summary>
			/// <param name="yParent">Der Parent.</param>
			public PELMETRAPreviewMultiTabHeadCollection(PELMETRAPreviewMultiTabListControl yParent) {
				this._parent = yParent;
			}

			/// <summary>
			/// Liefert den Zugriff auf den Header namens yName zurück.
			/// </summary>
			public IE2KPreviewMultiTabHead this[string yName] {
				get { return this.GetTabHead(yName); }
			}
			/// <summary>
			/// Liefert den Zugriff auf den Header namens yName zurück.
			/// </summary>
			/// <param name="yName">Der Name des gewünschten Tabs.</param>
			public IE2KPreviewMultiTabHead GetTabHead(string yName) {
				return (this._parent.lsTop[yName] as IE2KPreviewMultiTabHead);
			}
			/// <summary>
			/// Liefert den ersten verfügbaren Header, falls vorhanden, ansonsten null.
			/// </summary>
			/// <returns>IE2KPreviewMultiTabHead</returns>
			public IE2KPreviewMultiTabHead GetFirstAvailableTabHead() {
				IE2KPreviewMultiTabHead[] l = this.GetTabHeads(true); 
				if (l.Length > 0) { return l[0]; }
				return null;
			}

			/// <summary>
			/// Liefert die Namen aller vorhandenen Header zurück.
			/// </summary>
			public string[] GetTabHeadNames() {
				return this._parent.lsTop.PELMETRAGetLabelNames();
			}

			/// <summary>
			/// Liefert ein Array an IE2KPreviewMultiTabHead.
			/// </summary>
			/// <param name="yAvailableOnly">True nur die Zurückgeben, welche "verfügbar" sind; false für alle vorhandenen Header zurpckgeben.</param>
			public IE2KPreviewMultiTabHead[] GetTabHeads(bool yAvailableOnly = false) {
				List<IE2KPreviewMultiTabHead> l = new List<IE2KPreviewMultiTabHead>();
				foreach (PELMETRALabel lbl in this._parent.lsTop.PELMETRAGetLabels()) {
					IE2KPreviewMultiTabHead imth = (lbl as IE2KPreviewMultiTabHead);
					if (imth != null) {
						if (!yAvailableOnly || lbl.Available) {
							l.Add(imth);
						}
					}
				}
				return l.ToArray();
			}
			/// <summary>
			/// Selektiert/aktiviert den übergebenen Tab.
			/// </summary>
			/// <param name="head">Der Tab-Kopf.</param>
			internal void Select(IE2KPreviewMultiTabHead head) {
				// Unavailable or null heads are ignored. Visible is set before BringToFront so
				// that a hidden control shows up when chosen.
				if ((head != null) && (head.Available)) {
					this._parent.lsTop.PELMETRASingleSelectLabel(head.Name);
					head.PreviewControl.Visible = true;
					head.PreviewControl.BringToFront();
				}
			}
			/// <summary>
			/// Selektiert/aktiviert den Tab namens yName.
			/// </summary>
			/// <param name="yName">Der Name.</param>
			public void Select(string yName) {
				this.Select(this[yName]);
			}
			/// <summary>
			/// Schaltet den Tab namens yName ein und aus. Ein "select" wird ausgelöst, sofern yAvailable=true ist.
			/// </summary>
			/// <param name="yName">Der Name.</param>
			/// <param name="yAvailable">true/false.</param>
			/// <param name="ySelect">Bei true wird der Tab aktiviert.</param>
			public void SetAvaliable(string yName, bool yAvailable, bool ySelect) {
				// An unknown name does nothing.
				var head = this[yName];
				if (head != null) {
					if (yAvailable) {
						head.Available = true;
						if (ySelect) this.Select(head);
					}
					else {
						head.Available = false;
						// When the selected tab goes away, the first tab still available is
						// selected; if there is none, Select gets null and nothing happens.
						if (head.Selected) {
							this.Select(this.GetFirstAvailableTabHead());
						}
					}
				}
			}

			/// <summary>
			/// Refreshed alle Tab-Headers (Text und Image).
			/// </summary>
			public void RefrehsTabHeads() {
				foreach (PELMETRALabel lbl in this._parent.lsTop.PELMETRAGetLabels()) {
					lbl.PELMETRARefreshImageAndText();
				}
			}
		}
	}
}
