using System;
using System.Collections;
using System.Xml;
using CALNETEC.Common.XMLSchema.Restrictions;

namespace CALNETEC.Common.XMLSchema.Abstraction
{
	/// <summary>
	/// Basis der Instanzklassen eines XML-Schemas. Jede Klasse meldet die Elemente und Attribute an,
	/// die sie neu einführt; daran wird beim Einlesen unter mehreren Kandidaten der passende erkannt.
	/// </summary>
	[Serializable]
	public abstract class AbstractionBase : IXmlNodeSaveable
	{
		private ArrayList _distinctionElements = new ArrayList();
		private ArrayList _distinctionAttributes = new ArrayList();
		private XmlFacetRestrictionCollection _restrictions = new XmlFacetRestrictionCollection();

		/// <summary>
		/// Facet-Einschränkungen, gegen die der Inhalt der Instanz geprüft wird
		/// </summary>
		public XmlFacetRestrictionCollection Restrictions
		{
			get { return _restrictions; }
		}

		/// <summary>
		/// Meldet ein Element bzw. Attribut an, das diese Klasse neu einführt.
		/// </summary>
		protected void AddNewlyIntroducedDistinctionItem(string yLocalName, bool yIsElement, bool yIsAttribute)
		{
			if (yIsElement) _distinctionElements.Add(yLocalName);
			if (yIsAttribute) _distinctionAttributes.Add(yLocalName);
		}

		/// <summary>
		/// Zählt, wie viele der angemeldeten Elemente und Attribute im Knoten vorkommen.
		/// </summary>
		private int CountDistinctionMatches(XmlNode yNode)
		{
			int AResult = 0;
			foreach (string LName in _distinctionElements)
			{
				foreach (XmlNode LChild in yNode.ChildNodes)
				{
					if (LChild.NodeType == XmlNodeType.Element && LChild.LocalName == LName)
					{
						AResult++;
						break;
					}
				}
			}
			if (yNode.Attributes != null)
			{
				foreach (string LName in _distinctionAttributes)
				{
					if (yNode.Attributes[LName] != null) AResult++;
				}
			}
			return AResult;
		}

		/// <summary>
		/// Wählt unter den Kandidaten den, dessen angemeldete Elemente und Attribute im Knoten am
		/// häufigsten vorkommen; bei Gleichstand gewinnt der erste. Ohne Kandidaten null.
		/// </summary>
		public static AbstractionBase GetBestManagedInstance(XmlNode yNode, AbstractionBase[] yCandidates)
		{
			AbstractionBase AResult = null;
			int ABestCount = -1;
			foreach (AbstractionBase LCandidate in yCandidates)
			{
				int ACount = LCandidate.CountDistinctionMatches(yNode);
				if (ACount > ABestCount)
				{
					AResult = LCandidate;
					ABestCount = ACount;
				}
			}
			return AResult;
		}

		/// <summary>
		/// Hängt einen Pfadteil an die Elternpfade an und gibt das neue Feld zurück.
		/// </summary>
		public static string[] CombineParentPaths(string[] yParentPaths, string yPath)
		{
			int ACount = (yParentPaths == null) ? 0 : yParentPaths.Length;
			string[] AResult = new string[ACount + 1];
			if (yParentPaths != null) yParentPaths.CopyTo(AResult, 0);
			AResult[ACount] = yPath;
			return AResult;
		}

		/// <summary>
		/// überprüft Instanz auf gültigkeit; die Basis selbst hat nichts zu prüfen
		/// </summary>
		public virtual ValidationResult Validate(string[] yParentPaths)
		{
			return new ValidationResult();
		}

		public abstract void ReadFromXmlNode(XmlNode yNode);

		public abstract void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument);
	}
}
