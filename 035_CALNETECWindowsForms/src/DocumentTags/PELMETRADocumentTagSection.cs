/*
 * A serializable section that groups document tags and carries a display name, an order key, an
 * image key and tooltip text. Sections sort by order key and then by name, both using
 * culture-sensitive string comparison.
 */
using System;
using CALNETEC;

namespace CALNETEC.Windows.Forms.DocumentTags
{
	/// <summary>
	/// 
	/// </summary>
	[Serializable]
	public class PELMETRADocumentTagSection : IComparable<PELMETRADocumentTagSection>
	{
		#region Constructors (2) 

		/// <summary>
		/// 
		/// </summary>
		public PELMETRADocumentTagSection()
		{
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="yName"></param>
		/// <param name="yOrderKey"></param>
		/// <param name="yImageKeyName"></param>
		/// <param name="yToolTipText"></param>
		public PELMETRADocumentTagSection(string yName, string yOrderKey, string yImageKeyName, string yToolTipText):this()
		{
			// Each field starts as an empty string, so a section made with the parameterless
			// constructor has no null strings.
			this._name = yName;
			this._orderKey = yOrderKey;
			this._imageKeyName = yImageKeyName;
			this._toolTipText = yToolTipText;
		}

		#endregion Constructors 

		#region Fields (4) 

		private string _name = "";
		private string _orderKey = "";
		private string _imageKeyName = "";
		private string _toolTipText = "";

		#endregion Fields 

		#region Properties (4) 

		/// <summary>
		/// 
		/// </summary>
		public string Name
		{
			get { return this._name; }
			set { this._name = value; }
		}
		/// <summary>
		/// 
		/// </summary>
		public string OrderKey
		{
			get { return this._orderKey; }
			set { this._orderKey = value; }
		}
		/// <summary>
		/// 
		/// </summary>
		public string ToolTipText
		{
			get { return this._toolTipText; }
			set { this._toolTipText = value; }
		}
		/// <summary>
		/// 
		/// </summary>
		public string ImageKeyName
		{
			get { return this._imageKeyName; }
			set { this._imageKeyName = value; }
		}

		#endregion Properties 

		#region Public Methods (1) 

		/// <summary>
		/// 
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public int CompareTo(PELMETRADocumentTagSection other)
		{
			// The order key decides first, and the name is compared only when the keys are equal.
			// The keys are compared as strings, so "10" sorts before "9". A null other, or a null
			// order key set through the property, throws a NullReferenceException.
			int retVal = this._orderKey.CompareTo(other._orderKey);
			if (retVal == 0)
				retVal = this.Name.CompareTo(other.Name);
			return retVal;
		}

		#endregion Public Methods 
	}
}
