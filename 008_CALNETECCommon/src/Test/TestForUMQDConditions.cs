/*
 * Builds a condition tree in which Vorname is like 4711% and Nachname is like MEIER% or MÜLLER%,
 * then prints its SQL for MyTable with parameter values. It then builds a select on HANAUFP,
 * joined to HANAUF by auf_nummer and to HANREN by an explicit condition, and prints that syntax
 * and its parameters.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.SQL.Universal.QueryDef;
using CALNETEC.Common.SQL.Universal;

namespace CALNETEC.Common.Test
{
	[Obsolete("Bitte UniversalManagerQueryDef verwenden!!")]
	public class TestForUMQDConditions
	{
		public static void Main()
		{
			UMQDLikeCondition uc1 = new UMQDLikeCondition("Vorname", "4711%");
			UMQDLikeCondition uc2 = new UMQDLikeCondition("Nachname", "MEIER%");
			UMQDConditionBase uc3 = new UMQDLikeCondition("Nachname", "MÜLLER%");
			UMQDConditionBase uc4 = new UMQDOrCondition(uc2, uc3);
			UMQDAndCondition uc5 = new UMQDAndCondition(uc1, uc4);

			// uqd is only constructed; the printed output comes from uc5 itself.
			UniversalManagerQueryDef uqd = new UniversalManagerQueryDef(uc5);

			Console.WriteLine(uc5.GetConditionExpression("MyTable"));

			foreach (UMQDParameter uqdp in uc5.Parameters.AllParameters)
			{
				Console.WriteLine("{0}={1}", uqdp.Name, uqdp.Value);
			}

			UMSSelectClauseDefinition uscd = new UMSSelectClauseDefinition("HANAUFP");

			uscd.ColumnsToSelect.Add("ap_art_nr", "art_nummer");
			uscd.ColumnsToSelect.Add("ap_art_nam", "art_name");
			uscd.ColumnsToSelect.Add("ap_vk");
			UMSSelectJoinedTable ujt = uscd.JoinTable("HANAUF", "auf_nummer", "auf_nummer");
			ujt.ColumnsToSelect.Add("aa_name");
			ujt.ColumnsToSelect.Add("Auf_datum", "datum");
			// The HANREN join condition compares two columns directly and also requires re_brutto
			// greater than 1000.
			UMQDConditionBase umqdduplic = new UMQDAndCondition(
				 new UMQDEqualCondition(new UMQDColumnExpression("HANAUFP", "ap_re_nr", ""), new UMQDColumnExpression("HANREN", "re_nummer", "")),
				 new UMQDGreaterThanCondition("HANREN", "re_brutto", 1000));
			UMSSelectJoinedTable esser = uscd.JoinTable("HANREN", "HANREN", umqdduplic);
			esser.ColumnsToSelect.Add("re_datum");
			esser.ColumnsToSelect.Add("re_offen");

			// Filters are assigned after the joins are built: auf_nummer from 10000 to 20000 on
			// the main table, and a minimum auf_datum on the HANAUF join.
			uscd.MainTableCondition = new UMQDRangeCondition("auf_nummer", 10000, 20000);
			ujt.FilterCondition = new UMQDGreaterThanCondition("auf_datum", new DateTime(2002, 01, 01));
			Console.WriteLine("Syntax des Selects:");
			Console.WriteLine(uscd.GetSqlSyntax());
			foreach (UMQDParameter uqdp in uscd.Parameters.AllParameters)
			{
				Console.WriteLine("{0}={1}", uqdp.Name, uqdp.Value);
			}
			Console.ReadLine();
		}
	}
}
