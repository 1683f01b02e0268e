/*
 * Runs a joined query over message headers and their categories and builds a two-level group field
 * definition. It then reads the results through SqlGroupedReader, printing each group row, its
 * subgroups and their subgroups as numbered, indented field lists. Afterwards the raw reader is
 * drained and closed, SQL errors are printed, and the connection is closed.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Universal;
using SqlGroupedReader = CALNETEC.Common.SQL.Universal.SqlGroupedReader;

namespace CALNETEC.Common.Test
{
	public class testForSqlGroupedReader
	{
		public static void Main()
		{


			SqlServerConnectionData conn = new SqlServerConnectionData("sqlserver.example", "sa", "<password>", "MessageToolKonfigDB");
			System.Data.SqlClient.SqlConnection sqlconn = new System.Data.SqlClient.SqlConnection(conn.ConnectionString);

			sqlconn.Open();

			// The left joins keep headers that have no categories; their category columns then
			// come back as DBNull. The ORDER BY keeps rows with the same MessageId, MHeaderId and
			// Name adjacent, sorted by category type position.
			System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("select top 300 A.Name,A.MessageId,A.RelPfad,A.LangCulture,A.LastChanged,C.KatId as KategorienId,C.Bezeichnung as KategorienName,C.Nummer as KategorienNummer,D.Name as KategorienTypName,D.AnzahlStellen as KategorienTypAnzahlStellen, D.Position as KategorienTypPosition, E.Nummer as KatTypKatNummer,E.Bezeichnung as KatTypKatName from MessageHeader A Left join MessageKategorien B on A.MheaderId=B.MHeaderId Left join Kategorien C on B.KatID=C.KatId Left join KategorienTypen D on C.KatTypId=D.KatTypId Left join Kategorien E on D.KatTypId=E.KatTypId order by A.MessageId,A.MHeaderId,A.Name,D.Position", sqlconn);

			try
			{
				System.Data.SqlClient.SqlDataReader sdr = cmd.E2XExecuteReader();


				// The outer level names the header columns, and the subgroup level names the
				// category columns by the aliases given in the select list.
				SqlGroupedReader.GroupFieldsDefinition gfd = new SqlGroupedReader.GroupFieldsDefinition();
				gfd.AddGroupField("Name");
				gfd.AddGroupField("MessageId");
				gfd.AddGroupField("RelPfad");
				gfd.AddGroupField("LangCulture");
				gfd.AddGroupField("LastChanged");
				gfd.SubGroupDefinition = new SqlGroupedReader.GroupFieldsDefinition();
				gfd.SubGroupDefinition.AddGroupField("KategorienId");
				gfd.SubGroupDefinition.AddGroupField("KategorienName");
				gfd.SubGroupDefinition.AddGroupField("KategorienNummer");
				gfd.SubGroupDefinition.AddGroupField("KategorienTypName");
				gfd.SubGroupDefinition.AddGroupField("KategorienTypAnzahlStellen");
				gfd.SubGroupDefinition.AddGroupField("KategorienTypPosition");

				SqlGroupedReader.SqlGroupedReader csdr = new SqlGroupedReader.SqlGroupedReader(sdr);
				Int32 zaehl = 0;

				// zaehl counts top-level group rows, while zaehl2 and zaehl3 restart for each
				// parent. For example, 3.2.1 is the first sub-subgroup of the second subgroup of
				// the third group.
				while (csdr.Read())
				{
					zaehl++;

					//Dies ist je Kategorization so
					Console.WriteLine("***Ergebnis {0}:", zaehl);
					for (int xp = 0; xp < csdr.CurrentGroupRow.FieldCount; xp++)
					{
						String fieldname = csdr.CurrentGroupRow.GetFieldName(xp);
						Object value = csdr.CurrentGroupRow[fieldname];
						Console.WriteLine("\t[{0}]={1}", fieldname, value);
					}
					Int32 zaehl2 = 0;
					foreach (SqlGroupedReader.GroupedRow row2 in csdr.CurrentGroupRow.SubGroups)
					{
						zaehl2++;

						//Dies ist je Kategorien-Id so
						Console.WriteLine("\t***Ergebnis {0}.{1}:", zaehl, zaehl2);

						for (int xp = 0; xp < row2.FieldCount; xp++)
						{
							String fieldname = row2.GetFieldName(xp);
							Object value = row2[fieldname];
							Console.WriteLine("\t\t[{0}]={1}", fieldname, value);
						}

						Int32 zaehl3 = 0;
						foreach (SqlGroupedReader.GroupedRow row3 in row2.SubGroups)
						{
							zaehl3++;

							Console.WriteLine("\t\t***Ergebnis {0}.{1}.{2}:", zaehl, zaehl2, zaehl3);

							for (int xp = 0; xp < row3.FieldCount; xp++)
							{
								String fieldname = row3.GetFieldName(xp);
								Object value = row3[fieldname];
								Console.WriteLine("\t\t\t[{0}]={1}", fieldname, value);
							}
						}

					}


				}

				// Reads any rows still left on sdr before closing it; the empty inner loop reads
				// no field values.
				while (sdr.Read())
				{
					for (int xp = 0; xp < sdr.FieldCount; xp++)
					{
					}

				}

				sdr.Close();
			}
			catch (System.Data.SqlClient.SqlException se)
			{
				Console.WriteLine(se.Message);
			}
			sqlconn.Close();
		}
	}
}
