/*
 * Base borderless tool window: a header control docked at the top shows the caption, icon, a close
 * label and a top-most label, and the form paints a colored frame into its padding. Appearance
 * properties store a value and call Invalidate. OnInvalidated then pushes the active or inactive
 * frame color and header style into the header, and OnPaintBackground draws the frame. Each
 * property's default comes from a virtual GetDefault method, which EnsureAllDefaults applies in
 * the constructor and the ShouldSerialize methods compare against, so a subclass changes a default
 * by overriding one method. GUI layout requests and event notifications are relayed to virtual
 * hooks for subclasses.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Forms;

namespace CALNETEC.Windows.Forms.ToolWindows
{
	public class PELMETRAFormToolWindow : PELMETRAFormNoBorderResizeAble, IE2KGUILayoutSetAwareForm
	{
        /// <summary>
        /// The tool tip and the notifier are created inside components in InitializeComponent, so
        /// they are disposed together with it in Dispose.
        /// </summary>
        protected PELMETRAToolTip toolTip;
        private PELMETRAToolWindowHeaderControl panelHeader;
        protected PELMETRAEventNotificationController cmEventNotifier;

        [Category("E2KGUILayout")]
        [Description("Soll das GUILayout verwenden!")]
        [DefaultValue(true)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool E2KGUILayoutSetEnabled
        {
            get
            {
                return this._GUILayoutSetEnabled;
            }
            set
            {
                // The value is stored before applying, because PELMETRAApplyGUILayoutSet checks this
                // property and would skip the layout if it were still false.
                this._GUILayoutSetEnabled = value;
                if (value)
                {
                    this.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.LayoutEnabledChanged);
                }
            }
        }
        /// <summary>
        /// Defaults to true, matching the DefaultValue attribute. Setting false only makes later
        /// PELMETRAApplyGUILayoutSet calls do nothing; it does not undo a layout already applied.
        /// </summary>
        private bool _GUILayoutSetEnabled = true;

        /// <summary>
        /// The enabled check sits in this public entry point, so overrides of
        /// OnPELMETRAApplyGUILayoutSet are never reached through it while layout is disabled.
        /// </summary>
        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            if (this.E2KGUILayoutSetEnabled)
            {
                this.OnPELMETRAApplyGUILayoutSet(yRefreshType);
            }
        }

        /// <summary>
        /// A call from another thread is marshalled with Invoke, which blocks until the UI thread
        /// re-enters this virtual method, so the most derived override then runs again on the UI
        /// thread. Override code placed before the call to base is not marshalled.
        /// </summary>
        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new PELMETRAApplyGUILayoutSetDelegate(this.OnPELMETRAApplyGUILayoutSet), new object[] { yRefreshType });
            }
            else
            {
                E2KGUIManager.DebugLog.AddIfActive("E2KGUILayout", "PELMETRAFormToolWindow[{0}].OnPELMETRAApplyGUILayoutSet({1})", this.Name, yRefreshType.ToString());
            }
        }

        /// <summary>
        /// Must run after InitializeComponent, because LabelCloseVisible and LabelTopMostVisible
        /// write through to panelHeader, which does not exist before. The virtual getters are
        /// called from the base constructor, so subclass overrides run before the subclass
        /// constructor body and cannot rely on subclass fields being set.
        /// </summary>
        protected virtual void EnsureAllDefaults()
        {
            this.UseFrameForHeaderColor = this.GetDefaultUseFrameForHeaderColor();
            this.UseInactiveColor = this.GetDefaultUseInactiveColor();
            this.FrameMargin = this.GetDefaultFrameMargin();
            this.FrameColorActive = this.GetDefaultFrameColorActive();
            this.FrameColorInactive = this.GetDefaultFrameColorInactive();
            this.HeaderBaseColorStyleActive = this.GetDefaultHeaderBaseColorStyleActive();
            this.HeaderBaseColorStyleInactive = this.GetDefaultHeaderBaseColorStyleInactive();
            this.LabelCloseVisible = this.GetDefaultLabelCloseVisible();
            this.LabelTopMostVisible = this.GetDefaultLabelTopMostVisible();
        }

        /// <summary>
        /// Each GetDefault method is the single source for its property's constructor value,
        /// serialization comparison and reset value; the field initializers below hold values only
        /// until EnsureAllDefaults runs.
        /// </summary>
        protected virtual bool GetDefaultUseFrameForHeaderColor()
        {
            return true;
        }

        protected virtual bool GetDefaultUseInactiveColor()
        {
            return false;
        }

        protected virtual Padding GetDefaultFrameMargin()
        {
            return new Padding(4);
        }

        protected virtual Color GetDefaultFrameColorActive()
        {
            return Color.LightSteelBlue;
        }

        protected virtual Color GetDefaultFrameColorInactive()
        {
            return SystemColors.Control;
        }

        protected virtual bool GetDefaultLabelCloseVisible()
        {
            return true;
        }

        protected virtual bool GetDefaultLabelTopMostVisible()
        {
            return true;
        }

        protected virtual E2KGUILayoutImageColorStyle GetDefaultHeaderBaseColorStyleActive()
        {
            return E2KGUILayoutImageColorStyle.Undefined;
        }

        protected virtual E2KGUILayoutImageColorStyle GetDefaultHeaderBaseColorStyleInactive()
        {
            return E2KGUILayoutImageColorStyle.Undefined;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAToolWindowForm")]
        public bool UseFrameForHeaderColor
        {
            get
            {
                return this._useFrameForHeaderColor;
            }
            set
            {
                this._useFrameForHeaderColor = value;
                // Invalidate raises OnInvalidated, which recolors the header, so the change shows
                // at once.
                this.Invalidate();
            }
        }
        private bool _useFrameForHeaderColor = true;
        
        /// <summary>
        /// The WinForms designer finds this by name: the value is written to designer code only
        /// when it differs from the overridable default.
        /// </summary>
        private bool ShouldSerializeUseFrameForHeaderColor()
        {
            return (this.UseFrameForHeaderColor != this.GetDefaultUseFrameForHeaderColor());
        }
        private void ResetUseFrameForHeaderColor()
        {
            this.UseFrameForHeaderColor = this.GetDefaultUseFrameForHeaderColor();
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAToolWindowForm")]
        public bool UseInactiveColor
        {
            get
            {
                return this._useInactiveColor;
            }
            set
            {
                this._useInactiveColor = value;
                this.Invalidate();
            }
        }
        private bool _useInactiveColor = false;
        
        private bool ShouldSerializeUseInactiveColor()
        {
            return (this.UseInactiveColor != this.GetDefaultUseInactiveColor());
        }
        private void ResetUseInactiveColor()
        {
            this.UseInactiveColor = this.GetDefaultUseInactiveColor();
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAToolWindowForm.Frame")]
        public Color FrameColorActive
        {
            get
            {
                return this._frameColorActive;
            }
            set
            {
                this._frameColorActive = value;
                this.Invalidate();
            }
        }
        private Color _frameColorActive = Color.LightSteelBlue;

        private bool ShouldSerializeFrameColorActive()
        {
            return this.FrameColorActive != this.GetDefaultFrameColorActive();
        }

        private void ResetActiveFrameColor()
        {
            this.FrameColorActive = this.GetDefaultFrameColorActive();
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAToolWindowForm.Frame")]
        public Color FrameColorInactive
        {
            get
            {
                return this._frameColorInactive;
            }
            set
            {
                this._frameColorInactive = value;
                this.Invalidate();
            }
        }
        private Color _frameColorInactive = SystemColors.Control;

        private bool ShouldSerializeFrameColorInactive()
        {
            return this.FrameColorInactive != this.GetDefaultFrameColorInactive();
        }

        private void ResetInactiveFrameForeColor()
        {
            this.FrameColorInactive = this.GetDefaultFrameColorInactive();
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAToolWindowForm.Frame")]
        public Padding FrameMargin
        {
            get
            {
                // FrameMargin is the form's Padding under another name. The header docked at the
                // top is laid out inside it, and OnPaintBackground draws the frame only when it is
                // not empty.
                return this.Padding;
            }
            set
            {
                this.Padding = value;
            }
        }

        /// <summary>
        /// Padding itself is hidden from the designer, so this comparison against the default of 4
        /// on every side decides whether the margin is serialized.
        /// </summary>
        private bool ShouldSerializeFrameMargin()
        {
            return this.FrameMargin != this.GetDefaultFrameMargin();
        }

        private void ResetFrameMargin()
        {
            this.FrameMargin = this.GetDefaultFrameMargin();
        }

        private bool _closeVisible = true;
        private bool _topMostVisible = true;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAToolWindowForm.Header")]
        public bool LabelCloseVisible
        {
            get
            {
                return this._closeVisible;
            }
            set
            {
                this._closeVisible = value;
                // Writes through to the header, so this must not be set before InitializeComponent
                // has created panelHeader.
                this.panelHeader.CloseVisible = value;
            }
        }

        private bool ShouldSerializeLabelCloseVisible()
        {
            return (this.LabelCloseVisible != this.GetDefaultLabelCloseVisible());
        }

        private void ResetLabelCloseVisible()
        {
            this.LabelCloseVisible = this.GetDefaultLabelCloseVisible();
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAToolWindowForm.Header")]
        public bool LabelTopMostVisible
        {
            get
            {
                return this._topMostVisible;
            }
            set
            {
                this._topMostVisible = value;
                this.panelHeader.TopMostVisible = value;
            }
        }

        private bool ShouldSerializeLabelTopMostVisible()
        {
            return (this.LabelTopMostVisible != this.GetDefaultLabelTopMostVisible());
        }

        private void ResetLabelTopMostVisible()
        {
            this.LabelTopMostVisible = this.GetDefaultLabelTopMostVisible();
        }

        /// <summary>
        /// No initializer; EnsureAllDefaults sets both to Undefined through the GetDefault methods.
        /// </summary>
        private E2KGUILayoutImageColorStyle _headerBaseColorStyleActive;
        private E2KGUILayoutImageColorStyle _headerBaseColorStyleInactive;
        
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAToolWindowForm.Header")]
        public E2KGUILayoutImageColorStyle HeaderBaseColorStyleActive
        {
            get
            {
                return _headerBaseColorStyleActive;
            }
            set
            {
                _headerBaseColorStyleActive = value;
                this.Invalidate();
            }
        }

        private bool ShouldSerializeHeaderBaseColorStyleActive()
        {
            return (this.HeaderBaseColorStyleActive != this.GetDefaultHeaderBaseColorStyleActive());
        }

        private void ResetHeaderBaseColorStyleActive()
        {
            this.HeaderBaseColorStyleActive = this.GetDefaultHeaderBaseColorStyleActive();
        }


        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAToolWindowForm.Header")]
        public E2KGUILayoutImageColorStyle HeaderBaseColorStyleInactive
        {
            get
            {
                return _headerBaseColorStyleInactive;
            }
            set
            {
                _headerBaseColorStyleInactive = value;
                this.Invalidate();
            }
        }
        
        private bool ShouldSerializeHeaderBaseColorStyleInactive()
        {
            return (this.HeaderBaseColorStyleInactive != this.GetDefaultHeaderBaseColorStyleInactive());
        }

        private void ResetHeaderBaseColorStyleInactive()
        {
            this.HeaderBaseColorStyleInactive = this.GetDefaultHeaderBaseColorStyleInactive();
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Category("PELMETRAToolWindowForm")]
        [Description("Setzt Icon, ruft: this.PELMETRASetCaptionAndIcon(this.Text, this._iconImageKeyKeyName) auf ")]
        public override string PELMETRAIconImageKeyName 
        {
            get
            {
                return base.PELMETRAIconImageKeyName;
            }
            set
            {
                base.PELMETRAIconImageKeyName = value;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Category("PELMETRAToolWindowForm")]
        [Description("Setzt Icon, ruft: this.PELMETRASetCaptionAndIcon(this.Text, this._iconImageKeyKeyName) auf ")]
        public override string PELMETRACaption
        {
            get
            {
                return base.PELMETRACaption;
            }
            set
            {
                base.PELMETRACaption = value;
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Icon Icon
        {
            get
            {
                return base.Icon;
            }
            set
            {
                base.Icon = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Padding Padding
        {
            get
            {
                return base.Padding;
            }
            set
            {
                base.Padding = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAToolWindowHeaderControl PanelHeader
        {
            get
            {
                return this.panelHeader;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color CurrentFrameColor
        {
            get
            {
                bool isDesign = !CALNETECRunMode.Active;
                if (!this.UseInactiveColor || this.ContainsFocus || isDesign)
                {
                    return this._frameColorActive;
                }
                else
                {
                    return this._frameColorInactive;
                }
            }
        }

        /// <summary>
        /// Order: InitializeComponent creates the header and components, EnsureAllDefaults then
        /// applies defaults that write to the header, and only at run time are the header labels
        /// and the notifier wired.
        /// </summary>
        public PELMETRAFormToolWindow()
		{
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            EnsureAllDefaults();

            if (CALNETECRunMode.Active)
            {
                this.PanelHeader.LabelTopMost.Click += new EventHandler(LabelTopMost_Click);
                this.PanelHeader.LabelClose.Click += new EventHandler(LabelClose_Click);
                // The notifier is subscribed only at run time, so in the designer
                // OnPELMETRAEventNotification is reached only through
                // PELMETRAEventNotificationCallValidate.
                this.cmEventNotifier.SetParentForDebug(this, PELMETRANotificationStartFromType.Immediately);
                this.cmEventNotifier.PELMETRAEventOccurred += new PELMETRANotificationEventHandler(cmEventNotifier_PELMETRAEventOccurred);
            }
        }

        /// <summary>
        /// Hook for subclasses; setting Cancel to true keeps the form open when the close label is
        /// clicked.
        /// </summary>
        protected virtual void OnLabelCloseClicked(CancelEventArgs e)
        {
        }

        /// <summary>
        /// Hook only; the base click does not change TopMost or the label's pinned state.
        /// </summary>
        protected virtual void OnLabelTopMostClicked(EventArgs e)
        {
        }

        private void LabelClose_Click(object sender, EventArgs e)
        {
            CancelEventArgs args = new CancelEventArgs();
            this.OnLabelCloseClicked(args);

            // Close runs only if no override cancelled, so on cancel no closing events are raised
            // at all.
            if (!args.Cancel)
            {
                this.Close();
            }
        }

        private void LabelTopMost_Click(object sender, EventArgs e)
        {
            this.OnLabelTopMostClicked(EventArgs.Empty);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // An empty margin skips the frame entirely, so a FrameMargin of 0 removes it.
            if (this.FrameMargin != Padding.Empty)
            {
                PELMETRAGraphics.DrawFrame(e.Graphics, this.CurrentFrameColor, this.ClientRectangle, this.FrameMargin);
            }
        }

        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            base.OnInvalidated(e);
            // Every Invalidate call, including those from property setters and activation changes,
            // recolors the header. It gets the active pair of frame color and header style unless
            // inactive coloring is on, the form is not active and the code runs at run time. With
            // UseFrameForHeaderColor false, the header is left as it is.
            if (this._useFrameForHeaderColor)
            {
                bool isDesign = !CALNETECRunMode.Active;
                if (!this.UseInactiveColor || this.IsActiveForm || isDesign)
                {
                    this.panelHeader.ApplyColorsFromParentToolWindow(this.FrameColorActive, this.HeaderBaseColorStyleActive);
                }
                else
                {
                    this.panelHeader.ApplyColorsFromParentToolWindow(this.FrameColorInactive, this.HeaderBaseColorStyleInactive);
                }
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // Brings the pin state of the top-most label in line with the real TopMost value each
            // time the form is activated.
            this.panelHeader.LabelTopMost.Pinned = this.TopMost;
            // Colors depend on activation only when inactive coloring is on, so otherwise no
            // repaint is requested.
            if (this.UseInactiveColor)
            {
                this.Invalidate();
            }
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            if (this.UseInactiveColor)
            {
                this.Invalidate();
            }
        }

        protected override void OnPELMETRASetCaptionAndIcon(PELMETRAFormCaptionImageEventArgs e)
        {
            // The form has no border, so caption and icon show only in the header; base runs
            // first, then the header receives the same arguments.
            base.OnPELMETRASetCaptionAndIcon(e);
            this.panelHeader.PELMETRASetCaptionAndImage(e);
        }

        public void PELMETRAEventNotificationCallValidate()
        {
            // Builds a Validate notification for this form and passes it straight to the hook,
            // without the UI-events check used for notifier events.
            this.OnPELMETRAEventNotification(PELMETRANotificationEventArgs.Validate(this));
        }

        protected virtual void OnPELMETRAEventNotification(PELMETRANotificationEventArgs e)
        {
        }
                
        private void cmEventNotifier_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
        {
            // Notifications are dropped while UI events are disabled. The explicit
            // PELMETRAEventNotificationCallValidate bypasses this check.
            if (this._uiEvents.Enabled)
            {
                this.OnPELMETRAEventNotification(e);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			// components owns the tool tip and notifier created in InitializeComponent, so they
			// are disposed here, and only on an explicit dispose.
			if( disposing && (this.components != null) )
			{
				this.components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form Designer generierter Code
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.toolTip = new CALNETEC.Windows.Forms.PELMETRAToolTip(this.components);
            this.cmEventNotifier = new CALNETEC.Windows.Forms.PELMETRAEventNotificationController(this.components);
            this.panelHeader = new CALNETEC.Windows.Forms.ToolWindows.PELMETRAToolWindowHeaderControl();
            this.SuspendLayout();
            // 
            // panelHeader
            // 
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(4, 4);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(402, 19);
            this.panelHeader.TabIndex = 0;
            // 
            // PELMETRAFormToolWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(410, 162);
            this.Controls.Add(this.panelHeader);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PELMETRAToolWindowForm";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.Text = "";
            this.ResumeLayout(false);

		}
		#endregion

	}
}
