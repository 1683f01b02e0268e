/*
 * Holds one parsed mail address: display name and address, plus group name and group index when
 * the address belongs to a group, and a type set by the parser. Strings default to empty, and
 * GroupIndex defaults to -1 for no group.
 */
using System;

namespace CALNETEC.Mime
{
	/// <summary>
	/// Zusammenfassung für MimeMailAddress.
	/// </summary>
	[Serializable]
	public class MimeMailAddress
	{
		public MimeMailAddress()
		{
		}

		public MimeMailAddress(string yName, string yAddress)
		{
			this.DisplayName = yName;
			this.Address = yAddress;
		}

		private string _displayName = String.Empty;
		public string DisplayName 
		{
			get{return _displayName;}
			set{_displayName = value;}
		}

		private string _address = String.Empty;
		public string Address 
		{
			get{return _address;}
			set{_address = value;}
		}

		private string _groupName = String.Empty;
		public string GroupName 
		{
			get{return _groupName;}
			set{_groupName = value;}
		}

		private int _groupIndex = -1;
		public int GroupIndex 
		{
			get{return _groupIndex;}
			set{_groupIndex = value;}
		}

        private MimeMailAddressType _type;
        public MimeMailAddressType Type 
		{
			get{return _type;}
			set{_type = value;}
		}
	}
}
