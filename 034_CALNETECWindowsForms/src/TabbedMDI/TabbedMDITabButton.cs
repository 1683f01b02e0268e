/*
 * A Windows Forms button that acts as one tab in a tabbed MDI strip. It carries a small close
 * label and two arrow labels that mark the side where a dragged tab would be inserted. The host
 * calls ChangeSelectedState to switch between two looks: a standard selected look that shows the
 * close label, and a flat, color-configurable unselected look that hides it. The host also calls
 * ShowTabInsertStatus to show one arrow, and leaving the button hides both arrows. Clicking the
 * close label raises CloseClicked, whose handlers are kept in the component's Events list under a
 * private key. A second class builds the tab's popup menu with fixed item keys and exposes each
 * item through a property that looks up its key.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Tools.XPMenus;
using CALNETEC.Windows.Forms.FlowLayout;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
    public class TabbedMDITabButton : Button
    {
        private Label lblClose;
        private Label lblTabInsertLeft;
        private Label lblTabInsertRight;

		/// <summary>
		/// The DefaultValue attributes match the initializers, so the designer writes these four
		/// colors only when they are changed. They are applied only when ChangeSelectedState(false)
		/// runs, so a later change shows only after the next such call.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Anzeige"), DefaultValue(typeof(Color), "ControlText")]
		public Color InActiveItemForeColor { get; set; } = SystemColors.ControlText;

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Anzeige"), DefaultValue(typeof(Color), "Control")]
		public Color InActiveItemBackColor { get; set; } = SystemColors.Control;

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Anzeige"), DefaultValue(typeof(Color), "Highlight")]
		public Color MouseDownItemBackColor { get; set; } = SystemColors.Highlight;

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Anzeige"), DefaultValue(typeof(Color), "ControlLight")]
		public Color MouseOverItemBackColor { get; set; } = SystemColors.ControlLight;

        /// <summary>
        /// Unique key under which CloseClicked handlers are stored in the component's Events list,
        /// and each instance has its own key object.
        /// </summary>
        private object _eventKeyCloseClicked = new object();

        public event MouseEventHandler CloseClicked
        {
            add { Events.AddHandler(_eventKeyCloseClicked, value); }
            remove { Events.RemoveHandler(_eventKeyCloseClicked, value); }
        }

        /// <summary>
        /// True when at least one CloseClicked handler is attached.
        /// </summary>
        protected bool IsHookedCloseClicked()
        {
            return (Events[_eventKeyCloseClicked] != null);
        }

        /// <summary>
        /// Looks up the combined delegate by key and invokes each attached handler in turn, and
        /// with no handler attached nothing happens.
        /// </summary>
        private void RaiseCloseClicked(object ySender, MouseEventArgs yArgs)
        {
            MouseEventHandler EventHandlers = Events[_eventKeyCloseClicked] as MouseEventHandler;

            if (EventHandlers != null)
                EventHandlers(ySender, yArgs);
        }

        /// <summary>
        /// Derived classes can override this, but the close label's click calls RaiseCloseClicked
        /// directly and so does not pass through this method.
        /// </summary>
        protected virtual void OnCloseClicked(object ySender, MouseEventArgs yArgs)
        {
            RaiseCloseClicked(ySender, yArgs);
        }

        private bool _isSelected = false;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
        }

        /// <summary>
        /// Returns Tag as a FlowLayoutItem, or null when Tag is null or holds another type.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FlowLayoutItem Item
        {
            get
            {
                if (Tag is FlowLayoutItem)
                    return (FlowLayoutItem)Tag;

                return null;
            }
        }

        /// <summary>
        /// Returns the ID of the FlowLayoutItem in Tag, or an empty string when Tag holds none.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ItemID
        {
            get
            {
                if (Tag is FlowLayoutItem)
                    return ((FlowLayoutItem)Tag).ID;

                return "";
            }
        }

        public TabbedMDITabButton() : base()
		{
			// Each label is added and then moved to child index 0, which brings it to the front.
			// lblClose is added last and so ends up in front of both arrows. Both arrows start
			// hidden and are anchored to their own edge, so they stay at the sides when the button
			// resizes.
			lblTabInsertLeft = new Label();
			lblTabInsertLeft.ImageAlign = ContentAlignment.TopLeft;
			lblTabInsertLeft.Image = ImageListStatifier.GetEnsuredImage("Pfeile.TabInsertLeft");
			lblTabInsertLeft.BackColor = Color.Transparent;
			lblTabInsertLeft.Left = -2; // -5 + 3
			lblTabInsertLeft.Top = 0; // +4 -4
			lblTabInsertLeft.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			lblTabInsertLeft.Name = "lblTabInsertLeft";
			lblTabInsertLeft.Size = new Size(16, 16);
			lblTabInsertLeft.Visible = false;
			Controls.Add(lblTabInsertLeft);
			Controls.SetChildIndex(lblTabInsertLeft, 0);

			lblTabInsertRight = new Label();
			lblTabInsertRight.ImageAlign = ContentAlignment.TopRight;
			lblTabInsertRight.Image = ImageListStatifier.GetEnsuredImage("Pfeile.TabInsertRight");
			lblTabInsertRight.BackColor = Color.Transparent;
			// Computed from the Width the button has during construction, and the Right anchor
			// then keeps this distance to the right edge as the width changes.
			lblTabInsertRight.Left = Width - 12; // +3
			lblTabInsertRight.Top = 0; // +4 -4
			lblTabInsertRight.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			lblTabInsertRight.Name = "lblTabInsertRight";
			lblTabInsertRight.Size = new Size(16, 16);
			lblTabInsertRight.Visible = false;
			Controls.Add(lblTabInsertRight);
			Controls.SetChildIndex(lblTabInsertRight, 0);

			lblClose = new Label();
			lblClose.ImageAlign = ContentAlignment.MiddleCenter;
			lblClose.Image = ImageListStatifier.GetEnsuredImage("Pfeile.PopupClose");
			lblClose.BackColor = Color.Transparent;
			// Places the 16-pixel label 6 pixels from the right edge and centers it vertically
			// with integer division. For example, a height of 23 gives Top = (23 - 16) / 2 = 3.
			// OnResize repeats this calculation, and the label stays visible until
			// ChangeSelectedState(false) hides it.
			lblClose.Left = Width - 22;
			lblClose.Top = (Height - 16) / 2;
			lblClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			lblClose.Name = "lblClose";
			lblClose.Size = new Size(16, 16);
			lblClose.MouseClick += lblClose_MouseClick;
			lblClose.MouseEnter += lblClose_MouseEnter;
			lblClose.MouseLeave += lblClose_MouseLeave;
			Controls.Add(lblClose);
			Controls.SetChildIndex(lblClose, 0);
		}

        /// <summary>
        /// The three labels are disposed and set to null only when disposing is true, and the other
        /// members use them without a null check.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
			base.Dispose(disposing);

			if (disposing)
			{
				Events.Dispose();
				if (lblClose != null)
				{
					lblClose.Dispose();
					lblClose = null;
				}
				if (lblTabInsertLeft != null)
				{
					lblTabInsertLeft.Dispose();
					lblTabInsertLeft = null;
				}
				if (lblTabInsertRight != null)
				{
					lblTabInsertRight.Dispose();
					lblTabInsertRight = null;
				}
			}
        }

        /// <summary>
        /// Shows at most one arrow, on the chosen side. None hides both, and any other value leaves
        /// both as they are.
        /// </summary>
        public void ShowTabInsertStatus(TabbedMDITabInsertAt yInsertAt)
        {
            switch (yInsertAt)
            {
                case TabbedMDITabInsertAt.None:
                    lblTabInsertLeft.Visible = false;
                    lblTabInsertRight.Visible = false;
                    break;

                case TabbedMDITabInsertAt.Left:
                    lblTabInsertLeft.Visible = true;
                    lblTabInsertRight.Visible = false;
                    break;

                case TabbedMDITabInsertAt.Right:
                    lblTabInsertLeft.Visible = false;
                    lblTabInsertRight.Visible = true;
                    break;
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Leaving the button resets the close label's hover look and hides both insert arrows, so
        /// no drop marker remains after the pointer moves away.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            lblClose.BackColor = Color.Transparent;
            lblClose.BorderStyle = BorderStyle.None;

            lblTabInsertLeft.Visible = false;
            lblTabInsertRight.Visible = false;
        }

        /// <summary>
        /// Undoes the highlight set in lblClose_MouseEnter.
        /// </summary>
        private void lblClose_MouseLeave(object sender, EventArgs e)
        {
            lblClose.BackColor = Color.Transparent;
            lblClose.BorderStyle = BorderStyle.None;
        }

        private void lblClose_MouseEnter(object sender, EventArgs e)
        {
            lblClose.BackColor = Color.AliceBlue;
            lblClose.BorderStyle = BorderStyle.Fixed3D;
        }

        /// <summary>
        /// Selected uses the standard style with the visual-style background and shows the close
        /// label. Unselected uses a borderless flat style, takes text, background, pressed and
        /// hover colors from the four color properties, and hides the close label. IsSelected
        /// reports the value last passed here, and it is false before the first call.
        /// </summary>
        public void ChangeSelectedState(bool yIsSelected)
        {
            if (yIsSelected)
            {
                _isSelected = true;

                ForeColor = SystemColors.ControlText;
                BackColor = SystemColors.Control;
                FlatStyle = FlatStyle.Standard;
                UseVisualStyleBackColor = true;

                lblClose.Visible = true;
            }
            else
            {
                _isSelected = false;

                FlatStyle = FlatStyle.Flat;
                FlatAppearance.BorderSize = 0;
                ForeColor = InActiveItemForeColor;
                BackColor = InActiveItemBackColor;
				FlatAppearance.MouseDownBackColor = MouseDownItemBackColor;
				FlatAppearance.MouseOverBackColor = MouseOverItemBackColor;

				lblClose.Visible = false;
            }
        }

        /// <summary>
        /// Passes this button as sender rather than the label, so handlers can tell which tab was
        /// closed, but the mouse coordinates stay relative to the label.
        /// </summary>
        private void lblClose_MouseClick(object sender, MouseEventArgs e)
        {
            RaiseCloseClicked(this, e);
        }

        /// <summary>
        /// The close label's Top is not kept by its anchor, so both coordinates are recomputed from
        /// the new size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            lblClose.Left = Width - 22;
            lblClose.Top = (Height - 16) / 2;
        }
    }

    /// <summary>
    /// Popupmenu der MDi-Kacheln
    /// </summary>
    public class TabbedMDITabButtonMenuBase : XPPopupMenus.XPPopupMenu
    {
        /// <summary>
        /// Adds each item under a fixed string key, and the properties below look items up by these
        /// same keys, so a key must change in both places. The last argument selects whether the
        /// item gets a separator.
        /// </summary>
        public TabbedMDITabButtonMenuBase() : base()
        {
            AddBarItem("CLOSE_MDI", "Schließen", Shortcut.None, "", XPPopupMenus.BISeparator.Yes);
            AddBarItem("CLOSE_EXCEPT_THIS_MDI", "Alle außer diesem schließen", Shortcut.None, "", XPPopupMenus.BISeparator.No);
            AddBarItem("UNTAB_MDI", "In eigenem Fenster öffnen", Shortcut.None, "", XPPopupMenus.BISeparator.Yes);

            AddParentBarItem("CHANGE_TO_MDI", "Wechseln zu", Shortcut.None, "", XPPopupMenus.BISeparator.Yes);

            AddBarItem("NEW_HORIZONTAL_TAB", "Neue horizontale Registerkartengruppe", Shortcut.None, "Ansicht.TabbedMDIH", XPPopupMenus.BISeparator.Yes);
            AddBarItem("NEW_VERTICAL_TAB", "Neue vertikale Registerkartengruppe", Shortcut.None, "Ansicht.TabbedMDIV", XPPopupMenus.BISeparator.No);

            AddBarItem("MOVETO_PREVIOUS_TAB", "zur vorherigen Registerkartengruppe wechseln", Shortcut.None, "", XPPopupMenus.BISeparator.Yes);
            AddBarItem("MOVETO_NEXT_TAB", "zur nächsten Registerkartengruppe wechseln", Shortcut.None, "", XPPopupMenus.BISeparator.No);

        }
        public BarItem biUnTabMDI { get { return this["UNTAB_MDI"]; } }
        public BarItem biCloseMDI { get { return this["CLOSE_MDI"]; } }
        /// <summary>
        /// The as cast yields null if the item under this key is not a ParentBarItem.
        /// </summary>
        public ParentBarItem pbiChangeTo { get { return this["CHANGE_TO_MDI"] as ParentBarItem; } }
        public BarItem biCloseExceptThisMDI { get { return this["CLOSE_EXCEPT_THIS_MDI"]; } }
        public BarItem biNewHorizontalTab { get { return this["NEW_HORIZONTAL_TAB"]; } }
        public BarItem biNewVerticalTab { get { return this["NEW_VERTICAL_TAB"]; } }
        public BarItem biMovePreviousTab { get { return this["MOVETO_PREVIOUS_TAB"]; } }
        public BarItem biMoveNextTab { get { return this["MOVETO_NEXT_TAB"]; } }
    }
}
