using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Button with a drop-down menu. A click on the arrow strip at the right edge, or any click
	/// when DropDownOnButtonClick is set, opens the menu; any other click runs the default item.
	/// The button shows the text and image of the default item. With SetDefaultItemOnMenuClick,
	/// the item clicked last in the menu becomes the default item.
	/// </summary>
	public class PELMETRAButtonWithMenu : Button
	{
		private const int ARROW_WIDTH = 18;

		/// <summary>
		/// Owns the menu so that Dispose releases it together with the button.
		/// </summary>
		private IContainer components = new System.ComponentModel.Container();
		private PELMETRAContextMenuStrip _dropDownMenu;

		public PELMETRAButtonWithMenu()
		{
			_dropDownOnButtonClick = GetDefaultDropDownOnButtonClick();
			_setDefaultItemOnMenuClick = GetDefaultSetDefaultItemOnMenuClick();
			Padding = new Padding(0, 0, ARROW_WIDTH, 0);
		}

		#region Properties

		private bool _dropDownOnButtonClick;
		protected virtual bool GetDefaultDropDownOnButtonClick()
		{
			return false;
		}
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAButtonWithMenu")]
		public bool DropDownOnButtonClick
		{
			get { return _dropDownOnButtonClick; }
			set { _dropDownOnButtonClick = value; }
		}
		private bool ShouldSerializeDropDownOnButtonClick()
		{
			return (DropDownOnButtonClick != GetDefaultDropDownOnButtonClick());
		}
		private void ResetDropDownOnButtonClick()
		{
			DropDownOnButtonClick = GetDefaultDropDownOnButtonClick();
		}

		private bool _setDefaultItemOnMenuClick;
		protected virtual bool GetDefaultSetDefaultItemOnMenuClick()
		{
			return false;
		}
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRAButtonWithMenu")]
		public bool SetDefaultItemOnMenuClick
		{
			get { return _setDefaultItemOnMenuClick; }
			set { _setDefaultItemOnMenuClick = value; }
		}
		private bool ShouldSerializeSetDefaultItemOnMenuClick()
		{
			return (SetDefaultItemOnMenuClick != GetDefaultSetDefaultItemOnMenuClick());
		}
		private void ResetSetDefaultItemOnMenuClick()
		{
			SetDefaultItemOnMenuClick = GetDefaultSetDefaultItemOnMenuClick();
		}

		#endregion

		#region Menu

		/// <summary>
		/// Builds the drop-down menu from yMenuItem (see PELMETRAContextMenuStrip: with yClone false
		/// the item itself becomes the root of the menu); a menu set before is replaced.
		/// </summary>
		public void PELMETRASetDropDownMenu(PELMETRAMenuItem yMenuItem, bool yClone)
		{
			if (_dropDownMenu == null)
			{
				_dropDownMenu = new PELMETRAContextMenuStrip(components, yMenuItem, yClone);
				_dropDownMenu.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(_dropDownMenu_PELMETRAMenuItemClicked);
			}
			else
			{
				_dropDownMenu.PELMETRAImportFromMenuItem(yMenuItem, yClone, false);
			}
		}

		/// <summary>
		/// An unknown name leaves the default item as it is.
		/// </summary>
		public void PELMETRASetDefaultItemByName(string yName)
		{
			PELMETRAMenuItem item = _dropDownMenu != null ? _dropDownMenu.PELMETRAGetItemRecursive(yName) : null;
			if (item != null)
				PELMETRASetDefaultItem(item);
		}

		/// <summary>
		/// Makes yItem the default item of the menu and shows its text and image on the button.
		/// </summary>
		public virtual void PELMETRASetDefaultItem(PELMETRAMenuItem yItem)
		{
			if (_dropDownMenu != null)
				_dropDownMenu.SetDefaultItem(yItem);
			Text = yItem != null ? yItem.Text : "";
			Image = yItem != null ? yItem.Image : null;
		}

		private void _dropDownMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
		{
			if (_setDefaultItemOnMenuClick && e.ClickedItem != null)
				PELMETRASetDefaultItem(e.ClickedItem);
		}

		#endregion

		#region Overridables

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (_dropDownMenu == null)
				return;

			if (_dropDownOnButtonClick || PointToClient(Control.MousePosition).X >= Width - ARROW_WIDTH)
				_dropDownMenu.Show(this, new Point(0, Height), ToolStripDropDownDirection.Default);
			else if (_dropDownMenu.DefaultItem != null)
				_dropDownMenu.DefaultItem.PerformClick();
		}

		/// <summary>
		/// Draws the drop-down arrow in the strip at the right edge.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int x = Width - ARROW_WIDTH + 5;
			int y = Height / 2 - 2;
			e.Graphics.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText,
				new Point[] { new Point(x, y), new Point(x + 7, y), new Point(x + 3, y + 4) });
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
