using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Navigation
{
	/// <summary>
	/// Benutzersteuerelement <c>PELMETRASideNavigationControl</c> stellt eine Navigationssteuerelement auf der linken Seite oder am Rand eines Formulars dar.
	/// Im PELMETRASideNavigationControl werden Panels erzeugt, jedes Panel für einen Menüeintrag.
	/// </summary>
	public class PELMETRASideNavigationControl : PELMETRAFoundationControl
	{
		private IContainer components;

		private bool _useSmallImages;

		private bool _autoOpenOnClick;

		private bool _autoOpenOnSelect;

		/// <summary>
		/// Each event uses its own key object in the inherited Events list, so handlers are stored
		/// only when subscribed.
		/// </summary>
		private object _eventKeyNavigationPanelGetContents = new object();

		private object _eventKeyNavigationPanelClicked = new object();

		private object _eventKeyNavigationPanelSelectionChanged = new object();

		private object _eventKeyNavigationPanelExpanded = new object();

		private object _eventKeyNavigationPanelCollapsed = new object();

		private string _lastExpandedPanelName = "";

		[Category("WCNNavigationPanel")]
		public event PELMETRASideNavigationPanelEventHandler NavigationPanelCollapsed
		{
			add
			{
				base.Events.AddHandler(_eventKeyNavigationPanelCollapsed, value);
			}
			remove
			{
				base.Events.RemoveHandler(_eventKeyNavigationPanelCollapsed, value);
			}
		}

		protected bool IsHookedNavigationPanelCollapsed()
		{
			return base.Events[_eventKeyNavigationPanelCollapsed] != null;
		}

		private void RaiseNavigationPanelCollapsed(object ySender, PELMETRASideNavigationPanelEventArgs yArgs)
		{
			(base.Events[_eventKeyNavigationPanelCollapsed] as PELMETRASideNavigationPanelEventHandler)?.Invoke(ySender, yArgs);
		}

		[Category("WCNNavigationPanel")]
		public event PELMETRASideNavigationPanelEventHandler NavigationPanelExpanded
		{
			add
			{
				base.Events.AddHandler(_eventKeyNavigationPanelExpanded, value);
			}
			remove
			{
				base.Events.RemoveHandler(_eventKeyNavigationPanelExpanded, value);
			}
		}

		protected bool IsHookedNavigationPanelExpanded()
		{
			return base.Events[_eventKeyNavigationPanelExpanded] != null;
		}

		private void RaiseNavigationPanelExpanded(object ySender, PELMETRASideNavigationPanelEventArgs yArgs)
		{
			(base.Events[_eventKeyNavigationPanelExpanded] as PELMETRASideNavigationPanelEventHandler)?.Invoke(ySender, yArgs);
		}

		[Category("WCNNavigationPanel")]
		public event PELMETRASideNavigationPanelEventHandler NavigationPanelSelectionChanged
		{
			add
			{
				base.Events.AddHandler(_eventKeyNavigationPanelSelectionChanged, value);
			}
			remove
			{
				base.Events.RemoveHandler(_eventKeyNavigationPanelSelectionChanged, value);
			}
		}

		protected bool IsHookedNavigationPanelSelectionChanged()
		{
			return base.Events[_eventKeyNavigationPanelSelectionChanged] != null;
		}

		private void RaiseNavigationPanelSelectionChanged(object ySender, PELMETRASideNavigationPanelEventArgs yArgs)
		{
			(base.Events[_eventKeyNavigationPanelSelectionChanged] as PELMETRASideNavigationPanelEventHandler)?.Invoke(ySender, yArgs);
		}

		[Category("WCNNavigationPanel")]
		public event PELMETRASideNavigationPanelEventHandler NavigationPanelClicked
		{
			add
			{
				base.Events.AddHandler(_eventKeyNavigationPanelClicked, value);
			}
			remove
			{
				base.Events.RemoveHandler(_eventKeyNavigationPanelClicked, value);
			}
		}

		protected bool IsHookedNavigationPanelClicked()
		{
			return base.Events[_eventKeyNavigationPanelClicked] != null;
		}

		private void RaiseNavigationPanelClicked(object ySender, PELMETRASideNavigationPanelEventArgs yArgs)
		{
			(base.Events[_eventKeyNavigationPanelClicked] as PELMETRASideNavigationPanelEventHandler)?.Invoke(ySender, yArgs);
		}

		[Category("WCNNavigationPanel")]
		public event PELMETRASideNavigationPanelEventHandler NavigationPanelGetContents
		{
			add
			{
				base.Events.AddHandler(_eventKeyNavigationPanelGetContents, value);
			}
			remove
			{
				base.Events.RemoveHandler(_eventKeyNavigationPanelGetContents, value);
			}
		}

		protected bool IsHookedNavigationPanelGetContents()
		{
			return base.Events[_eventKeyNavigationPanelGetContents] != null;
		}

		private void RaiseNavigationPanelGetContents(object ySender, PELMETRASideNavigationPanelEventArgs yArgs)
		{
			(base.Events[_eventKeyNavigationPanelGetContents] as PELMETRASideNavigationPanelEventHandler)?.Invoke(ySender, yArgs);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal PELMETRAToolTip ToolTip => toolTip;

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		[Category("PELMETRASideNavigationControl")]
		public bool UseSmallImages
		{
			get
			{
				return _useSmallImages;
			}
			set
			{
				_useSmallImages = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AutoOpenOnClick
		{
			get
			{
				return _autoOpenOnClick;
			}
			set
			{
				_autoOpenOnClick = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AutoOpenOnSelect
		{
			get
			{
				return _autoOpenOnSelect;
			}
			set
			{
				_autoOpenOnSelect = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string LastExpandedPanelName
		{
			get
			{
				return _lastExpandedPanelName;
			}
			set
			{
				_lastExpandedPanelName = value;
			}
		}

		/// <summary>
		/// Öffnet das Panel, das als Letztes geöffnet war.
		/// </summary>
		public void RestoreLastExpandedPanel()
		{
			// An empty name means no panel was open; a name with no matching panel is ignored.
			if (_lastExpandedPanelName != "")
			{
				PELMETRASideNavigationPanel panel = this[_lastExpandedPanelName];
				panel?.Expand();
			}
		}

		/// <summary>
		///   Methode <c>[WCNNavigationPanel]</c> liefert anhand des angegebenen Namens den zugehörigen Panel.
		/// </summary>
		/// <param name="yName">Name</param>
		/// <returns>Panel mit zugehörigem Namen</returns>
		public PELMETRASideNavigationPanel this[string yName] => GetPanel(yName);

		/// <summary>
		///   Methode <c>[WCNNavigationPanel]</c> liefert anhand des angegebenen Namens den zugehörigen Panel.
		/// </summary>
		/// <param name="yName">Name</param>
		/// <returns>Panel mit zugehörigem Namen</returns>
		public PELMETRASideNavigationPanel GetPanel(string yName)
		{
			// Only direct child controls that are side navigation panels are searched; the first
			// panel with an exact name match is returned, otherwise null.
			foreach (Control item in base.Controls)
			{
				if (item is PELMETRASideNavigationPanel panel && panel.Name == yName)
				{
					return panel;
				}
			}
			return null;
		}

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="PELMETRASideNavigationControl">PELMETRASideNavigationControl</see>-Klasse.
		/// </summary>
		public PELMETRASideNavigationControl()
		{
			//Wird für den Windows Form-Designer benötigt.
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// Runs only on an explicit Dispose call, not from the finalizer path, and disposes the panels
			// and their content controls.
			if (disposing)
			{
				ClearAndDisposeContents();
			}
			base.Dispose(disposing);
		}

		public void ClearAndDisposeContents()
		{
			Clear(ySuspendLayout: true, yDisposeContentControls: true);
		}

		public void ClearButPreserveContents()
		{
			Clear(ySuspendLayout: false, yDisposeContentControls: false);
		}

		/// <summary>
		/// With yDisposeContentControls false each content control is detached before its panel is
		/// disposed, so the caller can reuse it.
		/// </summary>
		public void Clear(bool ySuspendLayout, bool yDisposeContentControls)
		{
			try
			{
				if (ySuspendLayout)
				{
					base.SuspendLayout();
				}
				// Iterates a copy of the child controls, since disposing a control removes it from
				// the live collection.
				foreach (Control item in base.ControlsArray)
				{
					if (item is PELMETRASideNavigationPanel panel && !yDisposeContentControls)
					{
						panel.SetContentControl(null);
					}
					item.Dispose();
				}
				// Tool tips are removed before the controls are cleared so no entries remain for
				// disposed headers.
				toolTip.RemoveAll();
				base.Controls.Clear();
			}
			finally
			{
				// Layout is resumed only if it was suspended here, keeping the suspend and resume
				// calls balanced even when disposing throws.
				if (ySuspendLayout)
				{
					base.ResumeLayout();
				}
			}
		}

		/// <summary>
		/// Schließt alle Panels
		/// </summary>
		public void CollapseAll()
		{
			foreach (Control item in base.Controls)
			{
				if (item is PELMETRASideNavigationPanel panel)
				{
					panel.Collapse();
				}
			}
		}

		/// <summary>
		/// After a resize only the first expanded panel is given the remaining height; the loop
		/// stops there.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			try
			{
				base.SuspendLayout();
				foreach (Control item in base.Controls)
				{
					if (item is PELMETRASideNavigationPanel panel && panel.Expanded)
					{
						panel.SetRestHeight();
						break;
					}
				}
			}
			finally
			{
				base.ResumeLayout();
			}
		}

		/// <summary>
		/// Fügt ein neue PNavigationspanel hinzu.
		/// </summary>
		/// <param name="yName">Name des Panels</param>
		/// <param name="yText">Text im Panel</param>
		/// <param name="yImageKeyPath">Name des Bildes</param>
		/// <param name="yToolTipText">Text in der QuickInfo</param>
		/// <param name="yToolTipHeader">Überschrift in der QuichInfo</param>
		/// <param name="yHasContenControl">Flag, ob ein Inhaltssteuerelement vorhanden ist</param>
		/// <returns>das neue Navigationspanel</returns>
		public PELMETRASideNavigationPanel AddNavigationPanel(string yName, string yText, string yImageKeyPath, string yToolTipText, string yToolTipHeader, bool yHasContenControl, bool yCycleTabIndex = true)
		{
			// Delegates with a null content control and then only records whether content exists,
			// so contents can be supplied later through NavigationPanelGetContents.
			PELMETRASideNavigationPanel panel = AddNavigationPanel(yName, yText, yImageKeyPath, yToolTipText, yToolTipHeader, null, yCycleTabIndex);
			panel.HasContentControl = yHasContenControl;
			return panel;
		}

		/// <summary>
		/// Fügt ein neue PNavigationspanel hinzu.
		/// </summary>
		/// <param name="yName">Name des Panels</param>
		/// <param name="yText">Text im Panel</param>
		/// <param name="yImageKeyPath">Name des Bildes</param>
		/// <param name="yToolTipText">Text in der QuickInfo</param>
		/// <param name="yToolTipHeader">Überschrift in der QuichInfo</param>
		/// <param name="yContentControl">Inhaltssteuerelement des Panels</param>
		/// <returns>das neue Navigationspanel</returns>
		public PELMETRASideNavigationPanel AddNavigationPanel(string yName, string yText, string yImageKeyPath, string yToolTipText, string yToolTipHeader, Control yContentControl, bool yCycleTabIndex = true)
		{
			PELMETRASideNavigationPanel panel = new PELMETRASideNavigationPanel(yName, yText, yImageKeyPath, _useSmallImages, false, yCycleTabIndex);
			// The tool tip is attached to the panel's header label, not to the panel itself.
			toolTip.SetToolTipHeaderAndText(panel.lblHeader, yToolTipHeader, yToolTipText);
			panel.NavigationPanelClicked += panel_NavigationPanelClicked;
			panel.NavigationPanelSelectionChanged += panel_NavigationPanelSelectionChanged;
			panel.NavigationPanelExpanded += panel_NavigationPanelExpanded;
			panel.NavigationPanelCollapsed += panel_NavigationPanelCollapsed;
			panel.ParentAsSideNavigationControl = this;
			// The panel is inserted at child index 0, so with docked layout each new panel takes
			// the front position among its siblings.
			base.Controls.Add(panel);
			base.Controls.SetChildIndex(panel, 0);
			if (yContentControl != null)
			{
				// Set after the panel is added to the control, so the content control is placed in
				// an already parented panel.
				panel.SetContentControl(yContentControl);
			}
			return panel;
		}

		private void panel_NavigationPanelCollapsed(object sender, PELMETRASideNavigationPanelEventArgs e)
		{
			// Collapsing clears the remembered name, so RestoreLastExpandedPanel opens nothing
			// until another panel expands.
			_lastExpandedPanelName = "";
			OnPELMETRANavigationPanelCollapsed(e);
		}

		private void panel_NavigationPanelExpanded(object sender, PELMETRASideNavigationPanelEventArgs e)
		{
			// Expanding an unselected panel first selects it and reports a click, then asks for
			// contents and finally reports the expansion, in this order.
			_lastExpandedPanelName = e.Panel.Name;
			if (!e.Panel.Selected)
			{
				SelectNavigationPanel(e.Panel.Name);
				OnPELMETRANavigationPanelClicked(e);
			}
			OnPELMETRANavigationPanelGetContents(e);
			OnPELMETRANavigationPanelExpanded(e);
		}

		private void panel_NavigationPanelSelectionChanged(object sender, PELMETRASideNavigationPanelEventArgs e)
		{
			OnPELMETRANavigationPanelSelectionChanged(e);
			// Subscribers hear about the selection change before any automatic expansion happens.
			if (e.Panel.Selected)
			{
				// With AutoOpenOnSelect, contents are requested first; HasContentControl is
				// checked only afterwards, so a GetContents handler can still provide content.
				if (!e.Panel.Expanded && AutoOpenOnSelect)
				{
					OnPELMETRANavigationPanelGetContents(e);
					if (e.Panel.HasContentControl)
					{
						e.Panel.Expand();
					}
					else
					{
						CollapseAll();
					}
				}
				// Focus is moved into the panel only if this control already holds focus, so
				// selecting from code does not steal focus.
				if (base.ContainsFocus)
				{
					e.Panel.SelectLastFocusedControlAtLeave();
				}
			}
		}

		private void panel_NavigationPanelClicked(object sender, PELMETRASideNavigationPanelEventArgs e)
		{
			OnPELMETRANavigationPanelClicked(e);
			// With AutoOpenOnClick a click always expands; otherwise a click toggles the panel.
			// Panels without content collapse all panels instead.
			if (AutoOpenOnClick)
			{
				OnPELMETRANavigationPanelGetContents(e);
				if (e.Panel.HasContentControl)
				{
					e.Panel.Expand();
				}
				else
				{
					CollapseAll();
				}
			}
			else if (e.Panel.HasContentControl)
			{
				e.Panel.ToggleExpanded();
			}
			else
			{
				CollapseAll();
			}
		}

		/// <summary>
		/// Event wird bei Klick auf ein Panel ausgelöst.
		/// </summary>
		/// <param name="e">Ereignisargumente</param>
		protected virtual void OnPELMETRANavigationPanelClicked(PELMETRASideNavigationPanelEventArgs e)
		{
			RaiseNavigationPanelClicked(this, e);
		}

		/// <summary>
		/// Event wird bei signalisiert eine Auswahlsänderung.
		/// </summary>
		/// <param name="e">Ereignisargumente</param>
		protected virtual void OnPELMETRANavigationPanelSelectionChanged(PELMETRASideNavigationPanelEventArgs e)
		{
			RaiseNavigationPanelSelectionChanged(this, e);
		}

		/// <summary>
		/// Event wird vor Erweitern des anzuzeigenden Steuerelements ausgelöst.
		/// </summary>
		/// <param name="e">Ereignisargumente </param>
		protected virtual void OnPELMETRANavigationPanelGetContents(PELMETRASideNavigationPanelEventArgs e)
		{
			RaiseNavigationPanelGetContents(this, e);
		}

		/// <summary>
		/// Event wird nach vollständiger Erweiterung des anzuzeigenden Steuerelements ausgelöst.
		/// </summary>
		/// <param name="e">Ereignisargumente </param>
		protected virtual void OnPELMETRANavigationPanelExpanded(PELMETRASideNavigationPanelEventArgs e)
		{
			RaiseNavigationPanelExpanded(this, e);
		}

		/// <summary>
		/// Event wird nach vollständiger Schließung des anzuzeigenden Steuerelements ausgelöst.
		/// </summary>
		/// <param name="e">Ereignisargumente </param>
		protected virtual void OnPELMETRANavigationPanelCollapsed(PELMETRASideNavigationPanelEventArgs e)
		{
			RaiseNavigationPanelCollapsed(this, e);
		}

		/// <summary>
		/// Selektiert ein bestimmtes Panel.
		/// </summary>
		/// <param name="yName">Name des zu selektierenden Panels</param>
		/// <param name="yExpand">Flag, ob das Panel geöffnet oder geschlossen werden soll. 0= unverändert, 1=öffnen, 2=schließen</param>
		public void SelectNavigationPanel(string yName, XMLBoolean yExpand = XMLBoolean.Undefined)
		{
			PELMETRASideNavigationPanel panel = null;
			foreach (Control item in base.Controls)
			{
				if (item is PELMETRASideNavigationPanel candidate)
				{
					// Every panel's Selected flag is set, so at most one panel whose name equals
					// yName stays selected; comparison is exact and case-sensitive, and a null
					// yName throws.
					candidate.Selected = yName.Equals(candidate.Name);
					if (candidate.Selected)
					{
						panel = candidate;
					}
				}
			}
			// Expansion is changed only when a matching panel was found; Undefined leaves the
			// expanded state as it was.
			if (panel != null)
			{
				if (yExpand == XMLBoolean.True)
				{
					panel.Expand();
				}
				else if (yExpand == XMLBoolean.False)
				{
					panel.Collapse();
				}
			}
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			base.SuspendLayout();
			base.Name = "PELMETRASideNavigationControl";
			base.Size = new System.Drawing.Size(321, 682);
			base.ResumeLayout(false);
		}
	}
}
