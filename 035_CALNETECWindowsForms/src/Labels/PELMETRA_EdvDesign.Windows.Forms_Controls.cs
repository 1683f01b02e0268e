/*
 * Provides three Windows Forms pieces: event arguments that carry a name, a tag and a control; a
 * custom-painted label that draws its text horizontally or turned 90 or 270 degrees next to an
 * optional image; and a Label subclass that sets its own height from the wrapped text. The
 * rotating label loads its colour pairs from the current GUI layout set when it is built. It
 * repaints in OnPaintBackground, where it also remeasures and resizes itself, and it switches
 * colours in OnShowMouseState as the mouse, selection or highlighting state changes. Painting runs
 * inside a _uiPainting section, and OnResize does its work only while _uiPainting reports Enabled.
 * The auto-height label builds a StringFormat and matching TextFormatFlags from TextAlign,
 * RightToLeft and Trimming, then measures with GDI+ or TextRenderer depending on
 * UseCompatibleTextRendering, and sets Height to the measured height plus vertical padding.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;

namespace CALNETEC.Windows.Forms.Labels
{
	/// <summary>
	/// Event data that carries a name, an arbitrary tag and the control involved; the typed tag
	/// views are all worked out by PELMETRATaggedObject from the one stored tag.
	/// </summary>
	[Serializable]
	public class PELMETRALabelStripEventArgs : EventArgs, IE2KTaggedObject
	{
		private object _tag;
		private Control _control;
		private string _name = "";

		/// <summary>
		/// No argument is checked; a null or non-label control makes Label return null while
		/// Control still returns what was passed.
		/// </summary>
		public PELMETRALabelStripEventArgs(string yName, object yTag, Control yControl)
		{
			_name = yName;
			_tag = yTag;
			_control = yControl;
		}

		/// <summary>
		/// Returns the name given on creation
		/// </summary>
		public string Name { get { return _name; } }

		/// <summary>
		/// Returns the control as PELMETRALabel, or null if it is none
		/// </summary>
		public PELMETRALabel Label { get { return _control as PELMETRALabel; } }

		public Control Control { get { return _control; } }
		/// <summary>
		/// Returns the tag as is
		/// </summary>
		public object Tag { get { return _tag; } }

		/// <summary>
		/// Returns Tag as Guid
		/// </summary>
		public Guid TagAsID { get { return PELMETRATaggedObject.GetTagAsID(this.Tag); } }

		/// <summary>
		/// Returns Tag as String
		/// </summary>
		public string TagAsString { get { return PELMETRATaggedObject.GetTagAsString(this.Tag); } }

		/// <summary>
		/// The fallback is default(T), so a tag that cannot be read as T gives 0 for numeric types
		/// and null for reference types.
		/// </summary>
		public T GetTagAs<T>()
		{
			return PELMETRATaggedObject.GetTagAs<T>(Tag, default(T));
		}

		public T GetTagAs<T>(T yDefault)
		{
			return PELMETRATaggedObject.GetTagAs<T>(Tag, yDefault);
		}

	}

	public class PELMETRARotatingLabel : Control,
	                                IE2KGUILayoutSetAwareControl
	{
		/// <summary>
		/// Each key is a distinct object instance, so the shared Events list keeps the two events'
		/// handlers apart within one control.
		/// </summary>
		private object _eventKeySelectionChanged = new object();
		private object _eventKeyAvailableChanged = new object();

		[Category("PELMETRALabel")]
		public event PELMETRABoolSelectedEventHandler AvailableChanged
		{
			add { Events.AddHandler(_eventKeyAvailableChanged, value); }
			remove { Events.RemoveHandler(_eventKeyAvailableChanged, value); }
		}

		/// <summary>
		/// True as soon as at least one handler is attached; derived classes can use it to skip
		/// building event arguments nobody will receive.
		/// </summary>
		protected bool IsHookedAvailableChanged()
		{
			return Events[_eventKeyAvailableChanged] != null;
		}

		/// <summary>
		/// Fetches the combined delegate for the key and calls it only if one exists, so raising
		/// with no subscribers does nothing.
		/// </summary>
		private void RaiseAvailableChanged(object ySender, PELMETRABoolSelectedEventArgs yArgs)
		{
			PELMETRABoolSelectedEventHandler d = Events[_eventKeyAvailableChanged] as PELMETRABoolSelectedEventHandler;

			if (d != null)
			{
				d(ySender, yArgs);
			}
		}

		[Category("PELMETRALabel")]
		public event PELMETRABoolSelectedEventHandler SelectionChanged
		{
			add { Events.AddHandler(_eventKeySelectionChanged, value); }
			remove { Events.RemoveHandler(_eventKeySelectionChanged, value); }
		}

		protected bool IsHookedSelectionChanged()
		{
			return Events[_eventKeySelectionChanged] != null;
		}

		private void RaiseSelectionChanged(object ySender, PELMETRABoolSelectedEventArgs yArgs)
		{
			PELMETRABoolSelectedEventHandler d = Events[_eventKeySelectionChanged] as PELMETRABoolSelectedEventHandler;

			if (d != null)
			{
				d(ySender, yArgs);
			}
		}

		/// <summary>
		/// Passes no colour set, so the overridable handler falls back to the labels colour set of
		/// E2KGUILayout.CurrentSet; the constructor calls this to load the initial colours.
		/// </summary>
		public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
		{
			this.OnPELMETRAApplyGUILayoutSet(yRefreshType);
		}

		/// <summary>
		/// Copies the four colour pairs but neither applies nor repaints them; they take effect at
		/// the next OnShowMouseState call, for example on mouse enter or when Selected is set.
		/// </summary>
		protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType, PELMETRALabelColorSet yCS = null)
		{
			if (yCS == null)
				yCS = E2KGUILayout.CurrentSet.CommonColors.Labels;
			_normalColor = yCS.Normal;
			_selectedColor = yCS.Selected;
			_mouseOverColor = yCS.MouseOver;
			_mouseDownColor = yCS.MouseDown;
		}

		public void PELMETRAApplyColorSet(PELMETRALabelColorSet ySet)
		{
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue("")]
		[Category("PELMETRARotatingLabel")]
		[Description("Der auf dem Element anzuzeigende Text.")]
		public override string Text
		{
			// The text lives in _labelText rather than in the base control text; the repaint
			// requested here also remeasures the size when AutoLenght is on.
			get { return _labelText; }
			set
			{
				_labelText = value;
				Invalidate();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue("")]
		[Category("PELMETRARotatingLabel")]
		public string ImageKeyName
		{
			get { return _imageKeyName; }
			set
			{
				// Clearing the cached image makes the Image getter load it again under the new key
				// on its next access.
				_imageKeyName = value;
				_image = null;
				Invalidate();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("PELMETRARotatingLabel")]
		public bool EnableMouseHighLighting
		{
			get { return _enableMouseHighLighting; }
			set { _enableMouseHighLighting = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue(true)]
		[Category("PELMETRARotatingLabel")]
		public bool AutoLenght
		{
			get { return _autoLenght; }
			set
			{
				// Sizes at once using the stored direction; with InheritFromDockStyle that value
				// is neither Vertical90 nor Vertical270, so MeasureStringAndSetSize takes the
				// horizontal branch and sets Width until the next paint resolves the real
				// direction.
				_autoLenght = value;
				if (_autoLenght)
				{
					using (Graphics g = CreateGraphics())
						MeasureStringAndSetSize(g, _textDirection);
				}
				Invalidate();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue(System.Drawing.Text.TextRenderingHint.SystemDefault)]
		[Category("PELMETRARotatingLabel")]
		[Description("Graphics rendering mode. Support for antialiasing.")]
		public System.Drawing.Text.TextRenderingHint RenderingHint
		{
			get { return _textRenderingHint; }
			set
			{
				_textRenderingHint = value;
				Invalidate();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue(PELMETRATextDirection.InheritFromDockStyle)]
		[Category("PELMETRARotatingLabel")]
		[Description("Gibt die Richtung an, in die der Text dieses Elements gezeichnet wird, Inherit orientiert sich am DockStyle.")]
		public PELMETRATextDirection TextDirection
		{
			get { return _textDirection; }
			set
			{
				_textDirection = value;
				Invalidate();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue(ContentAlignment.MiddleCenter)]
		[Category("PELMETRARotatingLabel")]
		[Description("Bestimmt die Positions des Texts innerhalb der Beschriftung.")]
		public ContentAlignment TextAlign
		{
			get { return _textAlign; }
			set
			{
				_textAlign = value;
				Invalidate();
			}
		}

		public bool Available
		{
			get { return _available; }
			set
			{
				// vorher is true only when the value changes; Visible is set every time, but
				// AvailableChanged fires only on a real change, so setting false on a new label
				// (field starts false) raises nothing.
				bool vorher = !(_available == value);

				_available = value;

				Visible = value;

				if (vorher)
					RaiseAvailableChanged(this, new PELMETRABoolSelectedEventArgs(value));
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Image Image
		{
			get
			{
				// Lazily loads the image when none is cached and a key is set; the result stays in
				// _image until ImageKeyName changes or the control is disposed.
				if (_image == null && _imageKeyName != "")
				{
                    _image = ImageListStatifier.GetEnsuredImage(this._imageKeyName);
				}

				return _image;
			}
		}

		public string ToolTipText
		{
			get { return _toolTipText; }
			set { _toolTipText = value; }
		}

		protected override void Dispose(bool disposing)
		{
			// The cached image is disposed whatever the disposing flag says, before the base class
			// releases the control.
			if (_image != null)
			{
				_image.Dispose();
				_image = null;
			}

			base.Dispose(disposing);
		}

		private System.ComponentModel.Container components = new System.ComponentModel.Container();
		private string _labelText = "";
		private string _imageKeyName = "";
		private string _toolTipText = "";
		private Image _image;
		private PELMETRATextDirection _textDirection;
		private System.Drawing.Text.TextRenderingHint _textRenderingHint;
		private ContentAlignment _textAlign = ContentAlignment.MiddleCenter;
		private bool _autoLenght = true;
		private bool _isMouseOver;
		private bool _isMouseDown;
		private bool _selected;
		private PELMETRAColorPair _normalColor = PELMETRAColorPair.Empty;
		private PELMETRAColorPair _mouseOverColor = PELMETRAColorPair.Empty;
		private PELMETRAColorPair _mouseDownColor = PELMETRAColorPair.Empty;
		private PELMETRAColorPair _selectedColor = PELMETRAColorPair.Empty;
		/// <summary>
		/// Painting pushes a section on this stack; OnResize checks its Enabled state before doing
		/// any work.
		/// </summary>
		private StatusStack _uiPainting = new StatusStack();
		private bool _enableMouseHighLighting;
		private bool _available;

		public PELMETRARotatingLabel()
		{
			// Transparent back colours are allowed, painting happens only in WM_PAINT, and drawing
			// is double buffered to avoid flicker while the label repaints on mouse state changes.
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			// The following line enables double buffering on the drawing surface
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
		}

		/// <summary>
		/// All of the label's drawing is done here, over the base background, rather than in
		/// OnPaint.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			using (_uiPainting.PushPopSection())
			{
				// create the brush
				var colStart = this.BackColor;
				// Start and end colours are both BackColor, so the gradient fill paints one flat
				// colour across the client area.
				var colEnd = this.BackColor;
				var imageSize = new Size(0, 0);
				if (Image != null)
					imageSize = Image.Size;

				PELMETRAGraphics.FillRectangle(e.Graphics, colStart, colEnd, this.ClientRectangle);
				e.Graphics.TextRenderingHint = _textRenderingHint;
				e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

				ContentAlignment lDefaultAlign = ContentAlignment.MiddleCenter;

				PELMETRATextDirection direction = _textDirection;

				// Inherit resolves from the parent's dock, not the label's own: a left-docked
				// parent gives 270 degrees, a right-docked parent gives 90, both with TopCenter
				// alignment; anything else draws horizontally with TextAlign. An explicit
				// direction keeps MiddleCenter.
				if (_textDirection == PELMETRATextDirection.InheritFromDockStyle)
				{
					if (this.Parent.Dock == DockStyle.Left)
					{
						direction = PELMETRATextDirection.Vertical270;
						lDefaultAlign = ContentAlignment.TopCenter;
					}
					else if (this.Parent.Dock == DockStyle.Right)
					{
						direction = PELMETRATextDirection.Vertical90;
						lDefaultAlign = ContentAlignment.TopCenter;
					}
					else
					{
						direction = PELMETRATextDirection.Horizontal;
						lDefaultAlign = _textAlign;
					}
				}

				// Fill-docked labels are sized by their container, so auto length is skipped;
				// otherwise measuring here can change Width or Height while the paint section is
				// open.
				if (_autoLenght && Dock != DockStyle.Fill)
					MeasureStringAndSetSize(e.Graphics, direction);

				// 'create' the string format and do non forget to dispose!
				using (var strFormat = this.GetStringFormatAndDoNotForgetToDispose(lDefaultAlign, direction))
				{
					// The image is drawn before the transform, centred horizontally 2 pixels from
					// the top; the origin then moves to the bottom-left corner and turns so text
					// runs upward. With Height 100 and a 16-pixel image the text gets 84 pixels
					// from the bottom, ending below the image.
					if (direction == PELMETRATextDirection.Vertical270)
					{
						// translate and rotate matrix
						if (Image != null)
						{
							e.Graphics.DrawImage(Image, (this.Width - imageSize.Width) / 2, 2, imageSize.Width, imageSize.Height);
						}
						e.Graphics.TranslateTransform(0f, this.Height);
						e.Graphics.RotateTransform(270);
						var textBounds = new Rectangle(0, 0, this.Height - imageSize.Height, this.Width - 4);

						PELMETRAGraphics.DrawString(e.Graphics, _labelText, Font, ForeColor, textBounds, strFormat);
					}
					else if (direction == PELMETRATextDirection.Vertical90)
					{
						if (Image != null)
						{
							e.Graphics.DrawImage(Image, (this.Width - imageSize.Width) / 2, 2, imageSize.Width, imageSize.Height);
						}
						// The origin moves to the top-right corner and turns 90 degrees so text
						// runs downward; the text rectangle starts at the image height along that
						// axis, which keeps it clear of the image at the top.
						e.Graphics.TranslateTransform((float)this.Width, 0f);
						e.Graphics.RotateTransform(90);
						var textBounds = new Rectangle(imageSize.Height, 0, this.Height - imageSize.Height, this.Width);
						PELMETRAGraphics.DrawString(e.Graphics, _labelText, Font, ForeColor, textBounds, strFormat);
					}
					else
					{
						// Only the X of imagePoint is used: the text is shifted right by the image
						// width, then the image is drawn at x 2, centred vertically. With Width
						// 120 and a 16x16 image the text box spans x 16 to 120.
						var imagePoint = new Point();
						if (Image != null)
							imagePoint = new Point(imageSize);

						var textBounds = new Rectangle(imagePoint.X, 0, this.Size.Width - imagePoint.X, this.Size.Height);
						PELMETRAGraphics.DrawString(e.Graphics, _labelText, this.Font, this.ForeColor, textBounds, strFormat);
						if (Image != null)
						{
							e.Graphics.DrawImage(Image, 2, (Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
						}
					}
				}
			}
		}

		/// <summary>
		/// The unwrapped text width sets the length along the reading direction, and only that one
		/// dimension changes. Vertical: Height = text width + 2 + image height + 2. Horizontal:
		/// Width = text width + 2 + image width + 4, so a 50.4-pixel text and a 16-pixel image give
		/// 50 + 2 + 20 = 72.
		/// </summary>
		private void MeasureStringAndSetSize(Graphics g, PELMETRATextDirection yDirection)
		{
			var ms = g.MeasureString(_labelText, this.Font);
			if (yDirection == PELMETRATextDirection.Vertical270 || yDirection == PELMETRATextDirection.Vertical90)
			{
				int imagespace = 0;
				if (Image != null)
					imagespace = Image.Height + 2;
				var intSize = Size.Round(ms);
				this.Height = intSize.Width + 2 + imagespace;
			}
			else
			{
				int imagespace = 0;
				if (Image != null)
					imagespace = Image.Width + 4;
				var intSize = Size.Round(ms);
				this.Width = intSize.Width + 2 + imagespace;
			}
		}

		/// <summary>
		/// The caller owns the returned StringFormat and must dispose it, as OnPaintBackground does
		/// with a using block.
		/// </summary>
		private StringFormat GetStringFormatAndDoNotForgetToDispose(System.Drawing.ContentAlignment yTextAlignment, PELMETRATextDirection yTextDirection)
		{
			return PELMETRAGraphics.GetStringFormatByContentAlignmentAndDoNotForgetToDispose(yTextAlignment, yTextDirection);
		}

		protected override void OnResize(EventArgs e)
		{
			// When _uiPainting is not Enabled, neither base.OnResize nor Invalidate runs, so
			// Resize handlers are not raised for that change.
			if (_uiPainting.Enabled)
			{
				base.OnResize(e);
				Invalidate();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public PELMETRAColorPair NormalColor
		{
			get { return _normalColor; }
			set
			{
				_normalColor = value;
				// Unlike the other colour setters, this applies the pair to the control at once
				// before re-evaluating the mouse state.
				_normalColor.ApplyToControl(this);
				OnShowMouseState();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool IsMouseOver
		{
			get { return _isMouseOver; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool IsMouseDown
		{
			get { return _isMouseDown; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public PELMETRAColorPair MouseOverColor
		{
			get { return _mouseOverColor; }
			set
			{
				_mouseOverColor = value;
				OnShowMouseState();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public PELMETRAColorPair MouseDownColor
		{
			get { return _mouseDownColor; }
			set
			{
				_mouseDownColor = value;
				OnShowMouseState();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool Selected
		{
			get { return _selected; }
			set
			{
				// Raises SelectionChanged on every assignment, even when the value has not
				// changed, unlike Available.
				_selected = value;
				OnShowMouseState();
				OnSetSelection(new PELMETRABoolSelectedEventArgs(_selected));
			}
		}

		protected virtual void OnSetSelection(PELMETRABoolSelectedEventArgs e)
		{
			RaiseSelectionChanged(this, e);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public PELMETRAColorPair SelectedColor
		{
			get { return _selectedColor; }
			set
			{
				_selectedColor = value;
				OnShowMouseState();
			}
		}

		/// <summary>
		/// Mouse highlighting, which needs both hover and EnableMouseHighLighting, wins over
		/// selection, and selection wins over normal. An empty normal pair is first filled from the
		/// current fore and back colours. In the hover branches an empty colour component leaves
		/// the current colour alone, while the selected and normal branches assign both components
		/// without checking for empty.
		/// </summary>
		protected virtual void OnShowMouseState()
		{
			if (_normalColor.IsEmpty)
				_normalColor = new PELMETRAColorPair(ForeColor, BackColor);

			if (_isMouseOver && _enableMouseHighLighting)
			{
				if (_isMouseDown)
				{
					if (_mouseDownColor.ForeColor != Color.Empty)
						ForeColor = _mouseDownColor.ForeColor;

					if (_mouseDownColor.BackColor != Color.Empty)
						BackColor = _mouseDownColor.BackColor;
				}
				else
				{
					if (_mouseOverColor.ForeColor != Color.Empty)
						ForeColor = _mouseOverColor.ForeColor;

					if (_mouseOverColor.BackColor != Color.Empty)
						BackColor = _mouseOverColor.BackColor;
				}
			}
			else
			{
				if (_selected)
				{
					ForeColor = _selectedColor.ForeColor;
					BackColor = _selectedColor.BackColor;
				}
				else
				{
					ForeColor = _normalColor.ForeColor;
					BackColor = _normalColor.BackColor;
				}
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			_isMouseOver = true;
			// Reads the global button state, so entering with the left button already held shows
			// the pressed colours at once.
			_isMouseDown = (Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left;
			OnShowMouseState();

			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			_isMouseOver = false;
			_isMouseDown = false;
			OnShowMouseState();

			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only the left button counts as pressed; pressing another button clears the pressed
			// state.
			_isMouseDown = (e.Button & MouseButtons.Left) == MouseButtons.Left;
			OnShowMouseState();

			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			_isMouseDown = false;
			OnShowMouseState();

			base.OnMouseUp(e);
		}
	}

	/// <summary>
	/// A Label that recomputes its own height from its wrapped text whenever its text, layout,
	/// visibility or size changes, unless it is anchored to both top and bottom.
	/// </summary>
	public class PELMETRAAutoHeightLabel : System.Windows.Forms.Label
	{
		private bool _autoHeight = true;
		private StringTrimming _trimming;

		[Category("PELMETRAAutoHeightLabel")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[DefaultValue(true)]
		[Description("Gibt an, ob die Höhe automatisch verändert werden soll in Abhängigkeit des Texts.")]
		public bool AutoHeight
		{
			get { return _autoHeight; }
			set
			{
				// Invalidate only repaints; the new setting affects height at the next layout,
				// visibility or size change.
				if (_autoHeight != value)
				{
					_autoHeight = value;
					Invalidate();
				}
			}
		}

		[Category("PELMETRAAutoHeightLabel")]
		[DefaultValue(System.Drawing.StringTrimming.None)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Dies legt das Trimming-Verhalten fest.")]
		public System.Drawing.StringTrimming Trimming
		{
			get { return _trimming; }
			set
			{
				if (value != _trimming)
				{
					_trimming = value;
					Invalidate();
				}
			}
		}

		public override String Text
		{
			get { return base.Text; }
			set
			{
				// Resizes immediately only when the text actually changes; any exception from
				// creating graphics or measuring is ignored, which leaves the new text in place
				// and the height unchanged.
				if (value != base.Text)
				{
					base.Text = value;
					try
					{
						TextFormatFlags formatFlags;
						using (Graphics g = CreateGraphics())
						{
							using (StringFormat sf = CreateStringFormatAndDoNotForgetToDispose(out formatFlags))
							{
								PerformResizeAndReturnTextSize(g, sf, formatFlags, false);
							}
						}
					}
					catch
					{
					}
				}
			}
		}

		public PELMETRAAutoHeightLabel()
		{
			// The base Label's own AutoSize is turned off so it does not compete with the height
			// set here; ResizeRedraw repaints after every size change.
			this.AutoSize = false;
			this.UseCompatibleTextRendering = false;
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			// The height is set before base layout runs, so the base layout works with the new
			// height.
			if (AutoHeight)
			{
				TextFormatFlags formatFlags;
				using (StringFormat sf = CreateStringFormatAndDoNotForgetToDispose(out formatFlags))
				{
					using (Graphics g = CreateGraphics())
					{
						PerformResizeAndReturnTextSize(g, sf, formatFlags, false);
					}
				}
			}
			base.OnLayout(levent);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			if (AutoHeight && Visible)
			{
				TextFormatFlags formatFlags;
				using (StringFormat sf = CreateStringFormatAndDoNotForgetToDispose(out formatFlags))
				{
					using (Graphics g = CreateGraphics())
					{
						PerformResizeAndReturnTextSize(g, sf, formatFlags, false);
					}
				}
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// The measured height depends on Width, so a width change recomputes the height;
			// setting Height here can re-enter this handler, which then measures again with the
			// same width.
			if (AutoHeight)
			{
				TextFormatFlags formatFlags;
				using (StringFormat sf = CreateStringFormatAndDoNotForgetToDispose(out formatFlags))
				{
					using (Graphics g = CreateGraphics())
					{
						PerformResizeAndReturnTextSize(g, sf, formatFlags, false);
					}
				}
			}
		}

		/// <summary>
		/// Anchoring to both top and bottom turns auto height off, because the container stretches
		/// the label. Every caller in this file passes false for yAlwaysMeasureString, so with auto
		/// height off nothing is measured and SizeF.Empty comes back. The height is the measured
		/// height plus 0.5 plus vertical padding, rounded: 26.3 with padding 2 and 2 gives 30.8, so
		/// 31; the result is never below 1.
		/// </summary>
		private SizeF PerformResizeAndReturnTextSize(Graphics yGraphics, StringFormat ySF, TextFormatFlags yFFlags, bool yAlwaysMeasureString)
		{
			var lAutoHeight = this.AutoHeight;

			if (lAutoHeight)
			{
				if ((Anchor & AnchorStyles.Top) == AnchorStyles.Top && (Anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom)
					lAutoHeight = false;
			}

			SizeF lSizeF = SizeF.Empty;

			if (lAutoHeight || yAlwaysMeasureString)
			{
				lSizeF = MeasureTextSize(lAutoHeight, yGraphics, ySF, yFFlags);
			}

			if (lAutoHeight)
			{
				var h = Convert.ToInt32(lSizeF.Height + 0.5f + Padding.Top + Padding.Bottom);

				if (h < 1)
					h = 1;

				Height = h;
			}

			return lSizeF;
		}

		/// <summary>
		/// For auto height only the width is limited, to client width minus horizontal padding
		/// (Width 200 with padding 3 and 3 wraps at 194), and the TextRenderer height limit is set
		/// to 8192. Otherwise the text is measured within the current padded box.
		/// </summary>
		private SizeF MeasureTextSize(bool yForAutoHeight, Graphics yGraphics, StringFormat ySF, TextFormatFlags yFFlags)
		{
			SizeF lStringSize;
			if (yForAutoHeight)
			{
				if (UseCompatibleTextRendering)
				{
					lStringSize = yGraphics.MeasureString(Text, Font, this.Width - Padding.Left - Padding.Right, ySF);
				}
				else
				{
					lStringSize = TextRenderer.MeasureText(yGraphics, Text, Font, new Size(this.Width - Padding.Left - Padding.Right, 8192), yFFlags);
				}
			}
			else
			{
				if (UseCompatibleTextRendering)
					lStringSize = yGraphics.MeasureString(Text, Font, new SizeF(1F * (Width - Padding.Left - Padding.Right), 1F * (Height - Padding.Top - Padding.Bottom)), ySF);
				else
				{
					lStringSize = TextRenderer.MeasureText(yGraphics, Text, Font, new Size(Width - Padding.Left - Padding.Right, Height - Padding.Top - Padding.Bottom), yFFlags);
				}
			}
			return lStringSize;
		}

		/// <summary>
		/// Only the horizontal part of TextAlign is mapped; under right-to-left the left and right
		/// cases swap Near and Far. NoClipping is always added, and right-to-left also sets the
		/// direction flags on both outputs.
		/// </summary>
		private StringFormat CreateStringFormatAndDoNotForgetToDispose(out TextFormatFlags yFlags)
		{
			var lStringFormat = new StringFormat();
			yFlags = TextFormatFlags.Default;

			switch (TextAlign)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					lStringFormat.Alignment = (this.RightToLeft == RightToLeft.Yes) ? StringAlignment.Far : StringAlignment.Near;
					yFlags = TextFormatFlags.Default;
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					lStringFormat.Alignment = (this.RightToLeft == RightToLeft.Yes) ? StringAlignment.Near : StringAlignment.Far;
					yFlags = TextFormatFlags.Right;
					break;
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					lStringFormat.Alignment = StringAlignment.Center;
					yFlags = TextFormatFlags.HorizontalCenter;
					break;
			}

			lStringFormat.FormatFlags = StringFormatFlags.LineLimit | StringFormatFlags.FitBlackBox;
			yFlags |= TextFormatFlags.NoClipping;

			yFlags |= TextFormatFlags.Default;
			if (this.RightToLeft == RightToLeft.Yes)
			{
				lStringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				yFlags |= TextFormatFlags.RightToLeft;
			}

			lStringFormat.Trimming = _trimming;
			// None, which is also the default value, falls to the default branch together with
			// Character and Word, so word wrapping is on. The ellipsis modes add no WordBreak, so
			// TextRenderer then measures a single line.
			switch (_trimming)
			{
				case StringTrimming.Character:
				case StringTrimming.Word:
					yFlags |= TextFormatFlags.WordBreak;
					break;
				case StringTrimming.EllipsisCharacter:
					yFlags |= TextFormatFlags.EndEllipsis;
					break;
				case StringTrimming.EllipsisPath:
					yFlags |= TextFormatFlags.PathEllipsis;
					break;
				case StringTrimming.EllipsisWord:
					yFlags |= TextFormatFlags.WordEllipsis;
					break;
				default:
					yFlags |= TextFormatFlags.WordBreak;
					break;
			} //End of Adjust for Trimming

			return lStringFormat;
		}
	}
}
