/*
 * A dialog for choosing several entries of a list data source. SetupDialogMultiSelect sets the
 * title, icon and header and footer texts and loads the data source into the selection list. After
 * the dialog closes, SelectedListItems maps the selected rows back to their data items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListControls;

namespace CALNETEC.Windows.Forms.Dialogs
{
	/// <summary>
	/// Dialog that offers the entries of a PELMETRAListDataSource in a selection list; after OK,
	/// SelectedListItems holds the chosen entries.
	/// </summary>
	public class PELMETRADialogSelectFromListDataSource : PELMETRADialogWithValidation
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panelBase;
		private PELMETRASelectionListControl ctlList;
		private CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel lblHeader;
		private CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel lblFooter;

		/// <summary>
		/// ySettingsName names the dialog, and with it its stored settings.
		/// </summary>
		public PELMETRADialogSelectFromListDataSource(string ySettingsName)
			: this()
		{
			// InitializeComponent has already run through this(), so this name replaces the
			// designer name.
			Name = ySettingsName;
		}

		/// <summary>
		/// Private, so outside code must give a settings name.
		/// </summary>
		private PELMETRADialogSelectFromListDataSource()
			: base()
		{
			InitializeComponent();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRASelectionListControl NativeListControl
		{
			get { return ctlList; }
		}

		/// <summary>
		/// Fills the list for a selection of several entries. The icon column is shown only when the
		/// entries have images and NativeListControl.UseIconColumn was not switched off before.
		/// </summary>
		public void SetupDialogMultiSelect(PELMETRAListDataSource yDataSource, string yCaption, string yImageKeyPath, string yHeaderText, string yFooterText)
		{
			Text = string.Format("{0} - {1}", PELMETRADialogBase.DialogHeader, yCaption);
			// An icon is loaded only for a non-empty path while CALNETECRunMode.Active is set.
			if (yImageKeyPath != "" && CALNETECRunMode.Active)
			{
				Icon = ImageListStatifier.GetEnsuredIcon(yImageKeyPath);
			}
			lblHeader.Text = yHeaderText;
			lblFooter.Text = yFooterText;

			// The flag is saved before the data source is set; the &= below keeps the icon column
			// only if it was on both before and after. For example, a column switched off
			// beforehand stays off.
			bool lUseIconColumn = ctlList.UseIconColumn;
			ctlList.MultiSelect = true;
			ctlList.PELMETRASetDataSourceOnly(yDataSource);
			ctlList.UseIconColumn &= lUseIconColumn;
			// Headers are ensured and the list refreshed only after the data source and flags are
			// in place.
			ctlList.PELMETRAColumnHeadersEnsureHeaders(true);
			ctlList.PELMETRARefreshList("SetupDialogMultiSelect");
		}

		/// <summary>
		/// The data items of the selected rows, in list order.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAListDataItem[] SelectedListItems
		{
			get
			{
				List<PELMETRAListDataItem> lItems = new List<PELMETRAListDataItem>();
				foreach (PELMETRASelectionListViewItem lItem in ctlList.PELMETRAGetSelectedItems<PELMETRASelectionListViewItem>())
				{
					// The `as` cast yields null for a row whose item is not a
					// PELMETRAListDataItem, so the array can hold nulls.
					lItems.Add(lItem.SDI as PELMETRAListDataItem);
				}
				return lItems.ToArray();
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

		private void InitializeComponent()
		{
			this.panelBase = new System.Windows.Forms.Panel();
			this.ctlList = new CALNETEC.Windows.Forms.ListControls.PELMETRASelectionListControl();
			this.lblHeader = new CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel();
			this.lblFooter = new CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel();
			this.panelBase.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBase
			// 
			this.panelBase.Controls.Add(this.ctlList);
			this.panelBase.Controls.Add(this.lblHeader);
			this.panelBase.Controls.Add(this.lblFooter);
			this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBase.Location = new System.Drawing.Point(0, 0);
			this.panelBase.Name = "panelBase";
			this.panelBase.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panelBase.Size = new System.Drawing.Size(472, 322);
			this.panelBase.TabIndex = 0;
			// 
			// ctlList
			// 
			this.ctlList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlList.Location = new System.Drawing.Point(4, 12);
			this.ctlList.Name = "ctlList";
			this.ctlList.Size = new System.Drawing.Size(464, 298);
			this.ctlList.TabIndex = 1;
			this.ctlList.UseIconColumn = true;
			// 
			// lblHeader
			// 
			this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblHeader.Location = new System.Drawing.Point(4, 4);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Padding = new System.Windows.Forms.Padding(4);
			this.lblHeader.Size = new System.Drawing.Size(464, 8);
			this.lblHeader.TabIndex = 0;
			// 
			// lblFooter
			// 
			this.lblFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lblFooter.Location = new System.Drawing.Point(4, 310);
			this.lblFooter.Name = "lblFooter";
			this.lblFooter.Padding = new System.Windows.Forms.Padding(4);
			this.lblFooter.Size = new System.Drawing.Size(464, 8);
			this.lblFooter.TabIndex = 2;
			// 
			// PELMETRADialogSelectFromListDataSource
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(472, 354);
			this.Controls.Add(this.panelBase);
			this.Name = "PELMETRADialogSelectFromListDataSource";
			this.Controls.SetChildIndex(this.panelBase, 0);
			this.panelBase.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
