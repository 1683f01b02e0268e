/*
 * Base for conditions that wrap one inner condition and forward SQL text, parameters, aliases,
 * table names and capabilities to it. Without an inner condition it behaves as an empty condition,
 * with empty SQL text, no aliases and its own parameter collection.
 */
using System;
using System.Collections;
using System.Xml;


namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// UMQDWrappingConditionBase provides the base class for Conditions
	/// which only wrap a sub condition.
	/// </summary>
	[Serializable()]
	public abstract class UMQDWrappingConditionBase: UMQDConditionBase
	{
		/// <summary>
		/// Protected so that derived classes can assign it; it stays null until they do.
		/// </summary>
		protected UMQDConditionBase _innerCondition = null;
		protected UMQDWrappingConditionBase()
		{
		}

		public override UMQDParameterCollection Parameters
		{
			get
			{
				// Because of this delegation, parameters added through this property go into the
				// inner condition's collection once one is set.
				if (null == _innerCondition)
				{
					return base.Parameters;
				}
				else
				{
					return _innerCondition.Parameters;
				}
			}
		}

		public override string GetConditionExpression(string yTableName)
		{
			if (_innerCondition != null)
			{
				return _innerCondition.GetConditionExpression(yTableName);
			}
			else
			{
				return string.Empty;
			}
		}

		public override string GetDebugString(int yIndentLevel)
		{
			if (_innerCondition != null)
			{
				// The wrapped branch ends with a closing parenthesis and no line break, whereas
				// the null branch ends with one.
				return Indent(yIndentLevel) + "( {wrapped}\r\n" + _innerCondition.GetDebugString(yIndentLevel + 1) + "\r\n" + Indent(yIndentLevel) + ")";
			}
			else
			{
				return Indent(yIndentLevel) + "( {null wrapped} )\r\n";
			}
		}

		public override void SetStandardTableName(string yTableName)
		{
			if (_innerCondition != null)
			{
				_innerCondition.SetStandardTableName(yTableName);
			}
		}

		public override bool DependsOnAlias(string yAlias)
		{
			if (_innerCondition != null && _innerCondition.DependsOnAlias(yAlias))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public override string[] GetUsedAliase()
		{
			if (_innerCondition != null)
			{
				return _innerCondition.GetUsedAliase();
			}
			else
			{
				return new string[]{};
			}
		}

		public override void ShiftAliase(Hashtable yNewByOldKey)
		{
			if(_innerCondition != null)
			{
				_innerCondition.ShiftAliase(yNewByOldKey);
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

			// The InnerCondition node is written only when an inner condition is set.
			if (_innerCondition != null)
			{
				XmlNode lInnerNode = XmlHelper.EnsureSubNode("InnerCondition", yNode, yDocument);
				_innerCondition.WriteToXmlNode(lInnerNode, yDocument);
			}
		}

		public override void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			base.ReadFromXmlNode (yNode);

			XmlNode lInnerNode = XmlHelper.GetSubNode("InnerCondition", yNode);
			if (lInnerNode != null)
			{
				// Reads into the inner instance that is already assigned instead of creating one
				// from its ConditionTypeName, so _innerCondition must be set before this runs
				// whenever the node has an InnerCondition child.
				_innerCondition.ReadFromXmlNode(lInnerNode);
			}
		}

		protected override void OnCapabilitiesChanged()
		{
			if (_innerCondition != null)
			{
				_innerCondition.Capabilities = this.Capabilities;
			}
		}

	}
}
