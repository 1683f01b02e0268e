using System;
using System.Collections.Generic;
using System.Text;

namespace CALNETEC.HTML
{
	/// <summary>
	/// The CSS properties of one tag, kept in the order they were first set and written into the
	/// tag's style attribute when the tag is rendered.
	/// </summary>
	[Serializable]
	public class HTMLStyleHandler
	{
		#region Variables
		private List<string> _names = new List<string>();
		private Dictionary<string, string> _valuesByName = new Dictionary<string, string>();
		#endregion

		public HTMLStyleHandler()
		{
		}

		/// <summary>
		/// A property not set reads as an empty string; setting null or an empty string removes it.
		/// </summary>
		public string this[string yName]
		{
			get
			{
				string lValue;
				if (_valuesByName.TryGetValue(yName, out lValue))
					return lValue;
				return "";
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					if (_valuesByName.Remove(yName))
						_names.Remove(yName);
				}
				else
				{
					if (!_valuesByName.ContainsKey(yName))
						_names.Add(yName);
					_valuesByName[yName] = value;
				}
			}
		}

		/// <summary>
		/// Writes the properties as "name:value;..." into the style attribute; without properties
		/// the attribute is left as it is.
		/// </summary>
		public void WriteStyleToAttribute(HTMLTag yTag)
		{
			if (_names.Count == 0)
				return;
			StringBuilder lStyle = new StringBuilder();
			foreach (string lName in _names)
			{
				lStyle.AppendFormat("{0}:{1};", lName, _valuesByName[lName]);
			}
			yTag.Attributes["style"] = lStyle.ToString();
		}
	}
}
