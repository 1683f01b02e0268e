/*
 * Reads database structure from SQLDatabaseInfo objects and writes it as XML with XmlTextWriter,
 * and turns such an XML file back into a T-SQL script. The reverse path loads the file into an
 * XmlDocument, flattens it through InspectCurrentNodeList into leaf entries that each carry their
 * parent element name and value, and then a switch on that parent name appends text to several
 * string buffers. The export methods and the script builder share the element names (Tabellenname,
 * Spaltenname, Anzahl, kSpalten, FKKeyName and so on) and their order as a contract, so changing
 * an element on one side must be matched on the other. The finished script is written to disk and
 * also returned.
 */
using System;
using System.Xml;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.IO;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Common.SQL;

namespace CALNETEC.Update.SQLSchema
{
	/// <summary>
	/// Schreibt Datenbankstrukturen als xml Dateien und erstellt daraus SQL Scripte.
	/// </summary>
	public class SQLXMLKlasse
	{
		/// <summary>
		/// Name of the element that contains a leaf node. For a text node this is the element
		/// holding the text, such as "Spaltenname", and the script builder switches on exactly this
		/// value.
		/// </summary>
		private	   string parent_node = string.Empty;
		/// <summary>
		/// Value of the leaf node. A text node yields the element text. An element with no children
		/// yields null, because XmlNode.Value is null for elements.
		/// </summary>
		private    string xml_element_value = string.Empty;
		/// <summary>
		/// Name of the leaf node itself. For text nodes this is "#text", so the useful name sits in
		/// parent_node.
		/// </summary>
		private    string aktual_node = string.Empty;
		/// <summary>
		/// NodeType of the leaf, for example Text for element content or Comment for the header
		/// comment.
		/// </summary>
		private    System.Xml.XmlNodeType xml_type;

		public string ParentNode
		{
			get 
			{
				return parent_node;
			}
			set 
			{
				parent_node = value;
			}
		}

		public System.Xml.XmlNodeType XmlType
		{
			get
			{
				return xml_type;
			}
			set
			{
				xml_type = value;
			}
		}

		public string XmlElementValue
		{
			get
			{
				return xml_element_value;
			}
			set
			{
				xml_element_value = value;
			}
		}

		public string AktualNode
		{
			get
			{
				return aktual_node;
			}
			set
			{
				aktual_node = value;
			}
		}

		public SQLXMLKlasse()
		{
		}

		/// <summary>
		/// Walks every node of the list depth-first in document order and returns one entry per
		/// leaf. When given a document's ChildNodes, this includes the header comment, which has no
		/// children and is recorded with parent "#document".
		/// </summary>
		public SQLXMLKlasseCollection InspectCurrentNodeList(XmlNodeList nodeList)
		{
			// One collection instance is passed down through all recursive calls, so the entries
			// pile up in the order the leaves appear in the file.
			SQLXMLKlasseCollection myColl = new SQLXMLKlasseCollection();

			foreach (XmlNode node in nodeList)
			{ 
				this.InspectCurrentNode(node,ref myColl);
			}
			return myColl;
		}

		/// <summary>
		/// Recurses into children until it reaches a node without children, and only such leaves
		/// become entries. Attributes are not part of ChildNodes, so attribute values written by
		/// the exports (Name, DBInfo, Spaltenname and others) never reach the script builder.
		/// </summary>
		private void InspectCurrentNode(XmlNode node,ref SQLXMLKlasseCollection myColl)
		{
			// A new entry is created on every call, but only the leaf branch below fills it and
			// adds it.
			SQLXMLKlasse entry = new SQLXMLKlasse();
			if (node.HasChildNodes)
			{
				foreach (XmlNode myNode in node.ChildNodes)
				{
					this.InspectCurrentNode(myNode,ref myColl);
				}
			}
			else 
			{
				// For a text node Name is "#text". For an empty element it is the element's own
				// name.
				entry.AktualNode = node.Name;
				// For a text node this is the element whose name drives the switch. For an empty
				// element such as an empty Defaultwert it is the surrounding SpaltenInfo, which
				// matches no case and is skipped.
				entry.ParentNode   = node.ParentNode.Name;
				entry.XmlType = node.NodeType;
				entry.XmlElementValue = node.Value;
				myColl.Add(entry);
			}
		}

		/// <summary>
		/// Schreibt eine xml Datei mit allen Fremdschlüssel der Datenbank
		/// </summary>
		/// <param name="filename"> Dateiname der zu erstelllenden xml Datei</param>
		/// <param name="myInfo"> DatenbankObjekt</param>
		public void ExportKeysToXml(string filename,SQLDatabaseInfo myInfo)
		{
			// Receives the prefix that LookupPrefix finds for the urn:samples namespace. All
			// namespaced attributes below are qualified with it.
			string mynamespacePrefix = string.Empty;
			try 
			{
				// A null encoding makes XmlTextWriter write UTF-8. An existing file with that name
				// is overwritten.
				XmlTextWriter xtw    = new XmlTextWriter(filename,null);
				// The header comment is written here without checking OffLine, and it reads the
				// data source through the transaction provider. The other exports write it only
				// when OffLine is false.
				xtw.WriteComment("DB Struktur von MSQLServer " + myInfo.GetTransactionProvider().Connection.DataSource + " am: " + DateTime.Now.ToString());
				xtw.WriteStartElement("Datenbankstruktur");
				// Declares the prefix "Datenbank" for the namespace urn:samples on the root
				// element, so the LookupPrefix call below finds "Datenbank".
				xtw.WriteAttributeString("xmlns", "Datenbank",null, "urn:samples");
				#region Datenbankname
				// DBName is never closed before the next section starts, so Keys nests inside it.
				// The two WriteEndElement calls at the end close Keys and DBName, and Close ends
				// the still-open root. The script builder only looks at each leaf's direct parent,
				// so this nesting does not change the script.
				xtw.WriteStartElement("DBName");
				mynamespacePrefix = xtw.LookupPrefix("urn:samples");
				xtw.WriteStartAttribute(mynamespacePrefix, "Name", "urn:samples");
				xtw.WriteString(myInfo.Name);
				xtw.WriteEndAttribute();
				// Datenbank_Name is the element the script builder uses to start its script. It
				// must come before every other section, because that case assigns the script text
				// instead of appending to it.
				xtw.WriteElementString("Datenbank_Name",myInfo.Name);
				#endregion
				// Keys is written as a flat run of elements with no wrapper per key. The script
				// builder pairs them up only by their order, so the sequence inside each loop must
				// stay as it is.
				xtw.WriteStartElement("Keys");
				foreach(SQLRowSetInfo myRowInfo in myInfo.Tables)
				{
					foreach(SQLForeignKeyInfo myFKInfo in myRowInfo.ForeignKeys)
					{
						// FKBeziehungName and FKBeziehungTable together produce the "drop foreign
						// key if it exists" statement. The later FK* and PK* elements build the
						// ADD CONSTRAINT statement, in the order FKTableName, FKKeyName,
						// FKColumnName, PKTableName, PKColumnName, Deletrule, UpdateRule.
						xtw.WriteElementString("FKBeziehungName",myFKInfo.FKKeyName);
						xtw.WriteElementString("FKBeziehungTable",myFKInfo.FKTableName);
						xtw.WriteElementString("FKTableName",myFKInfo.FKTableName);
						xtw.WriteElementString("FKKeyName",myFKInfo.FKKeyName);
						xtw.WriteElementString("FKColumnName",myFKInfo.FKColumnName);
						xtw.WriteElementString("PKTableName",myFKInfo.PKTableName);
						xtw.WriteElementString("PKKeyName",myFKInfo.PKKeyName);
						xtw.WriteElementString("PKColumnName",myFKInfo.PKColumnName);
						xtw.WriteElementString("Deletrule",myFKInfo.DeleteRule.ToString());
						xtw.WriteElementString("UpdateRule",myFKInfo.UpdateRule.ToString());
					}
					// Written after the table's foreign keys. It sets the table name for the
					// primary key and index statements that follow, while foreign key statements
					// use FKTableName.
					xtw.WriteElementString("kTabellenname",myRowInfo.Name);
					foreach(SQLKeyInfo myKeyInfo in myRowInfo.Keys)
					{
						bool IsPrimaryKey = false;
						// Whether a key is a primary key is decided by searching the text
						// "PrimaryKey" in the string form of the key's attributes.
						if (myKeyInfo.Attributes.ToString().IndexOf("PrimaryKey") > 0)
						{
							IsPrimaryKey = true;
							xtw.WriteElementString("PrimaryKey",myKeyInfo.Name);
						}
						else
						{
							IsPrimaryKey = false;
							xtw.WriteElementString("Index",myKeyInfo.Name);
						}

						// Anzahl is written before the column names, so the script builder knows
						// the column count and resets its counter before it reads the columns.
						xtw.WriteStartElement("KeysSpalten");
						xtw.WriteElementString("Anzahl", myKeyInfo.ColumnNames.Length.ToString());
						foreach(string s in myKeyInfo.ColumnNames)
						{
							if (IsPrimaryKey)
							{
								// The tag name tells the builder which list to extend: kSpalten
								// closes a PRIMARY KEY constraint and iSpalten closes a CREATE
								// INDEX list. Names are trimmed before they are written.
								xtw.WriteElementString("kSpalten",s.Trim());
							}
							else
							{
								xtw.WriteElementString("iSpalten",s.Trim());
							}
						}
						xtw.WriteEndElement();
					}
				}
				xtw.WriteEndElement();
				xtw.WriteEndElement();
				xtw.Flush(); 
				xtw.Close();
			}
			catch(Exception ex)
			{
				// Any failure becomes a plain Exception with a German prefix. Only the message
				// text of the original exception is kept, not the exception object.
				throw new System.Exception("Fehler beim erstellen der XML Datei! " + ex.Message);
			}
		}

		/// <summary>
		/// Schreibt eine xml Datei mit allen Triggern der Datenbank
		/// </summary>
		/// <param name="filename"> Dateiname der zu erstelllenden xml Datei</param>
		/// <param name="myInfo"> DatenbankObjekt</param>
		public void ExportTriggersToXml(string filename,SQLDatabaseInfo myInfo)
		{
			string mynamespacePrefix = string.Empty;
			try 
			{
				XmlTextWriter xtw    = new XmlTextWriter(filename,null);
				// The header comment reads the server data source through the transaction
				// provider, so it is left out when the info object is marked OffLine.
				if (!myInfo.OffLine)
				{
					xtw.WriteComment("DB Struktur von MSQLServer " + myInfo.GetTransactionProvider().Connection.DataSource + " am: " + DateTime.Now.ToString());
				}
				xtw.WriteStartElement("Datenbankstruktur");
				xtw.WriteAttributeString("xmlns", "Datenbank",null, "urn:samples");
				#region Datenbankname
				xtw.WriteStartElement("DBName");
				mynamespacePrefix = xtw.LookupPrefix("urn:samples");
				xtw.WriteStartAttribute(mynamespacePrefix, "Name", "urn:samples");
				xtw.WriteString(myInfo.Name);
				xtw.WriteEndAttribute();
				xtw.WriteElementString("Datenbank_Name",myInfo.Name);
				#endregion
				xtw.WriteStartElement("Triggers");
				foreach(SQLRowSetInfo triggerInfo in myInfo.Triggers)
				{
					// Each trigger's name is written twice: as a namespaced attribute on Trigger
					// and as the child element Triggername. Only the child element reaches the
					// script builder.
					xtw.WriteStartElement("Trigger");
					xtw.WriteStartAttribute(mynamespacePrefix, "Triggername", "urn:samples");
					xtw.WriteString(triggerInfo.Name);
					xtw.WriteEndAttribute();
					xtw.WriteElementString("Triggername",triggerInfo.Name);
					// The trigger text is written verbatim. The script builder appends it directly
					// after the "drop trigger if it exists" statement, so this text alone
					// recreates the trigger.
					xtw.WriteElementString("tKlartexte",triggerInfo.KlarTexte.ToString());
					xtw.WriteEndElement();
				}
				xtw.WriteEndElement();
				xtw.WriteEndElement();
				xtw.Flush(); 
				xtw.Close();
			}
			catch(Exception ex)
			{
				throw new System.Exception("Fehler beim erstellen der XML Datei! " + ex.Message);
			}
		}

		/// <summary>
		/// Schreibt eine xml Datei mit allen Procedures der Datenbank
		/// </summary>
		/// <param name="filename"> Dateiname der zu erstelllenden xml Datei</param>
		/// <param name="myInfo"> DatenbankObjekt</param>
		public void ExportProceduresToXml(string filename,SQLDatabaseInfo myInfo)
		{
			string mynamespacePrefix = string.Empty;
			try 
			{
				XmlTextWriter xtw    = new XmlTextWriter(filename,null);
				if (!myInfo.OffLine)
				{
					xtw.WriteComment("DB Struktur von MSQLServer " + myInfo.GetTransactionProvider().Connection.DataSource + " am: " + DateTime.Now.ToString());
				}
				xtw.WriteStartElement("Datenbankstruktur");
				xtw.WriteAttributeString("xmlns", "Datenbank",null, "urn:samples");
				#region Datenbankname
				xtw.WriteStartElement("DBName");
				mynamespacePrefix = xtw.LookupPrefix("urn:samples");
				xtw.WriteStartAttribute(mynamespacePrefix, "Name", "urn:samples");
				xtw.WriteString(myInfo.Name);
				xtw.WriteEndAttribute();
				xtw.WriteElementString("Datenbank_Name",myInfo.Name);
				#endregion
				xtw.WriteStartElement("Prozeduren");
				foreach(SQLRowSetInfo procInfo in myInfo.Procedures)
				{
					xtw.WriteStartElement("Prozedur");
					xtw.WriteStartAttribute(mynamespacePrefix, "Prozedurname", "urn:samples");
					xtw.WriteString(procInfo.Name);
					xtw.WriteEndAttribute();
					xtw.WriteElementString("Prozedurname",procInfo.Name);
					// The procedure text is written verbatim. The builder appends it after the
					// drop statement, each followed by a GO line.
					xtw.WriteElementString("pKlartexte",procInfo.KlarTexte.ToString());
					// The builder has no case for Parametername or Ist_Out_Parameter. These
					// elements only document the parameters and do not change the generated
					// script.
					foreach(SQLSPParaInfo myparaInfo in procInfo.SP_Para)
					{
						xtw.WriteStartElement("Parameter");
						xtw.WriteStartElement("ParameterInfo");
						xtw.WriteStartAttribute(mynamespacePrefix, "DBInfo", "urn:samples");
						xtw.WriteString(myparaInfo.DatabaseInfo.ToString());
						xtw.WriteEndAttribute();
						xtw.WriteElementString("Parametername",myparaInfo.ParaName);
						xtw.WriteElementString("Ist_Out_Parameter",myparaInfo.IsOutPara.ToString());
						xtw.WriteEndElement();
						xtw.WriteEndElement();
					}
					xtw.WriteEndElement();
				}
				xtw.WriteEndElement();
				xtw.WriteEndElement();
				xtw.Flush(); 
				xtw.Close();
			}
			catch(Exception ex)
			{
				throw new System.Exception("Fehler beim erstellen der XML Datei! " + ex.Message);
			}
		}

		/// <summary>
		/// Schreibt eine xml Datei mit allen Sichten der Datenbank
		/// </summary>
		/// <param name="filename"> Dateiname der zu erstelllenden xml Datei</param>
		/// <param name="myInfo"> DatenbankObjekt</param>
		public void ExportViewsToXml(string filename,SQLDatabaseInfo myInfo)
		{
			string mynamespacePrefix = string.Empty;
			try 
			{
				XmlTextWriter xtw    = new XmlTextWriter(filename,null);
				if (!myInfo.OffLine)
				{
					xtw.WriteComment("DB Struktur von MSQLServer " + myInfo.GetTransactionProvider().Connection.DataSource + " am: " + DateTime.Now.ToString());
				}
				xtw.WriteStartElement("Datenbankstruktur");
				xtw.WriteAttributeString("xmlns", "Datenbank",null, "urn:samples");
				#region Datenbankname
				xtw.WriteStartElement("DBName");
				mynamespacePrefix = xtw.LookupPrefix("urn:samples");
				xtw.WriteStartAttribute(mynamespacePrefix, "Name", "urn:samples");
				xtw.WriteString(myInfo.Name);
				xtw.WriteEndAttribute();
				xtw.WriteElementString("Datenbank_Name",myInfo.Name);
				#endregion
				xtw.WriteStartElement("Sichten");
				foreach(SQLRowSetInfo viewInfo in myInfo.Views)
				{
					xtw.WriteStartElement("Sicht");
					xtw.WriteStartAttribute(mynamespacePrefix, "Sichtname", "urn:samples");
					xtw.WriteString(viewInfo.Name);
					xtw.WriteEndAttribute();
					xtw.WriteElementString("Sichtname",viewInfo.Name);
					// The view text is written without ToString, unlike procedures and triggers.
					// The builder appends it after the "drop view" statement.
					xtw.WriteElementString("vKlartexte",viewInfo.KlarTexte);
					// View columns use element names prefixed with "v". None of the column cases
					// in the script builder match them, so view columns never become CREATE TABLE
					// or ALTER TABLE text.
					foreach(SQLColumnInfo colInfo in viewInfo.Columns)
					{
						xtw.WriteStartElement("Spalte");
						xtw.WriteStartAttribute(mynamespacePrefix, "Spaltenname", "urn:samples");
						xtw.WriteString(colInfo.Name);
						xtw.WriteEndAttribute();
						xtw.WriteStartElement("SpaltenInfo");
						xtw.WriteStartAttribute(mynamespacePrefix, "DBInfo", "urn:samples");
						xtw.WriteString(colInfo.DatabaseInfo.ToString());
						xtw.WriteEndAttribute();
						// Opened and closed with no text, so TypeInfo appears as an empty
						// attribute.
						xtw.WriteStartAttribute(mynamespacePrefix, "TypeInfo", "urn:samples");
						xtw.WriteEndAttribute();
						xtw.WriteElementString("vSpaltenname",colInfo.ColumnName);
						// The builder uses only the text before the first space of this value as
						// the column type name.
						xtw.WriteElementString("vSqlDbTyp",SqlTypeSyntax.FromType(colInfo.ColumnTyp));
						xtw.WriteElementString("vSpaltenlänge",colInfo.ColumnLaenge.ToString());
						xtw.WriteElementString("vDefaultwert",colInfo.ColumnDefaultWert.ToString());
						xtw.WriteElementString("vIsIdentityColumn",colInfo.IsIdentityColumn ? "True" : "False");
						xtw.WriteElementString("vIst_Null_Fähig",colInfo.ColumnIsNullAble.ToString());
						xtw.WriteElementString("vMaximale_Länge",colInfo.ColumnMaxLaenge.ToString());
						xtw.WriteElementString("vPrezision",colInfo.ColumnPrecision.ToString());
						xtw.WriteElementString("vRadix",colInfo.ColumnRadix.ToString());
						xtw.WriteElementString("vScale",colInfo.ColumnScale.ToString());
						xtw.WriteElementString("vSQL_Daten_Typ",colInfo.ColumnSqlDataType.ToString());
						xtw.WriteElementString("vIst_SQL_DatumZeit_Typ",colInfo.ColumnSqlDateTime.ToString());
						xtw.WriteEndElement();
						xtw.WriteEndElement();
					}
					xtw.WriteEndElement();
				}
				xtw.WriteEndElement();
				xtw.WriteEndElement();
				xtw.Flush(); 
				xtw.Close();
			}
			catch(Exception ex)
			{
				throw new System.Exception("Fehler beim erstellen der XML Datei! " + ex.Message);
			}
		}

		/// <summary>
		/// Schreibt eine xml Datei mit allen Tabellen der Datenbank
		/// </summary>
		/// <param name="filename"> Dateiname der zu erstelllenden xml Datei</param>
		/// <param name="myInfo"> DatenbankObjekt</param>
		public void ExportTablesToXml(string filename,SQLDatabaseInfo myInfo)
		{
			string mynamespacePrefix = string.Empty;
			try 
			{
				XmlTextWriter xtw    = new XmlTextWriter(filename,null);
				if (!myInfo.OffLine)
				{
					xtw.WriteComment("DB Struktur von MSQLServer " + myInfo.GetTransactionProvider().Connection.DataSource + " am: " + DateTime.Now.ToString());
				}
				xtw.WriteStartElement("Datenbankstruktur");
				xtw.WriteAttributeString("xmlns", "Datenbank",null, "urn:samples");
				#region Datenbankname
				xtw.WriteStartElement("DBName");
				mynamespacePrefix = xtw.LookupPrefix("urn:samples");
				xtw.WriteStartAttribute(mynamespacePrefix, "Name", "urn:samples");
				xtw.WriteString(myInfo.Name);
				xtw.WriteEndAttribute();
				xtw.WriteElementString("Datenbank_Name",myInfo.Name);
				#endregion
				xtw.WriteStartElement("Tabellen");
				foreach(SQLRowSetInfo tabInfo in myInfo.Tables)
				{
					xtw.WriteStartElement("Tabelle");
					xtw.WriteStartAttribute(mynamespacePrefix, "Tabellenname", "urn:samples");
					xtw.WriteString(tabInfo.Name);
					xtw.WriteEndAttribute();
					xtw.WriteElementString("Tabellenname",tabInfo.Name);
					// Start and Ende bracket a table's column list. The builder appends "(" after
					// CREATE TABLE, and at Ende it removes the trailing ", " and appends ")".
					xtw.WriteElementString("Start","(");
					foreach(SQLColumnInfo colInfo in tabInfo.Columns)
					{
						xtw.WriteStartElement("Spalte");
						xtw.WriteStartAttribute(mynamespacePrefix, "Spaltenname", "urn:samples");
						xtw.WriteString(colInfo.Name);
						xtw.WriteEndAttribute();
						xtw.WriteStartElement("SpaltenInfo");
						xtw.WriteStartAttribute(mynamespacePrefix, "DBInfo", "urn:samples");
						xtw.WriteString(colInfo.DatabaseInfo.ToString());
						xtw.WriteEndAttribute();
						xtw.WriteStartAttribute(mynamespacePrefix, "TypeInfo", "urn:samples");
						xtw.WriteEndAttribute();
						// The order of these elements is the order in which the builder assembles
						// a column: name, type, IDENTITY, then length or precision and scale, and
						// finally nullability. Ist_Null_Fähig must come last, because it appends
						// the ", " separator and ends the column's ADD and ALTER fragments with
						// GO.
						xtw.WriteElementString("Spaltenname",colInfo.ColumnName);
						xtw.WriteElementString("SqlDbTyp",SqlTypeSyntax.FromType(colInfo.ColumnTyp));
						xtw.WriteElementString("Spaltenlänge",colInfo.ColumnLaenge.ToString());
						xtw.WriteElementString("Defaultwert",colInfo.ColumnDefaultWert.ToString());
						// Writes the literal "True" or "False". The builder adds IDENTITY only for
						// exactly "True".
						xtw.WriteElementString("IsIdentityColumn",colInfo.IsIdentityColumn ? "True" : "False");
						xtw.WriteElementString("Maximale_Länge",colInfo.ColumnMaxLaenge.ToString());
						xtw.WriteElementString("Prezision",colInfo.ColumnPrecision.ToString());
						xtw.WriteElementString("Radix",colInfo.ColumnRadix.ToString());
						xtw.WriteElementString("Scale",colInfo.ColumnScale.ToString());
						// The builder treats exactly "YES" as nullable. Any other text becomes NOT
						// NULL.
						xtw.WriteElementString("Ist_Null_Fähig",colInfo.ColumnIsNullAble.ToString());
						xtw.WriteElementString("SQL_Daten_Typ",colInfo.ColumnSqlDataType.ToString());
						xtw.WriteElementString("Ist_SQL_DatumZeit_Typ",colInfo.ColumnSqlDateTime.ToString());
						xtw.WriteEndElement();
						xtw.WriteEndElement();
					}
					xtw.WriteElementString("Ende",")");
					xtw.WriteEndElement();
				}
				xtw.WriteEndElement();
				xtw.WriteEndElement();
				xtw.Flush(); 
				xtw.Close();
			}
			catch(Exception ex)
			{
				throw new System.Exception("Fehler beim erstellen der XML Datei! " + ex.Message);
			}
		}

		/// <summary>
		/// Schreibt eine xml Datei mit allen Datenbankelementen
		/// </summary>
		/// <param name="yFileName">Dateiname der xml Datei</param>
		/// <param name="yConnectionData">Verbindungsdaten der Datenbank</param>
		public void ExportDBToXml(string yFileName,SqlServerConnectionData yConnectionData)
		{
			// Builds the structure object from the connection data and hands it to the overload
			// below, which writes the full export.
			SQLDatabaseInfo myInfo = new SQLDatabaseInfo(yConnectionData);
			this.ExportDBToXml(yFileName,myInfo);
		}

		/// <summary>
		/// Schreibt eine xml Datei mit allen Datenbankelementen
		/// </summary>
		/// <param name="yfilename"> Dateiname der xml Datei</param>
		/// <param name="yDBInfo"> DatenbankObjekt</param>
		public void ExportDBToXml(string yfilename,SQLDatabaseInfo yDBInfo)
		{
			// Writes all sections into one file in this order: options, tables, views, procedures,
			// triggers, keys. The script built from the file creates objects in the same order,
			// and the foreign key constraints are held back until the end.
			string mynamespacePrefix = string.Empty;
			try
			{
				XmlTextWriter xtw    = new XmlTextWriter(yfilename,null);
				if (!yDBInfo.OffLine)
				{
					xtw.WriteComment("DB Struktur von MSQLServer " + yDBInfo.GetTransactionProvider().Connection.DataSource + " am: " + DateTime.Now.ToString());
				}
				xtw.WriteStartElement("Datenbankstruktur");
				xtw.WriteAttributeString("xmlns", "Datenbank",null, "urn:samples");
				#region Datenbankname
				xtw.WriteStartElement("DBName");
				mynamespacePrefix = xtw.LookupPrefix("urn:samples");
				xtw.WriteStartAttribute(mynamespacePrefix, "Name", "urn:samples");
				xtw.WriteString(yDBInfo.Name);
				xtw.WriteEndAttribute();
				xtw.WriteElementString("Datenbank_Name",yDBInfo.Name);
				#endregion
				// Database options go into their own element with a fixed Info attribute. Each
				// Options_Name later becomes one sp_dboption call that sets the option to 'true'.
				xtw.WriteStartElement("Datenbank_Optionen");
				xtw.WriteStartAttribute(mynamespacePrefix, "Info", "urn:samples");
				xtw.WriteString("Diese Optionen sind in der DB gesetzt");
				xtw.WriteEndAttribute();
				foreach(SQLDbOptionInfo dboption in yDBInfo.DbOptions)
				{
					xtw.WriteElementString("Options_Name",dboption.Name);
				}
				xtw.WriteEndElement(); 
				xtw.WriteStartElement("Tabellen");
				foreach(SQLRowSetInfo tabInfo in yDBInfo.Tables)
				{
					xtw.WriteStartElement("Tabelle");
					xtw.WriteStartAttribute(mynamespacePrefix, "Tabellenname", "urn:samples");
					xtw.WriteString(tabInfo.Name);
					xtw.WriteEndAttribute();
					xtw.WriteElementString("Tabellenname",tabInfo.Name);
					xtw.WriteElementString("Start","(");
					foreach(SQLColumnInfo colInfo in tabInfo.Columns)
					{
						xtw.WriteStartElement("Spalte");
						xtw.WriteStartAttribute(mynamespacePrefix, "Spaltenname", "urn:samples");
						xtw.WriteString(colInfo.Name);
						xtw.WriteEndAttribute();
						xtw.WriteStartElement("SpaltenInfo");
						xtw.WriteStartAttribute(mynamespacePrefix, "DBInfo", "urn:samples");
						xtw.WriteString(colInfo.DatabaseInfo.ToString());
						xtw.WriteEndAttribute();
						// Same column layout as ExportTablesToXml, except that the empty TypeInfo
						// attribute is left out. That makes no difference to the script, because
						// attributes are not collected.
						xtw.WriteElementString("Spaltenname",colInfo.ColumnName);
						xtw.WriteElementString("SqlDbTyp",SqlTypeSyntax.FromType(colInfo.ColumnTyp));
						xtw.WriteElementString("Spaltenlänge",colInfo.ColumnLaenge.ToString());
						xtw.WriteElementString("Defaultwert",colInfo.ColumnDefaultWert.ToString());
						xtw.WriteElementString("IsIdentityColumn",colInfo.IsIdentityColumn ? "True" : "False");
						xtw.WriteElementString("Maximale_Länge",colInfo.ColumnMaxLaenge.ToString());
						xtw.WriteElementString("Prezision",colInfo.ColumnPrecision.ToString());
						xtw.WriteElementString("Radix",colInfo.ColumnRadix.ToString());
						xtw.WriteElementString("Scale",colInfo.ColumnScale.ToString());
						xtw.WriteElementString("Ist_Null_Fähig",colInfo.ColumnIsNullAble.ToString());
						xtw.WriteElementString("SQL_Daten_Typ",colInfo.ColumnSqlDataType.ToString());
						xtw.WriteElementString("Ist_SQL_DatumZeit_Typ",colInfo.ColumnSqlDateTime.ToString());
						xtw.WriteEndElement();
						xtw.WriteEndElement();
					}	
					xtw.WriteElementString("Ende",")");
					xtw.WriteEndElement();
				}
				xtw.WriteEndElement();
				#region Sichten
				xtw.WriteStartElement("Sichten");
				foreach(SQLRowSetInfo viewInfo in yDBInfo.Views)
				{
					xtw.WriteStartElement("Sicht");
					xtw.WriteStartAttribute(mynamespacePrefix, "Sichtname", "urn:samples");
					xtw.WriteString(viewInfo.Name);
					xtw.WriteEndAttribute();
					xtw.WriteElementString("Sichtname",viewInfo.Name);
					xtw.WriteElementString("vKlartexte",viewInfo.KlarTexte);
					foreach(SQLColumnInfo colInfo in viewInfo.Columns)
					{
						xtw.WriteStartElement("Spalte");
						xtw.WriteStartAttribute(mynamespacePrefix, "Spaltenname", "urn:samples");
						xtw.WriteString(colInfo.Name);
						xtw.WriteEndAttribute();
						xtw.WriteStartElement("SpaltenInfo");
						xtw.WriteStartAttribute(mynamespacePrefix, "DBInfo", "urn:samples");
						xtw.WriteString(colInfo.DatabaseInfo.ToString());
						xtw.WriteEndAttribute();
						xtw.WriteStartAttribute(mynamespacePrefix, "TypeInfo", "urn:samples");
						xtw.WriteEndAttribute();
						xtw.WriteElementString("vSpaltenname",colInfo.ColumnName);
						xtw.WriteElementString("vSqlDbTyp",SqlTypeSyntax.FromType(colInfo.ColumnTyp));
						xtw.WriteElementString("vSpaltenlänge",colInfo.ColumnLaenge.ToString());
						xtw.WriteElementString("vDefaultwert",colInfo.ColumnDefaultWert.ToString());
						xtw.WriteElementString("vIsIdentityColumn",colInfo.IsIdentityColumn ? "True" : "False");
						xtw.WriteElementString("vIst_Null_Fähig",colInfo.ColumnIsNullAble.ToString());
						xtw.WriteElementString("vMaximale_Länge",colInfo.ColumnMaxLaenge.ToString());
						xtw.WriteElementString("vPrezision",colInfo.ColumnPrecision.ToString());
						xtw.WriteElementString("vRadix",colInfo.ColumnRadix.ToString());
						xtw.WriteElementString("vScale",colInfo.ColumnScale.ToString());
						xtw.WriteElementString("vSQL_Daten_Typ",colInfo.ColumnSqlDataType.ToString());
						xtw.WriteElementString("vIst_SQL_DatumZeit_Typ",colInfo.ColumnSqlDateTime.ToString());
						xtw.WriteEndElement();
						xtw.WriteEndElement();
					}
					xtw.WriteEndElement();
				}
				xtw.WriteEndElement();
				#endregion
				#region Prozeduren
				xtw.WriteStartElement("Prozeduren");
				foreach(SQLRowSetInfo procInfo in yDBInfo.Procedures)
				{
					xtw.WriteStartElement("Prozedur");
					xtw.WriteStartAttribute(mynamespacePrefix, "Prozedurname", "urn:samples");
					xtw.WriteString(procInfo.Name);
					xtw.WriteEndAttribute();
					xtw.WriteElementString("Prozedurname",procInfo.Name);
					xtw.WriteElementString("pKlartexte",procInfo.KlarTexte.ToString());
					foreach(SQLSPParaInfo myparaInfo in procInfo.SP_Para)
					{
						xtw.WriteStartElement("Parameter");
						xtw.WriteStartElement("ParameterInfo");
						xtw.WriteStartAttribute(mynamespacePrefix, "DBInfo", "urn:samples");
						xtw.WriteString(myparaInfo.DatabaseInfo.ToString());
						xtw.WriteEndAttribute();
						xtw.WriteElementString("Parametername",myparaInfo.ParaName);
						xtw.WriteElementString("Ist_Out_Parameter",myparaInfo.IsOutPara.ToString());
						xtw.WriteEndElement();
						xtw.WriteEndElement();
					}
					xtw.WriteEndElement();
				}
				xtw.WriteEndElement();
				#endregion
				#region Trigger
				xtw.WriteStartElement("Triggers");
				foreach(SQLRowSetInfo triggerInfo in yDBInfo.Triggers)
				{
					xtw.WriteStartElement("Trigger");
					xtw.WriteStartAttribute(mynamespacePrefix, "Triggername", "urn:samples");
					xtw.WriteString(triggerInfo.Name);
					xtw.WriteEndAttribute();
					xtw.WriteElementString("Triggername",triggerInfo.Name);
					xtw.WriteElementString("tKlartexte",triggerInfo.KlarTexte.ToString());
					xtw.WriteEndElement();
				}
				xtw.WriteEndElement();
				#endregion
				#region Keys
				xtw.WriteStartElement("Keys");
				foreach(SQLRowSetInfo myRowInfo in yDBInfo.Tables)
				{
					foreach(SQLForeignKeyInfo myFKInfo in myRowInfo.ForeignKeys)
					{
						xtw.WriteElementString("FKBeziehungName",myFKInfo.FKKeyName);
						xtw.WriteElementString("FKBeziehungTable",myFKInfo.FKTableName);
						xtw.WriteElementString("FKTableName",myFKInfo.FKTableName);
						xtw.WriteElementString("FKKeyName",myFKInfo.FKKeyName);
						xtw.WriteElementString("FKColumnName",myFKInfo.FKColumnName);
						xtw.WriteElementString("PKTableName",myFKInfo.PKTableName);
						xtw.WriteElementString("PKKeyName",myFKInfo.PKKeyName);
						xtw.WriteElementString("PKColumnName",myFKInfo.PKColumnName);
						xtw.WriteElementString("Deletrule",myFKInfo.DeleteRule.ToString());
						xtw.WriteElementString("UpdateRule",myFKInfo.UpdateRule.ToString());
					}
					xtw.WriteElementString("kTabellenname",myRowInfo.Name);
					foreach(SQLKeyInfo myKeyInfo in myRowInfo.Keys)
					{
						bool IsPrimaryKey = false;
						// pkeyInfo starts empty for every key, so the options of one key do not
						// carry over to the next.
						string keyInfo = string.Empty;
						string pkeyInfo = string.Empty;
						IndexAttributes ia = myKeyInfo.Attributes;
						keyInfo = ia.ToString();
						if (keyInfo.IndexOf("PrimaryKey") > 0)
						{
							IsPrimaryKey = true;
							xtw.WriteElementString("PrimaryKey",myKeyInfo.Name);
							// Splits the attribute text at commas and moves "Unique" to the front.
							// Every other part is appended with a leading space and without
							// trimming. For an attribute text "X, Unique": "X" gives " X", then "
							// Unique" gives "Unique  X".
							foreach(string s in keyInfo.Split(','))
							{
								if (s.Trim().Equals("Unique"))
								{
									pkeyInfo = "Unique " + pkeyInfo;
								}
								else
								{
									pkeyInfo = pkeyInfo + " " + s;
								}
							}
							// The builder has no case for PKeyInfos. Primary keys are always
							// created as PRIMARY KEY CLUSTERED, whatever this text holds.
							xtw.WriteElementString("PKeyInfos",pkeyInfo);
						}
						else
						{
							IsPrimaryKey = false;
							xtw.WriteElementString("Index",myKeyInfo.Name);
							foreach(string s in keyInfo.Split(','))
							{
								if (s.Trim().Equals("Unique"))
								{
									pkeyInfo = "Unique " + pkeyInfo;
								}
								else
								{
									pkeyInfo = pkeyInfo + " " + s;
								}
							}
							// IKeyInfos is placed between CREATE and INDEX by the builder, so the
							// words built here become the index options, for example "CREATE
							// Unique  X INDEX [name] ON ...".
							xtw.WriteElementString("IKeyInfos",pkeyInfo);
						}

						xtw.WriteStartElement("KeysSpalten");
						xtw.WriteElementString("Anzahl", myKeyInfo.ColumnNames.Length.ToString());
						foreach(string s in myKeyInfo.ColumnNames)
						{
							if (IsPrimaryKey)
							{
								xtw.WriteElementString("kSpalten",s.Trim());
							}
							else
							{
								xtw.WriteElementString("iSpalten",s.Trim());
							}
						}
						xtw.WriteEndElement();
					}
				}
				xtw.WriteEndElement();
				#endregion
				xtw.WriteEndElement();
				xtw.Flush(); 
				xtw.Close();
			}
			catch(Exception ex)
			{
				throw new System.Exception("Fehler beim erstellen der XML Datei! " + ex.Message);
			}
		}

		/// <summary>
		/// erstellt ein SQL Script aus einer XMl Datenbankstruktur Datei
		/// </summary>
		/// <param name="yXMLFileName">Dateiname der xml Datei</param>
		/// <returns>das erstellte SQL Script</returns>
		public string CreateSQLStringFromXMLFile(string yXMLFileName)
		{
			// Passes an empty name, so the database name is taken from the Datenbank_Name element
			// of the file.
			return this.internCreateSQLStringFromXMLFile(yXMLFileName,string.Empty);
		}

		/// <summary>
		/// erstellt ein SQL Script aus einer XMl Datenbankstruktur Datei
		/// </summary>
		/// <param name="yXMLFileName">Dateiname der xml Datei</param>
		/// <param name="yDBName">Name der Datenbank, leer für den Namen aus der xml Datei</param>
		/// <returns>das erstellte SQL Script</returns>
		public string CreateSQLStringFromXMLFile(string yXMLFileName,string  yDBName)
		{
			// yDbName must not be null, because the builder calls Equals on it. An empty string
			// means the name from the file is used.
			return this.internCreateSQLStringFromXMLFile(yXMLFileName,yDBName);
		}
		/// <summary>
		/// erstellt ein SQL Script aus einer XMl Datenbankstruktur Datei
		/// </summary>
		/// <param name="yXMLFileName">Dateiname der xml Datei</param>
		/// <param name="yDbName">Name der Datenbank, leer für den Namen aus der xml Datei</param>
		/// <returns>das erstellte SQL Script</returns>
		private string internCreateSQLStringFromXMLFile(string yXMLFileName,string yDbName)
		{
			// The main script, built in the order of the leaf entries.
			string FS_Script       = string.Empty;
			// Collects, per column of the current table, an "add column if it is missing"
			// statement, so that an existing table gains new columns. It is flushed and reset at
			// Ende.
			string FS_CreateTable  = string.Empty;
			string DbName          = string.Empty;
			string TabelleName     = string.Empty;
			// Collects the ADD CONSTRAINT statements for all foreign keys. They are appended after
			// the whole script, so all tables and keys exist before they are referenced.
			string FK_Abschiss     = string.Empty;
			string FK_Name         = string.Empty;
			// Type name of the current column. The Prezision and Scale cases use it to decide
			// whether a length or a precision and scale is written.
			string XMLColl_Typ_Type = string.Empty;
			// Collects, per column, an "alter column if it exists" statement so that existing
			// columns get the type and nullability from the file. It is flushed and reset at Ende
			// together with FS_CreateTable.
			string FS_AlterColumn  = string.Empty;
			string Indexname       = string.Empty;
			// Number of columns of the current key, read from Anzahl.
			int AnzahlSpalten      = 0;
			// Count of key columns seen so far. When it equals AnzahlSpalten, the column list is
			// closed.
			int IntSPZ             = 0;

			SQLXMLKlasseCollection myKolli = new SQLXMLKlasseCollection();
			SQLXMLKlasse myOneKolli        = new SQLXMLKlasse();
			
			XmlDocument myDoc   = new XmlDocument();
			// XmlDocument.Load throws for a missing or malformed file. Nothing here catches it, so
			// the exception reaches the caller.
			myDoc.Load(yXMLFileName);
			// The document's direct children: the header comment, if one was written, and the root
			// element.
			XmlNodeList myDocNodeList = myDoc.ChildNodes;
			
			myKolli = myOneKolli.InspectCurrentNodeList(myDocNodeList);
			foreach(SQLXMLKlasse sqlx in myKolli)
			{
				// Reads the private fields of each entry directly. Many cases depend on state left
				// by earlier entries (TabelleName, XMLColl_Typ_Type, Indexname, the counters), so
				// the order of elements in the file decides the result.
				switch(sqlx.parent_node)
				{
					case "Datenbank_Name":
						if (yDbName.Equals(string.Empty))
						{
							DbName = sqlx.xml_element_value;
						}
						else
						{
							DbName = yDbName;
						}
						// Assigns instead of appends, so this entry starts the script. For DbName
						// "Shop" the script begins with a guarded CREATE DATABASE [Shop] and "use
						// [Shop]", each followed by a GO line, which SQL Server tools read as a
						// batch separator.
						FS_Script = "IF NOT EXISTS (SELECT name FROM master.sysdatabases WHERE name = N'" + DbName + "') CREATE DATABASE [" + DbName + "] " + "\r\nGO\r\n ";
						FS_Script = FS_Script + "use [" + DbName + "] " +  "\r\nGO\r\n ";
						break;
					case "Options_Name":
						FS_Script = FS_Script + "exec sp_dboption '" + DbName + "', '" + sqlx.xml_element_value + "', 'true' " + "\r\nGO\r\n ";
						break;
					case "Tabellenname":
						// The bracketed table name is kept for the ADD and ALTER fragments of the
						// columns that follow.
						TabelleName =  "[" + sqlx.xml_element_value + "]";
						// CREATE TABLE runs only when no user table with this name exists. For an
						// existing table, the column fragments flushed at Ende add or alter its
						// columns instead.
						FS_Script = FS_Script +  " IF NOT EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'[" + sqlx.xml_element_value + "]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)";
						FS_Script = FS_Script + " CREATE TABLE [" + sqlx.xml_element_value + "] ";
						break;
					case "Start":
						FS_Script = FS_Script + " " + sqlx.xml_element_value;
						break;
					case "Spaltenname":
						// Each column name feeds three texts: the CREATE TABLE column list and the
						// two per-column fragments.
						FS_Script = FS_Script + " [" + sqlx.xml_element_value + "] ";
						FS_CreateTable = FS_CreateTable + " IF NOT EXISTS (SELECT * FROM syscolumns WHERE id = object_id(N'" + TabelleName + "') and syscolumns.name = '" + sqlx.xml_element_value + "')";
						FS_CreateTable = FS_CreateTable + " ALTER TABLE " + TabelleName + " ADD " + sqlx.xml_element_value;
						FS_AlterColumn = FS_AlterColumn + " IF EXISTS (SELECT * FROM syscolumns WHERE id = object_id(N'" + TabelleName + "') and syscolumns.name = '" + sqlx.xml_element_value + "')";
						FS_AlterColumn = FS_AlterColumn + " ALTER TABLE " + TabelleName + " ALTER COLUMN " + sqlx.xml_element_value;
						break;
					case "SqlDbTyp":
						// Only the first word of the type text is used. A type text "varchar X"
						// becomes "[varchar]".
						string[] xml_typen = sqlx.xml_element_value.Split(' ');
						FS_Script = FS_Script + "[" + xml_typen[0] + "] "; 
						FS_CreateTable = FS_CreateTable + " [" + xml_typen[0] + "] "; 
						FS_AlterColumn = FS_AlterColumn + " [" + xml_typen[0] + "] "; 
						XMLColl_Typ_Type = xml_typen[0];
						// For image, timestamp, ntext and text the ALTER COLUMN buffer is emptied.
						// While it stays empty, the nullability and identity cases below append
						// nothing to it.
						if (XMLColl_Typ_Type.Equals("image") || XMLColl_Typ_Type.Equals("timestamp") || XMLColl_Typ_Type.Equals("ntext") || XMLColl_Typ_Type.Equals("text"))
						{
							FS_AlterColumn = string.Empty;
						}
						break;
					// Types in the char, binary and varchar families get their length in
					// parentheses, and decimal opens "(precision" for the Scale case to complete.
					// Other types get nothing. For example, decimal with Prezision 18 and Scale 2
					// becomes "[decimal]  (18, 2) ".
					case "Prezision":
						if (XMLColl_Typ_Type.Equals("char"))
						{
							FS_Script = FS_Script + " (" + sqlx.xml_element_value + ") "; 
							FS_CreateTable = FS_CreateTable + " (" + sqlx.xml_element_value + ") "; 
							FS_AlterColumn = FS_AlterColumn + " (" + sqlx.xml_element_value + ") "; 
						}
						else
							if (XMLColl_Typ_Type.Equals("binary"))
						{
							FS_Script = FS_Script + " (" + sqlx.xml_element_value + ") "; 
							FS_CreateTable = FS_CreateTable + " (" + sqlx.xml_element_value + ") "; 
							FS_AlterColumn = FS_AlterColumn + " (" + sqlx.xml_element_value + ") "; 
						}
							else
							if (XMLColl_Typ_Type.Equals("nchar"))
						{
							FS_Script = FS_Script + " (" + sqlx.xml_element_value + ") "; 
							FS_CreateTable = FS_CreateTable + " (" + sqlx.xml_element_value + ") "; 
							FS_AlterColumn = FS_AlterColumn + " (" + sqlx.xml_element_value + ") "; 
						}
							else
							if (XMLColl_Typ_Type.Equals("varchar"))
						{
							FS_Script = FS_Script + " (" + sqlx.xml_element_value + ") "; 
							FS_CreateTable = FS_CreateTable + " (" + sqlx.xml_element_value + ") "; 
							FS_AlterColumn = FS_AlterColumn + " (" + sqlx.xml_element_value + ") "; 
						}
							else
							if (XMLColl_Typ_Type.Equals("varbinary"))
						{
							FS_Script = FS_Script + " (" + sqlx.xml_element_value + ") "; 
							FS_CreateTable = FS_CreateTable + " (" + sqlx.xml_element_value + ") "; 
							FS_AlterColumn = FS_AlterColumn + " (" + sqlx.xml_element_value + ") "; 
						}
							else
							if (XMLColl_Typ_Type.Equals("nvarchar"))
						{
							FS_Script = FS_Script + " (" + sqlx.xml_element_value + ") "; 
							FS_CreateTable = FS_CreateTable + " (" + sqlx.xml_element_value + ") "; 
							FS_AlterColumn = FS_AlterColumn + " (" + sqlx.xml_element_value + ") "; 
						}
							else
							if (XMLColl_Typ_Type.Equals("char"))
						{
							FS_Script = FS_Script + " (" + sqlx.xml_element_value + ") "; 
							FS_CreateTable = FS_CreateTable + " (" + sqlx.xml_element_value + ") "; 
							FS_AlterColumn = FS_AlterColumn + " (" + sqlx.xml_element_value + ") "; 
						}
							else
							if (XMLColl_Typ_Type.Equals("decimal"))
						{
							FS_Script = FS_Script + " (" + sqlx.xml_element_value; 
							FS_CreateTable = FS_CreateTable + " (" + sqlx.xml_element_value; 
							FS_AlterColumn = FS_AlterColumn + " (" + sqlx.xml_element_value; 
						}
						break;
					case "Scale":
						// Completes the decimal precision opened above. For every other type,
						// Scale adds nothing.
						if (XMLColl_Typ_Type.Equals("decimal"))
						{
							FS_Script = FS_Script + ", " + sqlx.xml_element_value + ") "; 
							FS_CreateTable = FS_CreateTable +  ", " + sqlx.xml_element_value + ") "; 
							FS_AlterColumn = FS_AlterColumn +  ", " + sqlx.xml_element_value + ") "; 
						}
				
						break;
					// Ends the column. For "NO" the column text " [Id] [int] " becomes " [Id]
					// [int] NOT NULL, ", and both per-column fragments are finished with a GO
					// line.
					case "Ist_Null_Fähig":
						
						if (sqlx.xml_element_value.Equals("YES"))
						{
							FS_Script         = FS_Script + ("NULL, ");
							FS_CreateTable    = FS_CreateTable + ("NULL ");
							if (!FS_AlterColumn.Equals(string.Empty))
							{
								FS_AlterColumn    = FS_AlterColumn + ("NULL ");
							}
						}
						else
						{
							FS_Script         = FS_Script + ("NOT NULL, ");
							FS_CreateTable    = FS_CreateTable + ("NOT NULL ");
							if (!FS_AlterColumn.Equals(string.Empty))
							{
								FS_AlterColumn    = FS_AlterColumn + ("NOT NULL ");
							}
						}
						FS_CreateTable    = FS_CreateTable + "\r\nGO\r\n";
						FS_AlterColumn    = FS_AlterColumn + "\r\nGO\r\n";
						break;

					case "IsIdentityColumn":
						// Element order puts IDENTITY right after the type name and before any
						// length or nullability text.
						if (sqlx.xml_element_value.Equals("True"))
						{
							FS_Script      = FS_Script + "IDENTITY ";
							FS_CreateTable = FS_CreateTable + "IDENTITY ";
							if (!FS_AlterColumn.Equals(string.Empty))
							{
								FS_AlterColumn    = FS_AlterColumn + "IDENTITY ";
							}
						}
						break;
					case "Ende":
						//Zeichen Komma und Space am ende der Zeile löschen  
						int myLeangth = FS_Script.Length;
						if (FS_Script.EndsWith(", "))
						{
							FS_Script=FS_Script.Remove(myLeangth-2,2); // die letzen 2 Zeichen weg wegen dem Komma und dem Space
						}
						FS_Script = FS_Script + " " + sqlx.xml_element_value + "\r\nGO\r\n";
						FS_Script = FS_Script + FS_CreateTable + "\r\nGO\r\n";
						FS_Script = FS_Script + FS_AlterColumn + "\r\nGO\r\n";
						FS_CreateTable = string.Empty;
						FS_AlterColumn = string.Empty;
						break;
					case "Sichtname":
						// Drops an existing view so that the following vKlartexte text can create
						// it again.
						FS_Script = FS_Script + "if exists (select * from sysobjects where id = object_id(N'[" + sqlx.xml_element_value + "]') and OBJECTPROPERTY(id, N'IsView') = 1) drop view [" + sqlx.xml_element_value + "] "+ "\r\nGO\r\n";
						break;
					case "vKlartexte":
						FS_Script = FS_Script + " " + sqlx.xml_element_value + " " + "\r\nGO\r\n";
						break;
					case "Prozedurname":
						FS_Script = FS_Script + "if exists (select * from sysobjects where id = object_id(N'[" + sqlx.xml_element_value + "]') and OBJECTPROPERTY(id, N'IsProcedure') = 1) drop procedure [" + sqlx.xml_element_value + "] "+ "\r\nGO\r\n ";
						break;
					case "pKlartexte":
						FS_Script = FS_Script + sqlx.xml_element_value + "\r\nGO\r\n";
						break;
					case "Triggername":
						FS_Script = FS_Script + "if exists (select * from sysobjects where id = object_id(N'[" + sqlx.xml_element_value + "]') and OBJECTPROPERTY(id, N'IsTrigger') = 1) drop trigger [" + sqlx.xml_element_value + "] "+ "\r\nGO\r\n ";
						break;
					case "tKlartexte":
						FS_Script = FS_Script + sqlx.xml_element_value + "\r\nGO\r\n";
						break;
					case "kTabellenname":
						// Sets the table for the primary key and index statements that follow. It
						// replaces the name set by Tabellenname or FKTableName.
						TabelleName = "[" + sqlx.xml_element_value + "] ";
						break;
					case "PrimaryKey":
						// Drops an existing primary key constraint of that name, then opens a
						// clustered primary key whose column list the kSpalten entries fill.
						FS_Script = FS_Script + "IF Exists (SELECT * FROM sysobjects WHERE id = object_id(N'[" + sqlx.xml_element_value + "]') and OBJECTPROPERTY(id, N'IsPrimaryKey') = 1)  ALTER TABLE " + TabelleName+ " DROP CONSTRAINT " + sqlx.xml_element_value + "\r\nGO\r\n";
						FS_Script = FS_Script + "ALTER TABLE " + TabelleName+ " WITH CHECK ADD CONSTRAINT [" + sqlx.xml_element_value + "] PRIMARY KEY CLUSTERED ( ";
						break;
					case "kSpalten":
						// With Anzahl 2 and columns A and B, A gives "[A], " and B closes the list
						// with "[B]) ON [PRIMARY]" and a GO line. With Anzahl 1 the first column
						// closes the list at once.
						IntSPZ++;
						if (IntSPZ == AnzahlSpalten || AnzahlSpalten == 1)
						{
							FS_Script = FS_Script + "[" + sqlx.xml_element_value + "]) ON [PRIMARY] \r\nGO\r\n";
						}
						else
						{
							
							FS_Script = FS_Script + "[" + sqlx.xml_element_value + "], ";
						}
						break;
					case "Anzahl":
						// Resets the counter for each key. The export writes Anzahl before the
						// key's column names, which the counting cases rely on.
						IntSPZ         = 0;
						AnzahlSpalten  = Convert.ToInt32(sqlx.xml_element_value);
						break;
					case "Index":
						// Drops an index with this name if it exists. The name is kept because
						// IKeyInfos, which follows, needs it for CREATE INDEX.
						FS_Script = FS_Script + "IF Exists (SELECT * FROM sysindexes WHERE name = '" + sqlx.xml_element_value + "') DROP INDEX " + TabelleName + "." + sqlx.xml_element_value+ "\r\nGO\r\n";
						Indexname = sqlx.xml_element_value;
						break;
					case "IKeyInfos":
						// Ends with "([", so the first iSpalten name follows the open bracket
						// directly.
						FS_Script = FS_Script + "CREATE " + sqlx.xml_element_value + " INDEX [" + Indexname + "] ON " + TabelleName+ " ([";
						break;
					case "iSpalten":
						IntSPZ++;
						if (IntSPZ == AnzahlSpalten || AnzahlSpalten == 1)
						{
							// A column name ending in "(-)" loses those three characters and is
							// marked DESC. A last column "Datum(-)" ends the list as "Datum] DESC
							// ) ON [PRIMARY]".
							if (sqlx.xml_element_value.EndsWith("(-)"))
							{
								FS_Script += sqlx.xml_element_value;	
								FS_Script = FS_Script.Remove(FS_Script.Length -3,3) + "] DESC ) ON [PRIMARY] \r\nGO\r\n";
							}
							else
							{
								FS_Script = FS_Script + sqlx.xml_element_value + "]) ON [PRIMARY] \r\nGO\r\n";
							}
						}
						else
						{
							if (sqlx.xml_element_value.EndsWith("(-)"))
							{
								FS_Script += sqlx.xml_element_value;	
								FS_Script = FS_Script.Remove(FS_Script.Length -3,3) + "] DESC, [";
							}
							else
							{
								FS_Script = FS_Script + sqlx.xml_element_value + "], ";
							}
						}
						break;
					case "FKTableName":
						// Sets the table that the following FKKeyName entry puts into its ALTER
						// TABLE statement.
						TabelleName = "[" + sqlx.xml_element_value + "] ";
						break;
					case "FKKeyName":
						// Starts "ALTER TABLE [Order]  ADD CONSTRAINT [name] FOREIGN KEY ( [".
						// FKColumnName, PKTableName and PKColumnName then complete it as "(
						// [CustId] ) REFERENCES [Customer] ( [Id] ) ".
						FK_Abschiss  = FK_Abschiss + "ALTER TABLE " + TabelleName +  " ADD CONSTRAINT [";
						FK_Abschiss  = FK_Abschiss + sqlx.xml_element_value + "] FOREIGN KEY ( [";
						break;
					case "FKColumnName":
						FK_Abschiss  = FK_Abschiss + sqlx.xml_element_value + "] ) REFERENCES [";
						break;
					case "PKTableName":
						FK_Abschiss  = FK_Abschiss + sqlx.xml_element_value + "] ( [";
						break;
					case "PKColumnName":
						FK_Abschiss  = FK_Abschiss + sqlx.xml_element_value + "] ) ";
						break;
					case "Deletrule":
						// The rule text must parse as a number, or Convert throws. Only 0 adds ON
						// DELETE CASCADE, and any other number adds nothing.
						if (Convert.ToInt16(sqlx.xml_element_value) == 0)
						{
							FK_Abschiss = FK_Abschiss + "ON DELETE CASCADE " ;
						}
						break;
					case "UpdateRule":
						if (Convert.ToInt16(sqlx.xml_element_value) == 0)
						{
							FK_Abschiss = FK_Abschiss + "ON UPDATE CASCADE " ;
						}
						// UpdateRule finishes each foreign key statement with GO, so it must be
						// the last element of each foreign key.
						FK_Abschiss  = FK_Abschiss + "\r\nGO\r\n";
						break;
					case "FKBeziehungName":
						FK_Name = sqlx.xml_element_value;
						// The foreign key drop is emitted inline in the Keys part of the script.
						// FKBeziehungTable, which follows, supplies the table and the name kept in
						// FK_Name.
						FS_Script = FS_Script + "if exists (select * from sysobjects where id = object_id(N'[" + sqlx.xml_element_value + "]') and OBJECTPROPERTY(id, N'IsForeignKey') = 1)ALTER TABLE ";
						break;
					case "FKBeziehungTable":
						FS_Script = FS_Script + "[" + sqlx.xml_element_value + "] DROP CONSTRAINT " + FK_Name  + "\r\nGO\r\n";
						break;
				}
			}
			// All foreign key additions come after every table, view, procedure, trigger, primary
			// key and index statement.
			FS_Script += FK_Abschiss;
			FK_Abschiss = string.Empty;
			// Writes the script to a file named after the database in the root of drive C,
			// replacing an existing file. WriteLine adds one line break after the script, and the
			// same text without it is returned.
			FileStream myFileStrem = new FileStream(@"C:\" + DbName + ".sql", FileMode.Create, FileAccess.Write);
			StreamWriter myStreamWriter = new StreamWriter(myFileStrem); 
			myStreamWriter.WriteLine( FS_Script );
			myStreamWriter.Close();
			myFileStrem.Close();
			return FS_Script;
		}
	}
}
