using System;

namespace CALNETEC.Security.Shared.Data
{
	/// <summary>
	/// Eine Zeile der Rechteverwaltung (Funktionsrecht oder Mandanten-Anmelderecht) für eine
	/// SecurityIdentity: direkte und geerbte Gewährung bzw. Verweigerung. Tag trägt das Objekt,
	/// aus dem die Zeile stammt, für das Zurückschreiben.
	/// </summary>
	[Serializable]
	public class SecurityControlRowData
	{
		private string _name="";
		private string _description="";
		private object _tag=null;
		private bool _granted=false;
		private bool _denied=false;
		private bool _inheritedGranted=false;
		private bool _inheritedDenied=false;

		public SecurityControlRowData(string yName)
		{
			_name=yName;
		}

		public string Name
		{
			get
			{
				return _name;
			}
		}

		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description=value;
			}
		}

		public object Tag
		{
			get
			{
				return _tag;
			}
			set
			{
				_tag=value;
			}
		}

		public bool Granted
		{
			get
			{
				return _granted;
			}
			set
			{
				_granted=value;
			}
		}

		public bool Denied
		{
			get
			{
				return _denied;
			}
			set
			{
				_denied=value;
			}
		}

		public bool InheritedGranted
		{
			get
			{
				return _inheritedGranted;
			}
			set
			{
				_inheritedGranted=value;
			}
		}

		public bool InheritedDenied
		{
			get
			{
				return _inheritedDenied;
			}
			set
			{
				_inheritedDenied=value;
			}
		}
	}
}
