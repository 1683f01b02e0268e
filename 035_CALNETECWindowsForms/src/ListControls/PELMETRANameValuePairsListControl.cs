/*
 * Lists name/value pairs read-only in a two-column grid with no context menu or toolstrip. The
 * constructor builds the NAME and VALUE columns from a throwaway
 * PELMETRANameValuePairListViewItem, whose ApplyColumnHeaders defines them. The Add overloads all
 * end in the single IE2KNameValuePair overload, which creates items through the overridable
 * OnPELMETRACreateNameValuePairListViewItem, as does PELMETRASetNameValuePairs. Each item keeps
 * its pair in Tag, and OnRefreshEffectiveFromTag turns it into the icon, the name text and the
 * value subitem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.ListControls
	{
	/// <summary>
	/// Ein Listcontrol zum Anzeigen von Name-Wert-Paaren.
	/// 
	/// + CALNETEC-OA-02
	/// </summary>
	public class PELMETRANameValuePairsListControl : PELMETRAListControl
		{
		// Design-Properties
		//-------------------
		private string _columnHeaderName = "Name";
		/// <summary>
		/// The constructor creates the column as "Name"; this property renames it later through the
		/// NAME key. The null checks let the setter run before the list view or its headers exist.
		/// </summary>
		[Browsable(true), DefaultValue("Name"), Category("PELMETRANameValuePairsListControl"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("Column-Header-Text der ersten Spalte")]
		public string ColumnHeaderName
			{
			get { return _columnHeaderName; }
			set
				{
				_columnHeaderName = value;
				if (ListView != null && ListView.PELMETRAColumnHeaders != null)
					{
					PELMETRAListViewColumnHeader lColName = ListView.PELMETRAColumnHeaders[PELMETRANameValuePairListViewItem.CH_NAME];
					if (lColName != null)
						{
						lColName.Text = value;
						}
					}
				}
			}

		private string _columnHeaderValue = "Wert";
		[Browsable(true), DefaultValue("Wert"), Category("PELMETRANameValuePairsListControl"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("Column-Header-Text der zweiten Spalte")]
		public string ColumnHeaderValue
			{
			get { return _columnHeaderValue; }
			set
				{
				_columnHeaderValue = value;
				if (ListView != null && ListView.PELMETRAColumnHeaders != null)
					{
					PELMETRAListViewColumnHeader lColValue = ListView.PELMETRAColumnHeaders[PELMETRANameValuePairListViewItem.CH_VALUE];
					if (lColValue != null)
						{
						lColValue.Text = value;
						}
					}
				}
			}

		/// <summary>
		/// Defaults to 150, the same width ApplyColumnHeaders uses when the column is created. A
		/// new value is written straight to the existing NAME column.
		/// </summary>
		private int _columnHeaderNameWidth = 150;
		[Browsable(true), DefaultValue(150), Category("PELMETRANameValuePairsListControl"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("Länge der ersten Spalte")]
		public int ColumnHeaderNameWidth
			{
			get { return _columnHeaderNameWidth; }
			set
				{
				_columnHeaderNameWidth = value;
				if (ListView != null && ListView.PELMETRAColumnHeaders != null)
					{
					PELMETRAListViewColumnHeader lColName = ListView.PELMETRAColumnHeaders[PELMETRANameValuePairListViewItem.CH_NAME];
					if (lColName != null)
						{
						lColName.Width = value;
						}
					}
				}
			}

		// Ctor
		//------
		public PELMETRANameValuePairsListControl()
			{
			InitializeComponent();

			// Only when CALNETECRunMode.Active is true is the control configured and are the
			// columns created.
			if (CALNETECRunMode.Active)
				{
				//---------
				// Design
				//---------
				this.UseImageCache = true;
				this.MultiSelect = false;
				this.PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.None;
				this.PELMETRAConfig.CustomizePossible = false;
				this.PELMETRAConfig.Details.Possible = false;
				this.PELMETRAConfig.SimpleToolstripVisible = false;
				this.PELMETRAConfig.SingleSelectManipulations.Delete.Warning = false;

				// The item is built with a null pair only so that its ApplyColumnHeaders can add
				// the NAME and VALUE columns. It is not added to the list.
				PELMETRANameValuePairListViewItem lItem = new PELMETRANameValuePairListViewItem(null);
				PELMETRAApplyColumnHeadersFrom(lItem, true);
				ListView.GridLines = true;
				}
			}

		// protected
		//-----------
		protected virtual PELMETRANameValuePairListViewItem OnPELMETRACreateNameValuePairListViewItem(IE2KNameValuePair yNVP)
			{
			return new PELMETRANameValuePairListViewItem(yNVP);
			}

		public PELMETRANameValuePairListViewItem PELMETRAAddNameValuePair(IE2KNameValuePair yNVP)
			{
			// Returns the added item as PELMETRANameValuePairListViewItem; the result is null if
			// the added item is not of that type.
			return PELMETRAAddListViewItem(OnPELMETRACreateNameValuePairListViewItem(yNVP)) as PELMETRANameValuePairListViewItem;
			}

		public PELMETRANameValuePairListViewItem PELMETRAAddNameValuePair(string yName, string yValue, params object[] yArgs)
			{
			// The value is treated as a format string only when arguments are passed, so braces in
			// a plain value are kept as typed. Example: ("Size", "{0} KB", 12) stores "12 KB".
			if (yArgs.Length > 0)
				{
				return PELMETRAAddNameValuePair(new PELMETRANameValuePair(yName, string.Format(yValue, yArgs)));
				}
			else
				{
				return PELMETRAAddNameValuePair(new PELMETRANameValuePair(yName, yValue));
				}
			}

		public PELMETRANameValuePairListViewItem PELMETRAAddNameValuePair(string yName, object yValue)
			{
			// A null value is shown as the text "<NULL>"; any other value is shown through its
			// ToString.
			if (yValue == null)
				return PELMETRAAddNameValuePair(new PELMETRANameValuePair(yName, "<NULL>"));
			else
				return PELMETRAAddNameValuePair(new PELMETRANameValuePair(yName, yValue.ToString()));
			}

		public void PELMETRASetNameValuePairs(IEnumerable<IE2KNameValuePair> yNameValuePairs)
			{
			// Replaces the content: the list is cleared, then every pair is turned into an item
			// and all are added in one bulk call.
			PELMETRAClearList();
			List<PELMETRANameValuePairListViewItem> lAdds = new List<PELMETRANameValuePairListViewItem>();
			foreach (IE2KNameValuePair yNameValue in yNameValuePairs)
				{
				lAdds.Add(OnPELMETRACreateNameValuePairListViewItem(yNameValue));
				}
			PELMETRABulkAddItems(lAdds);
			}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
			{
			if (disposing)
				{
				if(components != null)
					{
					components.Dispose();
					}
				}
			base.Dispose( disposing );
			}
		
		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemEditor itemEditor;

		private void InitializeComponent()
			{
            this.components = new System.ComponentModel.Container();
            this.itemEditor = new CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemEditor(this.components);
            this.panelContents.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelListe
            // 
            this.panelListe.Size = new System.Drawing.Size(328, 74);
            // 
            // panelDetails
            // 
            this.panelDetails.Location = new System.Drawing.Point(0, 77);
            this.panelDetails.Size = new System.Drawing.Size(328, 165);
            // 
            // panelHeader
            // 
            this.panelHeader.Size = new System.Drawing.Size(328, 0);
            // 
            // panelContents
            // 
            this.panelContents.Size = new System.Drawing.Size(328, 242);
            // 
            // PELMETRADictionaryListControl
            // 
            this.Name = "PELMETRADictionaryListControl";
            this.Size = new System.Drawing.Size(356, 242);
            this.panelContents.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

			}
		#endregion
		}

	[Serializable]
	public class PELMETRANameValuePairListViewItem : PELMETRAListViewItem
		{
		public const string CH_NAME = "NAME";
		public const string CH_VALUE = "VALUE";

		/// <summary>
		/// Image key for every item; subclasses override it to show another icon.
		/// </summary>
		protected virtual string OnGetImageKeyName()
			{
			return PELMETRAImageNames.COMMON.Options;
			}

		/// <summary>
		/// The pair is kept in Tag; this returns null when Tag holds anything else.
		/// </summary>
		public IE2KNameValuePair NVP
			{
			get { return Tag as IE2KNameValuePair; }
			}

		public PELMETRANameValuePairListViewItem(IE2KNameValuePair yNVP)
			{
			Tag = yNVP;
			}

		public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
			{
			// Defines the two columns: NAME with a fixed width of 150 and VALUE sized by the list
			// view, both unsorted.
			yLCB.PELMETRAAddColumnHeader(CH_NAME, "Name", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None);
			yLCB.PELMETRAAddColumnHeader(CH_VALUE, "Wert", 30, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.None);
			}

		public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
			{
			// Rebuilds the visible cells from the pair in Tag: the name goes into the item text
			// and the value is added as a subitem. The out flag is set to true and the method
			// returns true.
			this.ImageKeyPath = OnGetImageKeyName();
			this.Text = NVP.Name;
			this.Add(NVP.Value);

			yClearInternalSubItemsAfterwards = true;
			return true;
			}
		}
	}
