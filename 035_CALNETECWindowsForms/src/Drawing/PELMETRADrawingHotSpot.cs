/*
 * Draws a rectangular, clickable area on a control in one of four looks (normal, selected, mouse
 * over or mouse down), and pairs it with an event-argument type that carries the area and the
 * mouse data. ShowMouseState picks the look from a mouse event and redraws. The look methods take
 * fill and border colors from the owning collection's ColorSet and load images by key from
 * ImageListStatifier. Setting Selected or Borders redraws at once on the collection's control, so
 * the parent collection must be set first, which the collection's AddHotSpot does.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Drawing {
	[Serializable]
	public class PELMETRADrawingHotSpot : PELMETRARectangle {
		private string _name = "";
		private string _text = "";
		private string _imageKeyName = "";
		private string _imageKeyNameOver = "";
		private PELMETRADrawingHotSpotCollection _parentCollection;
		private PELMETRABorderStyle _borders;
		private bool _isMouseOver;
		private bool _isMouseDown;
		private bool _selected;
		public bool IsMouseOver { get { return _isMouseOver; } protected set { _isMouseOver = value; } }
		public bool IsMouseDown { get { return _isMouseDown; } protected set { _isMouseDown = value; } }
		public bool Selected { get { return _selected; } set { _selected = value; ShowMouseState(_parentCollection.Control, null); } }
		private bool _enableMouseHighLighting = true;
		public bool EnableMouseHighLighting { get { return _enableMouseHighLighting; } set { _enableMouseHighLighting = value; } }
		public PELMETRABorderStyle Borders { get { return _borders; } set { _borders = value; ShowMouseState(_parentCollection.Control, null); } }
		/// <summary>
		/// The drawing methods and the Selected and Borders setters all dereference this parent.
		/// </summary>
		public void SetParentCollection(PELMETRADrawingHotSpotCollection yParentCollection) { _parentCollection = yParentCollection; }
		public PELMETRADrawingHotSpot(string yName, Rectangle yBounds, string yImageKeyName, string yImageKeyNameOver = "")
			: base(yBounds) {
			_name = yName;
			_imageKeyName = yImageKeyName;
			_imageKeyNameOver = yImageKeyNameOver;
		}
		public string Name { get { return _name; } set { _name = value; } }
		/// <summary>
		/// Tests the screen position of the cursor against Bounds without conversion; the overload
		/// below first converts it to c's client coordinates, and that overload is the one the
		/// collection uses.
		/// </summary>
		public bool ContainsMouse() { return Bounds.Contains(Control.MousePosition); }
		public bool ContainsMouse(Control c) { return Bounds.Contains(c.PointToClient(Control.MousePosition)); }
		public bool ShowMouseState(Control c, MouseEventArgs e) {
			// The Graphics is created for this one redraw and disposed by the using block.
			using (var g = c.CreateGraphics()) {
				return ShowMouseState(c, g, e);
			}
		}
		/// <summary>
		/// Returns true only when a highlight was drawn. For example, e inside Bounds with the left
		/// button gives the mouse-down look and true; e inside with no button gives the mouse-over
		/// look; e null, or highlighting disabled, gives the selected or normal look and false,
		/// although IsMouseOver keeps its computed value.
		/// </summary>
		public bool ShowMouseState(Control c, Graphics g, MouseEventArgs e = null) {
			_isMouseOver = e == null ? false : Bounds.Contains(e.Location);
			_isMouseDown = e == null ? false : e.Button == MouseButtons.Left;
			if (IsMouseOver && EnableMouseHighLighting) {
				if (_isMouseDown) {
					ShowMouseDown(c, g);
				} else {
					ShowMouseOver(c, g);
				}
				return true;
			} else {
				if (Selected) {
					ShowSelected(c, g);

				} else {
					ShowNormal(c, g);
				} return false;
			}
		}
		protected virtual void ShowNormal(Control c, Graphics g) {
			// Filling with the control's own back color erases any earlier highlight before the
			// borders and image are drawn.
			PELMETRAGraphics.FillRectangle(g, c.BackColor, Bounds);
			if (Borders != PELMETRABorderStyle.None) {
				PELMETRAGraphics.PELMETRADrawBorders(g, Bounds, Borders, _parentCollection.ColorSet.Borders);
			}
			// An empty key means no image is drawn.
			if (_imageKeyName != "") {
				PELMETRAGraphics.DrawImageUnscaledCentered(g, ImageListStatifier.GetEnsuredImage(_imageKeyName), Bounds);
			}
		}
		protected virtual void ShowSelected(Control c, Graphics g) {
			PELMETRAGraphics.FillRectangle(g, _parentCollection.ColorSet.Selected.BackColor, Bounds);
			if (Borders != PELMETRABorderStyle.None) {
				PELMETRAGraphics.PELMETRADrawBorders(g, Bounds, Borders, _parentCollection.ColorSet.Borders);
			}
			if (_imageKeyName != "") {
				PELMETRAGraphics.DrawImageUnscaledCentered(g, ImageListStatifier.GetEnsuredImage(_imageKeyName), Bounds);
			}
		}
		protected virtual void ShowMouseOver(Control c, Graphics g) {
			PELMETRAGraphics.FillRectangle(g, _parentCollection.ColorSet.MouseOver.BackColor, Bounds);
			if (Borders != PELMETRABorderStyle.None) {
				PELMETRAGraphics.PELMETRADrawBorders(g, Bounds, Borders, _parentCollection.ColorSet.Borders);
			}
			// The hover image is preferred; with no hover key the normal image is drawn instead.
			if (_imageKeyNameOver != "") {
				PELMETRAGraphics.DrawImageUnscaledCentered(g, ImageListStatifier.GetEnsuredImage(_imageKeyNameOver), Bounds);
			} else if (_imageKeyName != "") {
				PELMETRAGraphics.DrawImageUnscaledCentered(g, ImageListStatifier.GetEnsuredImage(_imageKeyName), Bounds);
			}
		}
		protected virtual void ShowMouseDown(Control c, Graphics g) {
			PELMETRAGraphics.FillRectangle(g, _parentCollection.ColorSet.MouseDown.BackColor, Bounds);
			if (Borders != PELMETRABorderStyle.None) {
				PELMETRAGraphics.PELMETRADrawBorders(g, Bounds, Borders, _parentCollection.ColorSet.Borders);
			}
			if (_imageKeyNameOver != "") {
				PELMETRAGraphics.DrawImageUnscaledCentered(g, ImageListStatifier.GetEnsuredImage(_imageKeyNameOver), Bounds);
			} else if (_imageKeyName != "") {
				PELMETRAGraphics.DrawImageUnscaledCentered(g, ImageListStatifier.GetEnsuredImage(_imageKeyName), Bounds);
			}
		}
		public string ImageKeyName { get { return _imageKeyName; } set { _imageKeyName = value; } }
		public string ImageKeyNameOver { get { return _imageKeyNameOver; } set { _imageKeyNameOver = value; } }
	}

	/// <summary>
	/// Hands the hit hot spot and the original mouse data to handlers of the collection's events.
	/// </summary>
	public class PELMETRADrawingHotSpotEventArgs : EventArgs {
		private PELMETRADrawingHotSpot _hotSpot;
		private MouseEventArgs _mouseArgs;
		public PELMETRADrawingHotSpotEventArgs(PELMETRADrawingHotSpot yHotSpot, MouseEventArgs e) {
			_hotSpot = yHotSpot;
			_mouseArgs = e;
		}
		public PELMETRADrawingHotSpot HotSpot { get { return _hotSpot; } }
		public MouseEventArgs MouseArgs { get { return _mouseArgs; } }
	}
}
