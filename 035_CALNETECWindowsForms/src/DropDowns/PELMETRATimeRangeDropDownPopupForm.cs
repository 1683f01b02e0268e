/*
 * Shows a popup for editing a time range, with separate date and time drop-downs for its start and
 * end. The constructor fills them from the source drop-down's Beginn and Ende. OK joins each date
 * with its time and calls the source's SetRange with both values, then closes. Cancel closes
 * without writing anything. While a nested date drop-down has its own popup open, closing this
 * form on leave is switched off, and it is switched back on when that popup closes.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.DropDowns
{
  public class PELMETRATimeRangeDropDownPopupForm : CALNETEC.Windows.Forms.DropDowns.PELMETRADropDownPopupFormBase
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label lblVon;
    private System.Windows.Forms.Label lblBis;
    private PELMETRADateDropDown dddVon;
    private PELMETRADateDropDown dddBis;
    private PELMETRATimeDropDown tddVon;
    private PELMETRATimeDropDown tddBis;
    private System.Windows.Forms.Panel panelBase;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOK;

    private PELMETRATimeRangeDropDown SourceDropDown
    {
      // This is null if the base stored a source that is not a time-range drop-down.
      get { return _sourceDropDown as PELMETRATimeRangeDropDown; }
    }

    public PELMETRATimeRangeDropDownPopupForm(PELMETRATimeRangeDropDown ySourceDropDown)
      : base(ySourceDropDown)
    {
      InitializeComponent();

      // The day-of-week setting is copied only once, when the form is built.
      this.dddVon.ShowDayOfWeek = this.SourceDropDown.ShowDayOfWeek;
      this.dddBis.ShowDayOfWeek = this.SourceDropDown.ShowDayOfWeek;

      this.dddVon.DateValue = this.SourceDropDown.Beginn.Date;
      this.tddVon.TimeValue = this.SourceDropDown.Beginn.TimeOfDay;

      this.dddBis.DateValue = this.SourceDropDown.Ende.Date;
      this.tddBis.TimeValue = this.SourceDropDown.Ende.TimeOfDay;
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      // Each date at midnight plus its time gives one point: start 22:00 and end 01:00 on the next
      // date make a three-hour range.
      this.SourceDropDown.SetRange(this.dddVon.DateValue.Add(this.tddVon.TimeValue), this.dddBis.DateValue.Add(this.tddBis.TimeValue));
      this.CloseDropDown();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      this.CloseDropDown();
    }

    private void dddVon_PELMETRABeforeDropDownFormOpening(object sender, EventArgs e)
    {
      // Without this, moving focus into the nested calendar popup would close this form on leave.
      if( _closeOnLeave.Enabled)
        _closeOnLeave.PushDisable();
    }

    private void dddBis_PELMETRABeforeDropDownFormOpening(object sender, EventArgs e)
    {
      if (_closeOnLeave.Enabled)
        _closeOnLeave.PushDisable();
    }

    private void dddVon_PELMETRAAfterDropDownFormClosed(object sender, EventArgs e)
    {
      // Undoes the disable pushed when the nested popup opened.
      _closeOnLeave.PopDisable();
    }

    private void dddBis_PELMETRAAfterDropDownFormClosed(object sender, EventArgs e)
    {
      _closeOnLeave.PopDisable();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.lblVon = new System.Windows.Forms.Label();
      this.lblBis = new System.Windows.Forms.Label();
      this.dddVon = new CALNETEC.Windows.Forms.DropDowns.PELMETRADateDropDown();
      this.dddBis = new CALNETEC.Windows.Forms.DropDowns.PELMETRADateDropDown();
      this.tddVon = new CALNETEC.Windows.Forms.DropDowns.PELMETRATimeDropDown();
      this.tddBis = new CALNETEC.Windows.Forms.DropDowns.PELMETRATimeDropDown();
      this.panelBase = new System.Windows.Forms.Panel();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOK = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.dddVon)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.dddBis)).BeginInit();
      this.panelBase.SuspendLayout();
      this.SuspendLayout();
      // 
      // lblVon
      // 
      this.lblVon.AutoSize = true;
      this.lblVon.Location = new System.Drawing.Point(5, 19);
      this.lblVon.Name = "lblVon";
      this.lblVon.Size = new System.Drawing.Size(29, 13);
      this.lblVon.TabIndex = 0;
      this.lblVon.Text = "Von:";
      this.lblVon.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lblBis
      // 
      this.lblBis.AutoSize = true;
      this.lblBis.Location = new System.Drawing.Point(5, 43);
      this.lblBis.Name = "lblBis";
      this.lblBis.Size = new System.Drawing.Size(24, 13);
      this.lblBis.TabIndex = 3;
      this.lblBis.Text = "Bis:";
      this.lblBis.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // dddVon
      // 
      this.dddVon.BackColor = System.Drawing.Color.Transparent;
      this.dddVon.Location = new System.Drawing.Point(37, 16);
      this.dddVon.Name = "dddVon";
      this.dddVon.Size = new System.Drawing.Size(109, 21);
      this.dddVon.TabIndex = 1;
      this.dddVon.PELMETRABeforeDropDownFormOpening += new System.EventHandler(this.dddVon_PELMETRABeforeDropDownFormOpening);
      this.dddVon.PELMETRAAfterDropDownFormClosed += new System.EventHandler(this.dddVon_PELMETRAAfterDropDownFormClosed);
      // 
      // dddBis
      // 
      this.dddBis.BackColor = System.Drawing.Color.Transparent;
      this.dddBis.Location = new System.Drawing.Point(37, 40);
      this.dddBis.Name = "dddBis";
      this.dddBis.Size = new System.Drawing.Size(109, 21);
      this.dddBis.TabIndex = 4;
      this.dddBis.PELMETRABeforeDropDownFormOpening += new System.EventHandler(this.dddBis_PELMETRABeforeDropDownFormOpening);
      this.dddBis.PELMETRAAfterDropDownFormClosed += new System.EventHandler(this.dddBis_PELMETRAAfterDropDownFormClosed);
      // 
      // tddVon
      // 
      this.tddVon.Location = new System.Drawing.Point(152, 16);
      this.tddVon.Name = "tddVon";
      this.tddVon.Size = new System.Drawing.Size(72, 21);
      this.tddVon.TabIndex = 2;
      // 
      // tddBis
      // 
      this.tddBis.Location = new System.Drawing.Point(152, 40);
      this.tddBis.Name = "tddBis";
      this.tddBis.Size = new System.Drawing.Size(72, 21);
      this.tddBis.TabIndex = 5;
      // 
      // panelBase
      // 
      this.panelBase.BackColor = System.Drawing.SystemColors.Window;
      this.panelBase.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panelBase.Controls.Add(this.btnCancel);
      this.panelBase.Controls.Add(this.btnOK);
      this.panelBase.Controls.Add(this.dddVon);
      this.panelBase.Controls.Add(this.tddBis);
      this.panelBase.Controls.Add(this.tddVon);
      this.panelBase.Controls.Add(this.dddBis);
      this.panelBase.Controls.Add(this.lblVon);
      this.panelBase.Controls.Add(this.lblBis);
      this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelBase.Location = new System.Drawing.Point(0, 0);
      this.panelBase.Name = "panelBase";
      this.panelBase.Size = new System.Drawing.Size(235, 104);
      this.panelBase.TabIndex = 0;
      // 
      // btnCancel
      // 
      this.btnCancel.Location = new System.Drawing.Point(150, 72);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 21);
      this.btnCancel.TabIndex = 7;
      this.btnCancel.Text = "Abbruch";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // btnOK
      // 
      this.btnOK.Location = new System.Drawing.Point(72, 72);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(75, 21);
      this.btnOK.TabIndex = 6;
      this.btnOK.Text = "Ok";
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // PELMETRATimeRangeDropDownPopupForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.ClientSize = new System.Drawing.Size(235, 104);
      this.Controls.Add(this.panelBase);
      this.Name = "PELMETRATimeRangeDropDownPopupForm";
      this.Text = "PELMETRATimeRangeDropDownPopupForm";
      ((System.ComponentModel.ISupportInitialize)(this.dddVon)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.dddBis)).EndInit();
      this.panelBase.ResumeLayout(false);
      this.panelBase.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
