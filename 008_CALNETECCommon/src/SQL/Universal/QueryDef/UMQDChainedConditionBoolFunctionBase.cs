/*
 * Represents a boolean node that joins any number of child conditions with one keyword held as
 * text, such as AND or OR. The children are kept in an ordered list. AddCondition and
 * InsertCondition link each child's parameter collection into this node's collection, so the
 * parameters of a whole tree can be reached from its root. Alias queries, table-name changes and
 * capability changes are forwarded to every child. SQL text, debug text and XML are built by
 * visiting the children in list order, and ReadFromXmlNode rebuilds the list through
 * SetSubConditions, which clears it first.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CALNETEC.Common;


namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// UMQDChainedConditionBoolFunctionBase ist die Basisklasse für Knoten eines
	/// logischen Bäume, die zwei oder mehrere untergeordnete Knoten enthalten und mittels
	/// einer logischen Funktion verknüpfen (AND, OR, EXISTS, etc.).
	/// </summary>
	[Serializable()]
	public abstract class UMQDChainedConditionBoolFunctionBase: UMQDConditionBase
	{
		/// <summary>
		/// The order of this list fixes the order of the rendered SQL, the debug lines and the
		/// numbered SubCondition nodes.
		/// </summary>
		private List<UMQDConditionBase> _conditions = new List<UMQDConditionBase>();
		private string _functionKeyWord = string.Empty;

		public override bool DependsOnAlias(string yAlias)
		{
			bool lReturn = false;

			foreach(UMQDConditionBase lCondition in _conditions)
			{
				// Uses |= instead of returning early, so every child is asked even after one has
				// matched.
				lReturn |= lCondition.DependsOnAlias(yAlias);
			}

			return lReturn;
		}

		public override void ShiftAliase(Hashtable yNewByOldKey)
		{
			foreach(UMQDConditionBase lCondition in _conditions)
			{
				lCondition.ShiftAliase(yNewByOldKey);
			}
		}

		public override string[] GetUsedAliase()
		{
			string[] lAliase = new string[0];

			foreach(UMQDConditionBase lCondition in _conditions)
			{
				// CombineAliases drops duplicates by comparing trimmed upper-case text and keeps
				// the first spelling, so ["a"] combined with [" A ", "b"] gives ["a", "b"].
				lAliase = UMQDConditionBase.CombineAliases(lAliase, lCondition.GetUsedAliase());
			}

			return(lAliase);
		}

		public UMQDChainedConditionBoolFunctionBase()
		{
		}

		public UMQDChainedConditionBoolFunctionBase(UMQDConditionBase[] yConditions, string yFunctionKeyWord)
		{
			SetSubConditions(yConditions, yFunctionKeyWord);
		}

		public override string GetConditionExpression(string yTableName)
		{
			StringBuilder lSb = new StringBuilder();
			// Becomes true once something has been appended; from then on, each further non-empty
			// child is preceded by the keyword.
			bool lIsFirst = false;

			for (int lCondPos = _conditions.Count - 1, lI = 0; lI <= lCondPos; lI++)
			{
				string lExpression = _conditions[lI].GetConditionExpression(yTableName);
				// Children whose text counts as empty to StringHelpers.IsNullOrEmptyTrimmed add
				// neither parentheses nor a keyword. With children giving "X=1", "" and "Y=2" and
				// the keyword AND, the result is "(X=1) AND (Y=2)".
				if (!StringHelpers.IsNullOrEmptyTrimmed(lExpression))
				{
					if (lIsFirst)
					{
						lSb.AppendFormat(" {0} ", _functionKeyWord);
					}
					lSb.AppendFormat("({0})", lExpression);
					lIsFirst = true;
				}
			}

			// With no children, or only empty ones, the result is an empty string, so a parent
			// chain skips this node in turn.
			if (lSb.Length > 0)
			{
				return string.Format("{0}", lSb.ToString().Trim());
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Writes the condition to an Xml node.
		/// </summary>
		/// <param name="yNode">The parent node.</param>
		/// <param name="yDocument">The owning Xml document.</param>
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			base.WriteToXmlNode (yNode, yDocument);

			// Old SubCondition children are collected first and removed afterwards, because
			// removing them inside the foreach over the live ChildNodes list would skip nodes;
			// this keeps a rewrite into the same node from leaving stale entries.
			ArrayList lRemovableNodes = new ArrayList();
			foreach (XmlNode lSubNode in yNode.ChildNodes)
			{
				if (lSubNode.LocalName.StartsWith("SubCondition"))
				{
					lRemovableNodes.Add(lSubNode);
				}
			}
			foreach (XmlNode lRemoveNode in lRemovableNodes)
			{
				yNode.RemoveChild(lRemoveNode);
			}

			XmlHelper.SetAttributeValue("FunctionKeyWord", _functionKeyWord, yNode, yDocument);

			int lSubCount = 0;
			foreach (UMQDConditionBase lCondition in _conditions)
			{
				lSubCount++;
				// Sub nodes are numbered from 1, giving SubCondition1, SubCondition2 and so on.
				XmlNode lConditionANode = XmlHelper.CreateSubNode(string.Format("SubCondition{0}", lSubCount), yNode, yDocument);
				lCondition.WriteToXmlNode(lConditionANode, yDocument);
			}
		}

		public override void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			base.ReadFromXmlNode (yNode);

			string lFunctionKeyWord = XmlHelper.GetAttributeValue("FunctionKeyWord", "", yNode);

			List<UMQDConditionBase> lConditions = new List<UMQDConditionBase>();

			// Every child whose name starts with SubCondition is read in document order; the
			// number in the name is not parsed.
			foreach (XmlNode lSubNode in yNode.ChildNodes)
			{
				if (lSubNode.LocalName.StartsWith("SubCondition"))
				{
					UMQDConditionBase lCondition = UMQDConditionBase.CreateFromXmlNode(lSubNode);
					lConditions.Add(lCondition);
				}
			}

			SetSubConditions(lConditions.ToArray(), lFunctionKeyWord);
		}

		public override void SetStandardTableName(string yTableName)
		{
			foreach (UMQDConditionBase lCondition in _conditions)
			{
				lCondition.SetStandardTableName(yTableName);
			}
		}

		private void SetSubConditions(UMQDConditionBase[] yConditions, string yFunctionKeyWord)
		{
			// The list is emptied before it is refilled, so this call replaces the children rather
			// than extending them.
			_conditions.Clear();
			_functionKeyWord = yFunctionKeyWord;
			foreach (UMQDConditionBase lCondition in yConditions)
			{
				AddCondition(lCondition);
			}
		}

		public void AddCondition(UMQDConditionBase yCondition)
		{
			_conditions.Add(yCondition);
			// Links the child's parameters into this node's collection, so they can be found
			// through the parent.
			this.Parameters.AddSubCollection(yCondition.Parameters);
		}

		public void InsertCondition(UMQDConditionBase yCondition)
		{
			if (_conditions.Count <= 0)
			{
				_conditions.Add(yCondition);
			}
			else
			{
				// Puts the new condition at the front, so it is rendered before all existing
				// children.
				_conditions.Insert(0, yCondition);
			}
			this.Parameters.AddSubCollection(yCondition.Parameters);
		}

		protected override void OnCapabilitiesChanged()
		{
			foreach (UMQDConditionBase lCondition in _conditions)
			{
				lCondition.Capabilities = this.Capabilities;
			}
		}


		public override string GetDebugString(int yIndentLevel)
		{
			string sReturn = Indent(yIndentLevel) + "(\r\n";

			// lCondPos is the last index. It decides whether a child line ends with a comma or a
			// plain line break, and the keyword gets its own line before every child except the
			// first.
			for (int lCondPos = _conditions.Count - 1, lI = 0; lI <= lCondPos; lI++)
			{
				if (lI > 0)
				{
					sReturn = sReturn + Indent(yIndentLevel) + _functionKeyWord + "\r\n";
				}
				sReturn += _conditions[lI].GetDebugString(yIndentLevel + 1);
				if (lI < lCondPos)
				{
					sReturn += ",\r\n";
				}
				else
				{
					sReturn += "\r\n";
				}
			}

			sReturn = sReturn + Indent(yIndentLevel) + ")\r\n";

			return sReturn;
		}
	}
}
