/*
 * Attribute for classes and interfaces that carries hosting choices for a web service: message
 * encoding, transfer mode and text encoding. The defaults are streamed transfer, UTF-8 text and
 * the zero value of WSMessageEncoding. The text encoding can be set as an Encoding object, by name
 * or by code page.
 */
using System;
using System.ServiceModel;
using System.Text;

namespace CALNETEC.CAClient.Web.Remoting.WebService
{
	#region Class WSHostPolicyAttribute

	/// <summary>
	/// Attribut für eine Klasse oder ein Interface, welche beim binden des entsprechenden WebServices
	/// die Ausprägung des WebServices steuert.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
	public class WSHostPolicyAttribute : Attribute
	{
		#region Privates

		/// <summary>
		/// Stays at the enum's zero value unless the second constructor or the setter assigns it.
		/// </summary>
		private WSMessageEncoding _messageEncoding;
		private TransferMode      _xferMode = TransferMode.Streamed;

		private Encoding _textEncoding = Encoding.UTF8;

		#endregion

		#region Constructors

		/// <summary>
		/// Standardkonstruktor des Attributes.
		/// </summary>
		public WSHostPolicyAttribute()
		{}

		public WSHostPolicyAttribute(WSMessageEncoding yMEncoding)
		{
			this._messageEncoding = yMEncoding;
		}

		#endregion

		#region Properties	

		public WSMessageEncoding  MessageEncoding
		{
			get { return _messageEncoding;  }
			set { _messageEncoding = value; }
		}
		public TransferMode       XferMode 
		{
			get { return _xferMode;         }
			set { _xferMode = value;        }
		}
		public Encoding           TextEncoding 
		{
			get { return _textEncoding;     }
			set { _textEncoding = value;    }
		}
		public string             TextEncodingName 
		{ 
			// Returns the display name, for example "Unicode (UTF-8)", which GetEncoding does not
			// necessarily accept back.
			get { return _textEncoding.EncodingName; }
			set 
			{ 
				// Encoding.GetEncoding throws for an unknown name, so a bad value raises an
				// exception when the attribute instance is created, for example while it is read
				// by reflection.
				Encoding encoding = Encoding.GetEncoding(value); 
				if ( encoding != null ) 
				{
					_textEncoding = encoding;    
				}
			}
		}

		/// <summary>
		/// Accepts code pages such as 65001 for UTF-8 or 1252 for Western European. The getter
		/// reports the current encoding's code page.
		/// </summary>
		public int                TextEncodingCodePage 
		{
			get { return _textEncoding.CodePage; }
			set
			{
				Encoding encoding = Encoding.GetEncoding(value); 
				if ( encoding != null ) 
				{
					_textEncoding = encoding;    
				}
			}
		}

		#endregion
	}

	#endregion
}
