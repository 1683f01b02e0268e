using System;
using System.ComponentModel;

namespace CALNETEC.ComponentModel
{
	/// <summary>
	/// What a property change affects: only the look (Cosmetic) or also the size and layout of
	/// the element showing the item (Presentation).
	/// </summary>
	public enum PropertyChangeEffect
	{
		Cosmetic,
		Presentation
	}

	/// <summary>
	/// Data of a property change: the property's name, what the change affects and the values
	/// before and after it.
	/// </summary>
	public class CALNETECPropertyChangedEventArgs : PropertyChangedEventArgs
	{
		private PropertyChangeEffect effect;
		private object oldValue;
		private object newValue;

		public CALNETECPropertyChangedEventArgs(PropertyChangeEffect effect, string propertyName, object oldValue, object newValue) : base(propertyName)
		{
			this.effect = effect;
			this.oldValue = oldValue;
			this.newValue = newValue;
		}

		public PropertyChangeEffect Effect
		{
			get { return effect; }
		}

		public object OldValue
		{
			get { return oldValue; }
		}

		public object NewValue
		{
			get { return newValue; }
		}
	}

	public delegate void CALNETECPropertyChangedEventHandler(object sender, CALNETECPropertyChangedEventArgs e);

	/// <summary>
	/// An item that reports the changes of its properties, so that the lists holding it can
	/// follow them.
	/// </summary>
	public interface IChangeNotifyingItem
	{
		event CALNETECPropertyChangedEventHandler PropertyChanged;
	}
}
