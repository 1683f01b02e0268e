/*
 * Event argument types that carry a ListViewItem to handlers. A handler reads Item and fills in a
 * Key or a Description for it, which the raising code then reads back.
 */
using CALNETEC.Windows.Forms;
using System;
namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Generell ConfigSubItemExtractKey Event Args 
	/// </summary>
	[Serializable]
	public class ConfigSubItemExtractKeyEventArgs : EventArgs
	{
		System.Windows.Forms.ListViewItem _item;
		/// <summary>
		/// Stays null until a handler sets it.
		/// </summary>
		object _key;

		public ConfigSubItemExtractKeyEventArgs(System.Windows.Forms.ListViewItem yItem)
		{
			_item = yItem;
		}

		public System.Windows.Forms.ListViewItem Item
		{
			get { return _item; }
		}

		public object Key
		{
			get { return _key;	}
			set { _key = value; }
		}
	}

	/// <summary>
	/// Generell ConfigSubItemExtractDescription Event Args 
	/// </summary>
	[Serializable]
	public class ConfigSubItemExtractDescriptionEventArgs : EventArgs
	{
		System.Windows.Forms.ListViewItem _item;
		/// <summary>
		/// Starts as an empty string, so it is not null unless a handler assigns null.
		/// </summary>
		string _description = "";

		public ConfigSubItemExtractDescriptionEventArgs(System.Windows.Forms.ListViewItem yItem)
		{
			_item = yItem;
		}

		public System.Windows.Forms.ListViewItem Item
		{
			get { return _item; }
		}

		public string Description
		{
			get { return _description;	}
			set { _description = value;	}
		}
	}
}
