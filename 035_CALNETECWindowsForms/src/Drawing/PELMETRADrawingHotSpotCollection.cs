/*
 * Holds hot spots drawn on one control and turns that control's mouse events into hot-spot events.
 * The host passes each mouse event to a Captures method. That method scans the spots in insertion
 * order and tests the current cursor position, converted to the control's client coordinates; for
 * the first spot hit it raises the matching event and returns true, so the host can treat the
 * event as handled. Handlers are kept in an EventHandlerList under one private key object per
 * event. Colors for all spots come from ColorSet, refreshed from the current GUI layout's desktop
 * settings, and Dispose releases the handler list and drops the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Drawing {
	public class PELMETRADrawingHotSpotCollection : ICollection<PELMETRADrawingHotSpot>, IDisposable, IE2KGUILayoutSetAwareControl {
		/// <summary>
		/// Each event stores its handlers in Events under its own key object; the matching Raise
		/// method fetches the combined delegate and does nothing when none is attached.
		/// </summary>
		public event PELMETRADrawingHotSpotEventHandler HotSpotMouseDoubleClick { add { Events.AddHandler(_eventKeyHotSpotMouseDoubleClick, value); } remove { Events.RemoveHandler(_eventKeyHotSpotMouseDoubleClick, value); } }
		/// <summary>
		/// Lets subclasses skip building event arguments when nobody listens.
		/// </summary>
		protected bool IsHookedHotSpotMouseDoubleClick() { return Events[_eventKeyHotSpotMouseDoubleClick] != null; }
		private void RaiseHotSpotMouseDoubleClick(object ySender, PELMETRADrawingHotSpotEventArgs yArgs) {
			PELMETRADrawingHotSpotEventHandler onEvent = Events[_eventKeyHotSpotMouseDoubleClick] as PELMETRADrawingHotSpotEventHandler;
			if (onEvent != null) {
				onEvent(ySender, yArgs);
			}
		}
		public event PELMETRADrawingHotSpotEventHandler HotSpotMouseClick { add { Events.AddHandler(_eventKeyHotSpotMouseClick, value); } remove { Events.RemoveHandler(_eventKeyHotSpotMouseClick, value); } }
		protected bool IsHookedHotSpotMouseClick() { return Events[_eventKeyHotSpotMouseClick] != null; }
		private void RaiseHotSpotMouseClick(object ySender, PELMETRADrawingHotSpotEventArgs yArgs) {
			PELMETRADrawingHotSpotEventHandler onEvent = Events[_eventKeyHotSpotMouseClick] as PELMETRADrawingHotSpotEventHandler;
			if (onEvent != null) {
				onEvent(ySender, yArgs);
			}
		}
		public event PELMETRADrawingHotSpotEventHandler HotSpotMouseDown { add { Events.AddHandler(_eventKeyHotSpotMouseDown, value); } remove { Events.RemoveHandler(_eventKeyHotSpotMouseDown, value); } }
		protected bool IsHookedHotSpotMouseDown() { return Events[_eventKeyHotSpotMouseDown] != null; }
		private void RaiseHotSpotMouseDown(object ySender, PELMETRADrawingHotSpotEventArgs yArgs) {
			PELMETRADrawingHotSpotEventHandler onEvent = Events[_eventKeyHotSpotMouseDown] as PELMETRADrawingHotSpotEventHandler;
			if (onEvent != null) {
				onEvent(ySender, yArgs);
			}
		}
		public event PELMETRADrawingHotSpotEventHandler HotSpotMouseUp { add { Events.AddHandler(_eventKeyHotSpotMouseUp, value); } remove { Events.RemoveHandler(_eventKeyHotSpotMouseUp, value); } }
		protected bool IsHookedHotSpotMouseUp() { return Events[_eventKeyHotSpotMouseUp] != null; }
		private void RaiseHotSpotMouseUp(object ySender, PELMETRADrawingHotSpotEventArgs yArgs) {
			PELMETRADrawingHotSpotEventHandler onEvent = Events[_eventKeyHotSpotMouseUp] as PELMETRADrawingHotSpotEventHandler;
			if (onEvent != null) {
				onEvent(ySender, yArgs);
			}
		}
		public event PELMETRADrawingHotSpotEventHandler HotSpotMouseMove { add { Events.AddHandler(_eventKeyHotSpotMouseMove, value); } remove { Events.RemoveHandler(_eventKeyHotSpotMouseMove, value); } }
		protected bool IsHookedHotSpotMouseMove() { return Events[_eventKeyHotSpotMouseMove] != null; }
		private void RaiseHotSpotMouseMove(object ySender, PELMETRADrawingHotSpotEventArgs yArgs) {
			PELMETRADrawingHotSpotEventHandler onEvent = Events[_eventKeyHotSpotMouseMove] as PELMETRADrawingHotSpotEventHandler;
			if (onEvent != null) {
				onEvent(ySender, yArgs);
			}
		}
		private EventHandlerList Events = new EventHandlerList();
		private Object _eventKeyHotSpotMouseMove = new Object();
		private Object _eventKeyHotSpotMouseDown = new Object();
		private Object _eventKeyHotSpotMouseUp = new Object();
		private Object _eventKeyHotSpotMouseClick = new Object();
		private Object _eventKeyHotSpotMouseDoubleClick = new Object();
		private bool _raiseRightClickEvent = false;
		/// <summary>
		/// When false, clicks and double-clicks with any button other than left over a spot are
		/// still reported as captured but raise no event.
		/// </summary>
		public bool RaiseRightClickEvent { get { return _raiseRightClickEvent; } set { _raiseRightClickEvent = value; } }
		List<PELMETRADrawingHotSpot> _list = new List<PELMETRADrawingHotSpot>();
		/// <summary>
		/// Returns the first spot with that name, or null when none matches; a later spot with a
		/// duplicate name is never found here.
		/// </summary>
		public PELMETRADrawingHotSpot this[string yName] { get { return _list.FirstOrDefault(x => x.Name == yName); } }
		/// <summary>
		/// The parent is set before the spot joins the list, so drawing and the Selected and
		/// Borders setters can reach the color set and control; the item is returned for chaining.
		/// </summary>
		public PELMETRADrawingHotSpot AddHotSpot(PELMETRADrawingHotSpot item) { item.SetParentCollection(this); _list.Add(item); return item; }
		private System.Windows.Forms.Control control;
		public System.Windows.Forms.Control Control { get { return control; } }
		public void Dispose() {
			Events.Dispose();
			control = null;
		}
		/// <summary>
		/// The hit test uses the cursor position at call time, not e.Location; e is not read.
		/// </summary>
		public bool ContainsMouse(MouseEventArgs e) {
			foreach (var xHotSpot in this) {
				if (xHotSpot.ContainsMouse(control)) {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Stops at the first spot under the cursor, so with overlapping spots the one added
		/// earlier wins.
		/// </summary>
		public bool CapturesMouseClick(MouseEventArgs e) {
			foreach (var xHotSpot in this) {
				if (xHotSpot.ContainsMouse(control)) {
					if (e.Button == MouseButtons.Left || RaiseRightClickEvent) {
						RaiseHotSpotMouseClick(this, new PELMETRADrawingHotSpotEventArgs(xHotSpot, e));
					}
					return true;
				}
			}
			return false;
		}
		public bool CapturesMouseDoubleClick(MouseEventArgs e) {
			foreach (var xHotSpot in this) {
				if (xHotSpot.ContainsMouse(control)) {
					if (e.Button == MouseButtons.Left || RaiseRightClickEvent) {
						RaiseHotSpotMouseDoubleClick(this, new PELMETRADrawingHotSpotEventArgs(xHotSpot, e));
					}
					return true;
				}
			}
			return false;
		}
		public bool CapturesMouseDown(MouseEventArgs e) {
			foreach (var xHotSpot in this) {
				if (xHotSpot.ContainsMouse(control)) {
					RaiseHotSpotMouseDown(this, new PELMETRADrawingHotSpotEventArgs(xHotSpot, e));
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// The hit spot is redrawn from e before the handlers run.
		/// </summary>
		public bool CapturesMouseUp(MouseEventArgs e) {
			foreach (var xHotSpot in this) {
				if (xHotSpot.ContainsMouse(control)) {
					xHotSpot.ShowMouseState(control, e);
					RaiseHotSpotMouseUp(this, new PELMETRADrawingHotSpotEventArgs(xHotSpot, e));
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Spots are redrawn from e in list order up to and including the first hit; spots after it
		/// keep their previous look until a later call reaches them. For example, with spots A, B
		/// and C and the cursor on B, A and B are redrawn, B's event is raised and C is skipped.
		/// </summary>
		public bool CapturesMouseMove(MouseEventArgs e) {
			using (var xg = control.CreateGraphics()) {
				foreach (var xHotSpot in this) {
					xHotSpot.ShowMouseState(control, xg, e);
					if (xHotSpot.ContainsMouse(control)) {
						RaiseHotSpotMouseMove(this, new PELMETRADrawingHotSpotEventArgs(xHotSpot, e));
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Creates and disposes its own Graphics, while the overload below draws into one supplied
		/// by the caller, such as during painting; with e null every spot shows its selected or
		/// normal look.
		/// </summary>
		public void ShowAllHotSpots(MouseEventArgs e = null) {
			using (var xg = control.CreateGraphics()) {
				foreach (var xHotSpot in this) {
					xHotSpot.ShowMouseState(control, xg, e);
				}
			}
		}
		public void ShowAllHotSpots(System.Drawing.Graphics g, MouseEventArgs e = null) {
			foreach (var xHotSpot in this) {
				xHotSpot.ShowMouseState(control, g, e);
			}
		}

		public int Count { get { return _list.Count; } }

		public bool IsReadOnly { get { return ((ICollection<PELMETRADrawingHotSpot>)_list).IsReadOnly; } }

		/// <summary>
		/// The explicit interface Add routes through AddHotSpot, so spots added through the
		/// interface also get their parent.
		/// </summary>
		void ICollection<PELMETRADrawingHotSpot>.Add(PELMETRADrawingHotSpot item) { AddHotSpot(item); }

		/// <summary>
		/// Remove and Clear leave the removed spots' parent reference in place.
		/// </summary>
		public void Clear() { _list.Clear(); }

		public bool Contains(PELMETRADrawingHotSpot item) { return _list.Contains(item); }

		public void CopyTo(PELMETRADrawingHotSpot[] array, int arrayIndex) { _list.CopyTo(array, arrayIndex); }

		public IEnumerator<PELMETRADrawingHotSpot> GetEnumerator() { return ((IEnumerable<PELMETRADrawingHotSpot>)_list).GetEnumerator(); }

		public bool Remove(PELMETRADrawingHotSpot item) { return _list.Remove(item); }

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return ((System.Collections.IEnumerable)_list).GetEnumerator(); }

		public PELMETRADrawingHotSpotCollection(Control yControl) {
			control = yControl;
		}
		private PELMETRALabelColorSet _colorSet = new PELMETRALabelColorSet();
		public PELMETRALabelColorSet ColorSet { get { return _colorSet; } }
		public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType) { OnPELMETRAApplyGUILayoutSet(yRefreshType); }
		/// <summary>
		/// The refresh type is not consulted; every call imports the desktop label hot-spot colors
		/// of the current layout set.
		/// </summary>
		protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType) {
			E2KGUILayoutSet.PELMETRADesktopLayoutSet xDesktopLayoutSet = E2KGUILayout.CurrentSet.Desktop;
			PELMETRAApplyColorSet(xDesktopLayoutSet.DesktopItem.LabelHotSpot);
		}
		/// <summary>
		/// ImportFrom runs on the existing set and _colorSet is never reassigned, so ColorSet
		/// always returns the same object for all spots.
		/// </summary>
		public void PELMETRAApplyColorSet(PELMETRALabelColorSet ySet) { _colorSet.ImportFrom(ySet); }
	}
}
