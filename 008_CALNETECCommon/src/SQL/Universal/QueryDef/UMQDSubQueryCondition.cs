using System;
using System.Collections;
using System.Xml;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
	/// <summary>
	/// Abstract condition base that connects an expression to a whole subquery with any kind of operator.
	/// </summary>
	/// <remarks><p>Abstract condition base that connects an expression to a whole subquery with any kind of operator.</p></remarks>
	[Serializable]
	public abstract class UMQDSubQueryCondition: UMQDConditionBase
	{
		// der linke Ausdruck in der Bedingung
		private UMQDExpressionBase _leftExpression;

		/// <summary>
		/// Pflichtschlüsselwort am Anfang einer SubQuery.
		/// </summary>
		/// <remarks>
		/// <p>Pflichtschlüsselwort am Anfang einer SubQuery.</p>
		/// <p>Z.B. "IN", "EXISTS" ...</p>
		/// </remarks>
		protected abstract string SubQueryKeyWord {get;}

		// die innere Abfrage mit den Platzhaltern der Parameter
		private string _subQueryCommand = String.Empty;

		// ordnet jeder Parameter-Id den Namen zu, unter dem der Parameter
		// in _subQueryCommand referenziert wird
		private System.Collections.Hashtable _parameterNames = new System.Collections.Hashtable();

		/// <summary>
		/// Standardkonstruktor.
		/// </summary>
		public UMQDSubQueryCondition()
		{
			// nothing to do
		}
		/// <summary>
		/// Prüft, ob von einer Tabelle abhängig
		/// </summary>
		/// <param name="yAlias">Tabellenname oder Tabellenalias</param>
		/// <returns>eine Zuordnung des yAlias zu einem Parameter gefunden wurde.</returns>
		public override bool DependsOnAlias(string yAlias)
		{
			if (_leftExpression!=null)
			{
				if (_leftExpression.DependsOnAlias(yAlias))
					return true;
			}
			return false;
		}
		/// <summary>
		/// Verschiebt von einer Tabelle abhängige Ausdrücke zu anderen Tabellen
		/// </summary>
		/// <param name="yNewByOldKey">enthält als Schlüssel die Zeichenfolge, die ersetzt werden soll, als Wert den Ersatzwert.</param>
		public override void ShiftAliase(Hashtable yNewByOldKey)
		{
			if (_leftExpression!=null)
			{
				_leftExpression.ShiftAliase(yNewByOldKey);
			}
		}
        /// <summary>
        /// Gibt die in dieser Bedingung referenzierten Tabellen zurück.
        /// </summary>
        /// <returns>Die Tabellenliste</returns>
        public override string[] GetUsedAliase()
        {
            string[] result = new string[] { };
			if (_leftExpression!=null)
			{
				result=CombineAliases(result,_leftExpression.GetUsedAliase());
			}
			return result;
        }
		/// <summary>
		/// Wird aufgerufen, wenn sich die Einstellung für die Fähigkeiten geändert haben.
		/// </summary>
		protected override void OnCapabilitiesChanged()
		{
			if (_leftExpression!=null)
				_leftExpression.Capabilities=Capabilities;
		}
		/// <summary>
		/// Setzt die zugrundegelegte Sicht / Tabelle für alle Ausdrücke, die nicht mit Tabellen qualifiziert sind.
		/// </summary>
		/// <param name="yTableName">Der einzusetzende Tabellenalias.</param>
		public override void SetStandardTableName(string yTableName)
		{
			if (_leftExpression!=null)
				_leftExpression.SetStandardTableName(yTableName);
		}

		/// <summary>
		/// Constructs an 'x IN (Unterabfrage)' or 'columnName IN (Unterabfrage)' condition
		/// </summary>
		/// <param name="yLeftExpression">Der Ausdruck, der in der Unterabfrage gesucht wird.</param>
		/// <param name="yWholeSubQueryCommand">All operators,keywords and the inner query with the parameter placeholders.
		/// Remember to add the parameters too!</param>
		public UMQDSubQueryCondition(UMQDExpressionBase yLeftExpression,string yWholeSubQueryCommand)
		{
			SetExpressionAndCommand(yLeftExpression,yWholeSubQueryCommand);
		}

		/// <summary>
		/// Constructs an 'x IN (Unterabfrage)' or 'columnName IN (Unterabfrage)' condition
		/// </summary>
		/// <param name="yColumnName">Name of a column. If you want to use a table name, 
		/// use the other constructor</param>
		/// <param name="yWholeSubQueryCommand">All operators,keywords and the inner query with the parameter placeholders. Remember to add the parameters too!</param>
		public UMQDSubQueryCondition(string yColumnName, string yWholeSubQueryCommand):
			this(new UMQDColumnExpression(yColumnName),yWholeSubQueryCommand)
		{
		}

		/// <summary>
		/// Constructs an 'x IN (Unterabfrage)' or 'tableName.columnName IN (Unterabfrage)' condition
		/// </summary>
		/// <param name="yTableName">Name of a table.</param>
		/// <param name="yColumnName">Name of a column.</param>
		/// <param name="yWholeSubQueryCommand">All operators,keywords and the inner query with the parameter placeholders. Remember to add the parameters too!</param>
		public UMQDSubQueryCondition(string yTableName, string yColumnName, string yWholeSubQueryCommand):
			this(new UMQDColumnExpression(yTableName,yColumnName, string.Empty),yWholeSubQueryCommand)
		{
		}
		/// <summary>
		/// Gibt die Bedingung aus linkem Ausdruck, Schlüsselwort und Unterabfrage zurück.
		/// </summary>
		/// <param name="yTableName">the alias the expression</param>
		/// <returns>Condition Expression according to the parameters</returns>
		public override string GetConditionExpression(string yTableName)
		{
			// Unqualified columns of the left side take the table passed in here before the text
			// is built, and after this they are fixed to it, so a later standard table name no
			// longer changes them.
			if (_leftExpression!=null)
				_leftExpression.SetStandardTableName(yTableName);
		
			// The keyword is wrapped in spaces and followed by an opening bracket, so the result
			// reads "left KEYWORD (subquery)" with the closing bracket added below.
			string result = " " + SubQueryKeyWord + " (";
			if (_leftExpression!=null)
				return _leftExpression.ToWhereSyntax() +result+GetSubstitutedSubQueryCommand(false)+")";
			// Without a left expression only the keyword and the bracketed subquery are returned,
			// which suits operators such as EXISTS that take no left operand.
			return result +GetSubstitutedSubQueryCommand(false)+")";
		}
		/// <summary>
		/// Gibt die szenarioabhängige Debug-Infoüberladen.
		/// </summary>
		/// <param name="yIndentLevel">Der Einrückungsgrad.</param>
		/// <returns>Debuginfo als formatierter String</returns>
		public override string GetDebugString(int yIndentLevel)
		{
			// The debug form shows the subquery with parameter values filled in, one level deeper
			// than the keyword line.
			if (_leftExpression != null)
				return Indent(yIndentLevel)+"( "+ _leftExpression.GetDebugString(0)+" "+SubQueryKeyWord+"\r\n" + 
				Indent(yIndentLevel+1)+ GetSubstitutedSubQueryCommand(true)+"\r\n" +
				Indent(yIndentLevel)+ ")";
			else
				return Indent(yIndentLevel)+"( "+SubQueryKeyWord+"\r\n" + 
				Indent(yIndentLevel+1)+ GetSubstitutedSubQueryCommand(true)+"\r\n" +
				Indent(yIndentLevel)+ ")";
		}

		/// <summary>
		/// Adds all parameters of the given collection as subquery parameters.
		/// </summary>
		/// <remarks><p>Adds all parameters of the given collection to this._parameterNames.
		/// It uses the name of the parameter as the name referenced from inside the subquery.</p>
		/// </remarks>
		/// <param name="yParameters">Collection with the input and output parameters.</param>
		public void AddAsSubQueryParameters(UMQDParameterCollection yParameters)
		{
			// Each parameter is added again under its own name, so the collection can give it a
			// different name when that name is already taken; the Guid map below keeps track of
			// that.
			foreach(UMQDParameter param in yParameters.AllParameters)
			{
				AddSubQueryParameter(param.Name,param.Value);
			}
		}

		/// <summary>
		/// Adds a parameter to this SubQuery which is referenced from inside the command as 
		/// '@'+<paramref name="yParameterName"/>.
		/// </summary>
		/// <param name="yParameterName">Identifier of the parameter. This is the name that's referenced from inside the query.</param>
		/// <param name="yValue">Value of the parameter object which is added to the command on execution.</param>
		public void AddSubQueryParameter(string yParameterName,object yValue)
		{
			// The collection returns the Guid of the new parameter; its current name is looked up
			// only when the command is built, so a later rename is still picked up.
			Guid paramId=Parameters.AddNewParameterAndReturnId(yParameterName,yValue);
			// The name is stored as given; the '@' prefix is added only during substitution, so
			// "Id" and "@Id" both match "@Id" in the command.
			_parameterNames[paramId]=yParameterName;
		}
		// ersetzt die namentlichen Referenzen eines Parameters in _subQueryCommand
		// durch die aktuellen Parameternamen.
		private string GetSubstitutedSubQueryCommand(bool yExpandValues)
		{
			string command=_subQueryCommand;
			foreach(DictionaryEntry dce in _parameterNames)
			{
				string oldName=(string)dce.Value;
				if (!oldName.StartsWith("@"))
					oldName="@"+oldName;

				Guid paramId=(Guid)dce.Key;
				UMQDParameter prm=Parameters[paramId];
				string newName=prm.Name;
				if (!newName.StartsWith("@"))
					newName="@"+newName;
	
				if (yExpandValues)
				{
					newName=String.Format("({0} -> {1})",newName,prm.GetValueDebugString());
				}
				// Nothing is replaced when the name has not changed, which avoids a useless pass
				// over the string.
				if (oldName!=String.Empty && paramId!=Guid.Empty && newName!=String.Empty && oldName!=newName)
				{
					command=InternReplaceParameterNameInSubQueryCommand(command,oldName,newName);
				}
			}
			return command;
		}
		// hilfsfunktion zum ersetzen von Parameternamen in SubQuery-Commands
		private string InternReplaceParameterNameInSubQueryCommand(string yCommand, string yOldName, string yNewName)
		{
			string result = yCommand;

			// Loop trough the result from the position after last processed occurence
			// (or start at 0) to the end of the query string
			int currentPosition=0;
			do
			{
				// Search for the string :yOldName
				int index = result.IndexOf(yOldName,currentPosition);
				if (index<0)
					// not found
					break;
				bool valid = true;
				int end = index+yOldName.Length;
				// Only the character after the match is checked; a name preceded by other
				// characters is still replaced.
				if (end<result.Length && (Char.IsLetterOrDigit(result,end) || result[end]=='_'))
				{
					// yOldName is substring of another substring without a special char
					valid=false;
				}
				if (valid)
				{
					// remove the string :yOldName and insert new one
					result=result.Remove(index,yOldName.Length);
					// Insert throws when the index equals the length, so a name at the very end is
					// appended instead.
					if (index>=result.Length)
						// insert at end of string
						result+=yNewName;
					else
						// insert in string
						result=result.Insert(index,yNewName);
				}
				// Next check starts after the processed name
				currentPosition = index+(valid ? yNewName.Length : yOldName.Length);
			}
			while (currentPosition<result.Length);
			return result;
		}
		/// <summary>
		/// Writes the expression to an XmlNode.
		/// </summary>
		/// <param name="yNode">The node to add the additional element.</param>
		/// <param name="yDocument">The document which should be used to create the XmlNode-Data.</param>
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			base.WriteToXmlNode (yNode, yDocument);

			if (_leftExpression!=null)
			{
				XmlNode xmlLeftExpr = XmlHelper.EnsureSubNode("LeftExpression", yNode, yDocument);
				_leftExpression.WriteToXmlNode(xmlLeftExpr,yDocument);
			}
			// The command is stored with its original parameter names; the Guid map written below
			// links each name back to its parameter.
			XmlHelper.EnsureAttribute("SubQueryCommand",yNode,yDocument).Value=_subQueryCommand;

			XmlNode xmlSubQueryParamNames = XmlHelper.EnsureSubNode("SubQueryParameterNames", yNode, yDocument);
			foreach(DictionaryEntry dce in _parameterNames)
			{
				if (dce.Key is Guid && dce.Value is string)
				{
					Guid key =(Guid)dce.Key;
					string value = (string)dce.Value;
					XmlNode namenode = XmlHelper.CreateSubNode("ParameterName",xmlSubQueryParamNames,yDocument);
					XmlHelper.EnsureAttribute("Id", namenode, yDocument).Value = key.ToString();
					XmlHelper.EnsureAttribute("Name", namenode, yDocument).Value = value;
				}
			}
		}
		/// <summary>
		/// Reads the expression from an XmlNode.
		/// </summary>
		/// <param name="yNode">The node with additional element.</param>
		public override void ReadFromXmlNode(XmlNode yNode)
		{
			base.ReadFromXmlNode (yNode);

			// The left expression is reset first, so a node without "LeftExpression" leaves none
			// behind.
			_leftExpression=null;
			XmlNode xmlLeftExpr = XmlHelper.GetSubNode("LeftExpression",yNode);
			if (xmlLeftExpr!=null)
			{
				_leftExpression=UMQDExpressionBase.CreateFromXmlNode(xmlLeftExpr);
			}
			_subQueryCommand=XmlHelper.GetAttributeValue("SubQueryCommand","",yNode);

			XmlNode xmlSubQueryParamNames = XmlHelper.GetSubNode("SubQueryParameterNames",yNode);
			_parameterNames.Clear();
			if (xmlSubQueryParamNames!=null)
			{
				foreach(XmlNode xmlParamName in xmlSubQueryParamNames)
				{
					if (xmlParamName.Name=="ParameterName")
					{
						try
						{
							Guid key = new Guid(XmlHelper.GetAttributeValue("Id", Guid.Empty.ToString(), xmlParamName));
							string name= XmlHelper.GetAttributeValue("Name", "", xmlParamName);
							// A malformed Guid throws in the Guid constructor; such entries are
							// skipped and reading goes on with the rest.
							_parameterNames[key]=name;
						}
						catch
						{}
					}
				}
			}
		}

		// setzt den linken Ausdruck samt seinen Parametern und das Kommando der Unterabfrage.
		private void SetExpressionAndCommand(UMQDExpressionBase yLeftExpression, string yWholeSubQueryCommand)
		{
			// The left expression's parameters are attached as a sub-collection, so they are named
			// and bound together with the subquery's own parameters.
			_leftExpression=yLeftExpression;
			if (_leftExpression!=null)
				Parameters.AddSubCollection(_leftExpression.Parameters);
			_subQueryCommand=yWholeSubQueryCommand;
		}

	}
}
