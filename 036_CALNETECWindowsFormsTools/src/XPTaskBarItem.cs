using System;
using System.Drawing;
using System.Resources;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CALNETEC.Collections;
using CALNETEC.ComponentModel;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <sammary>
	/// An item on the XPTaskBarBox class.
	/// </sammary>
	[Serializable, TypeConverter(typeof(XPTaskBarItemConverter))]
	public class XPTaskBarItem : IChangeNotifyingItem, ISerializable
	{
		/// <summary>
		/// The event is excluded from serialization so subscribers such as the owning box are not
		/// written out with the item.
		/// </summary>
		[field:NonSerialized]
		public event CALNETECPropertyChangedEventHandler PropertyChanged;

		/// <sammary>
		/// Calls the PropertyChanged event handler.
		/// </sammary>
		protected void OnPropertyChanged(CALNETECPropertyChangedEventArgs args)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, args);
			}
		}

		private string text = string.Empty;
		private int imageIndex = -1;
		/// <summary>
		/// The parent reference is not serialized and is null after deserialization until the owner
		/// assigns it again.
		/// </summary>
		[NonSerialized]
		private object parent;
		private Color foreColor = Color.Empty;
		private object tag = null;
		private Rectangle bounds;

		/// <sammary>
		/// Constructor.
		/// </sammary>
		public XPTaskBarItem()
		{
		}

		///<internalonly/>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			// Only Text, ImageIndex, ForeColor and Tag are written; Parent and Bounds are rebuilt
			// by the owner, so the deserializing constructor must read exactly these four names.
			info.AddValue("Text", Text);
			info.AddValue("ImageIndex", ImageIndex);
			info.AddValue("ForeColor", ForeColor);
			info.AddValue("Tag", Tag);
		}

		///<internalonly/>
		[Browsable(false)]
		protected XPTaskBarItem(SerializationInfo info, StreamingContext context)
		{
			text = info.GetString("Text");
			imageIndex = info.GetInt32("ImageIndex");
			foreColor = (Color)info.GetValue("ForeColor", typeof(Color));
			// Tag is restored as a plain object, so deserialization only succeeds if the stored
			// tag value was itself serializable.
			tag = info.GetValue("Tag", typeof(object));
		}

		/// <sammary>
		/// Constructor.
		/// </sammary>
		public XPTaskBarItem(string text, Color foreColor, int imageIndex, object tag)
		{
			this.text = text;
			this.foreColor = foreColor;
			this.imageIndex = imageIndex;
			this.tag = tag;
		}

		/// <sammary>
		/// Gets or sets the item text.
		/// </sammary>
		[
		Description("Specifies the item's text."),
		DefaultValue("")
		]
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				if( text != value )
				{
					string oldValue = text;
					text = value;
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Cosmetic, "Text", oldValue, text)); 
				}
			}
		}

		/// <sammary>
		/// Gets or sets the item image index.
		/// </sammary>
		[
		Editor(typeof(CALNETEC.Windows.Forms.Design.ImageIndexEditor), typeof(System.Drawing.Design.UITypeEditor)),
		TypeConverter(typeof(System.Windows.Forms.ImageIndexConverter)),
		Description("Specifies an index into the ImageList in the corresponding XPTaskBarBox."),
		DefaultValue(-1)
		]
		public int ImageIndex
		{
			get
			{
				return imageIndex;
			}
			set
			{
				if( imageIndex != value )
				{
					int oldValue = imageIndex;
					imageIndex = value;
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Cosmetic, "ImageIndex", oldValue, imageIndex)); 
				}
			}
		}

		/// <sammary>
		/// Gets or sets the parent TaskBarItem.
		/// </sammary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)
		]
		public object Parent
		{
			get
			{
				return parent;
			}
			set
			{
				// Parent is stored without change notification; the owner sets it when it takes
				// the item.
				parent = value;
			}
		}

		/// <sammary>
		/// Gets or sets the foreground color (typically the color of the text) property of the XPTaskBarItem.
		/// </sammary>
		[
		Description("Gets or sets the foreground color (typically the color of the text) property of the XPTaskBarItem.")
		]
		public Color ForeColor
		{
			get
			{
				return foreColor;
			}
			set
			{
				if( foreColor != value )
				{
					Color oldValue = foreColor;
					foreColor = value;
					// The property name sent here is "Forecolor", unlike the member name, so
					// listeners matching on the name must use this spelling.
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Cosmetic, "Forecolor", oldValue, foreColor)); 
				}
			}
		}
		
		/// <summary>
		/// Color.Empty means no colour was chosen; the designer then skips writing ForeColor, and
		/// Reset restores that state.
		/// </summary>
		private bool ShouldSerializeForeColor()
		{
			if (foreColor == Color.Empty) 
				return false;

			return true;
		}

		private void ResetForeColor()
		{ 
			// Resetting assigns the field directly, so no PropertyChanged is raised for this
			// change.
			foreColor = Color.Empty;
		}

		/// <sammary>
		/// Gets or sets an object that contains data about the item.
		/// </sammary>
		[
		Description("Gets or sets the object that contains data about the item."),
		DefaultValue(null),
		TypeConverter(typeof(StringConverter))
		]
		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				// Tag changes raise no PropertyChanged because the data has no visual effect.
				tag = value;
			}
		}

		/// <sammary>
		/// Gets or sets the rectangle bounding the item within the XPTaskBarBox
		/// </sammary>
		internal Rectangle Bounds
		{
			get
			{
				return bounds;
			}
			set
			{
				if(bounds != value)
				{
					bounds = value;
					// Old and new values are null here; listeners only learn that the layout
					// rectangle moved.
					OnPropertyChanged(new CALNETECPropertyChangedEventArgs(PropertyChangeEffect.Cosmetic, "Bounds", null, null)); 
				}
			}
		}
	}
}
