namespace CALNETEC.Windows.Forms.Tools
{
	using System;
	using CALNETEC.Windows.Forms;
	using CALNETEC.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.ComponentModel;

	/// <summary>
	/// A three-state check box with themed, classic or image based drawing and data binding helpers.
	/// </summary>
	[ToolboxItem(true)]
	[DefaultEvent("CheckStateChanged")]
	[DefaultProperty("BoolValue")]
	[ToolboxBitmapAttribute(typeof(CheckBoxAdv), "ToolboxIcons.CheckBoxAdv.bmp")]
	public class CheckBoxAdv : ThemedControl, ISupportInitialize
	{
		#region Fields
		private System.Windows.Forms.Panel checkBox;
		/// <summary>
		/// A new control starts Checked, so BoolValue reads true.
		/// </summary>
		private CheckState checkState = CheckState.Checked;
		private ControlDrawing cd = new ControlDrawing();
		private bool mouseOver = false;
		private bool drawFocusRectangle = true;
		private bool autoHeight = false;
		private bool imageCheckBox = false;
		private bool stretchImage = false;
		private bool wrapText = true;
		private bool textShadow = false;
		private ButtonState buttonState = ButtonState.Checked;
		private Point textOffset = Point.Empty;
		private Point shadowOffset = new Point(2,2);
		private Rectangle focusRect = Rectangle.Empty;
		private ThemedControlDrawing tcd;
		private Image checkedImage = null;
		private Image uncheckedImage = null;
		private Image disabledImage = null;
		private Image mouseOverCheckedImage = null;
		private Image mouseOverUncheckedImage = null;
		private Image indeterminateImage = null;
		private Image mouseOverIndetermImage = null;
		private Border3DStyle border3DStyle = Border3DStyle.Sunken;
		private BorderStyle borderStyle = BorderStyle.None;
		private ButtonBorderStyle borderSingle = ButtonBorderStyle.Solid;
		private CheckBoxAdvBackStyle backStyle = CheckBoxAdvBackStyle.Default;
		private Color borderColor = SystemColors.WindowFrame;
		private Color hotBorderColor = SystemColors.WindowFrame;
		private Color shadowColor = Color.Black;
		private Color gradientStart = SystemColors.Control;
		private Color gradientEnd = SystemColors.ControlDark;
		private string checkedString = "Checked";
		private string uncheckedString = "Unchecked";
		private string indeterminateString = "Indeterminate";
		private int checkedInt = 1;
		private int uncheckedInt = 0;
		private int indeterminateInt = -1;
		private EventHandler checkStateChanged;
		private System.ComponentModel.Container components = null;
		#endregion

		
		#region Events
		/// <summary>
		/// Occurs when the CheckState property changes.
		/// </summary>
		[
		Description("Occurs when the CheckState property changes.")
		]
		public event System.EventHandler CheckStateChanged
		{
			// This adds the handler without a lock. If another thread changes checkStateChanged
			// between the read and the CompareExchange, the swap fails and the loop retries with
			// the new list.
			add
			{
				EventHandler prev;
				EventHandler newd;
				do
				{
					prev = checkStateChanged;
					newd = (EventHandler)Delegate.Combine(prev, value);
				}
				while (System.Threading.Interlocked.CompareExchange(ref checkStateChanged, newd, prev) != prev);
			}
			// This is the lock-free counterpart of add and uses the same retry rule. Removing a
			// handler that was never added leaves the list unchanged.
			remove
			{
				EventHandler prev;
				EventHandler newd;
				do
				{
					prev = checkStateChanged;
					newd = (EventHandler)Delegate.Remove(prev, value);
				}
				while (System.Threading.Interlocked.CompareExchange(ref checkStateChanged, newd, prev) != prev);
			}
		}

		/// <summary>
		/// Raises the CheckStateChanged event.
		/// </summary>
		protected virtual void OnCheckStateChanged(EventArgs e)
		{
			// Copying the delegate to a local first means a handler removed on another thread
			// after the null check cannot cause a null call.
			EventHandler handler = checkStateChanged;
			if (handler != null)
				handler(this, e);
		}
		#endregion

		#region PublicPropeties
		#region DataBindingSpecific
		/// <summary>
		/// Gets or sets the integer value corresponding to the CheckState.Checked value.
		/// </summary>
		[Category("DataBinding")]
		public int CheckedInt
		{
			get	
			{
				return this.checkedInt;
			}

			set 
			{
				this.checkedInt = value;
			}
		}

		/// <summary>
		/// Gets or sets the integer value corresponding to the CheckState.Unchecked value.
		/// </summary>
		[Category("DataBinding")]
		public int UncheckedInt
		{
			get	
			{
				return this.uncheckedInt;
			}

			set 
			{
				this.uncheckedInt = value;
			}
		}

		/// <summary>
		/// Gets or sets the integer value corresponding to the CheckState.Indeterminate value.
		/// </summary>
		[Category("DataBinding")]
		public int IndeterminateInt
		{
			get	
			{
				return this.indeterminateInt;
			}

			set 
			{
				this.indeterminateInt = value;
			}
		}

		/// <summary>
		/// Gets or sets the integer value corresponding to the CheckState of the CheckBoxAdv.
		/// 
		/// You can use this property to bind the CheckBoxAdv to databases
		/// which stores boolean values as integers(i.e. ODBC).
		/// 
		/// Default value for CheckState.Checked is 1.
		/// Default value for CheckState.Unchecked is 0.
		/// Default value for CheckState.Indeterminate is -1.
		/// </summary>
		[Category("DataBinding")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int IntValue
		{
			get
			{
				if (checkState == CheckState.Checked)
					return this.checkedInt;
				else if (checkState == CheckState.Unchecked)
					return this.uncheckedInt;
				else if (checkState == CheckState.Indeterminate)
					return this.indeterminateInt;

				// This is reached only when checkState holds a value outside the three named
				// states.
				return 0;
			}
			set
			{
				// These tests are independent ifs, not else-ifs. If two mapped integers are equal,
				// the last match wins: with CheckedInt and UncheckedInt both 1, setting 1 gives
				// Unchecked. A value that matches none leaves the state as it is.
				if (value == this.checkedInt)
					this.CheckState = CheckState.Checked;
				if (value == this.uncheckedInt)
					this.CheckState = CheckState.Unchecked;
				if (value == this.indeterminateInt)
					this.CheckState = CheckState.Indeterminate;
				this.Invalidate(true);
			}
		}

		/// <summary>
		/// Gets or sets the string value corresponding to the CheckState.Checked value.
		/// </summary>
		[Category("DataBinding")]
		public string CheckedString
		{
			get	
			{
				return this.checkedString;
			}

			set 
			{
				this.checkedString = value;
			}
		}

		/// <summary>
		/// Gets or sets the string value corresponding to the CheckState.Unchecked value.
		/// </summary>
		[Category("DataBinding")]
		public string UncheckedString
		{
			get	
			{
				return this.uncheckedString;
			}

			set 
			{
				this.uncheckedString = value;
			}
		}

		/// <summary>
		/// Gets or sets the string value corresponding to the CheckState.Indeterminate value.
		/// </summary>
		[Category("DataBinding")]
		public string IndeterminateString
		{
			get	
			{
				return this.indeterminateString;
			}

			set 
			{
				this.indeterminateString = value;
			}
		}

		/// <summary>
		/// Gets or sets the string value corresponding to the CheckState of the CheckBoxAdv.
		/// 
		/// You can use this property to bind the CheckBoxAdv to databases
		/// which stores boolean values as strings (e.g. 'true', 't', 'false', 'f' etc.
		/// 
		/// Default value for CheckState.Checked is "Checked".
		/// Default value for CheckState.Unchecked is "Unchecked".
		/// Default value for CheckState.Indeterminate is "Indeterminate".
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		[Category("DataBinding")]
		public string StringValue
		{
			get
			{
				if (checkState == CheckState.Checked)
					return this.checkedString;
				else if (checkState == CheckState.Unchecked)
					return this.uncheckedString;
				else if (checkState == CheckState.Indeterminate)
					return this.indeterminateString;

				// As with IntValue, this is reached only for a state outside the three named ones.
				return "";
			}
			set
			{
				// The comparison is ordinal and case-sensitive, so "checked" does not match the
				// default "Checked". The last-match rule from IntValue applies here too.
				if (value == this.checkedString)
					this.CheckState = CheckState.Checked;
				if (value == this.uncheckedString)
					this.CheckState = CheckState.Unchecked;
				if (value == this.indeterminateString)
					this.CheckState = CheckState.Indeterminate;
				this.Invalidate(true);
			}
		}

		/// <summary>
		/// Gets or sets the boolean value of the CheckBoxAdv: true => Checked, false => not Checked
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		[Category("DataBinding")]
		public bool BoolValue
		{
			get
			{
				// Indeterminate reads as false. Writing false always gives Unchecked, never
				// Indeterminate.
				return (checkState==CheckState.Checked);
			}
			set
			{
				this.CheckState = value?CheckState.Checked:CheckState.Unchecked;
			}
		}
		#endregion
		
		#region Appearance
		/// <summary>
		/// Gets or sets the end color of the gradient of the background of the CheckBoxAdv.
		/// </summary>
		[
		Category("Appearance"),
		Description("The end color of the gradient of the background of the control.")
		]
		public Color GradientEnd
		{
			get
			{
				return gradientEnd;
			}
			set
			{
				if (gradientEnd==value) 
					return;

				this.gradientEnd = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the start color of the gradient of the background of the CheckBoxAdv.
		/// </summary>
		[
		Category("Appearance"),
		Description("The start color of the gradient of the background of the control.")
		]
		public Color GradientStart
		{
			get
			{
				return gradientStart;
			}
			set
			{
				if (gradientStart==value) 
					return;
				
				this.gradientStart = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the background style of the CheckBoxAdv.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(CheckBoxAdvBackStyle.Default),
		Description("The background style of the CheckBox.")
		]
		public CheckBoxAdvBackStyle BackgroundStyle
		{
			get
			{
				return backStyle;
			}
			set
			{
				if (backStyle == value)
					return;

				backStyle = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the offset of the text shadow.
		/// </summary>
		[
		Category("Appearance"),
		Description("The offset of the text shadow.")
		]
		public Point ShadowOffset
		{
			get
			{
				return this.shadowOffset;
			}
			set
			{
				if (shadowOffset == value)
					return;

				this.shadowOffset = value;
				// A hidden shadow does not need a repaint.
				if (this.textShadow)
					this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the color of the text shadow.
		/// </summary>
		[
		Category("Appearance"),
		Description("The color of the text shadow.")
		]
		public Color ShadowColor
		{
			get
			{
				return this.shadowColor;
			}
			set
			{
				if (shadowColor == value)
					return;

				shadowColor = value;
				if (this.textShadow)
					this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating ifthe text  shadow is visible.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(false),
		Description("Determines if the text shadow is visible.")
		]
		public bool TextShadow
		{
			get
			{
				return textShadow;
			}
			set
			{
				if (textShadow == value)
					return;

				textShadow = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the text in the CheckBoxAdv is wrapped.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(true),
		Description("Determines if the text in the CheckBox is wrapped.")
		]
		public bool WrapText
		{
			get
			{
				return wrapText;
			}
			set
			{
				if (wrapText == value)
					return;

				wrapText = value;
				// There is no separate Invalidate here because RecalculateHeight ends in
				// RecalculatePositions, which invalidates.
				this.RecalculateHeight();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the state images of the CheckBoxAdv is stretched.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(false),
		Description("Determines if the state images of the CheckBox is stretched.")
		]
		public bool StretchImage
		{
			get
			{
				return stretchImage;
			}
			set
			{
				if (stretchImage == value)
					return;

				this.stretchImage = value;
				// The stretch setting affects only image drawing.
				if (this.imageCheckBox)
					this.Invalidate(true);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the check box will be drawn 
		/// using the images provided.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(false),
		Description("Determines if the check box will be drawn using the images provided.")
		]
		public bool ImageCheckBox
		{
			get
			{
				return imageCheckBox;
			}
			set
			{
				if (imageCheckBox == value)
					return;

				imageCheckBox = value;
				this.Invalidate(true);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the CheckBoxAdv will automatically calculate it`s height.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(false),
		Description("Determines if the CheckBox will automatically calculate it`s height.")
		]
		public bool AutoHeight
		{
			get
			{
				return autoHeight;
			}
			set
			{
				if (autoHeight == value)
					return;
				
				autoHeight = value;
				RecalculateHeight();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the focus rectangle is visible when got focus.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(true),
		Description("Determines if the focus rectangle is visible when got focus.")
		]
		public bool DrawFocusRectangle
		{
			get
			{
				return drawFocusRectangle;
			}
			set
			{
				if (drawFocusRectangle == value)
					return;
				
				drawFocusRectangle = value;
				this.Invalidate(true);
			}
		}

		/// <summary>
		/// Gets or sets the style of the 3Dborder.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(Border3DStyle.Sunken),
		Description("Determines the style of the 3Dborder.")
		]
		public Border3DStyle Border3DStyle
		{
			get
			{
				return border3DStyle;
			}
			set
			{
				bool inv = false;
				// Repainting is needed only while the Fixed3D border is shown, since only that
				// style uses this value.
				if (border3DStyle != value && borderStyle == BorderStyle.Fixed3D)
					inv = true;
				border3DStyle = value;
				if (inv)
					this.Invalidate(true);
			}
		}

		/// <summary>
		/// Gets or sets the style of the border.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(BorderStyle.None),
		Description("Determines the style of the border.")
		]
		public BorderStyle BorderStyle
		{
			get
			{
				return borderStyle;
			}
			set
			{
				bool changed = false;
				if (borderStyle != value)
					changed = true;
				borderStyle = value;
				if (changed)
					this.Invalidate(true);
			}
		}

		/// <summary>
		/// Gets or sets the style of the thin border.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(ButtonBorderStyle.Solid),
		Description("Determines the style of the thin border.")
		]
		public ButtonBorderStyle BorderSingle 
		{
			get
			{
				return borderSingle;
			}
			set
			{
				bool inv = false;
				// Only the FixedSingle border uses this value, so other styles skip the repaint.
				if (borderSingle != value && borderStyle == BorderStyle.FixedSingle)
					inv = true;
				borderSingle = value;
				if (inv)
					this.Invalidate(true);
			}
		}
		
		/// <summary>
		/// Gets or sets the color of the FixedSingle border when mouse over.
		/// </summary>
		[
		Category("Appearance"),
		Description("Determines the color of the FixedSingle border when mouse over.")
		]
		public Color HotBorderColor
		{
			get
			{
				return hotBorderColor;
			}
			set
			{
				if (hotBorderColor == value)
					return;
				
				hotBorderColor = value;
				this.Invalidate(true);
			}
		}

		/// <summary>
		/// Gets or sets the color of the border.
		/// </summary>
		[
		Category("Appearance"),
		Description("Determines the color of the border.")
		]
		public Color BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				if (borderColor == value)
					return;
				
				borderColor = value;
				this.Invalidate(true);
			}
		}
		#endregion
		

		#region StateImages
		/// <summary>
		/// Gets or sets the image used to draw the check box 
		/// when indeterminate and mouse not over.
		/// </summary>
		[
		Category("StateImages"),
		Description("The image used to draw the check box when indeterminate and mouse not over.")
		]
		public Image IndeterminateImage
		{
			get
			{
				return indeterminateImage;
			}
			set
			{
				this.indeterminateImage = value;
			}
		}

		/// <summary>
		/// Gets or sets the image used to draw the check box 
		/// when  indeterminate and mouse over.
		/// </summary>
		[
		Category("StateImages"),
		Description("Gets/Sets the image used to draw the check box when  indeterminate and mouse over.")
		]
		public Image MouseOverIndetermImage
		{
			get
			{
				return mouseOverIndetermImage;
			}
			set
			{
				this.mouseOverIndetermImage = value;
			}
		}

		/// <summary>
		/// Gets or sets the image used to draw the check box 
		/// when unchecked and mouse over.
		/// </summary>
		[
		Category("StateImages"),
		Description("Gets/Sets the image used to draw the check box when unchecked and mouse over.")
		]
		public Image MouseOverUncheckedImage
		{
			get
			{
				return mouseOverUncheckedImage;
			}
			set
			{
				this.mouseOverUncheckedImage = value;
			}
		}

		/// <summary>
		/// Gets or sets the image used to draw the check box 
		/// when checked and mouse over.
		/// </summary>
		[
		Category("StateImages"),
		Description("Gets/Sets the image used to draw the check box when checked and mouse over.")
		]
		public Image MouseOverCheckedImage
		{
			get
			{
				return mouseOverCheckedImage;
			}
			set
			{
				this.mouseOverCheckedImage = value;
			}
		}

		/// <summary>
		/// Gets or sets the image used to draw the check box 
		/// when disabled
		/// </summary>
		[
		Category("StateImages"),
		Description("Gets/Sets the image used to draw the check box when disabled")
		]
		public Image DisabledImage
		{
			get
			{
				return disabledImage;
			}
			set
			{
				this.disabledImage = value;
			}
		}

		/// <summary>
		/// Gets or sets the image used to draw the check box 
		/// when unchecked and mouse not over.
		/// </summary>
		[
		Category("StateImages"),
		Description("Gets/Sets the image used to draw the check box when unchecked and mouse not over.")
		]
		public Image UncheckedImage
		{
			get
			{
				return uncheckedImage;
			}
			set
			{
				this.uncheckedImage = value;
			}
		}

		/// <summary>
		/// Gets or sets the image used to draw the check box 
		/// when checked and mouse not over.
		/// </summary>
		[
		Category("StateImages"),
		Description("Gets/Sets the image used to draw the check box when checked and mouse not over.")
		]
		public Image CheckedImage
		{
			get
			{
				return checkedImage;
			}
			set
			{
				this.checkedImage = value;
			}
		}
		#endregion

		#region Behavior
		/// <summary>
		/// Gets or sets the check state of the CheckBoxAdv
		/// </summary>
		[
		Category("Behavior"),
		Description("Gets/Sets the check state of the CheckBox.")
		]
		public CheckState CheckState
		{
			get
			{
				return this.checkState;
			}
			set
			{
				// buttonState is resynced before the equality test. This restores it after a mouse
				// press or a disable, even when the state itself does not change.
				if (value == CheckState.Indeterminate)
				{
					buttonState = ButtonState.All;
				}
				if (value == CheckState.Checked)
				{
					buttonState = ButtonState.Checked;
				}
				if (value == CheckState.Unchecked)
				{
					buttonState = ButtonState.Normal;
				}
				// The event fires only on a real change. Assigning the current state repaints
				// nothing and raises nothing.
				if (checkState==value) 
					return;

				checkState = value;
				this.Invalidate(true);
				OnCheckStateChanged(EventArgs.Empty);
			}
		}
		#endregion
		#endregion
		
		#region Constructor
		/// <summary>
		/// Creates a new instance of the CheckBoxAdv class
		/// </summary>
		public CheckBoxAdv()
		{
			InitializeComponent();
			// Double buffering with all painting in WM_PAINT cuts flicker.
			// SupportsTransparentBackColor lets BackColor be Color.Transparent.
			this.SetStyle(ControlStyles.UserPaint|ControlStyles.SupportsTransparentBackColor|ControlStyles.AllPaintingInWmPaint|ControlStyles.DoubleBuffer,true);
			// The themed drawer is created only when the OS, the application and the current theme
			// all report theming.
			if (XPThemes.IsThemedOS && XPThemes.IsAppThemed && XPThemes.IsThemeActive)
			{
				tcd = new ThemedControlDrawing("BUTTON");
			}
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
				if(tcd!=null) tcd.Dispose();
				tcd = null;
			}
			base.Dispose( disposing );
		}
		#endregion

		#region DesignerStuff
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkBox = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// checkBox
			// 
			this.checkBox.Location = new System.Drawing.Point(3, 3);
			this.checkBox.Name = "checkBox";
			this.checkBox.Size = new System.Drawing.Size(14, 14);
			this.checkBox.TabIndex = 0;
			this.checkBox.Click += new System.EventHandler(this.checkBox_Click);
			this.checkBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CheckBoxAdv_MouseUp);
			this.checkBox.Paint += new System.Windows.Forms.PaintEventHandler(this.checkBox_Paint);
			this.checkBox.MouseEnter += new System.EventHandler(this.CheckBoxAdv_MouseEnter);
			this.checkBox.MouseLeave += new System.EventHandler(this.CheckBoxAdv_MouseLeave);
			this.checkBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CheckBoxAdv_MouseDown);
			// 
			// this
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
					this.checkBox});
			this.Size = new System.Drawing.Size(150, 21);
			this.RightToLeftChanged += new System.EventHandler(this.CheckBoxAdv_RightToLeftChanged);
			this.FontChanged += new System.EventHandler(this.CheckBoxAdv_FontChanged);
			this.EnabledChanged += new System.EventHandler(this.CheckBoxAdv_EnabledChanged);
			this.SizeChanged += new System.EventHandler(this.CheckBoxAdv_SizeChanged);
			this.Enter += new System.EventHandler(this.CheckBoxAdv_Enter);
			this.TextChanged += new System.EventHandler(this.CheckBoxAdv_TextChanged);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.CheckBoxAdv_Paint);
			this.MouseEnter += new System.EventHandler(this.CheckBoxAdv_MouseEnter);
			this.Leave += new System.EventHandler(this.CheckBoxAdv_Leave);
			this.MouseLeave += new System.EventHandler(this.CheckBoxAdv_MouseLeave);
			this.ResumeLayout(false);

		}
		#endregion

		#region Overriden paints and events
		private void CheckBoxAdv_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (backStyle == CheckBoxAdvBackStyle.HorizontalGradient)
			{
				cd.DrawGradient(e.Graphics, this.ClientRectangle, gradientStart, gradientEnd);
			}
			if (backStyle == CheckBoxAdvBackStyle.VerticalGradient)
			{
				cd.DrawVerticalGradient(e.Graphics, this.ClientRectangle, gradientStart, gradientEnd);
			}

			// While the mouse is over the control, the border uses HotBorderColor.
			cd.DrawBorder(e.Graphics, this.ClientRectangle, borderStyle, border3DStyle, borderSingle, mouseOver?hotBorderColor:borderColor);

			if (BackColor != Color.Transparent)
			{
				checkBox.Invalidate();
			}
			if (drawFocusRectangle && Focused)
			{
				ControlPaint.DrawBorder(e.Graphics, focusRect, SystemColors.WindowFrame, ButtonBorderStyle.Dotted);
			}

			if (wrapText)
			{
				if (textShadow)
				{
					// The shadow is a copy of the text rectangle moved by ShadowOffset, by default
					// (2, 2). It is drawn before the text so the text lands on top.
					Rectangle rec = new Rectangle(focusRect.Location, focusRect.Size);
					rec.Offset(this.shadowOffset);
					using (Brush shadowBrush = new SolidBrush(this.shadowColor))
					{
						e.Graphics.DrawString(Text, Font, shadowBrush, rec);
					}
				}
				// Disabled text is drawn in GrayText whatever ForeColor is.
				using (Brush textBrush = new SolidBrush(Enabled?ForeColor:SystemColors.GrayText))
				{
					e.Graphics.DrawString(Text, Font, textBrush, focusRect);
				}
			}
			else
			{
				// Unwrapped text is clipped to focusRect so a long line cannot run over the box or
				// the border.
				e.Graphics.SetClip(focusRect);

				if (textShadow)
				{
					using(Brush shadowBrush = new SolidBrush(this.shadowColor))
					{
						e.Graphics.DrawString(this.Text, this.Font, shadowBrush, new Point(textOffset.X + shadowOffset.X, textOffset.Y + shadowOffset.Y));
					}
				}
				using(Brush textBrush = new SolidBrush(Enabled?ForeColor:SystemColors.GrayText))
				{
					e.Graphics.DrawString(this.Text, Font, textBrush, this.textOffset);
				}
				e.Graphics.ResetClip();
			}
		}

		private void checkBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (imageCheckBox)
			{
				// Draw Images
				Image state = null;
				// Later tests overwrite earlier ones, so the order matters. The hover images fall
				// back to the plain image when they are null. The Indeterminate test below applies
				// with or without hover.
				if (mouseOver && CheckState == CheckState.Checked)
				{
					state = mouseOverCheckedImage;
					if (state == null)
						state = checkedImage;
				}
				if (mouseOver && CheckState == CheckState.Unchecked)
				{
					state = mouseOverUncheckedImage;
					if (state == null)
						state = uncheckedImage;
				}
				if (mouseOver&& CheckState == CheckState.Indeterminate)
				{
					state = mouseOverIndetermImage;
					if (state==null)
						state = indeterminateImage;
				}
				if (!mouseOver && CheckState == CheckState.Checked)
				{
					state = checkedImage;
				}
				if (!mouseOver && CheckState == CheckState.Unchecked)
				{
					state = uncheckedImage;
				}
				if (CheckState == CheckState.Indeterminate)
				{
					state = indeterminateImage;
				}
				// The disabled image replaces any state image. With no DisabledImage set, a
				// disabled image box draws nothing.
				if (!Enabled)
				{
					state=this.DisabledImage;
				}
				// With no image for the current state, the box is left blank.
				if (state==null)
					return;
				
				if (stretchImage)
				{
					// Stretching maps the whole source image onto the panel, which is 14x14 by
					// default. Without stretching, the image is drawn at its own size from the
					// top-left and is cut at the panel edge.
					e.Graphics.DrawImage(state, this.checkBox.ClientRectangle, 0, 0, state.Width, state.Height, GraphicsUnit.Pixel);
				}
				else
				{
					e.Graphics.DrawImage(state, new Point(0,0));
				}
			}
			else
			{
				if (XPThemes.IsThemedOS && XPThemes.IsAppThemed && XPThemes.IsThemeActive && this.ThemesEnabled)
				{
					// Theme state numbers come in blocks of four per check state, starting at 1
					// for unchecked, 5 for checked and 9 for indeterminate. The offset added below
					// picks a variant within the block: for example, checked and pushed gives 5 +
					// 2 = 7.
					int state = 1;
					switch (checkState)
					{
						case CheckState.Unchecked:
							state = 1;
							break;
						case CheckState.Checked:
							state = 5;
							break;
						case CheckState.Indeterminate:
							state = 9;
							break;
					}
					// Hover takes precedence over every button state except Pushed. While the
					// mouse is over the control, the offset is always +1, even when buttonState is
					// Inactive.
					if (mouseOver && buttonState != ButtonState.Pushed )
					{
						state ++;
					}
					else
					{
						// ButtonState.All, which is used for indeterminate, matches no case, so it
						// keeps the base number just as Normal does.
						switch (buttonState)
						{
							case ButtonState.Normal:
								break;
							case ButtonState.Flat:
								state++;
								break;
							case ButtonState.Pushed:
								state+=2;
								break;
							case ButtonState.Inactive:
								state+=3;
								break;
						}
					}
					    
					// draw themed checkbox
					if (tcd == null)
						tcd = new ThemedControlDrawing("BUTTON");
					tcd.DrawThemeBackground(e.Graphics, 3, state, checkBox.ClientRectangle);
				}
				else
				{
					// Draw normal 3D checkbox
					ControlPaint.DrawCheckBox(e.Graphics, checkBox.ClientRectangle, buttonState);
				}
			}

		}

		private void CheckBoxAdv_MouseEnter(object sender, System.EventArgs e)
		{
			mouseOver = true;
			// Invalidating children as well repaints the box panel, where the hover image or theme
			// variant is drawn.
			this.Invalidate(true);
		}

		private void CheckBoxAdv_MouseLeave(object sender, System.EventArgs e)
		{
			mouseOver = false;
			this.Invalidate(true);
		}

		/// <summary>
		/// Overrides the OnMouseDown to get active when the mouse button is pressed
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The override routes through the shared handler, so the MouseDown event is raised
			// only for the left button.
			CheckBoxAdv_MouseDown(this, e);
		}

		/// <summary>
		/// Overrides the OnMouseUp to get active when the mouse button is released
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			CheckBoxAdv_MouseUp(this, e);
		}
		
		/// <summary>
		/// A click on the inner box is raised as this control's Click.
		/// </summary>
		private void checkBox_Click(object sender, System.EventArgs e)
		{
			this.OnClick(e);
		}

		private void CheckBoxAdv_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Focus();
			// Focus is taken for every button, but only a left press shows the pushed look and
			// reaches base.OnMouseDown. Other buttons raise no MouseDown event.
			if (!(e.Button == MouseButtons.Left))
				return;

			buttonState = ButtonState.Pushed;
			this.Invalidate(true);
			base.OnMouseDown(e);
		}

		private void CheckBoxAdv_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Any release that includes the left button toggles the state. Both the control and
			// the inner box panel route their MouseUp here.
			if (!((e.Button & MouseButtons.Left) == MouseButtons.Left))
				return;
			
			// A click cycles Checked to Unchecked, Unchecked to Checked, and Indeterminate to
			// Unchecked, so user input never produces Indeterminate. The fields are set directly
			// rather than through CheckState, so the event is raised explicitly below.
			switch(checkState)
			{
				case CheckState.Checked:
					checkState = CheckState.Unchecked;
					buttonState = ButtonState.Normal;
					break;
				case CheckState.Unchecked:
					checkState = CheckState.Checked;
					buttonState = ButtonState.Checked;
					break;
				case CheckState.Indeterminate:
					checkState = CheckState.Unchecked;
					buttonState = ButtonState.Normal;
					break;
			}
			this.Invalidate(true);
			OnCheckStateChanged(EventArgs.Empty);
			base.OnMouseUp(e);
		}
		private void CheckBoxAdv_SizeChanged(object sender, System.EventArgs e)
		{
			this.RecalculateHeight();
			this.Invalidate(true);
		}

		private void CheckBoxAdv_Enter(object sender, System.EventArgs e)
		{
			if (this.drawFocusRectangle)
				this.Invalidate(true);
		}

		private void CheckBoxAdv_Leave(object sender, System.EventArgs e)
		{
			this.Invalidate(true);
		}

		/// <summary>
		/// Overridden to process the spacebar to toggle the checkbox state.
		/// </summary>
		protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
		{
			// Reporting Space as an input key makes sure it reaches OnKeyDown rather than being
			// handled as a dialog key.
			if (keyData == Keys.Space)
				return true;
			else
				return base.IsInputKey(keyData);
			
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyData == Keys.Space)
			{
				// Space reuses the click toggle by faking a left-button release.
				this.CheckBoxAdv_MouseUp(this, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
				e.Handled = true;
			}
			base.OnKeyDown (e);
		}
		#endregion

		#region Some methods
		/// <summary>
		/// Nothing is deferred during initialization; setters keep recalculating as they are
		/// applied.
		/// </summary>
		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
			// Sizes and positions are computed once here, after the designer has applied every
			// property.
			RecalculateHeight();
			RecalculatePositions();
			this.Invalidate(true);
		}
		#endregion

		private void RecalculateHeight()
		{
			if (autoHeight)
			{
				Size sz;
				if (wrapText)
				{
					// The wrap width leaves out the box and a 3 pixel gap. The height gets 8
					// pixels of padding: text that measures 13 pixels high gives Height 21, the
					// default.
					using (Graphics g = this.CreateGraphics())
						sz = g.MeasureString(this.Text, this.Font, new Size(this.Width - checkBox.Width - 3, this.Height)).ToSize();
				}
				else
				{
					using (Graphics g = this.CreateGraphics())
						sz = g.MeasureString(this.Text, this.Font).ToSize();
				}
				this.Height=sz.Height +8;
			}
			// Positions are recomputed whether or not autoHeight is on.
			RecalculatePositions();
		}

		private void RecalculatePositions()
		{
			// The box is centred vertically: with Height 21 and a 14 pixel box, y = (21 - 14) / 2
			// = 3.
			checkBox.Location = new Point(3, (Height - checkBox.Height)/2);
			Size textSize;
			using (Graphics g = this.CreateGraphics())
				textSize = g.MeasureString(Text, Font).ToSize();
			// The text area starts 1 pixel right of the box, at x = 3 + 14 + 1 = 18. With Width
			// 150 and Height 21 this gives a 130x15 rectangle at (18, 3).
			focusRect = new Rectangle(checkBox.Location.X + checkBox.Width + 1, 3, Width - (checkBox.Location.X + checkBox.Width + 1) - 2, Height - 6);
			if (RightToLeft == RightToLeft.No)
			{
				// The unwrapped text starts 2 pixels further in than focusRect, at x = 20 by
				// default.
				textOffset = new Point(checkBox.Location.X + checkBox.Width + 3, (Height - Font.Height)/2);
			}
			else
			{
				// In right-to-left layout the box moves to the right edge, at 150 - 14 - 3 = 133
				// for Width 150. The text is right-aligned to end 3 pixels before the box, using
				// its measured width.
				checkBox.Location = new Point(Width - checkBox.Width - 3, (Height - checkBox.Height)/2);
				// Only the location moves, so the text rectangle keeps its width and now ends at
				// the box.
				focusRect.Location = new Point(3,3);
				textOffset = new Point(Width - 3 - checkBox.Width - 3 - textSize.Width, (Height - Font.Height)/2);
			}
			this.Invalidate(true);
		}
		#endregion

		#region Event handlers
		private void CheckBoxAdv_FontChanged(object sender, System.EventArgs e)
		{
			RecalculateHeight();
		}

		private void CheckBoxAdv_EnabledChanged(object sender, System.EventArgs e)
		{
			// This resyncs buttonState with the check state. Disabling sets Inactive, which the
			// themed path maps to +3 and the classic path draws as inactive.
			if (Enabled)
			{
				if (checkState == CheckState.Unchecked)
					buttonState = ButtonState.Normal;
				if (checkState == CheckState.Checked)
					buttonState = ButtonState.Checked;
				if (checkState == CheckState.Indeterminate)
					buttonState = ButtonState.All;
			}
			else
				buttonState = ButtonState.Inactive;
			this.Invalidate(true);
		}

		private void CheckBoxAdv_RightToLeftChanged(object sender, System.EventArgs e)
		{
			RecalculatePositions();
		}

		private void CheckBoxAdv_TextChanged(object sender, System.EventArgs e)
		{
			RecalculateHeight();
			this.Invalidate(true);
		}
		#endregion
	}

	/// <summary>
	/// The CheckBoxExt type will soon be replaced with the CheckBoxAdv for consistency in naming in our library.
	/// Please replace all occurances of CheckBoxExt with CheckBoxAdv in your app.
	/// </summary>
	[System.Obsolete("The CheckBoxExt type will soon be replaced with the CheckBoxAdv for consistency in naming in our library. Please replace all occurances of CheckBoxExt with CheckBoxAdv in your app.", false)]
	[ToolboxItem(false)]
	public class CheckBoxExt : CheckBoxAdv
	{
		/// <summary>
		/// This class only forwards to CheckBoxAdv and adds no behaviour.
		/// </summary>
		public CheckBoxExt() : base()
		{
		}
	}
}
