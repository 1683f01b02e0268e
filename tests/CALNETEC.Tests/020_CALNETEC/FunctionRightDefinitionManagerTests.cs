/*
 * Tests FunctionRightDefinitionManager without a working database. The test class itself serves as
 * ITransactionManagerProvider, handing the manager a TransactionManager whose connection fails
 * within its two-second timeout. An empty list succeeds without any connection. A single right
 * fails, is reported to the listener and leaves no cached entry. The manager's IComparer orders
 * definitions by name alone.
 */
using System;
using System.Collections;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.FRD;
using CALNETEC.FRD.Data;
using Xunit;

namespace CALNETEC.Tests.FRD
{
	public class FunctionRightDefinitionManagerTests : ITransactionManagerProvider
	{
		/// <summary>A server that refuses every connection at once: no database here.</summary>
		private readonly TransactionManager _mgr = new TransactionManager(new SqlServerConnectionData
			{ ServerName = "127.0.0.1,1", UserName = "sa", Password = "x", Database = "CALNETECAdmin", ConnectionTimeOut = 2 });

		/// <summary>
		/// Explicit implementation: the manager is built with this and reaches _mgr only through
		/// the interface.
		/// </summary>
		TransactionManager ITransactionManagerProvider.TransactionManager
		{
			get { return _mgr; }
		}

		private static readonly FunctionRightDefinition _right =
			new FunctionRightDefinition(new Guid("{CBCA8301-3F90-4778-B53D-88AF6F400BD4}"), "Testrecht1", "Recht Test1");

		[Fact]
		public void NothingToEnsureSucceedsWithoutTouchingTheDatabase()
		{
			ExceptionListener listener = new ExceptionListener("Test");

			// An empty array returns true before any database call, so the listener stays clean.
			Assert.True(new FunctionRightDefinitionManager(this).EnsureFunctionRights(new FunctionRightDefinition[0], listener));
			Assert.False(listener.HasCatchedExceptions);
		}

		[Fact]
		public void AFailedWriteIsReportedToTheListenerAndNothingIsCached()
		{
			FunctionRightDefinitionManager manager = new FunctionRightDefinitionManager(this);
			ExceptionListener listener = new ExceptionListener("Test");

			Assert.False(manager.EnsureFunctionRights(new[] { _right }, listener));
			Assert.True(listener.HasCatchedExceptions);
			// A failed write leaves the definition neither findable by ID nor listed.
			Assert.Null(manager.LookupFRD(_right.ID));
			Assert.Empty(manager.GetFunctionRights(listener));
		}

		[Fact]
		public void DefinitionsAreOrderedByNameOnly()
		{
			IComparer comparer = new FunctionRightDefinitionManager(this);
			FunctionRightDefinition b = new FunctionRightDefinition(Guid.NewGuid(), "B", "a");

			// Names A and B decide the order, although the descriptions z and a point the other
			// way.
			Assert.True(comparer.Compare(new FunctionRightDefinition(Guid.NewGuid(), "A", "z"), b) < 0);
			Assert.True(comparer.Compare(b, new FunctionRightDefinition(Guid.NewGuid(), "A", "a")) > 0);
			// Comparing a definition with an object that is not one, here a string, returns 0 even
			// though the names differ.
			Assert.Equal(0, comparer.Compare(b, "A"));
		}
	}
}
