using System;
using System.Xml;


namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// UMQDFulltextContainsExpressionBase bietet die Basisklasse für Abfragen einer fulltext catalog
	/// über einen "CONTAINS(...)" Ausdruck.
	/// </summary>
	[Serializable()]
	public abstract class UMQDFulltextContainsExpressionBase: UMQDExpressionBase
	{
		/// <summary>
		/// Guid.Empty means no parameter has been registered yet. After the first render the same
		/// parameter is reused, and its value is refreshed on every render.
		/// </summary>
		private Guid _parameterID = System.Guid.Empty;

		public UMQDFulltextContainsExpressionBase()
		{
		}

		public abstract string ToContainsStringSyntax();

		public abstract string[] ToLikeStringSyntax();

		/// <summary>
		/// Renders only the parameter name. The CONTAINS text itself always travels as a parameter
		/// value, never inline.
		/// </summary>
		public override string ToWhereSyntax()
		{
			string lContainsString = this.ToContainsStringSyntax();

			if (_parameterID == System.Guid.Empty)
			{
				_parameterID = this.Parameters.AddNewParameterAndReturnId("ContainsString", lContainsString);
			}
			else
			{
				Parameters[_parameterID].Value = lContainsString;
			}

			return Parameters[_parameterID].Name;
		}

		/// <summary>
		/// Cannot depend on alias.
		/// </summary>
		/// <param name="yAlias">unused</param>
		/// <returns>Always false</returns>
		public override bool DependsOnAlias(string yAlias)
		{
			return false;
		}

		/// <summary>
		/// Cannot depend any aliase.
		/// </summary>
		/// <returns>Always empty array</returns>
		public override string[] GetUsedAliase()
		{
			return new string[0];
		}

		/// <summary>
		///Nothing to do.
		/// </summary>
		/// <param name="yNewByOldKey">unused</param>
		public override void ShiftAliase(System.Collections.Hashtable yNewByOldKey)
		{
		}

		public override string GetDebugString(int yIndentLevel)
		{
			// Forces the parameter to be registered or refreshed, so _parameterID is valid for the
			// lookup that follows.
			this.ToWhereSyntax();
			return Parameters[_parameterID].GetDebugString(yIndentLevel);
		}

		protected override void OnCapabilitiesChanged()
		{
		}

		public override void SetStandardTableName(string yTableName)
		{
		}

		public override void ReadFromXmlNode(XmlNode yNode)
		{
			base.ReadFromXmlNode(yNode);

			// Only the ID is restored. The value is rebuilt from ToContainsStringSyntax on the
			// next render, and the parameter with this ID must exist in the collection.
			_parameterID = XmlHelper.GetAttributeValue("ParameterId", Guid.Empty, yNode);
		}

		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			base.WriteToXmlNode(yNode, yDocument);

			XmlHelper.SetAttributeValue("ParameterId", _parameterID, yNode, yDocument);
		}
	}
}
