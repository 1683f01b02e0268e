/*
 * A console test that round-trips a query definition through XML and then builds a SQL command
 * from it. It creates the condition kinds shown, nests them in an And/Or/Not tree and adds two
 * joins. It writes the definition to test.xml, loads it into a new definition, and writes that to
 * test2.xml so the two files can be compared. It then fills a SqlCommand for "PersonCache" from
 * the loaded definition and waits for Enter.
 */
using System;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Common.SQL.Universal.QueryDef;
using CALNETEC.Common.SQL;
using System.Data;
using System.Data.SqlClient;

namespace CALNETEC.Common.Test
{
	/// <summary>
	/// Zusammenfassung für TestForXmlNodeSaveable.
	/// </summary>
	public class TestForXmlNodeSaveable
	{
		public static void Main()
		{
            // The twelve conditions c1 to cc are created in turn, each with its own key and value,
            // so every kind appears in the serialized tree.
            var c1 = new UMQDEqualCondition("Key1", "Eins");
            var c2 = new UMQDEqualCondition("Key2", "Zwei");
            var c3 = new UMQDGreaterThanCondition("Key3", "Drei");
            var c4 = new UMQDLessThanCondition("Key4", "Vier");
            var c5 = new UMQDGreaterThanOrEqualCondition("Key5", "Fünf");
            var c6 = new UMQDLessThanOrEqualCondition("Key6", "Sechs");
            var c7 = new UMQDNotEqualCondition("Key7", "Sieben");
            var c8 = new UMQDNotGreaterThanCondition("Key8", "Acht");
            var c9 = new UMQDNotLessThanCondition("Key9", "Neun");
            var ca = new UMQDLikeCondition("Key10", "Zeh*");
            var cb = new UMQDInSubqueryCondition("Key11", "SELECT ELEVEN FROM NOTHING WHERE OrtsName=@SuchOrt");
            // Binds the @SuchOrt placeholder that appears in cb's subquery text.
            cb.AddSubQueryParameter("@SuchOrt", "Nirgends");
			var cc = new UMQDBetweenCondition("Key12", "Hier12", "Dort12");

		    // The tree has three levels: pairs such as ae and af, combined into al, am and an,
		    // then into ap and aq. cc is negated twice, through ak and ao.
		    var ae = new UMQDAndCondition(c1, c2);
            UMQDConditionBase af = new UMQDOrCondition(c3, c4);

            UMQDConditionBase ag = new UMQDNotCondition(c5);
            UMQDConditionBase ah = new UMQDAndCondition(c6, c7);
            UMQDConditionBase ai = new UMQDAndCondition(c8, c9);

            UMQDConditionBase aj = new UMQDOrCondition(ca, cb);
            UMQDConditionBase ak = new UMQDNotCondition(cc);

            var al = new UMQDAndCondition(ae, af);
            UMQDConditionBase am = new UMQDAndCondition(ag, ah);
            UMQDConditionBase an = new UMQDAndCondition(ai, aj);
            UMQDConditionBase ao = new UMQDNotCondition(ak);

            var ap = new UMQDAndCondition(al, am);
            UMQDConditionBase aq = new UMQDAndCondition(an, ao);


		    // Both join conditions compare PersonId with an Id column, one through "Person" and
		    // one through "PersonSecond".
		    var d1 = new UMQDCrossTablesEqualsCondition("PersonId", "Person", "Id");
            var d2 = new UMQDCrossTablesEqualsCondition("PersonId", "PersonSecond", "Id");


            var def = new UniversalManagerQueryDef(new UMQDAndCondition(ap, aq));
            // Both joins name "Person". The second also passes "PersonSecond", the name that d2
            // refers to.
            def.JoinDefinitions.Add(new UMQDJoinDefinition("Person", d1));
            def.JoinDefinitions.Add(new UMQDJoinDefinition("Person", "PersonSecond", d2));

		    var doc1 = new System.Xml.XmlDocument();
		    var root1 = doc1.CreateElement("MainNode");
		    doc1.AppendChild(root1);
		    // The definition writes itself beneath the MainNode root. ReadFromXmlNode later reads
		    // from that same element.
		    def.WriteToXmlNode(root1, doc1);
		    doc1.Save(@"C:\test.xml");


		    var doc2 = new System.Xml.XmlDocument();
		    doc2.Load(@"C:\test.xml");
		    // An empty definition is filled from the loaded document element, and writing it again
		    // produces test2.xml for comparison with test.xml.
		    var deserializedDef = new UniversalManagerQueryDef();
		    deserializedDef.ReadFromXmlNode(doc2.DocumentElement);
		    var doc3 = new System.Xml.XmlDocument();
		    var root3 = doc3.CreateElement("MainNode");
		    doc3.AppendChild(root3);
		    deserializedDef.WriteToXmlNode(root3, doc3);
		    doc3.Save(@"C:\test2.xml");



		    var builder = new UniversalManagerSqlBuilder();
		    // The provider uses a default SqlServerConnectionData and RepeatableRead isolation.
		    var provider = new TransactionProvider(new SqlServerConnectionData(), System.Data.IsolationLevel.RepeatableRead);
		    var newCmd = new System.Data.SqlClient.SqlCommand();

		    var holder = new GenericDataHolder(new[] {"ID", "Feld1", "Feld2"}, new[] {"ID"}, new string[0]);
            // This fills newCmd from the deserialized definition. The command is neither executed
            // nor printed here.
            UniversalManagerSqlBuilder.FillSelectCommandFromQueryDefAndAddParameters(provider, "PersonCache", deserializedDef, holder, newCmd);

		    // Keeps the console window open until Enter is pressed.
		    System.Console.ReadLine();
		}
	}
}
