using System;
using System.Collections;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// Base class for all query expressions.
	/// </summary>
	[Serializable]
	public abstract class UMQDExpressionBase: UMQDBase
	{
		/// <summary>
		/// Models the Parameters concept of ADO.Net
		/// </summary>
		private UMQDParameterCollection _parameters=new UMQDParameterCollection();

		/// <summary>
		/// Construcs an empty Where-Expression
		/// </summary>
		public UMQDExpressionBase()
		{}

		/// <summary>
		/// Returns the SQL-transferable representation of the Where-Expression
		/// </summary>
		/// <returns>The SQL text of the expression.</returns>
		public abstract string ToWhereSyntax();
		/// <summary>
		/// Sets the standard table name for all column expressions without tables.
		/// </summary>
		/// <param name="yTableName">Tabelle zur Darstellung von in Spalten angegebenen Werten, für die keine Tabelle gesetzt ist.</param>
		public abstract void SetStandardTableName(string yTableName);
		/// <summary>
		/// Prüft, ob von einer Tabelle abhängig
		/// </summary>
		/// <param name="yAlias">Tabellenname oder Tabellenalias</param>
		/// <returns>eine Zuordnung des yAlias zu einem Parameter gefunden wurde.</returns>
		public abstract bool DependsOnAlias(string yAlias);
        /// <summary>
        /// Gibt die in den verwendeten Ausdrücken referenzierten Tabellen zurück.
        /// </summary>
        /// <returns>Die Tabellenliste</returns>
        public abstract string[] GetUsedAliase();
        /// <summary>
		/// Verschiebt von einer Tabelle abhängige Ausdrücke zu anderen Tabellen
		/// </summary>
		/// <param name="yNewByOldKey">enthält als Schlüssel die Zeichenfolge, die ersetzt werden soll, als Wert den Ersatzwert.</param>
		public abstract void ShiftAliase(Hashtable yNewByOldKey);

		/// <summary>
		/// Ermöglicht es, auf die Parameter und ihre Werte zuzugreifen.
		/// </summary>
		public virtual UMQDParameterCollection Parameters
		{
			get
			{
				return _parameters;
			}
		}

		/// <summary>
		/// Reads the Expression from an XmlNode.
		/// </summary>
		/// <param name="yNode">The node to read the Expression from.</param>
		public override void ReadFromXmlNode(XmlNode yNode)
		{
			// parameters are stored in a subnode
			_parameters.Clear();
			// A node without a "Parameters" child leaves the collection empty, because it was
			// cleared above.
			XmlNode paramNode = XmlHelper.GetSubNode("Parameters",yNode);
			if (paramNode!=null)
				_parameters.ReadFromXmlNode(paramNode);
		}

		/// <summary>
		/// Writes the Expression to an XmlNode.
		/// </summary>
		/// <param name="yNode">The node to insert the Expression to.</param>
		/// <param name="yDocument">The document which should be used to create the XmlNode-Data.</param>
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlNode paramNode = XmlHelper.EnsureSubNode("Parameters",yNode,yDocument);
			_parameters.WriteToXmlNode(paramNode,yDocument);

			// The full type name written here is what CreateFromXmlNode later uses to rebuild the
			// right subclass.
			XmlHelper.EnsureAttribute("ExpressionTypeName",yNode,yDocument).Value=this.GetType().FullName;
		}

		/// <summary>
		/// Creates a UMQDExpressionBase from a node
		/// </summary>
		/// <param name="yNode">The node with the xml information</param>
		/// <returns>The UMQDExpressionBase</returns>
		public static UMQDExpressionBase CreateFromXmlNode(XmlNode yNode)
		{
			UMQDExpressionBase result=null;
			if (yNode!=null)
			{
				string typeName=XmlHelper.GetAttributeValue("ExpressionTypeName",String.Empty,yNode);
				if (typeName!=String.Empty)
				{
					// The type is looked up without case and without throwing, so an unknown name
					// gives null and the method returns null.
					Type t=Type.GetType(typeName,false,true);
					if (t!=null && typeof(UMQDExpressionBase).IsAssignableFrom(t))
					{
						System.Reflection.ConstructorInfo[] ci=t.GetConstructors(System.Reflection.BindingFlags.CreateInstance |
							System.Reflection.BindingFlags.Public |
							System.Reflection.BindingFlags.NonPublic |
							System.Reflection.BindingFlags.Instance);
						foreach(System.Reflection.ConstructorInfo curCon in ci)
						{
							System.Reflection.ParameterInfo[] pi=curCon.GetParameters();
							// Only a parameterless constructor is used, including a non-public
							// one. A type without one cannot be read back and yields null.
							if (pi.Length==0)
							{
								object dummyObj = curCon.Invoke(new object[] {});
								if (dummyObj is UMQDExpressionBase)
								{
									result=(UMQDExpressionBase) dummyObj;
									// The object is filled from the node only after it has been
									// created, so constructor defaults are overwritten by the
									// stored values.
									result.ReadFromXmlNode(yNode);
									break;
								}
							}
						}

					}
				}
			}
			return result;
		}

	}
}
