using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms
	{
	public delegate void NativeDragDropEventHandler(object sender, NativeDragDropEventArgs e);
	/// <summary>
	/// Arguments for all Ex type DragDrop events.
	/// </summary>
	[Serializable]
	public class NativeDragDropEventArgs : EventArgs
		{
		private DragDropEffects _allowedEffects;
		private DragDropEffects _effect;
		private int _x;
		private int _y;
		private uint _keyState;
		private Keys _modifierKeys;
		private NativeDragDropDataObjectWrapper _nativeDataObjectWrapper;
		private DataObject _dataObject;
		private bool _handled = false;

		/// <summary>
		/// Constructor for NativeDragDropEventArgs.
		/// </summary>
		/// <param name="yNDDDO">DataObjectWrapper that will be transfered.</param>
		/// <param name="yKeyState">State of Control-Keys when event occured.</param>
		/// <param name="yX">X Coordinate of mouse.</param>
		/// <param name="yY">Y Coordinate of mouse.</param>
		/// <param name="yAllowedEffects">Allowed effect for 'drop'.</param>
		internal NativeDragDropEventArgs(NativeDragDropDataObjectWrapper yNDDDO, uint yKeyState, int yX, int yY, DragDropEffects yAllowedEffects)
			{
			_allowedEffects = yAllowedEffects;
			_nativeDataObjectWrapper = yNDDDO;
			_keyState = yKeyState;
			_x = yX;
			_y = yY;

			// Bits of the native key state: 4 is Shift, 8 is Control, 32 is Alt. Mouse button bits
			// stay only in KeyState.
			if((_keyState & 4u) == 4u) // shift bit
				_modifierKeys |= Keys.Shift;
			if((_keyState & 8u) == 8u) // control bit
				_modifierKeys |= Keys.Control;
			if((_keyState & 32u) == 32u) // alt bit
				_modifierKeys |= Keys.Alt;
			}
		/// <summary>
		/// The point arrives packed in one 64-bit value, with X in the low 32 bits and Y in the
		/// high 32 bits.
		/// </summary>
		internal NativeDragDropEventArgs(NativeDragDropDataObjectWrapper yNDDDO, uint yKeyState, long yPT, DragDropEffects yAllowedEffects)
			{
			_allowedEffects = yAllowedEffects;
			_nativeDataObjectWrapper = yNDDDO;
			_keyState = yKeyState;
			// Shifting left then arithmetic right by 32 sign-extends the low half, so a negative X
			// survives. For example, low half 0xFFFFFFFF gives X = -1.
			_x = (int)((yPT<<32)>>32);
			// The high half becomes Y. Only the cast to int keeps its sign.
			_y = (int)(yPT>>32);

			if((_keyState & 4u) == 4u) // shift bit
				_modifierKeys |= Keys.Shift;
			if((_keyState & 8u) == 8u) // control bit
				_modifierKeys |= Keys.Control;
			if((_keyState & 32u) == 32u) // alt bit
				_modifierKeys |= Keys.Alt;
			}

		/// <summary>Type based at .NET and can be used for 'Drag' and 'Drop'.</summary>
		public DataObject Data
			{
			get
				{
				// Built lazily and cached, so every read of Data returns the same DataObject over
				// the same wrapper.
				if(_dataObject == null)
					_dataObject = new DataObject(_nativeDataObjectWrapper);
				return _dataObject;
				}
			}
		
		/// <summary>For use in typed externals events</summary>
		public INativeDragDroppedFilesProvider DroppedFilesProvider
			{
			get { return _nativeDataObjectWrapper; }
			}

		/// <summary>Contains the allowed effects for the operation and initialized the Effect.</summary>
		public DragDropEffects AllowedEffects
			{
			get { return _allowedEffects; }
			// external it makes no sense to set them
			}

		/// <summary>Final effect for 'drag' and 'drop' operation. On 'drag' its default is <b>None</b>. DragDrop-Control will disallow the operation. On 'Drop' the default value is the fist possible effect in order <b>Copy</b>, <b>Move</b>, <b>Link</b>, <b>Scroll</b>.</summary>
		public DragDropEffects Effect
			{
			get { return _effect; }
			set { _effect = value; }
			}
		
		/// <summary>X-Coordinates of dragged cursor. For going outside relative to ParentWindow.</summary>
		public int X
			{
			get { return _x; }
			}

		/// <summary>Y-Coordinates of dragged cursor. For going outside relative to ParentWindow.</summary>
		public int Y
			{
			get { return _y; }
			}
		
		/// <summary>State of Control-Keys (left and right combined). UINT containing bits for:
		/// <br>Control-Key, Alt-Key, Shift-Key and left/middle/right-mousebutton</br></summary>
		public uint KeyState
			{
			get { return _keyState; }
			}

		/// <summary>Control-Keys (left and right combined) Control, Alt, Shift</summary>
		public Keys ModifierKeys
			{
			get { return _modifierKeys; }
			}

		/// <summary>Allows to set the Effekt like the Modifier and limits this to AllowedEffects and the Params.</summary>
		public void SetEffectLikeModifier(DragDropEffects yLimitation)
			{
			// The effect can only be one that both the source allows and the caller's limitation
			// permits.
			var yEffect = (AllowedEffects & yLimitation);

			var yEffekt = DragDropEffects.None;
			// Shift+Control means Link, Shift alone means Move, Control alone means Copy, and no
			// modifier leaves None before the fallback below.
			if((((ModifierKeys & Keys.Shift)) == Keys.Shift) && (((ModifierKeys & Keys.Control)) == Keys.Control))
				yEffekt = DragDropEffects.Link;
			else if(((ModifierKeys & Keys.Shift)) == Keys.Shift)
				yEffekt = DragDropEffects.Move;
			else if((((ModifierKeys & Keys.Control)) == Keys.Control))
				yEffekt = DragDropEffects.Copy;
			// Drops the chosen effect if it is not permitted. For example, Shift (Move) with the
			// limit Copy only gives None here.
			yEffekt &= yEffect;
			// Falls back to Copy when nothing is left and Copy is permitted. Otherwise Effect
			// stays None and the drop is refused.
			if((int)yEffekt == 0 && (yEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
				yEffekt = DragDropEffects.Copy;

			Effect = yEffekt;
			}
		public void SetEffectLikeModifier()
			{
			SetEffectLikeModifier(DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll);
			}
		public void SetEffectLikeModifierLimitToCopyMove()
			{
			SetEffectLikeModifier(DragDropEffects.Copy | DragDropEffects.Move);
			}
		public void SetEffectLikeModifierLimitToCopy()
			{
			SetEffectLikeModifier(DragDropEffects.Copy);
			}

		public bool Handled
			{
			get { return _handled; }
			set { _handled = value; }
			}
		}
	}
