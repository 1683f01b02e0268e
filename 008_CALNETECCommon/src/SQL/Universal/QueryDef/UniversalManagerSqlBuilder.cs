/*
 * Turns data holders, field/value pairs and query definitions into T-SQL for select, count,
 * insert, update and delete. Field values are added to the SqlCommand as parameters instead of
 * being written into the text. Names go through EnsureSquareBrackets, or through
 * ParseColumnNameText and QualifyColumn, before they reach the text. AddParameter numbers the
 * parameters, and the I/U/P/S prefixes carry a per-statement index, so several statements can
 * share one command. Each text must be executed on the same SqlCommand that received its
 * parameters, because the @names in it are defined only there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace CALNETEC.Common.SQL.Universal.QueryDef
{
    /// <summary>
    /// Baut die SQL-Texte der universellen Manager (Select, Count, Insert, Update, Delete) aus
    /// DataHoldern, Feld/Wert-Paaren und Abfrage-Definitionen und legt die Werte als Parameter am
    /// Command an.
    /// </summary>
    public class UniversalManagerSqlBuilder
    {
        #region Namen und Schlüsselwörter
        /// <summary>
        /// Setzt einen Namen in eckige Klammern. Ein leerer Name bleibt leer, ein schon geklammerter
        /// Name bleibt wie er ist.
        /// </summary>
        public static string EnsureSquareBrackets(string yName)
        {
            // Null, empty or whitespace-only names give "". Callers compare against "" to decide
            // whether to emit an alias.
            if (StringHelpers.IsNullOrEmptyTrimmed(yName))
            {
                return "";
            }
            string name = yName.Trim();
            // Any trimmed text that starts with "[" and ends with "]" counts as already quoted;
            // its inside is not checked.
            if (name.StartsWith("[") && name.EndsWith("]"))
            {
                return name;
            }
            // Doubling "]" is how T-SQL escapes it inside brackets, so "a]b" becomes "[a]]b]".
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Liefert die Schlüsselwörter des Joins, z.B. "LEFT JOIN".
        /// </summary>
        public static string GetJoinTypeKeyWords(UMQDJoinType yJoinType)
        {
            // Any value other than Left, Right or Full, including an inner join, produces INNER
            // JOIN.
            switch (yJoinType)
            {
                case UMQDJoinType.Left:
                    return "LEFT JOIN";
                case UMQDJoinType.Right:
                    return "RIGHT JOIN";
                case UMQDJoinType.Full:
                    return "FULL JOIN";
                default:
                    return "INNER JOIN";
            }
        }

        /// <summary>
        /// Zerlegt "Spalte", "Tabelle.Spalte" oder "[Tabelle].[Spalte]" in Tabelle und Spalte.
        /// Andere Texte (Ausdrücke, mehr als zwei Teile) liefern false.
        /// </summary>
        public static bool ParseColumnNameText(string yText, out string yTableName, out string yColumnName)
        {
            yTableName = "";
            yColumnName = "";
            if (StringHelpers.IsNullOrEmptyTrimmed(yText))
            {
                return false;
            }

            // A small scanner reads the text. Bracketed segments are taken literally, a dot
            // outside brackets ends a part, and identifier characters are appended. Any other
            // character, such as a space, parenthesis or operator, marks the text as an
            // expression. Example: "[Order Details].Qty" gives "Order Details" and "Qty" and
            // returns true, while "Qty + 1" fails at the space.
            List<string> parts = new List<string>();
            StringBuilder current = new StringBuilder();
            bool inBrackets = false;
            string text = yText.Trim();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (inBrackets)
                {
                    if (c == ']')
                    {
                        // "]]" steht innerhalb der Klammern für ein "]"
                        if (i + 1 < text.Length && text[i + 1] == ']')
                        {
                            current.Append(']');
                            i++;
                        }
                        else
                        {
                            inBrackets = false;
                        }
                    }
                    else
                    {
                        current.Append(c);
                    }
                }
                else if (c == '[')
                {
                    // A "[" may also open in the middle of a part, so "x[y]" yields "xy".
                    inBrackets = true;
                }
                else if (c == '.')
                {
                    parts.Add(current.ToString());
                    current.Length = 0;
                }
                else if (Char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$')
                {
                    current.Append(c);
                }
                else
                {
                    return false;
                }
            }
            // An unclosed bracket, as in "[abc", is rejected.
            if (inBrackets)
            {
                return false;
            }
            parts.Add(current.ToString());

            // Three-part names such as "dbo.T.C" are rejected, and QualifyColumn then leaves them
            // untouched.
            if (parts.Count > 2)
            {
                return false;
            }
            foreach (string part in parts)
            {
                // Empty parts, as produced by ".C", "T." or "[]", are rejected.
                if (part.Trim() == "")
                {
                    return false;
                }
            }
            if (parts.Count == 2)
            {
                yTableName = parts[0];
                yColumnName = parts[1];
            }
            else
            {
                yColumnName = parts[0];
            }
            return true;
        }

        /// <summary>
        /// Qualifiziert eine Spalte: eine eigene Tabellenangabe bleibt, sonst wird yTableQualifier
        /// vorangestellt (sofern nicht leer). Nicht zerlegbare Texte bleiben unverändert.
        /// </summary>
        private static string QualifyColumn(string yTableQualifier, string yColumnText)
        {
            // Examples with qualifier "o": "Name" becomes "[o].[Name]", "c.Name" keeps its own
            // table and becomes "[c].[Name]", and "COUNT(*)" cannot be parsed and is returned as
            // is.
            string tableName, columnName;
            if (!ParseColumnNameText(yColumnText, out tableName, out columnName))
            {
                return yColumnText;
            }
            if (tableName == "")
            {
                tableName = yTableQualifier;
            }
            // With an empty qualifier and no table in the text, only the bracketed column name is
            // returned.
            if (StringHelpers.IsNullOrEmptyTrimmed(tableName))
            {
                return EnsureSquareBrackets(columnName);
            }
            return EnsureSquareBrackets(tableName) + "." + EnsureSquareBrackets(columnName);
        }
        #endregion

        #region Parameter
        /// <summary>
        /// Legt einen Parameter mit eindeutigem Namen am Command an und liefert den Namen. Ist der
        /// Spaltentyp bekannt, erhält der Parameter diesen Typ.
        /// </summary>
        private static string AddParameter(SqlCommand yCommand, string yPrefix, string yFieldName, object yValue, SQLTableSchemaTypeInfo yTypeInfo)
        {
            // Numbering starts at the current parameter count and moves up until the name is free.
            // Example: prefix "W" on a command that already has 2 parameters gives "@W2". The loop
            // guards against names added by other code, such as condition parameters.
            int number = yCommand.Parameters.Count;
            string name = "@" + yPrefix + number.ToString();
            while (yCommand.Parameters.Contains(name))
            {
                number++;
                name = "@" + yPrefix + number.ToString();
            }

            // A null Value on a SqlParameter leaves the parameter unsupplied, so null is turned
            // into DBNull.Value to send SQL NULL.
            object value = yValue ?? DBNull.Value;
            // Variant means no type is known. A field whose type info maps to Variant is also
            // added without an explicit type.
            SqlDbType type = SqlDbType.Variant;
            if (yTypeInfo != null)
            {
                type = yTypeInfo.GetSqlDBType(yFieldName);
            }
            if (type != SqlDbType.Variant)
            {
                SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, name, type, value);
            }
            else
            {
                SqlHelpers.AddSqlParameterWithValue(yCommand.Parameters, name, value);
            }
            return name;
        }

        private static bool IsNullValue(object yValue)
        {
            return yValue == null || yValue is DBNull;
        }
        #endregion

        #region Select-Klausel und Reihenfolge
        /// <summary>
        /// Liefert "SELECT [DISTINCT] [TOP n]" der Abfrage-Definition; ohne Begrenzung der Anzahl
        /// (Count = long.MaxValue) ohne TOP.
        /// </summary>
        public static string BuildSelectStatementSyntax(UniversalManagerQueryDef yQueryDef)
        {
            // The TOP includes the Offset rows so that the page can be cut out afterwards.
            // Example: Count 10 and Offset 20 give TOP 30. Count == long.MaxValue means unlimited,
            // and no TOP is written.
            long topCount = long.MaxValue;
            if (yQueryDef.Count < long.MaxValue)
            {
                topCount = yQueryDef.Count + yQueryDef.Offset;
            }
            return BuildSelectKeyWords(yQueryDef.DistinctSelect, topCount);
        }

        private static string BuildSelectKeyWords(bool yDistinct, long yTopCount)
        {
            StringBuilder sb = new StringBuilder("SELECT");
            if (yDistinct)
            {
                sb.Append(" DISTINCT");
            }
            // A negative count, like long.MaxValue, writes no TOP.
            if (yTopCount >= 0 && yTopCount < long.MaxValue)
            {
                sb.AppendFormat(" TOP {0}", yTopCount);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Die Spaltenliste: die Felder des DataHolders (mit yTableAlias qualifiziert), danach die
        /// zusätzlichen Spalten. Ohne jede Spalte "*".
        /// </summary>
        public static string BuildFieldNamesInSelectClause(string yTableAlias, IEnumerable<string> yAdditionalColumns, UniversalDataHolderBase yDataHolder, bool yOnlyAdditionalColumns)
        {
            List<string> columns = new List<string>();
            // With yOnlyAdditionalColumns the holder's fields are skipped, even when a holder is
            // given.
            if (yDataHolder != null && !yOnlyAdditionalColumns)
            {
                foreach (string fieldName in yDataHolder.GetNames())
                {
                    if (StringHelpers.IsNullOrEmptyTrimmed(yTableAlias))
                    {
                        columns.Add(EnsureSquareBrackets(fieldName));
                    }
                    else
                    {
                        columns.Add(EnsureSquareBrackets(yTableAlias) + "." + EnsureSquareBrackets(fieldName));
                    }
                }
            }
            if (yAdditionalColumns != null)
            {
                foreach (string column in yAdditionalColumns)
                {
                    string tableName, columnName;
                    // Ohne Alias (äußere Selects über abgeleitete Tabellen) zählt nur der Spaltenname.
                    if (StringHelpers.IsNullOrEmptyTrimmed(yTableAlias) && ParseColumnNameText(column, out tableName, out columnName))
                    {
                        // Example: with an empty alias, "o.Name" becomes "[Name]".
                        columns.Add(EnsureSquareBrackets(columnName));
                    }
                    else
                    {
                        // With an alias, extra columns are passed through exactly as given, so the
                        // caller has to qualify them.
                        columns.Add(column);
                    }
                }
            }
            if (columns.Count == 0)
            {
                // With no holder fields and no extra columns the select list is "*".
                return "*";
            }
            return String.Join(", ", columns.ToArray());
        }

        /// <summary>
        /// Liefert "SELECT [DISTINCT] [TOP n] Spaltenliste".
        /// </summary>
        public static string BuildSelectClause(string yTableAlias, IEnumerable<string> yAdditionalColumns, UniversalDataHolderBase yDataHolder, bool yIgnoreDataHolderColumns, bool yDistinct, long yTopCount)
        {
            return BuildSelectKeyWords(yDistinct, yTopCount) + " " + BuildFieldNamesInSelectClause(yTableAlias, yAdditionalColumns, yDataHolder, yIgnoreDataHolderColumns);
        }

        /// <summary>
        /// Ohne Umkehrung, siehe <see cref="GetOrderStringFromDataHolder(UniversalDataHolderBase, string, string[], string, string, bool)"/>.
        /// </summary>
        public static string GetOrderStringFromDataHolder(UniversalDataHolderBase yDataHolder, string yOrderTagName, string[] yOrderByFieldNames, string yTableAlias, string yTableName)
        {
            return GetOrderStringFromDataHolder(yDataHolder, yOrderTagName, yOrderByFieldNames, yTableAlias, yTableName, false);
        }

        /// <summary>
        /// Die Sortierfelder ohne "ORDER BY": yOrderByFieldNames, sind keine angegeben die Felder des
        /// Order-Tags des DataHolders. Ein führendes "-" sortiert absteigend, "+" aufsteigend;
        /// yReverse kehrt jede Richtung um. Felder ohne eigene Tabellenangabe werden mit dem Alias,
        /// ohne Alias mit dem Tabellennamen qualifiziert. Ohne Felder "".
        /// </summary>
        public static string GetOrderStringFromDataHolder(UniversalDataHolderBase yDataHolder, string yOrderTagName, string[] yOrderByFieldNames, string yTableAlias, string yTableName, bool yReverse)
        {
            // Explicitly given order fields take precedence over the order tag of the holder.
            string[] fieldNames = yOrderByFieldNames;
            if ((fieldNames == null || fieldNames.Length == 0) && yDataHolder != null)
            {
                fieldNames = yDataHolder.GetOrderFieldNamesByTagName(yOrderTagName);
            }
            if (fieldNames == null || fieldNames.Length == 0)
            {
                return "";
            }

            // The alias is preferred, then the table name. If both are empty, columns stay
            // unqualified, as in the reversed outer order of the offset select.
            string qualifier = yTableAlias;
            if (StringHelpers.IsNullOrEmptyTrimmed(qualifier))
            {
                qualifier = yTableName;
            }

            List<string> orderParts = new List<string>();
            foreach (string field in fieldNames)
            {
                if (StringHelpers.IsNullOrEmptyTrimmed(field))
                {
                    continue;
                }
                string fieldName = field.Trim();
                bool descending = false;
                // Example: "-Date" with alias "o" gives "[o].[Date] DESC", and with yReverse it
                // gives "[o].[Date] ASC".
                if (fieldName.StartsWith("-"))
                {
                    descending = true;
                    fieldName = fieldName.Substring(1).Trim();
                }
                else if (fieldName.StartsWith("+"))
                {
                    fieldName = fieldName.Substring(1).Trim();
                }
                if (yReverse)
                {
                    descending = !descending;
                }
                // Every part gets an explicit ASC or DESC, so reversing flips every direction,
                // including fields that had no sign.
                orderParts.Add(QualifyColumn(qualifier, fieldName) + (descending ? " DESC" : " ASC"));
            }
            return String.Join(", ", orderParts.ToArray());
        }
        #endregion

        #region Where-Klauseln
        /// <summary>
        /// Bedingung aus den Paaren: "[T].[Feld] = @p" bzw. "IS NULL", mit AND verknüpft; ohne Paare "".
        /// </summary>
        private static string BuildWhereConditionFromMatchPairs(UniversalManagerSqlMatchPairCollection yMatchPairs, SqlCommand yCommand, string yTableName, string yParameterPrefix)
        {
            List<string> conditions = new List<string>();
            if (yMatchPairs != null)
            {
                for (int i = 0; i < yMatchPairs.Count; i++)
                {
                    UniversalManagerSqlMatchPair pair = yMatchPairs[i];
                    string column = QualifyColumn(yTableName, pair.FieldName);
                    // Null values become IS NULL, because "= NULL" matches no row under
                    // ANSI_NULLS.
                    if (IsNullValue(pair.Value))
                    {
                        conditions.Add(column + " IS NULL");
                    }
                    else
                    {
                        // Passes no type info, so SqlClient infers the parameter type from the
                        // value.
                        string parameterName = AddParameter(yCommand, yParameterPrefix, pair.FieldName, pair.Value, null);
                        conditions.Add(column + " = " + parameterName);
                    }
                }
            }
            return String.Join(" AND ", conditions.ToArray());
        }

        /// <summary>
        /// " WHERE ..." aus den nicht-null Feldern des DataHolders und " ORDER BY ..." nach dem
        /// Order-Tag; die Werte werden als Parameter am Command angelegt.
        /// </summary>
        public static string BuildWhereClauseAndOrderStringFromDataHolderAndAddParametersToCommand(SqlCommand yCommand, UniversalDataHolderBase yDataHolder, string yOrderTagName, string yTableName)
        {
            StringBuilder sb = new StringBuilder();
            // Only non-null fields of the holder filter, with parameters prefixed "W". The order
            // uses the table name as qualifier, because the alias passed is "".
            string where = BuildWhereConditionFromMatchPairs(yDataHolder.ExportToMatchPairsWithValueNotNull(), yCommand, yTableName, "W");
            if (where != "")
            {
                sb.Append(" WHERE " + where);
            }
            string order = GetOrderStringFromDataHolder(yDataHolder, yOrderTagName, null, "", yTableName);
            if (order != "")
            {
                sb.Append(" ORDER BY " + order);
            }
            return sb.ToString();
        }
        #endregion

        #region Count und Delete über Paare
        /// <summary>
        /// "SELECT COUNT(*) FROM [T] WHERE ..." über die Paare.
        /// </summary>
        public static string BuildCountSelectCommandText(UniversalManagerSqlMatchPairCollection yMatchPairs, SqlCommand yCommand, string yTableName)
        {
            // Parameters get prefix "C". Without pairs, every row is counted.
            string commandText = String.Format("SELECT COUNT(*) FROM [{0}]", yTableName);
            string where = BuildWhereConditionFromMatchPairs(yMatchPairs, yCommand, yTableName, "C");
            if (where != "")
            {
                commandText += " WHERE " + where;
            }
            return commandText;
        }

        /// <summary>
        /// "DELETE FROM [T] WHERE ..." über die Paare; ohne Paare werden alle Zeilen gelöscht.
        /// </summary>
        public static string BuildDeleteCommandText(UniversalManagerSqlMatchPairCollection yMatchPairs, SqlCommand yCommand, string yTableName)
        {
            // Parameters get prefix "D".
            string commandText = String.Format("DELETE FROM [{0}]", yTableName);
            string where = BuildWhereConditionFromMatchPairs(yMatchPairs, yCommand, yTableName, "D");
            if (where != "")
            {
                commandText += " WHERE " + where;
            }
            return commandText;
        }
        #endregion

        #region Abfrage-Definitionen
        private static string GetMainTableQualifier(UniversalManagerQueryDef yQueryDef, string yMainTableName)
        {
            // A non-blank alias takes precedence. The result qualifies the condition, the join
            // conditions and the select columns.
            if (!StringHelpers.IsNullOrEmptyTrimmed(yQueryDef.MainTableAlias))
            {
                return yQueryDef.MainTableAlias;
            }
            return yMainTableName;
        }

        private static string GetLockHintClause(UMQDTableLockHint yMinimalLockHint, UMQDTableLockHint yMaximalLockHint, IIsolationLevelTainted yTProvider)
        {
            string tableHint = "";
            if (yTProvider != null)
            {
                // Wie im UniversalManagerSql: der minimale Hinweis, wenn er stärker als die
                // Transaktion ist, sonst der maximale, wenn die Transaktion stärker ist.
                if (UMQDTableLockHintHelper.TableHintIsStronger(yMinimalLockHint, yTProvider.IsolationLevel))
                {
                    tableHint = UMQDTableLockHintHelper.GetTableHintText(yMinimalLockHint);
                }
                else if (UMQDTableLockHintHelper.TransactionIsStronger(yMaximalLockHint, yTProvider.IsolationLevel))
                {
                    tableHint = UMQDTableLockHintHelper.GetTableHintText(yMaximalLockHint);
                }
            }
            // With no provider, or when neither rule picks a hint, no WITH clause is written.
            if (StringHelpers.IsNullOrEmptyTrimmed(tableHint))
            {
                return "";
            }
            return String.Format(" WITH ({0})", tableHint);
        }

        /// <summary>
        /// " FROM [T] [Alias] WITH (...)" und die Joins der Abfrage-Definition.
        /// </summary>
        private static string BuildFromAndJoins(IIsolationLevelTainted yTProvider, string yMainTableName, UniversalManagerQueryDef yQueryDef)
        {
            StringBuilder sb = new StringBuilder();
            // An empty alias brackets to "", and the table then appears alone.
            string escapedAlias = EnsureSquareBrackets(yQueryDef.MainTableAlias);
            sb.AppendFormat(" FROM [{0}]", yMainTableName);
            if (escapedAlias != "")
            {
                sb.Append(" " + escapedAlias);
            }
            sb.Append(GetLockHintClause(yQueryDef.MainTableMinimalLockHint, yQueryDef.MainTableMaximalLockHint, yTProvider));

            // Join conditions are expressed relative to the main table's alias, or its name when
            // there is no alias.
            string joinTableAlias = GetMainTableQualifier(yQueryDef, yMainTableName);

            UMQDJoinDefinitionCollection joins = yQueryDef.JoinDefinitions;
            if (joins.Count > 0)
            {
                // The joins are sorted with SortDependend before they are written, so the text
                // follows that order rather than the order in which they were added.
                joins.SortDependend();
                foreach (UMQDJoinDefinition join in joins)
                {
                    // Three kinds of join are written: a subquery as derived table, a
                    // function-based table, or a plain table. Only a plain table gets a lock hint.
                    if (join.SubQuery != null)
                    {
                        sb.AppendFormat(" {0} ({1}) AS [{2}]", GetJoinTypeKeyWords(join.JoinType),
                            BuildSubQueryWholeQueryDefExpression(yTProvider, join.SubQuery, join.SubQueryTableName), join.JoinedTableAlias);
                    }
                    else if (join.FunctionBasedTable != null)
                    {
                        sb.AppendFormat(" {0} {1} AS [{2}]", GetJoinTypeKeyWords(join.JoinType),
                            join.FunctionBasedTable.GetTableExpressionSyntax(), join.JoinedTableAlias);
                    }
                    else
                    {
                        sb.AppendFormat(" {0} [{1}]", GetJoinTypeKeyWords(join.JoinType), join.JoinedTableName);
                        // The alias is left out when it equals the table name ignoring case; for
                        // example, table "Kunde" with alias "KUNDE" gets no AS.
                        if ((join.JoinedTableAlias != string.Empty) && (join.JoinedTableName.ToUpper() != join.JoinedTableAlias.ToUpper()))
                        {
                            sb.AppendFormat(" AS [{0}]", join.JoinedTableAlias);
                        }
                        sb.Append(GetLockHintClause(join.MinimalLockHint, join.MaximalLockHint, yTProvider));
                    }
                    // Every join condition, whatever the join kind, receives the main table
                    // qualifier.
                    sb.AppendFormat(" ON {0}", join.JoinCondition.GetConditionExpression(joinTableAlias));
                }
            }
            return sb.ToString();
        }

        private static string BuildWhereFromQueryDef(UniversalManagerQueryDef yQueryDef, string yMainTableName)
        {
            if (yQueryDef.Condition == null)
            {
                return "";
            }
            // A condition whose text is blank produces no WHERE.
            string where = yQueryDef.Condition.GetConditionExpression(GetMainTableQualifier(yQueryDef, yMainTableName));
            if (StringHelpers.IsNullOrEmptyTrimmed(where))
            {
                return "";
            }
            return " WHERE " + where;
        }

        private static string GetOrderTagName(UniversalManagerQueryDef yQueryDef)
        {
            // A null or empty tag name falls back to OrderTagNameUseEqualFieldNames.
            if (StringHelpers.IsNullOrEmpty(yQueryDef.OrderTagName))
            {
                return UniversalDataHolderBase.OrderTagNameUseEqualFieldNames;
            }
            return yQueryDef.OrderTagName;
        }

        private static string BuildOrderByFromQueryDef(UniversalManagerQueryDef yQueryDef, string yMainTableName, UniversalDataHolderBase yDataHolder)
        {
            string order = GetOrderStringFromDataHolder(yDataHolder, GetOrderTagName(yQueryDef), yQueryDef.OrderByFieldNames, yQueryDef.MainTableAlias, yMainTableName);
            if (order == "")
            {
                return "";
            }
            return " ORDER BY " + order;
        }

        /// <summary>
        /// Die vollständige Select-Anweisung einer Unterabfrage (ohne ORDER BY, das in abgeleiteten
        /// Tabellen nur mit TOP zulässig ist). Ihre Parameter hängen an der Join-Definition.
        /// </summary>
        public static string BuildSubQueryWholeQueryDefExpression(IIsolationLevelTainted yTProvider, UniversalManagerQueryDef ySubQuery, string ySubQueryMainTableName)
        {
            // Unlike the outer select, the subquery's TOP is Count alone, with no Offset added.
            long topCount = long.MaxValue;
            if (ySubQuery.Count < long.MaxValue)
            {
                topCount = ySubQuery.Count;
            }
            StringBuilder sb = new StringBuilder();
            // With no holder and the ignore flag set, the list is the AdditionalColumns or "*".
            sb.Append(BuildSelectClause(GetMainTableQualifier(ySubQuery, ySubQueryMainTableName), ySubQuery.AdditionalColumns, null, true, ySubQuery.DistinctSelect, topCount));
            sb.Append(BuildFromAndJoins(yTProvider, ySubQueryMainTableName, ySubQuery));
            sb.Append(BuildWhereFromQueryDef(ySubQuery, ySubQueryMainTableName));
            if (topCount < long.MaxValue)
            {
                // No holder is passed, so only the subquery's OrderByFieldNames can produce an
                // order.
                sb.Append(BuildOrderByFromQueryDef(ySubQuery, ySubQueryMainTableName, null));
            }
            return sb.ToString();
        }

        /// <summary>
        /// " FROM ... JOIN ... WHERE ..." der Abfrage-Definition, mit yWithOrderBy auch " ORDER BY ...";
        /// die Parameter der Abfrage werden am Command angelegt.
        /// </summary>
        public static string BuildFromAndJoinAndWhereClauseFromQueryDefAndAddParametersToCommand(IIsolationLevelTainted yTProvider, string yMainTableName, UniversalManagerQueryDef yQueryDef, SqlCommand yCommand, bool yWithOrderBy)
        {
            // The condition parameters are added before the text is built, on the same command
            // that will run it.
            yQueryDef.Parameters.AddConditionParametersToSqlCommand(yCommand);
            string text = BuildFromAndJoins(yTProvider, yMainTableName, yQueryDef) + BuildWhereFromQueryDef(yQueryDef, yMainTableName);
            if (yWithOrderBy)
            {
                // No holder is passed, so only OrderByFieldNames produce an order here. The next
                // method falls back to the holder.
                text += BuildOrderByFromQueryDef(yQueryDef, yMainTableName, null);
            }
            return text;
        }

        /// <summary>
        /// " FROM ... JOIN ... WHERE ... ORDER BY ..." der Abfrage-Definition; ohne Sortierfelder der
        /// Abfrage gelten die des DataHolders. Die Parameter werden am Command angelegt.
        /// </summary>
        public static string BuildFromAndJoinAndWhereClauseAndOrderByStringFromQueryDefAndAddParametersToCommand(IIsolationLevelTainted yTProvider, string yMainTableName, UniversalDataHolderBase yDataHolder, UniversalManagerQueryDef yQueryDef, SqlCommand yCommand)
        {
            // The holder is used only as the fallback source of order fields.
            yQueryDef.Parameters.AddConditionParametersToSqlCommand(yCommand);
            return BuildFromAndJoins(yTProvider, yMainTableName, yQueryDef)
                + BuildWhereFromQueryDef(yQueryDef, yMainTableName)
                + BuildOrderByFromQueryDef(yQueryDef, yMainTableName, yDataHolder);
        }

        private static string BuildQueryDefSelect(IIsolationLevelTainted yTProvider, string yMainTableName, UniversalManagerQueryDef yQueryDef, UniversalDataHolderBase yDataHolder, long yTopCount, bool yWithOrderBy)
        {
            StringBuilder sb = new StringBuilder();
            // OnlyAdditionalColumns is passed as yIgnoreDataHolderColumns, so the holder's fields
            // are dropped when it is set.
            sb.Append(BuildSelectClause(GetMainTableQualifier(yQueryDef, yMainTableName), yQueryDef.AdditionalColumns, yDataHolder, yQueryDef.OnlyAdditionalColumns, yQueryDef.DistinctSelect, yTopCount));
            sb.Append(BuildFromAndJoins(yTProvider, yMainTableName, yQueryDef));
            sb.Append(BuildWhereFromQueryDef(yQueryDef, yMainTableName));
            if (yWithOrderBy)
            {
                sb.Append(BuildOrderByFromQueryDef(yQueryDef, yMainTableName, yDataHolder));
            }
            return sb.ToString();
        }

        private static string GetPreSqlCommandText(UniversalManagerQueryDef yQueryDef)
        {
            if (StringHelpers.IsNullOrEmptyTrimmed(yQueryDef.PreSqlCommandText))
            {
                return "";
            }
            // The pre text is placed on its own line in front of the statement, so it runs in the
            // same batch.
            return yQueryDef.PreSqlCommandText + "\r\n";
        }

        /// <summary>
        /// Setzt den Select der Abfrage-Definition (ohne ORDER BY) als CommandText und legt die
        /// Parameter am Command an.
        /// </summary>
        public static void FillSelectCommandFromQueryDefAndAddParameters(IIsolationLevelTainted yTProvider, string yMainTableName, UniversalManagerQueryDef yQueryDef, UniversalDataHolderBase yDataHolder, SqlCommand yCommand)
        {
            // TOP is computed as in BuildSelectStatementSyntax: Count plus Offset, or none when
            // Count is unlimited.
            long topCount = long.MaxValue;
            if (yQueryDef.Count < long.MaxValue)
            {
                topCount = yQueryDef.Count + yQueryDef.Offset;
            }
            yQueryDef.Parameters.AddConditionParametersToSqlCommand(yCommand);
            yCommand.CommandText = GetPreSqlCommandText(yQueryDef) + BuildQueryDefSelect(yTProvider, yMainTableName, yQueryDef, yDataHolder, topCount, false);
        }

        /// <summary>
        /// Setzt den Select der Abfrage-Definition mit ORDER BY als CommandText und legt die
        /// Parameter am Command an. Mit yForOffset werden die ersten Count + Offset Zeilen gewählt
        /// und daraus die letzten Count Zeilen (in umgekehrter Reihenfolge); der Aufrufer sortiert
        /// das Ergebnis wieder richtig herum.
        /// </summary>
        public static void FillSelectCommandFromQueryDefAndOrderByAndAddParameters(IIsolationLevelTainted yTProvider, string yMainTableName, UniversalManagerQueryDef yQueryDef, UniversalDataHolderBase yDataHolder, SqlCommand yCommand, bool yForOffset)
        {
            long topCount = long.MaxValue;
            if (yQueryDef.Count < long.MaxValue)
            {
                topCount = yQueryDef.Count + yQueryDef.Offset;
            }
            yQueryDef.Parameters.AddConditionParametersToSqlCommand(yCommand);

            string select = BuildQueryDefSelect(yTProvider, yMainTableName, yQueryDef, yDataHolder, topCount, true);
            // Offset trick, for example with Count 10, Offset 20 and order "Date". The inner
            // select takes TOP 30 ordered by Date ASC. The outer "SELECT TOP 10 ... FROM (...) AS
            // ST1 ORDER BY [Date] DESC" then yields rows 21 to 30 in reverse. With Offset 0 there
            // is no wrapping.
            if (yForOffset && yQueryDef.Offset > 0)
            {
                // The outer list is unqualified, because only ST1's columns are visible there.
                string fieldNames = BuildFieldNamesInSelectClause("", yQueryDef.AdditionalColumns, yDataHolder, yQueryDef.OnlyAdditionalColumns);
                // Alias and table are "", so the reversed order uses bare column names that must
                // exist in ST1.
                string reverseOrder = GetOrderStringFromDataHolder(yDataHolder, GetOrderTagName(yQueryDef), yQueryDef.OrderByFieldNames, "", "", true);
                select = String.Format("SELECT TOP {0} {1} FROM ({2}) AS ST1", yQueryDef.Count, fieldNames, select);
                if (reverseOrder != "")
                {
                    select += " ORDER BY " + reverseOrder;
                }
            }
            yCommand.CommandText = GetPreSqlCommandText(yQueryDef) + select;
        }

        /// <summary>
        /// "SELECT COUNT(*) FROM ... WHERE ..." der Abfrage-Definition; die Parameter werden am
        /// Command angelegt.
        /// </summary>
        public static string BuildCountSelectCommandText(IIsolationLevelTainted yTProvider, UniversalManagerQueryDef yQueryDef, SqlCommand yCommand, string yTableName)
        {
            yQueryDef.Parameters.AddConditionParametersToSqlCommand(yCommand);
            // A count has no ORDER BY. The joins still take part, so they can restrict the counted
            // rows.
            return GetPreSqlCommandText(yQueryDef) + "SELECT COUNT(*)" + BuildFromAndJoins(yTProvider, yTableName, yQueryDef) + BuildWhereFromQueryDef(yQueryDef, yTableName);
        }

        /// <summary>
        /// Setzt "DELETE [T] FROM ... WHERE ..." der Abfrage-Definition als CommandText und legt die
        /// Parameter am Command an.
        /// </summary>
        public static void FillDeleteCommandByQueryDefAndAddParameters(IIsolationLevelTainted yTProvider, SqlCommand yCommand, UniversalManagerQueryDef yQueryDef, string yTableName)
        {
            yQueryDef.Parameters.AddConditionParametersToSqlCommand(yCommand);
            // The target is the alias when one exists, as in "DELETE [o] FROM [Orders] [o] JOIN
            // ...", so joins and the condition limit which main-table rows are deleted.
            string target = EnsureSquareBrackets(GetMainTableQualifier(yQueryDef, yTableName));
            yCommand.CommandText = GetPreSqlCommandText(yQueryDef) + "DELETE " + target + BuildFromAndJoins(yTProvider, yTableName, yQueryDef) + BuildWhereFromQueryDef(yQueryDef, yTableName);
        }
        #endregion

        #region Insert und Update
        /// <summary>
        /// Die Felder des DataHolders, die in die Tabelle geschrieben werden können: Spalten der
        /// Tabelle, keine TimeStamp-Felder.
        /// </summary>
        private static List<string> GetWritableFieldNames(UniversalDataHolderBase yDataHolder, string[] yFieldNames, SQLTableSchemaTypeInfo yTypeInfo)
        {
            // Names are upper-cased so that timestamp fields are skipped regardless of case.
            List<string> timeStampFields = new List<string>();
            foreach (string name in yDataHolder.GetTimeStampFieldNames())
            {
                timeStampFields.Add(name.ToUpperInvariant());
            }
            List<string> result = new List<string>();
            foreach (string fieldName in yFieldNames)
            {
                if (timeStampFields.Contains(fieldName.ToUpperInvariant()))
                {
                    continue;
                }
                // Without type info, every field that is not a timestamp counts as writable.
                if (yTypeInfo != null && !yTypeInfo.ContainsField(fieldName))
                {
                    continue;
                }
                result.Add(fieldName);
            }
            return result;
        }

        /// <summary>
        /// Die Schlüsselfelder: die Id-Spalte, wenn angegeben, sonst der Primärschlüssel des DataHolders.
        /// </summary>
        private static string[] GetKeyFieldNames(UniversalDataHolderBase yDataHolder, string yIdColumnName)
        {
            // An explicit id column overrides the holder's primary key names.
            if (!StringHelpers.IsNullOrEmptyTrimmed(yIdColumnName))
            {
                return new string[] { yIdColumnName };
            }
            return yDataHolder.GetPrimaryKeyNames();
        }

        private static bool IsKeyField(string[] yKeyFieldNames, string yFieldName)
        {
            foreach (string keyName in yKeyFieldNames)
            {
                // Keys are compared ignoring case, so "ID" and "Id" count as the same field.
                if (String.Compare(keyName, yFieldName, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static string BuildKeyCondition(UniversalDataHolderBase yDataHolder, string[] yKeyFieldNames, SqlCommand yCommand, string yPrefix, SQLTableSchemaTypeInfo yTypeInfo)
        {
            List<string> conditions = new List<string>();
            foreach (string keyName in yKeyFieldNames)
            {
                object value = yDataHolder[keyName];
                // A null key value is matched with IS NULL, not with a parameter.
                if (IsNullValue(value))
                {
                    conditions.Add(EnsureSquareBrackets(keyName) + " IS NULL");
                }
                else
                {
                    conditions.Add(EnsureSquareBrackets(keyName) + " = " + AddParameter(yCommand, yPrefix, keyName, value, yTypeInfo));
                }
            }
            return String.Join(" AND ", conditions.ToArray());
        }

        private static string BuildInsertStatement(UniversalDataHolderBase yDataHolder, SqlCommand yCommand, string yPrefix, string yTableName, SQLTableSchemaTypeInfo yTypeInfo)
        {
            List<string> columns = new List<string>();
            List<string> values = new List<string>();
            // Felder ohne Wert werden ausgelassen, damit Defaults der Tabelle greifen.
            foreach (string fieldName in GetWritableFieldNames(yDataHolder, yDataHolder.GetNamesWithValueNotNull(), yTypeInfo))
            {
                // Each value becomes a typed parameter when the type info knows the column.
                columns.Add(EnsureSquareBrackets(fieldName));
                values.Add(AddParameter(yCommand, yPrefix, fieldName, yDataHolder[fieldName], yTypeInfo));
            }
            // If no field has a value, DEFAULT VALUES still inserts a row.
            if (columns.Count == 0)
            {
                return String.Format("INSERT INTO [{0}] DEFAULT VALUES", yTableName);
            }
            return String.Format("INSERT INTO [{0}] ({1}) VALUES ({2})", yTableName, String.Join(", ", columns.ToArray()), String.Join(", ", values.ToArray()));
        }

        private static string BuildSetList(UniversalDataHolderBase yDataHolder, IEnumerable<string> yFieldNames, string[] yKeyFieldNames, SqlCommand yCommand, string yPrefix, SQLTableSchemaTypeInfo yTypeInfo)
        {
            List<string> assignments = new List<string>();
            foreach (string fieldName in yFieldNames)
            {
                // Key fields are left out of SET; they only appear in the WHERE.
                if (IsKeyField(yKeyFieldNames, fieldName))
                {
                    continue;
                }
                assignments.Add(EnsureSquareBrackets(fieldName) + " = " + AddParameter(yCommand, yPrefix, fieldName, yDataHolder[fieldName], yTypeInfo));
            }
            return String.Join(", ", assignments.ToArray());
        }

        /// <summary>
        /// INSERT-Anweisung des DataHolders (Nummer yIndex im Command).
        /// </summary>
        public static string BuildInsertCommandText(UniversalDataHolderBase yDataHolder, SqlCommand yCommand, int yIndex, string yTableName, SQLTableSchemaTypeInfo yTypeInfo)
        {
            // The prefix includes the index, as in "I3_", so many inserts in one command get
            // distinct parameters. Each statement ends with ";\r\n".
            return BuildInsertStatement(yDataHolder, yCommand, "I" + yIndex.ToString() + "_", yTableName, yTypeInfo) + ";\r\n";
        }

        /// <summary>
        /// Aktualisiert die Zeile des Schlüssels mit allen Feldern des DataHolders oder fügt sie ein,
        /// wenn es sie noch nicht gibt. yLockHint (z.B. "XLock") gilt für die Prüfung.
        /// </summary>
        public static string BuildUpdateOrInsertCommandText(UniversalDataHolderBase yDataHolder, SqlCommand yCommand, int yIndex, string yTableName, string yIdColumnName, SQLTableSchemaTypeInfo yTypeInfo, string yLockHint)
        {
            // A single prefix serves the key condition, the set list and the insert.
            // AddParameter's numbering keeps the names apart.
            string prefix = "U" + yIndex.ToString() + "_";
            string[] keyFieldNames = GetKeyFieldNames(yDataHolder, yIdColumnName);
            // The key condition is built once and written twice, in the EXISTS and in the UPDATE's
            // WHERE, and both reuse the same parameters.
            string keyCondition = BuildKeyCondition(yDataHolder, keyFieldNames, yCommand, prefix, yTypeInfo);
            string hint = "";
            if (!StringHelpers.IsNullOrEmptyTrimmed(yLockHint))
            {
                hint = String.Format(" WITH ({0})", yLockHint);
            }
            // SET uses all writable fields, including those with null values, which are written as
            // NULL. The insert takes only the non-null fields.
            string setList = BuildSetList(yDataHolder, GetWritableFieldNames(yDataHolder, yDataHolder.GetNames(), yTypeInfo), keyFieldNames, yCommand, prefix, yTypeInfo);
            string insert = BuildInsertStatement(yDataHolder, yCommand, prefix, yTableName, yTypeInfo);

            StringBuilder sb = new StringBuilder();
            // When every writable field is a key, there is nothing to update, and only a missing
            // row is inserted.
            if (setList == "")
            {
                sb.AppendFormat("IF NOT EXISTS (SELECT 1 FROM [{0}]{1} WHERE {2})\r\n", yTableName, hint, keyCondition);
                sb.AppendFormat("    {0};\r\n", insert);
            }
            else
            {
                // The check runs with the optional lock hint, and the result is chosen between
                // UPDATE and INSERT.
                sb.AppendFormat("IF EXISTS (SELECT 1 FROM [{0}]{1} WHERE {2})\r\n", yTableName, hint, keyCondition);
                sb.AppendFormat("    UPDATE [{0}] SET {1} WHERE {2}\r\n", yTableName, setList, keyCondition);
                sb.AppendFormat("ELSE\r\n    {0};\r\n", insert);
            }
            return sb.ToString();
        }

        /// <summary>
        /// UPDATE nur der geänderten Felder des DataHolders für seine Zeile; ohne Änderung "".
        /// </summary>
        public static string BuildPartialUpdateCommandText(UniversalDataHolderBase yDataHolder, SqlCommand yCommand, int yIndex, string yTableName, string yIdColumnName, SQLTableSchemaTypeInfo yTypeInfo)
        {
            string prefix = "P" + yIndex.ToString() + "_";
            string[] keyFieldNames = GetKeyFieldNames(yDataHolder, yIdColumnName);
            // Only the changed fields are used. If none changed, "" is returned so the caller can
            // skip this holder.
            string setList = BuildSetList(yDataHolder, GetWritableFieldNames(yDataHolder, yDataHolder.ChangedFieldNames, yTypeInfo), keyFieldNames, yCommand, prefix, yTypeInfo);
            if (setList == "")
            {
                return "";
            }
            // The key condition is built only after the set list is known to be non-empty, so an
            // unchanged holder adds no parameters.
            string keyCondition = BuildKeyCondition(yDataHolder, keyFieldNames, yCommand, prefix, yTypeInfo);
            return String.Format("UPDATE [{0}] SET {1} WHERE {2};\r\n", yTableName, setList, keyCondition);
        }

        /// <summary>
        /// UPDATE der geänderten Felder von yUpdateTemplate auf alle Zeilen, die zu den nicht-null
        /// Feldern von ySuchTemplate passen; ohne Änderung "".
        /// </summary>
        public static string BuildPartialUpdateWithSuchTemplateCommandText(UniversalDataHolderBase yUpdateTemplate, UniversalDataHolderBase ySuchTemplate, SqlCommand yCommand, int yIndex, string yTableName, string yIdColumnName, SQLTableSchemaTypeInfo yTypeInfo)
        {
            string prefix = "S" + yIndex.ToString() + "_";
            // Without an id column no field is excluded from SET.
            string[] keyFieldNames = new string[0];
            if (!StringHelpers.IsNullOrEmptyTrimmed(yIdColumnName))
            {
                keyFieldNames = new string[] { yIdColumnName };
            }
            string setList = BuildSetList(yUpdateTemplate, GetWritableFieldNames(yUpdateTemplate, yUpdateTemplate.ChangedFieldNames, yTypeInfo), keyFieldNames, yCommand, prefix, yTypeInfo);
            if (setList == "")
            {
                return "";
            }
            string commandText = String.Format("UPDATE [{0}] SET {1}", yTableName, setList);
            // The search template's non-null fields form the WHERE, with the same prefix. An
            // all-null template gives no WHERE, and every row is updated.
            string where = BuildWhereConditionFromMatchPairs(ySuchTemplate.ExportToMatchPairsWithValueNotNull(), yCommand, yTableName, prefix);
            if (where != "")
            {
                commandText += " WHERE " + where;
            }
            return commandText + ";\r\n";
        }
        #endregion
    }
}
