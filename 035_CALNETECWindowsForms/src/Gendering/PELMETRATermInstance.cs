/*
 * Represents one occurrence of a term in a text: its text and start index, the IDs of the term and
 * role it refers to, and its grammatical sex, case and number. Role and term objects are not
 * stored. Role, RoleTerm and InstanceTerm resolve the saved IDs against the gendering engine's
 * current data store on every read, so their results follow whichever store is current. Instances
 * persist as XML attributes through WriteToXmlNode and ReadFromXmlNode.
 */
using System;
using System.Xml;
using CALNETEC.Common;
using System.Drawing;
using CALNETEC.Windows.Forms.GUIEvents;

namespace CALNETEC.Windows.Forms.Gendering
{
	[Serializable]
	public class PELMETRATermInstance : IIDTaintedObject, IXmlNodeSaveable
	{
		public Guid ID
		{
			get
			{
				return this._id;
			}
		}

		public PELMETRATermInstance()
		{
		}

		/// <summary>
		/// Only the occurrence text is compared; derived classes may match further fields.
		/// </summary>
		public virtual bool MatchesAnyField(string yText, PELMETRAStringSearchFlags yFlags)
		{
			return PELMETRATerm.MatchesString(this.Text, yText, yFlags);
		}

		public int Index
		{
			get
			{
				return this._index;
			}
			set
			{
				this._index = value;
			}
		}

		/// <summary>
		/// Exclusive end position: Index 5 with Text "teacher" (7 characters) gives 12.
		/// </summary>
		public int EndIndex
		{
			get
			{
				return this.Index + this._text.Length;
			}
		}

		public int Length
		{
			get
			{
				return this._text.Length;
			}
		}

		public string Text
		{
			get
			{
				return this._text;
			}
			set
			{
				this._text = value;
			}
		}

		public Guid RoleID
		{
			get
			{
				return this._roleID;
			}
			set
			{
				this._roleID = value;
			}
		}

		public PELMETRATermCase Case
		{
			get
			{
				return this._case;
			}
			set
			{
				this._case = value;
			}
		}

		public PELMETRATermSex Sex
		{
			get
			{
				return this._sex;
			}
			set
			{
				this._sex = value;
			}
		}

		public PELMETRATermNumber Number
		{
			get
			{
				return this._number;
			}
			set
			{
				this._number = value;
			}
		}

		public bool Removed
		{
			get
			{
				return this._removed;
			}
			set
			{
				this._removed = value;
			}
		}

		/// <summary>
		/// Builds a code from sex, case and number, in that order; for example Female, Dativ and
		/// Plural give "W3p". A value with no matching case adds nothing, so the code can be
		/// shorter than three characters.
		/// </summary>
		public string InstanceFormatted
		{
			get
			{
				string text = "";
				switch (this._sex)
				{
				case PELMETRATermSex.Male:
					text += "M";
					break;
				case PELMETRATermSex.Female:
					text += "W";
					break;
				case PELMETRATermSex.UniSex:
					text += "S";
					break;
				}
				switch (this._case)
				{
				case PELMETRATermCase.Nominativ:
					text += "1";
					break;
				case PELMETRATermCase.Genetiv:
					text += "2";
					break;
				case PELMETRATermCase.Dativ:
					text += "3";
					break;
				case PELMETRATermCase.Akkusativ:
					text += "4";
					break;
				}
				switch (this._number)
				{
				case PELMETRATermNumber.Singular:
					text += "s";
					break;
				case PELMETRATermNumber.Plural:
					text += "p";
					break;
				}
				return text;
			}
		}

		/// <summary>
		/// Each read looks the role up again by _roleID. Setting null stores Guid.Empty.
		/// </summary>
		public PELMETRARoleDefinition Role
		{
			get
			{
				return PELMETRAGenderingEngine.DataStores.Current.RolesDictionary.LookupByID(this._roleID);
			}
			set
			{
				if (value == null)
				{
					this._roleID = Guid.Empty;
					return;
				}
				this._roleID = value.ID;
			}
		}

		/// <summary>
		/// Falls back to red when the role ID does not resolve in the current store.
		/// </summary>
		public Color RoleColor
		{
			get
			{
				if (this.Role != null)
				{
					return this.Role.Color;
				}
				return Color.Red;
			}
		}

		public PELMETRATermDefinition RoleTerm
		{
			get
			{
				if (this.Role != null)
				{
					return PELMETRAGenderingEngine.DataStores.Current.TermsDictionary.LookupByID(this.Role.TermID);
				}
				return null;
			}
		}

		/// <summary>
		/// The term of the role, as opposed to InstanceTermID, which is this occurrence's own term.
		/// </summary>
		public Guid RoleTermID
		{
			get
			{
				if (this.Role != null)
				{
					return this.Role.TermID;
				}
				return Guid.Empty;
			}
		}

		public Guid InstanceTermID
		{
			get
			{
				return this._termID;
			}
			set
			{
				this._termID = value;
			}
		}

		public PELMETRATermDefinition InstanceTerm
		{
			get
			{
				return PELMETRAGenderingEngine.DataStores.Current.TermsDictionary.LookupByID(this.InstanceTermID);
			}
			set
			{
				if (value == null)
				{
					this._termID = Guid.Empty;
					return;
				}
				this._termID = value.ID;
			}
		}

		/// <summary>
		/// Each missing attribute takes the value of a fresh instance. A missing ID therefore gets
		/// a new random Guid. Removed is neither written nor read, so after loading it keeps
		/// whatever value it already had.
		/// </summary>
		public virtual void ReadFromXmlNode(XmlNode yNode)
		{
			PELMETRATermInstance defaults = new PELMETRATermInstance();
			this._id = XmlHelper.GetAttributeValue("ID", defaults._id, yNode);
			this._text = XmlHelper.GetAttributeValue("Text", defaults._text, yNode);
			this._index = XmlHelper.GetAttributeValue("Index", defaults._index, yNode);
			this._text = XmlHelper.GetAttributeValue("Text", defaults._text, yNode);
			this._termID = XmlHelper.GetAttributeValue("TermID", defaults._termID, yNode);
			this._roleID = XmlHelper.GetAttributeValue("RoleID", defaults._roleID, yNode);
			// Enums are stored as their integer values and cast back without range checks.
			this._sex = (PELMETRATermSex)XmlHelper.GetAttributeValue("Sex", (int)defaults._sex, yNode);
			this._case = (PELMETRATermCase)XmlHelper.GetAttributeValue("Case", (int)defaults._case, yNode);
			this._number = (PELMETRATermNumber)XmlHelper.GetAttributeValue("Number", (int)defaults._number, yNode);
		}

		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("ID", this._id, yNode, yDocument);
			XmlHelper.SetAttributeValue("Text", this._text, yNode, yDocument);
			XmlHelper.SetAttributeValue("Index", this._index, yNode, yDocument);
			XmlHelper.SetAttributeValue("TermID", this._termID, yNode, yDocument);
			XmlHelper.SetAttributeValue("RoleID", this._roleID, yNode, yDocument);
			XmlHelper.SetAttributeValue("Sex", (int)this._sex, yNode, yDocument);
			XmlHelper.SetAttributeValue("Case", (int)this._case, yNode, yDocument);
			XmlHelper.SetAttributeValue("Number", (int)this._number, yNode, yDocument);
		}

		/// <summary>
		/// Each new instance gets its own ID until ReadFromXmlNode replaces it with the saved one.
		/// </summary>
		private Guid _id = Guid.NewGuid();

		private int _index;

		private Guid _roleID = Guid.Empty;

		private Guid _termID = Guid.Empty;

		private bool _removed;

		private string _text = "";

		private PELMETRATermSex _sex;

		private PELMETRATermCase _case;

		private PELMETRATermNumber _number;
	}
}
