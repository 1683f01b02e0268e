/*
 * A TabControl that can hide and disable pages by key while keeping them addressable. Hiding takes
 * a page out of TabPages into a key-to-page table and keeps its visible position in Tag, so
 * showing it puts it back there. Disabling leaves the page in place, sets Enabled false and lays a
 * grey label over its tab head on the parent control; a second key-to-label table tracks these
 * labels. Hide and disable calls made before the window handle exists are queued by key and
 * replayed in OnHandleCreated, disabling first, after an info record per page has been built, but
 * only while CALNETECRunMode.Active is set. Selection, deselection and tab-head clicks are
 * re-raised as the control's own events, which are stored in the Events list.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Labels;
using System.Linq;

namespace CALNETEC.Windows.Forms.TabControls
{
	#region class PELMETRATabPageControl

	/// <summary>
	/// TabControl für ausblendbare und deaktivierbare TabPages.
	/// Ein- und ausblendbare TabPages müssen von Anfang an im TabControl vorhanden sein.
	/// Ein- und ausblenden Erfolgt durch PELMETRAHideTabPage bzw. PELMETRAShowTabPage.
	/// Disable/Enable funktioniert ebenso mit PELMETRADisableTabPage und PELMETRAEnableTabPage, 
	/// wobei eine deaktivierte TabPage nach wie vor angezeigt wird.
	/// </summary>
	public class PELMETRATabPageControl : TabControl, ISupportInitialize
	{
		#region consts

		/// <summary>
		/// Keys queued by PELMETRAHideTabPage before the handle exists; OnHandleCreated replays and
		/// drains them, and PELMETRAShowTabPage before that point only removes a queued key.
		/// </summary>
		private System.Collections.Generic.List<string> _tabPagesToHideOnStart = new System.Collections.Generic.List<string>();
		/// <summary>
		/// Keys queued by PELMETRADisableTabPage before the handle exists; PELMETRAEnableTabPage
		/// before that point removes the key again, so the last call wins.
		/// </summary>
		private System.Collections.Generic.List<string> _tabPagesToDisableOnStart = new System.Collections.Generic.List<string>();

		#endregion

		#region constructor

		public PELMETRATabPageControl()
			: base()
		{
			// AllowDrop starts from the virtual GetDefaultAllowDrop, which
			// ShouldSerializeAllowDrop and ResetAllowDrop also compare against, so an override
			// there changes the start value and the designer default together.
			this.AllowDrop = GetDefaultAllowDrop();

			// The info collection starts empty and is filled in OnHandleCreated, so lookups
			// by key return null until the handle exists.
			_pelmetraTabPages = new PELMETRATabPageInfoCollection( this );
		}

		#endregion


		/// <summary>
		/// Releases the info collection, detaches and disposes every disabled-page label, and
		/// disposes the hidden pages before handing over to the base class.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_pelmetraTabPages != null)
			{
				_pelmetraTabPages.Dispose();
				_pelmetraTabPages = null;
			}

			// Each label sits in the parent's Controls, not in this control's, so it is removed
			// from that parent before it is disposed.
			foreach (Label label in _htxTPDisabled.ValuesToArray())
			{
				if (label.Parent != null)
					label.Parent.Controls.Remove(label);

				label.Dispose();
			}

			// Hidden pages were removed from TabPages and have no parent, so the base disposal
			// cannot reach them; they are disposed here and the table is emptied.
			foreach (TabPage page in _htxTPHidden.ValuesToArray())
			{
				page.Dispose();
			}
			_htxTPHidden.Clear();

			base.Dispose(disposing);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			// The base call runs first so that the handle exists and GetTabRect can measure tab
			// heads; otherwise GetTabRect could not measure them and the replayed calls would
			// queue again.
			base.OnHandleCreated(e);

			// Without run mode active nothing below happens: TPs stays empty and both queues keep
			// their keys.
			if (CALNETECRunMode.Active)
			{
				String formName = this.FindForm() == null ? "<unknown>" : this.FindForm().Name;
				DebugLogI.WriteLine("PELMETRAPabPageControl[{0}].OnHandleCreated On Form: {1}", Name, formName);

				// Each page present now gets a record with its current position as InitialIndex
				// and its head rectangle as Bounds; the third page, for example, gets InitialIndex
				// 2.
				for (int i = 0; i < this.TabPages.Count; i++)
				{
					PELMETRATabPageInfo pageInfo = new PELMETRATabPageInfo(i, this.TabPages[i]);
					pageInfo.Bounds = GetTabRect(i);
					this.TPs.Add(pageInfo);
				}

				// Disabling runs before hiding, so a page queued for both gets its label detached
				// straight away.
				foreach (String key in _tabPagesToDisableOnStart.ToArray())
				{
					// IsHandleCreated is now true, so the call applies the change instead of
					// queuing again; the loop runs over a copy, which lets the queue shrink inside
					// it.
					PELMETRADisableTabPage(key);
					_tabPagesToDisableOnStart.Remove(key);
				}

				foreach (String key in _tabPagesToHideOnStart.ToArray())
				{
					// Hiding happens after all disables, so a page queued for both has its label
					// detached by the hide.
					PELMETRAHideTabPage(key);
					_tabPagesToHideOnStart.Remove(key);
				}

				// Hook for subclasses, run once the queued hide and disable calls have been
				// applied.
				OnPELMETRAAfterHandleCreatedTabPageInitialize();
			}
		}

		#region MouseClick

		/// <summary>
		/// The handler is kept in the Events list under a private key object instead of a delegate
		/// field.
		/// </summary>
		[Category("PELMETRATabPageControl")]
		public event PELMETRATabePageInfoEventHandler PELMETRATabPageMouseClick
		{
			add
			{
				this.Events.AddHandler(_eventKeyPELMETRATabPageMouseClick, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyPELMETRATabPageMouseClick, value);
			}
		}

		protected bool IsHookedPELMETRATabPageMouseClick()
		{
			return (this.Events[_eventKeyPELMETRATabPageMouseClick] != null);
		}

		/// <summary>
		/// The stored delegate is read back with an as-cast; if it has another delegate type the
		/// cast yields null and nothing is raised.
		/// </summary>
		private void RaisePELMETRATabPageMouseClick(object ySender, PELMETRATabePageInfoEventArgs yArgs)
		{
			PELMETRATabePageInfoEventHandler _temp = Events[_eventKeyPELMETRATabPageMouseClick] as PELMETRATabePageInfoEventHandler;
			if (_temp != null)
			{
				// in (this object).EVENTNAME.get => (this object).Events[_eventKeyEVENTNAME]
				// ACHTUNG:	hier ist das abhängige object der Typ der EventHandler-Methode,
				//			der exakt mit dem Typ im Event - Konstruktor übereinstimmen muss
				_temp(ySender, yArgs);
			}
		}

		/// <summary>
		/// Finds the first visible tab head under the pointer, looks up its info record by page
		/// name and raises PELMETRATabPageMouseClick with the mouse button. A page that has no
		/// record yields null, and the event args then carry null.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (CALNETECRunMode.Active)
			{
				DebugLogI.WriteLine("PELMETRAPabPageControl[{0}].OnMouseClick", Name);
				for (int i = 0; i < this.TabPages.Count; i++)
				{
					if (GetTabRect(i).Contains(e.Location))
					{
						PELMETRATabPageInfo tpInfo = TPs[PELMETRAGetVisibleTabPageKey(i)];
						RaisePELMETRATabPageMouseClick(this, new PELMETRATabePageInfoEventArgs(tpInfo, e.Button));
						return;
					}
				}
			}
		}

		#endregion

		#region DragOver

		/// <summary>
		/// Drag coordinates arrive in screen space and are turned into client coordinates, so
		/// hovering a drag over a tab head selects that page. Exceptions from selecting are
		/// swallowed and the base handler always runs.
		/// </summary>
		protected override void OnDragOver(DragEventArgs drgevent)
		{
			try
			{
				Point clientPoint = this.PointToClient(new Point(drgevent.X, drgevent.Y));
				for (int i = 0; i < this.TabCount; i++)
				{
					if (GetTabRect(i).Contains(clientPoint))
						SelectTab(i);
				}
			}
			catch
			{
			}
			base.OnDragOver(drgevent);
		}

		#endregion

		#region Selection Events

		#region PELMETRATabPageSelecting Event

		[Category("PELMETRATabPageControl")]
		public event TabControlCancelEventHandler PELMETRATabPageSelecting
		{
			add
			{
				this.Events.AddHandler(_eventKeyPELMETRATabPageSelecting, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyPELMETRATabPageSelecting, value);
			}
		}

		protected bool IsHookedPELMETRATabPageSelecting()
		{
			return (this.Events[_eventKeyPELMETRATabPageSelecting] != null);
		}

		private void RaisePELMETRATabPageSelecting(object ySender, TabControlCancelEventArgs yArgs)
		{
			TabControlCancelEventHandler _temp = Events[_eventKeyPELMETRATabPageSelecting] as TabControlCancelEventHandler;
			if (_temp != null)
			{
				// in (this object).EVENTNAME.get => (this object).Events[_eventKeyEVENTNAME]
				// ACHTUNG:	hier ist das abhängige object der Typ der EventHandler-Methode,
				//			der exakt mit dem Typ im Event - Konstruktor übereinstimmen muss
				_temp(ySender, yArgs);
			}
		}

		/// <summary>
		/// PELMETRATabPageSelected is raised here after the base handler, with the now selected
		/// page and index, rather than from OnSelected.
		/// </summary>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged (e);
			OnPELMETRATabPageSelected(new TabControlEventArgs(this.SelectedTab, this.SelectedIndex, TabControlAction.Selected));
		}

		/// <summary>
		/// Only forwards to the base class; the Selected event of this control comes from
		/// OnSelectedIndexChanged.
		/// </summary>
		protected override void OnSelected(TabControlEventArgs e)
		{
			base.OnSelected (e);
		}

		/// <summary>
		/// The control's event runs before the base, which raises the standard Selecting event with
		/// the same args, so a Cancel set by either handler applies to both.
		/// </summary>
		protected override void OnSelecting(TabControlCancelEventArgs e)
		{
			OnPELMETRATabPageSelecting(e);
			base.OnSelecting(e);
		}

		#endregion

		#region PELMETRATabPageSelected Event

		[Category("PELMETRATabPageControl")]
		public event TabControlEventHandler PELMETRATabPageSelected
		{
			add
			{
				this.Events.AddHandler(_eventKeyPELMETRATabPageSelected, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyPELMETRATabPageSelected, value);
			}
		}

		protected bool IsHookedPELMETRATabPageSelected()
		{
			return (this.Events[_eventKeyPELMETRATabPageSelected] != null);
		}

		private void RaisePELMETRATabPageSelected(object ySender, TabControlEventArgs yArgs)
		{
			var _temp = Events[_eventKeyPELMETRATabPageSelected] as TabControlEventHandler;
			if (_temp != null)
			{
				// in (this object).EVENTNAME.get => (this object).Events[_eventKeyEVENTNAME]
				// ACHTUNG:	hier ist das abhängige object der Typ der EventHandler-Methode,
				//			der exakt mit dem Typ im Event - Konstruktor übereinstimmen muss
				_temp(ySender, yArgs);
			}
		}

		#endregion

		#region PELMETRATabPageUnSelecting Event

		[Category("PELMETRATabPageControl")]
		public event TabControlCancelEventHandler PELMETRATabPageUnSelecting
		{
			add
			{
				this.Events.AddHandler(_eventKeyPELMETRATabPageUnSelecting, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyPELMETRATabPageUnSelecting, value);
			}
		}

		protected bool IsHookedPELMETRATabPageUnSelecting()
		{
			return (this.Events[_eventKeyPELMETRATabPageUnSelecting] != null);
		}

		private void RaisePELMETRATabPageUnSelecting(object ySender, TabControlCancelEventArgs yArgs)
		{
			TabControlCancelEventHandler _temp = Events[_eventKeyPELMETRATabPageUnSelecting] as TabControlCancelEventHandler;
			if (_temp != null)
			{
				// in (this object).EVENTNAME.get => (this object).Events[_eventKeyEVENTNAME]
				// ACHTUNG:	hier ist das abhängige object der Typ der EventHandler-Methode,
				//			der exakt mit dem Typ im Event - Konstruktor übereinstimmen muss
				_temp(ySender, yArgs);
			}

		}

		/// <summary>
		/// In the reverse order to OnSelecting, the base Deselecting event runs first and the
		/// control's event sees any Cancel it set.
		/// </summary>
		protected override void OnDeselecting(TabControlCancelEventArgs e)
		{
			base.OnDeselecting (e);
			OnPELMETRATabPageUnSelecting(e);
		}

		#endregion

		#region PELMETRATabPageUnSelected Event

		[Category("PELMETRATabPageControl")]
		public event TabControlEventHandler PELMETRATabPageUnSelected
		{
			add
			{
				this.Events.AddHandler(_eventKeyPELMETRATabPageUnSelected, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeyPELMETRATabPageUnSelected, value);
			}
		}

		protected bool IsHookedPELMETRATabPageUnSelected()
		{
			return (this.Events[_eventKeyPELMETRATabPageUnSelected] != null);
		}

		private void RaisePELMETRATabPageUnSelected(object ySender, TabControlEventArgs yArgs)
		{
			var _temp = Events[_eventKeyPELMETRATabPageUnSelected] as TabControlEventHandler;
			if (_temp != null)
			{
				// in (this object).EVENTNAME.get => (this object).Events[_eventKeyEVENTNAME]
				// ACHTUNG:	hier ist das abhängige object der Typ der EventHandler-Methode,
				//			der exakt mit dem Typ im Event - Konstruktor übereinstimmen muss
				_temp(ySender, yArgs);
			}

		}

		/// <summary>
		/// Raised after the base Deselected event with the same args.
		/// </summary>
		protected override void OnDeselected(TabControlEventArgs e)
		{
			base.OnDeselected (e);
			OnPELMETRATabPageUnSelected(e);
		}

		#endregion

		#region events throws

		/// <summary>
		/// Subclasses can override these four methods to act before, or instead of, raising the
		/// events.
		/// </summary>
		protected virtual void OnPELMETRATabPageSelecting(TabControlCancelEventArgs e)
		{
			RaisePELMETRATabPageSelecting(this, e);
		}

		// --
		protected virtual void OnPELMETRATabPageSelected(TabControlEventArgs e)
		{
			RaisePELMETRATabPageSelected(this, e);
		}

		// --
		protected virtual void OnPELMETRATabPageUnSelecting(TabControlCancelEventArgs e)
		{
			RaisePELMETRATabPageUnSelecting(this, e);
		}

		// --
		protected virtual void OnPELMETRATabPageUnSelected(TabControlEventArgs e)
		{
			RaisePELMETRATabPageUnSelected(this, e);
		}

		#endregion

		#endregion

		#region Verwaltung der TP

		/// <summary>
		/// Holds one info record per known page; Dispose sets it to null.
		/// </summary>
		private PELMETRATabPageInfoCollection _pelmetraTabPages;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRATabPageInfoCollection TPs
		{
			get
			{
				return _pelmetraTabPages;
			}
		}

		protected virtual void OnBeginInit()
		{
		}

		protected virtual void OnEndInit()
		{
		}

		/// <summary>
		/// Designer init calls go only to the empty virtual hooks; no init state is kept here.
		/// </summary>
		void ISupportInitialize.BeginInit()
		{
			OnBeginInit();
		}

		void ISupportInitialize.EndInit()
		{
			OnEndInit();
		}

		#endregion

		#region Behavior Properties - DEFAULT - DE/SERIALIZE

		#region CanNavigateToDiabledPages

		/// <summary>
		/// The field starts false and is not read from GetDefaultCanNavigateToDiabledPages; it
		/// decides whether disabling the selected page moves the selection and whether clicking a
		/// label selects its page.
		/// </summary>
		private bool _canNavigateToDiabledPages;

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRATabPageControl"), Description("Sollen deaktivierte TabPages angewählt werden können?")]
		public bool CanNavigateToDiabledPages
		{
			get
			{
				return _canNavigateToDiabledPages;
			}
			set
			{
				_canNavigateToDiabledPages = value;
			}
		}

		/// <summary>
		/// The designer writes the value only when it differs from the virtual default.
		/// </summary>
		private bool ShouldSerializeCanNavigateToDiabledPages()
		{
			return (this.CanNavigateToDiabledPages != GetDefaultCanNavigateToDiabledPages());
		}

		private void ResetBorderCanNavigateToDiabledPages()
		{
			this.CanNavigateToDiabledPages = GetDefaultCanNavigateToDiabledPages();
		}

		#endregion

		#region AllowDrop

		/// <summary>
		/// Only adds designer attributes; reading and writing go straight to the base property.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRATabPageControl"), Description("Ich zieh das Allowdrop jetzt um?")]
		public override bool AllowDrop
		{
			get
			{
				return base.AllowDrop;
			}
			set
			{
				base.AllowDrop = value;
			}
		}

		private bool ShouldSerializeAllowDrop()
		{
			return (this.AllowDrop != GetDefaultAllowDrop());
		}

		private void ResetAllowDrop()
		{
			this.AllowDrop = GetDefaultAllowDrop();
		}

		#endregion

		/// <summary>
		/// Return default false for CanNavigateToDiabledPages
		/// </summary>
		protected virtual bool GetDefaultCanNavigateToDiabledPages()
		{
			return false;
		}

		protected virtual bool GetDefaultAllowDrop()
		{
			return true;
		}

		#endregion

		#region public PELMETRA_SelectedTabPage Properties

		/// <summary>
		/// Same as SelectedIndex, so -1 when nothing is selected.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int PELMETRASelectedTabPageIndex
		{
			get
			{
				return this.SelectedIndex;
			}
		}

		/// <summary>
		/// Name of the selected page, or an empty string when nothing is selected.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string PELMETRASelectedTabPageKey
		{
			get
			{
				if (SelectedTab != null)
					return SelectedTab.Name;

				return "";
			}
		}

		/// <summary>
		/// Compares with the selected page's Name, so an empty key returns true while no page is
		/// selected.
		/// </summary>
		public bool PELMETRAIsSelectedTabPage(string yKey)
		{
			return (this.PELMETRASelectedTabPageKey == yKey);
		}

		/// <summary>
		/// Searches only the visible pages, so a hidden or unknown key gives -1.
		/// </summary>
		public int PELMETRAGetIndexTabPage(string yKey)
		{
			return this.TabPages.IndexOfKey(yKey);
		}

		#endregion

		#region public PELMETRA_IsVisibleTabPage / HideTabPage Queries
		/// <summary>
		/// A page counts as hidden exactly while it is in the hidden-page table.
		/// </summary>
		public bool PELMETRAIsHiddenTabPage(string yKey)
		{
			return _htxTPHidden.ContainsKey(yKey);
		}

		#endregion

		#region public PELMETRA_IsDisabledTabPage / DisabledTabPage Queries
		// ---------------------------------------------------------
		public bool PELMETRAIsDisabledTabPage(string yKey)
		{
			// A page counts as disabled exactly while its label is in the label table.
			return _htxTPDisabled.ContainsKey(yKey);
		}


		/// <summary>
		/// The index counts visible pages and is turned into a key first.
		/// </summary>
		public bool PELMETRAIsDisabledTabPage(int yIndex)
		{
			string key = this.PELMETRAGetVisibleTabPageKey(yIndex);
			return this.PELMETRAIsDisabledTabPage(key);
		}

		#endregion

		#region public PELMETRA_TabPageProperties/Queries
		// ------------------------------------------
		public string PELMETRAGetVisibleTabPageKey(int yIndex)
		{
			// The index counts visible pages only.
			TabPage page = this.TabPages[yIndex];
			if (page != null)
				return page.Name;

			return "";
		}

		public string[] PELMETRAGetAllVisibleTabPageKeys()
		{
			List<string> keys = new List<string>();
			foreach (TabPage page in this.TabPages)
			{
				keys.Add(page.Name);
			}
			return keys.ToArray();
		}

		/// <summary>
		/// Right edge of the last visible tab head in client coordinates, or 0 with no pages; a
		/// last head spanning 180 to 240 gives 240.
		/// </summary>
		public int PELMETRAGetLengthAllVisibleTabPageHeads()
		{
			int cur = 0;
			if (TabPages.Count > 0)
				cur += GetTabRect(TabPages.Count - 1).Right;

			return cur;
		}

		/// <summary>
		/// Gives a tab head's rectangle in the parent's coordinates, where the labels live. X is
		/// shifted by this control's Location.X, Y is this control's top and the height grows by 4.
		/// A head at X 100, width 80, height 20 in a control at (10, 30) gives (110, 30, 80, 24); a
		/// key not among the visible pages gives Rectangle.Empty.
		/// </summary>
		private Rectangle GetTabPageHeadBounds(string yKey)
		{
			Rectangle result = Rectangle.Empty;
			int index = PELMETRAGetIndexTabPage(yKey);
			if (index >= 0)
			{
				result = GetTabRect(index);
				result = new Rectangle(result.X + this.Location.X, this.Location.Y, result.Width, result.Height + 4);
			}
			return result;
		}

		/// <summary>
		/// Unlike GetTabPageHeadBounds these rectangles stay in this control's client coordinates.
		/// </summary>
		public Rectangle[] PELMETRAGetAllVisibleTabPageHeadsBounds()
		{
			List<Rectangle> result = new List<Rectangle>();
			for (int i = 0; i < this.TabPages.Count; i++)
			{
				result.Add(this.GetTabRect(i));
			}

			return result.ToArray();
		}

		/// <summary>
		/// Wraps past the end: with 4 pages, index 3 gives 0.
		/// </summary>
		private int PELMETRAGetNextIndexWrapped(int yIndex)
		{
			int nextIndex = yIndex + 1;
			if (nextIndex >= this.TabPages.Count)
				nextIndex = 0;

			return nextIndex;
		}

		/// <summary>
		/// Wraps below zero: with 4 pages, index 0 gives 3.
		/// </summary>
		private int PELMETRAGetPreviousIndexWrapped(int yIndex)
		{
			int nextIndex = yIndex - 1;
			if (nextIndex < 0)
				nextIndex = this.TabPages.Count - 1;

			return nextIndex;
		}


		/// <summary>
		/// Steps forward at most Count times and returns the first index that is not disabled. With
		/// 4 pages, starting at 1 with page 2 disabled, it returns 3; if every page it checks is
		/// disabled, yIndex comes back unchanged.
		/// </summary>
		private int PELMETRAGetNextEnabledWrapped(int yIndex)
		{
			int nextIndex = PELMETRAGetNextIndexWrapped(yIndex);
			for (int i = 0; i < this.TabPages.Count; i++)
			{
				if (!this.PELMETRAIsDisabledTabPage(nextIndex))
					return nextIndex;

				nextIndex = PELMETRAGetNextIndexWrapped(nextIndex);
			}
			return yIndex;
		}

		/// <summary>
		/// Mirror of PELMETRAGetNextEnabledWrapped, stepping backwards.
		/// </summary>
		private int PELMETRAGetPreviousEnabledWrapped(int yIndex)
		{
			int previousIndex = PELMETRAGetPreviousIndexWrapped(yIndex);
			for (int i = 0; i < this.TabPages.Count; i++)
			{
				if (!this.PELMETRAIsDisabledTabPage(previousIndex))
					return previousIndex;

				previousIndex = PELMETRAGetPreviousIndexWrapped(previousIndex);
			}
			return yIndex;
		}

		#endregion

		#region public PELMETRASelect / PELMETRADisable / PELMETRAHide
		// ----------------------------------------
		public TabPage PELMETRASelectTabPage(string yKey)
		{
			// Returns null for an empty key or for a key that is not visible, hidden pages
			// included.
			if (yKey == "")
				return null;

			if (!TabPages.ContainsKey(yKey))
				return null;

			SelectTab(yKey);
			return SelectedTab;
		}

		/// <summary>
		/// Selects the visible page before the given one; returns null when it is the first. A
		/// handler that cancels Selecting or Deselecting leaves the old page selected, and that
		/// page is what is returned.
		/// </summary>
		public TabPage PELMETRASelectPreviousToTabPage(string yKey)
		{
			if (yKey == "")
				return null;

			if (!TabPages.ContainsKey(yKey))
				return null;

			int index = PELMETRAGetIndexTabPage(yKey);
			if (index < 1)
				return null;

			SelectTab(index - 1);
			return SelectedTab;

		}

		/// <summary>
		/// Selects the visible page after the given one; returns null when it is the last.
		/// </summary>
		public TabPage PELMETRASelectNextToTabPage(string yKey)
		{
			if (yKey == "")
				return null;

			if (!TabPages.ContainsKey(yKey))
				return null;

			int index = PELMETRAGetIndexTabPage(yKey);
			if (index >= TabPages.Count - 1)
				return null;

			SelectTab(index + 1);
			return SelectedTab;
		}
		// -----------------------------------

		public void PELMETRASetTabPageEnabled(TabPage yTabPage, bool yEnabled)
		{
			PELMETRASetTabPageEnabled(yTabPage.Name, yEnabled);
		}
		public void PELMETRASetTabPageEnabled(string yKey, bool yEnabled)
		{
			if (yEnabled)
			{
				PELMETRAEnableTabPage(yKey);
			}
			else
			{
				PELMETRADisableTabPage(yKey);
			}
		}
		/// <summary>
		/// Deaktiviert eine Tabpage.
		/// Ist es die aktive Tabpage und ist CanNavigateToDiabledPages nicht gesetzt,
		/// wird die nächste aktive Tabpage ausgewählt.<br />
		/// Das Label mit der entsprechenden Beschriftung wird dem Parent hinzugefügt (Controls.Add)
		/// und kann mit Controls.Remove bei Bedarf wieder entfernt werden.<br />
		/// Beachte: Für jede TP gibt es __ein__ Label, welches in einem List-Dictionary referenziert
		/// werden kann.
		/// </summary>
		/// <param name="yKey">Schlüssel der TabPage</param>
		public void PELMETRADisableTabPage(string yKey)
		{
			// Before the handle exists the key is only queued, duplicates included, for
			// OnHandleCreated to replay.
			if (!this.IsHandleCreated)
			{
				_tabPagesToDisableOnStart.Add(yKey);
				return;
			}

			// With one page or fewer nothing is disabled; a page that is already disabled is also
			// left alone.
			if (TabPages.Count <= 1)
				return;

			if (PELMETRAIsDisabledTabPage(yKey))
				return;

			// Wenn key vorhanden
			//
			if (this.TabPages.ContainsKey(yKey))
			{
				// nach änderung im control suchen!
				TabPage tPage = this.TabPages[yKey];

				// Aktuelle Selektion Berücksichtigung!
				//
				int oldIndex = PELMETRAGetIndexTabPage(yKey);
				// The index selected before any change; it is restored at the end unless the
				// disabled page itself was selected and navigation to disabled pages is off.
				int currentIndex = this.SelectedIndex;

				// Disabling the first page selects page 1 first, before the final selection below.
				// With pages A, B, C, A selected and navigation off, disabling A selects B and
				// keeps it. With navigation on, B is selected and then A again.
				if (oldIndex == 0)
					SelectTab(1);

				if (!CanNavigateToDiabledPages)
				{
					if (currentIndex == oldIndex)
					{
						// The page being disabled is not in the label table yet, so if all other
						// pages are disabled the search comes back to it and it stays selected.
						currentIndex = PELMETRAGetNextEnabledWrapped(oldIndex);
					}
				}

				this.SelectTab(currentIndex);

				// The label comes from the overridable factory and gets the page's caption. It is
				// added to the parent's controls, so this control needs a parent here, and brought
				// to the front so it lies over the tab head.
				PELMETRALabel label = OnCreateDisabledTabPageLabel(yKey, tPage);

				label.Text = tPage.Text;
				label.Click += new EventHandler(l_Click);

				this.Parent.Controls.Add(label);
				label.BringToFront();

				_htxTPDisabled[yKey] = label;
				// A page added after OnHandleCreated gets its info entry here.
				if (_pelmetraTabPages[yKey] == null)
					_pelmetraTabPages.Add(new PELMETRATabPageInfo(oldIndex, tPage));
				// Both the info record and the page itself are marked disabled.
				_pelmetraTabPages[yKey].Enabled = false;
				tPage.Enabled = false;
			}
		}

		/// <summary>
		/// The label's Name is the page key, which l_Click and the repositioning code use to find
		/// the page again.
		/// </summary>
		protected virtual PELMETRALabel OnCreateDisabledTabPageLabel(string yKey, TabPage yTP)
		{
			var label = new PELMETRALabel
			{
				Name = yKey,
				AutoSize = false,
				TextAlign = ContentAlignment.MiddleCenter,
				BackColor = SystemColors.Control,
				ForeColor = SystemColors.GrayText,
				BorderColor = Color.Gainsboro,
				Bounds = GetTabPageHeadBounds(yKey),
			};
			label.E2XBoundsAdd(0, 0, 0, -1);
			label.Borders = PELMETRABorderStyle.All;
			return label;
		}

		/// <summary>
		/// Clicking a label selects its page only when CanNavigateToDiabledPages is set; otherwise
		/// the click does nothing.
		/// </summary>
		void l_Click(object sender, EventArgs e)
		{
			if (_canNavigateToDiabledPages)
			{
				PELMETRASelectTabPage((sender as Control).Name);
			}
		}

		/// <summary>
		/// Labels live in parent coordinates, so after this control moves they stay behind until
		/// this recomputes their bounds.
		/// </summary>
		public void PELMETRAAdjustDisabledTabPageLabelPositions()
		{
			OnPELMETRAAdjustDisabledTabPageLabelPositionAfterLocationChanged();
		}

		/// <summary>
		/// Sets both location and size of each label again from the current tab head bounds.
		/// </summary>
		protected virtual void OnPELMETRAAdjustDisabledTabPageLabelPositionAfterLocationChanged()
		{
			foreach (PELMETRALabel label in _htxTPDisabled.ValuesToArray())
			{
				label.Bounds = this.GetTabPageHeadBounds(label.Name);
			}
		}

		/// <summary>
		/// Before the handle exists this only removes the key from the disable queue, so the last
		/// of the disable and enable calls wins.
		/// </summary>
		public void PELMETRAEnableTabPage(string yKey)
		{
			if (!this.IsHandleCreated)
			{
				_tabPagesToDisableOnStart.Remove(yKey);
				return;
			}

			// Only a visible disabled page is enabled; for a hidden disabled page the call changes
			// nothing.
			if (this.TabPages.ContainsKey(yKey) && _htxTPDisabled.ContainsKey(yKey))
			{
				Label label = _htxTPDisabled[yKey];
				// The label must still have a parent here; it is removed from it and then
				// disposed.
				label.Parent.Controls.Remove(label);
				label.Dispose();

				_htxTPDisabled.Remove(yKey);

				_pelmetraTabPages[yKey].Enabled = true;

				// Die TPs aktivieren:
				//
				TabPage page = this.TabPages[yKey];
				if (page != null)
				{
					page.Enabled = true;
				}
			}
		}
		// --------------------------------------

		public void PELMETRASetTabPageVisible(TabPage yTabPage, bool yVisible)
		{
			PELMETRASetTabPageVisible(yTabPage.Name, yVisible);
		}

		public void PELMETRASetTabPageVisible(string yKey, bool yVisible)
		{
			if (yVisible)
			{
				this.PELMETRAShowTabPage(yKey);
			}
			else
				this.PELMETRAHideTabPage(yKey);
		}
		//
		// *****************************************
		// ++ TabPage HIDE / SHOW
		// Ausblenden von Tabpages
		// Verwendung: PELMETRATabPageControl.PELMETRAHideTabPage("key");
		//
		public void PELMETRAHideTabPage(string yKey)
		{
			// Before the handle exists the key is only queued for OnHandleCreated to replay.
			if (!this.IsHandleCreated)
			{
				_tabPagesToHideOnStart.Add(yKey);
				return;
			}

			// The only remaining visible page is never hidden.
			if (TabPages.Count <= 1)
				return;

			if (this.TabPages.ContainsKey(yKey))
			{
				// Die aktuelle TabPage zuerst abwählen
				//
				if (this.PELMETRAIsSelectedTabPage(yKey))
				{
					// Selection moves to the neighbour before the page, or after it when it is the
					// first; hiding a selected page at index 2 selects index 1. If the selection
					// did not move, for instance because a handler cancelled it, the page is not
					// hidden.
					if (this.PELMETRAGetIndexTabPage(yKey) > 0)
					{
						this.PELMETRASelectPreviousToTabPage(yKey);
					}
					else
						this.PELMETRASelectNextToTabPage(yKey);

					if (this.PELMETRAIsSelectedTabPage(yKey))
						return;
				}
				// Die TabPage kann nun ausgeblendet werden!!!!
				//
				if (this.TabPages.ContainsKey(yKey))
				{
					// The page is kept in the hidden table under its key so PELMETRAShowTabPage
					// can find it again.
					TabPage tPage = this.TabPages[yKey];
					// merken!
					_htxTPHidden[yKey] = tPage;

					// A disabled page stays in the label table while hidden, so it is still
					// reported as disabled.
					if (this.PELMETRAIsDisabledTabPage(yKey))
					{
						// The label is only detached, not disposed; PELMETRAShowTabPage adds it
						// back if the page is still disabled.
						Label label = _htxTPDisabled[yKey];

						// Falls der Besitzer gesetzt ist, entfernen
						//
						if (label.Parent != null)
						{
							label.Parent.Controls.Remove(label);
						}
					}

					// The current visible position is kept in Tag so PELMETRAShowTabPage can put
					// the page back; this overwrites any Tag set by the caller.
					tPage.Tag = this.PELMETRAGetIndexTabPage(yKey);

					// Removing the page shifts every later visible page down by one index.
					TabPages.Remove(tPage);

					tPage.Parent = null;

					// Der An/Aus - SChalter auch
					//
					if (_pelmetraTabPages[yKey] == null)
						_pelmetraTabPages.Add(new PELMETRATabPageInfo((int)tPage.Tag, tPage));
					_pelmetraTabPages[yKey].Visible = false;
				}

				// Labels needs relocation
				foreach (string key in _htxTPDisabled.KeysToArray())
				{
					// Tab heads have moved, so each label's location is taken from its page's new
					// head; sizes are kept.
					Label label = _htxTPDisabled[key];
					Point newLocation = GetTabPageHeadBounds(key).Location;
					label.Location = newLocation;
				}
			}
		}

		/// <summary>
		/// Before the handle exists this only removes the key from the hide queue, so the last of
		/// the hide and show calls wins.
		/// </summary>
		public void PELMETRAShowTabPage(string yKey)
		{
			if (!this.IsHandleCreated)
			{
				_tabPagesToHideOnStart.Remove(yKey);
				return;
			}

			if (_htxTPHidden.ContainsKey(yKey))
			{
				// get / revive!
				//
				TabPage tPage = _htxTPHidden[yKey];
				// The stored position is capped at the number of visible pages: a page hidden at 4
				// while only 3 pages show is inserted at 3, the end. Other hides or shows in
				// between can bring it back at a different place.
				int oldIndex = Math.Min((int)tPage.Tag, TabPages.Count);

				TabPages.Insert(oldIndex, tPage);
				_htxTPHidden.Remove(yKey);

				// Der An / Aus - SChalter auch
				//
				_pelmetraTabPages[yKey].Visible = true;

				// A label detached while the page was hidden is attached to the parent again and
				// put on top.
				if (this.PELMETRAIsDisabledTabPage(yKey))
				{
					Label label = _htxTPDisabled[yKey];
					if (label.Parent == null)
					{
						this.Parent.Controls.Add(label);
						label.BringToFront();
					}
				}

				// Labels needs relocation - because of the dynamic layout!
				foreach (string key in _htxTPDisabled.KeysToArray())
				{
					Label label = _htxTPDisabled[key];
					Point newLocation = GetTabPageHeadBounds(key).Location;
					label.Location = newLocation;
				}
			}
		}
		#endregion

		#region internal Field list access
		// -------------------------------	

		private CALNETEC.Common.HashtableEx<string, TabPage> _htxTPHidden = new CALNETEC.Common.HashtableEx<string, TabPage>();
		/// <summary>
		/// Together the two tables hold the hide and disable state: a key in the first means
		/// hidden, a key in the second means disabled.
		/// </summary>
		private CALNETEC.Common.HashtableEx<string, Label> _htxTPDisabled = new CALNETEC.Common.HashtableEx<string, Label>();
		// -------------------------------	

		#endregion


		#region Other Events

		private object _eventKeyPELMETRATabPageMouseClick = new object();
		/// <summary>
		/// Each event has its own key object; the Events list finds handlers by reference to that
		/// object.
		/// </summary>
		private object _eventKeyPELMETRATabPageSelected = new object();
		private object _eventKeyPELMETRATabPageSelecting = new object();
		private object _eventKeyPELMETRATabPageUnSelected = new object();
		private object _eventKeyPELMETRATabPageUnSelecting = new object();

		#endregion

		/// <summary>
		/// Empty hook for subclasses, called at the end of OnHandleCreated.
		/// </summary>
		protected virtual void OnPELMETRAAfterHandleCreatedTabPageInitialize()
		{
		}

	}
	#endregion

	#region class PELMETRATabPageInfoCollection

	/// <summary>
	/// A list of page info records with a lookup by key. It keeps a reference to its tab control,
	/// which is used only by GetDebuggingInformation and is dropped by Dispose.
	/// </summary>
	[Serializable]
	public class PELMETRATabPageInfoCollection : ICollection<PELMETRATabPageInfo>, IEnumerable<PELMETRATabPageInfo>, System.Collections.IEnumerable, IDisposable
	{
		#region class members

		private TabControl _tabControl;
		private List<PELMETRATabPageInfo> _innerList = new List<PELMETRATabPageInfo>();

		#endregion

		public PELMETRATabPageInfoCollection(TabControl yTabcontrol)
		{
			_tabControl = yTabcontrol;
		}

		public void Dispose()
		{
			_tabControl = null;
		}

		/// <summary>
		/// Add checks no keys, so a key can appear more than once; the lookup then returns the
		/// first record.
		/// </summary>
		public PELMETRATabPageInfo this[string yKey]
		{
			get
			{
				// Linear search; returns null for an unknown key.
				return _innerList.FirstOrDefault(x => x.Key == yKey);
			}
		}

		public int Count
		{
			get { return _innerList.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public void Add(PELMETRATabPageInfo yItem)
		{
			_innerList.Add(yItem);
		}

		public void Clear()
		{
			_innerList.Clear();
		}

		public bool Contains(PELMETRATabPageInfo item)
		{
			return _innerList.Contains(item);
		}

		public void CopyTo(PELMETRATabPageInfo[] array, int arrayIndex)
		{
			_innerList.CopyTo(array, arrayIndex);
		}

		public IEnumerator<PELMETRATabPageInfo> GetEnumerator()
		{
			return _innerList.GetEnumerator();
		}

		public bool Remove(PELMETRATabPageInfo yItem)
		{
			return _innerList.Remove(yItem);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _innerList.GetEnumerator();
		}

		/// <summary>
		/// One line per record in list order, for example "pageA Ix: 0 Vis: True Ena: False Bounds:
		/// {X=0,Y=0,Width=80,Height=20}".
		/// </summary>
		public string GetDebuggingInformation()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			int selectedIndex = _tabControl.SelectedIndex;
			foreach (PELMETRATabPageInfo pageInfo in this)
			{
				sb.AppendFormat("{0} Ix: {1} Vis: {2} Ena: {3} Bounds: {4}\r\n",
					pageInfo.Key,
					pageInfo.InitialIndex,
					pageInfo.Visible,
					pageInfo.Enabled,
					pageInfo.Bounds);
			}
			return sb.ToString();
		}
	}

	#endregion

	#region class PELMETRATabPageInfo

	/// <summary>
	/// State for one page: the key and index it was created with, its visible and enabled flags
	/// (both true at first) and a head rectangle that only this assembly can set.
	/// </summary>
	[Serializable]
	public class PELMETRATabPageInfo
	{
		#region class members
		private int _initialIndex;

		private string _key = "";
		private bool _visible = true;
		private bool _enabled = true;
		private Rectangle _bounds = Rectangle.Empty;

		#endregion


		/// <summary>
		/// The key is taken from the page's Name when the record is created; renaming the page
		/// later leaves the key as it was.
		/// </summary>
		public PELMETRATabPageInfo(int yInitialIndex, TabPage yTabPage)
		{
			_initialIndex = yInitialIndex;
			_key = yTabPage.Name;
		}

		public PELMETRATabPageInfo(int yInitialIndex, string yKey)
		{
			_initialIndex = yInitialIndex;
			_key = yKey;
		}

		public string Key
		{
			get
			{
				return _key;
			}
		}

		public bool Visible
		{
			get
			{
				return _visible;
			}
			set
			{
				_visible = value;
			}
		}

		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				_enabled = value;
			}
		}

		public Rectangle Bounds
		{
			get
			{
				return _bounds;
			}
			internal set
			{
				_bounds = value;
			}
		}

		public Int32 InitialIndex
		{
			get
			{
				return _initialIndex;
			}
		}
	}

	#endregion

	[Serializable]
	public class PELMETRATabePageInfoEventArgs : EventArgs
	{
		#region class members

		private PELMETRATabPageInfo _tabPage;
		private MouseButtons _button;

		#endregion

		/// <summary>
		/// The button defaults to MouseButtons.None when it is not given.
		/// </summary>
		public PELMETRATabePageInfoEventArgs(PELMETRATabPageInfo yTabPage, MouseButtons yButton = MouseButtons.None)
			: base()
		{
			_tabPage = yTabPage;
			_button = yButton;
		}

		public PELMETRATabPageInfo TabPage
		{
			get
			{
				return _tabPage;
			}
		}

		public MouseButtons Button
		{
			get
			{
				return _button;
			}
		}
	}
}
