/*
 * A user control that holds child controls in an inner panel as wide as their combined widths and
 * slides that panel sideways by a left offset, so content wider than the control can be scrolled.
 * Whenever a child is added or removed, the inner panel's width is recomputed. On each size change
 * the offset is recalculated and the panel is moved again. Push labels docked at both edges move
 * the content 7 pixels per timer tick, and each label is visible only while content lies beyond
 * its side. The add/remove handlers and the label images are wired up only when run mode is
 * active; EndInit and OnLoad position the content once the control is set up.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.Panels
{
	public class E2KHScrollablePanel : Common.PELMETRAUserControl, ISupportInitialize
	{
		/// <summary>
		/// X position of the inner panel. It is zero or negative while the content is wider than
		/// the control, and it is positive only when narrower content is right-aligned because it
		/// is stacked from the right.
		/// </summary>
		private int _offsetLeft;
		/// <summary>
		/// Width recorded at the end of the last size change, used to tell a widening from a
		/// narrowing.
		/// </summary>
		private int _lastWidth;
		private bool _shrinkLeft;
		private bool _useWhiteImages;
		/// <summary>
		/// Set by CalculateWidth from the dock style of the last child it enumerates.
		/// </summary>
		private bool _stackedFromRight;

		private Panel contentPanel;

		private IContainer components;

		private PELMETRAPushLabel lblScrollLeft;
		private PELMETRAPushLabel lblScrollRight;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Panel NativeContentPanel
		{
			get { return contentPanel; }
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			PELMETRAShowContentPanel();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int OffsetLeft
		{
			get { return _offsetLeft; }
		}

		[DefaultValue(false)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAScrollablePanel")]
		[Description("Soll der Content beim Verkleinern nach links geschoben werden ?")]
		public bool ShrinkLeft
		{
			get { return _shrinkLeft; }
			set { _shrinkLeft = value; }
		}

		[DefaultValue(false)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAScrollablePanel")]
		[Description("Soll weiße Controls angezeigt werden?")]
		public bool UseWhiteImages
		{
			get { return _useWhiteImages; }
			// The setter reaches into the labels, so it relies on InitializeComponent having
			// created them.
			set
			{
				_useWhiteImages = value;

				if (_useWhiteImages)
				{
					lblScrollLeft.ImageKeyName = PELMETRAImageNames.MENUS.SmallLeftArrowWhite;
					lblScrollRight.ImageKeyName = PELMETRAImageNames.MENUS.SmallRightArrowWhite;
				}
				else
				{
					lblScrollLeft.ImageKeyName = PELMETRAImageNames.MENUS.SmallLeftArrow;
					lblScrollRight.ImageKeyName = PELMETRAImageNames.MENUS.SmallRightArrow;
				}
			}
		}

		public Control[] PELMETRAGetContentControls()
		{
			return contentPanel.E2XGetControlsArray();
		}
		public T[] PELMETRAGetContentControls<T>()
		{
			return contentPanel.E2XGetControlsArray<T>();
		}

		public Control PELMETRAAddContentControl(Control yControl)
		{
			contentPanel.Controls.Add(yControl);
			// Index 0 moves the new child to the front of the z-order. Adding it also raises
			// ControlAdded, which resizes the inner panel.
			contentPanel.Controls.SetChildIndex(yControl, 0);
			return yControl;
		}

		public Control PELMETRARemoveContentControl(Control yControl)
		{
			contentPanel.Controls.Remove(yControl);
			return yControl;
		}

		public void PELMETRARemoveContentControlsAndDispose()
		{
			contentPanel.E2XClearAndDisposeContainedControls();
		}

		public E2KHScrollablePanel()
		{
			InitializeComponent();

			if (Common.CALNETECRunMode.Active)
			{
				lblScrollLeft.ImageKeyName = PELMETRAImageNames.MENUS.SmallLeftArrow;
				lblScrollRight.ImageKeyName = PELMETRAImageNames.MENUS.SmallRightArrow;

				lblScrollLeft.Visible = false;
				lblScrollRight.Visible = false;

				contentPanel.ControlAdded += contentPanel_ControlAdded;
				contentPanel.ControlRemoved += contentPanel_ControlRemoved;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			PELMETRAResizeContentPanel();
		}

		private void PELMETRAScrollablePanel_SizeChanged(object sender, EventArgs e)
		{
			HandleSizeChanged();
		}

		/// <summary>
		/// Example for content 500 wide and offset -250: if the control widens from 250 to 300, the
		/// right edge at 250 lies inside 300, so the offset becomes 300-500 = -200 and the right
		/// edge stays flush. When narrowing with ShrinkLeft set, the right edge is pinned the same
		/// way. The result is then capped at 0.
		/// </summary>
		private void HandleSizeChanged()
		{
			if (contentPanel.Width > Width)
			{
				if (_lastWidth < Width) // wird breiter
				{
					if (_offsetLeft + contentPanel.Width <= Width)
					{
						_offsetLeft = Width - contentPanel.Width;
					}
				}
				else if (_shrinkLeft)
				{
					_offsetLeft = Width - contentPanel.Width;
				}

				if (_offsetLeft > 0)
				{
					_offsetLeft = 0;
				}
			}
			else
			{
				// Content that fits is right-aligned when stacked from the right, otherwise it
				// starts at the left edge.
				if (_stackedFromRight)
				{
					_offsetLeft = Width - contentPanel.Width;
				}
				else
				{
					_offsetLeft = 0;
				}
			}

			PELMETRAShowContentPanel();
			_lastWidth = Width;
		}

		/// <summary>
		/// This sets the position and size but does not change label visibility unless yShowContent
		/// is true. In that case the offset is also recomputed for the new width.
		/// </summary>
		public void PELMETRAResizeContentPanel(bool yShowContent = false)
		{
			if (contentPanel != null)
			{
				int contentWidth = CalculateWidth();
				contentPanel.Location = new Point(_offsetLeft, 0);
				contentPanel.Size = new Size(contentWidth, Height);

				if (yShowContent)
				{
					HandleSizeChanged();
					PELMETRAShowContentPanel();
				}
			}
		}

		public void PELMETRAShowContentPanel()
		{
			if (contentPanel != null)
			{
				contentPanel.Location = new Point(_offsetLeft, 0);
				// The right label shows while the content's right edge is past the control's
				// width; the left label shows while content is shifted left.
				lblScrollRight.Visible = (_offsetLeft + contentPanel.Width > Width);
				lblScrollLeft.Visible = (_offsetLeft < 0);
				contentPanel.Height = Height;
			}
		}

		/// <summary>
		/// Children are assumed to sit side by side. Example: two children 100 wide with padding 5
		/// on each side give 210. With no children, only the padding is counted and
		/// _stackedFromRight keeps its previous value.
		/// </summary>
		private int CalculateWidth()
		{
			int contentWidth;

			contentWidth = 0;

			foreach (Control ctrl in contentPanel.Controls)
			{
				contentWidth += ctrl.Width;
				_stackedFromRight = (ctrl.Dock == DockStyle.Right);
			}

			contentWidth += contentPanel.Padding.Left;
			contentWidth += contentPanel.Padding.Right;

			return (contentWidth);
		}

		private void lblScrollLeft_TimerTick(object sender, EventArgs e)
		{
			_offsetLeft += 7;
			// Capping at 0 stops the left edge from moving past the control's left border; for
			// example, -3 becomes 4 and is capped to 0.
			_offsetLeft = Math.Min(_offsetLeft, 0);
			PELMETRAShowContentPanel();
		}

		private void lblScrollRight_TimerTick(object sender, EventArgs e)
		{
			_offsetLeft -= 7;
			// The lower bound keeps the content's right edge at the control's right border. For a
			// width of 300 and content of 500, the offset cannot go below -200.
			_offsetLeft = Math.Max(_offsetLeft, Width - contentPanel.Width);
			PELMETRAShowContentPanel();
		}

		private void contentPanel_ControlAdded(object sender, ControlEventArgs e)
		{
			PELMETRAResizeContentPanel();
		}

		private void contentPanel_ControlRemoved(object sender, ControlEventArgs e)
		{
			PELMETRAResizeContentPanel();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer-generated layout: the scroll labels are docked left and right, and their
		/// TimerTick events drive scrolling.
		/// </summary>
		private void InitializeComponent()
		{
            this.contentPanel = new System.Windows.Forms.Panel();
            this.lblScrollLeft = new CALNETEC.Windows.Forms.Labels.PELMETRAPushLabel();
            this.lblScrollRight = new CALNETEC.Windows.Forms.Labels.PELMETRAPushLabel();
            this.SuspendLayout();
            // 
            // Content
            // 
            this.contentPanel.Location = new System.Drawing.Point(30, 0);
            this.contentPanel.Name = "Content";
            this.contentPanel.Size = new System.Drawing.Size(423, 38);
            this.contentPanel.TabIndex = 8;
            // 
            // lblScrollLeft
            // 
            this.lblScrollLeft.BorderColor = System.Drawing.Color.Gainsboro;
            this.lblScrollLeft.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblScrollLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblScrollLeft.EnableMouseHighLighting = true;
            this.lblScrollLeft.Location = new System.Drawing.Point(0, 0);
            this.lblScrollLeft.Name = "lblScrollLeft";
            this.lblScrollLeft.Size = new System.Drawing.Size(12, 61);
            this.lblScrollLeft.TabIndex = 11;
            this.lblScrollLeft.TimerTick += new System.EventHandler(this.lblScrollLeft_TimerTick);
            // 
            // lblScrollRight
            // 
            this.lblScrollRight.BorderColor = System.Drawing.Color.Gainsboro;
            this.lblScrollRight.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblScrollRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblScrollRight.EnableMouseHighLighting = true;
            this.lblScrollRight.Location = new System.Drawing.Point(669, 0);
            this.lblScrollRight.Name = "lblScrollRight";
            this.lblScrollRight.Size = new System.Drawing.Size(12, 61);
            this.lblScrollRight.TabIndex = 10;
            this.lblScrollRight.TimerTick += new System.EventHandler(this.lblScrollRight_TimerTick);
            // 
            // E2KHScrollablePanel
            // 
            this.Controls.Add(this.lblScrollLeft);
            this.Controls.Add(this.lblScrollRight);
            this.Controls.Add(this.contentPanel);
            this.Name = "E2KHScrollablePanel";
            this.Size = new System.Drawing.Size(681, 61);
            this.SizeChanged += new System.EventHandler(this.PELMETRAScrollablePanel_SizeChanged);
            this.ResumeLayout(false);

		}
	}
}
