using System;
using System.IO;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.FileDelivery.Remoting;
using CALNETEC.Subscriptions;

namespace CALNETEC.CAClient.Remoting.Login
{
	/// <summary>
	/// Serializable, so a copy travels to the client by value.
	/// </summary>
	[Serializable()] 
	public class MandantPresentationInfo
	{
		private Guid _mandantID = Guid.Empty;
		private TransferStreamHolder _tsh = new TransferStreamHolder();
		private string _url = "";
		private string _prefix = "";

		public MandantPresentationInfo()
        {
        }

		/// <summary>
		/// gibt an, ob ein Bild zum Mandanten vorhanden ist
		/// </summary>
		public bool HasImageStream
		{
			get
			{

				// The holder is recreated when it is null, so this getter never dereferences null.
				if (_tsh == null)
				{
					_tsh = new TransferStreamHolder();
				}
				return _tsh.HasTransferStream;
			}
		}

		/// <summary>
		/// das Bild, welches zum Mandanten zugeordnet ist
		/// </summary>
		public Stream ImageStream
		{
			get
			{
				// Same null guard as HasImageStream.
				if (_tsh == null)
				{
					_tsh = new TransferStreamHolder();
				}
				return _tsh.TransferStream;
			}
		}

		/// <summary>
		/// URL der Mandanteneinseite (kann auch mandantenbezogen sein)
		/// </summary>
		public string Url
		{
			get
			{
				return _url;
			}
			set
			{
				_url = value;
			}
		}

		/// <summary>
		/// Kurzsymbol des Mandanten, welcher zum Bild passt
		/// </summary>         
		public string Prefix
		{
			get
			{
				return _prefix;
			}
			set
			{
				_prefix = value;
			}
		}

		public Guid MandantID
		{
			get
			{
				return _mandantID;
			}
			set
			{
				_mandantID = value;
			}
		}
	}


}
