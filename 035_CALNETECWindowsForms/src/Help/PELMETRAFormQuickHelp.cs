/*
 * Shows a help window with a caption and read-only text in a rich text box under a menu strip.
 * SetHelpTextPlain stores the form ID, caption and text in fields, then applies them through
 * ReadData, which switches to the UI thread when called from another thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.RTFTextBoxes;

namespace CALNETEC.Windows.Forms.Help
{
	public class PELMETRAFormQuickHelp : PELMETRAFormWithManagedState
	{
		
		public PELMETRAFormQuickHelp() : 
				base()
		{
			this.InitializeComponent();
			if (CALNETECRunMode.Active && ImageListStatifier.HasRegisteredImageListStores)
			{
				this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.DIALOG.Help);
			}
		}
		
		private string _caption = "";
		
		private string _text = "";
		
		private CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRARichTextBox ctlRtfBox;
		
		private CALNETEC.Windows.Forms.Menus.PELMETRAMenuStrip mnuMain;
		
		private IContainer components;
		
		private Panel panelBase;
		public void SetHelpTextPlain(Guid yID, string yCaption, string yText)
		{
			this.PELMETRAFormID = yID;
			this._caption = yCaption;
			this._text = yText;
			this.ReadData();
		}
		
		private void ReadData()
		{
			// Invoke runs ReadData again on the form's own thread, so the fields must already be
			// filled before this check. Windows Forms does not allow setting Text from another
			// thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(this.ReadData));
				return;
			}
			
			this.Text = this._caption;
			this.ctlRtfBox.Text = this._text;
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.panelBase = new System.Windows.Forms.Panel();
			this.ctlRtfBox = new CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRARichTextBox();
			this.mnuMain = new CALNETEC.Windows.Forms.Menus.PELMETRAMenuStrip();
			this.panelBase.SuspendLayout();
			this.SuspendLayout();
			//
			//panelBase
			//
			this.panelBase.Controls.Add(this.ctlRtfBox);
			this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBase.Location = new System.Drawing.Point(0, 24);
			this.panelBase.Name = "panelBase";
			this.panelBase.Padding = new System.Windows.Forms.Padding(4);
			this.panelBase.Size = new System.Drawing.Size(490, 390);
			this.panelBase.TabIndex = 0;
			//
			//ctlRtfBox
			//
			this.ctlRtfBox.BackColor = System.Drawing.SystemColors.Window;
			this.ctlRtfBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ctlRtfBox.BulletIndent = 24;
			this.ctlRtfBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlRtfBox.Location = new System.Drawing.Point(4, 4);
			this.ctlRtfBox.Name = "ctlRtfBox";
			this.ctlRtfBox.NoneEditRegionBackColor = System.Drawing.Color.Empty;
			this.ctlRtfBox.ReadOnly = true;
			this.ctlRtfBox.RightMarginStyle = CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRARichTextBoxRightMarginStyle.LimitToVisibleCore;
			this.ctlRtfBox.ShowSelectionMargin = true;
			this.ctlRtfBox.Size = new System.Drawing.Size(482, 382);
			this.ctlRtfBox.TabIndex = 0;
			this.ctlRtfBox.Text = "";
			//
			//mnuMain
			//
			this.mnuMain.Location = new System.Drawing.Point(0, 0);
			this.mnuMain.Name = "mnuMain";
			this.mnuMain.Size = new System.Drawing.Size(490, 24);
			this.mnuMain.TabIndex = 1;
			this.mnuMain.Text = "Hilfe";
			//
			//PELMETRAFormQuickHelp
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(490, 414);
			this.Controls.Add(this.panelBase);
			this.Controls.Add(this.mnuMain);
			this.MainMenuStrip = this.mnuMain;
			this.Name = "PELMETRAFormQuickHelp";
			this.Text = "PELMETRAFormQuickHelp";
			this.panelBase.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
			
		}
	}
}
