/*
 * Generates C# source text for private methods that rebuild the table, view and full-text catalog
 * definitions of a SQLDatabaseInfo into another SQLDatabaseInfo passed to the generated code. The
 * constructor builds one SQLDatabaseInfo from the connection data, and every generator reads its
 * source definitions from that object by name. Each generator turns yTabs into a tab prefix,
 * writes German XML doc comments, a method header and a body of statements, and returns the text.
 * The methods for several tables or views first emit a dispatcher method, then append the per-item
 * method text from the single-item generators, so the names they call must match the names those
 * generators emit.
 */
using System;
using System.Text;
using CALNETEC.Update.SQLSchema;
using CALNETEC.Common.SQL.Schema;

using CALNETEC.Common;
using CALNETEC.Common.SQL;

namespace CALNETEC.Update.Shared.Design
{
    public class UpdateMethodBuilder
    {
        /// <summary>
        /// Connection data kept only to build the schema object below.
        /// </summary>
        private SqlServerConnectionData _connectionData;
        /// <summary>
        /// Source schema that every generator reads; it is created once, so all output reflects
        /// what this object holds.
        /// </summary>
        private SQLDatabaseInfo         _databaseInfo;


        /// <summary>
        /// After construction, any Get method can be called in any order; none of them change the
        /// stored schema.
        /// </summary>
        public UpdateMethodBuilder(SqlServerConnectionData yConnectionData)
        {

            _connectionData=yConnectionData;

            _databaseInfo=new SQLDatabaseInfo(_connectionData);

        }

        /// <summary>
        /// Emits InsertCatalog&lt;name&gt;, which adds the catalog, then for each of its full-text
        /// tables adds the table, its settings and its columns to the target database info.
        /// </summary>
        public string GetMethodForFulltextCatalogBuild(int yTabs, string yCatalogName)
        {

            StringBuilder sbCommands=new StringBuilder();

            string tabString=String.Empty;

            // One tab per level, so yTabs 2 gives "\t\t"; zero or a negative count gives no
            // indentation.
            for (int i=0;i<yTabs;i++)
            {
                tabString=tabString+"\t";
            }

            sbCommands.AppendFormat(tabString+"/// <summary>\r\n");
            sbCommands.AppendFormat(tabString+"/// Diese Methode fügt die SQLFullTextCatalogInfo-Definition für Catalog {0} in das übergebene\r\n",yCatalogName);
            sbCommands.AppendFormat(tabString+"/// SQLDatabaseInfo-Objekt ein.\r\n");
            sbCommands.AppendFormat(tabString+"/// </summary>\r\n");
            sbCommands.AppendFormat(tabString+"/// <param name=\"yDatabaseInfo\">In diese SQLDatabaseInfo wird die FTCatalogdefinition eingetragen</param>\r\n");
            // The catalog name is joined straight into the method name, so it must form a valid C#
            // identifier.
            sbCommands.AppendFormat(tabString+"private void InsertCatalog"+yCatalogName+"(SQLDatabaseInfo yDatabaseInfo)\r\n");
            sbCommands.Append(tabString+"{\r\n");

            // Change the tab level
            string innerTab=tabString+"\t";

            // The catalog is looked up by the name given, not by the name written into the output.
            SQLFullTextCatalogInfo ftcInfo=_databaseInfo.FullTextCatalogs[yCatalogName];

            // The catalog name is written between quotes as it stands, without escaping.
            sbCommands.AppendFormat(innerTab+"SQLFullTextCatalogInfo newFTCatalogInfo=yDatabaseInfo.FullTextCatalogs.AddNew(\"{0}\");\r\n",ftcInfo.Name);
            sbCommands.AppendFormat(innerTab+"SQLFullTextCatalogTableInfo newTableInfo=null;\r\n");
            sbCommands.AppendFormat(innerTab+"\r\n");
            // The deeper indentation is visual only; no braces are emitted, so all statements stay
            // in one method block.
            foreach (SQLFullTextCatalogTableInfo ftctInfo in ftcInfo.FTTables)
            {

                // Change the tab level
                innerTab=tabString+"\t\t";

                sbCommands.AppendFormat(innerTab+"\r\n");
                // One local variable, newTableInfo, is reassigned for each table, so statements
                // after it always target the latest table.
                sbCommands.AppendFormat(innerTab+"newTableInfo=newFTCatalogInfo.FTTables.AddNew(\"{0}\");\r\n",ftctInfo.Name);
                sbCommands.AppendFormat(innerTab+"newTableInfo.FullTextCatalogName=newFTCatalogInfo.Name;\r\n");
                // The flag is an int and is written as a number.
                sbCommands.AppendFormat(innerTab+"newTableInfo.FullTextIndexActive={0};\r\n",ftctInfo.FullTextIndexActive);
                // The key column ID is written as a number, and the key index name and owner below
                // as quoted strings.
                sbCommands.AppendFormat(innerTab+"newTableInfo.FullTextKeyColID={0};\r\n",ftctInfo.FullTextKeyColID);
                sbCommands.AppendFormat(innerTab+"newTableInfo.FullTextKeyIndexName=\"{0}\";\r\n",ftctInfo.FullTextKeyIndexName);
                sbCommands.AppendFormat(innerTab+"newTableInfo.TableOwner=\"{0}\";\r\n",ftctInfo.TableOwner);

                // Change the tab level
                innerTab=tabString+"\t\t\t";
                foreach (SQLFullTextColumnInfo ftColInfo in ftctInfo.Columns)
                {
                    // Language is written unquoted, so its text form must be a valid C#
                    // expression; the name and blob type column are quoted.
                    sbCommands.AppendFormat(innerTab+"newTableInfo.Columns.AddNew(\"{0}\",{1},\"{2}\");\r\n",ftColInfo.Name,ftColInfo.Language,ftColInfo.BlobTypeColumName);
                }

            }

            // The closing brace is followed by an empty line to separate it from any following
            // method.
            sbCommands.Append(tabString+"}\r\n\r\n");

            return sbCommands.ToString();

        }

        /// <summary>
        /// Emits InsertAllTables, which calls InsertTable&lt;name&gt; for each name in order,
        /// followed by the text of each of those methods; with no names the dispatcher has an empty
        /// body.
        /// </summary>
        public string GetMethodForSeveralTablesBuild(int yTabs, params string[] yTableNames)
        {

            StringBuilder sbCommands=new StringBuilder();

            string tabString=String.Empty;

            for (int i=0;i<yTabs;i++)
            {
                tabString=tabString+"\t";
            }

            sbCommands.AppendFormat(tabString+"/// <summary>\r\n");
            sbCommands.AppendFormat(tabString+"/// Diese Methode fügt die Tabellendefinition für folgende Tabellen in das übergebene\r\n");
            sbCommands.AppendFormat(tabString+"/// SQLDatabaseInfo-Objekt ein:\r\n");
            foreach (string tableName in yTableNames)
            {
                sbCommands.AppendFormat(tabString+"/// Tabelle {0}\r\n",tableName);
            }
            sbCommands.AppendFormat(tabString+"/// </summary>\r\n");
            sbCommands.AppendFormat(tabString+"/// <param name=\"yDatabaseInfo\">In diese SQLDatabaseInfo werden die Tabellendefinitionen eingetragen</param>\r\n");
            sbCommands.AppendFormat(tabString+"private void InsertAllTables(SQLDatabaseInfo yDatabaseInfo)\r\n");
            sbCommands.Append(tabString+"{\r\n");

            // Change the tab level
            string innerTab=tabString+"\t";

            foreach (string tableName in yTableNames)
            {
                // This call must match the method name that GetMethodForTableBuild emits for the
                // same table.
                sbCommands.AppendFormat(innerTab+"this.InsertTable{0}(yDatabaseInfo);\r\n",tableName);
            }
            sbCommands.Append(tabString+"}\r\n\r\n");

            foreach (string tableName in yTableNames)
            {

                // The same yTabs is passed, so the per-table methods line up with the dispatcher.
                string methodForTable=this.GetMethodForTableBuild(yTabs,tableName);
                sbCommands.Append(methodForTable);
                sbCommands.Append("\r\n");

            }

            return sbCommands.ToString();
        }

        /// <summary>
        /// Emits InsertAllViews, which calls InsertView&lt;name&gt; for each name in order,
        /// followed by the text of each of those methods.
        /// </summary>
        public string GetMethodForSeveralViewsBuild(int yTabs, params string[] yViewNames)
        {

            StringBuilder sbCommands=new StringBuilder();

            string tabString=String.Empty;

            for (int i=0;i<yTabs;i++)
            {
                tabString=tabString+"\t";
            }

            sbCommands.AppendFormat(tabString+"/// <summary>\r\n");
            sbCommands.AppendFormat(tabString+"/// Diese Methode fügt die Viewdefinition für folgende Views in das übergebene\r\n");
            sbCommands.AppendFormat(tabString+"/// SQLDatabaseInfo-Objekt ein:\r\n");
            foreach (string viewName in yViewNames)
            {
                sbCommands.AppendFormat(tabString+"/// View {0}\r\n",viewName);
            }
            sbCommands.AppendFormat(tabString+"/// </summary>\r\n");
            sbCommands.AppendFormat(tabString+"/// <param name=\"yDatabaseInfo\">In diese SQLDatabaseInfo werden die Viewdefinitionen eingetragen</param>\r\n");
            sbCommands.AppendFormat(tabString+"private void InsertAllViews(SQLDatabaseInfo yDatabaseInfo)\r\n");
            sbCommands.Append(tabString+"{\r\n");

            // Change the tab level
            string innerTab=tabString+"\t";

            foreach (string viewName in yViewNames)
            {
                // This call must match the method name that GetMethodForViewBuild emits for the
                // same view.
                sbCommands.AppendFormat(innerTab+"this.InsertView{0}(yDatabaseInfo);\r\n",viewName);
            }
            sbCommands.Append(tabString+"}\r\n\r\n");

            foreach (string viewName in yViewNames)
            {

                // The same yTabs is passed, so the per-view methods line up with the dispatcher.
                string methodForView=this.GetMethodForViewBuild(yTabs,viewName);
                sbCommands.Append(methodForView);
                sbCommands.Append("\r\n");

            }

            return sbCommands.ToString();
        }

        /// <summary>
        /// Emits InsertTable&lt;name&gt;, which adds the table, then its columns, the primary key,
        /// the other indexes and the statistics, in that order.
        /// </summary>
        public string GetMethodForTableBuild(int yTabs, string yTableName)
        {

            StringBuilder sbCommands=new StringBuilder();

            string tabString=String.Empty;

            for (int i=0;i<yTabs;i++)
            {
                tabString=tabString+"\t";
            }

            sbCommands.AppendFormat(tabString+"/// <summary>\r\n");
            sbCommands.AppendFormat(tabString+"/// Diese Methode fügt die Tabellendefinition für Tabelle {0} in das übergebene\r\n",yTableName);
            sbCommands.AppendFormat(tabString+"/// SQLDatabaseInfo-Objekt ein.\r\n");
            sbCommands.AppendFormat(tabString+"/// </summary>\r\n");
            sbCommands.AppendFormat(tabString+"/// <param name=\"yDatabaseInfo\">In diese SQLDatabaseInfo wird die Tabellendefinition eingetragen</param>\r\n");
            sbCommands.AppendFormat(tabString+"private void InsertTable{0}(SQLDatabaseInfo yDatabaseInfo)\r\n",yTableName);
            sbCommands.Append(tabString+"{\r\n");

            // Change the tab level
            string innerTab=tabString+"\t";

            sbCommands.AppendFormat(innerTab+"//Anlegen von Tabelle {0}\r\n",yTableName);
            // The table name is used both as a suffix of the local variable tbl<name> and as the
            // quoted table name.
            sbCommands.AppendFormat(innerTab+"SQLRowSetInfo tbl{0}=yDatabaseInfo.Tables.AddTable(\"{1}\");\r\n",yTableName,yTableName);

            // Column, key and statistics data all come from this one source table definition.
            SQLRowSetInfo tableInfo=_databaseInfo.Tables[yTableName];

            // Fields of the table
            foreach (SQLColumnInfo colInfo in tableInfo.Columns)
            {
                sbCommands.AppendFormat(innerTab+"//Spalte {0} {1} Null:{2}\r\n",colInfo.ColumnName,colInfo.ColumnTyp,colInfo.ColumnIsNullAble);

                // The enum text is written after "SQLTypes." and "SQLColumnNullable.", so it has
                // to equal a member name of those types.
                string columnTypString=colInfo.ColumnTyp.ToString();
                string columnIsNullableString=colInfo.ColumnIsNullAble.ToString();

                // For a two-size type, precision 10 and scale 2 give a call ending in
                // ,SQLTypes.X,10,2,SQLColumnNullable.Y.
                if (SQLUtil.IsTwoSizeParameterSqlType(colInfo.ColumnTyp))
                {
                    // Typ mit 2 Parametern
                    sbCommands.AppendFormat(innerTab+"SQLColumnInfo cln{0}=tbl{1}.Columns.Add(\"{2}\",SQLTypes.{3},{4},{5},SQLColumnNullable.{6});\r\n",colInfo.ColumnName,yTableName,colInfo.ColumnName,columnTypString,colInfo.ColumnPrecision,colInfo.ColumnScale,columnIsNullableString);
                }
                else
                {
                    // A one-size type passes ColumnPrecision as its only size argument.
                    if (SQLUtil.IsOneSizeParameterSqlType(colInfo.ColumnTyp))
                    {
                        // Typ mit 1 Parameter
                        sbCommands.AppendFormat(innerTab+"SQLColumnInfo cln{0}=tbl{1}.Columns.Add(\"{2}\",SQLTypes.{3},{4},SQLColumnNullable.{5});\r\n",colInfo.ColumnName,yTableName,colInfo.ColumnName,columnTypString,colInfo.ColumnPrecision,columnIsNullableString);
                    }
                    else
                    {
                        // Typ ohne Parameter
                        sbCommands.AppendFormat(innerTab+"SQLColumnInfo cln{0}=tbl{1}.Columns.Add(\"{2}\",SQLTypes.{3},SQLColumnNullable.{4});\r\n",colInfo.ColumnName,yTableName,colInfo.ColumnName,columnTypString,columnIsNullableString);
                    }

                }

                // Only non-empty defaults and descriptions are emitted. They are escaped for a C#
                // string and written between quotes.
                if (colInfo.ColumnDefaultWert != string.Empty)
                {
                    sbCommands.AppendFormat(innerTab+"cln{0}.ColumnDefaultWert=\"{1}\";\r\n",colInfo.ColumnName,StringHelpers.ConvertForQuotedUseInCSharp(colInfo.ColumnDefaultWert));
                }

                if (colInfo.Description!=string.Empty)
                {
                    sbCommands.AppendFormat(innerTab+"cln{0}.Description=\"{1}\";\r\n",colInfo.ColumnName,StringHelpers.ConvertForQuotedUseInCSharp(colInfo.Description));
                }

                // The identity flag is emitted only when set, so the generated column keeps its
                // default otherwise.
                if (colInfo.IsIdentityColumn)
                {
                    sbCommands.AppendFormat(innerTab+"cln{0}.IsIdentityColumn=true;\r\n",colInfo.ColumnName);
                }

            }

            sbCommands.Append(innerTab+"\r\n");

            // Indexes of the table
            sbCommands.Append(innerTab+"//Indexdefinitionen\r\n");

            // Primary key
            bool primaryKeyFound=false;
            // Every key marked primary emits its own SetPrimaryKey line, in the order the keys are
            // listed.
            foreach (SQLKeyInfo keyInfo in tableInfo.Keys)
            {
                if (keyInfo.IsPrimary)
                {
                    string allColsInKeyString=string.Empty;
                    // Append Columns of Primaryindex
                    bool firstColumn=true;
                    // Columns ID and Nr give "ID","Nr", which is passed to SetPrimaryKey as
                    // separate arguments.
                    foreach (string colName in keyInfo.ColumnNames)
                    {
                        if (!firstColumn)
                        {
                            allColsInKeyString=allColsInKeyString+",";
                        }

                        allColsInKeyString=allColsInKeyString+"\""+colName+"\"";

                        firstColumn=false;
                    }

                    sbCommands.Append(innerTab+"//PrimaryKey auf Spalten "+allColsInKeyString+" setzen\r\n");
                    sbCommands.AppendFormat(innerTab+"tbl{0}.Keys.SetPrimaryKey({1});\r\n",yTableName,allColsInKeyString);
                    primaryKeyFound=true;
                }

            }

            // A comment line marks the missing primary key in the generated code.
            if (!primaryKeyFound)
            {
                sbCommands.Append(innerTab+"//Kein PrimaryKey.\r\n");
            }

            // Indexes
            bool indexFound=false;
            // A second pass over the same keys handles all keys that are not primary.
            foreach (SQLKeyInfo keyInfo in tableInfo.Keys)
            {
                if (!keyInfo.IsPrimary)
                {
                    // The key name is trimmed before it is written into both the comment and the
                    // quoted argument.
                    string keyName=keyInfo.Name.Trim();
                    string allColsInKeyString=string.Empty;
                    // Append Columns of Index
                    bool firstColumn=true;
                    foreach (string colName in keyInfo.ColumnNames)
                    {
                        if (!firstColumn)
                        {
                            allColsInKeyString=allColsInKeyString+",";
                        }

                        allColsInKeyString=allColsInKeyString+"\""+colName+"\"";

                        firstColumn=false;
                    }

                    // Append IncludeColumns of Index
                    firstColumn=true;
                    string allIncludeColsInKeyString=string.Empty;
                    foreach (string colName in keyInfo.IncludeColumnNames)
                    {
                        if (!firstColumn)
                        {
                            allIncludeColsInKeyString=allIncludeColsInKeyString+",";
                        }

                        allIncludeColsInKeyString=allIncludeColsInKeyString+"\""+colName+"\"";

                        firstColumn=false;
                    }

                    string indexAttributeString=string.Empty;
                    // Four attribute combinations are emitted: Unique, Unique | Clustered,
                    // Clustered, or Nonclustered.
                    if ((keyInfo.Attributes & IndexAttributes.Unique) == IndexAttributes.Unique)
                    {
                        indexAttributeString=indexAttributeString+"IndexAttributes.Unique";
                        // Unique plus Clustered replaces the text rather than appending to it.
                        if ((keyInfo.Attributes & IndexAttributes.Clustered) == IndexAttributes.Clustered)
                        {
                            indexAttributeString="IndexAttributes.Unique | IndexAttributes.Clustered";
                        }
                    }
                    else
                    {
                        // Nonclustered is the default when Unique is not set; a set Clustered bit
                        // replaces it with Clustered alone, and any other attribute bits are not
                        // emitted.
                        indexAttributeString=indexAttributeString+"IndexAttributes.Nonclustered";
                        if ((keyInfo.Attributes & IndexAttributes.Clustered) == IndexAttributes.Clustered)
                        {
                            indexAttributeString="IndexAttributes.Clustered";
                        }
                    }

                    sbCommands.Append(innerTab+"//Index "+keyName+" auf Spalten "+allColsInKeyString+ " setzen\r\n");
                    // With include columns both lists go into arrays; the doubled braces in the
                    // format give literal braces, so the output reads new string[]{"A","B"}.
                    if (keyInfo.IncludeColumnNames.Count>0)
                    {
                        sbCommands.AppendFormat(innerTab+"tbl{0}.Keys.AddNonPrimaryKeyWithIncludeColumns(\"{1}\",{2},new string[]{{{3}}},new string[]{{{4}}});\r\n",yTableName,keyName,indexAttributeString,allColsInKeyString,allIncludeColsInKeyString);
                    }
                    else
                    {
                        // Without include columns the key columns follow as separate trailing
                        // arguments.
                        sbCommands.AppendFormat(innerTab+"tbl{0}.Keys.AddNonPrimaryKey(\"{1}\",{2},{3});\r\n",yTableName,keyName,indexAttributeString,allColsInKeyString);
                    }

                    indexFound=true;
                }
            }

            if (!indexFound)
            {
                sbCommands.Append(innerTab+"//Kein Index.\r\n");
            }

            // Statistics
            bool statFound=false;
            // Every statistics entry is emitted, with its columns joined the same way as the key
            // columns.
            foreach (SQLStatisticsInfo statInfo in tableInfo.Statistics)
            {


                {
                    string statName=statInfo.Name.Trim();
                    string allColsInStatString=string.Empty;
                    // Append Columns of Statistics
                    bool firstColumn=true;
                    foreach (string colName in statInfo.Columns)
                    {
                        if (!firstColumn)
                        {
                            allColsInStatString=allColsInStatString+",";
                        }

                        allColsInStatString=allColsInStatString+"\""+colName+"\"";

                        firstColumn=false;
                    }

                    sbCommands.Append(innerTab+"//Statistik "+statName+" auf Spalten "+allColsInStatString+ " setzen\r\n");
                    // Doubled braces again give the literal array braces around the quoted column
                    // list.
                    sbCommands.AppendFormat(innerTab+"tbl{0}.Statistics.AddStatistics(\"{1}\",new string[]{{{2}}});\r\n",yTableName,statName,allColsInStatString);
                    statFound=true;
                }
            }

            if (!statFound)
            {
                sbCommands.Append(innerTab+"//Keine Statistik.\r\n");
            }

            // Unlike the catalog method, no empty line follows; the methods for several tables add
            // "\r\n" after each table method.
            sbCommands.Append(tabString+"}\r\n");
            return sbCommands.ToString();
        }


        /// <summary>
        /// Emits InsertView&lt;name&gt;, which adds the view and assigns its source text as a chain
        /// of concatenated string literals.
        /// </summary>
        public string GetMethodForViewBuild(int yTabs, string yViewName)
        {

            StringBuilder sbCommands=new StringBuilder();

            string tabString=String.Empty;

            for (int i=0;i<yTabs;i++)
            {
                tabString=tabString+"\t";
            }

            sbCommands.AppendFormat(tabString+"/// <summary>\r\n");
            sbCommands.AppendFormat(tabString+"/// Diese Methode fügt die Viewdefinition für Tabelle {0} in das übergebene\r\n",yViewName);
            sbCommands.AppendFormat(tabString+"/// SQLDatabaseInfo-Objekt ein.\r\n");
            sbCommands.AppendFormat(tabString+"/// </summary>\r\n");
            sbCommands.AppendFormat(tabString+"/// <param name=\"yDatabaseInfo\">In diese SQLDatabaseInfo wird die Viewdefinition eingetragen</param>\r\n");
            sbCommands.AppendFormat(tabString+"private void InsertView{0}(SQLDatabaseInfo yDatabaseInfo)\r\n",yViewName);
            sbCommands.Append(tabString+"{\r\n");

            // Change the tab level
            string innerTab=tabString+"\t";

            sbCommands.AppendFormat(innerTab+"//Anlegen von View {0}\r\n",yViewName);
            // The view name is both the suffix of the local vw<name> and the quoted view name.
            sbCommands.AppendFormat(innerTab+"SQLRowSetInfo vw{0}=yDatabaseInfo.Views.Add(\"{1}\");\r\n",yViewName,yViewName);

            // The view text is read from the source view definition looked up by the same name.
            SQLRowSetInfo viewInfo=_databaseInfo.Views[yViewName];

            // The assignment is left open without a semicolon; each source line then adds a +"..."
            // fragment below it.
            sbCommands.AppendFormat(innerTab+"vw{0}.KlarTexte=\"\"\r\n",yViewName);

            // Change the tab level
            string innsides=innerTab+"\t";

            // Each source line becomes its own quoted fragment after escaping for a C# string. Each
            // fragment ends with a line break, so the lines stay separate in the joined text.
            string[] viewLines=StringHelpers.SplitToLines(viewInfo.KlarTexte);

            foreach (string line in viewLines)
            {
                // The doubled backslashes put the escape sequence \r\n into the generated literal,
                // so the joined text has real line breaks. Lines "SELECT a" and "FROM t" give
                // +"SELECT a\r\n" and +"FROM t\r\n".
                sbCommands.AppendFormat(innsides+"+\"{0}\\r\\n\"\r\n",StringHelpers.ConvertForQuotedUseInCSharp(line));
            }

            // The lone semicolon ends the chain; with no source lines the result is just
            // KlarTexte="" followed by this semicolon.
            sbCommands.Append(innsides+";\r\n");
            sbCommands.Append(tabString+"\r\n");

            sbCommands.Append(tabString+"}\r\n");
            return sbCommands.ToString();

        }

    }
}
