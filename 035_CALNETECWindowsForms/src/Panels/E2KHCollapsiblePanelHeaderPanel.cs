/*
 * Builds and manages the header strip of a collapsible panel whose parent is an
 * E2KHCollapsiblePanelBase, holding a caption label, a collapse button, a close button and an
 * image label. Clicks on these labels are turned into the CaptionClick, CaptionRightClick,
 * CollapseClick and CloseClick events, always raised with the header itself as sender.
 * ChangeLayout copies caption text, padding, tooltips and button visibility from the parent.
 * ShowHeader, or a parent change, then re-docks the labels and picks arrow glyphs or images for
 * the parent's dock side and collapsed state. The caption's hover icon is refreshed on mouse enter
 * and leave.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Collapsibles;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Panels
{
	public class E2KHCollapsiblePanelHeaderPanel : System.Windows.Forms.Panel
	{
		#region Events

		/// <summary>
		/// Each event is stored in the inherited Events list under its own per-instance key object,
		/// so an event with no subscribers costs only this key.
		/// </summary>
		private object _eventKeyCaptionRightClick = new object();
		[Category("PELMETRACollapsiblePanelHeaderPanel")]
		public event System.EventHandler CaptionRightClick
		{
			add{ this.Events.AddHandler(this._eventKeyCaptionRightClick, value); }
			remove{ this.Events.RemoveHandler(this._eventKeyCaptionRightClick, value); }
		}

		/// <summary>
		/// True when at least one handler is attached to CaptionRightClick.
		/// </summary>
		protected bool IsHookedCaptionRightClick()
		{
			return(this.Events[this._eventKeyCaptionRightClick] != null);
		}
		/// <summary>
		/// Looks up the delegate by key at raise time, so handlers added or removed up to this
		/// moment are honoured; with none attached nothing happens.
		/// </summary>
		private void RaiseCaptionRightClick(object ySender,System.EventArgs yArgs)
		{
			System.EventHandler EventHandler = this.Events[this._eventKeyCaptionRightClick] as System.EventHandler;
			if (EventHandler != null)
				EventHandler(ySender,yArgs);
		}

		private object _eventKeyCloseClick = new object();
		[Category("PELMETRACollapsiblePanelHeaderPanel")]
		public event System.EventHandler CloseClick
		{
			add{ this.Events.AddHandler(this._eventKeyCloseClick, value); }
			remove{ this.Events.RemoveHandler(this._eventKeyCloseClick, value); }
		}

		protected bool IsHookedCloseClick()
		{
			return(this.Events[this._eventKeyCloseClick] != null);
		}
		private void RaiseCloseClick(object ySender,System.EventArgs yArgs)
		{
			System.EventHandler EventHandler = this.Events[this._eventKeyCloseClick] as System.EventHandler;
			if (EventHandler != null)
				EventHandler(ySender,yArgs);
		}

		private object _eventKeyCaptionClick = new object();
		[Category("PELMETRACollapsiblePanelHeaderPanel")]
		public event System.EventHandler CaptionClick
		{
			add{ this.Events.AddHandler(this._eventKeyCaptionClick, value); }
			remove{ this.Events.RemoveHandler(this._eventKeyCaptionClick, value); }
		}

		protected bool IsHookedCaptionClick()
		{
			return(this.Events[this._eventKeyCaptionClick] != null);
		}
		private void RaiseCaptionClick(object ySender,System.EventArgs yArgs)
		{
			System.EventHandler EventHandler = this.Events[this._eventKeyCaptionClick] as System.EventHandler;
			if (EventHandler != null)
				EventHandler(ySender,yArgs);
		}

		private object _eventKeyCollapseClick = new object();

		[Category("PELMETRACollapsiblePanelHeaderPanel")]
		public event System.EventHandler CollapseClick
		{
			add{ this.Events.AddHandler(this._eventKeyCollapseClick, value); }
			remove{ this.Events.RemoveHandler(this._eventKeyCollapseClick, value); }
		}

		protected bool IsHookedCollapseClick()
		{
			return(this.Events[this._eventKeyCollapseClick] != null);
		}
		private void RaiseCollapseClick(object ySender,System.EventArgs yArgs)
		{
			System.EventHandler EventHandler = this.Events[this._eventKeyCollapseClick] as System.EventHandler;
			if (EventHandler != null)
				EventHandler(ySender,yArgs);
		}
		#endregion

		#region Attribute

		/// <summary>
		/// Created in InitializeComponent and kept internal so other code in the assembly can reach
		/// the header's labels directly.
		/// </summary>
		internal PELMETRALabel labelClose;
		internal PELMETRARotatingLabel labelCaption;
		internal PELMETRALabel labelCollapse;
		internal PELMETRALabel labelImage;

		private System.Windows.Forms.ToolTip toolTip;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Stays true until ChangeLayout sets it to the inverse of the parent's CloseVisible; it
		/// gates caption clicks, caption highlighting and the caption icon.
		/// </summary>
		private bool _captionEnabled = true;

		#endregion

		#region Konstruktoren/Destruktor

		public E2KHCollapsiblePanelHeaderPanel()
		{
			InitializeComponent();

			// Outside run mode the labels keep their design-time text and get no click or hover
			// handlers, so no header events are raised there.
			if (CALNETEC.Common.CALNETECRunMode.Active == true)
			{
				this.labelCollapse.Text	= "";
				this.labelClose.Text		= "";

				this.labelCaption.Click += new System.EventHandler(this.labelCaption_Click);
				this.labelClose.Click += new System.EventHandler(this.labelClose_Click);
				this.labelCollapse.Click		+= new System.EventHandler(this.labelCollapse_Click);
				this.labelCaption.MouseEnter+= new System.EventHandler(this.labelCaption_MouseEnter);
				this.labelCaption.MouseLeave += new System.EventHandler(this.labelCaption_MouseLeave);
			}
		}

		/// <summary>
		/// Detaches the caption's context menu and the button images before the base dispose, so
		/// these objects are no longer referenced by the labels.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}


			this.labelCaption.ContextMenuStrip = null;

			if(labelClose != null) {
				this.labelClose.Image	= null;
			}
			if(this.labelCollapse != null) {
				this.labelCollapse.Image	= null;
			}

			base.Dispose( disposing );
		}
		#endregion


		/// <summary>
		/// Lays the labels out as soon as the header is placed in a collapsible panel, always using
		/// the Expanded state; a parent of any other type is ignored.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged (e);

			if (this.ParentPanel != null)
				OnReArrageLabels(this.ParentPanel.Dock,this.ParentPanel.FallbackDock,PELMETRACollapsibleState.Expanded);
		}



		#region Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{

			this.components = new System.ComponentModel.Container();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.labelCaption = new CALNETEC.Windows.Forms.Labels.PELMETRARotatingLabel();
			this.labelClose = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.labelCollapse = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.labelImage = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
			this.SuspendLayout();
			// 
			// toolTip
			// 
			this.toolTip.AutoPopDelay = 10000;
			this.toolTip.InitialDelay = 500;
			this.toolTip.ReshowDelay = 100;
			// 
			// labelCaption
			// 
			this.labelCaption.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelCaption.Location = new System.Drawing.Point(0, 0);
			this.labelCaption.Name = "labelCaption";
			this.labelCaption.Size = new System.Drawing.Size(195, 30);
			this.labelCaption.TabIndex = 2;
			this.labelCaption.Text = null;
			this.labelCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelClose
			// 
			this.labelClose.Dock = System.Windows.Forms.DockStyle.Right;
			this.labelClose.Location = new System.Drawing.Point(195, 0);
			this.labelClose.Name = "labelClose";
			this.labelClose.Size = new System.Drawing.Size(0, 30);
			this.labelClose.TabIndex = 1;
			// 
			// labelCollapse
			// 
			this.labelCollapse.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelCollapse.Location = new System.Drawing.Point(0, 0);
			this.labelCollapse.Name = "labelCollapse";
			this.labelCollapse.Size = new System.Drawing.Size(0, 30);
			this.labelCollapse.TabIndex = 0;
			// 
			// labelImage
			// 
			this.labelImage.Dock = System.Windows.Forms.DockStyle.Right;
			this.labelImage.Location = new System.Drawing.Point(195, 0);
			this.labelImage.Name = "labelImage";
			this.labelImage.Size = new System.Drawing.Size(0, 30);
			this.labelImage.TabIndex = 1;
			// 
			// E2KHCollapsiblePanelHeaderPanel
			// 
			this.Controls.Add(this.labelCaption);
			this.Controls.Add(this.labelImage);
			this.Controls.Add(this.labelClose);
			this.Controls.Add(this.labelCollapse);
			this.Size = new System.Drawing.Size(195, 30);
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Right-button clicks are dropped so that only other clicks collapse; a Click carrying
		/// plain EventArgs, not MouseEventArgs, still raises CollapseClick.
		/// </summary>
		private void labelCollapse_Click(object sender, System.EventArgs e)
		{
			if (e is System.Windows.Forms.MouseEventArgs && ((System.Windows.Forms.MouseEventArgs)e).Button == System.Windows.Forms.MouseButtons.Right)
				return;

			this.RaiseCollapseClick(this,e);
		}

		/// <summary>
		/// Same rule as the collapse button: a right click never raises CloseClick.
		/// </summary>
		private void labelClose_Click(object sender, System.EventArgs e)
		{
			if (e is System.Windows.Forms.MouseEventArgs && ((System.Windows.Forms.MouseEventArgs)e).Button == System.Windows.Forms.MouseButtons.Right)
				return;

			this.RaiseCloseClick(this,e);
		}

		/// <summary>
		/// When the caption is disabled every click is swallowed; otherwise a right click becomes
		/// CaptionRightClick and any other click becomes CaptionClick followed by a repaint of the
		/// caption.
		/// </summary>
		private void labelCaption_Click(object sender, System.EventArgs e)
		{
			if (_captionEnabled == true)
			{
				if (e is System.Windows.Forms.MouseEventArgs &&
					((System.Windows.Forms.MouseEventArgs)e).Button == System.Windows.Forms.MouseButtons.Right)
					this.RaiseCaptionRightClick(this,e);
				else
				{
					this.RaiseCaptionClick(this,e);
					this.labelCaption.Invalidate();
				}
			}

		}
		/// <summary>
		/// Re-evaluates the caption icon so it drops its hover variant once the mouse is gone.
		/// </summary>
		private void labelCaption_MouseLeave(object sender, System.EventArgs e)
		{
			this.SetCaptionImage();
			this.Invalidate();
		}

		/// <summary>
		/// Switches the caption icon to its hover variant, because SetCaptionImage reads
		/// labelCaption.IsMouseOver.
		/// </summary>
		private void labelCaption_MouseEnter(object sender, System.EventArgs e)
		{
			this.SetCaptionImage();
			this.Invalidate();
		}



		/// <summary>
		/// Small system icon size plus two pixels each way, for example 16x16 becomes 18x18; used
		/// as the size of every button label and as the header's thickness.
		/// </summary>
		public static Size CurrentIconSize
		{ 
			get{ return Size.Add(System.Windows.Forms.SystemInformation.SmallIconSize,new Size(2,2)); }
		}


		/// <summary>
		/// Null whenever the header is not hosted directly in an E2KHCollapsiblePanelBase, and most
		/// methods then do nothing.
		/// </summary>
		private E2KHCollapsiblePanelBase ParentPanel
		{
			get { return this.Parent as E2KHCollapsiblePanelBase; }
		}

		public void SetCaptionContextMenu(ContextMenuStrip yContextMenu)
		{
			if (this.labelCaption != null)
				this.labelCaption.ContextMenuStrip  = yContextMenu;
		}

		public void SetCaptionText(string yCaption)
		{
			if (this.labelCaption != null)
				this.labelCaption.Text = yCaption;
		}

		/// <summary>
		/// Central layout routine: picks the header's own dock, the dock of the two buttons, the
		/// arrow text or image and the header's thickness from the parent's dock side and the panel
		/// state, all inside SuspendLayout so the controls re-layout once at the end.
		/// </summary>
		private void OnReArrageLabels(DockStyle yParentDockStyle, DockStyle yParentFallbackDockStyle, PELMETRACollapsibleState yPanelState)
		{
			if (ParentPanel == null) { return; }

			try
			{
				this.SuspendLayout();

				string CollapseText = "";
				string ImageName = "";

				this.labelCollapse.Size = CurrentIconSize;
				this.labelClose.Size = CurrentIconSize;
				this.labelImage.Size = CurrentIconSize;

				// Set mouse highlighting
				this.labelCollapse.EnableMouseHighLighting	= true;
				this.labelClose.EnableMouseHighLighting		= true;
				// The caption only highlights on hover for the GroupPanel style with the caption
				// enabled, matching when SetCaptionImage shows a node icon.
				this.labelCaption.EnableMouseHighLighting	= 
					(this.ParentPanel.Style == PELMETRACollapsiblePanelStyle.GroupPanel && this._captionEnabled == true);

				// Fallback docking								
				DockStyle FinalParentDockStyle = yParentDockStyle;
				// A Fill-docked parent has no side to point to, so its fallback dock decides the
				// layout; for example Fill with fallback Right is laid out as Right.
				if (yParentDockStyle == DockStyle.Fill)
					FinalParentDockStyle = yParentFallbackDockStyle;

				// Hidden by default; only the Top and Bottom layouts make the image label visible.
				this.labelImage.Visible	= false;
				this.labelCaption.TextDirection = PELMETRATextDirection.InheritFromDockStyle;
				this.labelCaption.TextAlign = this.ParentPanel.CaptionAlignment;
				switch (FinalParentDockStyle)
				{
					case DockStyle.Left:
						// Collapsed to the left, the header becomes a vertical strip on the left
						// edge with both buttons stacked at its top and an arrow pointing right,
						// so expanding moves away from the edge.
						if (yPanelState == PELMETRACollapsibleState.Collapsed)
						{	
							this.Dock = System.Windows.Forms.DockStyle.Left;
							this.labelCollapse.Dock = System.Windows.Forms.DockStyle.Top;
							this.labelClose.Dock = System.Windows.Forms.DockStyle.Top;
							CollapseText = ">";
							ImageName = this.GetDockingImage(DockStyle.Right);
						
							// Width is one icon plus horizontal padding, for example 18 + 2 + 2 =
							// 22 pixels.
							this.Width = (CurrentIconSize.Width + this.Padding.Left + this.Padding.Right);
						}
						else
						{
							// Expanded, the header lies across the top with the collapse arrow on
							// the right pointing left toward the docked edge.
							this.Dock = System.Windows.Forms.DockStyle.Top;
							this.labelCollapse.Dock = System.Windows.Forms.DockStyle.Right;
							this.labelClose.Dock = System.Windows.Forms.DockStyle.Left;
							CollapseText = "<";
							ImageName = this.GetDockingImage(DockStyle.Left);

							this.Height = (CurrentIconSize.Height + this.Padding.Top + this.Padding.Bottom);
						}
						break;
						
					// Mirror of the Left case: the collapsed strip hugs the right edge and arrows
					// point the other way.
					case DockStyle.Right:
						if (yPanelState == PELMETRACollapsibleState.Collapsed)
						{	
							this.Dock = System.Windows.Forms.DockStyle.Right;
							this.labelCollapse.Dock = System.Windows.Forms.DockStyle.Top;
							this.labelClose.Dock = System.Windows.Forms.DockStyle.Top;
							CollapseText = "<";
							ImageName = this.GetDockingImage(DockStyle.Left);

							this.Width = (CurrentIconSize.Width + this.Padding.Left + this.Padding.Right);
						}
						else
						{
							this.Dock = System.Windows.Forms.DockStyle.Top;
							this.labelCollapse.Dock = System.Windows.Forms.DockStyle.Left;
							this.labelClose.Dock = System.Windows.Forms.DockStyle.Right;
							CollapseText = ">";
							ImageName = this.GetDockingImage(DockStyle.Right);

							this.Height = (CurrentIconSize.Height + this.Padding.Top + this.Padding.Bottom);
						}
						break;
						
					// A bottom-docked panel still keeps its header at the top; only the arrow
					// direction follows the state, up when collapsed and down when expanded.
					case DockStyle.Bottom:
						this.Dock = System.Windows.Forms.DockStyle.Top;		
						this.labelCollapse.Dock = System.Windows.Forms.DockStyle.Left;
						this.labelClose.Dock = System.Windows.Forms.DockStyle.Right;
						this.labelImage.Visible = true;
						if (yPanelState == PELMETRACollapsibleState.Collapsed)
						{
							CollapseText = "^";
							ImageName = this.GetDockingImage(DockStyle.Top);
						}
						else
						{
							CollapseText = "v";
							ImageName = this.GetDockingImage(DockStyle.Bottom);
						}
						this.Height = (CurrentIconSize.Height + this.Padding.Top + this.Padding.Bottom);
						break;
						
					// Top and every other dock value end here: the arrow points down when
					// collapsed and up when expanded.
					default: //DockStyle.Top
						this.Dock = System.Windows.Forms.DockStyle.Top;		
						this.labelCollapse.Dock = System.Windows.Forms.DockStyle.Left;
						this.labelClose.Dock = System.Windows.Forms.DockStyle.Right;
						this.labelImage.Visible = true;
						if (yPanelState == PELMETRACollapsibleState.Collapsed)
						{
							CollapseText = "v";
							ImageName = this.GetDockingImage(DockStyle.Bottom);
						}
						else
						{
							CollapseText = "^";
							ImageName = this.GetDockingImage(DockStyle.Top);
						}
						this.Height = (CurrentIconSize.Height + this.Padding.Top + this.Padding.Bottom);
						break;
				}

				// Images are used only when ImageListStatifier has stores registered; otherwise
				// the buttons fall back to text glyphs and their images are cleared.
				if (ImageName != "" && ImageListStatifier.HasRegisteredImageListStores == true)
				{
					this.labelCollapse.Text	= "";
					this.labelClose.Text		= "";

					this.labelCollapse.Image	= ImageListStatifier.GetEnsuredImage(ImageName);
					// DockStyle.None maps to the close image in GetDockingImage.
					this.labelClose.Image		= ImageListStatifier.GetEnsuredImage(this.GetDockingImage(DockStyle.None));
				}
				else
				{
					this.labelCollapse.Text = CollapseText;
					this.labelClose.Text = "x";
					this.labelCollapse.Image	= null;
					this.labelClose.Image		= null;
				}

				// Runs inside the layout block so the caption icon matches the state just applied.
				this.SetCaptionImage();
			}
			finally
			{
				this.ResumeLayout(true);
			}
		}

		public bool CaptionEnabled
		{
			get { return this._captionEnabled; }
		}
		

		/// <summary>
		/// Sets a node icon on the caption only for the GroupPanel style with the caption enabled:
		/// collapsed or expanded, each in a plain or hover form; in every other case the icon key
		/// is cleared.
		/// </summary>
		private void SetCaptionImage()
		{
			if (this.ParentPanel.Style == PELMETRACollapsiblePanelStyle.GroupPanel &&
				_captionEnabled == true)
			{
				if (this.ParentPanel.State == PELMETRACollapsibleState.Collapsed)
				{
					if (this.labelCaption.IsMouseOver == true)
						this.labelCaption.ImageKeyName = PELMETRAImageNames.LISTVIEW.NodeCollapsedOver;
					else
						this.labelCaption.ImageKeyName = PELMETRAImageNames.LISTVIEW.NodeCollapsed;
				}
				else
				{
					if (this.labelCaption.IsMouseOver == true)
						this.labelCaption.ImageKeyName = PELMETRAImageNames.LISTVIEW.NodeExpandedOver;
					else
						this.labelCaption.ImageKeyName = PELMETRAImageNames.LISTVIEW.NodeExpanded;
				}
			}
			else
				this.labelCaption.ImageKeyName = "";
		}

		/// <summary>
		/// Maps a direction to an image name, using the white set when the parent asks for white
		/// images; None yields the close image and any other value, such as Fill, yields an empty
		/// string.
		/// </summary>
		private string GetDockingImage(DockStyle yDock)
		{
			bool IsWhite = (ParentPanel != null && ParentPanel.UseWhiteImages);
			switch (yDock)
			{
				case DockStyle.Left:	if (IsWhite == false)	
													return	PELMETRAImageNames.DOCKING.DockLeft;	
												else						
													return	PELMETRAImageNames.DOCKING.DockLeftWhite;	
				case DockStyle.Right:	if (IsWhite == false)	
													return	PELMETRAImageNames.DOCKING.DockRight;	
												else						
													return	PELMETRAImageNames.DOCKING.DockRightWhite;	
				case DockStyle.Bottom:if (IsWhite == false)	
													return	PELMETRAImageNames.DOCKING.DockBottom;	
												else						
													return	PELMETRAImageNames.DOCKING.DockBottomWhite;	
				case DockStyle.Top:		if (IsWhite == false)	
													return	PELMETRAImageNames.DOCKING.DockTop;	
												else						
													return	PELMETRAImageNames.DOCKING.DockTopWhite;	
				case DockStyle.None:	if (IsWhite == false)	
													return	PELMETRAImageNames.DOCKING.DockClose;	
												else						
													return	PELMETRAImageNames.DOCKING.DockCloseWhite;	
				default:							return "";
			}
		}

		/// <summary>
		/// Public entry for re-laying out the header after the parent's dock or state changes; it
		/// does nothing until all three labels exist.
		/// </summary>
		public void ShowHeader(System.Windows.Forms.DockStyle yParentDockStyle, 
							   System.Windows.Forms.DockStyle yParentFallbackDockStyle,
							   PELMETRACollapsibleState yPanelState)
		{
			if (this.labelCollapse != null && this.labelClose != null && this.labelCaption != null)
			{
				this.OnReArrageLabels(yParentDockStyle,yParentFallbackDockStyle,yPanelState);
			}
		}

		/// <summary>
		/// Re-enters itself through Invoke when called from a non-UI thread, so the label updates
		/// below always run on the thread that owns the control.
		/// </summary>
		public void ChangeLayout()
		{
			if (this.InvokeRequired == true)
			{
				this.Invoke(new System.Windows.Forms.MethodInvoker(this.ChangeLayout));
				return;
			}
			
			if (this.ParentPanel != null)
			{
				this.Padding = this.ParentPanel.HeaderPadding;
				this.labelCaption.Text = this.ParentPanel.Caption;
				this.labelCaption.TextDirection = PELMETRATextDirection.InheritFromDockStyle;
				this.labelCaption.TextAlign = this.ParentPanel.CaptionAlignment;
				
				this.toolTip.SetToolTip(this.labelCaption, ParentPanel.ToolTipTextCaption);
				this.toolTip.SetToolTip(this.labelCollapse, ParentPanel.ToolTipTextCollapse);
				this.toolTip.SetToolTip(this.labelClose, ParentPanel.ToolTipTextClose);
				
				this.labelClose.Visible = this.ParentPanel.CloseVisible;
				this.labelCollapse.Visible = this.ParentPanel.CollapseVisible;
				// The caption only reacts to clicks while the close button is hidden; highlighting
				// and the caption icon follow this flag only at the next ShowHeader or parent
				// change, since this method does not re-run the layout.
				this._captionEnabled = ! this.ParentPanel.CloseVisible;
			}
		}
	}
}
