/*
 * Tests the info node exceptions and the checker that classifies an ExceptionInfo by the exception
 * type recorded in it. It also checks that the messages name the node by path or id, and that the
 * mismatch exception keeps both content types.
 */
using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Infos.Store.Remoting;
using Xunit;

namespace CALNETEC.Tests.InfosStoreRemoting
{
	public class InfoNodeExceptionTests
	{
		[Fact]
		public void CheckerRecognisesTheNodeExceptionsByTheirRecordedType()
		{
			// The checker gets only the ExceptionInfo wrapper, so the classification must come
			// from the type information recorded there.
			ExceptionInfoInfoStoreExceptionChecker notFound = new ExceptionInfoInfoStoreExceptionChecker(
				new ExceptionInfo(new InfoNodeNotFoundException(new InfoNodePath(@"\\A\B"))));
			ExceptionInfoInfoStoreExceptionChecker other = new ExceptionInfoInfoStoreExceptionChecker(
				new ExceptionInfo(new InvalidOperationException()));

			Assert.True(notFound.InfoNodeNotFoundException);
			// A not-found exception also counts as a general InfoNodeException, while an unrelated
			// exception matches neither flag.
			Assert.True(notFound.InfoNodeException);
			Assert.False(notFound.InfoNodeAlreadyExistsException);
			Assert.False(other.InfoNodeException);
			Assert.False(other.InfoNodeNotFoundException);
		}

		[Fact]
		public void MessagesNameTheNodeByPathOrId()
		{
			Guid id = Guid.NewGuid();

			Assert.Equal(@"KonfigurationNode \\A\B could not be found.", new InfoNodeNotFoundException(new InfoNodePath(@"\\A\B")).Message);
			Assert.Contains(id.ToString(), new InfoNodeSubNodesExistException(id).Message);
			InfoNodeContentTypeInconsistencyException mismatch = new InfoNodeContentTypeInconsistencyException(id, InfoNodeContentTypes.StringContent, InfoNodeContentTypes.Int32Content);
			// WishedType and GotType expose the numeric enum values: 4 for StringContent and 2 for
			// Int32Content.
			Assert.Equal(4, mismatch.WishedType);
			Assert.Equal(2, mismatch.GotType);
		}
	}
}
