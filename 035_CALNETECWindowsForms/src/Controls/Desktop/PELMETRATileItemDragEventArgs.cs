/*
 * Carries the data for a drag over desktop tiles: the tile under the pointer, the tiles being
 * dragged, and the underlying WinForms DragEventArgs. Because it derives from CancelEventArgs,
 * handlers can set Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
	[Serializable]
	public class PELMETRATileItemDragEventArgs : CancelEventArgs
	{
		private PELMETRADesktopTileItem _itemOver;
		private PELMETRADesktopTileItem[] _itemsDragged;
		private DragEventArgs _dragEventArgs;

		/// <summary>
		/// References are stored as given; the array is not copied.
		/// </summary>
		public PELMETRATileItemDragEventArgs(PELMETRADesktopTileItem yItemOver, PELMETRADesktopTileItem[] yItemsDragged, DragEventArgs yDragEventArgs)
		{
			_itemOver = yItemOver;
			_itemsDragged = yItemsDragged;
			_dragEventArgs = yDragEventArgs;
		}
		public DragEventArgs DragEventArgs
		{
			get { return _dragEventArgs; }
		}
		public PELMETRADesktopTileItem ItemOver
		{
			get { return _itemOver; }
		}
		public PELMETRADesktopTileItem[] ItemsDragged
		{
			get { return _itemsDragged; }
		}
	}
}
