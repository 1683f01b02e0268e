/*
 * Base expander panel for one filter in a filter layout. A subclass can override
 * OnPELMETRAGetFilterVerbalized to describe its current restriction. From that text the panel
 * derives whether the filter is active and whether it is active while the panel is collapsed,
 * which is shown by selecting the caption label. The same text feeds the tooltip and the menu
 * text. When the filter data changes, the subclass calls OnPELMETRARaisePanelFilterDataChanged;
 * unless _uiEvents is disabled, this sets FilterDataChangedOccurred and raises
 * PELMETRAPanelFilterDataChanged. Layout defaults are kept separately and applied by
 * PELMETRAResetLayoutToDefaults, and the panel height is pinned to the height of a ComboBox.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Collapsibles;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.FilterControls
{
	public class PELMETRAFilterExpanderPanel : PELMETRAExpanderPanel
	{
		/// <summary>
		/// Per-instance key under which handlers are kept in the component's Events list. The add
		/// and remove accessors, IsHooked and Raise must all use this same object.
		/// </summary>
		private object _eventKeyPELMETRAPanelFilterDataChanged = new object();

		#region Events
		public event PELMETRAFilterPanelNotificationEventHandler PELMETRAPanelFilterDataChanged
		{
			add { this.Events.AddHandler(this._eventKeyPELMETRAPanelFilterDataChanged, value); }
			remove { this.Events.RemoveHandler(this._eventKeyPELMETRAPanelFilterDataChanged, value); }
		}
		/// <summary>
		/// Event: Wird aufgerufen, wenn sich die Daten des Panels geaendern haben.
		/// </summary>
		/// 
		/// <value>Hookup: PELMETRAPanelFilterDataChanged += new PELMETRAFilterPanelNotificationEventHandler(xxx);</value>
		protected bool IsHookedPELMETRAPanelFilterDataChanged()
		{
			return (null != this.Events[this._eventKeyPELMETRAPanelFilterDataChanged]);
		}
		protected void RaisePELMETRAPanelFilterDataChanged(object ySender, PELMETRAFilterPanelNotificationEventArgs yArgs)
		{
			// Reads the combined delegate from Events; when no handler is hooked, nothing is
			// called.
			PELMETRAFilterPanelNotificationEventHandler ev = this.Events[this._eventKeyPELMETRAPanelFilterDataChanged] as PELMETRAFilterPanelNotificationEventHandler;
			if (ev != null)
				ev(ySender, yArgs);
		}
		#endregion

		#region PublicProperties
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Padding Margin
		{
			get
			{
				// Always reports a one-pixel margin, and values assigned to Margin are dropped.
				return new Padding(1);
			}
			set
			{
				// akzeptiere Anweisung nicht!
			}

		}
		#endregion

		#region Private Hidden Properties
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private PELMETRAFilterLayoutPanel LayoutParent
		{
			get
			{
				// Null when the panel is not hosted directly in a PELMETRAFilterLayoutPanel.
				return this.Parent as PELMETRAFilterLayoutPanel;
			}
		}
		#endregion


		#region PublicHidden Properties: Expanded, DefaultWidth, DefaultCaptionWidth, DefaultAvailable, DefaultExpanded
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Expanded
		{
			get	{	return (this.State == PELMETRACollapsibleState.Expanded);}
			// Setting false maps to CollapsedNoContentDisplay. Reading returns true only for the
			// Expanded state, so every collapsed variant reads as false.
			set	{	this.State =  value  ? PELMETRACollapsibleState.Expanded: PELMETRACollapsibleState.CollapsedNoContentDisplay;}
		}

		#region DefaultContentLength (Breite es Pasnels wenn eingeklappt)
		private int _defaultContentLength = 150;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int DefaultContentLength
		{
			get	{	return this._defaultContentLength;}
			set	{	this._defaultContentLength = value;}
		}
		#endregion

		/// <summary>
		/// Has no initial value, so it is 0 until assigned, and PELMETRAResetLayoutToDefaults then
		/// applies 0 as CaptionLength.
		/// </summary>
		private int _defaultCaptionLength;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int DefaultCaptionLength
		{
			get	{	return this._defaultCaptionLength;}
			set	{	this._defaultCaptionLength = value;}
		}

		private bool _defaultAvailable = true;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DefaultAvailable
		{
			get	{	return this._defaultAvailable;}
			set	{	this._defaultAvailable = value;}
		}

		private bool _defaultExpanded = true;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DefaultExpanded
		{
			get	{	return this._defaultExpanded;}
			set	{	this._defaultExpanded = value;}
		}
		#endregion

		#region ResetLayoutToDefaults
		public void PELMETRAResetLayoutToDefaults()
		{
			// Resets only these four layout values; the filter contents and
			// FilterDataChangedOccurred are left unchanged.
			this.CaptionLength = this.DefaultCaptionLength;
			this.ContentLength = this.DefaultContentLength;
			this.Expanded = this.DefaultExpanded;
			this.Available = this.DefaultAvailable;
		}
		#endregion

		#region Filter -Properties
		private bool _filterDataChangedOccurred;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FilterDataChangedOccurred
		{
			get {return this._filterDataChangedOccurred;}
			set {this._filterDataChangedOccurred = value;}
		}



		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsFilterActive
		{
			get
			{
				// Any non-empty description counts as active, including whitespace; a panel that
				// is not Available is never active.
				return this.Available && this.OnPELMETRAGetFilterVerbalized() != "";
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsFilterActiveHidden
		{
			get
			{
				// True when a restriction is in force but the panel is folded, so the user cannot
				// see it.
				return !this.IsExpanded && this.IsFilterActive;
			}
		}

		protected virtual string OnPELMETRAGetFilterVerbalized()
		{
			return "";
		}


		protected override void OnPELMETRAPanelStateChanged()
		{
			base.OnPELMETRAPanelStateChanged();
			// Refreshes the caption highlight on every state change, so a collapsed panel with an
			// active filter is marked.
			this.lblCaption.Selected = this.IsFilterActiveHidden;
		}

		protected override string OnPELMETRAGetTooltipText()
		{
			// Example: a visible, collapsed panel with an empty description yields "Filter:\t<base
			// text>\r\nStatus:\taktiv,reduziert\r\nDerzeit:\t<keine Einschränkung>". A hidden
			// panel gets the status inaktiv and no Derzeit line.
			string sToolTip = "Filter:\t" + base.OnPELMETRAGetTooltipText();
			string sStatus = "aktiv";
			if (!this.Visible)
			{
				sStatus = "inaktiv";
			}
			else 
			{
				if (!this.IsExpanded)
				{
					sStatus = sStatus + ",reduziert";
				}
			}
			sToolTip = sToolTip + "\r\nStatus:\t" + sStatus;
			if (this.Visible)
			{
				string sFilter = this.OnPELMETRAGetFilterVerbalized();
				if (StringHelpers.IsNullOrEmptyTrimmed(sFilter))
				{
					sFilter = "<keine Einschränkung>";
				}
				sToolTip = sToolTip + "\r\nDerzeit:\t" + sFilter;
			}
			return sToolTip;
		}

		public string GetMenuItemTextEffektiv()
		{
			// Follows the same status rules as the tooltip, but on one line. Example: a visible,
			// expanded panel with an empty description gives TooltipText + "(aktiv),<keine
			// Einschränkung>".
			string sToolTip = this.TooltipText;
			string sStatus = "aktiv";
			if (!this.Visible)
			{
				sStatus = "inaktiv";
			}
			else 
			{
				if (!this.IsExpanded)
				{
					sStatus = sStatus + ",reduziert";
				}
			}
			sToolTip = sToolTip + "(" + sStatus + ")";
			if (this.Visible)
			{
				string sFilter = this.OnPELMETRAGetFilterVerbalized();
				if (StringHelpers.IsNullOrEmptyTrimmed(sFilter))
				{
					sFilter = "keine Einschränkung";
				}
				sToolTip = sToolTip + ",<" + sFilter + ">";
			}
			return sToolTip;
		}

		public virtual void OnPELMETRARaisePanelFilterDataChanged(
			Control ySender ,
			PELMETRANotificationEventType yNotification)
		{
			// While _uiEvents is disabled, changes are neither flagged nor announced. The panel
			// itself is the event sender, and ySender travels inside the event args.
			if (this._uiEvents.Enabled)
			{
				this.FilterDataChangedOccurred = true;
				this.RaisePELMETRAPanelFilterDataChanged(
					this,
					new PELMETRAFilterPanelNotificationEventArgs(
					this,
					ySender,
					yNotification));
			}
		}
		#endregion

		#region private Variables

		/// <summary>
		/// Zentrale Verwaltung für Steuerungsevents
		/// </summary>
		protected StatusStack _uiEvents = new StatusStack();
		#endregion

		#region Constructor
		public PELMETRAFilterExpanderPanel()
		{
		}

		public PELMETRAFilterExpanderPanel(
			string yName
			, string yCaption
			, int yCaptionLength
			, int yContentLength
			, string yImageKeyPath
			, string yToolTipText,
				Control yContentControl)
			: base(yName, yCaption, yCaptionLength, yContentLength, yImageKeyPath, yToolTipText, yContentControl)
		{
		}
		#endregion

		#region Scaling
		/// <summary>
		/// -1 marks the ComboBox height as not yet measured.
		/// </summary>
		private int _scaledheight = -1;
		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(this.lblCaption)).BeginInit();
			this.SuspendLayout();
			// 
			// PELMETRAFilterExpanderPanel
			// 
			this.Name = "PELMETRAFilterExpanderPanel";
			((System.ComponentModel.ISupportInitialize)(this.lblCaption)).EndInit();
			this.ResumeLayout(false);

		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			
			// Every size change resets the height, so callers can change only the width. The
			// nested size change this raises finds the height already equal.
			this.Height = this.ScaledHeight;
		}

		private int ScaledHeight
		{
			get
			{
				if (this._scaledheight == -1)
				{
					// A throwaway ComboBox supplies the height. It is measured once per panel,
					// cached in _scaledheight and disposed at once.
					ComboBox cmb = new ComboBox();
					this._scaledheight = cmb.Height;
					cmb.Dispose();
				}
				return this._scaledheight;
			}
		}
		#endregion
	}

	#region FilterPanelEventArgs !
	[Serializable()]
	public class PELMETRAFilterPanelEventArgs : EventArgs
	{
		#region Constructor
		public PELMETRAFilterPanelEventArgs(
			PELMETRAFilterExpanderPanel yPanel)
		{
			this._panel = yPanel;
		}
		#endregion

		#region Private Variables
		private PELMETRAFilterExpanderPanel _panel;
		#endregion

		#region Public Properties
		public PELMETRAFilterExpanderPanel Panel
		{
			get
			{
				return this._panel;
			}
			set
			{
				this._panel = value;
			}
		}
		#endregion
	}
	#endregion

	#region FilterPanelNotificationEventArgs !
	[Serializable]
	public class PELMETRAFilterPanelNotificationEventArgs : PELMETRANotificationEventArgs
	{
		public PELMETRAFilterPanelNotificationEventArgs(
			PELMETRAFilterExpanderPanel yPanel,
			Control ySender,
			PELMETRANotificationEventType yNotification)
			: base(ySender, yNotification, "")
		{
			this._panel = yPanel;
		}

		private PELMETRAFilterExpanderPanel _panel;
		public PELMETRAFilterExpanderPanel Panel
		{
			get
			{
				return this._panel;
			}
			set
			{
				this._panel = value;
			}
		}
	}
	#endregion

}
