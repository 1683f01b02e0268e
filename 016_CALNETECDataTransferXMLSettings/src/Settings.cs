using System;
using System.Xml;

using CALNETEC.Common;
using CALNETEC.Common.XMLSchema;
using CALNETEC.Common.XMLSchema.Abstraction;

namespace CALNETEC.DataTransfer.XML.Settings
{
    /// <summary>
    /// Statische XML-Faktoryklasse für die Instanzklassen des XML-Schemas der Einstellungen.
    /// </summary>
    public class SettingsTopLevelElements
	{

        /// <summary>
        /// Erzeugt eine neue Instanz einer Klasse, die über <see cref="CALNETEC.Common.IXmlNodeSaveable"/> verfügt, in Abhängigkeit vom
        /// Namen des übergebenen XML-Knotens.
        /// </summary>
		public static IXmlNodeSaveable CreateInstanceFromXMLNode(XmlNode yNode)
		{
			IXmlNodeSaveable AResultInstance = null;

			// Only an element whose namespace and local name both match exactly is recognised; any
			// other node yields null, so callers must handle a null result rather than an empty
			// instance.
			if (yNode.NamespaceURI == "http://www.calnetec.net/DataTransfer/Settings" && yNode.LocalName == "EDTDefinition")
				AResultInstance = new EDTDefinitionInstantClass();

			// Reading happens only after the type is chosen, so an unrecognised node is never read
			// and no partial instance is returned.
			if (AResultInstance != null)
				AResultInstance.ReadFromXmlNode(yNode);
			
			return AResultInstance;
		}

        /// <summary>
        /// Schreibt eine Instanz einer Klasse, die über <see cref="CALNETEC.Common.IXmlNodeSaveable"/> verfügt, in einen
        /// XML-Knoten.
        /// </summary>
		public static void WriteInstanceToSubNode(IXmlNodeSaveable yInstance, XmlNode yNode, XmlDocument yDocument)
		{
			XmlNode NewNode = null;
			// Only EDTDefinitionInstantClass gets a sub node; any other instance type is silently
			// not written and yNode stays unchanged.
			if (yInstance is EDTDefinitionInstantClass)
				NewNode = XmlHelper.CreateSubNodeWithNamespace("EDTDefinition", "http://www.calnetec.net/DataTransfer/Settings", yNode, yDocument);

			if (NewNode != null)
				yInstance.WriteToXmlNode(NewNode, yDocument);
		}
	}
	
    #region Collection _MainTableNameInstantClassCollection_

    /// <summary>
    /// Instanzklasse für das Objekt 'MainTableNameInstantClassCollection'
    /// </summary>
    [Serializable()]
	public class MainTableNameInstantClassCollection: System.Collections.CollectionBase, IXmlNodeSaveable
	{
        /// <summary>
        /// gibt an, ob die Elemente als Referenz verwendet werden
        /// </summary>
        private  bool _usedAsReference = false;

        /// <summary>
        /// Namespace im XML-Schema. 
        /// </summary>
		private System.String _xmlNamespace = "";

        /// <summary>
        /// lokaler Name im XML-Schema. 
        /// </summary>
		private System.String _xmlLocalName = "";

        /// <summary>
        /// Instanziert ein Objekt der Klasse <see cref="MainTableNameInstantClassCollection"/>.
        /// </summary>
		public MainTableNameInstantClassCollection(System.String yXMLLocalName, System.String yXMLNamespace, Boolean yUsedAsReference)
		{
			_xmlLocalName = yXMLLocalName;
			_xmlNamespace = yXMLNamespace;
			_usedAsReference = yUsedAsReference;
		}
		
        /// <summary>
        /// greift auf das Item an einer bestimmten Indexposition zu
        /// </summary>
        public virtual MainTableNameInstantClass this[int yIndex]
		{
			get
			{
				// The "as" cast returns null instead of throwing when the slot holds an object of
				// another type.
				return (List[yIndex] as MainTableNameInstantClass);
			}
			set
			{
				List[yIndex] = value;
			}
		}

        /// <summary>
        /// fügt Datenbanktabelle die Kollektion an hinzu
        /// </summary>
        public virtual void Add(MainTableNameInstantClass yMainTableNameInstantClass)
		{
			List.Add(yMainTableNameInstantClass);
		}

        /// <summary>
        /// entfernt Datenbanktabelle aus der Kollektion
        /// </summary>
        public virtual void Remove(MainTableNameInstantClass yMainTableNameInstantClass)
		{
			// The Contains check keeps Remove from throwing when the item is absent, so removing
			// an unknown item does nothing.
			if (List.Contains(yMainTableNameInstantClass) == true)
				List.Remove(yMainTableNameInstantClass);
		}

        /// <summary>
        /// ermittelt die Indexposition von Datenbanktabelle in der Kollektion
        /// </summary>
        public virtual int IndexOf(MainTableNameInstantClass yMainTableNameInstantClass)
		{
			// Returns -1 when the item is not in the list; matching uses Equals on the stored
			// objects.
			return List.IndexOf(yMainTableNameInstantClass);
		}

        /// <summary>
        /// rekursivvies Suchen in allen Elementen der Instanz nach der angegebenen ID
        /// </summary>
        public object GetInstance(Guid yID)
		{
			object AResult = null;
			// The first entry whose search returns a non-null result wins; with duplicate IDs
			// later entries are never reached, and an empty list returns null.
			foreach (object LOperations in List)
			{
				// The cast throws if an element of another type was put into the list, since List
				// is not restricted to this type here.
				AResult = ((MainTableNameInstantClass)LOperations).GetInstance(yID);
				if (AResult != null) 
					break;
			}
			return AResult;		
		}

        /// <summary>
        /// überprüft alle auf gültigkeit
        /// </summary>
        public CALNETEC.Common.XMLSchema.ValidationResult Validate(System.String[] yParentPaths)
		{
			CALNETEC.Common.XMLSchema.ValidationResult AResult = new ValidationResult();

			// The index is incremented before use, so paths are one-based: the first item is
			// reported as "[1]", the third as "[3]".
			int AIndex = 0;
			foreach (MainTableNameInstantClass ALCallItems in List)
			{
				AIndex++;
				// Each item's result is merged into one result, so an empty list yields an empty
				// result with nothing reported.
				AResult.AddOtherValidationResult(ALCallItems.Validate(AbstractionBase.CombineParentPaths(yParentPaths, "[" + AIndex.ToString() + "]")));
			}
			
			return AResult;
		}

		/// <summary>
		/// Methode zum Einlesen der Instanzdaten aus einem angegebenen XmlNode.
		/// </summary>
		public virtual void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			// The list is cleared first, so reading replaces the previous content instead of
			// appending to it, and reading the same node twice gives the same list.
			List.Clear();
			foreach (XmlNode LNode in yNode.ChildNodes)
			{
				IXmlNodeSaveable AInstance = null;
				// A child is taken only when its local name equals the configured name; text,
				// comments and differently named elements are skipped without error.
				if (LNode.LocalName == _xmlLocalName)
				{
					// An empty configured namespace accepts the element in any namespace, while a
					// non-empty one requires an exact match.
					if (_xmlNamespace == String.Empty || LNode.NamespaceURI == _xmlNamespace)
						AInstance = AbstractionBase.GetBestManagedInstance(LNode, new AbstractionBase[]{new MainTableNameInstantClass()});
				}
				// GetBestManagedInstance may return null, in which case the matching node is
				// dropped rather than added as an empty entry.
				if (AInstance != null)
				{
					AInstance.ReadFromXmlNode(LNode);
					List.Add(AInstance);
				}
			}
		}

		/// <summary>
		/// Methode zur Rückgabe der Instanzdaten als angegebenes XmlNode.
		/// </summary>
		public virtual void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
			// Each entry gets its own new sub node in list order, so writing then reading keeps
			// the order and the number of entries.
			foreach (IXmlNodeSaveable Instance in List)
			{
				System.String ALocalName = _xmlLocalName;
				System.String ANamespace = _xmlNamespace;
				XmlNode NewNode = null;
				// An empty namespace writes plain sub nodes, which the read path above accepts
				// again because it then ignores the namespace.
				if (ANamespace == "")
					NewNode = XmlHelper.CreateSubNode(ALocalName, yNode, yDocument);
				else
					NewNode = XmlHelper.CreateSubNodeWithNamespace(ALocalName, ANamespace, yNode, yDocument);
			
				Instance.WriteToXmlNode(NewNode, yDocument);
			}
		}

	} // MainTableNameInstantClassCollection

	#endregion Collection _MainTableNameInstantClassCollection_

	#region ComplexType: _ParentTableFieldNameInstantClass_

	/// <summary>
	///  Instanzklasse für den ComplexType 'ParentTableFieldNameInstantClass' im Schema
	/// </summary>
	[Serializable()]
	public class ParentTableFieldNameInstantClass: AbstractionBase, IXmlNodeSaveable
	{

		#region private Fields
        /// <summary>
        /// ID der Instanz
        /// </summary>
		private Guid _instanceID = System.Guid.NewGuid();

        /// <summary>
        /// speichert Wert für Inhalt
        /// </summary>
		private string _inhalt = string.Empty;

		#endregion

		#region Inits, Dones, Gets and Sets
		public ParentTableFieldNameInstantClass() : base()
		{
		}

        /// <summary>
        ///  liest den Wert von ID
        /// </summary>
        public Guid InstanceID
		{
			get
			{
				return _instanceID;
			}
		}

        /// <summary>
        /// liest/setzt den Wert von Inhalt
        /// </summary>
        public virtual string Inhalt
		{
			get
			{
				return _inhalt;
			}
			set
			{
				_inhalt = value;
			}
		}


		#endregion Inits, Dones, Gets and Sets

		#region Methods
		
        /// <summary>
        /// rekursivvies Suchen in allen Elementen der Instanz nach der angegebenen ID
        /// </summary>
        public virtual object GetInstance(Guid yID)
		{
      
			object AResult = null;
			// The instance has no children, so the search ends here and only its own ID can match.
			if (AResult == null && InstanceID == yID) 
				AResult = this;	
			return AResult;
      
		}

        /// <summary>
        /// überprüft Instanz auf gültigkeit
        /// </summary>
        public override ValidationResult Validate(String[] yParentPaths)
		{
			// The base validation runs first, and the facet check on Inhalt is added to its
			// result.
			ValidationResult AResult = base.Validate(yParentPaths);

			// Check Facet Restrictions
			AResult.AddFacetRestrictionValidations(_inhalt, "Inhalt", yParentPaths, Restrictions, false, XMLFormatHint.SingleLine);


			return AResult;
		}

		/// <summary>
		/// Methode zum Einlesen der Instanzdaten aus einem angegebenen XmlNode.
		/// </summary>
        public override void ReadFromXmlNode(System.Xml.XmlNode yNode)
        {
            // A missing or empty node content becomes an empty string, so Inhalt never becomes
            // null through reading.
            _inhalt = CALNETEC.Common.XmlHelper.GetNodeContent(yNode, string.Empty);
        }


		/// <summary>
		/// Methode zur Rückgabe der Instanzdaten als angegebenes XmlNode.
		/// </summary>
		public override void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
			// Writes only the content; the surrounding element and its namespace are created by
			// the caller.
			CALNETEC.Common.XmlHelper.SetNodeContent(_inhalt, yNode, yDocument);
		}




		#endregion Methods


	} // class ParentTableFieldNameInstantClass

	#endregion ComplexType ParentTableFieldNameInstantClass

	#region Collection _ParentTableFieldNameInstantClassCollection_

	/// <summary>
	/// Instanzklasse für das Objekt 'ParentTableFieldNameInstantClassCollection'
	/// </summary>
	[Serializable()]
	public class ParentTableFieldNameInstantClassCollection: System.Collections.CollectionBase, IXmlNodeSaveable
	{
        /// <summary>
        /// gibt an, ob die Elemente als Referenz verwendet werden
        /// </summary>
        private  bool _usedAsReference = false;

        /// <summary>
        /// Namespace im XML-Schema. 
        /// </summary>
        private System.String _xmlNamespace = "";

        /// <summary>
        /// lokaler Name im XML-Schema. 
        /// </summary>
        private System.String _xmlLocalName = "";
		
        /// <summary>
        /// Instanziert ein Objekt der Klasse <see cref="ParentTableFieldNameInstantClassCollection"/>.
        /// </summary>
        public ParentTableFieldNameInstantClassCollection(System.String yXMLLocalName, System.String yXMLNamespace, Boolean yUsedAsReference)
		{
			_xmlLocalName = yXMLLocalName;
			_xmlNamespace = yXMLNamespace;
			_usedAsReference = yUsedAsReference;
		}
		
        /// <summary>
        /// greift auf das Item an einer bestimmten Indexposition zu
        /// </summary>
        public virtual ParentTableFieldNameInstantClass this[int yIndex]
		{
			get
			{
				return (List[yIndex] as ParentTableFieldNameInstantClass);
			}
			set
			{
				List[yIndex] = value;
			}
		}

        /// <summary>
        /// fügt FeldName an die Kollektion an hinzu
        /// </summary>
        public virtual void Add(ParentTableFieldNameInstantClass yParentTableFieldNameInstantClass)
		{
			List.Add(yParentTableFieldNameInstantClass);
		}

        /// <summary>
        /// entfernt FeldName aus der Kollektion
        /// </summary>
        public virtual void Remove(ParentTableFieldNameInstantClass yParentTableFieldNameInstantClass)
		{
			if (List.Contains(yParentTableFieldNameInstantClass) == true)
				List.Remove(yParentTableFieldNameInstantClass);
		}

        /// <summary>
        /// ermittelt die Indexposition von FeldName in der Kollektion
        /// </summary>
        public virtual int IndexOf(ParentTableFieldNameInstantClass yParentTableFieldNameInstantClass)
		{
			return List.IndexOf(yParentTableFieldNameInstantClass);
		}

        /// <summary>
        /// rekursivvies Suchen in allen Elementen der Instanz nach der angegebenen ID
        /// </summary>
        public object GetInstance(Guid yID)
		{
			object AResult = null;
			// The first entry whose ID matches is returned; an empty list returns null, and a
			// foreign object in the list makes the cast throw.
			foreach (object LOperations in List)
			{
				AResult = ((ParentTableFieldNameInstantClass)LOperations).GetInstance(yID);
				if (AResult != null) 
					break;
			}
			return AResult;		
		}

        /// <summary>
        /// überprüft alle auf gültigkeit
        /// </summary>
        public CALNETEC.Common.XMLSchema.ValidationResult Validate(System.String[] yParentPaths)
		{
			CALNETEC.Common.XMLSchema.ValidationResult AResult = new ValidationResult();

			// The index starts at zero and is incremented before use, giving one-based paths such
			// as "[1]" and "[2]".
			int AIndex = 0;
			foreach (ParentTableFieldNameInstantClass ALCallItems in List)
			{
				AIndex++;
				AResult.AddOtherValidationResult(ALCallItems.Validate(AbstractionBase.CombineParentPaths(yParentPaths, "[" + AIndex.ToString() + "]")));
			}
			
			return AResult;
		}

		/// <summary>
		/// Methode zum Einlesen der Instanzdaten aus einem angegebenen XmlNode.
		/// </summary>
		public virtual void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			// Clearing first means reading replaces the existing entries rather than adding to
			// them.
			List.Clear();
			foreach (XmlNode LNode in yNode.ChildNodes)
			{
				IXmlNodeSaveable AInstance = null;
				// Only children with the configured local name are read; all other nodes are
				// skipped.
				if (LNode.LocalName == _xmlLocalName)
				{
					// An empty configured namespace accepts the element regardless of its
					// namespace.
					if (_xmlNamespace == String.Empty || LNode.NamespaceURI == _xmlNamespace)
						AInstance = AbstractionBase.GetBestManagedInstance(LNode, new AbstractionBase[]{new ParentTableFieldNameInstantClass()});
				}
				// A null result from GetBestManagedInstance drops the node instead of adding an
				// empty entry.
				if (AInstance != null)
				{
					AInstance.ReadFromXmlNode(LNode);
					List.Add(AInstance);
				}
			}
		}

		/// <summary>
		/// Methode zur Rückgabe der Instanzdaten als angegebenes XmlNode.
		/// </summary>
		public virtual void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
			// One new sub node is created per entry in list order, so a write followed by a read
			// keeps order and count.
			foreach (IXmlNodeSaveable Instance in List)
			{
				System.String ALocalName = _xmlLocalName;
				System.String ANamespace = _xmlNamespace;
				XmlNode NewNode = null;
				// An empty namespace produces plain sub nodes, which reading accepts because it
				// then ignores the namespace.
				if (ANamespace == "")
					NewNode = XmlHelper.CreateSubNode(ALocalName, yNode, yDocument);
				else
					NewNode = XmlHelper.CreateSubNodeWithNamespace(ALocalName, ANamespace, yNode, yDocument);
			
				Instance.WriteToXmlNode(NewNode, yDocument);
			}
		}

	} // ParentTableFieldNameInstantClassCollection

	#endregion Collection _ParentTableFieldNameInstantClassCollection_
}
