using System;
using System.Xml;
using System.Collections;
using CALNETEC.Common;


namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// UMQDConditionBoolFunctionBase ist die Basisklasse für Knoten eines
	/// logischen Bäume, die zwei untergeordnete Knoten enthalten und mittels
	/// einer logischen Funktion verknüpfen (AND, OR, EXISTS, etc.).
	/// </summary>
	[Serializable()]
	public abstract class UMQDConditionBoolFunctionBase: UMQDConditionBase
	{
		private UMQDConditionBase _conditionA = null;
		private UMQDConditionBase _conditionB = null;
		private string _functionKeyWord = string.Empty;

		public UMQDConditionBoolFunctionBase()
		{
		}

		/// <summary>
		/// Holds exactly two children joined by a keyword. Either child may be null, and then it is
		/// left out of the SQL.
		/// </summary>
		public UMQDConditionBoolFunctionBase(UMQDConditionBase yConditionA, UMQDConditionBase yConditionB, string yFunctionKeyWord)
		{
			SetSubConditions(yConditionA,yConditionB,yFunctionKeyWord);
		}

		public override bool DependsOnAlias(string yAlias)
		{
			bool lReturn = false;

			if (_conditionA != null)
			{
				lReturn |= _conditionA.DependsOnAlias(yAlias);
			}
			if (_conditionB != null)
			{
				lReturn |= _conditionB.DependsOnAlias(yAlias);
			}

			return lReturn;
		}

		public override void ShiftAliase(Hashtable yNewByOldKey)
		{
			if (_conditionA != null)
			{
				_conditionA.ShiftAliase(yNewByOldKey);
			}
			if (_conditionB != null)
			{
				_conditionB.ShiftAliase(yNewByOldKey);
			}
		}

		public override string[] GetUsedAliase()
		{
			string[] lAliase = new string[0];

			if (_conditionA != null)
			{
				lAliase = UMQDConditionBase.CombineAliases(lAliase, _conditionA.GetUsedAliase());
			}
			if (_conditionB != null)
			{
				lAliase = UMQDConditionBase.CombineAliases(lAliase, _conditionB.GetUsedAliase());
			}

			return(lAliase);
		}

		/// <summary>
		/// Die Methode verkettet die Kindbedingungen mit der festgelegten
		/// Operation (AND, OR, etc.) und erzeugt damit den Baum der logischen Bedingungen.
		/// Der SQL-Syntax-Abschnitt, den der Baum repräsentiert, entspricht normalerweise
		/// dem, was nach dem SQL-Befehl WHERE steht. Um ein Element des Baumes in einen
		/// tieferen Zweig umzuleiten (beispielsweise in eine EXISTS-Bedingung oder in
		/// einen Kommandotext) genügt es, GetConditionExpression für das jeweilige
		/// Element mit einem anderen Tabellennamen aufzurufen. Mit NULL
		/// (bzw.String.Empty) rufen Sie die Bedingung des aktuellen Zweigs ab.
		/// </summary>
		public override string GetConditionExpression(string yTableName)
		{
			string lExpressionA = string.Empty;
			string lExpressionB = string.Empty;

			if (_conditionA != null)
			{
				lExpressionA = _conditionA.GetConditionExpression(yTableName);
			}
			if (_conditionB != null)
			{
				lExpressionB = _conditionB.GetConditionExpression(yTableName);
			}

			// Each non-empty side is put in parentheses. Example: "a=1" and "b=2" with AND give
			// "(a=1) AND (b=2)". With only B set the result is "AND (b=2)", because the keyword is
			// always emitted.
			return (
			(lExpressionA==string.Empty?"":"(") +
			lExpressionA +
			(lExpressionA==string.Empty?"":") ") +
			_functionKeyWord.Trim() +
			(lExpressionB==string.Empty?"":" (") +
			lExpressionB +
			(lExpressionB==string.Empty?"":")")).Trim();
		}

		/// <summary>
		/// Writes the condition to an Xml node.
		/// </summary>
		/// <param name="yNode">The parent node.</param>
		/// <param name="yDocument">The owning Xml document.</param>
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			base.WriteToXmlNode (yNode, yDocument);

			// Old SubConditionA and SubConditionB nodes are removed first, so rewriting a node
			// never leaves a stale child when one side is now null.
			XmlNode lConditionANode = XmlHelper.GetSubNode("SubConditionA", yNode);
			if (lConditionANode != null)
			{
				yNode.RemoveChild(lConditionANode);
			}

			XmlNode lConditionBNode = XmlHelper.GetSubNode("SubConditionB", yNode);
			if (lConditionBNode != null)
			{
				yNode.RemoveChild(lConditionBNode);
			}


			XmlHelper.EnsureAttribute("FunctionKeyWord", yNode, yDocument).Value = _functionKeyWord;

			if (_conditionA != null)
			{
				lConditionANode = XmlHelper.EnsureSubNode("SubConditionA", yNode, yDocument);
				_conditionA.WriteToXmlNode(lConditionANode, yDocument);
			}
			if (_conditionB != null)
			{
				lConditionBNode = XmlHelper.EnsureSubNode("SubConditionB", yNode, yDocument);
				_conditionB.WriteToXmlNode(lConditionBNode, yDocument);
			}

		}

		public override void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			base.ReadFromXmlNode (yNode);

			string lFunctionKeyWord = XmlHelper.GetAttributeValue("FunctionKeyWord", "", yNode);
			UMQDConditionBase lConditionA = null;
			UMQDConditionBase lConditionB = null;

			XmlNode lConditionANode = XmlHelper.GetSubNode("SubConditionA", yNode);
			if (lConditionANode != null)
			{
				lConditionA = UMQDConditionBase.CreateFromXmlNode(lConditionANode);
			}

			XmlNode lConditionBNode = XmlHelper.GetSubNode("SubConditionB", yNode);
			if (lConditionBNode != null)
			{
				lConditionB = UMQDConditionBase.CreateFromXmlNode(lConditionBNode);
			}

			// The keyword stored in XML is reapplied, so the persisted keyword, not the class,
			// decides the operator.
			SetSubConditions(lConditionA, lConditionB, lFunctionKeyWord);
		}

		public override void SetStandardTableName(string yTableName)
		{
			if(_conditionA != null)
			{
				_conditionA.SetStandardTableName(yTableName);
			}
			if(_conditionB != null)
			{
				_conditionB.SetStandardTableName(yTableName);
			}
		}

		/// <summary>
		/// The children's parameter collections are linked as subcollections. Earlier children are
		/// not unlinked, so this is meant to be called once per instance.
		/// </summary>
		private void SetSubConditions(UMQDConditionBase yConditionA, UMQDConditionBase yConditionB, string yFunctionKeyWord)
		{
			_conditionA = yConditionA;
			_conditionB = yConditionB;
			_functionKeyWord = yFunctionKeyWord;

			if (yConditionA != null)
			{
				this.Parameters.AddSubCollection(yConditionA.Parameters);
			}
			if (yConditionB != null)
			{
				this.Parameters.AddSubCollection(yConditionB.Parameters);
			}
		}

		protected override void OnCapabilitiesChanged()
		{
			if (_conditionA != null)
			{
				_conditionA.Capabilities = this.Capabilities;
			}
			if (_conditionB != null)
			{
				_conditionB.Capabilities = this.Capabilities;
			}
		}


		public override string GetDebugString(int yIndentLevel)
		{
			string sReturn = Indent(yIndentLevel) + "(\r\n";

			if (_conditionA != null)
			{
				sReturn = sReturn + _conditionA.GetDebugString(yIndentLevel + 1) + ",\r\n";
			}
			sReturn = sReturn + Indent(yIndentLevel) + _functionKeyWord + "\r\n";
			if (_conditionB != null)
			{
				sReturn = sReturn + _conditionB.GetDebugString(yIndentLevel + 1) + "\r\n";
			}

			sReturn = sReturn + Indent(yIndentLevel) + ")\r\n";

			return sReturn;
		}

		/// <summary>
		/// Die linke Bedingung.
		/// </summary>
		internal UMQDConditionBase ConditionA
		{
			get
			{
				return _conditionA;
			}
		}
		/// <summary>
		/// Die rechte Bedingung.
		/// </summary>
		internal UMQDConditionBase ConditionB
		{
			get
			{
				return _conditionB;
			}
		}
	}
}
