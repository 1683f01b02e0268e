/*
 * Draws a resize strip along the inner edge of a docked control and lets the user drag it to
 * change that control's width or height. Assigning ParentControl hooks the parent's mouse, paint,
 * dock and resize events. Padding reserves room for the strip, Paint fills it, and MouseMove shows
 * split cursors over it. A left press inside the strip starts a drag; the first move adds a
 * temporary Panel to the form, and each later move shifts that panel by the mouse delta. Mouse up
 * or mouse leave resizes the parent to the panel's position, removes the panel and raises
 * SplitterMoved with the new size.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Splitters
{
	public class PELMETRASplitter : System.ComponentModel.Component
	{
		/// <summary>
		/// Each key reaches its own slot in the component's Events list, so a handler is stored
		/// only after something subscribes.
		/// </summary>
		private object _eventKeySplitterMoved = new object();
		private object _eventKeySplitterMoving = new object();

		public event EventHandler SplitterMoving
		{
			add { Events.AddHandler(_eventKeySplitterMoving, value); }
			remove { Events.RemoveHandler(_eventKeySplitterMoving, value); }
		}
		protected bool IsHookedSplitterMoving()
		{
			return ( Events[_eventKeySplitterMoving] != null );
		}
		private void RaiseSplitterMoving(object ySender, EventArgs yArgs)
		{
			EventHandler _eventHandler = (Events[_eventKeySplitterMoving] as EventHandler);
			if (_eventHandler != null)
			{
				_eventHandler(ySender, yArgs);
			}
		}
		public event PELMETRASplitterEventHandler SplitterMoved
		{
			add { Events.AddHandler(_eventKeySplitterMoved, value); }
			remove { Events.RemoveHandler(_eventKeySplitterMoved, value); }
		}
		protected bool IsHookedSplitterMoved()
		{
			return ( Events[_eventKeySplitterMoved] != null );
		}
		private void RaiseSplitterMoved(object ySender, PELMETRASplitterEventArgs yArgs)
		{
			PELMETRASplitterEventHandler _eventHandler = (Events[_eventKeySplitterMoved] as PELMETRASplitterEventHandler);
			if (_eventHandler != null)
			{
				_eventHandler(ySender, yArgs);
			}
		}
		/// <summary>
		/// Static and shared by all instances, and read only by DefaultSplitterBackColor, so it
		/// affects the colour of splitters created or reset after it changes.
		/// </summary>
		public static bool UseTestMode = false;
		#region constructors
		public PELMETRASplitter()
		{
		}
		public PELMETRASplitter(Control yParent)
		{
			ParentControl = yParent;
		}
		/// <summary>
		/// This overload leaves ParentControl unset; assign it before SplitterBackColor or any
		/// member that reads the parent is used, or those members dereference null.
		/// </summary>
		public PELMETRASplitter(System.ComponentModel.IContainer container)
		{
		}
		#endregion constructors
		#region fields
		private int _splitterSize = DefaultSplitterSize();
		private Color _splitterBackColor = DefaultSplitterBackColor();
		private bool _splitterActive = false;
		private DockStyle _splitterDock = DockStyle.None;
		/// <summary>
		/// Pixels kept on the parent's side (_minSize) and on the neighbour's side (_minExtra)
		/// during a drag; both limits apply only while SplitterCheckMinSize is true.
		/// </summary>
		private int _minSize = 25;
		private int _minExtra = 25;
		/// <summary>
		/// Screen position of the mouse at the previous drag step; each MouseMove moves by the
		/// difference and then overwrites this value.
		/// </summary>
		private Point _lastPosition = Point.Empty;
		private bool _inresizing = false;
		/// <summary>
		/// Temporary overlay panel that follows the mouse during a drag; it is null whenever no
		/// drag is being shown.
		/// </summary>
		private Panel _splitter = null;
		private Form _parentForm = null;
		private Control _parentControl = null;
		private bool _checkMinSizeMinExtra = false;
		/// <summary>
		/// Neighbour on the far side of the strip, cached and looked up again only when it is null
		/// or disposed.
		/// </summary>
		private Control _other = null;
		#endregion fields
		#region static defaults
		
		public static Color DefaultSplitterBackColor()
		{
			if (UseTestMode)
			{
				return Color.Red;
			}
			return Color.AliceBlue;
		}

		public static int DefaultSplitterSize()
		{
			return 3;
		}
		#endregion static defaults
		
		/// <summary>
		/// A bordered parent gets extra padding computed against its border margin and applies it
		/// itself; any other parent gets its Padding set directly and is repainted. Example: Left
		/// dock, SplitterSize 3 and a right border margin of 1 give a right extra padding of 2.
		/// </summary>
		public void PELMETRAApplyPadding()
		{
			if (ParentControl is IE2KBorderedControl)
			{
				IE2KBorderedControl yControl = (ParentControl as IE2KBorderedControl);
				yControl.BorderExtraPadding = GetSplitterPadding(yControl.BorderMargin);
				yControl.PELMETRAApplyPadding(true);
			}
			else if (ParentControl != null)
			{
				Padding yPadding = GetSplitterPadding(new Padding(0));
				ParentControl.Padding = yPadding;
				ParentControl.Invalidate();
			}
		}

		#region methods
		protected virtual void OnSplitterMoved(PELMETRASplitterEventArgs e)
		{
			RaiseSplitterMoved(this, e);
		}
		
		protected virtual void OnSplitterMoving(EventArgs e)
		{
			RaiseSplitterMoving(this, e);
		} 
		#endregion methods
		
		#region properties
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRASplitter")]
		public Color SplitterBackColor
		{
			get { return _splitterBackColor; }
			set 
			{
				_splitterBackColor = value;
				// Needs ParentControl to be assigned; with the parameterless constructor, setting
				// this before the parent throws.
				_parentControl.Invalidate();
			}
		}
		/// <summary>
		/// The designer finds these methods by name: the property is written only when it differs
		/// from the default, and Reset restores the default.
		/// </summary>
		private bool ShouldSerializeSplitterBackColor() {
			return (SplitterBackColor != DefaultSplitterBackColor());
		}
		private void ResetSplitterBackColor()
		{
			SplitterBackColor = DefaultSplitterBackColor();
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRASplitter")]
		public int SplitterSize
		{
			get { return _splitterSize; }
			set 
			{
				_splitterSize = value;
				// Padding is recomputed so the space reserved for the strip matches the new size.
				this.PELMETRAApplyPadding();
			}
		}
		private bool ShouldSerializeSplitterSize() {
			return (SplitterSize != DefaultSplitterSize());
		}
		private void ResetSplitterSize()
		{
			SplitterSize = DefaultSplitterSize();
		}
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRASplitter")]
		public bool SplitterActive
		{
			get { return _splitterActive; }
			set 
			{
				_splitterActive = value;
				// Turning the splitter on or off adds or removes the reserved padding.
				this.PELMETRAApplyPadding();
			}
		}
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRASplitter")]
		public bool SplitterCheckMinSize
		{
			get { return _checkMinSizeMinExtra; }
			set { _checkMinSizeMinExtra = value; }
		}
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("PELMETRASplitter")]
		public DockStyle SplitterDock
		{
			get { return _splitterDock; }
			set { _splitterDock = value; }
		}
		[Browsable(true)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("PELMETRASplitter")]
		public bool IsSideDocked
		{
			get { return ( _parentControl.Dock != DockStyle.None && _parentControl.Dock != DockStyle.Fill); }
		}
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRASplitterParent")]
		public Control ParentControl
		{
			get { return _parentControl; }
			set 
			{
				// The value must be non-null because it is dereferenced at once. Each assignment
				// adds the seven handlers to the new control; Dispose removes them from whichever
				// control is held at that time.
				_parentControl = value;
				_splitterDock = _parentControl.Dock;
				_parentControl.MouseMove += new MouseEventHandler(_parentControl_MouseMove);
				_parentControl.MouseLeave += new EventHandler(_parentControl_MouseLeave);
				_parentControl.MouseDown += new MouseEventHandler(_parentControl_MouseDown);
				_parentControl.MouseUp += new MouseEventHandler(_parentControl_MouseUp);
				_parentControl.DockChanged += new EventHandler(_parentControl_DockChanged);
				_parentControl.Resize += new EventHandler(_parentControl_Resize);
				_parentControl.Paint += new PaintEventHandler(_parentControl_Paint);
			}
		}

		/// <summary>
		/// Reserves only the edge opposite the dock side, minus any border margin already there,
		/// and never less than 0. The result is zero padding when the splitter is inactive, when
		/// the parent is not an IE2KSplitterHost that allows it, or when the side is Fill or None.
		/// </summary>
		private Padding GetSplitterPadding(Padding yBorderMargin)
		{
			Padding yPadding = new Padding(0);
            if (SplitterActive && GetParentControlIsSplitterAllowed())
            {
				switch (SplitterDock)
				{
					case DockStyle.Left:
						yPadding.Right = Math.Max(0, SplitterSize - yBorderMargin.Right);
						break;
					case DockStyle.Right:
						yPadding.Left = Math.Max(0, SplitterSize - yBorderMargin.Left);
						break;
					case DockStyle.Top:
						yPadding.Bottom = Math.Max(0, SplitterSize - yBorderMargin.Bottom);
						break;
					case DockStyle.Bottom:
						yPadding.Top = Math.Max(0, SplitterSize - yBorderMargin.Top);
						break;
					default:
						break;
				}
            }
			return yPadding;
		}

        private bool GetParentControlIsSplitterAllowed()
        {
            return (_parentControl is IE2KSplitterHost && ((IE2KSplitterHost)_parentControl).OnIsSplitterAllowed());
        }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control ParentParent { get { return _parentControl.Parent; } }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Form ParentForm 
		{
			// Found on first read and then cached, so a parent later moved to another form still
			// reports the first one.
			get
			{
				if (_parentForm == null)
				{
					_parentForm = _parentControl.FindForm();
				}
				return _parentForm;
			}
		}
        #endregion properties
		#region event handlers
		
		private void _parentControl_Paint(object sender, PaintEventArgs e)
		{
			if (_splitterActive)
			{
				// SplitterRectangle is Empty for Fill and None, so nothing is drawn then.
				Rectangle yRect = this.SplitterRectangle;
				if (yRect != Rectangle.Empty)
				{
					PELMETRAGraphics.FillRectangle(e.Graphics, _splitterBackColor, yRect);
				}
			}
		}
		private void _parentControl_Resize(object sender, EventArgs e)
		{
			// Repaints are skipped during a drag; MouseMove invalidates the parent itself at each
			// step.
			if (!_inresizing)
			{
				ParentControl.Invalidate();
			}
		}
		private void _parentControl_DockChanged(object sender, EventArgs e)
		{
			// Fill or None keep the previous side, so the strip stays where it was; padding is
			// recomputed either way.
			if (IsSideDocked)
			{
				_splitterDock = ParentControl.Dock;
			}
			PELMETRAApplyPadding();
		}
		private void _parentControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (_splitterActive)
			{
				// Without a drag in progress, moving the mouse only updates the cursor.
				if (!_inresizing)
				{
					ShowSplitterCursorIfMouseInResizeArea();
					return;
				}
				// Deltas are taken in screen coordinates, so they do not depend on the overlay
				// panel that lies over the parent.
				int x = (Control.MousePosition.X - _lastPosition.X);
				int y = (Control.MousePosition.Y - _lastPosition.Y);
				// The overlay is created on the first move of a drag, not on the press.
				EnsureSplitterControlAndAddToParentForm();
				if (_splitter != null)
				{
					switch (_splitterDock)
					{
						case DockStyle.Left:
							// Left side: the strip lies on the parent's right edge, and the
							// neighbour is the control after it horizontally.
							if (x != 0)
							{
								if (!_checkMinSizeMinExtra)
								{ //move
									_splitter.Left = _splitter.Left + x;
								}
								else
								{
									Control _tgt = null;
									if (_other == null || _other.IsDisposed)
									{
										_other = this.ParentControl.E2XFindControlHAfter();
									}
									// With the check on, the panel moves only while the mouse is
									// over the parent or the neighbour. Over the parent, moves to
									// the left stop once the panel's centre is within _minSize of
									// the parent's left edge: a centre at x 20 with x -5 gives 20
									// - 25 <= 0, so the move is skipped. Over the neighbour, moves
									// to the right stop once the centre is within _minExtra of its
									// right edge.
									if (ParentControl.E2XContainsMouse())
									{
										Point _winkel = ParentControl.PointToClient(_splitter.PointToScreen(new Point(_splitter.Width / 2, _splitter.Height / 2)));
										if (!(x <= 0 && _winkel.X - _minSize <= 0))
										{ //move
											_splitter.Left = _splitter.Left + x;
										}
									}
									else if (_other != null && _other.E2XContainsMouse())
									{
										_tgt = _other;
										Point _winkel = _tgt.PointToClient(_splitter.PointToScreen(new Point(_splitter.Width / 2, _splitter.Height / 2)));
										if (!(x >= 0 && _winkel.X + _minExtra >= _tgt.Width))
										{ //move
											_splitter.Left = _splitter.Left + x;
										}
									}
								}
							}
							break;
						// Right mirrors Left: the strip is on the parent's left edge, the
						// neighbour is before it, the parent limit is its right edge and the
						// neighbour limit is its left edge.
						case DockStyle.Right:
							if (x != 0)
							{
								if (!_checkMinSizeMinExtra)
								{ //move
									_splitter.Left = _splitter.Left + x;
								}
								else
								{
									if (_other == null || _other.IsDisposed)
									{
										_other = this.ParentControl.E2XFindControlHBefore();
									}
									if (ParentControl.E2XContainsMouse())
									{
										Control _tgt = this.ParentControl;
										Point _winkel = _tgt.PointToClient(_splitter.PointToScreen(new Point(_splitter.Width / 2, _splitter.Height / 2)));
										if (!(x >= 0 && _winkel.X + _minSize >= _tgt.Width))
										{ //move
											_splitter.Left = _splitter.Left + x;
										}
									}
									else if (_other != null && _other.E2XContainsMouse())
									{
										Point _winkel = _other.PointToClient(_splitter.PointToScreen(new Point(_splitter.Width / 2, _splitter.Height / 2)));
										if (!(x <= 0 && _winkel.X - _minExtra <= 0))
										{ //move
											_splitter.Left = _splitter.Left + x;
										}
									}
								}
							}
							break;
						// Top and Bottom repeat the same rules vertically with Y deltas and
						// heights, using the neighbour below for Top and the neighbour above for
						// Bottom.
						case DockStyle.Top:
							if (y != 0)
							{
								if (!_checkMinSizeMinExtra)
								{ //move
									_splitter.Top = _splitter.Top + y;
								}
								else
								{
									Control _tgt = null;
									if (_other == null || _other.IsDisposed)
									{
										_other = this.ParentControl.E2XFindControlVBelow();
									}
									if (ParentControl.E2XContainsMouse())
									{
										Point _winkel = ParentControl.PointToClient(_splitter.PointToScreen(new Point(_splitter.Width / 2, _splitter.Height / 2)));
										if (!(y <= 0 && _winkel.Y - _minSize <= 0))
										{ //move
											_splitter.Top = _splitter.Top + y;
										}
									}
									else if (_other != null && _other.E2XContainsMouse())
									{
										_tgt = _other;
										Point _winkel = _tgt.PointToClient(_splitter.PointToScreen(new Point(_splitter.Width / 2, _splitter.Height / 2)));
										if (!(y >= 0 && _winkel.Y + _minExtra >= _tgt.Height))
										{ //move
											_splitter.Top = _splitter.Top + y;
										}
									}
								}
							}
							break;
						case DockStyle.Bottom:
							if (y != 0)
							{
								if (!_checkMinSizeMinExtra)
								{ //move
									_splitter.Top = _splitter.Top + y;
								}
								else
								{
									if (_other == null || _other.IsDisposed)
									{
										_other = this.ParentControl.E2XFindControlVAbove();
									}
									if (ParentControl.E2XContainsMouse())
									{
										Control _tgt = this.ParentControl;
										Point _winkel = _tgt.PointToClient(_splitter.PointToScreen(new Point(_splitter.Width / 2, _splitter.Height / 2)));
										if (!(y >= 0 && _winkel.Y + _minSize >= _tgt.Height))
										{ //move
											_splitter.Top = _splitter.Top + y;
										}
									}
									else if (_other != null && _other.E2XContainsMouse())
									{
										Point _winkel = _other.PointToClient(_splitter.PointToScreen(new Point(_splitter.Width / 2, _splitter.Height / 2)));
										if (!(y <= 0 && _winkel.Y - _minExtra <= 0))
										{ //move
											_splitter.Top = _splitter.Top + y;
										}
									}
								}
							}
							break;
						default:
							break;
					}
					_splitter.Invalidate();
				}
				ParentControl.Invalidate(); // needed to trigger the splitter to paint
				// Updated even when a move was skipped, so a blocked delta is dropped rather than
				// applied later.
				_lastPosition = Control.MousePosition;
			}
		}
		private void _parentControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            if (_splitterActive)
            {
                ShowSplitterCursorIfMouseInResizeArea();
                // Mouse up and mouse leave end a drag the same way: apply the size, clear the
                // flag, then raise SplitterMoved with the reported size.
                if (_inresizing)
                {
                    Size _atSize;
                    InsertSplitPositionAndRemoveSplitter(out _atSize);
                    _inresizing = false;
                    OnSplitterMoved(new PELMETRASplitterEventArgs(_atSize));
                }
                ParentControl.Invalidate(true);
            }
		}
		private void _parentControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            if (_splitterActive)
            {
                this.ShowSplitterCursorIfMouseInResizeArea();
                if (e.Button == MouseButtons.Left)
                {
                    // A drag starts only when the press lands inside the strip.
                    if (this.IsMouseInResizeArea())
                    {
                        _inresizing = true;
                        _lastPosition = Control.MousePosition;
                    }
                    ParentControl.Invalidate(true);
                    return;
                }
                if (e.Button == MouseButtons.Right)
                {
                    if (this.IsMouseInResizeArea())
                    {
                        // A right click inside the strip shows a one-item menu naming the control
                        // to dock against, when one is found.
                        Control _ctl = ParentControl.E2XFindControlToDockAgainst();
                        if (_ctl != null)
                        {
                            PELMETRAContextMenuStrip _cm = new PELMETRAContextMenuStrip();
                            _cm.PELMETRAAddItem("C", "Name=" + _ctl.Name + " Type=" + _ctl.GetType().Name, Shortcut.None, "", PELMETRASeparator.No, "");
                            _cm.Show(Control.MousePosition);
                        }

                    }
                    ParentControl.Invalidate(true);
                }
            }

		}
		private void _parentControl_MouseLeave(object sender, System.EventArgs e)
		{
            if (_splitterActive)
            {
                ShowSplitterCursorIfMouseInResizeArea();
                if (_inresizing)
                {
                    Size _atSize;
                    InsertSplitPositionAndRemoveSplitter(out _atSize);
                    _inresizing = false;
                    OnSplitterMoved(new PELMETRASplitterEventArgs(_atSize));
                }
                this.ParentControl.Invalidate(true);
            }

		}
        #endregion event handlers
		#region private methods
		private bool IsMouseInResizeArea()
		{
			if (_splitterActive)
			{
				if (SplitterRectangle.Contains(ParentControl.PointToClient(Control.MousePosition)))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Shows HSplit for Top or Bottom and VSplit for Left or Right while the mouse is over the
		/// strip, and Default otherwise. The cursor is assigned only when it actually changes.
		/// </summary>
		private void ShowSplitterCursorIfMouseInResizeArea()
		{
			Cursor _newCursor = Cursors.Default;
			if (_splitterActive)
			{
				if (SplitterRectangle.Contains(ParentControl.PointToClient(Control.MousePosition)))
				{
					switch (_splitterDock)
					{
						case DockStyle.Top:
						case DockStyle.Bottom:
							_newCursor = Cursors.HSplit;
							break;
						case DockStyle.Left:
						case DockStyle.Right:
							_newCursor = Cursors.VSplit;
							break;
						default:
							break;
					}
				}
			}
			if (_newCursor != ParentControl.Cursor)
			{
				ParentControl.Cursor = _newCursor;
			}
		}
		/// <summary>
		/// Given in parent client coordinates, _splitterSize thick on the edge opposite the dock
		/// side. Example: a Left dock with Width 200 and size 3 gives x 197, width 3 and full
		/// height. Fill and None give Empty.
		/// </summary>
		private Rectangle SplitterRectangle
		{
			get 
			{
				Rectangle yRect = Rectangle.Empty;
				switch (_splitterDock)
				{
					case DockStyle.Left:
						yRect = new Rectangle(ParentControl.Width - _splitterSize, 0, _splitterSize, ParentControl.Height);
						break;
					case DockStyle.Right:
						yRect = new Rectangle(0, 0, _splitterSize, ParentControl.Height);
						break;
					case DockStyle.Top:
						yRect = new Rectangle(0, ParentControl.Height - _splitterSize, ParentControl.Width, _splitterSize);
						break;
					case DockStyle.Bottom:
						yRect = new Rectangle(0, 0, ParentControl.Width, _splitterSize);
						break;
				}
				return yRect;
			}
		}
		/// <summary>
		/// The area beside the strip while active, the whole client area while inactive, and Empty
		/// for an active Fill or None side.
		/// </summary>
		private Rectangle ContentRectangle
		{
			get 
			{
				Rectangle yRect = Rectangle.Empty;
				if (_splitterActive)
				{ 
					switch (_splitterDock)
					{
						case DockStyle.Left:
							yRect = new Rectangle(0, 0, ParentControl.Width - _splitterSize, ParentControl.Height);
							break;
						case DockStyle.Right:
							yRect = new Rectangle(_splitterSize, 0, ParentControl.Width - _splitterSize, ParentControl.Height);
							break;
						case DockStyle.Top:
							yRect = new Rectangle(0, 0, ParentControl.Width, ParentControl.Height - _splitterSize);
							break;
						case DockStyle.Bottom:
							yRect = new Rectangle(0, _splitterSize, ParentControl.Width, ParentControl.Height - _splitterSize);
							break;
						default:
							break;
					}
				}
				else
				{
					yRect = ParentControl.ClientRectangle;
				}
				return yRect;
			}
		}
		/// <summary>
		/// Converts the strip from parent client coordinates through screen coordinates to form
		/// client coordinates, so the panel covers the strip exactly. Index 0 puts it at the front
		/// of the form's z-order. ParentForm must be non-null here.
		/// </summary>
		private void EnsureSplitterControlAndAddToParentForm()
		{
			if (_splitter == null)
			{
				Rectangle yRect = this.ParentControl.RectangleToScreen(this.SplitterRectangle);
				yRect = ParentForm.RectangleToClient(yRect);
				_splitter = new Panel();
				_splitter.Bounds = yRect;
				_splitter.BackColor = Color.SteelBlue;
				ParentForm.Controls.Add(_splitter);
				ParentForm.Controls.SetChildIndex(_splitter, 0);
			}
		}
		/// <summary>
		/// Compares the panel's screen position with the parent's edge in screen coordinates, taken
		/// through ParentParent. Left example: parent left at screen 100, panel at screen 297 and
		/// size 3 give Width 200 and a reported width of 197. Only the resized axis is reported and
		/// the other stays 0; with no panel, or for Fill and None, the result is Size(0,0).
		/// </summary>
		private void InsertSplitPositionAndRemoveSplitter(out Size yDistance)
		{
			Size ySize = new Size(0, 0);
			if (_splitter != null)
			{
				Point pt = ParentForm.PointToScreen(_splitter.Location);
				switch (_splitterDock)
				{
					case DockStyle.Left:
						Point pt2 = ParentParent.PointToScreen(new Point(ParentControl.Left, 0));
						ParentControl.Width = pt.X - pt2.X + _splitterSize;
						ySize.Width = pt.X - pt2.X;
						break;
					case DockStyle.Right:
						Point pt3 = ParentParent.PointToScreen(new Point(ParentControl.Right, 0));
						// An undocked parent moves its left edge to the panel; a docked parent is
						// placed by its container instead.
						if (ParentControl.Dock == System.Windows.Forms.DockStyle.None)
						{
							ParentControl.Left = _splitter.Location.X;
						}
						ParentControl.Width = pt3.X - pt.X;
						// Right-docked width is reported as parent right minus panel X, like the
						// other docks.
						ySize.Width = pt3.X - pt.X;
						break;
					case DockStyle.Top:
						Point pt4 = ParentParent.PointToScreen(new Point(0, ParentControl.Top));
						ParentControl.Height = pt.Y - pt4.Y + _splitterSize;
						ySize.Height = pt.Y - pt4.Y;
						break;
					case DockStyle.Bottom:
						Point pt5 = ParentParent.PointToScreen(new Point(0, ParentControl.Bottom));
						if (ParentControl.Dock == DockStyle.None)
						{
							ParentControl.Top = _splitter.Location.Y;
						}
						ParentControl.Height = pt5.Y - pt.Y;
						ySize.Height = pt5.Y - pt.Y;
						break;
				}
				ParentForm.Controls.Remove(_splitter);
				_splitter.Dispose();
				// Cleared so that the next drag creates a new panel.
				_splitter = null;
			}
			yDistance = ySize;
		} 
		#endregion private methods
		#region IDisposable Members
		/// <summary>
		/// Removing newly created delegates still unhooks the handlers, because delegates compare
		/// equal by target and method.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (_splitter != null)
			{
				if (_parentForm != null)
				{
					_parentForm.Controls.Remove(_splitter);
				}
				_splitter.Dispose();
				_splitter = null;
			}
			_parentForm = null;
			if (_parentControl != null)
			{
				_parentControl.MouseMove -= new MouseEventHandler(_parentControl_MouseMove);
				_parentControl.MouseLeave -= new EventHandler(_parentControl_MouseLeave);
				_parentControl.MouseDown -= new MouseEventHandler(_parentControl_MouseDown);
				_parentControl.MouseUp -= new MouseEventHandler(_parentControl_MouseUp);
				_parentControl.DockChanged -= new EventHandler(_parentControl_DockChanged);
				_parentControl.Resize -= new EventHandler(_parentControl_Resize);
				_parentControl.Paint -= new PaintEventHandler(_parentControl_Paint);
			}
			_parentControl = null;
			base.Dispose( disposing );
		} 
		#endregion
	}

	

}
