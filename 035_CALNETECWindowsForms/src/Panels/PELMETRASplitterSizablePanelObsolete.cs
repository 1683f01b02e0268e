/*
 * Panel that lets the user resize it by dragging a band along the edge facing away from its dock
 * side. OnShowPadding reserves that band as padding of SplitterSize pixels whenever the dock,
 * padding, size or active flag changes. OnMouseMove, in run mode, switches to a split cursor
 * inside the band and, while the left button is held, grows or shrinks the panel by the mouse
 * movement since the previous move. Releasing the button or leaving the panel ends the drag.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Panels
{
	public class PELMETRASplitterSizablePanelObsolete : System.Windows.Forms.Panel
	{
		/// <summary>
		/// Default width in pixels of the drag band.
		/// </summary>
		public const int SIZER = 3;

		private int _splitterSize = SIZER;

		private bool _splitterActive = true;

		/// <summary>
		/// Set when the mouse enters the band and kept while the left button is down, so a drag
		/// continues after the cursor moves out of the band.
		/// </summary>
		private bool _inResizing;

		/// <summary>
		/// Client position from the previous mouse move; each resize step uses the distance from
		/// here.
		/// </summary>
		private Point _lastPosition = Point.Empty;

		#region Properties
		/// <summary>
		///		Splittergröße
		/// </summary>
		[
			Browsable(true),
			DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),
			Category("PELMETRASplitterSizablePanel"),
			DefaultValue(SIZER)
		]
		public int SplitterSize
		{
			get{ return this._splitterSize; }
			set
			{
				this._splitterSize = value;
				this.OnShowPadding();
			}
		}

		/// <summary>
		///		Splitter aktiv
		/// </summary>
		[
			Browsable(true),
			DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),
			Category("PELMETRASplitterSizablePanel"),
			DefaultValue(true)
		]
		public bool SplitterActive
		{
			get{ return this._splitterActive; }
			set
			{
				this._splitterActive = value;
				this.OnShowPadding();
			}
		}

		/// <summary>
		/// Hidden from the designer, since OnShowPadding overwrites the padding from the dock and
		/// splitter settings.
		/// </summary>
		[
			Browsable(false),
			DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)
		]
		public new System.Windows.Forms.Padding Padding
		{
			get { return base.Padding; }
			set	{	base.Padding = value;	}
		}
		#endregion

		/// <summary>
		/// True only when the panel is docked to one side and the splitter is switched on; Fill and
		/// None never allow resizing.
		/// </summary>
		public bool IsSplitterActive()
		{
			return (this.Dock != System.Windows.Forms.DockStyle.Fill && this.Dock != System.Windows.Forms.DockStyle.None && this._splitterActive);
		}
		/// <summary>
		/// Any padding change is followed by OnShowPadding, which puts the drag band padding back.
		/// </summary>
		protected override void OnPaddingChanged(EventArgs e)
		{
			base.OnPaddingChanged(e);
			this.OnShowPadding();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// Does nothing outside run mode or while the splitter is off.
			if (CALNETEC.Common.CALNETECRunMode.Active == true && this._splitterActive == true)
			{
				if (MouseInResizeRegion(this.PointToClient(Control.MousePosition)) == true)
				{
					SetCursorResize(true);
					_inResizing = true;
				}
				else if (e.Button != MouseButtons.Left)
				{
					SetCursorResize(false);
					_inResizing = false;
				}

				// Dragging needs both the band hit, now or earlier in the drag, and the left
				// button.
				if (_inResizing == true && e.Button == MouseButtons.Left)
				{		
					ResizeFromLastCursorPosition(e.Location);
				}
	
				_lastPosition = this.PointToClient(Control.MousePosition);				
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			_inResizing = false;
			this.SetCursorResize(false);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			_inResizing = false;
			this.SetCursorResize(false);
		}

		protected override void OnDockChanged(EventArgs e)
		{
			base.OnDockChanged (e);
			this.OnShowPadding();
		}

		/// <summary>
		/// Applies the mouse movement to the side facing away from the dock. For a left-docked
		/// panel 200 wide, a move from x = 198 to x = 210 makes it 212; for a right-docked panel a
		/// move to the left widens it, hence the subtraction.
		/// </summary>
		private void ResizeFromLastCursorPosition(Point yMousePosition)
		{
			try
			{
				// Suspends the parent's layout so sibling docked controls re-arrange once after
				// the size change.
				this.Parent.SuspendLayout();

				if (_splitterActive == true)
				{
					switch (this.Dock)
					{
						case DockStyle.Left:
							this.Width += yMousePosition.X - this._lastPosition.X;
							break;

						case DockStyle.Right:
							this.Width -= yMousePosition.X - this._lastPosition.X;
							break;
							
						case DockStyle.Top:
							this.Height += yMousePosition.Y - this._lastPosition.Y;
							break;
							
						case DockStyle.Bottom:
							this.Height -= yMousePosition.Y - this._lastPosition.Y;
							break;
					}
				}
			}
			finally
			{
				this.Parent.ResumeLayout();
			}
		}


		/// <summary>
		/// When the splitter is off the cursor is left as it is.
		/// </summary>
		private void SetCursorResize(bool yInResize)
		{
			// SetCursor
			if (_splitterActive == true)
			{
				if (yInResize == true)
				{
					switch (this.Dock)
					{
						case DockStyle.Left:
						case DockStyle.Right:
							this.Cursor = Cursors.VSplit;
							break;
							
						case DockStyle.Top:
						case DockStyle.Bottom:
							this.Cursor = Cursors.HSplit;
							break;
							
						default:
							this.Cursor = Cursors.Default;
							break;
					}
				}
				else
					this.Cursor = Cursors.Default;
			}
		}
		/// <summary>
		/// The band is the padding on the free edge. For a left-docked panel 200 wide with right
		/// padding 3, x values of 197 and above are inside; Fill and None always give false.
		/// </summary>
		private bool MouseInResizeRegion(Point yMousePosition)
		{
			bool IsInRegion = false;
			
			if (_splitterActive == true)
			{
				switch (this.Dock)
				{
					case DockStyle.Left:
						IsInRegion = yMousePosition.X >= (this.Width - this.Padding.Right);			
						break;
						
					case DockStyle.Right:
						IsInRegion = yMousePosition.X <= (this.Padding.Left);			
						break;
						
					case DockStyle.Top:
						IsInRegion = yMousePosition.Y >= (this.Height - this.Padding.Bottom);			
						break;
						
					case DockStyle.Bottom:
						IsInRegion = yMousePosition.Y <= (this.Padding.Top);			
						break;
				}
			}
			
			return IsInRegion;
		}


	
			
		/// <summary>
		/// Puts SplitterSize pixels of padding only on the edge opposite the dock, for example
		/// right padding for a left-docked panel, and zero padding when not docked to a side or
		/// when the splitter is off.
		/// </summary>
		protected virtual void OnShowPadding()
		{
			if (_splitterActive == true)
			{
				switch (this.Dock)
				{
					case DockStyle.Left:
						this.Padding = new Padding(0,0,this._splitterSize,0);			
						break;
			
					case DockStyle.Right:
						this.Padding = new Padding(this._splitterSize,0,0,0);			
						break;
			
					case DockStyle.Top:
						this.Padding = new Padding(0,0,0,this._splitterSize);			
						break;
			
					case DockStyle.Bottom:
						this.Padding = new Padding(0,this._splitterSize,0,0);			
						break;
						
					default:
						this.Padding = new Padding(0,0,0,0);			
						break;
				}
			}
			else
			{
				this.Padding = new Padding(0,0,0,0);			
			}
		}
	}
}
