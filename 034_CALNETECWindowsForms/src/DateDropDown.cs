/*
 * Combo-style date entry control: typed text and dates picked in a popup MonthCalendar both end in
 * one stored DateTime. Each text change sets a pending-validation flag. The text is parsed by
 * DateParser on Return, on Validating, or just before the popup opens. Every path goes through
 * SetCurrentDate, which trims the time part, rewrites the text, moves the calendar and raises
 * DateValueChanged. The designer class adds the inner TextBox's baseline snaplines so the control
 * aligns with labels at design time.
 */
#region Usings

using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using CALNETEC.Windows.Forms.Tools;
using CALNETEC.Common;

#endregion

namespace CALNETEC.Windows.Forms
{
	public delegate void DateValueChangedHandler(object sender, DateTime yDateValue);

	/// <summary>
	/// Date/Time drop down control
	/// </summary>
	[ToolboxBitmap(typeof(DateDropDown), "ToolboxBitmaps.DateDropDown.bmp")]
	[Designer(typeof(DateDropDownDesigner))]
	public class DateDropDown : ComboDropDown, IDropDownEventNotifier
	{
		#region Fields

		/// <summary>
		/// Handlers are kept in the component's Events list under _eventKeyDateValueChanged, not in
		/// a delegate field.
		/// </summary>
		public event DateValueChangedHandler DateValueChanged
		{
			add
			{
				Events.AddHandler(_eventKeyDateValueChanged, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyDateValueChanged, value);
			}
		}

		/// <summary>
		/// True once at least one handler is subscribed to DateValueChanged.
		/// </summary>
		protected bool IsHookedDateValueChanged()
		{
			return (Events[_eventKeyDateValueChanged] != null);
		}

		/// <summary>
		/// Set by every text change and cleared at the end of SetCurrentDate, so parsing on
		/// Validating or before the popup runs only when the text is pending.
		/// </summary>
		bool _needsValidation = false;
		bool _isBisDatum = false;
		bool _selectOnEnter = false;
		bool _keyTransformation = false;
      bool _hasUhrzeit = false;
      bool _useLangesZeitformat = false;

		private MonthCalendar _monthCalendar;

		private System.ComponentModel.Container components = null; 

      /// <summary>
      /// DateTime.MinValue stands for "no date": it is shown as empty text.
      /// </summary>
      DateTime _dateTimeValue = DateTime.MinValue;	// the date returned to the calling client
		DateParser _dateParser = new DateParser();	// used to parse user typed text

      #endregion
      #region Event Raising

      /// <summary>
      /// Instance key for the Events list; RaiseDateValueChanged looks up the handler with this
      /// same key.
      /// </summary>
      private object _eventKeyDateValueChanged = new object();

      /// <summary>
      /// Raises the DateValueChanged event.
      /// </summary>
      /// <param name="ySender">object raising this event</param>
      /// <param name="yArgs">event arguments</param>
      private void RaiseDateValueChanged(object ySender, DateTime yArgs)
      {
         DateValueChangedHandler eventHandler = Events[_eventKeyDateValueChanged] as DateValueChangedHandler;
         if (eventHandler != null)
         {
            eventHandler(ySender, yArgs);
         }
      }

      #endregion
      #region Constructor

		/// <summary>
		/// MaxSelectionCount 1 makes DateSelected report a single day. DropDownWidth follows the
		/// calendar width here and again in _monthCalendar_SizeChanged.
		/// </summary>
		public DateDropDown()
			: base()
		{
			InitializeComponent();
			Size = new Size(88, 21);

			_monthCalendar = new MonthCalendar();
			_monthCalendar.MaxSelectionCount = 1;
			_monthCalendar.DateSelected +=new DateRangeEventHandler(_monthCalendar_DateSelected);
			_monthCalendar.SizeChanged += new EventHandler(_monthCalendar_SizeChanged);
			_monthCalendar.ShowToday = true;

			_monthCalendar.ShowTodayCircle = true;
			_monthCalendar.ShowWeekNumbers = true;
			PopupControl = _monthCalendar;
			FlatStyle = ComboFlatStyle.Standard;
			DropDownStyle = ComboBoxStyle.DropDown;
			DropDownWidth = _monthCalendar.Width;
		}

		private void _monthCalendar_SizeChanged(object sender, EventArgs e)
		{
			UpdatePopupBounds ();
			DropDownWidth = _monthCalendar.Width;
		}

		/// <summary>
		/// While the popup is open, the host form is resized to the container size, so a calendar
		/// size change takes effect without reopening it.
		/// </summary>
		protected override void UpdatePopupBounds ()
		{
			base.UpdatePopupBounds ();
			if (PopupContainer.IsShowing() && PopupContainer.PopupHost != null)
				((Form) PopupContainer.PopupHost).Size = PopupContainer.Size;
		}

		/// <summary>
		/// The popup calendar is scaled by the same factor, so its size keeps in step with the
		/// control.
		/// </summary>
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);
			if (_monthCalendar != null)
			{
				_monthCalendar.Scale (factor);
			}
		}

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
            if (_monthCalendar != null)
            {
               _monthCalendar.Dispose();
            }
            _monthCalendar = null;
				if (_dateParser != null)
					_dateParser.Dispose ();
         	_dateParser = null;
         }
         // Events is disposed only after base.Dispose, which still reads the handler list to raise
         // Disposed.
         base.Dispose(disposing);
         if (disposing)
            Events.Dispose();
      }
		#endregion
		
		#region Component Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
         // 
         // DateDropDown
         // 
         ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

      }
      #endregion

		#region Properties

		/// <summary>
		/// Subscriptions go straight to the parser. After Dispose has set the parser to null, add
		/// and remove do nothing.
		/// </summary>
		public event DateParserStichTagEventHandler StichtagRequested
		{
			add
			{
				if (_dateParser != null)
					_dateParser.StichtagRequested += value;
			} 
			remove 
			{
				if (_dateParser != null)
					_dateParser.StichtagRequested -= value;
			} 
		}

		[DefaultValue(false)]
		public bool IsBisDatum
		{
			get { return _isBisDatum; }
			set { _isBisDatum = value; }
		}

		[DefaultValue(false)]
		public bool SelectOnEnter
		{
			get { return _selectOnEnter; }
			set { _selectOnEnter = value; }
		}

		[DefaultValue(false)]
		public bool KeyTransformation
		{
			get { return _keyTransformation; }
			set { _keyTransformation = value; }
		}

		/// <summary>
		/// Gets or sets the Date
		/// </summary>
		public DateTime DateValue
		{
			// Trace with IsBisDatum on and HasUhrzeit off: a stored day at 00:00 is returned as
			// that day at SqlDateTime's maximum time of day, 23:59:59.997. The empty value
			// MinValue is returned unchanged.
			get
			{
				DateTime result = _dateTimeValue;
				if (!HasUhrzeit) result = result.Date;

				// catch DateTime.MaxValue.Date, result is > DateTime.MaxValue due to local time conversion
				if (result.Date == DateTime.MaxValue.Date)
					result = DateTime.MaxValue;

				// handle bis-Datum
				if (IsBisDatum && !HasUhrzeit && result != DateTime.MinValue)
				{
					DateTime day = result.Date;
					TimeSpan time = System.Data.SqlTypes.SqlDateTime.MaxValue.Value.TimeOfDay;
					result = day.Add (time);
				}

				return result;
			}
			set
			{
				SetCurrentDate(value);
			}
		}

		public DateTime SqlDateValue
		{
			get
			{
				// The value is converted with DataHelpers.DateTimeToSql. When that does not yield
				// a DateTime, the getter returns DataHelpers.SqlValidMinValue.
				return DataHelpers.DateTimeToSql(this.DateValue) as DateTime? ?? DataHelpers.SqlValidMinValue;
			}
			set
			{
				SetCurrentDate(DataHelpers.SqlToDateTime(value));
			}
		}

		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Behavior"),
		DefaultValue(false),
		Browsable(true)
		]
		public bool HasUhrzeit
		{
			get { return _hasUhrzeit; }
			set { _hasUhrzeit = value; }
		}

		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Behavior"),
		DefaultValue(false),
		Browsable(true)
		]
		public bool UseLangesZeitFormat
		{
			get { return _useLangesZeitformat; }
			set { _useLangesZeitformat = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateParser DateParser
		{
			get { return _dateParser; }
		}

		/// <summary>
		/// This and the next two properties pass straight through to the parser. They are hidden
		/// from the designer, so they are not serialized.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseThresholdDateTimeToday
		{
			get { return _dateParser.UseTodayAsStichTag; }
			set { _dateParser.UseTodayAsStichTag = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTime RelativeThresholdDatePositive
		{
			get { return _dateParser.StichTagPlus; }
			set { _dateParser.StichTagPlus = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTime RelativeThresholdDateNegative
		{
			get { return _dateParser.StichTagMinus; }
			set { _dateParser.StichTagMinus = value; }
		}
		#endregion
		#region Methods

		/// <summary>
		/// Sets and displays the date
		/// </summary>
		/// <param name="yNewDate"></param>
		private void SetCurrentDate(DateTime yNewDate)	// displayed date
		{
			// With a time part, milliseconds are always dropped, and seconds too unless
			// UseLangesZeitFormat is set. For example, 14:37:52.500 is stored as 14:37:00 in short
			// format or as 14:37:52 in long format. Without a time part, only the day is kept.
			if (HasUhrzeit)
			{
				_dateTimeValue = yNewDate;

				TimeSpan time = new TimeSpan (_dateTimeValue.Hour, _dateTimeValue.Minute, _dateTimeValue.Second);
				if (!UseLangesZeitFormat)
					time = new TimeSpan(_dateTimeValue.Hour, _dateTimeValue.Minute, 0);
				
				_dateTimeValue = _dateTimeValue.Date.Add (time);
			}
			else
			{
				_dateTimeValue = yNewDate.Date;
			}

			string tempText = "";
			// Only a real date is formatted; MinValue gives empty text. The time is appended in
			// long or short form to match the precision that was kept above.
			if (_dateTimeValue > DateTime.MinValue)
			{
				tempText = _dateTimeValue.ToShortDateString();
				if (HasUhrzeit)
				{
					if (UseLangesZeitFormat)
						tempText = tempText + " " + _dateTimeValue.ToLongTimeString ();
					else
						tempText = tempText + " " + _dateTimeValue.ToShortTimeString ();
				}
			}
			else
			{
				tempText = string.Empty;
			}

			// Text is assigned only when the formatted string differs from what is shown.
			if (this.Text != tempText)
				this.Text = tempText;

			// sets the MonthCalendar to current date in TextBox
			if (_dateTimeValue >= _monthCalendar.MinDate && _dateTimeValue <= _monthCalendar.MaxDate)
				_monthCalendar.SetDate (_dateTimeValue.Date);
			else
				_monthCalendar.SetDate (_monthCalendar.TodayDate);

			// The flag is cleared last because the Text assignment above raises OnTextChanged,
			// which sets it again.
			OnDateValueChanged();
			_needsValidation = false;
		}

		/// <summary>
		/// Validates changed Text
		/// </summary>
		private void ValidateChangedTextBoxText()
		{
			// Empty text clears the value; any other text goes to DateParser.Parse and its result
			// is normalized and displayed by SetCurrentDate.
			if (this.Text==string.Empty)
			{
				SetCurrentDate (DateTime.MinValue);
				return;
			}

			SetCurrentDate(_dateParser.Parse(this.Text));
		}
		#endregion
		#region Event Handlers

		/// <summary>
		/// Return commits the typed text. With KeyTransformation on and no modifier key, it also
		/// sends Tab to move focus on and marks the key handled.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return) 
			{
				ValidateChangedTextBoxText ();
				if (_keyTransformation && !e.Alt && !e.Control && !e.Shift)
				{
					SendKeys.Send("{TAB}");
					e.Handled = true;
				}
			}
			base.OnKeyDown (e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			_needsValidation = true;
			base.OnTextChanged(e);
		}

		protected override void OnValidating( System.ComponentModel.CancelEventArgs e)
		{
			if (_needsValidation)
			{
				ValidateChangedTextBoxText();
			}
			base.OnValidating (e);
		}

		protected override void OnDropDown(EventArgs e)
		{
			base.OnDropDown (e);
		}

		/// <summary>
		/// Double-clicking an empty, writable control fills in the current day, or the current time
		/// trimmed to the same precision SetCurrentDate keeps.
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			if (!ReadOnly && _dateTimeValue == DateTime.MinValue)
			{
				DateTime time = DateTime.Now;
				if (HasUhrzeit)
				{
					TimeSpan spanTime = new TimeSpan (time.Hour, time.Minute, time.Second);
					if (!UseLangesZeitFormat)
						spanTime = new TimeSpan(time.Hour, time.Minute, 0);
					
					time = time.Date.Add (spanTime);
				}
				else
				{
					time = DateTime.Today;
				}

				SetCurrentDate(time);
			}
			base.OnDoubleClick (e);
		}

		/// <summary>
		/// With SelectOnEnter on, the whole text is selected on entering the control, so typing
		/// replaces it.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			if (_selectOnEnter)
			{
				TextBox.SelectionStart = 0;
				TextBox.SelectionLength = TextBox.Text.Length;
			}
			base.OnEnter (e);
		}

		/// <summary>
		/// Pending text is parsed before the popup opens, so the calendar shows the typed date.
		/// </summary>
		protected override void OnBeforePopup()
		{
			if (_needsValidation)
			{
				ValidateChangedTextBoxText ();
			}
			base.OnBeforePopup ();
		}

		#endregion
		#region Weird stuff

		/// <summary>
		/// Picking a day keeps the previous time of day when HasUhrzeit is on. If the value was
		/// empty, that time is 00:00.
		/// </summary>
		private void _monthCalendar_DateSelected(object sender, DateRangeEventArgs e)
		{
			// keep current time
			TimeSpan timeSpan = _dateTimeValue.TimeOfDay;

			// set and display selected date first ...
			DateTime date = e.Start;
			if (HasUhrzeit)
				date = date.Date.Add (timeSpan);

			SetCurrentDate(date);
		}

		/// <summary>
		/// Raises the DateValueChanged event.
		/// </summary>
		private void OnDateValueChanged()
		{
			// Handlers receive the stored value, not the adjusted result of the DateValue getter.
			RaiseDateValueChanged(this, _dateTimeValue);
		}

		/// <summary>
		/// This interface event and the next one forward subscriptions to the base control's
		/// events.
		/// </summary>
		event EventHandler IDropDownEventNotifier.SelectionChangeCommitted
		{
			add 
			{
				base.SelectionChangeCommitted += value;
			}
			remove
			{
				base.SelectionChangeCommitted -= value;
			}
		}

		event EventHandler IDropDownEventNotifier.TextChanged
		{
			add 
			{
				TextChanged += value;
			}
			remove
			{
				TextChanged -= value;
			}
		}


      #endregion
   }

	/// <summary>
	/// Designer for this control
	/// </summary>
	internal class DateDropDownDesigner : System.Windows.Forms.Design.ControlDesigner
	{
		#region Baseline
		/// <summary>
		/// A temporary designer is created for the inner TextBox, and only its Baseline lines are
		/// kept. Each one is shifted by TextBox.Top into this control's coordinates and added to
		/// the base lines. Any exception is swallowed, so the base lines are still returned.
		/// </summary>
		public override IList SnapLines
		{
			get
			{
				IList snapLines = base.SnapLines;

				try
				{
					// add snapline for inner TextBox
					DateDropDown ctlDateDropDown = this.Component as DateDropDown;
					if (ctlDateDropDown != null && ctlDateDropDown.TextBox != null)
					{
						IDesigner _TextBoxDesigner=TypeDescriptor.CreateDesigner(ctlDateDropDown.TextBox, typeof(IDesigner));
						if (_TextBoxDesigner != null)
						{
							// The temporary designer is disposed once its snaplines have been
							// read.
							using(_TextBoxDesigner)
							{
								_TextBoxDesigner.Initialize(ctlDateDropDown.TextBox);
								try
								{
									if (_TextBoxDesigner is ControlDesigner)
									{
										IList SnapList=((ControlDesigner)_TextBoxDesigner).SnapLines;

										if (SnapList != null)
										{
											foreach (SnapLine line in SnapList)
											{
												if (line.SnapLineType == SnapLineType.Baseline)
												{
													int nOffset = line.Offset;
													switch (line.SnapLineType)
													{
														case SnapLineType.Baseline:
															nOffset = nOffset + ctlDateDropDown.TextBox.Top;
															break;
														case SnapLineType.Bottom:
															nOffset = nOffset + ctlDateDropDown.TextBox.Top;
															break;
														case SnapLineType.Horizontal:
															nOffset = nOffset + ctlDateDropDown.TextBox.Left;
															break;
														case SnapLineType.Left:
															nOffset = nOffset + ctlDateDropDown.TextBox.Left;
															break;
														case SnapLineType.Right:
															nOffset = nOffset + ctlDateDropDown.TextBox.Left;
															break;
														case SnapLineType.Top:
															nOffset = nOffset + ctlDateDropDown.TextBox.Top;
															break;
														case SnapLineType.Vertical:
															nOffset = nOffset + ctlDateDropDown.TextBox.Left;
															break;
													}
													SnapLine snapLine = new SnapLine(line.SnapLineType, nOffset, line.Filter, line.Priority);
													snapLines.Add(snapLine);
												}
												
											}
										}
									}
								}
								catch
								{}
							}
						}
					}
				}
				catch
				{}
				return snapLines;
			}
		}
		#endregion
	}
}
