using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.FlowLayout
{
	/// <summary>
	/// Shows FlowLayoutItems as a row of labels, styled by a FlowLayoutControlyStyle. Clicking an
	/// item selects it; the selected item and the one under the mouse get the style's colours.
	/// </summary>
	public class FlowLayoutPanelControl : FlowLayoutPanel
	{
		private List<FlowLayoutItem> _items = new List<FlowLayoutItem>();
		private Dictionary<FlowLayoutItem, Label> _labelsByItem = new Dictionary<FlowLayoutItem, Label>();
		private FlowLayoutControlyStyle _style = new FlowLayoutControlyStyle();
		private FlowLayoutItem _mouseOverItem;

		public FlowLayoutPanelControl()
		{
			this.AutoScroll = true;
		}

		/// <summary>
		/// The items in the order they were added.
		/// </summary>
		public FlowLayoutItem[] Items
		{
			get { return _items.ToArray(); }
		}

		/// <summary>
		/// The item under the mouse, or null.
		/// </summary>
		public FlowLayoutItem MouseOverItem
		{
			get { return _mouseOverItem; }
		}

		public void AddItem(FlowLayoutItem yItem)
		{
			Label label = new Label();
			_style.ApplyToControl(label);
			label.AutoSize = _style.AutoSize;
			label.Text = yItem.Name;
			label.Image = yItem.Image;
			label.ImageAlign = ContentAlignment.MiddleLeft;
			if (yItem.Image != null)
			{
				label.Padding = new Padding(yItem.Image.Width + _style.IconPadding.Width, 0, 0, 0);
			}
			label.Enabled = yItem.Enabled;
			label.Tag = yItem;
			label.MouseEnter += new EventHandler(label_MouseEnter);
			label.MouseLeave += new EventHandler(label_MouseLeave);
			label.MouseClick += new MouseEventHandler(label_MouseClick);
			_items.Add(yItem);
			_labelsByItem[yItem] = label;
			this.Controls.Add(label);
			ShowItemState(yItem);
		}

		public void RemoveItemByID(string yID)
		{
			FlowLayoutItem item = GetItemByID(yID);
			if (item == null)
			{
				return;
			}
			Label label = _labelsByItem[item];
			_items.Remove(item);
			_labelsByItem.Remove(item);
			if (_mouseOverItem == item)
			{
				_mouseOverItem = null;
			}
			this.Controls.Remove(label);
			label.Dispose();
		}

		/// <summary>
		/// Selects the item with the ID and deselects all others.
		/// </summary>
		public void SelectItemByID(string yID)
		{
			foreach (FlowLayoutItem item in _items)
			{
				item.Selected = item.ID == yID;
				ShowItemState(item);
			}
		}

		private FlowLayoutItem GetItemByID(string yID)
		{
			foreach (FlowLayoutItem item in _items)
			{
				if (item.ID == yID)
				{
					return item;
				}
			}
			return null;
		}

		private void ShowItemState(FlowLayoutItem yItem)
		{
			Label label;
			if (!_labelsByItem.TryGetValue(yItem, out label))
			{
				return;
			}
			if (yItem.Selected)
			{
				label.BackColor = _style.SelectedItemColor;
				label.ForeColor = SystemColors.HighlightText;
			}
			else
			{
				label.BackColor = yItem == _mouseOverItem ? _style.MouseOverItemColor : _style.ItemBackColor;
				label.ForeColor = SystemColors.ControlText;
			}
		}

		/// <summary>
		/// Called when an item is clicked; selects it.
		/// </summary>
		protected virtual void OnItemClick(FlowLayoutItemEventArgs e)
		{
			SelectItemByID(e.Item.ID);
		}

		private void label_MouseEnter(object sender, EventArgs e)
		{
			FlowLayoutItem item = (FlowLayoutItem)((Label)sender).Tag;
			FlowLayoutItem previous = _mouseOverItem;
			_mouseOverItem = item;
			if (previous != null)
			{
				ShowItemState(previous);
			}
			ShowItemState(item);
		}

		private void label_MouseLeave(object sender, EventArgs e)
		{
			FlowLayoutItem item = (FlowLayoutItem)((Label)sender).Tag;
			if (_mouseOverItem == item)
			{
				_mouseOverItem = null;
				ShowItemState(item);
			}
		}

		private void label_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				OnItemClick(new FlowLayoutItemEventArgs((FlowLayoutItem)((Label)sender).Tag));
			}
		}
	}
}
