using System;

namespace CALNETEC.Common
{
	/// <summary>
	/// Ein Eintrag einer <see cref="AnnotatedList"/>: Name (Anzeige), Beschreibung und Tag (Wert).
	/// </summary>
	[Serializable]
	public class AnnotatedListItem : IAnnotatedListItem
	{
		private string _name = "";
		private string _description = "";
		private object _tag = null;

		public AnnotatedListItem()
		{
		}

		public AnnotatedListItem(string yName, string yDescription, object yTag)
		{
			_name = yName;
			_description = yDescription;
			_tag = yTag;
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// 1. dieselbe Instanz: 0; 2. ein anderer Eintrag: Vergleich der Namen;
		/// 3. ein Objekt anderer Klasse: Vergleich mit dessen Text.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (ReferenceEquals(this, obj))
				return 0;
			IAnnotatedListItem other = obj as IAnnotatedListItem;
			if (other != null)
				return string.Compare(_name, other.Name, StringComparison.CurrentCulture);
			return string.Compare(_name, obj == null ? null : obj.ToString(), StringComparison.CurrentCulture);
		}

		/// <summary>
		/// Der Name, so wie ihn Listen und ComboBoxen anzeigen.
		/// </summary>
		public override string ToString()
		{
			return _name;
		}
	}
}
