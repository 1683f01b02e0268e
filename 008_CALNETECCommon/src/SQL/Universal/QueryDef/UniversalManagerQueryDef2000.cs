using System;
using System.Data;
using System.Xml;
using System.Collections;
using System.Linq;
using System.Text;

using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
    #region QueryDef-Definition
    /// <summary>
    /// Definition einer universalen Abfrage
    /// </summary>
    [System.Serializable()]
    public class UniversalManagerQueryDef:UniversalManagerQueryBody 
    {
        #region Member
        /// <summary>
        /// Join-Definitionen für die Abfrage
        /// </summary>
        private UMQDJoinDefinitionCollection _joinDefinitions = new UMQDJoinDefinitionCollection();

        /// <summary>
        /// SQL-Befehle, welche vor der Abfrage auszufuehren sind
        /// </summary>
        private string _preSqlCommandText = "";

        #endregion //Member

        #region Methoden

        #region Konstruktoren

        /// <summary>
        /// Konstruktor ohne Parameter
        /// </summary>
        ///<remarks>
        /// Besonderheiten zum Verhalten:
        /// Erstellt auch eine neue Join-Definition innerhalb der Abfrage-Definition.
        /// </remarks>
        public UniversalManagerQueryDef()
            : base()
        {
            // The join collection needs its owning query definition, so it is linked before the
            // instance is used.
            this._joinDefinitions.SetParentQD(this);
        }

        /// <summary>
        /// Konstruktor mit Parameter
        /// </summary>
        /// <param name="yCondition">Zu setzende Bedingung</param>
        ///<remarks>
        /// Besonderheiten zum Verhalten:
        /// Erstellt auch eine neue Join-Definition innerhalb der Abfrage-Definition.
        /// </remarks>
        public UniversalManagerQueryDef(UMQDConditionBase yCondition)
            : base(yCondition)
        {
            this._joinDefinitions.SetParentQD(this);
        }
        #endregion  //Konstruktoren

        #region Public

        #region Properties

        /// <summary>
        /// Join-Definitionen für die Abfrage
        /// Liefert Join-Definitionen für die Abfrage.
        /// </summary>
        public UMQDJoinDefinitionCollection JoinDefinitions
        {
            get
            {
                return this._joinDefinitions;
            }
        }
      
        /// <summary>
        /// SQL-Befehle, welche vor der Abfrage auszufuehren sind
        /// </summary>
        /// <value>SQL-Befehle, welche vor der Abfrage auszufuehren sind</value>
        /// <remarks>
        /// Besonderheiten zum Verhalten:
        /// Achtung: Diese 'PRE-SQL-Befehle' werden ohne weitere Pruefung 
        /// vor der Abfrage ausgefuehrt
        /// Vorsicht: <para>
        /// Haeufig auszuführende UMQD's sollten keine dieser Befehle enthalten!
        /// </para>
        /// <para>
        /// So wird z.B. in Berichten ein universeller Abfrage-Manager mit einem gemeinsamen 
        /// (von allen Berichten genutztem) Cursor benutzt.
        /// Mit diesen PRE-SQL-Befehlen kann jeder Bericht einen Enmpfehlungsstring für die 
        /// universelle UMQ mitgeben - wie die 
        /// Daten in dem Cursor eingelesen werden sollen. 
        /// Haeufig auszuführende UMQD's sollten diese Befehle nicht enthalten, da SQL-Server in 
        /// diesem Falle (wenn er diesen Befehl zum ersten Mail ausfühert) einen 
        /// sehr ungünstigen Abfrageplan erstellt. Die 
        /// weiter unten ausgeführtn Abfragen bauen sich dann auf dem Abfrageplan der ersten Abfrage auf 
        /// und die schreitet wegen dem ungünstigen Abfrageplan im allgemeinen (bisher bei den 
        /// 'Berichten'-Abfragen immer!) hoffnungslos auf 'Talfahrt'.
        /// </para>
        /// </remarks>
        public string PreSqlCommandText
        {
            get { return this._preSqlCommandText; }
            set { this._preSqlCommandText = value; }
        }
        #endregion Properties

        #region Spezielle Methoden

        /// <summary>
        /// Initialisiert Parameter- Collections
        /// </summary>
        /// <remarks>
        /// Diese Methode wird beim ersten Zugriff auf die Parameter-Collection aufgerufen!
        /// </remarks>
        protected override void InitializeParameterCollections()
        {
            base.InitializeParameterCollections();
            
            // Join parameters are added as a sub-collection, so parameters used in join conditions
            // are bound together with the condition parameters of the query.
            this.Parameters.AddSubCollection(this._joinDefinitions.JoinParameters);
        }
		#endregion //Spezielle Methoden

        #region Standard-Methoden

        #region Standard-XML-Eigenschaftenmethoden

        #region XML-Eigenschaftenmethoden

        /// <summary>
        /// Liest aus einem XmlNode die Eigenschaften des Objekts aus.
        /// </summary>
        /// <param name="yNode">XmlNode-Objekt aus dem die Eigenschaften abgelesen/ausgelesen werden.</param>
        public override void ReadFromXmlNode(XmlNode yNode)
        {
            // Base properties are read first; the join definitions are then loaded from the
            // "JoinDefinitions" sub-node. If that node is missing, the existing joins stay
            // unchanged.
            base.ReadFromXmlNode(yNode);
            
            // JoinDefs
            XmlNode xnJoinDefinitions = XmlHelper.GetSubNode("JoinDefinitions", yNode);
            if (xnJoinDefinitions != null)
            {
                this._joinDefinitions.ReadFromXmlNode(xnJoinDefinitions);
            }
        }

        /// <summary>
        /// Schreibt Eigenschaftenwerte des Objekts in einen XmlNode.
        /// </summary>
        /// <param name="yNode">Zielknoten</param>
        /// <param name="yDocument">Xml-Dokument für die Erstellung von untergeordneten Xml-Knoten des Zielknotens.</param>
        /// <remarks>
        /// Besonderheiten zum Verhalten:
        /// Erstellt ggf. den untergeordneten Knoten: 
        /// - <c>JoinDefinitions</c>
        /// </remarks>
        public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            base.WriteToXmlNode(yNode, yDocument);
            
            #region JoinTableNode
            //JoinDefinitions
            XmlNode xnJoinDefinitions = XmlHelper.EnsureSubNode("JoinDefinitions", yNode, yDocument);
            this._joinDefinitions.WriteToXmlNode(xnJoinDefinitions, yDocument);
            #endregion //JoinTableNode

        }
        #endregion //XML-Eigenschaftenmethoden

        #endregion //Standard-XML-Eigenschaftenmethoden

        #endregion //Standard-Methoden

        #region Einzelne Methoden

        /// <summary>
        /// The standard table name is passed on to the join definitions too, so joins that refer to
        /// the main table resolve to the same name.
        /// </summary>
        public override void SetStandardTableName(string yTableName)
        {
            base.SetStandardTableName(yTableName);
            this._joinDefinitions.SetStandardTableName(yTableName);
        }

        /// <summary>
        /// Liefert alle Aliase, mit denen die Tabelle als Join-Tabelle verwendet wird
        /// </summary>
        /// <param name="yTableName">Name der Tabelle, für die die alias benötigt werden</param>
        /// <returns>Array mit Tabellenaliase</returns>
        public string[] GetAliasesFromTableName(string yTableName)
        {
            return (JoinDefinitions.GetAliasesFromTableName(yTableName));
        }
        /// <summary>
        /// Verschiebt alle Aliase im Query, so dass keine doppelten Aliase in der Abfrage vorkommen
        /// </summary>
        public void ShiftAliase()
        {
            // htAliases holds every alias in use, keyed in upper case without surrounding blanks,
            // so aliases that differ only in case or spacing count as the same. htShift maps each
            // old key to its new alias.
            Hashtable htAliases = new Hashtable();
            Hashtable htShift = new Hashtable();
            // An empty main alias is not collected here, but a condition or join can still
            // contribute an empty alias; that one is renamed to "MainAlias_n".
            if (this.MainTableAlias != "")
            {
                htAliases[this.MainTableAlias.Trim().ToUpper()] = this.MainTableAlias;
            }

            // Sammle Aliase aus Joins
            foreach (UMQDJoinDefinition jdef in this.JoinDefinitions)
            {
                foreach (string strItem in jdef.GetUsedAliase())
                {
                    htAliases[strItem.Trim().ToUpper()] = strItem;
                }
            }

            //Sammle Aliase aus Conditions
            if (this.Condition != null)
            {
                foreach (string strAlias in this.Condition.GetUsedAliase())
                {
                    string strKey = strAlias.Trim().ToUpper();
                    htAliases[strKey] = strAlias;
                }
            }
            //Konvertiere alle Alias-Namen in einindeutige Liste von Aliasen
            foreach (string strOldAlias in new ArrayList(htAliases.Values))
            {
                string strNewAlias = "MainAlias_1";
                if (strOldAlias.Trim() != "")
                {
                    strNewAlias = strOldAlias.Trim() + "_1";
                }
                string strKey = strNewAlias.ToUpper();
                int intCounter = 1;
                // Two old aliases can never get the same new name because each new name is derived
                // from a different old alias. A new name is not added to htAliases, so it is
                // checked only against the original set.
                while (htAliases.ContainsKey(strKey))
                {
                    intCounter++;
                    if (strOldAlias.Trim() != "")
                    {
                        strNewAlias = String.Format("{0}_{1}", strOldAlias.Trim(), intCounter);
                    }
                    else
                    {
                        strNewAlias = String.Format("MainAlias_{0}", intCounter);
                    }
                    strKey = strNewAlias.ToUpper();
                }
                htShift[strOldAlias.Trim().ToUpper()] = strNewAlias;
            }

            // If the main alias is empty and no empty alias was collected, the lookup gives null
            // and the main alias stays unchanged.
            string strNewMainAlias = htShift[this.MainTableAlias.Trim().ToUpper()] as string;
            if (strNewMainAlias != null)
            {
                this.MainTableAlias = strNewMainAlias;
            }

            //Aliase verschieben
            foreach (UMQDJoinDefinition jdef in this.JoinDefinitions)
            {
                jdef.ShiftAliase(htShift);
            }

            if (this.Condition != null)
            {
                this.Condition.ShiftAliase(htShift);
            }
        }

        /// <summary>
        /// Prüft alle UMQD's, ob diese UMQD in irgendeiner Weise vom Alias abhängig (oder für Abfragen mit Alias geeignet) ist!
        /// </summary>
        public bool DependsOnAlias(string yAlias)
        {
            // The parts are checked in order: condition, joins, ORDER BY, additional columns. The
            // first match ends the search.
            bool bRetVal = false;
            if (this.Condition != null)
            {
                bRetVal = this.Condition.DependsOnAlias(yAlias);
            }

            if (!bRetVal)
            {
                foreach (UMQDJoinDefinition jdef in this.JoinDefinitions)
                {
                    if (jdef.DependsOnAlias(yAlias))
                    {
                        bRetVal = true;
                        break;
                    }
                }
            }

            if (!bRetVal)
            {
                if (this.OrderByFieldNames != null)
                {
                    foreach (string strField in this.OrderByFieldNames)
                    {
                        string strFieldName = strField;
                        // A leading "-" or "+" marks the sort direction and is removed before the
                        // column name is parsed.
                        if (strFieldName.StartsWith("-") || strFieldName.StartsWith("+"))
                        {
                            strFieldName = StringHelpers.Substring(strFieldName, 1);
                        }

                        string strTableName, strColumn;
                        // Only the first field that can be parsed decides the result. If it has no
                        // table prefix, or a prefix other than yAlias, the search stops and later
                        // fields are never looked at.
                        if (CALNETEC.Common.SQL.Universal.QueryDef.UniversalManagerSqlBuilder.ParseColumnNameText(strFieldName, out strTableName, out strColumn))
                        {
                            if ((StringHelpers.IsNullOrEmptyTrimmed(strTableName)) || (StringHelpers.EqualsCI(strTableName,yAlias) == false))
                            {
                                //Sobald Tabellenangabe fehlt (leer ist) oder nicht zu erwartender Alias - Ende der Suche - liefert im Zweifel false zurück!
                                break;
                            }

                            bRetVal = true;
                            break;
                        }
                    }
                }
            }

            if (!bRetVal)
            {
                // This follows the same rule as ORDER BY: only the first parsable additional
                // column counts.
                foreach (string strColumn in this.AdditionalColumns)
                {
                    string strTableName, strColumnName;
                    if (CALNETEC.Common.SQL.Universal.QueryDef.UniversalManagerSqlBuilder.ParseColumnNameText(strColumn, out strTableName, out strColumnName))
                    {
                        if ((StringHelpers.IsNullOrEmptyTrimmed(strTableName)) || (StringHelpers.EqualsCI(strTableName,yAlias) == false))
                        {
                            //Sobald Tabellenangabe fehlt (leer ist) oder nicht zu erwartender Alias - Ende der Suche - liefert im Zweifel false zurück!
                            break;
                        }

                        bRetVal = true;
                        break;
                    }
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Erzeugt einen SQLCommand der Select-Anweisung aus einer universellen Datenmenge.
        /// </summary>
        /// <param name="yMainTableName">Tabelle für die Abfrage</param>
        /// <param name="yDataHolderToFill">Falls angegeben, wird der Spaltensatz (DataTable .Columns) aus der Datamenge aufgebaut.</param>
        public SqlCommand CreateSQLSelectCommand(TransactionProvider yTProvider, string yMainTableName, UniversalDataHolderBase yDataHolderToFill)
        {
            SqlCommand cmd = yTProvider.NewSqlCommand();

            // Offset paging works on a clone, so changes the builder makes during offset handling
            // do not touch this definition.
            UniversalManagerQueryDef clonedDef = this.Clone() as UniversalManagerQueryDef;

            // Abfrage mit Offset erfolgt in 3 Schritten:
            if (clonedDef.Offset > 0)
            {
                //1. Fuellen des Commands mit den selektierenden Spalten welche zurueckgegeben werden sollen!
                 UniversalManagerSqlBuilder.FillSelectCommandFromQueryDefAndOrderByAndAddParameters(yTProvider, yMainTableName, clonedDef, yDataHolderToFill, cmd, true);
                //2. Generieren dieser Order-Spalten für das 2:1 Join der "OFFSET" subquery
                UniversalManagerQueryDef queryDef = this.Clone() as UniversalManagerQueryDef;
                queryDef.Offset = 0;
                // "USEEQUALFIELDNAMES" is the tag used when no OrderTagName is set.
                string orderTagName = "USEEQUALFIELDNAMES";
                if (!StringHelpers.IsNullOrEmpty(queryDef.OrderTagName))
                {
                    orderTagName = queryDef.OrderTagName;
                }
                string orderFields = UniversalManagerSqlBuilder.GetOrderStringFromDataHolder(yDataHolderToFill, orderTagName, queryDef.OrderByFieldNames, queryDef.MainTableAlias, yMainTableName, false);
                //3. Stecken von "TOP" und dem Letzen als sub-query in Clause
                string alias = String.Format("SubQuery{0}", System.Guid.NewGuid().ToString("N"));
                // The inner command becomes a derived table. The outer query takes the first Count
                // rows, sorted by the same order fields. Example: Count 50 gives "SELECT TOP 50
                // SubQuery….* FROM (…) AS SubQuery… ORDER BY …".
                cmd.CommandText = String.Format("SELECT TOP {0} {1}.* FROM ({2}) AS {1} ORDER BY {3}", queryDef.Count, alias, cmd.CommandText, orderFields);
            }
            else
            {
                // Without an offset the command is built directly from this instance, not from a
                // clone.
                UniversalManagerSqlBuilder.FillSelectCommandFromQueryDefAndOrderByAndAddParameters(yTProvider, yMainTableName, this, yDataHolderToFill, cmd, false);
            }

            return cmd;
        }

        /// <summary>
        /// Gibt eine simple Text-Repräsentation der Abfrage-Definition zurück (für Anzeige-Zwecke)
        /// </summary>
        public string GetDebugString()
        {
            return GetDebugString(0);
        }


        public string GetDebugString(int yIndentLevel)
        {
            string indentString = new string('\t', yIndentLevel);
            StringBuilder s = new StringBuilder();
            s.AppendFormat("{0}BEGIN QUERYDEF\r\n"
                    , indentString);
            s.Append(this.JoinDefinitions.GetDebugString(yIndentLevel + 1));

            s.AppendFormat("{0}BEGIN CONDITION"
                , indentString);
            // Condition is used here without a null check, unlike in ShiftAliase and
            // DependsOnAlias.
            s.Append(this.Condition.GetDebugString(yIndentLevel + 1));
            s.AppendFormat("{0}END CONDITION"
                    , indentString);

            s.AppendFormat("{0}END QUERYDEF\r\n"
                    , indentString);

            return s.ToString();
        }

        /// <summary>
        /// This is a deep copy through serialization. Every referenced object therefore has to be
        /// serializable.
        /// </summary>
        public virtual UniversalManagerQueryDef CloneWithSerialize()
        {
            return DeepCloner.CloneWithSerialize(this);
        }
        #endregion //Einzelne Methoden

        #endregion //Public

        #endregion //Methoden
    }
    #endregion

    [Serializable()]
    public sealed class UMQDRangeCondition : UMQDWrappingConditionBase
    {
        public UMQDRangeCondition()
            : base()
        {
        }

        /// <summary>
        /// Konstruiert ein Ranged-Column-Value filtert einen Spaltenbereich  mit optionalen grenzen
        /// </summary>
        /// <param name="yColumnName">Name der Spalte die als Lower und/oder uppper limit überprüft wird.</param>
        /// <param name="yVonValue">Optionaler unterer Grenzwert; null darf nicht (und ist auch nicht nötig) für unendliche erkannt werden!</param>
        /// <param name="yBisValue">Optionaler oberer Grenzwert; null darf nicht (und ist auch nicht nötig) für unendliche erkannt werden!</param>
        public UMQDRangeCondition(string yColumnName, object yVonValue, object yBisValue)
            : base()
        {
            // A null bound is left out, so a range with only one bound is open on the other side.
            UMQDGreaterThanOrEqualCondition condVon = null;
            UMQDLessThanOrEqualCondition condBis = null;
            if (yVonValue != null)
            {
                condVon = new UMQDGreaterThanOrEqualCondition(yColumnName, yVonValue);
            }
            if (yBisValue != null)
            {
                condBis = new UMQDLessThanOrEqualCondition(yColumnName, yBisValue);
            }
            this.ImportConditions(condVon, condBis);
        }

        /// <summary>
        /// Konstruiert ein Ranged-Table-Column-Value filtert einen Spaltenbereich (in einer bestimmten Tabelle) mit optionalen grenzen
        /// </summary>
        /// <param name="yTableName">Name der Tabelle für die Column die als Lower und/oder uppper limit überprüft wird.</param>
        /// <param name="yColumnName">Name der Spalte die als Lower und/oder uppper limit überprüft wird.</param>
        /// <param name="yVonValue">Optionaler unterer Grenzwert; null darf nicht (und ist auch nicht nötig) für unendliche erkannt werden!</param>
        /// <param name="yBisValue">Optionaler oberer Grenzwert; null darf nicht (und ist auch nicht nötig) für unendliche erkannt werden!</param>
        public UMQDRangeCondition(string yTableName, string yColumnName, object yVonValue, object yBisValue)
            : base()
        {
            UMQDGreaterThanOrEqualCondition condVon = null;
            UMQDLessThanOrEqualCondition condBis = null;
            if (yVonValue != null)
            {
                condVon = new UMQDGreaterThanOrEqualCondition(yTableName, yColumnName, yVonValue);
            }
            if (yBisValue != null)
            {
                condBis = new UMQDLessThanOrEqualCondition(yTableName, yColumnName, yBisValue);
            }
            this.ImportConditions(condVon, condBis);
        }

        /// <summary>
        /// Konstruiert ein Ranged-Column-Value filtert einen Spaltenbereich  mit optionalen grenzen
        /// </summary>
        /// <param name="yLeftExpression">Name der linken Zahl oder Datumsausdruckes die als Lower und/oder uppper limit überprüft wird.</param>
        /// <param name="yLowerExpression">Optionaler unterer Grenzwert; null darf nicht (und ist auch nicht nötig) für unendliche erkannt werden!</param>
        /// <param name="yUpperExpression">Optionaler oberer Grenzwert; null darf nicht (und ist auch nicht nötig) für unendliche erkannt werden!</param>
        public UMQDRangeCondition(UMQDExpressionBase yLeftExpression, UMQDExpressionBase yLowerExpression, UMQDExpressionBase yUpperExpression)
            : base()
        {
            UMQDGreaterThanOrEqualCondition condVon = null;
            UMQDLessThanOrEqualCondition condBis = null;
            if (yLowerExpression != null)
            {
                condVon = new UMQDGreaterThanOrEqualCondition(yLeftExpression, yLowerExpression);
            }
            if (yUpperExpression != null)
            {
                condBis = new UMQDLessThanOrEqualCondition(yLeftExpression, yUpperExpression);
            }
            this.ImportConditions(condVon, condBis);
        }

        /// <summary>
        /// Both bounds are combined with AND, a single bound is used on its own. If both bounds are
        /// null, _innerCondition keeps whatever the base constructor set.
        /// </summary>
        private void ImportConditions(UMQDConditionBase condVon, UMQDConditionBase condBis)
        {
            if ((condVon != null) && (condBis != null))
            {
                this._innerCondition = new UMQDAndCondition(condVon, condBis);
            }
            else if (condVon != null)
            {
                this._innerCondition = condVon;
            }
            else if (condBis != null)
            {
                this._innerCondition = condBis;
            }
        }

    }
}
