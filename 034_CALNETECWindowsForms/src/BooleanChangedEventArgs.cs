/*
 * Carries one boolean value to handlers of a boolean-change event; the value is set at
 * construction and cannot change afterwards.
 */
using System;

namespace CALNETEC.Windows.Forms
{
	public delegate void BooleanChangedEventHandler(object sender, BooleanChangedEventArgs e);
	[Serializable]
	public class BooleanChangedEventArgs : EventArgs
	{
		private bool _newValue;
		public BooleanChangedEventArgs(bool yNewValue)
		{
			this._newValue = yNewValue;
		}
		
		public bool NewValue
		{
			get{return this._newValue;}
		}
	}
}
