/*
 * Tests how InfoNodeContent maps a value to a content type, turns it into bytes, and rebuilds it
 * from bytes plus that type. It also covers the two failure paths: unparsable text and a value
 * whose type differs from the one requested.
 */
using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Infos.Store.Remoting;
using Xunit;

namespace CALNETEC.Tests.InfosStoreRemoting
{
	public class InfoNodeContentTests
	{
		/// <summary>
		/// Derives the content type from the value, serializes the value, then deserializes it with
		/// the same type, which is how stored content must be read back. It fails the test if
		/// either step reported an exception.
		/// </summary>
		private static object RoundTrip(object yValue)
		{
			ExceptionListener listener = new ExceptionListener("Test");
			InfoNodeContentType type = InfoNodeContent.GetContentType(yValue);
			byte[] bytes = InfoNodeContent.SetContentToBytes(yValue, listener);
			object result = InfoNodeContent.GetContentFromBytes(bytes, type, listener);
			Assert.False(listener.HasCatchedExceptions);
			return result;
		}

		[Fact]
		public void ContentTypeFollowsTheValuesType()
		{
			// null maps to NoContent, an Exception maps to ISerializableObject, and a plain object
			// that fits no case maps to UndefinedContent.
			Assert.Equal(InfoNodeContentTypes.NoContent, InfoNodeContent.GetContentType(null));
			Assert.Equal(InfoNodeContentTypes.BoolContent, InfoNodeContent.GetContentType(true));
			Assert.Equal(InfoNodeContentTypes.Int32Content, InfoNodeContent.GetContentType(5));
			Assert.Equal(InfoNodeContentTypes.StringContent, InfoNodeContent.GetContentType("x"));
			Assert.Equal(InfoNodeContentTypes.SettingsCollection, InfoNodeContent.GetContentType(new InfoSettingsCollection()));
			Assert.Equal(InfoNodeContentTypes.ISerializableObject, InfoNodeContent.GetContentType(new Exception()));
			Assert.Equal(InfoNodeContentTypes.UndefinedContent, InfoNodeContent.GetContentType(new object()));
			Assert.True(InfoNodeContentTypes.StringContent != InfoNodeContentTypes.DoubleContent);
		}

		[Fact]
		public void SimpleValuesAreStoredAsOneByteOrUnicodeTextAndReadBack()
		{
			ExceptionListener listener = new ExceptionListener("Test");
			// A bool becomes the single byte 1, while a double is stored as the UTF-16 bytes of
			// its text, so 1.5 becomes the bytes of "1.5".
			Assert.Equal(new byte[] { 1 }, InfoNodeContent.SetContentToBytes(true, listener));
			Assert.Equal(System.Text.Encoding.Unicode.GetBytes("1.5"), InfoNodeContent.SetContentToBytes(1.5, listener));

			Assert.Equal(false, RoundTrip(false));
			Assert.Equal(-42, RoundTrip(-42));
			Assert.Equal(2.25, RoundTrip(2.25));
			Assert.Equal(12.345m, RoundTrip(12.345m));
			Assert.Equal("Grüße", RoundTrip("Grüße"));
			Guid id = Guid.NewGuid();
			Assert.Equal(id, RoundTrip(id));
			Assert.Equal(new byte[] { 7, 8 }, RoundTrip(new byte[] { 7, 8 }));
		}

		[Fact]
		public void SettingsCollectionTravelsAsSerializedObject()
		{
			InfoSettingsCollection settings = new InfoSettingsCollection();
			settings.Add("Port", 8080);

			InfoSettingsCollection result = (InfoSettingsCollection)RoundTrip(settings);

			Assert.Equal(8080, result["Port", null]);
		}

		[Fact]
		public void UnreadableNumberGivesNullAndReportsTheError()
		{
			ExceptionListener listener = new ExceptionListener("Test");
			byte[] bytes = System.Text.Encoding.Unicode.GetBytes("abc");

			// Parse errors are not thrown: the text "abc" read as Int32Content yields null, and
			// the error is recorded in the listener.
			Assert.Null(InfoNodeContent.GetContentFromBytes(bytes, InfoNodeContentTypes.Int32Content, listener));
			Assert.True(listener.HasCatchedExceptions);
		}

		[Fact]
		public void ValueOfAnotherTypeThanRequestedIsSerializedAsObject()
		{
			ExceptionListener listener = new ExceptionListener("Test");
			// When the value's type does not match the requested Int32Content, the string "7" is
			// not written as UTF-16 text. It is written as a serialized object and must be read
			// back as ISerializableObject.
			byte[] bytes = InfoNodeContent.SetContentToBytes("7", InfoNodeContentTypes.Int32Content, listener);

			Assert.NotEqual(System.Text.Encoding.Unicode.GetBytes("7"), bytes);
			Assert.Equal("7", InfoNodeContent.GetContentFromBytes(bytes, InfoNodeContentTypes.ISerializableObject, listener));
		}
	}
}
