using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.ComponentModel.Design;

namespace CALNETEC.Windows.Forms.Panels.Obsoletes
{
	/// <summary>
	/// Base class for a collapsible user control (horizontal or vertical)
	/// </summary>
	public class PELMETRACollapsiblePanelBaseObsolete : PELMETRAPanel
	{
	#region Event keys
		/// <summary>
		/// Keys are compared by reference in Events, so each instance's own object identifies its
		/// handler list.
		/// </summary>
		private object _eventKeyPanelClosed = new object(); 
		private object _eventKeyPanelStateChanged = new object(); 
		#endregion Event keys

		#region Events
		#region Event PanelStateChanged
		/// <summary>
		/// with the help of the bool, we can tell, if user interactivity is true.
		/// The user interactivity also means, that the property State will be changed when this event was held.
		/// </summary>
		[Category("PELMETRACollapsiblePanel")]
		public event Collapsibles.PELMETRACollapsibleStateEventHandler PanelStateChanged {
			add {
				Events.AddHandler(_eventKeyPanelStateChanged, value);
			}
			remove {
				Events.RemoveHandler(_eventKeyPanelStateChanged, value);
			}
		}
		protected bool IsHookedPanelStateChanged() {
			// Events[key] is null when no handler is attached, and otherwise holds the combined
			// delegate.
			return (this.Events[_eventKeyPanelStateChanged] != null);	// Attention: Events[key] returns a delegate!!
		}
		private void RaisePanelStateChanged(object ySender, Collapsibles.PELMETRACollapsibleStateEventArgs yArgs) {
			Collapsibles.PELMETRACollapsibleStateEventHandler _eventDelegate;
			
			// Get hooked Events out of Hashtable and invoke
			_eventDelegate = (Collapsibles.PELMETRACollapsibleStateEventHandler) Events[_eventKeyPanelStateChanged];
			if (_eventDelegate != null) {
				_eventDelegate(ySender, yArgs);
			}
		}
		/// <summary>
		/// Overridable Methode: Aufgerufen beim PanelStateChange
		/// </summary>
		/// <param name="ySender">sender</param>
		/// <param name="yArgs">with the help of the bool, we can tell, if user interactivity is true.
		/// The user interactivity also means, that the property State will be changed when this event was held.</param>
		protected virtual void OnPanelStateChanged(object ySender, Collapsibles.PELMETRACollapsibleStateEventArgs yArgs) {
			Collapsibles.PELMETRACollapsibleStateEventHandler _eventDelegate;
			
			// Get hooked Events out of Hashtable and invoke
			_eventDelegate = (Collapsibles.PELMETRACollapsibleStateEventHandler) Events[_eventKeyPanelStateChanged];
			if (_eventDelegate != null) {
				_eventDelegate(ySender, yArgs);
			}
		}
		#endregion Event PanelStateChanged
		#region Event PanelClosed

		/// <summary>
		/// Occurs when the panel is closed
		/// </summary>
		[Category("PELMETRACollapsiblePanel")]
		public event EventHandler PanelClosed {
			add {
				Events.AddHandler(_eventKeyPanelClosed, value);
			}
			remove {
				Events.RemoveHandler(_eventKeyPanelClosed, value);
			}
		}
		protected bool IsHookedPanelClosed() {
			return (this.Events[_eventKeyPanelClosed] != null);	// Attention: Events[key] returns a delegate!!
		}
		private void RaisePanelClosed(object ySender, EventArgs yArgs) {
			EventHandler _eventDelegate;
			
			// Get hooked Events out of Hashtable and invoke
			_eventDelegate = (EventHandler) Events[_eventKeyPanelClosed];
			if (_eventDelegate != null) {
				_eventDelegate(ySender, yArgs);
			}
		}
		#endregion Event PanelClosed
		#endregion Events
		
		#region Properties

		// Backing store for the state
		private Collapsibles.PELMETRACollapsibleState _state;
		// Backing store for the width of the expanded panel
		protected int		_expandedWidth;
		// Backing store for the height of the expanded panel
		protected int		_expandedHeight;
		// Backing store for the minimum width of the panel
		protected int		_minimumPanelWidth;
		// Backing store for the minimum height of the panel
		protected int		_minimumPanelHeight;
		// Flag, if the internal sizes are already scaled
		private bool		_internalSizesScaled;
		// Backing store for the caption
		private string		_caption			= "";
		// Backing store for the width, where the control was initialized for the first time at the designer
		protected int		_initialWidth		= 200;
		// Backing store for the height, where the control was initialized for the first time at the designer
		protected int		_initialHeight		= 200;
		// Backing store for the images
		private Size		_stateImageSize		= new Size(16, 16);
		// Backing store for the header padding
		private Padding		_headerPadding		= new Padding(4);
		// Backing store for the expand visible state
		private bool		_expandVisible		= true;
		// Backing store for the close visible state
		private bool		_closeVisible		= true;
		// Backing store for the expand tool tip text
		private string		_toolTipTextExpand	= "";
		// Backing store for the close tool tip text
		private string		_toolTipTextClose	= "";

		#region CTOR
		/// <summary>
		/// Constructor
		/// </summary>	
		public PELMETRACollapsiblePanelBaseObsolete()
		{
			// Creates the header and labels that every setter reaches through ReArrangeControls.
			InitializeComponent();
		}
		#endregion CTOR

		protected override void Dispose(bool disposing) 
    	{   
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			
			// The label images are not disposed here; only the references held by the labels are
			// dropped.
			base.Dispose(disposing);

			// throw away image lists:
			lblClose.Image = null;
			lblCollapse.Image = null;
		}

		

		#region ToolTipTextExpand
		/// <summary>
		/// The tool tip text of the expand button
		/// </summary>
		[Category("PELMETRACollapsiblePanel")]
		[DefaultValue("")]
		[Browsable(true)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)] 
		[Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
		public string ToolTipTextExpand
		{
			set
			{
				// Stored only; nothing here assigns it to the tool tip.
				_toolTipTextExpand = value;
			}
			get
			{
				return (_toolTipTextExpand);
			}
		}
		#endregion ToolTipTextExpand		

		#region ToolTipTextClose
		/// <summary>
		/// The tool tip text of the close button
		/// </summary>
		[Category("PELMETRACollapsiblePanel")]
		[DefaultValue("")]
		[Browsable(true)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)] 
		[Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
		public string ToolTipTextClose
		{
			set
			{
				_toolTipTextClose = value;
			}
			get
			{
				return (_toolTipTextClose);
			}
		}
		#endregion ToolTipTextClose

		#region ExpandVisible
		/// <summary>
		/// Gets or sets, if the expand button will be displayed.
		/// </summary>
		[Category("PELMETRACollapsiblePanel")]
		[DefaultValue(true)]
		[Browsable(true)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)] 
		public bool ExpandVisible
		{
			set
			{
				_expandVisible = value;
				// Visibility of the button label is applied through ReArrangeControls, not in the
				// setter itself.
				ReArrangeControls();
			}
			get
			{
				return (_expandVisible);
			}
		}
		#endregion ExpandVisible

		#region CloseVisible
		/// <summary>
		/// Gets or sets, if the close button will be displayed.
		/// </summary>
		[Category("PELMETRACollapsiblePanel")]
		[DefaultValue(true)]
		[Browsable(true)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)] 
		public bool CloseVisible
		{
			set
			{
				_closeVisible = value;
				ReArrangeControls();
			}
			get
			{
				return (_closeVisible);
			}
		}
		#endregion CloseVisible

		#region State
		
		/// <summary>
		/// The state, the panel is in (expanded or collapsed)
		/// </summary>
		[Category("PELMETRACollapsiblePanel")]
		[DefaultValue(Collapsibles.PELMETRACollapsibleState.Expanded)]
		[Browsable(true)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)] 
		public Collapsibles.PELMETRACollapsibleState State
		{
			set
			{
				// Assigning the current value does nothing and raises no event. Controls are
				// rearranged before the event, so handlers see the new size.
				if (_state != value)
				{
					_state = value;
					ReArrangeControls();
					OnPanelStateChange();
				}
			}
			get
			{
				return (_state);
			}
		}
		
		/// <summary>
		/// Fires the PanelState changed with false as "userOperated" value / argument.
		/// </summary>
		protected virtual void OnPanelStateChange()
		{
			// userOperated is always false here, including when the change comes from ToggleState
			// through the State setter.
			RaisePanelStateChanged(this, new Collapsibles.PELMETRACollapsibleStateEventArgs(_state, false));
		}
		#endregion State

		#region Caption
		/// <summary>
		/// The caption within the title bar
		/// </summary>
		[Category("PELMETRACollapsiblePanel")]
		[DefaultValue("")]
		[Browsable(true)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)] 
		public string Caption
		{
			set
			{
				_caption = value;
				ReArrangeControls();
			}
			get
			{
				return (_caption);
			}
		}
		#endregion Caption		

		

		#region StateImageSize
		/// <summary>
		/// Obsolete: The size of the images within the states
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)] 
		public Size StateImageSize {
			set {
				_stateImageSize = value;
				ReArrangeControls();
			}
			get {
				return (_stateImageSize);
			}
		}
		#endregion StateImageSize	

		#region HeaderPadding
		/// <summary>
		/// The padding of the title bar
		/// </summary>
		[Category("PELMETRACollapsiblePanel")]
		[Browsable(true)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)] 
		public Padding HeaderPadding {
			set {
				_headerPadding = value;
				ReArrangeControls();
			}
			get {
				return (_headerPadding);
			}
		}
		/// <summary>
		/// Found by name through designer reflection. The value 4 must match the field initializer
		/// and ResetHeaderPadding, or the designer will serialize the default.
		/// </summary>
		private bool ShouldSerializeHeaderPadding() {
			return (_headerPadding != new Padding(4));
		}
		/// <summary>
		/// Goes through the setter so that the header is rearranged.
		/// </summary>
		private void ResetHeaderPadding() {
			HeaderPadding = new Padding(4);
		}
		#endregion HeaderPadding	

		#region IsExpanded
		/// <summary>
		/// Gets a value indicating if the panel is expanded
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)] 
		public bool IsExpanded
		{
			get
			{
				return (_state == Collapsibles.PELMETRACollapsibleState.Expanded);
			}
		}
		#endregion

		#region IsCollapsed
		/// <summary>
		/// Gets a value indicating, if the the panel is collapsed
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)] 
		public bool IsCollapsed
		{
			get
			{
				return (_state == Collapsibles.PELMETRACollapsibleState.Collapsed);
			}
		}
		#endregion
		
		#region ClientArea
		/// <summary>
		/// Gets the size of the client area
		/// </summary>
		protected Rectangle ClientArea
		{
			get
			{
				// The client area starts below the header. If the panel is shorter than the
				// header, the height is negative.
				return (new Rectangle(0, panelHeader.Height, Width, Height-panelHeader.Height));
			}
		}
		#endregion ClientArea
		#region Direction
		/// <summary>
		/// Gets the direction of the collaps
		/// </summary>
		protected virtual Collapsibles.PELMETRACollapseDirection Direction
		{
			// With None, ReArrangeControls and OnSizeChanged never change or record sizes.
			// Subclasses override this to pick a direction.
			get { return (CALNETEC.Windows.Forms.Collapsibles.PELMETRACollapseDirection.None); }
		}
		#endregion Direction


		#endregion Properties

		#region Routed Events
		#region PaintPanelHeader
		private void panelHeader_Paint(object sender, PaintEventArgs e)
        {
			OnPaintPanelHeader(e);
        }

		/// <summary>
		/// Overridable method to paint the panel header
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPaintPanelHeader(PaintEventArgs e)
		{
		}
		#endregion PaintPanelHeader

		#region Paint
		/// <summary>
		/// Paints the control and invalidates the panel header
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
			base.OnPaint (e);
			// The header is repainted on every paint of the panel, so OnPaintPanelHeader runs
			// again each time.
			panelHeader.Invalidate();
		}
		#endregion Paint

		#region SizeChanged
		/// <summary>
		/// Handles the state (expanded/collapsed) after the size has been changed
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e) {
			// Expanded sizes are recorded here only while CALNETECRunMode.Active is false. At run
			// time ReArrangeControls itself resizes the panel, and recording then would overwrite
			// the expanded size with the collapsed one.
			if (!Common.CALNETECRunMode.Active) {
				if (Direction == Collapsibles.PELMETRACollapseDirection.Horizontal) {
					// into userland... set the width of the expanded panel
					if (IsExpanded) {
						_expandedWidth = Width;
					}
				} else if (Direction == Collapsibles.PELMETRACollapseDirection.Vertical) {
					// into userland... set the height of the expanded panel
					if (IsExpanded) {
						_expandedHeight = Height;
					}
				}
			}
			base.OnSizeChanged(e);
		} 
		#endregion SizeChanged

		#region ControlAdded
		/// <summary>
		/// Sends the panel header to back (so all other controls are above this)
		/// </summary>
		/// <param name="e"></param>
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded (e);
			// WinForms docks controls in reverse z-order. Keeping the header at the back makes it
			// take the top edge before other docked children share the rest.
			panelHeader.SendToBack();
		} 
		#endregion ControlAdded

		#region DockChanged
		/// <summary>
		/// Rearranges the controls after the dock style has changed
		/// </summary>
		/// <param name="e"></param>
		protected override void OnDockChanged(EventArgs e)
		{
			base.OnDockChanged (e);
			ReArrangeControls();
		}
		#endregion DockChanged

		#region RearrangeControls (all inherited classes may use this!)
		/// <summary>
		/// Sneek Into to rearrange controls
		/// </summary>
		protected virtual void OnReArrangeControls(){
		}
		#endregion RearrangeControls (all inherited classes may use this!)
		#endregion Routed Events

		#region SetLabelCaptionImage
		/// <summary>
		/// Sets the image of the label caption to the specified image
		/// </summary>
		/// <param name="yImageKeyPath"></param>
		protected void SetLabelCaptionImage(string yImageKeyPath)
		{
			// The image is looked up by key path through ImageListStatifier.
			lblCaption.Image =  CALNETEC.Windows.Forms.ImageListStatifier.GetEnsuredImage(yImageKeyPath); 
		}
		#endregion SetLabelCaptionImage

		#region SetLabelCollapseImage
		/// <summary>
		/// Sets the image of the label collapse to the specified one
		/// </summary>
		/// <param name="yImageKeyPath"></param>
		protected void SetLabelCollapseImage(string yImageKeyPath)
		{
			lblCollapse.Image =  CALNETEC.Windows.Forms.ImageListStatifier.GetEnsuredImage(yImageKeyPath); 
		}
		#endregion SetLabelCollapseImage

		#region ReArrange Controls
		/// <summary>
		/// Rearranges the controls after a changes (padding, caption, etc.) changes
		/// </summary>
		protected void ReArrangeControls()
		{
			// Padding is assigned only when it differs, so an unchanged padding causes no extra
			// layout pass.
			if (panelHeader.Padding != HeaderPadding) {
				panelHeader.Padding = HeaderPadding;
			}
			// The close image is loaded once, on first arrangement. Dispose sets it back to null.
			if (lblClose.Image == null) {
				lblClose.Image =  CALNETEC.Windows.Forms.ImageListStatifier.GetEnsuredImage(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.DOCKING.DockClose);
			}
			lblClose.Visible = CloseVisible;
			lblCollapse.Visible = ExpandVisible;
			// The fill-docked caption must be front-most so it is laid out last and takes only the
			// space left by the right-docked buttons.
			lblCaption.BringToFront();
			// Subclasses rearrange before the width or height is applied below.
			OnReArrangeControls();
      
			// set width|height by expanded | collapsed width|height
			if (Common.CALNETECRunMode.Active) {
				if (Direction == Collapsibles.PELMETRACollapseDirection.Horizontal) {
					if (IsExpanded) {
						Width = _expandedWidth;		
					} else {
						// The header is docked Top, so its width follows the panel width.
						Width = panelHeader.Width;
					}
				} else if (Direction == Collapsibles.PELMETRACollapseDirection.Vertical) {
					if (IsExpanded) {
						Height = _expandedHeight;
					} else {
						// When collapsed, only the header row stays visible (16 high as laid out
						// by the designer).
						Height = panelHeader.Height;
					}
				}
			}
		}
		#endregion ReArrange

		#region Label-Clicks
		/// <summary>
		/// Expands and collapses the panel on click of the collapse label
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lblCollapse_Click(object sender, EventArgs e)
		{
			ToggleState();
		}

		/// <summary>
		/// Closes the panel on click on the close button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lblClose_Click(object sender, EventArgs e)
		{
			ClosePanel();
		}

		/// <summary>
		/// Event to sneek into caption click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lblCaption_Click(object sender, EventArgs e)
		{
			OnCaptionClicked();
		}

		/// <summary>
		/// overridable method to sneek into caption label click event
		/// </summary>
		protected virtual void OnCaptionClicked()
		{
		}
		
		#endregion Label-Clicks
		#region OnClose
		/// <summary>
		/// Closes the panel and invokes the PanelClosed event.
		/// </summary>
		public void ClosePanel()
		{
			OnCloseClicked();
		}
		/// <summary>
		/// Do not call base to prevent panel disposing.
		/// </summary>
		protected virtual void OnCloseClicked()
		{
			// Only the event is raised. The panel itself is neither removed nor disposed here, and
			// an override that skips base raises no PanelClosed.
			RaisePanelClosed(this, EventArgs.Empty);
		}
		#endregion OnClose

		#region ToggleState
		/// <summary>
		/// Toggles the current state
		/// </summary>
		public void ToggleState()
		{
			// Any direction other than Horizontal, None included, takes the height branch below.
			if (Direction == CALNETEC.Windows.Forms.Collapsibles.PELMETRACollapseDirection.Horizontal) {
				if (IsExpanded)	{
					// The current width is stored before collapsing so that the next expand
					// restores it.
					_expandedWidth = Width;
					State = CALNETEC.Windows.Forms.Collapsibles.PELMETRACollapsibleState.Collapsed;
				} else {
					// The minimum applies only when it is greater than zero, and it is measured on
					// top of the header. For example, a minimum of 100 with a header 16 wide
					// raises an expanded width of 80 to 116.
					if ((_minimumPanelWidth > 0) && (_expandedWidth < _minimumPanelWidth + panelHeader.Width)) {
						_expandedWidth = _minimumPanelWidth + panelHeader.Width;
					}
					State = CALNETEC.Windows.Forms.Collapsibles.PELMETRACollapsibleState.Expanded;
				}
			} else {
				if( IsExpanded) {
					_expandedHeight = Height;
					State = CALNETEC.Windows.Forms.Collapsibles.PELMETRACollapsibleState.Collapsed;
				} else {
					// Same rule for height. A minimum of 100 with a header 16 high raises 80 to
					// 116.
					if ((_minimumPanelHeight > 0) && (_expandedHeight < _minimumPanelHeight + panelHeader.Height)) {
						_expandedHeight = _minimumPanelHeight + panelHeader.Height;
					}
					State = CALNETEC.Windows.Forms.Collapsibles.PELMETRACollapsibleState.Expanded; 
				}
			}
		}
		#endregion ToggleState

		#region Scale control
        /// <summary>
        /// Scaling the form
        /// </summary>
        /// <param name="factor"></param>
        /// <param name="specified"></param>
        protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);

            // Scaling is applied at most once per instance, because later ScaleControl calls are
            // ignored once _internalSizesScaled is set. It happens only when the width is part of
            // the scaled bounds and the factor is not 1. Heights are scaled under this same width
            // condition, using factor.Height.
            if (((specified & System.Windows.Forms.BoundsSpecified.Width) == System.Windows.Forms.BoundsSpecified.Width)
                && (factor.Width != 1.0f) && (!_internalSizesScaled))
            {
                _internalSizesScaled = true;
                _expandedWidth = CALNETEC.Common.ScalingHelpers.Scale(_expandedWidth, factor.Width);
				// This value is scaled but nothing here reads it.
				_initialWidth = CALNETEC.Common.ScalingHelpers.Scale(_initialWidth, factor.Width); // Veraltete Wert
                _expandedHeight = CALNETEC.Common.ScalingHelpers.Scale(_expandedHeight, factor.Height);
                _initialHeight = CALNETEC.Common.ScalingHelpers.Scale(_initialHeight, factor.Height); // Veraltete Wert

				// After scaling, the image size follows the system small icon size instead of
				// being scaled.
				_stateImageSize = System.Windows.Forms.SystemInformation.SmallIconSize;
            }
        }
        #endregion Scale control

		#region Component Designer generated code
		private System.ComponentModel.IContainer components;
		protected CALNETEC.Windows.Forms.Labels.PELMETRALabel lblCollapse;
		protected System.Windows.Forms.Panel panelHeader;
		protected CALNETEC.Windows.Forms.Labels.PELMETRALabel lblCaption;
		protected CALNETEC.Windows.Forms.Labels.PELMETRALabel lblClose;
		private System.Windows.Forms.ToolTip toolTip;

		/// <summary>
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panelHeader = new System.Windows.Forms.Panel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.lblClose = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblCollapse = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.lblCaption = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelHeader
			// 
			this.panelHeader.Controls.Add(this.lblClose);
			this.panelHeader.Controls.Add(this.lblCollapse);
			this.panelHeader.Controls.Add(this.lblCaption);
			this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelHeader.Location = new System.Drawing.Point(0, 0);
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(155, 16);
			this.panelHeader.TabIndex = 0;
			this.panelHeader.Paint += new System.Windows.Forms.PaintEventHandler(this.panelHeader_Paint);
			// 
			// lblClose
			// 
			this.lblClose.BackColor = System.Drawing.Color.Transparent;
			this.lblClose.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblClose.Location = new System.Drawing.Point(123, 0);
			this.lblClose.Name = "lblClose";
			this.lblClose.Size = new System.Drawing.Size(16, 16);
			this.lblClose.TabIndex = 1;
			this.lblClose.Click += new System.EventHandler(this.lblClose_Click);
			// 
			// lblCollapse
			// 
			this.lblCollapse.BackColor = System.Drawing.Color.Transparent;
			this.lblCollapse.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblCollapse.Location = new System.Drawing.Point(139, 0);
			this.lblCollapse.Name = "lblCollapse";
			this.lblCollapse.Size = new System.Drawing.Size(16, 16);
			this.lblCollapse.TabIndex = 0;
			this.lblCollapse.Click += new System.EventHandler(this.lblCollapse_Click);
			// 
			// lblCaption
			// 
			this.lblCaption.BackColor = System.Drawing.Color.Transparent;
			this.lblCaption.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblCaption.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblCaption.Location = new System.Drawing.Point(0, 0);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(155, 16);
			this.lblCaption.TabIndex = 0;
			this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblCaption.Click += new System.EventHandler(this.lblCaption_Click);
			// 
			// PELMETRACollapsiblePanelBaseObsolete
			// 
			this.Controls.Add(this.panelHeader);
			this.Size = new System.Drawing.Size(155, 333);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code
	}
}
