/*
 * Identifies where an event log entry came from as a source type plus a name; it is serializable,
 * and ToString renders it as name[type], for example "Svc[Undefined]".
 */
namespace CALNETEC.Environment.Data.Admin.EventLog
{
	using System;
	using System.Diagnostics;
	using CALNETEC.Common;

	/// <summary>
	/// Summary description for CAEventLogSource.
	/// </summary>
	[Serializable()]
	public class CAEventLogSource
	{
		private CAEventSourceType _type;
		private string _name = string.Empty;

		public CAEventLogSource()
		{
			
		}

		/// <summary>
		/// Stores the name as given; only the Name setter applies the 80 limit via
		/// StringHelpers.Left.
		/// </summary>
		public CAEventLogSource(CAEventSourceType yType, string ySource)
		{
			_type = yType;
			_name = ySource;
		}

		public CAEventSourceType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = StringHelpers.Left(value, 80);	}
		}

		#region ToString override

		public override string ToString()
		{
			return string.Format("{0}[{1}]", _name, _type);
		}

		#endregion
	}
}
