/*
 * A user control that fills its parent form with two panes: a left column holding a back label and
 * the menu labels it adds, and a contents panel that shows one docked control at a time. Closing
 * runs through a cancelable Closing event, then Closed, then cleanup that restores the form's
 * control box, unhooks the form handlers, removes the control and disposes it. While attached, the
 * control follows the form's size and closes on an Escape KeyUp reaching the form. Styling flows
 * from the current layout set to the control itself, its menu labels and any layout-aware child in
 * the contents panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.Ribbons
{
	public class PELMETRARibbonFileControlBase : E2KGUILayoutChangeAwareControl, IE2KGUILayoutSetAwareControl
	{
		/// <summary>
		/// Created in InitializeComponent inside the components container; PELMETRAAddMenuLabel
		/// uses it to attach a header and text to each new label.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected PELMETRAToolTip toolTip;

		/// <summary>
		/// Read only in OnParentChanged, so it must be set before the control is placed on a form
		/// to take effect.
		/// </summary>
		private bool _removeControlBox;

		/// <summary>
		/// The parent form's ControlBox as captured on attach; CleanupAndClose writes it back.
		/// </summary>
		private bool oldControlBox;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelLeft;
		private System.Windows.Forms.Label lblBack;
		private System.Windows.Forms.Panel panelContents;
		private System.Windows.Forms.Panel panelMenu;
		private System.Windows.Forms.ImageList imageList;

		public event EventHandler Closed
		{
			add
			{
				this.Events.AddHandler(_eventKeyClosed, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyClosed, value);
			}
		}

		protected bool IsHookedClosed()
		{
			return (Events[_eventKeyClosed] != null);
		}

		/// <summary>
		/// Each instance gets its own key object, so handlers are stored per instance in the Events
		/// list and looked up again by RaiseClosed.
		/// </summary>
		private object _eventKeyClosed = new object();

		private void RaiseClosed(object ySender, EventArgs yArgs)
		{
			EventHandler handle = Events[_eventKeyClosed] as EventHandler;
			if (handle != null) { handle(ySender, yArgs); }
		}

		public event CancelEventHandler Closing
		{
			add
			{
				this.Events.AddHandler(_eventKeyClosing, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyClosing, value);
			}
		}

		protected bool IsHookedClosing()
		{
			return (Events[_eventKeyClosing] != null);
		}

		private object _eventKeyClosing = new object();

		private void RaiseClosing(object ySender, CancelEventArgs yArgs)
		{
			CancelEventHandler handle = Events[_eventKeyClosing] as CancelEventHandler;
			if (handle != null) { handle(ySender, yArgs); }
		}

		public event ControlEventHandler PELMETRAMenuLabelClicked
		{
			add
			{
				this.Events.AddHandler(_eventKeyPELMETRAMenuLabelClicked, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyPELMETRAMenuLabelClicked, value);
			}
		}

		protected bool IsHookedPELMETRAMenuLabelClicked()
		{
			return (Events[_eventKeyPELMETRAMenuLabelClicked] != null);
		}

		private object _eventKeyPELMETRAMenuLabelClicked = new object();

		private void RaisePELMETRAMenuLabelClicked(object ySender, ControlEventArgs yArgs)
		{
			ControlEventHandler handle = Events[_eventKeyPELMETRAMenuLabelClicked] as ControlEventHandler;
			if (handle != null) { handle(ySender, yArgs); }
		}

		/// <summary>
		/// Off the UI thread this re-enters itself through a synchronous Invoke. It styles this
		/// control and panelLeft, then passes the same refresh type to every PELMETRALabel in
		/// panelMenu and every layout-aware child of panelContents.
		/// </summary>
		protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
		{
			if (InvokeRequired)
			{
				Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), new object[] { yRefreshType });
				return;
			}

			E2KGUILayoutSet.PELMETRARibbonLayoutSet RNG = E2KGUILayout.CurrentSet.Ribbon;

			RNG.FileTab.Normal.ApplyToControl(this);
			RNG.FileTab.MenuPanel.Normal.ApplyToControl(this.panelLeft);
			foreach(PELMETRALabel lbl in panelMenu.E2XGetControlsArray<PELMETRALabel>())
			{
				lbl.PELMETRAApplyGUILayoutSet(yRefreshType);
			}

			foreach (IE2KGUILayoutSetAwareControl child in panelContents.E2XGetControlsArray<IE2KGUILayoutSetAwareControl>())
			{
				child.PELMETRAApplyGUILayoutSet(yRefreshType);
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool RemoveControlBox
		{
			get { return _removeControlBox; }
			set { _removeControlBox = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected Panel MenuPanel { get { return panelMenu; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected Panel ContentsPanel { get { return panelContents; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected StatusStack _uiEvents = new StatusStack();

        public PELMETRARibbonFileControlBase()
		{
			// Dieser Aufruf ist für den Windows.Forms-Formular-Designer erforderlich.
			InitializeComponent();
			// Layout styling is applied only when CALNETECRunMode.Active is true; otherwise the
			// designer values stay.
			if (CALNETECRunMode.Active)
			{
				this.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
			}
		}
		
		/// <summary>
		/// If OnClosing or any Closing handler sets Cancel, nothing changes. Closed fires before
		/// cleanup, so handlers still see the control on its parent. Cleanup uses ParentForm and
		/// Parent, so the control must be hosted on a form when this runs.
		/// </summary>
		public void Close()
		{
			CancelEventArgs args = new CancelEventArgs();
			OnClosing(args);
			if (!args.Cancel)
			{
				RaiseClosed(this, EventArgs.Empty);
				CleanupAndClose();
			}
		}

		protected virtual void OnClosing(CancelEventArgs e)
		{
			RaiseClosing(this, e);
		}

		/// <summary>
		/// Marks the label whose Name equals yName as selected and deselects the others. The
		/// control is added, docked Fill, only when no contents child has its Name, so showing the
		/// same control again only brings it to the front.
		/// </summary>
		public void ShowContentsControl(string yName, Control yControl)
		{
			foreach(Control ctrl in panelMenu.Controls)
			{
				PELMETRALabel lbl = ctrl as PELMETRALabel;
				if (lbl != null)
				{
					lbl.Selected = (lbl.Name == yName);
				}
			}
			if (!panelContents.Controls.ContainsKey(yControl.Name))
			{
				yControl.Dock = DockStyle.Fill;
				panelContents.Controls.Add(yControl);
			}
			yControl.BringToFront();
			
		}

		public PELMETRARibbonFileMenuLabel PELMETRAAddMenuLabel(string yName, string yText, string yToolTipHeader, string yToolTipText)
		{
			PELMETRARibbonFileMenuLabel retval;
			// An empty header falls back to the label text.
			string hdr = yToolTipHeader == string.Empty ? yText : yToolTipHeader;
			retval = new PELMETRARibbonFileMenuLabel();
			retval.Name = yName;
			retval.Text = yText;
			toolTip.SetToolTipHeaderAndText(retval, hdr, yToolTipText);
			retval.Dock = DockStyle.Top;
			retval.Padding = new Padding(24,0,0,0);
			// With 16-pixel small icons this gives 16 * 2 + 8 = 40 pixels.
			retval.Height = SystemInformation.SmallIconSize.Height * 2 + 8;
			retval.TextAlign = ContentAlignment.MiddleLeft;
			retval.EnableMouseHighLighting = true;
			retval.Click += new System.EventHandler(retval_Click);
			panelMenu.Controls.Add(retval);
			// Index 0 makes the new label the last to be docked, so Top-docked labels stack
			// downward in the order they are added.
			panelMenu.Controls.SetChildIndex(retval, 0);
			return retval;
		}

		protected virtual void OnPELMETRAMenuLabelClicked(ControlEventArgs e)
		{
			RaisePELMETRAMenuLabelClicked(this, e);
		}

		/// <summary>
		/// Forwards the clicked label itself as the event's control.
		/// </summary>
		private void retval_Click(object sender, EventArgs e)
		{
			OnPELMETRAMenuLabelClicked(new ControlEventArgs((Control)sender));
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged (e);
			if (ParentForm != null)
			{
				// Sizes to the form at once, before the SizeChanged subscription takes over later
				// resizes.
				ParentForm_SizeChanged(ParentForm, EventArgs.Empty);
				ParentForm.SizeChanged += new EventHandler(ParentForm_SizeChanged);
				ParentForm.KeyUp += new KeyEventHandler(ParentForm_KeyUp);
				oldControlBox = ParentForm.ControlBox;
				if (_removeControlBox)
				{
					ParentForm.ControlBox = false;
				}
			}
		}

		private void ParentForm_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Escape) Close();
		}

		/// <summary>
		/// An empty size from the override falls back to the sender's client size, so a form with
		/// an 800x600 client area gives an 800x600 control.
		/// </summary>
		private void ParentForm_SizeChanged(object sender, EventArgs e)
		{
			Size size = Size.Empty;
			Form wnd = sender as Form;
			if (wnd != null)
			{
				size = OnPELMETRAGetSizeFromParentForm(wnd);
			}
			if (size == Size.Empty)
			{
				size = ((Control)sender).ClientSize;
			}
			this.Size = size;
		}

		/// <summary>
		/// Subclasses return a non-empty size to replace the form's client size.
		/// </summary>
		protected virtual Size OnPELMETRAGetSizeFromParentForm(Form yParent)
		{
			return Size.Empty;
		}



		private void lblBack_Click(object sender, EventArgs e)
		{
			Close();
		}


		/// <summary>
		/// The control box and handlers are restored while ParentForm is still reachable, before
		/// removal from the parent detaches it. Dispose comes last.
		/// </summary>
		private void CleanupAndClose()
		{
			ParentForm.ControlBox = oldControlBox;
			ParentForm.SizeChanged -= new EventHandler(ParentForm_SizeChanged);
			ParentForm.KeyUp -= new KeyEventHandler(ParentForm_KeyUp);
			Parent.Controls.Remove(this);
			Dispose();
		}

		private void lblBack_MouseEnter(object sender, EventArgs e)
		{
			// Index 1 holds the image keyed FileBackOver.ico and index 0 the normal back icon.
			lblBack.ImageIndex = 1;
		}

		private void lblBack_MouseLeave(object sender, EventArgs e)
		{
			lblBack.ImageIndex = 0;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELMETRARibbonFileControlBase));
            this.panelLeft = new System.Windows.Forms.Panel();
            this.panelMenu = new System.Windows.Forms.Panel();
            this.lblBack = new System.Windows.Forms.Label();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.toolTip = new PELMETRAToolTip(this.components);
            this.panelContents = new System.Windows.Forms.Panel();
            this.panelLeft.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelLeft
            // 
            this.panelLeft.Controls.Add(this.panelMenu);
            this.panelLeft.Controls.Add(this.lblBack);
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft.Location = new System.Drawing.Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new System.Drawing.Size(128, 584);
            this.panelLeft.TabIndex = 0;
            // 
            // panelMenu
            // 
            this.panelMenu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMenu.Location = new System.Drawing.Point(0, 40);
            this.panelMenu.Name = "panelMenu";
            this.panelMenu.Size = new System.Drawing.Size(128, 544);
            this.panelMenu.TabIndex = 2;
            // 
            // lblBack
            // 
            this.lblBack.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblBack.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBack.ImageKey = "FileBack.ico";
            this.lblBack.ImageList = this.imageList;
            this.lblBack.Location = new System.Drawing.Point(0, 0);
            this.lblBack.Name = "lblBack";
            this.lblBack.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
            this.lblBack.Size = new System.Drawing.Size(128, 40);
            this.lblBack.TabIndex = 1;
            this.lblBack.Click += new System.EventHandler(this.lblBack_Click);
            this.lblBack.MouseEnter += new System.EventHandler(this.lblBack_MouseEnter);
            this.lblBack.MouseLeave += new System.EventHandler(this.lblBack_MouseLeave);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList.Images.SetKeyName(0, "FileBack.ico");
            this.imageList.Images.SetKeyName(1, "FileBackOver.ico");
            // 
            // panelContents
            // 
            this.panelContents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContents.Location = new System.Drawing.Point(128, 0);
            this.panelContents.Name = "panelContents";
            this.panelContents.Size = new System.Drawing.Size(587, 584);
            this.panelContents.TabIndex = 1;
            // 
            // PELMETRARibbonFileControlBase
            // 
            this.Controls.Add(this.panelContents);
            this.Controls.Add(this.panelLeft);
            this.Name = "PELMETRARibbonFileControlBase";
            this.Size = new System.Drawing.Size(715, 584);
            this.panelLeft.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

		/// <summary>
		/// Menu label that uses the file tab's MenuLabels color set when the caller passes none,
		/// and logs each layout pass through the debug log when that log is active.
		/// </summary>
		public class PELMETRARibbonFileMenuLabel : PELMETRALabel
		{
			protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType, PELMETRALabelColorSet yCS = null)
			{
				E2KGUIManager.DebugLog.AddIfActive("E2KGUILayout", "FileMenuLabel[{0}].OnPELMETRAApplyGUILayoutSet({1})", this.Name, yRefreshType.ToString());
				if (yCS == null) yCS = E2KGUILayout.CurrentSet.Ribbon.FileTab.MenuLabels;
				base.OnPELMETRAApplyGUILayoutSet(yRefreshType, yCS);
			}

		}
	}
}
