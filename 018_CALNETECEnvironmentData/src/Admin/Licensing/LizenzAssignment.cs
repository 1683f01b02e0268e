using System;
using System.Xml;
using System.Data.SqlTypes;
using System.Data.SqlClient;

using CALNETEC.Common;
using CALNETEC.Common.Infos;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
	/// <summary>
	/// Beschreibt einen Lizensierungsdatensatz pro Eintrag
	/// </summary>
	[Serializable()]
	public class LizenzAssignment : IXmlNodeSaveable
	{
		// Id des Datensatzes
		private System.Guid	 _id;
		
		// ID des gehaltene Lizenzitems
		private System.Guid _itemid;

		// Gecachtes Lizenzitem
		private LizenzItem _cachedItem;
		
		// ID des Lizenzhalters dem das Lizenzitem zugewiesen ist
		private System.Guid _Holderid;
		
        // Anzahl der verfuegbaren Lizenzen die zugewiesen wurden
        private int _maxusers;
		
		// Gueltigkeitszeitraum
		private DateTime _usefrom;
		private DateTime _useuntil;
		
		// Parameter string, kann beliebig verwendet werden
		private string _parameters;

        // Legt fest, ob die Zuweisung deaktiviert werden kann
        private bool _canDeactivate;

        // Legt fest ob der Eintrag (die Zuweisung) in dieser Lizensierung deaktiviert ist
        private bool _deactivated;

		// Kosntruktor fuer System intern
		public LizenzAssignment(System.Guid yID, System.Guid yHolderID, System.Guid yItemID, int yMaxUsers, DateTime yUseFrom, DateTime yUseUntil, string yParameters, bool yCanDeactivate, bool yDeactivated)
		{
			// Vorbelegung der SQL Daten mit einem guenstigen Wert
			// datum vorbelegungswerte per definitionem MIN bzw. MAX Wert bei CALNETEC
			this._id = Guid.Empty;
			this._itemid = Guid.Empty;
			this._Holderid = Guid.Empty;
            this._usefrom = SqlDateTime.MinValue.Value;
            this._useuntil = SqlDateTime.MaxValue.Value;
			this._parameters = "";

			// Setzen der Properties
			this._id = yID;
			this._Holderid = yHolderID;
			this._itemid = yItemID;
			this._maxusers = yMaxUsers;
			this._parameters = yParameters;
			this._canDeactivate = yCanDeactivate;
            this._deactivated = yDeactivated;

		    // Only the dates go through the property setters, so only they are clamped to the SQL
		    // Server datetime range. Every other value is taken as given.
		    this.UsageFrom = yUseFrom;
		    this.UsageUntil = yUseUntil;
		}

        // Kosntruktor fuer System intern
        public LizenzAssignment(XmlNode yNode)
		{
			// Vorbelegung der SQL Daten mit einem guenstigen Wert
			// datum vorbelegungswerte per definitionem MIN bzw. MAX Wert bei CALNETEC
			this._id = Guid.Empty;
			// These presets are overwritten by ReadFromXmlNode, which assigns every field.
			this._itemid = Guid.Empty;
			this._Holderid = Guid.Empty;
			this._usefrom = SqlDateTime.MinValue.Value;
			this._useuntil = SqlDateTime.MaxValue.Value;
			this._parameters = "";

			// Lesen des XML-Nodes
			this.ReadFromXmlNode(yNode);
		}

		// Erzeugt ein neues Item unabhaengig davon ob das Item schon angelegt ist oder nicht!
		public static LizenzAssignment NewLizenzAssignment(LizenzHolder yHolder, LizenzItem yItem, int yMaxUsers, DateTime yUseFrom, DateTime yUseUntil, string yParameters, bool yCanDeactivate, bool yDeactivated)
		{
			// Always a new ID, even if this holder and item already have an assignment. yHolder
			// and yItem must not be null.
			Guid tmpNewID = System.Guid.NewGuid();

		    return new LizenzAssignment(tmpNewID, yHolder.ID, yItem.ID, yMaxUsers, yUseFrom, yUseUntil, yParameters, yCanDeactivate, yDeactivated);
		}

        // Eigenschaften
		public System.Guid ID
		{
			get { return this._id; }
			set { this._id = value; }
		}

        // ID des gehaltene Lizenzitems
		public System.Guid ItemID
		{
			get { return this._itemid; }
			set { this._itemid = value; }
		}

        // ID des Lizenzhalters dem das Lizenzitem zugewiesen ist
		public System.Guid HolderID
		{
			get { return this._Holderid; }
			set { this._Holderid = value; }
		}

        // Anzahl der verfuegbaren Lizenzen die zugewiesen wurden
        public int MaxUsers
		{
			get { return this._maxusers; }
			set { this._maxusers = value; }
		}

        // Beginn des Gueltigkeitszeitraums
        public DateTime UsageFrom
		{
			get 
			{
				return this._usefrom;
			}
			set 
			{ 
				// Clamps to the SQL Server datetime range. DateTime.MinValue becomes 1753-01-01
				// and DateTime.MaxValue becomes 9999-12-31 23:59:59.997. UsageFrom is not compared
				// with UsageUntil.
				if (value.CompareTo(SqlDateTime.MinValue.Value) < 0)
				{
					this._usefrom = SqlDateTime.MinValue.Value;
				}
				// Begrenzung auf Maximalen Sql Server Datumswert
				else if (value.CompareTo(SqlDateTime.MaxValue.Value) > 0)
				{
					this._usefrom = SqlDateTime.MaxValue.Value;
				}
				else
				{
					this._usefrom = value;
				}
			}
		}
		
        // Ende des Gueltigkeitszeitraums
        public DateTime UsageUntil
		{
			get 
			{
				return this._useuntil;
			}
			set 
			{
				// Same clamping as UsageFrom.
				if (value.CompareTo(SqlDateTime.MinValue.Value) < 0)
				{
					this._useuntil = SqlDateTime.MinValue.Value;
				}
				// Begrenzung auf Maximalen Sql Server Datumswert
				else if (value.CompareTo(SqlDateTime.MaxValue.Value) > 0)
				{
					this._useuntil = SqlDateTime.MaxValue.Value;
				}
				else
				{
					this._useuntil = value;
				}
			}
		}
		
        // Parameter
        public string Parameters
		{
			get { return this._parameters; }
			set { this._parameters = value; }
		}

        // Kann der Eintrag deaktiviert werden
        public bool CanDeactivate
		{
			get { return this._canDeactivate; }
			set { this._canDeactivate = value; }
		}

        // Ist der Eintrag deaktiviert
        public bool Deactivated
		{
			get { return this._deactivated; }
			set { this._deactivated = value; }
		}

        // Liefert das Item
		public LizenzItem Item
		{
			get
			{
				// A found item is cached, and later ItemID changes do not reset the cache. With an
				// empty ItemID and no match, null is returned and the lookup runs again on the
				// next access.
				if (this._cachedItem == null)
				{
					this._cachedItem = LizenzItems.FindByID(this._itemid);
				}
				// An unknown non-empty ID gets a placeholder item. It is cached, so a later lookup
				// for that ID is not retried.
				if ((this._cachedItem == null) && (this._itemid != System.Guid.Empty))
				{
					this._cachedItem = new LizenzItem(this._itemid, System.Guid.Empty, LizenzTyp.Undefiniert, ModulTyp.Standard, string.Format("<unbekanntes Lizenzitem {0}>", this._itemid), string.Format("Das Lizenzitem mit der ID {0} ist unbekannt!", this._itemid), ApplicationInfo.UndefinedApplication, LizenzObsoletTyp.Ungueltig);
				}
				return this._cachedItem;
			}
		}

		// Liefert String Repraesentation dieser Klasse nur aus den Properties zusammengesetzt die in die
		// Pruefsumme aufgenommen werden sollen
		public string ToStringForCheckSum()
		{
			// The order, names and formats here define the checksum text, so any change alters the
			// checksum of existing data. ID, CanDeactivate and Deactivated are left out, so
			// changing them keeps the checksum.
			string	tmpStr = "";
			tmpStr = tmpStr + PropertyToXml.PropertyToXML("ItemID", this.ItemID);
			tmpStr = tmpStr + PropertyToXml.PropertyToXML("HolderID", this.HolderID);
			tmpStr = tmpStr + PropertyToXml.PropertyToXML("MaxUsers", this.MaxUsers);
            // The invariant format drops milliseconds. SqlDateTime.MaxValue appears as 31.12.9999
            // 23:59:59.
            tmpStr = tmpStr + PropertyToXml.PropertyToXML("UsageFrom", this.UsageFrom.ToString("dd.MM.yyyy HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo));
            tmpStr = tmpStr + PropertyToXml.PropertyToXML("UsageUntil", this.UsageUntil.ToString("dd.MM.yyyy HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo));
            // An empty Parameters value adds nothing, so "" and an absent value give the same
            // text.
            if (this.Parameters != "")
            {
                tmpStr = tmpStr + PropertyToXml.PropertyToXML("Parameters", this.Parameters);
            }
			return tmpStr;
		}

        /// <summary>
        /// Erzeugt eine XML artige Repraesentation ohne Header => XML kann leicht
        /// daraus zusammen gebastelt werden
        /// </summary>
        /// <returns>String mit den Daten</returns>
        public override string ToString()
        {
	        // Returns the checksum text, so changing this output changes nothing about the
	        // checksum but must stay in step if callers rely on it.
	        return ToStringForCheckSum();
        }

        /// <summary>
		/// Lesen des XmlNodes
		/// </summary>
		/// <param name="yNode"></param>
		public void ReadFromXmlNode(XmlNode yNode)
		{
			this._id = XmlHelper.GetAttributeValue("ID", Guid.Empty, yNode);
			this._itemid = XmlHelper.GetAttributeValue("ItemID", Guid.Empty, yNode);
			this._Holderid = XmlHelper.GetAttributeValue("HolderID", Guid.Empty, yNode);
			this._maxusers = XmlHelper.GetAttributeValue("MaxUsers", 0, yNode);
			// Values are assigned directly and not clamped. A missing UseFrom yields
			// DateTime.MinValue, which is below the SQL Server minimum.
			this._usefrom = XmlHelper.GetAttributeValue("UseFrom", DateTime.MinValue, yNode);
			this._useuntil = XmlHelper.GetAttributeValue("UseUntil", DateTime.MaxValue, yNode);
			this._parameters = XmlHelper.GetAttributeValue("Parameters", String.Empty, yNode);
			this._canDeactivate = XmlHelper.GetAttributeValue("CanDeactivate", false, yNode);
            this._deactivated = XmlHelper.GetAttributeValue("Deactivated", false, yNode);
		}

		/// <summary>
		/// Schreiben des Zustandes in den XmlNode
		/// </summary>
		/// <param name="yNode"></param>
		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("ID", this._id, yNode, yDocument);
			XmlHelper.SetAttributeValue("ItemID", this._itemid, yNode, yDocument);
			XmlHelper.SetAttributeValue("HolderID", this._Holderid, yNode, yDocument);
			XmlHelper.SetAttributeValue("MaxUsers", this._maxusers, yNode, yDocument);
			// The attribute names UseFrom and UseUntil differ from the property names and must
			// match ReadFromXmlNode.
			XmlHelper.SetAttributeValue("UseFrom", this._usefrom, yNode, yDocument);
			XmlHelper.SetAttributeValue("UseUntil", this._useuntil, yNode, yDocument);
			XmlHelper.SetAttributeValue("Parameters", this._parameters, yNode, yDocument);
			XmlHelper.SetAttributeValue("CanDeactivate", this._canDeactivate, yNode, yDocument);
			XmlHelper.SetAttributeValue("Deactivated", this._deactivated, yNode, yDocument);
		}
	}
}
