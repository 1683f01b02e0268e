/*
 * Declares the renderer for a whole Bar. It combines popup, keyboard, mouse-hook and disposal
 * interfaces, and lays out and positions bar items through IGraphicsProvider. It paints, hit-tests
 * items by index, and handles mouse, drag-and-drop, mnemonic, shortcut and command-key input,
 * along with keyboard navigation. It keeps item renderers in step through SetHotTrack,
 * RemoveRenderer and UpdateRenderers, and reaches its host through GetBarControl.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.Tools;
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	/// <summary>
	/// Summary description for IBarRenderer.
	/// </summary>
	[DocumentationExclude]
	public interface IBarRenderer : IPopupChild, INeedKeyboardMessages, 
										INeedMouseMoveMessages, 
										IMouseHookHLProcClient,
										IKeyboardProcHookClient, IPopupParent, IPopupItem, IDisposable
	{
		// my popup parent interface

		// need this to implement popup item for a submenu
		void StartKeyboardNavigation();
		void StopKeyboardNavigation();
		void OnFormDeactivated();
		bool IsKeyboardNavigationOn();
		/// <summary>
		/// CanStartKeyboardNavigation asks whether navigation may begin, and IsKeyboardNavigationOn
		/// asks whether it is already running.
		/// </summary>
		bool CanStartKeyboardNavigation();


		bool HintViaHotKeyPrefix{get;set;}
		CommandBarDockState Alignment
		{
			set;
			get;
		}

		void Layout(CALNETEC.Drawing.IGraphicsProvider gs);
		Bar Bar
		{
			set;
			get;
		}

		bool Customizing{get;}
		bool DndCustomizing{get;}
		System.Drawing.RectangleF Bounds{get;set;}
		bool ThemesEnabled { get; set; }

		VisualStyle Style { get; set; }
		bool LargeIcons { get; }
		// show dropdown related information
		bool IsShowingDropdown();


		/// <summary>
		/// size is passed by ref, so implementations adjust the caller's value in place.
		/// </summary>
		void GetPreferredSize(CALNETEC.Drawing.IGraphicsProvider gp, ref System.Drawing.SizeF size);
		void InvalidateCachedTextSizes();

		System.Drawing.Rectangle GetBarItemBounds(int i);
		void OnPaint(System.Drawing.Graphics g, System.Drawing.Rectangle clipRect);
		/// <summary>
		/// Returns an int item index, the same kind of index GetBarItemBounds accepts.
		/// </summary>
		int HitTestBarItems(System.Drawing.PointF mousePosition);
		void OnMouseMove(System.Windows.Forms.MouseEventArgs e);
		void OnMouseLeave(System.EventArgs e);
		/// <summary>
		/// Unlike the other mouse handlers, this one returns bool, reporting an outcome to its
		/// caller.
		/// </summary>
		bool OnMouseDown(System.Windows.Forms.MouseEventArgs e);
		void OnMouseUp(System.Windows.Forms.MouseEventArgs e);

		bool ProcessMnemonic(char charCode);
		bool ProcessShortcut (char c);
		void OnDragOver(System.Windows.Forms.DragEventArgs drgevent);
		void OnDragDrop(System.Windows.Forms.DragEventArgs e);
		void OnDragLeave(System.EventArgs e);
		void OnGiveFeedback(System.Windows.Forms.GiveFeedbackEventArgs gfbevent);


		/// <summary>
		/// msg is passed by ref and keyData comes alongside it, matching the WinForms ProcessCmdKey
		/// shape.
		/// </summary>
		bool ProcessCmdKey(ref Message msg,Keys keyData);
		void ComputeBarItemPositions(CALNETEC.Drawing.IGraphicsProvider gp);

		IBarControl GetBarControl();

		void SetHotTrack(BarItemRenderer renderer, bool hotTrack);

		void RemoveRenderer(IBarItemRenderer renderer);
		void UpdateRenderers();


		BarItem DelayedPerformClickOnBarItem { get;set; }
		PopupRelativeAlignment GetFirstPopupAlignPreference();
	}
}
