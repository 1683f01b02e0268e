using System;

using CALNETEC.Common;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
	/// <summary>
	/// Lizenznehmer (Tabelle LizenzHolder): Name und Beginn der Demo-Zeit.
	/// </summary>
	[Serializable]
	public class LizenzHolder
	{
		// Member
		private Guid		_id;
		private string		_name;
		private DateTime	_demoStart;

		// Konstruktor
		public LizenzHolder(Guid yID, string yName, DateTime yDemoStart)
		{
			_id			= yID;
			_name		= yName;
			_demoStart	= yDemoStart;
		}

		// Eigenschaften
		public Guid ID
		{
			get { return _id; }
		}

		public string Name
		{
			get { return _name; }
		}

		public DateTime DemoStart
		{
			get { return _demoStart; }
		}

		/// <summary>
		/// Liefert die Daten des Holders als XML-artigen Text; daraus bildet der LizenzManager die
		/// Prüfsumme des Datensatzes, darum gehen alle Eigenschaften ein.
		/// </summary>
		public override string ToString()
		{
			string tmpStr = "";
			tmpStr = tmpStr + PropertyToXml.PropertyToXML("ID", this.ID);
			tmpStr = tmpStr + PropertyToXml.PropertyToXML("Name", this.Name);
			tmpStr = tmpStr + PropertyToXml.PropertyToXML("DemoStart", this.DemoStart.ToString("dd.MM.yyyy HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo));
			return tmpStr;
		}
	}
}
