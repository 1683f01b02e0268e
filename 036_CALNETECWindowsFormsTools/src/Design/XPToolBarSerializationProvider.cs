using System;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using CALNETEC.Windows.Forms.Tools.XPMenus;

namespace CALNETEC.Windows.Forms.Tools.Design
{
	/// <summary>
	/// Serialization provider for XPToolBar.
	/// </summary>
	public class XPToolBarSerializationProvider : IDesignerSerializationProvider
	{
		BarControlCodeDomSerializer serializer;
		public XPToolBarSerializationProvider()
		{
			// One serializer instance is shared by all toolbar types.
			serializer=new BarControlCodeDomSerializer();
		}
		#region IDesignerSerializationProvider Members

		public virtual object GetSerializer(IDesignerSerializationManager manager, object currentSerializer, Type objectType, Type serializerType)
		{
			// Once the serializer reports its manager removed, the provider stops answering for
			// every type.
			if(!serializer.RemovedManager)
				if(objectType!=null)
				{
					// IsSubclassOf is false for the type itself, so the exact XPToolBar type needs
					// its own equality test.
					if (objectType == typeof(CALNETEC.Windows.Forms.Tools.XPMenus.XPToolBar) || objectType.IsSubclassOf(typeof(CALNETEC.Windows.Forms.Tools.XPMenus.XPToolBar)))
						return serializer;
				}
			// Returning null lets the manager ask other providers instead.
			return null;
		}

		#endregion

		#region Disposal

		~XPToolBarSerializationProvider()
		{
			Dispose(false);
		}
		/// <summary>
		/// Releases the resources used by this provider.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Releases the resources used by this provider.
		/// </summary>
		/// <param name="disposing">true to release managed resources as well; false when called from the finalizer.</param>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				serializer=null;
			}
		}

		#endregion
	}
}
