/*
 * Edits a begin and end date through two date dropdowns, laid out left to right after a caption
 * label and a "-" spacer. The shared state is the PELMETRADateRange in _range. SetRange, ReadFrom
 * and GetRangeFrom change it and then call PELMETRAReadData, which pairs with the
 * OnPELMETRAReadData override that copies it into the dropdowns. WriteTo and SetRangeTo first call
 * PELMETRAWriteData, which pairs with OnPELMETRAWriteData, so the dropdowns are copied back before
 * the range is handed out. The dropdown change handlers also update _range directly. The width
 * properties re-run OnSizeChanged, which sizes the children and fits the control around them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.DropDowns;

namespace CALNETEC.Windows.Forms.FilterControls
{
	public class PELMETRADateRangeControl : PELMETRADataControl
	{
		#region private Variables
		private string _caption = "<Caption>";
		private int _captionWidth = 100;
		private int _spacerWidth = 10;
		private int _dateWidth = 100;
		
		/// <summary>
		/// Starts as a fresh range and is never set to null, because SetRange skips null and
		/// GetRangeFrom replaces it with a new instance.
		/// </summary>
		private PELMETRADateRange _range = new PELMETRADateRange();

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblHEnd;
		private PELMETRADateDropDown dddRangeBegin;
		private PELMETRADateDropDown dddRangeEnd;
		private PELMETRALabel lblHCaption;
		#endregion


		#region public Properties

		/// <summary>
		/// Captiontext (T1)
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRADateRangeControl"), DefaultValue("<Caption>")]
		public string Caption
		{
			get{return this._caption;}
			set
			{
				this._caption = value;
				this.lblHCaption.Text = this._caption;
			}
		}

		/// <summary>
		/// Breite des Textes (T1).
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRADateRangeControl"), DefaultValue(100)]
		public int CaptionWidth
		{
			get{return this._captionWidth;}
			set
			{
				this._captionWidth = value;
				// Re-runs the layout in OnSizeChanged so the new width takes effect at once;
				// SpacerWidth and DateWidth do the same.
				this.OnSizeChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Breite des Label mit "-"
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRADateRangeControl"), DefaultValue(10)]
		public int SpacerWidth
		{
			get{return this._spacerWidth;}
			set
			{
				this._spacerWidth = value;
				this.OnSizeChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Breite des Dropdown.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRADateRangeControl"), DefaultValue(100)]
		public int DateWidth
		{
			get{return this._dateWidth;}
			set
			{
				this._dateWidth = value;
				this.OnSizeChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Ab- und Bisdatum als Bereich.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRADateRange Range
		{
			get {return this._range ;	}
			set	{	this.SetRange(value);}
		}

		/// <summary>
		/// Datumsbereich Begin und Ende (entwickelt für Datumsfelder
		/// mit Zeitanteil).
		/// </summary>
		public void SetRange(PELMETRADateRange yRange)
		{
			// A null range is ignored and the current range and dropdowns stay as they are. A
			// non-null range is stored by reference, so later dropdown changes write into the
			// caller's object.
			if (yRange != null)
			{
				this._range = yRange;
				this.PELMETRAReadData();
			}
		}

		/// <summary>
		/// Hole Datum-Von Datum-Bis
		/// </summary>
		public void ReadFrom(PELMETRADateRange other)
		{
			// Copies into the existing _range object instead of replacing it, so a reference
			// obtained earlier from Range stays in step with the control.
			this._range.ImportFrom(other);
			this.PELMETRAReadData();
		}

		/// <summary>
		/// Schreibe Datum-Von Datum-Bis
		/// </summary>
		public void WriteTo(PELMETRADateRange other)
		{
			// Pulls the dropdown values into _range first; without this step, other would receive
			// the range from the last read or handler update.
			this.PELMETRAWriteData();
			other.ImportFrom(this._range);
		}

		/// <summary>
		/// Wählt den Datumsbereich Begin und Ende
		/// </summary>
		public void GetRangeFrom(DateTime yBegin, DateTime yEnd)
		{
			// Replaces _range with a new object, so a range obtained earlier from Range no longer
			// follows this control.
			this._range = new PELMETRADateRange(yBegin, yEnd);
			this.PELMETRAReadData();
		}

		/// <summary>
		/// Schreibt den Datumsberreich Begin und Ende
		/// </summary>
		public void SetRangeTo(ref DateTime yBegin, ref DateTime yEnd)
		{
			this.PELMETRAWriteData();
			yBegin = this._range.Begin;
			yEnd = this._range.End;
		}

		#endregion

		#region PELMETRADataControl
		protected override void OnPELMETRAReadData()
		{
			base.OnPELMETRAReadData();
			this.dddRangeBegin.DateValue = this._range.Begin;
			this.dddRangeEnd.DateValue = this._range.End;
		}

		protected override void OnPELMETRAWriteData()
		{
			base.OnPELMETRAWriteData();
			// Begin is cut to midnight and End is taken from DateValueEndOfDay. For example, a
			// begin picked as 14:30 is stored as 00:00 of the same day. The change handlers below
			// apply the same rule.
			this._range.Begin = this.dddRangeBegin.DateValue.Date;
			this._range.End =  this.dddRangeEnd.DateValueEndOfDay;
		}

		#endregion



		#region Constructor

		public PELMETRADateRangeControl()
		{
			InitializeComponent();
		}
		#endregion

		#region SizeChanged
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// The dropdowns are null until InitializeComponent has run, so size changes raised
			// during construction skip the layout.
			if (null!=this.dddRangeEnd && null!=this.dddRangeBegin)
			{
				this.lblHCaption.Width = this._captionWidth;
				this.lblHEnd.Width = this._spacerWidth;
				this.dddRangeBegin.Width = this._dateWidth;
				this.dddRangeEnd.Width = this._dateWidth;
				// With the default widths the children sit at x = 0, 100, 200 and 210. The control
				// therefore becomes 310 wide and as tall as a dropdown.
				this.Height = this.dddRangeEnd.Height;
				this.Width = this.dddRangeEnd.Right;
			}
		}
		#endregion

		private void dddStartRange_DateValueChanged(object sender, DateValueEventArgs e)
		{
			// While _uiEvents is disabled, a dropdown change does not reach _range; the value is
			// picked up only by the next OnPELMETRAWriteData.
			if (this._uiEvents.Enabled)
			{
				this._range.Begin = e.DateValue.Date;
			}
		}

		private void dddEndRange_DateValueChanged(object sender, DateValueEventArgs e)
		{
			if (this._uiEvents.Enabled)
			{
				this._range.End = e.DateValueEndOfDay;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.lblHEnd = new System.Windows.Forms.Label();
			this.dddRangeBegin = new PELMETRADateDropDown();
			this.dddRangeEnd = new PELMETRADateDropDown();
			this.lblHCaption = new PELMETRALabel();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dddRangeBegin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dddRangeEnd)).BeginInit();
			this.SuspendLayout();
			// 
			// lblHEnd
			// 
			this.lblHEnd.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblHEnd.Location = new System.Drawing.Point(200, 0);
			this.lblHEnd.Name = "lblHEnd";
			this.lblHEnd.Size = new System.Drawing.Size(10, 21);
			this.lblHEnd.TabIndex = 8;
			this.lblHEnd.Text = "-";
			this.lblHEnd.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// dddRangeBegin
			// 
			this.dddRangeBegin.Dock = System.Windows.Forms.DockStyle.Left;
			this.dddRangeBegin.DropDownWidth = 202;
			this.dddRangeBegin.Location = new System.Drawing.Point(100, 0);
			this.dddRangeBegin.Name = "dddRangeBegin";
			this.dddRangeBegin.ShowDayOfWeek = false;
			this.dddRangeBegin.Size = new System.Drawing.Size(100, 21);
			this.dddRangeBegin.TabIndex = 9;
			this.dddRangeBegin.UseWriteProtection = true;
			this.dddRangeBegin.DateValueChanged += new DateValueEventHandler(this.dddStartRange_DateValueChanged);
			// 
			// dddRangeEnd
			// 
			this.dddRangeEnd.Dock = System.Windows.Forms.DockStyle.Left;
			this.dddRangeEnd.DropDownWidth = 202;
			this.dddRangeEnd.Location = new System.Drawing.Point(210, 0);
			this.dddRangeEnd.Name = "dddRangeEnd";
			this.dddRangeEnd.ShowDayOfWeek = false;
			this.dddRangeEnd.Size = new System.Drawing.Size(100, 21);
			this.dddRangeEnd.TabIndex = 7;
			this.dddRangeEnd.UseWriteProtection = true;
			this.dddRangeEnd.DateValueChanged += new DateValueEventHandler(this.dddEndRange_DateValueChanged);
			// 
			// lblHCaption
			// 
			this.lblHCaption.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblHCaption.Location = new System.Drawing.Point(0, 0);
			this.lblHCaption.Name = "lblHCaption";
			this.lblHCaption.Size = new System.Drawing.Size(100, 21);
			this.lblHCaption.TabIndex = 5;
			this.lblHCaption.Text = "<Caption>";
			this.lblHCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// PELMETRADateRangeControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.dddRangeEnd);
			this.Controls.Add(this.lblHEnd);
			this.Controls.Add(this.dddRangeBegin);
			this.Controls.Add(this.lblHCaption);
			this.Name = "PELMETRADateRangeControl";
			this.Size = new System.Drawing.Size(341, 21);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dddRangeBegin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dddRangeEnd)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

	}
}
