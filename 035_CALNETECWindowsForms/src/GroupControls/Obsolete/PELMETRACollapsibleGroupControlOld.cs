/*
 * Group container with a header strip, made of a caption label and a collapse-state label, that
 * folds the group down to the header and unfolds it again. A click on the caption toggles
 * Collapsed, which lives in lblCollapse. The CollapsedChanged event of lblCollapse calls
 * XReflectCollapsedState, which at run time sets AutoSize, Height and Dock. The dock style to
 * return to is captured in EndInit at run time and on each Dock change in the designer, so EndInit
 * must run after Dock has its final value. Header colors come from E2KGUILayout.CurrentSet.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.GroupControls.Obsolete
{
	/// <summary>
	/// PELMETRACollapsibleGroupControlOld IST SO OBSOLETE!!! Hier stehen einfach nur die Logik bzgl. Heights drin!!!
	/// </summary>
	public class PELMETRACollapsibleGroupControlOld : PELMETRABorderedControlWithSplitter, IE2KGUILayoutSetAwareControl, System.ComponentModel.ISupportInitialize
	{
		private DockStyle _collapsedDockStyle;
		private bool _dockFillOnExpand = false;
		private int _minimumHeightOnExpand = 0;

		private System.ComponentModel.IContainer components = null;
		private PELMETRAPanel panelHeader;
		private PELMETRALabel lblGoupHeader;
		private PELMETRAStateLabelCollapse lblCollapse;

		#region E2KGUILayoutSetAware implementation

		public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
		{
			this.OnPELMETRAApplyGUILayoutSet(yRefreshType);
		}

		protected virtual void OnPELMETRAApplyGUILayoutSet(
			E2KGUILayoutSetAwareType yRefreshType)
		{
			// When called from another thread, the method re-invokes itself on the control's
			// thread and returns, so the color updates below run on that thread.
			if (this.InvokeRequired) { this.Invoke(new PELMETRAApplyGUILayoutSetDelegate(this.OnPELMETRAApplyGUILayoutSet), new object[] { yRefreshType }); return; }

			PELMETRACollapsibleGroupLayoutSet clogLayout = E2KGUILayout.CurrentSet.CommonColors.CollapsibleGroups;

			this.panelHeader.PELMETRAApplyColorSet(clogLayout.PanelHeader);
			this.lblGoupHeader.PELMETRAApplyColorSet(clogLayout.LabelHeader);
			this.lblCollapse.PELMETRAApplyColorSet(clogLayout.LabelClose);
		}

		#endregion



		#region public Visible Nur für DesignTime des CollapsibleGroup

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAPanel NativeHeaderPanel
		{
			get { return this.panelHeader; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRALabel NativeHeaderLabel
		{
			get { return this.lblGoupHeader; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private PELMETRAStateLabelCollapse NativeCollapseLabel
		{
			get { return this.lblCollapse; }
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue("")]
		[Category("PELMETRAGroupHeader")]
		public string GroupImageKeyName
		{
			get	{	return this.lblGoupHeader.ImageKeyName;	}
			set
			{
				// An empty key keeps the label's current text alignment, while any image key
				// forces MiddleLeft.
				if (value == "")
				{
					this.lblGoupHeader.PELMETRASetImageAndText(value, this.GroupCaption, this.lblGoupHeader.TextAlign);
				}
				else
				{
					this.lblGoupHeader.PELMETRASetImageAndText(value, this.GroupCaption, ContentAlignment.MiddleLeft);
				}
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		[Category("PELMETRAGroupHeader")]
		public bool EnableMouseHighLighting
		{
			get	{	return this.lblGoupHeader.EnableMouseHighLighting;}
			set
			{
				this.lblGoupHeader.EnableMouseHighLighting = value;
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAGroupHeader")]
		public string GroupCaption
		{
			get
			{
				return this.lblGoupHeader.Text;
			}
			set
			{
				// Goes through PELMETRASetImageAndText when an image is set so the image and the
				// MiddleLeft alignment are kept along with the new text.
				if (this.GroupImageKeyName == "")
				{
					this.lblGoupHeader.Text = value;
				}
				else
				{
					this.lblGoupHeader.PELMETRASetImageAndText(this.GroupImageKeyName, value, ContentAlignment.MiddleLeft);
				}
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		[Category("PELMETRACollapsableGroupPanel")]
		public bool Collapsed
		{
			// lblCollapse is the only holder of the collapsed state; the layout reacts through its
			// CollapsedChanged handler, not in this setter.
			get	{ return this.lblCollapse.Collapsed;}
			set	{	this.lblCollapse.Collapsed = value;}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Expanded
		{
			get	{	return !this.Collapsed;}
			set	{	this.Collapsed = !value;}
		}


		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		[Category("PELMETRACollapsableGroupPanel")]
		public bool DockFillOnExpand
		{
			get	{	return this._dockFillOnExpand;}
			set
			{
				this._dockFillOnExpand = value;
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(0)]
		[Category("PELMETRACollapsableGroupPanel")]
		[Description("Wenn nicht FillOnExpand kann hier die Höhe des ERSTEM Top-Gedockten Controls festgelegt werden")]
		public int MinimumHeightOnExpand
		{
			get {	return this._minimumHeightOnExpand; }
			set	{	this._minimumHeightOnExpand = value;	}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DockStyle CollapsedDockStyle
		{
			get	{	return this._collapsedDockStyle;}
			// Routed through the public SetCollapsedDockStyle, which only stores the value and
			// does not re-dock the control.
			private set	{	this.SetCollapsedDockStyle(value);}
		}

		public void SetCollapsedDockStyle(DockStyle yDock)
		{
			this._collapsedDockStyle = yDock;
		}

		protected override void OnDockChanged(EventArgs e)
		{
			base.OnDockChanged(e);
			// CALNETECRunMode.Active is false in the designer, so only there does a Dock change
			// also become the dock style used when collapsed; at run time that style is fixed in
			// EndInit.
			if (!CALNETECRunMode.Active) //Im Designer wird gesetzt
			{
				this._collapsedDockStyle = this.Dock;
			}
	
		}
		#endregion


		public PELMETRACollapsibleGroupControlOld()
		{
			InitializeComponent();

			// At run time the group starts auto-sized and colored from the current layout set; in
			// the designer it keeps its designed size and colors.
			if (CALNETECRunMode.Active)
			{
				this.AutoSize = true;
				this.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);		
			}
		}



		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			// Each added child pushes the header to the back of the z-order, which WinForms docks
			// first, so the header keeps the top edge above other Top-docked children.
			this.panelHeader.SendToBack();
		}

		private void lblGoupHeader_Click(object sender, EventArgs e)
		{
			// Toggles through Collapsed, so the state change goes through lblCollapse and its
			// event.
			this.Collapsed = !this.Collapsed;
		}

		private void lblCollapse_CollapsedChanged(object sender, EventArgs e)
		{
			this.XReflectCollapsedState();
		}

		private void XReflectCollapsedState()
		{
			if (CALNETECRunMode.Active)
			{
				if (this.Collapsed)
				{
					// AutoSize is turned off first so the height can shrink to the header alone.
					this.AutoSize = false;
					this.Height = this.panelHeader.Height;
					this.Dock = _collapsedDockStyle;
				}
				else
				{
					if (this._dockFillOnExpand)
					{
						this.Dock = DockStyle.Fill;
					}
					else
					{
						this.Dock = _collapsedDockStyle;
					}
					// A Fill-docked group takes its size from the parent, so AutoSize and the
					// minimum height apply only to other dock styles.
					if (this.Dock != DockStyle.Fill)
					{
						this.AutoSize = true;
						if (this.MinimumHeightOnExpand > 0)
						{
							// Only the first Top-docked child in Controls order is resized.
							// Because OnControlAdded keeps the header at the end of Controls, the
							// header is resized only when no other Top-docked child exists.
							foreach (System.Windows.Forms.Control ctrl in this.Controls)
							{
								if (ctrl.Dock == DockStyle.Top)
								{
									ctrl.Height = this.MinimumHeightOnExpand;
									break;
								}
							}
						}
					}
				}
			}
		}

		#region ISupportInitialize Members

		void ISupportInitialize.BeginInit()
		{
		}


		void ISupportInitialize.EndInit()
		{
			// Runs after the designer code has set Dock; it fixes that value as the collapsed dock
			// style before the initial Collapsed state is applied.
			this.SetCollapsedDockStyle(this.Dock);
			this.XReflectCollapsedState();
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.panelHeader = new PELMETRAPanel();
			this.lblGoupHeader = new PELMETRALabel();
			this.lblCollapse = new PELMETRAStateLabelCollapse();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelHeader
			// 
			this.panelHeader.BackColor = System.Drawing.SystemColors.ControlLight;
			this.panelHeader.BorderColor = System.Drawing.Color.DarkGray;
			this.panelHeader.Borders = PELMETRABorderStyle.Bottom;
			this.panelHeader.Controls.Add(this.lblGoupHeader);
			this.panelHeader.Controls.Add(this.lblCollapse);
			this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelHeader.Location = new System.Drawing.Point(0, 0);
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Padding = new System.Windows.Forms.Padding(1);
			this.panelHeader.Size = new System.Drawing.Size(379, 24);
			this.panelHeader.TabIndex = 4;
			// 
			// lblGoupHeader
			// 
			this.lblGoupHeader.BorderColor = System.Drawing.Color.Silver;
			this.lblGoupHeader.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblGoupHeader.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblGoupHeader.Location = new System.Drawing.Point(1, 1);
			this.lblGoupHeader.Name = "lblGoupHeader";
			this.lblGoupHeader.Padding = new System.Windows.Forms.Padding(4);
			this.lblGoupHeader.Size = new System.Drawing.Size(361, 22);
			this.lblGoupHeader.TabIndex = 5;
			this.lblGoupHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblGoupHeader.Click += new System.EventHandler(this.lblGoupHeader_Click);
			// 
			// lblCollapse
			// 
			this.lblCollapse.BackColor = System.Drawing.Color.Transparent;
			this.lblCollapse.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblCollapse.EnableMouseHighLighting = true;
			this.lblCollapse.Location = new System.Drawing.Point(362, 1);
			this.lblCollapse.Name = "lblCollapse";
			this.lblCollapse.Size = new System.Drawing.Size(16, 22);
			this.lblCollapse.TabIndex = 4;
			this.lblCollapse.CollapsedChanged += new System.EventHandler(this.lblCollapse_CollapsedChanged);
			// 
			// PELMETRACollapsibleGroupControlOld
			// 
			this.Controls.Add(this.panelHeader);
			this.Name = "PELMETRACollapsibleGroupControl";
			this.Size = new System.Drawing.Size(379, 114);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
