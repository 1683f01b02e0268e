using System;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// Base class for all expressions built around a single parameter.
	/// </summary>
	[Serializable]
	public abstract class UMQDParametrizedExpressionBase: UMQDExpressionBase
	{
		// Identifikation des Parameters in _parameters
		private Guid _parameterId=Guid.Empty;
		// Text vor und nach dem Parameter in der WHERE-Syntax
		private string _prefix=string.Empty;
		private string _postfix=string.Empty;


		/// <summary>
		/// Construcs an empty ExpressionBase
		/// </summary>
		public UMQDParametrizedExpressionBase()
		{}
		/// <summary>
		/// Construcs an Expression with a value parameter 
		/// </summary>
		/// <param name="yPrefix">Präfix des Parameters im Fließtext</param>
		/// <param name="yParameterName">Name des Parameters innerhalb der Kollektion.</param>
		/// <param name="yPostFix">Postfix des Parameters im Fließtext.</param>
		/// <param name="yValue">Value of the parameter</param>
		public UMQDParametrizedExpressionBase(string yPrefix, string yParameterName, string yPostFix, object yValue)
		{
			_postfix=yPostFix;
			_prefix=yPrefix;
			// A null value creates no parameter. The expression then writes only prefix and
			// postfix, and its debug form shows "<null>".
			if (yValue!=null)
				_parameterId=this.Parameters.AddNewParameterAndReturnId(yParameterName,yValue); 
			else
				_parameterId=Guid.Empty;
		}

		/// <summary>
		/// Returns the SQL-transferable representation of the Where-Expression
		/// </summary>
		/// <returns>Prefix, parameter name and postfix.</returns>
		public override string ToWhereSyntax()
		{
			string result=string.Empty;
			if (_prefix!=string.Empty)
				result+=_prefix;
			if (_parameterId!=Guid.Empty)
				result+=Parameters[_parameterId].Name;
			if (_postfix!=string.Empty)
				result+=_postfix;

			return result;
		}

		/// <summary>
		/// Gets the value of the parameter
		/// </summary>
		/// <param name="yIndentLevel">Zu verwendender Einrückungsgrad.</param>
		/// <returns>debug string with value of the parameter</returns>
		public override string GetDebugString(int yIndentLevel)
		{
			return Indent(yIndentLevel)+"{"+ToWhereSyntax()+" -> " + GetParameterValueString()+"}";
		}

		// Hilfsmethode fürs Parameter-Debugging
		private string GetParameterValueString()
		{
			if (_parameterId==Guid.Empty)
				return "<null>";
			UMQDParameter prm=Parameters[_parameterId];
			if (prm == null)
				return "<Parameter unbekannt>";
            else
				return prm.GetDebugString(0);
		}
		
		/// <summary>
		/// Reads the Expression from an XmlNode.
		/// </summary>
		/// <param name="yNode">The node to read the Expression from.</param>
		public override void ReadFromXmlNode(XmlNode yNode)
		{
			base.ReadFromXmlNode (yNode);
			// A missing "ParameterId" attribute gives Guid.Empty, so the expression behaves as if
			// it had no parameter.
			this._parameterId=new Guid(XmlHelper.GetAttributeValue("ParameterId",Guid.Empty.ToString(),yNode));
			_postfix=XmlHelper.GetAttributeValue("PostFix","",yNode);
			_prefix=XmlHelper.GetAttributeValue("PreFix","",yNode);
		}
		/// <summary>
		/// Writes the Expression to an XmlNode.
		/// </summary>
		/// <param name="yNode">The node to insert the Expression to.</param>
		/// <param name="yDocument">The document which should be used to create the XmlNode-Data.</param>
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			base.WriteToXmlNode (yNode, yDocument);

			string paramId=_parameterId.ToString();
			XmlHelper.EnsureAttribute("ParameterId",yNode,yDocument).Value=paramId;
			XmlHelper.EnsureAttribute("PostFix",yNode,yDocument).Value=_postfix;
			XmlHelper.EnsureAttribute("PreFix",yNode,yDocument).Value=_prefix;
		}
	}
}
