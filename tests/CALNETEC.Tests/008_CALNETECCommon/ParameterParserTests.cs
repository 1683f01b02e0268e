/*
 * Unit tests for the common library: command-line parameter parsing, list data items,
 * configuration and hosts files, a JSON reader, RTF import, a file catalog, a result stream, query
 * definitions, logging, object descriptions, error lists, markup attributes, stored-procedure
 * parameters and a single-thread apartment worker. Each test class builds its own inputs and
 * deletes its temporary files in finally blocks. Tests that need a database create it on a
 * SqlServerStandIn, which the using block disposes. Round-trip tests write an object, read it back
 * and compare the two.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Common.BelbeDorJSON;
using CALNETEC.Common.Document;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.FileCopy;
using CALNETEC.Common.MarkupLanguage;
using CALNETEC.Common.Net;
using CALNETEC.Common.ObjectDescriptions;
using CALNETEC.Common.ParameterHandling;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Common.SQL.Universal.QueryDef;
using CALNETEC.Common.Threading;
using Xunit;

namespace CALNETEC.Tests.Common
{
	/// <summary>
	/// Each test parses a layout of positional values, switches and named values, then checks what
	/// each entry holds after Parse.
	/// </summary>
	public class ParameterParserTests
	{
		/// <summary>The layout of RestoreSql: an optional server before two required values.</summary>
		private static ParameterParser CreateRestoreLayout()
		{
			ParameterParser parser = new ParameterParser();
			// The third argument is a position's default and the fourth marks the position
			// optional. ServerName may be left out and then reads "."; BackupFilePath and
			// NewDatabaseName must always be given.
			parser.PositionDependendParameters.Add("ServerName", 1, ".", true);
			parser.PositionDependendParameters.Add("BackupFilePath", 2, "", false);
			parser.PositionDependendParameters.Add("NewDatabaseName", 3, "", false);
			parser.Switches.Add("ReplaceDB");
			// A named value's default is its second argument; InstanceName reads DEFAULT unless it
			// is given.
			parser.NamedValues.Add("UserName", "");
			parser.NamedValues.Add("InstanceName", "DEFAULT");
			return parser;
		}

		[Fact]
		public void PositionalValuesFillRequiredPositionsBeforeTheOptionalLeadingOne()
		{
			ParameterParser parser = CreateRestoreLayout();

			// Two values for two required positions: they go to positions 2 and 3, and the
			// optional position 1 keeps ".".
			Assert.True(parser.Parse(new[] { @"C:\b.bak", "NewDb" }));
			Assert.Equal(".", parser.PositionDependendParameters[1]);
			Assert.Equal(@"C:\b.bak", parser.PositionDependendParameters[2]);
			Assert.Equal("NewDb", parser.PositionDependendParameters[3]);

			// Three values fill all three positions in order, so srv replaces the default.
			Assert.True(parser.Parse(new[] { "srv", @"C:\b.bak", "NewDb" }));
			Assert.Equal("srv", parser.PositionDependendParameters[1]);
			Assert.Equal(@"C:\b.bak", parser.PositionDependendParameters[2]);
			Assert.Equal("NewDb", parser.PositionDependendParameters[3]);
		}

		[Fact]
		public void PositionalValuesFillInOrderWhenTheFirstIsRequired()
		{
			ParameterParser parser = new ParameterParser();
			// Here the required position comes first, so a single value goes to Source and Target
			// keeps out.
			parser.PositionDependendParameters.Add("Source", 1, "", false);
			parser.PositionDependendParameters.Add("Target", 2, "out", true);

			Assert.True(parser.Parse(new[] { "in" }));
			Assert.Equal("in", parser.PositionDependendParameters[1]);
			Assert.Equal("out", parser.PositionDependendParameters[2]);
		}

		[Fact]
		public void PositionalValuesSkipAGapInThePositions()
		{
			ParameterParser parser = new ParameterParser();
			// Positions 1 and 3 with no position 2: the single value goes to the required position
			// 3, and the optional position 1 keeps its default.
			parser.PositionDependendParameters.Add("ServerName", 1, ".", true);
			parser.PositionDependendParameters.Add("Target", 3, "", false);

			Assert.True(parser.Parse(new[] { "out" }));
			Assert.Equal(".", parser.PositionDependendParameters[1]);
			Assert.Equal("out", parser.PositionDependendParameters[3]);
		}

		[Fact]
		public void SwitchesAndNamedValuesMatchWithoutCaseAndResetOnEachParse()
		{
			ParameterParser parser = CreateRestoreLayout();

			// replacedb matches the switch ReplaceDB without regard to case. username=sa=1 is
			// split at its first "=", so the value is sa=1. The two remaining values go to
			// positions 2 and 3.
			Assert.True(parser.Parse(new[] { "replacedb", "username=sa=1", "b.bak", "Db" }));
			Assert.True(parser.Switches["ReplaceDB"]);
			Assert.Equal("sa=1", parser.NamedValues["UserName"]);
			Assert.Equal("DEFAULT", parser.NamedValues["InstanceName"]);
			Assert.Equal("b.bak", parser.PositionDependendParameters[2]);

			// A second Parse without the switch and the named value resets both: the switch is
			// false again and UserName returns to its default "".
			Assert.True(parser.Parse(new[] { "b.bak", "Db" }));
			Assert.False(parser.Switches["ReplaceDB"]);
			Assert.Equal("", parser.NamedValues["UserName"]);
		}

		[Fact]
		public void ParseIsRefusedForUnknownNamesTooManyValuesAndMissingRequiredOnes()
		{
			ParameterParser parser = CreateRestoreLayout();

			// Refused in turn: an unknown name (Port), an empty name before "=", four values for
			// three positions, one value for two required positions, and no values at all.
			Assert.False(parser.Parse(new[] { "Port=1433", "b.bak", "Db" }));
			Assert.False(parser.Parse(new[] { "=x", "b.bak", "Db" }));
			Assert.False(parser.Parse(new[] { "srv", "b.bak", "Db", "extra" }));
			Assert.False(parser.Parse(new[] { "b.bak" }));
			Assert.False(parser.Parse(new string[0]));
		}

		[Fact]
		public void UsageNamesPositionsNamedValuesAndSwitches()
		{
			// Optional positions are shown in brackets and required ones in angle brackets,
			// followed by named values as [Name=<Wert>] and switches in brackets. The first
			// argument leads the line, and the second is appended with no space.
			Assert.Equal("X [<ServerName>] <BackupFilePath> <NewDatabaseName> [UserName=<Wert>] [InstanceName=<Wert>] [ReplaceDB]!",
				CreateRestoreLayout().GetUsage("X", "!"));
		}
	}

	public class ListDataSourceTests
	{
		[Fact]
		public void LookupsByTagPassOverAnItemWithoutTag()
		{
			PELMETRAListDataSource list = new PELMETRAListDataSource();
			// The first item is built without a tag, and the lookups by tag must pass over it.
			list.AddItem(PELMETRAListDataItem.GetCheckedDataItemShort("k", "Keiner", false));
			list.AddItem("Zwei", "die zweite", 2);
			list.AddItem("Be", "", "b");

			Assert.Equal("Zwei", list.GetNameByTag(2));
			Assert.Equal("die zweite", list.GetDescriptionByTag(2));
			Assert.Null(list.GetItemByTag(5));
			// The tagless item still counts in the indices, so the third item, with tag b, is at
			// index 2.
			Assert.Equal(2, list.IndexOfTag("b"));
		}
	}

	public class ApplicationConfigurationFileTests
	{
		[Fact]
		public void SavingTheAppSettingsKeepsTheOtherSectionsOfTheFile()
		{
			string path = Path.GetTempFileName();
			try
			{
				// A file with a connectionStrings section next to appSettings. Saving must keep
				// the other section and end with two appSettings entries: the existing CoreName
				// and the added ServiceName.
				File.WriteAllText(path, "<?xml version=\"1.0\"?><configuration><connectionStrings><add name=\"Db\" connectionString=\"Server=srv\" /></connectionStrings>"
					+ "<appSettings><add key=\"CoreName\" value=\"Core1\" /></appSettings></configuration>");
				ApplicationConfiguration.ApplicationConfigurationFile file = new ApplicationConfiguration.ApplicationConfigurationFile(path);
				file.Entries.Add(new ApplicationConfiguration.ApplicationConfigurationFileEntry { Key = "ServiceName", Value = "Svc" });
				file.SaveTo(path);

				XmlDocument saved = new XmlDocument();
				saved.Load(path);
				Assert.NotNull(saved.SelectSingleNode("/configuration/connectionStrings/add[@name='Db']"));
				Assert.Equal(2, saved.SelectNodes("/configuration/appSettings/add").Count);
			}
			finally
			{
				File.Delete(path);
			}
		}
	}

	public class JSONReaderProxyTests
	{
		[Theory]
		[InlineData("[1,")]
		[InlineData("{\"a\":1")]
		public void InputEndingInsideAContainerEndsWithAnErrorInsteadOfHanging(string yJson)
		{
			// Runs on a pool thread so that a reader that never returns cannot block the test.
			// Record.Exception returns whatever the reading threw, or null if it threw nothing.
			Task<Exception> lRead = Task.Run(() => Record.Exception(() =>
			{
				using (JSONReaderProxy lProxy = new JSONReaderProxy(new MemoryStream(Encoding.UTF8.GetBytes(yJson)), true))
				{
					lProxy.ReadNextToken();
				}
			}));

			// Waits up to 10 seconds. A result that is not null means the incomplete input ended
			// in an exception.
			Assert.True(lRead.Wait(10000), "Reading hangs.");
			Assert.NotNull(lRead.Result);
		}
	}

	public class PELMETRADocumentRTFTests
	{
		[Fact]
		public void UnicodeCharacterWithItsFallbackCharacterIsImportedOnce()
		{
			PELMETRADocument lDocument = new PELMETRADocument();
			lDocument.ImportFromRTFText(@"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\pard\f0 A\u937?B\par}", '[', ']');

			// TrimEnd removes whatever trailing whitespace the paragraph end leaves.
			Assert.Equal("A\u03A9B", lDocument.ToPlainText().TrimEnd());
		}
	}

	public class PELMETRACatalogTests
	{
		[Fact]
		public void CatalogAppendedToAnArchiveIsReadBackWithItsFiles()
		{
			MemoryStream lArchive = new MemoryStream();
			// the file data come before the catalog
			lArchive.Write(new byte[100], 0, 100);
			using (PELMETRACatalog lCatalog = new PELMETRACatalog())
			{
				lCatalog.AddFileDescriptor(new PELMETRAFileDescriptor() { FileName = "a.txt" });
				lCatalog.AddFileDescriptor(new PELMETRAFileDescriptor() { FileName = "b.txt" });
				lCatalog.WriteTo(lArchive);
			}

			using (PELMETRACatalog lCatalog = new PELMETRACatalog())
			{
				// The stream is not rewound after writing, so the catalog must be found from the
				// stream as it stands after the write.
				lCatalog.ReadFrom(lArchive);
				// Both descriptors come back in the order they were added.
				Assert.Equal(new[] { "a.txt", "b.txt" }, lCatalog.GetTopLevelDirectory().GetFiles().Select(f => f.FileName));
			}
		}

		[Fact]
		public void DirectoryListsOnlyItsOwnFilesWhateverTheCase()
		{
			using (PELMETRACatalog lCatalog = new PELMETRACatalog())
			{
				// Four directories are registered: A, AB, a subdirectory C of A, and a, which
				// differs from A only in case.
				lCatalog.AddFileDescriptor(new PELMETRAFileDescriptor() { FileDirectoryRelative = "A", FileName = "a.txt" });
				lCatalog.AddFileDescriptor(new PELMETRAFileDescriptor() { FileDirectoryRelative = "AB", FileName = "ab.txt" });
				lCatalog.AddFileDescriptor(new PELMETRAFileDescriptor() { FileDirectoryRelative = Path.Combine("A", "C"), FileName = "c.txt" });
				lCatalog.AddFileDescriptor(new PELMETRAFileDescriptor() { FileDirectoryRelative = "a", FileName = "klein.txt" });

				PELMETRACatalogDirectory lDirectory = lCatalog.GetTopLevelDirectory().GetDirectories()[0];
				// The first directory merges A and a. It lists neither ab.txt from AB, whose name
				// only begins with A, nor c.txt from its subdirectory.
				Assert.Equal(new[] { "a.txt", "klein.txt" }, lDirectory.GetFiles().Select(f => f.FileName));
			}
		}
	}

	public class HostsFileTests
	{
		[Fact]
		public void EditingOneEntryKeepsTheOtherMappings()
		{
			string path = Path.GetTempFileName();
			try
			{
				File.WriteAllText(path, "127.0.0.1 localhost\n10.0.0.1 server\n");
				// Disposing the HostsFile at the end of the using block is what writes the file,
				// since it is read right afterwards.
				using (HostsFile hosts = new HostsFile(path))
				{
					((HostFileEntry)hosts.Entries[1]).HostName = "server2";
				}

				string text = File.ReadAllText(path);
				Assert.Contains("127.0.0.1", text);
				Assert.Contains("localhost", text);
				Assert.Contains("server2", text);
			}
			finally
			{
				File.Delete(path);
			}
		}
	}

	public class ResultReaderTests
	{
		[Fact]
		public void AnObjectNotYetFullyWrittenIsReadOnceItsLastBytesArrive()
		{
			MemoryStream written = new MemoryStream();
			// The complete serialized bytes of one object, of which the stream below first
			// receives all but the last 3.
			new ResultWriter(written, false).WriteSerializableObject("Kunde 1");
			byte[] bytes = written.ToArray();

			MemoryStream stream = new MemoryStream();
			stream.Write(bytes, 0, bytes.Length - 3);
			ResultReader reader = new ResultReader(stream, false);
			// An incomplete object gives null instead of a partial result or an exception.
			Assert.Null(reader.ReadSerializableObject());

			// The first read may have moved the shared stream's position, so the missing 3 bytes
			// are appended explicitly at the end.
			stream.Seek(0, SeekOrigin.End);
			stream.Write(bytes, bytes.Length - 3, 3);
			// The same reader then returns the whole object once the remaining bytes are there.
			Assert.Equal("Kunde 1", reader.ReadSerializableObject());
		}
	}

	public class UniversalQueryDefTests
	{
		[Fact]
		public void JoinConditionThatIsNoColumnPairIsReadBackAsWritten()
		{
			UMQDJoinDefinition written = new UMQDJoinDefinition();
			written.JoinedTableName = "Child";
			// The condition compares a column with the constant 1 instead of pairing two columns,
			// and it must survive the XML round trip.
			written.JoinCondition = new UMQDEqualCondition("Child", "Kind", 1);
			XmlDocument document = new XmlDocument();
			XmlNode node = document.AppendChild(document.CreateElement("Join"));
			written.WriteToXmlNode(node, document);

			UMQDJoinDefinition read = UMQDJoinDefinition.CreateFromXmlNode(node);
			Assert.NotNull(read.JoinCondition);
			// Both conditions are rendered with the same alias, Main, so they can only differ in
			// what was written and read.
			Assert.Equal(written.JoinCondition.GetConditionExpression("Main"), read.JoinCondition.GetConditionExpression("Main"));
		}

		[Fact]
		public void SubtractingFromNoConditionKeepsEverythingButTheSubtracted()
		{
			UMQDConditionBase noCondition = null;
			UMQDConditionBase excluded = new UMQDEqualCondition("Name", "x");

			// A null left side must behave like the tautology, meaning "everything", so both
			// subtractions produce the same expression.
			Assert.Equal((new UMQDTautologyCondition() - excluded).GetConditionExpression("T"),
				(noCondition - excluded).GetConditionExpression("T"));
		}

		[Fact]
		public void DistinctSelectIsReadBackAsWritten()
		{
			UniversalManagerQueryBody written = new UniversalManagerQueryBody();
			written.DistinctSelect = true;
			XmlDocument document = new XmlDocument();
			XmlNode node = document.AppendChild(document.CreateElement("Query"));
			written.WriteToXmlNode(node, document);

			UniversalManagerQueryBody read = new UniversalManagerQueryBody();
			read.ReadFromXmlNode(node);
			Assert.True(read.DistinctSelect);
		}

		[Fact]
		public void FullTextSearchWithoutTheCapabilityBindsTheLikeTermsAsParameters()
		{
			UMQDFullTextSearchCondition either = new UMQDFullTextSearchCondition("", "Name", new UMQDFTCOrExpression("Haus", "Hof*"));
			either.Capabilities = UMQDCapabilities.None;
			// The parameters are inspected only after the expression has been built.
			either.GetConditionExpression("T");
			// Without full-text capability, each term becomes a LIKE parameter with * turned into
			// %: Haus stays Haus, and Hof* becomes Hof%.
			Assert.Equal(new object[] { "Haus", "Hof%" }, either.Parameters.AllParameters.Select(p => p.Value).ToArray());

			UMQDFullTextSearchCondition plain = new UMQDFullTextSearchCondition("Name", "Haus*");
			plain.Capabilities = UMQDCapabilities.None;
			plain.GetConditionExpression("T");
			Assert.Equal(new object[] { "Haus%" }, plain.Parameters.AllParameters.Select(p => p.Value).ToArray());
		}
	}

	public class UMQDOperationExpressionTests
	{
		[Fact]
		public void NestedOperationKeepsItsGroupingInTheWhereSyntax()
		{
			UMQDOperationExpression sum = new UMQDOperationExpression("+", new UMQDColumnExpression("T", "A", ""), new UMQDColumnExpression("T", "B", ""));
			UMQDOperationExpression product = new UMQDOperationExpression("*", sum, new UMQDColumnExpression("T", "C", ""));

			// Each operation is wrapped in its own parentheses and each column is written as
			// [Table].[Column], so the sum stays grouped inside the product.
			Assert.Equal("(([T].[A] + [T].[B]) * [T].[C])", product.ToWhereSyntax());
		}
	}

	public class ActionLoggerTests
	{
		[Fact]
		public void ADisposedLoggerLetsANewLoggerWriteTheSameFile()
		{
			string path = Path.GetTempFileName();
			try
			{
				// The first logger is disposed before the second opens the same path.
				using (ActionLogger first = new ActionLogger(path))
					first.WriteLog("Info", 0, "eins");
				using (ActionLogger second = new ActionLogger(path))
					second.WriteLog("Info", 0, "zwei");

				// The file must end with the second logger's entry, so the second logger was able
				// to write after the first was disposed.
				Assert.EndsWith("Info: zwei", File.ReadAllText(path).TrimEnd());
			}
			finally
			{
				File.Delete(path);
			}
		}
	}

	public class ObjectDescriptionManagerTests
	{
		private class FailingManager : IObjectDescriptionProvidingManager
		{
			public void CompleteDescription(string yTempTableName, TransactionProvider yTProvider, ExceptionListener yListener)
			{
				// Fails on every lookup, so the manager's handling of a failing provider is what
				// the test exercises.
				throw new InvalidOperationException("Beschreibung fehlt");
			}
		}

		[Fact]
		public void AFailingLookupIsReportedToTheCallersListener()
		{
			using (SqlServerStandIn sql = new SqlServerStandIn())
			{
				sql.Execute("master", "CREATE DATABASE [Kasse]");
				ObjectDescriptionManager manager = new ObjectDescriptionManager(null);
				manager.Register(new FailingManager());
				ExceptionListener listener = new ExceptionListener("Test");

				// One unknown ID is looked up. If the exception escaped GetObjectDescriptions
				// instead of going to the listener, the test would fail here.
				manager.GetObjectDescriptions(new[] { Guid.NewGuid() },
					new TransactionProvider(new SqlServerConnectionData(sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "Kasse"), IsolationLevel.ReadCommitted), listener);
				Assert.True(listener.HasCatchedExceptions);
			}
		}
	}

	public class CheckErrorListenerTests
	{
		[Fact]
		public void ReverseOccurrenceSortPutsTheLatestEntryFirst()
		{
			CheckErrorListener listener = new CheckErrorListener();
			// Two entries a day apart, added with the older one first.
			listener.Add(CheckErrorInfo.Create(CheckErrorTyp.Error, "older", "", "", "", new DateTime(2024, 1, 1), null));
			listener.Add(CheckErrorInfo.Create(CheckErrorTyp.Error, "newer", "", "", "", new DateTime(2024, 1, 2), null));

			// The reverse sort by occurrence must put the later entry first.
			listener.Sort(CheckErrorInfoComparerFlags.OccurredReverse);
			Assert.Equal(new[] { "newer", "older" }, listener.VeryAllErrorInfos.Select(e => e.Message));
		}
	}

	public class MLAttributeCollectionTests
	{
		[Fact]
		public void NewAttributeKeepsTheSpellingOfItsName()
		{
			MLDocument document = new MLDocument();
			MLElement div = new MLElement(document, document);
			div.TagName = "div";

			// The name is set in mixed case.
			div.Attributes.SetAttributeValue("tabIndex", "1");
			// The written markup keeps the name as given, and an element without content is
			// written as self-closing.
			Assert.Equal("<div tabIndex=\"1\"/>", div.OuterML);
			// The lookup in capitals still finds the attribute, so matching by name ignores case.
			Assert.Equal("1", div.Attributes.GetFirstValueByName("TABINDEX", null));
		}
	}

	public class SQLSPParaInfoCollectionTests
	{
		[Fact]
		public void ProcedureWithoutParametersHasNone()
		{
			using (SqlServerStandIn sql = new SqlServerStandIn())
			{
				sql.Execute("master", "CREATE DATABASE [Kasse]");
				// A procedure that declares no parameters, so the collection must be empty.
				sql.Execute("Kasse", "CREATE PROCEDURE Leer AS SELECT 1");
				SQLDatabaseInfo db = new SQLDatabaseInfo(new SqlServerConnectionData(sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "Kasse"));

				Assert.Equal(0, new SQLSPParaInfoCollection(db, "Leer").Count);
			}
		}
	}

	public class SingleThreadApartmentWorkerTests
	{
		[Fact]
		public void CallThatTimedOutWaitingInTheQueueIsNotRunLater()
		{
			SingleThreadApartmentWorker worker = new SingleThreadApartmentWorker();
			ManualResetEvent busy = new ManualResetEvent(false);
			ManualResetEvent release = new ManualResetEvent(false);
			bool ranLate = false;
			try
			{
				ThreadPool.QueueUserWorkItem(delegate
				{
					// Occupies the worker from a pool thread: the call signals busy and then waits
					// up to 3 seconds for release. A TimeoutException from this call is swallowed
					// so it does not end the pool thread with an error.
					try { worker.Invoke(3000, () => { busy.Set(); release.WaitOne(3000); }, "Lang"); }
					catch (TimeoutException) { }
				});
				// Waits until the first call is running, so the worker is certainly busy when the
				// second call is queued.
				Assert.True(busy.WaitOne(5000));

				// The second call's 200 ms run out while the worker is still busy, so it must
				// throw TimeoutException.
				Assert.Throws<TimeoutException>(() => worker.Invoke(200, () => ranLate = true, "Spaet"));
				Thread.Sleep(1000);
				// ranLate is read one second after the timeout; the queued call must not have run
				// by then.
				Assert.False(ranLate);
			}
			finally
			{
				// Releases the blocked first call and disposes the worker whether or not the
				// assertions held.
				release.Set();
				worker.Dispose();
			}
		}
	}
}
