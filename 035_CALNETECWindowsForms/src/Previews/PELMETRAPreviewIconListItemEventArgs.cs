/*
 * Event arguments for preview lists: one carries a list item and the icon that was acted on, the
 * other only the item. Both derive from HandledEventArgs, so a handler can set Handled to report
 * that it dealt with the event.
 */
using System;
using System.ComponentModel;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Previews
{
	public class PELMETRAPreviewIconListItemEventArgs : HandledEventArgs
	{
		private PELMETRAPreviewListViewItem _item;
		private PELMETRAPreviewIconListItem _icon;

		public PELMETRAPreviewIconListItemEventArgs(PELMETRAPreviewListViewItem yItem, PELMETRAPreviewIconListItem yIcon)
		{
			_item = yItem;
			_icon = yIcon;
		}

		public PELMETRAPreviewListViewItem Item
		{
			get
			{
				return _item;
			}
		}

		public PELMETRAPreviewIconListItem Icon
		{
			get
			{
				return _icon;
			}
		}
	}

	[Serializable()]
	public class PELMETRAPreviewListItemEventArgs : HandledEventArgs
	{
		private PELMETRAPreviewListViewItem _item;

		public PELMETRAPreviewListItemEventArgs(PELMETRAPreviewListViewItem yItem)
		{
			_item = yItem;
		}

		public PELMETRAPreviewListViewItem Item
		{
			get
			{
				return _item;
			}
		}
	}
}
