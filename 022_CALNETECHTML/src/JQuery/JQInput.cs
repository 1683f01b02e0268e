/*
 * Input element tag whose Type, Value, Enabled and ReadOnly properties read and write attributes
 * directly. The two-argument constructor sets the type and uses one string for both id and name.
 */
using System;
using System.Collections.Generic;

namespace CALNETEC.HTML.JQuery
{
	public class JQInput:JQTag
	{
		public JQInput():base("input")
		{
		}

		public JQInput(string yIDundName, string yType):this()
		{
			Type = yType;

			ID = yIDundName;
			Name = yIDundName;
		}



		public string Type
		{
			get { return Attributes["type"]; }
			set { Attributes["type"] = value; }
		}

		public string Value
		{
			get { return Attributes["value"]; }
			set { Attributes["value"] = value; }
		}






		/// <summary>
		/// Inverted: false adds disabled="disabled", and true removes the attribute.
		/// </summary>
		public bool Enabled
		{
			get { return !Attributes.Exists("disabled"); }
			set
			{
				if (!value)
				{
					Attributes.Ensure("disabled").Value = "disabled";
				}
				else
				{
					Attributes.Remove("disabled");
				}
			}
		}

		public bool ReadOnly
		{
			get { return Attributes.Exists("readonly"); }
			set
			{
				if (value)
				{
					Attributes.Ensure("readonly").Value = "readonly";
				}
				else
				{
					Attributes.Remove("readonly");
				}
			}
		}


	}
}
