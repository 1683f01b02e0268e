using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>   
	/// Provides a <see cref="Panel"/>-derived control to be used with <see cref="DockingControlsCollection"/>.
	/// Existing controls may be moved inside this control. Since controls added inside will be removed from their
	/// original parent and reparented to this panel, designer support is explicitly not implemented.
	/// This panel supports the ability to anchor using <see cref="DockingControl.DockMode"/> in the dynamic way -
	/// when the form's client size is changed, the anchored object's size is adjusted accordingly.
	/// Anchoring may be toggled using <see cref="SizeToFit"/>. In fact, unless <see cref="SizeToFit"/> is
	/// <b>true</b>, the panel does not display two-point sizing-grip indicators and has a thin line showing a
	/// demarkation with the client region.
	/// </summary>
    [ToolboxBitmap(typeof(DockingClientPanel), "ToolboxIcons.dockingpanel.bmp")]
	public class DockingClientPanel : Panel
	{
		/// <summary>
		/// Scroll messages handled in WndProc; while FixedSingle is drawn, the border band is
		/// repainted around each one.
		/// </summary>
		const int WM_HSCROLL					= 0x0114;
		const int WM_VSCROLL					= 0x0115;

		/// <summary>
		/// Starts false; OnParentChanged sets it true at run time once a parent is assigned, and it
		/// is never set back to false there.
		/// </summary>
		bool bSizeToFit							= false;
		/// <summary>
		/// Gets or sets a value whether the panel <see cref="DockingControl.DockMode">is anchored to the parent</see>.
		/// Unless <c>set</c>, the very fact that this control is <see cref="DockingControl.DockMode">docked</see>
		/// to the host <see cref="Form"/> and the actual desire to have it sized accordingly are different things.
		/// The drastic point is that this control may be used as an <see cref="Panel"/> that can be dynamically
		/// <see cref="DockingControl.DockMode">anchored</see> and sized as needed according to the user needs.
		/// Anchoring may be toggled using <see cref="SizeToFit"/>. In fact, unless <see cref="SizeToFit"/> is
		/// <b>true</b>, the panel does not display two-point sizing-grip indicators and has a thin line showing a
		/// demarkation with the client region.
		/// </summary> 
		/// <remarks>
		/// Please refer to <see cref="DockingControl.DockMode"/>.
		/// </remarks>
		[	
			Description("Gets or sets a value indicating whether the control is sized to fill the form's client area."),
			DefaultValue(false),
			Category("CALNETEC Docking"),
		]
		public bool SizeToFit
		{
			get
			{
				return bSizeToFit;
			}
			set
			{
				// Only the designer path stores the value; a run-time assignment is dropped and
				// the field keeps its current value.
				if (this.DesignMode)
				{
					if (bSizeToFit != value)
					{
					  bSizeToFit = value;
					  // Turning the mode off, or setting it with no parent, skips the relayout
					  // nudge.
					  if (value && Parent != null)
					  {
						// Nudge the width of the parent container so that it re-lays out its children
						// without changing its final size.
						Parent.Width -= 1;
						// Decrementing then incrementing leaves the parent's width as it was, but
						// each assignment goes through the parent's bounds logic, so its children
						// are laid out again.
						Parent.Width += 1; 
					  }
					}
				} 
				// non-Designer case (runtime case) is covered by OnParentChanged override
				// of this container class
			}
		}
		BorderStyle borderStyle					= BorderStyle.FixedSingle;
		/// <summary>
		/// Gets or sets the border style of the control. A single-line border is drawn at the bottom and right
		/// margins of the client area. <see cref="DockingClientPanel"/> enhances the <see cref="Panel"/>'s
		/// <see cref="Panel.BorderStyle"/> by providing <see cref="BorderStyle.FixedSingle"/>. 
		/// </summary>
        [
			Description("The border style of the control."),
			DefaultValue(BorderStyle.FixedSingle),
		    Category("CALNETEC Docking"),
		]
		public new BorderStyle BorderStyle
		{
			get
			{
				return borderStyle;
			}
			set
			{
				// Re-assigning the current style returns at once, so the enum check and style
				// refresh run only on a real change.
				if(this.BorderStyle != value)
				{
					// Safeguard
					if(!Enum.IsDefined(typeof(BorderStyle), value))
						throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(BorderStyle));

					// Enhance the standard Panel/Control by FixedSingle style
					if (value == BorderStyle.Fixed3D)
					{
						// Fixed3D is the only style passed to the base Panel, which draws the
						// sunken frame itself.
						borderStyle = value;
						base.BorderStyle = BorderStyle.Fixed3D;
						UpdateStyles();
					}
					else if (borderStyle == BorderStyle.Fixed3D)
						// Enhanced style is about to change, reset to standard System-provided behavior
					{
						// Leaving Fixed3D needs UpdateStyles so the window frame set for Fixed3D
						// is recalculated; base.BorderStyle is reset to None here.
						borderStyle = value;
						base.BorderStyle = BorderStyle.None;
						UpdateStyles();
					}
					else
					{
						borderStyle = value;
						// Switching between None and FixedSingle changes only what OnPaint draws,
						// so a repaint without children is enough.
						Invalidate(false);	// redraw only
					}
				}
			}
		}

		/// <summary>
		/// Constructs a <see cref="DockingClientPanel"/> object. Default <see cref="DockMode"/> is "TopLeft" -
		/// float left top.
		/// </summary>
		public DockingClientPanel()
		{
			// Written through base because the Dock override below ignores assignments.
			base.Dock		 = DockStyle.None;
			base.Anchor		 = AnchorStyles.Left | AnchorStyles.Top;		// default anchor mode
		}

		/// <summary>
		/// Rejects MDI container parents at design time and enables <see cref="SizeToFit"/> at run time.
		/// </summary>
		/// <param name="e">Contains notification data.</param>
		protected override void  OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);

			if (this.Parent != null)
			{
				// Make sure that actual TBC are not added inside MDIContainer
				if (this.DesignMode)
				{
					// Throwing here makes the designer refuse the drop onto an MDI parent instead
					// of placing the panel there.
					if ((this.Parent as Form) != null && ((this.Parent as Form)).IsMdiContainer)
						throw new ApplicationException("Error - A DockingClientPanel control should not be added to an MDIContainer form.");
				}
				// Run-time stage:
				// Powerful mode takes over - mimic MS Panel's behavior, leaving it up to the user to decide on the
				// possibility to use HostForm adjustment mode(s), via SizeToFit property -
				else
				    bSizeToFit = true;
			}
		}
		
        /// <summary>   
        /// A "SetBoundsCore" analogous. Minimizes flicker etc. associated with paint operations.
        /// </summary>
        /// <param name="x">The new x position.</param>
        /// <param name="y">The new y position.</param> 
        /// <param name="width">The control's new width.</param>
        /// <param name="height">The control's new height.</param>
        /// <param name="specified">A bitwise combination of the <see cref="Control.BoundsSpecified"/>
        /// values.</param>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Fixed-single mode overrides of the standard Control painting, used to provide opacity during
			// resizing.
			if (borderStyle == BorderStyle.FixedSingle)
			{
				// Excluding region before the resizing is needed for top and left moves.
				Region refreshRegion	= new Region(this.ClientRectangle);
				try
				{
					// Shrinking by 2 on each side leaves a 2-pixel frame; for a 100x50 client area
					// the inner rectangle is 96x46 at (2,2), so only the border band is
					// invalidated.
					refreshRegion.Exclude(Rectangle.Inflate(ClientRectangle, -2, -2));
					// Invalidating the drawn region opaques top and left lines
					Invalidate(refreshRegion, false);
				}
				finally
				{
					refreshRegion.Dispose();
				}

				// Invalidation happens before and after the move: the old rectangle covers lines
				// that shift when the top or left edge moves, the new one covers lines exposed at
				// the bottom or right.
				base.SetBoundsCore(x, y, width, height, specified);

				// Excluding region after the resizing is needed for bottom and right moves.
				refreshRegion			= new Region(this.ClientRectangle);
				try
				{
					refreshRegion.Exclude(Rectangle.Inflate(ClientRectangle, -2, -2));
					Invalidate(refreshRegion, false);
				}
				finally
				{
					refreshRegion.Dispose();
				}
			}
			else 
				base.SetBoundsCore(x, y, width, height, specified);
		}

        /// <summary>
        /// Market painting method.
        /// </summary>
        /// <param name="e">Control paint arguments data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (borderStyle == BorderStyle.FixedSingle)
			{
				// Since a ControlDarkDark border is exceedingly difficult to see
				Color penColor		= SystemColors.ControlDark;    
				// On a non-default background the border is a darker shade of that color, so it
				// stays visible against it.
				if (this.BackColor != SystemColors.Control)
					penColor			= ControlPaint.Dark(this.BackColor);
				using (Pen _pen		= new Pen(penColor, 1))
				{
					// Right and bottom lines use Right-1 and Bottom-1 because Right and Bottom lie
					// just outside the client area; lines there would not show.
					Graphics gr			= e.Graphics;
					Rectangle rect		= this.ClientRectangle;
					// Draw left border.
					gr.DrawLine(_pen, new Point(rect.Left, rect.Bottom), 
						new Point(rect.Left, rect.Top));
					// Draw top border.
					gr.DrawLine(_pen, new Point(rect.Left, rect.Top), 
						new Point(rect.Right-1, rect.Top));

					// Draw right border.
					gr.DrawLine(_pen, new Point(rect.Right-1, rect.Top), 
					    new Point(rect.Right-1, rect.Bottom-1));
					// Draw bottom border.
					gr.DrawLine(_pen, new Point(rect.Left, rect.Bottom-1), 
						new Point(rect.Right-1, rect.Bottom-1));
				}
			}

			// Runs after the border is drawn, so Paint handlers attached to the panel draw over
			// it.
			base.OnPaint (e);
		}

        /// <summary>   
        /// Standard Window Message Processing method. Minimizes flicker etc. associated with paint operations.
        /// </summary>
        /// <param name="m">Windows Message Arguments Data.</param>
		protected override void WndProc(ref Message m)      
		{
			// Fixed-single mode overrides of the standard Control painting, used to provide opacity during
			// scrolling
			if ((m.Msg == WM_HSCROLL || m.Msg == WM_VSCROLL) &&
				borderStyle == BorderStyle.FixedSingle)
			{
				// Excluding region before the scrolling is needed for top and left lines.
				Region refreshRegion	= new Region(this.ClientRectangle);
				try
				{
					refreshRegion.Exclude(Rectangle.Inflate(ClientRectangle, -2, -2));
					// The band is invalidated before scrolling so border pixels that the scroll
					// carries into the interior are redrawn.
					Invalidate(refreshRegion, false);
				}
				finally
				{
					refreshRegion.Dispose();
				}

				// The scroll is processed in between; the second invalidation uses the
				// ClientRectangle afterward for the lines at the bottom and right edges.
				base.WndProc(ref m);

				// Excluding region after the scrolling is needed for bottom and right lines.
				refreshRegion			= new Region(this.ClientRectangle);
				try
				{
					refreshRegion.Exclude(Rectangle.Inflate(ClientRectangle, -2, -2));
					Invalidate(refreshRegion, false);
				}
				finally
				{
					refreshRegion.Dispose();
				}
			}
			else
				base.WndProc (ref m);
		}

		#region Not Supported Base Members

		/// <summary>
		/// Provides access to <see cref="DockingControl.DockMode">docking and anchoring</see> settings used for
		/// <see cref="DockingClientPanel"/> instance. Note that this setting conflicts with the Docking style,
		/// hence the property is basically not supported, and not available to the Designer.
		/// </summary>
		/// <value>A <see cref="DockStyle"/> that determines how a control is anchored to its
		/// <see cref="Control.Parent"/>. The default value is a bitwise combination of <see cref="AnchorStyles.Top"/> and 
		/// <see cref="AnchorStyles.Left"/>.</value>
		/// <remarks>
		/// Please refer to <see cref="DockingControl.DockMode"/>.
		/// </remarks>
        [ 
			Browsable(false),
			EditorBrowsable(EditorBrowsableState.Never),
			DocumentationExclude,

		]
		public override AnchorStyles Anchor
		{
			get
			{
				return base.Anchor;
			}
			set
			{
				// Only hidden from the designer and from IntelliSense; assignments still reach the
				// base class.
				base.Anchor = value;
			}
		}

		/// <summary>
		/// Provides access to <see cref="DockingControl.DockMode">docking and anchoring</see> settings used for
		/// <see cref="DockingClientPanel"/> instance. Note that this setting conflicts with the other styles,
		/// hence the property is basically not supported, and not available to the Designer.
		/// </summary>
		/// <value>A <see cref="DockStyle"/> that determines how a control is docked to its
		/// <see cref="Control.Parent"/>. Assignments are ignored.</value>
		/// <remarks>
		/// Please refer to <see cref="DockingControl.DockMode"/>.
		/// </remarks>
        [ 
			Browsable(false),
			EditorBrowsable(EditorBrowsableState.Never),
			DocumentationExclude,
		]
		public override DockStyle Dock
		{
			get
			{
				return base.Dock;
			}
			// Assignments are dropped, so the panel keeps DockStyle.None from the constructor and
			// cannot be docked through this property.
			set
			{
				// do nothing
			}
		}

		#endregion Not Supported Base Members
    }
}
