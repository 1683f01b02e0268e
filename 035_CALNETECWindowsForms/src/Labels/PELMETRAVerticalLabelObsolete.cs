using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Labels;


namespace CALNETEC.Windows.Forms.Labels
{
	/// <summary>
	/// Zeigt eine Bezeichnung an, welche Farben und Schriften wie normal konfiguriert.
	/// Allerdings wird der Text nicht horizontal, sondern vertical gedruckt.
	/// </summary>
	[Obsolete("Bitte Rotating Panel verwenden",true)]
	public class PELMETRAVerticalLabelObsolete : System.Windows.Forms.Control
	{
		/// <summary>
		/// Speichert den TextAlignment des visualisierten Labels.
		/// Standardmäßig wird MiddleCenter angenommen.
		/// </summary>
		private ContentAlignment _textAlign = ContentAlignment.MiddleCenter;
		/// <summary>
		/// Steuert, ob das Elemente sich in seiner Größe automatisch anpasst.
		/// </summary>
		private bool _autoSize = true;
		/// <summary>
		/// Speichert den Text des visualisierten Labels.
		/// </summary>
		private string _labelText;
		/// <summary>
		/// Speichert die Richtung des Textes des Labels.
		/// </summary>
		private PELMETRATextDirection _textDirection;
		/// <summary>
		/// Owns no components here but is disposed by the base Component.
		/// </summary>
		private System.ComponentModel.Container components = new System.ComponentModel.Container();
		/// <summary>
		/// Speichert das TextRenderingHint des visualisierten Labels.
		/// Standardmäßig wird Systemdefault (keine antialiasing) genommen.
		/// </summary>
		private System.Drawing.Text.TextRenderingHint _textRenderingHint;
		/// <summary>
		/// Mouse state and colour pairs below drive ShowMouseState; Empty colour entries mean keep
		/// the current colour.
		/// </summary>
		private bool _isMouseOver = false;
		private bool _isMouseDown = false;
		private bool _enableMouseHighLighting = false;
		private PELMETRAColorPair _originalBackColor = PELMETRAColorPair.Empty;
		private PELMETRAColorPair _mouseOverColor = PELMETRAColorPair.Empty;
		private PELMETRAColorPair _mouseDownColor = PELMETRAColorPair.Empty;
		/// <summary>
		/// Open while painting; OnResize checks it so the size change made by
		/// MeasureStringAndSetSize inside OnPaint does not raise Resize and invalidate again.
		/// </summary>
		private StatusStack _uiPainting = new StatusStack();

		#region public bool EnableMouseHighLighting
		/// <summary>
		/// Steuert, ob beim darüberfahren mit der Maus die Farben gewechselt werden sollen.
		/// </summary>
		[Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		[Category("PELMETRALabel")]
		public bool EnableMouseHighLighting
		{
			get
			{
				return _enableMouseHighLighting;
			}
			set
			{
				_enableMouseHighLighting = value;
			}
		}
		#endregion public bool EnableMouseHighLighting

		#region public bool AutoSize
		/// <summary>
		/// Legt fest, ob sich das Label beim Zeichnen automatisch in seiner Größe anpasst.
		/// Die Größe kann aber auch manuell gesetzt werden.
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[DefaultValue(true)]
		public bool AutoSize
		{
			get
			{
				return this._autoSize;
			}
			set
			{
				if (this._autoSize != value)
				{
					this._autoSize = value;
					if (this._autoSize == true)
					{
						// CreateGraphics requires a window handle; this setter creates one if
						// needed.
						Graphics graphics = this.CreateGraphics ();
						try 
						{
							this.MeasureStringAndSetSize (graphics, this._textDirection);
						}
						finally
						{
							if (graphics != null)
							{
								graphics.Dispose ();
							};
						}
					}
					this.Invalidate();
				}
			}
		}
		#endregion public bool AutoSize

		#region public TextRenderingHint RenderingHint
		/// <summary>
		/// Die Art wie der Text im Element gerendert wird (ob mit oder ohne antialiasing).
		/// </summary>
		[DefaultValue(System.Drawing.Text.TextRenderingHint.SystemDefault)]
		[Category("PELMETRAVerticalLabel")]
		[Description("Graphics rendering mode. Support for antialiasing.")]
		public System.Drawing.Text.TextRenderingHint RenderingHint
		{
			get
			{
				return this._textRenderingHint;
			}
			set
			{
				if (this._textRenderingHint != value)
				{
					this._textRenderingHint = value;
					this.Invalidate();
				}
			}
		}
		#endregion public TextRenderingHint RenderingHint

		#region public override string Text
		/// <summary>
		/// Zeigt den Text auf der Beschriftung an.
		/// </summary>
		[Description("Der auf dem Element anzuzeigende Text.")]
		[Category("PELMETRAVerticalLabel")]
		[DefaultValue("")]
		public override string Text 
		{
			get
			{
				return this._labelText;
			}

			set
			{
				if (this._labelText != value)
				{
					this._labelText = value;
					this.Invalidate();
				}
			}
		}
		#endregion public override string Text

		#region public PELMETRATextDirection TextDirection
		/// <summary>
		/// Schreibt den Text in die vom TextDirection angezeigte Richtung.
		/// </summary>
		[Description("Gibt die Richtung an, in die der Text dieses Elements gezeichnet wird, Inherit orientiert sich am DockStyle.")]
		[Category("PELMETRAVerticalLabel")]
		[DefaultValue(PELMETRATextDirection.InheritFromDockStyle)]
		public PELMETRATextDirection TextDirection
		{
			get
			{
				return this._textDirection;
			}
			set
			{
				if (this._textDirection != value)
				{
					this._textDirection = value;
					this.Invalidate();
				}
			}
		}
		#endregion public PELMETRATextDirection TextDirection

		#region public ContentAlignment TextAlign
		/// <summary>
		/// Der Textalign definiert den Platz, an welchen der Text innerhalb der Box angezeigt wird.
		/// </summary>
		[Description("Bestimmt die Positions des Texts innerhalb der Beschriftung.")]
		[Category("PELMETRAVerticalLabel")]
		[DefaultValue(ContentAlignment.MiddleCenter)]
		public ContentAlignment TextAlign
		{
			get
			{
				return this._textAlign;
			}
			set
			{
				if (this._textAlign != value)
				{
					this._textAlign = value;
					this.Invalidate();
				}
			}
		}
		#endregion public ContentAlignment TextAlign

		public PELMETRAVerticalLabelObsolete()
		{
			// Lets BackColor be transparent; OnPaint fills with BackColor so the parent shows
			// through.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			EnsureMouseColors();
		}

		#region protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			using (_uiPainting.PushPopSection())
			{
				float width;
				float height;
				float offsetX;
				float offsetY;
				System.Drawing.Color backColor = this.BackColor;
				base.OnPaint(e);

				// Width 0 draws a one-pixel line in the back colour, so the border is not visible
				// against the fill.
				Pen borderPen = new Pen(backColor, 0);
				try 
				{
					SolidBrush backBrush = new SolidBrush(backColor);
					try 
					{
						SolidBrush foreBrush = new SolidBrush(this.ForeColor);
						try 
						{
							width = (float) this.Size.Width;
							height = (float) this.Size.Height;

							e.Graphics.DrawRectangle(borderPen, 0, 0, width, height);
							e.Graphics.FillRectangle(backBrush, 0, 0, width, height);
							e.Graphics.TextRenderingHint = this._textRenderingHint;
							e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

							PELMETRATextDirection direction = this._textDirection;
							// Inherit maps Dock Left to 270 and Dock Right to 90; any other dock
							// keeps InheritFromDockStyle and is drawn horizontally.
							if (this._textDirection == PELMETRATextDirection.InheritFromDockStyle)
							{
								if (this.Dock == DockStyle.Left)
								{
									direction = PELMETRATextDirection.Vertical270;
								}
								else if (this.Dock == DockStyle.Right)
								{
									direction = PELMETRATextDirection.Vertical90;
								} // End if									
							} // End if

							// Calculate the size to fit the entire string.
							if (this._autoSize == true && this.Dock != DockStyle.Fill)
							{
								// Resizing inside OnPaint; width and height above still hold the
								// old size for the rest of this paint.
								this.MeasureStringAndSetSize(e.Graphics, direction);
                            }

							StringFormat stringFormat = GetStringFormatAndDoNotForgetToDispose(this._textAlign, direction);
							try 
							{
								if (direction == PELMETRATextDirection.Vertical270)
								{
									// Rotating 270 degrees turns the x axis upward, so the origin
									// moves to the bottom-left corner and the text rectangle swaps
									// width and height. Example: a 20x100 control gets a 100x20
									// rectangle read bottom to top.
									offsetX = 0;
									offsetY = height;
									e.Graphics.TranslateTransform(offsetX, offsetY);
									e.Graphics.RotateTransform(270);
									RectangleF rect270 = new RectangleF( 0, 0, height, width);
									e.Graphics.DrawString(_labelText, this.Font, foreBrush, rect270, stringFormat);
								}
								else if (direction == PELMETRATextDirection.Vertical90)
								{
									offsetX = width;
									offsetY = height;									
									// For 90 degrees the origin moves to the top-right corner so
									// the rotated text runs top to bottom inside the control.
									e.Graphics.TranslateTransform(width, 0);
									e.Graphics.RotateTransform(90);
									RectangleF rect90 = new RectangleF( 0, 0, height, width);
									e.Graphics.DrawString(_labelText, this.Font, foreBrush, rect90, stringFormat);
								}
								else
								{
									System.Drawing.Point imageOffset;
									imageOffset = new System.Drawing.Point(0,0);
									if (this.BackgroundImage != null)
									{
										// The text starts to the right of the background image,
										// whose width is used as the X offset; the image is drawn
										// last, on top at the top-left corner.
										imageOffset = new System.Drawing.Point(this.BackgroundImage.Size);
                                    }
									RectangleF textRect = new RectangleF(imageOffset.X, 0, this.Size.Width - imageOffset.X, this.Size.Height);
									e.Graphics.DrawString(_labelText, this.Font, foreBrush, textRect, stringFormat);
									if (this.BackgroundImage != null)
									{
										e.Graphics.DrawImage(this.BackgroundImage, 0, 0);
									} // End if
								}
							}
							finally
							{
								if (stringFormat != null)
								{
									stringFormat.Dispose ();
								};
							}
						}
						finally 
						{
							if (foreBrush != null)
							{
								foreBrush.Dispose ();
							};
						}
					}
					finally 
					{
						if (backBrush != null)
						{
							backBrush.Dispose ();
						};
					}
				}
				finally
				{
					if (borderPen != null)
					{
						borderPen.Dispose ();
					};
				}
			}
		} // End Sub OnPaint
		#endregion protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)

		#region private void MeasureStringAndSetSize(System.Drawing.Graphics g, PELMETRATextDirection yDirection)
		/// <summary>
		/// Passt die Größe des Elements in Abhängigkeit vom anzuzeigenden String und der Schriftgröße an.
		/// Im Unterschied zum Label, kann hier die Richtung des Textes vorgegeben werden.
		/// </summary>
		/// <param name="g">Das für das Zeichnen benötigte Grafik.</param>
		/// <param name="yDirection">Gibt die Richtung des Textes an.</param>
		private void MeasureStringAndSetSize(System.Drawing.Graphics g, PELMETRATextDirection yDirection)
		{
			// A vertical direction swaps the measured width and height, so a 60x14 string gives a
			// 14x60 control.
			SizeF textSize = g.MeasureString(this._labelText, this.Font);

            if (yDirection == PELMETRATextDirection.Vertical270 || yDirection == PELMETRATextDirection.Vertical90)
			{
				textSize = new SizeF(textSize.Height, textSize.Width);
				if (textSize != Size)
				{
					// Size.Round rounds to the nearest pixel, which can clip a fraction of the
					// text.
					this.Size = Size.Round(textSize);
				}
			}
			else
			{
				if (textSize != Size)
				{
					this.Size = Size.Round(textSize);
                }
			} // End if
		} // End Sub MeasureStringAndSetSize
		#endregion private void MeasureStringAndSetSize(System.Drawing.Graphics g, PELMETRATextDirection yDirection)

		#region private StringFormat GetStringFormatAndDoNotForgetToDispose(ContentAlignment yTextAlignment, PELMETRATextDirection yTextDirection)
		/// <summary>
		/// Gibt den für die Ausrichtung des Textes und die Ausrichtung benötigten StringFormatter zurück.
		/// </summary>
		/// <param name="yTextAlignment">Die Ausrichtung des Textes auf dem Element.</param>
		/// <param name="yTextDirection">Die Richtung, in die die Schrift ausgerichtet ist.</param>
		private StringFormat GetStringFormatAndDoNotForgetToDispose(ContentAlignment yTextAlignment, PELMETRATextDirection yTextDirection)
		{
			// The caller owns the returned StringFormat and must dispose it, as OnPaint does in
			// its finally block.
			return PELMETRAGraphics.GetStringFormatByContentAlignmentAndDoNotForgetToDispose(yTextAlignment, yTextDirection);
		} // End Function GetStringFormatAndDoNotForgetToDispose
		#endregion private StringFormat GetStringFormatAndDoNotForgetToDispose(ContentAlignment yTextAlignment, PELMETRATextDirection yTextDirection)

		protected override void OnResize(System.EventArgs e)
		{
			// Resize events raised during OnPaint are dropped entirely, including the base handler
			// and its Resize event.
			if (this._uiPainting.Enabled == true)
			{
				base.OnResize (e);
				this.Invalidate ();
			}
		}

		#region public bool IsMouseOver
		/// <summary>
		/// Zeigt an, ob sich der Mauszeiger über dem Element befindet oder nicht.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public bool IsMouseOver
		{
			get
			{
				return this._isMouseOver;
			}
		}
		#endregion public bool IsMouseOver

		#region public bool IsMouseDown
		/// <summary>
		/// Zeigt an, ob die linke Maustaste über dem Element gedrückt ist oder nicht.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsMouseDown
		{
			get
			{
				return this._isMouseDown;
			}
		}
		#endregion public bool IsMouseDown

		#region public PELMETRAColorPair MouseOverColor
		/// <summary>
		/// Speichert die MouseOverColor für das PELMETRALabel.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAColorPair MouseOverColor
		{
			get
			{
				return this._mouseOverColor;
			}
			set
			{
				this._mouseOverColor = value;
			}
		} // End Property MouseOverColor
		#endregion public PELMETRAColorPair MouseOverColor

		#region public PELMETRAColorPair MouseDownColor
		/// <summary>
		/// Speichert die MouseDownColor für das PELMETRALabel.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAColorPair MouseDownColor
		{
			get
			{
				return this._mouseDownColor;
			}
			set
			{
				this._mouseDownColor = value;
			}
		} // End Property MouseDownColor
		#endregion public PELMETRAColorPair MouseDownColor

		#region protected virtual void EnsureMouseColors()
		/// <summary>
		/// Hook for derived classes to set MouseOverColor and MouseDownColor; called from the
		/// constructor, so overrides run before derived constructors.
		/// </summary>
		protected virtual void EnsureMouseColors()
		{
		} // End Sub EnsureMouseColors
		#endregion protected virtual void EnsureMouseColors()

		#region private void ShowMouseState()
		/// <summary>
		/// Diese Methode verarbeitet die Mausaktivität (Hover, Down, None).
		/// </summary>
		private void ShowMouseState()
		{
			// The normal colours are captured once, on the first mouse event, and later changes to
			// ForeColor or BackColor are not picked up.
			if (this._originalBackColor.IsEmpty == true)
			{
				this._originalBackColor = new PELMETRAColorPair(this.ForeColor, this.BackColor);
			} // End if
			if (this._isMouseOver == true && this._enableMouseHighLighting == true)
			{
				if (this._isMouseDown == true)
				{
					if (this._mouseDownColor.ForeColor != Color.Empty)
					{
						this.ForeColor = this._mouseDownColor.ForeColor;
					}
					if (this._mouseDownColor.BackColor != Color.Empty)
					{
						this.BackColor = this._mouseDownColor.BackColor;
						// Returning after the back colour is set leaves the fore colour as set
						// above; without a back colour it falls through and keeps the current
						// colours.
						return;
					} // End if
				}
				else
				{
					if (this._mouseOverColor.ForeColor != Color.Empty)
					{
						this.ForeColor = this._mouseOverColor.ForeColor;
					}
					if (this._mouseOverColor.BackColor != Color.Empty)
					{
						this.BackColor = this._mouseOverColor.BackColor;
						return;

					} // End if
				} // End if
			}
			else
			{
				this.ForeColor = this._originalBackColor.ForeColor;
				this.BackColor = this._originalBackColor.BackColor;
			} // End if
		} // End Sub ShowMouseState
		#endregion private void ShowMouseState()
		
		#region protected override void OnMouseEnter(System.EventArgs e)
		protected override void OnMouseEnter(System.EventArgs e)
		{
			this._isMouseOver = true;
			// Entering with the left button already held shows the pressed colours at once.
			this._isMouseDown = ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left);
			this.ShowMouseState ();
			base.OnMouseEnter (e);
		} // End Sub OnMouseEnter
		#endregion protected override void OnMouseEnter(System.EventArgs e)

		#region protected override void OnMouseLeave(System.EventArgs e)
		protected override void OnMouseLeave(System.EventArgs e)
		{
			this._isMouseOver = false;
			this._isMouseDown = false;
			this.ShowMouseState ();
			base.OnMouseLeave (e);
		} // End Sub OnMouseLeave
		#endregion protected override void OnMouseLeave(System.EventArgs e)

		#region protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			this._isMouseDown = (e.Button & MouseButtons.Left) == MouseButtons.Left;
			this.ShowMouseState ();
			base.OnMouseDown (e);
		} // End Sub OnMouseDown
		#endregion

		#region protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			this._isMouseDown = false;
			this.ShowMouseState ();
			base.OnMouseUp (e);
		} // End Sub OnMouseUp
		#endregion protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
	}
}
